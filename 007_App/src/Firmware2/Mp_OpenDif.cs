/*
 * Runs the CD open check. The device is asked through aN().a to start, using the parameter's
 * strategy, min and max. If it starts and returns data, the buffer is decoded into one 16-bit
 * value per CD channel. Each channel from O() to o() is checked against one of three inclusive
 * windows, chosen by whether it lies within GetStep() channels of the start, within GetStep() of
 * the end, or in the middle. R() decides which edge gets which window. Any failing channel fails
 * the test. An image is added only when GetDumpImage() is set. CdOpenTestResult renders the values
 * and the failing channels.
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
    /// CD open test
    /// </summary>
    class CdOpenTest : IMapView
    {
        /// <summary>
        /// parameter
        /// </summary>
        CdOpenTestCheck openCheck;
        
        public CdOpenTest(CdOpenTestCheck _openCheck) : base("CD open test") { this.openCheck = _openCheck; }

        public override TestOutcome A(DeviceLink _container, IControlHost _tp)
        {
            PenDevice container = _container as PenDevice;

            int CDStart = container.O();
            int CDEnd = container.o();
            int CDNum = container.g();

            // A marks a channel as inside the tested range and a holds its pass flag. Channels
            // outside O()..o() keep their defaults.
            Sensor[] channels = new Sensor[CDNum];

            for (int i = CDStart; i <= CDEnd; i++)
            {
                channels[i].A = true;
            }

            ushort[] cdOpenData = new ushort[CDNum];
            // Holds one value per tested channel; for example, start 0 and end 39 give 40.
            ushort[] mpCDData = new ushort[CDEnd - CDStart + 1];
            /*<<<Test begin>>>*/
            if (container.aN().a(openCheck.GetStrategy(), openCheck.GetMin(), openCheck.GetMax()))//CD
            {
                bool _ret;
                // The read asks for 4 + CDNum*2 bytes, so 40 channels means 84 bytes. Whatever
                // _ret the read reports is overwritten with true once data arrives, and then only
                // failing channels clear it.
                byte[] data = container.aN().A(out _ret, 4 + CDNum * 2);
                if (data != null)
                {
                    _ret = true;
                    FrameImage cd_st = null;
                    // Each value is little-endian: the low byte is at 4+2i and the high byte at
                    // 5+2i. For example, 0x34 then 0x12 gives 0x1234, which is 4660.
                    for (int i = 0; i < CDNum; i++)
                        cdOpenData[i] = Convert.ToUInt16(((data[(4 + i * 2)] | (data[((4 + i * 2) + 1)] << 8))));

                    Array.Copy(cdOpenData, CDStart, mpCDData, 0, CDEnd - CDStart + 1);

                    // When R() is true, the first GetStep() channels use Limit..Cap and the last
                    // use Floor..Peak; when it is false, the two are swapped, and the middle
                    // always uses Min..Max. With start 0, end 39 and step 2, channels 0 and 1 take
                    // the start window, 38 and 39 (i > 37) take the end window, and 2 to 37 take
                    // Min..Max. If the two edge zones overlap, the start window wins because it is
                    // tested first.
                    if (container.R())
                    {
                        for (int i = CDStart; i <= CDEnd; i++)
                        {
                            if (i < CDStart + openCheck.GetStep())
                                channels[i].a = (cdOpenData[i] >= openCheck.GetLimit() && cdOpenData[i] <= openCheck.GetCap());
                            else if (i > CDEnd - openCheck.GetStep())
                                channels[i].a = (cdOpenData[i] >= openCheck.GetFloor() && cdOpenData[i] <= openCheck.GetPeak());
                            else
                                channels[i].a = (cdOpenData[i] >= openCheck.GetMin() && cdOpenData[i] <= openCheck.GetMax());
                            
                            // There is no break, so every channel in range gets its own flag for
                            // the report.
                            if (channels[i].a == false)//pattern fail
                                _ret = false;
                        }
                    }
                    else
                    {
                        for (int i = CDStart; i <= CDEnd; i++)
                        {
                            if (i < CDStart + openCheck.GetStep())
                                channels[i].a = (cdOpenData[i] >= openCheck.GetFloor() && cdOpenData[i] <= openCheck.GetPeak());
                            else if (i > CDEnd - openCheck.GetStep())
                                channels[i].a = (cdOpenData[i] >= openCheck.GetLimit() && cdOpenData[i] <= openCheck.GetCap());
                            else
                                channels[i].a = (cdOpenData[i] >= openCheck.GetMin() && cdOpenData[i] <= openCheck.GetMax());

                            if (channels[i].a == false)//pattern fail
                                _ret = false;
                        }
                    }

                    cd_st = null;

                    // Image capture is optional and never changes the pass flag. If no
                    // FrameCapture is available or it returns null, the result simply has no
                    // image.
                    if (openCheck.GetDumpImage())
                    {
                        FrameCapture Lsr_Analysis_Obj = container.Ba();
                        if (Lsr_Analysis_Obj != null)
                            cd_st = Lsr_Analysis_Obj.A(container.P(), container.p(), container.O(), container.o());
                        if (cd_st != null)
                            cd_st.A(container.Q(), container.q(), container.R());
                    }

                    return new CdOpenTestResult(container, this, _ret, channels, mpCDData, cd_st);
                }
            }

            // Reached when the device does not start or returns no data. The result is a failure,
            // with in-range channels flagged A but not evaluated and the values left at zero.
            return new CdOpenTestResult(container, this, false, channels, mpCDData, null);
        }

        /// <summary>
        /// data class to keep test data
        /// </summary>
        public class CdOpenTestResult : TestOutcome, IImageResult
        {
            /// <summary>
            /// Built from the runner's parameter; C() reads only its Min and Max.
            /// </summary>
            public CdOpenTestCheck openCheck;

            /// <summary>
            /// per channel result
            /// </summary>
            public Sensor[] channel;

            /// <summary>
            /// average value of per channel
            /// </summary>
            public ushort[] average;

            /// <summary>
            /// These expose the parameter's dump-image flag and strategy from the result.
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
            /// Stores the optional frame image that a() returns and that A(int) prints at level 2.
            /// </summary>
            protected void A(FrameImage _image) { image = _image; }

            public CdOpenTestResult(PenDevice container, CdOpenTest _cdt, bool _result, Sensor[] _channel, ushort[] _average, FrameImage _image) : base(_cdt.A(), container, _result, TestKinds.Image, false, "")
            {
                openCheck = new CdOpenTestCheck(_cdt.openCheck);
                this.channel = _channel;
                this.average = _average;
                this.A(_image);
            }

            public override string A(int _lv)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                sb.AppendLine(base.c() ? "Pass" : "Fail");

                // Level 0 gives only the header and pass or fail. Level 1 adds the values for
                // indices D().O() to D().o(). Level 2 also adds the image text when one was
                // captured.
                if (_lv >= 1)
                {
                    sb.AppendLine("## average");
                    for (int i = ((ReportEntry.TestResult)this).D().O(); i <= ((ReportEntry.TestResult)this).D().o(); i++)
                    {
                        sb.Append(this.average[i - ((ReportEntry.TestResult)this).D().O()].ToString() + ", ");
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
                // Only failing channels are listed, and they are compared with the middle Min/Max
                // alone. An edge channel that failed its own window but lies inside Min..Max
                // prints nothing. For example, Max 900 and value 950 on channel 5 gives "CD[5] =
                // 950 (>900)".
                for (int i = ((ReportEntry.TestResult)this).D().O(); i <= ((ReportEntry.TestResult)this).D().o(); i++)
                {
                    if (!channel[i].a)
                    {
                        ushort v = this.average[i - ((ReportEntry.TestResult)this).D().O()];
                        if (v > openCheck.GetMax())
                        {
                            sb.AppendFormat("CD[{0}] = {1} (>{2})", i, v, openCheck.GetMax());
                            sb.AppendLine();
                        }
                        if (v < openCheck.GetMin())
                        {
                            sb.AppendFormat("CD[{0}] = {1} (<{2})", i, v, openCheck.GetMin());
                            sb.AppendLine();
                        }
                    }
                }

                return sb.ToString();
            }
        }
    }
}
