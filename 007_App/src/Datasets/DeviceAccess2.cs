/*
 * Defines byte constants for partition kinds and an abstract device access layer whose derived
 * classes implement the raw operations. The concrete members build on those operations. The
 * address-taking read and write overloads first call SetSerialNumber with the address and then the
 * matching count- or data-based operation. WaitReady polls a one-byte reply until its lowest bit
 * clears, and UpdateStatus maps a status reply onto the transport's ReadMode. Derived classes
 * supply the transport through SetTransport, and it is read back through GetTransport and
 * GetStatus.
 */
namespace Datasets
{
    using System;
    using System.Threading;

    using Capture;
    using Control;
    using Foundation;

    /// <summary>
    /// Shared byte codes. Unused has the same value that GetDefaultValue returns.
    /// </summary>
    public static class KnownCodes
    {
        public static readonly byte Zero = 0x00;
        public static readonly byte Unused = 0xff;

        /// <summary>
        /// Partition kind codes. The values run from 1 to 7 and then jump to 0x0e and 0x0f.
        /// </summary>
        public static class PartitionTypes
        {
            public static readonly byte Primary = 0x01;
            public static readonly byte Secondary = 0x02;
            public static readonly byte Boot = 0x03;
            public static readonly byte Data = 0x04;
            public static readonly byte Config = 0x05;
            public static readonly byte Calibration = 0x06;
            public static readonly byte Diagnostic = 0x07;
            public static readonly byte Factory = 0x0e;
            public static readonly byte Extended = 0x0f;
        }
    }

    internal abstract class DeviceAccess2
    {
        /// <summary>
        /// Set only through SetTransport by derived classes; it stays null until then.
        /// </summary>
        private ByteTransfer transport;

        /// <summary>
        /// Reads two words for an index; IsBitSet is built on it.
        /// </summary>
        public abstract bool TryReadWordPair(byte index, out ushort first, out ushort second);

        public abstract bool CanReadReport();

        public abstract bool SetSerialNumber(uint value);

        public abstract uint[] ReadUInt32s(int count);

        public abstract ushort[] ReadUInt16s(int count);

        public abstract byte[] ReadBytes(int count);

        public abstract void WriteUInt32s(uint[] values);

        public abstract void WriteUInt16s(ushort[] values);

        public abstract void WriteBytes(byte[] values);

        public abstract byte[] ReadBlock(int count);

        public abstract uint ReadCounter(uint index);

        public abstract void SetCounter(uint index, uint value);

        public abstract bool CanWriteReport();

        public abstract bool SetProtocolMode(Channel channel);

        public abstract byte ReadStatusByte();

        public abstract byte[] ExchangeData(int command, int length);

        public abstract byte[] ExchangeRaw(int command, int length);

        public abstract bool SetFlags(Channel channel);

        public abstract bool CanSeek();

        public abstract TouchInputMode ResolveState(TouchInputMode mode);

        public abstract uint ExchangeUInt32(uint value);

        public abstract ushort ReadPageSize();

        public abstract bool WriteConfig(uint value0, uint value1 = 0, uint value2 = 0, uint value3 = 0,
                               uint value4 = 0);

        public abstract bool ReadCount(out int count);

        public abstract bool SetAddress(uint address, uint extra = 0);

        public abstract bool SetLimits(uint low, uint high = 0);

        public abstract bool ResetDevice();

        public abstract bool SetTimeout(uint timeout);

        public abstract byte[] ReadRegisters(int count);

        public abstract bool SetTimeWindow(uint start, uint end);

        public abstract bool WriteData(byte[] data, int offset, int count);

        public abstract bool SetProductIdentity(FirmwareRate rate);

        public abstract uint ExchangeTriple(uint value, int index, uint extra = 0);

        public abstract uint ReadWord();

        public abstract bool SetLedState(uint led, bool on = false);

        public abstract byte[] ExchangeBlock(byte[] data, int length);

        public abstract bool WriteBlock(byte[] data);

        public abstract bool SetPowerMode(FirmwareLinkState state);

        public abstract byte[] ReadChunked(ushort bank, int count);

        public abstract bool SelectBank(ushort bank);

        public abstract bool WriteChunked(ushort bank, byte[] data, int offset, int count);

        public abstract int QueryAttributeKind(ResponseCode code, uint value = 0);

        public abstract bool WriteRaw(System.Array data, int offset, int count);

        public abstract bool WriteBuffer(System.Array data, int offset, int count);

        public abstract uint QueryTimer(uint value, uint extra = 0);

        public abstract string ReadString();

        public abstract void Reset();

        public abstract byte[] ReadMessage();

        public abstract bool IsConnected();

        public abstract bool SetThreeBytes(byte first, byte second, byte third = 0);

        public abstract bool IsReady();

        public abstract bool SetByte(byte value);

        public abstract byte[] ReadByteArray(byte index);

        public abstract bool TryGetFlagAndValue(out bool flag, out byte value);

        public abstract bool SetFlag(bool flag, byte value);

        public abstract bool SetRange(byte index, ushort low, ushort high);

        public abstract bool SetBounds(byte index, ushort low, ushort high);

        public abstract bool SetShort(ushort value);

        public abstract bool ClearShort(ushort value);

        public abstract bool SetShortPair(ushort first, ushort second);

        public abstract bool SetKind(MotionRecord record);

        public abstract bool ClearByte(byte value);

        public abstract bool SetRangeChecked(byte index, ushort low, ushort high);

        public abstract byte[] ReadFlaggedBytes(out bool flag, int count);

        public abstract bool SetData(OperatingMode mode, System.Array data);

        public abstract void ReadStatus(out byte first, out byte second, out AfeRegisters registers);

        public abstract bool SetLevel(int level);

        public abstract byte[] ReadLevel(int level);

        public abstract bool SetThresholds(byte low = 16, byte high = 16);

        public abstract bool SetPayload(byte[] payload);

        public abstract bool SetCount(int count);

        public abstract bool SetTiming(int first, int second, int third, int fourth = 0);

        public abstract bool SetExtendedPayload(byte[] payload);

        public abstract bool SetDelay(int delay);

        [Obsolete("This property is obsolete. Use MM_PenTipRingScan instead.", false)]
        public abstract bool Calibrate();

        public ByteTransfer GetTransport() {
            return this.transport;
        }

        protected void SetTransport(ByteTransfer value) {
            this.transport = value;
        }

        /// <summary>
        /// A missing transport reads as ReadMode.Read instead of failing.
        /// </summary>
        public ReadMode GetStatus()
        {
            return this.GetTransport()?.Transport() ?? ReadMode.Read;
        }

        /// <summary>
        /// Returns false when the pair cannot be read. The second word is never examined.
        /// </summary>
        public bool IsBitSet(byte byte2) {
            ushort short2;
            ushort short3;
            if (this.TryReadWordPair((byte)byte2, out short2, out short3))
            {
                // The low nibble n of the index selects bit n of the first word.
                int num = (int)(byte2 & 15);
                // Index 0x23 selects bit 3, so the first word is tested against mask 8.
                if (((int)short2 & 1 << num) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// SetSerialNumber runs first and the one-argument overload second; its bool result is not
        /// used. The five overloads below follow the same pattern.
        /// </summary>
        public uint[] ReadUInt32s(uint address, int count)
        {
            this.SetSerialNumber((uint)address);
            return this.ReadUInt32s(count);
        }

        public ushort[] ReadUInt16s(uint address, int count)
        {
            this.SetSerialNumber((uint)address);
            return this.ReadUInt16s(count);
        }

        public byte[] ReadBytes(uint address, int count)
        {
            this.SetSerialNumber((uint)address);
            return this.ReadBytes(count);
        }

        public void WriteUInt32s(uint address, uint[] values)
        {
            this.SetSerialNumber((uint)address);
            this.WriteUInt32s(values);
        }

        public void WriteUInt16s(uint address, ushort[] values)
        {
            this.SetSerialNumber((uint)address);
            this.WriteUInt16s(values);
        }

        public void WriteBytes(uint address, byte[] values)
        {
            this.SetSerialNumber((uint)address);
            this.WriteBytes(values);
        }

        /// <summary>
        /// Sends command 0 through ExchangeRaw. WaitReady calls it with a count of 1 and reads the
        /// first byte as a busy flag.
        /// </summary>
        public byte[] ReadOne(int count)
        {
            return this.ExchangeRaw(0, count);
        }

        /// <summary>
        /// Each attempt sleeps 1 ms and subtracts 1, so the default 5000 allows up to 5000 polls;
        /// time spent inside ReadOne is not counted. The do-while polls once even when timeout
        /// starts at zero or below.
        /// </summary>
        public bool WaitReady(int timeout = 5000) {
            int num = 1;
            do
            {
                byte[] array = this.ReadOne(1);
                // A null reply is treated the same as busy.
                if (array == null)
                {
                    Thread.Sleep(num);
                    timeout -= num;
                }
                else
                {
                    // Bit 0 clear means ready. A reply of 0x02 returns true, while 0x03 keeps
                    // waiting.
                    if (((int)array[0] & 1) == 0)
                    {
                        return true;
                    }
                    Thread.Sleep(num);
                    timeout -= num;
                }
            }
            while (timeout > 0);
            return false;
        }

        /// <summary>
        /// Sends the whole array from offset 0. A null array throws on data.Length.
        /// </summary>
        public bool WriteBytes2(byte[] data)
        {
            return this.WriteData(data, 0, data.Length);
        }

        /// <summary>
        /// Allocates count bytes and passes them to WriteRaw. The buffer is returned only if
        /// WriteRaw reports success; otherwise the result is null.
        /// </summary>
        public byte[] ReadBytes2(int count)
        {
            byte[] array = new byte[(uint)count];
            if (this.WriteRaw((Array)array, 0, count))
            {
                return array;
            }
            return null;
        }

        /// <summary>
        /// Reports not connected by default; derived classes override this to report otherwise.
        /// </summary>
        public virtual bool IsConnected2() {
            return false;
        }
        
        /// <summary>
        /// Not supported in the base class. This and the next three virtual operations only work on
        /// a derived class that overrides them.
        /// </summary>
        public virtual bool EnableCommand(PowerState state)
        {
            throw new NotSupportedException();
        }

        public virtual bool DisableCommand(PowerState state)
        {
            throw new NotSupportedException();
        }

        public virtual bool WriteArray(int index, byte[] data)
        {
            throw new NotSupportedException();
        }

        public virtual byte[] ReadRaw(int count) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Needs a transport, because GetTransport() is dereferenced without a null check. ReadMode
        /// is reset to Read before the reply is examined, so a null reply or a code other than 1, 2
        /// or 3 leaves it at Read.
        /// </summary>
        public void UpdateStatus()
        {
            byte[] array = this.ExchangeRaw(9, 1);
            this.GetTransport().Transport(ReadMode.Read);
            if (array == null)
            {
                return;
            }
            // Code 1 selects Write, 2 selects Verify and 3 selects Erase.
            if ((int)array[0] == 1)
            {
                this.GetTransport().Transport(ReadMode.Write);
                return;
            }
            if ((int)array[0] == 2)
            {
                this.GetTransport().Transport(ReadMode.Verify);
                return;
            }
            if ((int)array[0] == 3)
            {
                this.GetTransport().Transport(ReadMode.Erase);
            }
        }

        /// <summary>
        /// Default byte value 255, matching KnownCodes.Unused. It is virtual so derived classes can
        /// supply another.
        /// </summary>
        public virtual byte GetDefaultValue() {
            return 255;
        }

    }
}
