/*
 * Looks for small clusters of strong change in a captured frame. Evaluate acquires and orients the
 * frame. CheckUniformity takes the cross difference of its horizontal difference and, around each
 * pixel above MinPixels, sums the above-threshold pixels in a square window. A sum over MaxPixels
 * fails the test and is logged in result.messages. The result is created before the check because
 * CheckUniformity writes into it, and it keeps the frame and the same cross-difference image for
 * the text report.
 */
using System.Linq;
using System.Text;

using System.Windows.Forms;
using System.Drawing.Imaging;

using DataChecks;
using ChannelProfiles;
using Capture;
using CheckFramework;
using Control;

namespace ElectrodeChecks
{
    class SmallAreaUniformityCheck : WorkerJob  // Small Area Uniformity Check 
    {
        private SmallAreaUniformityCheck.SmallAreaUniformityResult result;
        private SmallAreaTest settings;

        public SmallAreaUniformityCheck(SmallAreaTest check)
            : base("Small Area Uniformity Check")
        {
            this.settings = check;
        }

        public override WorkerJob.CheckOutcome Evaluate(DeviceConnection device, IDeviceBridge bridge)
        {
            TouchDevice kLdevice = device as TouchDevice;
            ImageData j = null;
            bool b1 = true;

            result = new SmallAreaUniformityCheck.SmallAreaUniformityResult(kLdevice, this, j, false);

            // On failed acquisition the result is returned at once, failing, with no frame or diff
            // image.
            if (kLdevice.Acquirer().Acquire((byte)this.settings.Settings()))
            {
                j = kLdevice.FrameBuffer().GetImage(kLdevice.XStart(), kLdevice.XEnd(), kLdevice.YStart(), kLdevice.YEnd());
                j.Orient(kLdevice.MirrorX(), kLdevice.MirrorY(), kLdevice.SwapXY());
                if (!this.CheckUniformity(j))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                }
            }
            else
            {
                this.result.SetPassed(false);
                return this.result;
            }
            // Runs only after a successful acquisition.
            this.result.imageData = j;
            // The stored diff image is computed from the same oriented frame that CheckUniformity
            // ran on.
            this.result.diffImage = SelectProfile("HV", j);

            this.result.SetPassed(b1);

            return this.result;
        }

        public ImageData SelectProfile(string name, ImageData image)
        {
            if (name == "Hor")
                return ImageTools.DiffH(image);
            if (name == "Ver")
                return ImageTools.DiffV(image);
            if (name == "HV")
                return ImageTools.DiffCross(ImageTools.DiffH(image));
            return null;
        }

        public bool CheckUniformity(ImageData image)
        {
            bool b1 = true; // pass or fail
            ImageData j = null;

            j = ImageTools.DiffCross(ImageTools.DiffH(image));   // diffHV

            string s1 = "";
            // Window side length: step 1 gives a 3×3 window, step 2 a 5×5 window.
            int gateNum = settings.GetStep() * 2 + 1;
            // Half-width of the window; negative values are clamped to 0 below.
            int gateEdge = settings.GetStep();

            for (int ii = 0; ii < j.Height(); ii++) // height
            {
                for (int jj = 0; jj < j.Width(); jj++)  // width
                {
                    if (j.Value(jj, ii) > settings.GetMinPixels())
                    {
                        string ss = "[" + jj.ToString() + "," + ii.ToString() + "]"
                             + "=" + j.Value(jj, ii).ToString() + ", ";

                        float sum = 0;

                        if (gateEdge < 0)
                            gateEdge = 0;

                        int sy;
                        // Windows near an edge are shifted inward, not cropped. With step 1, a
                        // pixel on row 0 uses rows 0–2, and one on the last row uses the last
                        // three rows.
                        if ((ii - gateEdge) < 0)
                            sy = 0;
                        else if ((ii + gateEdge) > (j.Height() - 1))
                            sy = j.Height() - gateNum;
                        else
                            sy = ii - gateEdge;

                        int sx;
                        if ((jj - gateEdge) < 0)
                            sx = 0;
                        else if ((jj + gateEdge) > (j.Width() - 1))
                            sx = j.Width() - gateNum;
                        else
                            sx = jj - gateEdge;

                        for (int hh = sy; hh < sy + gateNum; hh++)
                        {
                            for (int kk = sx; kk < sx + gateNum; kk++)
                            {
                                // Only pixels above MinPixels contribute, so weak values inside
                                // the window do not add to the sum.
                                if (j.Value(kk, hh) > settings.GetMinPixels())
                                {
                                    sum = sum + (j.Value(kk, hh));
                                }
                            }
                        }

                        // Example: with MinPixels 10 and MaxPixels 50, a 3×3 window whose values
                        // above threshold are 20, 25 and 12 sums to 57 and fails.
                        if (sum > settings.GetMaxPixels())
                        {
                            b1 = false;
                            // Each failing centre is logged as [x,y]=value with its window sum, so
                            // overlapping windows around one cluster can log several centres.
                            s1 = s1 + ss + string.Format("sum= {0}; ", sum);
                        }
                    }
                }
            }
            // Messages are added only for failures.
            if (b1 == false && s1.Length > 0)
            {
                result.messages += " DIffHV: " + s1;
            }
            return b1;
        }

        /// <summary>
        /// The check fills in the public fields: messages through CheckUniformity, and imageData
        /// and diffImage through Evaluate.
        /// </summary>
        public class SmallAreaUniformityResult : WorkerJob.CheckOutcome 
        {
            public SmallAreaTest settings;
            public void SetPassed(bool passed) { base.SetPassed(passed); }
            public ImageData imageData;
            public ImageData diffImage;

            public string messages = "";
            public string output = "";

            public SmallAreaUniformityResult(TouchDevice device, SmallAreaUniformityCheck check, ImageData image, bool passed)
                : base(check.Name(), device, passed, TestCategory.Diff, false, "")
            {
                base.SetDevice(device);

                base.SetPassed(passed);
                this.settings = check.settings;
                this.imageData = image;
            }

            /// <summary>
            /// Level 0 gives the failure text; higher levels dump the diff image row by row, with a
            /// trailing comma after each value.
            /// </summary>
            public override string ToText(int level)
            {
                StringBuilder retStr = new StringBuilder();

                if (level == 0)
                {
                    retStr.Append(messages);
                }
                if (level >= 1 && this.diffImage != null)
                {
                    retStr.AppendLine("\r\n# DiffHV");
                    for (int ii = 0; ii < this.diffImage.Height(); ii++)
                    {
                        for (int jj = 0; jj < this.diffImage.Width(); jj++)
                        {

                            retStr.Append(this.diffImage.Value(jj, ii).ToString() + ",");
                        }

                        retStr.AppendLine();
                    }
                    retStr.AppendLine();
                }

                retStr.AppendLine();
                return retStr.ToString();
            }

            /// <summary>
            /// Stores and returns the messages with a final line break; repeated calls give the
            /// same text.
            /// </summary>
            public override string FullReport()
            {
                output = messages + "\r\n";
                return output;
            }
        }
    }
}
