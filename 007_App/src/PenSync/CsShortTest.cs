/*
 * Runs the CS short test. It reads a record layout from the device, sends the short-test command
 * with the CS threshold and takes the CS part of the reply, which follows the CD values. Each
 * channel in the SecondIndex to SecondCount range passes when its value is at least the threshold.
 * CsShortResult prints a status word per channel and the values of the tested range. A command
 * that is not accepted makes the step return null.
 */
using App.Merging;
using App.ParameterLinks;
using C;
using ConfigFiles;
using System;
using System.Text;

namespace PenSync
{
    class CsShortTest : IMapView
    {
        private Inspection.Tests.CsShortTest settings;
        /// <summary>
        /// Replaced on every run; the result keeps the same reference for its report ranges.
        /// </summary>
        private RecordLayout layout;

        public CsShortTest(Inspection.Tests.CsShortTest settings)
            : base("CS short test")
        {
            this.settings = settings;
        }

        /// <summary>
        /// The tested range runs from layout.SecondIndex to layout.SecondCount inclusive. cdCount
        /// and csCount come from FirstIndex and FirstCount, and the reply must hold 4 header bytes
        /// plus two bytes per CD and CS channel.
        /// </summary>
        public override TestOutcome A(DeviceLink link, IControlHost host)
        {
            ScanDevice device = link as ScanDevice;
            layout = device.A();
            int first = layout.SecondIndex;
            int last = layout.SecondCount;
            int cdCount = layout.FirstIndex;
            int csCount = layout.FirstCount;
            ushort[] cdValues = new ushort[cdCount];
            ushort[] resistances = new ushort[csCount];
            ushort[] allValues = new ushort[cdCount + csCount];
            Sensor[] channels = new Sensor[csCount];
            // Every channel starts as not tested; only the range in the loop below is switched on.
            for (int j = 0; j < csCount; j++)
            {
                channels[j].A = false;
            }

            if (device.aN().A(0, settings.GetCsThreshold()))
            {
                byte[] response = device.aN().A(out var passed, 4 + (cdCount + csCount) * 2);
                // The first copy fills allValues with every reply value in machine byte order.
                Buffer.BlockCopy(response, 4, allValues, 0, allValues.Length * 2);
                // The source offset skips the CD part: with cdCount 40, copying starts at byte 80
                // of allValues, so resistances[0] is the first CS value.
                Buffer.BlockCopy(allValues, cdValues.Length * 2, resistances, 0, resistances.Length * 2);
                for (int i = first; i <= last; i++)
                {
                    channels[i].A = true;
                    // The comparison is inclusive: a value equal to GetCsThreshold passes.
                    channels[i].a = resistances[i] >= settings.GetCsThreshold();
                    passed &= channels[i].a;
                }

                return new CsShortResult(device, layout, this, passed, channels, resistances);
            }

            return null;
        }

        public class CsShortResult : TestOutcome
        {
            public Inspection.Tests.CsShortTest settings;
            public RecordLayout channelRange;
            public ushort[] resistances;
            public Sensor[] channelResults;

            public CsShortResult(ScanDevice device, RecordLayout layout, CsShortTest test, bool passed, Sensor[] channelResults, ushort[] resistances)
                : base(test.A(), device, passed, TestKinds.General, false, "")
            {
                channelRange = layout;
                settings = test.settings;
                this.channelResults = channelResults;
                this.resistances = resistances;
            }

            /// <summary>
            /// inp is not read. The status loop uses the device's P to p range and prints Pass,
            /// Fail or Not Test Channel per channel. The value line uses the layout's SecondIndex
            /// to SecondCount: with 3 and 8 it prints six values.
            /// </summary>
            public override string A(int inp)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                stringBuilder.AppendLine(c() ? "Pass" : "Fail");
                stringBuilder.AppendLine("## Status");
                stringBuilder.AppendLine("## Cs Short");
                int first = ((ReportEntry.TestResult)this).D().P();
                int last = ((ReportEntry.TestResult)this).D().p();
                for (int i = first; i <= last; i++)
                {
                    if (channelResults[i].A && channelResults[i].a)
                    {
                        stringBuilder.Append("Pass, ");
                    }
                    else if (channelResults[i].A && !channelResults[i].a)
                    {
                        stringBuilder.Append("Fail, ");
                    }
                    else
                    {
                        stringBuilder.Append("Not Test Channel, ");
                    }
                }

                stringBuilder.AppendLine();
                stringBuilder.AppendLine("## Cs Resistance");
                ushort[] array = new ushort[channelRange.SecondCount + 1 - channelRange.SecondIndex];
                Array.Copy(resistances, channelRange.SecondIndex, array, 0, array.Length);
                stringBuilder.AppendLine(string.Join(",", array));
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }

            /// <summary>
            /// The summary reuses the full report.
            /// </summary>
            public override string C()
            {
                return A(2);
            }
        }
    }
}
