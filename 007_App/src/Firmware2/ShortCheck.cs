/*
 * Runs the short test that takes both thresholds from ShortLimits. It reads a combined CD and CS
 * reply, splits it, and judges each tested channel with a lower bound only. Unlike the other short
 * checks it never returns null: when the command is refused it builds a failed result whose
 * message is chosen by a second device query. ShortResult stores the message through SetMessage(retString)
 * and prints the CD and CS status rows followed by the readings of both ranges.
 */
using System;
using System.Text;
using App.Merging;
using ImageChecks.Short;
using System.Windows.Forms;
using App.ParameterLinks;
using ConfigFiles;
using Inspection.Tests;
using C;


namespace Firmware2 {
    class ShortCheck : IMapView {
        /// <summary>
        /// GetOptions(), GetCdThreshold() and GetCsThreshold() are all sent with the command, the CD and
        /// the CS threshold.
        /// </summary>
        ShortLimits nFreq_CD_CS;
        RecordLayout layout;
        public ShortCheck(ShortLimits nFreq_CD_CS)
            : base("Short test")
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

            // Channels are untested by default, so a refused command gives a result in which every
            // channel reads Not Test Channel and every reading is zero.
            for (int i = 0; i < maxCD; i++)
                bTestCD[i].Tested = false;
            for (int i = 0; i < maxCS; i++)
                bTestCS[i].Tested = false;

            // Uses the B form of the command, not the A form used by the other short checks.
            if (device.TestCommands().RunChargeTimeShortTest(nFreq_CD_CS.GetOptions(), nFreq_CD_CS.GetCdThreshold(), nFreq_CD_CS.GetCsThreshold()))
            {
                bool pass;
                // Skips the 4-byte header; data2 then holds maxCD CD values followed by maxCS CS
                // values.
                var raw = device.TestCommands().ReadAnswer(out pass, 4 + maxALL * sizeof(UInt16));
                if (raw == null)
                    return new ShortResult(device, layout, this, false, bTestCD, bTestCS, dataCD, dataCS);
                Buffer.BlockCopy(raw, 4, data2, 0, data2.Length * sizeof(UInt16));
                Buffer.BlockCopy(data2, 0, dataCD, 0, dataCD.Length * sizeof(UInt16));
                // The CS part begins at byte maxCD * 2; with maxCD = 10 that is byte 20.
                Buffer.BlockCopy(data2, dataCD.Length * sizeof(UInt16), dataCS, 0, dataCS.Length * sizeof(UInt16));

                for (int i = startCD; i <= endCD; i++)
                {
                    bTestCD[i].Tested = true;
                    // A CD channel passes when its reading is at least GetCdThreshold(); with 250, a
                    // reading of 250 passes and 249 fails.
                    bTestCD[i].Passed = dataCD[i] >= nFreq_CD_CS.GetCdThreshold();
                    pass &= bTestCD[i].Passed;
                }
                for (int i = startCS; i <= endCS; i++)
                {
                    bTestCS[i].Tested = true;
                    // CS channels use GetCsThreshold() as their threshold.
                    bTestCS[i].Passed = dataCS[i] >= nFreq_CD_CS.GetCsThreshold();
                    pass &= bTestCS[i].Passed;
                }

                // The overall pass is the read's flag, cleared by any failed channel.
                return new ShortResult(device, layout, this, pass, bTestCD, bTestCS, dataCD, dataCS);
            }
            else
            {
                // A false answer from HasTest selects the not-supported message, and a true answer
                // selects the general failure message; both results carry pass = false.
                if (!device.TestCommands().HasTest(TestCommands.ChargeTimeShortTest))
                    return new ShortResult(device, layout, this, false, bTestCD, bTestCS, dataCD, dataCS, "Not Support Charge Time Short Test");
                else
                    return new ShortResult(device, layout, this, false, bTestCD, bTestCS, dataCD, dataCS, "Fail to do Short Test");
            }
        }

        public class ShortResult : IMapView.TestOutcome
        {
            public ShortLimits limits;
            public RecordLayout range;
            public ushort[] cdResistances;
            public ushort[] csResistances;
            public Sensor[] cdChannels;
            public Sensor[] csChannels;

            /// <summary>
            /// retString defaults to empty, so successful runs store an empty message.
            /// </summary>
            public ShortResult(Acquisition device, RecordLayout layout, ShortCheck check, bool passed, Sensor[] bTestCD, Sensor[] bTestCS, ushort[] dataCD, ushort[] dataCS,string retString="")
                : base(check.GetName(), device, passed, TestKinds.General, false, "")
            {
                range = layout;
                limits = check.nFreq_CD_CS;
                cdChannels = bTestCD;
                csChannels = bTestCS;
                cdResistances = dataCD;
                this.csResistances = dataCS;
                // Hands the message to the base result.
                SetMessage(retString);
            }

            public override string ToReport(int level)
            {
                System.Text.StringBuilder report = new System.Text.StringBuilder();

                report.AppendLine("# " + ((ReportEntry.TestResult)this).TestName());
                report.AppendLine(this.Passed() ? "Pass" : "Fail");
                report.AppendLine("## Status");
                report.AppendLine("## Cd Short");
                // The CD row covers Marker to Offset, and the CS row below covers
                // GetDevice().CsStart() to GetDevice().CsEnd().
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
                // Offset 9 and Marker 0 give 10 CD readings.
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
                // The failure text is the whole report.
                return ToReport(2);
            }
        }
    }
}
