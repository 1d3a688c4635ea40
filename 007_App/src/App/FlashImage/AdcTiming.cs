/*
 * Holds the touch frontend's ADC and burst timing in clock cycles and converts it to and from two
 * forms: named entries of a ConfigStore section and the fields of a FrontendRegisters value.
 * Decoding goes through ApplyRegisters and encoding through EncodeRegisters, which undo each
 * other's per-field biases. The inputs (Init, CsaReset, CsaInit, CDOEDelay, Inj, burst and edge
 * counts, and the Delay/Low/High/Clocks values) determine the derived Lead, Hold, Burst and Line.
 * UpdateDerived must recompute those after any input changes, and IsValid rejects a timing whose
 * derived values are stale. TryConfigure and TrySetCsaWindow solve for cycle counts from times in
 * microseconds at the 16 MHz clock.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using App.Sync;
using Capture;
using Control;

namespace App.FlashImage
{
    class AdcTiming
    {
        /// <summary>
        /// Inclusive limits on the timing inputs in cycles; IsValid checks CsaReset, CsaInit,
        /// CDOEDelay and Inj against these, while Init is checked against the literals 1 and 64
        /// rather than InitRange.
        /// </summary>
        public static readonly IntRange InitRange = new IntRange(1, 64);
        public static readonly IntRange CsaResetRange = new IntRange(2, 513);
        public static readonly IntRange CsaInitRange = new IntRange(1, 256);
        public static readonly IntRange CdoeDelayRange = new IntRange(1, 512);
        public static readonly IntRange InjRange = new IntRange(1, 2048);

        /// <summary>
        /// Contains is inclusive at both ends, e.g. CsaResetRange admits 2 and 513 but not 1 or
        /// 514.
        /// </summary>
        public struct IntRange
        {
            public int Min;
            public int Max;

            public IntRange(int min = Int32.MinValue, int max = Int32.MaxValue)
            {
                Min = min;
                Max = max;
            }

            public bool Contains(int value)
            {
                return value >= Min && value <= Max;
            }
        }

        [Obfuscation(Exclude = true)]
        public int NumBursts { get; set; }
        [Obfuscation(Exclude = true)]
        public int NumEdges { get; set; }
        [Obfuscation(Exclude = true)]
        public SensorFilterType FilterType { get; set; }
        [Obfuscation(Exclude = true)]
        public int Init { get; set; }

        /// <summary>
        /// Cycle clock used by every time conversion; it starts at 16 MHz and is changed only by
        /// the copy constructor, which takes the source's value.
        /// </summary>
        private double clockHz = 16e6;
        public double GetClockHz() { return clockHz; }
        private void SetClockHz(double value) { clockHz = value; }

        /// <summary>
        /// The two burst FIR words are carried through unchanged: set in ApplyRegisters, handed
        /// back by EncodeRegisters, never computed here.
        /// </summary>
        private uint burstFir0 = 0x01010101;
        private uint burstFir1 = 0x01010101;

        /// <summary>
        /// delay, low, high and clocks are inputs; lead, hold, csaInitCopy, burst, injDiff and line
        /// are derived by UpdateDerived and compared against their formulas by IsValid.
        /// </summary>
        private int delay;
        private int low;
        private int high;
        private int clocks;
        private int scanEndWait;
        private int lead;
        private int hold;
        private int csaInitCopy;
        private int burst;
        private int injDiff;
        private int line;

        public int GetDelay() { return delay; }
        private void SetDelay(int value) { delay = value; }

        public int GetLow() { return low; }
        private void SetLow(int value) { low = value; }

        public int GetHigh() { return high; }
        private void SetHigh(int value) { high = value; }

        public int GetClocks() { return clocks; }
        private void SetClocks(int value) { clocks = value; }

        public int GetScanEndWait() { return scanEndWait; }
        private void SetScanEndWait(int value) { scanEndWait = value; }

        public int GetLead() { return lead; }
        private void SetLead(int value) { lead = value; }

        public int GetHold() { return hold; }
        private void SetHold(int value) { hold = value; }

        public int GetCsaInitCopy() { return csaInitCopy; }
        private void SetCsaInitCopy(int value) { csaInitCopy = value; }

        public int GetBurst() { return burst; }
        private void SetBurst(int value) { burst = value; }

        public int GetInjDiff() { return injDiff; }
        private void SetInjDiff(int value) { injDiff = value; }

        public int GetLine() { return line; }
        private void SetLine(int value) { line = value; }

        /// <summary>
        /// Private, so instances come only from the two factories or the copy constructor; all
        /// inputs are zero until registers are applied.
        /// </summary>
        private AdcTiming() { }

        /// <summary>
        /// Copies every input field and the clock, then calls UpdateDerived so the copy's derived
        /// values are rebuilt from its own inputs rather than copied.
        /// </summary>
        public AdcTiming(AdcTiming other)
        {
            SetClockHz(other.GetClockHz());
            NumBursts = other.NumBursts;
            NumEdges = other.NumEdges;
            burstFir0 = other.burstFir0;
            burstFir1 = other.burstFir1;
            FilterType = other.FilterType;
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
            UpdateDerived();
        }


        /// <summary>
        /// Maps the edge code to a power of two: 0 gives 1, 1 gives 2, 2 gives 4; a code of 3 or
        /// more throws ArgumentOutOfRangeException, so ApplyRegisters fails on such a register.
        /// </summary>
        private static int DecodeEdgeCount(byte code)
        {
            if (code <= 2)
            {
                return 1 << code;
            }
            throw new ArgumentOutOfRangeException();
        }


        /// <summary>
        /// Divides by the clock and then by unit, so the result is expressed in multiples of unit;
        /// at 16 MHz, 16 cycles with the default 1e-6 give 1.0 (microseconds).
        /// </summary>
        public double CyclesToSeconds(int cycles, double unit = 1E-6)
        {
            return cycles / GetClockHz() / unit;
        }

        /// <summary>
        /// Inverse of CyclesToSeconds, rounded to the nearest cycle: 2.5 microseconds at 16 MHz
        /// gives 40 cycles, and 1.03 gives 16.48, which rounds to 16.
        /// </summary>
        public int SecondsToCycles(double time, double unit = 1E-6)
        {
            return (int)Math.Round(time * GetClockHz() * unit);
        }

        /// <summary>
        /// Snaps a time to a whole number of cycles: 1.03 becomes 16 cycles and comes back as 1.0.
        /// </summary>
        public double QuantizeSeconds(double time, double unit = 1E-6)
        {
            return CyclesToSeconds(SecondsToCycles(time, unit), unit);
        }

        /// <summary>
        /// Goes through the double overload, so any decimal precision beyond double is lost.
        /// </summary>
        public decimal QuantizeSeconds(decimal time, double unit = 1E-6)
        {
            return (decimal)QuantizeSeconds((double)time, unit);
        }


        /// <summary>
        /// Reads the named set from the "Touch Frontend" section through LoadFromDevice.
        /// </summary>
        public static AdcTiming CreateFromDevice(ConfigStore store, string setName)
        {
            AdcTiming timing = new AdcTiming();
            timing.LoadFromDevice(store, "Touch Frontend", setName);
            return timing;
        }

        /// <summary>
        /// Passes the register fields in ApplyRegisters' parameter order: atr as CONFIG0, ats as
        /// CONFIG1, atv as the filter mode, C and c as the two FIR words, att as the clock control
        /// and atu as the scan-end wait; ExportRegisters writes them back with the same mapping.
        /// </summary>
        public static AdcTiming CreateFromRegisters(FrontendRegisters registers)
        {
            AdcTiming timing = new AdcTiming();
            timing.ApplyRegisters(
                registers.atr,
                registers.ats,
                registers.atv,
                registers.C,
                registers.c,
                registers.att,
                registers.atu
            );
            return timing;
        }

        /// <summary>
        /// Reads the seven entries by name and hands them to ApplyRegisters; the names must match
        /// those in SaveToDevice for a save and load to round-trip.
        /// </summary>
        protected void LoadFromDevice(ConfigStore store, String section, String setName)
        {
            uint config0, config1;
            byte filterMode = (byte)store.a(section, setName, "FILTER_MODE", true).b();
            uint adcClkCtrl = (uint)store.a(section, setName, "ADC_CLK_CTRL", true).b();
            config0 = (uint)store.a(section, setName, "CONFIG0", true).b();
            config1 = (uint)store.a(section, setName, "CONFIG1", true).b();
            uint scanEndWaitValue = (uint)store.a(section, setName, "SCAN_END_WAIT", true).b();
            uint fir0 = (uint)store.a(section, setName, "BURST_FIR0", true).b();
            uint fir1 = (uint)store.a(section, setName, "BURST_FIR1", true).b();
            ApplyRegisters(
                config0,
                config1,
                filterMode,
                fir0,
                fir1,
                adcClkCtrl,
                scanEndWaitValue);
        }

        /// <summary>
        /// Sets the input fields from the seven raw values, then runs UpdateDerived. Each field is
        /// the BitField.A result for its register, position and width plus a fixed bias: +1 for
        /// Delay, Low, High, Init, CsaInit, CDOEDelay, Inj and ScanEndWait, +2 for CsaReset, none
        /// for Clocks and NumBursts. EncodeRegisters subtracts the same biases at the same
        /// positions. Any nonzero filter mode maps to BandPass and is re-encoded as 1.
        /// </summary>
        protected void ApplyRegisters(uint config0, uint config1, byte filterMode, uint fir0, uint fir1, uint adcClkCtrl, uint scanEndWaitValue)
        {
            FilterType = (filterMode == 0) ? SensorFilterType.LowPass : SensorFilterType.BandPass;
            burstFir0 = fir0;
            burstFir1 = fir1;
            SetDelay((int)BitField.A(adcClkCtrl, 0, 5) + 1);
            SetLow((int)BitField.A(adcClkCtrl, 12, 4) + 1);
            SetHigh((int)BitField.A(adcClkCtrl, 8, 4) + 1);
            SetClocks((int)BitField.A(adcClkCtrl, 16, 4));
            Init = (int)BitField.A(config0, 0, 6) + 1;
            CsaReset = (int)BitField.A(config0, 16, 9) + 2;
            CsaInit = (int)BitField.A(config0, 8, 8) + 1;
            CDOEDelay = (int)BitField.A(config1, 0, 9) + 1;
            Inj = (int)BitField.A(config1, 12, 11) + 1;
            NumBursts = (int)BitField.A(config1, 28, 4);
            // An edge code above 2 throws here, after the earlier fields are assigned and before
            // UpdateDerived runs.
            byte edgeCode = (byte)BitField.A(config1, 24, 2);
            NumEdges = DecodeEdgeCount(edgeCode);
            SetScanEndWait((int)scanEndWaitValue + 1);
            UpdateDerived();
        }

        /// <summary>
        /// Encodes the current inputs and writes the seven named entries; derived values are not
        /// stored, since loading recomputes them.
        /// </summary>
        public void SaveToDevice(ConfigStore store, String section, String setName)
        {
            uint config0, config1;
            byte filterMode;
            uint adcClkCtrl, scanEndWaitValue, fir0, fir1;
            EncodeRegisters(out config0, out config1, out filterMode, out fir0, out fir1, out adcClkCtrl, out scanEndWaitValue);
            store.a(section, setName, "CONFIG0", true).A(config0);
            store.a(section, setName, "CONFIG1", true).A(config1);
            store.a(section, setName, "FILTER_MODE", true).A(filterMode);
            store.a(section, setName, "ADC_CLK_CTRL", true).A(adcClkCtrl);
            store.a(section, setName, "SCAN_END_WAIT", true).A(scanEndWaitValue);
            store.a(section, setName, "BURST_FIR0", true).A(fir0);
            store.a(section, setName, "BURST_FIR1", true).A(fir1);
        }

        /// <summary>
        /// Writes the encoded values into the caller's struct; its other fields keep whatever they
        /// held.
        /// </summary>
        public void ExportRegisters(ref FrontendRegisters registers)
        {
            uint config0, config1;
            byte filterMode;
            uint adcClkCtrl, scanEndWaitValue, fir0, fir1;
            EncodeRegisters(out config0, out config1, out filterMode, out fir0, out fir1, out adcClkCtrl, out scanEndWaitValue);
            registers.atr = config0;
            registers.ats = config1;
            registers.atv = filterMode;
            registers.C = fir0;
            registers.c = fir1;
            registers.att = adcClkCtrl;
            registers.atu = scanEndWaitValue;
        }

        /// <summary>
        /// Inverse of ApplyRegisters. NumEdges becomes 0 for 1, 1 for 2 and 2 for any other count,
        /// so a count of 3 comes back as 4 after a round trip. Each register starts at zero and
        /// passes through BitField.A once per field, using the position and width ApplyRegisters
        /// reads and the value minus its bias; with TryConfigure's defaults, Delay 2 goes in as 1
        /// and CsaReset 145 as 143.
        /// </summary>
        public void EncodeRegisters(out uint config0, out uint config1, out byte filterMode, out uint fir0, out uint fir1, out uint adcClkCtrl, out uint scanEndWaitValue)
        {
            uint edgeCode;
            if (NumEdges == 1)
                edgeCode = 0;
            else if (NumEdges == 2)
                edgeCode = 1;
            else
                edgeCode = 2;
            filterMode = (byte)((FilterType == SensorFilterType.LowPass) ? 0 : 1);
            fir0 = burstFir0;
            fir1 = burstFir1;
            adcClkCtrl = 0;
            adcClkCtrl = BitField.A(adcClkCtrl, 0, 5, (GetDelay() - 1));
            adcClkCtrl = BitField.A(adcClkCtrl, 12, 4, (GetLow() - 1));
            adcClkCtrl = BitField.A(adcClkCtrl, 8, 4, (GetHigh() - 1));
            adcClkCtrl = BitField.A(adcClkCtrl, 16, 4, GetClocks());
            config0 = 0;
            config0 = BitField.A(config0, 0, 6, Init - 1);
            config0 = BitField.A(config0, 8, 8, CsaInit - 1);
            config0 = BitField.A(config0, 16, 9, CsaReset - 2);
            config1 = 0;
            config1 = BitField.A(config1, 0, 9, CDOEDelay - 1);
            config1 = BitField.A(config1, 12, 11, Inj - 1);
            config1 = BitField.A(config1, 24, 2, edgeCode);
            config1 = BitField.A(config1, 28, 4, NumBursts);
            scanEndWaitValue = (uint)(GetScanEndWait() - 1);
        }

        /// <summary>
        /// Recomputes the derived fields from the inputs and must run after any input change, or
        /// IsValid fails. With TryConfigure's defaults (Delay 2, High 1, Low 8, Clocks 11), Lead is
        /// 2 + 9 * 11 = 101. Hold is Lead + CsaReset, Burst also adds Init, CsaInit and Inj once
        /// per edge, and Line is Burst times NumBursts.
        /// </summary>
        public void UpdateDerived()
        {
            SetLead(GetDelay() + (GetHigh() + GetLow()) * GetClocks());
            SetHold(GetLead() + CsaReset);
            SetCsaInitCopy(CsaInit);
            SetInjDiff(Difference(Inj, CDOEDelay));
            SetBurst(ComputeBurstWindow(Init, (GetLead()), CsaReset, CsaInit, Inj, NumEdges));
            SetLine(GetBurst() * NumBursts);
        }

        /// <summary>
        /// Cycles in one burst: the fixed parts plus one Inj per edge, e.g. 2 + 101 + 145 + 8 + 32
        /// * 2 = 320.
        /// </summary>
        public static int ComputeBurstWindow(int init, int lead, int csaReset, int csaInit, int inj, int edges)
        {
            return init + lead + csaReset + csaInit + inj * edges;
        }

        public static int Difference(int minuend, int subtrahend)
        {
            return minuend - subtrahend;
        }

        /// <summary>
        /// Solves for the CsaReset that makes a burst last burstCycles with Inj set to inj, keeping
        /// Init, CsaInit and Lead. It fails below minCsaReset. Any excess above CsaResetRange.Max
        /// moves into CsaInit, failing if that passes CsaInitRange.Max. Example: Init 2, CsaInit 8,
        /// Lead 101, two edges, inj 32 and 700 cycles give a reset of 525, so it is capped at 513
        /// and CsaInit becomes 20. On failure no field is changed.
        /// </summary>
        public bool TrySetCsaWindow(int burstCycles, int inj, int minCsaReset)
        {
            int csaReset = burstCycles - (Init + CsaInit + (inj * NumEdges)) - GetLead();
            if (csaReset >= minCsaReset)
            {
                int csaInit = CsaInit;
                if (csaReset > CsaResetRange.Max)
                {
                    csaInit += (csaReset - CsaResetRange.Max);
                    if (csaInit > CsaInitRange.Max)
                    {
                        return false;
                    }
                    csaReset = CsaResetRange.Max;
                }
                // UpdateDerived below recomputes Burst from the new parts, which sum to
                // burstCycles in both branches.
                SetBurst(burstCycles);
                Inj = inj;
                CsaReset = csaReset;
                CsaInit = csaInit;
                UpdateDerived();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Largest Inj per edge that still leaves csaReset cycles in a burst of burstCycles,
        /// rounded down: with Init 2, CsaInit 8, Lead 101, a reset of 2 and two edges, 320 cycles
        /// give floor(207 / 2) = 103. NumEdges must already be set.
        /// </summary>
        public int MaxFitCount(int burstCycles, int csaReset)
        {
            return (int)Math.Floor((double)(burstCycles - (Init + CsaInit + csaReset + GetLead())) / NumEdges);
        }

        /// <summary>
        /// Smallest Inj per edge that keeps the reset within CsaResetRange.Max, rounded up and
        /// raised to InjRange.Min: with Init 2, CsaInit 8, Lead 101 and two edges, 700 cycles give
        /// ceil(76 / 2) = 38, while 320 cycles give a negative count and so 1.
        /// </summary>
        public int MinFitCount(int burstCycles)
        {
            int count = (int)Math.Ceiling((double)(burstCycles - (Init + CsaInit + CsaResetRange.Max + GetLead())) / NumEdges);
            if (count < InjRange.Min)
            {
                count = InjRange.Min;
            }
            return count;
        }

        /// <summary>
        /// Replaces every input with fixed defaults (Init 2, Delay 2, Low 8, High 1, Clocks 11,
        /// CsaInit 8) plus the requested counts and filter. The three times are converted with
        /// SecondsToCycles in microseconds, and the reset takes the rest of the burst. Example: 20,
        /// 2 and 1 with two edges give 320, 32 and 16 cycles, a reset of 320 - (2 + 101 + 8 + 64) =
        /// 145 and CDOEDelay 32 - 16 + 1 = 17. No field changes when it returns false.
        /// </summary>
        public bool TryConfigure(int bursts, int edges, SensorFilterType filter, float injTime, float burstTime, float cdoeTime)
        {
            int init = 2;
            int delayCycles = 2;
            int lowCycles = 8;
            int highCycles = 1;
            int clockCount = 11;
            int leadCycles = delayCycles + (lowCycles + highCycles) * clockCount;

            int injCycles = SecondsToCycles(injTime);
            int burstCycles = SecondsToCycles(burstTime);
            int cdoeCycles = SecondsToCycles(cdoeTime);
            int csaInit = 8;
            int csaReset = burstCycles - (init + leadCycles + csaInit + (injCycles * edges));
            // A cdoeTime longer than injTime in cycles makes this value fall below 1, which the
            // check below rejects.
            int cdoeDelay = injCycles - cdoeCycles + 1;

            // The reset must fit CsaResetRange; the other upper limits are left to IsValid.
            if (!CsaResetRange.Contains(csaReset) || cdoeDelay < 1)
                return false;

            Init = init;
            SetDelay(delayCycles);
            SetLow(lowCycles);
            SetHigh(highCycles);
            SetClocks(clockCount);
            CsaInit = csaInit;
            CsaReset = csaReset;
            Inj = injCycles;
            NumBursts = bursts;
            NumEdges = edges;
            FilterType = filter;
            CDOEDelay = cdoeDelay;
            UpdateDerived();
            return true;
        }

        /// <summary>
        /// Multi-line summary of the timing in cycles, with the clock shown in MHz, e.g. 16 for
        /// 16e6.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("MSTCON Clock = {0}MHz", GetClockHz() / 1E6);
            sb.AppendLine();
            sb.AppendFormat("#Bursts = {0}, #Edges = {1}, {2}", NumBursts, NumEdges, EnumExtensions.GetDescription(FilterType));
            sb.AppendLine();
            sb.AppendLine("ADC Timing (Cycles):");
            sb.AppendFormat("  Delay = {0}, High = {1}, Low = {2}, Clocks = {3}", GetDelay(), GetHigh(), GetLow(), GetClocks());
            sb.AppendLine();
            sb.AppendLine("Burst/Edge/Line Timing (Cycles):");
            sb.AppendFormat("  Init = {0}, CsaInit = {1}, CsaReset = {2}, CdOeDelay = {3}, Inj = {4}", Init, CsaInit, CsaReset, CDOEDelay, Inj);
            sb.AppendLine();
            sb.AppendFormat("  Burst = {0}", GetBurst());
            sb.AppendLine();
            sb.AppendFormat("  Line = {0}", GetLine());
            sb.AppendLine();
            sb.AppendFormat("  ScanEndWait = {0}", GetScanEndWait());
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Checks each input against its limits, then recomputes every derived value and compares
        /// it with the stored one. A timing whose inputs were changed through the public properties
        /// without UpdateDerived therefore fails here. BandPass is accepted only with 4 or 8
        /// bursts, and Clocks must be exactly 11.
        /// </summary>
        public bool IsValid()
        {
            if (NumBursts < 1 || NumBursts > 8)
            {
                return false;
            }
            if (NumEdges != 1 && NumEdges != 2 && NumEdges != 4)
            {
                return false;
            }
            if (FilterType != SensorFilterType.LowPass && FilterType != SensorFilterType.BandPass)
            {
                return false;
            }
            if (FilterType == SensorFilterType.BandPass && NumBursts != 4 && NumBursts != 8)
            {
                return false;
            }
            if (Init < 1 || Init > 64)
            {
                return false;
            }
            if (GetDelay() < 1 || GetDelay() > 32)
            {
                return false;
            }
            if (GetLow() < 1 || GetLow() > 16)
            {
                return false;
            }
            if (GetHigh() < 1 || GetHigh() > 16)
            {
                return false;
            }
            if (GetClocks() != 11)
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
            if (GetScanEndWait() < 1 || GetScanEndWait() > 16777216)
            {
                return false;
            }
            if (GetLead() != GetDelay() + (GetHigh() + GetLow()) * GetClocks())
            {
                return false;
            }
            if (GetHold() != GetLead() + CsaReset)
            {
                return false;
            }
            if (GetCsaInitCopy() != CsaInit)
            {
                return false;
            }
            if (GetInjDiff() != (Inj - CDOEDelay))
            {
                return false;
            }
            if (GetBurst() != (Init + GetHold() + GetCsaInitCopy() + (Inj * NumEdges)))
            {
                return false;
            }
            if (GetLine() != (GetBurst() * NumBursts))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Public inputs that feed UpdateDerived; setting them directly leaves Hold, Burst, Line
        /// and InjDiff stale until UpdateDerived is called.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int CsaReset { get; set; }
        [Obfuscation(Exclude = true)]
        public int CsaInit { get; set; }
        [Obfuscation(Exclude = true)]
        public int CDOEDelay { get; set; }
        [Obfuscation(Exclude = true)]
        public int Inj { get; set; }

    }
}
