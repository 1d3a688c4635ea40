/*
 * Runs the open-circuit check on the CD lines. It sends a command built from the CdOpenLimits
 * values and reads back one 16-bit value per CD channel. Each channel from CdStart() to CdEnd() passes when
 * its value lies inside the band chosen by its position: the near-edge channels at each end have
 * their own limit pairs, and device.SwapXY() decides which end gets which pair. When the limits enable it,
 * a frame image is also captured. CdOpenResult keeps the verdicts, readings, limits and image, and
 * turns them back into report and failure text.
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
    /// CD Open Test
    /// </summary>
    class CdOpenCheck : IMapView
    {
        /// <summary>
        /// Source of the band limits, the edge width GetCount() and the image flag GetDumpImage()
        /// used by Execute; CdOpenResult also reads it when reporting.
        /// </summary>
        CdOpenLimits nCD_Open = null;
        public CdOpenCheck(CdOpenLimits Frame2_CD_Open)
            : base("CD open test")
        {
            nCD_Open = Frame2_CD_Open;
        }
        public override IMapView.TestOutcome Execute(DeviceLink test, IControlHost lastResult)
        {
            Acquisition device = test as Acquisition;

            int nStartCD = device.CdStart();
            int nEndCD = device.CdEnd();
            int nCDMax = device.CdCount();

            // Sized to the full channel count so array indices equal channel numbers; only
            // channels from start to end are marked as tested.
            Sensor[] bTest = new Sensor[nCDMax];
            for (int i = nStartCD; i <= nEndCD; i++)
                bTest[i].Tested = true;

            ushort[] nData = new ushort[nCDMax];
            // Holds end - start + 1 values for the result; for example, start 2 and end 9 give 8
            // entries.
            ushort[] data = new ushort[nEndCD - nStartCD + 1];
            // If the command is refused or no data comes back, control falls through to the final
            // return, which reports a fail with no image.
            if (device.TestCommands().RunCdOpenTest(nCD_Open.GetNumFrames(), nCD_Open.GetMin(), nCD_Open.GetMax()))
            {
                bool pass;
                // The reply is a 4-byte header followed by one UInt16 per channel, so 4 + 2 *
                // nCDMax bytes are requested.
                byte[] bData = device.TestCommands().ReadAnswer(out pass, 4 + nCDMax * sizeof(UInt16));
                if (bData != null)
                {
                    // The flag filled in by the read is overwritten here, so from now on pass
                    // reflects only the per-channel limit checks.
                    pass = true;
                    for (int i = 0; i < nCDMax; i++)
                    {
                        // Little-endian decode: channel i takes its low byte at 4 + 2i and its
                        // high byte at 5 + 2i, so the bytes 0x34, 0x12 give 0x1234.
                        nData[i] = System.Convert.ToUInt16((bData[4 + (i * sizeof(UInt16))]) | (bData[4 + ((i * sizeof(UInt16)) + 1)] << 8));
                    }

                    // Copies the (end - start + 1) decoded values of the tested channels, from
                    // index start of nData.
                    Array.Copy(nData, nStartCD, data, 0, (nEndCD - nStartCD + 1));

                    // Chooses which edge band applies at which end. With GetCount() = 2, start 0
                    // and end 9, channels 0 and 1 use the Min3/Max3 pair, channels 8 and 9 (i > 7)
                    // use Min2/Max2, and channels 2 to 7 use the middle Min/Max pair. A channel
                    // passes when lower <= value <= upper.
                    if (device.SwapXY())
                    {
                        for (int i = nStartCD; i <= nEndCD; i++)
                        {
                            if (i < (nStartCD + nCD_Open.GetCount()))
                            {
                                bTest[i].Passed = (nData[i] >= nCD_Open.GetMin3()) && !(nData[i] > nCD_Open.GetMax3());
                            }
                            else if (i > nEndCD - nCD_Open.GetCount())
                            {
                                bTest[i].Passed = (nData[i] >= nCD_Open.GetMin2()) && !(nData[i] > nCD_Open.GetMax2());
                            }
                            else
                            {
                                bTest[i].Passed = (nData[i] >= nCD_Open.GetMin()) && !(nData[i] > nCD_Open.GetMax());
                            }

                            // One out-of-band channel fails the whole check, but the loop keeps
                            // going so that every channel gets a verdict.
                            if (bTest[i].Passed == false)
                                pass = false;
                        }
                    }
                    else
                    {
                        // Same bands with the ends swapped: the low-index edge uses Min2/Max2 and
                        // the high-index edge uses Min3/Max3.
                        for (int i = nStartCD; i <= nEndCD; i++)
                        {
                            if (i < (nStartCD + nCD_Open.GetCount()))
                            {
                                bTest[i].Passed = (nData[i] >= nCD_Open.GetMin2()) && !(nData[i] > nCD_Open.GetMax2());
                            }
                            else if (i > nEndCD - nCD_Open.GetCount())
                            {
                                bTest[i].Passed = (nData[i] >= nCD_Open.GetMin3()) && !(nData[i] > nCD_Open.GetMax3());
                            }
                            else
                            {
                                bTest[i].Passed = (nData[i] >= nCD_Open.GetMin()) && !(nData[i] > nCD_Open.GetMax());
                            }

                            if (bTest[i].Passed == false)
                                pass = false;
                        }
                    }

                    FrameImage image = null;
                    // The image is taken only when the limits enable it, and it is passed on even
                    // if null; a missing capture object leaves the image null without failing the
                    // check.
                    if (nCD_Open.GetDumpImage())
                    {
                        FrameCapture capture = device.FrameCapture();
                        if (capture != null)
                            image = capture.ReadImage(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());

                        if (image != null)
                            image.ApplyOrientation(device.MirrorX(), device.MirrorY(), device.SwapXY());
                    }

                    return new CdOpenResult(device, this, pass, bTest, data, image);
                }

            }
            return new CdOpenResult(device, this, false, bTest, data, null);

        }

        /// <summary>
        /// Holds the channel verdicts, readings, limits and optional image; through IImageResult it
        /// exposes the image and the channel returned by limits.GetNumFrames().
        /// </summary>
        public class CdOpenResult : IMapView.TestOutcome, IImageResult
        {
            public CdOpenLimits limits;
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


            public CdOpenResult(Acquisition device, CdOpenCheck check, bool passed, Sensor[] channels, ushort[] data, FrameImage image)
                : base(check.GetName(), device, passed, TestKinds.Image, false, "")
            {
                // Built from the check's limits so the report can show the thresholds that were
                // used.
                limits = new CdOpenLimits(check.nCD_Open);
                this.channels = channels;
                resistances = data;
                SetImage(image);
            }
            /// <summary>
            /// level sets the detail level: 0 gives the title and verdict, 1 adds the readings across
            /// the device's CD range, and 2 also adds the image text when an image exists.
            /// </summary>
            public override string ToReport(int level)
            {
                System.Text.StringBuilder report = new System.Text.StringBuilder();
                report.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                report.AppendLine(base.Passed() ? "Pass" : "Fail");


                if (level >= 1)
                {
                    report.AppendLine("## average");

                    // resistances[0] holds the first channel of the CD range returned by GetDevice().
                    for (int i = this.GetDevice().CdStart(); i <= this.GetDevice().CdEnd(); i++)
                    {
                        report.Append(resistances[i - this.GetDevice().CdStart()].ToString() + ", ");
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

                // Lists only the failed channels and compares them with the middle-band limits B
                // and b; a failed channel adds one line for each bound it breaks.
                int g = this.GetDevice().CdStart();
                int o = this.GetDevice().CdEnd();
                for (int i = g; i <= o; i++)
                {
                    if (channels[i].Passed == false)
                    {
                        if (resistances[i - g] > limits.GetMax())
                        {
                            // With GetMax() = 500 and a reading of 620 on channel 3, this writes CD[3]
                            // = 620 (>500).
                            details.AppendFormat("CD[{0}] = {1} (>{2})", i, resistances[i - g], limits.GetMax());
                            details.AppendLine();
                        }
                        if (resistances[i - g] < limits.GetMin())
                        {
                            details.AppendFormat("CD[{0}] = {1} (<{2})", i, resistances[i - g], limits.GetMin());
                            details.AppendLine();
                        }
                    }

                }
                
                return details.ToString();
            }
        }
    }
}
