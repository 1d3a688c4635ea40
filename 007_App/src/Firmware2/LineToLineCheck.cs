/*
 * Checks the differences between neighbouring lines of a raw frame, for either the CS or the CD
 * direction. Execute reads a raw image over the device's Cs and Cd bounds and takes the per-line
 * data for the chosen type from an ImageProfile. It then gets the deltas between lines with the
 * ignored ends removed and fails any line whose delta exceeds the limit. LineToLineResult stores
 * the message as failureText, the largest and smallest deltas in detailText, and the image for an
 * optional dump.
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
    /// Line to Line data check
    /// </summary>
    internal class LineToLineCheck : IMapView
    {
        /// <summary>
        /// attr _type
        /// </summary>
        private int _type;

        /// <summary>
        /// attr Param
        /// </summary>
        private LtlDataCheck Param;

        /// <summary>
        /// Initializes a new instance of the <see cref="LineToLineCheck" /> class
        /// </summary>
        /// <param name="param">param</param>
        /// <param name="type">type</param>
        public LineToLineCheck(LtlDataCheck param, int type)
            : base("Line to Line data check")
        {
            // Type 0 checks CS lines and type 1 checks CD lines; any other value fails at run time
            // with "Type is wrong".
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

            // numFrames is passed as the imaging option byte; if the device rejects it, the item
            // fails without an image.
            if (device.Command().IsSupportSetImagingOption((byte)this.Param.numFrames))
            {
                image = device.DeviceSetting().getRawImage(device.CsStart(), device.CsEnd(), device.CdStart(), device.CdEnd());
                ImageProfile a = new ImageProfile(image);
                bool result = true;
                string ret_str = "";
                string pass_str = "";
                string pixel_idx;
                int[] data;
                int[] deltas;

                if (this._type == 0)
                {
                    data = a.GetCsData();
                    pixel_idx = "CS";
                }
                else if (this._type == 1)
                {
                    data = a.GetCdData();
                    pixel_idx = "CD";
                }
                else
                {
                    return new LineToLineResult(device, this, false, null, "Type is wrong", this._type);
                }
                LineToLineResult ret;
                // The deltas start after the ignoreStart lines, so delta index i is reported as
                // line i + ignoreStart; with ignoreStart 2 the first entry is labelled "CS2".
                deltas = a.GetDelta(data, this.Param.ignoreStart, this.Param.ignoreEnd);

                // Both extremes start from the first delta, so GetDelta must return at least one
                // value.
                int maxvalue = deltas[0];
                int minvalue = deltas[0];

                for (int i = 0; i < deltas.Length; i++)
                {
                    if (deltas[i] > maxvalue)
                    {
                        maxvalue = deltas[i];
                    }

                    if (deltas[i] < minvalue)
                    {
                        minvalue = deltas[i];
                    }

                    // In neighbour mode a line fails only when it and the next line both exceed
                    // diff. The last delta has no neighbour and is skipped, but it still counts
                    // toward the max and min. With diff 10, the deltas 12, 15, 3 fail at index 0
                    // (12 and 15) and pass at index 1 (15 and 3).
                    if (this.Param.checkNeighbor == true)
                    {
                        if (i != (deltas.Length - 1))
                        {
                            if (deltas[i] > this.Param.diff && deltas[i + 1] > this.Param.diff)
                            {
                                ret_str += pixel_idx + (i + this.Param.ignoreStart).ToString() + ":" + deltas[i].ToString() + "," + deltas[i + 1].ToString() + " ";
                                result = false;
                            }
                            else
                            {
                                pass_str += pixel_idx + (i + this.Param.ignoreStart).ToString() + ":" + deltas[i].ToString() + "," + deltas[i + 1].ToString() + " ";
                            }
                        }
                    }
                    else
                    {
                        // Without neighbour mode each delta is compared on its own, and a delta
                        // equal to diff passes.
                        if (deltas[i] > this.Param.diff)
                        {
                            ret_str += pixel_idx + (i + this.Param.ignoreStart).ToString() + ":" + deltas[i].ToString() + " ";
                            result = false;
                        }
                        else
                        {
                            pass_str += pixel_idx + (i + this.Param.ignoreStart).ToString() + ":" + deltas[i].ToString() + " ";
                        }
                    }
                }
                // pass_str lists every passing line and ends with the extremes. Depending on the
                // verdict, either it or ret_str becomes the message.
                pass_str += "Diff(max, min) = " + "(" + maxvalue.ToString() + ", " + minvalue.ToString() + ")";
                // The image gets the device orientation and axis swap before it goes into the
                // result.
                image.check_image(device.OrientationX(), device.OrientationY(), device.SwapXY());

                if (result == false)
                {
                    ret = new LineToLineResult(device, this, result, image, ret_str, this._type);
                }
                else
                {
                    ret = new LineToLineResult(device, this, result, image, pass_str, this._type);
                }
                // detailText holds only the extremes, and BuildReport mode 0 returns exactly this.
                ret.detailText += "Diff(max, min) = " + "(" + maxvalue.ToString() + ", " + minvalue.ToString() + ")";
                return ret;
            }
            else
            {
                return new LineToLineResult(device, this, false, null, "Image Acquired FAIL", this._type);
            }
        }

        /// <summary>
        /// LineToLineResult
        /// </summary>
        public class LineToLineResult : IMapView.TestOutcome, IImageResult
        {
            /// <summary>
            /// attr settings
            /// </summary>
            public NeighborCheck settings;

            /// <summary>
            /// attr kind
            /// </summary>
            public int kind;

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
            /// attr detailText
            /// </summary>
            public string detailText = "";

            /// <summary>
            /// Initializes a new instance of the <see cref="LineToLineResult" /> class
            /// </summary>
            /// <param name="window">window</param>
            /// <param name="item">item</param>
            /// <param name="result">result</param>
            /// <param name="image">image</param>
            /// <param name="message">message</param>
            /// <param name="type">type</param>
            public LineToLineResult(PenDevice window, LineToLineCheck item, bool result, FrameImage image, string message, int type)
                : base(item.GetName(), window, result, TestKinds.Image, false, message)
            {
                // failureText keeps the message, which on success is the list of passing lines.
                this.SetImgChannelOffset((DeviceLink)window);
                this.settings = item.Param;
                this.SetImage(image);
                this.failureText = message;
                this.kind = type;
            }

            /// <summary>
            /// Builds the report text
            /// </summary>
            /// <param name="mode">The mode<see cref="int"/></param>
            /// <returns>The <see cref="string"/></returns>
            public override string BuildReport(int mode)
            {
                // Mode 0 gives just the extremes. Mode 1 or more gives the title, the verdict, the
                // message and an optional image dump.
                if (mode == 0)
                {
                    return this.detailText;
                }
                else
                {
                    StringBuilder buf = new StringBuilder();

                    // Item
                    buf.AppendLine("# " + ((ReportEntry.TestResult)this).GetTitle());

                    // Result
                    buf.Append(this.IsPass() ? "Pass" : "Fail");
                    if (mode >= 1)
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
            }

            /// <summary>
            /// Builds the summary text
            /// </summary>
            /// <returns>The <see cref="string"/></returns>
            public override string Summary()
            {
                return this.BuildReport(2);
            }
        }
    }
}
