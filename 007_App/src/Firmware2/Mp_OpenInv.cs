/*
 * Runs the CS open check the same way as the CD version, but for channels P() to p() out of H().
 * The device is started through aN().A with the parameter's strategy, min and max. The returned
 * bytes become one 16-bit value per CS channel. Each channel is held to a start-edge, end-edge or
 * middle window, with q() deciding which edge uses Limit..Cap and which uses Floor..Peak. Any
 * out-of-window channel fails the test, and the image is captured only when the dump flag is set.
 * CsOpenTestResult prints the values and lists failing channels.
 */
using System;
using System.Linq;
using System.Text;
using App.ParameterLinks;
using Diagnostics;
using App.Merging;
using C;
using ConfigFiles;
using Inspection.Tests;
using System.Runtime.CompilerServices;

namespace Firmware2
{
    /// <summary>
    /// CS open test
    /// </summary>
    class CsOpenTest : IMapView
    {
        /// <summary>
        /// parameter
        /// </summary>
        CsOpenTestCheck openCheck;

        public CsOpenTest(CsOpenTestCheck _openCheck) : base("CS open test") { this.openCheck = _openCheck; }

        public override TestOutcome A(DeviceLink _container, IControlHost _tp)
        {
            PenDevice container = _container as PenDevice;

            int CSStart = container.P();
            int CSEnd = container.p();
            int CSNum = container.H();

            // Only channels P() to p() get A set to true. The rest keep their defaults and are
            // never evaluated.
            Sensor[] channels = new Sensor[CSNum];

            for (int i = CSStart; i <= CSEnd; i++)
            {
                channels[i].A = true;
            }

            ushort[] csOpenData = new ushort[CSNum];
            // Sized to the tested span; for example, P() 0 and p() 29 give 30 values.
            ushort[] mpCSData = new ushort[CSEnd - CSStart + 1];
            /*<<<Test begin>>>*/
            if (container.aN().A(openCheck.GetStrategy(), openCheck.GetMin(), openCheck.GetMax()))//CS
            {
                bool _ret;
                // Requests 4 + CSNum*2 bytes, which is 64 bytes for 30 channels. On non-null data
                // the returned _ret is replaced with true, and then failing channels clear it.
                byte[] data = container.aN().A(out _ret, 4 + CSNum * 2);
                if (data != null)
                {
                    _ret = true;
                    FrameImage cd_st = null;
                    // The low byte is at 4+2i and the high byte at 5+2i; for example, bytes 0xE8
                    // then 0x03 give 1000.
                    for (int i = 0; i < CSNum; i++)
                        csOpenData[i] = (System.Convert.ToUInt16((data[(4 + (i * 2))] | ((data[((4 + (i * 2)) + 1)] << 8)))));

                    Array.Copy(csOpenData, CSStart, mpCSData, 0, CSEnd - CSStart + 1);

                    // When q() is true, the first GetStep() channels use Limit..Cap and the last
                    // use Floor..Peak; when it is false, the edges swap. Channels between the
                    // edges use Min..Max. With range 0..29 and step 3, channels 0 to 2 take the
                    // start window, 27 to 29 take the end window, and the start test is tried
                    // first.
                    if (container.q())
                    {
                        for (int i = CSStart; i <= CSEnd; i++)
                        {
                            if (i < CSStart + openCheck.GetStep())
                                channels[i].a = (csOpenData[i] >= openCheck.GetLimit() && csOpenData[i] <= openCheck.GetCap());
                            else if (i > CSEnd - openCheck.GetStep())
                                channels[i].a = (csOpenData[i] >= openCheck.GetFloor() && csOpenData[i] <= openCheck.GetPeak());
                            else
                                channels[i].a = (csOpenData[i] >= openCheck.GetMin() && csOpenData[i] <= openCheck.GetMax());

                            // The loop does not stop at a failure, so every CS channel in range
                            // ends up with a flag.
                            if (channels[i].a == false)//pattern fail
                                _ret = false;
                        }
                    }
                    else
                    {
                        for (int i = CSStart; i <= CSEnd; i++)
                        {
                            if (i < CSStart + openCheck.GetStep())
                                channels[i].a = (csOpenData[i] >= openCheck.GetFloor() && csOpenData[i] <= openCheck.GetPeak());
                            else if (i > CSEnd - openCheck.GetStep())
                                channels[i].a = (csOpenData[i] >= openCheck.GetLimit() && csOpenData[i] <= openCheck.GetCap());
                            else
                                channels[i].a = (csOpenData[i] >= openCheck.GetMin() && csOpenData[i] <= openCheck.GetMax());

                            if (channels[i].a == false)//pattern fail
                                _ret = false;
                        }
                    }

                    cd_st = null;

                    // The image step runs only with the dump flag set. It passes P(), p(), O() and
                    // o() to the capture call and leaves pass or fail untouched.
                    if (openCheck.GetDumpImage())
                    {
                        FrameCapture Lsr_Analysis_Obj = container.Ba();
                        if (Lsr_Analysis_Obj != null)
                            cd_st = Lsr_Analysis_Obj.A(container.P(), container.p(), container.O(), container.o());
                        if (cd_st != null)
                            cd_st.A(container.Q(), container.q(), container.R());
                    }

                    return new CsOpenTestResult(container, this, _ret, channels, mpCSData, cd_st);
                }
            }

            // Failure path for a device that did not start or sent no data. The values stay zero
            // and no channel has a set.
            return new CsOpenTestResult(container, this, false, channels, mpCSData, null);
        }

        /// <summary>
        /// data class to keep test data
        /// </summary>
        public class CsOpenTestResult : TestOutcome, IImageResult
        {
            /// <summary>
            /// Assigned straight from the runner's openCheck field; C() uses its Min and Max.
            /// </summary>
            public CsOpenTestCheck openCheck;

            /// <summary>
            /// per channel result
            /// </summary>
            public Sensor[] channel;

            /// <summary>
            /// average value of per channel
            /// </summary>
            public ushort[] average;

            /// <summary>
            /// These return the parameter's dump-image flag and strategy.
            /// </summary>
            public bool A() { return openCheck.GetDumpImage(); }

            public int c() { return openCheck.GetStrategy(); }

            /// <summary>
            /// detail result
            /// </summary>
            FrameImage image;

            /// <summary>
            /// detail result
            /// </summary>
            public FrameImage a() { return image; }

            /// <summary>
            /// Holds the image printed at level 2; it is null when none was captured.
            /// </summary>
            protected void A(FrameImage _image) { image = _image; }

            public CsOpenTestResult(PenDevice container, CsOpenTest _cst, bool _result, Sensor[] _channel, ushort[] _average, FrameImage _image) : base(_cst.A(), container, _result, TestKinds.Image, false, "")
            {
                openCheck = _cst.openCheck;
                this.channel = _channel;
                this.average = _average;
                this.A(_image);
            }

            public override string A(int _lv)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                sb.AppendLine(base.c() ? "Pass" : "Fail");

                // Level 1 adds the values for D().P() to D().p(), and level 2 adds the image text
                // when it exists.
                if (_lv >= 1)
                {
                    sb.AppendLine("## average");
                    for (int i = ((ReportEntry.TestResult)this).D().P(); i <= ((ReportEntry.TestResult)this).D().p(); i++)
                    {
                        sb.Append(this.average[i - ((ReportEntry.TestResult)this).D().P()].ToString() + ", ");
                    }
                    sb.AppendLine();
                }

                if (_lv >= 2)
                    if (a() != null)
                    {
                        sb.AppendLine("## image");
                        sb.Append(this.a().i());
                    }

                sb.AppendLine();

                return sb.ToString();
            }

            public override string C()
            {
                //key data
                StringBuilder sb = new StringBuilder();

                // Only failing channels are written, checked against Min and Max alone. A channel
                // that failed an edge window yet lies inside Min..Max leaves no line. For example,
                // Min 200 and value 150 on channel 4 gives "CS[4] = 150 (<200)".
                for (int i = ((ReportEntry.TestResult)this).D().P(); i <= ((ReportEntry.TestResult)this).D().p(); i++)
                {
                    if (!channel[i].a)
                    {
                        ushort v = this.average[i - ((ReportEntry.TestResult)this).D().P()];
                        if (v > openCheck.GetMax())
                        {
                            sb.AppendFormat("CS[{0}] = {1} (>{2})", i, v, openCheck.GetMax());
                            sb.AppendLine();
                        }
                        if (v < openCheck.GetMin())
                        {
                            sb.AppendFormat("CS[{0}] = {1} (<{2})", i, v, openCheck.GetMin());
                            sb.AppendLine();
                        }
                    }
                }

                return sb.ToString();
            }
        }
    }
}
