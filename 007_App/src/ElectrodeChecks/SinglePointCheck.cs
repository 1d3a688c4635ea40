/*
 * Checks the horizontal and vertical pixel differences of a captured, oriented frame against
 * per-region threshold pairs. Evaluate creates the shared result first, because CheckHorizontal
 * and CheckVertical read thresholds from result.settings and write region failures into
 * result.messages and its pass flag. Both directions always run, so every failing region is
 * recorded, and the verdict is then set once more from the combined flag. After the checks the
 * result also stores the frame and freshly computed horizontal and vertical difference images,
 * which ToText dumps as comma-separated rows at level 1 and above.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using DataChecks;
using ChannelProfiles;
using Capture;
using CheckFramework;
using Control;

namespace ElectrodeChecks
{
    class SinglePointCheck : WorkerJob  // Single Point test
    {
        /// <summary>
        /// Set by Evaluate before the checks run; the check methods read and write it, so they
        /// depend on Evaluate having created it.
        /// </summary>
        private SinglePointCheck.SinglePointResult result;
        private SinglePointTest settings;

        public SinglePointCheck(SinglePointTest check)
            : base("Single Point test")
        {
            this.settings = check;
        }

        public override WorkerJob.CheckOutcome Evaluate(DeviceConnection device, IDeviceBridge bridge)
        {
            TouchDevice kLdevice = device as TouchDevice;

            ImageData j = null;
            bool b1 = true;

            // Created as failing with no image, so the checks below have a result to write into.
            result = new SinglePointResult(kLdevice, this, j, false);

            if (kLdevice.Acquirer().Acquire((byte)this.settings.GetSampleCount()))
            {
                j = kLdevice.FrameBuffer().GetImage(kLdevice.XStart(), kLdevice.XEnd(), kLdevice.YStart(), kLdevice.YEnd());
                // Orientation comes before the checks, so top, bottom, left and right refer to the
                // oriented frame.
                j.Orient(kLdevice.MirrorX(), kLdevice.MirrorY(), kLdevice.SwapXY());

                if (!this.CheckHorizontal(j, this.settings.GetCalibrated())) // horizontal
                {
                    this.result.SetPassed(false);
                    b1 = false;
                }
                // Not chained with else, so vertical failures are recorded even after a horizontal
                // failure.
                if (!this.CheckVertical(j, this.settings.GetCalibrated())) // vertical
                {
                    this.result.SetPassed(false);
                    b1 = false;
                }

                if (b1 == true)
                {
                    this.result.SetPassed(true);
                }
                else
                {
                    this.result.SetPassed(false);
                }
            }
            else
            {
                b1 = false;
            }
            // Acquisition failure leaves j null and fails the test, and the difference profiles
            // are only built from a captured frame.
            this.result.imageData = j;
            // The stored profiles are recomputed from the oriented frame rather than reused from
            // the checks.
            this.result.horizontalDiff = j != null ? SelectProfile("Hor", j) : null;
            this.result.verticalDiff = j != null ? SelectProfile("Ver", j) : null;

            // This is the final verdict. It overrides any pass flag the checks set and is false
            // when acquisition failed.
            this.result.SetPassed(b1);

            return this.result;
        }

        /// <summary>
        /// Runs five region checks on DiffH of the image. Each uses a threshold pair from settings
        /// 01–10 and adds a tag such as HorIn to messages on failure. Rectangles are x, y, width,
        /// height in diff-image coordinates.
        /// </summary>
        public bool CheckHorizontal(ImageData image, bool fourEdge)
        {
            bool b1 = true;
            string s1 = "";

            // The interior region drops the one-pixel border: for a 10×8 diff image it covers x
            // 1–8 and y 1–6. The top and bottom rows skip the two corner columns.
            ImageData j = ImageTools.DiffH(image);  // diffH

            //Spec H In
            if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold01(), this.result.settings.GetThreshold02(), new Rectangle(1, 1, j.Width() - 2, j.Height() - 2), ref s1))
            {
                this.result.SetPassed(false);
                b1 = false;
                this.result.messages += "HorIn " + s1;
            }

            //Spec H Top
            if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold03(), this.result.settings.GetThreshold04(), new Rectangle(1, 0, j.Width() - 2, 1), ref s1))
            {
                this.result.SetPassed(false);
                b1 = false;
                this.result.messages += "HorTop " + s1;
            }

            //Spec H Bottom
            if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold05(), this.result.settings.GetThreshold06(), new Rectangle(1, j.Height() - 1, j.Width() - 2, 1), ref s1))
            {
                this.result.SetPassed(false);
                b1 = false;
                this.result.messages += "HorBtm " + s1;
            }

            // With four edges the left and right columns also skip the corners, which leaves the
            // four corner pixels unchecked. Otherwise the columns span the full height, and the
            // corners are judged by the left and right thresholds.
            if (fourEdge) // 4 Edge
            {
                //Spec H Left
                if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold07(), this.result.settings.GetThreshold08(), new Rectangle(0, 1, 1, j.Height() - 2), ref s1))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                    this.result.messages += "HorLf " + s1;
                }

                //Spec H Right
                if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold09(), this.result.settings.GetThreshold10(), new Rectangle(j.Width() - 1, 1, 1, j.Height() - 2), ref s1))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                    this.result.messages += "HorRt " + s1;
                }
            }
            else
            {
                //Spec H Left
                if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold07(), this.result.settings.GetThreshold08(), new Rectangle(0, 0, 1, j.Height()), ref s1))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                    this.result.messages += "HorLf " + s1;
                }

                //Spec H Right
                if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold09(), this.result.settings.GetThreshold10(), new Rectangle(j.Width() - 1, 0, 1, j.Height()), ref s1))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                    this.result.messages += "HorRt " + s1;
                }
            }
            // False if any region failed; every region is checked regardless.
            return b1;
        }
        /// <summary>
        /// Mirrors CheckHorizontal on DiffV of the image with thresholds 11–20 and Ver tags; the
        /// regions and the four-edge rule are the same.
        /// </summary>
        public bool CheckVertical(ImageData image, bool fourEdge)
        {
            bool b1 = true;
            string s1 = "";

            ImageData j = ImageTools.DiffV(image); // diffV

            //Spec V In
            if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold11(), this.result.settings.GetThreshold12(), new Rectangle(1, 1, j.Width() - 2, j.Height() - 2), ref s1))
            {
                this.result.SetPassed(false);
                b1 = false;
                this.result.messages += "VerIn " + s1;
            }

            //Spec V Top
            if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold13(), this.result.settings.GetThreshold14(), new Rectangle(1, 0, j.Width() - 2, 1), ref s1))
            {
                this.result.SetPassed(false);
                b1 = false;
                this.result.messages += "VerTop " + s1;
            }

            //Spec V Bottom
            if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold15(), this.result.settings.GetThreshold16(), new Rectangle(1, j.Height() - 1, j.Width() - 2, 1), ref s1))
            {
                this.result.SetPassed(false);
                b1 = false;
                this.result.messages += "VerBtm " + s1;
            }

            if (fourEdge) // 4 edge
            {
                //Spec V Left
                if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold17(), this.result.settings.GetThreshold18(), new Rectangle(0, 1, 1, j.Height() - 2), ref s1))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                    this.result.messages += "VerLf " + s1;
                }

                //Spec V Right
                if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold19(), this.result.settings.GetThreshold20(), new Rectangle(j.Width() - 1, 1, 1, j.Height() - 2), ref s1))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                    this.result.messages += "VerRt " + s1;
                }
            }
            else
            {
                //Spec V Left
                if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold17(), this.result.settings.GetThreshold18(), new Rectangle(0, 0, 1, j.Height()), ref s1))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                    this.result.messages += "VerLf " + s1;
                }

                //Spec V Right
                if (!ImageTools.CheckRange(j, this.result.settings.GetThreshold19(), this.result.settings.GetThreshold20(), new Rectangle(j.Width() - 1, 0, 1, j.Height()), ref s1))
                {
                    this.result.SetPassed(false);
                    b1 = false;
                    this.result.messages += "VerRt " + s1;
                }
            }
            return b1;
        }
        /// <summary>
        /// Maps Hor, Ver and HV to the matching difference image; any other name gives null. HV is
        /// DiffCross applied to DiffH.
        /// </summary>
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

        public class SinglePointResult : WorkerJob.CheckOutcome
        {
            /// <summary>
            /// Holds the check's settings; the check methods read their thresholds through it.
            /// </summary>
            public SinglePointTest settings;
            public ImageData imageData;
            public ImageData horizontalDiff;
            public ImageData verticalDiff;

            /// <summary>
            /// Public wrapper so the check can change the verdict after construction.
            /// </summary>
            public void SetPassed(bool passed) { base.SetPassed(passed); }

            /// <summary>
            /// Empty until FullReport runs, so level-0 text is only these line breaks.
            /// </summary>
            public string pendingLineBreaks = "";
            public string messages = "";

            public SinglePointResult(TouchDevice device, SinglePointCheck check, ImageData image, bool passed)
                : base(check.Name(), device, passed, TestCategory.Diff, false, "")
            {
                base.SetDevice(device);

                base.SetPassed(passed);
                this.settings = check.settings;
                this.imageData = image;
            }

            /// <summary>
            /// Level 0 gives only the pending line breaks, level 1 and up add the diff dumps, and
            /// every level ends with a blank line.
            /// </summary>
            public override string ToText(int level)
            {
                StringBuilder retStr = new StringBuilder();

                if (level == 0)
                {
                    retStr.Append(pendingLineBreaks);
                }
                // Both difference images must exist, which happens only after a successful
                // acquisition.
                if (level >= 1 && this.horizontalDiff != null && this.verticalDiff != null)
                {
                    retStr.AppendLine("\r\n# DiffH");
                    // One output line per row, with values by column, each followed by a comma, so
                    // every row ends with a trailing comma.
                    for (int ii = 0; ii < this.horizontalDiff.Height(); ii++)
                    {
                        for (int jj = 0; jj < this.horizontalDiff.Width(); jj++)
                        {

                            retStr.Append(this.horizontalDiff.Value(jj, ii).ToString() + ",");
                        }

                        retStr.AppendLine();
                    }

                    retStr.AppendLine("\r\n# DiffV");
                    for (int ii = 0; ii < this.verticalDiff.Height(); ii++)
                    {
                        for (int jj = 0; jj < this.verticalDiff.Width(); jj++)
                        {

                            retStr.Append(this.verticalDiff.Value(jj, ii).ToString() + ",");
                        }

                        retStr.AppendLine();
                    }
                    retStr.AppendLine();
                }

                retStr.AppendLine();
                return retStr.ToString();
            }

            /// <summary>
            /// Changes state on each call: pendingLineBreaks gains one CRLF, and its whole content
            /// is then appended to messages. A first call therefore adds one line break, and a
            /// second call adds two more.
            /// </summary>
            public override string FullReport()
            {
                this.pendingLineBreaks += "\r\n";
                this.messages += this.pendingLineBreaks;
                return messages;
            }
        }
    }
}
