/*
 * Runs the CD short-circuit check. It issues the short command, reads one combined buffer of CD
 * and CS values, keeps the CD part, and marks each CD channel from Marker to Offset as pass when
 * its value is at least the threshold. The overall verdict comes from the read's own flag, not
 * from the channel verdicts. If the command fails, Execute returns null. CdShortResult reports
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
        RecordLayout _d;
        public CdShortCheck(CdShortSettings nFreq_CD_Band)
            : base("CD short test")
        {
            nCD_Freq_band = nFreq_CD_Band;
        }
        public override IMapView.TestOutcome Execute(DeviceLink test, IControlHost lastResult)
        {
            Acquisition _c = test as Acquisition;

            // The layout is stored in a field and handed to the result so that the report uses the
            // same channel ranges.
            _d = _c.Layout();


            int startCD = _d.Marker;
            int endCD = _d.Offset;
            int maxCD = _d.FirstIndex;
            // The reply carries FirstIndex CD values followed by FirstCount CS values; for
            // example, 3 and 2 mean 5 values after the header.
            int maxALL = _d.FirstIndex + _d.FirstCount;

            UInt16[] data = new UInt16[maxCD];
            UInt16[] data2 = new UInt16[maxALL];
            Sensor[] bTest = new Sensor[maxCD];

            // Channels the loop below never reaches stay untested and are reported as Not Test
            // Channel.
            for (int i = 0; i < maxCD; i++)
                bTest[i].Tested = false;

            if (_c.TestCommands().RunShortTest(((CdCsShortTestConfig)nCD_Freq_band).GetOptions(), 0)) 
            {
                bool pass;
                // Skips the 4-byte header and copies all maxALL values; the CD values are the
                // first maxCD of them.
                var raw = _c.TestCommands().ReadAnswer(out pass, 4 + maxALL * sizeof(UInt16));
                if (raw == null)
                    return new CdShortResult(_c, _d, this, false, bTest, data);
                Buffer.BlockCopy(raw, 4, data2, 0, data2.Length * sizeof(UInt16));
                Buffer.BlockCopy(data2, 0, data, 0, data.Length * sizeof(UInt16));
                for (int i = startCD; i <= endCD; i++)
                {
                    bTest[i].Tested = true;
                    // Only a lower bound applies, so a reading equal to the threshold passes.
                    bTest[i].Passed = data[i] >= ((CdCsShortTestConfig)nCD_Freq_band).GetOptions();
                }

                return new CdShortResult(_c, _d, this, pass, bTest, data);
            }

            return null;
        }
        public class CdShortResult : IMapView.TestOutcome
        {
            public CdShortSettings limits;
            public RecordLayout range;
            public ushort[] resistances;
            public Sensor[] channels;

            public CdShortResult(Acquisition _c, RecordLayout _p, CdShortCheck ff, bool _b, Sensor[] bTest, ushort[] data)
                : base(ff.GetName(), _c, _b, TestKinds.General, false, "")
            {
                range = _p;
                limits = ff.nCD_Freq_band;
                channels = bTest;
                resistances = data;
            }

            public override string ToReport(int _v)
            {
                System.Text.StringBuilder _c = new System.Text.StringBuilder();
                _c.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                _c.AppendLine(this.Passed() ? "Pass" : "Fail");
                _c.AppendLine("## Status");
                _c.AppendLine("## Cd Short");
                // Writes one status word per channel from Marker to Offset, in channel order.
                for (int i = range.Marker; i <= range.Offset; i++)
                {
                    if (channels[i].Tested == true && channels[i].Passed == true)
                        _c.Append("Pass, ");
                    else if (channels[i].Tested == true && channels[i].Passed == false)
                        _c.Append("Fail, ");
                    else
                        _c.Append("Not Test Channel, ");
                }
                _c.AppendLine("");

                _c.AppendLine("## Cd Resistance");
                // The range is inclusive: Marker 2 and Offset 5 give 4 readings, copied starting
                // at index 2.
                ushort[] dataCD = new ushort[range.Offset + 1 - range.Marker];
                Array.Copy(resistances, range.Marker, dataCD, 0, dataCD.Length);
                _c.AppendLine(string.Join(",", dataCD));

                _c.AppendLine("");


                return _c.ToString();
            }

            public override string GetFailureDetails()
            {
                // The failure details are the full report.
                return ToReport(2);
            }
        }
    }
}
