/*
 * Checks the differences between neighbouring line averages of a captured frame against a limit.
 * Evaluate acquires frames and builds a LineProfile. It takes the CS averages for direction 0 or
 * the CD averages for direction 1, then asks NeighborDiff for the differences inside the ignored
 * margins. Each difference is labelled with its line index and collected into failing or passing
 * text. The result carries one of those texts plus a max/min summary. Failed acquisitions and
 * other directions give a failed result with no image.
 */
using System;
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
    class LineToLineCheck : WorkerJob  // Line to Line data check
    {
        private int direction;
        private LTLDataCheck settings;

        public LineToLineCheck(LTLDataCheck check, int direction)
            : base("Line to Line data check")
        {
            this.settings = check;
            this.direction = direction;
        }

        public override WorkerJob.CheckOutcome Evaluate(DeviceConnection device, IDeviceBridge bridge)
        {
            TouchDevice kLDevice = device as TouchDevice;

            ImageData j = null;

            if (kLDevice.Acquirer().Acquire((byte)this.settings.NumFrames))
            {
                j = kLDevice.FrameBuffer().GetImage(kLDevice.XStart(), kLDevice.XEnd(), kLDevice.YStart(), kLDevice.YEnd());

                LineProfile j1 = new LineProfile(j);
                int[] cs;
                int[] gateDiff = null;
                if (this.direction == 0)
                {
                    cs = j1.CsAverages();
                }
                else if (this.direction == 1)
                {
                    cs = j1.CdAverages();
                }
                else
                    return new LineToLineResult(kLDevice, this, false, null, "Type is wrong", this.direction);

                bool b1 = true;
                string s1 = "";
                string s2 = "";

                string title = this.direction == 0 ? "CS" : "CD";

                // Entry i of gateDiff belongs to line i + IgnoreStart, which is the index printed
                // in the messages below.
                gateDiff = j1.NeighborDiff(cs, this.settings.IgnoreStart, this.settings.IgnoreEnd);
                // Max and min start from the first entry, so gateDiff must hold at least one
                // value.
                int max = gateDiff[0];
                int min = gateDiff[0];

                for (int i = 0; i < gateDiff.Length; i++)
                {
                    if (gateDiff[i] > max)
                        max = gateDiff[i];
                    if (gateDiff[i] < min)
                        min = gateDiff[i];

                    // In neighbour mode a line fails only when its difference and the next one
                    // both exceed Diff. With Diff 5 and differences 3, 7, 8, 2, only the pair 7,8
                    // fails. The last entry has no successor and is never judged in this mode.
                    if (this.settings.CheckNeighbor == true)
                    {
                        if (i != gateDiff.Length - 1)
                        {
                            if ((gateDiff[i] > this.settings.Diff && gateDiff[i + 1] > this.settings.Diff))
                            {
                                s1 = s1 + title + (i + this.settings.IgnoreStart).ToString() + ":" + gateDiff[i].ToString() + "," + gateDiff[i + 1].ToString() + " ";
                                b1 = false;
                            }
                            else
                            {
                                s2 = s2 + title + (i + this.settings.IgnoreStart).ToString() + ":" + gateDiff[i].ToString() + "," + gateDiff[i + 1].ToString() + " ";
                            }
                        }
                    }
                    else
                    {
                        // Otherwise each difference above Diff fails on its own.
                        if (gateDiff[i] > this.settings.Diff)
                        {
                            s1 = s1 + title + (i + this.settings.IgnoreStart).ToString() + ":" + gateDiff[i].ToString() + " ";
                            b1 = false;
                        }
                        else
                        {
                            s2 = s2 + title + (i + this.settings.IgnoreStart).ToString() + ":" + gateDiff[i].ToString() + " ";
                        }
                    }
                }

                // Only the passing text carries the max/min summary; diffSummary gets it
                // separately, so it is available for failures too.
                s2 += string.Format("Diff(max, min) = ({0}, {1})", max, min);

                // Orientation follows the analysis, so the line indices in the messages refer to
                // the frame as acquired.
                j.Orient(kLDevice.MirrorX(), kLDevice.MirrorY(), kLDevice.SwapXY());

                LineToLineResult q;
                // A failing result shows only the failing entries; a passing one shows the passing
                // entries and the summary.
                if (!b1)
                {
                    q = new LineToLineResult(kLDevice, this, b1, j, s1, this.direction);
                }
                else
                {
                    q = new LineToLineResult(kLDevice, this, b1, j, s2, this.direction);
                }

                q.diffSummary += string.Format("Diff(max, min) = ({0}, {1})", max, min);

                return q;
            }
            else
            {
                return new LineToLineResult(kLDevice, this, false, null, "Image Acquired FAIL", this.direction);
            }
        }

        public class LineToLineResult : WorkerJob.CheckOutcome, IChannelResult
        {
            public NeighborDiffTestBase settings;
            public bool HasImage() { return this.settings.DumpImage; }
            public int direction;

            private ImageData imageData;

            public string failMessage = "";
            public string diffSummary = "";

            public ImageData ImageData() { return this.imageData; }
            protected void SetImageData(ImageData image) { this.imageData = image; }

            public LineToLineResult(TouchDevice device, LineToLineCheck check, bool passed, ImageData image, string message, int direction)
                : base(check.Name(), device, passed, TestCategory.Image, false, message)
            {
                base.SetDevice(device);

                this.settings = check.settings;

                this.SetImageData(image);

                this.failMessage = message;
                this.direction = direction;
            }

            public override string ToText(int level)
            {
                // Level 0 returns just the max/min summary, without title or status.
                if (level == 0)
                {
                    return this.diffSummary;
                }

                StringBuilder retStr = new StringBuilder();

                retStr.AppendLine("# " + Title());
                retStr.Append(Passed() ? "Pass" : "Fail");
                // The message follows Pass as well as Fail, because a passing result holds the
                // passing entries and the summary.
                if (level >= 1)
                {
                    retStr.Append(": ");
                    retStr.Append(this.failMessage);
                    retStr.AppendLine();
                }
                if (this.ImageData() != null && this.HasImage())
                {
                    retStr.AppendLine("## image");
                    retStr.Append(ImageData().Dump());
                }
                retStr.AppendLine();

                return retStr.ToString();
            }
            public override string FullReport()
            {
                return ToText(2);
            }
        }
    }
}
