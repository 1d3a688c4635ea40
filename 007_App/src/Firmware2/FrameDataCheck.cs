/*
 * Reads a frame from the device and checks its value range and uniformity, as chosen in a
 * FrameImageDataCheck. Execute fetches the image using numFrames and the project layout, takes its
 * statistics, builds a message and a verdict, and wraps them with the image in a FrameDataResult.
 * The result prints the image in its report when dumpImage is set. Its Summary lists each pixel
 * outside the min and max levels.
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
    /// Frame image data check
    /// </summary>
    internal class FrameDataCheck : IMapView
    {
        /// <summary>
        /// attr ParamSet
        /// </summary>
        private FrameImageDataCheck ParamSet;

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameDataCheck" /> class
        /// </summary>
        /// <param name="paramset">paramset</param>
        public FrameDataCheck(FrameImageDataCheck paramset)
            : base("Frame image data check")
        {
            this.ParamSet = paramset;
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
            // Any exception while acquiring or evaluating the frame ends in a failed result with
            // no image and the message "Image Acquired FAIL".
            try
            {
                RecordLayout project = device.GetProject();
                FrameImage mImg = device.getImage((int)this.ParamSet.numFrames, project);
                FrameImage.FrameStatistics stat = mImg.getStatistics();

                string msg = string.Empty;
                bool result = true;
                // The range check assigns the verdict directly. Both bounds are strict, so a
                // maximum equal to maxLevel fails. The trailing ", " separates the range text from
                // the uniformity text that follows.
                if (this.ParamSet.rangeCheck == true)
                {
                    msg = msg + string.Format("Value: {0} ~ {1}", stat.Min(), stat.Max()) + (this.ParamSet.uniformityCheckEnabled ? ", " : "");
                    result = (stat.Max() < this.ParamSet.maxLevel) && (stat.Min() > this.ParamSet.minLevel);
                }

                if (this.ParamSet.uniformityCheckEnabled == true)
                {
                    // A zero maximum would make the ratio below a float division by zero, so it is
                    // reported as an error and fails.
                    if (stat.Max() == 0)
                    {
                        msg += "Uniformity Max Value Error";
                        result = false;
                    }
                    else
                    {
                        // Uniformity is the minimum as a percentage of the maximum: a minimum of
                        // 900 and a maximum of 1000 give 90.0%, which fails when the criterion is
                        // above 90. This check can only lower the verdict set by the range check.
                        float uniformity = 100f * stat.Min() / stat.Max();
                        msg = msg + "Uniformity: " + uniformity.ToString("F1") + "%";
                        if (uniformity < this.ParamSet.uniformityCriteria)
                        {
                            result = false;
                        }
                    }
                }
                // With no check and no dump selected the item has nothing to do. It fails with a
                // message that replaces anything built above.
                if (this.ParamSet.rangeCheck == false && this.ParamSet.uniformityCheckEnabled == false && this.ParamSet.dumpImage == false)
                {
                    msg = "Selection Error";
                    result = false;
                }

                return new FrameDataResult(device, this, result, mImg, msg);
            }
            catch
            {
                return new FrameDataResult(device, this, false, null, "Image Acquired FAIL");
            }
        }

        /// <summary>
        /// FrameDataResult
        /// </summary>
        public class FrameDataResult : IMapView.TestOutcome, IImageResult
        {
            /// <summary>
            /// attr owner
            /// </summary>
            public FrameConfigBase owner;

            /// <summary>
            /// attr image
            /// </summary>
            private FrameImage image;

            /// <summary>
            /// Return test condition is to save image
            /// </summary>
            /// <returns>If it is to save test image, return true, otherwise return false</returns>
            [System.Runtime.CompilerServices.SpecialName]
            public bool IsSelected()
            {
                // Whether the report prints the image comes straight from the dumpImage setting.
                return this.owner.dumpImage;
            }

            /// <summary>
            /// Return the frame index has been saved
            /// </summary>
            /// <returns>return frame index value</returns>
            [System.Runtime.CompilerServices.SpecialName]
            public int GetFrameIndex()
            {
                // numFrames from the settings is reported as the frame index.
                return this.owner.numFrames;
            }

            /// <summary>
            /// Return test image
            /// </summary>
            /// <returns>test image</returns>
            [System.Runtime.CompilerServices.SpecialName]
            public FrameImage GetImage()
            {
                return this.image;
            }

            /// <summary>
            /// Set test image
            /// </summary>
            /// <param name="value">Image instance</param>
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(FrameImage value)
            {
                this.image = value;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="FrameDataResult" /> class
            /// </summary>
            /// <param name="window">The device<see cref="PenDevice"/></param>
            /// <param name="item">The item<see cref="FrameDataCheck"/></param>
            /// <param name="result">The result<see cref="bool"/></param>
            /// <param name="image">The image<see cref="FrameImage"/></param>
            /// <param name="message">The message<see cref="string"/></param>
            public FrameDataResult(PenDevice window, FrameDataCheck item, bool result, FrameImage image, string message)
                : base(item.GetName(), window, result, TestKinds.Image, false, message)
            {
                // The channel offset is taken from the device before the image is stored.
                this.SetImgChannelOffset((DeviceLink)window);
                this.owner = item.ParamSet;
                this.SetImage(image);
            }

            /// <summary>
            /// Builds the report text
            /// </summary>
            /// <param name="mode">The mode<see cref="int"/></param>
            /// <returns>The <see cref="string"/></returns>
            public override string BuildReport(int mode)
            {
                StringBuilder buf = new StringBuilder();
                // Item
                buf.AppendLine("# " + ((ReportEntry.TestResult)this).GetTitle());

                // Result
                buf.AppendLine((this.IsPass() ? "Pass" : "Fail") + " (" + this.GetMessage() + ")");

                // The image dump is appended only when dumpImage is set.
                if (this.IsSelected() && this.GetImage() != null)
                {
                    buf.AppendLine("## image");
                    buf.Append(this.GetImage().Dump());
                }

                buf.AppendLine();
                return buf.ToString();
            }

            /// <summary>
            /// Lists the pixels outside the raw data limits
            /// </summary>
            /// <returns>The generated string.</returns>
            public override string Summary()
            {
                StringBuilder buf = new StringBuilder();
                // p walks rows and l walks columns, so each line reads Pixel[row, column] = value,
                // followed by the broken limit in parentheses. For example, a pixel of 1200
                // against a max level of 1000 prints as "Pixel[3, 7] = 1200(1000)".
                for (int p = 0; this.GetImage() != null && p < this.GetImage().Height(); p++)
                {
                    for (int l = 0; l < this.GetImage().Width(); l++)
                    {
                        float data = this.GetImage().getPixel(l, p);
                        // Values at or above maxLevel or at or below minLevel are listed, as the
                        // strict range check fails them.
                        if (data >= this.owner.maxLevel)
                        {
                            string tmpPix = null;
                            tmpPix = "Pixel[" + p.ToString() + ", " + l.ToString() + "] = " + data.ToString() + "(" + this.owner.maxLevel.ToString() + ")";
                            buf.AppendLine(tmpPix);
                        }

                        if (data <= this.owner.minLevel)
                        {
                            string tmpPix = null;
                            tmpPix = "Pixel[" + p.ToString() + ", " + l.ToString() + "] = " + data.ToString() + "(" + this.owner.minLevel.ToString() + ")";
                            buf.AppendLine(tmpPix);
                        }
                    }
                }

                return buf.ToString();
            }
        }
    }
}
