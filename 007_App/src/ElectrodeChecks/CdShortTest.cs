/*
 * Runs only the CD short measurement. It triggers with the case's settings and a zero second
 * argument, reads the full CD-plus-CS frame, and keeps the first Cd_Count values. A CD channel in
 * the configured range passes when its value is at least the settings value. CdShortResult reports
 * the status of each channel and the resistance span.
 */
using System;
using System.Text;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;
using DataChecks;

namespace ElectrodeChecks {
    class CdShortTest : WorkerJob {
        Checks3.CdShortTest para;
        ChannelRange chdef;

        public CdShortTest(Checks3.CdShortTest para)
            : base("CD short test") {
            this.para = para;
        }

        public override CheckOutcome Execute(DeviceConnection mpdev, IDeviceBridge line) {

            DeviceContext cmptdev = mpdev as DeviceContext;
            chdef = cmptdev.ChDef;

            ushort[] result_Cd = new ushort[chdef.Cd_Count];
            ushort[] results = new ushort[chdef.Cd_Count + chdef.Cs_Count];
            ChannelState[] isOK = new ChannelState[chdef.Cd_Count];
            for (int f = 0; f < chdef.Cd_Count; f++)
                isOK[f].IsTested = false;

            // para is cast to CdCsShortTestCase to read Settings; the cast throws
            // InvalidCastException if the object is not of that type.
            if (cmptdev.CreateLogger().TriggerMeasureAndWaitResult(((CdCsShortTestCase)para).Settings(), 0)) {
                bool isRead;
                // The read covers the CS values as well, since the frame holds both sets; only the
                // CD part is used.
                byte[] raw = cmptdev.CreateLogger().Read(out isRead, 4 + (chdef.Cd_Count + chdef.Cs_Count) * 2);
                if (raw == null)
                    return new CdShortResult(cmptdev, chdef, this, false, isOK, result_Cd);
                Buffer.BlockCopy(raw, 4,
                    results, 0, results.Length * 2);
                // CD values are the first Cd_Count ushorts after the header, copied in the
                // machine's byte order.
                Buffer.BlockCopy(results, 0, result_Cd, 0, result_Cd.Length * 2);

                for (int i = chdef.Cd_Start_Ch; i <= chdef.Cd_End_Ch; ++i) {
                    isOK[i].IsTested = true;
                    isOK[i].IsPass = result_Cd[i] >= ((CdCsShortTestCase)para).Settings();
                    isRead &= isOK[i].IsPass;
                }

                // The result passes only when the read succeeded and every tested channel passed.
                return new CdShortResult(cmptdev, chdef, this, isRead, isOK, result_Cd);
            } else
                return null;
        }

        public class CdShortResult : CheckOutcome {
            public Checks3.CdShortTest config;
            public ChannelRange range;
            public ushort[] values;
            public ChannelState[] channels;

            public CdShortResult(DeviceContext device, ChannelRange chdef, CdShortTest cs, bool isRight, ChannelState[] isOK, ushort[] results)
                : base(cs.GetDescription(), device, isRight, TestCategory.DETAIL, false, "") {
                this.range = chdef;
                this.config = cs.para;
                this.channels = isOK;
                this.values = results;
            }

            public override string Render(int level) {

                StringBuilder summary = new StringBuilder();

                summary.AppendLine("# " + GetDescription());

                summary.AppendLine(IsOk() ? "Pass" : "Fail");

                summary.AppendLine("## Status");
                summary.AppendLine("## Cd Short");
                // Each channel in the range prints "Pass", "Fail" or "Not Test Channel", depending
                // on its tested and pass flags.
                for (int i = range.Cd_Start_Ch; i <= range.Cd_End_Ch; ++i) {
                    if (channels[i].IsTested && channels[i].IsPass)
                        summary.Append("Pass, ");
                    else if (channels[i].IsTested && !channels[i].IsPass)
                        summary.Append("Fail, ");
                    else
                        summary.Append("Not Test Channel, ");
                }
                summary.AppendLine();

                summary.AppendLine("## Cd Resistance");
                // For example, Cd_Start_Ch 0 and Cd_End_Ch 3 give four values, printed as
                // "a,b,c,d".
                ushort[] resistance = new ushort[range.Cd_End_Ch + 1 - range.Cd_Start_Ch];
                Array.Copy(values, range.Cd_Start_Ch, resistance, 0, resistance.Length);
                summary.AppendLine(string.Join<ushort>(",", resistance));
                summary.AppendLine();

                return summary.ToString();
            }


            /// <summary>
            /// The summary is the full report, including status and resistance.
            /// </summary>
            public override string Summary() {
                return Render(2);
            }


        }
    }
}
