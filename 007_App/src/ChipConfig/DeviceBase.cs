/*
 * Defines the abstract device that chip code talks to: a transport channel that subclasses set,
 * plus many abstract primitives they must supply. Its concrete helpers are built only from those
 * primitives. The "At" methods call SetAddress and then a typed read or write. WaitUntilReady and
 * UpdateState read leading status bytes through ReadSpan. ReadResolved and WriteArrayAt call
 * ResolveOffset before ReadArray or WriteArray. The virtual operations throw NotSupportedException
 * unless a subclass overrides them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ChipConfig
{
	internal abstract class DeviceBase
	{
		/// <summary>
		/// Only subclasses set this, through SetTransport; until then it is null, which GetState
		/// reports as Read and which UpdateState needs to be set.
		/// </summary>
		private global::Device.TransferChannel transport;

		[SpecialName]
		public global::Device.TransferChannel GetTransport()
		{
			return transport;
		}

		[SpecialName]
		protected void SetTransport(global::Device.TransferChannel value)
		{
			transport = value;
		}

		[SpecialName]
		public ReadWriteMode GetState()
		{
			// A null transport maps to Read, so callers always get a mode.
			return GetTransport()?.GetLevel() ?? ReadWriteMode.Read;
		}

		public uint[] ReadWords32At(uint address, int count)
		{
			// SetAddress runs before each typed transfer in these helpers; its bool result is not
			// used, so the transfer runs either way.
			SetAddress(address);
			return ReadWords32(count);
		}

		public ushort[] ReadWords16At(uint address, int count)
		{
			SetAddress(address);
			return ReadWords16(count);
		}

		public byte[] ReadBytesAt(uint address, int count)
		{
			SetAddress(address);
			return ReadBytes(count);
		}

		public void WriteWords32At(uint address, uint[] data)
		{
			SetAddress(address);
			WriteWords32(data);
		}

		public void WriteWords16At(uint address, ushort[] data)
		{
			SetAddress(address);
			WriteWords16(data);
		}

		public void WriteBytesAt(uint address, byte[] data)
		{
			SetAddress(address);
			WriteBytes(data);
		}

		public byte[] ReadHeadBytes(int count)
		{
			return ReadSpan(0, count);
		}

		/// <summary>
		/// Polls byte 0 through ReadSpan, sleeping 1 ms between polls, until bit 0 is clear. The
		/// timeout counts only sleep time, one unit per pass, so the default 5000 allows up to 5000
		/// sleeps plus the time each read takes. A timeout of 0 or less still gets one read, and a
		/// null read ends the wait with false at once.
		/// </summary>
		public bool WaitUntilReady(int timeout = 5000)
		{
			int interval = 1;
			do
			{
				byte[] array = ReadHeadBytes(1);
				if (array == null)
				{
					return false;
				}
				// Bit 0 set means keep waiting: 0x03 waits, 0x02 returns true.
				if ((array[0] & 1) == 0)
				{
					return true;
				}
				Thread.Sleep(interval);
				timeout -= interval;
			}
			while (timeout > 0);
			return false;
		}

		public bool WriteFullBlock(byte[] data)
		{
			// Writes the whole array from index 0 through the abstract WriteBlock; a null array
			// throws before anything is written.
			return WriteBlock(data, 0, data.Length);
		}

		public byte[] ReadBlockOrNull(int count)
		{
			// Returns null rather than a partly filled array when ReadArray fails.
			byte[] array = new byte[count];
			if (ReadArray(array, 0, count))
			{
				return array;
			}
			return null;
		}

		public byte[] ReadResolved(ResponseStatus status, int length = 0)
		{
			// ResolveOffset always runs, even when length overrides its result: length 0 reads the
			// resolved size, and length 64 reads 64 bytes.
			int size = ResolveOffset(status, 0u);
			if (length != 0)
			{
				size = length;
			}
			return ReadBlockOrNull(size);
		}

		public bool WriteArrayAt(ResponseStatus status, Array data, int offset, int count)
		{
			// ResolveOffset is called for its effect before the write; its return value is
			// dropped.
			ResolveOffset(status, 0u);
			return WriteArray(data, offset, count);
		}

		[SpecialName]
		public virtual bool IsSupported()
		{
			return false;
		}

		public virtual bool ExecuteOp(BypassState state)
		{
			throw new NotSupportedException();
		}

		public virtual bool TryExecute(BypassState state)
		{
			throw new NotSupportedException();
		}

		public virtual bool SendRaw(int command, byte[] data)
		{
			throw new NotSupportedException();
		}

		public virtual byte[] ReceiveRaw(int count)
		{
			throw new NotSupportedException();
		}

		public void UpdateState()
		{
			// Byte 13 picks the transport mode: 1 gives Write, 2 gives Verify and 3 gives Erase.
			// The mode is set to Read first, so a null read or any other value leaves Read.
			byte[] array = ReadSpan(13, 1);
			GetTransport().SetMode(ReadWriteMode.Read);
			if (array != null)
			{
				if (array[0] == 1)
				{
					GetTransport().SetMode(ReadWriteMode.Write);
				}
				else if (array[0] == 2)
				{
					GetTransport().SetMode(ReadWriteMode.Verify);
				}
				else if (array[0] == 3)
				{
					GetTransport().SetMode(ReadWriteMode.Erase);
				}
			}
		}

		/// <summary>
		/// Everything from here down is left to subclasses. ReadSpan should return null on failure,
		/// since WaitUntilReady and UpdateState treat null as a failed read.
		/// </summary>
		[SpecialName]
		public abstract bool IsReady();

		public abstract bool SetAddress(uint address);

		public abstract uint[] ReadWords32(int count);

		public abstract ushort[] ReadWords16(int count);

		public abstract byte[] ReadBytes(int count);

		public abstract void WriteWords32(uint[] data);

		public abstract void WriteWords16(ushort[] data);

		public abstract void WriteBytes(byte[] data);

		public abstract byte[] ReadFrame(int count);

		public abstract uint ReadRegister(uint address);

		public abstract void WriteRegister(uint address, uint value);

		[SpecialName]
		public abstract bool IsBusy();

		public abstract bool SendCommand(global::Capture.Channel channel);

		public abstract byte ReadStatusByte();

		public abstract byte[] ReadRange(int offset, int count);

		public abstract byte[] ReadSpan(int offset, int count);

		public abstract bool TrySendCommand(global::Capture.Channel channel);

		[SpecialName]
		public abstract bool IsEnabled();

		public abstract global::Control.TouchInputMode Transform(global::Control.TouchInputMode mode);

		public abstract uint ReadWord(uint address);

		public abstract ushort ReadCount();

		public abstract bool WriteFields(uint address, uint field1 = 0u, uint field2 = 0u, uint field3 = 0u, uint field4 = 0u);

		public abstract bool TryReadInt(out int value);

		public abstract bool TryWriteWord(uint address, uint value = 0u);

		public abstract bool ConfigureWord(uint address, uint value = 0u);

		public abstract bool Initialize();

		public abstract bool IsBitSet(uint mask);

		public abstract byte[] ReadBlock(int count);

		public abstract bool CheckBits(uint address, uint mask);

		/// <summary>
		/// WriteFullBlock relies on this overload with offset 0 and the full length.
		/// </summary>
		public abstract bool WriteBlock(byte[] data, int offset, int count);

		public abstract bool ApplyState(global::Device.DeviceState state);

		public abstract uint ReadField(uint address, int shift, uint mask = 0u);

		public abstract uint ReadCounter();

		public abstract bool SetFlag(uint address, bool value = false);

		public abstract byte[] ExchangeBlock(byte[] data, int count);

		public abstract bool SendBlock(byte[] data);

		public abstract bool ApplyConfig(global::Device.DeviceConfig config);

		public abstract byte[] ReadWordBlock(ushort address, int count);

		public abstract bool SelectWord(ushort address);

		public abstract bool WriteWordBlock(ushort address, byte[] data, int offset, int count);

		/// <summary>
		/// ReadResolved uses the returned int as a byte count for ReadBlockOrNull.
		/// </summary>
		public abstract int ResolveOffset(ResponseStatus status, uint extra = 0u);

		public abstract bool ReadArray(Array buffer, int offset, int count);

		public abstract bool WriteArray(Array buffer, int offset, int count);

		public abstract uint ReadMasked(uint address, uint mask = 0u);

		public abstract string GetVersionText();

		public abstract void Reset();

		public abstract byte[] ReadAll();

		[SpecialName]
		public abstract bool IsOpen();

		public abstract bool SetTriple(byte first, byte second, byte third = 0);

		public abstract bool SetMode(byte mode);

		public abstract bool IsPaused();

		public abstract bool IsLocked();

		public abstract bool IsValid();

		[SpecialName]
		public abstract bool IsCalibrated();

		public abstract bool SetChannel(byte channel);

		public abstract byte[] ReadChannel(byte channel);

		public abstract bool TryReadStatus(out bool ready, out byte status);

		public abstract bool SetEnable(bool enable, byte value);

		public abstract bool SetRange(byte index, ushort low, ushort high);

		public abstract bool ApplyRange(byte index, ushort low, ushort high);

		public abstract bool SetLimit(ushort limit);

		public abstract bool SetThreshold(ushort threshold);

		public abstract bool SetWindow(ushort start, ushort end);

		public abstract bool ApplyProfile(EqualizerRecord profile);

		public abstract bool SetLevel(byte level);

		public abstract byte[] ReadSegment(out bool done, int count);

		public abstract bool LoadInto(FilterMode mode, Array buffer);

		public abstract void ReadVersion(out byte major, out byte minor, out RawSettings settings);

		public abstract bool SeekTo(int position);

		public abstract byte[] ReadSequence(int count);

		public abstract bool Begin(byte first = 16, byte second = 16);

		public abstract bool WaitMicroseconds(int microseconds);

		public abstract bool Compare(int first, int second, int third);

		public abstract bool IsDone();
	}
}
