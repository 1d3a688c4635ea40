/*
 * Plans and runs a two-dimensional timing sweep: for each burst length in a range it varies the
 * cycle at which the second injection starts, and turns each pair into device register settings.
 * The constructor seeds the range limits from a channel's current timing. BuildBaseSettings copies
 * that channel with the chosen burst/edge/filter mode and low-pass value, and BuildSweepInputs
 * expands the grid from it. Measure applies one point's settings to the device and reduces a
 * captured record to a SweepPoint, while LoadMeasurements rebuilds sweepPoints from earlier
 * results with their stored samples attached. Validate checks the ranges by building the whole
 * grid once.
 */
namespace Datasets
{
    internal class CalibrationSweep
    {
        /// <summary>
        /// Device that Measure programs and reads; its G() also feeds the upper burst bound in the
        /// constructor.
        /// </summary>
        private global::CheckFramework.PenDevice device;
        /// <summary>
        /// Channel the sweep starts from. Every built point works on a copy, so the sweep does not
        /// change this object.
        /// </summary>
        private global::Common.ChannelSettings baseSettings;
        [System.Reflection.Obfuscation(Exclude=true)]
        public global::Common.BurstEdgeMode BurstEdgeFilterMode { get => burstEdgeFilterMode; set => burstEdgeFilterMode = value; }
        [System.Reflection.Obfuscation(Exclude=true)]
        public int BurstCyclesStart { get => burstCyclesStart; set => burstCyclesStart = value; }
        [System.Reflection.Obfuscation(Exclude=true)]
        public int BurstCyclesEnd { get => burstCyclesEnd; set => burstCyclesEnd = value; }
        [System.Reflection.Obfuscation(Exclude=true)]
        public int BurstCyclesStep { get => burstCyclesStep; set => burstCyclesStep = value; }
        [System.Reflection.Obfuscation(Exclude=true)]
        public int InjCyclesStart { get => injCyclesStart; set => injCyclesStart = value; }
        [System.Reflection.Obfuscation(Exclude=true)]
        public int InjCyclesStep { get => injCyclesStep; set => injCyclesStep = value; }
        [System.Reflection.Obfuscation(Exclude=true)]
        public int CsaResetLowBound { get => csaResetLowBound; set => csaResetLowBound = value; }
        [System.Reflection.Obfuscation(Exclude=true)]
        public byte CsaLpf { get => csaLpf; set => csaLpf = value; }

        private global::Common.BurstEdgeMode burstEdgeFilterMode;
        private int burstCyclesStart;
        private int burstCyclesEnd;
        private int burstCyclesStep = 1;
        private int injCyclesStart;
        private int injCyclesStep = 1;
        private int csaResetLowBound;
        private byte csaLpf;

        /// <summary>
        /// Filled only by LoadMeasurements. BuildSweepInputs returns a new list instead of adding
        /// to this one.
        /// </summary>
        public System.Collections.Generic.List<SweepInput> sweepPoints = new System.Collections.Generic.List<SweepInput>();
		
        /// <summary>
        /// inits the ov params value with ProductSetting value
        /// </summary>
        public CalibrationSweep(global::CheckFramework.PenDevice device, global::Common.ChannelSettings settings)
        {
            this.device = device;
            baseSettings = settings;
            // Picks the mode entry that matches the channel's current burst count, edge count and
            // filter type.
            BurstEdgeFilterMode = global::Common.ChannelSettings.FindMode(settings.timing.NumBursts, settings.timing.NumEdges, settings.timing.FilterType);
            // Burst time : burst repetition period, unit: cycle
            BurstCyclesStart = settings.timing.A(20, 1e-6);
            // device.G() is the rate argument and 125 the scale; the result then goes through the
            // same timing.A(value, 1e-6) conversion as the other limits.
            BurstCyclesEnd = settings.timing.A(ComputeMaxBurstCycles(device.G(), settings.timing.NumBursts, 125), 1e-6);
            BurstCyclesStep = settings.timing.A(1, 1e-6);
            // 2nd INJ starts at this cycle (time from 1st INJ pulse)
            InjCyclesStart = settings.timing.Inj;
            InjCyclesStep = settings.timing.A(1, 1e-6);
            // CSA last reset should before INJ with this margin.
            CsaResetLowBound = settings.timing.A(1, 1e-6);
            CsaLpf = settings.CsaLpf;
        }

        public void ClearResults()
        {
            sweepPoints.Clear();
        }

        /// <summary>
        /// All divisions are floating-point, so rounding up happens once at the end. For example,
        /// rate 100, 4 bursts and scale 125 give ceil(1e6 / 125 / 4 / 100) = ceil(20) = 20.
        /// </summary>
        private static double ComputeMaxBurstCycles(int rate, int numBursts, int scale)
        {
            return System.Math.Ceiling(1e6 / scale / numBursts / rate);
        }

        private global::Common.ChannelSettings BuildBaseSettings()
        {
            // The nested member initializer sets properties on the copy's existing timing object
            // rather than replacing it. Other timing fields therefore keep the values copied from
            // baseSettings.
            return new global::Common.ChannelSettings(baseSettings)
            {
                timing =
                {
                    NumBursts = BurstEdgeFilterMode.Bursts,
                    NumEdges = BurstEdgeFilterMode.Edges,
                    FilterType = BurstEdgeFilterMode.Filter
                },
                CsaLpf = CsaLpf
            };
        }

        /// <summary>
        /// Returns null when the sweep can run; otherwise it returns one line of text for each
        /// failed check.
        /// </summary>
        public string Validate()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            var num = 0;
            // Requires room for at least two burst points. Start 20, step 1 and end 20 give 21 >
            // 20, which is rejected.
            if (BurstCyclesStart + BurstCyclesStep > BurstCyclesEnd)
            {
                stringBuilder.AppendLine("Error : Invalid burst range.");
                num++;
            }
            // Builds the full grid just to count it, so this check costs as much as planning the
            // sweep. A step of zero or less also produces an empty grid and triggers this message.
            if (this.BuildSweepInputs().Count == 0)
            {
                stringBuilder.AppendLine("Error : Reset/INJ time cannot fit into a burst. Make a burst longer or shorten Reset/INJ time.");
                num++;
            }
            if (num > 0)
            {
                return stringBuilder.ToString();
            }
            return null;
        }

        public System.Collections.Generic.List<SweepInput> BuildSweepInputs()
        {
            System.Collections.Generic.List<SweepInput> list = new System.Collections.Generic.List<SweepInput>();
            var dut = this.BuildBaseSettings();
            var num = CsaResetLowBound;
            // A step of zero or less would never advance, so no points are built for it; the
            // setters do not guard this.
            if (BurstCyclesStep <= 0 || InjCyclesStep <= 0)
            {
                return list;
            }
            for (int i = BurstCyclesStart;
                i <= BurstCyclesEnd;
                i += BurstCyclesStep)
            {
                // One copy per burst value. The inner loop keeps changing this copy, and
                // ToSettings takes a separate snapshot for each point.
                var hld = new global::Common.ChannelSettings(dut);
                // a() supplies the inclusive upper bound for the injection cycle. f() supplies a
                // lower bound that replaces InjCyclesStart when it is larger. If that lower bound
                // exceeds the upper one, the burst adds no points.
                var num2 = hld.timing.a(i, num);
                var num3 = hld.timing.f(i);
                for (int j = System.Math.Max(InjCyclesStart, num3);
                    j <= num2;
                    j += InjCyclesStep)
                {
                    // Writes this burst/injection pair and the reset margin into the copy before
                    // the snapshot is taken.
                    hld.timing.A(i, j, num);
                    list.Add(new SweepInput()
                    {
                        InjCycles = j,
                        BurstCycles = i,
                        settings = hld.ToSettings(),
                        samples = null
                    });
                }
            }
            return list;
        }

        public bool LoadMeasurements(System.Collections.Generic.List<System.Tuple<double, double, double[]>> list)
        {
            // Replaces any earlier points; the method always returns true.
            sweepPoints.Clear();
            var dut = this.BuildBaseSettings();
            var num = CsaResetLowBound;
            foreach (var item in list)
            {
                var item2 = item.Item1;
                var item3 = item.Item2;
                var item4 = item.Item3;
                // Item1 and Item2 go through the same timing.A(value, 1e-6) conversion the
                // constructor uses, giving burst and injection cycles. Item3 becomes the point's
                // samples.
                var num2 = dut.timing.A(item2, 1e-6);
                var num3 = dut.timing.A(item3, 1e-6);
                var pointSettings = new global::Common.ChannelSettings(dut);
                pointSettings.timing.A(num2, num3, num);
                sweepPoints.Add(new SweepInput()
                {
                    InjCycles = num3,
                    BurstCycles = num2,
                    settings = pointSettings.ToSettings(),
                    samples = item4
                });
            }
            return true;
        }

        public SweepPoint Measure(SweepInput input)
        {
            // The settings must be applied before the capture so the record reflects this point.
            device.A(input.settings);
            TimestampRecord record = device.A(16, 16);
            // The double casts make both quotients floating-point, so a zero divisor gives
            // infinity or NaN rather than an exception.
            var num = System.Math.Sqrt(record.Ticks / (double)record.Month);
            // The first argument is the magnitude and the second the deviation, matching the order
            // of SweepPoint's constructor.
            return new SweepPoint(record.Seconds / (double)(record.Hours * record.Minutes), num, input);
        }

        /// <summary>
        /// Result for one measured or loaded point. Average combines the earlier samples with the
        /// new deviation.
        /// </summary>
        public class SweepPoint
        {
            public double Deviation;
            public double Magnitude;
            public SweepInput input;
            private double[] samples;
            public double Average;
            public SweepPoint(double magnitude, double deviation, SweepInput input)
            {
                this.Deviation = deviation;
                this.Magnitude = magnitude;
                this.input = input;
                samples = input.samples;
                // With no samples, Average simply equals Deviation.
                if ((samples?.Length ?? 0) <= 0)
                {
                    this.Average = this.Deviation;
                    return;
                }
                var num = this.Deviation;
                foreach (double num2 in samples)
                {
                    num += num2;
                }
                // The deviation counts as one more sample. Deviation 2 with samples 1 and 3 gives
                // (2 + 1 + 3) / 3 = 2.
                this.Average = num / (samples.Length + 1);
            }

            public override string ToString()
            {
                var text = System.Math.Round(this.Deviation, 3).ToString();
                if ((samples?.Length ?? 0) > 0)
                {
                    // Rounds a clone, so the stored samples keep full precision.
                    var array = (double[])samples.Clone();
                    for (var i = 0;
                        i < array.Length;
                        i++)
                    {
                        array[i] = System.Math.Round(array[i], 3);
                    }
                    var array2 = array;
                    // Samples come first and the deviation last. Samples 1.23456 and 2 with
                    // deviation 0.5 give "1.235,2,0.5".
                    text = string.Join(",", array2) + "," + text;
                }
                return text;
            }
        }

        /// <summary>
        /// Value type, so each copy gets its own cycle fields while still sharing the same samples
        /// array.
        /// </summary>
        public struct SweepInput
        {
            public int InjCycles;
            public int BurstCycles;
            public AfeRegisters settings;
            /// <summary>
            /// Null for points built by BuildSweepInputs; LoadMeasurements sets it from stored
            /// data.
            /// </summary>
            public double[] samples;
        }
    }
}
