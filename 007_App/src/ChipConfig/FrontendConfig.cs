/*
 * Models the timing and gain settings of each touch frontend set, converting between packed
 * register words and values counted in clock cycles. BurstTiming unpacks the CONFIG0, CONFIG1,
 * ADC_CLK_CTRL, BURST_POL, SCAN_END_WAIT and two FIR words, either from "Touch Frontend" nodes of
 * a config store or from a FrontendRegisterSet. It keeps the values as cycle counts, recomputes
 * the derived totals from them, and repacks them on write. FrontendConfig pairs one BurstTiming
 * with four gain and filter values per "Set N", and HoppingConfig reads and writes a count of such
 * sets. Setters and ConfigureFromFrequencies do not enforce every range, so IsValid is the gate
 * before writing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace ChipConfig
{
    /// <summary>
    /// Holds one set's burst timing, with every duration in clock cycles. Primary fields come from
    /// registers or ConfigureFromFrequencies, and derived totals (ADC, line base, burst, line) are
    /// rebuilt by RecomputeDerived. Any code that changes a primary field must call
    /// RecomputeDerived afterwards, or IsValid will reject the object.
    /// </summary>
    internal class BurstTiming
    {
        /// <summary>
        /// The clock rate used by every cycle/time conversion. No public setter exists and the copy
        /// constructor copies it, so every instance keeps this 16 MHz default.
        /// </summary>
        private double clockHz = 16000000.0;
        /// <summary>
        /// Each byte of both FIR words starts at 1. Neither FIR word is interpreted here: it is
        /// read from the registers, copied and written back unchanged.
        /// </summary>
        private uint burstFir0 = (byte)(1) | (uint)(1 << 8) | (uint)(1 << 16) | (uint)(1 << 24),
                                burstFir1 = (byte)(1) | (uint)(1 << 8) | (uint)(1 << 16) | (uint)(1 << 24);

        /// <summary>
        /// The ADC clock fields are stored as register field plus one, except clocks, which is
        /// stored raw. ADC cycles are delay + (low + high) * clocks.
        /// </summary>
        private int delay;
        private int high;
        private int low;
        private int clocks;
        private int scanEndWait;
        private int adcCycles;
        /// <summary>
        /// The fields from here down are derived. They are set only through RecomputeDerived and
        /// TrySetLineTiming, and IsValid checks them against the primary fields.
        /// </summary>
        private int lineBase;
        private int csaInitTotal;
        private int burstCycles;
        private int cdoeTotal;
        private int lineCycles;

        public double GetClockHz() { return clockHz; }
        private void SetClockHz(double value) { clockHz = value; }

        /// <summary>
        /// The burst count comes from the top 4 bits of CONFIG1. IsValid accepts 1 to 8, and
        /// BandPass needs 4 or 8.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int NumBursts { get; set; }
        
        /// <summary>
        /// The edge count is 1, 2 or 4, stored in CONFIG1 bits 24-25 as a code that EdgesFromCode
        /// turns into 1 &lt;&lt; code.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public int NumEdges { get; set; }

        /// <summary>
        /// The stored enum is the BURST_POL register value. The filter type is derived from it
        /// through GetFilterType and SetFilterType.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public MagicCode BurstPolarity { get; set; }

        [Obfuscation(Exclude = true)]
        public int Init { get; set; }

        public int GetDelay() { return delay; }
        private void SetDelay(int value) { delay = value; }

        public int GetHigh() { return high; }
        private void SetHigh(int value) { high = value; }

        public int GetLow() { return low; }
        private void SetLow(int value) { low = value; }

        public int GetClocks() { return clocks; }
        private void SetClocks(int value) { clocks = value; }

        [Obfuscation(Exclude = true)]
        public int CsaReset { get; set; }

        [Obfuscation(Exclude = true)]
        public int CsaInit { get; set; }

        [Obfuscation(Exclude = true)]
        public int CDOEDelay { get; set; }

        [Obfuscation(Exclude = true)]
        public int Inj { get; set; }

        public int GetScanEndWait() { return scanEndWait; }
        private void SetScanEndWait(int value) { scanEndWait = value; }

        public int GetAdcCycles() { return adcCycles; }
        private void SetAdcCycles(int value) { adcCycles = value; }

        public int GetLineBase() { return lineBase; }
        private void SetLineBase(int value) { lineBase = value; }

        public int GetCsaInitTotal() { return csaInitTotal; }
        private void SetCsaInitTotal(int value) { csaInitTotal = value; }

        public int GetBurstCycles() { return burstCycles; }
        private void SetBurstCycles(int value) { burstCycles = value; }

        public int GetCdoeTotal() { return cdoeTotal; }
        private void SetCdoeTotal(int value) { cdoeTotal = value; }

        public int GetLineCycles() { return lineCycles; }
        private void SetLineCycles(int value) { lineCycles = value; }

        /// <summary>
        /// Inclusive cycle ranges that match the register field widths plus their offsets. For
        /// example, CsaReset is a 9-bit field plus 2, giving 2 to 513, and Inj is an 11-bit field
        /// plus 1, giving 1 to 2048.
        /// </summary>
        public static readonly Range InitRange = new Range(1, 64);
        public static readonly Range CsaResetRange = new Range(2, 513);
        public static readonly Range CsaInitRange = new Range(1, 256);
        public static readonly Range CdoeRange = new Range(1, 512);
        public static readonly Range InjRange = new Range(1, 2048);

        /// <summary>
        /// An inclusive integer interval. The constructor's defaults cover all int values, so
        /// Contains then returns true for any input.
        /// </summary>
        public struct Range
        {
            public int Min, Max;

            public Range(int min = int.MinValue, int max = int.MaxValue)
            {
                Min = min;
                Max = max;
            }
            public bool Contains(int value)
            {
                return value >= Min && value <= Max;
            }
        }

        /// <summary>
        /// Instances with no data come only from the static loaders, which fill every field through
        /// ApplyRegisters before returning.
        /// </summary>
        private BurstTiming() { }
        /// <summary>
        /// Copies only the primary values and FIR words, then rebuilds the derived totals from
        /// them, so a copy is consistent even if the source's derived fields were stale.
        /// </summary>
        public BurstTiming(BurstTiming other)
        {
            SetClockHz(other.GetClockHz());
            NumBursts = other.NumBursts;
            NumEdges = other.NumEdges;
            burstFir0 = other.burstFir0;
            burstFir1 = other.burstFir1;
            BurstPolarity = other.BurstPolarity;
            Init = other.Init;
            SetDelay(other.GetDelay());
            SetHigh(other.GetHigh());
            SetLow(other.GetLow());
            SetClocks(other.GetClocks());
            CsaReset = other.CsaReset;
            CsaInit = other.CsaInit;
            CDOEDelay = other.CDOEDelay;
            Inj = other.Inj;
            SetScanEndWait(other.GetScanEndWait());
            RecomputeDerived();
        }

        /// <summary>
        /// Maps the stored polarity back to a filter type. Any value other than the three known
        /// patterns gives Undefined, which IsValid rejects.
        /// </summary>
        public FilterType GetFilterType()
        {
            switch (BurstPolarity)
            {
                case MagicCode.Pattern1:
                    return FilterType.BandPass;
                case MagicCode.Pattern2:
                    return FilterType.HighPass;
                case MagicCode.Max:
                    return FilterType.LowPass;
                default:
                    return FilterType.Undefined;
            }
        }

        /// <summary>
        /// Only LowPass, BandPass and HighPass have a polarity pattern. Undefined or any other
        /// value throws, leaving BurstPolarity unchanged.
        /// </summary>
        public void SetFilterType(FilterType filtertype)
        {
            switch (filtertype)
            {
                case FilterType.LowPass:
                    BurstPolarity = MagicCode.Max;
                    break;
                case FilterType.BandPass:
                    BurstPolarity = MagicCode.Pattern1;
                    break;
                case FilterType.HighPass:
                    BurstPolarity = MagicCode.Pattern2;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Invalid filter type.");
            }
        }

        /// <summary>
        /// A register code of 0, 1 or 2 gives 1, 2 or 4 edges. Code 3 throws, so a device holding 3
        /// in that field cannot be loaded.
        /// </summary>
        private static int EdgesFromCode(byte code)
        {
            if (code >= 3)
                throw new ArgumentOutOfRangeException();
            return 1 << code;
        }
        
        /// <summary>
        /// Cycles are divided by the clock and then by the scale. For example, 160 cycles at 16 MHz
        /// with the default 1e-6 scale gives 160 / 16e6 / 1e-6 = 10 µs.
        /// </summary>
        public double CyclesToTime(int cycles, double tScl = 1.0E-6)
        {
            double d = (cycles / GetClockHz()) / tScl;
            return d;
        }

        /// <summary>
        /// This is the inverse of CyclesToTime, rounded to the nearest cycle. For example, 10 µs
        /// gives 10 * 16e6 * 1e-6 = 160 cycles.
        /// </summary>
        public int TimeToCycles(double time, double tscl = 1E-06)
        {
            return (int)Math.Round(time * GetClockHz() * tscl);
        }

        /// <summary>
        /// Snaps a time to the cycle grid. For example, 10.03 µs becomes 160.48 cycles, which
        /// rounds to 160, which is 10.0 µs.
        /// </summary>
        public double QuantizeTime(double a1, double tScl = 1E-06)
        {
            return CyclesToTime(TimeToCycles(a1, tScl), tScl);
        }
        /// <summary>
        /// The decimal value passes through double, so the result carries double precision rather
        /// than decimal precision.
        /// </summary>
        public decimal QuantizeTimeDecimal(decimal a1, double tScl = 1E-06)
        {
            return (decimal)QuantizeTime((double)a1, tScl);
        }

        /// <summary>
        /// Reads this set's registers from the "Touch Frontend" subtree of the store, using the
        /// given set node name.
        /// </summary>
        public static BurstTiming LoadFromBus(global::Control.ConfigStore node, string setNodeName)
        {
            BurstTiming firmware = new BurstTiming();
            firmware.ReadRegisters(node, "Touch Frontend", setNodeName);
            return firmware;
        }

        /// <summary>
        /// Builds the object from an in-memory register set, using the same decoding as a device
        /// read.
        /// </summary>
        public static BurstTiming FromRawSettings(FrontendRegisterSet set)
        {
            BurstTiming firmware = new BurstTiming();
            firmware.ApplyRegisters(set.Config0, set.Config1, (ushort)set.BurstPolarity, set.BurstFir0, set.BurstFir1, set.AdcClockCtrl, set.ScanEndWait);
            return firmware;
        }

        /// <summary>
        /// Looks up the seven register nodes of one set and hands their values to ApplyRegisters.
        /// The lookups run before any field is assigned, so a failing lookup or cast leaves nothing
        /// half-built.
        /// </summary>
        protected void ReadRegisters(global::Control.ConfigStore node, string rootvis, string setNodeName)
        {
            uint scanInitConfig0, scanInitConfig1;

            uint num = (uint)node.FindNode(rootvis, setNodeName, "BURST_POL", true).GetValue();
            uint num2 = (uint)node.FindNode(rootvis, setNodeName, "ADC_CLK_CTRL", true).GetValue();

            scanInitConfig0 = (uint)node.FindNode(rootvis, setNodeName, "CONFIG0", true).GetValue();
            scanInitConfig1 = (uint)node.FindNode(rootvis, setNodeName, "CONFIG1", true).GetValue();
            uint num5 = (uint)node.FindNode(rootvis, setNodeName, "SCAN_END_WAIT", true).GetValue();
            uint num6 = (uint)node.FindNode(rootvis, setNodeName, "BURST_FIR0", true).GetValue();
            uint num7 = (uint)node.FindNode(rootvis, setNodeName, "BURST_FIR1", true).GetValue();

            ApplyRegisters(scanInitConfig0, scanInitConfig1, num, num6, num7, num2, num5);
        }
        /// <summary>
        /// Unpacks the register words into cycle fields, in the order value, bit offset, width.
        /// Most fields store count minus one, and CsaReset stores count minus two, so a raw zero
        /// means one cycle (or two for CsaReset). The derived totals are rebuilt at the end.
        /// </summary>
        protected void ApplyRegisters(uint scanInitConfig0, uint scanInitConfig1, uint burstPolaity, uint timingRegister0, uint timingRegister1, uint adcClockCtrl, uint scanEndWait)
        {
            BurstPolarity = (MagicCode)(ushort)burstPolaity;
            burstFir0 = timingRegister0;
            burstFir1 = timingRegister1;
            SetDelay((int)global::Capture.BitField.GetBits(adcClockCtrl, 0, 5) + 1);
            SetHigh((int)global::Capture.BitField.GetBits(adcClockCtrl, 12, 4) + 1);
            SetLow((int)global::Capture.BitField.GetBits(adcClockCtrl, 8, 4) + 1);
            SetClocks((int)global::Capture.BitField.GetBits(adcClockCtrl, 16, 4));
            Init = (int)global::Capture.BitField.GetBits(scanInitConfig0, 0, 6) + 1;
            // The CsaReset field occupies bits 16-24 of CONFIG0, and the 2 is added back here.
            CsaReset = (int)global::Capture.BitField.GetBits(scanInitConfig0, 16, 9) + 2;
            CsaInit = (int)global::Capture.BitField.GetBits(scanInitConfig0, 8, 8) + 1;
            CDOEDelay = (int)global::Capture.BitField.GetBits(scanInitConfig1, 0, 9) + 1;
            Inj = (int)global::Capture.BitField.GetBits(scanInitConfig1, 12, 11) + 1;
            // NumBursts is stored without an offset, so a raw 0 gives 0 bursts, which IsValid
            // rejects.
            NumBursts = (int)global::Capture.BitField.GetBits(scanInitConfig1, 28, 4);
            byte num = (byte)global::Capture.BitField.GetBits(scanInitConfig1, 24, 2);
            NumEdges = EdgesFromCode(num);
            // The register holds the wait minus one. IsValid allows up to 16777216, which is a
            // 24-bit field of all ones plus one.
            SetScanEndWait((int)scanEndWait + 1);
            RecomputeDerived();
        }

        /// <summary>
        /// Packs the current fields and writes all seven register nodes of the named set, without
        /// checking validity first.
        /// </summary>
        public void WriteRegisters(global::Control.ConfigStore node, string rootvis, string setNodeName)
        {
            uint scanInitConfig0, scanInitConfig1, burstPolarity, timingRegister0, timingRegister1, adcClockCtrl, scanEndWait;

            EncodeRegisters(out scanInitConfig0, out scanInitConfig1, out burstPolarity, out timingRegister0, out timingRegister1, out adcClockCtrl, out scanEndWait);
            node.FindNode(rootvis, setNodeName, "CONFIG0", true).SetValue((long)scanInitConfig0);
            node.FindNode(rootvis, setNodeName, "CONFIG1", true).SetValue((long)scanInitConfig1);
            node.FindNode(rootvis, setNodeName, "BURST_POL", true).SetValue((long)burstPolarity);
            node.FindNode(rootvis, setNodeName, "ADC_CLK_CTRL", true).SetValue((long)adcClockCtrl);
            node.FindNode(rootvis, setNodeName, "SCAN_END_WAIT", true).SetValue((long)scanEndWait);
            node.FindNode(rootvis, setNodeName, "BURST_FIR0", true).SetValue((long)timingRegister0);
            node.FindNode(rootvis, setNodeName, "BURST_FIR1", true).SetValue((long)timingRegister1);
        }

        /// <summary>
        /// Fills the register fields of a caller-owned set in place, leaving its gain and filter
        /// fields for FrontendConfig to set.
        /// </summary>
        public void ToRawSettings(ref FrontendRegisterSet set)
        {
            uint rawdata, configReg1, configReg2, timingReg1, timingReg2, adcClockCtrl, scanEndWait;
            EncodeRegisters(out rawdata, out configReg1, out configReg2, out timingReg1, out timingReg2, out adcClockCtrl, out scanEndWait);
            set.Config0 = rawdata;
            set.Config1 = configReg1;
            set.BurstPolarity = (MagicCode)(ushort)configReg2;
            set.BurstFir0 = timingReg1;
            set.BurstFir1 = timingReg2;
            set.AdcClockCtrl = adcClockCtrl;
            set.ScanEndWait = scanEndWait;
        }
        /// <summary>
        /// This is the exact inverse of ApplyRegisters, subtracting the same offsets. The first out
        /// word is CONFIG0, the second is CONFIG1 and the third is BURST_POL, whatever the
        /// parameter names suggest. Values too large for their field depend on BitField.SetBits, so
        /// range checking belongs in IsValid before this runs.
        /// </summary>
        public void EncodeRegisters(out uint SCANINITRAWDATA, out uint SCANINITCONFIG0, out uint BURSTPOLARITY, out uint BURSTFIR0, out uint BURSTFIR1, out uint ADCCLKCTRL, out uint SCANENDWAIT)
        {
            uint edgeCode;
            // The edge count becomes its 2-bit code. Any count other than 1 or 2, including 4,
            // encodes as 2.
            if (NumEdges == 1)
                edgeCode = 0;
            else if (NumEdges == 2)
                edgeCode = 1;
            else
                edgeCode = 2;
            BURSTPOLARITY = (ushort)BurstPolarity;
            BURSTFIR0 = burstFir0;
            BURSTFIR1 = burstFir1;
            ADCCLKCTRL = 0;
            ADCCLKCTRL = global::Capture.BitField.SetBits(ADCCLKCTRL, 0, 5, GetDelay() - 1);
            ADCCLKCTRL = global::Capture.BitField.SetBits(ADCCLKCTRL, 12, 4, GetHigh() - 1);
            ADCCLKCTRL = global::Capture.BitField.SetBits(ADCCLKCTRL, 8, 4, GetLow() - 1);
            ADCCLKCTRL = global::Capture.BitField.SetBits(ADCCLKCTRL, 16, 4, GetClocks());
            SCANINITRAWDATA = 0;
            SCANINITRAWDATA = global::Capture.BitField.SetBits(SCANINITRAWDATA, 0, 6, Init - 1);
            SCANINITRAWDATA = global::Capture.BitField.SetBits(SCANINITRAWDATA, 8, 8, CsaInit - 1);
            SCANINITRAWDATA = global::Capture.BitField.SetBits(SCANINITRAWDATA, 16, 9, CsaReset - 2);
            SCANINITCONFIG0 = 0;
            SCANINITCONFIG0 = global::Capture.BitField.SetBits(SCANINITCONFIG0, 0, 9, CDOEDelay - 1);
            SCANINITCONFIG0 = global::Capture.BitField.SetBits(SCANINITCONFIG0, 12, 11, Inj - 1);
            SCANINITCONFIG0 = global::Capture.BitField.SetBits(SCANINITCONFIG0, 24, 2, edgeCode);
            SCANINITCONFIG0 = global::Capture.BitField.SetBits(SCANINITCONFIG0, 28, 4, NumBursts);
            SCANENDWAIT = (uint)(GetScanEndWait() - 1);
        }
        
        /// <summary>
        /// Rebuilds every derived total from the primary fields. It must run after any change to
        /// Delay, High, Low, Clocks, Init, CsaReset, CsaInit, Inj, CDOEDelay, NumEdges or
        /// NumBursts. With Delay 2, Low 1, High 8 and Clocks 11, ADC cycles = 2 + 9 * 11 = 101.
        /// </summary>
        public void RecomputeDerived()
        {
            SetAdcCycles(GetDelay() + (GetLow() + GetHigh()) * GetClocks());
            SetLineBase(GetAdcCycles() + CsaReset);
            SetCsaInitTotal(CsaInit);
            SetCdoeTotal(Difference(Inj, CDOEDelay));
            SetBurstCycles(ComputeBurstSum(Init, GetAdcCycles(), CsaReset, CsaInit, Inj, NumEdges));
            SetLineCycles(GetBurstCycles() * NumBursts);
        }
        /// <summary>
        /// The burst total is Init + ADC + CsaReset + CsaInit + Inj * edges. IsValid checks the
        /// same sum.
        /// </summary>
        public static int ComputeBurstSum(int a, int b, int c, int d, int e, int edges)
        {
            int sum = a + b + c + d + e * edges;
            return sum;
        }

        public static int Difference(int ab, int ac)
        {
            return ab - ac;
        }

        /// <summary>
        /// Chooses CsaReset so that one burst lasts Ns cycles with an Inj of op. Any excess above
        /// 513 is moved into CsaInit, and the method fails if that exceeds 256. For example, with
        /// Init 2, CsaInit 8, ADC 101, 2 edges, op 16 and Ns 700, it needs 557, so CsaReset becomes
        /// 513 and CsaInit becomes 52.
        /// </summary>
        public bool TrySetLineTiming(int Ns, int op, int MinTscn)
        {
            int num = Ns - (Init + CsaInit + op * NumEdges) - GetAdcCycles();
            // MinTscn is the only lower bound applied to the computed CsaReset. Fields are changed
            // only after both checks pass, so a false result leaves the object untouched.
            if (num < MinTscn) { return false; }
            int num2 = CsaInit;
            if (num > CsaResetRange.Max)
            {
                num2 += num - CsaResetRange.Max;
                if (num2 > CsaInitRange.Max) { return false; }
                num = CsaResetRange.Max;
            }
            SetBurstCycles(Ns);
            Inj = op;
            CsaReset = num;
            CsaInit = num2;
            RecomputeDerived();
            return true;
        }

        /// <summary>
        /// Returns floor((Tc - Init - CsaInit - op - ADC) / NumEdges). CsaReset is not subtracted,
        /// and a negative remainder gives a negative result.
        /// </summary>
        public int ComputeMaxEdges(int Tc, int op)
        {
            int num = (int)Math.Floor((double)(Tc - (Init + CsaInit + op + GetAdcCycles())) / (double)NumEdges);
            return num;
        }

        /// <summary>
        /// Returns the smallest Inj that keeps CsaReset within 513 for a burst of Tc cycles, but
        /// never less than 1. For example, with Tc 700, Init 2, CsaInit 8, ADC 101 and 2 edges, it
        /// gives ceil(76 / 2) = 38.
        /// </summary>
        public int ComputeMinInjection(int Tc)
        {
            int num = (int)Math.Ceiling((double)(Tc - (Init + CsaInit + CsaResetRange.Max + GetAdcCycles())) / (double)NumEdges);
            if (num < InjRange.Min) { num = InjRange.Min; }
            return num;
        }

        /// <summary>
        /// Builds a whole timing from fixed ADC and init constants plus three times in µs. ad
        /// becomes Inj, ae is the target burst length, and CsaReset fills the remainder. For
        /// example, with ad 1, ae 20, af 0.5 and 2 edges, Inj is 16, CsaReset is 320 - (2 + 101 + 8
        /// + 32) = 177, and CDOEDelay is 16 - 8 + 1 = 9.
        /// </summary>
        public bool ConfigureFromFrequencies(int aa, int ab, FilterType ac, float ad, float ae, float af)
        {
            int ag = 2;
            int ah = 2;
            int ai = 8;
            int aj = 1;
            int ak = 11;
            // This is the ADC cycle count for the constants above: 2 + (8 + 1) * 11 = 101. It
            // matches what RecomputeDerived will compute from Delay, High, Low and Clocks.
            int al = ah + (ai + aj) * ak;
            int am = TimeToCycles(ad, 1E-06);
            int ar = TimeToCycles(ae, 1E-06);
            int an = TimeToCycles(af, 1E-06);
            int ao = 8;
            int ap = ar - (ag + al + ao + am * ab);
            int aq = am - an + 1;
            // Only these two conditions are checked. Inj can be out of range, so callers still
            // need IsValid.
            if (!CsaResetRange.Contains(ap) || aq < 1) { return false; }
            // Fields are assigned only after the checks pass. SetFilterType can still throw
            // part-way for an unsupported filter, after some fields are already set.
            Init = ag;
            SetDelay(ah);
            SetHigh(ai);
            SetLow(aj);
            SetClocks(ak);
            CsaInit = ao;
            CsaReset = ap;
            Inj = am;
            NumBursts = aa;
            NumEdges = ab;
            SetFilterType(ac);
            CDOEDelay = aq;
            RecomputeDerived();
            return true;
        }
        /// <summary>
        /// Produces a multi-line summary for display. It is not parsed anywhere here.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("MSTCON Clock = {0}MHz", GetClockHz() / 1000000.0);
            sb.AppendLine();
            sb.AppendFormat("#Bursts = {0}, #Edges = {1}, {2}, Burst polarity=0x{3:X}", NumBursts, NumEdges, global::Capture.EnumExtensions.GetDescription(GetFilterType()), (ushort)BurstPolarity);
            sb.AppendLine();
            sb.AppendLine("ADC Timing (Cycles):");
            sb.AppendFormat("  Delay = {0}, High = {1}, Low = {2}, Clocks = {3}", GetDelay(), GetLow(), GetHigh(), GetClocks());
            sb.AppendLine();
            sb.AppendLine("Burst/Edge/Line Timing (Cycles):");
            sb.AppendFormat("  Init = {0}, CsaInit = {1}, CsaReset = {2}, CdOeDelay = {3}, Inj = {4}", Init, CsaInit, CsaReset, CDOEDelay, Inj);
            sb.AppendLine();
            sb.AppendFormat("  Burst = {0}", GetBurstCycles());
            sb.AppendLine();
            sb.AppendFormat("  Line = {0}", GetLineCycles());
            sb.AppendLine();
            sb.AppendFormat("  ScanEndWait = {0}", GetScanEndWait());
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Checks each primary field against its register range and the combinations the device
        /// accepts: BurstPolarity must be LowPass or BandPass, BandPass needs 4 or 8 bursts, and
        /// Clocks must be exactly 11. It then checks that every derived total equals a fresh
        /// recomputation, which catches property edits made without calling RecomputeDerived.
        /// </summary>
        public bool IsValid()
        {
            if (NumBursts < 1 || NumBursts > 8) { return false; }
            if (NumEdges != 1 && NumEdges != 2 && NumEdges != 4) { return false; }
            FilterType tt = GetFilterType();
            if (tt != FilterType.LowPass && tt != FilterType.BandPass) { return false; }
            if (GetFilterType() == FilterType.BandPass && NumBursts != 4 && NumBursts != 8) { return false; }
            if (Init < 1 || Init > 64) { return false; }
            if (GetDelay() < 1 || GetDelay() > 32) { return false; }
            if (GetHigh() < 1 || GetHigh() > 16) { return false; }
            if (GetLow() < 1 || GetLow() > 16) { return false; }
            if (GetClocks() != 11) { return false; }
            if (!CsaResetRange.Contains(CsaReset)) { return false; }
            if (!CsaInitRange.Contains(CsaInit)) { return false; }
            if (!CdoeRange.Contains(CDOEDelay)) { return false; }
            if (!InjRange.Contains(Inj)) { return false; }
            if (GetScanEndWait() < 1 || GetScanEndWait() > 16777216) { return false; }
            if (GetAdcCycles() != GetDelay() + (GetLow() + GetHigh()) * GetClocks()) { return false; }
            if (GetLineBase() != GetAdcCycles() + CsaReset) { return false; }
            if (GetCsaInitTotal() != CsaInit) { return false; }
            if (GetCdoeTotal() != Inj - CDOEDelay) { return false; }
            if (GetBurstCycles() != Init + GetLineBase() + GetCsaInitTotal() + Inj * NumEdges) { return false; }
            if (GetLineCycles() != GetBurstCycles() * NumBursts) { return false; }
            return true;
        }
    }

    /// <summary>
    /// All frontend settings of one hopping set: the burst timing plus CSA feedback, shaper gain,
    /// CSA low-pass and TCOP gain values.
    /// </summary>
    internal class FrontendConfig
    {
        /// <summary>
        /// Owned by this instance. The copy constructor builds a separate BurstTiming, so changing
        /// one copy's timing does not affect the other.
        /// </summary>
        public BurstTiming burst;

        /// <summary>
        /// Offered burst/edge/filter combinations. BandPass appears only with 4 or 8 bursts,
        /// matching IsValid. IsSelected marks the 8 entries GetModeOptions returns by default.
        /// </summary>
        public static readonly BurstMode[] BurstModes = new BurstMode[]
        {
            new BurstMode(1, 4, FilterType.LowPass, false),
            new BurstMode(1, 2, FilterType.LowPass, false),
            new BurstMode(1, 1, FilterType.LowPass, false),
            new BurstMode(2, 4, FilterType.LowPass, true),
            new BurstMode(2, 2, FilterType.LowPass, true),
            new BurstMode(2, 1, FilterType.LowPass, false),
            new BurstMode(3, 4, FilterType.LowPass, true),
            new BurstMode(3, 2, FilterType.LowPass, true),
            new BurstMode(3, 1, FilterType.LowPass, false),
            new BurstMode(4, 4, FilterType.LowPass, true),
            new BurstMode(4, 4, FilterType.BandPass, true),
            new BurstMode(4, 2, FilterType.LowPass, true),
            new BurstMode(4, 2, FilterType.BandPass, true),
            new BurstMode(4, 1, FilterType.LowPass, false),
            new BurstMode(4, 1, FilterType.BandPass, false),
            new BurstMode(5, 4, FilterType.LowPass, false),
            new BurstMode(5, 2, FilterType.LowPass, false),
            new BurstMode(5, 1, FilterType.LowPass, false),
            new BurstMode(6, 4, FilterType.LowPass, false),
            new BurstMode(6, 2, FilterType.LowPass, false),
            new BurstMode(6, 1, FilterType.LowPass, false),
            new BurstMode(7, 4, FilterType.LowPass, false),
            new BurstMode(7, 2, FilterType.LowPass, false),
            new BurstMode(7, 1, FilterType.LowPass, false),
            new BurstMode(8, 4, FilterType.LowPass, false),
            new BurstMode(8, 4, FilterType.BandPass, false),
            new BurstMode(8, 2, FilterType.LowPass, false),
            new BurstMode(8, 2, FilterType.BandPass, false),
            new BurstMode(8, 1, FilterType.LowPass, false),
            new BurstMode(8, 1, FilterType.BandPass, false)
        };

        /// <summary>
        /// A linear search that returns the first entry matching all three values, or null when
        /// none matches.
        /// </summary>
        public static BurstMode FindBurstMode(int bursts, int edges, FilterType filter)
        {
            foreach (BurstMode af in BurstModes)
            {
                if (af.Bursts == bursts && af.Edges == edges && af.Filter == filter)
                {
                    return af;
                }
            }
            return null;
        }

        /// <summary>
        /// Gain steps by 3-bit code, with even codes listed before odd ones. Each gain equals
        /// GainValues at the same code.
        /// </summary>
        public static readonly GainStep[] GainSteps = new GainStep[]
        {
            new GainStep(0, 0.1875),
            new GainStep(2, 0.375),
            new GainStep(4, 0.5625),
            new GainStep(6, 0.75),
            new GainStep(1, 0.20625000000000002),
            new GainStep(3, 0.41250000000000003),
            new GainStep(5, 0.61875),
            new GainStep(7, 0.8250000000000001)
        };

        /// <summary>
        /// Returns the step for the code, or the code 0 step when no entry matches, so callers
        /// never get null.
        /// </summary>
        public static GainStep FindGainStep(byte ab)
        {
            foreach (GainStep asd in GainSteps)
            {
                if (asd.Code == ab)
                {
                    return asd;
                }
            }

            return GainSteps[0];
        }

        /// <summary>
        /// Indexed directly by code. For example, code 5 gives 0.61875, the same as GainSteps' code
        /// 5 entry.
        /// </summary>
        public static readonly double[] GainValues = new double[]
        {
            0.1875,
            0.20625000000000002,
            0.375,
            0.41250000000000003,
            0.5625,
            0.61875,
            0.75,
            0.8250000000000001
        };
        /// <summary>
        /// Only the low 3 bits are used, so any byte maps to an entry. For example, 13 &amp; 7 = 5
        /// gives 0.61875.
        /// </summary>
        public static double GainFromCode(byte ab)
        {
            return GainValues[ab & 7];
        }

        /// <summary>
        /// Built once, so every call to GetGainStepBoxes returns the same array instance.
        /// </summary>
        private static object[] gainStepBoxes = Array.ConvertAll<GainStep, object>(GainSteps, (GainStep step) => step);

        public static object[] GetGainStepBoxes()
        {
            return gainStepBoxes;
        }

        /// <summary>
        /// CSA_CFB value, accepted by IsValid in 0 to 63.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public byte CsaCfb { get; set; }

        /// <summary>
        /// SH_GAIN code, accepted in 0 to 7, which is the same 3-bit code used by GainSteps.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public byte ShGain { get; set; }

        [Obfuscation(Exclude = true)]
        public byte CsaLpf { get; set; }

        /// <summary>
        /// TCOP_GAIN value. This node is optional on the device, as the read and write methods
        /// show.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public ushort TCopGain { get; set; }

        /// <summary>
        /// Used only by LoadFromDevice, which fills every field immediately.
        /// </summary>
        private FrontendConfig() { }

        public FrontendConfig(FrontendConfig aa)
        {
            burst = new BurstTiming(aa.burst);
            CsaCfb = aa.CsaCfb;
            ShGain = aa.ShGain;
            CsaLpf = aa.CsaLpf;
            TCopGain = aa.TCopGain;
        }
        public FrontendConfig(FrontendRegisterSet aa)
        {
            LoadFromRaw(aa);
        }

        /// <summary>
        /// Creates a config for set number setNum, reading from the node named "Set " plus that
        /// number.
        /// </summary>
        public static FrontendConfig LoadFromDevice(global::Control.ConfigStore node, int setNum)
        {
            FrontendConfig firmware = new FrontendConfig();
            firmware.ReadFromDevice(node, setNum);
            return firmware;
        }

        /// <summary>
        /// Returns the modes as objects for list-style consumers. With the default argument only
        /// the 8 IsSelected modes are returned, otherwise all 30 are returned.
        /// </summary>
        public static object[] GetModeOptions(bool selectedOnly = true)
        {
            if (selectedOnly)
            {
                List<BurstMode> list = new List<BurstMode>();
                for (int i = 0; i < BurstModes.Length; i++)
                {
                    BurstMode asd = BurstModes[i];
                    if (asd.IsSelected)
                    {
                        list.Add(asd);
                    }
                }
                return Array.ConvertAll<BurstMode, object>(list.ToArray(), (BurstMode mode) => mode);
            }
            return Array.ConvertAll<BurstMode, object>(BurstModes, (BurstMode mode) => mode);
        }

        /// <summary>
        /// Loads the burst registers first and then the four gain and filter nodes of the same set
        /// node. Only TCOP_GAIN is tested for a missing node, falling back to 0.
        /// </summary>
        public void ReadFromDevice(global::Control.ConfigStore node, int setNum)
        {
            string setNodeName = "Set " + setNum.ToString();
            burst = BurstTiming.LoadFromBus(node, setNodeName);
            global::CheckFramework.ConfigNode entry = node.FindNode("Touch Frontend", setNodeName, "CSA_CFB", true);
            CsaCfb = (byte)entry.GetValue();
            entry = node.FindNode("Touch Frontend", setNodeName, "SH_GAIN", true);
            ShGain = (byte)entry.GetValue();
            entry = node.FindNode("Touch Frontend", setNodeName, "CSA_LPF", true);
            CsaLpf = (byte)entry.GetValue();
            entry = node.FindNode("Touch Frontend", setNodeName, "TCOP_GAIN", true);
            TCopGain = (ushort)(entry != null ? entry.GetValue() : 0L);
        }

        /// <summary>
        /// Writes burst registers and then gain and filter values for the named set. TCOP_GAIN is
        /// skipped when its node is absent, matching the fallback on read.
        /// </summary>
        public void WriteToDevice(global::Control.ConfigStore node, int setNum)
        {
            string setNodeName = "Set " + setNum.ToString();
            burst.WriteRegisters(node, "Touch Frontend", setNodeName);
            node.FindNode("Touch Frontend", setNodeName, "CSA_CFB", true).SetValue((long)CsaCfb);
            node.FindNode("Touch Frontend", setNodeName, "SH_GAIN", true).SetValue((long)ShGain);
            node.FindNode("Touch Frontend", setNodeName, "CSA_LPF", true).SetValue((long)CsaLpf);
            var node_TCopGain = node.FindNode("Touch Frontend", setNodeName, "TCOP_GAIN", true);
            if (node_TCopGain != null)
                node_TCopGain.SetValue((long)TCopGain);
        }

        /// <summary>
        /// Decodes the register part through BurstTiming and copies the four byte values unchanged.
        /// </summary>
        public void LoadFromRaw(FrontendRegisterSet aa)
        {
            burst = BurstTiming.FromRawSettings(aa);
            CsaCfb = aa.CsaCfb;
            ShGain = aa.ShGain;
            CsaLpf = aa.CsaLpf;
            TCopGain = aa.TCopGain;
        }

        /// <summary>
        /// Starts from a default register set and lets BurstTiming fill its seven register fields
        /// before the four gain and filter values are added.
        /// </summary>
        public FrontendRegisterSet ToRawSettings()
        {
            FrontendRegisterSet result = default(FrontendRegisterSet);
            burst.ToRawSettings(ref result);
            result.CsaCfb = CsaCfb;
            result.ShGain = ShGain;
            result.CsaLpf = CsaLpf;
            result.TCopGain = TCopGain;
            return result;
        }

        /// <summary>
        /// The burst timing is checked first. After that, only the upper bounds matter, because
        /// these byte values cannot be negative.
        /// </summary>
        public bool IsValid()
        {
            if (!burst.IsValid())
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
            if (CsaLpf < 0 || CsaLpf > 127)
            {
                return false;
            }
            return true;
            // Touch CSA LPF 设置项的可选值为0……127，在此处直接写字面常量
        }

        /// <summary>
        /// Delegates to the burst timing. The gain and filter values are left unchanged.
        /// </summary>
        public bool ConfigureFromFrequencies(int aa, int ab, FilterType ac, float ad, float ae, float af)
        {
            return this.burst.ConfigureFromFrequencies(aa, ab, ac, ad, ae, af);
        }
    }

    /// <summary>
    /// One selectable burst mode. ToString gives labels such as "4-burst/2-edge/" followed by the
    /// filter's description.
    /// </summary>
    internal class BurstMode
    {
        public int Bursts;

        public int Edges;

        public FilterType Filter;

        public bool IsSelected;

        public BurstMode(int aa, int ab, FilterType ac, bool ad)
        {
            Bursts = aa;
            Edges = ab;
            this.Filter = ac;
            IsSelected = ad;
        }

        public override string ToString()
        {
            string text = global::Capture.EnumExtensions.GetDescription(Filter);
            return string.Format("{0}-burst/{1}-edge/{2}", Bursts, Edges, text);
        }
    }

    /// <summary>
    /// Pairs a 3-bit gain code with its gain. ToString shows the code as three binary digits, so
    /// code 5 appears as "[101] 0.61875".
    /// </summary>
    internal class GainStep
    {
        public byte Code;

        public double Gain;

        public GainStep(byte aa, double ab)
        {
            Code = aa;
            Gain = ab;
        }

        public override string ToString()
        {
            return string.Format("[{0}] {1}", Convert.ToString(Code, 2).PadLeft(3, '0'), Gain);
        }
    }
    /// <summary>
    /// The set of frontend configs used for frequency hopping. The sets array exists only after
    /// Load, so WriteToDevice on an instance that did not come from Load throws.
    /// </summary>
    internal class HoppingConfig
    {
        private int hoppingNum = 1;
        /// <summary>
        /// Fallback set count used when the device has no MAX_HOPPING_SETS node.
        /// </summary>
        private int maxSets = 4;
        private FrontendConfig[] sets;

        public static HoppingConfig Load(global::Control.ConfigStore aa)
        {
            HoppingConfig ac = new HoppingConfig();
            ac.ReadFromDevice(aa);
            return ac;
        }

        public FrontendConfig[] GetSets()
        {
            return sets;
        }
        private void SetSets(FrontendConfig[] aa) { sets = aa; }

        public int GetHoppingNum() { return hoppingNum; }
        public void SetHoppingNum(int aa) { hoppingNum = aa; }

        public int GetMaxSets() { return maxSets; }
        private void SetMaxSets(int aa) { maxSets = aa; }

        /// <summary>
        /// Reads the set count (default 4) and the hopping number (which keeps its current value,
        /// 1, if the node is missing), then loads sets 0 to count minus 1. Each set loads through
        /// FrontendConfig.LoadFromDevice.
        /// </summary>
        protected void ReadFromDevice(global::Control.ConfigStore aa)
        {
            global::CheckFramework.ConfigNode maxhoppingset = aa.FindNode("Touch Frontend", "Hopping", "MAX_HOPPING_SETS", true);
            SetMaxSets((int)(maxhoppingset?.GetValue() ?? 4L));
            global::CheckFramework.ConfigNode hoppingnum = aa.FindNode("Touch Frontend", "Hopping", "HOPPING_NUM", true);
            SetHoppingNum((int)(hoppingnum?.GetValue() ?? GetHoppingNum()));
            SetSets(new FrontendConfig[GetMaxSets()]);
            for (int i = 0; i < GetMaxSets(); i++)
            {
                GetSets()[i] = FrontendConfig.LoadFromDevice(aa, i);
            }
        }

        /// <summary>
        /// Writes HOPPING_NUM and every loaded set. MAX_HOPPING_SETS is only read, never written
        /// back.
        /// </summary>
        public void WriteToDevice(global::Control.ConfigStore aa)
        {
            aa.FindNode("Touch Frontend", "Hopping", "HOPPING_NUM", true).SetValue((long)GetHoppingNum());
            for (int i = 0; i < GetMaxSets(); i++)
            {
                GetSets()[i].WriteToDevice(aa, i);
            }
        }

    }
}
