/*
 * Captures a set number of frames over the device's channel layout, takes the image's min and max
 * and judges them with a range check, a uniformity check or both, as the settings choose. The
 * outcome and a message go into FrameResult together with the image. FrameResult shows the image
 * when dumping is enabled, and on failure lists pixels at or beyond the limits. Any exception
 * during capture or the checks gives a failed result with no image.
 */
using System.Text;
using CheckFramework;
using Capture;
using Control;
using ChannelProfiles;

namespace Inspection
{
    class FrameImageTest : WorkerJob
    {
        /// <summary>
        /// Selects which checks run and gives the frame count, the pixel limits and the uniformity
        /// criterion.
        /// </summary>
        private Checks3.FrameImageDataCheck settings;

        public FrameImageTest(Checks3.FrameImageDataCheck frameSettings)
            : base("Frame image data check")
        {
            this.settings = frameSettings;
        }
        
        public override InspectionResult Evaluate(DeviceConnection connection, IDeviceBridge bridge)
        {
            PenDevice device = connection as PenDevice;

            try
            {
                ChannelRange layout = device.Layout();

                ImageData image = device.CaptureFrames(settings.numFrames, layout);
                ImageData.ImageStatistics stats = image.GetStatistics();

                bool passed = true;
                string message = string.Empty;

                if (settings.rangeCheck)
                {
                    // The comma is added only when uniformity text will follow.
                    message += string.Format("Value: {0} ~ {1}", stats.Min(), stats.Max()) + (settings.uniformityCheck ? ", " : "");
                    // Both bounds are exclusive: with min 10 and max 200, an image minimum of 10
                    // fails.
                    passed = ((stats.Max() < settings.max)) && ((stats.Min() > settings.min));
                }

                if (settings.uniformityCheck)
                {
                    // A zero maximum would give a division by zero, so it is reported as an error
                    // and fails.
                    if (stats.Max() == 0)
                    {
                        message += "Uniformity Max Value Error";
                        passed = false;
                    }
                    else
                    {
                        // The minimum as a percent of the maximum: min 45 and max 60 give 75.
                        float uniformity = 100 * stats.Min() / stats.Max();
                        message += "Uniformity: " + uniformity.ToString("F1") + "%";
                        // Only values below the criterion fail; an equal value passes.
                        if (uniformity < settings.uniformityCriteria)
                        {
                            passed = false;
                        }

                    }
                }

                // With no check selected and dumping off, nothing was judged, so it fails. With
                // only dumping on, it passes with an empty message.
                if ((!settings.rangeCheck) && (!settings.uniformityCheck) && (!settings.dumpImage))
                {
                    message = "Selection Error";
                    passed = false;
                }

                return new FrameResult(device, this, passed, image, message);
            }
            catch
            {
                // Any exception gives a failed result with no image and a fixed message.
                return new FrameResult(device, this, false, null, "Image Acquired FAIL");
            }
        }

        public class FrameResult : WorkerJob.InspectionResult, IChannelResult
        {
            /// <summary>
            /// The test's settings; they drive the image dump, the frame count and the pixel limits
            /// in the failure list.
            /// </summary>
            public UniformitySettings Limits;
            private ImageData image;

            public bool IsImageEnabled()
            {
                return Limits.dumpImage;
            }

            public int FrameIndex()
            {
                return Limits.numFrames;
            }

            public ImageData GetImage()
            {
                return image;
            }

            protected void SetImage(ImageData value)
            {
                image = value;
            }

            public FrameResult(PenDevice device, FrameImageTest test, bool passed, ImageData capturedImage, string message)
                : base(test.Name(), device, passed, TestCategory.Measurement, false, message)
            {
                SetConnection(device);

                Limits = test.settings;

                SetImage(capturedImage);
            }

            public override string Report(int level)
            {
                StringBuilder text = new StringBuilder();
                text.AppendLine("# " + ((IReportItem.IResultInfo)this).Title());
                // The status line carries the message, for example "Pass (Value: 12 ~ 180)".
                text.AppendLine((base.Passed() ? "Pass" : "Fail") + " (" + Message() + ")");

                // Shown only when dumping is on and an image exists, whatever the level.
                if (IsImageEnabled() && GetImage() != null)
                {
                    text.AppendLine("## image");
                    text.Append(GetImage().ToText());
                }

                text.AppendLine();
                return text.ToString();
            }

            public override string FailureReport()
            {
                StringBuilder text = new StringBuilder();

                // With no image, as after an exception, the failure list is empty.
                if (this.GetImage() == null)
                {
                    return text.ToString();
                }

                for (int row = 0; row < this.GetImage().Rows(); row++)
                {
                    for (int column = 0; column < this.GetImage().Columns(); column++)
                    {
                        // GetValue takes the column first, while the output line prints the row
                        // first.
                        float value = this.GetImage().GetValue(column, row);
                        // Here the limits are exclusive, as in the range check above, so a pixel
                        // equal to max or min is listed.
                        if (value >= this.Limits.max)
                        {
                            string line = null;
                            line = "Pixel[" + row.ToString() + ", " + column.ToString()
                                + "] = " + value.ToString() + "(" + this.Limits.max.ToString() + ")";

                            text.AppendLine(line);
                        }

                        if (value <= this.Limits.min)
                        {
                            string line = null;
                            line = "Pixel[" + row.ToString() + ", " + column.ToString()
                                + "] = " + value.ToString() + "(" + this.Limits.min.ToString() + ")";

                            text.AppendLine(line);
                        }
                    }
                }

                return text.ToString();
            }
        }
    }
}
