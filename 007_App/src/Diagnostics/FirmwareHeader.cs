/*
 * Decodes a packed firmware header and defines the abstract channel the tool uses to talk to the
 * device. FirmwareHeader is marshaled byte for byte from raw header data and turns its fields into
 * a version string, a name, a protocol version and a partition label. ProtocolCodes holds status
 * and mode byte constants. ChannelBase declares the transport primitives each concrete channel
 * implements, and builds addressed reads and writes, ready polling and device-state detection on
 * top of them. The addressed helpers depend on a channel selection always preceding the transfer.
 */
using App.Merging;
using Flash;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Diagnostics
{
    /// <summary>
    /// Sequential layout with Pack = 1 puts the fields back to back in declared order with no
    /// padding. Reordering, adding or resizing any field shifts every later offset, and the array
    /// fields marshal only with their SizeConst lengths.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    class FirmwareHeader
    {
        public uint versionWord;
        public uint versionWordSecondary;
        public uint reservedWord;
        public byte flagsByte;
        public byte reservedByte;
        public byte partitionIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] nameHead;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        [System.Reflection.Obfuscation(Exclude = true)]
        public byte[] RomSignature;
        public byte protocolVersionWord;
        public byte revisionByte;
        public ushort reservedShortA;
        public ushort reservedShortB;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] asciiTag;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] zalnozaData;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] nameTail;

        /// <summary>
        /// Joins the 8 head bytes and 8 tail bytes, then cuts at the first 0x2D byte, which is
        /// itself dropped. With no 0x2D byte the index stays at the head length, so only the 8 head
        /// bytes come back; a 0x2D at position 0 gives an empty array.
        /// </summary>
        public byte[] GetNameBytes()
        {
            byte[] ba = new byte[nameHead.Length + nameTail.Length];
            Buffer.BlockCopy(nameHead, 0, ba, 0, nameHead.Length);
            Buffer.BlockCopy(nameTail, 0, ba, nameHead.Length, nameTail.Length);

            uint index = (uint)nameHead.Length;
            for (uint i = 0; (ulong)i < (ulong)((long)ba.Length); ++i)
            {
                if (ba[(int)i] == (byte)0x2d)
                {
                    index = i;
                    break;
                }
            }
            byte[] opVer = new byte[(int)index];
            Buffer.BlockCopy(ba, 0, opVer, 0, opVer.Length);
            return opVer;
        }
        public string FormatVersion()
        {
            char[] array = new char[]{
                (char)0,
                '.',
                (char)0,
                '.',
                (char)0,
                '.',
                (char)0
            };
            array[0] = (char)((byte)0x30 + ((this.versionWord >> 28 & 15)));
            array[2] = (char)((byte)0x30 + ((this.versionWord >> 24 & 15)));
            array[4] = (char)((byte)0x30 + ((this.versionWord >> 20 & 15)));
            array[6] = (char)((byte)0x30 + ((this.versionWord >> 16 & 15)));

            int length = array.Length;
            if ((this.versionWord >> 16 & 255) == 0)
            {
                length -= 4;
            }
            return new string(array, 0, length);
        }
        /// <summary>
        /// Only the low 12 bits count, so 0x00001ABC gives 0xABC, which is 2748.
        /// </summary>
        public uint GetVersionNumber()
        {
            return (uint)(versionWord & 0xFFF);
        }
        public string GetVersionText()
        {
            // A zero revisionByte gives the plain number; otherwise the number and revision are
            // joined by a dot, as in "2748.3".
            if (this.revisionByte == 0) return this.GetVersionNumber().ToString();
            return string.Format("{0}.{1}", GetVersionNumber(), this.revisionByte);
        }
        public string GetProtocolVersion()
        {
            // Builds a three-character "x.y" string by adding two shifted parts of
            // protocolVersionWord to the '0' character.
            return new string(new char[]{
                (char)((byte)0x30 + (this.protocolVersionWord >> 4 & 15)),'.',
                (char)((byte)0x30 + (this.protocolVersionWord >> 0 & 15))
            });
        }
        public string GetAsciiTag()
        {
            // All four tag bytes are decoded, including any NUL padding, because nothing is
            // trimmed here.
            return System.Text.Encoding.ASCII.GetString(this.asciiTag);
        }
        public string GetName()
        {
            // A zalnozaData block starting with the bytes 'W', 'D', 'T' takes precedence over the
            // 16-byte head and tail name. ASCII decoding turns bytes above 127 into '?', so the
            // trim of NUL and '?' removes such bytes at either end but not inside the name.
            if (this.zalnozaData[0] == (byte)'W' && this.zalnozaData[1] == (byte)'D' && this.zalnozaData[2] == (byte)'T')
                return System.Text.Encoding.ASCII.GetString(this.zalnozaData).Trim(new char[] { (char)0, (char)'?' });
            byte[] tmp = new byte[nameHead.Length + nameTail.Length];
            Buffer.BlockCopy(nameHead, 0, tmp, 0, nameHead.Length);
            Buffer.BlockCopy(nameTail, 0, tmp, nameHead.Length, nameTail.Length);

            return System.Text.Encoding.ASCII.GetString(tmp).Trim(new char[] { (char)0, (char)'?' });
        }
        public byte[] GetZalnozaBytes()
        {
            // For a 'W','D','T' block, returns the stored array itself when any of bytes 3 to 6 is
            // above 127, and otherwise a fresh zeroed 8-byte array; byte 7 is never checked. Any
            // other block is returned as the stored array, so changes the caller makes reach this
            // header.
            if (this.zalnozaData[0] == (byte)'W' && this.zalnozaData[1] == (byte)'D' && this.zalnozaData[2] == (byte)'T')
            {
                for (int i = 3; i < 7; i++)
                {
                    if (this.zalnozaData[i] > 127) return this.zalnozaData;
                }
                return new byte[8];
            }
            else { return this.zalnozaData; }
        }
        public string GetPartitionName()
        {
            // partitionIndex is zero-based, so index 0 gives "partition 1".
            return "partition " + (partitionIndex + 1).ToString();
        }
    }
    /// <summary>
    /// The values are static readonly rather than const, so they cannot serve as switch case
    /// labels; compare them with == instead.
    /// </summary>
    public static class ProtocolCodes
    {
        public static readonly byte Unset = 0x00;

        public static readonly byte Any = 0xff;
        public static class StatusCodes
        {
            public static readonly byte Ready = 0x01;
            public static readonly byte Busy = 0x02;
            public static readonly byte Fault = 0x03;
            public static readonly byte Idle = 0x04;
            public static readonly byte Arming = 0x05;
            public static readonly byte Armed = 0x06;
            public static readonly byte Triggered = 0x07;
            public static readonly byte Complete = 0x0E;
            public static readonly byte Aborted = 0x0F;
        }
        public static class ModeCodes
        {
            public static readonly byte ModeOff = 0x20;
            public static readonly byte ModeOn = 0x21;
            public static readonly byte ModeLoop = 0x22;
        }
    }
    /// <summary>
    /// The non-abstract helpers call only the abstract primitives, so a subclass decides how data
    /// moves while these methods fix the order of calls.
    /// </summary>
    abstract class ChannelBase
    {
        /// <summary>
        /// Stays null until a subclass calls SetDevice; GetCurrentState and UpdateState read and
        /// write its m_vid.
        /// </summary>
        Flash.P device;

        public abstract bool TryGetPinLevels(byte id, out ushort isSettling, out ushort isExist);
        public abstract bool IsOpen();
        public abstract bool SelectChannel(uint addr);
        public abstract uint[] ReadWords32(int count);
        public abstract ushort[] ReadWords16(int count);
        public abstract byte[] ReadBytes(int count);
        public abstract void WriteWords32(uint[] buffer);
        public abstract void WriteWords16(ushort[] buffer);
        public abstract void WriteBytes(byte[] buffer);
        public abstract byte[] ReadBlock(int count);
        public abstract uint GetRegister(uint addr);
        public abstract void SetRegister(uint addr, uint value);
        public abstract bool IsReady();
        public abstract bool ApplyConfig(global::C.Command command);
        public abstract byte ReadStatus();
        public abstract byte[] ReadRange(int offset, int count);
        public abstract byte[] ReadPage(int page, int count);
        public abstract bool Configure(global::C.Command command);
        public abstract bool IsArmed();
        public abstract InputKindEx Exchange(InputKindEx kind);
        public abstract uint Translate(uint value);
        public abstract ushort GetVersionCode();
        public abstract bool StartCapture(uint addr, uint p1 = 0, uint p2 = 0, uint p3 = 0, uint p4 = 0);
        public abstract bool TryReadCount(out int s);
        public abstract bool Trigger(uint addr, uint value = 0);
        public abstract bool Arm(uint addr, uint value = 0);
        public abstract bool Stop();
        public abstract bool ResetLine(uint line);
        public abstract byte[] ReadSamples(int count);
        public abstract bool SetPin(uint pin, uint value);
        public abstract bool WriteData(byte[] buffer, int offset, int length);
        public abstract bool SendCommand(ChannelCode code);
        public abstract uint ReadCounter(uint addr, int count, uint mask = 0);
        public abstract uint GetStatusWord();
        public abstract bool SetFlag(uint flag, bool enable = false);
        public abstract byte[] ExchangeBytes(byte[] buffer, int responseLength);
        public abstract bool SendBytes(byte[] buffer);
        public abstract bool SendRequest(ChannelState state);
        public abstract byte[] ReadTagged(ushort tag, int count);
        public abstract bool ExecuteCommand(ushort command);
        public abstract bool WriteTagged(ushort tag, byte[] buffer, int offset, int length);
        public abstract int ReadValue(DiagnosticCode code, uint arg = 0);
        public abstract bool ReceiveBuffer(Array buffer, int offset, int length);
        public abstract bool SendBuffer(Array buffer, int offset, int length);
        public abstract uint ReadFlags(uint addr, uint mask = 0);
        public abstract string GetDescription();
        public abstract void Reset();
        public abstract byte[] ReadAll();
        public abstract bool IsEnabled();
        public abstract bool SetLevels(byte level0, byte level1, byte level2 = 0);
        public abstract bool SetMode(byte mode);
        public abstract bool CanRead();
        public abstract bool IsBusy();
        public abstract bool IsDone();
        public abstract bool IsAvailable();
        public abstract bool Select(byte id);
        public abstract byte[] ReadRegisters(byte id);
        public abstract bool TryReadFlag(out bool flag, out byte value);
        public abstract bool WriteFlag(bool isLow, byte step);
        public abstract bool SetWindow(byte id, ushort start, ushort end);
        public abstract bool SetWindowLimits(byte id, ushort low, ushort high);
        public abstract bool SetThreshold(ushort value);
        public abstract bool SetDelay(ushort value);
        public abstract bool SetRange(ushort low, ushort high);
        public abstract bool ApplySettings(DiagnosticShort settings);
        public abstract bool SetChannel(byte channel);
        public abstract bool SetWindowOffset(byte id, ushort start, ushort end);
        public abstract byte[] ReadFlagBlock(out bool bScanDone, int numBursts);
        public abstract bool ProgramBlock(DiagnosticLevel setup, System.Array ret);
        public abstract void GetInfo(out byte pVersion, out byte sn, out D info);
        public abstract bool WaitCycles(int cycles);
        public abstract byte[] ReadTrace(int count);
        public abstract bool SetSampling(byte rate = 16, byte depth = 16);
        public abstract bool WriteConfig(byte[] buffer);
        public abstract bool Wait(int timeout);
        public abstract bool Calibrate(int sv0, int sv1, int sv2, int pvcb = 0);
        public abstract bool Upload(byte[] buffer);
        public abstract bool Initialize();

        /// <summary>The target device</summary>
        public Flash.P GetDevice()
        {
            return device;
        }
        protected void SetDevice(Flash.P value)
        {
            device = value;
        }
        public DiagnosticState GetCurrentState()
        {
            // With no device set this returns NotAvailable instead of throwing.
            return this.GetDevice()?.m_vid ?? DiagnosticState.NotAvailable;
        }

        #region Basic Functions
        public bool IsPinSet(byte id)
        {
            ushort tempAe, tempBe;
            // The low four bits of id pick one bit of the first level word, so id 0x13 tests bit
            // 3. The second word is ignored, and a failed read counts as not set.
            if (this.TryGetPinLevels(id, out tempAe, out tempBe))
            {
                int isIExist = id & 0xF;
                return ((tempAe & (1 << isIExist)) != 0);
            }
            else
                return false;
        }
        /// <summary>
        /// Read data from register(s).
        /// </summary>
        /// <returns>An array of 32-bit unsigned integer (dword array)</returns>
        public uint[] ReadWords32At(uint addr, int count)
        {
            // Selection must come first, since the following read starts at the address chosen
            // here; every *At helper keeps this same order.
            this.SelectChannel(addr);
            return this.ReadWords32(count);
        }
        public ushort[] ReadWords16At(uint addr, int count)
        {
            this.SelectChannel(addr);
            return this.ReadWords16(count);
        }
        public byte[] ReadBytesAt(uint addr, int count)
        {
            this.SelectChannel(addr);
            return this.ReadBytes(count);
        }
        public void WriteWords32At(uint addr, uint[] buffer)
        {
            this.SelectChannel(addr);
            this.WriteWords32(buffer);
        }
        public void WriteWords16At(uint addr, ushort[] buffer)
        {
            this.SelectChannel(addr);
            this.WriteWords16(buffer);
        }
        public void WriteBytesAt(uint addr, byte[] buffer)
        {
            this.SelectChannel(addr);
            this.WriteBytes(buffer);
        }
        /// <summary>
        /// Optional capabilities like this one throw NotSupportedException unless a subclass
        /// overrides them, so callers must know that the concrete channel supports them.
        /// </summary>
        public virtual bool ConfigurePair(byte bit_count, byte command)
        {
            throw new NotSupportedException();
        }
        public virtual bool ConfigurePairRaw(byte bit_count, byte command)
        {
            throw new NotSupportedException();
        }
        public byte[] ReadFromStart(int length)
        {
            return this.ReadPage(0, length);
        }
        public virtual uint GetCount()
        {
            throw new NotSupportedException();
        }
        /// <summary>wait for event to occur</summary>
        public bool WaitReady(int timeoutInMS = 5000)
        {
            // Polls byte 0 of page 0 about every millisecond and succeeds once its lowest bit is
            // clear. A failed read returns false at once, and a bit still set after timeoutInMS
            // (5000 by default) also returns false. The do-while always reads at least once, even
            // with a zero timeout, and the int difference of TickCount values stays correct across
            // the counter's wraparound.
            int tick0 = System.Environment.TickCount;
            const int inter = 1;
            do
            {
                byte[] buffer = this.ReadFromStart(1);
                if (buffer == null) return false;
                if ((buffer[0] & 0x00000001) == 0)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(inter);
            } while (System.Environment.TickCount - tick0 < timeoutInMS);
            return false;
        }
        public bool WriteAll(byte[] buffer)
        {
            // A null buffer throws NullReferenceException here before anything is sent.
            return this.WriteData(buffer, 0, buffer.Length);
        }
        public byte[] ReadExact(int length)
        {
            byte[] buffer = new byte[length];
            // Returns null, never a partial buffer, when ReceiveBuffer reports failure.
            if (this.ReceiveBuffer(buffer, 0, length))
            {
                return buffer;
            }
            return null;
        }
        public virtual bool SetWindowAt(uint id, ushort param1, ushort param2)
        {
            throw new NotSupportedException();
        }
        public virtual bool IsSupported()
        {
			// Defaults to false; only a subclass override can report support.
			return (false);
        }
        public virtual bool SetOption(DiagnosticMode date)
        {
            throw new NotSupportedException();
        }
        public virtual bool ApplyOption(DiagnosticMode date)
        {
            throw new NotSupportedException();
        }
        public virtual bool WriteBlock(int vSetting0, byte[] arrayVoltage)
        {
            throw new NotSupportedException();
        }
        public virtual byte[] ReadBlockTail(int byteToRead)
        {
            throw new NotSupportedException();
        }
        public void UpdateState()
        {
            // Requires a device set through SetDevice, because the result of GetDevice is written
            // to directly.
            byte[] buf = this.ReadPage(9, 1);
            // Reset before decoding, so a failed read or any byte other than 1, 2 or 3 leaves
            // None; 1, 2 and 3 select TypeA, TypeB and TypeC.
            this.GetDevice().m_vid = DiagnosticState.None;
            if (buf != null)
            {
                if (buf[0] == 1) this.GetDevice().m_vid = DiagnosticState.TypeA;
                else if (buf[0] == 2) this.GetDevice().m_vid = DiagnosticState.TypeB;
                else if (buf[0] == 3) this.GetDevice().m_vid = DiagnosticState.TypeC;
            }
        }
        #endregion
    }
}
