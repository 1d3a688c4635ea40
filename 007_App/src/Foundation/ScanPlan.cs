/*
 * Builds a sweep of CSA timing candidates over burst length and injection cycles, and evaluates
 * one candidate at a time on the chip. The constructor turns the supplied settings into
 * cycle-based defaults. Validate checks them, and PlanBursts expands them into ScanPoint entries,
 * each carrying a timing record taken from a copy of the settings. Evaluate writes one point's
 * record to the chip and runs the CSA test, while LoadResults rebuilds the public results list
 * from an external sweep of burst and injection times with their samples.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CheckFramework;
using Hardware.Layouts;

namespace Foundation
{
    class ScanPlan
    {
        private RegisterHost chip;
        private FrontendSettings srvProcessor;
        private BurstPattern burstEdgeFilterMode;
        private int burstCyclesStart = 1;
        private int burstCyclesEnd = 1;
        private int burstCyclesStep = 1;
        private int injCyclesStart = 1;
        private int injCyclesStep = 1;
        private int csaResetLowBound = 1;
        private byte csaLpf;
        /// <summary>
        /// Filled only by LoadResults, which clears it first; PlanBursts returns a new list and
        /// does not touch this one.
        /// </summary>
        public List<ScanPoint> results = new List<ScanPoint>();
        [System.Reflection.Obfuscation(Exclude = true)]
        public BurstPattern BurstEdgeFilterMode
        {
            get { return burstEdgeFilterMode; }
            set { burstEdgeFilterMode = value; }
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int BurstCyclesStart
        {
            get { return burstCyclesStart; }
            set { burstCyclesStart = value; }
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int BurstCyclesEnd
        {
            get { return burstCyclesEnd; }
            set { burstCyclesEnd = value; }
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int BurstCyclesStep
        {
            get { return burstCyclesStep; }
            set { burstCyclesStep = value; }
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int InjCyclesStart
        {
            get { return injCyclesStart; }
            set { injCyclesStart = value; }
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int InjCyclesStep
        {
            get { return injCyclesStep; }
            set { injCyclesStep = value; }
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public int CsaResetLowBound
        {
            get { return csaResetLowBound; }
            set { csaResetLowBound = value; }
        }
        [System.Reflection.Obfuscation(Exclude = true)]
        public byte CsaLpf
        {
            get { return csaLpf; }
            set { csaLpf = value; }
        }
        public ScanPlan(RegisterHost device, FrontendSettings settings)
        {
            chip = device;
            srvProcessor = settings;
            BurstEdgeFilterMode = FrontendSettings.FindPattern(settings.Timing.NumBursts, settings.Timing.NumEdges, settings.Timing.GetEdgeSpacing());
            BurstCyclesStart = settings.Timing.GetCycles(20, 1E-6);
            // The end bound comes from GetMaxBurstTime with the die count, the burst count and a
            // spacing of 125: 2 dies and 4 bursts give 1000000 / 125 / 4 / 2 = 1000 before
            // conversion to cycles.
            BurstCyclesEnd = settings.Timing.GetCycles(GetMaxBurstTime(device.GetDieCount(), settings.Timing.NumBursts, 125), 1E-6);
            BurstCyclesStep = settings.Timing.GetCycles(1, 1E-6);
            InjCyclesStart = settings.Timing.Inj;
            InjCyclesStep = settings.Timing.GetCycles(1, 1E-6);
            CsaResetLowBound = settings.Timing.GetCycles(1, 1E-6);
            CsaLpf = settings.CsaLpf;
        }
        public void ClearResults()
        {
            results.Clear();
        }
        /// <summary>
        /// Rounds the quotient up, so 333.3 becomes 334.
        /// </summary>
        private static double GetMaxBurstTime(int DieNum, int NumBursts, int edgeSpacing)
        {
            return Math.Ceiling(1000000.0 / edgeSpacing / NumBursts / DieNum);
        }
        /// <summary>
        /// Starts from a copy of the stored settings and overrides the burst and edge counts from
        /// BurstEdgeFilterMode. It then applies that pattern's polarity masks and the plan's
        /// CsaLpf. The nested initializer sets members of the Timing object the copy already holds.
        /// </summary>
        private FrontendSettings GetCsaTunerSrvProcessor()
        {
            var settings = new FrontendSettings(srvProcessor)
            {
                Timing = { NumBursts = BurstEdgeFilterMode.Bursts, NumEdges = BurstEdgeFilterMode.Edges }
            };
            settings.Timing.EdgeFilterMasks(BurstEdgeFilterMode.Polarity);
            settings.CsaLpf = CsaLpf;
            return settings;
        }
        /// <summary>
        /// Returns null when the plan is usable, otherwise one line per problem. When both steps
        /// are positive, PlanBursts is run in full here, so each call rebuilds every point.
        /// </summary>
        public string Validate()
        {
            StringBuilder sb = new StringBuilder();
            int errorCount = 0;
            // Needs room for at least two burst lengths: start 20, step 1 and end 20 fail because
            // 21 > 20.
            if (burstCyclesStart + burstCyclesStep > burstCyclesEnd)
            {
                sb.AppendLine("Error : Invalid burst range.");
                errorCount++;
            }
            // A zero or negative step would keep PlanBursts from advancing, so it runs only once
            // both steps are positive; both errors can be reported together.
            if (burstCyclesStep <= 0 || injCyclesStep <= 0)
            {
                sb.AppendLine("Error : Burst and injection steps must be positive.");
                errorCount++;
            }
            else if (PlanBursts().Count == 0)
            {
                sb.AppendLine("Error : Reset/INJ time cannot fit into a burst. Make a burst longer or shorten Reset/INJ time.");
                errorCount++;
            }
            return errorCount > 0 ? sb.ToString() : null;
        }
        /// <summary>
        /// Returns points ordered by burst length, then by injection count, with every bound
        /// inclusive. Burst lengths 20 to 22 with injection bounds 5 to 6 and both steps 1 give six
        /// points.
        /// </summary>
        public List<ScanPoint> PlanBursts()
        {
            var points = new List<ScanPoint>();
            FrontendSettings baseSettings = GetCsaTunerSrvProcessor();
            int LimitCyclesStart = CsaResetLowBound;
            for (int BurstLength = BurstCyclesStart; BurstLength <= burstCyclesEnd; BurstLength += burstCyclesStep)
            {
                // A fresh copy per burst length keeps one length's reset settings out of the next;
                // within the inner loop the same copy is updated for each inj and captured with
                // ToRecord.
                var settings = new FrontendSettings(baseSettings);
                int LimitMaxCycles = settings.Timing.CalcCsaResetSetCycles(BurstLength, LimitCyclesStart);
                int EpilogueCycles = settings.Timing.CalcEpilogueCycles(BurstLength);
                // The lower bound is the larger of InjCyclesStart and the epilogue cycles; when it
                // exceeds LimitMaxCycles, this burst length adds no points.
                for (int inj = Math.Max(InjCyclesStart, EpilogueCycles); inj <= LimitMaxCycles; inj += InjCyclesStep)
                {
                    settings.Timing.SetCsaResetCycles(BurstLength, inj, LimitCyclesStart);
                    ScanPoint point = new ScanPoint
                    {
                        injCycles = inj, burstCycles = BurstLength, timing = settings.ToRecord()
                    };
                    points.Add(point);
                }
            }
            return points;
        }
        /// <summary>
        /// Writes the point's timing to the chip before testing, so the result reflects that point.
        /// Value is Start divided by Hours times Minutes, and Deviation is the square root of End
        /// over Milliseconds. Start and End are cast to double first, so a zero divisor yields
        /// Infinity or NaN rather than an exception.
        /// </summary>
        public ScanResult Evaluate(ScanPoint k)
        {
            chip.WriteRomConfigs(k.timing);
            TimingRecord ep = chip.TestCsa(16, 16);
            var strength = Math.Sqrt((double)(ep.End) / (double)(ep.Milliseconds));
            return new ScanResult(((double)(ep.Start)) / (ep.Hours * ep.Minutes), strength, k);
        }
        public class ScanResult
        {
            public double Deviation;
            public double Value;
            public ScanPoint point;
            private double[] samples;
            public double Average;
            public ScanResult(double value, double deviation, ScanPoint k)
            {
                this.Deviation = deviation;
                this.Value = value;
                this.point = k;
                // Keeps the point's array reference rather than a copy, so later changes to that
                // array show here too.
                this.samples = k.samples;
                // Average counts Deviation as one more sample: samples 1 and 2 with Deviation 3
                // give (3 + 1 + 2) / 3 = 2. With no samples, Average equals Deviation.
                if (samples != null && samples.Length > 0)
                {
                    double sum = this.Deviation;
                    foreach (var sample in samples)
                    {
                        sum += sample;
                    }
                    this.Average = sum / (samples.Length + 1);
                }
                else
                {
                    this.Average = this.Deviation;
                }
            }
            public override string ToString()
            {
                string str = Math.Round(Deviation, 3).ToString();
                if (samples != null && samples.Length > 0)
                {
                    // Rounds a clone so the shared samples array keeps full precision. The output
                    // lists the samples and then Deviation, each to three decimals, for example
                    // "1.5,2,0.125".
                    var rounded = (double[])samples.Clone();
                    for (int index = 0; index < rounded.Length; index++)
                    {
                        rounded[index] = Math.Round(rounded[index], 3);
                    }
                    return string.Join(",", rounded) + "," + str;
                }
                else
                {
                    return str;
                }
            }
        }
        /// <summary>
        /// samples stays null for points from PlanBursts and is set only by LoadResults.
        /// </summary>
        public struct ScanPoint
        {
            public int injCycles;
            public int burstCycles;
            public InfoRecord timing;
            public double[] samples;
        }
        /// <summary>
        /// Each tuple holds burst time, injection time and samples, and both times are converted
        /// with the same 1E-6 factor the constructor uses. Each tuple yields exactly one point,
        /// whatever its values. The method returns true in every case, including an empty sweep
        /// that leaves results empty.
        /// </summary>
        public bool LoadResults(List<Tuple<double, double, double[]>> sweep)
        {
            results.Clear();
            FrontendSettings baseSettings = GetCsaTunerSrvProcessor();
            int LimitCyclesStart = CsaResetLowBound;
            foreach (var item in sweep)
            {
                double BurstL = item.Item1;
                double Inj = item.Item2;
                var CsaResults = item.Item3;
                int burstCycles = baseSettings.Timing.GetCycles(BurstL, 1E-6);
                int injCycles = baseSettings.Timing.GetCycles(Inj, 1E-6);
                var settings = new FrontendSettings(baseSettings);
                settings.Timing.SetCsaResetCycles(burstCycles, injCycles, LimitCyclesStart);
                ScanPoint point = new ScanPoint
                {
                    injCycles = injCycles, burstCycles = burstCycles, timing = settings.ToRecord(), samples = CsaResults
                };
                results.Add(point);
            }
            return true;
        }
    }
}
