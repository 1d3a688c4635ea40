using System;
using System.Runtime.InteropServices;
using Acquisition;
using App.FlashImage;
using ChipConfig;
using Control;

namespace Adapters
{
	/// <summary>
	/// Overrides the base transport with the chip-specific command set (the open, short and layout
	/// tests) and reports the capability flags as supported.
	/// </summary>
	internal class ChipDevice : ReportDevice
	{
		public const uint UpperBound = 254u;

		public const uint LowerBound = 128u;

		protected object SyncLock = new object();

		public ChipDevice(TransferChannel transfer) : base(transfer)
		{
		}

		public override bool IsConnected
		{
			get
			{
				return true;
			}
		}

		public override bool IsEnabled
		{
			get
			{
				return true;
			}
		}

		public override bool SetPair(byte first, byte second)
		{
			byte[] array = new byte[]
			{
				183,
				first,
				second
			};
			return Connection.Send(array);
		}

		public override bool ConfigurePair(byte first, byte second)
		{
			byte[] array = new byte[]
			{
				182,
				first,
				second
			};
			return Connection.Send(array);
		}

		public override uint ReadCounter()
		{
			byte[] array = new byte[]
			{
				186
			};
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

		public override TouchInputMode Process(TouchInputMode mode)
		{
			byte[] array = new byte[]
			{
				181,
				(byte)mode
			};
			byte[] response = new byte[1];
			TouchInputMode result;
			if (Connection.Exchange(array, response))
			{
				result = (TouchInputMode)response[0];
			}
			else
			{
				result = TouchInputMode.Invalid;
			}
			return result;
		}

		public override bool IsSupported
		{
			get
			{
				return true;
			}
		}

		public override bool SetPolicy(App.Sync.V policy)
		{
			byte[] array = new byte[]
			{
				177,
				(byte)policy
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool SetPolicyFlag(App.Sync.V policy)
		{
			byte[] array = new byte[]
			{
				178,
				(byte)policy
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool SendCommand(int index, byte[] data)
		{
			byte[] array = new byte[2 + data.Length];
			array[0] = 179;
			array[1] = (byte)index;
			Buffer.BlockCopy(data, 0, array, 2, data.Length);
			return Connection.Send(array);
		}

		public override byte[] ReceiveData(int index)
		{
			byte[] array = new byte[]
			{
				180,
				(byte)index
			};
			// The reply length is one full transfer as reported by ReadCommand.
			return Connection.ExchangeBytes(array, (int)Connection.ReadCommand());
		}

		public override void Reset()
		{
			byte[] array = new byte[]
			{
				187
			};
			Connection.Send(array);
		}

		public override bool IsActive
		{
			get
			{
				return true;
			}
		}

		public override bool SetMode(byte first, byte second, byte third)
		{
			byte[] array = new byte[]
			{
				176,
				first,
				second,
				third
			};
			return Connection.Send(array);
		}

		public override bool IsPaused
		{
			get
			{
				return true;
			}
		}

		public override bool SelectChannel(byte channel)
		{
			byte[] array = new byte[]
			{
				184,
				channel
			};
			return Connection.Send(array);
		}

		public override byte[] ReadChannel(byte channel)
		{
			byte[] array = new byte[]
			{
				185,
				channel
			};
			return Connection.ExchangeBytes(array, 63);
		}

		public override bool SetWindow(byte channel, ushort low, ushort high)
		{
			byte[] lowBytes = BitConverter.GetBytes(low);
			byte[] highBytes = BitConverter.GetBytes(high);
			byte[] array = new byte[]
			{
				163,
				16,
				channel,
				lowBytes[0],
				lowBytes[1],
				highBytes[0],
				highBytes[1]
			};
			// The open and short tests throw on a send failure or timeout instead of returning
			// false, so callers only ever see true.
			if (!Connection.Send(array))
			{
				throw new Exception("Fail to do cs open test");
			}
			if (!WaitNotBusy(5000))
			{
				throw new Exception("Cs open test time out");
			}
			return true;
		}

		public override bool ConfigureWindow(byte channel, ushort low, ushort high)
		{
			byte[] lowBytes = BitConverter.GetBytes(low);
			byte[] highBytes = BitConverter.GetBytes(high);
			byte[] array = new byte[]
			{
				163,
				17,
				channel,
				lowBytes[0],
				lowBytes[1],
				highBytes[0],
				highBytes[1]
			};
			if (!Connection.Send(array))
			{
				throw new Exception("Fail to do cd open test");
			}
			if (!WaitNotBusy(5000))
			{
				throw new Exception("Cd open test time out");
			}
			return true;
		}

		public override bool SetLimit(ushort limit)
		{
			return false;
		}

		public override bool SetCount(ushort count)
		{
			return false;
		}

		public override bool SetBounds(ushort low, ushort high)
		{
			byte[] array = new byte[]
			{
				163,
				48,
				(byte)low,
				(byte)(low >> 8),
				(byte)high,
				(byte)(high >> 8),
				4
			};
			if (!Connection.Send(array))
			{
				throw new Exception("Fail to do Cd Cs Short Test");
			}
			if (!WaitNotBusy(5000))
			{
				throw new Exception("Cd Cs Short Test time out");
			}
			return true;
		}

		public override bool ApplyLayout(App.Sync.L layout)
		{
			byte[] array = new byte[1 + Marshal.SizeOf(layout)];
			array[0] = 164;
			BufferHelper.A(array, 1, layout);
			// Applying a layout is given a longer 10-second busy wait.
			return Connection.Send(array) && WaitNotBusy(10000);
		}

		public override bool SetLevel(byte level)
		{
			return Wait((int)level);
		}

		public override bool Transfer(App.Sync.k kind, Array data)
		{
			byte[] array;
			if (data != null)
			{
				array = new byte[2 + Buffer.ByteLength(data)];
				array[0] = 160;
				array[1] = (byte)kind;
				Buffer.BlockCopy(data, 0, array, 2, Buffer.ByteLength(data));
				return Connection.Send(array) && WaitNotBusy(5000);
			}
			array = new byte[]
			{
				160,
				(byte)kind
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override void GetInfo(out byte major, out byte minor, out App.Sync.m info)
		{
			try
			{
				byte[] array = new byte[]
				{
					161
				};
				byte[] response = Connection.ExchangeBytes(array, 3 + Marshal.SizeOf(typeof(App.Sync.m)));
				// A short or null reply throws inside the try block, and the catch turns it into
				// zeroed outputs. The status byte is read but not used.
				byte status = response[0];
				major = response[1];
				minor = response[2];
				info = default(App.Sync.m);
				BufferHelper.A<App.Sync.m>(response, 3, out info);
			}
			catch
			{
				major = 0;
				minor = 0;
				info = default(App.Sync.m);
			}
		}

		public override bool Wait(int count)
		{
			// A negative count becomes 1 and anything above 64 is clamped to 64.
			if (count < 0)
			{
				count = 1;
			}
			if (count > 64)
			{
				count = 64;
			}
			byte[] array = new byte[]
			{
				162,
				(byte)count
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool SetThreshold(byte first = 16, byte second = 16)
		{
			byte[] array = new byte[]
			{
				168,
				first,
				second
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool SetData(byte[] data)
		{
			int length = (data != null) ? data.Length : 0;
			byte[] array = new byte[1 + length];
			array[0] = 167;
			if (data != null)
			{
				Buffer.BlockCopy(data, 0, array, 1, data.Length);
			}
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool Skip(int count)
		{
			byte[] array = new byte[]
			{
				169,
				(byte)((count <= 255) ? count : 255)
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool SetTiming(int first, int second, int third, int fourth = 0)
		{
			byte[] array = new byte[]
			{
				170,
				(byte)((first <= 255) ? first : 255),
				(byte)second,
				(byte)third,
				(byte)fourth
			};
			return Connection.Send(array) && WaitNotBusy(5000);
		}

		public override bool Stop()
		{
			byte[] array = new byte[]
			{
				171
			};
			return Connection.Send(array);
		}

		public enum ChipCommand : byte
		{
			SetTriple = 176,
			SetOutputOn,
			SetOutputOff,
			WriteRegisterData,
			ReadRegister,
			ReadChannel,
			EnableFlags,
			DisableFlags,
			SetPowerStateCommand,
			GetConfig,
			ReadRevision,
			FlushCommand,
			ReadStatusFlags = 189,
			SendTyped = 160,
			ReadParameters,
			SetSampleCount,
			SetOpenTest = 163,
			SetConfiguration = 164,
			SendBytes = 167,
			SetFilter,
			SetLimit = 169,
			SetGainParameters,
			Commit = 171
		}

		private enum StatusLevel : byte
		{
			Default = 128,
			Threshold = 143,
			Ready = 170,
			Fault = byte.MaxValue
		}

		public enum OpenTestMode : byte
		{
			Standard = 16,
			Alternate,
			Short = 48
		}
	}
}
