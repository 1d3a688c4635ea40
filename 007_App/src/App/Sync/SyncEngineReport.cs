/*
 * Reads a pen device's sync-engine register block and renders it as a multi-line text report of
 * hex values and timings. FromRegisters is the only way to build an instance. It stores the block,
 * and ToString then formats that stored block without going back to the device. Most registers
 * hold tick counts, shown both as eight-digit hex and as microseconds through TicksToMicroseconds,
 * while a few are split into packed fields with BitField.Extract. The end of the report hands the
 * same block to TimingSet and SelectorMap and prints what they produce under fixed labels.
 */
using System;
using System.Text;
using Capture;

namespace App.Sync
{
	/// <summary>
	/// A formatting snapshot of sync-engine registers with default (internal) accessibility, so
	/// only code in the same assembly can use it. Its only instance state is the block captured at
	/// creation, so reporting a later device state needs a new FromRegisters call.
	/// </summary>
	class SyncEngineReport
	{
		/// <summary>
		/// Tick rate of 48,000,000 per second, so one microsecond is 48 ticks, and every
		/// microsecond figure in the report passes through this value. It is a static field shared
		/// by all instances, not a constant, so changing it alters every later conversion in every
		/// report.
		/// </summary>
		static double ticksPerSecond = 1000.0 * 1000.0 * 48.0;
		/// <summary>
		/// Private so that instances come only from FromRegisters, which ensures the registers
		/// field has been assigned before ToString can run.
		/// </summary>
		SyncEngineReport() {}

		/// <summary>
		/// Passes the device to RegisterBlock.ReadFrom and keeps the returned block. The device
		/// itself is not stored, and ToString works only from that block.
		/// </summary>
		public static SyncEngineReport FromRegisters(CheckFramework.PenDevice device)
		{
			// The object initializer can set the private field because it runs inside the class.
			// If ReadFrom throws, the exception propagates and no instance is returned.
			return new SyncEngineReport() { registers = RegisterBlock.ReadFrom(device) };
		}

		/// <summary>
		/// Converts a raw tick count to microseconds at the rate in ticksPerSecond and rounds it
		/// for display. Being public and static, it needs no instance. Any uint is accepted because
		/// the arithmetic is done in double, so there is no integer overflow; the largest input,
		/// 4,294,967,295 ticks, gives about 89,478,485.31 microseconds.
		/// </summary>
		public static double TicksToMicroseconds(uint ticks)
		{
			// Worked example: 4,800 ticks / 48,000,000 = 0.0001 s, and times 1,000,000 gives 100
			// microseconds. Dividing to seconds and then scaling up equals dividing by 48, apart
			// from floating-point rounding.
			double micros = (((double)ticks) / ticksPerSecond) * 1000.0 * 1000.0;
			// Results of at least 0.01 microseconds keep three decimals; for example, 1 tick gives
			// 0.020833... and shows as 0.021. Smaller results keep six decimals so they do not
			// round to zero. At 48 ticks per microsecond even one tick reaches the three-decimal
			// branch, so only zero takes the six-decimal branch unless ticksPerSecond exceeds
			// 100,000,000. Math.Round without a mode rounds exact midpoints to the even digit.
			if (micros >= 0.01)
			{ return Math.Round(micros, 3); }
			else
			{ return Math.Round(micros, 6); }
		}

		/// <summary>
		/// Builds the whole report as one string: a header line, then one line per register or
		/// packed field in a fixed order, then the timing and ADC-delay sections. Registers are
		/// printed as 0x followed by eight uppercase, zero-padded hex digits. Microsecond values
		/// use the current culture's default number format, so the decimal separator can differ
		/// between machines.
		/// </summary>
		public override string ToString()
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine("Sync Engine:");
			// Control is shown only in hex, with no time conversion, unlike most of the registers
			// below.
			text.AppendFormat("  Control = 0x{0:X8}",registers.Register0);
			// AppendFormat adds no line break, so each formatted entry is followed by its own
			// AppendLine(). Dropping one would merge two entries onto a single line.
			text.AppendLine();
			// Register4 carries two counts, printed in decimal. The field extracted at (8, 8) is
			// labeled non-continuous and the one at (0, 8) continuous, so the printed order
			// reverses the field positions.
			text.AppendFormat("  No Sync thresholds: non-continuous = {0}, continuous = {1}", BitField.Extract(registers.Register4, 8, 8), BitField.Extract(registers.Register4, 0, 8));
			text.AppendLine();
			// From here, each plain time register follows one pattern: the raw value in hex, then
			// TicksToMicroseconds of that same value. Adding a register means copying one
			// AppendFormat/AppendLine pair with a new label and field.
			text.AppendFormat("  DiscPenScanTime = 0x{0:X8} = {1} usec", registers.Register8, TicksToMicroseconds(registers.Register8));
			text.AppendLine();
			text.AppendFormat("  DiscPenScanExtTime = 0x{0:X8} = {1} usec", registers.Register12, TicksToMicroseconds(registers.Register12));
			text.AppendLine();
			text.AppendFormat("  DiscTouchScanTime = 0x{0:X8} = {1} usec", registers.Register16, TicksToMicroseconds(registers.Register16));
			text.AppendLine();
			// Register20 is split into two fields. The field at (20, 4) is shown as a loop count
			// plus one, so a stored 0 reads as 1 loop and a stored 3 as 4. The field at (0, 20) is
			// shown in hex and converted to microseconds from the extracted value, not from the
			// whole register.
			text.AppendFormat("  DiscWaitTime: loops = {0}, wait = 0x{1:X8} = {2} usec", BitField.Extract(registers.Register20, 20, 4) + 1, BitField.Extract(registers.Register20, 0, 20), TicksToMicroseconds(BitField.Extract(registers.Register20, 0, 20)));
			text.AppendLine();
			// Each label is paired by hand with its RegisterN field, and nothing in this method
			// checks that they match. Edits must keep every label beside its own field.
			text.AppendFormat("  WaitTime25K = 0x{0:X8} = {1} usec", registers.Register24, TicksToMicroseconds(registers.Register24));
			text.AppendLine();
			text.AppendFormat("  WaitTimePT = 0x{0:X8} = {1} usec", registers.Register28, TicksToMicroseconds(registers.Register28));
			text.AppendLine();
			text.AppendFormat("  WaitTimeHFBC = 0x{0:X8} = {1} usec", registers.Register32, TicksToMicroseconds(registers.Register32));
			text.AppendLine();
			text.AppendFormat("  ConfPenScanTime = 0x{0:X8} = {1} usec", registers.Register36, TicksToMicroseconds(registers.Register36));
			text.AppendLine();
			text.AppendFormat("  ConfTouchScanTime = 0x{0:X8} = {1} usec", registers.Register40, TicksToMicroseconds(registers.Register40));
			text.AppendLine();
			// Register44 uses the same loop-and-time split as Register20, including the plus-one
			// on the loop count.
			text.AppendFormat("  ConfDftDisTime: loops = {0}, disable DFT time = 0x{1:X8} = {2} usec", BitField.Extract(registers.Register44, 20, 4) + 1, BitField.Extract(registers.Register44, 0, 20), TicksToMicroseconds(BitField.Extract(registers.Register44, 0, 20)));
			text.AppendLine();
			text.AppendFormat("  SyncModeCheckPenPressureTime = 0x{0:X8} = {1} usec", registers.Register48, TicksToMicroseconds(registers.Register48));
			text.AppendLine();
			text.AppendFormat("  SyncModeDftPenPressureEnableTime = 0x{0:X8} = {1} usec", registers.Register52, TicksToMicroseconds(registers.Register52));
			text.AppendLine();
			text.AppendFormat("  SyncModeDftPenPressureEndTime = 0x{0:X8} = {1} usec", registers.Register56, TicksToMicroseconds(registers.Register56));
			text.AppendLine();
			text.AppendFormat("  SyncModeCheckTouch2ndTime = 0x{0:X8} = {1} usec", registers.Register60, TicksToMicroseconds(registers.Register60));
			text.AppendLine();
			text.AppendFormat("  Sync1p5PenBCTime = 0x{0:X8} = {1} usec", registers.Register64, TicksToMicroseconds(registers.Register64));
			text.AppendLine();
			text.AppendFormat("  Sync1p5DftBCTime = 0x{0:X8} = {1} usec", registers.Register68, TicksToMicroseconds(registers.Register68));
			text.AppendLine();
			text.AppendFormat("  Sync1p5DftBCEndTime = 0x{0:X8} = {1} usec", registers.Register72, TicksToMicroseconds(registers.Register72));
			text.AppendLine();
			text.AppendFormat("  Sync1p5Touch1stTime = 0x{0:X8} = {1} usec", registers.Register76, TicksToMicroseconds(registers.Register76));
			text.AppendLine();
			text.AppendFormat("  Sync1p5PenPressureTime = 0x{0:X8} = {1} usec", registers.Register80, TicksToMicroseconds(registers.Register80));
			text.AppendLine();
			text.AppendFormat("  Sync1p5DftPressureEnableTime = 0x{0:X8} = {1} usec", registers.Register84, TicksToMicroseconds(registers.Register84));
			text.AppendLine();
			text.AppendFormat("  Sync1p5DftPressureEndTime = 0x{0:X8} = {1} usec", registers.Register88, TicksToMicroseconds(registers.Register88));
			text.AppendLine();
			text.AppendFormat("  Sync1p5Touch2ndTime = 0x{0:X8} = {1} usec", registers.Register92, TicksToMicroseconds(registers.Register92));
			text.AppendLine();
			text.AppendFormat("  Sync2p0PenBCTime = 0x{0:X8} = {1} usec", registers.Register96, TicksToMicroseconds(registers.Register96));
			text.AppendLine();
			text.AppendFormat("  Sync2p0DftBCTime = 0x{0:X8} = {1} usec", registers.Register100, TicksToMicroseconds(registers.Register100));
			text.AppendLine();
			text.AppendFormat("  Sync2p0DftBCEndTime = 0x{0:X8} = {1} usec", registers.Register104, TicksToMicroseconds(registers.Register104));
			text.AppendLine();
			text.AppendFormat("  SyncPenReservedTime = 0x{0:X8} = {1} usec", registers.Register108, TicksToMicroseconds(registers.Register108));
			text.AppendLine();
			text.AppendFormat("  SyncDftReservedEnableTime = 0x{0:X8} = {1} usec", registers.Register112, TicksToMicroseconds(registers.Register112));
			text.AppendLine();
			text.AppendFormat("  SyncDftReservedEndTime = 0x{0:X8} = {1} usec", registers.Register116, TicksToMicroseconds(registers.Register116));
			text.AppendLine();
			text.AppendFormat("  SyncPenPTTime = 0x{0:X8} = {1} usec", registers.Register120, TicksToMicroseconds(registers.Register120));
			text.AppendLine();
			text.AppendFormat("  SyncDftPTEnableTime = 0x{0:X8} = {1} usec", registers.Register124, TicksToMicroseconds(registers.Register124));
			text.AppendLine();
			text.AppendFormat("  SyncDftPTEndTime = 0x{0:X8} = {1} usec", registers.Register128, TicksToMicroseconds(registers.Register128));
			text.AppendLine();
			text.AppendFormat("  Sync2p0Touch1stTime = 0x{0:X8} = {1} usec", registers.Register132, TicksToMicroseconds(registers.Register132));
			text.AppendLine();
			text.AppendFormat("  Sync2p0PenPressureTime = 0x{0:X8} = {1} usec", registers.Register136, TicksToMicroseconds(registers.Register136));
			text.AppendLine();
			text.AppendFormat("  Sync2p0DftPressureEnableTime = 0x{0:X8} = {1} usec", registers.Register140, TicksToMicroseconds(registers.Register140));
			text.AppendLine();
			text.AppendFormat("  Sync2p0DftPressureEndTime = 0x{0:X8} = {1} usec", registers.Register144, TicksToMicroseconds(registers.Register144));
			text.AppendLine();
			text.AppendFormat("  Sync2p0Touch2ndTime = 0x{0:X8} = {1} usec", registers.Register148, TicksToMicroseconds(registers.Register148));
			text.AppendLine();
			text.AppendFormat("  SyncPenHFBCTime = 0x{0:X8} = {1} usec", registers.Register152, TicksToMicroseconds(registers.Register152));
			text.AppendLine();
			text.AppendFormat("  SyncDftHFBCEnableTime = 0x{0:X8} = {1} usec", registers.Register156, TicksToMicroseconds(registers.Register156));
			text.AppendLine();
			text.AppendFormat("  SyncDftHFBCEndTime = 0x{0:X8} = {1} usec", registers.Register160, TicksToMicroseconds(registers.Register160));
			text.AppendLine();
			text.AppendFormat("  SyncTouch3rdTime = 0x{0:X8} = {1} usec", registers.Register164, TicksToMicroseconds(registers.Register164));
			text.AppendLine();
			text.AppendFormat("  SyncTouch4thTime = 0x{0:X8} = {1} usec", registers.Register168, TicksToMicroseconds(registers.Register168));
			text.AppendLine();
			text.AppendFormat("  SyncMdChkLfPosPressEnTime = 0x{0:X8} = {1} usec", registers.Register172, TicksToMicroseconds(registers.Register172));
			text.AppendLine();
			text.AppendFormat("  SyncMdChkLfPosPressEndTime = 0x{0:X8} = {1} usec", registers.Register176, TicksToMicroseconds(registers.Register176));
			text.AppendLine();
			text.AppendFormat("  Sync1p5LfPosBcEndTime = 0x{0:X8} = {1} usec", registers.Register180, TicksToMicroseconds(registers.Register180));
			text.AppendLine();
			text.AppendFormat("  Sync1p5LfPosPressEnTime = 0x{0:X8} = {1} usec", registers.Register184, TicksToMicroseconds(registers.Register184));
			text.AppendLine();
			text.AppendFormat("  Sync1p5LfPosPressEndTime = 0x{0:X8} = {1} usec", registers.Register188, TicksToMicroseconds(registers.Register188));
			text.AppendLine();
			text.AppendFormat("  Sync2p0LfPosBcEndTime = 0x{0:X8} = {1} usec", registers.Register192, TicksToMicroseconds(registers.Register192));
			text.AppendLine();
			text.AppendFormat("  Sync2p0LfPosPressEnTime = 0x{0:X8} = {1} usec", registers.Register196, TicksToMicroseconds(registers.Register196));
			text.AppendLine();
			text.AppendFormat("  Sync2p0LfPosPressEndTime = 0x{0:X8} = {1} usec", registers.Register200, TicksToMicroseconds(registers.Register200));
			text.AppendLine();
			text.AppendFormat("  SyncMdChkHfPosPressEnTime = 0x{0:X8} = {1} usec", registers.Register204, TicksToMicroseconds(registers.Register204));
			text.AppendLine();
			text.AppendFormat("  SyncMdChkHfPosPressEndTime = 0x{0:X8} = {1} usec", registers.Register208, TicksToMicroseconds(registers.Register208));
			text.AppendLine();
			text.AppendFormat("  SyncHfPosBCEndTime = 0x{0:X8} = {1} usec", registers.Register212, TicksToMicroseconds(registers.Register212));
			text.AppendLine();
			text.AppendFormat("  SyncHfPosPTEnTime = 0x{0:X8} = {1} usec", registers.Register216, TicksToMicroseconds(registers.Register216));
			text.AppendLine();
			text.AppendFormat("  SyncHfPosPTEndTime = 0x{0:X8} = {1} usec", registers.Register220, TicksToMicroseconds(registers.Register220));
			text.AppendLine();
			text.AppendFormat("  Sync2p0HfPosPressEnTime = 0x{0:X8} = {1} usec", registers.Register224, TicksToMicroseconds(registers.Register224));
			text.AppendLine();
			text.AppendFormat("  Sync2p0HfPosPressEndTime = 0x{0:X8} = {1} usec", registers.Register228, TicksToMicroseconds(registers.Register228));
			text.AppendLine();
			text.AppendFormat("  SyncHfPosHFBCEnTime = 0x{0:X8} = {1} usec", registers.Register232, TicksToMicroseconds(registers.Register232));
			text.AppendLine();
			text.AppendFormat("  SyncHfPosHFBCEndTime = 0x{0:X8} = {1} usec", registers.Register236, TicksToMicroseconds(registers.Register236));
			text.AppendLine();
			text.AppendFormat("  SyncMdChkLfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Register240, TicksToMicroseconds(registers.Register240));
			text.AppendLine();
			text.AppendFormat("  SyncMdChkLfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Register244, TicksToMicroseconds(registers.Register244));
			text.AppendLine();
			text.AppendFormat("  Sync1p5LfDatBCEnTime = 0x{0:X8} = {1} usec", registers.Register248, TicksToMicroseconds(registers.Register248));
			text.AppendLine();
			text.AppendFormat("  Sync1p5LfDatBCEndTime = 0x{0:X8} = {1} usec", registers.Register252, TicksToMicroseconds(registers.Register252));
			text.AppendLine();
			text.AppendFormat("  Sync1p5LfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Register256, TicksToMicroseconds(registers.Register256));
			text.AppendLine();
			text.AppendFormat("  Sync1p5LfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Register260, TicksToMicroseconds(registers.Register260));
			text.AppendLine();
			text.AppendFormat("  Sync2p0LfDatBCEnTime = 0x{0:X8} = {1} usec", registers.Register264, TicksToMicroseconds(registers.Register264));
			text.AppendLine();
			text.AppendFormat("  Sync2p0LfDatBCEndTime = 0x{0:X8} = {1} usec", registers.Register268, TicksToMicroseconds(registers.Register268));
			text.AppendLine();
			text.AppendFormat("  SyncLfDatRsrvEnTime = 0x{0:X8} = {1} usec", registers.Register272, TicksToMicroseconds(registers.Register272));
			text.AppendLine();
			text.AppendFormat("  SyncLfDatRsrvEndTime = 0x{0:X8} = {1} usec", registers.Register276, TicksToMicroseconds(registers.Register276));
			text.AppendLine();
			text.AppendFormat("  Sync2p0LfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Register280, TicksToMicroseconds(registers.Register280));
			text.AppendLine();
			text.AppendFormat("  Sync2p0LfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Register284, TicksToMicroseconds(registers.Register284));
			text.AppendLine();
			text.AppendFormat("  SyncMdChkHfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Register288, TicksToMicroseconds(registers.Register288));
			text.AppendLine();
			text.AppendFormat("  SyncMdChkHfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Register292, TicksToMicroseconds(registers.Register292));
			text.AppendLine();
			text.AppendFormat("  Sync1p5HfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Register296, TicksToMicroseconds(registers.Register296));
			text.AppendLine();
			text.AppendFormat("  Sync1p5HfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Register300, TicksToMicroseconds(registers.Register300));
			text.AppendLine();
			text.AppendFormat("  SyncHfDatRsrvEnTime = 0x{0:X8} = {1} usec", registers.Register304, TicksToMicroseconds(registers.Register304));
			text.AppendLine();
			text.AppendFormat("  SyncHfDatRsrvEndTime = 0x{0:X8} = {1} usec", registers.Register308, TicksToMicroseconds(registers.Register308));
			text.AppendLine();
			text.AppendFormat("  SyncHfDatPTEnTime = 0x{0:X8} = {1} usec", registers.Register312, TicksToMicroseconds(registers.Register312));
			text.AppendLine();
			text.AppendFormat("  SyncHfDatPTEndTime = 0x{0:X8} = {1} usec", registers.Register316, TicksToMicroseconds(registers.Register316));
			text.AppendLine();
			text.AppendFormat("  Sync2p0HfDatPressEnTime = 0x{0:X8} = {1} usec", registers.Register320, TicksToMicroseconds(registers.Register320));
			text.AppendLine();
			text.AppendFormat("  Sync2p0HfDatPressEndTime = 0x{0:X8} = {1} usec", registers.Register324, TicksToMicroseconds(registers.Register324));
			text.AppendLine();
			text.AppendFormat("  SyncHfDatHFBCEnTime = 0x{0:X8} = {1} usec", registers.Register328, TicksToMicroseconds(registers.Register328));
			text.AppendLine();
			text.AppendFormat("  SyncHfDatHFBCEndTime = 0x{0:X8} = {1} usec", registers.Register332, TicksToMicroseconds(registers.Register332));
			text.AppendLine();
			text.AppendFormat("  Sync1p5LfSyncBCEndTime = 0x{0:X8} = {1} usec", registers.Register336, TicksToMicroseconds(registers.Register336));
			text.AppendLine();
			text.AppendFormat("  Sync2p0LfSyncBCEndTime = 0x{0:X8} = {1} usec", registers.Register340, TicksToMicroseconds(registers.Register340));
			text.AppendLine();
			text.AppendFormat("  SyncHfSyncPTEnTime = 0x{0:X8} = {1} usec", registers.Register344, TicksToMicroseconds(registers.Register344));
			text.AppendLine();
			text.AppendFormat("  SyncHfSyncPTEndTime = 0x{0:X8} = {1} usec", registers.Register348, TicksToMicroseconds(registers.Register348));
			text.AppendLine();
			text.AppendFormat("  SyncHfSyncHFBCEnTime = 0x{0:X8} = {1} usec", registers.Register352, TicksToMicroseconds(registers.Register352));
			text.AppendLine();
			text.AppendFormat("  SyncHfSyncHFBCEndTime = 0x{0:X8} = {1} usec", registers.Register356, TicksToMicroseconds(registers.Register356));
			text.AppendLine();
			text.AppendFormat("  SyncScanEndTime = 0x{0:X8} = {1} usec", registers.Register360, TicksToMicroseconds(registers.Register360));
			text.AppendLine();
			text.AppendFormat("  ForceSyncEnableTime = 0x{0:X8} = {1} usec", registers.Register364, TicksToMicroseconds(registers.Register364));
			text.AppendLine();
			text.AppendFormat("  TouchScanLineTime = 0x{0:X8} = {1} usec", registers.Register372, TicksToMicroseconds(registers.Register372));
			text.AppendLine();
			text.AppendFormat("  TouchScanBurstTime = 0x{0:X8} = {1} usec", registers.Register376, TicksToMicroseconds(registers.Register376));
			text.AppendLine();

			// TimingSet.FromRegisters receives the same stored block, so these ten lines describe
			// the same snapshot as the entries above. The text after each fixed label comes from
			// that timing's own ToString.
			TimingSet timings = TimingSet.FromRegisters(registers);
			text.Append("  DiscPenTiming: ");
			text.AppendLine(timings.Timing0.ToString());
			text.Append("  ConfPenTiming: ");
			text.AppendLine(timings.Timing1.ToString());
			text.Append("  MdChkPenTiming: ");
			text.AppendLine(timings.Timing2.ToString());
			text.Append("  Sync1p5BcPenTiming: ");
			text.AppendLine(timings.Timing3.ToString());
			text.Append("  Sync1p5PressPenTiming: ");
			text.AppendLine(timings.Timing4.ToString());
			text.Append("  Sync2p0BCPenTiming: ");
			text.AppendLine(timings.Timing5.ToString());
			text.Append("  Sync2p0RsrvPenTiming: ");
			text.AppendLine(timings.Timing6.ToString());
			text.Append("  Sync2p0PTPenTiming: ");
			text.AppendLine(timings.Timing7.ToString());
			text.Append("  Sync2p0PressPenTiming: ");
			text.AppendLine(timings.Timing8.ToString());
			text.Append("  Sync2p0HFBCPenTiming: ");
			text.AppendLine(timings.Timing9.ToString());


			// Pen ADC delays
			SelectorMap selectors = SelectorMap.Decode(registers.Register424, registers.Register428);
			// SelectorMap.Decode builds the ten ADC-delay selectors from Register424 and
			// Register428 together. This header line ends in a space, and its entries are indented
			// four spaces to sit beneath it.
			text.AppendLine("  Pen ADC delays: ");
			// Each selector is inserted through its string formatting, so the text after each
			// label depends on the selector's type.
			text.AppendFormat("    DiscoveryMode: {0}", selectors.Selector0);
			text.AppendLine();
			text.AppendFormat("    ConfirmMode: {0}", selectors.Selector1);
			text.AppendLine();
			text.AppendFormat("    ModeCheck: {0}", selectors.Selector2);
			text.AppendLine();
			text.AppendFormat("    Pen1p5Beacon: {0}", selectors.Selector3);
			text.AppendLine();
			text.AppendFormat("    Pen1p5Pressure: {0}", selectors.Selector4);
			text.AppendLine();
			text.AppendFormat("    Pen2p0Beacon: {0}", selectors.Selector5);
			text.AppendLine();
			text.AppendFormat("    Pen2p0Reserved: {0}", selectors.Selector6);
			text.AppendLine();
			text.AppendFormat("    Pen2p0PT: {0}", selectors.Selector7);
			text.AppendLine();
			text.AppendFormat("    Pen2p0HFBC: {0}", selectors.Selector8);
			text.AppendLine();
			text.AppendFormat("    Pen2p0Pressure: {0}", selectors.Selector9);
			text.AppendLine();

			// Every entry ends with a line break, so the returned text does as well. Nothing is
			// written back to the device.
			return text.ToString();
		}

		/// <summary>
		/// The block captured by FromRegisters and read by every part of ToString. It is assigned
		/// only in FromRegisters, although it is not marked readonly.
		/// </summary>
		private RegisterBlock registers;
	}
}
