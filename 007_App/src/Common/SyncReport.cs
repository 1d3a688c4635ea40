/*
 * Builds a multi-line text dump of a SyncRegisters snapshot, showing each tick count both as hex
 * and as microseconds. The private constructor leaves Read as the way to create an instance, and
 * Read fills the registers field once. ToString then formats that stored snapshot, so repeated
 * calls give the same text without calling SyncRegisters.Read again. ToString walks the fields in
 * a fixed order: plain times go through AppendTime, pen timing values through PenTimings and
 * PenTiming.ToString, and the two ADC delay values through PenAdcDelays and AppendDelay.
 * ToMicroseconds is shared with PenTiming.ToString, so changing ClockFrequency alters both
 * outputs.
 */
using Datasets;
using CheckFramework;
using System;
using System.Linq;
using System.Text;
namespace Common
{
    internal class SyncReport
    {
        /// <summary>
        /// Set only by Read; every ToString call formats this one snapshot.
        /// </summary>
        private SyncRegisters registers;
        /// <summary>
        /// Private so that instances come from Read, which always sets registers; an instance made
        /// any other way would hold null, and ToString would throw on its first field access.
        /// </summary>
        private SyncReport()
        {
        }
        /// <summary>
        /// Leaves all device access to SyncRegisters.Read; if that throws, no report is created and
        /// the exception reaches the caller.
        /// </summary>
        public static SyncReport Read(PenDevice device)
        {
            return new SyncReport{registers = SyncRegisters.Read(device)};
        }
        /// <summary>
        /// Computes ticks * 1000000 / ClockFrequency, which is ticks / 48. For example, 96 ticks
        /// give 2.0, and 1 tick gives 0.0208333, rounded to 0.021. Results below 0.01 keep six
        /// decimals and all others three, so a small nonzero time is not rounded to zero. The uint
        /// is widened to double before multiplying, so large counts cannot overflow. Math.Round
        /// here rounds midpoints to even.
        /// </summary>
        public static double ToMicroseconds(uint ticks)
        {
            double microseconds = (double)ticks * 1000000.0 / ClockFrequency;
            if (!(microseconds < 0.01))
            {
                return Math.Round(microseconds, 3);
            }
            return Math.Round(microseconds, 6);
        }
        /// <summary>
        /// The order of the lines comes from the order of calls below. Every label is a literal
        /// string, so renaming a SyncRegisters or PenTimings field does not change the output. Some
        /// labels differ in case from the field they show, such as Sync2p0BCPenTiming for
        /// Sync2p0BcPenTiming.
        /// </summary>
        public override string ToString()
        {
            // Only a local alias; SyncRegisters is a class, so r refers to the same snapshot
            // object.
            SyncRegisters r = this.registers;
            StringBuilder text = new StringBuilder();
            text.AppendLine("Sync Engine:");
            text.AppendFormat("  Control = 0x{0:X8}", r.Control);
            text.AppendLine();
            // SyncThresholds carries two values, printed from BitField.A with the pairs (8, 8) and
            // (0, 8). AppendFormat adds no line break, hence the AppendLine after it.
            text.AppendFormat("  No Sync thresholds: non-continuous = {0}, continuous = {1}", global::Capture.BitField.A(r.SyncThresholds, 8, 8), global::Capture.BitField.A(r.SyncThresholds, 0, 8));
            text.AppendLine();
            AppendTime(text, "DiscPenScanTime", r.DiscPenScanTime);
            AppendTime(text, "DiscPenScanExtTime", r.DiscPenScanExtTime);
            AppendTime(text, "DiscTouchScanTime", r.DiscTouchScanTime);
            // DiscWaitTime is split instead of going through AppendTime. The loops value is
            // BitField.A with (20, 4) plus one, so a result of 0 prints as 1 loop. Only the
            // BitField.A result for (0, 20) is shown in hex and converted to microseconds, not the
            // whole value.
            text.AppendFormat("  DiscWaitTime: loops = {0}, wait = 0x{1:X8} = {2} usec", global::Capture.BitField.A(r.DiscWaitTime, 20, 4) + 1u, global::Capture.BitField.A(r.DiscWaitTime, 0, 20), ToMicroseconds(global::Capture.BitField.A(r.DiscWaitTime, 0, 20)));
            text.AppendLine();
            AppendTime(text, "WaitTime25K", r.WaitTime25K);
            AppendTime(text, "WaitTimePT", r.WaitTimePT);
            AppendTime(text, "WaitTimeHFBC", r.WaitTimeHFBC);
            AppendTime(text, "ConfPenScanTime", r.ConfPenScanTime);
            AppendTime(text, "ConfTouchScanTime", r.ConfTouchScanTime);
            // Same split as DiscWaitTime, with the same argument pairs, applied to ConfDftDisTime.
            text.AppendFormat("  ConfDftDisTime: loops = {0}, disable DFT time = 0x{1:X8} = {2} usec", global::Capture.BitField.A(r.ConfDftDisTime, 20, 4) + 1u, global::Capture.BitField.A(r.ConfDftDisTime, 0, 20), ToMicroseconds(global::Capture.BitField.A(r.ConfDftDisTime, 0, 20)));
            text.AppendLine();
            AppendTime(text, "SyncModeCheckPenPressureTime", r.SyncModeCheckPenPressureTime);
            AppendTime(text, "SyncModeDftPenPressureEnableTime", r.SyncModeDftPenPressureEnableTime);
            AppendTime(text, "SyncModeDftPenPressureEndTime", r.SyncModeDftPenPressureEndTime);
            AppendTime(text, "SyncModeCheckTouch2ndTime", r.SyncModeCheckTouch2ndTime);
            AppendTime(text, "Sync1p5PenBCTime", r.Sync1p5PenBCTime);
            AppendTime(text, "Sync1p5DftBCTime", r.Sync1p5DftBCTime);
            AppendTime(text, "Sync1p5DftBCEndTime", r.Sync1p5DftBCEndTime);
            AppendTime(text, "Sync1p5Touch1stTime", r.Sync1p5Touch1stTime);
            AppendTime(text, "Sync1p5PenPressureTime", r.Sync1p5PenPressureTime);
            AppendTime(text, "Sync1p5DftPressureEnableTime", r.Sync1p5DftPressureEnableTime);
            AppendTime(text, "Sync1p5DftPressureEndTime", r.Sync1p5DftPressureEndTime);
            AppendTime(text, "Sync1p5Touch2ndTime", r.Sync1p5Touch2ndTime);
            AppendTime(text, "Sync2p0PenBCTime", r.Sync2p0PenBCTime);
            AppendTime(text, "Sync2p0DftBCTime", r.Sync2p0DftBCTime);
            AppendTime(text, "Sync2p0DftBCEndTime", r.Sync2p0DftBCEndTime);
            AppendTime(text, "SyncPenReservedTime", r.SyncPenReservedTime);
            AppendTime(text, "SyncDftReservedEnableTime", r.SyncDftReservedEnableTime);
            AppendTime(text, "SyncDftReservedEndTime", r.SyncDftReservedEndTime);
            AppendTime(text, "SyncPenPTTime", r.SyncPenPTTime);
            AppendTime(text, "SyncDftPTEnableTime", r.SyncDftPTEnableTime);
            AppendTime(text, "SyncDftPTEndTime", r.SyncDftPTEndTime);
            AppendTime(text, "Sync2p0Touch1stTime", r.Sync2p0Touch1stTime);
            AppendTime(text, "Sync2p0PenPressureTime", r.Sync2p0PenPressureTime);
            AppendTime(text, "Sync2p0DftPressureEnableTime", r.Sync2p0DftPressureEnableTime);
            AppendTime(text, "Sync2p0DftPressureEndTime", r.Sync2p0DftPressureEndTime);
            AppendTime(text, "Sync2p0Touch2ndTime", r.Sync2p0Touch2ndTime);
            AppendTime(text, "SyncPenHFBCTime", r.SyncPenHFBCTime);
            AppendTime(text, "SyncDftHFBCEnableTime", r.SyncDftHFBCEnableTime);
            AppendTime(text, "SyncDftHFBCEndTime", r.SyncDftHFBCEndTime);
            AppendTime(text, "SyncTouch3rdTime", r.SyncTouch3rdTime);
            AppendTime(text, "SyncTouch4thTime", r.SyncTouch4thTime);
            AppendTime(text, "SyncMdChkLfPosPressEnTime", r.SyncMdChkLfPosPressEnTime);
            AppendTime(text, "SyncMdChkLfPosPressEndTime", r.SyncMdChkLfPosPressEndTime);
            AppendTime(text, "Sync1p5LfPosBcEndTime", r.Sync1p5LfPosBcEndTime);
            AppendTime(text, "Sync1p5LfPosPressEnTime", r.Sync1p5LfPosPressEnTime);
            AppendTime(text, "Sync1p5LfPosPressEndTime", r.Sync1p5LfPosPressEndTime);
            AppendTime(text, "Sync2p0LfPosBcEndTime", r.Sync2p0LfPosBcEndTime);
            AppendTime(text, "Sync2p0LfPosPressEnTime", r.Sync2p0LfPosPressEnTime);
            AppendTime(text, "Sync2p0LfPosPressEndTime", r.Sync2p0LfPosPressEndTime);
            AppendTime(text, "SyncMdChkHfPosPressEnTime", r.SyncMdChkHfPosPressEnTime);
            AppendTime(text, "SyncMdChkHfPosPressEndTime", r.SyncMdChkHfPosPressEndTime);
            AppendTime(text, "SyncHfPosBCEndTime", r.SyncHfPosBCEndTime);
            AppendTime(text, "SyncHfPosPTEnTime", r.SyncHfPosPTEnTime);
            AppendTime(text, "SyncHfPosPTEndTime", r.SyncHfPosPTEndTime);
            AppendTime(text, "Sync2p0HfPosPressEnTime", r.Sync2p0HfPosPressEnTime);
            AppendTime(text, "Sync2p0HfPosPressEndTime", r.Sync2p0HfPosPressEndTime);
            AppendTime(text, "SyncHfPosHFBCEnTime", r.SyncHfPosHFBCEnTime);
            AppendTime(text, "SyncHfPosHFBCEndTime", r.SyncHfPosHFBCEndTime);
            AppendTime(text, "SyncMdChkLfDatPressEnTime", r.SyncMdChkLfDatPressEnTime);
            AppendTime(text, "SyncMdChkLfDatPressEndTime", r.SyncMdChkLfDatPressEndTime);
            AppendTime(text, "Sync1p5LfDatBCEnTime", r.Sync1p5LfDatBCEnTime);
            AppendTime(text, "Sync1p5LfDatBCEndTime", r.Sync1p5LfDatBCEndTime);
            AppendTime(text, "Sync1p5LfDatPressEnTime", r.Sync1p5LfDatPressEnTime);
            AppendTime(text, "Sync1p5LfDatPressEndTime", r.Sync1p5LfDatPressEndTime);
            AppendTime(text, "Sync2p0LfDatBCEnTime", r.Sync2p0LfDatBCEnTime);
            AppendTime(text, "Sync2p0LfDatBCEndTime", r.Sync2p0LfDatBCEndTime);
            AppendTime(text, "SyncLfDatRsrvEnTime", r.SyncLfDatRsrvEnTime);
            AppendTime(text, "SyncLfDatRsrvEndTime", r.SyncLfDatRsrvEndTime);
            AppendTime(text, "Sync2p0LfDatPressEnTime", r.Sync2p0LfDatPressEnTime);
            AppendTime(text, "Sync2p0LfDatPressEndTime", r.Sync2p0LfDatPressEndTime);
            AppendTime(text, "SyncMdChkHfDatPressEnTime", r.SyncMdChkHfDatPressEnTime);
            AppendTime(text, "SyncMdChkHfDatPressEndTime", r.SyncMdChkHfDatPressEndTime);
            AppendTime(text, "Sync1p5HfDatPressEnTime", r.Sync1p5HfDatPressEnTime);
            AppendTime(text, "Sync1p5HfDatPressEndTime", r.Sync1p5HfDatPressEndTime);
            AppendTime(text, "SyncHfDatRsrvEnTime", r.SyncHfDatRsrvEnTime);
            AppendTime(text, "SyncHfDatRsrvEndTime", r.SyncHfDatRsrvEndTime);
            AppendTime(text, "SyncHfDatPTEnTime", r.SyncHfDatPTEnTime);
            AppendTime(text, "SyncHfDatPTEndTime", r.SyncHfDatPTEndTime);
            AppendTime(text, "Sync2p0HfDatPressEnTime", r.Sync2p0HfDatPressEnTime);
            AppendTime(text, "Sync2p0HfDatPressEndTime", r.Sync2p0HfDatPressEndTime);
            AppendTime(text, "SyncHfDatHFBCEnTime", r.SyncHfDatHFBCEnTime);
            AppendTime(text, "SyncHfDatHFBCEndTime", r.SyncHfDatHFBCEndTime);
            AppendTime(text, "Sync1p5LfSyncBCEndTime", r.Sync1p5LfSyncBCEndTime);
            AppendTime(text, "Sync2p0LfSyncBCEndTime", r.Sync2p0LfSyncBCEndTime);
            AppendTime(text, "SyncHfSyncPTEnTime", r.SyncHfSyncPTEnTime);
            AppendTime(text, "SyncHfSyncPTEndTime", r.SyncHfSyncPTEndTime);
            AppendTime(text, "SyncHfSyncHFBCEnTime", r.SyncHfSyncHFBCEnTime);
            AppendTime(text, "SyncHfSyncHFBCEndTime", r.SyncHfSyncHFBCEndTime);
            AppendTime(text, "SyncScanEndTime", r.SyncScanEndTime);
            AppendTime(text, "ForceSyncEnableTime", r.ForceSyncEnableTime);
            AppendTime(text, "TouchScanLineTime", r.TouchScanLineTime);
            AppendTime(text, "TouchScanBurstTime", r.TouchScanBurstTime);
            // Decoded from the snapshot at this point, so ConfPenTiming comes from DecodeNarrow
            // and the rest from DecodeWide. Each line is a label followed by PenTiming.ToString.
            PenTimings timings = PenTimings.FromRegisters(r);
            text.Append("  DiscPenTiming: ");
            text.AppendLine(timings.DiscPenTiming.ToString());
            text.Append("  ConfPenTiming: ");
            text.AppendLine(timings.ConfPenTiming.ToString());
            text.Append("  MdChkPenTiming: ");
            text.AppendLine(timings.MdChkPenTiming.ToString());
            text.Append("  Sync1p5BcPenTiming: ");
            text.AppendLine(timings.Sync1p5BcPenTiming.ToString());
            text.Append("  Sync1p5PressPenTiming: ");
            text.AppendLine(timings.Sync1p5PressPenTiming.ToString());
            text.Append("  Sync2p0BCPenTiming: ");
            text.AppendLine(timings.Sync2p0BcPenTiming.ToString());
            text.Append("  Sync2p0RsrvPenTiming: ");
            text.AppendLine(timings.Sync2p0RsrvPenTiming.ToString());
            text.Append("  Sync2p0PTPenTiming: ");
            text.AppendLine(timings.Sync2p0PtPenTiming.ToString());
            text.Append("  Sync2p0PressPenTiming: ");
            text.AppendLine(timings.Sync2p0PressPenTiming.ToString());
            text.Append("  Sync2p0HFBCPenTiming: ");
            text.AppendLine(timings.Sync2p0HfbcPenTiming.ToString());
            // Both ADC delay values are decoded together: PenAdcDelays takes eight delays from
            // PenAdcDelayLow and two from PenAdcDelayHigh. The header line carries a trailing
            // space before its line break.
            PenAdcDelays delays = PenAdcDelays.FromAdcRegisters(r.PenAdcDelayLow, r.PenAdcDelayHigh);
            text.AppendLine("  Pen ADC delays: ");
            AppendDelay(text, "DiscoveryMode", delays.DiscoveryMode);
            AppendDelay(text, "ConfirmMode", delays.ConfirmMode);
            AppendDelay(text, "ModeCheck", delays.ModeCheck);
            AppendDelay(text, "Pen1p5Beacon", delays.Pen1p5Beacon);
            AppendDelay(text, "Pen1p5Pressure", delays.Pen1p5Pressure);
            AppendDelay(text, "Pen2p0Beacon", delays.Pen2p0Beacon);
            AppendDelay(text, "Pen2p0Reserved", delays.Pen2p0Reserved);
            AppendDelay(text, "Pen2p0PT", delays.Pen2p0Pt);
            AppendDelay(text, "Pen2p0HFBC", delays.Pen2p0Hfbc);
            AppendDelay(text, "Pen2p0Pressure", delays.Pen2p0Pressure);
            return text.ToString();
        }
        /// <summary>
        /// Writes one indented line: the name, the ticks as eight uppercase hex digits with leading
        /// zeros, then the microseconds. For example, 96 ticks become 0x00000060 = 2 usec. The name
        /// is concatenated into the format string itself, so it must not contain braces, or
        /// AppendFormat throws a FormatException; every caller here passes a plain literal.
        /// </summary>
        private static void AppendTime(StringBuilder text, string name, uint ticks)
        {
            text.AppendFormat("  " + name + " = 0x{0:X8} = {1} usec", ticks, ToMicroseconds(ticks));
            text.AppendLine();
        }
        /// <summary>
        /// Indents by four spaces so each delay sits one level under the "Pen ADC delays:" header,
        /// and prints the byte in decimal. The same brace rule as AppendTime applies to name.
        /// </summary>
        private static void AppendDelay(StringBuilder text, string name, byte delay)
        {
            text.AppendFormat("    " + name + ": {0}", delay);
            text.AppendLine();
        }
        /// <summary>
        /// Ticks per second used by ToMicroseconds. It therefore also scales the init and reset
        /// times that PenTiming.ToString passes through ToMicroseconds.
        /// </summary>
        private const double ClockFrequency = 48000000.0;
    }
}
