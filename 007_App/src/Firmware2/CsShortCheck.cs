/*
 * Runs the CS short-circuit check. Once the command is accepted it reads the combined reply, takes
 * the CS values that follow the CD values, and marks each CS channel from SecondIndex to
 * SecondCount as pass when its reading reaches the threshold from GetCsThreshold(). The overall
 * verdict passes only when the read's flag and every channel verdict pass, and a refused command
 * returns null. CsShortResult prints the per-channel status and the readings.
 */
using System;
using System.Text;
using App.Merging;
using ImageChecks.Short;
using System.Windows.Forms;
using App.ParameterLinks;
using ConfigFiles;
using C;

namespace Firmware2
{
    class CsShortCheck : IMapView
    {
        CsShortSettings nCD_Freq_CS;
        RecordLayout layout;
        public CsShortCheck(CsShortSettings nFreq_CD_CS)
            : base("CS short test")
        {
            nCD_Freq_CS = nFreq_CD_CS;
        }
        public override IMapView.TestOutcome Execute(DeviceLink test, IControlHost lastResult)
        {
            Acquisition device = test as Acquisition;

            layout = device.Layout();

            int startCS = layout.SecondIndex;
            // SecondCount is used as the inclusive last CS channel.
            int endCS = layout.SecondCount;
            int maxCD = layout.FirstIndex;
            int maxCS = layout.FirstCount;
            int maxALL = maxCD + maxCS;

            ushort[] dataCS = new ushort[maxCS];
            ushort[] data2 = new ushort[maxALL];
            Sensor[] bTest = new Sensor[maxCS];

            for (int i = 0; i < maxCS; i++)
                bTest[i].Tested = false;

            // Passes 0 as the first argument and the CS threshold as the second.
            if (device.TestCommands().RunShortTest(0, nCD_Freq_CS.GetCsThreshold()))
            {
                bool pass;
                var raw = device.TestCommands().ReadAnswer(out pass, 4 + maxALL * sizeof(UInt16));
                if (raw == null)
                    return new CsShortResult(device, layout, this, false, bTest, dataCS);
                Buffer.BlockCopy(raw, 4, data2, 0, data2.Length * sizeof(UInt16));
                // The CS values start after the maxCD CD values; with maxCD = 3 they begin at byte
                // 6 of data2.
                Buffer.BlockCopy(data2, maxCD * sizeof(UInt16), dataCS, 0, dataCS.Length * sizeof(UInt16));

                for (int i = startCS; i <= endCS; i++)
                {
                    bTest[i].Tested = true;
                    // The test is >=, so a reading equal to the threshold passes; there is no
                    // upper limit.
                    bTest[i].Passed = dataCS[i] >= nCD_Freq_CS.GetCsThreshold();
                    pass &= bTest[i].Passed;
                }

                return new CsShortResult(device, layout, this, pass, bTest, dataCS);
            }

            return null;
        }
        public class CsShortResult : IMapView.TestOutcome
        {
            public CsShortSettings settings;
            public RecordLayout range;
            public ushort[] resistances;
            public Sensor[] channels;

            public CsShortResult(Acquisition device, RecordLayout layout, CsShortCheck check, bool passed, Sensor[] bTest, ushort[] data)
                : base(check.GetName(), device, passed, TestKinds.General, false, "")
            {
                range = layout;
                settings = check.nCD_Freq_CS;
                channels = bTest;
                resistances = data;
            }

            public override string ToReport(int level)
            {
                System.Text.StringBuilder report = new System.Text.StringBuilder();
                report.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                report.AppendLine(this.Passed() ? "Pass" : "Fail");
                report.AppendLine("## Status");
                report.AppendLine("## Cs Short");
                // The status row covers GetDevice().CsStart() to GetDevice().CsEnd(), while the
                // readings below use SecondIndex to SecondCount from the stored layout.
                for (int i = this.GetDevice().CsStart(); i <= this.GetDevice().CsEnd(); i++)
                {
                    if (channels[i].Tested == true && channels[i].Passed == true)
                        report.Append("Pass, ");
                    else if (channels[i].Tested == true && channels[i].Passed == false)
                        report.Append("Fail, ");
                    else
                        report.Append("Not Test Channel, ");
                }
                report.AppendLine("");

                report.AppendLine("## Cs Resistance");
                // SecondCount 7 and SecondIndex 4 give 4 readings.
                ushort[] dataCS = new ushort[range.SecondCount + 1 - range.SecondIndex];
                Array.Copy(resistances, range.SecondIndex, dataCS, 0, dataCS.Length);
                report.AppendLine(string.Join(",", dataCS));

                report.AppendLine("");

                return report.ToString();
            }

            public override string GetFailureDetails()
            {
                // Returns the whole report as the failure text.
                return ToReport(2);
            }
        }
    }
}
