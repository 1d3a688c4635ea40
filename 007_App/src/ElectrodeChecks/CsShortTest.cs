/*
 * Runs only the CS short measurement. It triggers with a zero first argument and the CS threshold,
 * reads the full CD-plus-CS frame, and keeps the CS part. A CS channel in the configured range
 * passes when its value is at least CsThreshold. CsShortResult reports the status of each channel
 * and the resistance span.
 */
using System;
using System.Text;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;

namespace ElectrodeChecks {
    class CsShortTest : WorkerJob {
        private Checks3.CsShortTest para;
        private ChannelRange chdef;

        public CsShortTest(Checks3.CsShortTest para)
            : base("CS short test") {
            this.para = para;
        }

        public override CheckOutcome Execute(DeviceConnection mpdev, IDeviceBridge line) {
            DeviceContext cmptdev = mpdev as DeviceContext;
            chdef = cmptdev.ChDef;
            
            int tx = chdef.Cd_Count;
            int rx = chdef.Cs_Count;
            ushort[] result_Cs = new ushort[rx];
            ushort[] results = new ushort[tx + rx];
            ChannelState[] isOK = new ChannelState[rx];
            for (int f = 0; f < rx; f++)
                isOK[f].IsTested = false;

            // The first trigger argument is zero; only the CS threshold is passed.
            if (cmptdev.CreateLogger().TriggerMeasureAndWaitResult((ushort)0, para.CsThreshold)) {
                bool isRead;
                byte[] raw = cmptdev.CreateLogger().Read(out isRead, 4 + (tx + rx) * 2);
                // A null read returns a failed result with every channel untested.
                if (raw == null)
                    return new CsShortResult(cmptdev, chdef, this, false, isOK, result_Cs);
                Buffer.BlockCopy(raw, 4,
                    results, 0, results.Length * 2);
                // Skips the tx CD values; for example, with tx=4 the CS values start at byte 8 of
                // results.
                Buffer.BlockCopy(results, tx * 2, result_Cs, 0, result_Cs.Length * 2);

                for (int i = chdef.Cs_Start_Ch; i <= chdef.Cs_End_Ch; ++i) {
                    isOK[i].IsTested = true;
                    // A channel below the threshold fails its own entry and the result.
                    isOK[i].IsPass = result_Cs[i] >= para.CsThreshold;
                    isRead &= isOK[i].IsPass;
                }
                return new CsShortResult(cmptdev, chdef, this, isRead, isOK, result_Cs);
            }
            // A failed trigger returns null rather than a result.
            return null;
        }

        public class CsShortResult : CheckOutcome {
            public Checks3.CsShortTest config;
            public ChannelRange range;
            public ushort[] values;
            public ChannelState[] channels;
            public CsShortResult(DeviceContext device, ChannelRange chdef, CsShortTest cs, bool isRight, ChannelState[] isOK, ushort[] results)
                : base(cs.GetDescription(), device, isRight, TestCategory.DETAIL, false, "") {
                this.range = chdef;
                this.config = cs.para;
                this.channels = isOK;
                this.values = results;
            }

            public override string Render(int level) {

                StringBuilder summary = new StringBuilder();

                summary.AppendLine("# "+GetDescription());

                summary.AppendLine(IsOk() ? "Pass" : "Fail");

                summary.AppendLine("## Status");
                summary.AppendLine("## Cs Short");
                // Status uses the device's CS span, while the resistance row below uses the
                // channel range.
                for (int i = GetDevice().GetCsStart(); i <= GetDevice().GetCsEnd(); ++i) {
                    if (channels[i].IsTested && channels[i].IsPass)
                        summary.Append("Pass, ");
                    else if (channels[i].IsTested && !channels[i].IsPass)
                        summary.Append("Fail, ");
                    else
                        summary.Append("Not Test Channel, ");
                }
                summary.AppendLine();

                summary.AppendLine("## Cs Resistance");
                // For example, Cs_Start_Ch 1 and Cs_End_Ch 4 copy values[1..4], four entries.
                ushort[] resistance = new ushort[range.Cs_End_Ch + 1 - range.Cs_Start_Ch];
                Array.Copy(values, range.Cs_Start_Ch, resistance, 0, resistance.Length);
                summary.AppendLine(string.Join<ushort>(",", resistance));
                summary.AppendLine();

                return summary.ToString();
            }


            /// <summary>
            /// The summary is the full report.
            /// </summary>
            public override string Summary() {
                return Render(2);
            }


        }
    }
}
