/*
 * Reads a block of device registers once through SyncEngine.Create and turns them into a
 * multi-line text report of sync timing settings. Most registers are printed twice, as raw hex and
 * as microseconds from ToMicroseconds, which divides a count by the fixed 48e6 scan clock.
 * Registers 96 to 105 are each split by ScanBurstTiming into four fields and gathered in
 * PenTimingSet. Registers 106 and 107 are split into ten small values by PenAdcDelays. All
 * splitting goes through BitField.A with fixed argument pairs, so each register layout lives only
 * in those argument lists. Nothing is written back to the device, and the report is built from the
 * map stored at creation.
 */
using System;
using System.Linq;
using System.Text;

namespace ChipConfig
{
    using Capture;
    using CheckFramework;

    /// <summary>
    /// Four values unpacked from one 32-bit timing register. The fields hold the values as read,
    /// and the "+1" notes mean the count in use is one more than the stored number. Only ToString
    /// applies that offset, and only for InitCount and ResetCount.
    /// </summary>
    internal struct ScanBurstTiming
    {
        /// <summary>
        /// Gets 12 as the second BitField.A argument in FromRegister and 13 in FromLegacyRegister.
        /// ToString prints a literal "+1" after it instead of adding one.
        /// </summary>
        public UInt16 SampleCount;    // +1
        /// <summary>
        /// Printed as stored, with no added one. This differs from the loop counts ToString in
        /// SyncEngine prints for Register05 and Register11, which add one.
        /// </summary>
        public byte Loops;
        public byte InitCount;        // +1, 32 PCs
        public byte ResetCount;       // +1, 64 PCs

        /// <summary>
        /// Layout used for every pen timing register except Register97. The argument pairs are
        /// (20,12), (16,4), (8,6) and (0,7), each result narrowed to the field's type.
        /// </summary>
        public static ScanBurstTiming FromRegister(UInt32 reg)
        {
            // Starts from the default struct, but all four fields are assigned below, so none
            // keeps its default zero.
            var setting = new ScanBurstTiming();
            setting.SampleCount = (UInt16)BitField.A(reg, 20, 12);
            setting.Loops = (byte)BitField.A(reg, 16, 4);
            setting.InitCount = (byte)BitField.A(reg, 8, 6);
            setting.ResetCount = (byte)BitField.A(reg, 0, 7);
            return setting;
        }

        /// <summary>
        /// Differs from FromRegister only in SampleCount, which uses (19,13), and Loops, which uses
        /// (15,4). InitCount and ResetCount are read the same way. In this code it is used only for
        /// ConfPen.
        /// </summary>
        public static ScanBurstTiming FromLegacyRegister(UInt32 reg)
        {
            var setting = new ScanBurstTiming();
            setting.SampleCount = (UInt16)BitField.A(reg, 19, 13);
            setting.Loops = (byte)BitField.A(reg, 15, 4);
            setting.InitCount = (byte)BitField.A(reg, 8, 6);
            setting.ResetCount = (byte)BitField.A(reg, 0, 7);
            return setting;
        }

        /// <summary>
        /// Formats the four fields and converts InitCount and ResetCount to time. It multiplies (n
        /// + 1) by 32 for init and by 64 for reset, then passes the product to
        /// SyncEngine.ToMicroseconds.
        /// </summary>
        public override string ToString()
        {
            // The 1u and 32u suffixes keep the products in uint, with the byte promoted. For
            // example, InitCount 5 gives 6 * 32 = 192 counts, which is 4 usec, and ResetCount 9
            // gives 10 * 64 = 640 counts, which is 13.333 usec.
            return string.Format("Sample count = {0}+1, loops = {1}, init = {2}({3} usec), reset = {4}({5} usec)",
                SampleCount, Loops, InitCount, SyncEngine.ToMicroseconds((InitCount + 1u) * 32u), ResetCount, SyncEngine.ToMicroseconds((ResetCount + 1u) * 64u));
        }
    }

    /// <summary>
    /// Ten pen timings, one per register from Register96 to Register105, in the same order as the
    /// fields are declared.
    /// </summary>
    internal struct PenTimingSet
    {
        public ScanBurstTiming DiscPen;
        public ScanBurstTiming ConfPen;
        public ScanBurstTiming MdChkPen;
        public ScanBurstTiming Sync1p5Bc;
        public ScanBurstTiming Sync1p5Press;
        public ScanBurstTiming Sync2p0Bc;
        public ScanBurstTiming Sync2p0Rsrv;
        public ScanBurstTiming Sync2p0Pt;
        public ScanBurstTiming Sync2p0Press;
        public ScanBurstTiming Sync2p0HfBc;

        /// <summary>
        /// Each field is fixed to one register. ConfPen alone uses the legacy decoder, so moving
        /// Register97 to FromRegister, or another register to FromLegacyRegister, would change the
        /// SampleCount and Loops that are read.
        /// </summary>
        public static PenTimingSet FromRegisters(RegisterMap m)
        {
            return new PenTimingSet()
            {
                DiscPen = ScanBurstTiming.FromRegister(m.Register96),
                ConfPen = ScanBurstTiming.FromLegacyRegister(m.Register97),
                MdChkPen = ScanBurstTiming.FromRegister(m.Register98),
                Sync1p5Bc = ScanBurstTiming.FromRegister(m.Register99),
                Sync1p5Press = ScanBurstTiming.FromRegister(m.Register100),
                Sync2p0Bc = ScanBurstTiming.FromRegister(m.Register101),
                Sync2p0Rsrv = ScanBurstTiming.FromRegister(m.Register102),
                Sync2p0Pt = ScanBurstTiming.FromRegister(m.Register103),
                Sync2p0Press = ScanBurstTiming.FromRegister(m.Register104),
                Sync2p0HfBc = ScanBurstTiming.FromRegister(m.Register105),
            };
        }
    }

    /// <summary>
    /// Ten small values packed into two registers and kept as plain numbers. They are never
    /// converted to time.
    /// </summary>
    internal struct PenAdcDelays
    {
        public byte DiscoveryMode;
        public byte ConfirmMode;
        public byte ModeCheck;
        public byte Pen1p5Beacon;
        public byte Pen1p5Pressure;
        public byte Pen2p0Beacon;
        public byte Pen2p0Reserved;
        public byte Pen2p0Pt;
        public byte Pen2p0Hfbc;
        public byte Pen2p0Pressure;

        /// <summary>
        /// From reg1 it reads eight values, with the first argument stepping by 4 from 0 to 28 and
        /// the second always 3. From reg2 it reads two more at 0 and 4. The only caller here passes
        /// Register106 and Register107, in that order.
        /// </summary>
        public static PenAdcDelays FromRegisters(uint reg1, uint reg2)
        {
            return new PenAdcDelays()
            {
                DiscoveryMode = (byte)BitField.A(reg1, 0, 3),
                ConfirmMode = (byte)BitField.A(reg1, 4, 3),
                ModeCheck = (byte)BitField.A(reg1, 8, 3),
                Pen1p5Beacon = (byte)BitField.A(reg1, 12, 3),
                Pen1p5Pressure = (byte)BitField.A(reg1, 16, 3),
                Pen2p0Beacon = (byte)BitField.A(reg1, 20, 3),
                Pen2p0Reserved = (byte)BitField.A(reg1, 24, 3),
                Pen2p0Pt = (byte)BitField.A(reg1, 28, 3),
                Pen2p0Hfbc = (byte)BitField.A(reg2, 0, 3),
                Pen2p0Pressure = (byte)BitField.A(reg2, 4, 3),
            };
        }
    }

    /// <summary>
    /// Holds one register map read from a device and formats it on request. The class has no
    /// setters, so the map cannot be changed after Create.
    /// </summary>
    internal class SyncEngine
    {
        /* Sync related registers */

        private RegisterMap m;

        /// <summary>
        /// Scan clock in hertz, shared by every instance and by ScanBurstTiming.ToString through
        /// ToMicroseconds. Changing it rescales every time printed in the report.
        /// </summary>
        private static double scanClock = 48e6;

        /// <summary>
        /// Private, so an instance can only come from Create, which always assigns the map.
        /// </summary>
        private SyncEngine() { }

        /// <summary>
        /// Passes the device straight to RegisterMap.ReadFromDevice and keeps the result. ToString
        /// only reads that stored map and never calls the device, so a report shows the values as
        /// of this call. Call Create again to see later values.
        /// </summary>
        public static SyncEngine Create(IDevice s)
        {
            return new SyncEngine()
            {
                m = RegisterMap.ReadFromDevice(s),
            };
        }

        /// <summary>
        /// Turns a count of scan clock periods into microseconds as count * 1e6 / scanClock. For
        /// example, 48 counts gives 1, 100 counts gives 2.083 and 1 count gives 0.021.
        /// </summary>
        public static double ToMicroseconds(uint pc)
        {
            // Because 1e6 is a double, the multiply is done in double arithmetic, so even
            // 0xFFFFFFFF cannot overflow the uint range here.
            var r = (double)(pc * 1e6) / scanClock;
            // Results under 0.01 usec keep six decimals so a small nonzero time does not print as
            // 0. Everything else is rounded to three decimals.
            if (r < 0.01)
                return Math.Round(r, 6);
            return Math.Round(r, 3);
        }

        /// <summary>
        /// Builds the whole report in a fixed order: the control and threshold registers, the
        /// per-register times, the ten pen burst timings and the ten ADC delays. AppendFormat uses
        /// the current culture, so the decimal separator in the usec values follows the machine's
        /// settings.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Sync Engine:");
            // The control register is shown only as eight uppercase hex digits, with no time
            // conversion.
            sb.AppendFormat("  Control = 0x{0:X8}", m.Register00); sb.AppendLine();
            // Register01 is split with the argument pairs (8,8) and (0,8), and both parts are
            // printed in decimal, with no time conversion.
            sb.AppendFormat("  No Sync thresholds: non-continuous = {0}, continuous = {1}", BitField.A(m.Register01, 8, 8), BitField.A(m.Register01, 0, 8)); sb.AppendLine();
            // From here to Register94, each line prints one whole register as hex and also passes
            // the whole register value to ToMicroseconds. The only exceptions are Register05 and
            // Register11, which are split first.
            sb.AppendFormat("  DiscPenScanTime = 0x{0:X8} = {1} usec",  m.Register02, ToMicroseconds(m.Register02)); sb.AppendLine();
            sb.AppendFormat("  DiscPenScanExtTime = 0x{0:X8} = {1} usec", m.Register03, ToMicroseconds(m.Register03)); sb.AppendLine();
            sb.AppendFormat("  DiscTouchScanTime = 0x{0:X8} = {1} usec", m.Register04, ToMicroseconds(m.Register04)); sb.AppendLine();
            // Register05 is split before conversion. (20,4) plus one is printed as the loop count,
            // and only the (0,20) part is shown in hex and converted to usec. For example, a loop
            // field of 3 prints "loops = 4".
            sb.AppendFormat("  DiscWaitTime: loops = {0}, wait = 0x{1:X8} = {2} usec", BitField.A(m.Register05, 20, 4) + 1, BitField.A(m.Register05, 0, 20), ToMicroseconds(BitField.A(m.Register05, 0, 20))); sb.AppendLine();
            sb.AppendFormat("  WaitTime25K = 0x{0:X8} = {1} usec", m.Register06, ToMicroseconds(m.Register06)); sb.AppendLine();
            sb.AppendFormat("  WaitTimePT = 0x{0:X8} = {1} usec", m.Register07, ToMicroseconds(m.Register07)); sb.AppendLine();
            sb.AppendFormat("  WaitTimeHFBC = 0x{0:X8} = {1} usec", m.Register08, ToMicroseconds(m.Register08)); sb.AppendLine();
            sb.AppendFormat("  ConfPenScanTime = 0x{0:X8} = {1} usec", m.Register09, ToMicroseconds(m.Register09)); sb.AppendLine();
            sb.AppendFormat("  ConfTouchScanTime = 0x{0:X8} = {1} usec", m.Register10, ToMicroseconds(m.Register10)); sb.AppendLine();
            // Uses the same split as Register05: (20,4) plus one for loops, and (0,20) for the
            // time that is converted.
            sb.AppendFormat("  ConfDftDisTime: loops = {0}, disable DFT time = 0x{1:X8} = {2} usec", BitField.A(m.Register11, 20, 4) + 1, BitField.A(m.Register11, 0, 20), ToMicroseconds(BitField.A(m.Register11, 0, 20))); sb.AppendLine();
            sb.AppendFormat("  SyncModeCheckPenPressureTime = 0x{0:X8} = {1} usec", m.Register12, ToMicroseconds(m.Register12)); sb.AppendLine();
            sb.AppendFormat("  SyncModeDftPenPressureEnableTime = 0x{0:X8} = {1} usec", m.Register13, ToMicroseconds(m.Register13)); sb.AppendLine();
            sb.AppendFormat("  SyncModeDftPenPressureEndTime = 0x{0:X8} = {1} usec", m.Register14, ToMicroseconds(m.Register14)); sb.AppendLine();
            sb.AppendFormat("  SyncModeCheckTouch2ndTime = 0x{0:X8} = {1} usec", m.Register15, ToMicroseconds(m.Register15)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5PenBCTime = 0x{0:X8} = {1} usec", m.Register16, ToMicroseconds(m.Register16)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5DftBCTime = 0x{0:X8} = {1} usec", m.Register17, ToMicroseconds(m.Register17)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5DftBCEndTime = 0x{0:X8} = {1} usec", m.Register18, ToMicroseconds(m.Register18)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5Touch1stTime = 0x{0:X8} = {1} usec", m.Register19, ToMicroseconds(m.Register19)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5PenPressureTime = 0x{0:X8} = {1} usec", m.Register20, ToMicroseconds(m.Register20)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5DftPressureEnableTime = 0x{0:X8} = {1} usec", m.Register21, ToMicroseconds(m.Register21)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5DftPressureEndTime = 0x{0:X8} = {1} usec", m.Register22, ToMicroseconds(m.Register22)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5Touch2ndTime = 0x{0:X8} = {1} usec", m.Register23, ToMicroseconds(m.Register23)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0PenBCTime = 0x{0:X8} = {1} usec", m.Register24, ToMicroseconds(m.Register24)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0DftBCTime = 0x{0:X8} = {1} usec", m.Register25, ToMicroseconds(m.Register25)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0DftBCEndTime = 0x{0:X8} = {1} usec", m.Register26, ToMicroseconds(m.Register26)); sb.AppendLine();
            sb.AppendFormat("  SyncPenReservedTime = 0x{0:X8} = {1} usec", m.Register27, ToMicroseconds(m.Register27)); sb.AppendLine();
            sb.AppendFormat("  SyncDftReservedEnableTime = 0x{0:X8} = {1} usec", m.Register28, ToMicroseconds(m.Register28)); sb.AppendLine();
            sb.AppendFormat("  SyncDftReservedEndTime = 0x{0:X8} = {1} usec", m.Register29, ToMicroseconds(m.Register29)); sb.AppendLine();
            sb.AppendFormat("  SyncPenPTTime = 0x{0:X8} = {1} usec", m.Register30, ToMicroseconds(m.Register30)); sb.AppendLine();
            sb.AppendFormat("  SyncDftPTEnableTime = 0x{0:X8} = {1} usec", m.Register31, ToMicroseconds(m.Register31)); sb.AppendLine();
            sb.AppendFormat("  SyncDftPTEndTime = 0x{0:X8} = {1} usec", m.Register32, ToMicroseconds(m.Register32)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0Touch1stTime = 0x{0:X8} = {1} usec", m.Register33, ToMicroseconds(m.Register33)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0PenPressureTime = 0x{0:X8} = {1} usec", m.Register34, ToMicroseconds(m.Register34)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0DftPressureEnableTime = 0x{0:X8} = {1} usec", m.Register35, ToMicroseconds(m.Register35)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0DftPressureEndTime = 0x{0:X8} = {1} usec", m.Register36, ToMicroseconds(m.Register36)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0Touch2ndTime = 0x{0:X8} = {1} usec", m.Register37, ToMicroseconds(m.Register37)); sb.AppendLine();
            sb.AppendFormat("  SyncPenHFBCTime = 0x{0:X8} = {1} usec", m.Register38, ToMicroseconds(m.Register38)); sb.AppendLine();
            sb.AppendFormat("  SyncDftHFBCEnableTime = 0x{0:X8} = {1} usec", m.Register39, ToMicroseconds(m.Register39)); sb.AppendLine();
            sb.AppendFormat("  SyncDftHFBCEndTime = 0x{0:X8} = {1} usec", m.Register40, ToMicroseconds(m.Register40)); sb.AppendLine();
            sb.AppendFormat("  SyncTouch3rdTime = 0x{0:X8} = {1} usec", m.Register41, ToMicroseconds(m.Register41)); sb.AppendLine();
            sb.AppendFormat("  SyncTouch4thTime = 0x{0:X8} = {1} usec", m.Register42, ToMicroseconds(m.Register42)); sb.AppendLine();
            sb.AppendFormat("  SyncMdChkLfPosPressEnTime = 0x{0:X8} = {1} usec", m.Register43, ToMicroseconds(m.Register43)); sb.AppendLine();
            sb.AppendFormat("  SyncMdChkLfPosPressEndTime = 0x{0:X8} = {1} usec", m.Register44, ToMicroseconds(m.Register44)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfPosBcEndTime = 0x{0:X8} = {1} usec", m.Register45, ToMicroseconds(m.Register45)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfPosPressEnTime = 0x{0:X8} = {1} usec", m.Register46, ToMicroseconds(m.Register46)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfPosPressEndTime = 0x{0:X8} = {1} usec", m.Register47, ToMicroseconds(m.Register47)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfPosBcEndTime = 0x{0:X8} = {1} usec", m.Register48, ToMicroseconds(m.Register48)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfPosPressEnTime = 0x{0:X8} = {1} usec", m.Register49, ToMicroseconds(m.Register49)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfPosPressEndTime = 0x{0:X8} = {1} usec", m.Register50, ToMicroseconds(m.Register50)); sb.AppendLine();
            sb.AppendFormat("  SyncMdChkHfPosPressEnTime = 0x{0:X8} = {1} usec", m.Register51, ToMicroseconds(m.Register51)); sb.AppendLine();
            sb.AppendFormat("  SyncMdChkHfPosPressEndTime = 0x{0:X8} = {1} usec", m.Register52, ToMicroseconds(m.Register52)); sb.AppendLine();
            sb.AppendFormat("  SyncHfPosBCEndTime = 0x{0:X8} = {1} usec", m.Register53, ToMicroseconds(m.Register53)); sb.AppendLine();
            sb.AppendFormat("  SyncHfPosPTEnTime = 0x{0:X8} = {1} usec", m.Register54, ToMicroseconds(m.Register54)); sb.AppendLine();
            sb.AppendFormat("  SyncHfPosPTEndTime = 0x{0:X8} = {1} usec", m.Register55, ToMicroseconds(m.Register55)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0HfPosPressEnTime = 0x{0:X8} = {1} usec", m.Register56, ToMicroseconds(m.Register56)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0HfPosPressEndTime = 0x{0:X8} = {1} usec", m.Register57, ToMicroseconds(m.Register57)); sb.AppendLine();
            sb.AppendFormat("  SyncHfPosHFBCEnTime = 0x{0:X8} = {1} usec", m.Register58, ToMicroseconds(m.Register58)); sb.AppendLine();
            sb.AppendFormat("  SyncHfPosHFBCEndTime = 0x{0:X8} = {1} usec", m.Register59, ToMicroseconds(m.Register59)); sb.AppendLine();
            sb.AppendFormat("  SyncMdChkLfDatPressEnTime = 0x{0:X8} = {1} usec", m.Register60, ToMicroseconds(m.Register60)); sb.AppendLine();
            sb.AppendFormat("  SyncMdChkLfDatPressEndTime = 0x{0:X8} = {1} usec", m.Register61, ToMicroseconds(m.Register61)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfDatBCEnTime = 0x{0:X8} = {1} usec", m.Register62, ToMicroseconds(m.Register62)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfDatBCEndTime = 0x{0:X8} = {1} usec", m.Register63, ToMicroseconds(m.Register63)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfDatPressEnTime = 0x{0:X8} = {1} usec", m.Register64, ToMicroseconds(m.Register64)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfDatPressEndTime = 0x{0:X8} = {1} usec", m.Register65, ToMicroseconds(m.Register65)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfDatBCEnTime = 0x{0:X8} = {1} usec", m.Register66, ToMicroseconds(m.Register66)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfDatBCEndTime = 0x{0:X8} = {1} usec", m.Register67, ToMicroseconds(m.Register67)); sb.AppendLine();
            sb.AppendFormat("  SyncLfDatRsrvEnTime = 0x{0:X8} = {1} usec", m.Register68, ToMicroseconds(m.Register68)); sb.AppendLine();
            sb.AppendFormat("  SyncLfDatRsrvEndTime = 0x{0:X8} = {1} usec", m.Register69, ToMicroseconds(m.Register69)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfDatPressEnTime = 0x{0:X8} = {1} usec", m.Register70, ToMicroseconds(m.Register70)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfDatPressEndTime = 0x{0:X8} = {1} usec", m.Register71, ToMicroseconds(m.Register71)); sb.AppendLine();
            sb.AppendFormat("  SyncMdChkHfDatPressEnTime = 0x{0:X8} = {1} usec", m.Register72, ToMicroseconds(m.Register72)); sb.AppendLine();
            sb.AppendFormat("  SyncMdChkHfDatPressEndTime = 0x{0:X8} = {1} usec", m.Register73, ToMicroseconds(m.Register73)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5HfDatPressEnTime = 0x{0:X8} = {1} usec", m.Register74, ToMicroseconds(m.Register74)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5HfDatPressEndTime = 0x{0:X8} = {1} usec", m.Register75, ToMicroseconds(m.Register75)); sb.AppendLine();
            sb.AppendFormat("  SyncHfDatRsrvEnTime = 0x{0:X8} = {1} usec", m.Register76, ToMicroseconds(m.Register76)); sb.AppendLine();
            sb.AppendFormat("  SyncHfDatRsrvEndTime = 0x{0:X8} = {1} usec", m.Register77, ToMicroseconds(m.Register77)); sb.AppendLine();
            sb.AppendFormat("  SyncHfDatPTEnTime = 0x{0:X8} = {1} usec", m.Register78, ToMicroseconds(m.Register78)); sb.AppendLine();
            sb.AppendFormat("  SyncHfDatPTEndTime = 0x{0:X8} = {1} usec", m.Register79, ToMicroseconds(m.Register79)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0HfDatPressEnTime = 0x{0:X8} = {1} usec", m.Register80, ToMicroseconds(m.Register80)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0HfDatPressEndTime = 0x{0:X8} = {1} usec", m.Register81, ToMicroseconds(m.Register81)); sb.AppendLine();
            sb.AppendFormat("  SyncHfDatHFBCEnTime = 0x{0:X8} = {1} usec", m.Register82, ToMicroseconds(m.Register82)); sb.AppendLine();
            sb.AppendFormat("  SyncHfDatHFBCEndTime = 0x{0:X8} = {1} usec", m.Register83, ToMicroseconds(m.Register83)); sb.AppendLine();
            sb.AppendFormat("  Sync1p5LfSyncBCEndTime = 0x{0:X8} = {1} usec", m.Register84, ToMicroseconds(m.Register84)); sb.AppendLine();
            sb.AppendFormat("  Sync2p0LfSyncBCEndTime = 0x{0:X8} = {1} usec", m.Register85, ToMicroseconds(m.Register85)); sb.AppendLine();
            sb.AppendFormat("  SyncHfSyncPTEnTime = 0x{0:X8} = {1} usec", m.Register86, ToMicroseconds(m.Register86)); sb.AppendLine();
            sb.AppendFormat("  SyncHfSyncPTEndTime = 0x{0:X8} = {1} usec", m.Register87, ToMicroseconds(m.Register87)); sb.AppendLine();
            sb.AppendFormat("  SyncHfSyncHFBCEnTime = 0x{0:X8} = {1} usec", m.Register88, ToMicroseconds(m.Register88)); sb.AppendLine();
            sb.AppendFormat("  SyncHfSyncHFBCEndTime = 0x{0:X8} = {1} usec", m.Register89, ToMicroseconds(m.Register89)); sb.AppendLine();
            sb.AppendFormat("  SyncScanEndTime = 0x{0:X8} = {1} usec", m.Register90, ToMicroseconds(m.Register90)); sb.AppendLine();
            // Printed and converted like the other single-register times above, with the whole
            // value treated as a count of clock periods.
            sb.AppendFormat("  ForceSyncEnableTime = 0x{0:X8} = {1} usec", m.Register91, ToMicroseconds(m.Register91)); sb.AppendLine();
            sb.AppendFormat("  TouchScanLineTime = 0x{0:X8} = {1} usec", m.Register93, ToMicroseconds(m.Register93)); sb.AppendLine();
            sb.AppendFormat("  TouchScanBurstTime = 0x{0:X8} = {1} usec", m.Register94, ToMicroseconds(m.Register94)); sb.AppendLine();

            // Decodes Register96 to Register105 once into a PenTimingSet. Each line below then
            // uses ScanBurstTiming.ToString, which does its own conversion to usec.
            var t = PenTimingSet.FromRegisters(m);
            { sb.Append("  DiscPenTiming: "); sb.AppendLine(t.DiscPen.ToString()); }
            { sb.Append("  ConfPenTiming: "); sb.AppendLine(t.ConfPen.ToString()); }
            { sb.Append("  MdChkPenTiming: "); sb.AppendLine(t.MdChkPen.ToString()); }
            { sb.Append("  Sync1p5BcPenTiming: "); sb.AppendLine(t.Sync1p5Bc.ToString()); }
            { sb.Append("  Sync1p5PressPenTiming: "); sb.AppendLine(t.Sync1p5Press.ToString()); }
            { sb.Append("  Sync2p0BCPenTiming: "); sb.AppendLine(t.Sync2p0Bc.ToString()); }
            { sb.Append("  Sync2p0RsrvPenTiming: "); sb.AppendLine(t.Sync2p0Rsrv.ToString()); }
            { sb.Append("  Sync2p0PTPenTiming: "); sb.AppendLine(t.Sync2p0Pt.ToString()); }
            { sb.Append("  Sync2p0PressPenTiming: "); sb.AppendLine(t.Sync2p0Press.ToString()); }
            { sb.Append("  Sync2p0HFBCPenTiming: "); sb.AppendLine(t.Sync2p0HfBc.ToString()); }

            // The ADC delays come from Register106 and Register107 and are printed as bare
            // integers with no unit.
            var delays = PenAdcDelays.FromRegisters(m.Register106, m.Register107);
            { sb.Append("  Pen ADC delays: "); sb.AppendLine(); }
            { sb.Append("    DiscoveryMode: "); sb.AppendLine(delays.DiscoveryMode.ToString()); }
            { sb.Append("    ConfirmMode: "); sb.AppendLine(delays.ConfirmMode.ToString()); }
            { sb.Append("    ModeCheck: "); sb.AppendLine(delays.ModeCheck.ToString()); }
            { sb.Append("    Pen1p5Beacon: "); sb.AppendLine(delays.Pen1p5Beacon.ToString()); }
            { sb.Append("    Pen1p5Pressure: "); sb.AppendLine(delays.Pen1p5Pressure.ToString()); }
            { sb.Append("    Pen2p0Beacon: "); sb.AppendLine(delays.Pen2p0Beacon.ToString()); }
            { sb.Append("    Pen2p0Reserved: "); sb.AppendLine(delays.Pen2p0Reserved.ToString()); }
            { sb.Append("    Pen2p0PT: "); sb.AppendLine(delays.Pen2p0Pt.ToString()); }
            { sb.Append("    Pen2p0HFBC: "); sb.AppendLine(delays.Pen2p0Hfbc.ToString()); }
            { sb.Append("    Pen2p0Pressure: "); sb.AppendLine(delays.Pen2p0Pressure.ToString()); }
            // Every section ends with a line break, so the returned text ends with a newline.
            return sb.ToString();
        }
    }
}
