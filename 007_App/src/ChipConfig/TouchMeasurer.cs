/*
 * Measures a touch panel's charging behaviour at each node. RunMeasurement calibrates the drive
 * level and ADC offset, captures one long-charge reference frame, then captures a sweep of frames
 * at increasing charge times. From these it derives per-node RC time constants, a capacitance
 * image and charge-percentage images. Every capture goes through CaptureImage, which sends a
 * complete settings object before sampling. Results stay in fields that BuildSummaryReport and
 * BuildFullReport read afterwards, so both reports need a completed RunMeasurement. Calibrate
 * writes adcOffset, which ToCapacitance, and through it ConvertFrame, depends on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Capture;
using CheckFramework;
using Control;
using MathNet.Numerics;

namespace ChipConfig
{
    /// <summary>
    /// One instance holds the configuration, captured frames and analysis results of a measurement;
    /// RunMeasurement overwrites them on each call.
    /// </summary>
    internal class TouchMeasurer
    {
        private IDevice device;
        private bool autoConfigure;
        private DateTime startTime;

        /// <summary>
        /// Charge time in microseconds for the full-charge reference frame. At 32 it is longer than
        /// the last sweep time of 31, so that frame is the 100% value the sweep frames are divided
        /// by.
        /// </summary>
        private double chargeTime = 32d;
        private double resetTime = 32;
        /// <summary>
        /// Sweep charge times are timeStart, timeStart+timeStep, and so on while not past timeEnd,
        /// so the defaults give 31 captures at 1 to 31 us.
        /// </summary>
        private double timeStep = 1;
        private double timeStart = 1d;
        private double timeEnd = 31d;
        private List<ImageData> frames = new List<ImageData>();
        private ImageData rcImage;
        private ImageData cmImage;
        private ImageData resetChargedImage;
        private ImageData fullChargedImage;
        /// <summary>
        /// Raw sweep frames in sweep order; entry k was charged for timeStart + k*timeStep, and
        /// every analysis and report loop relies on that mapping.
        /// </summary>
        private List<ImageData> chargedImages = new List<ImageData>();
        /// <summary>
        /// chargedImages[k] divided by the full-charge frame and multiplied by 100, filled by
        /// ComputeChargeStats.
        /// </summary>
        private List<ImageData> chargePercentImages = new List<ImageData>();
        /// <summary>
        /// Counterparts built from the d() result of each capture, kept index-aligned with the
        /// outer lists.
        /// </summary>
        private ImageData innerFullChargedImage;
        private List<ImageData> innerChargedImages = new List<ImageData>();
        private List<ImageData> innerChargePercentImages = new List<ImageData>();
        private double csaResetTime;
        private double csaInitTime;
        /// <summary>
        /// Front-end codes; the constructors overwrite these, and in auto mode RunMeasurement
        /// replaces them with the values Calibrate returns.
        /// </summary>
        private byte cfbSel = 63;
        private byte auxLevel = 127;
        private byte shGainSel = 1;
        private double vcd = 30;
        private int edges = 4;
        private int bursts = 4;
        /// <summary>
        /// ADC input span in volts used by ToCapacitance; the high end is refreshed from
        /// ReadAdcReference on each run.
        /// </summary>
        private double adcHighVoltage = 2.8;
        private double adcLowVoltage = 0.5;
        /// <summary>
        /// Raw-count offset from Calibrate's line fit, limited to ±100 and subtracted before
        /// scaling in ToCapacitance.
        /// </summary>
        private int adcOffset;

        private readonly double[] voltageSteps = { 2.3, 2.4, 2.5, 2.6, 2.7, 2.8, 2.9, 3.0 };

        /// <summary>
        /// First sweep charge time at which the percentage statistic exceeds 90; stays 0 when that
        /// never happens.
        /// </summary>
        public double Time90Percent { get; private set; }

        public double Time95Percent { get; private set; }

        private double AdcRange
        {
            // 2.3 V with the default limits of 2.8 and 0.5 V.
            get { return adcHighVoltage - adcLowVoltage; }
        }

        /// <summary>
        /// Manual configuration. It chains to the auto constructor for the shared defaults, then
        /// turns autoConfigure off so RunMeasurement keeps these codes instead of Calibrate's.
        /// </summary>
        public TouchMeasurer(IDevice device, byte vcd, byte cfbSel, byte shGainSel, int edges, int bursts)
            : this(device, edges, bursts)
        {
            autoConfigure = false;
            this.vcd = vcd;
            this.cfbSel = cfbSel;
            this.shGainSel = shGainSel;
            this.edges = edges;
            this.bursts = bursts;
        }
        /// <summary>
        /// Auto configuration: RunMeasurement adopts the drive level and codes that Calibrate
        /// picks. Both constructors end up with CSA reset and init times of 4 and 1 us.
        /// </summary>
        public TouchMeasurer(IDevice device, int edges, int bursts)
        {
            this.device = device;
            autoConfigure = true;
            this.edges = edges;
            this.bursts = bursts;
            vcd = 24d;
            cfbSel = 63;
            shGainSel = 1;
            this.csaResetTime = 4;
            this.csaInitTime = 1;
        }
        private double ReadAdcReference()
        {
            return 2.8;
        }

        /// <summary>
        /// Returns -1 when no value exceeds the threshold. Callers only use indexes above 0,
        /// because they need the sample before the crossing.
        /// </summary>
        private static int FindFirstAbove(double[] values, double threshold)
        {
            for (int i = 0; i < values.Length; i++) {
                if (values[i] > threshold) {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Estimates the RC time constant from the first sample that reaches 95%, 86.5% or 63.2% of
        /// fullValue. An RC charge reaches these at 3, 2 and 1 time constants. The crossing time is
        /// interpolated linearly between the two bracketing samples and divided by that multiple.
        /// Example with start 1, step 1, full 100 and samples 40, 70, 90, 96: 96 crosses 95 at
        /// index 3, fraction (95-90)/(96-90) = 0.833, time 1 + 2.833 = 3.833 us, tau 1.278.
        /// </summary>
        private static double InterpolateTimeConstant(double[] samples, double start, double step, double fullValue)
        {
            double level63 = 0.632d * fullValue;
            double level86 = 0.865d * fullValue;
            double level95 = 0.95d * fullValue;
            int index;
            int multiple = 0;
            int hitIndex = 0;
            double hitLevel = 0;

            for (index = 0; index < samples.Length; index++) {
                // A sample within 0.1% of the level, relative to the level, counts as reaching it
                // even if slightly below.
                if (samples[index] > level95 || Math.Abs((samples[index] - level95) / level95) < 0.001d) {
                    multiple = 3;
                    hitIndex = index;
                    hitLevel = level95;
                    break;
                }
            }

            // hitIndex stays 0 both when no sample reaches the level and when sample 0 already
            // does, so either case drops to the next lower level.
            if (hitIndex == 0) {
                for (index = 0; index < samples.Length; index++) {
                    if (samples[index] > level86 || Math.Abs((samples[index] - level86) / level86) < 0.001d) {
                        multiple = 2;
                        hitIndex = index;
                        hitLevel = level86;
                        break;
                    }
                }
                if (hitIndex == 0) {
                    for (index = 0; index < samples.Length; index++) {
                        if (samples[index] > level63 || Math.Abs((samples[index] - level63) / level63) < 0.001d) {
                            multiple = 1;
                            hitIndex = index;
                            hitLevel = level63;
                            break;
                        }
                    }
                }
            }

            // NaN when no level has a crossing after the first sample.
            if (hitIndex <= 0) {
                return double.NaN;
            }

            // The time at index i is start + step*i, so the crossing lies fraction of a step past
            // sample hitIndex-1.
            double fraction = (hitLevel - samples[hitIndex - 1]) / (samples[hitIndex] - samples[hitIndex - 1]);
            return (start + step * (hitIndex - 1 + fraction)) / multiple;
        }

        /// <summary>
        /// Fits a line to -ln(1 - v/full) against time, which equals t/tau for an ideal RC charge.
        /// It solves the line for the time it reaches 3 (95% charged) or, failing that, 2 (86.5%).
        /// A solution counts only if it falls between the two samples around the matching crossing
        /// in the data; otherwise NaN is returned and RunMeasurement falls back to
        /// InterpolateTimeConstant. Example: an ideal tau of 2 us gives slope 0.5 and intercept 0,
        /// so the line reaches 3 at 6 us and tau = 2.
        /// </summary>
        private static double FitTimeConstant(double[] samples, double start, double step, double fullValue)
        {
            // Raising fullValue to at least the largest sample keeps 1 - v/full from going
            // negative. A sample equal to the maximum would give -log(0) = +infinity, so only
            // samples below it enter the fit.
            for (int i = 0; i < samples.Length; i++) {
                if (samples[i] > fullValue) {
                    fullValue = samples[i];
                }
            }

            int count = samples.Length;
            double[] times = new double[count];
            double[] logs = new double[count];
            List<double> fitTimes = new List<double>();
            List<double> fitLogs = new List<double>();
            for (int i = 0; i < count; i++) {
                times[i] = start + step * i;
                logs[i] = -Math.Log(1d - samples[i] / fullValue);
                if (samples[i] < fullValue) {
                    fitTimes.Add(times[i]);
                    fitLogs.Add(logs[i]);
                }
            }
            // At least two points are needed to define a line.
            if (fitTimes.Count < 2) {
                return double.NaN;
            }
            // MathNet's Fit.Line returns the intercept first, then the slope.
            Tuple<double, double> line = Fit.Line(fitTimes.ToArray(), fitLogs.ToArray());
            double intercept = line.Item1;
            double slope = line.Item2;

            double tau = double.NaN;
            double level95 = 0.95d * fullValue;
            double level86 = 0.865d * fullValue;

            int index95 = FindFirstAbove(samples, level95);
            if (index95 > 0) {
                double threeTau = (3d - intercept) / slope;
                tau = threeTau / 3d;
                // Rejects a 3-tau solution outside the interval between the samples on either side
                // of the first 95% crossing.
                if (threeTau < times[index95 - 1] || threeTau > times[index95]) {
                    tau = double.NaN;
                }
            }
            // The 2-tau estimate is tried only when the 3-tau one is missing or rejected.
            if (double.IsNaN(tau)) {
                int index86 = FindFirstAbove(samples, level86);
                if (index86 > 0) {
                    double twoTau = (2d - intercept) / slope;
                    tau = twoTau / 2d;
                    if (twoTau < times[index86 - 1] || twoTau > times[index86]) {
                        tau = double.NaN;
                    }
                }
            }

            return tau;
        }

        /// <summary>
        /// Converts one raw count into a capacitance-scaled value. It subtracts adcOffset, maps the
        /// 1024-count scale onto AdcRange volts and clamps to [0, AdcRange]. It then divides by the
        /// front-end gain and the edge count, multiplies by a charge factor that grows with cfbSel
        /// + 2, and divides by vcd. Example with offset 24 and range 2.3 V: raw 536 gives
        /// (536-24)/1024*2.3 = 1.15 V before the gain step.
        /// </summary>
        private float ToCapacitance(float raw)
        {
            double coefficientA = 397.363d;
            double coefficientB = 201.043d;
            double supply = 5.347d;
            double charge = (coefficientA * (supply / 5d) + coefficientB) * (cfbSel + 2) / 1000d;
            double range = AdcRange;
            double voltage = (raw - adcOffset) / 1024d * range;
            // Clamping stops counts below the offset or above full scale from producing negative
            // or over-range values.
            if (voltage < 0) {
                voltage = 0;
            } else if (voltage > range) {
                voltage = range;
            }
            double gain = FrontendConfig.GainFromCode(shGainSel);
            // Uses edges, shGainSel and vcd as they stand at call time, so conversion has to come
            // after configuration.
            double perEdge = voltage / gain / edges;
            double drive = vcd;
            return (float)(charge * perEdge / drive);
        }

        /// <summary>
        /// Converts the microsecond timings into device ticks: each is multiplied by device.aN(),
        /// divided by 1,000,000 and rounded to the nearest tick. Only the charge time gets the
        /// extra margin tick. Every capture in this class comes through here. Each one sends a
        /// complete settings object, built from the arguments plus auxLevel, before requesting
        /// sampleCount samples on the given channels.
        /// </summary>
        private ImageData CaptureImage(byte burstCount, byte edgeCount, double charge, double reset, double init, byte cfb, byte shGain, int sampleCount, ChannelRange channels)
        {
            uint margin = 1u;
            uint chargeTicks = (uint)Math.Round(charge * device.aN() / 1000000d) + margin;
            uint resetTicks = (uint)Math.Round(reset * device.aN() / 1000000d);
            uint initTicks = (uint)Math.Round(init * device.aN() / 1000000d);

            F settings = new F(burstCount, edgeCount, 0xffff, chargeTicks, margin, initTicks, resetTicks, 2u);
            settings.agp = shGain;
            settings.agq = cfb;
            settings.agr = auxLevel;

            device.A(settings);

            return device.A(sampleCount, channels);
        }

        /// <summary>
        /// Builds a new image of the same size with ToCapacitance applied to every element, so the
        /// result depends on the current adcOffset and front-end settings.
        /// </summary>
        public ImageData ConvertFrame(ImageData raw)
        {
            int rows = raw.a();
            int columns = raw.A();
            ImageData result = new ImageData(columns, rows);
            for (int y = 0; y < rows; y++) {
                for (int x = 0; x < columns; x++) {
                    result.A(x, y, ToCapacitance(raw.A(x, y)));
                }
            }
            result.B(3);
            return result;
        }

        /// <summary>
        /// Fills chargePercentImages with the first count sweep frames, each divided by the
        /// full-charge frame and scaled by 100. Requires fullChargedImage to be set and count no
        /// larger than chargedImages.Count.
        /// </summary>
        public void ComputeChargeStats(int count)
        {
            chargePercentImages.Clear();
            int rows = fullChargedImage.a();
            int columns = fullChargedImage.A();
            for (int i = 0; i < count; i++) {
                chargePercentImages.Add(new ImageData(columns, rows));
                chargePercentImages[i] = chargedImages[i] / fullChargedImage * 100f;
                chargePercentImages[i].B(3);
            }
        }
        /// <summary>
        /// Same computation on the inner lists, so innerChargedImages and innerFullChargedImage
        /// must come from the same captures.
        /// </summary>
        public void ComputeNormalizedStats(int count)
        {
            innerChargePercentImages.Clear();
            int rows = innerFullChargedImage.a();
            int columns = innerFullChargedImage.A();
            for (int i = 0; i < count; i++) {
                innerChargePercentImages.Add(new ImageData(columns, rows));
                innerChargePercentImages[i] = innerChargedImages[i] / innerFullChargedImage * 100f;
                innerChargePercentImages[i].B(3);
            }
        }

        /// <summary>
        /// True as soon as any element reaches 1000; ToCapacitance treats raw counts on a 1024
        /// scale, so this flags values near the top of that scale.
        /// </summary>
        public static bool IsSaturated(ImageData image)
        {
            int rows = image.a();
            int columns = image.A();
            for (int y = 0; y < rows; y++) {
                for (int x = 0; x < columns; x++) {
                    if (image.A(x, y) >= 1000) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Configuration that Calibrate returns; RunMeasurement copies it into vcd, cfbSel and
        /// shGainSel only in auto mode.
        /// </summary>
        private struct SensorSettings
        {
            public double Vcd2;
            public byte CfbSel;
            public byte ShGainSel;
        }

        /// <summary>
        /// Picks a drive level and derives adcOffset. It captures at levels 10 and 32. If the
        /// level-32 statistic stays at or below 900 it keeps 32; otherwise it scales from the
        /// level-10 result and clamps to 10..32. For example, lowVcdMax 400 gives 8000/400 = 20,
        /// and lowVcdMax 200 gives 40, clamped to 32. If level 10 is also above 900, 10 is used.
        /// </summary>
        private SensorSettings Calibrate(ChannelRange channels)
        {
            byte vcdSetting = 32;
            byte cfb = 63;
            byte shGain = 1;

            // Each level change is followed by a 100 ms sleep before the next capture.
            device.A(true, (byte)10);
            Thread.Sleep(100);

            ImageData.ImageStatistics stats = this.CaptureImage((byte)bursts, (byte)edges, chargeTime, resetTime, this.csaInitTime, cfb, shGain, 8, channels).j();
            float lowVcdMax = stats.A();

            device.A(true, (byte)32);
            Thread.Sleep(100);

            stats = this.CaptureImage((byte)bursts, (byte)edges, chargeTime, resetTime, this.csaInitTime, cfb, shGain, 8, channels).j();

            if (stats.A() > 900f) {
                if (lowVcdMax > 900f) {
                    vcdSetting = 10;
                } else {
                    // The cast truncates toward zero before clamping.
                    uint scaled = (uint)(8000f / lowVcdMax);
                    if (scaled < 10u) {
                        scaled = 10u;
                    } else if (scaled > 32u) {
                        scaled = 32u;
                    }
                    vcdSetting = (byte)scaled;
                }
            } else {
                vcdSetting = 32;
            }

            device.A(true, vcdSetting);
            Thread.Sleep(100);

            stats = this.CaptureImage((byte)bursts, (byte)edges, chargeTime, resetTime, this.csaInitTime, cfb, shGain, 4, channels).j();

            // The returned CfbSel is 63, because it is stored before the loop below lowers cfb.
            SensorSettings settings = default(SensorSettings);
            settings.Vcd2 = (double)vcdSetting;
            settings.CfbSel = cfb;
            settings.ShGainSel = shGain;

            // Takes the mean at cfb 63, 59, 55 and 51, that is at x = 1/65, 1/61, 1/57 and 1/53,
            // reusing the capture just taken as the first point. The fitted line's intercept, the
            // mean extrapolated to x = 0, becomes adcOffset.
            int pointCount = 4;
            double[] inverseFeedback = new double[pointCount];
            double[] means = new double[pointCount];
            inverseFeedback[0] = 1.0 / (double)(cfb + 2);
            means[0] = stats.C();
            for (int i = 1; i < inverseFeedback.Length; i++) {
                cfb -= 4;
                stats = this.CaptureImage((byte)bursts, (byte)edges, chargeTime, resetTime, this.csaInitTime, cfb, shGain, 4, channels).j();
                inverseFeedback[i] = 1.0 / (double)(cfb + 2);
                means[i] = stats.C();
            }

            Tuple<double, double> line = Fit.Line(inverseFeedback, means);
            double intercept = line.Item1;
            // The int cast truncates toward zero, then the offset is limited to ±100 counts.
            adcOffset = (int)intercept;
            if (adcOffset > 100) {
                adcOffset = 100;
            } else if (adcOffset < -100) {
                adcOffset = -100;
            }

            return settings;
        }

        /// <summary>
        /// Runs the whole measurement and leaves every result in fields for the report builders.
        /// Progress goes to the optional callback as a percentage and a message. The device call
        /// before the try and the one in finally bracket the run, and finally makes the closing
        /// call even when a capture or the analysis throws.
        /// </summary>
        public void RunMeasurement(Action<int, string> progress)
        {
            // Cleared first so the null checks in the report builders see no frames from an
            // earlier run if this one fails before recapturing them.
            resetChargedImage = null;
            fullChargedImage = null;
            innerFullChargedImage = null;

            try
            {
                device.a(((DeviceConnection)device).aR().f(), 100, 5);
                ChannelRange channels = device.A();
                startTime = DateTime.Now;

                progress?.Invoke(0, "Sensor measurement started at " + startTime.ToString("s") + "." + Environment.NewLine);
                progress?.Invoke(10, "Configuring the device..." + Environment.NewLine);

                // Calibrate runs in both modes, so adcOffset is re-derived every time; only auto
                // mode adopts its settings.
                SensorSettings settings = this.Calibrate(channels);
                if (autoConfigure) {
                    vcd = settings.Vcd2;
                    cfbSel = settings.CfbSel;
                    shGainSel = settings.ShGainSel;
                }
                // Applies the final drive level, rounded to a whole number, and waits 100 ms
                // before capturing.
                device.A(true, (byte)Math.Round(vcd));
                Thread.Sleep(100);
                this.adcHighVoltage = this.ReadAdcReference();

                progress?.Invoke(10, "Vcd = " + vcd.ToString() + "V" + Environment.NewLine);
                progress?.Invoke(10, "CfbSel = 0x" + cfbSel.ToString("X2") + Environment.NewLine);
                progress?.Invoke(10, "SHGainSel = " + shGainSel.ToString() + Environment.NewLine);

                int sampleCount = 4;
                // The reference frame uses chargeTime (32 us), longer than any sweep time,
                // together with csaResetTime rather than resetTime.
                this.fullChargedImage = this.CaptureImage((byte)bursts, (byte)edges, chargeTime, this.csaResetTime, this.csaInitTime, cfbSel, shGainSel, sampleCount, channels);
                // Built from the same capture as the full frame, so the inner percentages divide
                // matching data.
                this.innerFullChargedImage = fullChargedImage.d();

                // Saturation only produces a warning; the run continues.
                if (IsSaturated(fullChargedImage)) {
                    progress?.Invoke(15, "WARNING!!! The signal is saturated." + Environment.NewLine);
                }

                int step = 50;
                progress?.Invoke(step++, "Capturing image.");

                this.chargedImages.Clear();
                this.innerChargedImages.Clear();

                // With the defaults the 31 captures move progress from 51 to 81, below the fixed
                // 91 reported after the analysis.
                double time = this.timeStart;
                while (time <= timeEnd) {
                    progress?.Invoke(step++, ".");

                    ImageData image = this.CaptureImage((byte)bursts, (byte)edges, time, this.csaResetTime, this.csaInitTime, cfbSel, shGainSel, sampleCount, channels);
                    chargedImages.Add(image);
                    // Each capture feeds both lists, keeping them index-aligned.
                    innerChargedImages.Add(image.d());
                    time += this.timeStep;
                }

                progress?.Invoke(step++, " Done." + Environment.NewLine);
                progress?.Invoke(step++, "Analyzing...");

                // The RC image takes its size from the full-charge frame and is filled by reading
                // the sweep frames at the same coordinates.
                int rows = fullChargedImage.a();
                int columns = fullChargedImage.A();
                rcImage = new ImageData(columns, rows);
                int imageCount = chargedImages.Count;
                // One buffer is reused for every node and overwritten with that node's sweep
                // values.
                var samples = new double[imageCount];
                for (int y = 0; y < rows; y++) {
                    for (int x = 0; x < columns; x++) {
                        for (int k = 0; k < samples.Length; k++) {
                            samples[k] = chargedImages[k].A(x, y);
                        }

                        double fullValue = fullChargedImage.A(x, y);
                        // The line fit is tried first. A NaN or non-positive tau falls back to
                        // interpolation, and if that finds no crossing either, the node keeps NaN.
                        double tau = FitTimeConstant(samples, timeStart, timeStep, fullValue);
                        if (double.IsNaN(tau) || tau <= 0) {
                            tau = InterpolateTimeConstant(samples, timeStart, timeStep, fullValue);
                        }

                        rcImage.A(x, y, (float)tau);
                    }
                }
                rcImage.B(3);

                progress?.Invoke(91, ".");

                // resetChargedImage is preferred when present; otherwise the Cm image is converted
                // from the full-charge frame.
                if (resetChargedImage != null) {
                    cmImage = ConvertFrame(resetChargedImage);
                } else {
                    cmImage = ConvertFrame(fullChargedImage);
                }

                progress?.Invoke(92, ".");

                // Both use imageCount, so the percentage lists match the sweep length.
                ComputeChargeStats(imageCount);
                ComputeNormalizedStats(imageCount);

                // Each time is the first sweep charge time whose percentage image has an a()
                // statistic above 90 or 95. The loop stops at the first 95 hit, and a threshold
                // never exceeded leaves 0. For example, if index 4 is the first above 90,
                // Time90Percent is 1 + 4*1 = 5 us.
                Time90Percent = 0;
                Time95Percent = 0;
                for (int i = 0; i < chargePercentImages.Count; i++) {
                    ImageData.ImageStatistics stats = chargePercentImages[i].j();
                    if (Time90Percent <= 0 && stats.a() > 90) {
                        Time90Percent = timeStart + i * timeStep;
                    }
                    if (Time95Percent <= 0 && stats.a() > 95) {
                        Time95Percent = timeStart + i * timeStep;
                        break;
                    }
                }

                progress?.Invoke(93, Environment.NewLine);
                progress?.Invoke(100, "Completed." + Environment.NewLine);
            }
            finally
            {
                ((DeviceConnection)device).A(100, 5);
            }
        }

        /// <summary>
        /// Builds a text report: a fixed-width charge-percentage table with one row per sweep time,
        /// then Cm statistics, then statistics of the reset and full-charge frames when present.
        /// InvariantCulture keeps the decimal point the same in every locale. It reads cmImage, so
        /// it needs a completed RunMeasurement.
        /// </summary>
        public string BuildSummaryReport()
        {
            IFormatProvider culture = CultureInfo.InvariantCulture;
            StringBuilder report = new StringBuilder();

            report.AppendLine("# Charge percentage");
            report.AppendLine("Time(uS)  Mean(%)  Std(%)  Max(%)  Min(%)");

            double time = timeStart;
            foreach (ImageData image in chargePercentImages) {
                ImageData.ImageStatistics stats = image.j();

                // Time takes 5 columns and each statistic 8 columns with three decimals.
                report.AppendFormat(culture, "{0,5}   {1,8:F3}{2,8:F3}{3,8:F3}{4,8:F3}", time,
                    Math.Round(stats.C(), 3), Math.Round(stats.D(), 3), Math.Round(stats.A(), 3), Math.Round(stats.a(), 3));
                report.AppendLine();
                time += timeStep;
            }
            report.AppendLine();

            ImageData.ImageStatistics summary = cmImage.j();

            report.AppendLine("# Cm");
            report.AppendLine("## Average");
            report.AppendLine(Math.Round(summary.C(), 3).ToString(culture));
            report.AppendLine("## Max");
            report.AppendLine(Math.Round(summary.A(), 3).ToString(culture));
            report.AppendLine("## Min");
            report.AppendLine(Math.Round(summary.a(), 3).ToString(culture));
            report.AppendLine();

            if (resetChargedImage != null) {
                summary = resetChargedImage.j();

                report.AppendFormat(culture, "# {0}-usec reset {1}-usec charged image", resetTime, chargeTime);
                report.AppendLine();
                report.AppendLine("## Average");
                report.AppendLine(Math.Round(summary.C(), 3).ToString(culture));
                report.AppendLine("## Max");
                report.AppendLine(Math.Round(summary.A(), 3).ToString(culture));
                report.AppendLine("## Min");
                report.AppendLine(Math.Round(summary.a(), 3).ToString(culture));
                report.AppendLine();
            }

            if (fullChargedImage != null) {
                summary = fullChargedImage.j();

                report.AppendFormat(culture, "# {0}-usec reset {1}-usec charged image", this.csaResetTime, chargeTime);
                report.AppendLine();
                report.AppendLine("## Average");
                report.AppendLine(Math.Round(summary.C(), 3).ToString(culture));
                report.AppendLine("## Max");
                report.AppendLine(Math.Round(summary.A(), 3).ToString(culture));
                report.AppendLine("## Min");
                report.AppendLine(Math.Round(summary.a(), 3).ToString(culture));
                report.AppendLine();
            }

            return report.ToString();
        }

        /// <summary>
        /// Builds a comma-separated report. It holds a header with settings and channel ranges, a
        /// charge-percentage table per sweep time, RC and Cm statistics and images, and the raw
        /// frames. When the glw() flag is set it adds uniformity columns and a per-node dump. It
        /// reads rcImage and cmImage, so it needs a completed RunMeasurement.
        /// </summary>
        public string BuildFullReport()
        {
            // Channel ranges are inclusive, so first 0 and last 39 count 40 channels.
            int cdCount = device.O() - device.n() + 1;
            int csCount = device.P() - device.o() + 1;
            IFormatProvider culture = CultureInfo.InvariantCulture;
            StringBuilder report = new StringBuilder();
            report.AppendLine("# " + device.B() + " Touch Panel Measurement");
            report.AppendLine("# " + startTime.ToString("s"));
            report.AppendLine("# " + Application.ProductName + " " + Application.ProductVersion);
            report.AppendLine("# " + device.b());
            report.AppendLine("# Vcd(V) = " + vcd.ToString());
            report.AppendLine("# CfbSel = " + cfbSel.ToString());
            report.AppendLine("# ShGain = " + shGainSel.ToString());
            report.AppendLine("# CsaReset(uS) = " + this.csaResetTime.ToString());
            report.AppendLine("# CsaInit(uS) = " + this.csaInitTime.ToString());
            report.AppendLine("# Bursts = " + bursts.ToString());
            report.AppendLine("# Edges = " + edges.ToString());
            report.AppendLine("# CS channels = " + device.o().ToString() + " -> " + device.P().ToString() + " ( " + csCount.ToString() + " channels)");
            report.AppendLine("# CD channels = " + device.n().ToString() + " -> " + device.O().ToString() + " ( " + cdCount.ToString() + " channels)");
            report.AppendLine();

            report.AppendLine("# Charge percentage");
            report.Append("Time(uS),Mean(%),Std(%),Max(%),Min(%)");
            if (SelsaTiaGui.Program.gdl.glu.glw()) {
                report.Append(",Uniformity(%),InnerFrameUniformity(%)");
            }
            report.AppendLine();

            double time = this.timeStart;

            // Uniformity comes from the raw sweep frames, not the percentage images. Both lists
            // are indexed in step with chargePercentImages, which has the same number of entries
            // after RunMeasurement.
            List<double> uniformity = new List<double>();
            foreach (ImageData image in this.chargedImages) {
                ImageData.ImageStatistics stats = image.j();

                uniformity.Add(Math.Round((double)stats.d(), 3));
            }

            List<double> innerUniformity = new List<double>();
            foreach (ImageData image in this.innerChargedImages) {
                ImageData.ImageStatistics stats = image.j();

                innerUniformity.Add(Math.Round((double)stats.d(), 3));
            }

            int index = 0;
            foreach (ImageData image in this.chargePercentImages) {
                ImageData.ImageStatistics stats = image.j();

                report.Append(time.ToString(culture) + ",");
                report.Append(Math.Round(stats.C(), 3).ToString(culture) + ",");
                report.Append(Math.Round(stats.D(), 3).ToString(culture) + ",");
                report.Append(Math.Round((double)stats.A(), 3).ToString(culture) + ",");
                report.Append(Math.Round((double)stats.a(), 3).ToString(culture) + ",");

                // With these columns added, each row ends in a trailing comma.
                if (SelsaTiaGui.Program.gdl.glu.glw()) {
                    report.Append(uniformity[index].ToString(culture) + ",");
                    report.Append(innerUniformity[index].ToString(culture) + ",");
                }
                report.AppendLine();
                time = time + this.timeStep;
                index++;
            }
            report.AppendLine();
            // The RC statistics include any NaN nodes that neither estimator could resolve.
            ImageData.ImageStatistics summary = this.rcImage.j();
            report.AppendLine("# RC time constant");
            report.AppendLine("## Average");
            report.AppendLine(Math.Round((double)summary.C(), 3).ToString(culture));
            report.AppendLine("## Standard deviation");
            report.AppendLine(Math.Round((double)summary.D(), 3).ToString(culture));
            report.AppendLine("## Max");
            report.AppendLine(Math.Round((double)summary.A(), 3).ToString(culture));
            report.AppendLine("## Min");
            report.AppendLine(Math.Round((double)summary.a(), 3).ToString(culture));
            report.AppendLine();
            report.AppendLine("# RC time constant image");
            report.AppendLine(this.rcImage.i());
            summary = this.cmImage.j();
            report.AppendLine("# Cm");
            report.AppendLine("## Average");
            report.AppendLine(Math.Round(summary.C(), 3).ToString(culture));
            report.AppendLine("## Standard deviation");
            report.AppendLine(Math.Round(summary.D(), 3).ToString(culture));
            report.AppendLine("## Max");
            report.AppendLine(Math.Round(summary.A(), 3).ToString(culture));
            report.AppendLine("## Min");
            report.AppendLine(Math.Round(summary.a(), 3).ToString(culture));
            report.AppendLine();
            report.AppendLine("# Cm image");
            report.AppendLine(this.cmImage.i());

            if (this.resetChargedImage != null) {
                report.AppendFormat(culture, "# Full reset and charged image: {0}-usec reset and {1}-usec charged{2}", resetTime, chargeTime, Environment.NewLine);
                report.AppendLine(this.resetChargedImage.i());
            }

            if (this.fullChargedImage != null) {
                report.AppendFormat(culture, "# Full charged image: {0}-usec reset and {1}-usec charged{2}", csaResetTime, chargeTime, Environment.NewLine);
                report.AppendLine(this.fullChargedImage.i());
            }

            time = this.timeStart;
            foreach (ImageData image in this.chargedImages) {
                report.AppendLine("# Image charged for " + time.ToString() + " usec");
                report.AppendLine(image.i());
                time += this.timeStep;
            }

            // Per-node dump: x, y and rc, the full value, and the 95% and 86.5% levels labelled
            // 3rc and 2rc as in FitTimeConstant, followed by that node's value at each sweep time.
            if (SelsaTiaGui.Program.gdl.glu.glw()) {
                int rows = this.fullChargedImage.a();
                int columns = this.fullChargedImage.A();

                float[] values = new float[this.chargedImages.Count];

                report.AppendLine("# Extra info");
                report.Append("x,y,rc,full_charged,3rc,2rc,");
                for (int k = 0; k < values.Length; k++) {
                    report.AppendFormat(culture, "t={0},", this.timeStart + this.timeStep * k);
                }
                report.AppendLine();

                for (int y = 0; y < rows; y++) {
                    for (int x = 0; x < columns; x++) {
                        for (int k = 0; k < values.Length; k++) {
                            values[k] = chargedImages[k].A(x, y);
                        }

                        float fullValue = this.fullChargedImage.A(x, y);
                        report.AppendFormat(culture, "{0},{1},{2},", x, y, rcImage.A(x, y));
                        report.AppendFormat(culture, "{0},{1},{2},", fullValue, fullValue * 0.95f, fullValue * 0.865f);

                        for (int k = 0; k < values.Length; k++) {
                            report.Append(values[k].ToString(culture));
                            report.Append(",");
                        }
                        report.AppendLine();
                    }
                }
            }

            return report.ToString();
        }

        /// <summary>
        /// Returns a file name, not a full path, built from connection.B(), the current date and
        /// the first three-digit number from 000 to 999 not already present in folder. If all 1000
        /// exist, it returns the same name without a number.
        /// </summary>
        public static string BuildUniqueFileName(DeviceConnection connection, string folder)
        {
            for (int i = 0; i < 1000; i++) {
                // {2:d3} pads the counter to three digits, so 7 becomes 007.
                string fileName = string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}_{2:d3}.csv", connection.B(), DateTime.Now, i);
                if (!File.Exists(Path.Combine(folder, fileName))) {
                    return fileName;
                }
            }
            return string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}.csv", connection.B(), DateTime.Now);
        }
    }
}
