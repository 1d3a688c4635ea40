/*
 * Runs a delta-image measurement on a touch device and judges it against limits from a
 * Checks.DeltaImageCheck settings object. Evaluate switches to the firmware's default mode,
 * selects a sensor mode from the clamped delta mode, sends a calibration block built from the
 * settings, reads back a DeltaMeasurement and compares its left, inner and right values with the
 * same settings. The nested DeltaResult keeps the measurement and settings for reporting, and the
 * device mode is restored before the result is returned.
 */
using System.Diagnostics;

using System.Runtime.InteropServices;

namespace Device.Extended
{
	internal class DeltaImageCheck : global::ChannelProfiles.WorkerJob
	{
		private int deltaMode;

		private global::Checks.DeltaImageCheck settings;

		/// <summary>
		/// The mode is clamped to 0..3, so t = 5 is stored as 3 and t = -1 as 0.
		/// </summary>
		public DeltaImageCheck(int t, global::Checks.DeltaImageCheck u)
			: base("Delta image check")
		{
			if (t < 0)
			{
				t = 0;
			}
			if (t > 3)
			{
				t = 3;
			}
			deltaMode = t;
			settings = u;
		}

		public override global::ChannelProfiles.WorkerJob.JobResult Evaluate(global::Control.DeviceConnection connection, global::CheckFramework.IDeviceBridge bridge)
		{
			global::CheckFramework.TouchDevice device = connection as global::CheckFramework.TouchDevice;
			Stopwatch stopwatch = new Stopwatch();
			stopwatch.Restart();
			device.SwitchMode(device.GetFirmwareInfo().GetDefaultMode(), 100, 5);
			// The clamped delta mode selects sensor modes 16 to 19; mode 2 gives 18.
			device.SetSensorMode((global::Hardware.Layouts.SensorMode)(byte)(16 + deltaMode));
			// The calibration fields take settings limits that are also used for judging below, so
			// the device receives the same bounds the check applies.
			global::Hardware.Layouts.CalibrationData calibration = default(global::Hardware.Layouts.CalibrationData);
			calibration.Offset = settings.GetDefinition();
			calibration.Scale = 64;
			calibration.GainX = settings.UpperLimit();
			calibration.GainY = settings.LowerLimit();
			calibration.SkewX = settings.UpperBias();
			calibration.SkewY = settings.LowerBias();
			calibration.BiasX = settings.UpperGain();
			calibration.BiasY = settings.LowerGain();
			calibration.ThresholdX = settings.LowerSpan();
			calibration.ThresholdY = settings.UpperSkew();
			device.GetCommands().SendCalibration(calibration);
			bool ok = false;
			bool readOk = false;
			global::Hardware.Layouts.DeltaMeasurement measurement;
			// The read asks for four header bytes plus the structure size, and ReadStruct starts
			// parsing at offset 4, past that header.
			global::App.FlashImage.BufferHelper.ReadStruct(device.GetCommands().ReadData(out readOk, 4 + Marshal.SizeOf(typeof(global::Hardware.Layouts.DeltaMeasurement))), 4, out measurement);
			// The read status is kept, so a failed read fails the check whatever values were
			// parsed.
			ok = readOk;
			// Each limit test below can only clear ok, never set it again, so any single
			// out-of-range value fails the check.
			if (measurement.LeftDeltaMax > settings.UpperLimit() || measurement.LeftDeltaMin < settings.LowerLimit())
			{
				ok = false;
			}
			if (measurement.InnerDeltaMax > settings.UpperBias() || measurement.InnerDeltaMin < settings.LowerBias())
			{
				ok = false;
			}
			if (measurement.RightDeltaMax > settings.UpperGain() || measurement.RightDeltaMin < settings.LowerGain())
			{
				ok = false;
			}
			if (measurement.LeftProcMax > settings.UpperOffset() || measurement.RightProcMax > settings.UpperSpan() || measurement.InnerProcMax > settings.LowerOffset())
			{
				ok = false;
			}
			// A region fails when its processed maximum exceeds the first threshold and its
			// minimum count exceeds the count limit; either condition alone passes.
			if ((measurement.LeftProcMax > settings.LowerSpan() && measurement.LeftMinCount > settings.UpperRange()) || (measurement.RightProcMax > settings.LowerSkew() && measurement.RightMinCount > settings.UpperTrim()) || (measurement.InnerProcMax > settings.UpperSkew() && measurement.InnerMinCount > settings.LowerRange()))
			{
				ok = false;
			}
			stopwatch.Stop();
			DeltaResult deltaResult = new DeltaResult(device, this, ok, measurement);
			connection.RestoreMode(100, 5);
			return deltaResult;
		}

		public class DeltaResult : global::ChannelProfiles.WorkerJob.JobResult
		{
			private global::Hardware.Layouts.DeltaMeasurement measurement;

			public global::Checks.DeltaImageCheck Settings;

			public DeltaResult(global::CheckFramework.TouchDevice device, DeltaImageCheck check, bool passed, global::Hardware.Layouts.DeltaMeasurement value)
				: base(check.GetName(), device, passed, global::Capture.TestCategory.General, false, "")
			{
				measurement = value;
				Settings = check.settings;
			}

			/// <summary>
			/// Level 2 returns the measurement's own ToString; any other level builds the delta,
			/// processed-maximum and minimum-count line in left, inner, right order.
			/// </summary>
			public override string BuildReport(int t)
			{
				if (t == 2)
				{
					return measurement.ToString();
				}
				return string.Concat(string.Concat("" + $" Delta(L/In/R): ({measurement.LeftDeltaMax}, {measurement.LeftDeltaMin}), ({measurement.InnerDeltaMax}, {measurement.InnerDeltaMin}), ({measurement.RightDeltaMax}, {measurement.RightDeltaMin})", "; Proc Max(L/In/R): " + $"({measurement.LeftProcMax}, {measurement.InnerProcMax}, {measurement.RightProcMax})"), "; MinCnt(L/In/R): " + $"({measurement.LeftMinCount}, {measurement.InnerMinCount}, {measurement.RightMinCount})");
			}

			public override string Summarize()
			{
				return BuildReport(2);
			}

			public global::Hardware.Layouts.DeltaMeasurement GetMeasurement()
			{
				return measurement;
			}
		}
	}
}
