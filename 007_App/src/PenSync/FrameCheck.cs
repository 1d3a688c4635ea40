/*
 * Runs one frame-image check against a scan device. It reads a record layout, captures an image
 * for the configured frame count, takes the image's statistics and judges them by a range test, a
 * uniformity test or both, as the settings select. Every outcome, including a capture failure, is
 * wrapped in a FrameResult. That result keeps the settings and the image so the report methods can
 * later print a pass line, optionally the image dump, and a list of pixels outside the
 * MaxValue/MinValue limits.
 */
using System.Linq;
using System.Text;

namespace PenSync
{
    /// <summary>
    /// 单帧图像有坏点测试
    /// </summary>
    class FrameCheck : App.ParameterLinks.IMapView
    {
        /// <summary>
        /// Held for the check's lifetime and copied into each FrameResult it creates, so later
        /// report calls use the same limits as the run.
        /// </summary>
        Calibration.SinglePoint.FrameImageDataCheck settings;

        public FrameCheck(Calibration.SinglePoint.FrameImageDataCheck config) : base("Frame image data check")
        {
            settings = config;
        }
        
        /// <summary>
        /// Any exception thrown while capturing or computing statistics ends in the catch below as
        /// a failed result with no image.
        /// </summary>
        public override App.ParameterLinks.IMapView.TestOutcome A(App.Merging.DeviceLink link, ConfigFiles.IControlHost host)
        {
            ConfigFiles.ScanDevice device = link as ConfigFiles.ScanDevice;
            try
            {
                //1. 获得设备，截取画面
                App.Merging.RecordLayout layout = device.A();

                //2. 根据数组索引
                C.FrameImage image = device.A((int)settings.NumFrames, layout);

                //3. 检查该幅图像的最大值与最小值：max < MaxValue，同时 min > MinValue
                C.FrameImage.FrameStatistics ArrayValue = image.j();
                // pass starts true and the uniformity step can only lower it. With both checks
                // selected the frame passes only if both do; with only uniformity selected the
                // range test never enters.
                bool pass = true;
                string value = string.Empty;
                
                if (settings.RangeCheck)
                {
                    // The separator is added only when uniformity text will follow, e.g. "Value:
                    // 120 ~ 3900, Uniformity: 3.1%".
                    value += string.Format("Value: {0} ~ {1}", ArrayValue.a(), ArrayValue.A()) + ((settings.UniformityCheck) ? ", " : "");
                    pass = ArrayValue.A() < settings.MaxValue && ArrayValue.a() > settings.MinValue;
                }
                
                if (settings.UniformityCheck)
                {
                    // A zero A() would be the divisor of the ratio below, so it is reported as an
                    // error and fails instead.
                    if (ArrayValue.A() == 0)
                    {
                        value += "Uniformity Max Value Error";
                        pass = false;
                    }
                    else
                    {
                        // Ratio of a() to A() in percent: 800 and 1000 give 80.0, which fails
                        // against a UniformityCriteria of 85. The comparison uses the unrounded
                        // float, not the F1 text.
                        float result = 100f * ArrayValue.a() / ArrayValue.A();
                        value += "Uniformity: " + result.ToString("F1")  + "%";
                        if (result < settings.UniformityCriteria)
                            pass = false;
                    }
                } 
                // With neither check selected nothing was measured, so the text is replaced and
                // the result fails.
                if (!settings.RangeCheck && !settings.UniformityCheck)
                {
                    value = "Selection Error";
                    pass = false;
                }

                return new FrameResult(device, this, pass, image, value);  
            }
            catch
            {
                return new FrameResult(device, this, false, null, "Image Acquired FAIL");
            }
        }

        /// <summary>
        /// Keeps the settings and captured image so the report methods can reproduce both the image
        /// dump and the out-of-limit pixel list after the test has run.
        /// </summary>
        public class FrameResult : App.ParameterLinks.IMapView.TestOutcome, C.IImageResult
        {
            public UniformityTestBase Settings;
            private C.FrameImage image;
            [System.Runtime.CompilerServices.SpecialName]
            public bool A() { return Settings.DumpImage; }
            [System.Runtime.CompilerServices.SpecialName]
            public int NumFrames() { return Settings.NumFrames; }
            [System.Runtime.CompilerServices.SpecialName]
            public C.FrameImage a() { return image; }
            [System.Runtime.CompilerServices.SpecialName]
            protected void SetImage(C.FrameImage Value) { image = Value; }

            /// <param name="device">驗證設備, 要先截出畫面</param>
            /// <param name="check">驗證方法</param>
            /// <param name="passed">驗證結果</param>
            /// <param name="frame">驗證圖片</param>
            /// <param name="message">異常訊息</param>
            public FrameResult(ConfigFiles.ScanDevice device, FrameCheck check, bool passed, C.FrameImage frame, string message)
                : base(check.A(), device, passed, global::C.TestKinds.Image, false, message)
            {
                // Links the result to the device and copies the check's settings before storing
                // the frame, which is null when capture failed.
                this.A((App.Merging.DeviceLink)device);
                this.Settings = check.settings;
                this.SetImage(frame);
            }

            /// <summary>
            /// The level argument is not read. The output is always the header and the pass/fail
            /// line with the base message, plus the image only when one exists and DumpImage is
            /// set.
            /// </summary>
            public override string A(int level)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("# " + ((C.ReportEntry.TestResult)this).c());
                sb.AppendLine((base.c() ? "Pass" : "Fail") + " (" + this.e() + ")");

                if (this.a() != null && A() == true)
                {
                    sb.AppendLine("## image");
                    sb.Append(this.a().i());
                }
                sb.AppendLine("");

                return sb.ToString();
            }

            public override string C()
            {
                StringBuilder sb = new StringBuilder();
                ((C.ReportEntry.TestResult)this).D().O();
                ((C.ReportEntry.TestResult)this).D().o();
                ((C.ReportEntry.TestResult)this).D().P();
                ((C.ReportEntry.TestResult)this).D().p();
                // A failed capture leaves no image, so the empty text is returned.
                if (a() == null)
                    return sb.ToString();
                // Outer index i runs to a() and inner j to A(), and the value is read as A(j, i),
                // so the label prints i first. For example, 4100 at i=2, j=5 with MaxValue 4000
                // gives "Pixel[2, 5] = 4100(4000)".
                for (int i = 0; i < a().a(); i++)
                {
                    for (int j = 0; j < a().A(); j++)
                    {
                        float val = a().A(j, i);

                        if (val > Settings.MaxValue)
                        {
                            string content = null;
                            content = "Pixel[" + i.ToString() + ", " + j.ToString() + "] = " + val.ToString() + "(" + Settings.MaxValue.ToString() + ")";
                            sb.AppendLine(content);
                        }

                        // Tested separately from the MaxValue case, so one pixel yields two lines
                        // only if MinValue is above MaxValue.
                        if (val < Settings.MinValue)
                        {
                            string content = null;
                            content = "Pixel[" + i.ToString() + ", " + j.ToString() + "] = " + val.ToString() + "(" + Settings.MinValue.ToString() + ")";
                            sb.AppendLine(content);
                        }
                    }
                }
                return sb.ToString();
            }
        }
    }
}
