/*
 * Reads a fixed block of 32-bit sync-engine registers from a RegisterHost into a snapshot and
 * renders it as a multi-line text report. SyncEngineReport.Create calls SyncRegisters.ReadFrom
 * once and keeps the snapshot it returns. ToString then formats every field, turning most raw
 * cycle counts into microseconds with ToMicroseconds at a fixed 48 MHz clock. PenTimingSet and
 * PenAdcDelays split the packed pen timing and ADC delay words, and ToString builds them from the
 * same snapshot each time it runs. Nothing reads the host again after Create, so a report shows
 * the register values from the moment it was created.
 */
using System;
using System.Linq;
using System.Text;
using Capture;
using CheckFramework;

namespace Foundation
{
    /// <summary>
    /// Plain, mutable snapshot with one public uint per register and no validation. The private
    /// constructor leaves ReadFrom as the only way to fill one. Packed fields are stored whole here
    /// and split later by SyncEngineReport, PenTimingSet and PenAdcDelays.
    /// </summary>
    class SyncRegisters
    {
        /// <summary>
        /// The report prints this only as an eight-digit hex word and never splits it into parts.
        /// </summary>
        public uint Control;
        /// <summary>
        /// Holds two thresholds. The report prints the non-continuous one from BitField.A(value, 8,
        /// 8) and the continuous one from BitField.A(value, 0, 8), without converting either to
        /// time.
        /// </summary>
        public uint NoSyncThresholds;
        /// <summary>
        /// This field and the other plain *Time fields down to TouchScanBurstTime are each
        /// converted whole by ToMicroseconds in the report. DiscWaitTime and ConfDftDisTime are the
        /// exceptions, because they are packed.
        /// </summary>
        public uint DiscPenScanTime;
        public uint DiscPenScanExtTime;
        public uint DiscTouchScanTime;
        /// <summary>
        /// Packed word. The report shows BitField.A(value, 20, 4) plus one as a loop count and
        /// converts only BitField.A(value, 0, 20) to microseconds.
        /// </summary>
        public uint DiscWaitTime;
        public uint WaitTime25K;
        public uint WaitTimePT;
        public uint WaitTimeHFBC;
        public uint ConfPenScanTime;
        public uint ConfTouchScanTime;
        /// <summary>
        /// Uses the same two-part layout and loop-plus-one display as DiscWaitTime.
        /// </summary>
        public uint ConfDftDisTime;
        public uint SyncModeCheckPenPressureTime;
        public uint SyncModeDftPenPressureEnableTime;
        public uint SyncModeDftPenPressureEndTime;
        public uint SyncModeCheckTouch2ndTime;
        public uint Sync1p5PenBCTime;
        public uint Sync1p5DftBCTime;
        public uint Sync1p5DftBCEndTime;
        public uint Sync1p5Touch1stTime;
        public uint Sync1p5PenPressureTime;
        public uint Sync1p5DftPressureEnableTime;
        public uint Sync1p5DftPressureEndTime;
        public uint Sync1p5Touch2ndTime;
        public uint Sync2p0PenBCTime;
        public uint Sync2p0DftBCTime;
        public uint Sync2p0DftBCEndTime;
        public uint SyncPenReservedTime;
        public uint SyncDftReservedEnableTime;
        public uint SyncDftReservedEndTime;
        public uint SyncPenPTTime;
        public uint SyncDftPTEnableTime;
        public uint SyncDftPTEndTime;
        public uint Sync2p0Touch1stTime;
        public uint Sync2p0PenPressureTime;
        public uint Sync2p0DftPressureEnableTime;
        public uint Sync2p0DftPressureEndTime;
        public uint Sync2p0Touch2ndTime;
        public uint SyncPenHFBCTime;
        public uint SyncDftHFBCEnableTime;
        public uint SyncDftHFBCEndTime;
        public uint SyncTouch3rdTime;
        public uint SyncTouch4thTime;
        public uint SyncMdChkLfPosPressEnTime;
        public uint SyncMdChkLfPosPressEndTime;
        public uint Sync1p5LfPosBcEndTime;
        public uint Sync1p5LfPosPressEnTime;
        public uint Sync1p5LfPosPressEndTime;
        public uint Sync2p0LfPosBcEndTime;
        public uint Sync2p0LfPosPressEnTime;
        public uint Sync2p0LfPosPressEndTime;
        public uint SyncMdChkHfPosPressEnTime;
        public uint SyncMdChkHfPosPressEndTime;
        public uint SyncHfPosBCEndTime;
        public uint SyncHfPosPTEnTime;
        public uint SyncHfPosPTEndTime;
        public uint Sync2p0HfPosPressEnTime;
        public uint Sync2p0HfPosPressEndTime;
        public uint SyncHfPosHFBCEnTime;
        public uint SyncHfPosHFBCEndTime;
        public uint SyncMdChkLfDatPressEnTime;
        public uint SyncMdChkLfDatPressEndTime;
        public uint Sync1p5LfDatBCEnTime;
        public uint Sync1p5LfDatBCEndTime;
        public uint Sync1p5LfDatPressEnTime;
        public uint Sync1p5LfDatPressEndTime;
        public uint Sync2p0LfDatBCEnTime;
        public uint Sync2p0LfDatBCEndTime;
        public uint SyncLfDatRsrvEnTime;
        public uint SyncLfDatRsrvEndTime;
        public uint Sync2p0LfDatPressEnTime;
        public uint Sync2p0LfDatPressEndTime;
        public uint SyncMdChkHfDatPressEnTime;
        public uint SyncMdChkHfDatPressEndTime;
        public uint Sync1p5HfDatPressEnTime;
        public uint Sync1p5HfDatPressEndTime;
        public uint SyncHfDatRsrvEnTime;
        public uint SyncHfDatRsrvEndTime;
        public uint SyncHfDatPTEnTime;
        public uint SyncHfDatPTEndTime;
        public uint Sync2p0HfDatPressEnTime;
        public uint Sync2p0HfDatPressEndTime;
        public uint SyncHfDatHFBCEnTime;
        public uint SyncHfDatHFBCEndTime;
        public uint Sync1p5LfSyncBCEndTime;
        public uint Sync2p0LfSyncBCEndTime;
        public uint SyncHfSyncPTEnTime;
        public uint SyncHfSyncPTEndTime;
        public uint SyncHfSyncHFBCEnTime;
        public uint SyncHfSyncHFBCEndTime;
        public uint SyncScanEndTime;
        /// <summary>
        /// This is the last field read with an even step of 4 in ReadFrom. The argument for
        /// TouchScanLineTime is 8 higher.
        /// </summary>
        public uint ForceSyncEnableTime;
        public uint TouchScanLineTime;
        public uint TouchScanBurstTime;
        /// <summary>
        /// The ten words from here to Pen2p0HfbcTiming are packed timing words and are never
        /// converted whole. PenTimingSet.FromRegisters splits each one into a PenTiming.
        /// </summary>
        public uint PenDiscTiming;
        public uint PenConfTiming;
        public uint PenModeCheckTiming;
        public uint Pen1p5BcTiming;
        public uint Pen1p5PressTiming;
        public uint Pen2p0BcTiming;
        public uint Pen2p0ReservedTiming;
        public uint Pen2p0PtTiming;
        public uint Pen2p0PressTiming;
        public uint Pen2p0HfbcTiming;
        /// <summary>
        /// The low and high ADC delay words are only combined in PenAdcDelays.FromWords. That
        /// method takes eight values from the low word and two from the high word.
        /// </summary>
        public uint PenAdcDelaysLow;
        public uint PenAdcDelaysHigh;

        /// <summary>
        /// Private so that every instance comes from ReadFrom with all fields assigned.
        /// </summary>
        private SyncRegisters() { }

        /// <summary>
        /// Builds the snapshot with one host.aL().a(...) call per field. C# runs object-initializer
        /// assignments in the order written, so the reads happen in field order. The argument
        /// starts at 2417098752u and steps by 4 per field, except for two steps of 8: before
        /// TouchScanLineTime and before PenDiscTiming. As a result, 2417099120u and 2417099132u are
        /// never passed. If any call throws, the exception propagates and no partial snapshot is
        /// returned.
        /// </summary>
        public static SyncRegisters ReadFrom(RegisterHost host)
        {
            // A field declared above but left out of this initializer keeps its default of zero,
            // and the report would silently print 0 for it. Every new register therefore needs an
            // entry here as well as a declaration.
            return new SyncRegisters { Control = host.aL().a(2417098752u), NoSyncThresholds = host.aL().a(2417098756u), DiscPenScanTime = host.aL().a(2417098760u), DiscPenScanExtTime = host.aL().a(2417098764u), DiscTouchScanTime = host.aL().a(2417098768u), DiscWaitTime = host.aL().a(2417098772u), WaitTime25K = host.aL().a(2417098776u), WaitTimePT = host.aL().a(2417098780u), WaitTimeHFBC = host.aL().a(2417098784u), ConfPenScanTime = host.aL().a(2417098788u), ConfTouchScanTime = host.aL().a(2417098792u), ConfDftDisTime = host.aL().a(2417098796u), SyncModeCheckPenPressureTime = host.aL().a(2417098800u), SyncModeDftPenPressureEnableTime = host.aL().a(2417098804u), SyncModeDftPenPressureEndTime = host.aL().a(2417098808u), SyncModeCheckTouch2ndTime = host.aL().a(2417098812u), Sync1p5PenBCTime = host.aL().a(2417098816u), Sync1p5DftBCTime = host.aL().a(2417098820u), Sync1p5DftBCEndTime = host.aL().a(2417098824u), Sync1p5Touch1stTime = host.aL().a(2417098828u), Sync1p5PenPressureTime = host.aL().a(2417098832u), Sync1p5DftPressureEnableTime = host.aL().a(2417098836u), Sync1p5DftPressureEndTime = host.aL().a(2417098840u), Sync1p5Touch2ndTime = host.aL().a(2417098844u), Sync2p0PenBCTime = host.aL().a(2417098848u), Sync2p0DftBCTime = host.aL().a(2417098852u), Sync2p0DftBCEndTime = host.aL().a(2417098856u), SyncPenReservedTime = host.aL().a(2417098860u), SyncDftReservedEnableTime = host.aL().a(2417098864u), SyncDftReservedEndTime = host.aL().a(2417098868u), SyncPenPTTime = host.aL().a(2417098872u), SyncDftPTEnableTime = host.aL().a(2417098876u), SyncDftPTEndTime = host.aL().a(2417098880u), Sync2p0Touch1stTime = host.aL().a(2417098884u), Sync2p0PenPressureTime = host.aL().a(2417098888u), Sync2p0DftPressureEnableTime = host.aL().a(2417098892u), Sync2p0DftPressureEndTime = host.aL().a(2417098896u), Sync2p0Touch2ndTime = host.aL().a(2417098900u), SyncPenHFBCTime = host.aL().a(2417098904u), SyncDftHFBCEnableTime = host.aL().a(2417098908u), SyncDftHFBCEndTime = host.aL().a(2417098912u), SyncTouch3rdTime = host.aL().a(2417098916u), SyncTouch4thTime = host.aL().a(2417098920u), SyncMdChkLfPosPressEnTime = host.aL().a(2417098924u), SyncMdChkLfPosPressEndTime = host.aL().a(2417098928u), Sync1p5LfPosBcEndTime = host.aL().a(2417098932u), Sync1p5LfPosPressEnTime = host.aL().a(2417098936u), Sync1p5LfPosPressEndTime = host.aL().a(2417098940u), Sync2p0LfPosBcEndTime = host.aL().a(2417098944u), Sync2p0LfPosPressEnTime = host.aL().a(2417098948u), Sync2p0LfPosPressEndTime = host.aL().a(2417098952u), SyncMdChkHfPosPressEnTime = host.aL().a(2417098956u), SyncMdChkHfPosPressEndTime = host.aL().a(2417098960u), SyncHfPosBCEndTime = host.aL().a(2417098964u), SyncHfPosPTEnTime = host.aL().a(2417098968u), SyncHfPosPTEndTime = host.aL().a(2417098972u), Sync2p0HfPosPressEnTime = host.aL().a(2417098976u), Sync2p0HfPosPressEndTime = host.aL().a(2417098980u), SyncHfPosHFBCEnTime = host.aL().a(2417098984u), SyncHfPosHFBCEndTime = host.aL().a(2417098988u), SyncMdChkLfDatPressEnTime = host.aL().a(2417098992u), SyncMdChkLfDatPressEndTime = host.aL().a(2417098996u), Sync1p5LfDatBCEnTime = host.aL().a(2417099000u), Sync1p5LfDatBCEndTime = host.aL().a(2417099004u), Sync1p5LfDatPressEnTime = host.aL().a(2417099008u), Sync1p5LfDatPressEndTime = host.aL().a(2417099012u), Sync2p0LfDatBCEnTime = host.aL().a(2417099016u), Sync2p0LfDatBCEndTime = host.aL().a(2417099020u), SyncLfDatRsrvEnTime = host.aL().a(2417099024u), SyncLfDatRsrvEndTime = host.aL().a(2417099028u), Sync2p0LfDatPressEnTime = host.aL().a(2417099032u), Sync2p0LfDatPressEndTime = host.aL().a(2417099036u), SyncMdChkHfDatPressEnTime = host.aL().a(2417099040u), SyncMdChkHfDatPressEndTime = host.aL().a(2417099044u), Sync1p5HfDatPressEnTime = host.aL().a(2417099048u), Sync1p5HfDatPressEndTime = host.aL().a(2417099052u), SyncHfDatRsrvEnTime = host.aL().a(2417099056u), SyncHfDatRsrvEndTime = host.aL().a(2417099060u), SyncHfDatPTEnTime = host.aL().a(2417099064u), SyncHfDatPTEndTime = host.aL().a(2417099068u), Sync2p0HfDatPressEnTime = host.aL().a(2417099072u), Sync2p0HfDatPressEndTime = host.aL().a(2417099076u), SyncHfDatHFBCEnTime = host.aL().a(2417099080u), SyncHfDatHFBCEndTime = host.aL().a(2417099084u), Sync1p5LfSyncBCEndTime = host.aL().a(2417099088u), Sync2p0LfSyncBCEndTime = host.aL().a(2417099092u), SyncHfSyncPTEnTime = host.aL().a(2417099096u), SyncHfSyncPTEndTime = host.aL().a(2417099100u), SyncHfSyncHFBCEnTime = host.aL().a(2417099104u), SyncHfSyncHFBCEndTime = host.aL().a(2417099108u), SyncScanEndTime = host.aL().a(2417099112u), ForceSyncEnableTime = host.aL().a(2417099116u), TouchScanLineTime = host.aL().a(2417099124u), TouchScanBurstTime = host.aL().a(2417099128u), PenDiscTiming = host.aL().a(2417099136u), PenConfTiming = host.aL().a(2417099140u), PenModeCheckTiming = host.aL().a(2417099144u), Pen1p5BcTiming = host.aL().a(2417099148u), Pen1p5PressTiming = host.aL().a(2417099152u), Pen2p0BcTiming = host.aL().a(2417099156u), Pen2p0ReservedTiming = host.aL().a(2417099160u), Pen2p0PtTiming = host.aL().a(2417099164u), Pen2p0PressTiming = host.aL().a(2417099168u), Pen2p0HfbcTiming = host.aL().a(2417099172u), PenAdcDelaysLow = host.aL().a(2417099176u), PenAdcDelaysHigh = host.aL().a(2417099180u) };
        }
    }

    /// <summary>
    /// Four raw values split from one packed pen timing word. The +1 adjustments and microsecond
    /// scaling are applied only in ToString, never stored.
    /// </summary>
    struct PenTiming
    {
        /// <summary>
        /// Kept as the raw field value; ToString shows the count as this value followed by a
        /// literal "+1".
        /// </summary>
        public ushort SampleCount;
        public byte LoopCount;
        public byte InitTime;
        public byte ResetTime;

        /// <summary>
        /// Decoding used for every pen timing word except PenConfTiming. The arguments are (20, 12)
        /// for SampleCount, (16, 4) for LoopCount, (8, 6) for InitTime and (0, 7) for ResetTime.
        /// The word is only read, so the same input always yields the same PenTiming.
        /// </summary>
        public static PenTiming FromCompactWord(uint word)
        {
            PenTiming timing;
            // Starts from an all-zero struct. All four fields are overwritten below, so no default
            // value reaches the caller.
            timing = default(PenTiming);
            timing.SampleCount = (ushort)BitField.A(word, 20, 12);
            timing.LoopCount = (byte)BitField.A(word, 16, 4);
            timing.InitTime = (byte)BitField.A(word, 8, 6);
            timing.ResetTime = (byte)BitField.A(word, 0, 7);
            return timing;
        }

        /// <summary>
        /// Variant used only for PenConfTiming in PenTimingSet. SampleCount uses (19, 13) instead
        /// of (20, 12) and LoopCount uses (15, 4) instead of (16, 4). InitTime and ResetTime use
        /// the same arguments as FromCompactWord, so mixing up the two methods changes only the
        /// first two fields.
        /// </summary>
        public static PenTiming FromCompactWordAlt(uint word)
        {
            PenTiming timing;
            timing = default(PenTiming);
            timing.SampleCount = (ushort)BitField.A(word, 19, 13);
            timing.LoopCount = (byte)BitField.A(word, 15, 4);
            timing.InitTime = (byte)BitField.A(word, 8, 6);
            timing.ResetTime = (byte)BitField.A(word, 0, 7);
            return timing;
        }

        /// <summary>
        /// Produces a single line with no trailing newline; SyncEngineReport adds the line break
        /// after its own label.
        /// </summary>
        public override string ToString()
        {
            // Init spans (InitTime + 1) * 32 cycles and reset spans (ResetTime + 1) * 64 cycles.
            // For example, InitTime 5 gives 192 cycles = 4 usec and ResetTime 7 gives 512 cycles =
            // 10.667 usec. Adding 1u makes each sum a uint, which matches ToMicroseconds. Even a
            // byte of 255 gives only 256 * 64 = 16384, so the products cannot overflow.
            return string.Format("Sample count = {0}+1, loops = {1}, init = {2}({3} usec), reset = {4}({5} usec)", new object[] { SampleCount, LoopCount, InitTime, SyncEngineReport.ToMicroseconds((InitTime + 1u) * 32u), ResetTime, SyncEngineReport.ToMicroseconds((ResetTime + 1u) * 64u) });
        }
    }

    /// <summary>
    /// Groups the ten decoded pen timings so the report can print them from one call. Each field
    /// comes from the register of matching name in SyncRegisters.
    /// </summary>
    struct PenTimingSet
    {
        public PenTiming DiscPen;
        public PenTiming ConfPen;
        public PenTiming ModeCheckPen;
        public PenTiming Pen1p5Beacon;
        public PenTiming Pen1p5Press;
        public PenTiming Pen2p0Beacon;
        public PenTiming Pen2p0Reserved;
        public PenTiming Pen2p0Pt;
        public PenTiming Pen2p0Press;
        public PenTiming Pen2p0Hfbc;

        /// <summary>
        /// Works only on the snapshot, never on the host, so calling it again on an unchanged
        /// snapshot gives the same values. Nine entries use FromCompactWord; ConfPen alone uses
        /// FromCompactWordAlt because its register layout differs.
        /// </summary>
        public static PenTimingSet FromRegisters(SyncRegisters registers)
        {
            return new PenTimingSet { DiscPen = PenTiming.FromCompactWord(registers.PenDiscTiming), ConfPen = PenTiming.FromCompactWordAlt(registers.PenConfTiming), ModeCheckPen = PenTiming.FromCompactWord(registers.PenModeCheckTiming), Pen1p5Beacon = PenTiming.FromCompactWord(registers.Pen1p5BcTiming), Pen1p5Press = PenTiming.FromCompactWord(registers.Pen1p5PressTiming), Pen2p0Beacon = PenTiming.FromCompactWord(registers.Pen2p0BcTiming), Pen2p0Reserved = PenTiming.FromCompactWord(registers.Pen2p0ReservedTiming), Pen2p0Pt = PenTiming.FromCompactWord(registers.Pen2p0PtTiming), Pen2p0Press = PenTiming.FromCompactWord(registers.Pen2p0PressTiming), Pen2p0Hfbc = PenTiming.FromCompactWord(registers.Pen2p0HfbcTiming) };
        }
    }

    /// <summary>
    /// Ten small per-mode ADC delay values spread over two registers. The report prints them as
    /// plain numbers with no time conversion.
    /// </summary>
    struct PenAdcDelays
    {
        public byte DiscoveryMode;
        public byte ConfirmMode;
        public byte ModeCheck;
        public byte Pen1p5Beacon;
        public byte Pen1p5Pressure;
        public byte Pen2p0Beacon;
        public byte Pen2p0Reserved;
        public byte Pen2p0PT;
        public byte Pen2p0HFBC;
        public byte Pen2p0Pressure;

        /// <summary>
        /// The low word supplies eight values at offset arguments 0, 4, 8 … 28, each with width
        /// argument 3. The high word supplies Pen2p0HFBC at 0 and Pen2p0Pressure at 4. Swapping the
        /// two arguments would shift every value into the wrong field, so callers must pass
        /// PenAdcDelaysLow first.
        /// </summary>
        public static PenAdcDelays FromWords(uint low, uint high)
        {
            return new PenAdcDelays { DiscoveryMode = (byte)BitField.A(low, 0, 3), ConfirmMode = (byte)BitField.A(low, 4, 3), ModeCheck = (byte)BitField.A(low, 8, 3), Pen1p5Beacon = (byte)BitField.A(low, 12, 3), Pen1p5Pressure = (byte)BitField.A(low, 16, 3), Pen2p0Beacon = (byte)BitField.A(low, 20, 3), Pen2p0Reserved = (byte)BitField.A(low, 24, 3), Pen2p0PT = (byte)BitField.A(low, 28, 3), Pen2p0HFBC = (byte)BitField.A(high, 0, 3), Pen2p0Pressure = (byte)BitField.A(high, 4, 3) };
        }
    }

    /// <summary>
    /// Owns one register snapshot and turns it into the human-readable dump. Create is the only
    /// construction path, and ToString can be called any number of times without touching the
    /// hardware again.
    /// </summary>
    class SyncEngineReport
    {
        /// <summary>
        /// Clock rate used by every conversion. At 48,000,000 Hz one cycle is 1/48 usec, so 48
        /// cycles print as 1 usec. It is private and not assigned anywhere else in this class, so
        /// it keeps this value.
        /// </summary>
        private static double clockHz = 4.8e+07;
        /// <summary>
        /// Assigned only in Create, so it is non-null for every instance that Create returns.
        /// </summary>
        private SyncRegisters registers;

        private SyncEngineReport() { }

        /// <summary>
        /// Performs the full register read immediately. Any read failure surfaces here instead of
        /// later in ToString.
        /// </summary>
        public static SyncEngineReport Create(RegisterHost host)
        {
            return new SyncEngineReport { registers = SyncRegisters.ReadFrom(host) };
        }

        /// <summary>
        /// Computes cycles * 1,000,000 / clockHz in double. Results of 0.01 usec or more are
        /// rounded to 3 decimals, and smaller ones to 6. For example, 1 cycle gives 0.0208333,
        /// which prints as 0.021, and 100 cycles give 2.083333, which prints as 2.083. At 48 MHz
        /// the smallest nonzero result is about 0.0208, so the 6-decimal branch is reached only for
        /// zero cycles.
        /// </summary>
        public static double ToMicroseconds(uint cycles)
        {
            // A uint converts to double exactly. Even uint.MaxValue gives about 89,478,485.3 usec,
            // so the result is always finite and non-negative.
            double microseconds = (double)cycles * 1000000.0 / clockHz;
            if (!(microseconds < 0.01))
            {
                return Math.Round(microseconds, 3);
            }
            return Math.Round(microseconds, 6);
        }

        /// <summary>
        /// Builds the report in a fixed order. First come the header and Control, then the
        /// thresholds, then every time register in declaration order, then the ten decoded pen
        /// timings, and finally the ADC delays. It reads only the stored snapshot.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("Sync Engine:");
            // X8 pads to eight hex digits, so small values keep their leading zeros, for example
            // 0x0000001F.
            sb.AppendFormat("  Control = 0x{0:X8}", registers.Control);
            sb.AppendLine();
            // The two values are printed as the decimal numbers returned for the (8, 8) and (0, 8)
            // arguments. No microsecond conversion applies.
            sb.AppendFormat("  No Sync thresholds: non-continuous = {0}, continuous = {1}", BitField.A(registers.NoSyncThresholds, 8, 8), BitField.A(registers.NoSyncThresholds, 0, 8));
            sb.AppendLine();
            // Each plain time register uses this pattern of the raw hex word followed by its
            // microsecond value. For example, 0x00000060 is 96 cycles and prints as 2 usec.
            sb.AppendFormat("  DiscPenScanTime = 0x{0:X8} = {1} usec", registers.DiscPenScanTime, ToMicroseconds(registers.DiscPenScanTime));
            sb.AppendLine();
            sb.AppendFormat("  DiscPenScanExtTime = 0x{0:X8} = {1} usec", registers.DiscPenScanExtTime, ToMicroseconds(registers.DiscPenScanExtTime));
            sb.AppendLine();
            sb.AppendFormat("  DiscTouchScanTime = 0x{0:X8} = {1} usec", registers.DiscTouchScanTime, ToMicroseconds(registers.DiscTouchScanTime));
            sb.AppendLine();
            // Only the wait part taken with (0, 20) is printed in hex and converted, so the hex
            // shown here is not the whole register. Loops are shown one higher than the stored
            // value, so a stored 0 prints as loops = 1.
            sb.AppendFormat("  DiscWaitTime: loops = {0}, wait = 0x{1:X8} = {2} usec", (BitField.A(registers.DiscWaitTime, 20, 4) + 1u), BitField.A(registers.DiscWaitTime, 0, 20), ToMicroseconds(BitField.A(registers.DiscWaitTime, 0, 20)));
            sb.AppendLine();
            sb.AppendFormat("  WaitTime25K = 0x{0:X8} = {1} usec", registers.WaitTime25K, ToMicroseconds(registers.WaitTime25K));
            sb.AppendLine();
            sb.AppendFormat("  WaitTimePT = 0x{0:X8} = {1} usec", registers.WaitTimePT, ToMicroseconds(registers.WaitTimePT));
            sb.AppendLine();
            sb.AppendFormat("  WaitTimeHFBC = 0x{0:X8} = {1} usec", registers.WaitTimeHFBC, ToMicroseconds(registers.WaitTimeHFBC));
            sb.AppendLine();
            sb.AppendFormat("  ConfPenScanTime = 0x{0:X8} = {1} usec", registers.ConfPenScanTime, ToMicroseconds(registers.ConfPenScanTime));
            sb.AppendLine();
            sb.AppendFormat("  ConfTouchScanTime = 0x{0:X8} = {1} usec", registers.ConfTouchScanTime, ToMicroseconds(registers.ConfTouchScanTime));
            sb.AppendLine();
            // Mirrors the DiscWaitTime line. The loop count is shown plus one, and only the (0,
            // 20) part counts as the DFT disable time.
            sb.AppendFormat("  ConfDftDisTime: loops = {0}, disable DFT time = 0x{1:X8} = {2} usec", (BitField.A(registers.ConfDftDisTime, 20, 4) + 1u), BitField.A(registers.ConfDftDisTime, 0, 20), ToMicroseconds(BitField.A(registers.ConfDftDisTime, 0, 20)));
            sb.AppendLine();
            // From here through TouchScanBurstTime every register gets the same
            // AppendFormat/AppendLine pair. A new register's line goes wherever it should appear
            // in the output.
            sb.AppendFormat("  SyncModeCheckPenPressureTime = 0x{0:X8} = {1} usec", registers.SyncModeCheckPenPressureTime, ToMicroseconds(registers.SyncModeCheckPenPressureTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncModeDftPenPressureEnableTime = 0x{0:X8} = {1} usec", registers.SyncModeDftPenPressureEnableTime, ToMicroseconds(registers.SyncModeDftPenPressureEnableTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncModeDftPenPressureEndTime = 0x{0:X8} = {1} usec", registers.SyncModeDftPenPressureEndTime, ToMicroseconds(registers.SyncModeDftPenPressureEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncModeCheckTouch2ndTime = 0x{0:X8} = {1} usec", registers.SyncModeCheckTouch2ndTime, ToMicroseconds(registers.SyncModeCheckTouch2ndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5PenBCTime = 0x{0:X8} = {1} usec", registers.Sync1p5PenBCTime, ToMicroseconds(registers.Sync1p5PenBCTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5DftBCTime = 0x{0:X8} = {1} usec", registers.Sync1p5DftBCTime, ToMicroseconds(registers.Sync1p5DftBCTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5DftBCEndTime = 0x{0:X8} = {1} usec", registers.Sync1p5DftBCEndTime, ToMicroseconds(registers.Sync1p5DftBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5Touch1stTime = 0x{0:X8} = {1} usec", registers.Sync1p5Touch1stTime, ToMicroseconds(registers.Sync1p5Touch1stTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5PenPressureTime = 0x{0:X8} = {1} usec", registers.Sync1p5PenPressureTime, ToMicroseconds(registers.Sync1p5PenPressureTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5DftPressureEnableTime = 0x{0:X8} = {1} usec", registers.Sync1p5DftPressureEnableTime, ToMicroseconds(registers.Sync1p5DftPressureEnableTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5DftPressureEndTime = 0x{0:X8} = {1} usec", registers.Sync1p5DftPressureEndTime, ToMicroseconds(registers.Sync1p5DftPressureEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5Touch2ndTime = 0x{0:X8} = {1} usec", registers.Sync1p5Touch2ndTime, ToMicroseconds(registers.Sync1p5Touch2ndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0PenBCTime = 0x{0:X8} = {1} usec", registers.Sync2p0PenBCTime, ToMicroseconds(registers.Sync2p0PenBCTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0DftBCTime = 0x{0:X8} = {1} usec", registers.Sync2p0DftBCTime, ToMicroseconds(registers.Sync2p0DftBCTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0DftBCEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0DftBCEndTime, ToMicroseconds(registers.Sync2p0DftBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncPenReservedTime = 0x{0:X8} = {1} usec", registers.SyncPenReservedTime, ToMicroseconds(registers.SyncPenReservedTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncDftReservedEnableTime = 0x{0:X8} = {1} usec", registers.SyncDftReservedEnableTime, ToMicroseconds(registers.SyncDftReservedEnableTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncDftReservedEndTime = 0x{0:X8} = {1} usec", registers.SyncDftReservedEndTime, ToMicroseconds(registers.SyncDftReservedEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncPenPTTime = 0x{0:X8} = {1} usec", registers.SyncPenPTTime, ToMicroseconds(registers.SyncPenPTTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncDftPTEnableTime = 0x{0:X8} = {1} usec", registers.SyncDftPTEnableTime, ToMicroseconds(registers.SyncDftPTEnableTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncDftPTEndTime = 0x{0:X8} = {1} usec", registers.SyncDftPTEndTime, ToMicroseconds(registers.SyncDftPTEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0Touch1stTime = 0x{0:X8} = {1} usec", registers.Sync2p0Touch1stTime, ToMicroseconds(registers.Sync2p0Touch1stTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0PenPressureTime = 0x{0:X8} = {1} usec", registers.Sync2p0PenPressureTime, ToMicroseconds(registers.Sync2p0PenPressureTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0DftPressureEnableTime = 0x{0:X8} = {1} usec", registers.Sync2p0DftPressureEnableTime, ToMicroseconds(registers.Sync2p0DftPressureEnableTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0DftPressureEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0DftPressureEndTime, ToMicroseconds(registers.Sync2p0DftPressureEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0Touch2ndTime = 0x{0:X8} = {1} usec", registers.Sync2p0Touch2ndTime, ToMicroseconds(registers.Sync2p0Touch2ndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncPenHFBCTime = 0x{0:X8} = {1} usec", registers.SyncPenHFBCTime, ToMicroseconds(registers.SyncPenHFBCTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncDftHFBCEnableTime = 0x{0:X8} = {1} usec", registers.SyncDftHFBCEnableTime, ToMicroseconds(registers.SyncDftHFBCEnableTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncDftHFBCEndTime = 0x{0:X8} = {1} usec", registers.SyncDftHFBCEndTime, ToMicroseconds(registers.SyncDftHFBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncTouch3rdTime = 0x{0:X8} = {1} usec", registers.SyncTouch3rdTime, ToMicroseconds(registers.SyncTouch3rdTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncTouch4thTime = 0x{0:X8} = {1} usec", registers.SyncTouch4thTime, ToMicroseconds(registers.SyncTouch4thTime));
            sb.AppendLine();
            // The LF/HF position and data registers start here and keep the order in which
            // SyncRegisters declares them, so the report reads top to bottom in field order.
            sb.AppendFormat("  SyncMdChkLfPosPressEnTime = 0x{0:X8} = {1} usec", registers.SyncMdChkLfPosPressEnTime, ToMicroseconds(registers.SyncMdChkLfPosPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncMdChkLfPosPressEndTime = 0x{0:X8} = {1} usec", registers.SyncMdChkLfPosPressEndTime, ToMicroseconds(registers.SyncMdChkLfPosPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfPosBcEndTime = 0x{0:X8} = {1} usec", registers.Sync1p5LfPosBcEndTime, ToMicroseconds(registers.Sync1p5LfPosBcEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfPosPressEnTime = 0x{0:X8} = {1} usec", registers.Sync1p5LfPosPressEnTime, ToMicroseconds(registers.Sync1p5LfPosPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfPosPressEndTime = 0x{0:X8} = {1} usec", registers.Sync1p5LfPosPressEndTime, ToMicroseconds(registers.Sync1p5LfPosPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfPosBcEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0LfPosBcEndTime, ToMicroseconds(registers.Sync2p0LfPosBcEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfPosPressEnTime = 0x{0:X8} = {1} usec", registers.Sync2p0LfPosPressEnTime, ToMicroseconds(registers.Sync2p0LfPosPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfPosPressEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0LfPosPressEndTime, ToMicroseconds(registers.Sync2p0LfPosPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncMdChkHfPosPressEnTime = 0x{0:X8} = {1} usec", registers.SyncMdChkHfPosPressEnTime, ToMicroseconds(registers.SyncMdChkHfPosPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncMdChkHfPosPressEndTime = 0x{0:X8} = {1} usec", registers.SyncMdChkHfPosPressEndTime, ToMicroseconds(registers.SyncMdChkHfPosPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfPosBCEndTime = 0x{0:X8} = {1} usec", registers.SyncHfPosBCEndTime, ToMicroseconds(registers.SyncHfPosBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfPosPTEnTime = 0x{0:X8} = {1} usec", registers.SyncHfPosPTEnTime, ToMicroseconds(registers.SyncHfPosPTEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfPosPTEndTime = 0x{0:X8} = {1} usec", registers.SyncHfPosPTEndTime, ToMicroseconds(registers.SyncHfPosPTEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0HfPosPressEnTime = 0x{0:X8} = {1} usec", registers.Sync2p0HfPosPressEnTime, ToMicroseconds(registers.Sync2p0HfPosPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0HfPosPressEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0HfPosPressEndTime, ToMicroseconds(registers.Sync2p0HfPosPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfPosHFBCEnTime = 0x{0:X8} = {1} usec", registers.SyncHfPosHFBCEnTime, ToMicroseconds(registers.SyncHfPosHFBCEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfPosHFBCEndTime = 0x{0:X8} = {1} usec", registers.SyncHfPosHFBCEndTime, ToMicroseconds(registers.SyncHfPosHFBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncMdChkLfDatPressEnTime = 0x{0:X8} = {1} usec", registers.SyncMdChkLfDatPressEnTime, ToMicroseconds(registers.SyncMdChkLfDatPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncMdChkLfDatPressEndTime = 0x{0:X8} = {1} usec", registers.SyncMdChkLfDatPressEndTime, ToMicroseconds(registers.SyncMdChkLfDatPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfDatBCEnTime = 0x{0:X8} = {1} usec", registers.Sync1p5LfDatBCEnTime, ToMicroseconds(registers.Sync1p5LfDatBCEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfDatBCEndTime = 0x{0:X8} = {1} usec", registers.Sync1p5LfDatBCEndTime, ToMicroseconds(registers.Sync1p5LfDatBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Sync1p5LfDatPressEnTime, ToMicroseconds(registers.Sync1p5LfDatPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Sync1p5LfDatPressEndTime, ToMicroseconds(registers.Sync1p5LfDatPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfDatBCEnTime = 0x{0:X8} = {1} usec", registers.Sync2p0LfDatBCEnTime, ToMicroseconds(registers.Sync2p0LfDatBCEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfDatBCEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0LfDatBCEndTime, ToMicroseconds(registers.Sync2p0LfDatBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncLfDatRsrvEnTime = 0x{0:X8} = {1} usec", registers.SyncLfDatRsrvEnTime, ToMicroseconds(registers.SyncLfDatRsrvEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncLfDatRsrvEndTime = 0x{0:X8} = {1} usec", registers.SyncLfDatRsrvEndTime, ToMicroseconds(registers.SyncLfDatRsrvEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Sync2p0LfDatPressEnTime, ToMicroseconds(registers.Sync2p0LfDatPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0LfDatPressEndTime, ToMicroseconds(registers.Sync2p0LfDatPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncMdChkHfDatPressEnTime = 0x{0:X8} = {1} usec", registers.SyncMdChkHfDatPressEnTime, ToMicroseconds(registers.SyncMdChkHfDatPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncMdChkHfDatPressEndTime = 0x{0:X8} = {1} usec", registers.SyncMdChkHfDatPressEndTime, ToMicroseconds(registers.SyncMdChkHfDatPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5HfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Sync1p5HfDatPressEnTime, ToMicroseconds(registers.Sync1p5HfDatPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync1p5HfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Sync1p5HfDatPressEndTime, ToMicroseconds(registers.Sync1p5HfDatPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfDatRsrvEnTime = 0x{0:X8} = {1} usec", registers.SyncHfDatRsrvEnTime, ToMicroseconds(registers.SyncHfDatRsrvEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfDatRsrvEndTime = 0x{0:X8} = {1} usec", registers.SyncHfDatRsrvEndTime, ToMicroseconds(registers.SyncHfDatRsrvEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfDatPTEnTime = 0x{0:X8} = {1} usec", registers.SyncHfDatPTEnTime, ToMicroseconds(registers.SyncHfDatPTEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfDatPTEndTime = 0x{0:X8} = {1} usec", registers.SyncHfDatPTEndTime, ToMicroseconds(registers.SyncHfDatPTEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0HfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Sync2p0HfDatPressEnTime, ToMicroseconds(registers.Sync2p0HfDatPressEnTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0HfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0HfDatPressEndTime, ToMicroseconds(registers.Sync2p0HfDatPressEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfDatHFBCEnTime = 0x{0:X8} = {1} usec", registers.SyncHfDatHFBCEnTime, ToMicroseconds(registers.SyncHfDatHFBCEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfDatHFBCEndTime = 0x{0:X8} = {1} usec", registers.SyncHfDatHFBCEndTime, ToMicroseconds(registers.SyncHfDatHFBCEndTime));
            sb.AppendLine();
            // The sync beacon and PT/HFBC end times are printed the same way as the time registers
            // before them.
            sb.AppendFormat("  Sync1p5LfSyncBCEndTime = 0x{0:X8} = {1} usec", registers.Sync1p5LfSyncBCEndTime, ToMicroseconds(registers.Sync1p5LfSyncBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfSyncBCEndTime = 0x{0:X8} = {1} usec", registers.Sync2p0LfSyncBCEndTime, ToMicroseconds(registers.Sync2p0LfSyncBCEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfSyncPTEnTime = 0x{0:X8} = {1} usec", registers.SyncHfSyncPTEnTime, ToMicroseconds(registers.SyncHfSyncPTEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfSyncPTEndTime = 0x{0:X8} = {1} usec", registers.SyncHfSyncPTEndTime, ToMicroseconds(registers.SyncHfSyncPTEndTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfSyncHFBCEnTime = 0x{0:X8} = {1} usec", registers.SyncHfSyncHFBCEnTime, ToMicroseconds(registers.SyncHfSyncHFBCEnTime));
            sb.AppendLine();
            sb.AppendFormat("  SyncHfSyncHFBCEndTime = 0x{0:X8} = {1} usec", registers.SyncHfSyncHFBCEndTime, ToMicroseconds(registers.SyncHfSyncHFBCEndTime));
            sb.AppendLine();
            // The scan-end and force-sync times are whole-word times like the others, converted
            // with no packing.
            sb.AppendFormat("  SyncScanEndTime = 0x{0:X8} = {1} usec", registers.SyncScanEndTime, ToMicroseconds(registers.SyncScanEndTime));
            sb.AppendLine();
            sb.AppendFormat("  ForceSyncEnableTime = 0x{0:X8} = {1} usec", registers.ForceSyncEnableTime, ToMicroseconds(registers.ForceSyncEnableTime));
            sb.AppendLine();
            // These two touch-scan times are the last whole-word conversions before the packed pen
            // timing words.
            sb.AppendFormat("  TouchScanLineTime = 0x{0:X8} = {1} usec", registers.TouchScanLineTime, ToMicroseconds(registers.TouchScanLineTime));
            sb.AppendLine();
            sb.AppendFormat("  TouchScanBurstTime = 0x{0:X8} = {1} usec", registers.TouchScanBurstTime, ToMicroseconds(registers.TouchScanBurstTime));
            sb.AppendLine();
            // Decoded here from the stored snapshot instead of being kept as a field, so it always
            // matches the registers this report holds.
            PenTimingSet timings = PenTimingSet.FromRegisters(registers);
            // The printed labels do not always match the struct field names, for example
            // MdChkPenTiming, Sync2p0BCPenTiming and Sync2p0RsrvPenTiming. Text searches of the
            // output must use these labels.
            sb.Append("  DiscPenTiming: ");
            // PenTiming.ToString adds no newline of its own, so AppendLine here ends each timing
            // entry.
            sb.AppendLine(timings.DiscPen.ToString());
            sb.Append("  ConfPenTiming: ");
            sb.AppendLine(timings.ConfPen.ToString());
            sb.Append("  MdChkPenTiming: ");
            sb.AppendLine(timings.ModeCheckPen.ToString());
            sb.Append("  Sync1p5BcPenTiming: ");
            sb.AppendLine(timings.Pen1p5Beacon.ToString());
            sb.Append("  Sync1p5PressPenTiming: ");
            sb.AppendLine(timings.Pen1p5Press.ToString());
            sb.Append("  Sync2p0BCPenTiming: ");
            sb.AppendLine(timings.Pen2p0Beacon.ToString());
            sb.Append("  Sync2p0RsrvPenTiming: ");
            sb.AppendLine(timings.Pen2p0Reserved.ToString());
            sb.Append("  Sync2p0PTPenTiming: ");
            sb.AppendLine(timings.Pen2p0Pt.ToString());
            sb.Append("  Sync2p0PressPenTiming: ");
            sb.AppendLine(timings.Pen2p0Press.ToString());
            sb.Append("  Sync2p0HFBCPenTiming: ");
            sb.AppendLine(timings.Pen2p0Hfbc.ToString());
            // PenAdcDelaysLow must come first, because FromWords takes eight values from its first
            // argument and two from its second.
            PenAdcDelays delays = PenAdcDelays.FromWords(registers.PenAdcDelaysLow, registers.PenAdcDelaysHigh);
            // The heading line is followed by one indented entry per delay, printed in the
            // struct's field order.
            sb.AppendLine("  Pen ADC delays: ");
            // Delays are printed as raw small integers; unlike the time registers, they are not
            // scaled by ToMicroseconds.
            sb.AppendFormat("    DiscoveryMode: {0}", delays.DiscoveryMode);
            sb.AppendLine();
            sb.AppendFormat("    ConfirmMode: {0}", delays.ConfirmMode);
            sb.AppendLine();
            sb.AppendFormat("    ModeCheck: {0}", delays.ModeCheck);
            sb.AppendLine();
            sb.AppendFormat("    Pen1p5Beacon: {0}", delays.Pen1p5Beacon);
            sb.AppendLine();
            sb.AppendFormat("    Pen1p5Pressure: {0}", delays.Pen1p5Pressure);
            sb.AppendLine();
            sb.AppendFormat("    Pen2p0Beacon: {0}", delays.Pen2p0Beacon);
            sb.AppendLine();
            sb.AppendFormat("    Pen2p0Reserved: {0}", delays.Pen2p0Reserved);
            sb.AppendLine();
            sb.AppendFormat("    Pen2p0PT: {0}", delays.Pen2p0PT);
            sb.AppendLine();
            sb.AppendFormat("    Pen2p0HFBC: {0}", delays.Pen2p0HFBC);
            sb.AppendLine();
            sb.AppendFormat("    Pen2p0Pressure: {0}", delays.Pen2p0Pressure);
            sb.AppendLine();
            // Every section ends with a line break, so the returned text finishes with a newline
            // after the Pen2p0Pressure entry.
            return sb.ToString();
        }
    }
}
