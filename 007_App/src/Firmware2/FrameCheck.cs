/*
 * Checks a captured frame image. It acquires the image for the configured channel with the
 * device's layout, takes its statistics, and applies an optional value-range test and an optional
 * uniformity test, building a message along the way. If no test is selected, or anything throws,
 * the result is a fail. FrameResult keeps the image and the settings. Its report shows the message
 * and optionally the image, and its failure text lists the pixels outside the range.
 */
using System;
using System.Text;
using App.Merging;
using ImageChecks.Short;
using App.Sweep;
using System.Windows.Forms;
using System.Linq;
using App.ParameterLinks;
using ConfigFiles;
using Inspection.Core;
using Inspection.Tests;
using C;

namespace Firmware2 {
    class FrameCheck : IMapView {
        FrameImageDataCheckConfig nFrame = null;

        public FrameCheck(FrameImageDataCheckConfig nFrame)
            : base("Frame image data check")
        {
            this.nFrame = nFrame;
        }
        public override IMapView.TestOutcome Execute(DeviceLink test, IControlHost lastResult)
        {

            Acquisition device = test as Acquisition;
            try
            {
                RecordLayout layout = device.Layout();
                // fhm selects the channel; FrameResult.Channel() returns the same value.
                FrameImage image = device.CaptureImage(nFrame.NumFrames, layout);
                FrameImage.FrameStatistics statistics = image.GetStatistics();
                bool bRetValue = true;
                string sMsg = String.Empty;
                // Range test: pass needs Min() above nFrame.Min and Max() below nFrame.Max, both
                // strictly, so a value equal to a limit fails.
                if (nFrame.RangeCheck)
                {
                    // The separator is added only when the uniformity text will follow.
                    sMsg = sMsg + string.Format("Value: {0} ~ {1}", statistics.Min(), statistics.Max()) + (nFrame.UniformityCheck ? ", " : "" );
                    // This assignment sets the starting verdict, and the uniformity test below can
                    // only lower it.
                    bRetValue = statistics.Max() < nFrame.Max && statistics.Min() > nFrame.Min;
                }
                if (nFrame.UniformityCheck)
                {
                    // Guards the division below; a zero Max() fails the check with its own message.
                    if (statistics.Max() == 0)
                    {
                        sMsg += "Uniformity Max Value Error";
                        bRetValue = false;
                    }
                    else
                    {
                        // Ratio of Min() to Max() in percent: 180 and 200 give 90.0%, which fails when
                        // nFrame.UniformityCriteria is above 90.
                        float fUniformity = (100.0f * statistics.Min() / statistics.Max());
                        sMsg = sMsg + "Uniformity: " + fUniformity.ToString("F1") + "%";
                        if (fUniformity < nFrame.UniformityCriteria)
                            bRetValue = false;
                    }
                    
                }
                // fho alone counts as a selection, so a setup that only shows the image passes
                // with an empty message.
                if (!nFrame.RangeCheck && !nFrame.UniformityCheck && !nFrame.DumpImage)
                {
                    sMsg = "Selection Error";
                    bRetValue = false;
                }


                return new FrameResult(device, this, bRetValue, image, sMsg);
            }
            catch
            {
                // Any exception during capture or analysis gives a fail with no image.
                return new FrameResult(device, this, false, null, "Image Acquired FAIL");
            }
        }

        public class FrameResult : IMapView.TestOutcome, IImageResult
        {
            public FrameSettings settings;
            private FrameImage image;

            public bool ShowImage()
            {
                return settings.DumpImage;
            }
            public int Channel()
            {
                return settings.NumFrames ;
            }
            public FrameImage Image()
            {
                return image;
            }
            protected void SetImage(FrameImage lf)
            {
                image=lf;
            }

            public FrameResult(Acquisition device, FrameCheck check, bool passed, FrameImage image, string sMsg)
                : base(check.GetName(), device, passed, TestKinds.Image, false, sMsg)
            {
                AssignDevice(device);
                settings = check.nFrame;
                SetImage(image);
            }

            public override string ToReport(int level)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                // The check's message is printed after the verdict, for example Pass (Value: 10 ~
                // 200).
                sb.AppendLine((this.Passed() ? "Pass" : "Fail") + " (" + this.Message() + ")");
                // The image text is added when fho is set and an image exists, whatever the detail level.
                if (this.ShowImage() && this.Image() != null)
                {
                    sb.AppendLine("## image");
                    sb.Append(this.Image().ToText());
                }
                sb.AppendLine("");
                return sb.ToString() ;
            }

            public override string GetFailureDetails()
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                int gX = this.GetDevice().CdStart();
                int gY = this.GetDevice().CdEnd();
                int eX = this.GetDevice().CsStart();
                int eY = this.GetDevice().CsEnd();
                // Scans every pixel row by row; a pixel at or above settings.Max or at or below fhn adds a line
                // written as Pixel[y, x] = value(limit).
                for (int y = 0; Image() != null && y < Image().Height(); ++y)
                {
                    for (int x = 0; x < Image().Width(); ++x)
                    {
                        float gray = Image().GetValue(x, y);
                        if (gray >= settings.Max)
                        {
                            string sTemp = null;
                            sTemp = "Pixel[" + y.ToString() + ", " + x.ToString() + "] = " + gray.ToString() + "(" + settings.Max.ToString() + ")" ;
                            sb.AppendLine(sTemp);
                        }
                        if (gray <= settings.Min)
                        {
                            string sTemp = null;
                            sTemp = "Pixel[" + y.ToString() + ", " + x.ToString() + "] = " + gray.ToString() + "(" + settings.Min.ToString() + ")" ;
                            sb.AppendLine(sTemp);
                        }
                    }
                }


                return sb.ToString() ;
            }
        }
    }
}
