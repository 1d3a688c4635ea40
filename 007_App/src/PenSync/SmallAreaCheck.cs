/*
 * Tests small-area uniformity of a captured frame. After acquisition it builds the image
 * C.o.B(C.o.A(frame)). Around every pixel above settings.B() it sums the above-B() pixels in a
 * square window of side 2·C()+1 and fails when a sum exceeds settings.b(). Failing positions and
 * their sums go into the shared result's Details. A creates that result before calling
 * CheckLocalSums, which writes into it, so the check depends on A. The derived image is recomputed
 * afterwards for the report, which prints it as a comma-separated grid.
 */
using System.Linq;
using System.Text;

using System.Drawing;

namespace PenSync
{
    internal class SmallAreaCheck : App.ParameterLinks.IMapView
    {
        /// <summary>
        /// Replaced on every A call and written by CheckLocalSums.
        /// </summary>
        SmallAreaCheck.SmallAreaResult result = null;
        Calibration.SinglePoint.SmallAreaSettings settings;
        /// <summary>
        /// 小范围均匀性测试
        /// </summary>
        public SmallAreaCheck(Calibration.SinglePoint.SmallAreaSettings config) : base("Small Area Uniformity Check")
        {
            settings = config;
        }
        /// <summary>
        /// 通过二维图像检查区块数据。
        /// </summary>
        public override App.ParameterLinks.IMapView.TestOutcome A(App.Merging.DeviceLink link, ConfigFiles.IControlHost host)
        {
            ConfigFiles.ScanDevice device = link as ConfigFiles.ScanDevice;
            C.FrameImage p = null;

            // 调用指定积分时间图像
            bool ret = true;
            result = new SmallAreaCheck.SmallAreaResult(device, this, p, false);
            // settings.a() is the byte passed to aN().B; on a false return there is no frame and
            // the test fails.
            if (device.aN().B((byte)settings.a()))
            {
                p = device.az().A(device.P(), device.p(), device.O(), device.o());
                if (!CheckLocalSums(p))
                {
                    result.SetPassed(false);
                    ret = false;
                }
            }
            else
            {
                ret = false;
            }
            //同时计算横向纵向
            if (p != null)
            {
                // Runs after CheckLocalSums, so the check read the frame before this call; the
                // null test covers a failed acquisition.
                p.A(device.Q(), device.q(), device.R());
            }

            result.Image = p;
            // Recomputed rather than reused from CheckLocalSums, from the frame after the call
            // above.
            result.DiffImage = p != null ? this.SelectDiffImage("HV", p) : null;

            result.SetPassed(ret);
            return result;
        }

        /// <summary>
        /// 计算横向纵向
        /// </summary>
        public C.FrameImage SelectDiffImage(string kind, C.FrameImage source)
        {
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
                return C.o.B(C.o.A(source));
            }

            return null;
        }
        /// <summary>
        /// 图像数据检查
        /// </summary>
        public bool CheckLocalSums(C.FrameImage c)
        {
            bool ret = true;

            C.FrameImage imgVer = null;

            imgVer = C.o.B(C.o.A(c));

            string s = "";

            // Window side and half-width: C() = 1 gives a 3 by 3 window around the pixel.
            int range = settings.C() * 2 + 1;
            int center = settings.C();
            for (int y = 0; y < imgVer.a(); y++)
            {
                for (int x = 0; x < imgVer.A(); x++)
                {
                    if (imgVer.A(x, y) > settings.B())
                    {
                        string c1 = "[" + x.ToString() + "," + y.ToString() + "]=" + imgVer.A(x, y).ToString() + ", ";
                        //比对前面的大小(平均数)
                        if (center < 0)
                        {
                            // A negative C() gives a zero offset here, while range keeps its value
                            // of 2·C()+1.
                            center = 0;
                        }

                        //y
                        int tpy = 0;
                        // The window is moved to stay inside the image rather than cut. Near the
                        // top it starts at row 0, and near the bottom it ends on the last row:
                        // with height 10 and range 3, y = 9 gives rows 7 to 9.
                        if (y - center < 0)
                        {
                            tpy = 0;
                        }
                        else if (y + center > imgVer.a() - 1)
                        {
                            tpy = imgVer.a() - range;
                        }
                        else
                        {
                            tpy = y - center;
                        }

                        //x
                        int tpx = 0;
                        // Columns are placed the same way, so each window spans range by range
                        // pixels when the image is at least that large.
                        if (x - center < 0)
                        {
                            tpx = 0;
                        }
                        else if (x + center > imgVer.A() - 1)
                        {
                            tpx = imgVer.A() - range;
                        }
                        else
                        {
                            tpx = x - center;
                        }

                        // Only pixels above settings.B() are added, and the triggering pixel
                        // always lies inside its window. One hot pixel alone therefore fails when
                        // its value exceeds settings.b().
                        float temp = 0;
                        for (int i = tpy; i < tpy + range; i++)
                        {
                            for (int j = tpx; j < tpx + range; j++)
                            {
                                if (imgVer.A(j, i) > settings.B())
                                {
                                    temp += imgVer.A(j, i);
                                }
                            }
                        }

                        // The test is strict, so a sum equal to settings.b() passes; each failing
                        // pixel adds "[x,y]=value, sum= total; " to s.
                        if (temp > settings.b())
                        {
                            //超出最大阈值
                            ret = false;
                            s = s + c1 + string.Format("sum= {0}; ", temp);
                        }
                    }
                }
            }

            if (!ret && s.Length > 0)
            {                
                this.result.Details = this.result.Details + " DIffHV: " + s;
            }

            return ret;
        }

        /// <summary>
        /// Holds the frame, the derived image and the failure text.
        /// </summary>
        public class SmallAreaResult : App.ParameterLinks.IMapView.TestOutcome
        {
            public Calibration.SinglePoint.SmallAreaSettings Settings;

            public C.FrameImage Image;

            public C.FrameImage DiffImage;


            public void SetPassed(bool pass)
            {
                base.A(pass);
            }

            public string Details = "";

            public string Report = "";

            public SmallAreaResult(ConfigFiles.ScanDevice device, SmallAreaCheck check, C.FrameImage frame, bool passed) : base(check.A(), device, passed, global::C.TestKinds.General, false, "")
            {
                this.A((App.Merging.DeviceLink)device);
                base.A(passed);
                this.Settings = check.settings;
                this.Image = frame;
            }

            /// <summary>
            /// Level 0 prints Details; level 1 and up print DiffImage row by row with a comma after
            /// each value.
            /// </summary>
            public override string A(int level)
            {
                StringBuilder sb = new StringBuilder();
                if (level == 0)
                {
                    sb.Append(Details);
                }                

                if (level >= 1 && this.DiffImage != null)
                {
                    sb.AppendLine("\r\n# DiffHV");

                    for (int i = 0; i < this.DiffImage.a(); i++)
                    {
                        for (int j = 0; j < this.DiffImage.A(); j++)
                        {
                            sb.Append(this.DiffImage.A(j, i).ToString() + ",");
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
                // Each call adds a line break to Details and then appends all of Details to
                // Report, so a second call appends the text again with two line breaks.
                Details += "\r\n";

                Report += Details;
                return Report;
            }
        }
    }
}
