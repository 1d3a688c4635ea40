using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Channels;
using Drawing;

namespace App.Monitor
{
	/// <summary>
	/// The station steps around the XML test items, as the station INI and the setting strips turn
	/// them on: after the test items the 3rd-party test and the drawing tests.
	/// </summary>
	partial class MainForm
	{
		/// <summary>
		/// Runs the enabled steps of one side of the test items, telling report each step's name,
		/// verdict and message; false when one fails.
		/// </summary>
		internal bool RunStationSteps(bool beforeTests, Action<string, bool, string> report)
		{
			bool passed = true;
			string message;
			if (!beforeTests && this.Device.ThirdPartyChecked)
			{
				bool ok = this.RunThirdPartyTest(out message);
				report("3rd Party Test", ok, message);
				passed &= ok;
			}
			if (!beforeTests && this.Station != null)
				passed &= this.RunDrawingTests(report);
			return passed;
		}

		/// <summary>
		/// Runs the 3rd-party program with its arguments, then the open device's path and the report
		/// path, and takes its verdict from the report it writes.
		/// </summary>
		private bool RunThirdPartyTest(out string message)
		{
			string report = Path.Combine(Path.GetTempPath(), "ThirdPartyTest_Report.txt");
			File.Delete(report);
			string device = this.Wire != null ? this.Wire.Info.Path : "";
			string args = (this.Device.Args + " \"" + device + "\" \"" + report + "\"").TrimStart();
			ThirdPartyTestTask task = new ThirdPartyTestTask(this.Device.ExeFile, args, report, Path.GetFileNameWithoutExtension(this.Device.ExeFile), null);
			DoWorkEventArgs e = new DoWorkEventArgs(null);
			task.RunTask(null, e);
			ThirdPartyTestTask.ThirdPartyTestResult result = (ThirdPartyTestTask.ThirdPartyTestResult)e.Result;
			message = result.GetMessage() + result.GetLog();
			return result.GetPassed();
		}
	
		/// <summary>
		/// The drawing, ten-finger and pen-drawing tests the station INI turns on, each a full-screen
		/// form of 001_Drawing with the station's settings; the form's RetMsg is the result. With
		/// "Stop DrawTest If any Fail" the drawing tests after a failed one are not shown.
		/// </summary>
		private bool RunDrawingTests(Action<string, bool, string> report)
		{
			DeltaTest.Controls.TestConfig s = this.Station;
			bool passed = true;
			if (s.Drawing)
			{
				FormDrawFillBars form = new FormDrawFillBars { DwPathWid = s.DrawingWidth, DwPathHei = s.DrawingHeight, TimeLimit = s.DrawingTimeLimit, FailLimit = s.DrawingFailLimit,
					SliceSizeOfBar = s.DrawingSliceSizeOfBar, PatternType = s.DrawingPattern, EventType = s.DrawingSelect, EraseIfOutOfBar = s.DrawingStrictBarPath };
				form.TpWidth = form.Width;
				form.TpHeight = form.Height;
				passed &= this.RunDrawingForm("Drawing Test", form, () => form.RetMsg, report);
			}
			if (s.Drawing2 && (passed || !this.LoggingOption.Checked))
			{
				FormDrawOneStageFillTwoBars form = new FormDrawOneStageFillTwoBars { FrameWid = s.Drawing2WidthA, PathWid = s.Drawing2WidthB, FingersInt = s.Drawing2WidthC,
					TimeLimit = s.Drawing2TimeLimit, FailLimit = s.Drawing2FailLimit, SliceSizeOfBar = s.Drawing2SliceSizeOfBar, PatternType = s.Drawing2Pattern };
				form.TpWidth = form.Width;
				form.TpHeight = form.Height;
				passed &= this.RunDrawingForm("Drawing Test 2", form, () => form.RetMsg, report);
			}
			if (s.TenFingersTest && (passed || !this.LoggingOption.Checked))
			{
				FormNumberOfSupportFingersTest form = new FormNumberOfSupportFingersTest { CheckFingers = s.TenFingersAtLeast, TimeLimit = s.TenFingersTimeLimit };
				passed &= this.RunDrawingForm("Ten Fingers Test", form, () => form.RetMsg, report);
			}
			if (s.DrawingPen && (passed || !this.LoggingOption.Checked))
			{
				FormDrawFillBars form = new FormDrawFillBars { DwPathWid = s.DrawingPenWidth, DwPathHei = s.DrawingPenHeight, TimeLimit = s.DrawingPenTimeLimit,
					FailLimit = s.DrawingPenFailLimit, SliceSizeOfBar = s.DrawingPenSliceSizeOfBar, PatternType = s.DrawingPenPattern, EventType = (int)Event_Type.ET_PEN,
					EraseIfOutOfBar = s.DrawingPenStrictBarPath, BackGroundType = s.DrawingPenBackGroundType, BackgroundColorR = s.DrawingPenBackgroundColorR,
					BackgroundColorG = s.DrawingPenBackgroundColorG, BackgroundColorB = s.DrawingPenBackgroundColorB, BmpImage = s.DrawingPenBackgroundBmpFileName,
					TransparentPath = s.DrawingPenTransparentPath };
				form.TpWidth = form.Width;
				form.TpHeight = form.Height;
				passed &= this.RunDrawingForm("Pen Drawing Test", form, () => form.RetMsg, report);
			}
			return passed;
		}

		/// <summary>Shows one drawing form (the panel's size is the form's) and reports its RetMsg.</summary>
		private bool RunDrawingForm(string name, Form form, Func<string> retMsg, Action<string, bool, string> report)
		{
			using (form)
			{
				form.ShowDialog(this);
				bool ok = retMsg() == "PASS";
				report(name, ok, retMsg());
				return ok;
			}
		}
	}
}
