/*
 * Provides the device side of a firmware and register access layer. FirmwareHeader is a
 * byte-packed image header whose helpers turn raw fields into version, revision, product and model
 * text. ProtocolCodes holds fixed status and mode byte values. DeviceBase declares the operations
 * each concrete device must supply and builds shared helpers on them: address-then-transfer
 * overloads, a busy poll, whole-buffer reads and writes, and SyncState. SyncState reads one status
 * byte and sets the matching packet option on the transport held in the class's single field.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using App.Merging;
using DeviceAccess;

namespace DeltaTest.Controls
{
    /// <summary>
    /// Sequential layout with Pack = 1 puts the fields back to back with no padding, 57 bytes in
    /// all when marshalled. Field order and the SizeConst lengths must therefore match the header
    /// bytes exactly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    class FirmwareHeader
    {
        public uint VersionCode;
        public uint ImageSize;
        public uint ImageOffset;
        public byte Revision;
        public byte Format;
        public byte PartitionIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] ModelHead;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8), Obfuscation(Exclude = true)]
        public byte[] RomSignature;
        public byte HardwareRevision;
        public byte MinorVersion;
        public ushort LoaderOffset;
        public ushort LoaderLength;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] ProductCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] IdBytes;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] ModelTail;

        /// <summary>
        /// Joins head and tail, then cuts at the first '-' (0x2D). A head of "AB-1…" gives "AB",
        /// and a '-' at combined index 10 gives the head plus two tail bytes.
        /// </summary>
        public byte[] GetModelBytes()
        {
            byte[] combined = new byte[ModelHead.Length + ModelTail.Length];
            Buffer.BlockCopy(ModelHead, 0, combined, 0, ModelHead.Length);
            Buffer.BlockCopy(ModelTail, 0, combined, ModelHead.Length, ModelTail.Length);

            // With no '-' anywhere, only the head's length is kept and the tail is dropped.
            int length = ModelHead.Length;
            for (uint i = 0; i < combined.Length; i++)
            {
                if (combined[i] == 0x2D)
                {
                    length = (int)i;
                    break;
                }
            }

            byte[] model = new byte[length];
            Buffer.BlockCopy(combined, 0, model, 0, model.Length);
            return model;
        }

        public string GetVersionString()
        {
            // The even slots take the top four nibbles of VersionCode, high to low, forming
            // "a.b.c.d".
            char[] digits = { '\0', '.', '\0', '.', '\0', '.', '\0' };
            digits[0] = (char)('0' + ((VersionCode >> 28) & 15));
            digits[2] = (char)('0' + ((VersionCode >> 24) & 15));
            digits[4] = (char)('0' + ((VersionCode >> 20) & 15));
            digits[6] = (char)('0' + ((VersionCode >> 16) & 15));

            int length = digits.Length;
            if (((VersionCode >> 16) & 255) == 0)
                length -= 4;
            string s = new string(digits, 0, length);
            return s;
        }

        public uint GetVersionNumber()
        {
            // Only the low 12 bits count: 0x12340ABC gives 2748 (0xABC).
            return VersionCode & 4095;
        }

        public string GetVersionText()
        {
            // A MinorVersion of 0 is left out: 2748 with minor 3 reads "2748.3", and with minor 0
            // just "2748".
            return (MinorVersion == 0) ? GetVersionNumber().ToString() : $"{GetVersionNumber()}.{MinorVersion}";
        }

        public string GetHardwareRevisionText()
        {
            // Gives high nibble, dot, low nibble: 0x21 reads "2.1".
            return new string(new char[] { (char)(0x30 + ((HardwareRevision >> 4) & 15)), '.', (char)(0x30 + (HardwareRevision & 15)) });
        }

        public string GetProductCodeText()
        {
            return Encoding.ASCII.GetString(ProductCode);
        }

        /// <summary>
        /// IDs starting with "ZALNOZA" name the model themselves; otherwise head and tail are
        /// used. Both forms trim NUL and '?' from the ends.
        /// </summary>
        public string GetModelName()
        {
            // The test is on the first three ID bytes being 0x57, 0x44, 0x54. When it holds, the
            // text comes from all eight ID bytes instead of head and tail.
            return (IdBytes[0] == 0x57 /* W */ && IdBytes[1] == 0x44 /* D */ && IdBytes[2] == 0x54 /* T */)
                ? Encoding.ASCII.GetString(IdBytes).Trim(new char[] { (char)0, '?' })
                : Encoding.ASCII.GetString(ModelHead.Concat(ModelTail).ToArray()).Trim(new char[] { (char)0, '?' });
        }

        /// <summary>
        /// For "ZALNOZA" IDs, 8 zero bytes are returned unless one of bytes 3–6 is above 127. Byte
        /// 7 is not checked.
        /// </summary>
        public byte[] GetIdBytes()
        {
            if (IdBytes[0] == 0x57 /* W */ && IdBytes[1] == 0x44 /* D */ && IdBytes[2] == 0x54 /* T */)
            {
                for (int i = 3; i < 7; ++i)
                {
                    if (IdBytes[i] > 127)
                        return IdBytes;
                }
                // A new zeroed array is returned here, but IdBytes itself on the other paths.
                // Changing that returned array therefore changes this header.
                return new byte[8];
            }
            else
                return IdBytes;
        }

        public string GetPartitionName()
        {
            // PartitionIndex is zero-based here: 0 gives "partition 1", and 255 gives "partition
            // 256".
            return "partition " + (PartitionIndex + 1);
        }
    }

    public static class ProtocolCodes
    {
        /// <summary>
        /// These are static readonly rather than const, so they cannot serve as case labels in a
        /// switch.
        /// </summary>
        public static readonly byte Empty = 0x00;
        public static readonly byte Full = 0xFF;

        public static class ModeCodes
        {
            public static readonly byte ModeIdle = 0x01;
            public static readonly byte ModeProgram = 0x02;
            public static readonly byte ModeErase = 0x03;
            public static readonly byte ModeVerify = 0x04;
            public static readonly byte ModeRead = 0x05;
            public static readonly byte ModeWrite = 0x06;
            public static readonly byte ModeReset = 0x07;

            public static readonly byte ModeAbort = 0x0E;
            public static readonly byte ModeFault = 0x0F;
        }

    }

    /// <summary>
    /// Base for a device reached through one ChannelHandle. Subclasses set the handle with
    /// SetTransport and implement the abstract operations, which the concrete helpers below
    /// combine.
    /// </summary>
    abstract class DeviceBase
    {
        ChannelHandle transport;

        public abstract bool ReadWordPair(byte index, out ushort first, out ushort second);
        public abstract bool GetConnected();
        public abstract bool SelectAddress(uint address);
        public abstract uint[] ReadUInt32s(int count);
        public abstract ushort[] ReadUInt16s(int count);
        public abstract byte[] ReadBytes(int count);
        public abstract void WriteUInt32s(uint[] values);
        public abstract void WriteUInt16s(ushort[] values);
        public abstract void WriteBytes(byte[] values);
        public abstract byte[] ReadBlock(int count);
        public abstract uint ReadWord(uint address);
        public abstract void WriteWord(uint address, uint value);
        public abstract bool GetEnabled();
        public abstract bool ApplyMode(PacketChannel.DeviceMode mode);
        public abstract byte ReadStatusByte();
        public abstract byte[] ReadRange(int offset, int count);
        public abstract byte[] ReadRangeRaw(int offset, int count);
        public abstract bool TrySetMode(PacketChannel.DeviceMode mode);
        public abstract bool GetReady();
        public abstract InputKindEx Translate(InputKindEx kind);
        public abstract uint ReadRegister(uint address);
        public abstract ushort ReadId();
        public abstract bool ConfigureTiming(uint first, uint second = 0, uint third = 0, uint fourth = 0, uint fifth = 0);
        public abstract bool GetCount(out int count);
        public abstract bool WriteRegister(uint address, uint value = 0);
        public abstract bool WaitRegister(uint address, uint value = 0);
        public abstract bool Reset();
        public abstract bool ClearFlag(uint flag);
        public abstract byte[] ReadPage(int page);
        public abstract bool SetFlag(uint address, uint flag);
        public abstract bool SendBytes(byte[] data, int offset, int count);
        public abstract bool SetOption(PortCode code);
        public abstract uint ReadCounter(uint address, int index, uint defaultValue = 0);
        public abstract uint ReadStatusWord();
        public abstract bool SetFlagState(uint flag, bool state = false);
        public abstract byte[] ExchangeBytes(byte[] data, int responseLength);
        public abstract bool SendPacket(byte[] packet);
        public abstract bool SetProtocolCode(BusState state);
        public abstract byte[] ReadWordBytes(ushort address, int count);
        public abstract bool SelectWord(ushort address);
        public abstract bool WriteWordBytes(ushort address, byte[] data, int offset, int count);
        public abstract int ExecuteCommand(PacketState state, uint argument = 0);
        public abstract bool ReadBuffer(Array buffer, int offset, int count, bool wait = false);
        public abstract bool ReadBufferFixed(Array buffer, int offset, int count);
        public abstract uint ReadBits(uint address, uint mask = 0);
        public abstract string GetDeviceName();
        public abstract void Flush();
        public abstract byte[] ReadAll();
        public abstract bool GetLocked();
        public abstract bool SetBits(byte address, byte value, byte mask = 0);
        public abstract bool GetDetected();
        public abstract bool WriteByte(byte value);
        public abstract byte[] ReadBytesFrom(byte address);
        public abstract bool GetLevelInfo(out bool active, out byte level);
        public abstract bool SetLevel(bool active, byte level);
        public abstract bool SetRange(byte index, ushort start, ushort end);
        public abstract bool TrySetRange(byte index, ushort start, ushort end);
        public abstract bool SetWordLatch(ushort value);
        public abstract bool ClearWordLatch(ushort value);
        public abstract bool SetWordPair(ushort first, ushort second);
        public abstract bool SetOperation(PacketShort operation);
        public abstract bool ClearByte(byte value);
        public abstract bool ClearRange(byte index, ushort start, ushort end);
        public abstract byte[] ReadGated(out bool gated, int count);
        public abstract bool WritePartition(PacketKind kind, Array data);
        public abstract void GetSnapshot(out byte first, out byte second, out DeviceSnapshot snapshot);
        public abstract bool WaitCycles(int cycles);
        public abstract byte[] ReadCycles(int cycles);
        public abstract bool Initialize(byte rows = 16, byte columns = 16);
        public abstract bool WriteBlockBytes(byte[] data);
        public abstract bool WaitFor(int timeout);
        public abstract bool ConfigureRange(int first, int second, int third, int fourth = 0);
        public abstract bool SendBlock(byte[] data);
        public abstract bool WaitUntil(int timeout);

        /// <summary>
        /// Marked with error set to false, so callers get a warning and still compile.
        /// </summary>
        [Obsolete("This property is obsolete. Use MM_PenTipRingScan instead.", false)]
        public abstract bool IsRingScanActive();

        public ChannelHandle GetTransport()
        {
            return transport;
        }

        protected void SetTransport(ChannelHandle channel)
        {
            transport = channel;
        }

        /// <summary>
        /// Unlike the raw helpers below, this tolerates a null transport and reports None.
        /// </summary>
        public PacketOption GetState()
        {
            return GetTransport()?.GetOption() ?? PacketOption.None;
        }

        /// <summary>
        /// Reads the word pair at index and tests bit (index &amp; 0xF) of the first word only;
        /// index 0x13 tests bit 3. A failed read gives false, and the second word is never looked
        /// at.
        /// </summary>
        public bool IsBitSet(byte index)
        {
            if (this.ReadWordPair(index, out ushort first, out ushort second))
            {
                int bit = index & 0xF;
                if ((first & (1 << bit)) != 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each address overload selects the address, then calls the count-only form that works on
        /// the selection, so the order matters. The result of SelectAddress is not checked, and the
        /// transfer runs even if selection failed.
        /// </summary>
        public uint[] ReadUInt32s(uint address, int count)
        {
            this.SelectAddress(address);
            return this.ReadUInt32s(count);
        }

        public ushort[] ReadUInt16s(uint address, int count)
        {
            this.SelectAddress(address);
            return this.ReadUInt16s(count);
        }

        public byte[] ReadBytes(uint address, int count)
        {
            this.SelectAddress(address);
            return this.ReadBytes(count);
        }

        public void WriteUInt32s(uint address, uint[] values)
        {
            this.SelectAddress(address);
            this.WriteUInt32s(values);
        }

        public void WriteUInt16s(uint address, ushort[] values)
        {
            this.SelectAddress(address);
            this.WriteUInt16s(values);
        }

        public void WriteBytes(uint address, byte[] values)
        {
            this.SelectAddress(address);
            this.WriteBytes(values);
        }

        public byte[] ReadLeadingBytes(int count)
        {
            // Raw read of count bytes starting at offset 0.
            return this.ReadRangeRaw(0, count);
        }

        /// <summary>
        /// Polls bit 0 of the byte at offset 0 about every millisecond. It returns true once the
        /// bit clears, and false on a null read or after timeout milliseconds. The do-while makes
        /// at least one read even with a timeout of 0. Subtracting TickCount values keeps the
        /// elapsed time right when the counter wraps.
        /// </summary>
        public bool WaitNotBusy(int timeout = 5000)
        {
            const int pollInterval = 1;
            int start = Environment.TickCount;

            do
            {
                byte[] status = this.ReadLeadingBytes(1);
                if (status == null) return false;
                if ((status[0] & 1) == 0) return true;

                Thread.Sleep(pollInterval);
            } while (Environment.TickCount - start < timeout);

            return false;
        }

        public bool WriteAll(byte[] data)
        {
            // Sends the whole array in one call; a null array throws before anything is sent.
            return this.SendBytes(data, 0, data.Length);
        }

        /// <summary>
        /// Returns null rather than a partial buffer when the read fails; wait is always passed as
        /// false.
        /// </summary>
        public byte[] ReadExact(int count)
        {
            byte[] buffer = new byte[count];
            if (this.ReadBuffer(buffer, 0, count, false))
            {
                return buffer;
            }
            return null;
        }

        /// <summary>
        /// Defaults for optional features: reset support reads false, and the command and
        /// register-block calls below throw NotSupportedException unless a subclass overrides them.
        /// </summary>
        public virtual bool GetSupportsReset() => false;

        public virtual bool SendCommand(PacketChannel command) => throw new NotSupportedException();

        public virtual bool ReceiveCommand(PacketChannel command) => throw new NotSupportedException();

        public virtual bool WriteRegisterBlock(int address, byte[] data) => throw new NotSupportedException();

        public virtual byte[] ReadRegisterBlock(int address) => throw new NotSupportedException();

        /// <summary>
        /// Reads the byte at offset 9 and maps 1, 2 and 3 to Basic, Extended and Tagged.
        /// </summary>
        public void SyncState()
        {
            var state = this.ReadRangeRaw(9, 1);
            // Setting None first means a failed read or any other byte value leaves None instead
            // of an old option. A null transport throws here.
            GetTransport().SetOption(PacketOption.None);
            if (state != null)
            {
                switch (state[0])
                {
                    case 1:
                        GetTransport().SetOption(PacketOption.Basic);
                        break;
                    case 2:
                        GetTransport().SetOption(PacketOption.Extended);
                        break;
                    case 3:
                        GetTransport().SetOption(PacketOption.Tagged);
                        break;
                }
            }
        }

        /// <summary>
        /// These forward straight to the transport and, unlike GetState, throw when none is set.
        /// </summary>
        internal bool ReadRaw(Array buffer, int offset, int count) => GetTransport().ReadRaw(buffer, offset, count);

        internal bool WriteRaw(Array buffer) => GetTransport().WriteRaw(buffer);

        internal bool TransferRaw(Array output, Array input, int offset, int count) => GetTransport().TransferRaw(output, input, offset, count);

        internal bool ExchangeRaw(Array output, Array input) => GetTransport().ExchangeRaw(output, input);
    }
}
