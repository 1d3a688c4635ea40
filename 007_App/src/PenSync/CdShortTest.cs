/*
 * Runs the CD short test. It reads a record layout from the device, sends the short-test command
 * with the CD threshold and takes the CD part of the reply. Each channel in the Marker to Offset
 * range passes when its value is at least the threshold. CdShortResult prints a status word per
 * channel and the values of the tested range. A command that is not accepted makes the step return
 * null instead of a result.
 */
using App.Merging;
using App.ParameterLinks;
using C;
using ConfigFiles;
using System;
using System.Text;

namespace PenSync
{
    class CdShortTest : IMapView
    {
        private Inspection.Tests.CdShortTest settings;
        /// <summary>
        /// Replaced on every run; the result keeps the same reference for its report ranges.
        /// </summary>
        private RecordLayout layout;

        public CdShortTest(Inspection.Tests.CdShortTest settings)
            : base("CD short test")
        {
            this.settings = settings;
        }

        /// <summary>
        /// cdCount and csCount come from the layout's FirstIndex and FirstCount. The reply must
        /// hold 4 header bytes plus two bytes for every CD and CS channel.
        /// </summary>
        public override TestOutcome A(DeviceLink link, IControlHost host)
        {
            ScanDevice device = link as ScanDevice;
            layout = device.A();
            int first = layout.Marker;
            int last = layout.Offset;
            int cdCount = layout.FirstIndex;
            int csCount = layout.FirstCount;
            ushort[] resistances = new ushort[cdCount];
            ushort[] allValues = new ushort[cdCount + csCount];
            Sensor[] channels = new Sensor[cdCount];
            // Every channel starts as not tested; only Marker to Offset are switched on below.
            for (int j = 0; j < cdCount; j++)
            {
                channels[j].A = false;
            }

            if (device.aN().A(((Calibration.SinglePoint.CdCsShortTest)settings).Info(), 0))
            {
                byte[] response = device.aN().A(out var passed, 4 + (cdCount + csCount) * 2);
                if (response == null)
                {
                    return null;
                }
                // Buffer.BlockCopy copies raw bytes, so each ushort takes the machine's byte
                // order. The second copy keeps the leading cdCount values, which form the CD part
                // of the reply.
                Buffer.BlockCopy(response, 4, allValues, 0, allValues.Length * 2);
                Buffer.BlockCopy(allValues, 0, resistances, 0, resistances.Length * 2);
                for (int i = first; i <= last; i++)
                {
                    channels[i].A = true;
                    // The comparison is inclusive: a value equal to the threshold passes.
                    channels[i].a = resistances[i] >= ((Calibration.SinglePoint.CdCsShortTest)settings).Info();
                    passed &= channels[i].a;
                }

                return new CdShortResult(device, layout, this, passed, channels, resistances);
            }

            return null;
        }

        public class CdShortResult : TestOutcome
        {
            public Inspection.Tests.CdShortTest settings;
            public RecordLayout channelRange;
            public ushort[] resistances;
            public Sensor[] channelResults;

            public CdShortResult(ScanDevice device, RecordLayout layout, CdShortTest test, bool passed, Sensor[] channelResults, ushort[] resistances)
                : base(test.A(), device, passed, TestKinds.General, false, "")
            {
                channelRange = layout;
                settings = test.settings;
                this.channelResults = channelResults;
                this.resistances = resistances;
            }

            /// <summary>
            /// inp is not read. Each channel in range prints Pass if tested and passing, Fail if
            /// tested and failing, and Not Test Channel otherwise. Example: Marker 2 and Offset 5
            /// print four status words, then the values at indices 2 to 5.
            /// </summary>
            public override string A(int inp)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                stringBuilder.AppendLine(c() ? "Pass" : "Fail");
                stringBuilder.AppendLine("## Status");
                stringBuilder.AppendLine("## Cd Short");
                int first = channelRange.Marker;
                int last = channelRange.Offset;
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
                stringBuilder.AppendLine("## Cd Resistance");
                ushort[] array = new ushort[channelRange.Offset + 1 - channelRange.Marker];
                Array.Copy(resistances, channelRange.Marker, array, 0, array.Length);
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
