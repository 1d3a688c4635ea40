/*
 * Holds one set of burst and edge timing in clock cycles and converts it to and from seven
 * register words. Values come in through DecodeRegisters, whether from named device registers, raw
 * register addresses or a TimingRecord. They go out through EncodeRegisters to device registers or
 * a record, and most cycle counts are stored in the words as the value minus one. A second group
 * of fields (edge start and end, CSA window, line offset, burst and line totals) is derived by
 * ComputeDerived. ComputeDerived must run after any primary field changes, because the property
 * setters do not call it and IsValid rejects stale derived values. Create, TryConfigure and
 * TrySetWindow build timing from target lengths, including microseconds converted at the stored
 * clock.
 */
using System;
using System.Text;
using System.Reflection;
using App.Merging;
using App.ParameterLinks;
using ConfigFiles;
using C;
using B;
using BurstPolarity = FrontendEnums.BurstPolarity;
using FilterType = FrontendEnums.FilterType;

namespace App.Sweep
{
    /// <summary>
    /// Represents TTTCON burst and edge timing settings.
    /// </summary>
    internal class TimingConfig
    {
        // Fields
        private int numBursts;
        private int numEdges;
        private BurstPolarity burstPolarity;
        private int init;
        private int delay;
        private int low;
        private int high;
        private int clocks;
        private int csaReset;
        private int csaInit;
        private int cdoeDelay;
        private int inj;
        private int endWait;
        /// <summary>
        /// edgeStart through lineTotal are derived values. Their setters are private, and they are
        /// written only by ComputeDerived and by TrySetWindow's burst total.
        /// </summary>
        private int edgeStart;
        private int edgeEnd;
        private int csaWindow;
        private int burstTotal;
        /// <summary>
        /// Computed as Inj minus CDOEDelay, so it goes negative when the delay exceeds the
        /// injection length.
        /// </summary>
        private int lineOffset;
        private int lineTotal;

        // Properties
        [Obfuscation(Exclude = true)]
        public int NumBursts
        {
            // Setting this or any other primary property leaves the derived fields stale until
            // ComputeDerived runs.
            get { return this.numBursts; }
            set { this.numBursts = value; }
        }

        [Obfuscation(Exclude = true)]
        public int NumEdges
        {
            get { return this.numEdges; }
            set { this.numEdges = value; }
        }

        [Obfuscation(Exclude = true)]
        public BurstPolarity BurstPolarity
        {
            get { return this.burstPolarity; }
            set { this.burstPolarity = value; }
        }

        [Obfuscation(Exclude = true)]
        public int Init
        {
            get { return this.init; }
            set { this.init = value; }
        }

        [Obfuscation(Exclude = true)]
        public int CsaReset
        {
            get { return this.csaReset; }
            set { this.csaReset = value; }
        }

        [Obfuscation(Exclude = true)]
        public int CsaInit
        {
            get { return this.csaInit; }
            set { this.csaInit = value; }
        }

        [Obfuscation(Exclude = true)]
        public int CDOEDelay
        {
            get { return this.cdoeDelay; }
            set { this.cdoeDelay = value; }
        }

        [Obfuscation(Exclude = true)]
        public int Inj
        {
            get { return this.inj; }
            set { this.inj = value; }
        }

        /// <summary>
        /// The clock is in Hz and defaults to 16e6. Only the copy constructor calls SetClock, and
        /// every microsecond conversion divides or multiplies by this value.
        /// </summary>
        public double GetClock() { return this.clock; }
        private void SetClock(double value) { this.clock = value; }
        public int GetDelay() { return this.delay; }
        private void SetDelay(int value) { this.delay = value; }
        public int GetLow() { return this.low; }
        private void SetLow(int value) { this.low = value; }
        public int GetHigh() { return this.high; }
        private void SetHigh(int value) { this.high = value; }
        public int GetClocks() { return this.clocks; }
        private void SetClocks(int value) { this.clocks = value; }
        public int GetEndWait() { return this.endWait; }
        private void SetEndWait(int value) { this.endWait = value; }
        public int GetEdgeStart() { return this.edgeStart; }
        private void SetEdgeStart(int value) { this.edgeStart = value; }
        public int GetEdgeEnd() { return this.edgeEnd; }
        private void SetEdgeEnd(int value) { this.edgeEnd = value; }
        public int GetCsaWindow() { return this.csaWindow; }
        private void SetCsaWindow(int value) { this.csaWindow = value; }
        public int GetBurstTotal() { return this.burstTotal; }
        private void SetBurstTotal(int value) { this.burstTotal = value; }
        public int GetLineOffset() { return this.lineOffset; }
        private void SetLineOffset(int value) { this.lineOffset = value; }
        public int GetLineTotal() { return this.lineTotal; }
        private void SetLineTotal(int value) { this.lineTotal = value; }

        /// <summary>
        /// Any BurstPolarity other than BPF, HPF and LPF reports Undefined. This includes an
        /// unexpected raw value cast in DecodeRegisters.
        /// </summary>
        public FilterType GetFilterType()
        {
            switch (this.BurstPolarity)
            {
                case BurstPolarity.BPF:
                    return FilterType.BandPass;

                case BurstPolarity.HPF:
                    return FilterType.HighPass;

                case BurstPolarity.LPF:
                    return FilterType.LowPass;

                default:
                    return FilterType.Undefined;
            }
        }

        public void SetFilterType(FilterType value)
        {
            switch (value)
            {
                case FilterType.LowPass:
                    this.BurstPolarity = BurstPolarity.LPF;
                    break;

                case FilterType.BandPass:
                    this.BurstPolarity = BurstPolarity.BPF;
                    break;

                case FilterType.HighPass:
                    this.BurstPolarity = BurstPolarity.HPF;
                    break;

                // Undefined and any other value throw here. SetFilterType therefore cannot restore
                // every polarity that GetFilterType can report.
                default:
                    throw new System.ArgumentOutOfRangeException("Invalid filter type.");
            }
        }

        // Constructors
        private double clock = 16e6;
        /// <summary>
        /// Both FIR words default to every byte equal to 1. They are carried through decode, encode
        /// and copy unchanged, and no calculation here reads their bits.
        /// </summary>
        private uint burstFir0 = (((uint)1 | ((uint)1 << 8)) | ((uint)1 << 16)) | ((uint)1 << 24);
        private uint burstFir1 = (((uint)1 | ((uint)1 << 8)) | ((uint)1 << 16)) | ((uint)1 << 24);

        private TimingConfig() { }

        /// <summary>
        /// Copies the clock, the FIR words and every primary field including EndWait, then
        /// recomputes the derived fields instead of copying them.
        /// </summary>
        public TimingConfig(TimingConfig rhs)
        {
            this.SetClock(rhs.GetClock());
            this.NumBursts = rhs.NumBursts;
            this.NumEdges = rhs.NumEdges;
            this.burstFir0 = rhs.burstFir0;
            this.burstFir1 = rhs.burstFir1;
            this.BurstPolarity = rhs.BurstPolarity;
            this.Init = rhs.Init;
            this.SetDelay(rhs.GetDelay());
            this.SetLow(rhs.GetLow());
            this.SetHigh(rhs.GetHigh());
            this.SetClocks(rhs.GetClocks());
            this.CsaReset = rhs.CsaReset;
            this.CsaInit = rhs.CsaInit;
            this.CDOEDelay = rhs.CDOEDelay;
            this.Inj = rhs.Inj;
            this.SetEndWait(rhs.GetEndWait());
            this.ComputeDerived();
        }

        // Creators
        public static TimingConfig CreateDefault() { return new TimingConfig(); }

        /// <summary>
        /// Fixes the ADC timing at delay 2, low 8, high 1 and 11 clocks and takes the remaining
        /// values from the arguments. EndWait, the clock and the FIR words keep their defaults.
        /// </summary>
        public static TimingConfig Create(int numBursts, int numEdges, BurstPolarity burstPol, uint inj,
            uint cdoeDelay = 1, uint csaInit = 8, uint csaReset = 32, uint init = 2)
        {
            TimingConfig retval = new TimingConfig();
            int delayCycles = 2;
            int lowCycles = 8;
            int highCycles = 1;
            int adcClocks = 11;
            // Because the counts are unsigned, this guard rejects only a csaReset or cdoeDelay of
            // 0. No upper bounds are checked, so IsValid is still needed.
            if (csaReset <= 0 || cdoeDelay < 1)
                return null;

            retval.Init = (int)init;
            retval.SetDelay(delayCycles);
            retval.SetLow(lowCycles);
            retval.SetHigh(highCycles);
            retval.SetClocks(adcClocks);
            retval.CsaInit = (int)csaInit;
            retval.CsaReset = (int)csaReset;
            retval.Inj = (int)inj;
            retval.NumBursts = numBursts;
            retval.NumEdges = numEdges;
            retval.BurstPolarity = burstPol;
            retval.CDOEDelay = (int)cdoeDelay;
            // With these defaults, edge start is 2 + (1 + 8) × 11 = 101 cycles.
            retval.ComputeDerived();
            return retval;
        }

        /// <summary>
        /// The source must be a DeviceLink, or the cast throws. Words are read by raw address, and
        /// the FIR words are not read but take the every-byte-1 default. Only the value BitField.A
        /// returns for arguments (16, 16) of the 0x120810 word becomes the polarity.
        /// </summary>
        public static TimingConfig FromRegisters(RegisterSource source)
        {
            TimingConfig retval = new TimingConfig();
            uint config0 = ((DeviceLink)source).a(0x120808);
            uint config1 = ((DeviceLink)source).a(0x12080C);
            ushort polarity = (ushort)BitField.A(((DeviceLink)source).a(0x120810), 16, 16);
            uint fir0 = (((uint)1 | ((uint)1 << 8)) | ((uint)1 << 16)) | ((uint)1 << 24);
            uint fir1 = (((uint)1 | ((uint)1 << 8)) | ((uint)1 << 16)) | ((uint)1 << 24);
            uint adcClkCtrl = ((DeviceLink)source).a(0x120804);
            uint endWait = ((DeviceLink)source).a(0x120820);
            retval.DecodeRegisters(config0, config1, polarity, fir0, fir1, adcClkCtrl, endWait);
            return retval;
        }

        public static TimingConfig LoadFromDevice(DeviceContext device, string setName)
        {
            TimingConfig retval = new TimingConfig();
            // Uses the "Touch Frontend" section, the same section Frontend passes to
            // WriteRegisters.
            retval.ReadRegisters(device, "Touch Frontend", setName);
            return retval;
        }

        // Utility Functions
        private static int EdgeCountFromCode(byte code)
        {
            // Codes 0, 1 and 2 give 1, 2 and 4 edges. Code 3, which EncodeRegisters never
            // produces, throws.
            if (code <= 2)
                return 1 << code;
            else
                throw new System.ArgumentOutOfRangeException();
        }

        // Conversion Methods
        public double CyclesToMicroseconds(int value, double ksDivisor = 1e-6)
        {
            // Dividing the cycle count by the clock gives seconds, and dividing by ksDivisor 1e-6
            // gives microseconds. For example, 16 cycles at 16e6 Hz is 1 µs.
            return (double)(value) / (double)(this.GetClock()) / ksDivisor;
        }

        public int MicrosecondsToCycles(double value, double ksMultiplier = 1e-6)
        {
            // Math.Round rounds half to even by default. So 6.25 µs is exactly 100 cycles, while
            // 0.03125 µs, which is half a cycle, rounds to 0.
            return (int)System.Math.Round(value * (double)(this.GetClock()) * ksMultiplier);
        }

        public double QuantizeMicroseconds(double value, double ksMultiplier = 1e-6)
        {
            // Snaps a time to the nearest whole cycle. For example, 1.03 µs is 16.48 cycles, which
            // rounds to 16 and gives back 1.0 µs.
            return this.CyclesToMicroseconds(this.MicrosecondsToCycles(value, ksMultiplier), ksMultiplier);
        }

        public decimal QuantizeMicrosecondsDecimal(decimal value, double ksMultiplier = 1e-6)
        {
            // The value passes through double, so the decimal result has only double precision.
            return (decimal)this.QuantizeMicroseconds((double)value, ksMultiplier);
        }

        // Serialization Methods
        private void ReadRegisters(DeviceContext device, string section, string setName)
        {
            uint config0, config1;
            // Reads seven named registers, then DecodeRegisters assigns every primary field and
            // recomputes the derived ones. This replaces all prior state except the clock.
            ushort polarity = (ushort)device.a(section, setName, "BURST_POL", true).b();
            uint adcClkCtrl = (uint)device.a(section, setName, "ADC_CLK_CTRL", true).b();
            config0 = (uint)device.a(section, setName, "CONFIG0", true).b();
            config1 = (uint)device.a(section, setName, "CONFIG1", true).b();
            uint endWait = (uint)device.a(section, setName, "SCAN_END_WAIT", true).b();
            uint fir0 = (uint)device.a(section, setName, "BURST_FIR0", true).b();
            uint fir1 = (uint)device.a(section, setName, "BURST_FIR1", true).b();
            this.DecodeRegisters(config0, config1, polarity, fir0, fir1, adcClkCtrl, endWait);
        }

        private void DecodeRegisters(uint config0, uint config1, ushort polarity, uint fir0, uint fir1,
            uint adcClkCtrl, uint endWait)
        {
            // The raw polarity is cast without a range check. An unknown value then reads as
            // Undefined from GetFilterType and fails IsValid.
            this.BurstPolarity = (BurstPolarity)polarity;
            this.burstFir0 = fir0;
            this.burstFir1 = fir1;
            // Fields stored minus one are restored with +1 here. EncodeRegisters uses the same
            // BitField.A argument pairs with −1, so the two methods must change together. Clocks,
            // the burst count and the edge code are stored as they are.
            this.SetDelay((int)BitField.A(adcClkCtrl, 0, 5) + 1);
            this.SetHigh((int)BitField.A(adcClkCtrl, 8, 4) + 1);
            this.SetLow((int)BitField.A(adcClkCtrl, 12, 4) + 1);
            this.SetClocks((int)BitField.A(adcClkCtrl, 16, 4));
            this.Init = (int)BitField.A(config0, 0, 6) + 1;
            this.CsaReset = (int)BitField.A(config0, 16, 10) + 1;
            this.CsaInit = (int)BitField.A(config0, 8, 8) + 1;
            this.CDOEDelay = (int)BitField.A(config1, 0, 9) + 1;
            this.Inj = (int)BitField.A(config1, 12, 11) + 1;
            this.NumBursts = (int)BitField.A(config1, 28, 4);
            // The edge count is stored as a code and expanded by EdgeCountFromCode, which throws
            // for code 3.
            byte edgeCode = (byte)BitField.A(config1, 24, 2);
            this.NumEdges = EdgeCountFromCode(edgeCode);
            // EndWait is also stored minus one, like the cycle counts above.
            this.SetEndWait((int)endWait + 1);
            this.ComputeDerived();
        }

        public void LoadFromRecord(TimingRecord record)
        {
            // Record fields map in DecodeRegisters' parameter order: awq and awr are the two
            // config words, awu the polarity, C and c the FIR words, aws the ADC clock word and
            // awt the end wait. ExportToRecord writes the same fields back.
            this.DecodeRegisters(record.awq, record.awr, (ushort)record.awu,
                record.C, record.c, record.aws, record.awt);
        }

        public void WriteRegisters(DeviceContext device, string section, string setName)
        {
            uint config0, config1;
            ushort polarity;
            uint adcClkCtrl, endWait, fir0, fir1;
            this.EncodeRegisters(out config0, out config1, out polarity, out fir0, out fir1, out adcClkCtrl, out endWait);
            // Each lookup is dereferenced directly, so all seven registers must exist in the
            // section. This differs from Frontend's handling of TCOP_GAIN.
            device.a(section, setName, "CONFIG0", true).A(config0);
            device.a(section, setName, "CONFIG1", true).A(config1);
            device.a(section, setName, "BURST_POL", true).A(polarity);
            device.a(section, setName, "ADC_CLK_CTRL", true).A(adcClkCtrl);
            device.a(section, setName, "SCAN_END_WAIT", true).A(endWait);
            device.a(section, setName, "BURST_FIR0", true).A(fir0);
            device.a(section, setName, "BURST_FIR1", true).A(fir1);
        }

        public void ExportToRecord(ref TimingRecord record)
        {
            uint config0, config1;
            ushort polarity;
            uint adcClkCtrl, endWait, fir0, fir1;
            this.EncodeRegisters(out config0, out config1, out polarity, out fir0, out fir1, out adcClkCtrl, out endWait);
            record.awq = config0;
            record.awr = config1;
            record.awu = (BurstPolarity)polarity;
            record.C = fir0;
            record.c = fir1;
            record.aws = adcClkCtrl;
            record.awt = endWait;
        }

        private void EncodeRegisters(out uint config0, out uint config1, out ushort polarity,
            out uint fir0, out uint fir1, out uint adcClkCtrl, out uint endWait)
        {
            uint edgeCode;
            // Edge counts other than 1 and 2 all encode as 2. So 4 round-trips, but a count such
            // as 3, which IsValid rejects, decodes back as 4.
            if (this.NumEdges == 1)
                edgeCode = 0;
            else if (this.NumEdges == 2)
                edgeCode = 1;
            else
                edgeCode = 2;

            polarity = (ushort)this.BurstPolarity;
            fir0 = burstFir0;
            fir1 = burstFir1;
            adcClkCtrl = 0;
            adcClkCtrl = BitField.A(adcClkCtrl, 0, 5, this.GetDelay() - 1);
            adcClkCtrl = BitField.A(adcClkCtrl, 12, 4, this.GetLow() - 1);
            adcClkCtrl = BitField.A(adcClkCtrl, 8, 4, this.GetHigh() - 1);
            adcClkCtrl = BitField.A(adcClkCtrl, 16, 4, this.GetClocks());
            config0 = 0;
            config0 = BitField.A(config0, 0, 6, this.Init - 1);
            config0 = BitField.A(config0, 8, 8, this.CsaInit - 1);
            config0 = BitField.A(config0, 16, 10, this.CsaReset - 1);
            config1 = 0;
            config1 = BitField.A(config1, 0, 9, this.CDOEDelay - 1);
            config1 = BitField.A(config1, 12, 11, this.Inj - 1);
            config1 = BitField.A(config1, 24, 2, edgeCode);
            config1 = BitField.A(config1, 28, 4, this.NumBursts);
            endWait = (uint)(this.GetEndWait() - 1);
        }

        // Calculation Methods
        public void ComputeDerived()
        {
            // Edge start is delay plus (high + low) × clocks, which is 2 + 9 × 11 = 101 with the
            // TryConfigure defaults. It must be set first because edge end and the burst total
            // read it. Edge end adds CsaReset, and the line total reads the burst total, so that
            // order also matters. The method reads only primary fields, so calling it again is
            // harmless.
            this.SetEdgeStart(this.GetDelay() + (this.GetHigh() + this.GetLow()) * this.GetClocks());
            this.SetEdgeEnd(this.GetEdgeStart() + CsaReset);
            this.SetCsaWindow(CsaInit);
            this.SetLineOffset(TimingConfig.Subtract(this.Inj, this.CDOEDelay));
            this.SetBurstTotal(TimingConfig.SumCycles(this.Init, this.GetEdgeStart(), this.CsaReset, this.CsaInit, this.Inj, this.NumEdges));
            this.SetLineTotal(this.GetBurstTotal() * this.NumBursts);
        }

        // Static methods

        // ninit init timing
        // nedgeStart ADC edge start
        // nres reset length
        // ncsaInit CSA init length
        // ninj injection length
        public static int SumCycles(int ninit, int nedgeStart, int nres, int ncsaInit, int ninj, int numEdges)
        {
            // With init 2, edge start 101, reset 769, CSA init 8, inj 100 and 4 edges, the sum is
            // 2 + 101 + 769 + 8 + 400 = 1280.
            return ninit + nedgeStart + nres + ncsaInit + ninj * numEdges;
        }

        public static int Subtract(int n0, int n1)
        {
            return n0 - n1;
        }

        // nmin minimum CSA reset length
        public bool TrySetWindow(int ntot, int ninj, int nmin)
        {
            // The reset takes whatever remains of ntot after init, CSA init, the injections and
            // edge start. For example, ntot 1000 with inj 100, 4 edges, init 2, CSA init 8 and
            // edge start 101 gives 1000 − 410 − 101 = 489.
            int reset = (ntot - (this.Init + this.CsaInit + ninj * this.NumEdges) - this.GetEdgeStart());
            if (reset >= nmin)
            {
                int csaInitCycles = this.CsaInit;
                // A reset above 1024 is clamped, and the excess moves into CSA init. For example,
                // ntot 1700 gives a reset of 1189, which becomes 1024 with CSA init 8 + 165 = 173.
                // If CSA init would exceed 256, nothing changes and false is returned.
                if (reset > TimingConfig.CsaResetRange.max)
                {
                    csaInitCycles += (reset - TimingConfig.CsaResetRange.max);
                    if (csaInitCycles > TimingConfig.CsaInitRange.max)
                        return false;

                    reset = TimingConfig.CsaResetRange.max;
                }

                // ComputeDerived recomputes the burst total from the new fields. In both the
                // clamped and unclamped cases that sum equals ntot again.
                this.SetBurstTotal(ntot);
                this.Inj = ninj;
                this.CsaReset = reset;
                this.CsaInit = csaInitCycles;
                this.ComputeDerived();
                return true;
            }
            else
                return false;
        }

        public int ComputeMaxCount(int liveLineDuration, int ninj)
        {
            // Computes floor((line duration − (init + CSA init + ninj + edge start)) / edges),
            // with ninj counted once. For example, 2000, init 2, CSA init 8, ninj 100, edge start
            // 101 and 4 edges gives 1789 / 4 = 447.25, which rounds down to 447.
            return (int)Math.Floor((double)(liveLineDuration - (this.Init + this.CsaInit + ninj + this.GetEdgeStart())) / (double)this.NumEdges);
        }

        public int ComputeMinCount(int liveLineDuration)
        {
            // Uses the same form with the maximum reset of 1024 in place of an injection term,
            // rounds up, and then raises the result to at least InjRange.min. For example, 2000
            // gives (2000 − 1135) / 4 = 216.25, which becomes 217. Any result below 1 becomes 1.
            int res = (int)Math.Ceiling((double)(liveLineDuration - (this.Init + this.CsaInit + TimingConfig.CsaResetRange.max + this.GetEdgeStart())) / (double)this.NumEdges);
            return res < TimingConfig.InjRange.min ? TimingConfig.InjRange.min : res;
        }

        public bool TryConfigure(int numBursts, int numEdges, BurstPolarity burstPol,
              float ntouch, float ninit, float nstartup)
        {
            // Initial hardware values that shouldn't change
            int initCycles = 2;
            int delayCycles = 2;
            int lowCycles = 8;
            int highCycles = 1;
            int adcClocks = 11;

            // Static hardware values for burst
            int edgeCycles = delayCycles + (lowCycles + highCycles) * adcClocks;

            // Convert thresholds from uS to clock cycles
            int injCycles = this.MicrosecondsToCycles(ntouch, 1e-6);
            // ntouch sets the injection cycles, ninit sets the total the burst must add up to, and
            // nstartup is subtracted from the injection to give the CDOE delay. At 16e6 Hz, 6.25
            // µs is 100 cycles, 80 µs is 1280 and 2 µs is 32.
            int lineCycles = this.MicrosecondsToCycles(ninit, 1e-6);
            int startupCycles = this.MicrosecondsToCycles(nstartup, 1e-6);

            int csaInitCycles = 8;
            // For example, 1280 − (2 + 101 + 8 + 100 × 4) = 769, which lies within 2–1024. The
            // CDOE delay is 100 − 32 = 68, so the call succeeds with a burst total of 1280. With
            // ninit at 100 µs the reset would be 1089, and the call fails without changing
            // anything.
            int csaResetCycles = lineCycles - (initCycles + edgeCycles + csaInitCycles + injCycles * numEdges);
            int cdoeDelayCycles = injCycles - startupCycles;
            // The reset must fit CsaResetRange; the other upper limits are left to IsValid.
            if (TimingConfig.CsaResetRange.Contains(csaResetCycles) && cdoeDelayCycles >= 1)
            {
                this.Init = initCycles;
                this.SetDelay(delayCycles);
                this.SetLow(lowCycles);
                this.SetHigh(highCycles);
                this.SetClocks(adcClocks);
                this.CsaInit = csaInitCycles;
                this.CsaReset = csaResetCycles;
                this.Inj = injCycles;
                this.NumBursts = numBursts;
                this.NumEdges = numEdges;
                this.BurstPolarity = burstPol;
                this.CDOEDelay = cdoeDelayCycles;
                // EndWait, the clock and the FIR words keep their previous values.
                this.ComputeDerived();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The clock is printed in MHz, so 16e6 shows as 16. Derived totals are printed as stored
        /// and do not reflect changes made since the last ComputeDerived call.
        /// </summary>
        public override string ToString()
        {
            StringBuilder action = new StringBuilder();
            action.AppendLine(String.Format("TTTCON Clock = {0}MHz",
                this.GetClock() / 1e6));
            action.AppendLine(String.Format("#Bursts = {0}, #Edges = {1}, {2}",
                this.NumBursts, this.NumEdges, EnumNames.A(this.GetFilterType())));
            action.AppendLine("ADC Timing (Cycles):");
            action.AppendLine(String.Format("  Delay = {0}, High = {1}, Low = {2}, Clocks = {3}",
                this.GetDelay(), this.GetHigh(), this.GetLow(), this.GetClocks()));
            action.AppendLine("Edge/Burst/Line Timing (Cycles):");
            action.AppendLine(String.Format("  Init = {0}, CsaInit = {1}, CsaReset = {2}, CdOeDelay = {3}, Inj = {4}",
                this.Init, this.CsaInit, this.CsaReset, this.CDOEDelay, this.Inj));
            action.AppendLine(String.Format("  Burst = {0}", this.GetBurstTotal()));
            action.AppendLine(String.Format("  Line = {0}", this.GetLineTotal()));
            action.AppendLine(String.Format("  EndWait = {0}", this.GetEndWait()));
            return action.ToString();
        }

        public bool IsValid()
        {
            // The burst count must be 1–8 and the edge count 1, 2 or 4. High-pass is rejected, and
            // band-pass additionally requires 4 or 8 bursts.
            if (this.NumBursts < 1 || this.NumBursts > 8)
                return false;

            if (this.NumEdges != 1 && this.NumEdges != 2 && this.NumEdges != 4)
                return false;

            if (this.GetFilterType() != FilterType.LowPass && this.GetFilterType() != FilterType.BandPass)
                return false;

            if (this.GetFilterType() == FilterType.BandPass)
            {
                if (this.NumBursts != 4 && this.NumBursts != 8)
                    return false;
            }

            // Static checks
            if (this.Init < 1 || this.Init > 64)
                return false;

            if (this.GetDelay() < 1 || this.GetDelay() > 32)
                return false;

            if (this.GetLow() < 1 || this.GetLow() > 16)
                return false;

            if (this.GetHigh() < 1 || this.GetHigh() > 16)
                return false;

            // Clocks must be exactly 11, the value Create and TryConfigure set.
            if (this.GetClocks() != 11)
                return false;

            if (!TimingConfig.CsaResetRange.Contains(this.CsaReset))
                return false;

            if (!TimingConfig.CsaInitRange.Contains(this.CsaInit))
                return false;

            if (!TimingConfig.CdoeDelayRange.Contains(this.CDOEDelay))
                return false;

            if (!TimingConfig.InjRange.Contains(this.Inj))
                return false;

            // EndWait must be between 1 and 16777216. The stored word holds this value minus one.
            if (this.GetEndWait() < 1 || this.GetEndWait() > 16777216)
                return false;

            // Dynamic checks
            if (this.GetEdgeStart() != this.GetDelay() + ((this.GetHigh() + this.GetLow()) * this.GetClocks()))
                return false;

            if (this.GetEdgeEnd() != this.GetEdgeStart() + this.CsaReset)
                return false;

            if (this.GetCsaWindow() != this.CsaInit)
                return false;

            if (this.GetLineOffset() != (this.Inj - this.CDOEDelay))
                return false;

            if (this.GetBurstTotal() != (this.Init + this.GetEdgeEnd() + this.GetCsaWindow() + this.Inj * this.NumEdges))
                return false;

            if (this.GetLineTotal() != (this.GetBurstTotal() * this.NumBursts))
                return false;

            return true;
        }

        /// <summary>
        /// Inclusive cycle-count bounds. IsValid checks CSA reset, CSA init, CDOE delay and
        /// injection against them, and the Try and count methods read the reset, CSA init and
        /// injection limits.
        /// </summary>
        public static readonly IntRange InitRange = new IntRange(1, 64);
        public static readonly IntRange CsaResetRange = new IntRange(2, 1024);
        public static readonly IntRange CsaInitRange = new IntRange(1, 256);
        public static readonly IntRange CdoeDelayRange = new IntRange(1, 512);
        public static readonly IntRange InjRange = new IntRange(1, 2048);

        /// <summary>
        /// Constructor arguments that are omitted default to the full int range.
        /// </summary>
        public struct IntRange
        {
            public int min;
            public int max;

            public IntRange(int minValue = Int32.MinValue, int maxValue = Int32.MaxValue)
            {
                this.min = minValue;
                this.max = maxValue;
            }

            public bool Contains(int value)
            {
                // Both ends are inclusive, so CsaResetRange accepts 2 and 1024 but rejects 1 and
                // 1025.
                return value >= this.min && value <= this.max;
            }
        }
    }
}
