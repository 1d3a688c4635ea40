/*
 * Runs one line check on one captured frame. A frame is grabbed only when
 * targetItem.TestCommands().RunImageTest(...) returns true for the value taken from spec.NumFrames.
 * The frame is wrapped in an ImageProfile, and one per-line profile is chosen from it.
 * hist.LineDifferences turns that profile into an array of differences, and each difference is
 * tested against spec.Diff, either alone or together with the next one. Failing and passing entries
 * build two separate texts, and only one of them becomes the result's detail. The type given at
 * construction picks the profile; any value other than 0 or 1 gives a failed result with no frame.
 */
using System;
using System.Linq;
using System.Text;

using ConfigFiles;
using App.Merging;
using App.ParameterLinks;
using C;
using Firmware;
using Inspection.Core;
using Inspection.Tests;

namespace Firmware2
{
    //==================================================================================================
    class LineToLineCheck2 : IMapView
    {
        /// <summary>
        /// Picks the profile: 0 uses hist.ColumnMeans() and labels entries CS, 1 uses
        /// hist.RowMeans() and labels them CD. Any other value makes Evaluate fail after the frame
        /// is grabbed but before any difference is computed.
        /// </summary>
        private int _type;
        private LineCheckSpecification spec;

        //================================================================================
        public LineToLineCheck2(LineCheckSpecification spec, int type)
            : base("Line to Line data check")
        {
            this.spec = spec;
            this._type = type;
        }

        public override IMapView.TestOutcome Evaluate(DeviceLink link, IControlHost host)
        {
            Acquisition targetItem = (link as Acquisition);
            FrameImage grabImage = null;

            // If this call returns false, no frame is grabbed and the method falls through to the
            // acquisition-failure result, whose image is null.
            if (targetItem.TestCommands().RunImageTest((byte)spec.NumFrames))
            {
                grabImage = targetItem.FrameCapture().ReadImage(targetItem.CsStart(), targetItem.CsEnd(), targetItem.CdStart(), targetItem.CdEnd());

                ImageProfile hist = new ImageProfile(grabImage);

                // retVal starts true and is cleared only by an entry above spec.Diff. result collects
                // failing entries and result1 collects passing ones; whichever matches the verdict
                // becomes the detail.
                bool retVal = true;
                string result = "";
                string result1 = "";

                int[] lineSum;
                string name;
                if (_type == 0)
                {
                    lineSum = hist.ColumnMeans();
                    name = "CS";
                }
                else if (_type == 1)
                {
                    lineSum = hist.RowMeans();
                    name = "CD";
                }
                else
                {
                    return new LineToLineResult(targetItem, this,false , null, "Type is wrong", _type);
                }

                // diffResults is indexed from zero, but each label adds spec.IgnoreStart to the index, so
                // with spec.IgnoreStart = 2 the first entry is printed as CS2 or CD2.
                int[] diffResults = hist.LineDifferences(lineSum, this.spec.IgnoreStart, this.spec.IgnoreEnd);

                // Seeding from element 0 needs at least one difference; an empty array makes this
                // index throw.
                int maxDiff = diffResults[0];
                int minDiff = diffResults[0];

                for (int i = 0; i < diffResults.Length; i++)
                {
                    if (diffResults[i] > maxDiff)
                    {maxDiff = diffResults[i];}
                    if (diffResults[i] < minDiff)
                    {minDiff = diffResults[i];}

                    // With spec.CheckNeighbor set, an entry fails only when it and its successor both exceed
                    // spec.Diff. For example, with a = 10, the pair 12,15 fails but 12,8 does not.
                    // The last entry has no successor, so it is never logged in this mode, though
                    // it still counts toward max and min.
                    if (spec.CheckNeighbor)
                    {
                        if (i != diffResults.Length-1)
                        {
                            if (diffResults[i] > spec.Diff && diffResults[i + 1] > spec.Diff)
                            {
                                result = result + name + (i+spec.IgnoreStart).ToString() + ":" + diffResults[i].ToString() + "," + diffResults[i+1].ToString() + " ";
                                retVal = false;
                            }
                            else
                            {result1 = result1 + name + (i + spec.IgnoreStart).ToString() + ":" + diffResults[i].ToString() + "," + diffResults[i + 1].ToString() + " ";}
                        }
                    }
                    else
                    {
                        // Without spec.CheckNeighbor, each entry is judged alone; a value equal to spec.Diff
                        // passes because the test is strictly greater.
                        if (diffResults[i] > spec.Diff)
                        {
                            result = result + name + (i+spec.IgnoreStart).ToString() + ":" + diffResults[i].ToString() + " ";
                            retVal = false;
                        }
                        else
                        { result1 = result1 + name + (i + spec.IgnoreStart).ToString() + ":" + diffResults[i].ToString() + " "; }
                    }
                }

                // The max/min line goes only into the pass text, so a failing detail lists just
                // the offending entries.
                result1 += String.Format("Diff(max, min) = ({0}, {1})", maxDiff, minDiff);

                grabImage.ApplyOrientation(targetItem.MirrorX(), targetItem.MirrorY(), targetItem.SwapXY());
                LineToLineResult lresult;
                if (retVal == false)
                {
                    lresult = new LineToLineResult(targetItem, this, retVal, grabImage, result, _type);
                }
                else
                {
                    lresult = new LineToLineResult(targetItem, this, retVal, grabImage, result1, _type);
                }

                // Summary starts empty and is what Format(0) returns, so a level-0 report holds
                // only this range, whichever text went into Detail.
                lresult.Summary += String.Format("Diff(max, min) = ({0}, {1})", maxDiff, minDiff);
                return lresult;
            }

            // Image acquire fail
            return new LineToLineResult(targetItem,this,false,null,"Image Acquired FAIL" , _type);
        }
        //================================================================================
        public class LineToLineResult : IMapView.TestOutcome, IImageResult
        {
            /// <summary>
            /// Taken from the check's spec in the constructor; IsUsable reads its DumpImage flag to
            /// decide whether the frame is printed.
            /// </summary>
            public SpecificationSet Spec;
            /// <summary>
            /// Holds the type the check was built with, not a pass or fail code.
            /// </summary>
            public int ResultCode;
            
            //================================================================================
            private FrameImage image;
            public FrameImage GetImage() { return image; }
            protected void SetImage(FrameImage image) { this.image = image; }

            //================================================================================
            public bool IsUsable() { return Spec.DumpImage; }
            public string Detail = "";

            public string Summary = "";

            /// <summary>
            /// message goes both to the base outcome and to Detail, and passed is the verdict given to
            /// the base; a null image marks a result without a frame.
            /// </summary>
            public LineToLineResult(Acquisition device, LineToLineCheck2 check, bool passed, FrameImage image, string message, int type) : base(check.GetName(), device, passed, TestKinds.Image, false, message)
            {
                this.AssignDevice(device);
                this.Spec = check.spec;
                this.SetImage(image);
                this.Detail = message;
                this.ResultCode = type;
            }
            //================================================================================
            public override string Format(int type)
            {
                // Level 0 returns only Summary. Higher levels give a heading, Pass or Fail, the
                // detail, and the frame when one exists and IsUsable is true.
                if (type == 0)
                {
                    return this.Summary;
                }

                else
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                    stringBuilder.Append(this.Passed() ? "Pass" : "Fail");
                    // Inside this branch, any positive level includes the detail and a negative
                    // level leaves it out.
                    if (type >= 1)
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
            }
            //================================================================================
            public override string Describe()
            {
                // Level 2 is the full form: heading, verdict, detail and, when allowed, the frame.
                return this.Format(2);
            }
        }
    }
}
