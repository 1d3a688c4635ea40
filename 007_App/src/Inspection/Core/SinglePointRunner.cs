/*
 * Runs a single-point check on one captured frame. Two maps are built from the frame with
 * DifferenceMaps.HorizontalDifference and DifferenceMaps.VerticalDifference, and each is tested
 * against limit pairs from the specification. Evaluate creates the result first, because CheckEdges
 * and CheckVerticalEdges read res.spec and write verdicts and log text straight into that shared
 * field; they depend on Evaluate having set it. Each map is split into an interior, a top row, a
 * bottom row and left and right columns, each with its own upper and lower limit. The IsInverted
 * flag decides whether the side columns include the corners. The result carries the frame, both
 * maps and the log, and prints the maps as comma-separated rows.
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
    class SinglePointRunner : IMapView
    {
        /// <summary>
        /// Replaced on each Evaluate call; the edge checks always act on the result of the latest
        /// call.
        /// </summary>
        private SinglePointResult res;
        private SinglePointTest2 specVal;

        //================================================================================
        public SinglePointRunner(SinglePointTest2 spec)
            : base("Single Point test")
        {
            this.specVal = spec;
        }

        public override IMapView.TestOutcome Evaluate(DeviceLink link, IControlHost host)
        {
            Acquisition targetItem = (link as Acquisition);
            FrameImage grabImage = null;
            bool passed = true;

            // Built before the device call so a result exists even when no frame is grabbed; it
            // starts failed with a null image.
            res = new SinglePointResult(targetItem, this, grabImage, false);

            if (targetItem.TestCommands().RunImageTest((byte)specVal.Offset))
            {
                grabImage = targetItem.FrameCapture().ReadImage(targetItem.CsStart(), targetItem.CsEnd(), targetItem.CdStart(), targetItem.CdEnd());

                grabImage.ApplyOrientation(targetItem.MirrorX(), targetItem.MirrorY(), targetItem.SwapXY());

                // Both checks always run, even if the first fails, so the log lists every failing
                // region from both maps.
                if (!this.CheckEdges(grabImage,specVal.IsInverted))
                {
                    res.SetPassed(false);
                    passed = false;
                }

                if (!this.CheckVerticalEdges(grabImage, specVal.IsInverted))
                {
                    res.SetPassed(false);
                    passed = false;
                }

                if (passed)
                {
                    res.SetPassed(true);
                }
                else
                {
                    res.SetPassed(false);
                }
            }
            else
            {
                passed = false;
            }

            // The maps are rebuilt from the frame for the report rather than kept from the checks.
            res.Image = grabImage;
            if (grabImage != null)
            {
                res.HorizontalDiff = this.GetProjection("Hor", grabImage);
                res.VerticalDiff = this.GetProjection("Ver", grabImage);
            }

            // passed is the single verdict: it overrides every SetPassed call made inside the
            // checks.
            res.SetPassed(passed);
            return res;
        }

        //================================================================================
        public bool CheckEdges(FrameImage img, bool isInverted)
        {
            bool passed = true;
            string error = "";
            // In the rectangles below, lHImg.Width() serves as the width and lHImg.Height() as the height.
            FrameImage lHImg = DifferenceMaps.HorizontalDifference(img);

            // The interior starts at (1,1) and is two smaller in each direction. On a 10x8 map it
            // covers columns 1..8 and rows 1..6, leaving the outer ring to the tests below.
            if (!DifferenceMaps.AreaInRange(lHImg, res.spec.UpperLimit1, res.spec.LowerLimit1, new Rectangle(1, 1, lHImg.Width() - 2, lHImg.Height() - 2), ref error))
            {
                res.SetPassed(false);
                passed = false;
                this.res.log = this.res.log + "HorIn " + error;
            }

            // The top row (y = 0) and bottom row (y = Height() - 1) leave out the two corner columns,
            // which only the side tests can reach.
            if (!DifferenceMaps.AreaInRange(lHImg, res.spec.UpperLimit2, res.spec.LowerLimit2, new Rectangle(1, 0, lHImg.Width() - 2, 1), ref error))
            {
                res.SetPassed(false);
                passed = false;
                this.res.log = this.res.log + "HorTop " + error;
            }

            if (!DifferenceMaps.AreaInRange(lHImg, res.spec.UpperLimit3, res.spec.LowerLimit3, new Rectangle(1, lHImg.Height() - 1, lHImg.Width() - 2, 1), ref error))
            {
                res.SetPassed(false);
                passed = false;
                this.res.log = this.res.log + "HorBtm " + error;
            }

            // When isInverted is true, the side columns start at y = 1 with height
            // Height() - 2, so no region tests the four corners. When false, they span the full height,
            // so the corners fall under the left and right limits.
            if (isInverted)
            {
                if (!DifferenceMaps.AreaInRange(lHImg, res.spec.UpperLimit4, res.spec.LowerLimit4, new Rectangle(0, 1, 1, lHImg.Height() - 2), ref error))
                {
                    res.SetPassed(false);
                    passed = false;
                    this.res.log = this.res.log + "HorLf " + error;
                }

                if (!DifferenceMaps.AreaInRange(lHImg, res.spec.UpperLimit5, res.spec.LowerLimit5, new Rectangle(lHImg.Width() - 1, 1, 1, lHImg.Height() - 2), ref error))
                {
                    res.SetPassed(false);
                    passed = false;
                    this.res.log = this.res.log + "HorRt " + error;
                }
            }
            else
            {
                if (!DifferenceMaps.AreaInRange(lHImg, res.spec.UpperLimit4, res.spec.LowerLimit4, new Rectangle(0, 0, 1, lHImg.Height()), ref error))
                {
                    res.SetPassed(false);
                    passed = false;
                    this.res.log = this.res.log + "HorLf " + error;
                }

                if (!DifferenceMaps.AreaInRange(lHImg, res.spec.UpperLimit5, res.spec.LowerLimit5, new Rectangle(lHImg.Width() - 1, 0, 1, lHImg.Height()), ref error))
                {
                    res.SetPassed(false);
                    passed = false;
                    this.res.log = this.res.log + "HorRt " + error;
                }
            }
            return passed;
        }
        //================================================================================
        public bool CheckVerticalEdges(FrameImage img, bool isInverted)
        {
            bool passed = true;
            string error = "";
            FrameImage lVImg = DifferenceMaps.VerticalDifference(img);

            if (!DifferenceMaps.AreaInRange(lVImg, res.spec.UpperLimit6, res.spec.LowerLimit6, new Rectangle(1, 1, lVImg.Width() - 2, lVImg.Height() - 2), ref error))
            {
                res.SetPassed(false);
                passed = false;
                this.res.log = this.res.log + "VerIn " + error;
            }

            if (!DifferenceMaps.AreaInRange(lVImg, res.spec.UpperLimit7, res.spec.LowerLimit7, new Rectangle(1, 0, lVImg.Width() - 2, 1), ref error))
            {
                res.SetPassed(false);
                passed = false;
                this.res.log = this.res.log + "VerTop " + error;
            }

            if (!DifferenceMaps.AreaInRange(lVImg, res.spec.UpperLimit8, res.spec.LowerLimit8, new Rectangle(1, lVImg.Height() - 1, lVImg.Width() - 2, 1), ref error))
            {
                res.SetPassed(false);
                passed = false;
                this.res.log = this.res.log + "VerBtm " + error;
            }

            if (isInverted)
            {
                if (!DifferenceMaps.AreaInRange(lVImg, res.spec.UpperLimit9, res.spec.LowerLimit9, new Rectangle(0, 1, 1, lVImg.Height() - 2), ref error))
                {
                    res.SetPassed(false);
                    passed = false;
                    this.res.log = this.res.log + "VerLf " + error;
                }

                if (!DifferenceMaps.AreaInRange(lVImg, res.spec.UpperLimit10, res.spec.LowerLimit10, new Rectangle(lVImg.Width() - 1, 1, 1, lVImg.Height() - 2), ref error))
                {
                    res.SetPassed(false);
                    passed = false;
                    this.res.log = this.res.log + "VerRt " + error;
                }
            }
            else
            {
                if (!DifferenceMaps.AreaInRange(lVImg, res.spec.UpperLimit9, res.spec.LowerLimit9, new Rectangle(0, 0, 1, lVImg.Height()), ref error))
                {
                    res.SetPassed(false);
                    passed = false;
                    this.res.log = this.res.log + "VerLf " + error;
                }

                if (!DifferenceMaps.AreaInRange(lVImg, res.spec.UpperLimit10, res.spec.LowerLimit10, new Rectangle(lVImg.Width() - 1, 0, 1, lVImg.Height()), ref error))
                {
                    res.SetPassed(false);
                    passed = false;
                    this.res.log = this.res.log + "VerRt " + error;
                }
            }
            return passed;
        }
        //================================================================================
        public FrameImage GetProjection(string type, FrameImage img)
        {
            if (type == "Hor")
            {
                return DifferenceMaps.HorizontalDifference(img);
            }
            if (type == "Ver")
            {
                return DifferenceMaps.VerticalDifference(img);
            }
            if (type == "HV")
            {
                return DifferenceMaps.NeighbourDifference(DifferenceMaps.HorizontalDifference(img));
            }
            return null;
        }

        //================================================================================
        public class SinglePointResult : IMapView.TestOutcome
        {
            /// <summary>
            /// Copied from the runner's specVal at construction; the edge checks read all their
            /// limits through it.
            /// </summary>
            public SinglePointTest2 spec;
            public FrameImage Image;

            public FrameImage HorizontalDiff;
            public FrameImage VerticalDiff;
            
            /// <summary>
            /// Each call replaces the earlier verdict, so the last call decides.
            /// </summary>
            public void SetPassed(bool passed)
            {
                base.SetVerdict(passed);
            }
            public string horizontalDetail = "";
            public string log = "";
            public SinglePointResult(Acquisition item, SinglePointRunner runner, FrameImage img, bool passed)
                : base(runner.GetName(), item, passed, TestKinds.General, false, "")
            {
                this.AssignDevice(item);
                base.SetVerdict(passed);
                this.spec = runner.specVal;
                this.Image = img;
            }
            /// <summary>
            /// Level 0 gives only horizontalDetail. Level 1 and above print both maps row by row
            /// under DiffH and DiffV headings, with a comma after each value, so HorizontalDiff and
            /// VerticalDiff must be set first.
            /// </summary>
            public override string Format(int type)
            {
                var stringBuilder = new StringBuilder();
                if (type == 0)
                {
                    stringBuilder.Append(horizontalDetail);
                }

                if (type >= 1 && this.HorizontalDiff != null && this.VerticalDiff != null)
                {
                    stringBuilder.AppendLine("\r\n# DiffH");
                    for (int i = 0; i < this.HorizontalDiff.Height(); i++)
                    {
                        for (int j = 0; j < this.HorizontalDiff.Width(); j++)
                        {
                            // GetValue(j, i) takes the column first: the inner loop runs over Width()
                            // and the outer loop over Height().
                            stringBuilder.Append(this.HorizontalDiff.GetValue(j, i).ToString() + ",");
                        }
                        stringBuilder.AppendLine();
                    }

                    stringBuilder.AppendLine("\r\n# DiffV");
                    for (int i = 0; i < this.VerticalDiff.Height(); i++)
                    {
                        for (int j = 0; j < this.VerticalDiff.Width(); j++)
                        {
                            stringBuilder.Append(this.VerticalDiff.GetValue(j, i).ToString() + ",");
                        }
                        stringBuilder.AppendLine();
                    }

                    stringBuilder.AppendLine();
                }
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }
            /// <summary>
            /// Each call appends horizontalDetail plus a line break to log, and the break stays in
            /// horizontalDetail, so a second call repeats the detail with an extra break.
            /// </summary>
            public override string GetLog()
            {
                horizontalDetail += "\r\n";
                log += horizontalDetail;
                return log;
            }
        }
    }
}
