/*
 * Plans and scores a two-dimensional sweep of burst length and injection length for the pen front
 * end. The constructor derives default ranges from a base FrontendConfig and the device
 * environment. GetExecBase applies the chosen burst/edge setting and CSA filter to a copy of that
 * base, and both PlanSweep and LoadCandidates build every MeasureItem, each with a register trace,
 * from that copy. Evaluate runs one item's trace on the device and turns the readback into a
 * MeasureSample. Set the properties before planning, because each plan reads them when it is
 * called.
 */
using App.ParameterLinks;
using System;
using System.Collections.Generic;
using System.Text;

namespace Diagnostics
{
    class MeasureConfig 
    {
        PenDevice m_target;
        /// <summary>
        /// Kept unchanged; GetExecBase and the sweep work only on copies of it.
        /// </summary>
        FrontendConfig baseProc;
        BurstEdgeSetting burstEdgeFilterMode;
        int burstCyclesStart;
        int burstCyclesEnd;
        int injCyclesStart;
        int csaResetLowBound;
        byte csaLpf;

        [System.Reflection.Obfuscation(Exclude = true)]
        public BurstEdgeSetting BurstEdgeFilterMode { get { return burstEdgeFilterMode; } set { burstEdgeFilterMode = value; } }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int BurstCyclesStart { get { return burstCyclesStart; } set { burstCyclesStart = value; } }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int BurstCyclesEnd { get { return burstCyclesEnd; } set { burstCyclesEnd = value; } }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int BurstCyclesStep { get { return burstCyclesStep; } set { burstCyclesStep = value; } }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int InjCyclesStart { get { return injCyclesStart; } set { injCyclesStart = value; } }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int InjCyclesStep { get { return injCyclesStep; } set { injCyclesStep = value; } }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int CsaResetLowBound { get { return csaResetLowBound; } set { csaResetLowBound = value; } }
        [System.Reflection.Obfuscation(Exclude = true)]
        public byte CsaLpf { get { return csaLpf; } set { csaLpf = value; } }

        int burstCyclesStep = 1, injCyclesStep = 1;
        /// <summary>
        /// Filled only by LoadCandidates; PlanSweep returns a new list and leaves this one alone.
        /// </summary>
        public List<MeasureItem> Candidates = new List<MeasureItem>();

        /// <summary>
        /// Defaults: the burst range runs from 20 up to the GetUpperPvVoltageLimit value, the steps
        /// and the CSA reset bound are 1, and injection starts at the base Inj. Each of these
        /// values is converted to cycles by the base timing.
        /// </summary>
        public MeasureConfig(PenDevice m, FrontendConfig b)
        {
            m_target = m;
            baseProc = b;

            this.BurstEdgeFilterMode = FrontendConfig.FindBurstSetting(b.timing.NumBursts, b.timing.NumEdges, b.timing.CclkInKHz);
            this.BurstCyclesStart = b.timing.CalCyclesFromImageEncoderValue(20.0, 1e-6);
            this.BurstCyclesEnd = b.timing.CalCyclesFromImageEncoderValue(GetUpperPvVoltageLimit(m.DutEnvironment(), b.timing.NumBursts, 125), 1e-6);
            this.BurstCyclesStep = b.timing.CalCyclesFromImageEncoderValue(1.0, 1e-6);
            this.InjCyclesStart = b.timing.Inj;
            this.InjCyclesStep = b.timing.CalCyclesFromImageEncoderValue(1.0, 1e-6);
            this.CsaResetLowBound = b.timing.CalCyclesFromImageEncoderValue(1.0, 1e-6);
            this.CsaLpf = b.CsaLpf;
        }

        public void ClearCandidates()
        {
            this.Candidates.Clear();
        }

        /// <summary>
        /// Calculate the upper voltage limit that not exceeds the max pixel rate.
        /// </summary>
        static double GetUpperPvVoltageLimit(int environment, int numPixelsPerCol, int pixelRateInKHz)
        {
            // Divides one million by the rate, the count per column and the environment, then
            // rounds up. For example, rate 125, 4 per column and environment 2 give 1,000,000/125
            // = 8000, then /4 = 2000, then /2 = 1000; a quotient of 1000.2 would become 1001.
            return Math.Ceiling((1000.0 * 1000 / pixelRateInKHz / numPixelsPerCol / environment));
        }

        FrontendConfig GetExecBase()
        {
            // A copy, so baseProc never changes; the burst and edge counts come from
            // BurstEdgeFilterMode, not from the base.
            FrontendConfig b = new FrontendConfig(this.baseProc)
            {
                timing = { NumBursts = this.BurstEdgeFilterMode.burstCount, NumEdges = this.BurstEdgeFilterMode.edgeCount }
            };
            // Runs after the counts are set, so the filter edges are rebuilt for the new counts
            // with the setting's polarity.
            b.timing.UpdateFilterEdges(this.BurstEdgeFilterMode.polarity);
            b.CsaLpf = this.CsaLpf;
            return b;
        }

        /// <summary>
        /// Returns null when both checks pass, otherwise one "Error : ..." line per failure. The
        /// range check fails unless start plus one step fits within the end; for example, start 10,
        /// step 5 and end 14 fail.
        /// </summary>
        public string Validate()
        {
            StringBuilder sb = new StringBuilder();

            bool foundError = false;
            if (this.BurstCyclesStart + this.BurstCyclesStep > this.BurstCyclesEnd)
            {
                sb.AppendLine("Error : Invalid burst range.");
                foundError = true;
            }
            // Builds the whole plan only to count it.
            if (this.PlanSweep().Count == 0)
            {
                sb.AppendLine("Error : Reset/INJ time cannot fit into a burst. Make a burst longer or shorten Reset/INJ time.");
                foundError = true;
            }
            if (foundError) return sb.ToString();
            else return null;
        }

        public List<MeasureItem> PlanSweep()
        {
            List<MeasureItem> r = new List<MeasureItem>();
            FrontendConfig etb = this.GetExecBase();

            // A step of zero or less would never advance, so no items are built for it.
            if (this.BurstCyclesStep <= 0 || this.InjCyclesStep <= 0)
            {
                return r;
            }

            // Both steps must be positive or the loops never end; BurstCyclesEnd itself is
            // included when a step lands on it.
            for (int bc = this.BurstCyclesStart; bc <= this.BurstCyclesEnd; bc += this.BurstCyclesStep)
            {
                // One copy per burst length, reused across the inner loop. SetupCalTest rewrites
                // its timing on each pass and ToRegisters takes a snapshot, so every item keeps
                // its own registers.
                FrontendConfig b = new FrontendConfig(etb);

                int maxHitCycles = b.timing.GetOptimalHitCyclesFromBurstCycles(bc, CsaResetLowBound);
                int minHitCycles = b.timing.GetMinimalHitCyclesFromBurstCycles(bc);

                // Injection starts at the larger of InjCyclesStart and the burst's minimum and
                // stops at the optimal maximum. For example, start 3, minimum 5, maximum 8 and
                // step 1 give 5, 6, 7, 8; a maximum below the start gives no items for that burst.
                for (int bi = Math.Max(this.InjCyclesStart, minHitCycles); bi <= maxHitCycles; bi += this.InjCyclesStep)
                {
                    b.timing.SetupCalTest(bc, bi, CsaResetLowBound);

                    MeasureItem l = new MeasureItem
                    {
                        InjCycles = bi,
                        BurstCycles = bc,
                        Trace = b.ToRegisters(),
                        Samples = null
                    };
                    r.Add(l);
                }
            }
            return r;
        }

        /// <summary>
        /// Replaces Candidates with one item per tuple: Item1 becomes burst cycles, Item2 becomes
        /// injection cycles and Item3 is kept as the samples. Always returns true, and an empty
        /// input leaves Candidates empty.
        /// </summary>
        public bool LoadCandidates(List<Tuple<double, double, double[]>> tv_hbv)
        {
            ClearCandidates();

            FrontendConfig etb = this.GetExecBase();

            int k = CsaResetLowBound;

            foreach (var tv_ in tv_hbv)
            {
                double k0 = tv_.Item1;
                double v0 = tv_.Item2;
                double[] v = tv_.Item3;

                int l = etb.timing.CalCyclesFromImageEncoderValue(k0, 1e-6);
                int r = etb.timing.CalCyclesFromImageEncoderValue(v0, 1e-6);

                FrontendConfig etbT = new FrontendConfig(etb);
                etbT.timing.SetupCalTest(l, r, k);

                MeasureItem l2 = new MeasureItem
                {
                    InjCycles = r,
                    BurstCycles = l,
                    Trace = etbT.ToRegisters(),
                    Samples = v
                };
                Candidates.Add(l2);
            }

            return true;
        }

        public MeasureSample Evaluate(MeasureItem tc)
        {
            m_target.ExecuteFromDelayStruct(tc.Trace);
            DiagnosticWord dlySt = m_target.GetPRCtrlDelayStructForBgCp((byte)16, (byte)16);

            // Square root of CsaPeak over CsaPeakT, so 50 and 2 give 5. This value is passed as
            // csaPeak, and BgfAmpl divided by (BgfFd * BgfLpf) is passed as bgAmp.
            double pd_val_cp = Math.Sqrt((double)dlySt.CsaPeak / dlySt.CsaPeakT);

            return new MeasureSample((double)dlySt.BgfAmpl / (dlySt.BgfFd * dlySt.BgfLpf), pd_val_cp, tc);
        }

        public class MeasureSample
        {
            public double Frequency;
            public double Period;

            public MeasureItem Candidate;

            private double[] hbvArray;
            public double AverageValue;

            /// <summary>
            /// csaPeak is stored as Frequency and bgAmp as Period. AverageValue is the mean of
            /// Frequency and every sample, so Frequency 2 with samples 1 and 3 gives (2+1+3)/3 = 2;
            /// with null or no samples it equals Frequency.
            /// </summary>
            public MeasureSample(double bgAmp, double csaPeak, MeasureItem tc)
            {
                this.Frequency = csaPeak;
                this.Period = bgAmp;

                this.Candidate = tc;
                this.hbvArray = tc.Samples;

                if (this.hbvArray?.Length > 0)
                {
                    double avg = Frequency;
                    foreach (var v in this.hbvArray) avg += v;
                    AverageValue = avg / (this.hbvArray.Length + 1);
                }
                else
                {
                    AverageValue = Frequency;
                }
            }

            public override string ToString()
            {
                // Prints the samples and then Frequency, each rounded to three places and comma
                // separated, for example "1.235,3,2". The clone keeps the stored samples
                // unrounded.
                string result = Math.Round(Frequency, 3).ToString();

                if (this.hbvArray?.Length > 0)
                {

                    double[] printHbv = (double[])this.hbvArray.Clone();
                    for (int i = 0; i < printHbv.Length; i++) printHbv[i] = Math.Round(printHbv[i], 3);

                    return string.Join(",", printHbv) + "," + result;
                }

                return result;
            }
        }

        public struct MeasureItem
        {
            public int InjCycles;
            public int BurstCycles;
            public D Trace;
            public double[] Samples;
        }
    }
}
