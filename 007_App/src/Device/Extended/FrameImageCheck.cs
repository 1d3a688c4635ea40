/*
 * Captures a frame over the device's channel range and judges it by an optional value-range test
 * and an optional uniformity test, both read from a Checks.FrameImageDataCheck. Evaluate builds a
 * message from the image statistics and returns a FrameResult holding the image, or a failed
 * result with no image when anything throws. FrameResult reports the pass state and message, and
 * its Summarize lists pixels outside the limits.
 */
namespace Device.Extended
{
	internal class FrameImageCheck : global::ChannelProfiles.WorkerJob
	{
		private global::Checks.FrameImageDataCheck settings;

		public FrameImageCheck(global::Checks.FrameImageDataCheck t)
			: base("Frame image data check")
		{
			settings = t;
		}

		public override global::ChannelProfiles.WorkerJob.JobResult Evaluate(global::Control.DeviceConnection connection, global::CheckFramework.IDeviceBridge bridge)
		{
			global::CheckFramework.TouchDevice device = connection as global::CheckFramework.TouchDevice;
			try
			{
				global::Control.ChannelRange range = device.GetChannelRange();
				global::Capture.ImageData image = device.CaptureImage((int)settings.numFrames, range);
				global::Capture.ImageData.ImageStatistics stats = image.GetStatistics();
				bool ok = true;
				string text = string.Empty;
				if (settings.rangeCheck)
				{
					text = text + $"Value: {stats.GetMin()} ~ {stats.GetMax()}" + (settings.uniformityCheck ? ", " : "");
					// Both bounds are strict: a maximum equal to settings.maximum fails.
					ok = (stats.GetMax() < settings.maximum && stats.GetMin() > settings.minimum);
				}
				if (settings.uniformityCheck)
				{
					// A zero maximum would make the ratio below divide by zero, so it fails
					// instead.
					if (stats.GetMax() == 0f)
					{
						text += "Uniformity Max Value Error";
						ok = false;
					}
					else
					{
						// Uniformity is the minimum as a percentage of the maximum: min 80 and max
						// 100 give 80.0%, which fails when uniformityCriteria is above 80.
						float uniformity = 100f * stats.GetMin() / stats.GetMax();
						text = text + "Uniformity: " + uniformity.ToString("F1") + "%";
						if (uniformity < settings.uniformityCriteria)
						{
							ok = false;
						}
					}
				}
				// With no test selected and no image dump requested, the check fails; with only
				// dumpImage set it passes and just carries the image.
				if (!settings.rangeCheck && !settings.uniformityCheck && !settings.dumpImage)
				{
					text = "Selection Error";
					ok = false;
				}
				return new FrameResult(device, this, ok, image, text);
			}
			catch
			{
				// Any exception from capture or statistics returns this failed result with no
				// image.
				return new FrameResult(device, this, false, null, "Image Acquired FAIL");
			}
		}

		public class FrameResult : global::ChannelProfiles.WorkerJob.JobResult, global::Capture.IChannelResult
		{
			/// <summary>
			/// The FrameImageDataCheck from the check is assigned here, so its dumpImage, numFrames
			/// and limit fields are read through this base type.
			/// </summary>
			public UniformityCheckBase Settings;

			private global::Capture.ImageData image;

			public bool ShouldShowImage()
			{
				return Settings.dumpImage;
			}

			public int GetChannel()
			{
				return Settings.numFrames;
			}

			public global::Capture.ImageData GetImage()
			{
				return image;
			}

			protected void SetImage(global::Capture.ImageData t)
			{
				image = t;
			}

			public FrameResult(global::CheckFramework.TouchDevice device, FrameImageCheck check, bool passed, global::Capture.ImageData image, string message)
				: base(check.GetName(), device, passed, global::Capture.TestCategory.Image, false, message)
			{
				SetDevice(device);
				Settings = check.settings;
				SetImage(image);
			}

			public override string BuildReport(int t)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				stringBuilder.AppendLine("# " + ((global::Capture.IReportItem.IResultInfo)this).GetTitle());
				stringBuilder.AppendLine((IsPassed() ? "Pass" : "Fail") + " (" + GetMessage() + ")");
				if (GetImage() != null && ShouldShowImage())
				{
					stringBuilder.AppendLine("## image");
					stringBuilder.Append(GetImage().ToText());
				}
				stringBuilder.AppendLine();
				return stringBuilder.ToString();
			}

			/// <summary>
			/// Lists every pixel outside the range limits; after a failed capture, with no image, the
			/// list is empty.
			/// </summary>
			public override string Summarize()
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				for (int row = 0; GetImage() != null && row < GetImage().GetHeight(); row++)
				{
					for (int col = 0; col < GetImage().GetWidth(); col++)
					{
						float value = GetImage().GetValue(col, row);
						if (value > Settings.maximum)
						{
							stringBuilder.AppendLine("Pixel[" + row + ", " + col + "] = " + value + "(" + Settings.maximum + ")");
						}
						if (value < Settings.minimum)
						{
							stringBuilder.AppendLine("Pixel[" + row + ", " + col + "] = " + value + "(" + Settings.minimum + ")");
						}
					}
				}
				return stringBuilder.ToString();
			}
		}
	}
}
