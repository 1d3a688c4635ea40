/*
 * Runs one short command that covers both line sets. It sends the CD and CS thresholds, reads a
 * single reply, splits it into CD values followed by CS values, and judges each tested channel
 * against its own threshold, with a lower bound only. The overall verdict passes only when
 * the read's flag and every channel verdict pass. A refused command makes Execute
 * return null. CdCsShortResult prints the CD and CS status rows and the readings of both ranges.
 */
using System;
using System.Text;
using App.Merging;
using ImageChecks.Short;
using App.Sweep;
using System.Windows.Forms;
using App.ParameterLinks;
using ConfigFiles;
using Inspection.Tests;
using C;

namespace Firmware2
{
    class CdCsShortCheck : IMapView
    {
        /// <summary>
        /// Supplies both thresholds, GetOptions() for CD and GetCsThreshold() for CS; these are also the
        /// arguments of the command.
        /// </summary>
        CdCsShortTestConfig nFreq_CD_CS;
        RecordLayout layout;
        public CdCsShortCheck(CdCsShortTestConfig nFreq_CD_CS)
            : base("CD CS short test")
        {
            this.nFreq_CD_CS = nFreq_CD_CS;
        }
        public override IMapView.TestOutcome Execute(DeviceLink test, IControlHost lastResult)
        {
            Acquisition device = test as Acquisition;

            layout = device.Layout();

            int startCS = layout.SecondIndex;
            int endCS = layout.SecondCount;
            int startCD = layout.Marker;
            int endCD = layout.Offset;
            int maxCD = layout.FirstIndex;
            int maxCS = layout.FirstCount;
            int maxALL = maxCD + maxCS;

            ushort[] dataCD = new ushort[maxCD];
            ushort[] dataCS = new ushort[maxCS];
            ushort[] data2 = new ushort[maxALL];
            Sensor[] bTestCD = new Sensor[maxCD];
            Sensor[] bTestCS = new Sensor[maxCS];

            // Everything starts as untested, so channels outside Marker to Offset and SecondIndex
            // to SecondCount show as Not Test Channel.
            for (int i = 0; i < maxCD; i++)
                bTestCD[i].Tested = false;
            for (int i = 0; i < maxCS; i++)
                bTestCS[i].Tested = false;

            if (device.TestCommands().RunShortTest(nFreq_CD_CS.GetOptions(), nFreq_CD_CS.GetCsThreshold()))
            {
                bool pass;
                // With maxCD = 4 and maxCS = 3, 4 + 14 = 18 bytes are read; the CD values come
                // from bytes 4 to 11 and the CS values from bytes 12 to 17.
                var raw = device.TestCommands().ReadAnswer(out pass, 4 + maxALL * sizeof(UInt16));
                if (raw == null)
                    return new CdCsShortResult(device, layout, this, false, bTestCD, bTestCS, dataCD, dataCS);
                Buffer.BlockCopy(raw, 4, data2, 0, data2.Length * sizeof(UInt16));
                Buffer.BlockCopy(data2, 0, dataCD, 0, dataCD.Length * sizeof(UInt16));
                // The CS part starts right after the CD part, at byte offset maxCD * 2 in data2.
                Buffer.BlockCopy(data2, dataCD.Length * sizeof(UInt16), dataCS, 0, dataCS.Length * sizeof(UInt16));

                for (int i = startCD; i <= endCD; i++)
                {
                    bTestCD[i].Tested = true;
                    // A CD channel passes when dataCD[i] >= GetOptions(); with a threshold of 300,
                    // a reading of 300 passes and 299 fails.
                    bTestCD[i].Passed = dataCD[i] >= nFreq_CD_CS.GetOptions();
                    pass &= bTestCD[i].Passed;
                }
                for (int i = startCS; i <= endCS; i++)
                {
                    bTestCS[i].Tested = true;
                    bTestCS[i].Passed = dataCS[i] >= nFreq_CD_CS.GetCsThreshold();
                    pass &= bTestCS[i].Passed;
                }

                // pass is the read's flag, cleared by any failed channel.
                return new CdCsShortResult(device, layout, this, pass, bTestCD, bTestCS, dataCD, dataCS);
            }

            return null;
        }
        public class CdCsShortResult : IMapView.TestOutcome
        {
            public CdCsShortTestConfig limits;
            public RecordLayout range;
            public ushort[] cdResistances;
            public ushort[] csResistances;
            public Sensor[] cdChannels;
            public Sensor[] csChannels;

            public CdCsShortResult(Acquisition device, RecordLayout layout, CdCsShortCheck check, bool passed, Sensor[] bTestCD, Sensor[] bTestCS, ushort[] dataCD, ushort[] dataCS)
                : base(check.GetName(), device, passed, TestKinds.General, false, "")
            {
                range = layout;
                limits = check.nFreq_CD_CS;
                cdChannels = bTestCD;
                csChannels = bTestCS;
                cdResistances = dataCD;
                this.csResistances = dataCS;
            }

            public override string ToReport(int level)
            {
                System.Text.StringBuilder report = new System.Text.StringBuilder();

                report.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                report.AppendLine(this.Passed() ? "Pass" : "Fail");
                report.AppendLine("## Status");
                report.AppendLine("## Cd Short");
                // The CD status row follows Marker to Offset from the stored layout.
                for (int i = range.Marker; i <= range.Offset; i++)
                {
                    if (cdChannels[i].Tested == true && cdChannels[i].Passed == true)
                        report.Append("Pass, ");
                    else if (cdChannels[i].Tested == true && cdChannels[i].Passed == false)
                        report.Append("Fail, ");
                    else
                        report.Append("Not Test Channel, ");
                }
                report.AppendLine("");
                report.AppendLine("## Cs Short");
                // The CS status row uses the range from GetDevice() rather than the stored layout.
                for (int i = this.GetDevice().CsStart(); i <= this.GetDevice().CsEnd(); i++)
                {
                    if (csChannels[i].Tested == true && csChannels[i].Passed == true)
                        report.Append("Pass, ");
                    else if (csChannels[i].Tested == true && csChannels[i].Passed == false)
                        report.Append("Fail, ");
                    else
                        report.Append("Not Test Channel, ");
                }
                report.AppendLine("");

                report.AppendLine("## Cd Resistance");
                // Readings are copied out per range so that only the tested channels are printed,
                // separated by commas.
                ushort[] dataCD = new ushort[range.Offset + 1 - range.Marker];
                Array.Copy(cdResistances, range.Marker, dataCD, 0, dataCD.Length);
                report.AppendLine(string.Join(",", dataCD));
                report.AppendLine("## Cs Resistance");
                ushort[] dataCS = new ushort[range.SecondCount + 1 - range.SecondIndex];
                Array.Copy(csResistances, range.SecondIndex, dataCS, 0, dataCS.Length);
                report.AppendLine(string.Join(",", dataCS));

                report.AppendLine("");


                return report.ToString();
            }

            public override string GetFailureDetails()
            {
                // The failure text is the full report.
                return ToReport(2);
            }
        }
    }
}
