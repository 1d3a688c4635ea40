/*
 * Acquires an averaged frame over the device's channel range and judges it by a value range, a
 * min-to-max uniformity ratio, or both, as the settings select. Any exception during acquisition
 * or evaluation becomes a failed result without an image. FrameCheckResult keeps the image and
 * settings and prints a pass/fail line with the message, plus the image when DumpImage is set. Its
 * FullReport lists each pixel at or beyond the range limits.
 */
using System.Linq;
using System.Text;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using DataChecks;
using ChannelProfiles;
using Capture;
using CheckFramework;
using Control;

namespace ElectrodeChecks
{
    class FrameCheck : WorkerJob // Frame image data check
    {
        private FrameImageDataCheck settings;

        public FrameCheck(FrameImageDataCheck check)
            : base("Frame image data check")
        {
            this.settings = check;
        }

        public override WorkerJob.CheckOutcome Evaluate(DeviceConnection device, IDeviceBridge bridge)
        {
            TouchDevice kLdevice = device as TouchDevice;

            try
            {
                ChannelRange iD = kLdevice.GetChannelRange();

                ImageData j = kLdevice.AcquireImage((int)settings.NumFrames, iD);

                ImageData.ImageStatistics jo = j.GetStatistics();

                bool b1 = true;
                string s1 = string.Empty;
                if (settings.RangeCheck)
                {
                    // The trailing comma separates this text from the uniformity text when both
                    // checks are enabled.
                    s1 = s1 + string.Format("Value: {0} ~ {1}", jo.Min(), jo.Max()) + (settings.CdShortTestRunner ? ", " : "");
                    // Both bounds are strict: a maximum equal to CsOpenTestRunner or a minimum
                    // equal to Min fails.
                    b1 = jo.Max() < settings.CsOpenTestRunner && jo.Min() > settings.Min;
                }
                if (settings.CdShortTestRunner)
                {
                    // A zero maximum is reported as an error instead of being used as a divisor.
                    if (jo.Max() == 0)
                    {
                        s1 += "Uniformity Max Value Error";
                        b1 = false;
                    }
                    else
                    {
                        // Example: min 80 and max 100 give 80.0%, which fails if
                        // UniformityCriteria is above 80.
                        float uniformity = 100.0f * jo.Min() / jo.Max();
                        s1 = s1 + "Uniformity: " + uniformity.ToString("F1") + "%";
                        if (uniformity < settings.UniformityCriteria)
                            b1 = false;
                    }
                }
                // With neither check enabled the result is always a failure, and any earlier text
                // is replaced.
                if (settings.RangeCheck == false && settings.CdShortTestRunner == false)
                {
                    s1 = "Selection Error";
                    b1 = false;
                }
                return new FrameCheckResult(kLdevice, this, b1, j, s1);
            }
            catch
            {
                // The catch covers channel-range lookup, acquisition and statistics alike, so the
                // message does not say which step threw.
                return new FrameCheckResult(kLdevice, this, false, null, "Image Acquired FAIL");
            }
        }

        public class FrameCheckResult : WorkerJob.CheckOutcome, IChannelResult
        {
            public bool HasImage() { return this.settings.DumpImage; }
            /// <summary>
            /// Returns the configured frame count, not a position within a sequence.
            /// </summary>
            public int FrameIndex() { return this.settings.NumFrames; }
            public UniformityTestBase settings;

            private ImageData imageData;

            public ImageData ImageData() { return this.imageData; }
            protected void SetImageData(ImageData image) { this.imageData = image; }

            public FrameCheckResult(TouchDevice device, FrameCheck check, bool passed, ImageData image, string message)
                : base(check.Name(), device, passed, TestCategory.Image, false, message)
            {
                base.SetDevice(device);

                this.settings = check.settings;

                this.SetImageData(image);
            }

            public override string ToText(int level)
            {
                StringBuilder retStr = new StringBuilder();

                retStr.AppendLine("# " + Title());
                retStr.AppendLine((Passed() ? "Pass" : "Fail") + " (" + Message() + ")");

                if (HasImage() && ImageData() != null)
                {
                    retStr.AppendLine("## image");
                    // After an acquisition failure ImageData is null and no image is dumped.
                    retStr.Append(ImageData().Dump());
                }
                retStr.AppendLine();

                return retStr.ToString();
            }
            public override string FullReport()
            {
                StringBuilder out1 = new StringBuilder();

                Device().YStart();
                Device().YEnd();
                Device().XStart();
                Device().XEnd();

                // Nothing is listed when acquisition failed and no image was stored.
                if (this.ImageData() == null)
                    return out1.ToString();

                for (int ii = 0; ii < this.ImageData().Height(); ii++)
                {
                    for (int jj = 0; jj < this.ImageData().Width(); jj++)
                    {
                        float value = this.ImageData().Value(jj, ii);
                        // These tests are inclusive, matching the strict pass bounds, so each
                        // listed pixel is one that breaks the range check. The output is
                        // Pixel[row, column] with the limit it hit in parentheses.
                        if (value >= this.settings.CsOpenTestRunner)
                        {
                            string ss = null;
                            ss = "Pixel[" + ii.ToString() + ", " + jj.ToString() + "] = " + value.ToString() + "(" + this.settings.CsOpenTestRunner.ToString() + ")";
                            out1.AppendLine(ss);
                        }
                        if (value <= this.settings.Min)
                        {
                            string ss = null;
                            ss = "Pixel[" + ii.ToString() + ", " + jj.ToString() + "] = " + value.ToString() + "(" + this.settings.Min.ToString() + ")";
                            out1.AppendLine(ss);
                        }
                    }
                }
                return out1.ToString();
            }
        }
    }
}
