/*
 * Compares per-line values of a captured frame. After acquiring the frame with the configured
 * count, it builds a C.l over the image and picks one of its two line-sum series by mode. It turns
 * that series into a difference series with leading and trailing entries skipped, then tests each
 * difference against settings.Diff. Mode 0 or 1 selects the series and its label tag; any other
 * mode fails at once. Failing and passing entries go to separate texts and only one becomes the
 * message, while the max/min of the differences always goes into the Summary that level 0 of the
 * report returns.
 */
using System;
using System.Linq;
using System.Text;

namespace PenSync
{
    /// <summary>
    /// 图像Line To Line比较
    /// </summary>
    class LineToLineCheck : App.ParameterLinks.IMapView
    {
        /// <summary>
        /// 0 or 1 choose the series; the value is also copied into each result's Mode.
        /// </summary>
        int mode;
        Calibration.SinglePoint.LineSettings settings;
        public LineToLineCheck(Calibration.SinglePoint.LineSettings config, int Type) : base("Line to Line data check")
        {
            settings = config;
            mode = Type;
        }

        public override App.ParameterLinks.IMapView.TestOutcome A(App.Merging.DeviceLink link, ConfigFiles.IControlHost host)
        {
            ConfigFiles.ScanDevice device = link as ConfigFiles.ScanDevice;
            C.FrameImage image = null;
            //获取指定位置像素值
            if (device.aN().B((byte)settings.NumFrames) == false)
            {
                // When acquisition reports failure nothing else is read and the result carries no
                // image.
                return new LineToLineResult(device, this, false, null, "Image Acquired FAIL", mode);
            }

            // Read only after acquisition succeeded, using the same P()/p() and O()/o() pairs
            // whose inclusive spans ReportBuilder compares with an image's A() and a().
            image = device.az().A(device.P(), device.p(), device.O(), device.o());
            
            C.l   lines = new C.l(image);

            string Err  = "";
            string Rep  = "";
            bool   isOK = true;

            int[] sums, diffs;
            string tag;
            if (mode == 0)
            {
                sums = lines.A();
                tag = "CS";
            }
            else if (mode == 1)
            {
                sums = lines.a();
                tag = "CD";
            }
            else
            {
                //chk type error
                return new LineToLineResult(device, this, false, null, "Type is wrong", mode);
            }
            // Labels use i + IgnoreStart, so entries keep their position from before the leading
            // skip: IgnoreStart 2 makes diffs[0] appear as "CS2".
            diffs = lines.A(sums, settings.IgnoreStart, settings.IgnoreEnd);

            int max, min;

            // Seeding from diffs[0] requires the difference series to hold at least one entry. An
            // empty series throws here, and nothing in this method catches it.
            max = min = diffs[0];

            for ( int i=0; i<diffs.Length; i++ )
            {
                if (diffs[i] > max)
                    max = diffs[i];

                if (diffs[i] < min)
                    min = diffs[i];

                // In neighbour mode a position fails only when it and the next difference both
                // exceed Diff; Diff 50 with 60 then 70 gives "CS2:60,70" in Err. The last entry
                // has no successor, so it is never labelled but still counts for max/min.
                if (settings.CheckNeighbor)
                {
                    if (i != diffs.Length - 1)
                    {
                        if (diffs[i] > settings.Diff && diffs[i + 1] > settings.Diff)
                        {
                            Err += tag + (i + settings.IgnoreStart).ToString() + ":" + diffs[i].ToString() + "," + diffs[i + 1].ToString() + " ";
                            isOK = false;
                        }
                        else
                        {
                            Rep += tag + (i + settings.IgnoreStart).ToString() + ":" + diffs[i].ToString() + "," + diffs[i + 1].ToString() + " ";
                        }
                    }
                }
                else
                {
                    // Otherwise each difference fails on its own when it exceeds Diff; equality
                    // passes.
                    if (diffs[i] > settings.Diff)
                    {
                        Err += tag + (i + settings.IgnoreStart).ToString() + ":" + diffs[i].ToString() + " ";
                        isOK = false;
                    }
                    else
                    {
                        Rep += tag + (i + settings.IgnoreStart).ToString() + ":" + diffs[i].ToString() + " ";
                    }
                }
            }

            // Rep gets the max/min line but Err does not, so a failing message lists only the
            // failing entries.
            Rep += string.Format("Diff(max, min) = ({0}, {1})", max, min);

            // Called only after the differences are computed, so the checks above ran before this
            // call.
            image.A( device.Q(), device.q(), device.R() );
            LineToLineResult result = new LineToLineResult(device, this, isOK, image, 
                (!isOK ? Err : Rep), mode );
            // Summary holds only the max/min line, which A(0) returns as the whole report.
            result.Summary += string.Format("Diff(max, min) = ({0}, {1})", max, min);            
            return result;            
        }

        public class LineToLineResult : App.ParameterLinks.IMapView.TestOutcome, C.IImageResult
        {
            public Checks.NeighborDiffTestBase Settings;
            public int Mode;
            [System.Runtime.CompilerServices.SpecialName]
            public C.FrameImage a() { return image; }
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(C.FrameImage Value) { image = Value; }
            [System.Runtime.CompilerServices.SpecialName]
            public bool A() { return Settings.DumpImage; }
            private C.FrameImage image;

            /// <summary>
            /// Same text as the message passed to the base; A prints it for level 1 and up.
            /// </summary>
            public string Message = "";
            public string Summary = "";

            public LineToLineResult(ConfigFiles.ScanDevice device, LineToLineCheck check, bool passed, C.FrameImage frame, string message, int mode)
                : base(check.A(), device, passed, global::C.TestKinds.Image, false, message)
            {
                this.A((App.Merging.DeviceLink)device);
                this.Settings = check.settings;
                this.SetImage(frame);
                Message = message;
                Mode = mode;
            }

            public override string A(int level)
            {
                // Level 0 is the short form: the Summary alone, with no header or image.
                if (level == 0)
                {
                    return this.Summary;
                }

                StringBuilder sb = new StringBuilder();

                sb.AppendLine("# " + ((C.ReportEntry.TestResult)this).c());
                // A negative level skips the message and prints only the header, status and
                // optional image.
                sb.Append((this.c() ? "Pass" : "Fail"));
                    
                if (level >= 1)
                {
                    sb.Append(": ");
                    sb.Append(Message);
                    sb.AppendLine();
                }

                // Failed acquisitions and wrong modes store no image, so the dump is skipped even
                // when DumpImage is set.
                if (a() != null)
                {
                    if (A() == true)
                    {
                        sb.AppendLine("## image");
                        sb.Append(this.a().i());
                    }
                }
                
                sb.AppendLine("");

                return sb.ToString();
            }

            public override string C()
            {
                // The full report is the level-2 form, which includes the message.
                return this.A(2);
            }
        }
    }
}
