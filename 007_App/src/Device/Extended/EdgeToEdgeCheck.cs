/*
 * Compares the edge columns of a captured frame's CS average profile against a difference limit.
 * Evaluate acquires frames, reads the image over the device's CS and CD range and builds a
 * LineProfile. Depending on settings.method, it compares either single edge columns or four-column
 * edge averages, skipping ignoreStart and ignoreEnd columns. Every path returns an
 * EdgeToEdgeResult, which is failed with a message when acquisition fails, when the profile type
 * is not handled or when the settings index outside the profile.
 */
namespace Device.Extended
{
	internal class EdgeToEdgeCheck : global::ChannelProfiles.WorkerJob
	{
		private int profileType;

		private global::Checks.E2EDataCheck settings;

		public EdgeToEdgeCheck(global::Checks.E2EDataCheck t, int u)
			: base("Edge to edge data check")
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
				string text = "";
				string prefix = "";
				int[] array;
				// Only profile type 0 is handled; any other value returns a failed result without
				// an image.
				if (profileType == 0)
				{
					array = profile.CsAverages();
					prefix = "";
				}
				else
				{
					return new EdgeToEdgeResult(device, this, false, null, "Type is wrong", profileType);
				}
				try
				{
					if (settings.method == 0)
					{
						// With 20 averages, ignoreStart 1 and ignoreEnd 2, columns 1 and 17 are
						// compared.
						int diff = System.Math.Abs(array[settings.ignoreStart] - array[array.Length - settings.ignoreEnd - 1]);
						if (diff > settings.diff)
						{
							text = text + prefix + "1 CS diff: " + diff.ToString();
							result = false;
						}
						else
						{
							text = text + prefix + "1 CS diff: " + diff.ToString() + ", Left Avg: " + array[settings.ignoreStart].ToString() + ", Right Avg: " + array[array.Length - settings.ignoreEnd - 1].ToString();
						}
					}
					else
					{
						int index = settings.ignoreStart;
						int leftAvg = array[index] + array[index + 1] + array[index + 2] + array[index + 3];
						// Integer division truncates, so column values of 10, 10, 10 and 11
						// average to 10.
						leftAvg /= 4;
						// The right block ends at the same column as in method 0: with 20 averages
						// and ignoreEnd 2 it covers columns 14 to 17.
						index = array.Length - settings.ignoreEnd - 4;
						int rightAvg = array[index] + array[index + 1] + array[index + 2] + array[index + 3];
						rightAvg /= 4;
						int diff = System.Math.Abs(leftAvg - rightAvg);
						if (diff > settings.diff)
						{
							text = text + prefix + "4 CS diff value: " + diff.ToString();
							result = false;
						}
						else
						{
							text = text + prefix + " 4 CS diff value: " + diff.ToString() + ", Left Avg: " + leftAvg.ToString() + ", Right Avg: " + rightAvg.ToString();
						}
					}
				}
				catch
				{
					// An index outside the profile, from ignore settings too large for the image,
					// lands here and fails the check.
					text += "Parameter error !";
					result = false;
				}
				// Orientation is applied after the profile is computed, so the comparison uses the
				// image as read and only the stored image is reoriented.
				image.ApplyOrientation(device.GetMirrorX(), device.GetMirrorY(), device.GetTranspose());
				return new EdgeToEdgeResult(device, this, result, image, text, profileType);
			}
			return new EdgeToEdgeResult(device, this, false, null, "Image Acquired FAIL", profileType);
		}

		public class EdgeToEdgeResult : global::ChannelProfiles.WorkerJob.JobResult, global::Capture.IChannelResult
		{
			public DifferenceCheckBase Settings;

			public int CheckMode;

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

			public string FailureText = "";

			public EdgeToEdgeResult(global::CheckFramework.TouchDevice device, EdgeToEdgeCheck check, bool passed, global::Capture.ImageData image, string message, int checkMode)
				: base(check.GetName(), device, passed, global::Capture.TestCategory.Image, false, message)
			{
				SetDevice(device);
				Settings = check.settings;
				SetImage(image);
				FailureText = message;
				CheckMode = checkMode;
			}

			public override string BuildReport(int t)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendLine("# " + ((global::Capture.IReportItem.IResultInfo)this).GetTitle());
				stringBuilder.Append(IsPassed() ? "Pass" : "Fail");
				// The failure text appears only for failed results at level 1 or higher; the image
				// dump also needs dumpImage set and an image present.
				if (t >= 1 && !IsPassed())
				{
					stringBuilder.Append(": ");
					stringBuilder.Append(FailureText);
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
