/*
 * Runs the CS short check. The device is started with zero and the parameter's GetCsThreshold().
 * The returned buffer holds CD values followed by CS values, and only the CS part is kept. Each CS
 * channel from SecondIndex to SecondCount passes when its value is at least GetCsThreshold(). A
 * device that does not start makes A return null. CsShortTestResult prints a status per channel
 * for D().P()..D().p() and the values for the layout's range, and key data is the full report.
 */
using System;
using System.Linq;
using System.Text;
using ImageChecks.Short;
using App.ParameterLinks;
using C;
using App.Merging;
using Diagnostics;
using ConfigFiles;

namespace Firmware2
{
    class CsShortTest : IMapView
    {

        /// <summary>
        /// test resistant for short test
        /// </summary>
        CsShortCheck Short_tRes;

        /// <summary>
        /// Overwritten on each run and passed to the result for the value range.
        /// </summary>
        RecordLayout layout;

        public CsShortTest(CsShortCheck _Short_tRes) : base("CS short test") { this.Short_tRes = _Short_tRes; }

        public override TestOutcome A(DeviceLink _container, IControlHost _tp)
        {
            PenDevice container = _container as PenDevice;

            layout = container.A();

            int CSStart = layout.SecondIndex;
            int CSEnd = layout.SecondCount;
            int CDNum = layout.FirstIndex;
            int CSNum = layout.FirstCount;

            ushort[] CDRes = new ushort[CDNum];
            ushort[] CSRes = new ushort[CSNum];
            ushort[] CDCSRes = new ushort[(CDNum + CSNum)];
            Sensor[] channels = new Sensor[CSNum];

            // Everything starts untested, so only SecondIndex..SecondCount ever shows Pass or
            // Fail.
            for (int i = 0; i < CSNum; i++)
            {
                channels[i].A = false;
            }
            /*<<<Test begin>>>*/
            if (container.aN().A((ushort)0, this.Short_tRes.GetCsThreshold()))
            {
                bool _ret;
                // Skips 4 bytes and copies (CDNum + CSNum)*2 bytes as ushorts; for example, 40 +
                // 30 channels take bytes 4 to 143. A null buffer throws.
                var raw = container.aN().A(out _ret, 4 + (CDNum + CSNum) * 2);
                if (raw == null)
                    return new CsShortTestResult(container, layout, this, false, channels, CSRes);
                Buffer.BlockCopy(raw, 4, CDCSRes, 0, CDCSRes.Length * 2);
                // The CS values start after the CD values, at byte CDRes.Length*2; with 40 CD
                // channels that is byte 80, which is element 40.
                Buffer.BlockCopy(CDCSRes, (CDRes.Length * 2), CSRes, 0, CSRes.Length * 2);

                for (int i = CSStart; i <= CSEnd; i++)
                {
                    channels[i].A = true;
                    // Passes when the value is at or above the threshold, with no upper bound.
                    channels[i].a = (CSRes[i] >= Short_tRes.GetCsThreshold());
                    _ret &= channels[i].a;
                }

                // The result passes only when the read succeeded and every tested channel passed.
                return new CsShortTestResult(container, layout, this, _ret, channels, CSRes);
            }

            return null;
        }

        /// <summary>
        /// data class to keep test data
        /// </summary>
        public class CsShortTestResult : TestOutcome
        {
            /// <summary>
            /// origin test resistance
            /// </summary>
            public CsShortCheck shortCheck;

            public RecordLayout layout;
            /// <summary>
            /// Rs resistant
            /// </summary>
            public ushort[] responseCode;

            public Sensor[] channels;

            public CsShortTestResult(PenDevice container, RecordLayout local_layout, CsShortTest _test, bool _ret, Sensor[] _channels, ushort[] _RsResult) : base(_test.A(), container, _ret, TestKinds.General, false, "")
            {
                layout = local_layout;
                shortCheck = _test.Short_tRes;
                this.channels = _channels;
                this.responseCode = _RsResult;
            }
        
            public override string A(int _lv)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                sb.AppendLine(this.c() ? "Pass" : "Fail");

                sb.AppendLine("## Status");
                sb.AppendLine("## Cs Short");

                // The status rows follow the device range D().P()..D().p(), while the values below
                // use the layout's SecondIndex..SecondCount.
                for (int i = ((ReportEntry.TestResult)this).D().P(); i <= ((ReportEntry.TestResult)this).D().p(); i++)
                {
                    if (this.channels[i].A == true && this.channels[i].a == true)
                    {
                        sb.Append("Pass, ");
                    }
                    else if (this.channels[i].A == true && this.channels[i].a == false)
                    {
                        sb.Append("Fail, ");
                    }
                    else
                    {
                        sb.Append("Not Test Channel, ");
                    }
                }
                sb.AppendLine();

                sb.AppendLine("## Cs Resistance");

                // The length is SecondCount + 1 - SecondIndex; for example, 0..29 gives 30 values.
                ushort[] part = new ushort[(layout.SecondCount + 1 - layout.SecondIndex)];

                Array.Copy(this.responseCode, layout.SecondIndex, part, 0, part.Length);

                sb.AppendLine(String.Join(",", part));


                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// Key data repeats the full report.
            /// </summary>
            public override string C()
            {
                //key data
                return this.A(2);
            }
        }
    }
}
