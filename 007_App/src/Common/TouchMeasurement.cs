/*
 * Measures how quickly each touch-panel node charges and what capacitance it shows, using a
 * PenDevice that captures frames of raw counts. Measure runs the sequence: Calibrate picks a drive
 * level and a count offset, then a full-charge image is captured, then one image per charge time
 * in a sweep. Each pixel's samples become an RC time constant by a log-linear fit with an
 * interpolation fallback, the full-charge image is converted to capacitance, and per-step charge
 * percentages plus 90% and 95% times are derived. BuildSummary and BuildCsv only format what
 * Measure left in the fields, so they must run after it. The offset, cfbSel, vcd and
 * referenceVoltage set during Measure all feed ToCapacitance.
 */
using CheckFramework;
using Capture;
using Common;
using Control;
using Datasets;
using System;
using System.Linq;

using System.Drawing;
using System.Text;
using System.Timers;
using System.Windows.Forms;
using System.Collections.Generic;

using System.Globalization;
using System.IO;
using System.Threading;

namespace Common
{
	internal class TouchMeasurement
	{
		/// <summary>
		/// Settings chosen by Calibrate; Measure copies them into the fields only in the
		/// auto-configure case.
		/// </summary>
		private struct CalibrationResult
		{
			public double Vcd5;
			public byte CfbSel;
			public byte ShGainSel;
		}
		private PenDevice device;
		private bool autoConfigure;
		private DateTime startTime;
		private ImageData rcImage;
		private ImageData cmImage;
		private ImageData fullResetImage;
		private ImageData fullChargedImage;
		private ImageData fullChargedInnerImage;
		private List<ImageData> chargedImages = new List<ImageData>();
		private List<ImageData> chargePercentImages = new List<ImageData>();
		private List<ImageData> chargedInnerImages = new List<ImageData>();
		private List<ImageData> innerPercentImages = new List<ImageData>();
		/// <summary>
		/// Charge time used for the full-charge capture and for every Calibrate capture.
		/// </summary>
		private double chargeTimeUs = 32.0;
		private double resetTimeUs = 32.0;
		/// <summary>
		/// The sweep runs from timeStartUs to timeEndUs inclusive in timeStepUs steps. The defaults
		/// give 31 images at 1, 2, ... 31 µs, and each index i maps back to timeStartUs + i *
		/// timeStepUs in the reports.
		/// </summary>
		private double timeStepUs = 1.0;
		private double timeStartUs = 1.0;
		private double timeEndUs = 31.0;
		private byte cfbSel = 63;
		private byte auxSel = 31;
		private byte shGainSel = 1;
		private double vcd = 30.0;
		private int edges = 1;
		private int bursts = 4;
		/// <summary>
		/// Overwritten in Measure by ReadReferenceVoltage once the drive level is set; the 2.8
		/// default only applies if ToCapacitance runs before that.
		/// </summary>
		private double referenceVoltage = 2.8;
		private double csaResetUs;
		private double csaInitUs;
		private double time90Us;
		private double time95Us;
		/// <summary>
		/// Subtracted from referenceVoltage to give the full-scale input range, e.g. 2.8 - 0.5 =
		/// 2.3.
		/// </summary>
		private double headroom = 0.5;
		/// <summary>
		/// Raw-count offset found by Calibrate, clamped to -100..100 and subtracted from every
		/// sample in ToCapacitance.
		/// </summary>
		private int offset;
		private int frames = 4;
		/// <summary>
		/// Indexed by a three-bit register field, so indices 0 to 7 each resolve to an entry.
		/// </summary>
		private readonly double[] referenceVoltages = new double[]
		{
			2.3,
			2.4,
			2.5,
			2.6,
			2.7,
			2.8,
			2.9,
			3.0
		};
		public double GetTime90()
		{
			return this.time90Us;
		}
		private void SetTime90(double value)
		{
			this.time90Us = value;
		}
		public double GetTime95()
		{
			return this.time95Us;
		}
		private void SetTime95(double value)
		{
			this.time95Us = value;
		}
		private double GetInputRange()
		{
			return this.referenceVoltage - this.headroom;
		}
		/// <summary>
		/// Fixed-settings variant. It chains to the auto constructor, which also sets csaResetUs to
		/// 4 and csaInitUs to 1, then overrides the drive, feedback and gain values and turns
		/// autoConfigure off so Measure keeps them. Calibrate still runs in Measure because its
		/// offset is needed.
		/// </summary>
		public TouchMeasurement(PenDevice device, byte vcd, byte cfbSel, byte shGainSel, int edges, int bursts, int frames) : this(device, edges, bursts)
		{
			this.autoConfigure = false;
			this.vcd = (double)vcd;
			this.cfbSel = cfbSel;
			this.shGainSel = shGainSel;
			this.edges = edges;
			this.bursts = bursts;
			this.frames = frames;
		}
		/// <summary>
		/// Auto variant: the vcd of 24 here is replaced by the calibrated level in Measure, and
		/// frames keeps its default of 4.
		/// </summary>
		public TouchMeasurement(PenDevice device, int edges, int bursts)
		{
			this.device = device;
			this.autoConfigure = true;
			this.edges = edges;
			this.bursts = bursts;
			this.vcd = 24.0;
			this.cfbSel = 63;
			this.shGainSel = 1;
			this.csaResetUs = 4.0;
			this.csaInitUs = 1.0;
		}
		/// <summary>
		/// Takes bits 8 to 10 of the register read (shift by 8, mask with 7) as the table index; a
		/// field value of 5 selects 2.8.
		/// </summary>
		private double ReadReferenceVoltage()
		{
			uint index = ((DeviceConnection)this.device).a(8393932u) >> 8;
			index &= 7u;
			return this.referenceVoltages[(int)index];
		}
		/// <summary>
		/// Returns the first index whose value is strictly above threshold, or -1 when none is.
		/// </summary>
		private static int FindFirstAbove(double[] values, double threshold)
		{
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i] > threshold)
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Fallback time-constant estimate from a charging curve sampled at start + step * i. The
		/// levels 0.632, 0.865 and 0.95 of full charge are where an RC charge stands after one, two
		/// and three time constants. The highest level reached, or come within 0.1% of, is located,
		/// and the crossing time is interpolated linearly between that sample and the one before.
		/// Dividing by the level's multiple gives the time constant. Example: full 100, start 1,
		/// step 1, values[5] = 90, values[6] = 96 gives fraction 5 / 6 = 0.833, time 6.833 and
		/// result 2.278.
		/// </summary>
		private static double InterpolateTimeConstant(double[] values, double start, double step, double fullCharge)
		{
			double level1 = 0.632 * fullCharge;
			double level2 = 0.865 * fullCharge;
			double level3 = 0.95 * fullCharge;
			int i;
			int multiple = 0;
			int index = 0;
			double level = 0.0;
			for (i = 0; i < values.Length; i++)
			{
				if (values[i] > level3 || Math.Abs((values[i] - level3) / level3) < 0.001)
				{
					multiple = 3;
					index = i;
					level = level3;
					break;
				}
			}
			// An index of 0 means either no crossing or a crossing at the very first sample. Both
			// drop to the next lower level, since interpolation needs a sample before the
			// crossing.
			if (index == 0)
			{
				for (i = 0; i < values.Length; i++)
				{
					if (values[i] > level2 || Math.Abs((values[i] - level2) / level2) < 0.001)
					{
						multiple = 2;
						index = i;
						level = level2;
						break;
					}
				}
				if (index == 0)
				{
					for (i = 0; i < values.Length; i++)
					{
						if (values[i] > level1 || Math.Abs((values[i] - level1) / level1) < 0.001)
						{
							multiple = 1;
							index = i;
							level = level1;
							break;
						}
					}
				}
			}
			// NaN when no level is crossed after the first sample; Measure stores that NaN in the
			// RC image.
			if (index <= 0)
			{
				return double.NaN;
			}
			double fraction = (level - values[index - 1]) / (values[index] - values[index - 1]);
			return (start + step * ((double)(index - 1) + fraction)) / (double)multiple;
		}
		/// <summary>
		/// Main time-constant estimate. Charging as full * (1 - e^(-t/tau)) becomes the straight
		/// line -ln(1 - v/full) = t/tau, so a least-squares line (MathNet Fit.Line, intercept then
		/// slope) is fitted over the finite log points. The time where the line reaches 3 (95%) or
		/// 2 (86.5%) is then divided by that multiple. A result is kept only if that time falls
		/// between the samples bracketing the matching level. Otherwise, or with fewer than two
		/// usable points, NaN is returned and Measure falls back to InterpolateTimeConstant.
		/// </summary>
		private static double FitTimeConstant(double[] values, double start, double step, double fullCharge)
		{
			// Full charge is raised to the largest sample so that 1 - v/full never goes negative.
			// The largest sample itself gives a log of +infinity, so it is left out of the fit.
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i] > fullCharge)
				{
					fullCharge = values[i];
				}
			}
			int count = values.Length;
			double[] times = new double[count];
			double[] logs = new double[count];
			for (int i = 0; i < count; i++)
			{
				times[i] = start + step * (double)i;
				// Example: v = 95 of full 100 gives -ln(0.05) = 2.996, about three time constants.
				logs[i] = -Math.Log(1.0 - values[i] / fullCharge);
			}
			List<double> fitTimes = new List<double>();
			List<double> fitLogs = new List<double>();
			for (int i = 0; i < count; i++)
			{
				if (!double.IsNaN(logs[i]) && !double.IsInfinity(logs[i]))
				{
					fitTimes.Add(times[i]);
					fitLogs.Add(logs[i]);
				}
			}
			if (fitTimes.Count < 2)
			{
				return double.NaN;
			}
			Tuple<double, double> fit = MathNet.Numerics.Fit.Line(fitTimes.ToArray(), fitLogs.ToArray());
			double intercept = fit.Item1;
			double slope = fit.Item2;
			double result = double.NaN;
			double level3 = 0.95 * fullCharge;
			double level2 = 0.865 * fullCharge;
			int index3;
			// The index must be above 0 so times[index3 - 1] exists for the bracketing check.
			if ((index3 = TouchMeasurement.FindFirstAbove(values, level3)) > 0)
			{
				double time = (3.0 - intercept) / slope;
				result = time / 3.0;
				if (time < times[index3 - 1] || time > times[index3])
				{
					result = double.NaN;
				}
			}
			// The 86.5% level is tried only when the 95% level gave no accepted result.
			if (double.IsNaN(result))
			{
				int index2;
				if ((index2 = TouchMeasurement.FindFirstAbove(values, level2)) > 0)
				{
					double time = (2.0 - intercept) / slope;
					result = time / 2.0;
					if (time < times[index2 - 1] || time > times[index2])
					{
						result = double.NaN;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Converts a raw count to capacitance. The count minus offset is scaled so 1024 counts
		/// span the input range, clamped to 0..range, and divided by the gain looked up for
		/// shGainSel and by the edge count. It is then multiplied by a feedback term that grows
		/// with cfbSel + 2, and divided by vcd. Example: cfbSel 63 gives feedback (397.363 * 1.0694
		/// + 201.043) * 65 / 1000 = 40.69, and a count of 512 with zero offset and a 2.3 V range
		/// gives 1.15 V before the gain step.
		/// </summary>
		private float ToCapacitance(float value)
		{
			double gainA = 397.363;
			double gainB = 201.043;
			double supply = 5.347;
			double feedback = (gainA * (supply / 5.0) + gainB) * (double)(this.cfbSel + 2) / 1000.0;
			double range = this.GetInputRange();
			double voltage = (double)(value - (float)this.offset) / 1024.0 * range;
			if (voltage < 0.0)
			{
				voltage = 0.0;
			}
			else if (voltage > range)
			{
				voltage = range;
			}
			double gain = ChannelSettings.LookupGain(this.shGainSel);
			double perEdge = voltage / gain / (double)this.edges;
			double integrationLimit = this.vcd;
			return (float)(feedback * perEdge / integrationLimit);
		}
		/// <summary>
		/// Microsecond times become counts by multiplying by device.aN(), dividing by one million
		/// and rounding; the charge count also gets extraClock added. For example, 32 µs with aN()
		/// = 10,000,000 gives 320 + 1 = 321. The register block is written before frames are
		/// captured, so each capture uses the times and selections passed to it rather than the
		/// fields, apart from auxSel.
		/// </summary>
		private ImageData CaptureImage(byte burstCount, byte edgeCount, double chargeUs, double resetUs, double initUs, byte cfb, byte shGain, int frameCount, ChannelRange range)
		{
			uint extraClock = 1u;
			uint resetClock = (uint)Math.Round(chargeUs * (double)this.device.aN() / 1000000.0, 0) + extraClock;
			uint csToCharge = (uint)Math.Round(resetUs * (double)this.device.aN() / 1000000.0, 0);
			uint csToMeasure = (uint)Math.Round(initUs * (double)this.device.aN() / 1000000.0, 0);
			AfeRegisters registers = new AfeRegisters(burstCount, edgeCount, 0, resetClock, extraClock, csToMeasure, csToCharge, 2u);
			registers.eni = shGain;
			registers.enj = cfb;
			registers.enk = this.auxSel;
			this.device.A(registers);
			return this.device.A(frameCount, range);
		}
		/// <summary>
		/// Applies ToCapacitance to every pixel, so the result depends on offset, cfbSel,
		/// shGainSel, edges, vcd and referenceVoltage as they stand when called; a() is used as
		/// height and A() as width.
		/// </summary>
		public ImageData ConvertMatrix(ImageData source)
		{
			int height = source.a();
			int width = source.A();
			ImageData image = new ImageData(width, height);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					image.A(x, y, this.ToCapacitance(source.A(x, y)));
				}
			}
			image.B(3);
			return image;
		}
		/// <summary>
		/// Fills chargePercentImages with each sweep image divided by the full-charge image through
		/// ImageData's division operator, times 100. It needs fullChargedImage set and count no
		/// larger than chargedImages.Count. The ImageData added first only reserves index i and is
		/// replaced by the quotient.
		/// </summary>
		public void ComputeChargePercent(int count)
		{
			this.chargePercentImages.Clear();
			int height = this.fullChargedImage.a();
			int width = this.fullChargedImage.A();
			for (int i = 0; i < count; i++)
			{
				this.chargePercentImages.Add(new ImageData(width, height));
				this.chargePercentImages[i] = this.chargedImages[i] / this.fullChargedImage * 100f;
				this.chargePercentImages[i].B(3);
			}
		}
		/// <summary>
		/// Same as ComputeChargePercent, for the images from d() against the d() of the full-charge
		/// image.
		/// </summary>
		public void ComputeReferencePercent(int count)
		{
			this.innerPercentImages.Clear();
			int height = this.fullChargedInnerImage.a();
			int width = this.fullChargedInnerImage.A();
			for (int i = 0; i < count; i++)
			{
				this.innerPercentImages.Add(new ImageData(width, height));
				this.innerPercentImages[i] = this.chargedInnerImages[i] / this.fullChargedInnerImage * 100f;
				this.innerPercentImages[i].B(3);
			}
		}
		/// <summary>
		/// Returns true as soon as any pixel reaches 1000 counts; an empty image returns false.
		/// </summary>
		public static bool IsSaturated(ImageData image)
		{
			int height = image.a();
			int width = image.A();
			bool result;
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					if (image.A(x, y) >= 1000f)
					{
						result = true;
						return result;
					}
				}
			}
			result = false;
			return result;
		}
		/// <summary>
		/// Two 8-frame captures at drive levels 10 and 32 choose the level: 32 if the high
		/// capture's maximum is at most 900, and 10 if even the low one exceeds 900. Otherwise it
		/// is 8000 / lowMax clamped to 10..32, so lowMax 400 gives 20 and lowMax 200 gives 40,
		/// clamped to 32. Mean signals at cfb 63, 59, 55 and 51 are then fitted as a line against 1
		/// / (cfb + 2), and the intercept, truncated and clamped to -100..100, becomes offset. The
		/// result is built before the loop lowers cfb, so CfbSel stays 63 and ShGainSel 1.
		/// </summary>
		private TouchMeasurement.CalibrationResult Calibrate(ChannelRange range)
		{
			byte vcdLevel = 32;
			byte cfb = 63;
			byte shGain = 1;
			this.device.A(true, (byte)10);
			Thread.Sleep(100);
			float lowMax = this.CaptureImage((byte)this.bursts, (byte)this.edges, this.chargeTimeUs, this.resetTimeUs, this.csaInitUs, cfb, shGain, 8, range).j().A();
			this.device.A(true, (byte)32);
			Thread.Sleep(100);
			float highMax = this.CaptureImage((byte)this.bursts, (byte)this.edges, this.chargeTimeUs, this.resetTimeUs, this.csaInitUs, cfb, shGain, 8, range).j().A();
			if (highMax > 900f)
			{
				if (lowMax > 900f)
				{
					vcdLevel = 10;
				}
				else
				{
					uint scaled = (uint)(8000f / lowMax);
					if (scaled < 10u)
					{
						scaled = 10u;
					}
					else if (scaled > 32u)
					{
						scaled = 32u;
					}
					vcdLevel = (byte)scaled;
				}
			}
			else
			{
				vcdLevel = 32;
			}
			this.device.A(true, vcdLevel);
			Thread.Sleep(100);
			float mean = this.CaptureImage((byte)this.bursts, (byte)this.edges, this.chargeTimeUs, this.resetTimeUs, this.csaInitUs, cfb, shGain, 4, range).j().C();
			TouchMeasurement.CalibrationResult result = new TouchMeasurement.CalibrationResult
			{
				Vcd5 = (double)vcdLevel,
				CfbSel = cfb,
				ShGainSel = shGain
			};
			double[] inverseCfb = new double[4];
			double[] means = new double[4];
			// Example: cfb 63 gives 1/65 = 0.01538 and the four points run down to 1/53 = 0.01887;
			// the intercept is the mean extrapolated to 1 / (cfb + 2) = 0.
			inverseCfb[0] = 1.0 / (double)(cfb + 2);
			means[0] = (double)mean;
			for (int i = 1; i < inverseCfb.Length; i++)
			{
				cfb -= 4;
				mean = this.CaptureImage((byte)this.bursts, (byte)this.edges, this.chargeTimeUs, this.resetTimeUs, this.csaInitUs, cfb, shGain, 4, range).j().C();
				inverseCfb[i] = 1.0 / (double)(cfb + 2);
				means[i] = (double)mean;
			}
			Tuple<double, double> fit = MathNet.Numerics.Fit.Line(inverseCfb, means);
			double intercept = fit.Item1;
			this.offset = (int)intercept;
			if (this.offset > 100)
			{
				this.offset = 100;
			}
			else if (this.offset < -100)
			{
				this.offset = -100;
			}
			return result;
		}
		/// <summary>
		/// Runs the whole measurement and reports progress through the optional callback as
		/// (percent, text). Everything after the resets sits in try, so the finally call on the
		/// connection runs even when calibration or a capture throws.
		/// </summary>
		public void Measure(Action<int, string> progress)
		{
			// Cleared first so the null-guarded sections of BuildSummary and BuildCsv show only
			// images from this run.
			this.fullResetImage = null;
			this.fullChargedImage = null;
			this.fullChargedInnerImage = null;
			try
			{
				this.device.a(((DeviceConnection)this.device).aR().f(), 100, 5);
				ChannelRange range = this.device.A();
				this.startTime = DateTime.Now;
				if (progress != null)
				{
					progress(0, "Sensor measurement started at " + this.startTime.ToString("s") + "." + Environment.NewLine);
				}
				if (progress != null)
				{
					progress(10, "Configuring the device..." + Environment.NewLine);
				}
				// Calibrate runs in both modes because ToCapacitance needs its offset; its drive,
				// feedback and gain choices are applied only with autoConfigure.
				TouchMeasurement.CalibrationResult calibration = this.Calibrate(range);
				if (this.autoConfigure)
				{
					this.vcd = calibration.Vcd5;
					this.cfbSel = calibration.CfbSel;
					this.shGainSel = calibration.ShGainSel;
				}
				// The drive level is rounded to a whole byte, and the reference voltage is read
				// only after it is set.
				this.device.A(true, (byte)Math.Round(this.vcd, 0));
				Thread.Sleep(100);
				this.referenceVoltage = this.ReadReferenceVoltage();
				if (progress != null)
				{
					progress(10, "Vcd = " + this.vcd.ToString() + "V" + Environment.NewLine);
				}
				if (progress != null)
				{
					progress(10, "CfbSel = 0x" + this.cfbSel.ToString("X2") + Environment.NewLine);
				}
				if (progress != null)
				{
					progress(10, "SHGainSel = " + this.shGainSel.ToString() + Environment.NewLine);
				}
				if (progress != null)
				{
					progress(10, "Bursts = " + this.bursts.ToString() + Environment.NewLine);
				}
				if (progress != null)
				{
					progress(10, "Edges = " + this.edges.ToString() + Environment.NewLine);
				}
				int frameCount = this.frames;
				// The full-charge image uses csaResetUs rather than the resetTimeUs used by the
				// Calibrate captures.
				this.fullChargedImage = this.CaptureImage((byte)this.bursts, (byte)this.edges, this.chargeTimeUs, this.csaResetUs, this.csaInitUs, this.cfbSel, this.shGainSel, frameCount, range);
				this.fullChargedInnerImage = this.fullChargedImage.d();
				if (TouchMeasurement.IsSaturated(this.fullChargedImage) && progress != null)
				{
					progress(15, "WARNING!!! The signal is saturated." + Environment.NewLine);
				}
				// Progress climbs by one per sweep step from 50; with 31 steps the dots run from
				// 51 to 81 before the jump to 91.
				int percent = 50;
				if (progress != null)
				{
					progress(percent++, "Capturing image.");
				}
				this.chargedImages.Clear();
				this.chargedInnerImages.Clear();
				// The upper bound is inclusive, so with the defaults the last image is at 31 µs.
				for (double chargeUs = this.timeStartUs; chargeUs <= this.timeEndUs; chargeUs += this.timeStepUs)
				{
					if (progress != null)
					{
						progress(percent++, ".");
					}
					ImageData image = this.CaptureImage((byte)this.bursts, (byte)this.edges, chargeUs, this.csaResetUs, this.csaInitUs, this.cfbSel, this.shGainSel, frameCount, range);
					this.chargedImages.Add(image);
					this.chargedInnerImages.Add(image.d());
				}
				if (progress != null)
				{
					progress(percent++, " Done." + Environment.NewLine);
				}
				if (progress != null)
				{
					progress(percent++, "Analyzing...");
				}
				int height = this.fullChargedImage.a();
				int width = this.fullChargedImage.A();
				this.rcImage = new ImageData(width, height);
				int count = this.chargedImages.Count;
				double[] samples = new double[count];
				// For each pixel, the sweep samples form a charging curve against that pixel's
				// full-charge value. The fit is tried first and interpolation only when the fit
				// gives NaN or a non-positive time; any NaN left over is stored as is.
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						for (int k = 0; k < samples.Length; k++)
						{
							samples[k] = this.chargedImages[k].A(x, y);
						}
						double fullCharge = (double)this.fullChargedImage.A(x, y);
						double timeConstant = TouchMeasurement.FitTimeConstant(samples, this.timeStartUs, this.timeStepUs, fullCharge);
						if (double.IsNaN(timeConstant) || timeConstant <= 0.0)
						{
							timeConstant = TouchMeasurement.InterpolateTimeConstant(samples, this.timeStartUs, this.timeStepUs, fullCharge);
						}
						this.rcImage.A(x, y, (float)timeConstant);
					}
				}
				this.rcImage.B(3);
				if (progress != null)
				{
					progress(91, ".");
				}
				if (this.fullResetImage != null)
				{
					this.cmImage = this.ConvertMatrix(this.fullResetImage);
				}
				else
				{
					this.cmImage = this.ConvertMatrix(this.fullChargedImage);
				}
				if (progress != null)
				{
					progress(92, ".");
				}
				this.ComputeChargePercent(count);
				this.ComputeReferencePercent(count);
				this.SetTime90(0.0);
				this.SetTime95(0.0);
				// stats.a() is the minimum per the report headings, so each time is the first
				// sweep step where every pixel is above 90% or 95%. A value of 0 doubles as not
				// found. The loop stops once the 95% time is set, which can also set the 90% time
				// in the same step.
				for (int i = 0; i < this.chargePercentImages.Count; i++)
				{
					ImageData.ImageStatistics stats = this.chargePercentImages[i].j();
					if (this.GetTime90() <= 0.0 && stats.a() > 90f)
					{
						this.SetTime90(this.timeStartUs + (double)i * this.timeStepUs);
					}
					if (this.GetTime95() <= 0.0 && stats.a() > 95f)
					{
						this.SetTime95(this.timeStartUs + (double)i * this.timeStepUs);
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
				((DeviceConnection)this.device).A(100, 5);
			}
		}
		/// <summary>
		/// Text report of per-step charge-percentage statistics and full-image statistics. It needs
		/// Measure to have set cmImage; numbers use the invariant culture so the decimal separator
		/// does not follow the machine's locale.
		/// </summary>
		public string BuildSummary()
		{
			IFormatProvider provider = CultureInfo.InvariantCulture;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("# Charge percentage");
			stringBuilder.AppendLine("Time(uS)  Mean(%)  Std(%)  Max(%)  Min(%)");
			double time = this.timeStartUs;
			foreach (ImageData current in this.chargePercentImages)
			{
				ImageData.ImageStatistics stats = current.j();
				// Time is padded to 5 characters and each statistic to 8 with three decimals, in
				// the order mean, std, max, min.
				stringBuilder.AppendFormat(provider, "{0,5}   {1,8:F3}{2,8:F3}{3,8:F3}{4,8:F3}", new object[]
				{
					time,
					Math.Round((double)stats.C(), 3),
					Math.Round((double)stats.D(), 3),
					Math.Round((double)stats.A(), 3),
					Math.Round((double)stats.a(), 3)
				});
				stringBuilder.AppendLine();
				time += this.timeStepUs;
			}
			stringBuilder.AppendLine();
			ImageData.ImageStatistics summary = this.cmImage.j();
			stringBuilder.AppendLine("# Cm");
			stringBuilder.AppendLine("## Average");
			stringBuilder.AppendLine(Math.Round((double)summary.C(), 3).ToString(provider));
			stringBuilder.AppendLine("## Max");
			stringBuilder.AppendLine(Math.Round((double)summary.A(), 3).ToString(provider));
			stringBuilder.AppendLine("## Min");
			stringBuilder.AppendLine(Math.Round((double)summary.a(), 3).ToString(provider));
			stringBuilder.AppendLine();
			if (this.fullResetImage != null)
			{
				summary = this.fullResetImage.j();
				stringBuilder.AppendFormat(provider, "# {0}-usec reset {1}-usec charged image", new object[]
				{
					this.resetTimeUs,
					this.chargeTimeUs
				});
				stringBuilder.AppendLine();
				stringBuilder.AppendLine("## Average");
				stringBuilder.AppendLine(Math.Round((double)summary.C(), 3).ToString(provider));
				stringBuilder.AppendLine("## Max");
				stringBuilder.AppendLine(Math.Round((double)summary.A(), 3).ToString(provider));
				stringBuilder.AppendLine("## Min");
				stringBuilder.AppendLine(Math.Round((double)summary.a(), 3).ToString(provider));
				stringBuilder.AppendLine();
			}
			if (this.fullChargedImage != null)
			{
				summary = this.fullChargedImage.j();
				stringBuilder.AppendFormat(provider, "# {0}-usec reset {1}-usec charged image", new object[]
				{
					this.csaResetUs,
					this.chargeTimeUs
				});
				stringBuilder.AppendLine();
				stringBuilder.AppendLine("## Average");
				stringBuilder.AppendLine(Math.Round((double)summary.C(), 3).ToString(provider));
				stringBuilder.AppendLine("## Max");
				stringBuilder.AppendLine(Math.Round((double)summary.A(), 3).ToString(provider));
				stringBuilder.AppendLine("## Min");
				stringBuilder.AppendLine(Math.Round((double)summary.a(), 3).ToString(provider));
				stringBuilder.AppendLine();
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// CSV export: a commented header with device and settings, the charge-percentage table, RC
		/// and Cm statistics and images, and every sweep image. When the global flag is on, it adds
		/// uniformity columns and a per-pixel table. It needs a completed Measure.
		/// </summary>
		public string BuildCsv()
		{
			// Channel spans are inclusive, so a range from 10 to 25 counts 16 channels.
			int cdCount = this.device.O() - this.device.n() + 1;
			int csCount = this.device.P() - this.device.o() + 1;
			IFormatProvider provider = CultureInfo.InvariantCulture;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("# " + this.device.B() + " Touch Panel Measurement");
			stringBuilder.AppendLine("# " + this.startTime.ToString("s"));
			stringBuilder.AppendLine("# " + Application.ProductName + " " + Application.ProductVersion);
			stringBuilder.AppendLine("# " + this.device.b());
			stringBuilder.AppendLine("# Vcd(V) = " + this.vcd.ToString());
			stringBuilder.AppendLine("# CfbSel = " + this.cfbSel.ToString());
			stringBuilder.AppendLine("# ShGain = " + this.shGainSel.ToString());
			stringBuilder.AppendLine("# CsaReset(uS) = " + this.csaResetUs.ToString());
			stringBuilder.AppendLine("# CsaInit(uS) = " + this.csaInitUs.ToString());
			stringBuilder.AppendLine("# Bursts = " + this.bursts.ToString());
			stringBuilder.AppendLine("# Edges = " + this.edges.ToString());
			stringBuilder.AppendLine(string.Concat(new string[]
			{
				"# CS channels = ",
				this.device.o().ToString(),
				" -> ",
				this.device.P().ToString(),
				" ( ",
				csCount.ToString(),
				" channels)"
			}));
			stringBuilder.AppendLine(string.Concat(new string[]
			{
				"# CD channels = ",
				this.device.n().ToString(),
				" -> ",
				this.device.O().ToString(),
				" ( ",
				cdCount.ToString(),
				" channels)"
			}));
			stringBuilder.AppendLine();
			stringBuilder.AppendLine("# Charge percentage");
			stringBuilder.Append("Time(uS),Mean(%),Std(%),Max(%),Min(%)");
			// The same flag gates this header, the two values in each row and the per-pixel block,
			// so columns stay aligned as long as it returns the same value each time.
			if (SelsaTiaGui.Program.gdl.glu.glw())
			{
				stringBuilder.Append(",Uniformity(%),InnerFrameUniformity(%)");
			}
			stringBuilder.AppendLine();
			double time = this.timeStartUs;
			List<double> uniformities = new List<double>();
			foreach (ImageData current in this.chargedImages)
			{
				ImageData.ImageStatistics stats = current.j();
				uniformities.Add(Math.Round((double)stats.d(), 3));
			}
			List<double> innerUniformities = new List<double>();
			foreach (ImageData current2 in this.chargedInnerImages)
			{
				ImageData.ImageStatistics stats = current2.j();
				innerUniformities.Add(Math.Round((double)stats.d(), 3));
			}
			// row walks the uniformity lists in step with chargePercentImages; after Measure all
			// three have one entry per sweep image. Each row ends with a trailing comma.
			int row = 0;
			foreach (ImageData current3 in this.chargePercentImages)
			{
				ImageData.ImageStatistics stats = current3.j();
				stringBuilder.Append(time.ToString(provider) + ",");
				stringBuilder.Append(Math.Round((double)stats.C(), 3).ToString(provider) + ",");
				stringBuilder.Append(Math.Round((double)stats.D(), 3).ToString(provider) + ",");
				stringBuilder.Append(Math.Round((double)stats.A(), 3).ToString(provider) + ",");
				stringBuilder.Append(Math.Round((double)stats.a(), 3).ToString(provider) + ",");
				if (SelsaTiaGui.Program.gdl.glu.glw())
				{
					stringBuilder.Append(uniformities[row].ToString(provider) + ",");
					stringBuilder.Append(innerUniformities[row].ToString(provider) + ",");
				}
				stringBuilder.AppendLine();
				time += this.timeStepUs;
				row++;
			}
			stringBuilder.AppendLine();
			ImageData.ImageStatistics summary = this.rcImage.j();
			stringBuilder.AppendLine("# RC time constant");
			stringBuilder.AppendLine("## Average");
			stringBuilder.AppendLine(Math.Round((double)summary.C(), 3).ToString(provider));
			stringBuilder.AppendLine("## Standard deviation");
			stringBuilder.AppendLine(Math.Round((double)summary.D(), 3).ToString(provider));
			stringBuilder.AppendLine("## Max");
			stringBuilder.AppendLine(Math.Round((double)summary.A(), 3).ToString(provider));
			stringBuilder.AppendLine("## Min");
			stringBuilder.AppendLine(Math.Round((double)summary.a(), 3).ToString(provider));
			stringBuilder.AppendLine();
			stringBuilder.AppendLine("# RC time constant image");
			stringBuilder.AppendLine(this.rcImage.i());
			summary = this.cmImage.j();
			stringBuilder.AppendLine("# Cm");
			stringBuilder.AppendLine("## Average");
			stringBuilder.AppendLine(Math.Round((double)summary.C(), 3).ToString(provider));
			stringBuilder.AppendLine("## Standard deviation");
			stringBuilder.AppendLine(Math.Round((double)summary.D(), 3).ToString(provider));
			stringBuilder.AppendLine("## Max");
			stringBuilder.AppendLine(Math.Round((double)summary.A(), 3).ToString(provider));
			stringBuilder.AppendLine("## Min");
			stringBuilder.AppendLine(Math.Round((double)summary.a(), 3).ToString(provider));
			stringBuilder.AppendLine();
			stringBuilder.AppendLine("# Cm image");
			stringBuilder.AppendLine(this.cmImage.i());
			if (this.fullResetImage != null)
			{
				stringBuilder.AppendFormat(provider, "# Full reset and charged image: {0}-usec reset and {1}-usec charged{2}", new object[]
				{
					this.resetTimeUs,
					this.chargeTimeUs,
					Environment.NewLine
				});
				stringBuilder.AppendLine(this.fullResetImage.i());
			}
			if (this.fullChargedImage != null)
			{
				stringBuilder.AppendFormat(provider, "# Full charged image: {0}-usec reset and {1}-usec charged{2}", new object[]
				{
					this.csaResetUs,
					this.chargeTimeUs,
					Environment.NewLine
				});
				stringBuilder.AppendLine(this.fullChargedImage.i());
			}
			double imageTime = this.timeStartUs;
			foreach (ImageData current4 in this.chargedImages)
			{
				stringBuilder.AppendLine("# Image charged for " + imageTime.ToString() + " usec");
				stringBuilder.AppendLine(current4.i());
				imageTime += this.timeStepUs;
			}
			// Per-pixel rows hold the coordinates, RC value, full-charge value, its 95% and 86.5%
			// levels (headed 3rc and 2rc), and the raw sample for every sweep time.
			if (SelsaTiaGui.Program.gdl.glu.glw())
			{
				int height = this.fullChargedImage.a();
				int width = this.fullChargedImage.A();
				float[] samples = new float[this.chargedImages.Count];
				stringBuilder.AppendLine("# Extra info");
				stringBuilder.Append("x,y,rc,full_charged,3rc,2rc,");
				for (int i = 0; i < samples.Length; i++)
				{
					stringBuilder.AppendFormat(provider, "t={0},", this.timeStartUs + this.timeStepUs * (double)i);
				}
				stringBuilder.AppendLine();
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						for (int k = 0; k < samples.Length; k++)
						{
							samples[k] = this.chargedImages[k].A(x, y);
						}
						float fullCharge = this.fullChargedImage.A(x, y);
						stringBuilder.AppendFormat(provider, "{0},{1},{2},", x, y, this.rcImage.A(x, y));
						stringBuilder.AppendFormat(provider, "{0},{1},{2},", fullCharge, fullCharge * 0.95f, fullCharge * 0.865f);
						for (int m = 0; m < samples.Length; m++)
						{
							stringBuilder.Append(samples[m].ToString(provider));
							stringBuilder.Append(",");
						}
						stringBuilder.AppendLine();
					}
				}
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Tries suffixes 000 to 999 on today's date and returns the first name, not the full path,
		/// that is absent from folder. If all exist, it returns the name without a suffix.
		/// </summary>
		public static string CreateUniqueFileName(DeviceConnection connection, string folder)
		{
			for (int i = 0; i < 1000; i++)
			{
				string text = string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}_{2:d3}.csv", connection.B(), DateTime.Now, i);
				if (!File.Exists(Path.Combine(folder, text)))
				{
					return text;
				}
			}
			return string.Format("{0}_TPMeasurement_{1:yyyy_MMdd}.csv", connection.B(), DateTime.Now);
		}
	}
}
