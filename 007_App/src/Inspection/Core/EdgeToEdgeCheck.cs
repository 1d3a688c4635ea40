/*
 * Compares the two ends of a per-line profile from one captured frame and fails when they differ
 * by more than spec.Diff. A frame is grabbed only when the device call keyed by spec.NumFrames returns
 * true. The profile comes from hist.ColumnMeans() of an ImageProfile, and only type 0 is accepted. spec.Method
 * chooses between comparing one entry at each end and comparing four-entry averages. Any bad index
 * lands in the catch as a parameter error. The nested result keeps the spec, the frame and the
 * type code, and shows the detail in reports only on failure.
 */
using System;
using System.Text;
using System.Drawing;
using C;
using Firmware;
using ConfigFiles;
using App.Merging;
using App.ParameterLinks;
using Inspection.Tests;

namespace Inspection.Core
{
    //==================================================================================================
    class EdgeToEdgeCheck : IMapView
    {
        /// <summary>
        /// Only 0 is accepted; any other value still grabs a frame but returns a failed result with
        /// no image.
        /// </summary>
        private int _type;
        private E2EDataCheckCsConfig spec;

        //================================================================================
        public EdgeToEdgeCheck(E2EDataCheckCsConfig spec, int type)
            : base("Edge to edge data check")
        {
            this.spec = spec;
            this._type = type;
        }

        public override IMapView.TestOutcome Evaluate(DeviceLink link, IControlHost host)
        {
            Acquisition targetItem = (link as Acquisition);
            FrameImage grabImage = null;

            if (targetItem.TestCommands().RunImageTest((byte)spec.NumFrames))
            {
                grabImage = targetItem.FrameCapture().ReadImage(targetItem.CsStart(), targetItem.CsEnd(), targetItem.CdStart(), targetItem.CdEnd());

                ImageProfile hist = new ImageProfile(grabImage);

                int[] lineSum;
                bool retVal = true;
                string result = "";
                string result1 = "";
                if (_type == 0)
                {
                    lineSum = hist.ColumnMeans();
                    result1 = "";
                }
                else
                {
                    return new EdgeToEdgeResult(targetItem, this, false, null, "Type is wrong", _type);
                }

                // The catch turns any exception from the index arithmetic, such as an index
                // outside lineSum, into a failed result. That result carries a parameter-error
                // message and still keeps the frame.
                try
                {
                    // Compares entry spec.IgnoreStart from the start with entry Length - spec.IgnoreEnd - 1 from
                    // the end. With 20 entries and spec.IgnoreEnd = 2, the right value is lineSum[17].
                    if (spec.Method == 1)
                    {
                        int diff = Math.Abs(lineSum[spec.IgnoreStart] - lineSum[lineSum.Length - spec.IgnoreEnd - 1]);
                        // A difference equal to spec.Diff passes; only the passing text reports both
                        // end values.
                        if (diff > spec.Diff)
                        {
                            result = result + result1 + "1 CS diff: " + diff.ToString();
                            retVal = false;
                        }
                        else
                        {
                            result = result + result1 + "1 CS diff: " + diff.ToString() + ", Left Avg: " + lineSum[spec.IgnoreStart].ToString() + ", Right Avg: " + lineSum[lineSum.Length - spec.IgnoreEnd - 1].ToString();
                        }
                    }
                    else
                    {
                        // Any other fhu averages four consecutive entries at each end. The left
                        // group starts at spec.IgnoreStart and the right group at Length - spec.IgnoreEnd - 4.
                        // With 20 entries and spec.IgnoreEnd = 2, the right group covers 14..17 and ends
                        // on the same entry as single-entry mode.
                        int index = spec.IgnoreStart;
                        int left = lineSum[index]+lineSum[index + 1] + lineSum[index + 2] + lineSum[index + 3];
                        // Integer division truncates, so a sum of 203 gives 50 and small
                        // differences can vanish before the comparison.
                        left /= 4;
                        index = lineSum.Length - spec.IgnoreEnd - 4;
                        int right = lineSum[index] + lineSum[index + 1] + lineSum[index + 2] + lineSum[index + 3];
                        right /= 4;

                        int diff = Math.Abs(left - right);
                        // As in single-entry mode, equality with spec.Diff passes, and only the
                        // passing text includes the two averages.
                        if (diff > spec.Diff)
                        {
                            result = result + result1 + "4 CS diff value: " + diff.ToString();
                            retVal = false;
                        }
                        else
                        {
                            result = result + result1 + " 4 CS diff value: " + diff.ToString() + ", Left Avg: " + left.ToString() + ", Right Avg: " + right.ToString();
                        }
                    }
                }
                catch
                {
                    result += "Parameter error !";
                    retVal = false;
                }

                grabImage.ApplyOrientation(targetItem.MirrorX(), targetItem.MirrorY(), targetItem.SwapXY());
                return new EdgeToEdgeResult(targetItem, this, retVal, grabImage, result, _type);
            }

            // Image acquire fail
            return new EdgeToEdgeResult(targetItem, this, false, null, "Image Acquired FAIL", _type);
        }
        //================================================================================
        public class EdgeToEdgeResult : IMapView.TestOutcome, IImageResult
        {
            /// <summary>
            /// Taken from the check's spec; IsUsable reads its DumpImage flag to decide whether the frame
            /// is printed.
            /// </summary>
            public E2EDataCheckCsConfig EdgeSpec;
            public int ResultCode;
            
            //================================================================================
            private FrameImage image;
            public FrameImage GetImage() { return image; }
            protected void SetImage(FrameImage image) { this.image = image; }

            //================================================================================
            public bool IsUsable() { return EdgeSpec.DumpImage; }
            public string Detail = "";

            public EdgeToEdgeResult(Acquisition device, EdgeToEdgeCheck check, bool passed, FrameImage image, string message, int type)
                : base(check.GetName(), device, passed, TestKinds.Image, false, message)
            {
                this.AssignDevice(device);
                this.EdgeSpec = check.spec;
                this.SetImage(image);
                this.Detail = message;
                this.ResultCode = type;
            }
            //================================================================================
            public override string Format(int type)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                stringBuilder.Append(this.Passed() ? "Pass" : "Fail");
                // Detail is printed only for failing results at level 1 or above, so the averages
                // in a passing text never reach this report. Heading and verdict are printed at
                // every level.
                if (type >= 1 && !this.Passed())
                {
                    stringBuilder.Append(": ");
                    stringBuilder.Append(this.Detail);
                    stringBuilder.AppendLine();
                }
                if (this.GetImage() != null && this.IsUsable())
                {
                    stringBuilder.AppendLine("## image");
                    stringBuilder.Append(this.GetImage().ToText());
                }
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }
            //================================================================================
            public override string Describe()
            {
                // Level 2 gives the detail on failure and the frame when IsUsable allows it.
                return this.Format(2);
            }
        }
    }
}
