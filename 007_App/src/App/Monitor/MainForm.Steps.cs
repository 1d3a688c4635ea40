using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using App.ParameterLinks;
using C;
using Channels;
using DeltaTest.Controls;
using Drawing;

namespace App.Monitor
{
	/// <summary>
	/// The station steps around the XML test items, as the station INI and the setting strips turn
	/// them on: before a run the barcode; after the test items the 3rd-party test, the image dump,
	/// the image view and the drawing tests.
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
			if (!beforeTests && this.LastPacket.GetDumpImageEnabled() && this.LastPacket.GetRawImage())
			{
				bool ok = this.DumpImages(out message);
				report("Dump Image", ok, message);
				passed &= ok;
			}
			if (!beforeTests && this.BatchQueue.GetShowImage())
				this.ShowRawImage();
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
	
		/// <summary>
		/// With the barcode strip on, asks for the panel's barcode before a run (at most the strip's
		/// character count; exactly that many with "Fixed Char Length"), which becomes the panel ID.
		/// False when it is cancelled or of the wrong length: the run does not start.
		/// </summary>
		internal bool ReadBarcode()
		{
			if (!this.CurrentBatch.GetBarcodeEnabled())
				return true;
			int count = this.CurrentBatch.GetInputCharCount();
			string code = (this.PromptText("Barcode", new TextBox { MaxLength = count, Name = "tbBarcode" }) ?? "").Trim();
			if (code == "" || (this.CurrentBatch.GetFixedCharLength() && code.Length != count))
			{
				this.SetStatus("Barcode Error", Color.Red, true);
				return false;
			}
			this.SerialNumber = code;
			return true;
		}

		/// <summary>
		/// The dump image strip: the strip's number of raw frames of the open device (in its
		/// measurement mode), each saved as an image report (ReportWriter) beside the log, named by
		/// the panel ID (or the time) and number.
		/// </summary>
		private bool DumpImages(out string message)
		{
			Acquisition device = this.Link as Acquisition;
			ReportWriter writer = new ReportWriter(device);
			string folder = Path.GetDirectoryName(Path.GetFullPath(string.IsNullOrEmpty(this.ProfileSource.Text) ? "Log.txt" : this.ProfileSource.Text));
			string name = string.IsNullOrEmpty(this.SerialNumber) ? DateTime.Now.ToString("yyyyMMdd_HHmmss") : this.SerialNumber;
			int frames = this.LastPacket.GetDumpFrames();
			message = "";
			bool ok = true;
			for (int i = 1; i <= frames; i++)
			{
				FrameImage image = CaptureRaw(device);
				if (image == null)
				{
					message += "Unable to get frame image " + i;
					ok = false;
					break;
				}
				string path = Path.Combine(folder, name + "_RawImage_" + i + ".txt");
				writer.SaveReport("Raw Image", path, image, i);
				message += path + "\r\n";
			}
			return ok;
		}

		/// <summary>One raw frame of the device, taken in its measurement mode; null when it fails.</summary>
		private static FrameImage CaptureRaw(Acquisition device)
		{
			FrameImage image = device.EnterMode(device.Modes().MeasurementMode(), 100, 5) ? device.CaptureImage(1, device.Layout()) : null;
			device.RestorePreviousMode(100, 5);
			return image;
		}

		/// <summary>The window of the show image strip, while it is open.</summary>
		private Form ImageView;

		/// <summary>
		/// The show image strip: after a run the open device's raw image is shown in its own window,
		/// on top with "Top Most", beside this window with "Auto Arrange"; without "Still Image" it
		/// takes a new frame every half second while no run is going.
		/// </summary>
		private void ShowRawImage()
		{
			Acquisition device = this.Link as Acquisition;
			FrameImage image = CaptureRaw(device);
			if (image == null)
				return;
			if (this.ImageView != null)
				this.ImageView.Close();
			PictureBox box = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.StretchImage, Image = ToBitmap(image) };
			Form view = new Form { Text = "Raw Image", TopMost = this.BatchQueue.GetTopMost(), ClientSize = new Size(image.Width() * 16, image.Height() * 16) };
			view.Controls.Add(box);
			if (this.BatchQueue.GetAutoArrange())
			{
				view.StartPosition = FormStartPosition.Manual;
				view.Location = new Point(this.Right, this.Top);
			}
			if (!this.BatchQueue.GetStillImage())
			{
				Timer timer = new Timer { Interval = 500 };
				timer.Tick += (s, e) =>
				{
					FrameImage next = this.IsRunning || this.Link != device ? null : CaptureRaw(device);
					if (next != null)
						box.Image = ToBitmap(next);
				};
				view.FormClosed += (s, e) => timer.Dispose();
				timer.Start();
			}
			view.FormClosed += (s, e) => { if (this.ImageView == view) this.ImageView = null; };
			this.ImageView = view;
			view.Show(this);
		}

		/// <summary>The image in grey levels, black at its minimum and white at its maximum.</summary>
		private static Bitmap ToBitmap(FrameImage image)
		{
			FrameImage.FrameStatistics range = image.GetStatistics();
			float span = Math.Max(range.Max() - range.Min(), 1);
			Bitmap bitmap = new Bitmap(image.Width(), image.Height());
			for (int y = 0; y < image.Height(); y++)
			{
				for (int x = 0; x < image.Width(); x++)
				{
					int level = (int)((image.GetValue(x, y) - range.Min()) * 255 / span);
					bitmap.SetPixel(x, y, Color.FromArgb(level, level, level));
				}
			}
			return bitmap;
		}
	}
}
