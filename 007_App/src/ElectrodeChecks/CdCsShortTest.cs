/*
 * Runs a combined CD and CS short measurement: one trigger with the CD setting and the CS
 * threshold, one read of both value sets, and a threshold check per channel on each side. After
 * its 4-byte header, the frame holds Cd_Count CD values followed by Cs_Count CS values. Channels
 * outside each configured start-to-end range stay untested. CdCsShortResult renders both status
 * rows and both value spans, and its Summary is the full render.
 */
using System;
using System.Text;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;
using DataChecks;

namespace ElectrodeChecks {
    class CdCsShortTest : WorkerJob {
        private CdCsShortTestCase para;
        private ChannelRange chdef;

        public CdCsShortTest(CdCsShortTestCase para)
            : base("CD CS short test") {
            this.para = para;
        }

        public override CheckOutcome Execute(DeviceConnection mpdev, IDeviceBridge line) {
            DeviceContext cmptdev = mpdev as DeviceContext;
            chdef = cmptdev.ChDef;

            int tx = chdef.Cd_Count;
            int rx = chdef.Cs_Count;
            ushort[] result_Cd = new ushort[tx];
            ushort[] result_Cs = new ushort[rx];
            ushort[] results = new ushort[tx + rx];
            ChannelState[] isOK_Cd = new ChannelState[tx];
            ChannelState[] isOK_Cs = new ChannelState[rx];
            // Every entry starts untested; only the configured ranges are marked once data
            // arrives.
            for (int f = 0; f < tx; f++)
                isOK_Cd[f].IsTested = false;
            for (int f = 0; f < rx; f++)
                isOK_Cs[f].IsTested = false;

            if (cmptdev.CreateLogger().TriggerMeasureAndWaitResult(para.Settings(), para.CsThreshold)) {
                bool isRead;
                // For example, 3 CD and 2 CS channels request 4 + 5*2 = 14 bytes.
                byte[] raw = cmptdev.CreateLogger().Read(out isRead, 4 + (tx + rx) * 2);
                // A missing or short frame returns a failed result with all channels untested and
                // zero values.
                if (raw == null || raw.Length < 4 + (tx + rx) * 2)
                    return new CdCsShortResult(cmptdev, chdef, this, false, isOK_Cd, isOK_Cs, result_Cd, result_Cs);
                // Raw bytes are copied straight into ushort storage, so each value takes the
                // machine's byte order.
                Buffer.BlockCopy(raw, 4,
                    results, 0, results.Length * 2);
                Buffer.BlockCopy(results, 0, result_Cd, 0, result_Cd.Length * 2);
                // CS values start after the CD values, at byte offset Cd_Count*2 in results.
                Buffer.BlockCopy(results, result_Cd.Length * 2, result_Cs, 0, result_Cs.Length * 2);

                for (int i = chdef.Cd_Start_Ch; i <= chdef.Cd_End_Ch; ++i) {
                    isOK_Cd[i].IsTested = true;
                    // A CD channel passes at or above the Settings value; a CS channel passes at
                    // or above CsThreshold.
                    isOK_Cd[i].IsPass = result_Cd[i] >= para.Settings();
                    isRead &= isOK_Cd[i].IsPass;
                }
                for (int i = chdef.Cs_Start_Ch; i <= chdef.Cs_End_Ch; ++i) {
                    isOK_Cs[i].IsTested = true;
                    isOK_Cs[i].IsPass = result_Cs[i] >= para.CsThreshold;
                    isRead &= isOK_Cs[i].IsPass;
                }
                // The result passes only when the read succeeded and every tested channel passed.
                return new CdCsShortResult(cmptdev, chdef, this, isRead, isOK_Cd, isOK_Cs, result_Cd, result_Cs);
            }
            // A failed trigger returns null, not a result object.
            return null;
        }

        public class CdCsShortResult : CheckOutcome {
            public CdCsShortTestCase limits;
            public ChannelRange range;
            public ushort[] values;
            public ushort[] csValues;
            public ChannelState[] cdChannels;
            public ChannelState[] csChannels;

            public CdCsShortResult(DeviceContext device, ChannelRange chdef, CdCsShortTest test, bool isRight, ChannelState[] isOK_Cd, ChannelState[] isOK_Cs, ushort[] result_Cd, ushort[] result_Cs)
                : base(test.GetDescription(), device, isRight, TestCategory.DETAIL, false, "") {
                this.range = chdef;
                this.limits = test.para;
                this.cdChannels = isOK_Cd;
                this.csChannels = isOK_Cs;
                this.values = result_Cd;
                this.csValues = result_Cs;
            }

            public override string Render(int level) {

                StringBuilder summary = new StringBuilder();

                summary.AppendLine("# " + GetDescription());

                summary.AppendLine(IsOk() ? "Pass" : "Fail");

                summary.AppendLine("## Status");
                summary.AppendLine("## Cd Short");
                // The CD status row uses the channel range. The CS status row uses the device's CS
                // span, while the value rows below use the channel range.
                for (int i = range.Cd_Start_Ch; i <= range.Cd_End_Ch; ++i) {
                    if (cdChannels[i].IsTested && cdChannels[i].IsPass)
                        summary.Append("Pass, ");
                    else if (cdChannels[i].IsTested && !cdChannels[i].IsPass)
                        summary.Append("Fail, ");
                    else
                        summary.Append("Not Test Channel, ");
                }
                summary.AppendLine();

                summary.AppendLine("## Cs Short");
                for (int i = GetDevice().GetCsStart(); i <= GetDevice().GetCsEnd(); ++i) {
                    if (csChannels[i].IsTested && csChannels[i].IsPass)
                        summary.Append("Pass, ");
                    else if (csChannels[i].IsTested && !csChannels[i].IsPass)
                        summary.Append("Fail, ");
                    else
                        summary.Append("Not Test Channel, ");
                }
                summary.AppendLine();

                summary.AppendLine("## Cd Resistance");
                // For example, Cd_Start_Ch 2 and Cd_End_Ch 5 copy values[2..5], four entries,
                // joined by commas.
                ushort[] cdResistance = new ushort[range.Cd_End_Ch + 1 - range.Cd_Start_Ch];
                Array.Copy(values, range.Cd_Start_Ch, cdResistance, 0, cdResistance.Length);
                summary.AppendLine(string.Join<ushort>(",", cdResistance));

                summary.AppendLine("## Cs Resistance");
                ushort[] csResistance = new ushort[range.Cs_End_Ch + 1 - range.Cs_Start_Ch];
                Array.Copy(csValues, range.Cs_Start_Ch, csResistance, 0, csResistance.Length);
                summary.AppendLine(string.Join<ushort>(",", csResistance));
                summary.AppendLine();

                return summary.ToString();
            }

            public override string Summary() {
                return Render(2);
            }
        }
    }
}
