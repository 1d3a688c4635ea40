using App.Sync;
using Capture;
using ChipConfig;
using Control;
using Device;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Acquisition
{
	internal class ReportDevice : DeviceChannel
	{
		public ReportDevice(TransferChannel transfer)
		{
			Connection = transfer;
		}

		/// <summary>
		/// Sends a two-byte request (report id, element count) and has the transport fill byteCount
		/// bytes of the buffer at offset. The count goes out as a byte, so one request above 255
		/// elements wraps.
		/// </summary>
		private bool ReadReport(ReportId reportId, Array buffer, int offset, int elementSize, int count)
		{
			int byteCount = elementSize * count;
			byte[] command = new byte[]
			{
				(byte)reportId,
				(byte)count
			};
			return Connection.ExchangeBuffer(command, buffer, offset, byteCount);
		}

		private bool ReadReports(ReportId reportId, Array buffer, int offset, int elementSize, int count)
		{
			// Chunk size is whatever ReadCommand reports, divided by the element size, so each
			// reply fits one transfer. For example, 64 bytes per transfer with 4-byte words gives
			// 16 words per request.
			int chunk = Connection.ReadCommand() / elementSize;
			int position = offset;
			// Full chunks are read first and the tail goes out as one smaller request. A count of
			// zero makes no request at all. The first failed chunk stops the loop and returns
			// false.
			for (; count >= chunk; count -= chunk)
			{
				if (!ReadReport(reportId, buffer, position, elementSize, chunk))
				{
					return false;
				}
				position += chunk * elementSize;
			}
			return count <= 0 || ReadReport(reportId, buffer, position, elementSize, count);
		}

		/// <summary>
		/// The outgoing frame is the report id, the element count, then the raw bytes. That means
		/// byteCount plus 2 bytes, so the caller must size the chunk to leave room for the two-byte
		/// header.
		/// </summary>
		private bool WriteReport(ReportId reportId, Array buffer, int offset, int elementSize, int count)
		{
			int byteCount = count * elementSize;
			byte[] array = new byte[2 + byteCount];
			array[0] = (byte)reportId;
			array[1] = (byte)count;
			Buffer.BlockCopy(buffer, offset, array, 2, byteCount);
			return Connection.Send(array);
		}

		private bool WriteReports(ReportId reportId, Array buffer, int offset, int elementSize, int count)
		{
			// The two header bytes are taken off before dividing, so header plus payload fits one
			// transfer. For example, with 64 bytes per transfer and 2-byte elements that is 31
			// elements per report.
			int chunk = (Connection.ReadCommand() - 2) / elementSize;
			int position = offset;
			for (; count >= chunk; count -= chunk)
			{
				if (!WriteReport(reportId, buffer, position, elementSize, chunk))
				{
					return false;
				}
				position += chunk * elementSize;
			}
			return count <= 0 || WriteReport(reportId, buffer, position, elementSize, count);
		}

		public override bool IsReady
		{
			get
			{
				return true;
			}
		}

		public override bool SelectAddress(uint address)
		{
			byte[] array = new byte[]
			{
				192,
				0,
				0,
				0,
				0
			};
			// The address is written little-endian into bytes 1 to 4 after the command byte, with
			// all four bytes sent.
			BitConverter.GetBytes(address).CopyTo(array, 1);
			return Connection.Send(array);
		}

		public override uint[] ReadWords(int count)
		{
			uint[] array = new uint[count];
			uint[] result;
			if (ReadReports(ReportId.ReadWords32, array, 0, 4, count))
			{
				result = array;
			}
			else
			{
				result = null;
			}
			return result;
		}

		public override ushort[] ReadHalfWords(int count)
		{
			ushort[] array = new ushort[count];
			ushort[] result;
			if (ReadReports(ReportId.ReadWords16, array, 0, 2, count))
			{
				result = array;
			}
			else
			{
				result = null;
			}
			return result;
		}

		public override byte[] ReadBytes(int count)
		{
			byte[] array = new byte[count];
			byte[] result;
			if (ReadReports(ReportId.ReadBytes, array, 0, 1, count))
			{
				result = array;
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Any failure from WriteReports is dropped here, so callers get no signal that a write
		/// failed.
		/// </summary>
		public override void WriteWords(uint[] values)
		{
			WriteReports(ReportId.WriteWords32, values, 0, 4, values.Length);
		}

		public override void WriteHalfWords(ushort[] values)
		{
			WriteReports(ReportId.WriteWords16, values, 0, 2, values.Length);
		}

		public override void WriteBytes(byte[] values)
		{
			WriteReports(ReportId.WriteBytes, values, 0, 1, values.Length);
		}

		public override byte[] ReadRaw(int count)
		{
			byte[] array = new byte[count];
			byte[] result;
			// The raw read is a single request with no chunking, so count must fit one transfer
			// and one byte.
			if (ReadReport(ReportId.ReadBytesRaw, array, 0, 1, array.Length))
			{
				result = array;
			}
			else
			{
				result = null;
			}
			return result;
		}

		public override bool IsConnected
		{
			get
			{
				return false;
			}
		}

		public override bool Configure(Channel channel)
		{
			byte[] array = new byte[]
			{
				202,
				channel.a()
			};
			return Connection.Send(array);
		}

		public override byte ReadStatus()
		{
			// A null reply gives 0, which callers cannot tell apart from a real status of 0.
			byte[] array = ReadRawRange(8, 1);
			byte result;
			if (array != null)
			{
				result = array[0];
			}
			else
			{
				result = 0;
			}
			return result;
		}

		public override byte[] ReadRange(int start, int length)
		{
			byte[] array = new byte[]
			{
				200,
				(byte)start,
				(byte)length
			};
			return Connection.ExchangeBytes(array, length);
		}

		public override byte[] ReadRawRange(int start, int length)
		{
			byte[] array = new byte[]
			{
				201,
				(byte)start,
				(byte)length
			};
			return Connection.ExchangeBytes(array, length);
		}

		public override bool TryConfigure(Channel channel)
		{
			byte[] array = new byte[]
			{
				230,
				channel.a(),
				250,
				236
			};
			return Connection.Send(array);
		}

		public override bool IsEnabled
		{
			get
			{
				return false;
			}
		}

		public override TouchInputMode Process(TouchInputMode mode)
		{
			throw new NotSupportedException();
		}

		public override uint ReadValue(uint address)
		{
			byte[] array = new byte[]
			{
				203,
				0,
				0,
				0,
				0
			};
			BitConverter.GetBytes(address).CopyTo(array, 1);
			byte[] response = Connection.ExchangeBytes(array, 4);
			uint result;
			if (response != null)
			{
				result = BitConverter.ToUInt32(response, 0);
			}
			else
			{
				// uint.MaxValue is the failure marker, so a real register value of all ones looks
				// the same as a failed read.
				result = uint.MaxValue;
			}
			return result;
		}

		public override ushort ReadCount()
		{
			byte[] array = new byte[]
			{
				207
			};
			byte[] response = Connection.ExchangeBytes(array, 2);
			ushort result;
			if (response != null)
			{
				result = BitConverter.ToUInt16(response, 0);
			}
			else
			{
				// When the exchange fails, 32 is returned as the fallback count rather than an
				// error.
				result = 32;
			}
			return result;
		}

		public override bool SetFlags(uint first, uint second = 0u, uint third = 0u, uint fourth = 0u, uint fifth = 0u)
		{
			byte[] array = new byte[]
			{
				204,
				(byte)first,
				(byte)(first >> 8),
				(byte)(first >> 16),
				(byte)(first >> 24),
				(byte)second,
				(byte)(second >> 8),
				(byte)(second >> 16),
				(byte)(second >> 24),
				(byte)third,
				(byte)(third >> 8),
				(byte)(third >> 16),
				(byte)(third >> 24),
				(byte)fourth,
				(byte)(fourth >> 8),
				(byte)(fourth >> 16),
				(byte)(fourth >> 24),
				(byte)fifth,
				(byte)(fifth >> 8),
				(byte)(fifth >> 16),
				(byte)(fifth >> 24)
			};
			return Connection.Send(array);
		}

		public override bool TryReadLength(out int length)
		{
			byte[] array = ReadRaw(4);
			bool result;
			if (array != null)
			{
				length = BitConverter.ToInt32(array, 0);
				result = true;
			}
			else
			{
				length = 0;
				result = false;
			}
			return result;
		}

		public override bool ClearBits(uint address, uint mask = 0u)
		{
			byte[] array = new byte[]
			{
				205,
				(byte)address,
				(byte)(address >> 8),
				(byte)(address >> 16),
				(byte)(address >> 24),
				(byte)mask,
				(byte)(mask >> 8),
				(byte)(mask >> 16),
				(byte)(mask >> 24)
			};
			return Connection.Send(array);
		}

		public override bool SetBits(uint address, uint mask = 0u)
		{
			byte[] array = new byte[]
			{
				229,
				(byte)address,
				(byte)(address >> 8),
				(byte)(address >> 16),
				(byte)(address >> 24),
				(byte)mask,
				(byte)(mask >> 8),
				(byte)(mask >> 16),
				(byte)(mask >> 24)
			};
			return Connection.Send(array);
		}

		public override bool Start()
		{
			// The register write goes out before the start command, and its result is not checked.
			WriteRegister(8393736u, 40u);
			byte[] array = new byte[]
			{
				206,
				185,
				12,
				138,
				36
			};
			return Connection.Send(array);
		}

		public override bool Select(uint address)
		{
			byte[] array = new byte[]
			{
				208,
				0,
				0,
				0
			};
			// Only the low three bytes of the address are sent, so bits 24 to 31 are dropped.
			Buffer.BlockCopy(BitConverter.GetBytes(address), 0, array, 1, 3);
			return Connection.Send(array);
		}

		public override byte[] ReadBlock(int count)
		{
			byte[] array = new byte[count];
			byte[] result;
			if (ReadReports(ReportId.ReadBlock, array, 0, 1, array.Length))
			{
				result = array;
			}
			else
			{
				result = null;
			}
			return result;
		}

		public override bool Seek(uint address, uint length)
		{
			byte[] array = new byte[]
			{
				210,
				(byte)(address >> 12),
				(byte)(((address & 4095u) + length + 4095u) >> 12)
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		protected bool WriteRawChunk(byte[] data, int offset, int count)
		{
			byte[] array = new byte[count + 2];
			array[0] = 211;
			array[1] = (byte)count;
			Buffer.BlockCopy(data, offset, array, 2, count);
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool WriteBlock(byte[] data, int offset, int count)
		{
			int remaining = count;
			int position = offset;
			// Each chunk is one transfer minus the two-byte header. Every chunk waits for the
			// device to be not busy before the next one goes out.
			for (int chunk = Connection.ReadCommand() - 2; remaining >= chunk; remaining -= chunk)
			{
				if (!WriteRawChunk(data, position, chunk))
				{
					return false;
				}
				position += chunk;
			}
			return remaining <= 0 || WriteRawChunk(data, position, remaining);
		}

		public override bool Apply(RateSetting setting)
		{
			ushort value = (ushort)setting;
			byte[] array = new byte[]
			{
				212,
				0,
				0,
				0,
				0
			};
			BitConverter.GetBytes(value).CopyTo(array, 1);
			// The 16-bit setting is followed by its bitwise complement, so the device can check
			// the pair. For example, 0x0012 is sent with 0xFFED.
			BitConverter.GetBytes((ushort)(~value)).CopyTo(array, 3);
			return Connection.Send(array);
		}

		public override uint ExtractField(uint address, int size, uint option = 0u)
		{
			byte[] array = new byte[]
			{
				213,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			// Address and size each carry three little-endian bytes and option carries two. Higher
			// bytes are dropped.
			Buffer.BlockCopy(BitConverter.GetBytes(address), 0, array, 1, 3);
			Buffer.BlockCopy(BitConverter.GetBytes(size), 0, array, 4, 3);
			Buffer.BlockCopy(BitConverter.GetBytes(option), 0, array, 7, 2);
			uint result;
			if (Connection.Send(array) && WaitNotBusy(5000))
			{
				// Only a 16-bit result is read back. A null raw read throws here rather than
				// returning 0.
				result = BitConverter.ToUInt16(ReadRaw(2), 0);
			}
			else
			{
				result = 0u;
			}
			return result;
		}

		public override uint ReadTicks()
		{
			byte[] array = new byte[]
			{
				214
			};
			byte[] response = new byte[2];
			uint result;
			if (Connection.Exchange(array, response))
			{
				result = BitConverter.ToUInt16(response, 0);
			}
			else
			{
				result = 0u;
			}
			return result;
		}

		public override bool SetEnabled(uint value, bool enabled = false)
		{
			byte[] array = new byte[]
			{
				215,
				0,
				0,
				0
			};
			array[1] = (byte)(enabled ? 1 : 0);
			array[2] = (byte)value;
			array[3] = (byte)(value >> 8);
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override byte[] Exchange(byte[] payload, int responseLength)
		{
			byte[] array = new byte[3 + payload.Length];
			array[0] = 220;
			array[1] = (byte)responseLength;
			array[2] = (byte)payload.Length;
			Buffer.BlockCopy(payload, 0, array, 3, payload.Length);
			return Connection.ExchangeBytes(array, responseLength);
		}

		public override bool SendBytes(byte[] payload)
		{
			byte[] array = new byte[payload.Length + 2];
			array[0] = 221;
			array[1] = (byte)payload.Length;
			Buffer.BlockCopy(payload, 0, array, 2, payload.Length);
			return Connection.Send(array);
		}

		public override bool Run(LinkSpeed speed)
		{
			byte[] array = new byte[]
			{
				216,
				(byte)speed
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public bool WriteChunk(ushort address, byte[] buffer, int offset, int count)
		{
			byte[] array = new byte[]
			{
				217,
				(byte)address,
				(byte)(address >> 8),
				(byte)count
			};
			return Connection.ExchangeBuffer(array, buffer, offset, count);
		}

		public override byte[] ReadWithAddress(ushort address, int count)
		{
			// Reads are capped at 512 bytes. The address field is 16 bits and advances per chunk,
			// so it wraps past 0xFFFF.
			if (count > 512)
			{
				count = 512;
			}
			byte[] array = new byte[count];
			int position = 0;
			// Four bytes per transfer are set aside for the command header (id, two address bytes,
			// count).
			for (int chunk = Connection.ReadCommand() - 4; count >= chunk; count -= chunk)
			{
				if (!WriteChunk(address, array, position, chunk))
				{
					return null;
				}
				address += (ushort)chunk;
				position += chunk;
			}
			if (count > 0 && !WriteChunk(address, array, position, count))
			{
				return null;
			}
			return array;
		}

		public override bool WriteCommand(ushort address)
		{
			byte[] array = new byte[3];
			array[0] = 218;
			array[1] = (byte)address;
			array[2] = (byte)(address >> 8);
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public bool WriteFramedChunk(ushort address, byte[] data, int offset, int count)
		{
			byte[] array = new byte[4 + count];
			array[0] = 219;
			array[1] = (byte)address;
			array[2] = (byte)(address >> 8);
			array[3] = (byte)count;
			Buffer.BlockCopy(data, offset, array, 4, count);
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool WriteCommandData(ushort address, byte[] data, int offset, int count)
		{
			if (count > 512)
			{
				count = 512;
			}
			// Uses a strict greater-than, unlike the read path. A remainder exactly equal to one
			// chunk is therefore sent by the final call instead of inside the loop.
			for (int chunk = Connection.ReadCommand() - 4; count > chunk; count -= chunk)
			{
				if (!WriteFramedChunk(address, data, offset, chunk))
				{
					return false;
				}
				address += (ushort)chunk;
				offset += chunk;
			}
			return count <= 0 || WriteFramedChunk(address, data, offset, count);
		}

		public override uint ReadRegister(uint address)
		{
			byte[] array = new byte[]
			{
				222,
				0,
				0,
				0,
				0
			};
			BitConverter.GetBytes(address).CopyTo(array, 1);
			byte[] response = Connection.ExchangeBytes(array, 4);
			uint result;
			if (response == null)
			{
				result = 0u;
			}
			else
			{
				result = BitConverter.ToUInt32(response, 0);
			}
			return result;
		}

		public override void WriteRegister(uint address, uint value)
		{
			byte[] array = new byte[]
			{
				223,
				0,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			BitConverter.GetBytes(address).CopyTo(array, 1);
			BitConverter.GetBytes(value).CopyTo(array, 5);
			Connection.Send(array);
		}

		private int QueryParameter(byte id, uint argument = 0u)
		{
			byte[] array = new byte[]
			{
				224,
				id,
				(byte)argument,
				(byte)(argument >> 8),
				(byte)(argument >> 16)
			};
			byte[] response = new byte[4];
			int result;
			if (Connection.Exchange(array, response))
			{
				// The reply is an echo of the id followed by a 24-bit little-endian value. An id
				// mismatch or the all-ones value 0xFFFFFF both turn into -1.
				int value = response[1] | response[2] << 8 | response[3] << 16;
				if (response[0] == id && value != 16777215)
				{
					result = value;
				}
				else
				{
					result = -1;
				}
			}
			else
			{
				result = -1;
			}
			return result;
		}

		public override int ReadIndexed(App.Sync.u parameter, uint argument = 0u)
		{
			return QueryParameter((byte)parameter, argument);
		}

		public bool WriteSmallChunk(Array data, int offset, int count)
		{
			byte[] array = new byte[count + 2];
			array[0] = 226;
			array[1] = (byte)count;
			Buffer.BlockCopy(data, offset, array, 2, count);
			return Connection.Send(array);
		}

		public bool WriteBuffer(Array data, int offset, int count)
		{
			// The chunk size comes from ResetCommand here, not ReadCommand, minus the two-byte
			// header.
			for (int chunk = Connection.ResetCommand() - 2; count > chunk; count -= chunk)
			{
				if (!WriteSmallChunk(data, offset, chunk))
				{
					return false;
				}
				offset += chunk;
			}
			return count <= 0 || WriteSmallChunk(data, offset, count);
		}

		public bool WriteSingleChunk(Array buffer, int offset, int count)
		{
			byte[] array = new byte[2];
			array[0] = 225;
			array[1] = (byte)count;
			return Connection.ExchangeBuffer(array, buffer, offset, count);
		}

		public bool WriteBulk(Array buffer, int offset, int count)
		{
			for (int chunk = Connection.ResetCommand(); count > chunk; count -= chunk)
			{
				if (!WriteSingleChunk(buffer, offset, chunk))
				{
					return false;
				}
				offset += chunk;
			}
			return count <= 0 || WriteSingleChunk(buffer, offset, count);
		}

		public override bool ReadInto(Array buffer, int offset, int count)
		{
			bool result;
			// A bulk transport moves the whole buffer through its own call. Any other transport
			// falls back to chunked reports.
			if (Connection is BulkTransport)
			{
				result = (Connection as BulkTransport).h(buffer, offset, count);
			}
			else
			{
				result = WriteBulk(buffer, offset, count);
			}
			return result;
		}

		public override bool WriteFrom(Array data, int offset, int count)
		{
			bool result;
			if (Connection is BulkTransport)
			{
				result = (Connection as BulkTransport).g(data, offset, count);
			}
			else
			{
				result = WriteBuffer(data, offset, count);
			}
			return result;
		}

		public override uint ReadBits(uint address, uint mask = 0u)
		{
			byte[] array = new byte[]
			{
				227,
				(byte)address,
				(byte)(address >> 8),
				(byte)(address >> 16),
				(byte)mask,
				(byte)(mask >> 8)
			};
			// The result of this call is discarded and has no effect.
			BitConverter.GetBytes(address);
			uint result;
			if (Connection.Send(array) && WaitNotBusy(5000))
			{
				result = BitConverter.ToUInt16(ReadRaw(2), 0);
			}
			else
			{
				result = 0u;
			}
			return result;
		}

		public override bool WriteWindow(uint address, ushort mask, ushort value)
		{
			byte[] array = new byte[]
			{
				231,
				0,
				0,
				0,
				0,
				0,
				0,
				0
			};
			Buffer.BlockCopy(BitConverter.GetBytes(address), 0, array, 1, 3);
			BitConverter.GetBytes(mask).CopyTo(array, 4);
			BitConverter.GetBytes(value).CopyTo(array, 6);
			// Success also requires the 16-bit value read back after the write to equal the
			// requested value.
			return Connection.Send(array) && WaitNotBusy(5000) && BitConverter.ToUInt16(ReadRaw(2), 0) == value;
		}

		private byte[] ReadFeatureMessage(out byte remaining, byte expected)
		{
			App.Sync.G reportKind;
			byte reportSize;
			// A smaller feature report kind is used when the expected byte count plus its id byte
			// fits in it. Otherwise the larger one is used.
			if (1 + expected <= Connection.WriteCommand())
			{
				reportKind = App.Sync.G.C;
				reportSize = Connection.WriteCommand();
			}
			else
			{
				reportKind = App.Sync.G.c;
				reportSize = Connection.EraseCommand();
			}
			// One extra byte is allocated for the report id. Byte 1 holds the message length and
			// the text starts at byte 2.
			byte[] array = new byte[1 + (int)reportSize];
			if (!(Connection as HidTransport).A((byte)reportKind, array))
			{
				int errorCode = Marshal.GetLastWin32Error();
				throw new Exception(string.Format("Device GetFeatureReport error code: {0}", errorCode));
			}
			int length = array[1];
			int count = Math.Min(length, reportSize - 1);
			byte[] message = new byte[count];
			Buffer.BlockCopy(array, 2, message, 0, count);
			// Whatever did not fit in this report is returned as remaining, so the next call knows
			// how much is still pending.
			remaining = (byte)(length - count);
			return message;
		}

		private byte[] ReadI2cMessage(out byte remaining, byte expected)
		{
			byte reportSize;
			if (1 + expected <= Connection.WriteCommand())
			{
				reportSize = Connection.WriteCommand();
			}
			else
			{
				reportSize = Connection.EraseCommand();
			}
			byte[] array = new byte[(int)reportSize];
			byte[] command = new byte[]
			{
				228,
				(byte)array.Length
			};
			if (!Connection.Exchange(command, array))
			{
				throw new Exception("Device I2C message read error.");
			}
			// Byte 0 is the length, and the copy is capped at the buffer size minus that length
			// byte.
			int length = array[0];
			int count = Math.Min(length, array.Length - 1);
			byte[] message = new byte[count];
			Buffer.BlockCopy(array, 1, message, 0, count);
			remaining = (byte)(length - count);
			return message;
		}

		private string ReadMessageText(out byte remaining, byte expected)
		{
			byte[] array = null;
			if (Connection is HidTransport)
			{
				array = ReadFeatureMessage(out remaining, expected);
			}
			else if (Connection is BufferedChannel)
			{
				array = ReadI2cMessage(out remaining, expected);
			}
			else
			{
				// A transport that is neither HID nor buffered yields empty text with nothing
				// pending.
				remaining = 0;
			}
			string result;
			if (array != null && array.Length != 0)
			{
				// Bytes are decoded as ASCII, and bare line feeds become the platform newline.
				result = Encoding.ASCII.GetString(array).Replace("\n", Environment.NewLine);
			}
			else
			{
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// Keeps reading while at least one full report is still pending, for up to four reads in
		/// total. The leftover count is stored back into pending for the next call.
		/// </summary>
		private string ReadMessages(ref byte pending)
		{
			byte remaining = pending;
			string text = string.Empty;
			int attempts = 3;
			int current;
			do
			{
				text += ReadMessageText(out remaining, remaining);
				if (remaining < Connection.WriteCommand())
				{
					break;
				}
				current = attempts;
				attempts = current - 1;
			}
			while (current > 0);
			pending = remaining;
			return text;
		}

		public override string GetName()
		{
			return ReadMessages(ref pendingMessageBytes);
		}

		public override void Reset()
		{
			throw new NotSupportedException();
		}

		public override byte[] ReadAll()
		{
			return ReadFeatureMessage(out pendingMessageBytes, pendingMessageBytes);
		}

		public override bool IsActive
		{
			get
			{
				return false;
			}
		}

		public override bool IsPaused
		{
			get
			{
				return false;
			}
		}

		public override bool SelectChannel(byte channel)
		{
			throw new NotSupportedException();
		}

		public override byte[] ReadChannel(byte channel)
		{
			throw new NotSupportedException();
		}

		public override bool TryGetState(out bool state, out byte value)
		{
			throw new NotSupportedException();
		}

		public override bool SetState(bool state, byte value)
		{
			throw new NotSupportedException();
		}

		public override bool SetWindow(byte channel, ushort low, ushort high)
		{
			throw new NotSupportedException();
		}

		public override bool ConfigureWindow(byte channel, ushort low, ushort high)
		{
			throw new NotSupportedException();
		}

		public override bool SetCount(ushort count)
		{
			throw new NotSupportedException();
		}

		public override bool SetLimit(ushort limit)
		{
			throw new NotSupportedException();
		}

		public override bool SetBounds(ushort low, ushort high)
		{
			throw new NotSupportedException();
		}

		public override bool ApplyLayout(App.Sync.L layout)
		{
			throw new NotSupportedException();
		}

		public override bool SetLevel(byte level)
		{
			throw new NotSupportedException();
		}

		public override byte[] ReadWithFlag(out bool flag, int count)
		{
			throw new NotSupportedException();
		}

		public override bool Transfer(App.Sync.k kind, Array data)
		{
			throw new NotSupportedException();
		}

		public override void GetInfo(out byte major, out byte minor, out App.Sync.m info)
		{
			throw new NotSupportedException();
		}

		public override bool Wait(int count)
		{
			throw new NotSupportedException();
		}

		public override byte[] ReadStream(int count)
		{
			throw new NotSupportedException();
		}

		public override bool SetThreshold(byte first = 16, byte second = 16)
		{
			throw new NotSupportedException();
		}

		public override bool SetData(byte[] data)
		{
			throw new NotSupportedException();
		}

		public override bool Skip(int count)
		{
			throw new NotSupportedException();
		}

		public override bool SetTiming(int first, int second, int third, int fourth = 0)
		{
			throw new NotSupportedException();
		}

		public override bool Stop()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// This field carries the pending message byte count between GetName and ReadAll calls.
		/// </summary>
		private byte pendingMessageBytes;

		public enum ReportId : byte
		{
			None = 0,
			SetConfigWord = 192,
			ReadWords32 = 193,
			ReadWords16 = 194,
			ReadBytes = 195,
			WriteWords32 = 196,
			WriteWords16 = 197,
			WriteBytes = 198,
			ReadBytesRaw = 199,
			ReadMemory = 200,
			ReadRegisters = 201,
			SetChannel = 202,
			ExchangeWord = 203,
			SetTimingParameters = 204,
			SetFlags = 205,
			ResetDevice = 206,
			ReadVersion16 = 207,
			SetLowBits = 208,
			ReadBlock = 209,
			SetWindow = 210,
			WriteRawChunk = 211,
			SetAddress = 212,
			ExchangeRegister = 213,
			ReadVersion = 214,
			SetMode = 215,
			SetIndex = 216,
			WriteChunk = 217,
			SetPointer = 218,
			WriteFramedChunk = 219,
			ExchangeData = 220,
			WriteData = 221,
			ReadWord = 222,
			WriteWord = 223,
			ReadRegisterValue = 224,
			WriteSingleChunk = 225,
			WriteSmallChunk = 226,
			ReadCalibration = 227,
			ReadI2cMessage = 228,
			ClearFlags = 229,
			ApplyCalibration = 230,
			SetThresholds = 231
		}
	}
}
