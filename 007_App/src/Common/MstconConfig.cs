/*
 * Converts one front-end channel's timing between packed register words and cycle-count fields,
 * derives burst and line timings from those fields, and can solve for a full timing set from
 * microsecond targets. Register words come from a ConfigStore entry or an AfeRegisters dataset.
 * MstconConfig's input fields (bursts, edges, filter, Init, CsaReset, CsaInit, CDOEDelay, Inj and
 * the ADC timing) hold the real settings. Its offsets and periods are caches that
 * RecalculateTimings refreshes, and IsValid rejects a config whose caches disagree with its
 * inputs. ChannelSettings pairs one MstconConfig with four per-channel values, loading and saving
 * both under the same "Set n" entry, and holds static tables of BurstEdgeMode and GainStep records
 * that its lookup helpers index.
 */
using System;
using System.Reflection;
using System.Text;

namespace Common
{
    #region MstconConfig

    /// <summary>
    /// Contains timing configuration parameters.
    /// </summary>
    internal class MstconConfig
    {
        /// <summary>
        /// Number of bursts sampled in an edge sample.
        /// Valid range: [1, 8]
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int NumBursts { get; set; }

        /// <summary>
        /// Number of edge samples per line.
        /// Valid range: {1, 2, 4}
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int NumEdges { get; set; }

        /// <summary>
        /// Filter type.
        /// Valid range: {LowPass, BandPass}.
        /// This parameter also influences the valid range of <c>NumBursts</c>.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ConfigFilterType FilterType { get; set; }

        /// <summary>
        /// Valid range: [1, 64]
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int Init { get; set; }

        /// <summary>
        /// Cycle rate used by every time/cycle conversion. It is only reassigned from another
        /// instance's value in the copy constructor, so every instance built in this class keeps 16
        /// MHz, where one cycle is 0.0625 µs.
        /// </summary>
        private double clockHz = 16000000;

        /// <summary>
        /// Both FIR words pass unchanged between ApplyRegisters and ComputeRegisters; no timing
        /// value depends on them.
        /// </summary>
        private uint burstFir0 = 0x01010101;

        private uint burstFir1 = 0x01010101;

        public double ClockHz { get { return clockHz; } private set { clockHz = value; } }

        /// <summary>
        /// The ADC fields can only be set inside the class, by ApplyRegisters, TryConfigure and the
        /// copy constructor, and they feed BurstOffset.
        /// </summary>
        public int AdcDelay { get; private set; }

        public int AdcLow { get; private set; }

        public int AdcHigh { get; private set; }

        public int AdcClocks { get; private set; }

        [Obfuscation(Exclude = true)]
        public int CsaReset { get; set; }

        [Obfuscation(Exclude = true)]
        public int CsaInit { get; set; }

        [Obfuscation(Exclude = true)]
        public int CDOEDelay { get; set; }

        [Obfuscation(Exclude = true)]
        public int Inj { get; set; }

        /// <summary>
        /// Held one above the register value, so a register of 0 gives 1, and IsValid's upper bound
        /// of 16777216 corresponds to a register value of 16777215.
        /// </summary>
        public int ScanEndWait { get; private set; }

        /// <summary>
        /// The derived values from here to LinePeriod are written by RecalculateTimings, and
        /// BurstPeriod also by TryFitBurst. Changing any public timing input leaves them stale
        /// until RecalculateTimings runs, and IsValid returns false meanwhile.
        /// </summary>
        public int BurstOffset { get; private set; }

        public int LineOffset { get; private set; }

        public int CsaInitOffset { get; private set; }

        public int BurstPeriod { get; private set; }

        public int InjOffset { get; private set; }

        public int LinePeriod { get; private set; }

        /// <summary>
        /// Inclusive bounds. IsValid checks CsaReset, CsaInit, CDOEDelay and Inj against these
        /// ranges, while TryFitBurst and CeilLineTiming use CsaResetRange.Max as the longest
        /// allowed reset gap.
        /// </summary>
        static public readonly ValueRange InitRange = new ValueRange(1, 64);

        /// <summary>
        /// The lower bound is 2 because ApplyRegisters adds 2 to this register value and
        /// ComputeRegisters subtracts 2, rather than the bias of 1 used elsewhere.
        /// </summary>
        static public readonly ValueRange CsaResetRange = new ValueRange(2, 513);

        static public readonly ValueRange CsaInitRange = new ValueRange(1, 256);

        static public readonly ValueRange CdoeDelayRange = new ValueRange(1, 512);

        static public readonly ValueRange InjRange = new ValueRange(1, 2048);

        /// <summary>
        /// Leaves every field at its default apart from the initialised clock and FIR words, so the
        /// timings stay zero until registers are applied.
        /// </summary>
        private MstconConfig() { }

        /// <summary>
        /// Copies only the input fields and recomputes the derived offsets and periods instead of
        /// copying them, so the copy is consistent even if src's caches were stale.
        /// </summary>
        public MstconConfig(MstconConfig src)
        {
            ClockHz = src.ClockHz;
            NumBursts = src.NumBursts;
            NumEdges = src.NumEdges;
            burstFir0 = src.burstFir0;
            burstFir1 = src.burstFir1;
            FilterType = src.FilterType;
            Init = src.Init;
            AdcDelay = src.AdcDelay;
            AdcLow = src.AdcLow;
            AdcHigh = src.AdcHigh;
            AdcClocks = src.AdcClocks;

            CsaReset = src.CsaReset;
            CsaInit = src.CsaInit;
            CDOEDelay = src.CDOEDelay;
            Inj = src.Inj;

            ScanEndWait = src.ScanEndWait;

            RecalculateTimings();
        }

        /// <summary>
        /// Returns a new instance with zeroed timing fields; it reads no state of this instance.
        /// </summary>
        public MstconConfig CreateBlank()
        {
            return new MstconConfig();
        }

        /// <summary>
        /// MemberwiseClone gives a shallow copy, but every field is a value type, so the copy
        /// shares no state with this instance. Derived timings are copied as they are, not
        /// recomputed.
        /// </summary>
        public MstconConfig Clone()
        {
            this.CreateBlank();
            return (MstconConfig)this.MemberwiseClone();
        }

        /// <summary>
        /// Overwrites every input field from a dataset and refreshes the derived timings. This is
        /// the in-place counterpart of FromSettings, used by ChannelSettings when it already owns a
        /// config.
        /// </summary>
        public void LoadSettings(global::Datasets.AfeRegisters args)
        {
            ApplyRegisters(args.CONFIG0, args.CONFIG1, args.FILTER_MODE, args.BURST_FIR0, args.BURST_FIR1, args.ADC_CLK_CTRL, args.SCAN_END_WAIT);
            RecalculateTimings();
        }

        /// <summary>
        /// Decodes the edge field as 2^n: 0→1, 1→2 and 2→4. An exponent above 2 throws
        /// ArgumentOutOfRangeException, which aborts ApplyRegisters. ComputeRegisters performs the
        /// inverse mapping.
        /// </summary>
        static int NumBurstsToADCSampleInjectionsPerFIR(byte numBursts)
        {
            if (numBursts > 2)
            {
                throw new ArgumentOutOfRangeException();
            }
            return (1 << numBursts);
        }

        /// <summary>
        /// Divides by the clock to get seconds, then by scale, so the default 1E-6 yields
        /// microseconds. For example, 160 cycles give 160 / 16e6 / 1e-6 = 10.
        /// </summary>
        public double CyclesToTime(int time, double scale = 1E-6)
        {
            return time / this.ClockHz / scale;
        }

        /// <summary>
        /// Inverse of CyclesToTime: 10 µs gives 10 × 16e6 × 1e-6 = 160 cycles. Math.Round rounds
        /// halves to even, so 2.5 cycles become 2 and 3.5 become 4.
        /// </summary>
        public int TimeToCycles(double time, double scale = 1E-6)
        {
            return (int)Math.Round(time * this.ClockHz * scale);
        }

        /// <summary>
        /// Snaps a time to the nearest whole cycle. For example, 10.03 µs gives 160.48, which
        /// rounds to 160 cycles and back to 10.0 µs.
        /// </summary>
        public double QuantizeTime(double time, double scale = 1E-6)
        {
            return CyclesToTime(TimeToCycles(time, scale), scale);
        }

        /// <summary>
        /// Applies the same rounding by way of double, so the result has double precision, not full
        /// decimal precision.
        /// </summary>
        public decimal QuantizeTimeDecimal(decimal time, double scale = 1E-6)
        {
            return (decimal)QuantizeTime((double)time, scale);
        }

        /// <summary>
        /// Builds a config from the register entries named under "Touch Frontend" and the given
        /// location. ApplyRegisters computes the derived timings.
        /// </summary>
        public static MstconConfig FromDevice(global::Control.ConfigStore sic, string location)
        {
            MstconConfig new_c = new MstconConfig();
            new_c.ReadRegisters(sic, "Touch Frontend", location);
            return new_c;
        }

        /// <summary>
        /// Same as FromDevice, but takes the seven register words from a dataset instead of a
        /// store.
        /// </summary>
        public static MstconConfig FromSettings(global::Datasets.AfeRegisters ss)
        {
            MstconConfig c = new MstconConfig();
            c.ApplyRegisters(ss.CONFIG0, ss.CONFIG1, ss.FILTER_MODE, ss.BURST_FIR0, ss.BURST_FIR1, ss.ADC_CLK_CTRL, ss.SCAN_END_WAIT);
            return c;
        }

        /// <summary>
        /// Fetches seven register values by name and hands them to ApplyRegisters. WriteRegisters
        /// uses the same names, so both directions address the same entries.
        /// </summary>
        protected void ReadRegisters(global::Control.ConfigStore sic, string subtest, string location)
        {
            uint ctrl1;
            uint ctrl2;
            byte filter_mode = (byte)(sic.a(subtest, location, "FILTER_MODE", true).b());
            uint adcClkCtrl = (uint)sic.a(subtest, location, "ADC_CLK_CTRL", true).b();
            ctrl1 = (uint)sic.a(subtest, location, "CONFIG0", true).b();
            ctrl2 = (uint)sic.a(subtest, location, "CONFIG1", true).b();
            uint TCON_STOP_WAIT = (uint)sic.a(subtest, location, "SCAN_END_WAIT", true).b();
            uint BURST_FIR0 = (uint)sic.a(subtest, location, "BURST_FIR0", true).b();
            uint BURST_FIR1 = (uint)sic.a(subtest, location, "BURST_FIR1", true).b();
            ApplyRegisters(ctrl1, ctrl2, filter_mode, BURST_FIR0, BURST_FIR1, adcClkCtrl, TCON_STOP_WAIT);
        }

        /// <summary>
        /// Unpacks raw register words into the input fields, mirroring ComputeRegisters, which
        /// passes the same offset and width arguments and reverses the same biases. Most fields are
        /// stored as the register value plus one (CsaReset plus two). AdcClocks and NumBursts have
        /// no bias, so a NumBursts value of 0 stays 0, which IsValid rejects. Any nonzero
        /// filter_mode becomes BandPass.
        /// </summary>
        protected void ApplyRegisters(uint ctrl1, uint ctrl2, byte filter_mode, uint burstfir0, uint burstfir1, uint adcclkfrq, uint stopwait)
        {
            FilterType = (filter_mode == 0 ? ConfigFilterType.LowPass : ConfigFilterType.BandPass);
            burstFir0 = burstfir0;
            burstFir1 = burstfir1;

            AdcDelay = (int)global::Capture.BitField.A(adcclkfrq, 0, 5) + 1;
            AdcLow = (int)global::Capture.BitField.A(adcclkfrq, 12, 4) + 1;
            AdcHigh = (int)global::Capture.BitField.A(adcclkfrq, 8, 4) + 1;
            AdcClocks = (int)(global::Capture.BitField.A(adcclkfrq, 16, 4));

            Init = (int)global::Capture.BitField.A(ctrl1, 0, 6) + 1;
            CsaReset = (int)global::Capture.BitField.A(ctrl1, 16, 9) + 2;
            CsaInit = (int)global::Capture.BitField.A(ctrl1, 8, 8) + 1;
            CDOEDelay = (int)global::Capture.BitField.A(ctrl2, 0, 9) + 1;
            Inj = (int)global::Capture.BitField.A(ctrl2, 12, 11) + 1;
            NumBursts = (int)global::Capture.BitField.A(ctrl2, 28, 4);
            byte edgeExponent = (byte)(global::Capture.BitField.A(ctrl2, 24, 2));
            // The edge field holds an exponent, not a count, so it is decoded before being stored.
            NumEdges = NumBurstsToADCSampleInjectionsPerFIR((byte)(edgeExponent));

            ScanEndWait = (int)stopwait + 1;
            // Runs last so that the derived values see every field set above.
            RecalculateTimings();
        }

        /// <summary>
        /// Packs only the input fields and writes them; the derived timings are not stored and are
        /// recomputed whenever registers are applied.
        /// </summary>
        public void WriteRegisters(global::Control.ConfigStore sic, string subtest, string location)
        {
            uint ctrl1, ctrl2;
            byte filter_mode;
            uint burstfir0, burstfir1, adcclkfrq, stopwait;
            ComputeRegisters(out ctrl1, out ctrl2, out filter_mode, out burstfir0, out burstfir1, out adcclkfrq, out stopwait);
            sic.a(subtest, location, "CONFIG0", true).A(ctrl1);
            sic.a(subtest, location, "CONFIG1", true).A(ctrl2);
            sic.a(subtest, location, "FILTER_MODE", true).A(filter_mode);
            sic.a(subtest, location, "ADC_CLK_CTRL", true).A(adcclkfrq);

            sic.a(subtest, location, "SCAN_END_WAIT", true).A(stopwait);
            sic.a(subtest, location, "BURST_FIR0", true).A(burstfir0);
            sic.a(subtest, location, "BURST_FIR1", true).A(burstfir1);
        }

        /// <summary>
        /// Fills only the seven timing registers of ss. ChannelSettings.ToSettings sets the four
        /// channel values separately.
        /// </summary>
        public void CopyToSettings(ref global::Datasets.AfeRegisters ss)
        {
            uint ctrl1, ctrl2;
            byte filter_mode;
            uint firsetting1, firsetting2, adcsetting, stopwait;
            ComputeRegisters(out ctrl1, out ctrl2, out filter_mode, out firsetting1, out firsetting2, out adcsetting, out stopwait);
            ss.CONFIG0 = ctrl1;
            ss.CONFIG1 = ctrl2;
            ss.FILTER_MODE = filter_mode;
            ss.BURST_FIR0 = firsetting1;
            ss.BURST_FIR1 = firsetting2;
            ss.ADC_CLK_CTRL = adcsetting;
            ss.SCAN_END_WAIT = stopwait;
        }

        /// <summary>
        /// Packs the input fields into register words, starting each word from 0 so that no earlier
        /// bits carry over. It reads none of the derived timings.
        /// </summary>
        public void ComputeRegisters(out uint ctrl1, out uint ctrl2, out byte filter_mode, out uint firsetting1, out uint firsetting2, out uint adcsetting, out uint stopwait)
        {
            uint edge_encoding;
            // Inverse of the 2^n edge decoding: 1→0, 2→1, and any other count, including 4, →2.
            if (NumEdges == 1)
            {
                edge_encoding = 0;
            }
            else if (NumEdges == 2)
            {
                edge_encoding = 1;
            }
            else
            {
                edge_encoding = 2;
            }
            filter_mode = (byte)(FilterType == ConfigFilterType.LowPass ? 0 : 1);
            firsetting1 = burstFir0;
            firsetting2 = burstFir1;
            adcsetting = 0;
            adcsetting = global::Capture.BitField.A(adcsetting, 0, 5, (AdcDelay - 1));
            adcsetting = global::Capture.BitField.A(adcsetting, 12, 4, (AdcLow - 1));
            adcsetting = global::Capture.BitField.A(adcsetting, 8, 4, (AdcHigh - 1));
            adcsetting = global::Capture.BitField.A(adcsetting, 16, 4, AdcClocks);

            ctrl1 = 0;
            ctrl1 = global::Capture.BitField.A(ctrl1, 0, 6, Init - 1);
            ctrl1 = global::Capture.BitField.A(ctrl1, 8, 8,  CsaInit - 1);
            ctrl1 = global::Capture.BitField.A(ctrl1, 16, 9, CsaReset - 2); 

            ctrl2 = 0;
            ctrl2 = global::Capture.BitField.A(ctrl2, 0, 9, CDOEDelay - 1);
            ctrl2 = global::Capture.BitField.A(ctrl2, 12, 11, Inj - 1);
            ctrl2 = global::Capture.BitField.A(ctrl2, 24, 2, edge_encoding);
            ctrl2 = global::Capture.BitField.A(ctrl2, 28, 4, NumBursts);
            // Removes the +1 bias added in ApplyRegisters.
            stopwait = (uint)(ScanEndWait - 1);
        }

        /// <summary>
        /// Derives the cached values in dependency order, computing BurstOffset before LineOffset
        /// and BurstPeriod; CDOEDelay affects only InjOffset. With TryConfigure's ADC values (delay
        /// 2, high 1, low 8, clocks 11), BurstOffset = 2 + 9×11 = 101. Adding Init 2, CsaReset 145,
        /// CsaInit 8 and Inj 32 over 2 edges gives BurstPeriod = 2+101+145+8+64 = 320, and 4 bursts
        /// give a LinePeriod of 1280.
        /// </summary>
        public void RecalculateTimings()
        {
            BurstOffset = AdcDelay + (AdcHigh + AdcLow) * AdcClocks;
            LineOffset = BurstOffset + CsaReset;
            CsaInitOffset = CsaInit;
            InjOffset = Difference(Inj, CDOEDelay);
            BurstPeriod = SumTimings(Init, BurstOffset, CsaReset, CsaInit, Inj, NumEdges);
            LinePeriod = BurstPeriod * NumBursts;
        }

        /// <summary>
        /// Each edge adds one Inj period; every other term occurs once per burst.
        /// </summary>
        public static int SumTimings(int Init, int burstOffset, int csaReset, int csaInit, int Inj, int NumEdges)
        {
            return Init + burstOffset + csaReset + csaInit + Inj * NumEdges;
        }

        /// <summary>
        /// Plain a − b with no clamping, so InjOffset is negative whenever CDOEDelay exceeds Inj.
        /// </summary>
        public static int Difference(int a, int b)
        {
            return a - b;
        }

        /// <summary>
        /// Tries to make one burst last exactly cycleTime, with Inj set to the CDOEDelay argument,
        /// which shadows the property of that name. The time left after Init, CsaInit, BurstOffset
        /// and the per-edge injections becomes CsaReset, and any surplus above CsaResetRange.Max
        /// moves into CsaInit. For example, with Init 2, CsaInit 8, BurstOffset 101, 2 edges,
        /// argument 32 and cycleTime 800: lineDelay = 800 − 74 − 101 = 625. That caps to 513 with
        /// CsaInit = 8 + 112 = 120, and the burst sums to 800.
        /// </summary>
        public bool TryFitBurst(int cycleTime, int CDOEDelay, int minLineGap)
        {
            int lineDelay = cycleTime - (Init + CsaInit + CDOEDelay * NumEdges) - BurstOffset;
            // minLineGap is compared before any capping. Both false returns occur before any field
            // is assigned, so a failed fit changes nothing.
            if (lineDelay >= minLineGap)
            {
                int csaInit = this.CsaInit;
                if (lineDelay > CsaResetRange.Max)
                {
                    csaInit += lineDelay - CsaResetRange.Max;
                    // Fails when even the extended CsaInit cannot absorb the surplus, that is when
                    // lineDelay exceeds 513 + (256 − CsaInit).
                    if (csaInit > CsaInitRange.Max)
                    {
                        return false;
                    }
                    lineDelay = CsaResetRange.Max;
                }
                this.BurstPeriod = cycleTime;
                this.Inj = CDOEDelay;
                this.CsaReset = lineDelay;
                this.CsaInit = csaInit;
                RecalculateTimings();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the largest whole per-edge cycle count that fits in lineCycles once Init,
        /// CsaInit, BurstOffset and cyADCTOEOCtime are reserved. For example, 800 cycles with
        /// 2+8+101 reserved, cyADCTOEOCtime 513 and 2 edges give floor(176/2) = 88. A negative
        /// remainder floors toward more negative values and is returned as is.
        /// </summary>
        public int FloorEdgeTiming(int lineCycles, int cyADCTOEOCtime)
        {
            return (int)Math.Floor((double)(lineCycles - (Init + CsaInit + cyADCTOEOCtime + BurstOffset)) / (double)NumEdges);
        }

        /// <summary>
        /// Smallest per-edge cycle count for which TryFitBurst, with the current CsaInit, need not
        /// cap CsaReset; any lower result is raised to InjRange.Min (1). With the same numbers,
        /// ceil((800 − 624)/2) = 88, and TryFitBurst(800, 88, …) then gets a lineDelay of exactly
        /// 513.
        /// </summary>
        public int CeilLineTiming(int cycleTime)
        {
            int minCDOE = (int)Math.Ceiling((double)(cycleTime - (Init + CsaInit + CsaResetRange.Max + BurstOffset)) / (double)NumEdges);
            if (minCDOE < InjRange.Min)
            {
                minCDOE = InjRange.Min;
            }
            return minCDOE;
        }

        /// <summary>
        /// Solves a complete timing set from microsecond targets. The ADC fields, Init and CsaInit
        /// are fixed constants, Inj comes from LineInjTime, and CsaReset takes whatever remains of
        /// CsaRstWaitTime after the rest of the burst. WORST_CASE_CYCLES (2 + 9×11 = 101) equals
        /// the BurstOffset these constants produce, so on success BurstPeriod equals
        /// TimeToCycles(CsaRstWaitTime) exactly.
        /// </summary>
        public bool TryConfigure(int NumBursts, int NumEdges, ConfigFilterType FilterType, float LineInjTime, float CsaRstWaitTime, float CdoeTime)
        {
            int MIN_INJ_CYCLES = 2;
            int MIN_RST_CYCLES = 2;
            int CSA_INIT_CYCLES = 8;
            int ADC_CLK_CYCLES = 1;
            int BURST_CYCLES = 11;
            int WORST_CASE_CYCLES = MIN_RST_CYCLES + ((CSA_INIT_CYCLES + ADC_CLK_CYCLES) * BURST_CYCLES);
            int InjTime = TimeToCycles(LineInjTime);
            int RstWaitTime = TimeToCycles(CsaRstWaitTime);
            int CdoeCycles = TimeToCycles(CdoeTime);

            int MinDly = 8;

            // For example, 20 µs, 2 µs and 2 edges give 320 − (2 + 101 + 8 + 32×2) = 145 cycles,
            // which lies inside [2, 513].
            int CsaRstWait = (int)(RstWaitTime - (MIN_INJ_CYCLES + WORST_CASE_CYCLES + MinDly + InjTime * NumEdges));
            // Chosen so that InjOffset = Inj − CDOEDelay = CdoeCycles − 1. For example, Inj 32
            // with 1 µs (16 cycles) gives 17 and an InjOffset of 15. If CdoeTime converts to more
            // cycles than LineInjTime, the value drops below 1 and the call fails.
            int minCDOEDelay = InjTime - CdoeCycles + 1;

            // On failure no fields are changed. The result is not range-checked against
            // InjRange, so IsValid may still fail.
            if (!CsaResetRange.Contains(CsaRstWait) || minCDOEDelay < 1)
            {
                return false;
            }
            else
            {
                // NumBursts, NumEdges and FilterType are taken as given; only IsValid checks their
                // combination, for example that BandPass needs 4 or 8 bursts.
                Init = MIN_INJ_CYCLES;
                this.AdcDelay = MIN_RST_CYCLES;
                this.AdcLow = CSA_INIT_CYCLES;
                this.AdcHigh = ADC_CLK_CYCLES;
                this.AdcClocks = BURST_CYCLES;
                this.CsaInit = MinDly;
                this.CsaReset = CsaRstWait;
                this.Inj = InjTime;
                this.NumBursts = NumBursts;
                this.NumEdges = NumEdges;
                this.FilterType = FilterType;
                this.CDOEDelay = minCDOEDelay;
                RecalculateTimings();
                return true;
            }
        }

        /// <summary>
        /// Produces a multi-line readable dump in cycles. The clock line divides by 1e6, so the
        /// default clock shows as 16.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("MSTCON Clock = {0}MHz", this.ClockHz / 1000000);
            sb.AppendLine();

            sb.AppendFormat("#Bursts = {0}, #Edges = {1}, {2}", NumBursts, NumEdges, global::Capture.EnumExtensions.GetDescription(FilterType));
            sb.AppendLine();

            sb.AppendLine("ADC Timing (Cycles):");
            sb.AppendFormat("  Delay = {0}, High = {1}, Low = {2}, Clocks = {3}", AdcDelay, AdcHigh, AdcLow, AdcClocks);
            sb.AppendLine();
            sb.AppendLine("Burst/Edge/Line Timing (Cycles):");
            sb.AppendFormat("  Init = {0}, CsaInit = {1}, CsaReset = {2}, CdOeDelay = {3}, Inj = {4}",
                Init, CsaInit, CsaReset, CDOEDelay, Inj);
            sb.AppendLine();

            sb.AppendFormat("  Burst = {0}", BurstPeriod);
            sb.AppendLine();

            sb.AppendFormat("  Line = {0}", LinePeriod);
            sb.AppendLine();

            sb.AppendFormat("  ScanEndWait = {0}", ScanEndWait);
            sb.AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// Checks every input against its range, then checks that each derived value still matches
        /// its formula, returning on the first failure and modifying nothing.
        /// </summary>
        public bool IsValid()
        {
            if (NumBursts < 1 || NumBursts > 8 )
            {
                return false;
            }
            
            if (NumEdges != 1 && NumEdges != 2 && NumEdges != 4)
            {
                return false;
            }

            if (FilterType != ConfigFilterType.LowPass && FilterType != ConfigFilterType.BandPass)
            {
                return false;
            }

            // BandPass allows only 4 or 8 bursts, matching the AlternateModes table in
            // ChannelSettings.
            if (FilterType == ConfigFilterType.BandPass && NumBursts != 4 && NumBursts != 8)
            {
                return false;
            }

            if (Init < 1 || Init > 64)
            {
                return false;
            }
            if (AdcDelay < 1 || AdcDelay > 32)
            {
                return false;
            }
            if (AdcLow < 1 || AdcLow > 16)
            {
                return false;
            }
            if (AdcHigh < 1 || AdcHigh > 16)
            {
                return false;
            }
            // Only 11 ADC clocks are accepted, which is the value TryConfigure sets.
            if (AdcClocks != 11)
            {
                return false;
            }
            if (!CsaResetRange.Contains(CsaReset))
            {
                return false;
            }
            if (!CsaInitRange.Contains(CsaInit))
            {
                return false;
            }
            if (!CdoeDelayRange.Contains(CDOEDelay))
            {
                return false;
            }
            if (!InjRange.Contains(Inj))
            {
                return false;
            }
            if (ScanEndWait < 1 || ScanEndWait > 16777216)
            {
                return false;
            }

            // The BurstPeriod check goes through LineOffset, which already holds BurstOffset plus
            // CsaReset, so it is the same sum SumTimings forms.
            if (BurstOffset != AdcDelay + (AdcHigh + AdcLow) * AdcClocks)
            {
                return false;
            }
            if (LineOffset != BurstOffset + CsaReset)
            {
                return false;
            }
            if (CsaInitOffset != CsaInit)
            {
                return false;
            }
            if (InjOffset != Inj - CDOEDelay)
            {
                return false;
            }
            if (BurstPeriod != Init + LineOffset + CsaInitOffset + Inj * NumEdges)
            {
                return false;
            }
            if (LinePeriod != BurstPeriod * NumBursts)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inclusive integer interval. The constructor's optional arguments default to the full int
        /// range, but default(ValueRange) has Min and Max of 0 and so contains only 0.
        /// </summary>
        public struct ValueRange
        {
            public int Min;
            public int Max;
            public ValueRange(int min_val = int.MinValue, int max_val = int.MaxValue)
            {
                Min = min_val;
                Max = max_val;
            }

            /// <summary>
            /// Both ends count, so CsaResetRange contains 2 and 513.
            /// </summary>
            public bool Contains(int val)
            {
                return val >= Min && val <= Max;
            }
        }
    }

    #endregion

    #region ChannelSettings
    /// <summary>
    /// One channel's timing config plus four per-channel values. The static tables are built once
    /// and shared by all instances.
    /// </summary>
    internal class ChannelSettings
    {
        /// <summary>
        /// Ordered by burst count 1–8, and within each count by edges 4, 2, 1. FindMode's index
        /// arithmetic depends on this order.
        /// </summary>
        public static readonly BurstEdgeMode[] StandardModes;
        /// <summary>
        /// Same layout, covering only the 4- and 8-burst band-pass modes.
        /// </summary>
        public static readonly BurstEdgeMode[] AlternateModes;
        /// <summary>
        /// Listed with even codes first, then odd codes, not in code order. FindGain searches this
        /// table linearly.
        /// </summary>
        public static readonly GainStep[] GainTable;
        /// <summary>
        /// Indexed directly by code: entry n equals the Gain of the GainTable entry whose Code is
        /// n.
        /// </summary>
        public static readonly double[] GainValues;

        /// <summary>
        /// Null after the private constructor until LoadFromDevice or LoadSettings assigns it.
        /// SaveToDevice, ToSettings, IsValid and TryConfigure all dereference it.
        /// </summary>
        public MstconConfig timing;

        /// <summary>
        /// Maps a (bursts, edges, filter) triple to its shared table instance by position: index =
        /// group × 3 + {4→0, 2→1, 1→2}, where group is bursts − 1 for LowPass and bursts/4 − 1 for
        /// BandPass. For example, LowPass with 3 bursts and 2 edges gives 2×3+1 = 7,
        /// BurstEdgeMode(3, 2), and BandPass with 8 bursts and 1 edge gives 1×3+2 = 5. Any
        /// combination outside the tables returns null.
        /// </summary>
        public static BurstEdgeMode FindMode(int burst, int edge, ConfigFilterType ft)
        {
            int indexDelayValue;

            if (ft == ConfigFilterType.LowPass)
            {
                if (burst >= 1 && burst <= 8 && ((edge == 1) || (edge == 2) || (edge == 4)))
                {
                    indexDelayValue = (burst - 1);

                    switch (edge)
                    {
                        case 1:
                            return StandardModes[indexDelayValue * 3 + 2];
                        case 2:
                            return StandardModes[indexDelayValue * 3 + 1];
                        case 4:
                            return StandardModes[indexDelayValue * 3 + 0];
                    }
                }
            }
            else if (ft == ConfigFilterType.BandPass)
            {
                if ((burst == 4) || (burst == 8))
                {
                    if ((edge == 1) || (edge == 2) || (edge == 4))
                    {
                        indexDelayValue = (burst / 4) - 1;

                        switch (edge)
                        {
                            case 1:
                                return AlternateModes[indexDelayValue * 3 + 2];
                            case 2:
                                return AlternateModes[indexDelayValue * 3 + 1];
                            case 4:
                                return AlternateModes[indexDelayValue * 3 + 0];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the GainTable entry with a matching Code, or the first entry (code 0) when none
        /// matches, so the result is never null.
        /// </summary>
        public static GainStep FindGain(byte adcDelayIndex)
        {
            foreach (GainStep data in GainTable)
            {
                if (data.Code == adcDelayIndex)
                    return data;
            }

            return GainTable[0];
        }

        /// <summary>
        /// Uses only the low three bits, so for codes 0–7 it equals FindGain(code).Gain, but larger
        /// codes differ: 0x9 gives 0.20625 here and 0.1875 from FindGain.
        /// </summary>
        public static double LookupGain(byte adcDelayIndex)
        {
            return GainValues[adcDelayIndex & 0x7];
        }

        private ChannelSettings CreateEmpty()
        {
            return new ChannelSettings();
        }

        /// <summary>
        /// The shallow copy would share timing, so timing is replaced by its own clone; a null
        /// timing stays null.
        /// </summary>
        public virtual ChannelSettings Clone()
        {
            this.CreateEmpty();
            ChannelSettings copy = (ChannelSettings)this.MemberwiseClone();
            copy.timing = timing?.Clone();
            return copy;
        }

        /// <summary>
        /// GainTable's entries as an object array in table order, set once by the static
        /// constructor. The GainStep instances are shared with GainTable.
        /// </summary>
        public static object[] GetConvertedGains { get; private set; }

        static ChannelSettings()
        {
            StandardModes = new BurstEdgeMode[] {
                new BurstEdgeMode(1, 4, ConfigFilterType.LowPass),
                new BurstEdgeMode(1, 2, ConfigFilterType.LowPass),
                new BurstEdgeMode(1, 1, ConfigFilterType.LowPass),
                new BurstEdgeMode(2, 4, ConfigFilterType.LowPass),
                new BurstEdgeMode(2, 2, ConfigFilterType.LowPass),
                new BurstEdgeMode(2, 1, ConfigFilterType.LowPass),
                new BurstEdgeMode(3, 4, ConfigFilterType.LowPass),
                new BurstEdgeMode(3, 2, ConfigFilterType.LowPass),
                new BurstEdgeMode(3, 1, ConfigFilterType.LowPass),
                new BurstEdgeMode(4, 4, ConfigFilterType.LowPass),
                new BurstEdgeMode(4, 2, ConfigFilterType.LowPass),
                new BurstEdgeMode(4, 1, ConfigFilterType.LowPass),
                new BurstEdgeMode(5, 4, ConfigFilterType.LowPass),
                new BurstEdgeMode(5, 2, ConfigFilterType.LowPass),
                new BurstEdgeMode(5, 1, ConfigFilterType.LowPass),
                new BurstEdgeMode(6, 4, ConfigFilterType.LowPass),
                new BurstEdgeMode(6, 2, ConfigFilterType.LowPass),
                new BurstEdgeMode(6, 1, ConfigFilterType.LowPass),
                new BurstEdgeMode(7, 4, ConfigFilterType.LowPass),
                new BurstEdgeMode(7, 2, ConfigFilterType.LowPass),
                new BurstEdgeMode(7, 1, ConfigFilterType.LowPass),
                new BurstEdgeMode(8, 4, ConfigFilterType.LowPass),
                new BurstEdgeMode(8, 2, ConfigFilterType.LowPass),
                new BurstEdgeMode(8, 1, ConfigFilterType.LowPass)
            };

            AlternateModes = new BurstEdgeMode[] {
                new BurstEdgeMode(4, 4, ConfigFilterType.BandPass),
                new BurstEdgeMode(4, 2, ConfigFilterType.BandPass),
                new BurstEdgeMode(4, 1, ConfigFilterType.BandPass),
                new BurstEdgeMode(8, 4, ConfigFilterType.BandPass),
                new BurstEdgeMode(8, 2, ConfigFilterType.BandPass),
                new BurstEdgeMode(8, 1, ConfigFilterType.BandPass),
            };

            GainTable = new GainStep[]{
                new GainStep(0x0, 0.1875),
                new GainStep(0x2, 0.375),
                new GainStep(0x4, 0.5625),
                new GainStep(0x6, 0.75),
                new GainStep(0x1, 0.20625000000000002),
                new GainStep(0x3, 0.41250000000000003),
                new GainStep(0x5, 0.61875),
                new GainStep(0x7, 0.8250000000000001)
            };

            GainValues = new double[]{
                0.1875,
                0.20625000000000002,
                0.375,
                0.41250000000000003,
                0.5625,
                0.61875,
                0.75,
                0.8250000000000001
            };

            // Must follow the GainTable assignment, because it converts that array.
            GetConvertedGains = Array.ConvertAll(GainTable, item => (object)item);
        }

        [Obfuscation(Exclude = true)]
        public byte CsaCfb
        {
            get;
            set;
        }

        [Obfuscation(Exclude = true)]
        public byte ShGain
        {
            get;
            set;
        }

        [Obfuscation(Exclude = true)]
        public byte CsaLpf
        {
            get;
            set;
        }

        [Obfuscation(Exclude = true)]
        public ushort TCopGain
        {
            get;
            set;
        }

        private ChannelSettings()
        {
        }

        /// <summary>
        /// Gives the copy its own MstconConfig built from src's inputs, so later timing changes on
        /// either object do not affect the other.
        /// </summary>
        public ChannelSettings(ChannelSettings src)
        {
            timing = new MstconConfig(src.timing);
            CsaCfb = src.CsaCfb;
            ShGain = src.ShGain;
            CsaLpf = src.CsaLpf;
            TCopGain = src.TCopGain;
        }

        /// <summary>
        /// timing is still null here, so LoadSettings takes its FromSettings branch.
        /// </summary>
        public ChannelSettings(global::Datasets.AfeRegisters ss)
        {
            LoadSettings(ss);
        }

        /// <summary>
        /// num selects the "Set n" entry; for example, 2 reads from "Set 2".
        /// </summary>
        public static ChannelSettings FromDevice(global::Control.ConfigStore sic, int num)
        {
            ChannelSettings c = new ChannelSettings();
            c.LoadFromDevice(sic, num);
            return c;
        }

        /// <summary>
        /// These are new instances, not the shared table entries, and BurstEdgeMode does not
        /// override Equals, so they are not equal to the objects FindMode returns.
        /// </summary>
        public static object[] SampleModes()
        {
            return new object[]
            {
                new BurstEdgeMode(4,4, ConfigFilterType.LowPass),
                new BurstEdgeMode(4,1, ConfigFilterType.LowPass),
            };
        }

        /// <summary>
        /// With validPresetsOnly set, returns a fixed list of 10 table instances: GetStandardModes'
        /// eight LowPass modes plus BandPass 4/4 and 4/2. Otherwise it returns all 30 entries, the
        /// 24 StandardModes followed by the 6 AlternateModes.
        /// </summary>
        public static object[] GetAllModes(bool validPresetsOnly = true)
        {
            if (validPresetsOnly)
            {
                return new object[]
                {
                    FindMode(2,4, ConfigFilterType.LowPass),
                    FindMode(2,2, ConfigFilterType.LowPass),
                    FindMode(3,4, ConfigFilterType.LowPass),
                    FindMode(3,2, ConfigFilterType.LowPass),
                    FindMode(4,4, ConfigFilterType.LowPass),
                    FindMode(4,2, ConfigFilterType.LowPass),
                    FindMode(5,2, ConfigFilterType.LowPass),
                    FindMode(6,2, ConfigFilterType.LowPass),
                    FindMode(4,4, ConfigFilterType.BandPass),
                    FindMode(4,2, ConfigFilterType.BandPass)
                };
            }

            object[] ciEindividualEdge = Array.ConvertAll(StandardModes, config => (object)config);

            object[] ciEindividualEdge_FB = Array.ConvertAll(AlternateModes, config => (object)config);

            // The Array is simply the concatenation of the two arrays.
            object[] SelectionSet = new object[ciEindividualEdge.Length + ciEindividualEdge_FB.Length];
            ciEindividualEdge.CopyTo(SelectionSet, 0);
            ciEindividualEdge_FB.CopyTo(SelectionSet, ciEindividualEdge.Length);
            return SelectionSet;
        }

        /// <summary>
        /// The same eight LowPass modes, in the same order, as the start of GetAllModes(true).
        /// </summary>
        public static object[] GetStandardModes()
        {
            return new object[]
            {
                FindMode(2,4, ConfigFilterType.LowPass),
                FindMode(2,2, ConfigFilterType.LowPass),
                FindMode(3,4, ConfigFilterType.LowPass),
                FindMode(3,2, ConfigFilterType.LowPass),
                FindMode(4,4, ConfigFilterType.LowPass),
                FindMode(4,2, ConfigFilterType.LowPass),
                FindMode(5,2, ConfigFilterType.LowPass),
                FindMode(6,2, ConfigFilterType.LowPass),
            };
        }

        /// <summary>
        /// Replaces timing with a new instance rather than updating the existing one, then reads
        /// the four channel values from the same "Set n" entry.
        /// </summary>
        public void LoadFromDevice(global::Control.ConfigStore sic, int num)
        {
            string subtest = "Set " + num.ToString();
            timing = MstconConfig.FromDevice(sic, subtest);
            global::CheckFramework.ConfigNode v;

            v = sic.a("Touch Frontend", subtest, "CSA_CFB", true);
            CsaCfb = (byte)v.b();

            v = sic.a("Touch Frontend", subtest, "SH_GAIN", true);
            ShGain = (byte)v.b();

            v = sic.a("Touch Frontend", subtest, "CSA_LPF", true);
            CsaLpf = (byte)v.b();

            v = sic.a("Touch Frontend", subtest, "TCOP_GAIN", true);
            // Only this value tolerates a null lookup result, with a null v giving 0; the three
            // values above cast their results directly.
            TCopGain = (ushort)(v?.b() ?? 0);
        }

        /// <summary>
        /// Writes timing first through WriteRegisters, using the same group and "Set n" names that
        /// LoadFromDevice reads.
        /// </summary>
        public void SaveToDevice(global::Control.ConfigStore sic, int num)
        {
            string subtest = "Set " + num.ToString();
            timing.WriteRegisters(sic, "Touch Frontend", subtest);
            sic.a("Touch Frontend", subtest, "CSA_CFB", true).A(CsaCfb);
            sic.a("Touch Frontend", subtest, "SH_GAIN", true).A(ShGain);
            sic.a("Touch Frontend", subtest, "CSA_LPF", true).A(CsaLpf);
            // The null-conditional call skips the TCOP_GAIN write when the lookup returns null,
            // mirroring the 0 default on load.
            sic.a("Touch Frontend", subtest, "TCOP_GAIN", true)?.A(TCopGain);
        }

        /// <summary>
        /// Updates an existing timing object in place, so any other holder of that reference sees
        /// the new values; only a null timing gets a fresh instance.
        /// </summary>
        public void LoadSettings(global::Datasets.AfeRegisters ss)
        {
            if (timing == null)
            {
                timing = MstconConfig.FromSettings(ss);
            }
            else
            {
                timing.LoadSettings(ss);
            }

            this.CsaCfb   = ss.CSA_CFB;
            this.ShGain   = ss.SH_GAIN;
            this.CsaLpf   = ss.CSA_LPF;
            this.TCopGain = ss.TCOP_GAIN;
        }

        /// <summary>
        /// Starts from a new dataset, so any field other than the seven timing registers and four
        /// channel values keeps its default.
        /// </summary>
        public global::Datasets.AfeRegisters ToSettings()
        {
            global::Datasets.AfeRegisters ss = new global::Datasets.AfeRegisters();
            timing.CopyToSettings(ref ss);
            ss.CSA_CFB = CsaCfb;
            ss.SH_GAIN = ShGain;
            ss.CSA_LPF = CsaLpf;
            ss.TCOP_GAIN = TCopGain;
            return ss;
        }

        /// <summary>
        /// Valid only if the timing config is valid and CsaCfb ≤ 63, ShGain ≤ 7 and CsaLpf ≤ 31.
        /// </summary>
        public bool IsValid()
        {
            if (!timing.IsValid())
            {
                return false;
            }
            if (CsaCfb < 0 || CsaCfb > 63)
            {
                return false;
            }
            if (ShGain < 0 || ShGain > 7)
            {
                return false;
            }
            if (CsaLpf < 0 || CsaLpf > 31)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delegates to timing and leaves the four channel values untouched.
        /// </summary>
        public bool TryConfigure(int NumBursts, int NumEdges, ConfigFilterType FilterType, float LineInjTime, float CsaRstWaitTime, float CdoeTime)
        {
            return timing.TryConfigure(NumBursts, NumEdges, FilterType, LineInjTime, CsaRstWaitTime, CdoeTime);
        }
    }
    #endregion

    /// <summary>
    /// Plain mode record compared by reference. ToString formats, for example, 4 bursts and 2 edges
    /// as "4-burst/2-edge/" followed by the filter's description.
    /// </summary>
    internal class BurstEdgeMode
    {
        public int Bursts;
        public int Edges;
        public ConfigFilterType Filter;
        public BurstEdgeMode(int NumBursts, int NumEdges, ConfigFilterType FilterType)
        {
            this.Bursts = NumBursts;
            this.Edges = NumEdges;
            this.Filter = FilterType;
        }
        public override string ToString()
        {
            string filter = global::Capture.EnumExtensions.GetDescription(Filter);

            return string.Format("{0}-burst/{1}-edge/{2}", Bursts, Edges , filter);
        }
    }

    #region GainStep
    /// <summary>
    /// Pairs a code with its gain value. ToString shows the code as at least three binary digits
    /// followed by the gain in the current culture, for example code 5 gives "[101] 0.61875".
    /// </summary>
    internal class GainStep
    {
        public byte Code;
        public double Gain;
        public GainStep(byte delayIndex, double delayTime)
        {
            Code = delayIndex;
            Gain = delayTime;
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1}", Convert.ToString(this.Code, 2).PadLeft(3, '0'), Gain);
        }
    }
    #endregion
}
