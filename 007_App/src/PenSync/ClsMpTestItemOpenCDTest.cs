/*
 * Runs the open test for the CD lines. It reads the channel range and count from the device, sends
 * a command with the configured limits and decodes one 16-bit value per channel from the reply.
 * Each channel in range is judged against one of three windows, chosen by whether it sits in the
 * first Step channels, the last Step channels or the middle. A frame image may be captured for the
 * report. CdOpenResult keeps a settings copy, per-channel flags, averages and the image, and
 * renders both the full report and the list of out-of-range channels.
 */
using App.Merging;
using App.ParameterLinks;
using C;
using ConfigFiles;
using System;
using System.Linq;
using System.Text;

namespace PenSync
{
    class CdOpenTest : IMapView
    {
        /// <summary>
        /// Supplies the middle Min/Max window, the two edge windows (Offset/Scale and
        /// Baseline/Ceiling), the Step width of each edge band, and the image flag.
        /// </summary>
        private Calibration.SinglePoint.CdOpenTest settings;

        public CdOpenTest(Calibration.SinglePoint.CdOpenTest settings)
            : base("CD open test")
        {
            this.settings = settings;
        }

        public override TestOutcome A(DeviceLink link, IControlHost host)
        {
            // first and last come from O and o, count from g. The sensors array has count entries
            // and is indexed by absolute channel number, so last must be below count.
            ScanDevice device = link as ScanDevice;
            int first = device.O();
            int last = device.o();
            int count = device.g();
            Sensor[] sensors = new Sensor[count];
            // Only channels first to last are marked as tested; all others keep default struct
            // values.
            for (int k = first; k <= last; k++)
            {
                sensors[k].A = true;
            }

            ushort[] values = new ushort[count];
            ushort[] averages = new ushort[last - first + 1];
            // If the command is not accepted, or the reply is null, control falls to the final
            // return and the step fails with no image.
            if (device.aN().a(settings.Info(), settings.GetMin(), settings.GetMax()))
            {
                // The reply holds a 4-byte header followed by two bytes per channel. passed comes
                // from the reply call and below is only ever set to false.
                byte[] response = device.aN().A(out var passed, 4 + count * 2);
                if (response != null)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Each value is a little-endian byte pair: bytes 0x34 then 0x12 give
                        // 0x1234, which is 4660.
                        values[i] = Convert.ToUInt16(response[4 + i * 2] | (response[4 + i * 2 + 1] << 8));
                    }

                    // averages receives the decoded values of channels first to last, starting at
                    // index 0.
                    Array.Copy(values, first, averages, 0, last - first + 1);
                    
                    // R() decides which edge window applies at which end. When it is true, the low
                    // band uses Offset/Scale and the high band uses Baseline/Ceiling; when false,
                    // the two are swapped.
                    if (device.R())
                    {
                        for (int j = first; j <= last; j++)
                        {
                            // Example with first 0, last 9 and Step 2: channels 0 and 1 form the
                            // low band, 8 and 9 form the high band (j > 7), and 2 to 7 use
                            // Min/Max. All windows are inclusive.
                            if (j < first + settings.GetStep())
                            {
                                sensors[j].a = values[j] >= settings.GetOffset() && values[j] <= settings.GetScale();
                            }
                            else if (j > last - settings.GetStep())
                            {
                                sensors[j].a = values[j] >= settings.GetBaseline() && values[j] <= settings.GetCeiling();
                            }
                            else
                            {
                                sensors[j].a = values[j] >= settings.GetMin() && values[j] <= settings.GetMax();
                            }

                            if (!sensors[j].a)
                            {
                                passed = false;
                            }
                        }
                    }
                    else
                    {
                        for (int l = first; l <= last; l++)
                        {
                            if (l < first + settings.GetStep())
                            {
                                sensors[l].a = values[l] >= settings.GetBaseline() && values[l] <= settings.GetCeiling();
                            }
                            else if (l > last - settings.GetStep())
                            {
                                sensors[l].a = values[l] >= settings.GetOffset() && values[l] <= settings.GetScale();
                            }
                            else
                            {
                                sensors[l].a = values[l] >= settings.GetMin() && values[l] <= settings.GetMax();
                            }

                            if (!sensors[l].a)
                            {
                                passed = false;
                            }
                        }
                    }

                    FrameImage image = null;
                    // The image is taken only when enabled and a capture object exists. Its A call
                    // runs only if an image came back; otherwise image stays null.
                    if (settings.GetDumpImage())
                    {
                        FrameCapture capture = device.az();
                        if (capture != null)
                        {
                            image = capture.A(device.P(), device.p(), device.O(), device.o());
                        }

                        if (image != null)
                        {
                            image.A(device.Q(), device.q(), device.R());
                        }
                    }

                    return new CdOpenResult(device, this, passed, sensors, averages, image);
                }
            }
            return new CdOpenResult(device, this, false, sensors, averages, null);
        }

        /// <summary>
        /// The constructor stores a fresh copy of the settings, so later edits to the test's
        /// settings object do not change this report.
        /// </summary>
        public class CdOpenResult : TestOutcome, IImageResult
        {
            public Calibration.SinglePoint.CdOpenTest thresholds;
            public Sensor[] channelResults;
            public ushort[] averages;
            private FrameImage image;

            public bool IsImageEnabled()
            {
                return thresholds.GetDumpImage();
            }

            public int GetChannelCount()
            {
                return thresholds.Info();
            }

            public FrameImage GetImage()
            {
                return image;
            }

            protected void SetImage(FrameImage image)
            {
                this.image = image;
            }

            public CdOpenResult(ScanDevice device, CdOpenTest test, bool passed, Sensor[] channelResults, ushort[] averages, FrameImage image)
                : base(test.A(), device, passed, TestKinds.Image, false, "")
            {
                thresholds = new Calibration.SinglePoint.CdOpenTest(test.settings);
                this.channelResults = channelResults;
                this.averages = averages;
                SetImage(image);
            }

            /// <summary>
            /// With inp 0 the report has only the title and Pass or Fail. From 1 up it adds
            /// averages for the device's O to o range, and from 2 up it adds the image text when an
            /// image was kept.
            /// </summary>
            public override string A(int inp)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                stringBuilder.AppendLine(base.c() ? "Pass" : "Fail");
                if (inp >= 1)
                {
                    stringBuilder.AppendLine("## average");
                    for (int i = ((ReportEntry.TestResult)this).D().O(); i <= ((ReportEntry.TestResult)this).D().o(); i++)
                    {
                        stringBuilder.Append(averages[i - ((ReportEntry.TestResult)this).D().O()] + ", ");
                    }
                    stringBuilder.AppendLine();
                }
                if (inp >= 2 && GetImage() != null)
                {
                    stringBuilder.AppendLine("## image");
                    stringBuilder.Append(GetImage().i());
                }
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }

            /// <summary>
            /// Lists each failed channel whose stored value is above Max or below Min. A channel
            /// that failed only an edge window while staying within Min/Max produces no line.
            /// </summary>
            public override string C()
            {
                StringBuilder stringBuilder = new StringBuilder();
                int first = ((ReportEntry.TestResult)this).D().O();
                int last = ((ReportEntry.TestResult)this).D().o();
                for (int i = first; i <= last; i++)
                {
                    if (!channelResults[i].a)
                    {
                        if (averages[i - first] > thresholds.GetMax())
                        {
                            stringBuilder.AppendFormat("CD[{0}] = {1} (>{2})", i, averages[i - first], thresholds.GetMax());
                            stringBuilder.AppendLine();
                        }

                        if (averages[i - first] < thresholds.GetMin())
                        {
                            stringBuilder.AppendFormat("CD[{0}] = {1} (<{2})", i, averages[i - first], thresholds.GetMin());
                            stringBuilder.AppendLine();
                        }
                    }
                }
                return stringBuilder.ToString();
            }
        }
    }
}
