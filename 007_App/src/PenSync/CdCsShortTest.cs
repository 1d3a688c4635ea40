/*
 * Runs the combined CD and CS short test in one command. It reads the layout, splits the reply
 * into a CD part and a CS part, and judges each part's tested range against its own threshold:
 * Info for CD and GetCsThreshold for CS. CdCsShortResult reports status words and values for both
 * parts. A command that is not accepted makes the step return null.
 */
using App.Merging;
using App.ParameterLinks;
using C;
using ConfigFiles;
using System;
using System.Text;

namespace PenSync
{
    class CdCsShortTest : IMapView
    {
        private Calibration.SinglePoint.CdCsShortTest settings;
        /// <summary>
        /// Replaced on every run; the result keeps the same reference for its report ranges.
        /// </summary>
        private RecordLayout layout;

        public CdCsShortTest(Calibration.SinglePoint.CdCsShortTest settings)
            : base("CD CS short test")
        {
            this.settings = settings;
        }

        /// <summary>
        /// CD channels run from Marker to Offset and CS channels from SecondIndex to SecondCount.
        /// Both parts come from one reply of 4 header bytes plus two bytes per CD and CS channel.
        /// </summary>
        public override TestOutcome A(DeviceLink link, IControlHost host)
        {
            ScanDevice device = link as ScanDevice;
            layout = device.A();
            int csFirst = layout.SecondIndex;
            int csLast = layout.SecondCount;
            int cdFirst = layout.Marker;
            int cdLast = layout.Offset;
            int cdCount = layout.FirstIndex;
            int csCount = layout.FirstCount;
            ushort[] cdValues = new ushort[cdCount];
            ushort[] csValues = new ushort[csCount];
            ushort[] allValues = new ushort[cdCount + csCount];
            Sensor[] cdChannels = new Sensor[cdCount];
            Sensor[] csChannels = new Sensor[csCount];
            // Every channel in both arrays starts as not tested; only the two configured ranges
            // are switched on below.
            for (int j = 0; j < cdCount; j++)
            {
                cdChannels[j].A = false;
            }

            for (int i = 0; i < csCount; i++)
            {
                csChannels[i].A = false;
            }

            if (device.aN().A(settings.Info(), settings.GetCsThreshold()))
            {
                byte[] response = device.aN().A(out var passed, 4 + (cdCount + csCount) * 2);
                // All three copies move raw bytes in machine byte order. allValues takes the whole
                // payload, and the leading cdCount values go to cdValues.
                Buffer.BlockCopy(response, 4, allValues, 0, allValues.Length * 2);
                Buffer.BlockCopy(allValues, 0, cdValues, 0, cdValues.Length * 2);
                // CS values start right after the CD part: with cdCount 40, copying begins at byte
                // 80 of allValues.
                Buffer.BlockCopy(allValues, cdValues.Length * 2, csValues, 0, csValues.Length * 2);
                for (int k = cdFirst; k <= cdLast; k++)
                {
                    cdChannels[k].A = true;
                    // Both comparisons are inclusive, so a value equal to its threshold passes.
                    cdChannels[k].a = cdValues[k] >= settings.Info();
                    passed &= cdChannels[k].a;
                }

                for (int l = csFirst; l <= csLast; l++)
                {
                    csChannels[l].A = true;
                    csChannels[l].a = csValues[l] >= settings.GetCsThreshold();
                    passed &= csChannels[l].a;
                }

                return new CdCsShortResult(device, layout, this, passed, cdChannels, csChannels, cdValues, csValues);
            }

            return null;
        }

        /// <summary>
        /// Holds both parts' flags and values together, so one report can show the CD and CS
        /// results side by side.
        /// </summary>
        public class CdCsShortResult : TestOutcome
        {
            public Calibration.SinglePoint.CdCsShortTest settings;
            public RecordLayout channelRange;
            public ushort[] cdResistances;
            public ushort[] csResistances;
            public Sensor[] cdChannelResults;
            public Sensor[] csChannelResults;

            public CdCsShortResult(ScanDevice device, RecordLayout layout, CdCsShortTest test, bool passed, Sensor[] cdChannelResults, Sensor[] csChannelResults, ushort[] cdResistances, ushort[] csResistances)
                : base(test.A(), device, passed, TestKinds.General, false, "")
            {
                channelRange = layout;
                settings = test.settings;
                this.cdChannelResults = cdChannelResults;
                this.csChannelResults = csChannelResults;
                this.cdResistances = cdResistances;
                this.csResistances = csResistances;
            }

            /// <summary>
            /// inp is not read. CD status follows the layout's Marker to Offset range. CS status
            /// follows the device's P to p range. The value lines use Marker to Offset for CD and
            /// SecondIndex to SecondCount for CS; for example, Marker 0 and Offset 3 print four CD
            /// values.
            /// </summary>
            public override string A(int inp)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                stringBuilder.AppendLine(c() ? "Pass" : "Fail");
                stringBuilder.AppendLine("## Status");
                stringBuilder.AppendLine("## Cd Short");
                for (int i = channelRange.Marker; i <= channelRange.Offset; i++)
                {
                    if (cdChannelResults[i].A && cdChannelResults[i].a)
                    {
                        stringBuilder.Append("Pass, ");
                    }
                    else if (cdChannelResults[i].A && !cdChannelResults[i].a)
                    {
                        stringBuilder.Append("Fail, ");
                    }
                    else
                    {
                        stringBuilder.Append("Not Test Channel, ");
                    }
                }

                stringBuilder.AppendLine();
                stringBuilder.AppendLine("## Cs Short");
                for (int j = ((ReportEntry.TestResult)this).D().P(); j <= ((ReportEntry.TestResult)this).D().p(); j++)
                {
                    if (csChannelResults[j].A && csChannelResults[j].a)
                    {
                        stringBuilder.Append("Pass, ");
                    }
                    else if (csChannelResults[j].A && !csChannelResults[j].a)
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
                Array.Copy(cdResistances, channelRange.Marker, array, 0, array.Length);
                stringBuilder.AppendLine(string.Join(",", array));
                stringBuilder.AppendLine("## Cs Resistance");
                ushort[] array2 = new ushort[channelRange.SecondCount + 1 - channelRange.SecondIndex];
                Array.Copy(csResistances, channelRange.SecondIndex, array2, 0, array2.Length);
                stringBuilder.AppendLine(string.Join(",", array2));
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
