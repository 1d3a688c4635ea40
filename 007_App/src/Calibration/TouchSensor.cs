/*
 * Measures how fast each sensor node charges and reports the results as text and CSV.
 * TouchSensor.Run first calibrates with chgClockSettings, which also sets the pixel-code offset.
 * It then captures a full-charge reference image and one image per charge time from _inc to
 * _maxTime. For every node it estimates a time constant, trying FitThresholdCrossing before
 * CalculateThresholdCrossing. It also builds percent-of-reference images and an image through
 * convertPixelCodeToVoltage, and records when the percentage statistic first passes 90% and 95%.
 * BuildSummary and BuildCsv only read the fields that Run filled, so they need a completed Run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using MathNet.Numerics;
using App.Merging;
using C;
using ConfigFiles;

namespace Calibration
{
    /// <summary>
    /// Holds the settings and captured images of one measurement. Run reassigns the image fields
    /// and clears and refills the list fields, so an instance can run again, but its reports always
    /// reflect only the latest run.
    /// </summary>
    class TouchSensor
    {
        private ITouchPanel _device;

        /// <summary>
        /// When true, Run replaces _vcd, _cfbsel and _shgainsel with the calibration result. Only
        /// the three-argument constructor leaves it true.
        /// </summary>
        private bool _smartSettings;
        private DateTime _startTime;

        /// <summary>
        /// Time constant per node in microseconds, written by Run from the threshold-crossing
        /// helpers. BuildCsv reports it as the RC time constant statistics and image.
        /// </summary>
        private FrameImage _chargingAccumulator;
        private FrameImage _cmImage;
        private FrameImage _pureChgImage;
        private FrameImage _chargingMap;
        private FrameImage _resetChargingMapMean;

        /// <summary>
        /// Index i of every list means charge time _inc + i * _deltaTime. _chargingLines holds the
        /// raw capture, _resettingLines holds that capture's d() image, and the two map lists hold
        /// the matching percentage images.
        /// </summary>
        private List<FrameImage> _chargingLines = new List<FrameImage>();
        private List<FrameImage> _bothChargingMap = new List<FrameImage>();
        private List<FrameImage> _resettingLines = new List<FrameImage>();
        private List<FrameImage> _resetChargingMap = new List<FrameImage>();

        /// <summary>
        /// _chargeTime is used for the reference capture and for every calibration capture. The
        /// sweep runs from _inc to _maxTime in steps of _deltaTime, which gives 31 captures at 1,
        /// 2, ... 31 µs.
        /// </summary>
        private double _chargeTime = 32.0;
        private double _fullResetTime = 32.0;
        private double _deltaTime = 1.0;
        private double _inc = 1;
        private double _maxTime = 31;
        private double _resetTime;
        private double _initTime;
        /// <summary>
        /// VoltageRange is _vdiff minus _vdiff_min; with the values set here that is 2.8 - 0.5 =
        /// 2.3.
        /// </summary>
        private double _vdiff = 2.8;

        /// <summary>
        /// 0x3F is also the starting point of the calibration step-down in chgClockSettings.
        /// _cfbselMax is sent with every capture.
        /// </summary>
        private byte _cfbsel = 0x3F;
        private byte _cfbselMax = 0x7F;
        private byte _shgainsel = 0x01;

        private double _vcd = 30;
        private int _edges = 4;
        private int _bursts = 4;

        /// <summary>
        /// Pixel-code offset. chgClockSettings derives it from a line fit and clamps it to
        /// -100..100, and convertPixelCodeToVoltage subtracts it from every code.
        /// </summary>
        private int _offset;

        /// <summary>
        /// Run sets this to the first charge time at which the a() statistic of the percentage
        /// image exceeds 90 (95 for Time95Percent). It stays 0.0 when no step gets there.
        /// </summary>
        public double Time90Percent { get; private set; }

        public double Time95Percent { get; private set; }

        private double VoltageRange
        {
            get { return _vdiff - _vdiff_min; }
        }

        /// <summary>
        /// Keeps the caller's vcd, cfbsel and shgainsel. The chained constructor first sets the
        /// defaults and the reset and init times; these lines then overwrite the three settings and
        /// clear _smartSettings, so Run does not replace them.
        /// </summary>
        public TouchSensor(ITouchPanel device, byte vcd, byte cfbsel, byte shgainsel, int edges, int bursts) : this(device, edges, bursts)
        {
            _smartSettings = false;

            _vcd = vcd;
            _cfbsel = cfbsel;
            _shgainsel = shgainsel;

            _edges = edges;
            _bursts = bursts;
        }

        /// <summary>
        /// Field initializers run before any constructor body, so this value is already set when
        /// VoltageRange is used, even though it is declared after the first constructor.
        /// </summary>
        private double _vdiff_min = 0.5; // V

        /// <summary>
        /// Smart-settings constructor. The _vcd of 24 is only a starting value, because Run
        /// overwrites it and both selector bytes with chgClockSettings' result.
        /// </summary>
        public TouchSensor(ITouchPanel device, int edges, int bursts)
        {
            _device = device;

            _smartSettings = true;

            _edges = edges;
            _bursts = bursts;

            _cfbsel = 0x3F;
            _shgainsel = 0x01;
            _vcd = 24;

            _resetTime = 4.0;
            _initTime = 1.0;
        }

        private double calculate_vdiff()
        {
            return 2.8; // this is the fixed chargeamp vdiff
        }

        /// <summary>
        /// Linear scan that returns the first index strictly above threshold, or -1. Callers accept
        /// only an index above 0, because they need the previous sample to bracket the crossing.
        /// </summary>
        private static int FindIndexOfFirstElementGreaterThanThreshold(double[] data, double threshold)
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
        /// Estimates one charge time constant by linear interpolation. It looks for where the
        /// samples first reach 95% of fullScale, else 86.5%, else 63.2%. These are the levels an
        /// exponential rise reaches after 3, 2 and 1 time constants, so the crossing time is
        /// divided by N (3, 2 or 1). A sample counts as reaching a level if it is above it or
        /// within 0.1% of it.
        /// </summary>
        private static double CalculateThresholdCrossing(double[] data, double t0, double dt, double fullScale)
        {
            double r = 0.632;
            double _865percent = 0.865;
            double _95percent = 0.95;
            double percent = r * fullScale; // 63.2% level
            double percent_865 = _865percent * fullScale;   // 86.5% level
            double percent_95 = _95percent * fullScale;     // 95% level
            int j;

            int N = 0;
            int N_percent = 0;
            double _NPercent = 0.0;

            // A crossing found at index 0 leaves N_percent at 0, so the next lower level is tried.
            // If every level is met at the first sample, the result is NaN.
            j = 0; for (; j < data.Length; j++)
            {
                if (data[j] > percent_95 ||
                  Math.Abs((data[j] - percent_95) / percent_95) < 0.001)
                {
                    // Calculation using the 95% data
                    N = 3;
                    N_percent = j;
                    _NPercent = percent_95;
                    break;
                }
            }
            if (N_percent == 0)
            {
                j = 0; for (; j < data.Length; j++)
                {
                    if (data[j] > percent_865 ||
                      Math.Abs((data[j] - percent_865) / percent_865) < 0.001)
                    {
                        // Calculation using the 86.5% data
                        N = 2;
                        N_percent = j;
                        _NPercent = percent_865;
                        break;
                    }
                }
                if (N_percent == 0)
                {
                    j = 0; for (; j < data.Length; j++)
                    {
                        if (data[j] > percent ||
                          Math.Abs((data[j] - percent) / percent) < 0.001)
                        {
                            // Calculation using the 63.2% data
                            N = 1;
                            N_percent = j;
                            _NPercent = percent;
                            break;
                        }
                    }
                }
            }

            if (N_percent > 0)
            {
                // Example: with t0 = 1, dt = 1, fullScale = 1000, data[3] = 940 and data[4] = 960,
                // the 95% level is 950 and fraction = 10 / 20 = 0.5. The time is 1 + (3 + 0.5) =
                // 4.5, and 4.5 / 3 gives 1.5.
                double fraction = (_NPercent - data[N_percent - 1]) / (data[N_percent] - data[N_percent - 1]);
                return (t0 + dt * ((N_percent - 1) + fraction)) / N;
            }
            else
            {
                return double.NaN;
            }
        }

        // Level crossing from a straight-line fit of the logarithmic charge curve
        private static double FitThresholdCrossing(double[] data, double t0, double dt, double fullScale)
        {
            // fullScale is raised to the largest sample, so that 1 - data / fullScale never drops
            // below zero before the logarithm.
            for (int j = 0; j < data.Length; j++)
            {
                if (data[j] > fullScale)
                {
                    fullScale = data[j];
                }
            }

            int L = data.Length;
            double[] t = new double[L];
            double[] volt = new double[L];
            for (int i = 0; i < L; i++)
            {
                t[i] = t0 + dt * i;
                // For v = V(1 - e^(-t/tau)), the value -ln(1 - v/V) equals t/tau. The transformed
                // samples therefore lie on a line that reaches 3 or 2 after 3 or 2 time constants.
                volt[i] = -Math.Log(1 - data[i] / fullScale);
            }

            // Fit.Line returns the intercept as Item1 and the slope as Item2, so the fitted line
            // is a + b*t.
            List<double> fitT = new List<double>();
            List<double> fitVolt = new List<double>();
            for (int i = 0; i < L; i++)
            {
                if (!double.IsNaN(volt[i]) && !double.IsInfinity(volt[i]))
                {
                    fitT.Add(t[i]);
                    fitVolt.Add(volt[i]);
                }
            }
            if (fitT.Count < 2)
            {
                return double.NaN;
            }
            Tuple<double, double> parameters = MathNet.Numerics.Fit.Line(fitT.ToArray(), fitVolt.ToArray());
            double a = parameters.Item1;
            double b = parameters.Item2;

            double x = double.NaN;

            int index = 0;

            double threshold = 0.95 * fullScale;
            double threshold_2 = 0.865 * fullScale;

            // The fitted time for the value 3 is accepted only if it lies between the two samples
            // that bracket the first sample above 95%. Example: a = 0 and b = 0.5 per µs give 3 /
            // 0.5 = 6 µs and tau = 2 µs, which is kept when t[index-1] <= 6 <= t[index].
            if ((index = FindIndexOfFirstElementGreaterThanThreshold(data, threshold)) > 0)
            {
                double calculated_3v = (3.0 - a) / b;
                x = calculated_3v / 3.0;
                if (calculated_3v < t[index - 1] || calculated_3v > t[index])
                {
                    x = double.NaN;
                }
            }

            // Falls back to the 86.5% level and the value 2, using the same bracketing test. If
            // neither level passes, it returns NaN, and Run then uses CalculateThresholdCrossing
            // instead.
            if (double.IsNaN(x))
            {
                if ((index = FindIndexOfFirstElementGreaterThanThreshold(data, threshold_2)) > 0)
                {
                    double calculated_2v = (2.0 - a) / b;
                    x = calculated_2v / 2.0;
                    if (calculated_2v < t[index - 1] || calculated_2v > t[index])
                    {
                        x = double.NaN;
                    }
                }
            }

            return x;
        }

        /// <summary>
        /// Maps a raw pixel code to the value that BuildCsv reports as Cm. The code minus _offset
        /// is scaled so that 1024 codes span VoltageRange, then clamped to 0..VoltageRange. The
        /// result is divided by DelayFactor(_shgainsel) and _edges, then scaled by chargeVoltage_mV
        /// / _vcd. Example: code 512 with offset 0 gives 512 / 1024 * 2.3 = 1.15 before the gain
        /// steps.
        /// </summary>
        private float convertPixelCodeToVoltage(float pixelCode)
        {
            double CHARGE_AMP_DAC_MAX = 397.363
                   , CHARGE_AMP_GAIN = 201.043
                   , VCC = 5.347;

            // Scales with _cfbsel + 2 and reads the fields as they stand, so conversions are only
            // meaningful after Run has set _cfbsel, _shgainsel, _vcd and _offset.
            double chargeVoltage_mV = (CHARGE_AMP_DAC_MAX * (VCC / 5.0) + CHARGE_AMP_GAIN) * (_cfbsel + 2) / 1000.0;
            double V_RANGE = VoltageRange;
            double pixelVoltage_LSB = Math.Max(0, Math.Min(V_RANGE, (pixelCode - _offset) / 1024.0 * V_RANGE));

            double CSA_GAIN = FrontendSettings.DelayFactor(_shgainsel);
            double computedCharge = pixelVoltage_LSB / CSA_GAIN / _edges;
            double vcd = _vcd;
            double voltage = chargeVoltage_mV * computedCharge / vcd;
            return (float)voltage;
        }

        /// <summary>
        /// Sends the timing and selector settings to the device first, then captures a frame with
        /// the given subsample count, so the capture is taken with these settings.
        /// </summary>
        private FrameImage sensorCapturePanel(byte bursts, byte edges, double chargeTime_us, double resetTime_us, double initTime_us, byte cfbsel, byte shgainsel, int subsample, RecordLayout testSensor)
        {
            // The charge time gets an extra clock

            const byte ONE_CLOCK = 1;
            // Microseconds become clocks by multiplying by _device.aP(), dividing by 1e6 and
            // rounding, and the charge time gets one clock more. Example: if aP() gave 10,000,000,
            // 32 µs would become 320 + 1 = 321 clocks.
            uint chargeTime_clocks = (uint)(Math.Round(chargeTime_us * _device.aP() / 1e6)) + ONE_CLOCK;
            uint resetTime_clocks = (uint)(Math.Round(resetTime_us * _device.aP() / 1e6));
            uint initTime_clocks = (uint)(Math.Round(initTime_us * _device.aP() / 1e6));

            var sensorSamplingSetting = new F(bursts, edges, 65535, chargeTime_clocks, ONE_CLOCK, initTime_clocks, resetTime_clocks, 2)
            {
                ahx = shgainsel,
                ahy = cfbsel,
                ahz = _cfbselMax
            };

            _device.A(sensorSamplingSetting);
            return _device.A(subsample, testSensor);
        }

        /// <summary>
        /// Returns a new image of the same dimensions in which each pixel is
        /// convertPixelCodeToVoltage of the source pixel; the source image is not written to. The
        /// loops use the same a()/A() order as Run and BuildCsv.
        /// </summary>
        public FrameImage ConvertImage(FrameImage image)
        {
            var nX = image.a();
            var nY = image.A();

            FrameImage retImg = new FrameImage(nY, nX);

            for (int y = 0; y < nX; ++y)
            {

                for (int x = 0; x < nY; ++x)
                {
                    retImg.A(x, y, convertPixelCodeToVoltage(image.A(x, y)));
                }
            }

            retImg.B(3);
            return retImg;
        }

        /// <summary>
        /// Builds the charge percentage images relative to the full charged image.
        /// </summary>
        /// <param name="numberOfSamples">Number of captured charge time steps</param>
        public void BuildChargeProfile(int numberOfSamples)
        {
            // Needs _chargingMap and at least numberOfSamples entries in _chargingLines, so it
            // belongs after Run's sweep. Each entry is a capture divided by the full-charge
            // reference times 100, so a node at half its reference reads 50.
            _bothChargingMap.Clear();
            int sX = _chargingMap.a();
            int sY = _chargingMap.A();
            for (int i = 0; i < numberOfSamples; i++)
            {
                _bothChargingMap.Add(new FrameImage(sY, sX));
                // This replaces the placeholder added on the line above, which keeps each list
                // index equal to its capture index.
                _bothChargingMap[i] = _chargingLines[i] / _chargingMap * 100f;
                _bothChargingMap[i].B(3);
            }
        }

        /// <summary>
        /// Same as BuildChargeProfile, but it compares the d() image of each capture with the d()
        /// image of the reference.
        /// </summary>
        public void BuildChargeProfileStats(int numberOfSamples)
        {
            _resetChargingMap.Clear();
            int sX = _resetChargingMapMean.a();
            int sY = _resetChargingMapMean.A();
            for (int i = 0; i < numberOfSamples; i++)
            {
                _resetChargingMap.Add(new FrameImage(sY, sX));
                _resetChargingMap[i] = _resettingLines[i] / _resetChargingMapMean * 100f;
                _resetChargingMap[i].B(3);
            }
        }

        /// <summary>
        /// Returns true as soon as any pixel reaches 1000. Run only warns on this and carries on
        /// measuring.
        /// </summary>
        public static bool IsSaturated(FrameImage image)
        {
            int X = image.a();
            int Y = image.A();
            for (int y = 0; y < X; y++)
            {
                for (int x = 0; x < Y; x++)
                {
                    if (image.A(x, y) >= 1000f)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gain carries the value chgClockSettings chose for _device.A(true, …); Run copies it into
        /// _vcd.
        /// </summary>
        private struct CalibrationResult
        {
            public double Gain;
            public byte CfbSel;
            public byte ShGain;
        }

        /// <summary>
        /// Chooses the value passed to _device.A(true, …) and measures the pixel offset. It
        /// captures at 10 and at 32 and keeps 32 unless the A() value of the 32 capture exceeds
        /// 900. It then captures at four cfbsel values and fits a line through the readings' C()
        /// values against 1 / (cfbsel + 2).
        /// </summary>
        private CalibrationResult chgClockSettings(RecordLayout chargingSensor)
        {
            const byte MIN_CHARGE_TIME_CLOCKS = 10;
            const byte MAX_CHARGE_TIME_CLOCKS = 32;

            byte cfbsel = 0x3F;
            byte shgainsel = 0x01;

            // Each A(true, …) call is followed by a 100 ms pause before the next capture.
            _device.A(true, MIN_CHARGE_TIME_CLOCKS);
            System.Threading.Thread.Sleep(100);
            var highBiasReading = sensorCapturePanel((byte)_bursts, (byte)_edges, _chargeTime, _fullResetTime, _initTime, cfbsel, shgainsel, 8, chargingSensor).j();
            float lowClockMax = highBiasReading.A();
            _device.A(true, MAX_CHARGE_TIME_CLOCKS);
            System.Threading.Thread.Sleep(100);

            highBiasReading = sensorCapturePanel((byte)_bursts, (byte)_edges, _chargeTime, _fullResetTime, _initTime, cfbsel, shgainsel, 8, chargingSensor).j();
            int num7 = MAX_CHARGE_TIME_CLOCKS;
            if (highBiasReading.A() > 900f)
            {
                if (lowClockMax <= 900f)
                {
                    // Example: a low reading of 400 gives 8000 / 400 = 20, which is inside 10..32.
                    // A low reading of 200 gives 40, clamped to 32. A low reading above 900 takes
                    // the else branch and gives 10.
                    num7 = (int)(8000f / lowClockMax);
                    if (num7 < MIN_CHARGE_TIME_CLOCKS)
                    {
                        num7 = MIN_CHARGE_TIME_CLOCKS;
                    }
                    else if (num7 > MAX_CHARGE_TIME_CLOCKS)
                    {
                        num7 = MAX_CHARGE_TIME_CLOCKS;
                    }
                }
                else
                {
                    num7 = MIN_CHARGE_TIME_CLOCKS;
                }
            }

            _device.A(true, (byte)num7);
            System.Threading.Thread.Sleep(100);
            highBiasReading = sensorCapturePanel((byte)_bursts, (byte)_edges, _chargeTime, _fullResetTime, _initTime, cfbsel, shgainsel, 4, chargingSensor).j();
            // retval is built before the loop below steps cfbsel down, so its CfbSel is always
            // 0x3F and its Gain is the chosen num7.
            var retval = new CalibrationResult()
            {
                Gain = num7,
                CfbSel = cfbsel,
                ShGain = shgainsel
            };

            // Four points, at cfbsel 0x3F, 0x3B, 0x37 and 0x33, which give x = 1/65, 1/61, 1/57
            // and 1/53.
            double[] num10 = new double[4];
            double[] num11 = new double[4];

            num10[0] = 1.0 / (cfbsel + 2);
            num11[0] = highBiasReading.C();

            for (int i = 1; i < num10.Length; i++)
            {
                cfbsel = (byte)(cfbsel - 4);
                highBiasReading = sensorCapturePanel((byte)_bursts, (byte)_edges, _chargeTime, _fullResetTime, _initTime, cfbsel, shgainsel, 4, chargingSensor).j();
                num10[i] = 1.0 / (cfbsel + 2);
                num11[i] = highBiasReading.C();
            }

            // The intercept (Item1) is the reading extrapolated to x = 0. The int cast truncates
            // it toward zero and the checks clamp it to -100..100, so 123.7 becomes 100 and -12.9
            // becomes -12.
            Tuple<double, double> parameters = MathNet.Numerics.Fit.Line(num10, num11);
            double num12 = parameters.Item1;
            _offset = (int)num12;
            if (_offset > 100)
            {
                _offset = 100;
            }
            else if (_offset < -100)
            {
                _offset = -100;
            }
            return retval;
        }

        /// <summary>
        /// Drives the whole measurement in a fixed order: calibration, reference capture,
        /// charge-time sweep, per-node time constants, conversion, then the percentage images.
        /// Messages go to progressCallBack only when it is not null. Exceptions reach the caller,
        /// but the finally block always makes the DeviceLink A(100, 5) call, so _device must be a
        /// DeviceLink.
        /// </summary>
        public void Run(Action<int, string> progressCallBack)
        {
            // Cleared first, so that if this run fails, the null checks in BuildSummary and
            // BuildCsv skip these images instead of reporting the previous run's.
            _pureChgImage = null;
            _chargingMap = null;
            _resetChargingMapMean = null;
            try
            {
                _device.a(((DeviceLink)_device).at().f(), 100, 5);
                RecordLayout chargingSensor = _device.A();
                _startTime = DateTime.Now;
                if (progressCallBack != null)
                {
                    progressCallBack(0, "Sensor measurement started at " + _startTime.ToString("s") + "." + Environment.NewLine);
                }
                if (progressCallBack != null)
                {
                    progressCallBack(10, "Configuring the device..." + Environment.NewLine);
                }
                // Calibration runs even when _smartSettings is false, because it also sets the
                // _offset that every later conversion uses.
                CalibrationResult info = chgClockSettings(chargingSensor);
                if (_smartSettings)
                {
                    _vcd = info.Gain;
                    _cfbsel = info.CfbSel;
                    _shgainsel = info.ShGain;
                }

                // Calibration left the device at its chosen Gain, so this line applies _vcd. With
                // smart settings the two values are the same; otherwise the caller's vcd takes
                // effect.
                _device.A(true, (byte)Math.Round(_vcd));

                System.Threading.Thread.Sleep(100);
                _vdiff = calculate_vdiff();
                if (progressCallBack != null)
                {
                    progressCallBack(10, "Vcd = " + _vcd.ToString() + "V" + Environment.NewLine);
                }
                if (progressCallBack != null)
                {
                    progressCallBack(10, "CfbSel = 0x" + _cfbsel.ToString("X2") + Environment.NewLine);
                }
                if (progressCallBack != null)
                {
                    progressCallBack(10, "SHGainSel = " + _shgainsel.ToString() + Environment.NewLine);
                }
                const int SUBSAMPLE_COUNT = 4;
                // The reference capture uses _chargeTime (32 µs), one µs past the last sweep step,
                // and provides each node's full-scale reading.
                _chargingMap = sensorCapturePanel((byte)_bursts, (byte)_edges, _chargeTime, _resetTime, _initTime, _cfbsel, _shgainsel, SUBSAMPLE_COUNT, chargingSensor);
                _resetChargingMapMean = _chargingMap.d();
                if (IsSaturated(_chargingMap) && progressCallBack != null)
                {
                    progressCallBack(15, "WARNING!!! The signal is saturated." + Environment.NewLine);
                }
                int num2 = 50;
                if (progressCallBack != null)
                {
                    progressCallBack(num2++, "Capturing image.");
                }

                _chargingLines.Clear();
                _resettingLines.Clear();
                // Takes 31 captures, at 1 to 31 µs. Progress starts at 50 and rises by one per
                // message, so it stays below 85 until analysis ends at 91.
                for (double t_us = _inc; t_us <= _maxTime; t_us += _deltaTime)
                {
                    if (progressCallBack != null)
                    {
                        progressCallBack(num2++, ".");
                    }

                    FrameImage image_capture = sensorCapturePanel((byte)_bursts, (byte)_edges, t_us, _resetTime,
                        _initTime, _cfbsel, _shgainsel, SUBSAMPLE_COUNT, chargingSensor);

                    // The two lists grow together, one entry per step, so index i refers to the
                    // same capture in both.
                    _chargingLines.Add(image_capture);
                    _resettingLines.Add(image_capture.d());
                }
                if (progressCallBack != null)
                {
                    progressCallBack(num2++, " Done." + Environment.NewLine);
                }
                if (progressCallBack != null)
                {
                    progressCallBack(num2++, "Analyzing...");
                }
                int num3 = _chargingMap.a();
                int num4 = _chargingMap.A();
                _chargingAccumulator = new FrameImage(num4, num3);
                int num5 = _chargingLines.Count;

                // data is reused for every node and holds that node's reading from each sweep
                // capture, in time order.
                double[] data = new double[num5];
                {
                    for (int y = 0; y < num3; y++)
                    {
                        for (int x = 0; x < num4; x++)
                        {
                            for (int i = 0; i < data.Length; i++)
                            {
                                data[i] = _chargingLines[i].A(x, y);
                            }
                            double full_scale_reading = _chargingMap.A(x, y);

                            // The fitted estimate is preferred. A NaN or non-positive value falls
                            // back to the interpolation estimate, which can itself be NaN, and
                            // that value is stored as it is.
                            double num12 = FitThresholdCrossing(data, _inc, _deltaTime, full_scale_reading);
                            if (double.IsNaN(num12) || num12 <= 0.0)
                            {
                                num12 = CalculateThresholdCrossing(data, _inc, _deltaTime, full_scale_reading);
                            }

                            _chargingAccumulator.A(x, y, (float)num12);
                        }
                    }
                }
                _chargingAccumulator.B(3);
                if (progressCallBack != null)
                {
                    progressCallBack(91, ".");
                }
                if (_pureChgImage != null)
                {
                    _cmImage = ConvertImage(_pureChgImage);
                }
                else
                {
                    _cmImage = ConvertImage(_chargingMap);
                }
                if (progressCallBack != null)
                {
                    progressCallBack(92, ".");
                }
                // Both calls use num5, the number of sweep captures, so their lengths match
                // _chargingLines and the uniformity lists that BuildCsv pairs with them.
                BuildChargeProfile(num5);
                BuildChargeProfileStats(num5);
                Time90Percent = 0.0;
                Time95Percent = 0.0;
                // Scans the steps in time order. Each property takes the first step whose a()
                // value exceeds its level, and the loop stops at the first 95% step, so a step
                // that passes both levels sets both properties. Example: a() values of 88, 92 and
                // 96 at 1, 2 and 3 µs give 2 and 3.
                for (int num13 = 0; num13 < _bothChargingMap.Count; num13++)
                {
                    FrameImage.FrameStatistics num14 = _bothChargingMap[num13].j();
                    if (Time90Percent <= 0.0 && num14.a() > 90f)
                    {
                        Time90Percent = _inc + num13 * _deltaTime;
                    }
                    if (Time95Percent <= 0.0 && num14.a() > 95f)
                    {
                        Time95Percent = _inc + num13 * _deltaTime;
                        break;
                    }
                }
                if (progressCallBack != null)
                {
                    progressCallBack(93, Environment.NewLine);
                }
                if (progressCallBack == null)
                {
                    return;
                }
                progressCallBack(100, "Completed." + Environment.NewLine);
            }
            finally
            {
                ((DeviceLink)_device).A(100, 5);
            }
        }

        /// <summary>
        /// Writes a plain-text table with one row per sweep step, starting at _inc, followed by the
        /// Cm block and the reference-image blocks. Numbers use the invariant culture and are
        /// rounded to three decimals. _cmImage is read without a null check, so this needs a
        /// completed Run.
        /// </summary>
        public string BuildSummary()
        {
            IFormatProvider invariantCulture = CultureInfo.InvariantCulture;
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("# Charge percentage");
            stringBuilder.AppendLine("Time(uS)  Mean(%)  Std(%)  Max(%)  Min(%)");
            double num = _inc;

            foreach (FrameImage l in _bothChargingMap)
            {
                FrameImage.FrameStatistics kn = l.j();
                stringBuilder.AppendFormat(invariantCulture, "{0,5}   {1,8:F3}{2,8:F3}{3,8:F3}{4,8:F3}", new object[]
                {
                    num,
                    Math.Round(kn.C(), 3),
                    Math.Round(kn.D(), 3),
                    Math.Round(kn.A(), 3),
                    Math.Round(kn.a(), 3)
                });
                stringBuilder.AppendLine();
                num += _deltaTime;
            }
            stringBuilder.AppendLine();

            {
                FrameImage.FrameStatistics kn = _cmImage.j();
                stringBuilder.AppendLine("# Cm");
                stringBuilder.AppendLine("## Average");
                stringBuilder.AppendLine(Math.Round(kn.C(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine("## Max");
                stringBuilder.AppendLine(Math.Round(kn.A(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine("## Min");
                stringBuilder.AppendLine(Math.Round(kn.a(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine();
            }

            if (_pureChgImage != null)
            {
                FrameImage.FrameStatistics kn = _pureChgImage.j();
                stringBuilder.AppendFormat(invariantCulture, "# {0}-usec reset {1}-usec charged image", new object[] { _fullResetTime, _chargeTime });
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("## Average");
                stringBuilder.AppendLine(Math.Round(kn.C(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine("## Max");
                stringBuilder.AppendLine(Math.Round(kn.A(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine("## Min");
                stringBuilder.AppendLine(Math.Round(kn.a(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine();
            }

            if (_chargingMap != null)
            {
                FrameImage.FrameStatistics kn = _chargingMap.j();
                stringBuilder.AppendFormat(invariantCulture,
                    "# {0}-usec reset {1}-usec charged image", new object[] { _resetTime, _chargeTime });
                stringBuilder.AppendLine();
                stringBuilder.AppendLine("## Average");
                stringBuilder.AppendLine(Math.Round(kn.C(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine("## Max");
                stringBuilder.AppendLine(Math.Round(kn.A(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine("## Min");
                stringBuilder.AppendLine(Math.Round(kn.a(), 3).ToString(invariantCulture));
                stringBuilder.AppendLine();
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds the CSV report. It holds a '#' header with the device and settings, the
        /// charge-percentage table, the time-constant and Cm statistics with their images, the
        /// reference images and every sweep capture. When hjy() is true it also adds extra
        /// uniformity columns and a per-node dump.
        /// </summary>
        public string BuildCsv()
        {
            // The channel ranges are inclusive, so if O() gives 0 and o() gives 15, the count is
            // 16.
            int numberOfXchannels = _device.o() - _device.O() + 1;
            int numberOfYChannels = _device.p() - _device.P() + 1;

            var invariantCulture = CultureInfo.InvariantCulture;
            StringBuilder outputFileBuilder = new StringBuilder();
            outputFileBuilder.AppendLine("# " + _device.b() + " Touch Panel Measurement");
            outputFileBuilder.AppendLine("# " + _startTime.ToString("s"));
            outputFileBuilder.AppendLine("# " + Application.ProductName + " " + Application.ProductVersion);
            outputFileBuilder.AppendLine("# " + _device.C());
            outputFileBuilder.AppendLine("# Vcd(V) = " + _vcd.ToString());
            outputFileBuilder.AppendLine("# CfbSel = " + _cfbsel.ToString());
            outputFileBuilder.AppendLine("# ShGain = " + _shgainsel.ToString());
            outputFileBuilder.AppendLine("# CsaReset(uS) = " + _resetTime.ToString());
            outputFileBuilder.AppendLine("# CsaInit(uS) = " + _initTime.ToString());
            outputFileBuilder.AppendLine("# Bursts = " + _bursts.ToString());
            outputFileBuilder.AppendLine("# Edges = " + _edges.ToString());
            outputFileBuilder.AppendLine($"# CS channels = {_device.P()} -> {_device.p()} ( {numberOfYChannels} channels)");
            outputFileBuilder.AppendLine($"# CD channels = {_device.O()} -> {_device.o()} ( {numberOfXchannels} channels)");
            outputFileBuilder.AppendLine();

            // Charge percentage
            {
                outputFileBuilder.AppendLine("# Charge percentage");
                outputFileBuilder.Append("Time(uS),Mean(%),Std(%),Max(%),Min(%)");
                // The same hjy() flag decides both these two extra columns and the per-node
                // section at the end.
                var includeUniformityExtraValues = SelsaTiaGui.Program.hao.a.hjy();

                if (includeUniformityExtraValues)
                {
                    // uniformity extra columns if extra info enabled
                    outputFileBuilder.Append(",Uniformity(%),InnerFrameUniformity(%)");
                }


                outputFileBuilder.AppendLine();

                double num = _inc;

                // Computed per capture ahead of time, so table row idx can read the d() statistic
                // of capture idx and of its d() image.
                var intermediateUniformityOuterFrame = new List<double>();
                foreach (var l in _chargingLines)
                {
                    FrameImage.FrameStatistics kn = l.j();
                    intermediateUniformityOuterFrame.Add(Math.Round(kn.d(), 3));
                }

                var intermediateUniformityInnerFrame = new List<double>();
                foreach (var l in _resettingLines)
                {
                    FrameImage.FrameStatistics kn = l.j();
                    intermediateUniformityInnerFrame.Add(Math.Round(kn.d(), 3));
                }

                int idx = 0;
                foreach (FrameImage l in _bothChargingMap)
                {
                    var kn = l.j();

                    // Every row ends with a trailing comma before the line break, whether or not
                    // the extra columns are included.
                    outputFileBuilder.Append(num.ToString(invariantCulture) + ",");

                    outputFileBuilder.Append(Math.Round(kn.C(), 3).ToString(invariantCulture) + ",");
                    outputFileBuilder.Append(Math.Round(kn.D(), 3).ToString(invariantCulture) + ",");
                    outputFileBuilder.Append(Math.Round(kn.A(), 3).ToString(invariantCulture) + ",");
                    outputFileBuilder.Append(Math.Round(kn.a(), 3).ToString(invariantCulture) + ",");

                    if (includeUniformityExtraValues)
                    {
                        outputFileBuilder.Append(intermediateUniformityOuterFrame[idx].ToString(invariantCulture) + ",");
                        outputFileBuilder.Append(intermediateUniformityInnerFrame[idx].ToString(invariantCulture) + ",");
                    }

                    outputFileBuilder.AppendLine();
                    num += _deltaTime;

                    idx++;
                }

                outputFileBuilder.AppendLine();
            }

            // RC time constant
            {
                FrameImage.FrameStatistics kn = _chargingAccumulator.j();
                outputFileBuilder.AppendLine("# RC time constant");
                outputFileBuilder.AppendLine("## Average");
                outputFileBuilder.AppendLine(Math.Round(kn.C(), 3).ToString(invariantCulture));
                outputFileBuilder.AppendLine("## Standard deviation");
                outputFileBuilder.AppendLine(Math.Round(kn.D(), 3).ToString(invariantCulture));
                outputFileBuilder.AppendLine("## Max");
                outputFileBuilder.AppendLine(Math.Round(kn.A(), 3).ToString(invariantCulture));
                outputFileBuilder.AppendLine("## Min");
                outputFileBuilder.AppendLine(Math.Round(kn.a(), 3).ToString(invariantCulture));
                outputFileBuilder.AppendLine();

                outputFileBuilder.AppendLine("# RC time constant image");
                outputFileBuilder.AppendLine(_chargingAccumulator.i());
            }

            // Cm
            {
                FrameImage.FrameStatistics kn = _cmImage.j();
                outputFileBuilder.AppendLine("# Cm");
                outputFileBuilder.AppendLine("## Average");
                outputFileBuilder.AppendLine(Math.Round(kn.C(), 3).ToString(invariantCulture));
                outputFileBuilder.AppendLine("## Standard deviation");
                outputFileBuilder.AppendLine(Math.Round(kn.D(), 3).ToString(invariantCulture));
                outputFileBuilder.AppendLine("## Max");
                outputFileBuilder.AppendLine(Math.Round(kn.A(), 3).ToString(invariantCulture));
                outputFileBuilder.AppendLine("## Min");
                outputFileBuilder.AppendLine(Math.Round(kn.a(), 3).ToString(invariantCulture));
                outputFileBuilder.AppendLine();

                outputFileBuilder.AppendLine("# Cm image");
                outputFileBuilder.AppendLine(_cmImage.i());
            }

            if (_pureChgImage != null)
            {
                outputFileBuilder.AppendFormat(invariantCulture, "# Full reset and charged image: {0}-usec reset and {1}-usec charged{2}",
                    new object[] { _fullResetTime, _chargeTime, Environment.NewLine });
                outputFileBuilder.AppendLine(_pureChgImage.i());
            }
            if (_chargingMap != null)
            {
                outputFileBuilder.AppendFormat(invariantCulture, "# Full charged image: {0}-usec reset and {1}-usec charged{2}",
                    new object[] { _resetTime, _chargeTime, Environment.NewLine });
                outputFileBuilder.AppendLine(_chargingMap.i());
            }

            // Each capture is labelled with its charge time, rebuilt from _inc and _deltaTime in
            // the order the sweep captured them.
            double t_us = _inc;
            foreach (FrameImage capturedImage in _chargingLines)
            {
                outputFileBuilder.AppendLine("# Image charged for " + t_us.ToString() + " usec");
                outputFileBuilder.AppendLine(capturedImage.i());
                t_us += _deltaTime;
            }

            var includeFullSerializationLogging = SelsaTiaGui.Program.hao.a.hjy();
            if (includeFullSerializationLogging)
            {
                // Per-node dump, one row per node: x, y, time constant, the reference reading and
                // its 95% and 86.5% levels, then the node's reading from every sweep capture.
                int numberOfNodesInXdirection = _chargingMap.a();
                int numberOfNodesInYdirection = _chargingMap.A();

                float[] lineHistoryForPixelNode = new float[_chargingLines.Count];

                outputFileBuilder.AppendLine("# Extra info");
                outputFileBuilder.Append("x,y,rc,full_charged,3rc,2rc,");
                for (int i = 0; i < lineHistoryForPixelNode.Length; ++i)
                {
                    outputFileBuilder.AppendFormat(invariantCulture, "t={0},", _inc + (_deltaTime * i));
                }

                outputFileBuilder.AppendLine();

                for (int y = 0; y < numberOfNodesInXdirection; y++)
                {
                    for (int x = 0; x < numberOfNodesInYdirection; x++)
                    {
                        for (int i = 0; i < lineHistoryForPixelNode.Length; i++)
                        {
                            lineHistoryForPixelNode[i] = _chargingLines[i].A(x, y);
                        }

                        float v = _chargingMap.A(x, y);

                        outputFileBuilder.AppendFormat(invariantCulture, "{0},{1},{2},", x, y, _chargingAccumulator.A(x, y));
                        outputFileBuilder.AppendFormat(invariantCulture, "{0},{1},{2},", v, v * 0.95f, v * 0.865f);
                        for (int i = 0; i < lineHistoryForPixelNode.Length; i++)
                        {
                            outputFileBuilder.Append(lineHistoryForPixelNode[i].ToString(invariantCulture));
                            outputFileBuilder.Append(",");
                        }
                        outputFileBuilder.AppendLine();
                    }
                }
            }
            return outputFileBuilder.ToString();
        }

        /// <summary>
        /// Returns only a file name, not the combined path. It tries the suffixes _000 through _999
        /// for the current date in folder f and returns the first name that does not exist there.
        /// </summary>
        public static string CreateUniqueCsvName(DeviceLink d, string f)
        {
            const int maxRetries = 1000;
            for (int i = 0; i < maxRetries; i++)
            {
                string fileName = string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}_{2:d3}.csv",
                    d.b(), DateTime.Now, i);
                if (!File.Exists(Path.Combine(f, fileName)))
                {
                    return fileName;
                }
            }
            // If all 1000 names exist, it returns the name without a counter, and that name is not
            // checked.
            return string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}.csv", d.b(), DateTime.Now);
        }
    }
}
