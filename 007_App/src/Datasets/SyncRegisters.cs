/*
 * Holds one snapshot of uint values taken from a PenDevice, one public field per value, for
 * SyncReport and the Common timing decoders to format. SyncRegisters.Read is the only way to
 * produce one. It calls device.aL().a once per field with a distinct uint argument, in declaration
 * order, and returns the filled object. Consumers read the fields directly, and nothing here
 * validates or splits them; that happens in PenTiming, PenAdcDelays and SyncReport.ToString. The
 * fields are writable, so a caller can change a snapshot after Read returns.
 */
namespace Datasets
{
	/// <summary>
	/// An instance keeps whatever Read obtained when it ran; to get newer values, call Read again
	/// and use the new object.
	/// </summary>
	internal class SyncRegisters
	{
		/// <summary>
		/// SyncReport prints this as raw hex with no decoding.
		/// </summary>
		public uint Control;
		/// <summary>
		/// SyncReport prints two parts of this value, taken with the BitField.A pairs (8, 8) and
		/// (0, 8).
		/// </summary>
		public uint SyncThresholds;
		/// <summary>
		/// From here through TouchScanBurstTime, every value except DiscWaitTime and ConfDftDisTime
		/// is treated by SyncReport as a tick count and printed through AppendTime.
		/// </summary>
		public uint DiscPenScanTime;
		public uint DiscPenScanExtTime;
		public uint DiscTouchScanTime;
		/// <summary>
		/// Carries a loop count and a wait time; SyncReport splits it instead of converting the
		/// whole value.
		/// </summary>
		public uint DiscWaitTime;
		public uint WaitTime25K;
		public uint WaitTimePT;
		public uint WaitTimeHFBC;
		public uint ConfPenScanTime;
		public uint ConfTouchScanTime;
		/// <summary>
		/// SyncReport splits this the same way as DiscWaitTime.
		/// </summary>
		public uint ConfDftDisTime;
		public uint SyncModeCheckPenPressureTime;
		public uint SyncModeDftPenPressureEnableTime;
		public uint SyncModeDftPenPressureEndTime;
		public uint SyncModeCheckTouch2ndTime;
		public uint Sync1p5PenBCTime;
		public uint Sync1p5DftBCTime;
		public uint Sync1p5DftBCEndTime;
		public uint Sync1p5Touch1stTime;
		public uint Sync1p5PenPressureTime;
		public uint Sync1p5DftPressureEnableTime;
		public uint Sync1p5DftPressureEndTime;
		public uint Sync1p5Touch2ndTime;
		public uint Sync2p0PenBCTime;
		public uint Sync2p0DftBCTime;
		public uint Sync2p0DftBCEndTime;
		public uint SyncPenReservedTime;
		public uint SyncDftReservedEnableTime;
		public uint SyncDftReservedEndTime;
		public uint SyncPenPTTime;
		public uint SyncDftPTEnableTime;
		public uint SyncDftPTEndTime;
		public uint Sync2p0Touch1stTime;
		public uint Sync2p0PenPressureTime;
		public uint Sync2p0DftPressureEnableTime;
		public uint Sync2p0DftPressureEndTime;
		public uint Sync2p0Touch2ndTime;
		public uint SyncPenHFBCTime;
		public uint SyncDftHFBCEnableTime;
		public uint SyncDftHFBCEndTime;
		public uint SyncTouch3rdTime;
		public uint SyncTouch4thTime;
		public uint SyncMdChkLfPosPressEnTime;
		public uint SyncMdChkLfPosPressEndTime;
		public uint Sync1p5LfPosBcEndTime;
		public uint Sync1p5LfPosPressEnTime;
		public uint Sync1p5LfPosPressEndTime;
		public uint Sync2p0LfPosBcEndTime;
		public uint Sync2p0LfPosPressEnTime;
		public uint Sync2p0LfPosPressEndTime;
		public uint SyncMdChkHfPosPressEnTime;
		public uint SyncMdChkHfPosPressEndTime;
		public uint SyncHfPosBCEndTime;
		public uint SyncHfPosPTEnTime;
		public uint SyncHfPosPTEndTime;
		public uint Sync2p0HfPosPressEnTime;
		public uint Sync2p0HfPosPressEndTime;
		public uint SyncHfPosHFBCEnTime;
		public uint SyncHfPosHFBCEndTime;
		public uint SyncMdChkLfDatPressEnTime;
		public uint SyncMdChkLfDatPressEndTime;
		public uint Sync1p5LfDatBCEnTime;
		public uint Sync1p5LfDatBCEndTime;
		public uint Sync1p5LfDatPressEnTime;
		public uint Sync1p5LfDatPressEndTime;
		public uint Sync2p0LfDatBCEnTime;
		public uint Sync2p0LfDatBCEndTime;
		public uint SyncLfDatRsrvEnTime;
		public uint SyncLfDatRsrvEndTime;
		public uint Sync2p0LfDatPressEnTime;
		public uint Sync2p0LfDatPressEndTime;
		public uint SyncMdChkHfDatPressEnTime;
		public uint SyncMdChkHfDatPressEndTime;
		public uint Sync1p5HfDatPressEnTime;
		public uint Sync1p5HfDatPressEndTime;
		public uint SyncHfDatRsrvEnTime;
		public uint SyncHfDatRsrvEndTime;
		public uint SyncHfDatPTEnTime;
		public uint SyncHfDatPTEndTime;
		public uint Sync2p0HfDatPressEnTime;
		public uint Sync2p0HfDatPressEndTime;
		public uint SyncHfDatHFBCEnTime;
		public uint SyncHfDatHFBCEndTime;
		public uint Sync1p5LfSyncBCEndTime;
		public uint Sync2p0LfSyncBCEndTime;
		public uint SyncHfSyncPTEnTime;
		public uint SyncHfSyncPTEndTime;
		public uint SyncHfSyncHFBCEnTime;
		public uint SyncHfSyncHFBCEndTime;
		public uint SyncScanEndTime;
		public uint ForceSyncEnableTime;
		/// <summary>
		/// Read fills this from 1180020, so the argument sequence jumps by 8 rather than 4 just
		/// before this field.
		/// </summary>
		public uint TouchScanLineTime;
		public uint TouchScanBurstTime;
		/// <summary>
		/// The ten fields ending in PenTimingRegister are not printed directly;
		/// PenTimings.FromRegisters decodes each into a PenTiming. Read fills this one from
		/// 1180032, again 8 above the previous argument.
		/// </summary>
		public uint DiscPenTimingRegister;
		/// <summary>
		/// The only pen timing value decoded with PenTiming.DecodeNarrow; the other nine use
		/// DecodeWide.
		/// </summary>
		public uint ConfPenTimingRegister;
		public uint MdChkPenTimingRegister;
		public uint Sync1p5BcPenTimingRegister;
		public uint Sync1p5PressPenTimingRegister;
		public uint Sync2p0BcPenTimingRegister;
		public uint Sync2p0RsrvPenTimingRegister;
		public uint Sync2p0PtPenTimingRegister;
		public uint Sync2p0PressPenTimingRegister;
		public uint Sync2p0HfbcPenTimingRegister;
		/// <summary>
		/// PenAdcDelayLow and PenAdcDelayHigh are consumed as a pair by
		/// PenAdcDelays.FromAdcRegisters, which fills eight delays from the low value and two from
		/// the high one.
		/// </summary>
		public uint PenAdcDelayLow;
		public uint PenAdcDelayHigh;
		/// <summary>
		/// Private, so Read is the way to obtain an instance, and every field is set before the
		/// object is returned.
		/// </summary>
		private SyncRegisters()
		{
		}
		/// <summary>
		/// A null device throws NullReferenceException at the first entry. If any call throws, the
		/// exception propagates and no partly filled object escapes, because the initializer
		/// assigns to a temporary that is returned only after every entry has run.
		/// </summary>
		public static SyncRegisters Read(global::CheckFramework.PenDevice device)
		{
			// Entries run in written order, so device.aL().a receives arguments rising from
			// 1179648 to 1180076, mostly in steps of 4, with none repeated. aL() is called again
			// for every entry. When adding a field, give it its own argument and check that it is
			// paired with the right name, since the compiler cannot catch a value assigned to the
			// wrong field.
			return new SyncRegisters
			{
				Control = device.aL().a(1179648u),
				SyncThresholds = device.aL().a(1179652u),
				DiscPenScanTime = device.aL().a(1179656u),
				DiscPenScanExtTime = device.aL().a(1179660u),
				DiscTouchScanTime = device.aL().a(1179664u),
				DiscWaitTime = device.aL().a(1179668u),
				WaitTime25K = device.aL().a(1179672u),
				WaitTimePT = device.aL().a(1179676u),
				WaitTimeHFBC = device.aL().a(1179680u),
				ConfPenScanTime = device.aL().a(1179684u),
				ConfTouchScanTime = device.aL().a(1179688u),
				ConfDftDisTime = device.aL().a(1179692u),
				SyncModeCheckPenPressureTime = device.aL().a(1179696u),
				SyncModeDftPenPressureEnableTime = device.aL().a(1179700u),
				SyncModeDftPenPressureEndTime = device.aL().a(1179704u),
				SyncModeCheckTouch2ndTime = device.aL().a(1179708u),
				Sync1p5PenBCTime = device.aL().a(1179712u),
				Sync1p5DftBCTime = device.aL().a(1179716u),
				Sync1p5DftBCEndTime = device.aL().a(1179720u),
				Sync1p5Touch1stTime = device.aL().a(1179724u),
				Sync1p5PenPressureTime = device.aL().a(1179728u),
				Sync1p5DftPressureEnableTime = device.aL().a(1179732u),
				Sync1p5DftPressureEndTime = device.aL().a(1179736u),
				Sync1p5Touch2ndTime = device.aL().a(1179740u),
				Sync2p0PenBCTime = device.aL().a(1179744u),
				Sync2p0DftBCTime = device.aL().a(1179748u),
				Sync2p0DftBCEndTime = device.aL().a(1179752u),
				SyncPenReservedTime = device.aL().a(1179756u),
				SyncDftReservedEnableTime = device.aL().a(1179760u),
				SyncDftReservedEndTime = device.aL().a(1179764u),
				SyncPenPTTime = device.aL().a(1179768u),
				SyncDftPTEnableTime = device.aL().a(1179772u),
				SyncDftPTEndTime = device.aL().a(1179776u),
				Sync2p0Touch1stTime = device.aL().a(1179780u),
				Sync2p0PenPressureTime = device.aL().a(1179784u),
				Sync2p0DftPressureEnableTime = device.aL().a(1179788u),
				Sync2p0DftPressureEndTime = device.aL().a(1179792u),
				Sync2p0Touch2ndTime = device.aL().a(1179796u),
				SyncPenHFBCTime = device.aL().a(1179800u),
				SyncDftHFBCEnableTime = device.aL().a(1179804u),
				SyncDftHFBCEndTime = device.aL().a(1179808u),
				SyncTouch3rdTime = device.aL().a(1179812u),
				SyncTouch4thTime = device.aL().a(1179816u),
				SyncMdChkLfPosPressEnTime = device.aL().a(1179820u),
				SyncMdChkLfPosPressEndTime = device.aL().a(1179824u),
				Sync1p5LfPosBcEndTime = device.aL().a(1179828u),
				Sync1p5LfPosPressEnTime = device.aL().a(1179832u),
				Sync1p5LfPosPressEndTime = device.aL().a(1179836u),
				Sync2p0LfPosBcEndTime = device.aL().a(1179840u),
				Sync2p0LfPosPressEnTime = device.aL().a(1179844u),
				Sync2p0LfPosPressEndTime = device.aL().a(1179848u),
				SyncMdChkHfPosPressEnTime = device.aL().a(1179852u),
				SyncMdChkHfPosPressEndTime = device.aL().a(1179856u),
				SyncHfPosBCEndTime = device.aL().a(1179860u),
				SyncHfPosPTEnTime = device.aL().a(1179864u),
				SyncHfPosPTEndTime = device.aL().a(1179868u),
				Sync2p0HfPosPressEnTime = device.aL().a(1179872u),
				Sync2p0HfPosPressEndTime = device.aL().a(1179876u),
				SyncHfPosHFBCEnTime = device.aL().a(1179880u),
				SyncHfPosHFBCEndTime = device.aL().a(1179884u),
				SyncMdChkLfDatPressEnTime = device.aL().a(1179888u),
				SyncMdChkLfDatPressEndTime = device.aL().a(1179892u),
				Sync1p5LfDatBCEnTime = device.aL().a(1179896u),
				Sync1p5LfDatBCEndTime = device.aL().a(1179900u),
				Sync1p5LfDatPressEnTime = device.aL().a(1179904u),
				Sync1p5LfDatPressEndTime = device.aL().a(1179908u),
				Sync2p0LfDatBCEnTime = device.aL().a(1179912u),
				Sync2p0LfDatBCEndTime = device.aL().a(1179916u),
				SyncLfDatRsrvEnTime = device.aL().a(1179920u),
				SyncLfDatRsrvEndTime = device.aL().a(1179924u),
				Sync2p0LfDatPressEnTime = device.aL().a(1179928u),
				Sync2p0LfDatPressEndTime = device.aL().a(1179932u),
				SyncMdChkHfDatPressEnTime = device.aL().a(1179936u),
				SyncMdChkHfDatPressEndTime = device.aL().a(1179940u),
				Sync1p5HfDatPressEnTime = device.aL().a(1179944u),
				Sync1p5HfDatPressEndTime = device.aL().a(1179948u),
				SyncHfDatRsrvEnTime = device.aL().a(1179952u),
				SyncHfDatRsrvEndTime = device.aL().a(1179956u),
				SyncHfDatPTEnTime = device.aL().a(1179960u),
				SyncHfDatPTEndTime = device.aL().a(1179964u),
				Sync2p0HfDatPressEnTime = device.aL().a(1179968u),
				Sync2p0HfDatPressEndTime = device.aL().a(1179972u),
				SyncHfDatHFBCEnTime = device.aL().a(1179976u),
				SyncHfDatHFBCEndTime = device.aL().a(1179980u),
				Sync1p5LfSyncBCEndTime = device.aL().a(1179984u),
				Sync2p0LfSyncBCEndTime = device.aL().a(1179988u),
				SyncHfSyncPTEnTime = device.aL().a(1179992u),
				SyncHfSyncPTEndTime = device.aL().a(1179996u),
				SyncHfSyncHFBCEnTime = device.aL().a(1180000u),
				SyncHfSyncHFBCEndTime = device.aL().a(1180004u),
				SyncScanEndTime = device.aL().a(1180008u),
				ForceSyncEnableTime = device.aL().a(1180012u),
				TouchScanLineTime = device.aL().a(1180020u),
				TouchScanBurstTime = device.aL().a(1180024u),
				DiscPenTimingRegister = device.aL().a(1180032u),
				ConfPenTimingRegister = device.aL().a(1180036u),
				MdChkPenTimingRegister = device.aL().a(1180040u),
				Sync1p5BcPenTimingRegister = device.aL().a(1180044u),
				Sync1p5PressPenTimingRegister = device.aL().a(1180048u),
				Sync2p0BcPenTimingRegister = device.aL().a(1180052u),
				Sync2p0RsrvPenTimingRegister = device.aL().a(1180056u),
				Sync2p0PtPenTimingRegister = device.aL().a(1180060u),
				Sync2p0PressPenTimingRegister = device.aL().a(1180064u),
				Sync2p0HfbcPenTimingRegister = device.aL().a(1180068u),
				PenAdcDelayLow = device.aL().a(1180072u),
				PenAdcDelayHigh = device.aL().a(1180076u)
			};
		}
	}
}
