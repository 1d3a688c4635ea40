using System;
using System.Text;
using System.Threading;
using Firmware;
using K;

namespace App.Merging
{
	/// <summary>
	/// A test tool's link to one touch controller behind the USB-HID to I2C bridge: open, close,
	/// reset, its identity, mode switching around a measurement, and its commands.
	/// </summary>
	public class DeviceLink
	{
		/// <summary>
		/// Controller command codes (the byte after the report ID).
		/// </summary>
		public enum Command : byte
		{
			SetMemoryAddress = 0xC0,
			ReadBytes = 0xC3,
			WriteBytes = 0xC6,
			ReadBufferedResponse = 0xC7,
			ReadDeviceStatus = 0xC9,
			SetDeviceMode = 0xCA,
			SetReportKind = 0xCB,
			SetFlashAddress = 0xD0,
			ReadFlash = 0xD1,
			EraseFlash = 0xD2,
			WriteFlash = 0xD3,
			ProtectFlash = 0xD4,
			FlashChecksum = 0xD5,
			ResetDevice = 0xD8,
			RunTest = 0xE8
		}

		/// <summary>
		/// Where the controller keeps its information block: firmware version (4 bytes),
		/// parameter version (2), CD and CS channel counts, CD start / end, CS start / end,
		/// orientation flags (bit 0 mirror X, bit 1 mirror Y, bit 2 swap X / Y), then the model
		/// name (16 characters).
		/// </summary>
		public const uint InfoAddress = 0xF000;

		public const int InfoLength = 32;

		private readonly DeviceHandle host;

		private readonly byte address;

		private DeviceState restoreMode = DeviceState.Sensing;

		protected byte[] info = new byte[InfoLength];

		public DeviceLink(DeviceHandle host, byte address)
		{
			this.host = host;
			this.address = address;
		}

		public DeviceHandle Host
		{
			get
			{
				return this.host;
			}
		}

		/// <summary>
		/// The controller runs its boot loader (no valid firmware): it only takes flash commands.
		/// </summary>
		public bool InBootloader { get; private set; }

		/// <summary>
		/// Selects the controller on the bridge and reads what it is.
		/// </summary>
		public bool Open()
		{
			return this.host.SelectTarget(this.address) && this.Refresh();
		}

		/// <summary>
		/// Lets the controller go with the bridge it was reached through.
		/// </summary>
		public void Close()
		{
			this.host.Close();
		}

		/// <summary>
		/// Reads the controller's state and, unless it is in its boot loader, its information
		/// block again.
		/// </summary>
		public bool Refresh()
		{
			DeviceState state;
			if (!this.host.QueryState(out state))
			{
				return false;
			}
			this.InBootloader = state == DeviceState.FlashProgram;
			if (this.InBootloader)
			{
				Array.Clear(this.info, 0, this.info.Length);
				return true;
			}
			byte[] block = this.host.ReadMemory(InfoAddress, InfoLength);
			if (block == null)
			{
				return false;
			}
			this.info = block;
			return true;
		}

		/// <summary>
		/// Resets the controller, by its power GPIO on the bridge or by the reset command, and
		/// waits up to timeout ms for it to answer again (no wait when timeout is 0 or less).
		/// </summary>
		public bool Reboot(int timeout, bool gpioPowerOnReset)
		{
			bool sent = gpioPowerOnReset ? this.host.PowerOnReset(10) : this.host.Reset();
			if (!sent)
			{
				return false;
			}
			this.restoreMode = DeviceState.Sensing;
			if (timeout <= 0)
			{
				return true;
			}
			DeviceState state;
			do
			{
				Thread.Sleep(10);
				timeout -= 10;
				if (this.host.QueryState(out state) && state != DeviceState.Initializing)
				{
					return this.Refresh();
				}
			}
			while (timeout > 0);
			return false;
		}

		/// <summary>
		/// Model name from the information block (empty in the boot loader).
		/// </summary>
		public string ModelName()
		{
			return Encoding.ASCII.GetString(this.info, 16, 16).TrimEnd('\0', ' ');
		}

		/// <summary>
		/// Firmware version as four dotted bytes, most significant first.
		/// </summary>
		public string FirmwareVersion()
		{
			return string.Format("{0}.{1}.{2}.{3}", this.info[3], this.info[2], this.info[1], this.info[0]);
		}

		public ushort ParameterVersion()
		{
			return (ushort)(this.info[4] | this.info[5] << 8);
		}

		/// <summary>
		/// One line naming the controller, for the status bar.
		/// </summary>
		public string Identity()
		{
			if (this.InBootloader)
			{
				return string.Format("Boot loader @ I2C 0x{0:X2}", this.address);
			}
			return string.Format("{0} FW {1} Param 0x{2:X4} @ I2C 0x{3:X2}", this.ModelName(), this.FirmwareVersion(), this.ParameterVersion(), this.address);
		}

		/// <summary>
		/// Switches the controller to mode (see Switch); the mode it left is what RestorePreviousMode
		/// goes back to.
		/// </summary>
		public bool EnterMode(DeviceState mode, int timeout, int interval)
		{
			DeviceState current;
			if (this.host.QueryState(out current))
			{
				this.restoreMode = current;
			}
			return this.Switch(mode, timeout, interval);
		}

		/// <summary>
		/// Goes back to the mode the last switch left (sensing when none).
		/// </summary>
		public bool RestorePreviousMode(int timeout, int interval)
		{
			DeviceState mode = this.restoreMode;
			this.restoreMode = DeviceState.Sensing;
			return this.Switch(mode, timeout, interval);
		}

		/// <summary>
		/// Sends the mode request again every interval ms until the status reports the mode or
		/// timeout ms pass (one try at least).
		/// </summary>
		private bool Switch(DeviceState mode, int timeout, int interval)
		{
			DeviceState current;
			do
			{
				this.host.Write((byte)Command.SetDeviceMode, new byte[] { (byte)mode });
				Thread.Sleep(interval);
				timeout -= interval;
				if (this.host.QueryState(out current) && current == mode)
				{
					return true;
				}
			}
			while (timeout > 0);
			return false;
		}

		public DeviceModes Modes()
		{
			return new DeviceModes();
		}

		/// <summary>
		/// One controller command with its arguments.
		/// </summary>
		public bool Send(Command command, params byte[] arguments)
		{
			return this.host.Write((byte)command, arguments);
		}
	}
}
