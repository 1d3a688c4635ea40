/*
 * Declares the abstract operations a concrete device must supply and builds shared helpers on top
 * of them. The Block helpers call SetEnabledFlag with the given value before each transfer.
 * WaitNotBusy polls a status byte through ReadSpan, and SyncState maps a byte reported by the
 * device onto the parent transport's FirmwareAccess state. The parent transport is held in one
 * private field, set only through SetParent, and both GetDeviceInfo and SyncState read through it.
 * The mode and raw data methods throw NotSupportedException unless a subclass overrides them.
 */
using System;
using Capture;
using Control;
using Hardware.Layouts;

namespace Foundation
{
    /// <summary>
    /// Abstract device
    /// </summary>
    abstract class DeviceBase
    {
        /// <summary>
        /// Set by subclasses through SetParent; GetDeviceInfo tolerates it being null, but
        /// SyncState does not.
        /// </summary>
        private BufferTransport parent;
        public abstract bool TryReadPair(byte p0, out ushort p1, out ushort p2);
        [System.Runtime.CompilerServices.SpecialName]
        public abstract bool IsConnected();
        public abstract bool SetEnabledFlag(uint p0);
        public abstract uint[] ReadWords32(int p0);
        public abstract ushort[] ReadWords16(int p0);
        public abstract byte[] ReadBytes(int p0);
        public abstract void WriteWords32(uint[] p0);
        public abstract void WriteWords16(ushort[] p0);
        public abstract void WriteBytes(byte[] p0);
        public abstract byte[] ReadBlock(int p0);
        public abstract uint ReadValue(uint p0);
        public abstract void WriteValue(uint p0, uint p1);
        [System.Runtime.CompilerServices.SpecialName]
        public abstract bool HasPendingData();
        public abstract bool StartOperation(Channel p0);
        public abstract byte ReadStatusByte();
        public abstract byte[] ReadRange(int p0, int p1);
        public abstract byte[] ReadSpan(int p0, int p1);
        public abstract bool CancelOperation(Channel p0);
        [System.Runtime.CompilerServices.SpecialName]
        public abstract bool IsIdle();
        public abstract TouchInputMode Transform(TouchInputMode p0);
        public abstract uint ReadCounter(uint p0);
        public abstract ushort ReadStatusWord();
        public abstract bool SetCalibrationValues(uint p0, uint p1 = 0, uint p2 = 0, uint p3 = 0, uint p4 = 0);
        public abstract bool GetCurrentIndex(out int p0);
        public abstract bool SetOption(uint p0, uint p1 = 0);
        public abstract bool ClearOption(uint p0, uint p1 = 0);
        public abstract bool Reset();
        public abstract bool HasFlag(uint p0);
        public abstract byte[] ReadPage(int p0);
        public abstract bool TestFlags(uint p0, uint p1);
        public abstract bool TransferBuffer(byte[] p0, int p1, int p2);
        public abstract bool ApplySetting(RateCode p0);
        public abstract uint ReadField(uint p0, int p1, uint p2 = 0);
        public abstract uint GetVersion();
        public abstract bool SetBit(uint p0, bool p1 = false);
        public abstract byte[] ProcessBuffer(byte[] p0, int p1);
        public abstract bool SendBuffer(byte[] p0);
        public abstract bool SendCommand(LinkState p0);
        public abstract byte[] ReadUshortBlock(ushort p0, int p1);
        public abstract bool SendWord(ushort p0);
        public abstract bool WriteBlock(ushort p0, byte[] p1, int p2, int p3);
        public abstract int GetLength(FirmwareResponse p0, uint p1 = 0);
        public abstract bool ReadArray(Array p0, int p1, int p2);
        public abstract bool WriteArray(Array p0, int p1, int p2);
        public abstract uint ReadMasked(uint p0, uint p1 = 0);
        public abstract string GetDescription();
        public abstract void Flush();
        public abstract byte[] ReadAll();
        [System.Runtime.CompilerServices.SpecialName]
        public abstract bool IsOpen();
        public abstract bool SetRegister(byte p0, byte p1, byte p2 = 0);
        public abstract bool Select(byte p0);
        public abstract bool IsPresent();
        public abstract bool IsEnabled();
        public abstract bool IsValid();
        [System.Runtime.CompilerServices.SpecialName]
        public abstract bool IsLocked();
        public abstract bool Unlock(byte p0);
        public abstract byte[] ReadRegisters(byte p0);
        public abstract bool TryReadState(out bool p0, out byte p1);
        public abstract bool SetState(bool p0, byte p1);
        public abstract bool SetRange(byte p0, ushort p1, ushort p2);
        public abstract bool CheckRange(byte p0, ushort p1, ushort p2);
        public abstract bool ValidateWord(ushort p0);
        public abstract bool ValidateCount(ushort p0);
        public abstract bool SetPair(ushort p0, ushort p1);
        public abstract bool SetConfig(CalibrationData p0);
        public abstract bool EnableChannel(byte p0);
        public abstract bool ClearRange(byte p0, ushort p1, ushort p2);
        public abstract byte[] ReadWithFlag(out bool p0, int p1);
        public abstract bool LoadTable(SensorMode p0, Array p1);
        public abstract void GetInfo(out byte p0, out byte p1, out InfoRecord p2);
        public abstract bool SeekTo(int p0);
        public abstract byte[] ReadSegment(int p0);
        public abstract bool Calibrate(byte p0 = 16, byte p1 = 16);
        public abstract bool ProgramBuffer(byte[] p0);
        public abstract bool SkipBytes(int p0);
        public abstract bool ConfigureWindow(int p0, int p1, int p2, int p3 = 0);
        public abstract bool VerifyBuffer(byte[] p0);
        public abstract bool Initialize();
        [System.Runtime.CompilerServices.SpecialName]
        public BufferTransport Parent()
        {
            return parent;
        }
        [System.Runtime.CompilerServices.SpecialName]
        protected void SetParent(BufferTransport value)
        {
            parent = value;
        }
        /// <summary>
        /// Falls back to FirmwareAccess.Read when no parent is set, so callers get a value even
        /// before a transport is attached.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public FirmwareAccess GetDeviceInfo()
        {
            return this.Parent()?.GetRegisters() ?? FirmwareAccess.Read;
        }
        /// <summary>
        /// Tests bit (n &amp; 15) of the first value from TryReadPair, so only the low four bits of
        /// n choose the bit: n = 0x13 checks mask 0x8. The second value is ignored, and a failed
        /// read counts as not set.
        /// </summary>
        public bool IsBitSet(byte n)
        {
            ushort eccParityBits, eccAble;
            if (this.TryReadPair(n, out eccParityBits, out eccAble))
            {
                int num = n & 15;
                if ((eccParityBits & (1 << num)) != 0)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Each Block helper calls SetEnabledFlag(ba) first and then transfers. The result of
        /// SetEnabledFlag is ignored, so the transfer runs even if that call reports failure.
        /// </summary>
        public uint[] ReadWords32Block(uint ba, int size)
        {
            this.SetEnabledFlag(ba);
            return this.ReadWords32(size);
        }
        public ushort[] ReadWords16Block(uint ba, int size)
        {
            this.SetEnabledFlag(ba);
            return this.ReadWords16(size);
        }
        public byte[] ReadBytesBlock(uint ba, int size)
        {
            this.SetEnabledFlag(ba);
            return this.ReadBytes(size);
        }
        public void WriteWords32Block(uint ba, uint[] buf)
        {
            this.SetEnabledFlag(ba);
            this.WriteWords32(buf);
        }
        public void WriteWords16Block(uint ba, ushort[] buf)
        {
            this.SetEnabledFlag(ba);
            this.WriteWords16(buf);
        }
        public void WriteBytesBlock(uint ba, byte[] buf)
        {
            this.SetEnabledFlag(ba);
            this.WriteBytes(buf);
        }
        /// <summary>
        /// Reads size bytes from position 0 through ReadSpan; WaitNotBusy uses it with size 1 to
        /// fetch the status byte.
        /// </summary>
        public byte[] ReadSequence(int size)
        {
            return this.ReadSpan(0, size);
        }
        /// <summary>
        /// wait device ready
        /// </summary>
        /// <param name="millis"></param>
        /// <returns></returns>
        public bool WaitNotBusy(int millis = 5000/*ms*/)
        {
            // Bit 0 of the first byte is the busy flag, and each busy poll sleeps 1 ms and
            // subtracts 1 from millis, so the default allows about 5000 polls. Real elapsed time
            // is longer, since each read takes time and Sleep(1) may oversleep. A null read
            // returns false at once, and because the loop test comes after the body, millis of 0
            // or less still gets one poll.
            int interval = 1;
            do
            {
                byte[] reg = this.ReadSequence(1);
                if (reg == null)
                {
                    return false;
                }
                else
                {
                    if ((reg[0] & 1) == 0) /* ready bit */
                    {
                        return true;
                    }
                    else
                    {
                        /* busy */
                        System.Threading.Thread.Sleep(interval);
                        millis -= interval;
                    }
                }
            }
            while (millis > 0);
            // A timeout while still busy also returns false, so callers cannot tell a timeout from
            // a failed read.
            return false;
        }
        /// <summary>
        /// Sends the whole buffer from offset 0; a null buf throws NullReferenceException at
        /// buf.Length before anything is sent.
        /// </summary>
        public bool WriteAll(byte[] buf)
        {
            return this.TransferBuffer(buf, 0, buf.Length);
        }
        /// <summary>
        /// Allocates the result first and returns it only when ReadArray reports success; otherwise
        /// the buffer is discarded and null returned.
        /// </summary>
        public byte[] ReadExact(int length)
        {
            byte[] ret = new byte[length];
            if (this.ReadArray((Array)ret, 0, length))
            {
                return ret;
            }
            return null;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool SupportsRead()
        {
            return false;
        }
        /// <summary>
        /// These four mode and data methods have no base behaviour and throw NotSupportedException,
        /// so callers must be sure the concrete device overrides them.
        /// </summary>
        public virtual bool SetMode(FirmwareStage uv)
        {
            throw new NotSupportedException();
        }
        public virtual bool ApplyMode(FirmwareStage km)
        {
            throw new NotSupportedException();
        }
        public virtual bool SendData(int events, byte[] data)
        {
            throw new NotSupportedException();
        }
        public virtual byte[] ReceiveData(int events)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Resets the parent to FirmwareAccess.Read before decoding, so a null read or any byte
        /// other than 1, 2 or 3 leaves it at Read; 1 maps to Write, 2 to Verify and 3 to Erase.
        /// Parent must be set beforehand, as it is dereferenced without a check.
        /// </summary>
        public void SyncState()
        {
            byte[] state = this.ReadSpan(9, 1);
            this.Parent().SetRegisters(FirmwareAccess.Read);
            if (state != null)
            {
                if (state[0] == 1)
                {
                    this.Parent().SetRegisters(FirmwareAccess.Write);
                    return;
                }
                if (state[0] == 2)
                {
                    this.Parent().SetRegisters(FirmwareAccess.Verify);
                    return;
                }
                if (state[0] == 3)
                {
                    this.Parent().SetRegisters(FirmwareAccess.Erase);
                }
            }
        }
        public virtual byte GetDefaultId()
        {
            return 255;
        }
        /// <summary>
        /// Protected, so only subclasses construct devices, and the parent stays null until
        /// SetParent runs.
        /// </summary>
        protected DeviceBase()
        {
        }
    }
}
