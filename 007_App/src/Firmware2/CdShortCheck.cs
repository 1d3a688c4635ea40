/*
 * Runs the CD short-circuit check. It issues the short command, reads one combined buffer of CD
 * and CS values, keeps the CD part, and marks each CD channel from Marker to Offset as pass when
 * its value is at least the threshold. The overall verdict passes only when the read's flag and
 * every channel verdict pass. If the command fails, Execute returns null. CdShortResult reports
 * each channel's status and the CD readings.
 */
using System;
using System.Linq;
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
    class CdShortCheck : IMapView
    {
        CdShortSettings nCD_Freq_band;
        RecordLayout layout;
        public CdShortCheck(CdShortSettings nFreq_CD_Band)
            : base("CD short test")
        {
            nCD_Freq_band = nFreq_CD_Band;
        }
        public override IMapView.TestOutcome Execute(DeviceLink test, IControlHost lastResult)
        {
            Acquisition device = test as Acquisition;

            // The layout is stored in a field and handed to the result so that the report uses the
            // same channel ranges.
            layout = device.Layout();


            int startCD = layout.Marker;
            int endCD = layout.Offset;
            int maxCD = layout.FirstIndex;
            // The reply carries FirstIndex CD values followed by FirstCount CS values; for
            // example, 3 and 2 mean 5 values after the header.
            int maxALL = layout.FirstIndex + layout.FirstCount;

            UInt16[] data = new UInt16[maxCD];
            UInt16[] data2 = new UInt16[maxALL];
            Sensor[] bTest = new Sensor[maxCD];

            // Channels the loop below never reaches stay untested and are reported as Not Test
            // Channel.
            for (int i = 0; i < maxCD; i++)
                bTest[i].Tested = false;

            if (device.TestCommands().RunShortTest(((CdCsShortTestConfig)nCD_Freq_band).GetOptions(), 0)) 
            {
                bool pass;
                // Skips the 4-byte header and copies all maxALL values; the CD values are the
                // first maxCD of them.
                var raw = device.TestCommands().ReadAnswer(out pass, 4 + maxALL * sizeof(UInt16));
                if (raw == null)
                    return new CdShortResult(device, layout, this, false, bTest, data);
                Buffer.BlockCopy(raw, 4, data2, 0, data2.Length * sizeof(UInt16));
                Buffer.BlockCopy(data2, 0, data, 0, data.Length * sizeof(UInt16));
                for (int i = startCD; i <= endCD; i++)
                {
                    bTest[i].Tested = true;
                    // Only a lower bound applies, so a reading equal to the threshold passes.
                    bTest[i].Passed = data[i] >= ((CdCsShortTestConfig)nCD_Freq_band).GetOptions();
                    pass &= bTest[i].Passed;
                }

                return new CdShortResult(device, layout, this, pass, bTest, data);
            }

            return null;
        }
        public class CdShortResult : IMapView.TestOutcome
        {
            public CdShortSettings limits;
            public RecordLayout range;
            public ushort[] resistances;
            public Sensor[] channels;

            public CdShortResult(Acquisition device, RecordLayout layout, CdShortCheck check, bool passed, Sensor[] bTest, ushort[] data)
                : base(check.GetName(), device, passed, TestKinds.General, false, "")
            {
                range = layout;
                limits = check.nCD_Freq_band;
                channels = bTest;
                resistances = data;
            }

            public override string ToReport(int level)
            {
                System.Text.StringBuilder report = new System.Text.StringBuilder();
                report.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                report.AppendLine(this.Passed() ? "Pass" : "Fail");
                report.AppendLine("## Status");
                report.AppendLine("## Cd Short");
                // Writes one status word per channel from Marker to Offset, in channel order.
                for (int i = range.Marker; i <= range.Offset; i++)
                {
                    if (channels[i].Tested == true && channels[i].Passed == true)
                        report.Append("Pass, ");
                    else if (channels[i].Tested == true && channels[i].Passed == false)
                        report.Append("Fail, ");
                    else
                        report.Append("Not Test Channel, ");
                }
                report.AppendLine("");

                report.AppendLine("## Cd Resistance");
                // The range is inclusive: Marker 2 and Offset 5 give 4 readings, copied starting
                // at index 2.
                ushort[] dataCD = new ushort[range.Offset + 1 - range.Marker];
                Array.Copy(resistances, range.Marker, dataCD, 0, dataCD.Length);
                report.AppendLine(string.Join(",", dataCD));

                report.AppendLine("");


                return report.ToString();
            }

            public override string GetFailureDetails()
            {
                // The failure details are the full report.
                return ToReport(2);
            }
        }
    }
}
