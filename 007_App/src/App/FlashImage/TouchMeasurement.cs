/*
 * Measures how a touch panel's nodes charge over time and reports the results. RunMeasurement
 * switches the device to measurement mode and runs Calibrate to pick a Vcd code and the offset
 * ConvertValue subtracts. It then captures one full-charged image and one image per charge time
 * from timeStart to timeEnd. Each node's RC time constant comes from its sample series, first by a
 * log-linear fit and otherwise by interpolation. The full-charged image becomes a Cm image, and
 * each charged image divided by the full one gives charge percentages. All of this is held in
 * instance fields, so BuildSummary, BuildCsvReport, GetIntercept and GetSlope give meaningful
 * output only after RunMeasurement completes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MathNet.Numerics;
using App.Sync;
using Capture;
using CheckFramework;
using Control;

namespace App.FlashImage
{
    class TouchMeasurement
    {
        /// <summary>
        /// Settings chosen by Calibrate; RunMeasurement copies them into vcd, cfbSel and shGainSel
        /// only when autoCalibrate is true.
        /// </summary>
        struct CalibrationResult
        {
            public double Vcd3;
            public byte CfbSel;
            public byte ShGainSel;
        }

        TouchDevice device;

        /// <summary>
        /// True from the three-argument constructor; the six-argument one chains to it and then
        /// clears this, so its explicit vcd, cfbSel and shGainSel are kept.
        /// </summary>
        bool autoCalibrate;
        DateTime startTime;
        ImageData rcImage;
        ImageData cmImage = null;
        ImageData resetChargedImage = null;
        ImageData fullChargedImage = null;
        ImageData innerFullChargedImage = null;
        List<ImageData> chargedImages = new List<ImageData>();
        List<ImageData> chargePercentages = new List<ImageData>();
        List<ImageData> innerChargedImages = new List<ImageData>();
        List<ImageData> innerChargePercentages = new List<ImageData>();
        /// <summary>
        /// Durations here are in microseconds, matching the report labels and the 1e6 divisor
        /// CaptureImage applies with the timer clock.
        /// </summary>
        private double chargeTime = 32;
        private double fullResetTime = 32
           ;
        private double timeStep = 1;
        /// <summary>
        /// RunMeasurement captures one charged image per time from timeStart to timeEnd inclusive
        /// in timeStep increments, so the defaults give 31 images at 1, 2, ... 31.
        /// </summary>
        private double timeStart = 1;
        private double timeEnd = 31;
        private byte cfbSel = 63;
        private byte trimCode = 31;
        private byte shGainSel = 1;
        double vcd = 30;
        double csaResetTime = 4;
        int edges = 4;
        int bursts = 4;

        /// <summary>
        /// Raw-count offset subtracted in ConvertValue; Calibrate sets it from a line fit and
        /// clamps it to -100..100, and it is 0 before the first calibration.
        /// </summary>
        int offset;


        /// <summary>
        /// Replaced by ReadHighVoltage during RunMeasurement; its difference from lowVoltage is the
        /// full-scale range ConvertValue maps 1024 counts onto (2.3 with these defaults).
        /// </summary>
        double highVoltage = 2.8;
        double lowVoltage = 0.5;
        double csaInitTime = 1;
        /// <summary>
        /// After RunMeasurement, the first charge time at which every node's charge percentage
        /// exceeds 90, or 0 if none does.
        /// </summary>
        public double GetIntercept()
        {
            return intercept;
        }
        void SetIntercept(double value)
        {
            intercept = value;
        }
        /// <summary>
        /// After RunMeasurement, the first charge time at which every node's charge percentage
        /// exceeds 95, or 0 if none does.
        /// </summary>
        public double GetSlope()
        {
            return slope;
        }
        void SetSlope(double value)
        {
            slope = value;
        }

        double intercept = 0;
        double slope = 0;

        /// <summary>
        /// Eight entries, one for each value of the 3-bit field ReadHighVoltage extracts, so any
        /// register value maps to a valid index.
        /// </summary>
        readonly double [] voltageTable = new double[] { 2.3, 2.4, 2.5, 2.6, 2.7, 2.8, 2.9, 3.0 };

        double GetVoltageRange()
        {
            return (highVoltage - lowVoltage);
        }

        /// <summary>
        /// The chained constructor runs first and sets defaults, then this body overrides them; vcd
        /// arrives as a byte, so manual mode only uses whole numbers.
        /// </summary>
        public TouchMeasurement(TouchDevice device, byte vcd, byte cfbSel, byte shGainSel, int edges, int bursts) : this(device, edges, bursts)
        {
            autoCalibrate = false;
            this.vcd = vcd;
            this.cfbSel = cfbSel;
            this.shGainSel = shGainSel;
            this.edges = edges;
            this.bursts = bursts;
        }

        public TouchMeasurement(TouchDevice device, int edges, int bursts)
        {
            this.device = device;

            autoCalibrate = true;
            this.edges = edges;
            this.bursts = bursts;

            vcd = 24;
            cfbSel = 63;
            shGainSel = 1;
            csaResetTime = 4;
            csaInitTime = 1;
        }




        double ReadHighVoltage()
        {
            uint index;
            // Shift binds tighter than &, so this takes bits 8 to 10: a register value of 0x0500
            // gives index 5 and returns 2.8.
            index = ((DeviceConnection)device).ReadRegister(8393932u) >> 8 & 7u;

            return voltageTable[index];
        }

        /// <summary>
        /// Strictly greater than level; -1 if no sample exceeds it. Callers treat index 0 like -1
        /// because they need a previous sample to bracket the crossing.
        /// </summary>
        static int FindFirstAbove(double[] samples, double level)
        {
            for (int i = 0; i < samples.Length; i++)
            {
                if (samples[i] > level)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Fallback estimate: for exponential charging, 95%, 86.5% and 63.2% of the final value are
        /// reached at 3, 2 and 1 time constants, so the crossing time of the highest level reached
        /// is divided by that multiple. A sample within 0.1% of a level counts as reaching it.
        /// </summary>
        static double EstimateTimeConstantByInterpolation(double[] samples, double start, double step, double fullValue)
        {
            double level632 = 0.632 * fullValue;
            double level865 = 0.865 * fullValue;
            double level95 = 0.95 * fullValue;
            int i;
            int order = 0;
            int found = 0;
            double level = 0;

            for (i = 0; i < samples.Length; i++)
            {
                if (samples[i] > level95 || Math.Abs((samples[i] - level95) / level95) < 1e-3)
                {
                    order = 3;
                    found = i;
                    level = level95;
                    break;
                }
            }

            // found stays 0 both when no sample reaches a level and when the first sample already
            // does, so either case drops to the next lower level.
            if (found == 0)
            {
                for (i = 0; i < samples.Length; i++)
                {
                    if (samples[i] > level865 || Math.Abs((samples[i] - level865) / level865) < 1e-3)
                    {
                        order = 2;
                        found = i;
                        level = level865;
                        break;
                    }
                }

                if (found == 0)
                {
                    for (i = 0; i < samples.Length; i++)
                    {
                        if (samples[i] > level632 || Math.Abs((samples[i] - level632) / level632) < 1e-3)
                        {
                            order = 1;
                            found = i;
                            level = level632;
                            break;
                        }
                    }
                }
            }

            // A crossing at index 1 or later is needed to interpolate between two samples;
            // otherwise the result is NaN.
            if (found <= 0)
            {
                return double.NaN;
            }
            else
            {
                // Linear interpolation: with fullValue 100, start 1, step 1 and samples {40, 70,
                // 90, 96}, the 95 level lies at index 3 with fraction (95-90)/(96-90)=0.833, time
                // 1+2.833=3.833, result 3.833/3=1.278.
                double fraction = (level - samples[found - 1]) / (samples[found] - samples[found - 1]);

                return ((start + step * (found - 1 + fraction)) / order);
            }
        }

        /// <summary>
        /// Primary estimate: for s = full(1 - e^(-t/τ)), -ln(1 - s/full) equals t/τ, so a line
        /// fitted through these values has slope 1/τ and reaches 3 where t = 3τ.
        /// </summary>
        static double EstimateTimeConstantByFit(double[] samples, double start, double step, double fullValue)
        {
            // Raising fullValue to the largest sample keeps 1 - s/full non-negative; any sample
            // equal to it yields an infinite log and is left out of the fit.
            for (int i = 0; i < samples.Length; i++)
            {
                if (samples[i] > fullValue)
                {
                    fullValue = samples[i];
                }
            }

            int count = samples.Length;
            double[] times = new double[count];
            double[] logs = new double[count];

            List<double> fitTimes = new List<double>();
            List<double> fitLogs = new List<double>();

            for (int i = 0; i < count; i++)
            {
                times[i] = start + step * i;
                logs[i] = -Math.Log(1.0 - samples[i] / fullValue);
                if (!double.IsInfinity(logs[i]) && !double.IsNaN(logs[i]))
                {
                    fitTimes.Add(times[i]);
                    fitLogs.Add(logs[i]);
                }
            }

            // A line needs two points; with fewer usable samples the caller falls back to
            // interpolation.
            if (fitTimes.Count < 2)
            {
                return double.NaN;
            }

            // Fit.Line returns the least-squares intercept in Item1 and the slope in Item2.
            Tuple<double, double> line = Fit.Line(fitTimes.ToArray(), fitLogs.ToArray());
            double lineIntercept = line.Item1;
            double lineSlope = line.Item2;
            double timeConstant = double.NaN;
            double level95 = 0.95 * fullValue;
            double level865 = 0.865 * fullValue;
            int index;

            // The fitted time for log 3 (95%) is accepted only if it lies between the two samples
            // that straddle the first measured 95% crossing; otherwise the 86.5% level and log 2
            // are tried the same way, and NaN remains if neither passes.
            index = FindFirstAbove(samples, level95);
            if (index > 0)
            {
                double time3 = (3.0 - lineIntercept) / lineSlope;
                timeConstant = time3 / 3;
                if (time3 < times[index - 1] || time3 > times[index])
                {
                    timeConstant = double.NaN;
                }
            }

            if (double.IsNaN(timeConstant))
            {
                int index2 = FindFirstAbove(samples, level865);
                if (index2 > 0)
                {
                    double time2 = (2.0 - lineIntercept) / lineSlope;
                    timeConstant = time2 / 2;

                    if (time2 < times[index2 - 1] || time2 > times[index2])
                    {
                        timeConstant = double.NaN;
                    }
                }
            }

            return timeConstant;
        }

        /// <summary>
        /// Converts a raw count to the Cm value: subtract offset, map 1024 counts onto the voltage
        /// range clamped to 0..range, divide by the gain HoppingSet.GainValueOf gives for shGainSel
        /// and by edges, then scale by a factor proportional to cfbSel + 2 and divide by vcd. With
        /// offset 0 and range 2.3, a count of 512 gives 1.15 before the gain.
        /// </summary>
        float ConvertValue(float value)
        {
            double clock = 397.363;
            double baseDelay = 201.043;
            double gainFactor = 5.347;
            double scale = (clock * (gainFactor / 5) + baseDelay) * (cfbSel + 2) / 1000.0;
            double range = GetVoltageRange();
            double voltage = ((value - offset) / 1024.0) * range;
            double gain;

            if (voltage < 0)
            {
                voltage = 0;
            }
            else if (voltage > range)
            {
                voltage = range;
            }

            gain = HoppingSet.GainValueOf(shGainSel);

            double charge = (voltage / gain / edges);
            double drive = vcd;

            return (float)(scale * charge / (drive));
        }

        /// <summary>
        /// Turns microsecond durations into timer cycles as round(t * clock / 1e6), with one extra
        /// cycle on the charge phase; if GetTimerClock returned 10,000,000, a 4 us reset would be
        /// 40 cycles and a 1 us charge 11. The registers, including the trimCode field as trim, are
        /// applied before capturing.
        /// </summary>
        ImageData CaptureImage(byte burstCount, byte edgeCount, double charge, double reset, double init, byte feedbackSel, byte gainSel, int frames, ChannelRange channels)
        {
            uint minCycles = 1u;
            uint chargeCycles, resetCycles, initCycles;

            chargeCycles = (uint)Math.Round(charge * device.GetTimerClock() / 1e6) + minCycles;
            resetCycles = (uint)Math.Round(reset * device.GetTimerClock() / 1e6);
            initCycles = (uint)Math.Round(init * device.GetTimerClock() / 1e6);
            FrontendRegisters registers = new FrontendRegisters(burstCount, edgeCount, 0, chargeCycles, minCycles, initCycles, resetCycles, 2U);

            registers.ShGainSel = gainSel;
            registers.CfbSel = feedbackSel;
            registers.Trim = trimCode;

            device.Apply(registers);
            return device.Capture(frames, channels);
        }

    
        /// <summary>
        /// Builds a new image rather than modifying the input; each pixel goes through ConvertValue
        /// and the result is rounded to 3 decimals.
        /// </summary>
        public ImageData ConvertImage(ImageData image)
        {
            int height, width;
            int y, x;
            ImageData result;

            height = image.GetHeight();
            width = image.GetWidth();

            result = new ImageData(width, height);
            for (y = 0; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    result.SetValue(x, y, ConvertValue(image.GetValue(x, y)));
                }
            }

            result.Round(3);

            return result;
        }

        /// <summary>
        /// Each charged image is divided by the full-charged image and scaled to percent using
        /// ImageData operators; count must not exceed chargedImages.Count, and the image added
        /// first only reserves the slot that the next line replaces.
        /// </summary>
        public void ComputeChargeStats(int count)
        {
            chargePercentages.Clear();

            int height, width, i;

            height = fullChargedImage.GetHeight();
            width = fullChargedImage.GetWidth();
            for (i = 0; i < count; i++)
            {
                chargePercentages.Add(new ImageData(width, height));
                chargePercentages[i] = chargedImages[i] / fullChargedImage * 100f;
                chargePercentages[i].Round(3);
            }
        }

        /// <summary>
        /// Same calculation as ComputeChargeStats, applied to the inner-frame images and the inner
        /// frame of the full-charged image.
        /// </summary>
        public void ComputeBaselineStats(int count)
        {
            innerChargePercentages.Clear();

            int height, width, i;

            height = innerFullChargedImage.GetHeight();
            width = innerFullChargedImage.GetWidth();
            for (i = 0; i < count; i++)
            {
                innerChargePercentages.Add(new ImageData(width, height));
                innerChargePercentages[i] = innerChargedImages[i] / innerFullChargedImage * 100f;
                innerChargePercentages[i].Round(3);
            }
        }

        /// <summary>
        /// Returns at the first raw value of 1000 or more; RunMeasurement only reports this as a
        /// warning and continues.
        /// </summary>
        public static bool IsSaturated(ImageData image)
        {
            int height, width;
            int y, x;
            float value;

            height = image.GetHeight();
            width = image.GetWidth();
            for (y = 0; y < height; y++)
            {
                for (x = 0; x < width; x++)
                {
                    value = image.GetValue(x, y);

                    if (value >= 1000)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses a Vcd code and the conversion offset. It captures at Vcd codes 10 and 32 with
        /// cfbSel 63 and gain 1. If the code-32 maximum stays at 900 or below it keeps 32; if even
        /// code 10 exceeds 900 it uses 10. Otherwise it picks 8000 divided by the code-10 maximum,
        /// clamped to 10..32.
        /// </summary>
        CalibrationResult Calibrate(ChannelRange channels)
        {
            byte vcdCode = 32;
            byte feedbackSel = 63;
            byte gainSel = 1;

            device.SetVcd(true, (byte)10);
            System.Threading.Thread.Sleep(100);
            ImageData.ImageStatistics stats = CaptureImage((byte)bursts, (byte)edges, chargeTime, fullResetTime, csaInitTime, feedbackSel, gainSel, 8, channels).GetStatistics();
            stats.GetMean();
            float lowVcdMax = stats.GetMax();

            device.SetVcd(true, (byte)32);
            System.Threading.Thread.Sleep(100);

            stats = CaptureImage((byte)bursts, (byte)edges, chargeTime, fullResetTime, csaInitTime, feedbackSel, gainSel, 8, channels).GetStatistics();
            stats.GetMean();

            uint code;

            if (stats.GetMax() > 900)
            {
                if (lowVcdMax > 900)
                {
                    vcdCode = 10;
                }
                else
                {
                    // Example: a code-10 maximum of 400 gives 20; a maximum of 200 gives 40,
                    // clamped to 32.
                    code = (uint)(8000f / lowVcdMax);
                    if (code < 10)
                    {
                        code = 10;
                    }
                    else if (code > 32)
                    {
                        code = 32;
                    }
                    vcdCode = (byte)code;
                }
            }
            else
            {
                vcdCode = 32;
            }

            device.SetVcd(true, vcdCode);
            System.Threading.Thread.Sleep(100);

            double[] inverseFeedback;
            double[] means;
            double fitIntercept;
            CalibrationResult ret;

            // Offset calibration: the mean is sampled at cfbSel 63, 59, 55 and 51 and fitted
            // against 1/(cfbSel + 2); the intercept is the mean extrapolated to 1/(cfbSel + 2) =
            // 0.
            stats = CaptureImage((byte)bursts, (byte)edges, chargeTime, fullResetTime, csaInitTime, feedbackSel, gainSel, 4, channels).GetStatistics();
            ret = new CalibrationResult();
            inverseFeedback = new double[4];
            means = new double[4];
            ret.Vcd3 = vcdCode;
            // Recorded before the loop lowers feedbackSel, so the result always reports cfbSel 63
            // and gain 1.
            ret.CfbSel = feedbackSel;
            ret.ShGainSel = gainSel;

            inverseFeedback[0] = (double)1 / (feedbackSel + 2);
            means[0] = (double)stats.GetMean();

            for (int i = 1; i < inverseFeedback.Length; i++)
            {
                feedbackSel -= 4;

                stats = CaptureImage((byte)bursts, (byte)edges, chargeTime, fullResetTime, csaInitTime, feedbackSel, gainSel, 4, channels).GetStatistics();
                inverseFeedback[i] = (double)1 / (feedbackSel + 2);
                means[i] = (double)stats.GetMean();
            }

            Tuple<double, double> fit;

            fit = Fit.Line(inverseFeedback, means);
            fitIntercept = fit.Item1;

            // Truncated toward zero and clamped to -100..100: an intercept of 123.7 becomes 100,
            // and -42.9 becomes -42.
            offset = (int)fitIntercept;

            if (offset > 100)
            {
                offset = 100;
            }
            else if (offset < -100)
            {
                offset = -100;
            }


            return ret;


        }

        /// <summary>
        /// Runs the whole sequence; progress may be null, and otherwise receives a percentage plus
        /// text to append. The captured images and derived results stay in fields for the report
        /// builders and GetIntercept/GetSlope.
        /// </summary>
        public void RunMeasurement(Action<int, string> progress)
        {
            resetChargedImage = null;
            fullChargedImage = null;
            innerFullChargedImage = null;

            // The finally block calls RestoreMode even when calibration or a capture throws.
            try
            {
                device.SwitchMode(((DeviceConnection)device).GetModes().Measurement(), 100, 5);
                ChannelRange channels;

                channels = device.GetChannelRange();
                startTime = DateTime.Now;
                if (progress != null)
                {
                    progress(0, "Sensor measurement started at " + startTime.ToString("s") + "." + Environment.NewLine);
                }


                if (progress != null)
                {
                    progress(10, "Configuring the device..." + Environment.NewLine);
                }

                // Calibrate runs in both modes: with manual settings its Vcd, cfbSel and gain are
                // ignored, but the offset it sets still feeds ConvertValue.
                CalibrationResult calibration = Calibrate(channels);

                if (autoCalibrate)
                {
                    vcd = calibration.Vcd3;
                    cfbSel = calibration.CfbSel;
                    shGainSel = calibration.ShGainSel;
                }

                device.SetVcd(true, (byte)(Math.Round(vcd)));
                System.Threading.Thread.Sleep(100);
                // Read after the final SetVcd and before any conversion, because ConvertValue's
                // range depends on it.
                highVoltage = ReadHighVoltage();


                if (progress != null)
                {
                    progress(10, "Vcd = " + vcd.ToString() + "V" + Environment.NewLine);
                }


                if (progress != null)
                {
                    progress(10, "CfbSel = 0x" + cfbSel.ToString("X2") + Environment.NewLine);
                }

                if (progress != null)
                {
                    progress(10, "SHGainSel = " + shGainSel.ToString() + Environment.NewLine);
                }

                if (progress != null)
                {
                    progress(10, "Bursts = " + bursts.ToString() + Environment.NewLine);
                }

                if (progress != null)
                {
                    progress(10, "Edges = " + edges.ToString() + Environment.NewLine);
                }

                int frames = 4;



                // Reference image at the 32 us chargeTime; every per-node fit uses its pixel as
                // the expected final value, and it is also the image converted to Cm.
                fullChargedImage = CaptureImage((byte)bursts, (byte)edges, chargeTime, csaResetTime, csaInitTime, cfbSel, shGainSel, frames, channels);
                innerFullChargedImage = fullChargedImage.GetInnerFrame();

                if (IsSaturated(fullChargedImage))
                {
                    if (progress != null)
                    {
                        progress(15, "WARNING!!! The signal is saturated." + Environment.NewLine);
                    }
                }

                // Progress advances one point per call from 50: the 31 default charge times use 51
                // to 81, and the two following messages 82 and 83, before the jump to 91.
                int step = 50;

                if (progress != null)
                {
                    progress(step++, "Capturing image.");
                }

                chargedImages.Clear();
                innerChargedImages.Clear();
                // Each capture differs only in its charge time; the inner frame is stored
                // alongside, so index k in both lists refers to the same time.
                for (double t = timeStart; t <= timeEnd; t += timeStep)
                {
                    if (progress != null)
                    {
                        progress(step++, ".");
                    }



                    ImageData captured = CaptureImage((byte)bursts, (byte)edges, t, csaResetTime, csaInitTime, cfbSel, shGainSel, frames, channels);
                    chargedImages.Add(captured);
                    innerChargedImages.Add(captured.GetInnerFrame());
                }

                if (progress != null)
                {
                    progress(step++, " Done." + Environment.NewLine);
                }

                if (progress != null)
                {
                    progress(step++, "Analyzing...");
                }

                int height, width, count, k;
                double[] samples;
                double fullValue;

                
                height = fullChargedImage.GetHeight();
                width = fullChargedImage.GetWidth();
                rcImage = new ImageData(width, height);
                // samples is reused for every node and holds that node's value at each charge
                // time, in capture order.
                count = chargedImages.Count;
                samples = new double[count];
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        for (k = 0; k < samples.Length; k++)
                        {
                            samples[k] = chargedImages[k].GetValue(x, y);
                        }

                        fullValue = fullChargedImage.GetValue(x, y);

                        double timeConstant = EstimateTimeConstantByFit(samples, timeStart, timeStep, fullValue);
                        // Interpolation is the fallback when the fit is NaN or non-positive; it
                        // may itself return NaN, which is stored as is.
                        if (double.IsNaN(timeConstant) || timeConstant <= 0.0)
                        {
                            timeConstant = EstimateTimeConstantByInterpolation(samples, timeStart, timeStep, fullValue);
                        }

                        rcImage.SetValue(x, y, (float)timeConstant);
                    }
                }
                rcImage.Round(3);

                if (progress != null)
                {
                    progress(91, ".");
                }

                if (resetChargedImage != null)
                {
                    cmImage = ConvertImage(resetChargedImage);
                }
                else
                {
                    cmImage = ConvertImage(fullChargedImage);
                }

                if (progress != null)
                {
                    progress(92, ".");
                }

                ComputeChargeStats(count);
                ComputeBaselineStats(count);

                SetIntercept(0);
                SetSlope(0);

                ImageData.ImageStatistics stats;
                // Scans charge times in order: intercept takes the first time whose minimum
                // percentage exceeds 90, slope the first above 95, and then the loop stops. Minima
                // crossing 90 at t=5 and 95 at t=7 give 5 and 7; if one image first exceeds 95,
                // both get its time.
                for (int i = 0; i < chargePercentages.Count; i++)
                {
                    stats = chargePercentages[i].GetStatistics();
                    if (GetIntercept() <= 0 && stats.GetMin() > 90)
                    {
                        SetIntercept(timeStart + i * timeStep);
                    }

                    if (GetSlope() <= 0 && stats.GetMin() > 95)
                    {
                        SetSlope(timeStart + i * timeStep);
                        break;
                    }
                }
                if (progress != null)
                {
                    progress(93, Environment.NewLine);
                }

                if (progress != null)
                {
                    progress(100, "Completed." + Environment.NewLine);
                }
            }
            finally
            {
                ((DeviceConnection)device).RestoreMode(100, 5);
            }
        }


        /// <summary>
        /// Requires RunMeasurement first, since cmImage is read unconditionally. Each row prints a
        /// time rebuilt from timeStart and timeStep, and invariant culture makes decimals use a
        /// point.
        /// </summary>
        public string BuildSummary()
        {
            IFormatProvider format = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("# Charge percentage");
            sb.AppendLine("Time(uS)  Mean(%)  Std(%)  Max(%)  Min(%)");

            ImageData.ImageStatistics stats;
            double time = timeStart;
            foreach (ImageData image in chargePercentages)
            {
                stats = image.GetStatistics();
                sb.AppendFormat(format, "{0,5}   {1,8:F3}{2,8:F3}{3,8:F3}{4,8:F3}",
                    new object[]{
                    time,
                    Math.Round(stats.GetMean(), 3),
                    Math.Round(stats.GetStdDev(), 3),
                    Math.Round(stats.GetMax(), 3),
                    Math.Round(stats.GetMin(), 3)}
                    );
                sb.AppendLine();
                time += timeStep;
            }

            sb.AppendLine();

            stats = cmImage.GetStatistics();
            sb.AppendLine("# Cm");
            sb.AppendLine("## Average");
            sb.AppendLine(Math.Round(stats.GetMean(), 3).ToString(format));
            sb.AppendLine("## Max");
            sb.AppendLine(Math.Round(stats.GetMax(), 3).ToString(format));
            sb.AppendLine("## Min");
            sb.AppendLine(Math.Round(stats.GetMin(), 3).ToString(format));
            sb.AppendLine();

            if (resetChargedImage != null)
            {
                stats = resetChargedImage.GetStatistics();
                sb.AppendFormat(format, "# {0}-usec reset {1}-usec charged image", new object[] { fullResetTime, chargeTime });
                sb.AppendLine();
                sb.AppendLine("## Average");
                sb.AppendLine(Math.Round(stats.GetMean(), 3).ToString(format));
                sb.AppendLine("## Max");
                sb.AppendLine(Math.Round(stats.GetMax(), 3).ToString(format));
                sb.AppendLine("## Min");
                sb.AppendLine(Math.Round(stats.GetMin(), 3).ToString(format));
                sb.AppendLine();
            }

            if (fullChargedImage != null)
            {
                stats = fullChargedImage.GetStatistics();
                sb.AppendFormat(format, "# {0}-usec reset {1}-usec charged image", new object[] { csaResetTime, chargeTime });
                sb.AppendLine();
                sb.AppendLine("## Average");
                sb.AppendLine(Math.Round(stats.GetMean(), 3).ToString(format));
                sb.AppendLine("## Max");
                sb.AppendLine(Math.Round(stats.GetMax(), 3).ToString(format));
                sb.AppendLine("## Min");
                sb.AppendLine(Math.Round(stats.GetMin(), 3).ToString(format));
                sb.AppendLine();
            }


            return sb.ToString();
        }

        /// <summary>
        /// Same dependency on RunMeasurement as BuildSummary, since rcImage and cmImage are read
        /// directly. Header lines start with '#', and numbers use invariant culture.
        /// </summary>
        public string BuildCsvReport()
        {
            int cdCount, csCount;
            IFormatProvider format = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("# " + device.GetModelName() + " Touch Panel Measurement");
            sb.AppendLine("# " + startTime.ToString("s"));
            sb.AppendLine("# " + System.Windows.Forms.Application.ProductName + " " + System.Windows.Forms.Application.ProductVersion);
            sb.AppendLine("# " + device.GetDeviceInfo());
            sb.AppendLine("# Vcd(V) = " + vcd.ToString());
            sb.AppendLine("# CfbSel = " + cfbSel.ToString());
            sb.AppendLine("# ShGain = " + shGainSel.ToString());
            sb.AppendLine("# CsaReset(uS) = " + csaResetTime.ToString());
            sb.AppendLine("# CsaInit(uS) = " + csaInitTime.ToString());
            sb.AppendLine("# Bursts = " + bursts.ToString());
            sb.AppendLine("# Edges = " + edges.ToString());

            // Channel ranges are inclusive, so first 0 and last 15 count as 16 channels.
            cdCount = device.GetCdLast() - device.GetCdFirst() + 1;
            csCount = device.GetCsLast() - device.GetCsFirst() + 1;
            sb.AppendLine("# CS channels = " + device.GetCsFirst() + " -> " + device.GetCsLast() + " ( " + csCount.ToString() + " channels)");
            sb.AppendLine("# CD channels = " + device.GetCdFirst() + " -> " + device.GetCdLast() + " ( " + cdCount.ToString() + " channels)");

            sb.AppendLine();

            sb.AppendLine("# Charge percentage");
            sb.Append("Time(uS),Mean(%),Std(%),Max(%),Min(%)");
            // When enabled, two uniformity columns are added here and filled per row from the
            // lists built below.
            if (SelsaTiaGui.Program.Settings.Report.IsExtraInfoEnabled())
            {
                
                sb.Append(",Uniformity(%),InnerFrameUniformity(%)");
            }

            sb.AppendLine();

            double time = timeStart;

            List<double> uniformityList = new List<double>();
            List<double> innerFrameUniformityList = new List<double>();
            ImageData.ImageStatistics stats;
            foreach (ImageData chargedImage in chargedImages)
            {
                stats = chargedImage.GetStatistics();
                uniformityList.Add(Math.Round(stats.GetUniformity(), 3));
            }

            foreach (ImageData innerImage in innerChargedImages)
            {
                stats = innerImage.GetStatistics();
                innerFrameUniformityList.Add(Math.Round(stats.GetUniformity(), 3));
            }

            // index pairs each percentage row with the uniformity of the charged image and inner
            // frame at the same charge time; each row keeps a trailing comma.
            int index = 0;
            foreach (ImageData percentage in chargePercentages)
            {
                stats = percentage.GetStatistics();
                sb.Append(time.ToString(format) + ",");
                sb.Append(Math.Round(stats.GetMean(), 3).ToString(format) + ",");
                sb.Append(Math.Round(stats.GetStdDev(), 3).ToString(format) + ",");
                sb.Append(Math.Round(stats.GetMax(), 3).ToString(format) + ",");
                sb.Append(Math.Round(stats.GetMin(), 3).ToString(format) + ",");
                if (SelsaTiaGui.Program.Settings.Report.IsExtraInfoEnabled())
                {
                    sb.Append(uniformityList[index].ToString(format) + ",");
                    sb.Append(innerFrameUniformityList[index].ToString(format) + ",");
                }

                sb.AppendLine();
                time += timeStep;
                index++;
            }

            sb.AppendLine();

            stats = rcImage.GetStatistics();
            sb.AppendLine("# RC time constant");
            sb.AppendLine("## Average");
            sb.AppendLine(Math.Round(stats.GetMean(), 3).ToString(format));
            sb.AppendLine("## Standard deviation");
            sb.AppendLine(Math.Round(stats.GetStdDev(), 3).ToString(format));
            sb.AppendLine("## Max");
            sb.AppendLine(Math.Round(stats.GetMax(), 3).ToString(format));
            sb.AppendLine("## Min");
            sb.AppendLine(Math.Round(stats.GetMin(), 3).ToString(format));
            sb.AppendLine();

            sb.AppendLine("# RC time constant image");
            sb.AppendLine(rcImage.ToText());

            stats = cmImage.GetStatistics();
            sb.AppendLine("# Cm");
            sb.AppendLine("## Average");
            sb.AppendLine(Math.Round(stats.GetMean(), 3).ToString(format));
            sb.AppendLine("## Standard deviation");
            sb.AppendLine(Math.Round(stats.GetStdDev(), 3).ToString(format));
            sb.AppendLine("## Max");
            sb.AppendLine(Math.Round(stats.GetMax(), 3).ToString(format));
            sb.AppendLine("## Min");
            sb.AppendLine(Math.Round(stats.GetMin(), 3).ToString(format));
            sb.AppendLine();

            sb.AppendLine("# Cm image");
            sb.AppendLine(cmImage.ToText());

            if (resetChargedImage != null)
            {
                sb.AppendFormat(format, "# Full reset and charged image: {0}-usec reset and {1}-usec charged{2}", new object[] { fullResetTime, chargeTime, Environment.NewLine });
                sb.AppendLine(resetChargedImage.ToText());
            }

            if (fullChargedImage != null)
            {
                sb.AppendFormat(format, "# Full charged image: {0}-usec reset and {1}-usec charged{2}", new object[] { csaResetTime, chargeTime, Environment.NewLine });
                sb.AppendLine(fullChargedImage.ToText());
            }

            time = timeStart;
            foreach (ImageData image in chargedImages)
            {
                sb.AppendLine("# Image charged for " + time.ToString() + " usec");
                sb.AppendLine(image.ToText());
                time += timeStep;
            }

            // One row per node: coordinates, RC estimate, full-charged value and its 95% and 86.5%
            // levels (labelled 3rc and 2rc, the levels reached at 3 and 2 time constants), then
            // the raw sample at each charge time.
            if (SelsaTiaGui.Program.Settings.Report.IsExtraInfoEnabled())
            {
                int height = fullChargedImage.GetHeight();
                int width = fullChargedImage.GetWidth();
                float[] samples = new float[chargedImages.Count];

                sb.AppendLine("# Extra info");
                sb.Append("x,y,rc,full_charged,3rc,2rc,");
                for (int n = 0; n < samples.Length; ++n)
                {
                    sb.AppendFormat(format, "t={0},", timeStart + timeStep * n);
                }
                sb.AppendLine();

                float fullValue;
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        for (int k = 0; k < samples.Length; ++k)
                        {
                            samples[k] = chargedImages[k].GetValue(x, y);
                        }

                        fullValue = fullChargedImage.GetValue(x, y);

                        sb.AppendFormat(format, "{0},{1},{2},", new object[] { x, y, rcImage.GetValue(x, y) });
                        sb.AppendFormat(format, "{0},{1},{2},", new object[] { fullValue, fullValue * 0.95f, fullValue * 0.865f });

                        for (int k = 0; k < samples.Length; k++)
                        {
                            sb.Append(samples[k].ToString(format));
                            sb.Append(",");
                        }
                        sb.AppendLine();
                    }
                }
            }


            return sb.ToString();
        }

        /// <summary>
        /// Tries suffixes 000 to 999 on a name built from the model and the current date, returning
        /// the first not present in folder; if all exist it returns the unsuffixed name without
        /// checking it.
        /// </summary>
        public static string GetUniqueCsvName(DeviceConnection connection, string folder)
        {
            for (int i = 0; i < 1000; i++)
            {
                string name = string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}_{2:d3}.csv", connection.GetModelName(), DateTime.Now, i);

                if (!System.IO.File.Exists(System.IO.Path.Combine(folder, name)))
                {
                    return name;
                }
            }

            
            return string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}.csv", connection.GetModelName(), DateTime.Now);
        }


    }
}
