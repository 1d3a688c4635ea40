/*
 * Looks for small clusters of high values in a doubly projected raw frame. Execute reads the raw
 * image, and CheckUniformity builds the sum image with getSumImage followed by getSumHVImage.
 * Around every pixel above the size limit, it adds all above-limit pixels in a square window and
 * fails if that sum exceeds the area limit. SmallAreaResult keeps the image, the projection shown
 * as the DiffHV grid, and the text listing the failing spots.
 */
namespace Firmware2
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using ConfigFiles;
    using Inspection.Tests;
    using System.Text;

    /// <summary>
    /// Small Area Uniformity Check
    /// </summary>
    internal class SmallAreaCheck : IMapView
    {
        /// <summary>
        /// attr result
        /// </summary>
        private SmallAreaResult result;

        /// <summary>
        /// attr Param
        /// </summary>
        private SmallAreaUniformCheck Param;

        /// <summary>
        /// Initializes a new instance of the <see cref="SmallAreaCheck" /> class
        /// </summary>
        /// <param name="param">param</param>
        public SmallAreaCheck(SmallAreaUniformCheck param)
            : base("Small Area Uniformity Check")
        {
            this.Param = param;
        }

        /// <summary>
        /// Run test item
        /// </summary>
        /// <param name="link">The device link<see cref="DeviceLink"/></param>
        /// <param name="host">The control host<see cref="IControlHost"/></param>
        /// <returns>run result</returns>
        public override IMapView.TestOutcome Execute(DeviceLink link, IControlHost host)
        {
            PenDevice device = link as PenDevice;
            FrameImage full_image = null;
            bool cmd_result = true;

            // The result is created before the check so that CheckUniformity can append to
            // result.text.
            this.result = new SmallAreaResult(device, this, full_image, false);

            // GetStrategy is used as the imaging option byte.
            if (device.Command().IsSupportSetImagingOption((byte)this.Param.GetStrategy()))
            {
                full_image = device.DeviceSetting().getRawImage(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
                if (!this.CheckUniformity(full_image))
                {
                    this.result.SetPassed(false);
                    cmd_result = false;
                }
            }
            else
            {
                cmd_result = false;
            }

            // The orientation is applied after the check, so the check sees the image as read;
            // only the stored image and projection are oriented.
            if (full_image != null)
            {
                full_image.check_image(device.OrientationX(), device.OrientationY(), device.SwapXY());
                this.result.image = full_image;
                this.result.diffHV = this.GetProfile("HV", full_image);
            }

            this.result.SetPassed(cmd_result);
            return this.result;
        }

        /// <summary>
        /// Returns the sum image for the given orientation
        /// </summary>
        /// <param name="orien">The orien<see cref="string"/></param>
        /// <param name="raw_image">The raw_image<see cref="FrameImage"/></param>
        /// <returns>The <see cref="FrameImage"/></returns>
        public FrameImage GetProfile(string orien, FrameImage raw_image)
        {
            // The names are matched exactly; any other string gives null.
            if (orien == "Hor")
            {
                return ImageProjector.getSumImage(raw_image);
            }

            if (orien == "Ver")
            {
                return ImageProjector.getSumImageB(raw_image);
            }

            if (orien == "HV")
            {
                return ImageProjector.getSumHVImage(ImageProjector.getSumImage(raw_image));
            }

            return null;
        }

        /// <summary>
        /// The CheckUniformity
        /// </summary>
        /// <param name="full_image">The full_image<see cref="FrameImage"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool CheckUniformity(FrameImage full_image)
        {
            bool result = true;

            FrameImage sum = null;
            sum = ImageProjector.getSumHVImage(ImageProjector.getSumImage(full_image));

            string detail = "";
            // The window side is 2 * repeats + 1 and dis is its half-width: repeats 1 gives a 3 by
            // 3 window with dis 1.
            int filterlen = Param.GetRepeats() * 2 + 1;
            int dis = Param.GetRepeats();
            for (int i = 0; i < sum.Height(); i++)
            {
                for (int j = 0; j < sum.Width(); j++)
                {
                    // Only pixels above the size limit start a window, and inside the window only
                    // pixels above the same limit add to the area.
                    if (sum.getPixel(j, i) > this.Param.GetSize())
                    {
                        string current = "[" + j.ToString() + "," + i.ToString() + "]=" + sum.getPixel(j, i).ToString() + ", ";
                        float area = 0;
                        if (dis < 0)
                        {
                            dis = 0;
                        }

                        int row;

                        // Near an edge the window is shifted inward rather than cut off, so it
                        // keeps its full size when the image is at least that large. On a 5 by 5
                        // sum with a 3 by 3 window, a pixel at row 0 uses rows 0..2, one at row 4
                        // uses rows 2..4, and one at row 2 uses rows 1..3. Columns follow the same
                        // rule.
                        if (i - dis < 0)
                        {
                            row = 0;
                        }
                        else if (i + dis > sum.Height() - 1)
                        {
                            row = sum.Height() - filterlen;
                        }
                        else
                        {
                            row = i - dis;
                        }

                        int col;
                        if (j - dis < 0)
                        {
                            col = 0;
                        }
                        else if (j + dis > sum.Width() - 1)
                        {
                            col = sum.Width() - filterlen;
                        }
                        else
                        {
                            col = j - dis;
                        }

                        for (int m = row; m < row + filterlen; m++)
                        {
                            for (int n = col; n < col + filterlen; n++)
                            {
                                if (sum.getPixel(n, m) > Param.GetSize())
                                {
                                    area += sum.getPixel(n, m);
                                }
                            }
                        }

                        // An area equal to GetLimit passes. Each failing spot adds its
                        // [column,row] position, its value and the window sum to detail.
                        if (area > this.Param.GetLimit())
                        {
                            result = false;
                            detail = detail + current + string.Format("sum= {0}; ", area);
                        }
                    }
                }
            }

            // The " DIffHV: " prefix and the list of spots are added to text only on failure.
            if (!result && detail.Length > 0)
            {
                this.result.text = this.result.text + " DIffHV: " + detail;
            }

            return result;
        }

        /// <summary>
        /// Result of the small area uniformity check
        /// </summary>
        public class SmallAreaResult : IMapView.TestOutcome
        {
            /// <summary>
            /// attr settings
            /// </summary>
            public SmallAreaUniformCheck settings;

            /// <summary>
            /// attr image
            /// </summary>
            public FrameImage image;

            /// <summary>
            /// attr diffHV
            /// </summary>
            public FrameImage diffHV;

            /// <summary>
            /// Sets the pass state
            /// </summary>
            /// <param name="pass">The pass<see cref="bool"/></param>
            public void SetPassed(bool pass)
            {
                base.SetPass(pass);
            }

            /// <summary>
            /// attr text
            /// </summary>
            public string text = "";

            /// <summary>
            /// attr failureText
            /// </summary>
            public string failureText = "";

            /// <summary>
            /// Initializes a new instance of the <see cref="SmallAreaResult" /> class
            /// </summary>
            /// <param name="device">The device<see cref="PenDevice"/></param>
            /// <param name="item">The item<see cref="SmallAreaCheck"/></param>
            /// <param name="image">The image<see cref="FrameImage"/></param>
            /// <param name="result">The result<see cref="bool"/></param>
            public SmallAreaResult(PenDevice device, SmallAreaCheck item, FrameImage image, bool result)
                : base(item.GetName(), device, result, TestKinds.General, false, "")
            {
                this.SetImgChannelOffset((DeviceLink)device);
                base.SetPass(result);
                this.settings = item.Param;
                this.image = image;
            }

            /// <summary>
            /// Builds the report text
            /// </summary>
            /// <param name="mode">The mode<see cref="int"/></param>
            /// <returns>The <see cref="string"/></returns>
            public override string BuildReport(int mode)
            {
                StringBuilder buf = new StringBuilder();
                // Mode 0 gives only text. Mode 1 or more adds the DiffHV grid row by row, with a
                // comma after each value.
                if (mode == 0)
                {
                    buf.Append(this.text);
                }

                if (mode >= 1)
                {
                    buf.AppendLine("\r\n# DiffHV");
                    for (int y = 0; this.diffHV != null && y < this.diffHV.Height(); y++)
                    {
                        for (int x = 0; x < this.diffHV.Width(); x++)
                        {
                            buf.Append(this.diffHV.getPixel(x, y).ToString() + ",");
                        }

                        buf.AppendLine();
                    }

                    buf.AppendLine();
                }

                buf.AppendLine();
                return buf.ToString();
            }

            /// <summary>
            /// Builds the summary text
            /// </summary>
            /// <returns>The <see cref="string"/></returns>
            public override string Summary()
            {
                // Each call appends a line break to text and then appends text to failureText, so
                // both keep growing over repeated calls.
                this.text += "\r\n";
                this.failureText += this.text;
                return this.failureText;
            }
        }
    }
}
