/*
 * Holds the scan timing of one front-end parameter set as cycle counts of a 16 MHz clock. It
 * decodes that timing from, and encodes it into, the CONFIG0, CONFIG1, ADC_CLK_CTRL, BURST_POL,
 * BURST_FIR0/1 and SCAN_END_WAIT register words. Every path that fills the timing fields
 * (ApplyRegisters, the copy constructor, TryConfigure, TryFitCsa) ends by calling
 * RecomputeTimings, which derives the scan, reset, burst and line totals from them. Setting a
 * timing property alone leaves those totals stale, and IsValid then fails because it re-derives
 * each total and compares. The static Range fields give the span each register field can encode.
 */
using System;
using System.Linq;
using System.Text;
using App.Merging;
using Utilities;
using App.ParameterLinks;

namespace Calibration
{
    /// MSTCON frequency parameter configuration.
    class MstconConfig
    {
        #region Members and properties

        /// Oscillator frequency (Hz).
        private double clock = 16e6;
        /// MSTCON clock frequency (Hz).
        public double GetClock() {return clock;}
        /// <summary>
        /// The clock is only ever set here from the copy constructor, so every instance keeps the
        /// 16 MHz default: one cycle is 62.5 ns and one microsecond is 16 cycles.
        /// </summary>
        private void SetClock(double value) {clock = value;}

        /// Number of bursts.
        private int numBursts;
        /// Number of bursts.
        [System.Reflection.Obfuscation(Exclude = true)]
        public int NumBursts { get { return numBursts; } set { numBursts = value; } }

        /// Number of edges.
        private int numEdges;
        /// Number of edges.
        [System.Reflection.Obfuscation(Exclude = true)]
        public int NumEdges { get { return numEdges; } set { numEdges = value; } }

        /// BURST_FIR0 register value.
        private uint burstFir0 = 0x01010101;

        /// BURST_FIR1 register value.
        private uint burstFir1 = 0x01010101;

        /// Burst polarity.
        private CalibrationCode burstPolarity;
        /// Burst polarity.
        [System.Reflection.Obfuscation(Exclude = true)]
        public CalibrationCode BurstPolarity { get { return burstPolarity; } set { burstPolarity = value; } }

        /// Initialization duration (Cycles).
        private int init;
        /// Initialization duration (Cycles).
        [System.Reflection.Obfuscation(Exclude = true)]
        public int Init { get { return init; } set { init = value; } }

        /// ADC clock delay (Cycles).
        private int adcDelay;
        /// ADC clock delay (Cycles).
        public int GetDelay() {return adcDelay;}
        /// <summary>
        /// Stored in cycles as one more than the 5-bit ADC_CLK_CTRL field [4:0], so 1 to 32.
        /// </summary>
        private void SetDelay(int value) {adcDelay = value;}

        /// ADC clock low time (Cycles).
        private int adcLow;
        /// ADC clock low time (Cycles).
        public int GetLow() {return adcLow;}
        /// <summary>
        /// One more than ADC_CLK_CTRL bits [15:12], so 1 to 16.
        /// </summary>
        private void SetLow(int value) {adcLow = value;}

        /// ADC clock high time (Cycles).
        private int adcHigh;
        /// ADC clock high time (Cycles).
        public int GetHigh() {return adcHigh;}
        /// <summary>
        /// One more than ADC_CLK_CTRL bits [11:8], so 1 to 16.
        /// </summary>
        private void SetHigh(int value) {adcHigh = value;}

        /// Number of ADC clock periods.
        private int adcClocks;
        /// Number of ADC clock periods.
        public int GetClocks() {return adcClocks;}
        /// <summary>
        /// Unlike the other ADC fields, this is the raw ADC_CLK_CTRL bits [19:16] with no offset;
        /// IsValid accepts only 11.
        /// </summary>
        private void SetClocks(int value) {adcClocks = value;}

        /// CSA reset duration (Cycles).
        private int csaReset;
        /// CSA reset duration (Cycles).
        [System.Reflection.Obfuscation(Exclude = true)]
        public int CsaReset { get { return csaReset; } set { csaReset = value; } }

        /// CSA setup duration (Cycles).
        private int csaInit;
        /// CSA setup duration (Cycles).
        [System.Reflection.Obfuscation(Exclude = true)]
        public int CsaInit { get { return csaInit; } set { csaInit = value; } }

        /// Line ADC sampling delay (Cycles).
        private int cdoeDelay;
        /// Line ADC sampling delay (Cycles).
        [System.Reflection.Obfuscation(Exclude = true)]
        public int CDOEDelay { get { return cdoeDelay; } set { cdoeDelay = value; } }

        /// Line ADC sampling duration (Cycles).
        private int inj;
        /// Line ADC sampling duration (Cycles).
        [System.Reflection.Obfuscation(Exclude = true)]
        public int Inj { get { return inj; } set { inj = value; } }

        /// Scan end wait time (Cycles).
        private int scanEndWait;
        /// Scan end wait time (Cycles).
        public int GetScanEndWait() {return scanEndWait;}
        /// <summary>
        /// Held as the SCAN_END_WAIT register plus one, so a register value of 0 means 1 cycle.
        /// </summary>
        private void SetScanEndWait(int value) {scanEndWait = value;}

        /// ADC delay plus all ADC clock periods (Cycles).
        private int scanWindow;
        /// ADC delay plus all ADC clock periods (Cycles).
        public int GetScanWindow() {return scanWindow;}
        /// <summary>
        /// Set only by RecomputeTimings; with delay 2, high 1, low 8 and 11 clocks it is 2 + 9 * 11
        /// = 101.
        /// </summary>
        private void SetScanWindow(int value) {scanWindow = value;}

        /// Scan window plus CSA reset (Cycles).
        private int resetWindow;
        /// Scan window plus CSA reset (Cycles).
        public int GetResetWindow() {return resetWindow;}
        private void SetResetWindow(int value) {resetWindow = value;}

        /// CSA setup window (Cycles).
        private int csaInitWindow;
        /// CSA setup window (Cycles).
        public int GetCsaInitWindow() {return csaInitWindow;}
        private void SetCsaInitWindow(int value) {csaInitWindow = value;}

        /// Total cycles of one burst over all edges (Cycles).
        private int burstCycles;
        /// Total cycles of one burst over all edges (Cycles).
        public int GetBurstCycles() {return this.burstCycles;}
        /// <summary>
        /// TryFitCsa sets this directly, but RecomputeTimings overwrites it right after with the
        /// sum of the parts.
        /// </summary>
        private void SetBurstCycles(int value) {this.burstCycles = value;}

        /// Injection duration minus line ADC sampling delay (Cycles).
        private int injDelay;
        /// Injection duration minus line ADC sampling delay (Cycles).
        public int GetInjDelay() {return this.injDelay;}
        private void SetInjDelay(int value) {this.injDelay = value;}

        /// Total cycles for all bursts (Cycles).
        private int lineCycles;
        /// Total cycles for all bursts (Cycles).
        public int GetLineCycles() {return this.lineCycles;}
        /// <summary>
        /// Equals burstCycles times NumBursts, e.g. 320 * 4 = 1280 cycles, which is 80 µs at 16
        /// MHz.
        /// </summary>
        private void SetLineCycles(int value) {this.lineCycles = value;}

        #endregion // Members and properties

        /// Constructor.
        private MstconConfig()
        {
        }

        #region Copy constructor

        /// <summary>
        /// Copies only the independent inputs and rebuilds the totals with RecomputeTimings, so the
        /// copy's totals are consistent even if the source's were stale.
        /// </summary>
        public MstconConfig(MstconConfig other)
        {
            SetClock(other.GetClock());
            NumBursts = other.NumBursts;
            NumEdges = other.NumEdges;
            burstFir0 = other.burstFir0;
            burstFir1 = other.burstFir1;
            BurstPolarity = other.BurstPolarity;
            Init = other.Init;
            SetDelay(other.GetDelay());
            SetLow(other.GetLow());
            SetHigh(other.GetHigh());
            SetClocks(other.GetClocks());
            CsaReset = other.CsaReset;
            CsaInit = other.CsaInit;
            CDOEDelay = other.CDOEDelay;
            Inj = other.Inj;
            SetScanEndWait(other.GetScanEndWait());
            
            RecomputeTimings();
        }

        #endregion // Copy constructor

        #region Filter type functions

        /// <summary>
        /// Maps the burst polarity code to a filter type; any code outside the three known values
        /// gives Undefined.
        /// </summary>
        public SensorFilterType GetFilterType()
        {
            switch (BurstPolarity)
            {
                case CalibrationCode.BandPass:
                    return SensorFilterType.BandPass;
                case CalibrationCode.HighPass:
                    return SensorFilterType.HighPass;
                case CalibrationCode.LowPass:
                    return SensorFilterType.LowPass;
                default:
                    return SensorFilterType.Undefined;
            }
        }

        /// <summary>
        /// Inverse of GetFilterType. Undefined or any other value throws ArgumentOutOfRangeException
        /// and leaves BurstPolarity unchanged. HighPass can be set here although IsValid rejects
        /// it.
        /// </summary>
        public void SetFilterType(SensorFilterType filterType)
        {
            switch (filterType)
            {
                case SensorFilterType.LowPass:
                    BurstPolarity = CalibrationCode.LowPass;
                    break;
                case SensorFilterType.BandPass:
                    BurstPolarity = CalibrationCode.BandPass;
                    break;
                case SensorFilterType.HighPass:
                    BurstPolarity = CalibrationCode.HighPass;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Invalid filter type.");
            }
        }

        #endregion // Filter type functions

        #region Helper functions

        /// Helper function to convert an edge code to a number of edges.
        private static int EdgesFromCode(byte code)
        {
            // Edge codes 0, 1 and 2 give 1, 2 and 4 edges. Code 3 fits the 2-bit CONFIG1 field but
            // throws here, so decoding such a register fails.
            if (code > 2)
                throw new ArgumentOutOfRangeException();

            return 1 << code;
        }

        /// Calculate time based on cycles (microseconds by default).
        public double CyclesToTime(int cycles, double scale = 1e-6)
        {return cycles / GetClock() / scale;}

        /// Calculate cycles based on time (microseconds by default).
        public int TimeToCycles(double time, double scale = 1e-6)
        {return (int) Math.Round(time * GetClock() * scale);}

        /// Resize to meet requested time.
        public double QuantizeTime(double time, double scale = 1e-6)
        {return CyclesToTime(TimeToCycles(time, scale), scale);}

        /// Resize to meet requested time.
        public decimal QuantizeDecimalTime(decimal time, double scale = 1e-6)
        {return (decimal) QuantizeTime((double) time, scale);}

        #endregion // Helper functions

        #region File functions

        /// Get parameters from device context.
        /// -context: Device context.
        /// -section: Config section.
        public static MstconConfig Load(DeviceContext context, string section)
        {
            // Reads the set's registers from the fixed Touch Frontend group; section names the
            // set, such as Set 0.
            MstconConfig freq = new MstconConfig();
            freq.ReadRegisters(context, "Touch Frontend", section);
            return freq;
        }

        #endregion // File functions

        #region Conversion functions

        /// Creates parameters from frontend register values.
        /// -registers: Raw register values for the current subset.
        public static MstconConfig FromFrontend(FrontendRegisters registers)
        {
            MstconConfig config = new MstconConfig();
            // The polarity enum is narrowed to 16 bits to feed the same decoder ReadRegisters
            // uses, so both paths give identical fields for identical register words.
            config.ApplyRegisters(registers.Config0, registers.Config1, (ushort) registers.BurstPolarity, registers.BurstFir0, registers.BurstFir1, registers.AdcClkCtrl, registers.ScanEndWait);
            return config;
        }

        /// Get parameters from device context.
        /// -context: Device context.
        /// -group: Group name.
        /// -section: Section name.
        protected void ReadRegisters(DeviceContext context, string group, string section)
        {
            uint config0, config1;
            
            // Initialize raw register values.
            uint burstPol = (uint) context.FindValue(group, section, "BURST_POL", true).GetValue();
            uint adcClkCtrl = (uint) context.FindValue(group, section, "ADC_CLK_CTRL", true).GetValue();
            config0 = (uint) context.FindValue(group, section, "CONFIG0", true).GetValue();
            config1 = (uint) context.FindValue(group, section, "CONFIG1", true).GetValue();
            uint scanEndWait = (uint) context.FindValue(group, section, "SCAN_END_WAIT", true).GetValue();
            uint fir0 = (uint) context.FindValue(group, section, "BURST_FIR0", true).GetValue();
            uint fir1 = (uint) context.FindValue(group, section, "BURST_FIR1", true).GetValue();

            // All seven words are fetched first and then decoded together, so the order of the
            // reads above does not matter.
            ApplyRegisters(config0, config1, burstPol, fir0, fir1, adcClkCtrl, scanEndWait);
        }

        /// Creates parameters from frontend register values.
        /// -config0: CONFIG0 ([5:0] Init-1, [15:8] CsaInit-1, [24:16] CsaReset-2).
        /// -config1: CONFIG1 ([8:0] CDOEDelay-1, [22:12] Inj-1, [25:24] edge code, [31:28] bursts).
        /// -burstPol: BURST_POL.
        /// -fir0: BURST_FIR0.
        /// -fir1: BURST_FIR1.
        /// -adcClkCtrl: ADC_CLK_CTRL.
        /// -scanEndWait: SCAN_END_WAIT.
        protected void ApplyRegisters(uint config0, uint config1, uint burstPol, uint fir0, uint fir1, uint adcClkCtrl, uint scanEndWait)
        {
            // Only the low 16 bits of BURST_POL are kept as the polarity code.
            BurstPolarity = (CalibrationCode) (ushort) burstPol;
            // The FIR words are carried through unchanged; nothing else in the class reads or
            // alters them.
            burstFir0 = fir0;
            burstFir1 = fir1;

            // ADC_CLK_CTRL holds each time minus one, so a field of 0 is 1 cycle. For example,
            // 0x000B7001 decodes to delay 2, high 1, low 8 and 11 clocks, the values TryConfigure
            // uses.
            SetDelay((int) (((adcClkCtrl >> 0) & 0x1f) + 1));
            SetLow((int) (((adcClkCtrl >> 12) & 0x0f) + 1));
            SetHigh((int) (((adcClkCtrl >> 8) & 0x0f) + 1));
            SetClocks((int) ((adcClkCtrl >> 16) & 0x0f));

            // Each CONFIG0/CONFIG1 field adds back the offset EncodeRegisters subtracts.
            // CsaReset's offset is 2, so its 9-bit field spans 2 to 513, the same bounds as
            // csaResetRange.
            Init = (int) ((config0 >> 0) & 0x3f) + 1;
            CsaReset = (int) ((config0 >> 16) & 0x1ff) + 2;
            CsaInit = unchecked((int) ((config0 >> 8) & 0xff)) + 1;
            CDOEDelay = unchecked((int) ((config1 >> 0) & 0x1ff)) + 1;
            Inj = unchecked((int) ((config1 >> 0xC) & 0x7ff)) + 1;
            // Bursts are a raw 4-bit count with no offset, so 0 can appear here and makes
            // LineCycles 0.
            NumBursts = unchecked((int) ((config1 >> 0x1c) & 0x0f));

            // Bits [25:24] hold the edge code. For code 3, EdgesFromCode throws; by then the
            // fields above already hold the new values and RecomputeTimings is not reached.
            byte edgeCode = (byte) ((config1 >> 24) & 0x03);
            NumEdges = unchecked(EdgesFromCode(edgeCode));

            // The stored wait is the register plus one, which EncodeRegisters undoes.
            SetScanEndWait((int) (scanEndWait + 1));
            // Must come after every field is decoded, because each total depends on several of
            // them.
            RecomputeTimings();
        }

        /// Set device context values based on this instance's values.
        /// -context: Device context.
        /// -group: Group name.
        /// -section: Section name.
        public void WriteRegisters(DeviceContext context, string group, string section)
        {
            uint config0, config1, burstPol, adcClkCtrl, scanEndWait, fir0, fir1;
            // The encoding is shared with ToFrontend, so the context and the register record
            // always receive the same words.
            EncodeRegisters(out config0, out config1, out burstPol, out fir0, out fir1, out adcClkCtrl, out scanEndWait);

            // Each word is looked up by name in the section, so the write order is free.
            context.FindValue(group, section, "CONFIG0", true).SetValue(config0);
            context.FindValue(group, section, "CONFIG1", true).SetValue(config1);
            context.FindValue(group, section, "BURST_POL", true).SetValue(burstPol);
            context.FindValue(group, section, "ADC_CLK_CTRL", true).SetValue(adcClkCtrl);
            context.FindValue(group, section, "SCAN_END_WAIT", true).SetValue(scanEndWait);
            context.FindValue(group, section, "BURST_FIR0", true).SetValue(fir0);
            context.FindValue(group, section, "BURST_FIR1", true).SetValue(fir1);
        }

        /// Generates frontend register values according to internal settings.
        /// -registers: Touch frontend register values for the current subset.
        public void ToFrontend(ref FrontendRegisters registers)
        {
            uint config0, config1, burstPol, adcClkCtrl, scanEndWait, fir0, fir1;
            EncodeRegisters(out config0, out config1, out burstPol, out fir0, out fir1, out adcClkCtrl, out scanEndWait);

            registers.Config0 = config0;
            registers.Config1 = config1;
            // BurstPolarity goes back through 16 bits so the round trip matches ApplyRegisters.
            registers.BurstPolarity = (CalibrationCode) (ushort) burstPol;
            registers.BurstFir0 = fir0;
            registers.BurstFir1 = fir1;
            registers.AdcClkCtrl = adcClkCtrl;
            registers.ScanEndWait = scanEndWait;
        }

        /// Generates frontend register values according to internal settings.
        /// -config0: CONFIG0 ([5:0] Init-1, [15:8] CsaInit-1, [24:16] CsaReset-2).
        /// -config1: CONFIG1 ([8:0] CDOEDelay-1, [22:12] Inj-1, [25:24] edge code, [31:28] bursts).
        /// -burstPol: BURST_POL.
        /// -fir0: BURST_FIR0.
        /// -fir1: BURST_FIR1.
        /// -adcClkCtrl: ADC_CLK_CTRL.
        /// -scanEndWait: SCAN_END_WAIT.
        public void EncodeRegisters(out uint config0, out uint config1, out uint burstPol, out uint fir0, out uint fir1, out uint adcClkCtrl, out uint scanEndWait)
        {
            // Any edge count other than 1 or 2 encodes as code 2, four edges; for example, 3 edges
            // would be written and read back as 4.
            uint edgeCode;
            if (NumEdges == 1)
                edgeCode = 0;
            else if (NumEdges == 2)
                edgeCode = 1;
            else
                edgeCode = 2;
            
            burstPol = (ushort) BurstPolarity;
            fir0 = burstFir0;
            fir1 = burstFir1;

            // Offsets and widths mirror the masks in ApplyRegisters: delay in [4:0], high in
            // [11:8], low in [15:12] and clocks in [19:16].
            adcClkCtrl = 0;
            adcClkCtrl = BitField.Insert(adcClkCtrl, 0, 5, (GetDelay() - 1));
            adcClkCtrl = BitField.Insert(adcClkCtrl, 12, 4, (GetLow() - 1));
            adcClkCtrl = BitField.Insert(adcClkCtrl, 8, 4, (GetHigh() - 1));
            adcClkCtrl = BitField.Insert(adcClkCtrl, 16, 4, GetClocks());

            // Each field is written as its value minus its decode offset, so Init 2, CsaInit 8 and
            // CsaReset 145 give fields 1, 7 and 143.
            config0 = 0;
            config0 = BitField.Insert(config0, 0, 6, (Init - 1));
            config0 = BitField.Insert(config0, 8, 8, (CsaInit - 1));
            config0 = BitField.Insert(config0, 16, 9, (CsaReset - 2));

            config1 = 0;
            config1 = BitField.Insert(config1, 0, 9, (CDOEDelay - 1));
            config1 = BitField.Insert(config1, 12, 11, (Inj - 1));
            config1 = BitField.Insert(config1, 24, 2, edgeCode);
            config1 = BitField.Insert(config1, 28, 4, NumBursts);

            // Stores the wait minus one, the inverse of ApplyRegisters.
            scanEndWait = (uint) (GetScanEndWait() - 1);
        }

        #endregion // Conversion functions

        #region Methods

        /// Computes the MSTCON parameters.
        public void RecomputeTimings()
        {
            // The scan window is the ADC delay plus one ADC clock period (high + low) per clock;
            // the defaults give 2 + 9 * 11 = 101.
            SetScanWindow(GetDelay() + (GetHigh() + GetLow()) * GetClocks());
            
            // Must follow the scan window line, since it reads the value just stored.
            SetResetWindow(GetScanWindow() + CsaReset);

            SetCsaInitWindow(CsaInit);
            // Inj minus CDOEDelay; with Inj 32 and CDOEDelay 17 this is 15, one less than the
            // 16-cycle sample time TryConfigure was asked for.
            SetInjDelay(Subtract(Inj, CDOEDelay));
            // Uses the freshly stored scan window, so this call must stay after SetScanWindow.
            SetBurstCycles(ComputeWindow(Init, GetScanWindow(), CsaReset, CsaInit, Inj, NumEdges));
            SetLineCycles(GetBurstCycles() * NumBursts);
        }

        /// Calculates the number of MSTCON clock ticks of one burst over all edges.
        public static int ComputeWindow(int init, int scanWindow, int csaReset, int csaInit, int inj, int edges)
        {
            // Every part is paid once per burst except injection, which repeats per edge: 2 + 101
            // + 145 + 8 + 32 * 2 = 320.
            return init + scanWindow + csaReset + csaInit + (inj * edges);
        }

        /// Calculates the difference of two cycle counts.
        public static int Subtract(int value, int subtrahend)
        {
            return value - subtrahend;
        }

        /// Calculates CSA timing based on a desired burst duration.
        public bool TryFitCsa(int burstCycles, int inj, int minCsaReset)
        {
            // Solves the burst sum for CsaReset using the current Init, CsaInit, edge count and
            // scan window, e.g. 800 - (2 + 8 + 20 * 4) - 101 = 609.
            int reset = burstCycles - (Init + CsaInit + (inj * NumEdges)) - GetScanWindow();

            if (reset >= minCsaReset)
            {
                int setup = CsaInit;

                // A reset above 513 cannot be encoded, so the excess moves into CsaInit: 609
                // becomes reset 513 and CsaInit becomes 8 + 96 = 104, keeping the total at 800.
                if (reset > csaResetRange.maximum)
                {
                    setup += reset - csaResetRange.maximum;

                    // Fails without changing any field when the excess would push CsaInit past
                    // 256.
                    if (setup > csaInitRange.maximum)
                        return false;

                    reset = csaResetRange.maximum;
                }

                // RecomputeTimings below rebuilds this same value from the parts, since reset and
                // setup were chosen to sum to burstCycles.
                SetBurstCycles(burstCycles);
                Inj = inj;
                CsaReset = reset;
                CsaInit = setup;
                RecomputeTimings();

                return true;
            }

            // Also reached when reset falls below minCsaReset, again leaving all fields untouched.
            return false;
        }

        /// Calculates the maximum number of cycles per edge for a given
        /// burst duration and line time.
        public int MaxCyclesPerEdge(int burstCycles, int lineTime)
        {
            // Subtracts Init, CsaInit, lineTime and the scan window from the burst, then splits
            // the rest evenly over the edges. It rounds down so edges times the result never
            // exceeds the room, e.g. (800 - (2 + 8 + 2 + 101)) / 4 = 171.75 gives 171.
            return (int) Math.Floor((burstCycles - (Init + CsaInit + lineTime + GetScanWindow())) / (double) NumEdges);
        }

        /// Calculates the minimum injection duration per edge for a given
        /// burst duration with the longest CSA reset.
        public int MinimumInjection(int burstCycles)
        {
            // Assumes CsaReset takes its maximum of 513 and rounds up so injection fills the rest;
            // e.g. (1000 - (2 + 8 + 513 + 101)) / 4 = 94, after which reset works out to exactly
            // 513.
            int minInj = (int) Math.Ceiling((burstCycles - (Init + CsaInit + csaResetRange.maximum + GetScanWindow())) / (double) NumEdges);
            
            // Clamped to at least 1 cycle when the burst is short enough that the formula gives
            // zero or less.
            if (minInj < injRange.minimum)
                minInj = injRange.minimum;

            return minInj;
        }

        /// Calculates sample timing based on a desired sample time.
        public bool TryConfigure(int bursts, int edges, SensorFilterType filterType, float injTime, float burstTime, float sampleTime)
        {
            // General timing.
            int initCycles = 2;            // Cycles
            // The ADC timing is fixed regardless of the arguments: delay 2, low 8, high 1 and 11
            // clocks, the only clock count IsValid accepts, giving a 101-cycle scan window.
            int delay = 2;            // Cycles
            int low = 8;            // Cycles
            int high = 1;              // Cycles
            int clocks = 11;            // Cycles

            // Burst/Edge.
            int window = delay + (low + high) * clocks;    // Cycles

            // Times are in microseconds and rounded to whole 16 MHz cycles, e.g. injTime 2 becomes
            // 32, burstTime 20 becomes 320 and sampleTime 1 becomes 16.
            int injCycles = TimeToCycles(injTime);      // Cycles
            int burst = TimeToCycles(burstTime);      // Cycles
            int sample = TimeToCycles(sampleTime);      // Cycles

            // CsaInit is fixed at 8, and CsaReset takes whatever the burst leaves.
            int setup = 8;

            // With two edges: 320 - (2 + 101 + 8 + 64) = 145.
            int reset = burst - (initCycles + window + setup + (injCycles * edges));   // Cycles
            // Chosen so the sampled part, Inj - CDOEDelay, equals sample - 1: 32 - 16 + 1 = 17.
            int cdoe = injCycles - sample + 1;      // Cycles

            // Check timing.
            if (!csaResetRange.Contains(reset) || cdoe < 1)
                return false;

            // Fields are written only after both checks pass, so a false return leaves the
            // instance as it was.
            Init = initCycles;
                SetDelay(delay);
                SetLow(low);
                SetHigh(high);
                SetClocks(clocks);

            CsaInit = setup;
            CsaReset = reset;
            Inj = injCycles;

            NumBursts = bursts;
            NumEdges = edges;
            SetFilterType(filterType);
            CDOEDelay = cdoe; // One of many possibilities.

            RecomputeTimings();

            return true;
        }

        #endregion // Methods

        #region String methods

        /// <summary>
        /// Builds a multi-line summary: the clock in MHz (16 for the default), the counts and
        /// filter, the ADC timing, then the per-burst fields and totals, which are printed as
        /// stored rather than recomputed.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendFormat("MSTCON Clock = {0}MHz", GetClock() / 1e6);
                builder.AppendLine();
            builder.AppendFormat("#Bursts = {0}, #Edges = {1}, {2}, Burst polarity=0x{3:X}", NumBursts, NumEdges, EnumHelper.GetDescription((Enum) GetFilterType()), (ushort) BurstPolarity);
                builder.AppendLine();
            builder.AppendLine("ADC Timing (Cycles):");
                builder.AppendFormat("  Delay = {0}, High = {1}, Low = {2}, Clocks = {3}", GetDelay(), GetHigh(), GetLow(), GetClocks());
                builder.AppendLine();
            builder.AppendLine("Burst/Edge/Line Timing (Cycles):");
                builder.AppendFormat("  Init = {0}, CsaInit = {1}, CsaReset = {2}, CdOeDelay = {3}, Inj = {4}", Init, CsaInit, CsaReset, CDOEDelay, Inj);
                builder.AppendLine();
                builder.AppendFormat("  Burst = {0}", GetBurstCycles());
                builder.AppendLine();
                builder.AppendFormat("  Line = {0}", GetLineCycles());
                builder.AppendLine();
                builder.AppendFormat("  ScanEndWait = {0}", GetScanEndWait());
                builder.AppendLine();

            return builder.ToString();
        }

        #endregion String methods

        #region Validation methods

        /// <summary>
        /// Checks each input against what its register field can hold and the combinations the
        /// tables allow, then re-derives every total and compares. An instance changed through a
        /// property without RecomputeTimings therefore fails here.
        /// </summary>
        public bool IsValid()
        {
            if (NumBursts < 1 || NumBursts > 8)
                return false;

            if (NumEdges != 1 && NumEdges != 2 && NumEdges != 4)
                return false;

            // Only LowPass and BandPass pass; HighPass and Undefined are rejected.
            if (GetFilterType() != SensorFilterType.LowPass && GetFilterType() != SensorFilterType.BandPass)
                return false;

            // BandPass needs 4 or 8 bursts, matching the BandPass rows of the burst option
            // table.
            if (GetFilterType() == SensorFilterType.BandPass && (NumBursts != 4 && NumBursts != 8))
                return false;

            // Timing.
            if (Init < 1 || Init > 64)
                return false;

            if (GetDelay() < 1 || GetDelay() > 32)
                return false;

            if (GetLow() < 1 || GetLow() > 16)
                return false;

            if (GetHigh() < 1 || GetHigh() > 16)
                return false;

            // The clock count must be exactly 11, the value TryConfigure sets.
            if (GetClocks() != 11)
                return false;

            if (!csaResetRange.Contains(CsaReset))
                return false;

            if (!csaInitRange.Contains(CsaInit))
                return false;

            if (!cdoeDelayRange.Contains(CDOEDelay))
                return false;

            if (!injRange.Contains(Inj))
                return false;
            
            // The range 1 to 0x1000000 corresponds to register values 0 to 0xFFFFFF after the
            // plus-one decode.
            if (GetScanEndWait() < 1 || GetScanEndWait() > 0x1000000)
                return false;

            // Calculated.
            if (GetScanWindow() != GetDelay() + (GetHigh() + GetLow()) * GetClocks())
                return false;

            if (GetResetWindow() != GetScanWindow() + CsaReset)
                return false;

            if (GetCsaInitWindow() != CsaInit)
                return false;

            if (GetInjDelay() != (Inj - CDOEDelay))
                return false;

            if (GetBurstCycles() != Init + (GetResetWindow() + GetCsaInitWindow() + (Inj * NumEdges)))
                return false;

            if (GetLineCycles() != GetBurstCycles() * NumBursts)
                return false;

            return true;
        }

        #endregion // Validation methods

        #region Structs

        /// <summary>
        /// Each range is inclusive and equals what its field can encode after the offset: 6 bits
        /// plus 1, 9 bits plus 2, 8 bits plus 1, 9 bits plus 1 and 11 bits plus 1.
        /// </summary>
        public readonly static Range initRange = new Range(1, 64);
        public readonly static Range csaResetRange = new Range(2, 513);
        public readonly static Range csaInitRange = new Range(1, 256);
        public readonly static Range cdoeDelayRange = new Range(1, 512);
        public readonly static Range injRange = new Range(1, 2048);
        
        /// <summary>
        /// Inclusive integer interval; the default arguments make it cover every int.
        /// </summary>
        public struct Range
        {
            public int minimum;
            public int maximum;

            public Range(int minimum = Int32.MinValue, int maximum = Int32.MaxValue)
            {
                this.minimum = minimum;
                this.maximum = maximum;
            }

            /// <summary>
            /// Both ends count as inside, e.g. csaResetRange contains 2 and 513 but not 514.
            /// </summary>
            public bool Contains(int value)
            {
                if (value < minimum)
                    return false;

                if (value > maximum)
                    return false;

                return true;
            }
        }

        #endregion // Structs
    }
}
