/*
 * Captures a fixed window of device registers, decodes parts of it into timing and selector
 * settings, and declares the abstract channel through which such registers are read.
 * RegisterBlock.ReadFrom reads each 32-bit word separately through the device's channel, walking
 * addresses from 0x120000 in steps of 4. Each field's number is its byte offset from that base in
 * decimal, so Register100 comes from 0x120064. TimingSet.FromRegisters decodes ten of those words
 * with SampleTiming's V1 or V2 bit layout, and SelectorMap unpacks ten 3-bit codes from two words.
 * DeviceChannel declares the transport operations and adds address-then-transfer helpers, busy
 * polling and transport-state syncing on top of them.
 */
using System;
using Capture;
using CheckFramework;
using ChipConfig;
using Control;

namespace App.Sync
{
    /// <summary>
    /// Plain holder of register words. Its constructor is private, so instances come only from
    /// ReadFrom and every block is the result of a device read.
    /// </summary>
    class RegisterBlock
    {
        /// <summary>
        /// Offset 0 from 0x120000. New fields must keep the decimal-offset naming, because
        /// TimingSet picks words by field name and readers match names to addresses.
        /// </summary>
        public uint Register0;

        public uint Register4;

        public uint Register8;

        public uint Register12;

        public uint Register16;

        public uint Register20;

        public uint Register24;

        public uint Register28;

        public uint Register32;

        public uint Register36;

        public uint Register40;

        public uint Register44;

        /// <summary>
        /// Follows Register364 directly, since no field exists for offset 368, and none exists for
        /// 380 either. The fields therefore cannot be treated as one continuous run of offsets.
        /// </summary>
        public uint Register48;

        public uint Register52;

        public uint Register56;

        public uint Register60;

        public uint Register64;

        public uint Register68;

        /// <summary>
        /// First of the ten words TimingSet decodes; Register384 to Register420 come from 0x120180
        /// to 0x1201A4.
        /// </summary>
        public uint Register72;

        public uint Register76;

        public uint Register80;

        public uint Register84;

        public uint Register88;

        public uint Register92;

        public uint Register96;

        public uint Register100;

        public uint Register104;

        public uint Register108;

        public uint Register112;

        public uint Register116;

        public uint Register120;

        public uint Register124;

        public uint Register128;

        public uint Register132;

        public uint Register136;

        public uint Register140;

        public uint Register144;

        public uint Register148;

        public uint Register152;

        public uint Register156;

        public uint Register160;

        public uint Register164;

        public uint Register168;

        public uint Register172;

        public uint Register176;

        public uint Register180;

        public uint Register184;

        public uint Register188;

        public uint Register192;

        public uint Register196;

        public uint Register200;

        public uint Register204;

        public uint Register208;

        public uint Register212;

        public uint Register216;

        public uint Register220;

        public uint Register224;

        public uint Register228;

        public uint Register232;

        public uint Register236;

        public uint Register240;

        public uint Register244;

        public uint Register248;

        public uint Register252;

        public uint Register256;

        public uint Register260;

        public uint Register264;

        public uint Register268;

        public uint Register272;

        public uint Register276;

        public uint Register280;

        public uint Register284;

        public uint Register288;

        public uint Register292;

        public uint Register296;

        public uint Register300;

        public uint Register304;

        public uint Register308;

        public uint Register312;

        public uint Register316;

        public uint Register320;

        public uint Register324;

        public uint Register328;

        public uint Register332;

        public uint Register336;

        public uint Register340;

        public uint Register344;

        public uint Register348;

        public uint Register352;

        public uint Register356;

        public uint Register360;

        public uint Register364;

        public uint Register372;

        public uint Register376;

        public uint Register384;

        public uint Register388;

        public uint Register392;

        public uint Register396;

        public uint Register400;

        public uint Register404;

        public uint Register408;

        public uint Register412;

        public uint Register416;

        public uint Register420;

        public uint Register424;

        public uint Register428;

        private RegisterBlock()
        {
        }

        /// <summary>
        /// Object initializer assignments run in the order written, so the reads go out in
        /// ascending address order, one ReadRegister call each with GetChannel fetched anew every
        /// time. The result is a series of separate reads rather than one atomic capture, so
        /// registers that change meanwhile can mix old and new values. If any read throws, no block
        /// is returned.
        /// </summary>
        public static RegisterBlock ReadFrom(PenDevice device)
        {
            RegisterBlock block = new RegisterBlock()
            {
                Register0 = device.GetChannel().ReadRegister(0x120000u),
                Register4 = device.GetChannel().ReadRegister(0x120004u),
                Register8 = device.GetChannel().ReadRegister(0x120008u),
                Register12 = device.GetChannel().ReadRegister(0x12000Cu),
                Register16 = device.GetChannel().ReadRegister(0x120010u),
                Register20 = device.GetChannel().ReadRegister(0x120014u),
                Register24 = device.GetChannel().ReadRegister(0x120018u),
                Register28 = device.GetChannel().ReadRegister(0x12001Cu),
                Register32 = device.GetChannel().ReadRegister(0x120020u),
                Register36 = device.GetChannel().ReadRegister(0x120024u),
                Register40 = device.GetChannel().ReadRegister(0x120028u),
                Register44 = device.GetChannel().ReadRegister(0x12002Cu),
                Register48 = device.GetChannel().ReadRegister(0x120030u),
                Register52 = device.GetChannel().ReadRegister(0x120034u),
                Register56 = device.GetChannel().ReadRegister(0x120038u),
                Register60 = device.GetChannel().ReadRegister(0x12003Cu),
                Register64 = device.GetChannel().ReadRegister(0x120040u),
                Register68 = device.GetChannel().ReadRegister(0x120044u),
                Register72 = device.GetChannel().ReadRegister(0x120048u),
                Register76 = device.GetChannel().ReadRegister(0x12004Cu),
                Register80 = device.GetChannel().ReadRegister(0x120050u),
                Register84 = device.GetChannel().ReadRegister(0x120054u),
                Register88 = device.GetChannel().ReadRegister(0x120058u),
                Register92 = device.GetChannel().ReadRegister(0x12005Cu),
                Register96 = device.GetChannel().ReadRegister(0x120060u),
                Register100 = device.GetChannel().ReadRegister(0x120064u),
                Register104 = device.GetChannel().ReadRegister(0x120068u),
                Register108 = device.GetChannel().ReadRegister(0x12006Cu),
                Register112 = device.GetChannel().ReadRegister(0x120070u),
                Register116 = device.GetChannel().ReadRegister(0x120074u),
                Register120 = device.GetChannel().ReadRegister(0x120078u),
                Register124 = device.GetChannel().ReadRegister(0x12007Cu),
                Register128 = device.GetChannel().ReadRegister(0x120080u),
                Register132 = device.GetChannel().ReadRegister(0x120084u),
                Register136 = device.GetChannel().ReadRegister(0x120088u),
                Register140 = device.GetChannel().ReadRegister(0x12008Cu),
                Register144 = device.GetChannel().ReadRegister(0x120090u),
                Register148 = device.GetChannel().ReadRegister(0x120094u),
                Register152 = device.GetChannel().ReadRegister(0x120098u),
                Register156 = device.GetChannel().ReadRegister(0x12009Cu),
                Register160 = device.GetChannel().ReadRegister(0x1200A0u),
                Register164 = device.GetChannel().ReadRegister(0x1200A4u),
                Register168 = device.GetChannel().ReadRegister(0x1200A8u),
                Register172 = device.GetChannel().ReadRegister(0x1200ACu),
                Register176 = device.GetChannel().ReadRegister(0x1200B0u),
                Register180 = device.GetChannel().ReadRegister(0x1200B4u),
                Register184 = device.GetChannel().ReadRegister(0x1200B8u),
                Register188 = device.GetChannel().ReadRegister(0x1200BCu),
                Register192 = device.GetChannel().ReadRegister(0x1200C0u),
                Register196 = device.GetChannel().ReadRegister(0x1200C4u),
                Register200 = device.GetChannel().ReadRegister(0x1200C8u),
                Register204 = device.GetChannel().ReadRegister(0x1200CCu),
                Register208 = device.GetChannel().ReadRegister(0x1200D0u),
                Register212 = device.GetChannel().ReadRegister(0x1200D4u),
                Register216 = device.GetChannel().ReadRegister(0x1200D8u),
                Register220 = device.GetChannel().ReadRegister(0x1200DCu),
                Register224 = device.GetChannel().ReadRegister(0x1200E0u),
                Register228 = device.GetChannel().ReadRegister(0x1200E4u),
                Register232 = device.GetChannel().ReadRegister(0x1200E8u),
                Register236 = device.GetChannel().ReadRegister(0x1200ECu),
                Register240 = device.GetChannel().ReadRegister(0x1200F0u),
                Register244 = device.GetChannel().ReadRegister(0x1200F4u),
                Register248 = device.GetChannel().ReadRegister(0x1200F8u),
                Register252 = device.GetChannel().ReadRegister(0x1200FCu),
                Register256 = device.GetChannel().ReadRegister(0x120100u),
                Register260 = device.GetChannel().ReadRegister(0x120104u),
                Register264 = device.GetChannel().ReadRegister(0x120108u),
                Register268 = device.GetChannel().ReadRegister(0x12010Cu),
                Register272 = device.GetChannel().ReadRegister(0x120110u),
                Register276 = device.GetChannel().ReadRegister(0x120114u),
                Register280 = device.GetChannel().ReadRegister(0x120118u),
                Register284 = device.GetChannel().ReadRegister(0x12011Cu),
                Register288 = device.GetChannel().ReadRegister(0x120120u),
                Register292 = device.GetChannel().ReadRegister(0x120124u),
                Register296 = device.GetChannel().ReadRegister(0x120128u),
                Register300 = device.GetChannel().ReadRegister(0x12012Cu),
                Register304 = device.GetChannel().ReadRegister(0x120130u),
                Register308 = device.GetChannel().ReadRegister(0x120134u),
                Register312 = device.GetChannel().ReadRegister(0x120138u),
                Register316 = device.GetChannel().ReadRegister(0x12013Cu),
                Register320 = device.GetChannel().ReadRegister(0x120140u),
                Register324 = device.GetChannel().ReadRegister(0x120144u),
                Register328 = device.GetChannel().ReadRegister(0x120148u),
                Register332 = device.GetChannel().ReadRegister(0x12014Cu),
                Register336 = device.GetChannel().ReadRegister(0x120150u),
                Register340 = device.GetChannel().ReadRegister(0x120154u),
                Register344 = device.GetChannel().ReadRegister(0x120158u),
                Register348 = device.GetChannel().ReadRegister(0x12015Cu),
                Register352 = device.GetChannel().ReadRegister(0x120160u),
                Register356 = device.GetChannel().ReadRegister(0x120164u),
                Register360 = device.GetChannel().ReadRegister(0x120168u),
                Register364 = device.GetChannel().ReadRegister(0x12016Cu),
                Register372 = device.GetChannel().ReadRegister(0x120174u),
                Register376 = device.GetChannel().ReadRegister(0x120178u),
                Register384 = device.GetChannel().ReadRegister(0x120180u),
                Register388 = device.GetChannel().ReadRegister(0x120184u),
                Register392 = device.GetChannel().ReadRegister(0x120188u),
                Register396 = device.GetChannel().ReadRegister(0x12018Cu),
                Register400 = device.GetChannel().ReadRegister(0x120190u),
                Register404 = device.GetChannel().ReadRegister(0x120194u),
                Register408 = device.GetChannel().ReadRegister(0x120198u),
                Register412 = device.GetChannel().ReadRegister(0x12019Cu),
                Register416 = device.GetChannel().ReadRegister(0x1201A0u),
                Register420 = device.GetChannel().ReadRegister(0x1201A4u),
                Register424 = device.GetChannel().ReadRegister(0x1201A8u),
                Register428 = device.GetChannel().ReadRegister(0x1201ACu),
            };
            return block;
        }
    }

    /// <summary>
    /// One decoded timing word. SampleCount holds the raw field, which ToString shows followed by
    /// "+1".
    /// </summary>
    struct SampleTiming
    {
        public ushort SampleCount;

        public byte Loops;

        public byte InitTime;

        public byte ResetTime;

        /// <summary>
        /// Fields as (lowest bit, width): sample count (20, 12), loops (16, 4), init (8, 6) and
        /// reset (0, 7); bits 7, 14 and 15 are not read. Example: 0x00312A05 gives count 3, loops
        /// 1, init 0x2A = 42 and reset 5.
        /// </summary>
        public static SampleTiming DecodeV1(uint value)
        {
            SampleTiming timing;
            timing.SampleCount = (ushort)BitField.Extract(value, 20, 12);
            timing.Loops = (byte)BitField.Extract(value, 16, 4);
            timing.InitTime = (byte)BitField.Extract(value, 8, 6);
            timing.ResetTime = (byte)BitField.Extract(value, 0, 7);
            return timing;
        }

        /// <summary>
        /// Init and reset are read as in V1, but the count widens to 13 bits from bit 19 and loops
        /// moves down to bits 15–18, leaving bits 7 and 14 unread. The same word decodes
        /// differently here: 0x00312A05 gives count 6 and loops 2.
        /// </summary>
        public static SampleTiming DecodeV2(uint value)
        {
            SampleTiming timing;
            timing.SampleCount = (ushort)BitField.Extract(value, 19, 13);
            timing.Loops = (byte)BitField.Extract(value, 15, 4);
            timing.InitTime = (byte)BitField.Extract(value, 8, 6);
            timing.ResetTime = (byte)BitField.Extract(value, 0, 7);
            return timing;
        }

        public override string ToString()
        {
            // Init becomes (InitTime + 1) × 32 ticks and reset becomes (ResetTime + 1) × 64 ticks
            // before conversion, so init 3 gives 128 ticks and reset 0 gives 64. The "+1" after
            // the count is literal text; the stored value is not incremented.
            return string.Format("Sample count = {0}+1, loops = {1}, init = {2}({3} usec), reset = {4}({5} usec)", this.SampleCount, this.Loops, this.InitTime, SyncEngineReport.TicksToMicroseconds((uint)((this.InitTime + 1) * 32)), this.ResetTime, SyncEngineReport.TicksToMicroseconds((uint)((this.ResetTime + 1) * 64)));
        }
    }

    /// <summary>
    /// Ten decoded timing words, in ascending register order.
    /// </summary>
    struct TimingSet
    {
        public SampleTiming Timing0;

        public SampleTiming Timing1;

        public SampleTiming Timing2;

        public SampleTiming Timing3;

        public SampleTiming Timing4;

        public SampleTiming Timing5;

        public SampleTiming Timing6;

        public SampleTiming Timing7;

        public SampleTiming Timing8;

        public SampleTiming Timing9;

        /// <summary>
        /// TimingN comes from offset 384 + 4N. Only Timing1, from Register388, uses the V2 layout,
        /// and switching its decoder would change how its count and loops are read.
        /// </summary>
        public static TimingSet FromRegisters(RegisterBlock registers)
        {
            return new TimingSet()
            {
                Timing0 = SampleTiming.DecodeV1(registers.Register384),
                Timing1 = SampleTiming.DecodeV2(registers.Register388),
                Timing2 = SampleTiming.DecodeV1(registers.Register392),
                Timing3 = SampleTiming.DecodeV1(registers.Register396),
                Timing4 = SampleTiming.DecodeV1(registers.Register400),
                Timing5 = SampleTiming.DecodeV1(registers.Register404),
                Timing6 = SampleTiming.DecodeV1(registers.Register408),
                Timing7 = SampleTiming.DecodeV1(registers.Register412),
                Timing8 = SampleTiming.DecodeV1(registers.Register416),
                Timing9 = SampleTiming.DecodeV1(registers.Register420),
            };
        }
    }

    /// <summary>
    /// Ten 3-bit codes, each in the range 0–7.
    /// </summary>
    struct SelectorMap
    {
        public byte Selector0;

        public byte Selector1;

        public byte Selector2;

        public byte Selector3;

        public byte Selector4;

        public byte Selector5;

        public byte Selector6;

        public byte Selector7;

        public byte Selector8;

        public byte Selector9;

        /// <summary>
        /// Selectors 0–7 take the low three bits of each nibble of low, and selectors 8–9 the low
        /// three bits of the two lowest nibbles of high; the top bit of every nibble is ignored.
        /// Example: low 0x000000A1 gives Selector0 = 1 and Selector1 = 2, because nibble 0xA (1010)
        /// keeps only 010.
        /// </summary>
        public static SelectorMap Decode(uint low, uint high)
        {
            return new SelectorMap()
            {
                Selector0 = (byte)BitField.Extract(low, 0, 3),
                Selector1 = (byte)BitField.Extract(low, 4, 3),
                Selector2 = (byte)BitField.Extract(low, 8, 3),
                Selector3 = (byte)BitField.Extract(low, 12, 3),
                Selector4 = (byte)BitField.Extract(low, 16, 3),
                Selector5 = (byte)BitField.Extract(low, 20, 3),
                Selector6 = (byte)BitField.Extract(low, 24, 3),
                Selector7 = (byte)BitField.Extract(low, 28, 3),
                Selector8 = (byte)BitField.Extract(high, 0, 3),
                Selector9 = (byte)BitField.Extract(high, 4, 3),
            };
        }
    }

    /// <summary>
    /// These are static readonly rather than const, so other assemblies read the values at run time
    /// instead of copying them in at compile time.
    /// </summary>
    public static class Markers
    {
        public static readonly byte Min = 0;

        public static readonly byte Max = 255;

        public static class Modes
        {
            public static readonly byte Mode1 = 1;

            public static readonly byte Mode2 = 2;

            public static readonly byte Mode3 = 3;

            public static readonly byte Mode4 = 4;

            public static readonly byte Mode5 = 5;

            public static readonly byte Mode6 = 6;

            public static readonly byte Mode7 = 7;

            public static readonly byte Mode14 = 14;

            public static readonly byte Mode15 = 15;
        }
    }

    /// <summary>
    /// Abstract transport whose many low-level operations are left to subclasses. The concrete
    /// members further down are built only from those operations, so they rely on each subclass's
    /// behavior. In particular, a null from ReadRawRange is what WaitNotBusy treats as failure and
    /// what SyncState treats as no data.
    /// </summary>
    abstract class DeviceChannel
    {
        public abstract bool IsReady { get; }

        public abstract bool SelectAddress(uint address);

        public abstract uint[] ReadWords(int count);

        public abstract ushort[] ReadHalfWords(int count);

        public abstract byte[] ReadBytes(int count);

        public abstract void WriteWords(uint[] data);

        public abstract void WriteHalfWords(ushort[] data);

        public abstract void WriteBytes(byte[] data);

        public abstract byte[] ReadRaw(int count);

        /// <summary>
        /// The single-word read that RegisterBlock.ReadFrom calls once per field.
        /// </summary>
        public abstract uint ReadRegister(uint address);

        public abstract void WriteRegister(uint address, uint value);

        public abstract bool IsConnected { get; }

        public abstract bool Configure(Channel channel);

        public abstract byte ReadStatus();

        public abstract byte[] ReadRange(int offset, int count);

        public abstract byte[] ReadRawRange(int offset, int count);

        public abstract bool TryConfigure(Channel channel);

        public abstract bool IsEnabled { get; }

        public abstract TouchInputMode Process(TouchInputMode mode);

        public abstract uint ReadValue(uint address);

        public abstract ushort ReadCount();

        public abstract bool SetFlags(uint flags, uint value1 = 0u, uint value2 = 0u, uint value3 = 0u, uint value4 = 0u);

        public abstract bool TryReadLength(out int length);

        public abstract bool ClearBits(uint address, uint mask = 0u);

        public abstract bool SetBits(uint address, uint mask = 0u);

        public abstract bool Start();

        public abstract bool Select(uint address);

        public abstract byte[] ReadBlock(int count);

        public abstract bool Seek(uint address, uint offset);

        public abstract bool WriteBlock(byte[] data, int offset, int count);

        public abstract bool Apply(RateSetting rate);

        public abstract uint ExtractField(uint address, int shift, uint mask = 0u);

        public abstract uint ReadTicks();

        public abstract bool SetEnabled(uint address, bool enabled = false);

        public abstract byte[] Exchange(byte[] data, int readCount);

        public abstract bool SendBytes(byte[] data);

        public abstract bool Run(LinkSpeed speed);

        public abstract byte[] ReadWithAddress(ushort address, int count);

        public abstract bool WriteCommand(ushort command);

        public abstract bool WriteCommandData(ushort command, byte[] data, int offset, int count);

        public abstract int ReadIndexed(IndexMode mode, uint index = 0u);

        public abstract bool ReadInto(Array buffer, int offset, int count);

        public abstract bool WriteFrom(Array buffer, int offset, int count);

        public abstract uint ReadBits(uint address, uint mask = 0u);

        public abstract string GetName();

        public abstract void Reset();

        public abstract byte[] ReadAll();

        public abstract bool IsActive { get; }

        public abstract bool SetMode(byte mode, byte value, byte option = 0);

        public abstract bool IsPaused { get; }

        public abstract bool SelectChannel(byte channel);

        public abstract byte[] ReadChannel(byte channel);

        public abstract bool TryGetState(out bool enabled, out byte state);

        public abstract bool SetState(bool enabled, byte state);

        public abstract bool SetWindow(byte index, ushort start, ushort end);

        public abstract bool ConfigureWindow(byte index, ushort start, ushort end);

        public abstract bool SetCount(ushort count);

        public abstract bool SetLimit(ushort limit);

        public abstract bool SetBounds(ushort lower, ushort upper);

        public abstract bool ApplyLayout(PanelLayout layout);

        public abstract bool SetLevel(byte level);

        public abstract byte[] ReadWithFlag(out bool flag, int count);

        public abstract bool Transfer(TransferKind kind, Array buffer);

        public abstract void GetInfo(out byte major, out byte minor, out DeviceModel model);

        public abstract bool Wait(int milliseconds);

        public abstract byte[] ReadStream(int count);

        public abstract bool SetThreshold(byte low = 16, byte high = 16);

        public abstract bool SetData(byte[] data);

        public abstract bool Skip(int count);

        public abstract bool SetTiming(int value1, int value2, int value3, int value4 = 0);

        public abstract bool Stop();

        /// <summary>
        /// Settable only by this class and its subclasses. SyncState dereferences it without a null
        /// check, so it must be set before that call, while CurrentState tolerates null.
        /// </summary>
        public TransferChannel Connection { get; protected set; }

        public TransportType CurrentState
        {
            get
            {
                TransportType state;
                // With no connection the state reads as Unknown instead of throwing.
                state = ((this.Connection != null) ? this.Connection.Transport() : TransportType.Unknown);
                return state;
            }
        }

        /// <summary>
        /// Each At helper selects the address first and then transfers, so the two calls must stay
        /// in this order.
        /// </summary>
        public uint[] ReadWordsAt(uint address, int count)
        {
            this.SelectAddress(address);
            return this.ReadWords(count);
        }

        public ushort[] ReadHalfWordsAt(uint address, int count)
        {
            this.SelectAddress(address);
            return this.ReadHalfWords(count);
        }

        public byte[] ReadBytesAt(uint address, int count)
        {
            this.SelectAddress(address);
            return this.ReadBytes(count);
        }

        public void WriteWordsAt(uint address, uint[] data)
        {
            this.SelectAddress(address);
            this.WriteWords(data);
        }

        public void WriteHalfWordsAt(uint address, ushort[] data)
        {
            this.SelectAddress(address);
            this.WriteHalfWords(data);
        }

        public void WriteBytesAt(uint address, byte[] data)
        {
            this.SelectAddress(address);
            this.WriteBytes(data);
        }

        /// <summary>
        /// Raw read from offset 0; WaitNotBusy uses it to fetch the status byte.
        /// </summary>
        public byte[] ReadFromStart(int count)
        {
            return this.ReadRawRange(0, count);
        }

        /// <summary>
        /// Polls one status byte and returns true as soon as it is idle. It returns false at once
        /// if the read gives null, and false when the budget runs out. Each round sleeps 1 ms and
        /// subtracts 1, so timeout counts polls: timeout 3 allows three polls. Thread.Sleep can
        /// oversleep, so the real wait can exceed timeout milliseconds, and a timeout of 0 or less
        /// still polls once.
        /// </summary>
        public bool WaitNotBusy(int timeout = 5000)
        {
            int step = 1;
            do
            {
                byte[] status = this.ReadFromStart(1);
                if (status == null)
                {
                    return false;
                }
                // Bit 0 set means still busy; the other status bits are ignored.
                if ((status[0] & 1) == 0)
                {
                    return true;
                }
                System.Threading.Thread.Sleep(step);
                timeout -= step;
            } while (timeout > 0);
            return false;
        }

        /// <summary>
        /// Writes the whole array, starting at index 0.
        /// </summary>
        public bool WriteAll(byte[] data)
        {
            return this.WriteBlock(data, 0, data.Length);
        }

        /// <summary>
        /// Returns null when ReadInto fails, so callers get either a full buffer or null, never a
        /// partly filled one.
        /// </summary>
        public byte[] ReadExact(int count)
        {
            byte[] buffer = new byte[count];
            if (this.ReadInto(buffer, 0, count))
            {
                return buffer;
            }
            return null;
        }

        /// <summary>
        /// Defaults for optional features: IsSupported is false and the next four methods throw
        /// NotSupportedException unless a subclass overrides them.
        /// </summary>
        public virtual bool IsSupported
        {
            get { return false; }
        }

        public virtual bool SetPolicy(Policy policy)
        {
            throw new NotSupportedException();
        }

        public virtual bool SetPolicyFlag(Policy policy)
        {
            throw new NotSupportedException();
        }

        public virtual bool SendCommand(int command, byte[] data)
        {
            throw new NotSupportedException();
        }

        public virtual byte[] ReceiveData(int count)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads the mode byte at raw offset 13 and maps it onto the connection's transport: 1 and
        /// 2 map to the same numbers, and 3 maps to 4. The transport is reset to 0 first, so a null
        /// read or any other byte leaves it at 0 rather than at its previous value.
        /// </summary>
        public void SyncState()
        {
            byte[] mode;
            mode = this.ReadRawRange(13, 1);
            this.Connection.SetTransport((TransportType)0);
            if (mode != null)
            {
                switch (mode[0])
                {
                    case 1:
                        {
                            this.Connection.SetTransport((TransportType)1);
                            break;
                        }
                    case 2:
                        {
                            this.Connection.SetTransport((TransportType)2);
                            break;
                        }
                    case 3:
                        {
                            this.Connection.SetTransport((TransportType)4);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Protected, so only subclasses can construct a channel.
        /// </summary>
        protected DeviceChannel()
        {
        }
    }
}
