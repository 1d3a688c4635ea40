/*
 * Checks small-area uniformity on one captured frame. It builds the map
 * DifferenceMaps.NeighbourDifference(DifferenceMaps.HorizontalDifference(frame)). Around
 * every value above MinArea, it sums the above-MinArea values in a square window and fails when a
 * sum exceeds MaxArea. Evaluate creates the result before acquisition, because CheckUniformity
 * appends its failure text to that shared res field. The window's half-width comes from
 * UniformTolerance, and at the borders the window is shifted to stay inside the map. The result
 * keeps the frame and the same kind of map for reporting.
 */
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
    class SmallAreaRunner : IMapView
    {
        /// <summary>
        /// Replaced on each Evaluate; CheckUniformity writes its failure text into this instance.
        /// </summary>
        private SmallAreaUniformityResult res;
        private SmallAreaUniformChk specVal;

        //================================================================================
        public SmallAreaRunner(SmallAreaUniformChk spec)
            : base("Small Area Uniformity Check")
        {
            this.specVal = spec;
        }

        public override IMapView.TestOutcome Evaluate(DeviceLink link, IControlHost host)
        {
            Acquisition targetItem = (link as Acquisition);
            FrameImage grabImage = null;
            
            bool passed = true;

            res = new SmallAreaUniformityResult(targetItem, this, grabImage, false);

            if (targetItem.TestCommands().RunImageTest((byte)specVal.Spacing))
            {
                grabImage = targetItem.FrameCapture().ReadImage(targetItem.CsStart(), targetItem.CsEnd(), targetItem.CdStart(), targetItem.CdEnd());

                if (!this.CheckUniformity(grabImage))
                {
                    res.SetPassed(false);
                    passed = false;
                }
            }
            else
            {
                passed = false;
            }

            // Guarded because grabImage stays null when the device call above returned false.
            if (grabImage != null)
            {
                grabImage.ApplyOrientation(targetItem.MirrorX(), targetItem.MirrorY(), targetItem.SwapXY());
            }

            res.Image = grabImage;
            // Rebuilt from the frame for the report in the same way as the map CheckUniformity
            // tested.
            res.Projection = GetProjection("HV",grabImage);

            res.SetPassed(passed);
            return res;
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
        public bool CheckUniformity(FrameImage img)
        {
            bool passed = true;
            FrameImage diff = null;
            diff = DifferenceMaps.NeighbourDifference(DifferenceMaps.HorizontalDifference(img));
           
            string error = "";
            // A tolerance t gives a square with 2t+1 values per side centred on the point; t = 2
            // gives 5x5.
            int rect_size = specVal.UniformTolerance * 2 + 1;
            int skipline = specVal.UniformTolerance;

            for (int j = 0; j < diff.Height(); j++)
            {
                for (int i = 0; i < diff.Width(); i++)
                {
                    if (diff.GetValue(i, j) > specVal.MinArea)
                    {
                        string log = "[" + i.ToString() + "," + j.ToString() + "]=" + diff.GetValue(i, j).ToString() + ", ";
                        float sum = 0;

                        if(skipline<0){skipline=0;}
                        int ys;
                        // Near an edge the window is moved rather than cut. On a map 10 high with
                        // t = 2, j = 1 gives ys = 0 and j = 9 gives ys = 10 - 5 = 5, so the window
                        // spans 5 rows whenever the map has at least that many.
                        if (j-skipline < 0)
                        { ys = 0; }
                        else if (j+skipline > diff.Height()-1)
                        { ys = diff.Height()-rect_size; }
                        else
                        { ys = j - skipline; }

                        int xs;
                        if (i-skipline < 0)
                        { xs = 0; }
                        else if (i + skipline > diff.Width() - 1)
                        { xs = diff.Width()-rect_size; }
                        else
                        { xs = i - skipline; }

                        for(int y=ys;y<ys+rect_size;y++)
                        {
                            for (int x = xs; x < xs + rect_size; x++)
                            {
                                // Only values above MinArea count, the centre included. With
                                // MinArea 3, a window holding 5, 4 and 2 sums to 9.
                                if (diff.GetValue(x, y) > specVal.MinArea)
                                {
                                    sum += diff.GetValue(x,y);
                                }
                            }
                        }

                        // A sum equal to MaxArea passes. Every failing centre adds its position,
                        // value and window sum to error, so overlapping windows can report the
                        // same cluster several times.
                        if (sum > specVal.MaxArea)
                        {
                            passed = false;
                            error = error + log + string.Format("sum= {0}; ", sum);
                        }
                    }
                }
            }
                    

            // The collected text reaches res.detail only on failure; Format(0) and GetLog read it
            // from there.
            if (!passed && error.Length > 0)
            {
                res.detail = this.res.detail + " DIffHV: " + error;
            }
            return passed;
        }

        //================================================================================
        public class SmallAreaUniformityResult : IMapView.TestOutcome
        {
            public SmallAreaUniformChk spec;
            public FrameImage Image;

            public FrameImage Projection;
            /// <summary>
            /// Each call replaces the verdict, so Evaluate's final call with passed decides it.
            /// </summary>
            public void SetPassed(bool passed)
            {
                base.SetVerdict(passed);
            }
            public string detail = "";
            public string log = "";
            public SmallAreaUniformityResult(Acquisition item, SmallAreaRunner runner, FrameImage img, bool flag)
                : base(runner.GetName(), item, flag, TestKinds.General, false, "")
            {
                this.AssignDevice(item);
                base.SetVerdict(flag);
                this.spec = runner.specVal;
                this.Image = img;
            }
            /// <summary>
            /// Level 0 returns detail only. Level 1 and above print Projection under a DiffHV
            /// heading, with a comma after each value, so Projection must be set first.
            /// </summary>
            public override string Format(int type)
            {
                var stringBuilder = new StringBuilder();
                if (type == 0)
                {
                    stringBuilder.Append(detail);
                }

                if (type >= 1 && this.Projection != null)
                {
                    stringBuilder.AppendLine("\r\n# DiffHV");
                    for (int i = 0; i < this.Projection.Height(); i++)
                    {
                        for (int j = 0; j < this.Projection.Width(); j++)
                        {
                            stringBuilder.Append(this.Projection.GetValue(j, i).ToString() + ",");
                        }
                        stringBuilder.AppendLine();
                    }
                    stringBuilder.AppendLine();
                }
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }
            /// <summary>
            /// Appends detail plus a line break to log and keeps the break in detail, so repeated
            /// calls duplicate the text.
            /// </summary>
            public override string GetLog()
            {
                detail += "\r\n";
                log += detail;
                return log;
            }

        }
    }
}
