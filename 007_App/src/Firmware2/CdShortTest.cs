/*
 * Runs the CD short check. The RecordLayout from the PenDevice gives the CD range (Marker..Offset)
 * and the CD and CS counts (FirstIndex, FirstCount). The device is started with the parameter's
 * GetStrategy() and zero. The CD values are taken from the front of the returned buffer. Each CD
 * channel in range passes when its value is at least GetStrategy(). If the device does not start,
 * A returns null instead of a failed result. CdShortTestResult prints per-channel status and the
 * in-range values, and uses the same text for key data.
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
using Inspection.Tests;

namespace Firmware2
{
    class CdShortTest : IMapView
    {

        /// <summary>
        /// test resistant for short test
        /// </summary>
        CdShortCheck Short_tRes;

        /// <summary>
        /// Replaced on every run and handed to the result, which uses it to pick the printed range.
        /// </summary>
        RecordLayout layout;

        public CdShortTest(CdShortCheck _Short_tRes) : base("CD short test") { this.Short_tRes = _Short_tRes; }

        public override TestOutcome A(DeviceLink _container, IControlHost _tp)
        {
            PenDevice container = _container as PenDevice;

            layout = container.A();

            int CDStart = layout.Marker;
            int CDEnd = layout.Offset;

            int CDNum = layout.FirstIndex;
            int CSNum = layout.FirstCount;

            ushort[] CDRes = new ushort[CDNum];
            ushort[] CDCSRes = new ushort[(CDNum + CSNum)];
            Sensor[] channels = new Sensor[CDNum];

            // All flags start false, so channels outside Marker..Offset are reported as "Not Test
            // Channel".
            for (int i = 0; i < CDNum; i++)
            {
                channels[i].A = false;
            }
            /*<<<Test begin>>>*/
            if (container.aN().A(((CdCsShortCheck)Short_tRes).GetStrategy(), (ushort)0))
            {
                bool _ret;
                // BlockCopy works in bytes. It skips the first 4 bytes and copies CDCSRes.Length*2
                // bytes. With 40 CD and 30 CS channels that means reading a 144-byte buffer and
                // filling 70 ushorts. A null buffer is reported as a failed result.
                var raw = container.aN().A(out _ret, 4 + (CDNum + CSNum) * 2);
                if (raw == null)
                    return new CdShortTestResult(container, layout, this, false, channels, CDRes);
                Buffer.BlockCopy(raw, 4, CDCSRes, 0, CDCSRes.Length * 2);
                // The first CDNum values are the CD channels.
                Buffer.BlockCopy(CDCSRes, 0, CDRes, 0, CDRes.Length * 2);

                for (int i = CDStart; i <= CDEnd; i++)
                {
                    channels[i].A = true;
                    // The check is one-sided and inclusive: with a threshold of 500, a value of
                    // 500 passes and 499 fails.
                    channels[i].a = (CDRes[i] >= ((CdCsShortCheck)Short_tRes).GetStrategy());
                    _ret &= channels[i].a;
                }

                // The result passes only when the read succeeded and every tested channel passed.
                return new CdShortTestResult(container, layout, this, _ret, channels, CDRes);
            }

            return null;
        }

        /// <summary>
        /// data class to keep test data
        /// </summary>
        public class CdShortTestResult : TestOutcome
        {
            public CdShortCheck shortCheck;

            public RecordLayout layout;
            /// <summary>
            /// Rs resistant
            /// </summary>
            public ushort[] responseCode;

            /// <summary>
            /// per channel result
            /// </summary>
            public Sensor[] channels;

            public CdShortTestResult(PenDevice container, RecordLayout local_layout, CdShortTest _test, bool _ret, Sensor[] _channels, ushort[] _RsResult) : base(_test.A(), container, _ret, TestKinds.General, false, "")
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
                sb.AppendLine("## Cd Short");

                // Writes one status word per channel from Marker to Offset.
                for (int i = layout.Marker; i <= layout.Offset; i++)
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

                sb.AppendLine("## Cd Resistance");

                // The length is Offset + 1 - Marker; for example, 5..44 gives 40 values, copied
                // from index Marker and comma-joined.
                ushort[] part = new ushort[(layout.Offset + 1 - layout.Marker)];

                Array.Copy(this.responseCode, layout.Marker, part, 0, part.Length);

                sb.AppendLine(String.Join(",", part));


                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// Key data is the same text as the full report.
            /// </summary>
            public override string C()
            {
                //key data
                return this.A(2);
            }
        }
    }
}
