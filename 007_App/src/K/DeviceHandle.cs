using System;
using System.Threading;
using App.Merging;
using App.ParameterLinks;
using Device;
using f;
using Firmware;
using Microsoft.Win32.SafeHandles;

namespace K
{
	/// <summary>
	/// The USB-HID to I2C bridge: one open HID interface whose feature reports carry commands to
	/// the touch controller at the selected I2C address, or to the bridge itself (0xB0 and up).
	/// Report 0x06 carries a command byte and 8 argument bytes, report 0x07 a command byte and 62;
	/// reading the same report back gives the 9 or 63 bytes of the answer. Report 0xF2 gives the
	/// bridge's own information.
	/// </summary>
	public class DeviceHandle : ConfigFiles.IControlHost
	{
		public enum ReportId : byte
		{
			Command9 = 0x06,
			Command63 = 0x07,
			DeviceInfo = 0xF2
		}

		public enum BridgeCommand : byte
		{
			SelectTarget = 0xB0,
			PowerOnReset = 0xB1
		}

		public const int Payload9 = 9;

		public const int Payload63 = 63;

		/// <summary>
		/// I2C addresses a target may answer at.
		/// </summary>
		public const byte FirstAddress = 8;

		public const byte LastAddress = 119;

		private readonly UsbDeviceInfo info;

		private SafeFileHandle handle;

		private byte target;

		private DeviceHandle(UsbDeviceInfo info, SafeFileHandle handle)
		{
			this.info = info;
			this.handle = handle;
		}

		/// <summary>
		/// Opens the interface the picker chose; null when it cannot be opened.
		/// </summary>
		public static DeviceHandle Open(UsbDeviceInfo info)
		{
			if (info == null)
			{
				return null;
			}
			SafeFileHandle handle = SetupApi.CreateFile(info.Path, SetupApi.GenericRead | SetupApi.GenericWrite, SetupApi.FileShareReadWrite, IntPtr.Zero, SetupApi.OpenExisting, 0, IntPtr.Zero);
			if (handle.IsInvalid)
			{
				return null;
			}
			return new DeviceHandle(info, handle);
		}

		public UsbDeviceInfo Info
		{
			get
			{
				return this.info;
			}
		}

		public bool IsOpen
		{
			get
			{
				return this.handle != null && !this.handle.IsInvalid && !this.handle.IsClosed;
			}
		}

		/// <summary>
		/// The I2C address the bridge was set up for (its information report), 0 when unknown.
		/// </summary>
		public byte TargetAddress()
		{
			byte[] report = new byte[1 + Payload63];
			report[0] = (byte)ReportId.DeviceInfo;
			return this.IsOpen && HidNative.GetFeature(this.handle, report, report.Length) ? report[3] : (byte)0;
		}

		/// <summary>
		/// Sends one command with its arguments: up to 8 argument bytes in report 0x06, more (up to
		/// 62) in report 0x07.
		/// </summary>
		public bool Write(byte command, byte[] arguments)
		{
			if (!this.IsOpen)
			{
				return false;
			}
			arguments = arguments ?? new byte[0];
			bool shortReport = arguments.Length < Payload9;
			byte[] report = new byte[1 + (shortReport ? Payload9 : Payload63)];
			report[0] = (byte)(shortReport ? ReportId.Command9 : ReportId.Command63);
			report[1] = command;
			Buffer.BlockCopy(arguments, 0, report, 2, Math.Min(arguments.Length, report.Length - 2));
			return HidNative.SetFeature(this.handle, report, report.Length);
		}

		/// <summary>
		/// Reads the answer to the last command: size bytes (at most 63), null on failure.
		/// </summary>
		public byte[] Read(int size)
		{
			if (!this.IsOpen)
			{
				return null;
			}
			bool shortReport = size <= Payload9;
			byte[] report = new byte[1 + (shortReport ? Payload9 : Payload63)];
			report[0] = (byte)(shortReport ? ReportId.Command9 : ReportId.Command63);
			if (!HidNative.GetFeature(this.handle, report, report.Length))
			{
				return null;
			}
			byte[] answer = new byte[Math.Min(size, report.Length - 1)];
			Buffer.BlockCopy(report, 1, answer, 0, answer.Length);
			return answer;
		}

		/// <summary>
		/// Points the bridge at the controller at address; true when it acknowledges.
		/// </summary>
		public bool SelectTarget(byte address)
		{
			if (address < FirstAddress || address > LastAddress || !this.Write((byte)BridgeCommand.SelectTarget, new byte[] { address }))
			{
				return false;
			}
			byte[] ack = this.Read(1);
			if (ack == null || ack[0] != 1)
			{
				return false;
			}
			this.target = address;
			return true;
		}

		/// <summary>
		/// Power-cycles the controller through the bridge's power GPIO (low for lowTime ms).
		/// </summary>
		public bool PowerOnReset(int lowTime)
		{
			return this.Write((byte)BridgeCommand.PowerOnReset, BitConverter.GetBytes((ushort)lowTime));
		}

		public DeviceLink OpenLink(byte address, bool waitForResponse)
		{
			Acquisition link = new Acquisition(this, address);
			// Waiting gives a controller that is still booting up to 5 tries.
			for (int attempt = waitForResponse ? 5 : 1; attempt > 0; attempt--)
			{
				if (link.Open())
				{
					return link;
				}
				if (attempt > 1)
				{
					Thread.Sleep(20);
				}
			}
			return null;
		}

		/// <summary>
		/// Whether the interface sends input reports (touch notices) besides its feature reports.
		/// </summary>
		public bool NotificationEnabled
		{
			get
			{
				return this.info.InputLength > 0;
			}
		}

		public bool SendSet(byte code, Array output, bool waitForResponse, Array input, int offset, int length)
		{
			byte[] arguments = new byte[output == null ? 0 : Buffer.ByteLength(output)];
			if (output != null)
			{
				Buffer.BlockCopy(output, 0, arguments, 0, arguments.Length);
			}
			if (!this.Write(code, arguments))
			{
				return false;
			}
			if (!waitForResponse)
			{
				return true;
			}
			byte[] answer = this.Read(length);
			if (answer == null)
			{
				return false;
			}
			Buffer.BlockCopy(answer, 0, input, offset, answer.Length);
			return true;
		}

		public byte[] SendGet(byte code, Array input, bool waitForResponse, int length)
		{
			byte[] answer = new byte[length];
			return this.SendSet(code, input, waitForResponse, answer, 0, length) ? answer : null;
		}

		/// <summary>
		/// Words of the controller's memory from address (SET_MEMORY_ADDRESS, then READ_BYTES).
		/// </summary>
		public uint[] ReadWords(uint address, int count)
		{
			byte[] bytes = this.ReadMemory(address, count * 4);
			if (bytes == null)
			{
				return null;
			}
			uint[] words = new uint[count];
			Buffer.BlockCopy(bytes, 0, words, 0, bytes.Length);
			return words;
		}

		public bool WriteWords(uint address, uint[] values)
		{
			byte[] bytes = new byte[values.Length * 4];
			Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
			if (!this.Write((byte)DeviceLink.Command.SetMemoryAddress, BitConverter.GetBytes(address)))
			{
				return false;
			}
			for (int done = 0; done < bytes.Length; done += Payload63 - 2)
			{
				int count = Math.Min(Payload63 - 2, bytes.Length - done);
				byte[] chunk = new byte[count + 1];
				chunk[0] = (byte)count;
				Buffer.BlockCopy(bytes, done, chunk, 1, count);
				if (!this.Write((byte)DeviceLink.Command.WriteBytes, chunk))
				{
					return false;
				}
			}
			return true;
		}

		internal byte[] ReadMemory(uint address, int length)
		{
			if (!this.Write((byte)DeviceLink.Command.SetMemoryAddress, BitConverter.GetBytes(address)))
			{
				return null;
			}
			return this.ReadChunks((byte)DeviceLink.Command.ReadBytes, length);
		}

		/// <summary>
		/// Reads length bytes with one command per 63-byte answer (the command's argument is the
		/// byte count; the controller moves on after each).
		/// </summary>
		internal byte[] ReadChunks(byte command, int length)
		{
			byte[] data = new byte[length];
			for (int done = 0; done < length; done += Payload63)
			{
				int count = Math.Min(Payload63, length - done);
				byte[] chunk;
				if (!this.Write(command, new byte[] { (byte)count }) || (chunk = this.Read(Payload63)) == null)
				{
					return null;
				}
				Buffer.BlockCopy(chunk, 0, data, done, count);
			}
			return data;
		}

		/// <summary>
		/// Software reset of the controller (RESET_DEVICE).
		/// </summary>
		public bool Reset()
		{
			return this.Write((byte)DeviceLink.Command.ResetDevice, new byte[] { 0 });
		}

		/// <summary>
		/// Sets the flash address the next read or write starts at.
		/// </summary>
		public bool Select(uint address)
		{
			return this.Write((byte)DeviceLink.Command.SetFlashAddress, BitConverter.GetBytes(address));
		}

		public byte[] ReadBytes(int count)
		{
			return this.ReadChunks((byte)DeviceLink.Command.ReadFlash, count);
		}

		/// <summary>
		/// Checksum of count bytes of flash from address, seeded with value.
		/// </summary>
		public uint ReadFlashChecksum(uint address, int count, uint value = 0u)
		{
			byte[] arguments = new byte[8];
			BitConverter.GetBytes(address).CopyTo(arguments, 0);
			BitConverter.GetBytes(count).CopyTo(arguments, 4);
			if (!this.Write((byte)DeviceLink.Command.FlashChecksum, arguments))
			{
				return 0;
			}
			byte[] answer = this.Read(2);
			return answer == null ? 0 : (uint)((answer[0] | answer[1] << 8) + value & 0xFFFF);
		}

		/// <summary>
		/// Flash write enable (PROTECT_FLASH with no sector protected), or protection of it all.
		/// </summary>
		public bool SetEnabled(bool enabled)
		{
			ushort mask = enabled ? (ushort)0x0000 : (ushort)0x007C;
			return this.Write((byte)DeviceLink.Command.ProtectFlash, new byte[] { (byte)mask, (byte)(mask >> 8), (byte)~mask, (byte)(~mask >> 8) });
		}

		/// <summary>
		/// Erases the 4 KB sectors that hold length bytes from address.
		/// </summary>
		public bool Erase(uint address, int length)
		{
			byte first = (byte)(address >> 12);
			byte count = (byte)(((address & 0xFFF) + length + 0xFFF) >> 12);
			return this.Write((byte)DeviceLink.Command.EraseFlash, new byte[] { first, count }) && this.WaitReady(5000);
		}

		/// <summary>
		/// Programs count bytes at the selected flash address, 61 bytes a report.
		/// </summary>
		public bool WriteBytes(byte[] data, int offset, int count)
		{
			for (int done = 0; done < count; done += Payload63 - 2)
			{
				int size = Math.Min(Payload63 - 2, count - done);
				byte[] chunk = new byte[size + 1];
				chunk[0] = (byte)size;
				Buffer.BlockCopy(data, offset + done, chunk, 1, size);
				if (!this.Write((byte)DeviceLink.Command.WriteFlash, chunk))
				{
					return false;
				}
			}
			return this.WaitReady(5000);
		}

		/// <summary>
		/// Polls the busy bit (status 0x00) every 10 ms until it clears.
		/// </summary>
		internal bool WaitReady(int timeout)
		{
			do
			{
				byte[] status;
				if (this.Write((byte)DeviceLink.Command.ReadDeviceStatus, new byte[] { 0x00, 0x01 }) && (status = this.Read(1)) != null && (status[0] & 0x01) == 0)
				{
					return true;
				}
				Thread.Sleep(10);
				timeout -= 10;
			}
			while (timeout > 0);
			return false;
		}

		public string GetDescription()
		{
			return this.info.ProductName() + " @ " + this.info.Location();
		}

		/// <summary>
		/// A raw command (first byte) with its arguments, to the controller (Primary) or to the
		/// bridge (Secondary).
		/// </summary>
		public bool Send(Flash.DeviceKind kind, byte[] data)
		{
			bool bridgeCommand = data != null && data.Length > 0 && data[0] >= (byte)BridgeCommand.SelectTarget && data[0] <= (byte)BridgeCommand.PowerOnReset;
			if (data == null || data.Length == 0 || bridgeCommand != (kind == Flash.DeviceKind.Secondary))
			{
				return false;
			}
			byte[] arguments = new byte[data.Length - 1];
			Buffer.BlockCopy(data, 1, arguments, 0, arguments.Length);
			return this.Write(data[0], arguments);
		}

		/// <summary>
		/// The controller's state (READ_DEVICE_STATUS 0x04); None when it does not answer.
		/// </summary>
		public bool QueryState(out DeviceState state)
		{
			state = DeviceState.None;
			byte[] status;
			if (!this.Write((byte)DeviceLink.Command.ReadDeviceStatus, new byte[] { 0x04, 0x01 }) || (status = this.Read(1)) == null)
			{
				return false;
			}
			state = (DeviceState)status[0];
			return state != DeviceState.None;
		}

		/// <summary>
		/// The next length bytes of the controller's buffered answer (READ_BUFFERED_RESPONSE).
		/// </summary>
		public byte[] ReadPacket(int length)
		{
			return this.ReadChunks((byte)DeviceLink.Command.ReadBufferedResponse, length);
		}

		public bool Close()
		{
			if (!this.IsOpen)
			{
				return false;
			}
			this.handle.Close();
			return true;
		}
	}
}
