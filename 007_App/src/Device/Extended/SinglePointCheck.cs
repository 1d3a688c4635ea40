/*
 * Checks a captured frame for single-point steps by testing its horizontal and vertical difference
 * images region by region. Evaluate creates the SinglePointResult first and stores it in a field,
 * because CheckHorizontal and CheckVertical read its settings and append failure labels to it;
 * they can only run after Evaluate has set it. Each direction splits its difference image into
 * interior, top row, bottom row, left column and right column, each with its own up and down
 * limits. The result also keeps both difference images for its report.
 */
using System.Drawing;

namespace Device.Extended
{
	internal class SinglePointCheck : global::ChannelProfiles.WorkerJob
	{
		/// <summary>
		/// Recreated on every Evaluate call; the check methods write into whichever result is
		/// current.
		/// </summary>
		private SinglePointResult result;

		private global::Checks.SinglePointTest settings;

		public SinglePointCheck(global::Checks.SinglePointTest t)
			: base("Single Point test")
		{
			settings = t;
		}

		public override global::ChannelProfiles.WorkerJob.JobResult Evaluate(global::Control.DeviceConnection connection, global::CheckFramework.IDeviceBridge bridge)
		{
			global::CheckFramework.TouchDevice device = connection as global::CheckFramework.TouchDevice;
			global::Capture.ImageData image = null;
			bool passed = true;
			result = new SinglePointResult(device, this, image, false);
			// The frame count sent to AcquireFrames is the settings' Offset value cast to a byte.
			if (device.GetCommands().AcquireFrames((byte)settings.Offset()))
			{
				image = device.GetImageReader().ReadImage(device.GetCsStart(), device.GetCsEnd(), device.GetCdStart(), device.GetCdEnd());
				// The image is oriented before the difference checks, so region edges refer to the
				// oriented layout.
				image.ApplyOrientation(device.GetMirrorX(), device.GetMirrorY(), device.GetTranspose());
				// Both directions run even when the first fails, so the failure text lists
				// problems from both.
				if (!CheckHorizontal(image, settings.Enabled()))
				{
					result.SetPassed(false);
					passed = false;
				}
				if (!CheckVertical(image, settings.Enabled()))
				{
					result.SetPassed(false);
					passed = false;
				}
				if (passed)
				{
					result.SetPassed(true);
				}
				else
				{
					result.SetPassed(false);
				}
			}
			else
			{
				passed = false;
			}
			// The diff images are built only when capture succeeded.
			result.image = image;
			if (image != null)
			{
				result.HorizontalDiff = GetProfile("Hor", image);
				result.VerticalDiff = GetProfile("Ver", image);
			}
			// The final flag overrides every earlier SetPassed call; a failed capture leaves it
			// false.
			result.SetPassed(passed);
			return result;
		}

		public bool CheckHorizontal(global::Capture.ImageData image, bool skipCorners)
		{
			bool passed = true;
			string message = "";
			global::Capture.ImageData diff = global::Capture.ImageTools.HorizontalDiff(image);
			// For a 10 by 8 difference image the interior is x 1 to 8 and y 1 to 6; the top row is
			// y 0 and the bottom row y 7, both over x 1 to 8, leaving the corner pixels to the
			// side columns.
			if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step1Up(), result.Settings.Step1Down(), new Rectangle(1, 1, diff.GetWidth() - 2, diff.GetHeight() - 2), ref message))
			{
				result.SetPassed(false);
				passed = false;
				// Each failing region appends its label and message to FailureText, so several
				// failures accumulate in one string.
				result.FailureText += "HorIn " + message;
			}
			if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step2Up(), result.Settings.Step2Down(), new Rectangle(1, 0, diff.GetWidth() - 2, 1), ref message))
			{
				result.SetPassed(false);
				passed = false;
				result.FailureText += "HorTop " + message;
			}
			if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step3Up(), result.Settings.Step3Down(), new Rectangle(1, diff.GetHeight() - 1, diff.GetWidth() - 2, 1), ref message))
			{
				result.SetPassed(false);
				passed = false;
				result.FailureText += "HorBtm " + message;
			}
			// When the flag is set, the side columns exclude the corner pixels, so with height 8
			// they cover rows 1 to 6; otherwise they span every row and the corners are checked
			// with the side limits.
			if (skipCorners)
			{
				if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step4Up(), result.Settings.Step4Down(), new Rectangle(0, 1, 1, diff.GetHeight() - 2), ref message))
				{
					result.SetPassed(false);
					passed = false;
					result.FailureText += "HorLf " + message;
				}
				if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step5Up(), result.Settings.Step5Down(), new Rectangle(diff.GetWidth() - 1, 1, 1, diff.GetHeight() - 2), ref message))
				{
					result.SetPassed(false);
					passed = false;
					result.FailureText += "HorRt " + message;
				}
			}
			else
			{
				if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step4Up(), result.Settings.Step4Down(), new Rectangle(0, 0, 1, diff.GetHeight()), ref message))
				{
					result.SetPassed(false);
					passed = false;
					result.FailureText += "HorLf " + message;
				}
				if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step5Up(), result.Settings.Step5Down(), new Rectangle(diff.GetWidth() - 1, 0, 1, diff.GetHeight()), ref message))
				{
					result.SetPassed(false);
					passed = false;
					result.FailureText += "HorRt " + message;
				}
			}
			return passed;
		}

		/// <summary>
		/// Mirrors CheckHorizontal on the vertical difference image, using the Step6 to Step10
		/// limits for interior, top, bottom, left and right in that order.
		/// </summary>
		public bool CheckVertical(global::Capture.ImageData image, bool skipCorners)
		{
			bool passed = true;
			string message = "";
			global::Capture.ImageData diff = global::Capture.ImageTools.VerticalDiff(image);
			if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step6Up(), result.Settings.Step6Down(), new Rectangle(1, 1, diff.GetWidth() - 2, diff.GetHeight() - 2), ref message))
			{
				result.SetPassed(false);
				passed = false;
				result.FailureText += "VerIn " + message;
			}
			if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step7Up(), result.Settings.Step7Down(), new Rectangle(1, 0, diff.GetWidth() - 2, 1), ref message))
			{
				result.SetPassed(false);
				passed = false;
				result.FailureText += "VerTop " + message;
			}
			if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step8Up(), result.Settings.Step8Down(), new Rectangle(1, diff.GetHeight() - 1, diff.GetWidth() - 2, 1), ref message))
			{
				result.SetPassed(false);
				passed = false;
				result.FailureText += "VerBtm " + message;
			}
			if (skipCorners)
			{
				if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step9Up(), result.Settings.Step9Down(), new Rectangle(0, 1, 1, diff.GetHeight() - 2), ref message))
				{
					result.SetPassed(false);
					passed = false;
					result.FailureText += "VerLf " + message;
				}
				if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step10Up(), result.Settings.Step10Down(), new Rectangle(diff.GetWidth() - 1, 1, 1, diff.GetHeight() - 2), ref message))
				{
					result.SetPassed(false);
					passed = false;
					result.FailureText += "VerRt " + message;
				}
			}
			else
			{
				if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step9Up(), result.Settings.Step9Down(), new Rectangle(0, 0, 1, diff.GetHeight()), ref message))
				{
					result.SetPassed(false);
					passed = false;
					result.FailureText += "VerLf " + message;
				}
				if (!global::Capture.ImageTools.CheckRange(diff, result.Settings.Step10Up(), result.Settings.Step10Down(), new Rectangle(diff.GetWidth() - 1, 0, 1, diff.GetHeight()), ref message))
				{
					result.SetPassed(false);
					passed = false;
					result.FailureText += "VerRt " + message;
				}
			}
			return passed;
		}

		/// <summary>
		/// Hor and Ver return the plain difference images, HV returns the absolute horizontal
		/// difference, and any other name returns null.
		/// </summary>
		public global::Capture.ImageData GetProfile(string t, global::Capture.ImageData u)
		{
			if (t == "Hor")
			{
				return global::Capture.ImageTools.HorizontalDiff(u);
			}
			if (t == "Ver")
			{
				return global::Capture.ImageTools.VerticalDiff(u);
			}
			if (t == "HV")
			{
				return global::Capture.ImageTools.Absolute(global::Capture.ImageTools.HorizontalDiff(u));
			}
			return null;
		}

		public class SinglePointResult : global::ChannelProfiles.WorkerJob.JobResult
		{
			public global::Checks.SinglePointTest Settings;

			/// <summary>
			/// Set by Evaluate to the oriented image, or null when acquisition failed.
			/// </summary>
			public global::Capture.ImageData image;

			public global::Capture.ImageData HorizontalDiff;

			public global::Capture.ImageData VerticalDiff;

			public void SetPassed(bool t)
			{
				base.SetPassed(t);
			}

			public string MessageText = "";

			/// <summary>
			/// Collects region labels with their range messages from both check methods; Summarize
			/// returns it.
			/// </summary>
			public string FailureText = "";

			public SinglePointResult(global::CheckFramework.TouchDevice device, SinglePointCheck check, global::Capture.ImageData image, bool passed)
				: base(check.GetName(), device, passed, global::Capture.TestCategory.General, false, "")
			{
				SetDevice(device);
				base.SetPassed(passed);
				Settings = check.settings;
				this.image = image;
			}

			/// <summary>
			/// Level 0 writes MessageText; level 1 and above dump both difference images row by row
			/// as comma-separated values.
			/// </summary>
			public override string BuildReport(int t)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				if (t == 0)
				{
					stringBuilder.Append(MessageText);
				}
				if (t >= 1)
				{
					stringBuilder.AppendLine("\r\n# DiffH");
					for (int i = 0; i < HorizontalDiff.GetHeight(); i++)
					{
						for (int j = 0; j < HorizontalDiff.GetWidth(); j++)
						{
							stringBuilder.Append(HorizontalDiff.GetValue(j, i) + ",");
						}
						stringBuilder.AppendLine();
					}
					stringBuilder.AppendLine("\r\n# DiffV");
					for (int k = 0; k < VerticalDiff.GetHeight(); k++)
					{
						for (int l = 0; l < VerticalDiff.GetWidth(); l++)
						{
							stringBuilder.Append(VerticalDiff.GetValue(l, k) + ",");
						}
						stringBuilder.AppendLine();
					}
					stringBuilder.AppendLine();
				}
				stringBuilder.AppendLine();
				return stringBuilder.ToString();
			}

			/// <summary>
			/// Each call appends a line break to MessageText and then appends MessageText to
			/// FailureText, so both strings grow with every call.
			/// </summary>
			public override string Summarize()
			{
				MessageText += "\r\n";
				FailureText += MessageText;
				return FailureText;
			}
		}
	}
}
