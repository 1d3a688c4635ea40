/*
 * Finds small clusters of large horizontal steps in a captured frame. Evaluate acquires frames and
 * runs CheckUniformity on the image as read. It then orients the image and stores it, with its
 * absolute horizontal difference image, in a SmallAreaUniformityResult. CheckUniformity writes
 * failure details into that result, which lives in a field, so it needs Evaluate to create the
 * result first.
 */
namespace Device.Extended
{
	internal class SmallAreaUniformityCheck : global::ChannelProfiles.WorkerJob
	{
		private SmallAreaUniformityResult result;

		private global::Checks.SmallAreaUniformCheck settings;

		public SmallAreaUniformityCheck(global::Checks.SmallAreaUniformCheck t)
			: base("Small Area Uniformity Check")
		{
			settings = t;
		}

		public override global::ChannelProfiles.WorkerJob.JobResult Evaluate(global::Control.DeviceConnection connection, global::CheckFramework.IDeviceBridge bridge)
		{
			global::CheckFramework.TouchDevice device = connection as global::CheckFramework.TouchDevice;
			global::Capture.ImageData image = null;
			bool passed = true;
			result = new SmallAreaUniformityResult(device, this, image, false);
			// The frame count sent to AcquireFrames is the settings' definition value cast to a
			// byte.
			if (device.GetCommands().AcquireFrames((byte)settings.GetDefinition()))
			{
				image = device.GetImageReader().ReadImage(device.GetCsStart(), device.GetCsEnd(), device.GetCdStart(), device.GetCdEnd());
				// The uniformity check runs before orientation, so the positions it reports refer
				// to the image as read, while DiffImage is built from the oriented image.
				if (!CheckUniformity(image))
				{
					result.SetPassed(false);
					passed = false;
				}
			}
			else
			{
				passed = false;
			}
			if (image != null)
			{
				image.ApplyOrientation(device.GetMirrorX(), device.GetMirrorY(), device.GetTranspose());
			}
			result.image = image;
			result.DiffImage = image != null ? GetProfile("HV", image) : null;
			// A failed capture marks the result as failed.
			result.SetPassed(passed);
			return result;
		}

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

		public bool CheckUniformity(global::Capture.ImageData t)
		{
			bool passed = true;
			global::Capture.ImageData diff = null;
			diff = global::Capture.ImageTools.Absolute(global::Capture.ImageTools.HorizontalDiff(t));
			string failures = "";
			// The window is a square of side 2 × Padding + 1 around each candidate pixel; Padding
			// 2 gives a 5 by 5 window.
			int windowSize = settings.Padding() * 2 + 1;
			int radius = settings.Padding();
			for (int i = 0; i < diff.GetHeight(); i++)
			{
				for (int col = 0; col < diff.GetWidth(); col++)
				{
					// Only pixels whose step exceeds the Width setting start a window; all others
					// are skipped.
					if (!(diff.GetValue(col, i) > (float)settings.Width()))
					{
						continue;
					}
					string position = "[" + col + "," + i + "]=" + diff.GetValue(col, i) + ", ";
					float sum = 0f;
					if (radius < 0)
					{
						radius = 0;
					}
					int top;
					// Windows near an edge are shifted to stay inside: with height 10 and Padding
					// 2, row 1 uses rows 0 to 4 and row 9 uses rows 5 to 9.
					if (i - radius < 0)
					{
						top = 0;
					}
					else if (i + radius > diff.GetHeight() - 1)
					{
						top = diff.GetHeight() - windowSize;
					}
					else
					{
						top = i - radius;
					}
					int left;
					if (col - radius < 0)
					{
						left = 0;
					}
					else if (col + radius > diff.GetWidth() - 1)
					{
						left = diff.GetWidth() - windowSize;
					}
					else
					{
						left = col - radius;
					}
					for (int k = top; k < top + windowSize; k++)
					{
						for (int l = left; l < left + windowSize; l++)
						{
							// Only steps above the Width threshold add to the sum, and the
							// candidate pixel itself is included.
							if (diff.GetValue(l, k) > (float)settings.Width())
							{
								sum += diff.GetValue(l, k);
							}
						}
					}
					// A candidate fails when its window sum exceeds the Height setting; every
					// failing pixel is recorded, not just the first.
					if (!(sum > (float)settings.Height()))
					{
						continue;
					}
					passed = false;
					failures = failures + position + $"sum= {sum}; ";
				}
			}
			if (!passed && failures.Length > 0)
			{
				result.FailureText += " DIffHV: " + failures;
			}
			return passed;
		}

		public class SmallAreaUniformityResult : global::ChannelProfiles.WorkerJob.JobResult
		{
			public global::Checks.SmallAreaUniformCheck Settings;

			public global::Capture.ImageData image;

			public global::Capture.ImageData DiffImage;

			public void SetPassed(bool t)
			{
				base.SetPassed(t);
			}

			public string FailureText = "";

			public string ResultText = "";

			public SmallAreaUniformityResult(global::CheckFramework.TouchDevice device, SmallAreaUniformityCheck check, global::Capture.ImageData image, bool passed)
				: base(check.GetName(), device, passed, global::Capture.TestCategory.General, false, "")
			{
				SetDevice(device);
				base.SetPassed(passed);
				Settings = check.settings;
				this.image = image;
			}

			public override string BuildReport(int t)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				if (t == 0)
				{
					stringBuilder.Append(FailureText);
				}
				// Level 0 writes FailureText; level 1 and above dump DiffImage row by row when it
				// exists.
				if (t >= 1 && DiffImage != null)
				{
					stringBuilder.AppendLine("\r\n# DiffHV");
					for (int i = 0; i < DiffImage.GetHeight(); i++)
					{
						for (int j = 0; j < DiffImage.GetWidth(); j++)
						{
							stringBuilder.Append(DiffImage.GetValue(j, i) + ",");
						}
						stringBuilder.AppendLine();
					}
					stringBuilder.AppendLine();
				}
				stringBuilder.AppendLine();
				return stringBuilder.ToString();
			}

			/// <summary>
			/// Each call appends a line break to FailureText and appends FailureText to ResultText,
			/// so both grow with repeated calls.
			/// </summary>
			public override string Summarize()
			{
				FailureText += "\r\n";
				ResultText += FailureText;
				return ResultText;
			}
		}
	}
}
