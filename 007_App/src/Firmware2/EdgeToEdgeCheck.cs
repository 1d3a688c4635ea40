/*
 * Compares the left and right ends of a frame's CS line data and fails when they differ by more
 * than a limit. Execute reads a raw image over the device's Cs and Cd bounds and takes the CS data
 * from an ImageProfile. It skips ignoreStart lines at the left and ignoreEnd lines at the right.
 * It then compares either one line from each end or the averages of four lines from each end.
 * EdgeToEdgeResult stores the message, the image and the type, and prints the message only for a
 * failed item.
 */
namespace Firmware2
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using ConfigFiles;
    using Inspection.Tests;
    using System;
    using System.Text;

    /// <summary>
    /// Edge to edge data check
    /// </summary>
    internal class EdgeToEdgeCheck : IMapView
    {
        /// <summary>
        /// attr _type
        /// </summary>
        private int _type;

        /// <summary>
        /// attr Param
        /// </summary>
        private E2EDataCheck Param;

        /// <summary>
        /// Initializes a new instance of the <see cref="EdgeToEdgeCheck" /> class
        /// </summary>
        /// <param name="param">param</param>
        /// <param name="type">type</param>
        public EdgeToEdgeCheck(E2EDataCheck param, int type)
            : base("Edge to edge data check")
        {
            // Only type 0 is handled; any other type fails with "Type is wrong".
            this.Param = param;
            this._type = type;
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
            FrameImage image = null;

            // numFrames is sent as the imaging option byte; if the device rejects it, the item
            // fails without an image.
            if (device.Command().IsSupportSetImagingOption((byte)this.Param.numFrames))
            {
                image = device.DeviceSetting().getRawImage(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
                ImageProfile a = new ImageProfile(image);
                bool result = true;
                string message = "";
                string message2 = "";
                int[] data;
                if (this._type == 0)
                {
                    data = a.GetCsData();
                    message2 = "";
                }
                else
                {
                    return new EdgeToEdgeResult(device, this, false, null, "Type is wrong", this._type);
                }

                // Ignore counts that push an index outside the data throw
                // IndexOutOfRangeException, which is caught and reported as "Parameter error !".
                try
                {
                    // Method 1 compares single lines: with 20 values, ignoreStart 2 and ignoreEnd
                    // 1, data[2] is compared with data[18].
                    if (this.Param.method == 1)
                    {
                        int diff = Math.Abs(data[this.Param.ignoreStart] - data[data.Length - this.Param.ignoreEnd - 1]);
                        if (diff > this.Param.diff)
                        {
                            message = message + message2 + "1 CS diff: " + diff.ToString();
                            result = false;
                        }
                        else
                        {
                            message = message + message2 + "1 CS diff: " + diff.ToString() + ", Left Avg: " + data[Param.ignoreStart].ToString() + ", Right Avg: " + data[data.Length - Param.ignoreEnd - 1].ToString();
                        }
                    }
                    else
                    {
                        // Any other method averages four lines from each end. With 20 values,
                        // ignoreStart 2 and ignoreEnd 1, the left average covers data[2..5]; the
                        // right one starts at 20 - 1 - 4 = 15 and covers data[15..18].
                        int start = this.Param.ignoreStart;
                        int leftAvg = data[start] + data[start + 1] + data[start + 2] + data[start + 3];
                        // Integer division truncates: a sum of 402 gives an average of 100.
                        leftAvg /= 4;
                        start = data.Length - this.Param.ignoreEnd - 4;
                        int rightAvg = data[start] + data[start + 1] + data[start + 2] + data[start + 3];
                        rightAvg /= 4;
                        // The difference is absolute, so it does not matter which end is higher,
                        // and a difference equal to diff passes.
                        int diff = Math.Abs(leftAvg - rightAvg);
                        if (diff > this.Param.diff)
                        {
                            message = message + message2 + "4 CS diff value: " + diff.ToString();
                            result = false;
                        }
                        else
                        {
                            message = message + message2 + " 4 CS diff value: " + diff.ToString() + ", Left Avg: " + leftAvg.ToString() + ", Right Avg: " + rightAvg.ToString();
                        }
                    }
                }
                catch
                {
                    message += "Parameter error !";
                    result = false;
                }

                // The image gets the device orientation and axis swap before it goes into the
                // result.
                image.check_image(device.OrientationX(), device.OrientationY(), device.SwapXY());
                EdgeToEdgeResult ret = new EdgeToEdgeResult(device, this, result, image, message, this._type);
                return ret;
            }
            else
            {
                return new EdgeToEdgeResult(device, this, false, null, "Image Acquired FAIL", this._type);
            }
        }

        /// <summary>
        /// EdgeToEdgeResult
        /// </summary>
        public class EdgeToEdgeResult : IMapView.TestOutcome, IImageResult
        {
            /// <summary>
            /// attr settings
            /// </summary>
            public DiffCheck settings;

            /// <summary>
            /// attr mode
            /// </summary>
            public int mode;

            /// <summary>
            /// attr image
            /// </summary>
            private FrameImage image;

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
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(FrameImage value)
            {
                this.image = value;
            }

            /// <summary>
            /// Return the save parameter has been set
            /// </summary>
            /// <returns>If the save parameter has been set, return true, otherwise return false</returns>
            [System.Runtime.CompilerServices.SpecialName]
            public bool IsSelected()
            {
                return this.settings.dumpImage;
            }

            /// <summary>
            /// attr failureText
            /// </summary>
            public string failureText = "";

            /// <summary>
            /// Initializes a new instance of the <see cref="EdgeToEdgeResult" /> class
            /// </summary>
            /// <param name="window">window</param>
            /// <param name="item">item</param>
            /// <param name="result">result</param>
            /// <param name="image">image</param>
            /// <param name="message">message</param>
            /// <param name="type">type</param>
            public EdgeToEdgeResult(PenDevice window, EdgeToEdgeCheck item, bool result, FrameImage image, string message, int type)
                : base(item.GetName(), window, result, TestKinds.Image, false, message)
            {
                this.SetImgChannelOffset((DeviceLink)window);
                this.settings = item.Param;
                this.SetImage(image);
                this.failureText = message;
                this.mode = type;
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
                buf.Append(this.IsPass() ? "Pass" : "Fail");
                // The message is printed only for failed items at mode 1 or more.
                if (mode >= 1 && (!this.IsPass()))
                {
                    buf.Append(": ");
                    buf.Append(this.failureText);
                    buf.AppendLine();
                }

                // The error paths store a null image, so the dump needs both an image and the
                // dumpImage setting.
                if (this.GetImage() != null && this.IsSelected())
                {
                    buf.AppendLine("## image");
                    buf.Append(this.GetImage().Dump());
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
                // Summary uses mode 2, so failed items include their message.
                return this.BuildReport(2);
            }
        }
    }
}
