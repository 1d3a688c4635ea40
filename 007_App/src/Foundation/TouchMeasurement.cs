/*
 * Measures a touch panel's per-node charging: the device is auto-configured, a full-charged image
 * is captured, then one image is taken per discharge time from dischargeStart to dischargeEnd, and
 * each node's RC time constant is fitted from that series. Measure drives the whole sequence and
 * fills the shared image fields (rcImage, cmImage, chargedImages, chargePercents and the
 * inner-frame lists). BuildSummary and BuildCsv read these fields, so they must only be called
 * after a Measure that completed. AutoConfigure also sets adcOffset, which ToCm uses when
 * ConvertImage turns the full-charged image into Cm values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SelsaTiaGui;
using Control;
using Hardware.Layouts;
using MathNet;
using MathNet.Numerics;
using System.Globalization;
using CheckFramework;
using Capture;
using System.Threading;

namespace Foundation
{
    class TouchMeasurement
    {
        /// <summary>
        /// Times are in microseconds. With start 1, step 1 and end 31, the discharge sweep captures
        /// 31 images at 1, 2, ..., 31.
        /// </summary>
        double fullChargeTime = 32;
        double fullResetTime = 32;
        double dischargeStep = 1;
        double dischargeStart = 1;
        double dischargeEnd = 31;
        byte cfbSel = 0x3F;
        byte cfbInit = 0x7F;
        byte shGain = 1;
        double vcd = 30;
        int edgeCount = 1;
        int burstCount = 4;
        /// <summary>
        /// railHigh is overwritten from the device register in Measure. Until then FullScaleVoltage
        /// is 2.8 - 0.5 = 2.3 V.
        /// </summary>
        double railHigh = 2.8;
        double railLow = 0.5;

        /// <summary>
        /// Set only by AutoConfigure, clamped to -100..100, and subtracted from each raw sample in
        /// ToCm.
        /// </summary>
        int adcOffset;

        ImageData rcImage;
        ImageData cmImage;
        ImageData resetChargedImage;
        ImageData fullChargedImage;

        List<ImageData> chargedImages = new List<ImageData>();
        List<ImageData> chargePercents = new List<ImageData>();
        ImageData fullChargedInner;
        List<ImageData> chargedInners = new List<ImageData>();

        List<ImageData> innerPercents = new List<ImageData>();

        TouchDevice sensor;
        /// <summary>
        /// True after the three-argument constructor, and then Measure replaces vcd, cfbSel and
        /// shGain with AutoConfigure's choices. The seven-argument constructor clears it, so the
        /// given values are kept.
        /// </summary>
        bool autoSetup;

        int averageCount = 4;

        /// <summary>
        /// Time90 and Time95 are the first discharge times at which every node of the image exceeds
        /// 90% or 95% charge. Each stays 0 if that level is never reached.
        /// </summary>
        public double Time90()
        {
            return time90;
        }
        void Time90(double value)
        {
            time90 = value;
        }
        double csaReset;
        double time90;
        public double Time95()
        {
            return time95;
        }
        void Time95(double value)
        {
            time95 = value;
        }
        double csaInit;
        double time95;
        DateTime startTime;

        double FullScaleVoltage()
        {
            return railHigh - railLow;
        }

        /// <summary>
        /// Chains to the three-argument constructor first, so csaReset and csaInit keep the values
        /// set there (4 and 1) while the other settings are overwritten with the arguments.
        /// </summary>
        public TouchMeasurement(TouchDevice device, byte saxis_ch, byte maxis_ch, byte pwm, int edges, int bursts, int avg_num)
            : this(device, edges, bursts)
        {
            autoSetup = false;
            vcd = saxis_ch;
            cfbSel = maxis_ch;
            shGain = pwm;
            edgeCount = edges;
            burstCount = bursts;
            averageCount = avg_num;
        }

        /// <summary>
        /// 
        /// Constructor
        /// </summary>
        public TouchMeasurement(TouchDevice device, int edges, int bursts)
        {
            sensor = device;
            autoSetup = true;
            edgeCount = edges;
            burstCount = bursts;
            vcd = 24;
            cfbSel = 0x3F;
            shGain = 1;
            csaReset = 4;
            csaInit = 1;
        }



        double ReadRailVoltage()
        {
            // Bits 8 to 10 of the register select one of eight rail voltages; for example, a field
            // value of 5 gives 2.8 V. The three-bit mask keeps the index within the table's eight
            // entries.
            uint bits = (((DeviceConnection)sensor).ReadRegister((uint)0x908015D4) >> 8) & 7;
            return railVoltages[bits];
        }
        readonly double[] railVoltages = new double[] { 2.3, 2.4, 2.5, 2.6, 2.7, 2.8, 2.9, 3.0 };

        /// <summary>
        /// Returns the index of the first sample strictly above the threshold, or -1 when there is
        /// none.
        /// </summary>
        static int FirstAbove(double[] data, double threshold)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] > threshold)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// For a curve v = max * (1 - e^(-t/tau)), the levels 63.2%, 86.5% and 95% of max are
        /// reached at tau, 2tau and 3tau. The highest level met by a sample after index 0 is used:
        /// its crossing time is interpolated between that sample and the one before, then divided
        /// by the tau count in diff. A match at index 0 leaves j at 0 and counts as no match, and
        /// NaN is returned when nothing past index 0 qualifies.
        /// </summary>
        static double EstimateTauByInterpolation(double[] data, double init, double incr, double max)
        {
            double thres1 = 0.632 * max;
            double thres2 = 0.865 * max;
            double thres3 = 0.95 * max;

            int i;
            int j = 0;
            int diff = 0;
            double th = 0;
            for (i = 0; i < data.Length; i++)
            {
                // A sample within 0.1% (relative) below the threshold also counts as reaching it.
                if (data[i] > thres3 || Math.Abs((data[i] - thres3) / thres3) < 0.001)
                {
                    diff = 3; j = i; th = thres3;
                    break;
                }
            }
            if (j == 0)
            {
                for (i = 0; i < data.Length; i++)
                {
                    if (data[i] > thres2 || Math.Abs((data[i] - thres2) / thres2) < 0.001)
                    {
                        diff = 2; j = i; th = thres2;
                        break;
                    }
                }
                if (j == 0)
                {
                    for (i = 0; i < data.Length; i++)
                    {
                        if (data[i] > thres1 || Math.Abs((data[i] - thres1) / thres1) < 0.001)
                        {
                            diff = 1; j = i; th = thres1;
                            break;
                        }
                    }
                }
            }
            if (j <= 0)
            {
                return double.NaN;
            }

            ///  Linear inperpolation
            ///  x2 - x1    x  - x1
            ///  ------- =  ------
            ///  y2 - y1    y  - y1
            ///  
            ///  y2 - y1 
            ///  ------- * (y - y1) + x1 = x
            ///  x2 - x1    
            ///  
            double slope = th - data[j - 1];
            double w = data[j] - data[j - 1];
            double yy = slope / w;
            // Example: max 1000 gives thres3 950. With data[4] = 900, data[5] = 960, init 1 and
            // incr 1, yy = 50/60 = 0.833, the crossing time is 1 + 4.833 = 5.833, and tau = 5.833
            // / 3 = 1.944.
            double xx = (init + incr * (j - 1 + yy)) / diff;



            return xx;
        }

        /// <summary>
        /// Linearises the curve as q = -ln(1 - v/max), which equals t/tau for an ideal exponential,
        /// and fits q = a + b*t over the finite points (Fit.Line returns the intercept, then the
        /// slope). The fit is solved for q = 3 (the 95% level) and, failing that, q = 2 (86.5%). A
        /// solution is accepted only when it lies between the sample times around the first sample
        /// above that level; otherwise NaN is returned.
        /// </summary>
        static double EstimateTauByFit(double[] data, double init, double incr, double max)
        {

            // The reference maximum is raised to the largest sample so that 1 - data/max never
            // goes negative; a sample equal to max gives log(0) = infinity and is left out of
            // the fit.
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] > max)
                {
                    max = data[i];
                }
            }
            int n = data.Length;

            double[] t = new double[n];
            double[] q = new double[n];
            for (int i = 0; i < n; i++)
            {
                t[i] = init + incr * i;
                q[i] = -Math.Log(1 - data[i] / max);
            }

            List<double> fitT = new List<double>();
            List<double> fitQ = new List<double>();
            for (int i = 0; i < n; i++)
            {
                if (!double.IsNaN(q[i]) && !double.IsInfinity(q[i]))
                {
                    fitT.Add(t[i]);
                    fitQ.Add(q[i]);
                }
            }
            // Fewer than two usable points cannot define a line.
            if (fitT.Count < 2)
            {
                return double.NaN;
            }

            Tuple<double, double> fit;
            fit = Fit.Line(fitT.ToArray(), fitQ.ToArray());
            double a = fit.Item1;
            double b = fit.Item2;

            double tau = double.NaN;
            double thres3 = 0.95 * max;
            double thres2 = 0.865 * max;
            int h;

            ///  For 95%
            h = FirstAbove(data, thres3);
            // h must be above 0 so that t[h - 1] exists. A first crossing at index 0, or none at
            // all, skips this level.
            if (h > 0)
            {
                // Example: a = 0 and b = 0.5 give x = 6 and tau = 2, kept only if 6 lies within
                // [t[h - 1], t[h]].
                double x = (3 - a) / b;
                tau = x / 3;
                if (x < t[h - 1] || x > t[h])
                {
                    tau = double.NaN;
                }
            }

            ///  For 86.5%
            if (double.IsNaN(tau))
            {
                h = FirstAbove(data, thres2);
                if (h > 0)
                {
                    double x = (2 - a) / b;
                    tau = x / 2;
                    if (x < t[h - 1] || x > t[h])
                    {
                        tau = double.NaN;
                    }
                }
            }
            return tau;
        }


        /// <summary>
        /// 
        /// Converts a sample value to Cm
        /// </summary>
        /// <returns></returns>
        private float ToCm(float value)
        {
            /// Noise estimation
            double slope1 = 397.363;
            double intercept1 = 201.043;
            double Vdac = 5.347;
            double noise = (slope1 * (Vdac / 5) + intercept1) * (cfbSel + 2) / 1000;


            double Vcfb = FullScaleVoltage();
            // The sample, less adcOffset, is taken as a fraction of a 1024-count range of the
            // full-scale voltage and clamped to 0..Vcfb. Example: value 612, adcOffset 100 and
            // Vcfb 2.3 give 512/1024 * 2.3 = 1.15 V.
            double Vrx1 = (value - adcOffset) / 1024 * Vcfb;
            if (Vrx1 < 0)
                Vrx1 = 0;
            else if (Vrx1 > Vcfb)
                Vrx1 = Vcfb;

            double pt_rate = FrontendSettings.GainValue(shGain);
            // The voltage is divided by the gain for shGain and by the edge count, then scaled by
            // the coefficient above and divided by vcd to give the Cm value.
            double ch_rate = Vrx1 / pt_rate / edgeCount;
            double Vdac_c = vcd;

            float cm = (float)(noise * ch_rate / Vdac_c);

            return cm;
        }

        /// <summary>
        /// Converts the three time arguments from microseconds to clock ticks as round(us * clock /
        /// 1e6), writes one InfoRecord with those timings and the feedback and gain selections,
        /// then captures an image averaged over avg_num frames. For a 10 MHz clock, 32 us becomes
        /// 320 ticks, and SaStart adds ClkSelect to give 321.
        /// </summary>
        private ImageData MeasureImage(byte burst, byte ppulse, double reset_in_uS, double full_charge_in_uS, double ppulse_in_uS,
            byte Cfb, byte SaVolt, int avg_num, ChannelRange dev)
        {
            /// CFB s-scan measurement
            uint ClkSelect = 1;
            uint SaStart = (uint)Math.Round(reset_in_uS * sensor.ClockFrequency() / 1E6) + ClkSelect;
            uint SaInitBy = (uint)Math.Round(full_charge_in_uS * sensor.ClockFrequency() / 1E6);
            uint PpL = (uint)Math.Round(ppulse_in_uS * sensor.ClockFrequency() / 1E6);
            InfoRecord dat = new InfoRecord(burst, ppulse, 0xFFFF, SaStart, ClkSelect, PpL, SaInitBy, 2)
            {
                ShGainSelect = SaVolt,
                CfbSelect = Cfb,
                CfbInitSelect = cfbInit
            };
            sensor.WriteRecord(dat);
            return sensor.CaptureImage(avg_num, dev);
        }

        /// <summary>
        /// Builds a Cm image of the same size. ImageData takes columns first, and Value is indexed
        /// (x, y) as column, row. Results are rounded to three decimals.
        /// </summary>
        public ImageData ConvertImage(ImageData D)
        {
            int n = D.Rows();
            int m = D.Columns();
            ImageData xs = new ImageData(m, n);
            for (int y = 0; y < n; y++)
            {
                for (int x = 0; x < m; x++)
                {
                    xs.Value(x, y, ToCm(D.Value(x, y)));
                }
            }
            xs.Round(3);
            return xs;
        }


        /// <summary>
        /// Fills chargePercents with each charged image divided by the full-charged image through
        /// ImageData's operators, times 100, rounded to three decimals; a node at 450 against 900
        /// gives 50. The image added first is replaced at once, and num must not exceed
        /// chargedImages.Count.
        /// </summary>
        public void BuildChargePercents(int num)
        {
            chargePercents.Clear();
            int N = fullChargedImage.Rows();
            int M = fullChargedImage.Columns();
            for (int i = 0; i < num; i++)
            {
                chargePercents.Add(new ImageData(M, N));
                chargePercents[i] = (chargedImages[i] / fullChargedImage) * 100;
                chargePercents[i].Round(3);
            }
        }

        /// <summary>
        /// Same as BuildChargePercents, for the inner-frame images against the full-charged inner
        /// frame.
        /// </summary>
        public void BuildReferencePercents(int num)
        {
            innerPercents.Clear();
            int N = fullChargedInner.Rows();
            int M = fullChargedInner.Columns();
            for (int i = 0; i < num; i++)
            {
                innerPercents.Add(new ImageData(M, N));
                innerPercents[i] = (chargedInners[i] / fullChargedInner) * 100;
                innerPercents[i].Round(3);
            }
        }

        /// <summary>
        /// Any sample at or above 1000 counts as saturated, and the scan stops at the first one.
        /// </summary>
        public static bool IsSaturated(ImageData data)
        {
            int N = data.Rows();
            int M = data.Columns();
            for (int i = 0; i < N; i++)
            {
                for (int j = 0; j < M; j++)
                {
                    if (data.Value(j, i) >= 1000)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        const uint SAMPLE_ERROR = 8000;

        /// <summary>
        /// Picks a drive value and estimates adcOffset. The peak at drive 10 is kept in min_val. If
        /// the peak at drive 32 exceeds 900, drive 10 is used when min_val is also above 900;
        /// otherwise 8000 / min_val clamped to 10..32 is used (min_val 400 gives 20). Without a
        /// peak above 900 at 32, the drive stays 32. Each drive change is followed by a 100 ms wait
        /// before capturing.
        /// </summary>
        private ChargeSetup AutoConfigure(ChannelRange dev)
        {
            byte burst = 32;
            byte Cfb = 0x3F;
            byte partial_charge_average = 1;

            sensor.SetDriveVoltage(true, 10);
            Thread.Sleep(100);

            /// For checking signal saturation
            ImageData.ImageStatistics bal = MeasureImage((byte)burstCount, (byte)edgeCount,
                fullChargeTime, fullResetTime, csaInit, Cfb, partial_charge_average, 8, dev).Statistics();
            bal.Mean();
            float min_val = bal.Max();

            sensor.SetDriveVoltage(true, 32);
            Thread.Sleep(100);
            bal = MeasureImage((byte)burstCount, (byte)edgeCount,
                fullChargeTime, fullResetTime, csaInit, Cfb, partial_charge_average, 8, dev).Statistics();
            bal.Mean();
            if (bal.Max() > 900)
            {
                if (min_val > 900)
                {
                    burst = 10;
                }
                else
                {
                    uint data = (uint)(SAMPLE_ERROR / min_val);
                    if (data <= 10)
                        data = 10;
                    else if (data > 32)
                        data = 32;
                    burst = (byte)data;
                }

            }
            else
            {
                burst = 32;
            }

            /// Noise estimation
            sensor.SetDriveVoltage(true, burst);
            Thread.Sleep(100);
            bal = MeasureImage((byte)burstCount, (byte)edgeCount,
                fullChargeTime, fullResetTime, csaInit, Cfb, partial_charge_average, 4, dev).Statistics();

            // res is filled before the Cfb sweep below, so it keeps Cfb 0x3F and shGain 1, not the
            // last swept value.
            ChargeSetup res = new ChargeSetup { Vcd4 = burst, CfbSelect = Cfb, ShGainSelect = partial_charge_average };

            double[] t = new double[4];
            double[] Vout = new double[4];

            /// t : (0x3F + 2)-100
            /// (0x3B + 2)-200
            /// (0x37 + 2)-300
            /// (0x33 + 2)-400
            t[0] = 1.0 / (Cfb + 2);
            Vout[0] = bal.Mean();

            // Four captures at Cfb 0x3F, 0x3B, 0x37 and 0x33 give mean output against 1/(Cfb + 2).
            // The fitted intercept, the output at 1/(Cfb + 2) = 0, becomes adcOffset.
            for (int i = 1; i < t.Length; i++)
            {
                Cfb -= 4;
                bal = MeasureImage((byte)burstCount, (byte)edgeCount,
                    fullChargeTime, fullResetTime, csaInit, Cfb, partial_charge_average, 4, dev).Statistics();
                t[i] = 1.0 / (Cfb + 2);
                Vout[i] = bal.Mean();
            }

            Tuple<double, double> fit;
            fit = Fit.Line(t, Vout);
            double a = fit.Item1, b = fit.Item2;



            // The intercept is truncated to int and clamped to -100..100; for example, 130.7
            // becomes 100.
            adcOffset = (int)a;
            if (adcOffset > 100)
                adcOffset = 100;
            if (adcOffset < -100)
                adcOffset = -100;

            return res;
        }

        struct ChargeSetup
        {
            public double Vcd4;
            public byte CfbSelect;
            public byte ShGainSelect;
        }
        /// <summary>
        /// AutoConfigure runs even with manual settings, so adcOffset is always set. When given,
        /// progress receives a percentage and a text fragment at each stage. The finally block
        /// restores the device's measurement state even if a step throws.
        /// </summary>
        public void Measure(Action<int, string> progress)
        {
            CultureInfo formatter = CultureInfo.InvariantCulture;
            // BuildSummary and BuildCsv test these fields for null to decide which image sections
            // to write.
            resetChargedImage = null;
            fullChargedImage = null;
            fullChargedInner = null;

            try
            {
                sensor.PrepareMeasurement(((DeviceConnection)sensor).Settings().ScanMode(), 100, 5);

                ChannelRange dev = sensor.GetChannelRange();

                startTime = DateTime.Now;

                if (progress != null)
                {
                    progress(0, "Sensor measurement started at " + startTime.ToString("s") + "." + Environment.NewLine);
                }

                if (progress != null)
                {
                    progress(10, "Configuring the device..." + Environment.NewLine);
                }

                ChargeSetup device = AutoConfigure(dev);
                if (autoSetup)
                {
                    vcd = device.Vcd4;
                    cfbSel = device.CfbSelect;
                    shGain = device.ShGainSelect;
                }

                sensor.SetDriveVoltage(true, (byte)Math.Round(vcd));
                Thread.Sleep(100);
                // Read after the drive voltage is applied, so FullScaleVoltage, and through it
                // ToCm, uses the rail value for this run.
                railHigh = ReadRailVoltage();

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
                    progress(10, "SHGainSel = " + shGain.ToString() + Environment.NewLine);
                }

                if (progress != null)
                {
                    progress(10, "Bursts = " + burstCount.ToString() + Environment.NewLine);
                }

                if (progress != null)
                {
                    progress(10, "Edges = " + edgeCount.ToString() + Environment.NewLine);
                }

                int avg_num = averageCount;
                /// Full-charged image
                fullChargedImage = MeasureImage((byte)burstCount, (byte)edgeCount, fullChargeTime, csaReset, csaInit, cfbSel, shGain, avg_num, dev);
                fullChargedInner = fullChargedImage.InnerFrame();
                // Saturation only produces a warning, and the run continues.
                if (IsSaturated(fullChargedImage))
                {
                    if (progress != null)
                    {
                        progress(15, "WARNING!!! The signal is saturated." + Environment.NewLine);
                    }
                }


                // Progress advances by one per message: 50 for the start, 51..81 for the 31
                // captures, then 82 and 83.
                int Progress = 50;

                if (progress != null)
                {
                    progress(Progress++, "Capturing image.");
                }
                chargedImages.Clear();
                chargedInners.Clear();

                double Discharge_time = dischargeStart;

                // Each capture passes the discharge time as MeasureImage's first timing argument.
                // Images and their inner frames are appended in step order, so list index i
                // matches time dischargeStart + i * dischargeStep.
                for (; Discharge_time <= dischargeEnd; Discharge_time += dischargeStep)
                {
                    if (progress != null)
                    {
                        progress(Progress++, ".");
                    }

                    ImageData x = MeasureImage((byte)burstCount, (byte)edgeCount, Discharge_time, csaReset, csaInit, cfbSel, shGain, avg_num, dev);
                    chargedImages.Add(x);
                    chargedInners.Add(x.InnerFrame());
                }

                if (progress != null)
                {
                    progress(Progress++, " Done." + Environment.NewLine);
                }

                /// Analysis
                if (progress != null)
                {
                    progress(Progress++, "Analyzing...");
                }
                int N = fullChargedImage.Rows();
                int M = fullChargedImage.Columns();

                rcImage = new ImageData(M, N);
                var z = chargedImages.Count;
                double[] alpha = new double[z];
                for (int y = 0; y < N; y++)
                {
                    for (int x = 0; x < M; x++)
                    {
                        for (int i = 0; i < alpha.Length; i++)
                        {
                            alpha[i] = chargedImages[i].Value(x, y);
                        }

                        // Each node's series is scaled against its own full-charged value as the
                        // 100% reference. The fit is tried first; a NaN or non-positive tau falls
                        // back to interpolation, which may itself give NaN, and that value is
                        // stored as is.
                        double max = fullChargedImage.Value(x, y);

                        double tau =
                            EstimateTauByFit(alpha, dischargeStart, dischargeStep, max);
                        if (double.IsNaN(tau) || tau <= 0)
                        {
                            tau = EstimateTauByInterpolation(alpha, dischargeStart, dischargeStep, max);
                        }
                        rcImage.Value(x, y, (float)tau);
                    }
                }
                rcImage.Round(3);


                if (progress != null)
                {
                    progress(91, ".");
                }

                // Cm comes from the reset-charged image when one is present, else from the
                // full-charged image.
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

                BuildChargePercents(z);
                BuildReferencePercents(z);

                /// non-uniformity
                Time90(0); Time95(0);
                // These are rough values at step resolution. The first step whose image minimum
                // exceeds 90 sets Time90, and the first above 95 sets Time95 and ends the loop.
                // Example: minimums first above 90 at i = 5 and above 95 at i = 8 give 6 and 9 us.
                for (int i = 0; i < chargePercents.Count; i++)
                {
                    var m2 = chargePercents[i].Statistics();

                    ///  rough value
                    if ((Time90() <= 0) && (m2.Min() > 90))
                    {
                        Time90(dischargeStart + i * dischargeStep);
                    }
                    if ((Time95() <= 0) && (m2.Min() > 95))
                    {
                        Time95(dischargeStart + i * dischargeStep);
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
                ((DeviceConnection)sensor).RestoreMeasurement(100, 5);
            }
        }


        /// <summary>
        /// Plain-text report of per-step charge statistics and Cm statistics, taken from the fields
        /// Measure fills, so cmImage must already be set. Row times start at dischargeStart and
        /// advance one step per percentage image.
        /// </summary>
        public string BuildSummary()
        {
            var dt = CultureInfo.InvariantCulture;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("# Charge percentage");
            sb.AppendLine("Time(uS)  Mean(%)  Std(%)  Max(%)  Min(%)");
            ImageData.ImageStatistics dev;
            double discharge_time = this.dischargeStart;
            foreach (var i in this.chargePercents)
            {
                dev = i.Statistics();
                sb.AppendFormat(dt, "{0,5}   {1,8:F3}{2,8:F3}{3,8:F3}{4,8:F3}",
                    discharge_time,
                    Math.Round(dev.Mean(), 3),
                    Math.Round(dev.StdDev(), 3),
                    Math.Round(dev.Max(), 3),
                    Math.Round(dev.Min(), 3));
                sb.AppendLine();
                discharge_time += this.dischargeStep;
            }
            sb.AppendLine();

            dev = this.cmImage.Statistics();
            sb.AppendLine("# Cm"); ;
            sb.AppendLine("## Average");
            sb.AppendLine(Math.Round(dev.Mean(), 3).ToString(dt));
            sb.AppendLine("## Max");
            sb.AppendLine(Math.Round(dev.Max(), 3).ToString(dt));
            sb.AppendLine("## Min");
            sb.AppendLine(Math.Round(dev.Min(), 3).ToString(dt));
            sb.AppendLine();

            if (this.resetChargedImage != null)
            {
                dev = this.resetChargedImage.Statistics();
                sb.AppendFormat(dt, "# {0}-usec reset {1}-usec charged image", this.fullResetTime, this.fullChargeTime);
                sb.AppendLine();
                sb.AppendLine("## Average");
                sb.AppendLine(Math.Round(dev.Mean(), 3).ToString(dt));
                sb.AppendLine("## Max");
                sb.AppendLine(Math.Round(dev.Max(), 3).ToString(dt));
                sb.AppendLine("## Min");
                sb.AppendLine(Math.Round(dev.Min(), 3).ToString(dt));
                sb.AppendLine();
            }

            if (this.fullChargedImage != null)
            {
                dev = this.fullChargedImage.Statistics();
                sb.AppendFormat(dt, "# {0}-usec reset {1}-usec charged image", this.csaReset, this.fullChargeTime);
                sb.AppendLine();
                sb.AppendLine("## Average");
                sb.AppendLine(Math.Round(dev.Mean(), 3).ToString(dt));
                sb.AppendLine("## Max");
                sb.AppendLine(Math.Round(dev.Max(), 3).ToString(dt));
                sb.AppendLine("## Min");
                sb.AppendLine(Math.Round(dev.Min(), 3).ToString(dt));
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>
        /// CSV report: a settings header, one row per discharge step, then RC and Cm statistics and
        /// images, the reference images and every charged image. Channel counts are inclusive, so
        /// first 0 and last 15 give 16.
        /// </summary>
        public string BuildCsv()
        {
            int drx_size = sensor.CdLast() - sensor.CdFirst() + 1;
            int ctx_size = sensor.CsLast() - sensor.CsFirst() + 1;
            var dt = CultureInfo.InvariantCulture;

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("# " + sensor.ModelName() + " Touch Panel Measurement");
            sb.AppendLine("# " + startTime.ToString("s"));
            sb.AppendLine("# " + System.Windows.Forms.Application.ProductName + " " + System.Windows.Forms.Application.ProductVersion);
            sb.AppendLine("# " + sensor.Description());
            sb.AppendLine("# Vcd(V) = " + vcd.ToString());
            sb.AppendLine("# CfbSel = " + cfbSel.ToString());
            sb.AppendLine("# ShGain = " + shGain.ToString());
            sb.AppendLine("# CsaReset(uS) = " + csaReset.ToString());
            sb.AppendLine("# CsaInit(uS) = " + csaInit.ToString());
            sb.AppendLine("# Bursts = " + burstCount.ToString());
            sb.AppendLine("# Edges = " + edgeCount.ToString());
            sb.AppendLine("# CS channels = " + sensor.CsFirst().ToString() + " -> " + sensor.CsLast().ToString() + " ( " + ctx_size.ToString() + " channels)");
            sb.AppendLine("# CD channels = " + sensor.CdFirst().ToString() + " -> " + sensor.CdLast().ToString() + " ( " + drx_size.ToString() + " channels)");
            sb.AppendLine();
            sb.AppendLine("# Charge percentage");
            sb.Append("Time(uS),Mean(%),Std(%),Max(%),Min(%)");
            // With ExtendedReport on, each row also gets the uniformity of the raw charged image
            // and of its inner frame, matched to the row by position through c.
            if (Program.Settings.Options.ExtendedReport())
            {
                sb.Append(",Uniformity(%),InnerFrameUniformity(%)");
            }
            sb.AppendLine();

            double discharge_time = this.dischargeStart;
            ImageData.ImageStatistics dev;
            var ls = new List<double>();
            foreach (var i in this.chargedImages)
            {
                dev = i.Statistics();
                ls.Add(Math.Round(dev.Uniformity(), 3));
            }
            

            var upc = new List<double>();
            foreach (var i in this.chargedInners)
            {
                dev = i.Statistics();
                upc.Add(Math.Round(dev.Uniformity(), 3));
            }
            var c = 0;
            foreach (var i in this.chargePercents)
            {
                dev = i.Statistics();
                sb.Append(discharge_time.ToString(dt) + ",");
                sb.Append(Math.Round(dev.Mean(), 3).ToString(dt) + ",");
                sb.Append(Math.Round(dev.StdDev(), 3).ToString(dt) + ",");
                sb.Append(Math.Round(dev.Max(), 3).ToString(dt) + ",");
                sb.Append(Math.Round(dev.Min(), 3).ToString(dt) + ",");
                if (Program.Settings.Options.ExtendedReport())
                {
                    
                    sb.Append(ls[c].ToString(dt) + ",");
                   sb.Append(upc[c].ToString(dt) + ",");
                }
                sb.AppendLine();
                discharge_time += this.dischargeStep;
                c++;
            }
            sb.AppendLine();

            dev = rcImage.Statistics();
            sb.AppendLine("# RC time constant");
            sb.AppendLine("## Average");
            sb.AppendLine(Math.Round(dev.Mean(), 3).ToString(dt));
            sb.AppendLine("## Standard deviation");
            sb.AppendLine(Math.Round(dev.StdDev(), 3).ToString(dt));
            sb.AppendLine("## Max");
            sb.AppendLine(Math.Round(dev.Max(), 3).ToString(dt));
            sb.AppendLine("## Min");
            sb.AppendLine(Math.Round(dev.Min(), 3).ToString(dt));
            sb.AppendLine();
            sb.AppendLine("# RC time constant image");
            sb.AppendLine(rcImage.ToCsv());

            dev = cmImage.Statistics();
            sb.AppendLine("# Cm"); ;
            sb.AppendLine("## Average");
            sb.AppendLine(Math.Round(dev.Mean(), 3).ToString(dt));
            sb.AppendLine("## Standard deviation");
            sb.AppendLine(Math.Round(dev.StdDev(), 3).ToString(dt));
            sb.AppendLine("## Max");
            sb.AppendLine(Math.Round(dev.Max(), 3).ToString(dt));
            sb.AppendLine("## Min");
            sb.AppendLine(Math.Round(dev.Min(), 3).ToString(dt));
            sb.AppendLine();
            sb.AppendLine("# Cm image");
            sb.AppendLine(cmImage.ToCsv());

            if (this.resetChargedImage != null)
            {
                sb.AppendFormat(dt, "# Full reset and charged image: {0}-usec reset and {1}-usec charged{2}", this.fullResetTime, this.fullChargeTime, Environment.NewLine);
                sb.AppendLine(resetChargedImage.ToCsv());
            }

            if (this.fullChargedImage != null)
            {
                sb.AppendFormat(dt, "# Full charged image: {0}-usec reset and {1}-usec charged{2}",
                    this.csaReset, this.fullChargeTime, Environment.NewLine);
                sb.AppendLine(fullChargedImage.ToCsv());
            }
            discharge_time = this.dischargeStart;
            foreach (var j in this.chargedImages)
            {
                sb.AppendLine("# Image charged for " + discharge_time.ToString() + " usec");
                sb.AppendLine(j.ToCsv());
                discharge_time += this.dischargeStep;
            }

            // One line per node with rc, the full-charged value and its 95% and 86.5% levels (the
            // 3rc and 2rc columns), then the raw sample of each step.
            if (Program.Settings.Options.ExtendedReport())
            {
                int N = fullChargedImage.Rows();
                int M = fullChargedImage.Columns();
                float[] data = new float[chargedImages.Count];

                sb.AppendLine("# Extra info");
                sb.Append("x,y,rc,full_charged,3rc,2rc,");
                for (int i = 0; i < data.Length; i++)
                {
                    sb.AppendFormat(dt, "t={0},", dischargeStart + dischargeStep * i);
                }
                sb.AppendLine();
                for (int y = 0; y < N; y++)
                {
                    for (int x = 0; x < M; x++)
                    {
                        for (int k = 0; k < data.Length; k++)
                        {
                            data[k] = chargedImages[k].Value(x, y);
                        }
                        float max = fullChargedImage.Value(x, y);
                        sb.AppendFormat(dt, "{0},{1},{2},", x, y, rcImage.Value(x, y));
                        sb.AppendFormat(dt, "{0},{1},{2},", max, max * 0.95f, max * 0.865f);
                        for (int k = 0; k < data.Length; k++)
                        {
                            // Appended with the invariant culture, like the other fields on this
                            // row.
                            sb.Append(data[k].ToString(dt));
                            sb.Append(",");
                        }
                        sb.AppendLine();
                    }
                }
            }
            return sb.ToString();
        }


        /// <summary>
        /// Returns the first free name of the form ModelName_TPMeasurement_date_NNN.csv in path,
        /// trying 000 to 999; if _000 and _001 exist, the _002 name is returned. When all 1000
        /// exist, the name without a number is returned, whether or not that file exists. The date
        /// is read again on each attempt.
        /// </summary>
        public static string BuildFileName(DeviceConnection ram, string path)
        {
            /// 000-999.csv
            for (int i = 0; i < 1000; i++)
            {
                string filename = string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}_{2:d3}.csv", ram.ModelName(), DateTime.Now, i);
                if (!File.Exists(Path.Combine(path, filename)))
                {
                    return filename;
                }
            }
            return string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}.csv", ram.ModelName(), DateTime.Now);
        }
    }
}
