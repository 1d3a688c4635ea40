/*
 * Compares the column-average profile at the two ends of a captured frame and reports pass or fail
 * with a message. Evaluate acquires the configured number of frames, crops the device's window,
 * builds a LineProfile and checks the edge difference against the Diff limit. It then orients the
 * image and wraps everything in an EdgeToEdgeResult. Only direction 0 is handled; other directions
 * and failed acquisitions return a failed result with no image. The result reads the check's
 * settings to decide whether its text includes an image dump.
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
    class EdgeToEdgeCheck : WorkerJob // Edge to edge data check
    {
        /// <summary>
        /// Only 0 is accepted by Evaluate; any other value yields the "Type is wrong" result.
        /// </summary>
        private int direction;
        private E2EDataCheck settings;

        public EdgeToEdgeCheck(E2EDataCheck check, int direction)
            : base("Edge to edge data check")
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

                bool b1 = true;
                string s1 = "";
                string s2 = "";

                if (this.direction == 0)
                {
                    cs = j1.CsAverages();
                    s2 = "";
                }
                else
                    return new EdgeToEdgeResult(kLDevice, this, false, null, "Type is wrong", this.direction);

                // An index outside the profile, from IgnoreStart or IgnoreEnd too large for cs,
                // lands in the catch below and fails with "Parameter error !".
                try
                {
                    if (this.settings.Method == 0) // 1CS
                    {
                        // Method 0 compares single entries: for 20 averages with IgnoreStart 1 and
                        // IgnoreEnd 1, these are indices 1 and 18.
                        int edgeDiff = Math.Abs(cs[this.settings.IgnoreStart] - cs[cs.Length - this.settings.IgnoreEnd - 1]);

                        if (edgeDiff > this.settings.Diff)
                        {
                            s1 = s1 + s2 + "1 CS diff: " + edgeDiff.ToString();
                            b1 = false;
                        }
                        else
                        {
                            s1 = s1 + s2 + "1 CS diff: " + edgeDiff.ToString() + ", Left Avg: " + cs[this.settings.IgnoreStart].ToString()
                                + ", Right Avg: " + cs[cs.Length - this.settings.IgnoreEnd - 1].ToString();
                        }
                    }
                    else
                    {
                        // Other methods average four entries at each end. With 20 averages and
                        // both ignores set to 1, left uses indices 1–4 and right uses 15–18.
                        // Integer division truncates, so 10, 11, 12, 13 gives 11.
                        int index = this.settings.IgnoreStart;
                        int Left = cs[index] + cs[index + 1] + cs[index + 2] + cs[index + 3];
                        Left /= 4;

                        index = cs.Length - this.settings.IgnoreEnd - 4;
                        int Right = cs[index] + cs[index + 1] + cs[index + 2] + cs[index + 3];
                        Right /= 4;

                        int diff = Math.Abs(Left - Right);

                        if (diff > this.settings.Diff)
                        {
                            s1 = s1 + s2 + "4 CS diff value: " + diff.ToString();
                            b1 = false;
                        }
                        else
                        {
                            s1 = s1 + s2 + " 4 CS diff value: " + diff.ToString() + ", Left Avg: " + Left.ToString()
                                + ", Right Avg: " + Right.ToString();
                        }
                    }
                }
                catch
                {
                    s1 += "Parameter error !";
                    b1 = false;
                }
                // Orienting runs after the comparison, so the averages come from the frame as
                // acquired and only the stored image is mirrored or swapped.
                j.Orient(kLDevice.MirrorX(), kLDevice.MirrorY(), kLDevice.SwapXY());

                return new EdgeToEdgeResult(kLDevice, this, b1, j, s1, this.direction);
            }
            else
            {
                return new EdgeToEdgeResult(kLDevice, this, false, null, "Image Acquired FAIL", this.direction);
            }
        }

        public class EdgeToEdgeResult : WorkerJob.CheckOutcome, IChannelResult
        {
            public DiffTestBase settings;
            public bool HasImage() { return this.settings.DumpImage; }
            public int direction;

            private ImageData imageData;

            public string failMessage = "";

            public ImageData ImageData() { return this.imageData; }
            protected void SetImageData(ImageData image) { this.imageData = image; }

            public EdgeToEdgeResult(TouchDevice device, EdgeToEdgeCheck check, bool passed, ImageData image, string message, int direction)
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
                StringBuilder retStr = new StringBuilder();

                retStr.AppendLine("# " + Title());
                retStr.Append(Passed() ? "Pass" : "Fail");
                // A passing result prints only Pass; the message is added only for failures at
                // level 1 or above.
                if (level >= 1 && Passed() == false)
                {
                    retStr.Append(": ");
                    retStr.Append(this.failMessage);
                    retStr.AppendLine();
                }
                // Dumping also needs DumpImage set in the check's settings; the failure paths
                // store no image.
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
