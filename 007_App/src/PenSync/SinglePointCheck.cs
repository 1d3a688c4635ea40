/*
 * Checks a captured frame through two derived images, C.o.A(source) and C.o.a(source). A creates
 * the shared result object first. CheckHorizontal and CheckVertical then each split their derived
 * image into an interior, a top row, a bottom row and left and right columns. Each region is
 * tested against its own max/min pair from the settings, and a labelled reason goes into the
 * result's Details for every region that fails. Both check methods write into the result field
 * that A creates, so they depend on A having run first. The derived images are recomputed
 * afterwards for the report, which prints them as comma-separated grids.
 */
using System;
using System.Linq;
using System.Text;

using System.Drawing;

namespace PenSync
{
    internal class SinglePointCheck : App.ParameterLinks.IMapView
    {
        /// <summary>
        /// Replaced at the start of every A call and written by both check methods, so one check
        /// object serves one run at a time.
        /// </summary>
        SinglePointCheck.SinglePointResult result = null;
        Calibration.SinglePoint.SinglePointTest settings;

        public SinglePointCheck(Calibration.SinglePoint.SinglePointTest config) : base("Single Point test")
        {
            settings = config;            
        }

        /// <summary>
        /// 通过二维图像检查横向与纵向差值。
        /// </summary>
        public override App.ParameterLinks.IMapView.TestOutcome A(App.Merging.DeviceLink link, ConfigFiles.IControlHost host)
        {
            ConfigFiles.ScanDevice device = link as ConfigFiles.ScanDevice;
            C.FrameImage p = null;
            
            // 调用指定积分时间图像
            bool ret = true;
            // Created before acquisition so the check methods have a result to write into; its
            // image is still null here and is set later.
            result = new SinglePointCheck.SinglePointResult(device, this, p, false);
            // Priority() is the byte passed to aN().B; a false return skips acquisition and both
            // checks.
            if (device.aN().B((byte)settings.Priority()))
            {
                p = device.az().A(device.P(), device.p(), device.O(), device.o());
                // Called before the checks, so both derived images are computed from the frame
                // after this call.
                p.A(device.Q(), device.q(), device.R());

                //计算横向
                if ( !CheckHorizontal(p, settings.IsAveraged()) )
                {
                    // CheckHorizontal has already cleared the pass flag itself; ret records the
                    // failure for the final decision.
                    result.SetPassed(false);
                    ret = false;
                }

                //计算纵向
                if( !CheckVertical(p, settings.IsAveraged()) )
                {
                    result.SetPassed(false);
                    ret = false;
                }         
                
                // Both checks run even when the first fails, so Details lists every failing
                // region.
                if (ret)
                {
                    result.SetPassed(true);
                }
                else
                {
                    result.SetPassed(false);
                }                
            }
            else
            {
                ret = false;
            }
            result.Image = p;
            // The report images come from the same C.o calls the checks used, recomputed here
            // rather than reused.
            result.HorizontalDiff = this.SelectDiffImage("Hor", p);
            result.VerticalDiff = this.SelectDiffImage("Ver", p);

            // This last SetPassed overrides every earlier one, so the result's flag ends up equal
            // to ret.
            result.SetPassed(ret);

            return result;
        }

        /// <summary>
        /// Each region's Rectangle is (x, y, width, height), with width from A() and height from
        /// a(). For a 10 by 8 image the interior covers x 1..8 and y 1..6, the top row x 1..8 at y
        /// 0, and the bottom row x 1..8 at y 7.
        /// </summary>
        public bool CheckHorizontal(C.FrameImage source, bool chkD)
        {
            //影像
            bool ret = true;
            // Passed by ref to every region test and appended to Details only when that test
            // fails.
            string reason = "";

            //影像检查
            C.FrameImage imgHor = C.o.A(source); //横向计算
            
            // Limits come from result.Settings, which A copied from this check, so this method
            // needs A's result in place.
            if(!C.o.A(imgHor, result.Settings.Pass1Max(), result.Settings.Pass1Min(), new Rectangle(1, 1, imgHor.A() - 2, imgHor.a() - 2), ref reason))
            {
                result.SetPassed(false);
                ret = false;
                result.Details += "HorIn " + reason;
            }

            if (!C.o.A(imgHor, result.Settings.Pass2Max(), result.Settings.Pass2Min(), new Rectangle(1, 0, imgHor.A() - 2, 1), ref reason))
            {
                result.SetPassed(false);
                ret = false;
                result.Details += "HorTop " + reason;
            }

            if (!C.o.A(imgHor, result.Settings.Pass3Max(), result.Settings.Pass3Min(), new Rectangle(1, imgHor.a() - 1, imgHor.A() - 2, 1), ref reason))
            {
                result.SetPassed(false);
                ret = false;
                result.Details += "HorBtm " + reason;
            }

            // chkD is IsAveraged() from the settings. When true the side columns omit the corners
            // (y 1..6 for a height of 8); otherwise they span the whole height (y 0..7), so
            // corners are also tested against the column limits.
            if (chkD)
            {
                if (!C.o.A(imgHor, result.Settings.Pass4Max(), result.Settings.Pass4Min(), new Rectangle(0, 1, 1, imgHor.a() - 2), ref reason))
                {
                    result.SetPassed(false);
                    ret = false;
                    result.Details += "HorLf " + reason;
                }

                if (!C.o.A(imgHor, result.Settings.Pass5Max(), result.Settings.Pass5Min(), new Rectangle(imgHor.A() - 1, 1, 1, imgHor.a() - 2), ref reason))
                {
                    result.SetPassed(false);
                    ret = false;
                    result.Details += "HorRt " + reason;
                }
            }
            else
            {
                if (!C.o.A(imgHor, result.Settings.Pass4Max(), result.Settings.Pass4Min(), new Rectangle(0, 0, 1, imgHor.a()), ref reason))
                {
                    result.SetPassed(false);
                    ret = false;
                    result.Details += "HorLf " + reason;
                }

                if (!C.o.A(imgHor, result.Settings.Pass5Max(), result.Settings.Pass5Min(), new Rectangle(imgHor.A() - 1, 0, 1, imgHor.a()), ref reason))
                {
                    result.SetPassed(false);
                    ret = false;
                    result.Details += "HorRt " + reason;
                }
            }
            return ret;
        }
        /// <summary>
        /// Mirrors CheckHorizontal over C.o.a(source), using limit pairs 6 to 10 and labels
        /// beginning with "Ver".
        /// </summary>
        public bool CheckVertical(C.FrameImage source, bool chkD)
        {
            //影像
            bool ret = true;
            string reason = "";

            //影像检查
            C.FrameImage imgVer = C.o.a(source); //纵向计算

            if (!C.o.A(imgVer, result.Settings.Pass6Max(), result.Settings.Pass6Min(), new Rectangle(1, 1, imgVer.A() - 2, imgVer.a() - 2), ref reason))
            {
                result.SetPassed(false);
                ret = false;
                result.Details += "VerIn " + reason;
            }

            if (!C.o.A(imgVer, result.Settings.Pass7Max(), result.Settings.Pass7Min(), new Rectangle(1, 0, imgVer.A() - 2, 1), ref reason))
            {
                result.SetPassed(false);
                ret = false;
                result.Details += "VerTop " + reason;
            }

            if (!C.o.A(imgVer, result.Settings.Pass8Max(), result.Settings.Pass8Min(), new Rectangle(1, imgVer.a() - 1, imgVer.A() - 2, 1), ref reason))
            {
                result.SetPassed(false);
                ret = false;
                result.Details += "VerBtm " + reason;
            }

            // Same corner handling as in CheckHorizontal, driven by the same chkD value.
            if (chkD)
            {
                if (!C.o.A(imgVer, result.Settings.Pass9Max(), result.Settings.Pass9Min(), new Rectangle(0, 1, 1, imgVer.a() - 2), ref reason))
                {
                    result.SetPassed(false);
                    ret = false;
                    result.Details += "VerLf " + reason;
                }

                if (!C.o.A(imgVer, result.Settings.Pass10Max(), result.Settings.Pass10Min(), new Rectangle(imgVer.A() - 1, 1, 1, imgVer.a() - 2), ref reason))
                {
                    result.SetPassed(false);
                    ret = false;
                    result.Details += "VerRt " + reason;
                }
            }
            else
            {
                if (!C.o.A(imgVer, result.Settings.Pass9Max(), result.Settings.Pass9Min(), new Rectangle(0, 0, 1, imgVer.a()), ref reason))
                {
                    result.SetPassed(false);
                    ret = false;
                    result.Details += "VerLf " + reason;
                }

                if (!C.o.A(imgVer, result.Settings.Pass10Max(), result.Settings.Pass10Min(), new Rectangle(imgVer.A() - 1, 0, 1, imgVer.a()), ref reason))
                {
                    result.SetPassed(false);
                    ret = false;
                    result.Details += "VerRt " + reason;
                }
            }
            return ret;
        }

        /// <summary>
        /// 计算
        /// </summary>
        public C.FrameImage SelectDiffImage(string kind, C.FrameImage source)
        {
            // Kinds are matched exactly and case-sensitively; any other string, including null,
            // returns null.
            if (kind == "Hor")
            {
                return C.o.A(source);
            }
            if (kind == "Ver")
            {
                return C.o.a(source);
            }
            if (kind == "HV")
            {
                // HV applies C.o.B to the C.o.A image, the same composition SmallAreaCheck tests.
                return C.o.B(C.o.A(source));
            }           

            return null;
        }

        /// <summary>
        /// Holds the frame, the two derived images and the accumulated failure text.
        /// </summary>
        public class SinglePointResult : App.ParameterLinks.IMapView.TestOutcome
        {
            public Calibration.SinglePoint.SinglePointTest Settings;

            public C.FrameImage Image;

            public C.FrameImage HorizontalDiff;

            public C.FrameImage VerticalDiff;

            /// <summary>
            /// Public wrapper so the check methods can set the pass flag held by the base.
            /// </summary>
            public void SetPassed(bool pass)
            {
                base.A(pass);                
            }

            /// <summary>
            /// Grows by one line break on each C() call.
            /// </summary>
            public string Spacer = "";

            public string Details = "";   

            public SinglePointResult(ConfigFiles.ScanDevice device, SinglePointCheck check, C.FrameImage frame, bool passed) : base(check.A(), device, passed, global::C.TestKinds.General, false, "")
            {
                this.A((App.Merging.DeviceLink)device);
                base.A(passed);
                this.Settings = check.settings;
                this.Image = frame;
            }

            /// <summary>
            /// Level 0 prints only Spacer. Level 1 and up print HorizontalDiff and VerticalDiff row
            /// by row with a comma after each value (a 3-wide row prints "12,7,9,"), reading the
            /// images A assigns after the checks.
            /// </summary>
            public override string A(int level)
            {
                StringBuilder sb = new StringBuilder();
                if (level == 0)
                {
                    sb.Append(Spacer);
                }
                
                if (level >= 1)
                {
                    sb.AppendLine("\r\n# DiffH");

                    for (int i = 0; i < this.HorizontalDiff.a(); i++)
                    {
                        for (int j = 0; j < this.HorizontalDiff.A(); j++)
                        {
                            sb.Append(this.HorizontalDiff.A(j, i).ToString() + ",");
                        }
                        sb.AppendLine();
                    }

                    sb.AppendLine("\r\n# DiffV");
                    for (int i = 0; i < this.VerticalDiff.a(); i++)
                    {
                        for (int j = 0; j < this.VerticalDiff.A(); j++)
                        {
                            sb.Append(this.VerticalDiff.A(j, i).ToString() + ",");
                        }
                        sb.AppendLine();
                    }
                    sb.AppendLine();
                }
                sb.AppendLine();
                return sb.ToString();
            }

            public override string C()
            {
                // State changes on every call: after two calls Spacer holds two line breaks and
                // Details has gained three, so repeated calls keep lengthening the text.
                Spacer += "\r\n";

                Details += Spacer;
                return Details;
            }
        }
    }
}
