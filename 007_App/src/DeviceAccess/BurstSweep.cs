/*
 * Sweeps burst length and injection time over a grid of cycle counts and measures each setting.
 * The constructor seeds start, end and step values from a base AcquisitionConfig and the probe
 * frequency. GenerateSweepPoints turns those into points that each carry a device snapshot, and
 * ValidateSettings reuses that generation to report empty or invalid ranges. EvaluatePoint applies
 * a point's snapshot to the probe link and measures a 16 by 16 frame. ProcessSamples instead fills
 * Results from measurements supplied as tuples.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DeltaTest.Controls;

namespace DeviceAccess
{
    class BurstSweep
    {
        PacketHeader.ProbeLink link;
        AcquisitionConfig config;
        EdgeFilterMode burstEdgeFilterMode;
        [Obfuscation(Exclude = true)]
        public EdgeFilterMode BurstEdgeFilterMode { get => burstEdgeFilterMode; set => burstEdgeFilterMode = value; }

        int burstCyclesStart;
        [Obfuscation(Exclude = true)]
        public int BurstCyclesStart { get => burstCyclesStart; set => burstCyclesStart = value; }

        int burstCyclesEnd;
        [Obfuscation(Exclude = true)]
        public int BurstCyclesEnd { get => burstCyclesEnd; set => burstCyclesEnd = value; }

        int burstCyclesStep = 1;
        [Obfuscation(Exclude = true)]
        public int BurstCyclesStep { get => burstCyclesStep; set => burstCyclesStep = value; }

        int injCyclesStart;
        [Obfuscation(Exclude = true)]
        public int InjCyclesStart { get => injCyclesStart; set => injCyclesStart = value; }

        int injCyclesStep = 1;
        [Obfuscation(Exclude = true)]
        public int InjCyclesStep { get => injCyclesStep; set => injCyclesStep = value; }

        int csaResetLowBound;
        [Obfuscation(Exclude = true)]
        public int CsaResetLowBound { get => csaResetLowBound; set => csaResetLowBound = value; }

        byte csaLpf;
        [Obfuscation(Exclude = true)]
        public byte CsaLpf { get => csaLpf; set => csaLpf = value; }

        public List<SweepPoint> Results = new List<SweepPoint>();

        public BurstSweep(PacketHeader.ProbeLink probeLink, AcquisitionConfig baseConfig)
        {
            link = probeLink;
            config = baseConfig;

            // Defaults are in microseconds, turned into cycles by ToCycles with a 1e-6 scale.
            // Bursts run from 20 µs to a frequency-derived limit in 1 µs steps. Injection starts
            // at the config's Inj value and steps by 1 µs, and the reset low bound is 1 µs.
            BurstEdgeFilterMode = AcquisitionConfig.GetMode(baseConfig.BurstConfig.NumBursts, baseConfig.BurstConfig.NumEdges, baseConfig.BurstConfig.FilterType);
            BurstCyclesStart = baseConfig.BurstConfig.ToCycles(20, 1e-6);
            BurstCyclesEnd = baseConfig.BurstConfig.ToCycles(CalculateCsaCycleLimit(probeLink.GetFrequency(), baseConfig.BurstConfig.NumBursts, 125), 1e-6);
            BurstCyclesStep = baseConfig.BurstConfig.ToCycles(1, 1e-6);

            InjCyclesStart = baseConfig.BurstConfig.Inj;
            InjCyclesStep = baseConfig.BurstConfig.ToCycles(1, 1e-6);

            CsaResetLowBound = baseConfig.BurstConfig.ToCycles(1, 1e-6);

            CsaLpf = baseConfig.CsaLpf;
        }

        public void ClearResults()
        {
            Results.Clear();
        }

        /// <summary>
        /// Example: frequency 100, 4 bursts and 125 edges give 1e6/125/4/100 = 20, so 20 µs.
        /// Because 1e6 is a double, a zero burst count or frequency yields infinity instead of
        /// throwing.
        /// </summary>
        static double CalculateCsaCycleLimit(int frequency, int numBursts, int numEdges)
        {
            return Math.Ceiling(1e6 / numEdges / numBursts / frequency);
        }

        AcquisitionConfig CreateBaseConfig()
        {
            // Copies the stored config, then the nested initializer writes burst count, edge count
            // and filter type from BurstEdgeFilterMode into the copy's BurstConfig, and sets
            // CsaLpf. Edits to these properties therefore reach every generated point.
            return new AcquisitionConfig(config)
            {
                BurstConfig = { NumBursts = BurstEdgeFilterMode.NumBursts, NumEdges = BurstEdgeFilterMode.NumEdges, FilterType = BurstEdgeFilterMode.FilterType },
                CsaLpf = CsaLpf,
            };
        }

        public string ValidateSettings()
        {
            System.Text.StringBuilder message = new System.Text.StringBuilder();
            int errors = 0;

            // Requires room for at least two burst values: start 20, step 1, end 20 is rejected.
            if (BurstCyclesStart + BurstCyclesStep > BurstCyclesEnd)
            {
                message.AppendLine("Error : Invalid burst range.");
                errors++;
            }

            // Builds the full point list just to check that it is not empty.
            if (this.GenerateSweepPoints().Count == 0)
            {
                message.AppendLine("Error : Reset/INJ time cannot fit into a burst. Make a burst longer or shorten Reset/INJ time.");
                errors++;
            }

            // Returns null when valid, otherwise one line per error found.
            return (errors > 0)? message.ToString() : null;
        }

        public List<SweepPoint> GenerateSweepPoints()
        {
            List<SweepPoint> points = new List<SweepPoint>();

            AcquisitionConfig baseConfig = this.CreateBaseConfig();

            int burstCycles, injCycles;
            int resetLowBound = CsaResetLowBound;

            // Both steps must be positive, or these loops never end; no points are built otherwise.
            if (BurstCyclesStep <= 0 || InjCyclesStep <= 0)
            {
                return points;
            }
            // Both loops include their end values. For each burst length, injection runs from the
            // larger of InjCyclesStart and the ResetToInj bound up to the BurstToReset bound. When
            // the lower value exceeds the upper, that burst adds no points.
            for (burstCycles = BurstCyclesStart; burstCycles <= BurstCyclesEnd; burstCycles+= BurstCyclesStep)
            {
                AcquisitionConfig stepConfig = new AcquisitionConfig(baseConfig);
                int resetHighBound = stepConfig.BurstConfig.BurstToReset(burstCycles, resetLowBound);
                int injLowBound = stepConfig.BurstConfig.ResetToInj(burstCycles);

                for (injCycles = Math.Max(InjCyclesStart, injLowBound); injCycles <= resetHighBound; injCycles += InjCyclesStep)
                {
                    // One stepConfig serves every injection value of a burst. Each point's Readout
                    // is taken right after SetBurstAndInj writes that point's values.
                    stepConfig.BurstConfig.SetBurstAndInj(burstCycles, injCycles, resetLowBound);
                    SweepPoint point = new SweepPoint()
                    {
                        InjCycles = injCycles,
                        BurstCycles = burstCycles,
                        Readout = stepConfig.ToSnapshot(),
                        Samples = null,
                    };

                    points.Add(point);
                }
            }

            return points;
        }

        public bool ProcessSamples(List<Tuple<double, double, double[]>> samples)
        {
            // Earlier results are dropped, and the method returns true for any input, including an
            // empty list.
            Results.Clear();

            AcquisitionConfig baseConfig = this.CreateBaseConfig();
            int resetLowBound = CsaResetLowBound;

            foreach (var sample in samples)
            {
                // Item1 and Item2 are microseconds; Item2 becomes the injection cycle count, and
                // Item3 travels with the point as its Samples.
                double Burst = sample.Item1, Reset = sample.Item2;
                double[] InjBorder = sample.Item3;

                int burstCycles = baseConfig.BurstConfig.ToCycles(Burst, 1e-6);
                int injCycles = baseConfig.BurstConfig.ToCycles(Reset, 1e-6);

                AcquisitionConfig stepConfig = new AcquisitionConfig(baseConfig);
                stepConfig.BurstConfig.SetBurstAndInj(burstCycles, injCycles, resetLowBound);

                SweepPoint point = new SweepPoint()
                {
                    InjCycles = injCycles,
                    BurstCycles = burstCycles,
                    Readout = stepConfig.ToSnapshot(),
                    Samples = InjBorder,
                };

                Results.Add(point);
            }

            return true;
        }

        public SweepResult EvaluatePoint(SweepPoint point)
        {
            link.ApplySnapshot(point.Readout);
            PacketWord stats = link.Measure((byte)16, (byte)16);
            // Deviation is the root mean square, sqrt(SquareSum / SampleCount). The first
            // constructor argument, stored as Ratio, is Sum divided by Rows times Columns.
            double deviation = Math.Sqrt((double)stats.SquareSum / stats.SampleCount);

            return new SweepResult((double)stats.Sum / (stats.Rows * stats.Columns), deviation, point);
        }

        public class SweepResult
        {
            public double Deviation, Ratio;
            public SweepPoint Point;
            double[] samples;
            public double Mean;

            public SweepResult(double ratio, double deviation, SweepPoint point)
            {
                Deviation = deviation;
                Ratio = ratio;
                Point = point;
                samples = point.Samples;

                // Mean averages the deviation together with any sample values. Deviation 2 with
                // samples {1, 3} gives (2 + 1 + 3) / 3 = 2. With no samples, Mean equals
                // Deviation.
                if ((samples?.Length ?? 0) > 0)
                {
                    double sum = Deviation;
                    foreach (double value in samples)
                    {
                        sum += value;
                    }

                    Mean = sum / (samples.Length + 1);
                }
                else
                    Mean = Deviation;
            }

            public override string ToString()
            {
                // Lists the rounded samples, then the deviation: samples {1.5, 3} with deviation
                // 2.0004 give "1.5,3,2". Rounding works on a clone, so Point.Samples is left as it
                // was.
                string text = Math.Round(Deviation, 3).ToString();
                if ((samples?.Length ?? 0) > 0)
                {
                    double[] rounded = (double[])samples.Clone();
                    for (int i = 0; i < rounded.Length; i++)
                        rounded[i] = Math.Round(rounded[i], 3);

                    return string.Join(",", rounded) + "," + text;
                }
                return text;
            }
        }

        /// <summary>
        /// A value type, but copies of it share one Samples array.
        /// </summary>
        public struct SweepPoint
        {
            public int InjCycles, BurstCycles;
            public DeviceSnapshot Readout;
            public double[] Samples;
        }
    }
}
