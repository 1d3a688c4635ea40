/*
 * Compares the two ends of a captured frame's line-sum series. After acquiring the frame it takes
 * the first series of a C.l built over the image. It measures the absolute difference between a
 * left value and a right value, taken after skipping IgnoreStart entries at the front and
 * IgnoreEnd at the back. Method 0 compares single entries; any other Method compares four-entry
 * averages. A difference above settings.Diff fails, skip counts that run past the series are
 * caught and reported as a parameter error, and only mode 0 is accepted.
 */
using System;
using System.Linq;
using System.Text;

namespace PenSync
{
    /// <summary>
    /// 图像Edge To Edge比较
    /// </summary>
    class EdgeToEdgeCheck : App.ParameterLinks.IMapView
    {
        int mode;
        Calibration.SinglePoint.E2EDataCheck settings;
        public EdgeToEdgeCheck(Calibration.SinglePoint.E2EDataCheck config, int Type) : base("Edge to edge data check")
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
                // A failed acquisition returns before any image is read, so the result has no
                // image to dump.
                return new EdgeToEdgeResult(device, this, false, null, "Image Acquired FAIL", mode);
            }

            image = device.az().A(device.P(), device.p(), device.O(), device.o());

            C.l lines = new C.l(image);

            int[] sums;

            bool isOK = true;

            string Err = "";
            string Rep = "";
            string tag = "";
            if (mode == 0)
            {
                sums = lines.A();
                // The tag stays empty, so messages start directly with the method label.
                tag = "";
            }
            else
            {
                //chk type error
                return new EdgeToEdgeResult(device, this, false, null, "Type is wrong", mode);
            }
            // Skip counts that run past the series make the indexing below throw, and the catch
            // turns that into a failure instead of ending the test.
            try
            {
                if (settings.Method == 0)
                {
                    int val;
                    // Method 0 example: 20 sums with IgnoreStart 1 and IgnoreEnd 2 compare sums[1]
                    // with sums[17]. Values 500 and 430 give 70, which fails against Diff 60.
                    val = Math.Abs(sums[settings.IgnoreStart] - sums[sums.Length - settings.IgnoreEnd - 1]);
                    if (val > settings.Diff)
                    {
                        Err = Err + tag + "1 CS diff: " + val.ToString();
                        isOK = false;
                    }
                    else
                    {
                        // The labels say Avg, but in this method they print the two single entries
                        // compared.
                        Rep = Rep + tag + "1 CS diff: " + val.ToString() + ", Left Avg: " + sums[settings.IgnoreStart].ToString() + ", Right Avg: " + sums[sums.Length - settings.IgnoreEnd - 1].ToString();
                    }
                }
                else
                {
                    int left, right;
                    int avg;

                    // left and right first hold start indices and are then overwritten with their
                    // averages.
                    left = settings.IgnoreStart;
                    avg = sums[left] + sums[left + 1] + sums[left + 2] + sums[left + 3];
                    // Integer division truncates: 10+11+11+11 = 43 gives 10.
                    avg /= 4;
                    left = avg;

                    // With 20 sums and IgnoreEnd 2 the right block is indices 14 to 17, mirroring
                    // the left block that starts at IgnoreStart.
                    right = sums.Length - settings.IgnoreEnd - 4;
                    avg = sums[right] + sums[right + 1] + sums[right + 2] + sums[right + 3];
                    avg /= 4;
                    right = avg;

                    int result;
                    result = Math.Abs(left - right);
                    if (result > settings.Diff)
                    {
                        Err = Err + tag + "4 CS diff value: " + result.ToString();
                        isOK = false;
                    }
                    else
                    {
                        Rep = Rep + tag + " 4 CS diff value: " + result.ToString() + ", Left Avg: " + left.ToString() + ", Right Avg: " + right.ToString();
                    }
                }
            }
            catch
            {
                Err += "Parameter error !";
                isOK = false;
            }

            // Called after the comparison has finished, so the sums were read before this call.
            image.A(device.Q(), device.q(), device.R());
            // Failures carry Err and passes carry Rep as the message.
            return new EdgeToEdgeResult(device, this, isOK, image, (!isOK ? Err : Rep), mode);
        }

        public class EdgeToEdgeResult : App.ParameterLinks.IMapView.TestOutcome, C.IImageResult
        {
            public MethodDiffTestBase Settings;
            public int Mode;
            [System.Runtime.CompilerServices.SpecialName]
            public C.FrameImage a() { return image; }
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(C.FrameImage Value) { image = Value; }
            [System.Runtime.CompilerServices.SpecialName]
            public bool A() { return Settings.DumpImage; }
            private C.FrameImage image;

            public string Message = "";

            public EdgeToEdgeResult(ConfigFiles.ScanDevice device, EdgeToEdgeCheck check, bool passed, C.FrameImage frame, string message, int mode)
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
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# " + ((C.ReportEntry.TestResult)this).c());
                sb.Append((this.c() ? "Pass" : "Fail"));

                // A passing result prints no message even at level 2, so Rep's averages reach only
                // the base message.
                if (level >= 1 && !this.c())
                {
                    sb.Append(": ");
                    sb.Append(Message);
                    sb.AppendLine();
                }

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
                // The full report is the level-2 form.
                return this.A(2);
            }
        }
    }
}
