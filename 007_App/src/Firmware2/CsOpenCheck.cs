/*
 * Runs the open-circuit check on the CS lines. It sends the command with the CsOpenLimits values,
 * reads one 16-bit value per CS channel, and judges every channel from CsStart() to CsEnd() against a lower
 * and an upper bound picked by the channel's position. The orientation of the two edge bands
 * follows device.MirrorY(). An optional frame image is captured when the limits enable it. CsOpenResult
 * stores the verdicts, readings, limits and image for the report and the failure text.
 */
using System;
using System.Linq;
using System.Text;
using App.Merging;
using ImageChecks.Short;
using App.Sweep;
using System.Windows.Forms;
using App.ParameterLinks;
using ConfigFiles;
using Inspection.Tests;
using C;

namespace Firmware2
{
    /// <summary>
    /// CS Open test
    /// </summary>
    class CsOpenCheck : IMapView
    {
        /// <summary>
        /// Read by Execute for the command arguments, bands and image flag, and kept by
        /// CsOpenResult for reporting.
        /// </summary>
        CsOpenLimits nCS_Open = null;
        public CsOpenCheck(CsOpenLimits Frame2_CS_Open)
            : base("CS open test")
        {
            nCS_Open = Frame2_CS_Open;
        }
        public override IMapView.TestOutcome Execute(DeviceLink test, IControlHost lastResult)
        {
            Acquisition device = test as Acquisition;
            int nStartCS = device.CsStart();
            int nEndCS = device.CsEnd();
            int nCSMax = device.CsCount();

            // Indexed by absolute channel number, so it spans all CsCount() channels even though only
            // CsStart() to CsEnd() are tested.
            Sensor[] bTest = new Sensor[nCSMax];
            for (int i = nStartCS; i <= nEndCS; i++)
                bTest[i].Tested = true;

            UInt16[] nData = new UInt16[nCSMax];
            // Sized for the tested range only; CsStart() = 0 and CsEnd() = 15 give 16 entries.
            UInt16[] data = new UInt16[nEndCS - nStartCS + 1];

            // A false reply skips the read and goes to the failing return at the end, with no
            // image.
            if (device.TestCommands().RunCsOpenTest(nCS_Open.GetNumFrames(), nCS_Open.GetMin(), nCS_Open.GetMax()))
            {
                bool pass;
                // Requests 4 header bytes plus two bytes per CS channel; for 20 channels that is
                // 44 bytes.
                byte[] bData = device.TestCommands().ReadAnswer(out pass, 4 + nCSMax * sizeof(UInt16));
                if (bData != null)
                {
                    // Resets the flag set by the read, so only the limit checks below can fail the
                    // result.
                    pass = true;
                    for (int i = 0; i < nCSMax; i++)
                    {
                        // After the 4-byte header each value is stored low byte first; channel 1
                        // is read from bytes 6 and 7.
                        nData[i] = System.Convert.ToUInt16((bData[4 + (i * sizeof(UInt16))]) | (bData[4 + ((i * sizeof(UInt16))+1)] << 8));
                    }

                    Array.Copy(nData, nStartCS, data, 0, (nEndCS - nStartCS + 1));



                    // The edge width is GetCount() at each side. With CsStart() = 0, CsEnd() = 15
                    // and GetCount() = 3, channels 0 to 2 fall in the first band, channels 13 to 15
                    // in the second (i > 12), and channels 3 to 12 in the middle band Min/Max. When
                    // MirrorY() is true the first band is Min3/Max3 and the second is Min2/Max2.
                    if (device.MirrorY())
                    {
                        for (int i = nStartCS; i <= nEndCS; i++)
                        {
                            if (i < (nStartCS + nCS_Open.GetCount()))
                            {
                                bTest[i].Passed = (nData[i] >= nCS_Open.GetMin3()) && !(nData[i] > nCS_Open.GetMax3());
                            }
                            else if (i > nEndCS - nCS_Open.GetCount())
                            {
                                bTest[i].Passed = (nData[i] >= nCS_Open.GetMin2()) && !(nData[i] > nCS_Open.GetMax2());
                            }
                            else
                            {
                                bTest[i].Passed = (nData[i] >= nCS_Open.GetMin()) && !(nData[i] > nCS_Open.GetMax());
                            }

                            if (bTest[i].Passed == false)
                                pass = false;
                        }
                    }
                    else
                    {
                        // With MirrorY() false the ends swap: the low edge uses Min2/Max2 and the high
                        // edge uses Min3/Max3, while the middle stays on Min/Max.
                        for (int i = nStartCS; i <= nEndCS; i++)
                        {
                            if (i < (nStartCS + nCS_Open.GetCount()))
                            {
                                bTest[i].Passed = (nData[i] >= nCS_Open.GetMin2()) && !(nData[i] > nCS_Open.GetMax2());
                            }
                            else if (i > nEndCS - nCS_Open.GetCount())
                            {
                                bTest[i].Passed = (nData[i] >= nCS_Open.GetMin3()) && !(nData[i] > nCS_Open.GetMax3());
                            }
                            else
                            {
                                bTest[i].Passed = (nData[i] >= nCS_Open.GetMin()) && !(nData[i] > nCS_Open.GetMax());
                            }

                            // Any failing channel clears pass, but every channel is still judged.
                            if (bTest[i].Passed == false)
                                pass = false;
                        }
                    }

                    FrameImage image = null;
                    // Image capture is optional, and a missing image never changes pass.
                    if (nCS_Open.GetDumpImage())
                    {
                        FrameCapture capture = device.FrameCapture();
                        if (capture != null)
                            image = capture.ReadImage(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());

                        if (image != null)
                            image.ApplyOrientation(device.MirrorX(), device.MirrorY(), device.SwapXY());
                    }

                    return new CsOpenResult(device, this, pass, bTest, data, image);
                }

            }
            return new CsOpenResult(device, this, false, bTest, data, null);

        }

        public class CsOpenResult : IMapView.TestOutcome, IImageResult
        {
            public CsOpenLimits limits;
            public Sensor[] channels;
            public ushort[] resistances;
            private FrameImage image;

            public bool IsImageEnabled()
            {
                return limits.GetDumpImage();
            }
            public int Channel()
            {
                return limits.GetNumFrames();
            }
            public FrameImage Image()
            {
                return image;
            }
            protected void SetImage(FrameImage lf)
            {
                image=lf;
            }


            public CsOpenResult(Acquisition device, CsOpenCheck check, bool passed, Sensor[] channels, ushort[] data, FrameImage image)
                : base(check.GetName(), device, passed, TestKinds.Image, false, "")
            {
                // Keeps the limits from the check so the report and the failure text can show the
                // thresholds.
                limits = check.nCS_Open;
                this.channels = channels;
                resistances = data;
                SetImage(image);
            }
            /// <summary>
            /// Detail level 1 adds one reading per channel across the device's CS range; level 2
            /// also adds the image text when an image is present.
            /// </summary>
            public override string ToReport(int level)
            {
                System.Text.StringBuilder report = new System.Text.StringBuilder();
                report.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                report.AppendLine(base.Passed() ? "Pass" : "Fail");


                if (level >= 1)
                {
                    report.AppendLine("## average");

                    for (int i = this.GetDevice().CsStart(); i <= this.GetDevice().CsEnd(); i++)
                    {
                        report.Append(resistances[i - this.GetDevice().CsStart()].ToString() + ", ");
                    }
                    report.AppendLine("");

                }

                if (level >= 2 && Image() != null)
                {
                    report.AppendLine("## image");
                    report.Append(Image().ToText());
                }

                report.AppendLine("");

                return report.ToString();
            }
            public override string GetFailureDetails()
            {
                System.Text.StringBuilder details = new System.Text.StringBuilder();
                
                // Only channels marked as failed are listed, and only against the middle bounds
                // GetMin() and GetMax(), with one line for each bound exceeded.
                int g = this.GetDevice().CsStart();
                int o = this.GetDevice().CsEnd();
                for (int i = g; i <= o; i++)
                {
                    if (channels[i].Passed == false)
                    {
                        if (resistances[i - g] > limits.GetMax())
                        {
                            details.AppendFormat("CS[{0}] = {1} (>{2})", i, resistances[i - g], limits.GetMax());
                            details.AppendLine();
                        }

                        if (resistances[i - g] < limits.GetMin())
                        {
                            // For example, GetMin() = 100 and a reading of 40 on channel 5 give CS[5] =
                            // 40 (<100).
                            details.AppendFormat("CS[{0}] = {1} (<{2})", i, resistances[i - g], limits.GetMin());
                            details.AppendLine();
                        }
                    }

                }

               
                return details.ToString();
            }
        }
    }
}
