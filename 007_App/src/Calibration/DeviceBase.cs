/*
 * Defines the abstract contract that a device driver implements, plus helpers built only from that
 * contract. Each address-based helper calls SelectAddress and then the matching transfer.
 * WaitUntilReady polls byte 0, and UpdateStatusFromDevice maps byte 13 onto the session's
 * calibration kind. Subclasses set the session through SetSession.
 */
using System;
using System.Threading;
using App.Merging;
using C;
using Firmware;

namespace Calibration
{
	internal abstract class DeviceBase
	{
		private Session session;

		public abstract bool IsOpen();

		public abstract bool SelectAddress(uint address);

		public abstract uint[] ReadUint32Array(int count);

		public abstract ushort[] ReadUint16Array(int count);

		public abstract byte[] ReadBytes(int count);

		public abstract void WriteUint32Array(uint[] values);

		public abstract void WriteUint16Array(ushort[] values);

		public abstract void WriteBytes(byte[] values);

		public abstract byte[] ReadRawBytes(int count);

		public abstract uint ReadRegister(uint address);

		public abstract void WriteRegister(uint address, uint value);

		public abstract bool IsIdle();

		public abstract bool SendCommand(Command command);

		public abstract byte ReadStatusByte();

		public abstract byte[] ReadRange(int offset, int count);

		public abstract byte[] ReadRangeChecked(int offset, int count);

		public abstract bool TrySendCommand(Command command);

		public abstract bool IsAvailable();

		public abstract InputKindEx ApplyFilter(InputKindEx kind);

		public abstract uint ExchangeWord(uint value);

		public abstract ushort ReadStatusWord();

		public abstract bool ConfigureBits(uint value, uint arg1 = 0U, uint arg2 = 0U, uint arg3 = 0U, uint arg4 = 0U);

		public abstract bool TryReadCount(out int count);

		public abstract bool WriteBitField(uint address, uint value = 0U);

		public abstract bool CheckBitField(uint address, uint value = 0U);

		public abstract bool ResetDevice();

		public abstract bool TestFlag(uint flag);

		public abstract byte[] ReadBlock(int count);

		public abstract bool TestMask(uint value, uint mask);

		public abstract bool WriteBuffer(byte[] buffer, int offset, int count);

		public abstract bool ApplyFilter(Profile profile);

		public abstract uint ReadIndexed(uint address, int index, uint defaultValue = 0U);

		public abstract uint ReadCurrentWord();

		public abstract bool SetEnabledFlag(uint flag, bool enabled = false);

		public abstract byte[] ReadFromBuffer(byte[] buffer, int count);

		public abstract bool WriteFull(byte[] data);

		public abstract bool ApplyLayout(Layout layout);

		public abstract byte[] ReadBlockByKey(ushort key, int count);

		public abstract bool SelectKey(ushort key);

		public abstract bool WriteBlockByKey(ushort key, byte[] buffer, int offset, int count);

		public abstract int ResolveLength(CalibrationLevel level, uint value = 0U);

		public abstract bool ReadArray(Array buffer, int offset, int count);

		public abstract bool WriteArray(Array buffer, int offset, int count);

		public abstract uint ReadFieldValue(uint address, uint field = 0U);

		public abstract string GetDescription();

		public abstract void Flush();

		public abstract byte[] ReadAll();

		public abstract bool IsAttached();

		public abstract bool SetLevels(byte first, byte second, byte third = 0);

		public abstract bool SetLevel(byte level);

		public abstract bool IsValid();

		public abstract bool IsComplete();

		public abstract bool HasError();

		public abstract bool IsPaused();

		public abstract bool TrySetLevel(byte level);

		public abstract byte[] ReadLevelData(byte level);

		public abstract bool TryReadStatus(out bool ready, out byte status);

		public abstract bool SetMode(bool enabled, byte mode);

		public abstract bool SetRange(byte channel, ushort low, ushort high);

		public abstract bool TrySetRange(byte channel, ushort low, ushort high);

		public abstract bool TryWriteCount(ushort count);

		public abstract bool WriteCount(ushort count);

		public abstract bool SetWindow(ushort start, ushort end);

		public abstract bool SendPacket(CalibrationShort packet);

		public abstract bool CheckLevel(byte level);

		public abstract byte[] ReadStatusBlock(out bool ready, int count);

		public abstract bool LoadRegion(SensorMode mode, Array data);

		public abstract void ReadTiming(out byte first, out byte second, out F settings);

		public abstract bool VerifyLength(int length);

		public abstract byte[] ReadTail(int count);

		public abstract bool SetTimingRange(byte low = 16, byte high = 16);

		public abstract bool SkipCount(int count);

		public abstract bool ValidateRange(int start, int end, int step);

		public abstract bool IsSynchronized();

		public Session GetSession()
		{
			return this.session;
		}

		protected void SetSession(Session value)
		{
			this.session = value;
		}

		/// <summary>
		/// Returns CalibrationKind.None when no session has been set.
		/// </summary>
		public CalibrationKind GetStatus()
		{
			Session current = this.GetSession();
			return (current != null) ? current.A() : CalibrationKind.None;
		}

		/// <summary>
		/// The transfer still runs when SelectAddress returns false, because its result is not
		/// checked.
		/// </summary>
		public uint[] ReadUint32ArrayAt(uint address, int count)
		{
			this.SelectAddress(address);
			return this.ReadUint32Array(count);
		}

		public ushort[] ReadUint16ArrayAt(uint address, int count)
		{
			this.SelectAddress(address);
			return this.ReadUint16Array(count);
		}

		public byte[] ReadBytesAt(uint address, int count)
		{
			this.SelectAddress(address);
			return this.ReadBytes(count);
		}

		public void WriteUint32ArrayAt(uint address, uint[] values)
		{
			this.SelectAddress(address);
			this.WriteUint32Array(values);
		}

		public void WriteUint16ArrayAt(uint address, ushort[] values)
		{
			this.SelectAddress(address);
			this.WriteUint16Array(values);
		}

		public void WriteBytesAt(uint address, byte[] values)
		{
			this.SelectAddress(address);
			this.WriteBytes(values);
		}

		public byte[] ReadFirstBytes(int count)
		{
			return this.ReadRangeChecked(0, count);
		}

		/// <summary>
		/// Returns true once bit 0 of byte 0 is clear, and false at once on a null read. The polls
		/// are 1 ms apart. Elapsed time is measured by int subtraction of TickCount, which stays
		/// correct when TickCount wraps. At least one read happens even with a timeout of 0.
		/// </summary>
		public bool WaitUntilReady(int timeout = 5000)
		{
			int delay = 1;
			int tickCount = Environment.TickCount;
			do
			{
				byte[] array = this.ReadFirstBytes(1);
				if (array == null)
				{
					return false;
				}
				if ((array[0] & 1) == 0)
				{
					return true;
				}
				Thread.Sleep(delay);
			}
			while (Environment.TickCount - tickCount < timeout);
			return false;
		}

		/// <summary>
		/// data must not be null, because its Length is read before the call.
		/// </summary>
		public bool WriteWhole(byte[] data)
		{
			return this.WriteBuffer(data, 0, data.Length);
		}

		/// <summary>
		/// Returns null rather than a partly filled array when ReadArray reports failure.
		/// </summary>
		public byte[] ReadExact(int count)
		{
			byte[] array = new byte[count];
			if (this.ReadArray(array, 0, count))
			{
				return array;
			}
			return null;
		}

		/// <summary>
		/// ResolveLength is always called, but a nonzero count replaces its result; count 0 uses
		/// the resolved length.
		/// </summary>
		public byte[] ReadSized(CalibrationLevel level, int count = 0)
		{
			int num = this.ResolveLength(level, 0U);
			if (count != 0)
			{
				num = count;
			}
			return this.ReadExact(num);
		}

		/// <summary>
		/// The result of ResolveLength is discarded, so count alone sets the write size.
		/// </summary>
		public bool WriteSized(CalibrationLevel level, Array buffer, int offset, int count)
		{
			this.ResolveLength(level, 0U);
			return this.WriteArray(buffer, offset, count);
		}

		/// <summary>
		/// Subclasses that do not override these get false here, and NotSupportedException from the
		/// optional operations below.
		/// </summary>
		public virtual bool IsSupported()
		{
			return false;
		}

		public virtual bool SetOption(SensorPolarity option)
		{
			throw new NotSupportedException();
		}

		public virtual bool TrySetOption(SensorPolarity option)
		{
			throw new NotSupportedException();
		}

		public virtual bool SetBlock(int index, byte[] data)
		{
			throw new NotSupportedException();
		}

		public virtual byte[] ReadExtended(int count)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The kind is reset to None before the result is checked, so a null read or any byte other
		/// than 1, 2 or 3 leaves it at None. The values 1, 2 and 3 map to First, Second and Third.
		/// A session must be set before the call, because GetSession() is used without a null
		/// check.
		/// </summary>
		public void UpdateStatusFromDevice()
		{
			byte[] array = this.ReadRangeChecked(13, 1);
			this.GetSession().A(CalibrationKind.None);
			if (array != null)
			{
				if (array[0] == 1)
				{
					this.GetSession().A(CalibrationKind.First);
					return;
				}
				if (array[0] == 2)
				{
					this.GetSession().A(CalibrationKind.Second);
					return;
				}
				if (array[0] == 3)
				{
					this.GetSession().A(CalibrationKind.Third);
				}
			}
		}
	}
}
