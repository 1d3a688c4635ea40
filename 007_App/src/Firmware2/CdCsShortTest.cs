/*
 * Runs the CD and CS short checks in one device pass. The layout supplies both ranges and both
 * counts. The device is started with GetStrategy() and GetCsThreshold(), and the returned buffer
 * is split into CD values followed by CS values. CD channels pass at or above GetStrategy() and CS
 * channels at or above GetCsThreshold(). If the device does not start, A returns null.
 * CdCsShortTestResult prints CD status, CS status, then CD and CS values, and that report is also
 * the key data.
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
    class CdCsShortTest : IMapView
    {

        /// <summary>
        /// parameter
        /// </summary>
        CdCsShortCheck shortCheck;

        /// <summary>
        /// Replaced on every run and kept by the result so its printed ranges match the run.
        /// </summary>
        RecordLayout layout;

        public CdCsShortTest(CdCsShortCheck _shortCheck) : base("CD CS short test") { this.shortCheck = _shortCheck; }

        public override TestOutcome A(DeviceLink _container, IControlHost _tp)
        {
            PenDevice container = _container as PenDevice;

            layout = container.A();

            int CSStart = layout.SecondIndex;
            int CSEnd = layout.SecondCount;
            int CDStart = layout.Marker;
            int CDEnd = layout.Offset;
            int CDNum = layout.FirstIndex;
            int CSNum = layout.FirstCount;

            ushort[] CDRes = new ushort[CDNum];
            ushort[] CSRes = new ushort[CSNum];
            ushort[] CDCSRes = new ushort[(CDNum + CSNum)];
            Sensor[] cdChannels = new Sensor[CDNum];
            Sensor[] csChannels = new Sensor[CSNum];

            // Both flag arrays start untested, so only the layout ranges are marked as tested
            // below.
            for (int i = 0; i < CDNum; i++)
            {
                cdChannels[i].A = false;
            }

            for (int i = 0; i < CSNum; i++)
            {
                csChannels[i].A = false;
            }
            /*<<<Test begin>>>*/
            if (container.aN().A(shortCheck.GetStrategy(), shortCheck.GetCsThreshold()))
            {
                bool _ret;
                // Skips 4 bytes of the buffer and copies (CDNum + CSNum)*2 bytes; for example, 40
                // CD and 30 CS channels fill 70 ushorts from bytes 4 to 143. A null buffer throws.
                var raw = container.aN().A(out _ret, 4 + (CDNum + CSNum) * 2);
                if (raw == null)
                    return new CdCsShortTestResult(container, layout, this, false, cdChannels, csChannels, CDRes, CSRes);
                Buffer.BlockCopy(raw, 4, CDCSRes, 0, CDCSRes.Length * 2);
                // The first CDNum values go to CD, and the values from byte CDRes.Length*2 onward
                // go to CS; with 40 CD channels, CS starts at byte 80, which is element 40.
                Buffer.BlockCopy(CDCSRes, 0, CDRes, 0, CDRes.Length * 2);
                Buffer.BlockCopy(CDCSRes, (CDRes.Length * 2), CSRes, 0, CSRes.Length * 2);

                // Each side uses its own inclusive range and its own one-sided threshold. With a
                // CD threshold of 300, a CD value of 300 passes and 299 fails.
                for (int i = CDStart; i <= CDEnd; i++)
                {
                    cdChannels[i].A = true;
                    cdChannels[i].a = (CDRes[i] >= shortCheck.GetStrategy());
                    _ret &= cdChannels[i].a;
                }
                for (int i = CSStart; i <= CSEnd; i++)
                {
                    csChannels[i].A = true;
                    csChannels[i].a = (CSRes[i] >= shortCheck.GetCsThreshold());
                    _ret &= csChannels[i].a;
                }

                // The result passes only when the read succeeded and every tested channel passed.
                return new CdCsShortTestResult(container, layout, this, _ret, cdChannels, csChannels, CDRes, CSRes);
            }

            return null;
        }

        /// <summary>
        /// data class to keep test data
        /// </summary>
        public class CdCsShortTestResult : TestOutcome
        {
            /// <summary>
            /// origin test resistance
            /// </summary>
            public CdCsShortCheck shortCheck;

            public RecordLayout layout;

            /// <summary>
            /// Rs resistant
            /// </summary>
            public ushort[] responseCode;

            /// <summary>
            /// The CS values, indexed by channel; responseCode holds the CD ones.
            /// </summary>
            public ushort[] csResponseCode;

            public Sensor[] cdChannels;
            public Sensor[] csChannels;

            public CdCsShortTestResult(PenDevice container, RecordLayout local_layout, CdCsShortTest _test, bool _ret, Sensor[] _cdChannels, Sensor[] _csChannels, ushort[] _CDResult, ushort[] _CSResult) : base(_test.A(), container, _ret, TestKinds.General, false, "")
            {
                layout = local_layout;
                shortCheck = _test.shortCheck;
                this.cdChannels = _cdChannels;
                this.csChannels = _csChannels;
                this.responseCode = _CDResult;
                this.csResponseCode = _CSResult;
            }
        
            public override string A(int _lv)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                sb.AppendLine(this.c() ? "Pass" : "Fail");

                sb.AppendLine("## Status");
                sb.AppendLine("## Cd Short");

                // CD status covers the layout's Marker..Offset.
                for (int i = layout.Marker; i <= layout.Offset; i++)
                {
                    if (this.cdChannels[i].A == true && this.cdChannels[i].a == true)
                    {
                        sb.Append("Pass, ");
                    }
                    else if (this.cdChannels[i].A == true && this.cdChannels[i].a == false)
                    {
                        sb.Append("Fail, ");
                    }
                    else
                    {
                        sb.Append("Not Test Channel, ");
                    }
                }
                sb.AppendLine();

                sb.AppendLine("## Cs Short");

                // CS status follows the device range D().P()..D().p() rather than the layout.
                for (int i = ((ReportEntry.TestResult)this).D().P(); i <= ((ReportEntry.TestResult)this).D().p(); i++)
                {
                    if (this.csChannels[i].A == true && this.csChannels[i].a == true)
                    {
                        sb.Append("Pass, ");
                    }
                    else if (this.csChannels[i].A == true && this.csChannels[i].a == false)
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

                // Holds Offset + 1 - Marker CD values; for example, 0..39 gives 40.
                ushort[] part = new ushort[(layout.Offset + 1 - layout.Marker)];

                Array.Copy(this.responseCode, layout.Marker, part, 0, part.Length);

                sb.AppendLine(String.Join(",", part));

                sb.AppendLine("## Cs Resistance");

                // Holds SecondCount + 1 - SecondIndex CS values, copied from index SecondIndex.
                ushort[] part2 = new ushort[(layout.SecondCount + 1 - layout.SecondIndex)];

                Array.Copy(this.csResponseCode, layout.SecondIndex, part2, 0, part2.Length);

                sb.AppendLine(String.Join(",", part2));


                sb.AppendLine();

                return sb.ToString();
            }

            /// <summary>
            /// Key data is the whole report.
            /// </summary>
            public override string C()
            {
                //key data
                return this.A(2);
            }
        }
    }
}
