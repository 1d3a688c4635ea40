/*
 * Checks the differences between neighbouring line averages of a captured frame. Evaluate acquires
 * frames, reads the image and takes CS or CD averages from a LineProfile by profile type. It
 * passes them with ignoreStart and ignoreEnd to Differences, then flags each difference above
 * settings.diff, or, with checkNeighbor, only two consecutive ones. Failing positions go to one
 * message, and passing ones plus the max and min difference go to another; the result carries
 * whichever matches the outcome.
 */
namespace Device.Extended
{
	internal class LineToLineCheck : global::ChannelProfiles.WorkerJob
	{
		private int profileType;

		private global::Checks.LtlDataCheck settings;

		public LineToLineCheck(global::Checks.LtlDataCheck t, int u)
			: base("Line to Line data check")
		{
			settings = t;
			profileType = u;
		}

		public override global::ChannelProfiles.WorkerJob.JobResult Evaluate(global::Control.DeviceConnection connection, global::CheckFramework.IDeviceBridge bridge)
		{
			global::CheckFramework.TouchDevice device = connection as global::CheckFramework.TouchDevice;
			global::Capture.ImageData image = null;
			if (device.GetCommands().AcquireFrames((byte)settings.numFrames))
			{
				image = device.GetImageReader().ReadImage(device.GetCsStart(), device.GetCsEnd(), device.GetCdStart(), device.GetCdEnd());
				global::Capture.LineProfile profile = new global::Capture.LineProfile(image);
				bool result = true;
				string failText = "";
				string passText = "";
				int[] averages;
				string prefix;
				if (profileType == 0)
				{
					averages = profile.CsAverages();
					prefix = "CS";
				}
				else
				{
					// Profile type 0 selects CS averages and 1 selects CD averages; anything else
					// returns a failed result without an image.
					if (profileType != 1)
					{
						return new LineToLineResult(device, this, false, null, "Type is wrong", profileType);
					}
					averages = profile.CdAverages();
					prefix = "CD";
				}
				int[] diffs = profile.Differences(averages, settings.ignoreStart, settings.ignoreEnd);
				// Max and min start from the first difference and are updated on every pass,
				// including the last index that neighbour mode skips for judging.
				int maxDiff = diffs[0];
				int minDiff = diffs[0];
				for (int i = 0; i < diffs.Length; i++)
				{
					if (diffs[i] > maxDiff)
					{
						maxDiff = diffs[i];
					}
					if (diffs[i] < minDiff)
					{
						minDiff = diffs[i];
					}
					if (settings.checkNeighbor)
					{
						// The last difference has no successor to pair with, so neighbour mode
						// leaves it unjudged.
						if (i == diffs.Length - 1)
						{
							continue;
						}
						if (diffs[i] > settings.diff && diffs[i + 1] > settings.diff)
						{
							// Labels add ignoreStart to the difference index: with ignoreStart 2
							// and CS averages, i = 0 is written as CS2.
							failText = failText + prefix + (i + settings.ignoreStart) + ":" + diffs[i] + "," + diffs[i + 1] + " ";
							result = false;
						}
						else
						{
							passText = passText + prefix + (i + settings.ignoreStart) + ":" + diffs[i] + "," + diffs[i + 1] + " ";
						}
					}
					else if (diffs[i] > settings.diff)
					{
						failText = failText + prefix + (i + settings.ignoreStart) + ":" + diffs[i] + " ";
						result = false;
					}
					else
					{
						passText = passText + prefix + (i + settings.ignoreStart) + ":" + diffs[i] + " ";
					}
				}
				passText += $"Diff(max, min) = ({maxDiff}, {minDiff})";
				// Orientation is applied after the differences are computed, so it affects only
				// the stored image.
				image.ApplyOrientation(device.GetMirrorX(), device.GetMirrorY(), device.GetTranspose());
				LineToLineResult lineResult;
				if (!result)
				{
					lineResult = new LineToLineResult(device, this, result, image, failText, profileType);
				}
				else
				{
					lineResult = new LineToLineResult(device, this, result, image, passText, profileType);
				}
				// DiffSummary starts empty, so it holds only this max and min line, while on a
				// pass the same line also ends DetailText.
				lineResult.DiffSummary += $"Diff(max, min) = ({maxDiff}, {minDiff})";
				return lineResult;
			}
			return new LineToLineResult(device, this, false, null, "Image Acquired FAIL", profileType);
		}

		public class LineToLineResult : global::ChannelProfiles.WorkerJob.JobResult, global::Capture.IChannelResult
		{
			public NeighborCheckBase Settings;

			public int ProfileType;

			private global::Capture.ImageData image;

			public global::Capture.ImageData GetImage()
			{
				return image;
			}

			protected void SetImage(global::Capture.ImageData t)
			{
				image = t;
			}

			public bool ShouldShowImage()
			{
				return Settings.dumpImage;
			}

			public string DetailText = "";

			public string DiffSummary = "";

			public LineToLineResult(global::CheckFramework.TouchDevice device, LineToLineCheck check, bool passed, global::Capture.ImageData image, string message, int profileType)
				: base(check.GetName(), device, passed, global::Capture.TestCategory.Image, false, message)
			{
				SetDevice(device);
				Settings = check.settings;
				SetImage(image);
				DetailText = message;
				ProfileType = profileType;
			}

			public override string BuildReport(int t)
			{
				// Level 0 returns only the max and min summary; level 1 and above add the detail
				// message whether the check passed or failed.
				if (t == 0)
				{
					return DiffSummary;
				}
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendLine("# " + ((global::Capture.IReportItem.IResultInfo)this).GetTitle());
				stringBuilder.Append(IsPassed() ? "Pass" : "Fail");
				if (t >= 1)
				{
					stringBuilder.Append(": ");
					stringBuilder.Append(DetailText);
					stringBuilder.AppendLine();
				}
				if (this.GetImage() != null && ShouldShowImage())
				{
					stringBuilder.AppendLine("## image");
					stringBuilder.Append(this.GetImage().ToText());
				}
				stringBuilder.AppendLine();
				return stringBuilder.ToString();
			}

			public override string Summarize()
			{
				return BuildReport(2);
			}
		}
	}
}
