/*
 * Checks the uniformity of two summed projections of a raw frame, region by region, against the
 * stage limits of a SinglePointTest. Execute creates the SinglePointResult first, because both
 * border checks read the limits from its settings and append to its failureText. It then reads the
 * raw image and applies the device orientation. Next it runs CheckHorizontalBorders on the
 * getSumImage projection and CheckVerticalBorders on the getSumImageB projection. Both projections
 * are stored in the result for the report. Each projection is split into an interior, a top row, a
 * bottom row and left and right columns, and each of these five regions has its own stage limits.
 */
namespace Firmware2
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using ConfigFiles;
    using Inspection.Tests;
    using System;
    using System.Drawing;
    using System.Text;

    /// <summary>
    /// Single Point test
    /// </summary>
    internal class SinglePointRunner : IMapView
    {
        /// <summary>
        /// attr result
        /// </summary>
        private SinglePointResult result;

        /// <summary>
        /// attr Param
        /// </summary>
        private SinglePointTest Param;

        /// <summary>
        /// Initializes a new instance of the <see cref="SinglePointRunner" /> class
        /// </summary>
        /// <param name="param">param</param>
        public SinglePointRunner(SinglePointTest param)
            : base("Single Point test")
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

            // The result exists before any check so that the border checks can read
            // result.settings and add to result.failureText.
            this.result = new SinglePointResult(device, this, full_image, false);

            // GetOffset is used as the imaging option byte.
            if (device.Command().IsSupportSetImagingOption((byte)this.Param.GetOffset()))
            {
                full_image = device.DeviceSetting().getRawImage(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
                // The orientation is applied before the checks, so the regions refer to the
                // oriented image.
                full_image.check_image(device.OrientationX(), device.OrientationY(), device.SwapXY());
                // Both border checks always run, so a frame that fails both gets text from both in
                // failureText.
                if (!this.CheckHorizontalBorders(full_image, this.Param.GetIsSecondary()))
                {
                    this.result.SetPassed(false);
                    cmd_result = false;
                }

                if (!this.CheckVerticalBorders(full_image, this.Param.GetIsSecondary()))
                {
                    this.result.SetPassed(false);
                    cmd_result = false;
                }

                if (cmd_result == true)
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
                cmd_result = false;
            }

            this.result.image = full_image;
            // Both projections are stored for the DiffH and DiffV grids of the report.
            if (full_image != null)
            {
                this.result.diffH = this.GetProfile("Hor", full_image);
                this.result.diffV = this.GetProfile("Ver", full_image);
            }

            // This last call sets the final verdict, replacing the ones set inside the checks.
            this.result.SetPassed(cmd_result);
            return this.result;
        }

        /// <summary>
        /// Checks the uniformity of the horizontal sum image
        /// </summary>
        /// <param name="full_image">The full_image<see cref="FrameImage"/></param>
        /// <param name="vertical">The vertical<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool CheckHorizontalBorders(FrameImage full_image, bool vertical)
        {
            // The sum image is checked in five regions. For a 10 by 6 sum, the interior is the 8
            // by 4 block starting at (1, 1), and the top and bottom rows each cover columns 1..8.
            // The corners belong to no region unless the side columns cover them.
            bool result = true;

            string detail = "";
            // The same detail variable is passed by reference to every check in this method and is
            // not cleared between them.
            FrameImage sum = null;
            sum = ImageProjector.getSumImage(full_image);
            // Stage 1 limits the interior, stage 2 the top row and stage 3 the bottom row.
            if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage1Max(), this.result.settings.GetStage1Min(), new System.Drawing.Rectangle(1, 1, sum.Width() - 2, sum.Height() - 2), ref detail))
            {
                // Each failing region lowers the pass state at once and appends a tag such as
                // "HorIn " followed by the detail text.
                this.result.SetPassed(false);
                result = false;
                this.result.failureText = this.result.failureText + "HorIn " + detail;
            }

            if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage2Max(), this.result.settings.GetStage2Min(), new System.Drawing.Rectangle(1, 0, sum.Width() - 2, 1), ref detail))
            {
                this.result.SetPassed(false);
                result = false;
                this.result.failureText = this.result.failureText + "HorTop " + detail;
            }

            if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage3Max(), this.result.settings.GetStage3Min(), new System.Drawing.Rectangle(1, sum.Height() - 1, sum.Width() - 2, 1), ref detail))
            {
                this.result.SetPassed(false);
                result = false;
                this.result.failureText = this.result.failureText + "HorBtm " + detail;
            }

            // With vertical set, the side columns skip the corners and cover rows 1..H-2.
            // Otherwise they run the full height and so include all four corners. Stage 4 limits
            // the left column and stage 5 the right column.
            if (vertical)
            {
                if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage4Max(), this.result.settings.GetStage4Min(), new System.Drawing.Rectangle(0, 1, 1, sum.Height() - 2), ref detail))
                {
                    this.result.SetPassed(false);
                    result = false;
                    this.result.failureText = this.result.failureText + "HorLf " + detail;
                }

                if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage5Max(), this.result.settings.GetStage5Min(), new System.Drawing.Rectangle(sum.Width() - 1, 1, 1, sum.Height() - 2), ref detail))
                {
                    this.result.SetPassed(false);
                    result = false;
                    this.result.failureText = this.result.failureText + "HorRt " + detail;
                }
            }
            else
            {
                if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage4Max(), this.result.settings.GetStage4Min(), new System.Drawing.Rectangle(0, 0, 1, sum.Height()), ref detail))
                {
                    this.result.SetPassed(false);
                    result = false;
                    this.result.failureText = this.result.failureText + "HorLf " + detail;
                }

                if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage5Max(), this.result.settings.GetStage5Min(), new System.Drawing.Rectangle(sum.Width() - 1, 0, 1, sum.Height()), ref detail))
                {
                    this.result.SetPassed(false);
                    result = false;
                    this.result.failureText = this.result.failureText + "HorRt " + detail;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the uniformity of the vertical sum image
        /// </summary>
        /// <param name="full_image">The full_image<see cref="FrameImage"/></param>
        /// <param name="vertical">The vertical<see cref="bool"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public bool CheckVerticalBorders(FrameImage full_image, bool vertical)
        {
            // Uses the same region layout as CheckHorizontalBorders on the getSumImageB
            // projection, with stages 6 to 10: 6 is the interior, 7 the top, 8 the bottom, 9 the
            // left and 10 the right. Its tags start with "Ver".
            bool result = true;
            string detail = "";
            FrameImage sum = null;
            sum = ImageProjector.getSumImageB(full_image);

            if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage6Max(), this.result.settings.GetStage6Min(), new System.Drawing.Rectangle(1, 1, sum.Width() - 2, sum.Height() - 2), ref detail))
            {
                this.result.SetPassed(false);
                result = false;
                this.result.failureText = this.result.failureText + "VerIn " + detail;
            }

            if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage7Max(), this.result.settings.GetStage7Min(), new System.Drawing.Rectangle(1, 0, sum.Width() - 2, 1), ref detail))
            {
                this.result.SetPassed(false);
                result = false;
                this.result.failureText = this.result.failureText + "VerTop " + detail;
            }

            if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage8Max(), this.result.settings.GetStage8Min(), new System.Drawing.Rectangle(1, sum.Height() - 1, sum.Width() - 2, 1), ref detail))
            {
                this.result.SetPassed(false);
                result = false;
                this.result.failureText = this.result.failureText + "VerBtm " + detail;
            }

            // Here too, vertical decides whether the side columns leave out the corners.
            if (vertical)
            {
                if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage9Max(), this.result.settings.GetStage9Min(), new System.Drawing.Rectangle(0, 1, 1, sum.Height() - 2), ref detail))
                {
                    this.result.SetPassed(false);
                    result = false;
                    this.result.failureText = this.result.failureText + "VerLf " + detail;
                }

                if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage10Max(), this.result.settings.GetStage10Min(), new System.Drawing.Rectangle(sum.Width() - 1, 1, 1, sum.Height() - 2), ref detail))
                {
                    this.result.SetPassed(false);
                    result = false;
                    this.result.failureText = this.result.failureText + "VerRt " + detail;
                }
            }
            else
            {
                if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage9Max(), this.result.settings.GetStage9Min(), new System.Drawing.Rectangle(0, 0, 1, sum.Height()), ref detail))
                {
                    this.result.SetPassed(false);
                    result = false;
                    this.result.failureText = this.result.failureText + "VerLf " + detail;
                }

                if (!ImageProjector.CheckUniformity(sum, this.result.settings.GetStage10Max(), this.result.settings.GetStage10Min(), new System.Drawing.Rectangle(sum.Width() - 1, 0, 1, sum.Height()), ref detail))
                {
                    this.result.SetPassed(false);
                    result = false;
                    this.result.failureText = this.result.failureText + "VerRt " + detail;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the sum image for the given orientation
        /// </summary>
        /// <param name="orien">The orien<see cref="string"/></param>
        /// <param name="raw_image">The raw_image<see cref="FrameImage"/></param>
        /// <returns>The <see cref="FrameImage"/></returns>
        public FrameImage GetProfile(string orien, FrameImage raw_image)
        {
            // The orientation names are matched exactly and case-sensitively. "HV" projects the
            // getSumImage result again with getSumHVImage, and any other string gives null.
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
        /// Result of the single point test
        /// </summary>
        public class SinglePointResult : IMapView.TestOutcome
        {
            /// <summary>
            /// attr settings
            /// </summary>
            public SinglePointTest settings;

            /// <summary>
            /// attr image
            /// </summary>
            public FrameImage image;

            /// <summary>
            /// attr diffH
            /// </summary>
            public FrameImage diffH;

            /// <summary>
            /// attr diffV
            /// </summary>
            public FrameImage diffV;

            /// <summary>
            /// Sets the pass state
            /// </summary>
            /// <param name="pass">The pass<see cref="bool"/></param>
            public void SetPassed(bool pass)
            {
                // A public wrapper, so the runner can set the protected pass state.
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
            /// Initializes a new instance of the <see cref="SinglePointResult" /> class
            /// </summary>
            /// <param name="device">The device<see cref="PenDevice"/></param>
            /// <param name="item">The item<see cref="SinglePointRunner"/></param>
            /// <param name="image">The image<see cref="FrameImage"/></param>
            /// <param name="result">The result<see cref="bool"/></param>
            public SinglePointResult(PenDevice device, SinglePointRunner item, FrameImage image, bool result)
                : base(item.GetName(), device, result, TestKinds.General, false, "")
            {
                // The pass state is set again after the base constructor so that it matches
                // result.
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
                // Mode 0 gives only text, and mode 1 or more adds the DiffH and DiffV grids. Every
                // mode ends with an empty line.
                if (mode == 0)
                {
                    buf.Append(this.text);
                }

                if (mode >= 1)
                {
                    buf.AppendLine("\r\n# DiffH");
                    AppendImage(buf, this.diffH);
                    buf.AppendLine("\r\n# DiffV");
                    AppendImage(buf, this.diffV);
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
                // repeated calls keep growing both. On empty text, the first call adds one line
                // break to failureText and the second adds two more.
                this.text += "\r\n";
                this.failureText += this.text;
                return this.failureText;
            }

            /// <summary>
            /// Appends the pixels of an image, one row per line
            /// </summary>
            /// <param name="buf">The buf<see cref="StringBuilder"/></param>
            /// <param name="source">The source<see cref="FrameImage"/></param>
            private static void AppendImage(StringBuilder buf, FrameImage source)
            {
                // Rows are printed one per line with a comma after each pixel, so a row of 3, 4, 5
                // prints as "3,4,5,".
                if (source == null)
                {
                    return;
                }

                for (int y = 0; y < source.Height(); y++)
                {
                    for (int x = 0; x < source.Width(); x++)
                    {
                        buf.Append(source.getPixel(x, y).ToString() + ",");
                    }

                    buf.AppendLine();
                }
            }
        }
    }
}
