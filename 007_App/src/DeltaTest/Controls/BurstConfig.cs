/*
 * Describes one pulse waveform in clock cycles and converts it between three forms: the seven
 * configuration entries of a set, seven DeviceSnapshot register words, and the settable cycle
 * properties. ApplyRegisterWords reads the words and PackRegisters writes them, using opposite
 * offsets. LoadConfig, LoadRegisters and FromRegisters go through ApplyRegisterWords, and
 * SaveConfig and ExportRegisters go through PackRegisters. The derived spans (CsaStart, CsaEnd,
 * CsaInitSpan, InjSpan, burst and line length) are cached fields that RecomputeDerived refreshes.
 * Code that sets the public cycle properties directly must call it before reading those spans or
 * calling IsValid. TrySetSample, FloorEdgeCount, CeilingEdgeCount and TryConfigure each solve the
 * burst-length sum for one unknown.
 */
using System;
using System.Text;
using System.Reflection;
using App.Merging;
using DeviceAccess;

namespace DeltaTest.Controls {
	/// <summary>
	/// Parameters for configuring the MSTCON commands to generate a pulse
	/// form to read from the CSA/ADC pair.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A waveform consists of NumBursts bursts.
	/// </para>
	/// <para>
	/// Each burst is comprised of NumEdges number of edges. The FilterType
	/// parameter indicates whether a single frequency pulse window or a
	/// dual-frequency pulse window is used.
	/// </para>
	/// </remarks>
	internal class BurstConfig {
		/// <summary>
		/// Inclusive bounds. IsValid checks CsaResetRange, CsaInitRange, CdoeDelayRange and
		/// InjRange, and InitRange matches the literal 1 to 64 that IsValid uses for Init. Each
		/// lower bound equals the offset ApplyRegisterWords adds, so a stored zero reads back as
		/// the minimum.
		/// </summary>
		public static readonly IntRange InitRange = new IntRange(1,64);
		// CsaReset one-shot counter entry must be >= 2
		public static readonly IntRange CsaResetRange = new IntRange(2,513);
		/// <summary>
		/// The 256 maximum limits how many excess cycles TrySetSample can move out of CsaReset into
		/// CsaInit.
		/// </summary>
		public static readonly IntRange CsaInitRange = new IntRange(1,256);
		public static readonly IntRange CdoeDelayRange = new IntRange(1,512);
		// Inj one-shot counter data must be >=1 and <=2048
		public static readonly IntRange InjRange = new IntRange(1,2048);
		/// <summary>
		/// Every conversion between times and cycles multiplies or divides by this Hz value; at
		/// 16E6 one cycle is 0.0625 µs and 1 µs is 16 cycles. SetClock is private and called only
		/// by the copy constructor, so objects keep this value.
		/// </summary>
		private double clock = 16E6;
		/// <summary>
		/// Carried unchanged from ApplyRegisterWords to PackRegisters; nothing else in the class
		/// reads or alters the two words, and the copy constructor copies them.
		/// </summary>
		private uint burstFir0 = 0x01010101u;
		private uint burstFir1 = 0x01010101u;
		/// <summary>
		/// Number of Bursts (Pulses) for the waveform.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public int NumBursts {get; set;}
		/// <summary>
		/// The number of edges (repeats of the fundamental frequency forming the pulse)
		/// in a burst. Valid values are 1, 2, and 4.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public int NumEdges {get; set;}
		/// <summary>
		/// The waveform frequency filter type (i.e., single or dual frequency pulse
		/// window mode).
		/// </summary>
		[Obfuscation(Exclude=true)]
		public PacketFilter FilterType {get; set;}
		/// <summary>
		/// Clock cycles of the Init one-shot counter.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public int Init {get; set;}
		/// <summary>
		/// Clock cycles of the CsaReset one-shot counter.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public int CsaReset {get; set;}
		/// <summary>
		/// Clock cycles of the CsaInit one-shot counter.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public int CsaInit {get; set;}
		/// <summary>
		/// Clock cycles of the CdOe delay.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public int CDOEDelay {get; set;}
		/// <summary>
		/// Clock cycles of the Inj one-shot counter.
		/// </summary>
		[Obfuscation(Exclude=true)]
		public int Inj {get; set;}
		/// <summary>
		/// ApplyRegisterWords reads this as the stored field plus one, so it never loads below 1,
		/// and PackRegisters subtracts the one again.
		/// </summary>
		private int delay;
		/// <summary>
		/// Clock cycles of the ADC sampling delay.
		/// </summary>
		public int GetDelay() {
			return delay;
		}
		private void SetDelay(int value) {
			delay = value;
		}
		private int low;
		/// <summary>
		/// Clock cycles the ADC sampling clock is low.
		/// </summary>
		public int GetLow() {
			return low;
		}
		private void SetLow(int value) {
			low = value;
		}
		private int high;
		/// <summary>
		/// Clock cycles the ADC sampling clock is high.
		/// </summary>
		public int GetHigh() {
			return high;
		}
		private void SetHigh(int value) {
			high = value;
		}
		/// <summary>
		/// Unlike delay, low and high, this count is packed and read without an offset, and IsValid
		/// accepts only 11.
		/// </summary>
		private int clocks;
		/// <summary>
		/// Number of ADC sampling clocks.
		/// </summary>
		public int GetClocks() {
			return clocks;
		}
		private void SetClocks(int value) {
			clocks = value;
		}
		private int scanEndWait;
		/// <summary>
		/// Clock cycles waited at the end of a scan.
		/// </summary>
		public int GetScanEndWait() {
			return scanEndWait;
		}
		private void SetScanEndWait(int value) {
			scanEndWait = value;
		}
		/// <summary>
		/// Cached by RecomputeDerived as Delay + (High + Low) * Clocks; with TryConfigure's 2, 1, 8
		/// and 11 this is 2 + 9 * 11 = 101. TrySetSample and the edge-count helpers read the cached
		/// value, so it must be current.
		/// </summary>
		private int csaStart;
		/// <summary>
		/// Clock cycles before CsaReset: the sampling delay plus all sampling clock periods.
		/// </summary>
		public int GetCsaStart() {
			return csaStart;
		}
		private void SetCsaStart(int value) {
			csaStart = value;
		}
		private int csaEnd;
		/// <summary>
		/// Clock cycles at the end of CsaReset.
		/// </summary>
		public int GetCsaEnd() {
			return csaEnd;
		}
		private void SetCsaEnd(int value) {
			csaEnd = value;
		}
		private int csaInitSpan;
		/// <summary>
		/// Clock cycles of CsaInit.
		/// </summary>
		public int GetCsaInitSpan() {
			return csaInitSpan;
		}
		private void SetCsaInitSpan(int value) {
			csaInitSpan = value;
		}
		/// <summary>
		/// Written by RecomputeDerived and by TrySetSample; TrySetSample's value is then replaced
		/// by RecomputeDerived with the same sum.
		/// </summary>
		private int burstLength;
		/// <summary>
		/// Clock cycles for each burst.
		/// </summary>
		public int GetBurstLength() {
			return burstLength;
		}
		private void SetBurstLength(int value) {
			burstLength = value;
		}
		/// <summary>
		/// Inj less CDOEDelay; it takes no part in the burst or line sums and goes negative when
		/// CDOEDelay exceeds Inj.
		/// </summary>
		private int injSpan;
		/// <summary>
		/// Burst length times NumBursts; for example 480 cycles and 4 bursts give 1920 cycles, 120
		/// µs at 16 MHz.
		/// </summary>
		private int lineLength;
		/// <summary>
		/// Inj clock cycles less the CdOe delay.
		/// </summary>
		public int GetInjSpan() {
			return injSpan;
		}
		private void SetInjSpan(int value) {
			injSpan = value;
		}
		/// <summary>
		/// Clock cycles for all bursts of the waveform.
		/// </summary>
		public int GetLineLength() {
			return lineLength;
		}
		private void SetLineLength(int value) {
			lineLength = value;
		}
		/// <summary>
		/// MSTCON clock frequency in Hz.
		/// </summary>
		public double GetClock() {
			return clock;
		}
		private void SetClock(double value) {
			clock = value;
		}
		/// <summary>
		/// Creates an empty waveform configuration.
		/// </summary>
		private BurstConfig() {
		}
		/// <summary>
		/// Creates a copy of the specified waveform configuration class.
		/// </summary>
		/// <param name="source">
		/// A waveform configuration to copy.
		/// </param>
		public BurstConfig(BurstConfig source) {
			// Copies only the primary settings and the two FIR words, then rebuilds every derived
			// span with RecomputeDerived instead of copying it, so the copy's spans match its
			// settings even when the source's cached spans were stale.
			this.SetClock(source.GetClock());
			NumBursts = source.NumBursts;
			NumEdges = source.NumEdges;
			burstFir0 = source.burstFir0;
			burstFir1 = source.burstFir1;
			FilterType = source.FilterType;
			Init = source.Init;
			this.SetDelay(source.GetDelay());
			this.SetLow(source.GetLow());
			this.SetHigh(source.GetHigh());
			this.SetClocks(source.GetClocks());
			CsaReset = source.CsaReset;
			CsaInit = source.CsaInit;
			CDOEDelay = source.CDOEDelay;
			Inj = source.Inj;
			this.SetScanEndWait(source.GetScanEndWait());
			RecomputeDerived(); // Update the derived cycle values
		}
		/// <summary>
		/// Create an empty waveform configuration.
		/// </summary>
		public BurstConfig CreateEmpty() {
			return new BurstConfig();
		}
		// Create a clone.
		public BurstConfig CloneSettings() {
			this.CreateEmpty();
			// MemberwiseClone copies every field as it stands, cached spans included, without
			// calling RecomputeDerived as the copy constructor does.
			return (BurstConfig)MemberwiseClone();
		}
		/// <summary>
		/// Set the parameters from a device register snapshot.
		/// </summary>
		public void LoadRegisters(DeviceSnapshot snapshot) {
			// The snapshot fields map in this order: eqt to config0, equ to config1, eqz to
			// filterMode, eqx and eqy to the FIR words, eqv to ADC clock control and eqw to scan
			// end wait, the same order ExportRegisters writes back.
			this.ApplyRegisterWords(snapshot.eqt, snapshot.equ, snapshot.eqz, snapshot.eqx, snapshot.eqy, snapshot.eqv, snapshot.eqw);
			// Update the derived cycles values for getting burst, line, cycles.
			RecomputeDerived();
		}
		/// <summary>
		/// Maps the edge code to a power of two: 0 to 1, 1 to 2, 2 to 4; code 3 throws
		/// ArgumentOutOfRangeException, so a word holding it cannot be loaded.
		/// </summary>
		private static int EdgeCountFromCode(byte code) {
			if (code <= 2)
				return 1 << code;
			else
				throw new ArgumentOutOfRangeException();
		}
		/// <summary>
		/// Converts cycles to a time in the given unit (microseconds by default).
		/// </summary>
		public double CyclesToSeconds(int cycles, double unit = 1E-6) {
			// Divides by the clock and then by the unit: 32 cycles / 16E6 / 1E-6 gives 2 µs; pass
			// 1 as unit to get seconds.
			return (double)cycles / GetClock() / unit;
		}
		/// <summary>
		/// Converts a time in the given unit (microseconds by default) to cycles.
		/// </summary>
		/// <remarks>
		/// Rounds to the nearest number of cycles.
		/// </remarks>
		public int SecondsToCycles(double time, double unit = 1E-6) {
			// The unit is the size of one input step in seconds, so 2 µs gives 2 * 16E6 * 1E-6 =
			// 32. Math.Round rounds midpoints to the even neighbour, so half a cycle becomes 0 and
			// 1.5 cycles become 2.
			return (int)Math.Round(time * GetClock() * unit);
		}
		/// <summary>
		/// Round-trips through whole cycles: 2.03 µs becomes 32.48, then 32 cycles, then 2.0 µs.
		/// </summary>
		public double QuantizeSeconds(double time, double unit = 1E-6) {
			return CyclesToSeconds(SecondsToCycles(time, unit), unit);
		}
		/// <summary>
		/// Rounds a time in the given unit to the nearest whole number of cycles.
		/// </summary>
		public decimal QuantizeDecimal(decimal time, double unit = 1E-6) {
			// Goes through double both ways, so the result has double precision, not the full
			// decimal precision of the input.
			return (decimal)QuantizeSeconds((double)time, unit);
		}
		/// <summary>
		/// Reads the named set from the Touch Frontend section; the clock keeps its 16E6 default
		/// because stored entries hold no clock.
		/// </summary>
		public static BurstConfig FromConfigStore(DeviceContext store, string set) {
			BurstConfig config = new BurstConfig();
			config.LoadConfig(store, "Touch Frontend", set);
			return config;
		}
		/// <summary>
		/// ApplyRegisterWords already runs RecomputeDerived, so the new object's spans are
		/// consistent without a further call.
		/// </summary>
		public static BurstConfig FromRegisters(DeviceSnapshot snapshot) {
			BurstConfig config = new BurstConfig();
			config.ApplyRegisterWords(snapshot.eqt, snapshot.equ, snapshot.eqz, snapshot.eqx, snapshot.eqy, snapshot.eqv, snapshot.eqw);
			return config;
		}
		/// <summary>
		/// Sets the members of the current object from the INI file configuration.
		/// </summary>
		protected void LoadConfig(DeviceContext store, string section, string set) {
			uint config0, config1;
			// Reads the seven keys SaveConfig writes and passes them through the same
			// ApplyRegisterWords path as a snapshot, so stored entries hold packed register words,
			// not cycle counts.
			byte filterMode = (byte)(store.a(section, set, "FILTER_MODE", true).b());
			uint adcClockControl = (uint)(store.a(section, set, "ADC_CLK_CTRL", true).b());
			config0 = (uint)(store.a(section, set, "CONFIG0", true).b());
			config1 = (uint)(store.a(section, set, "CONFIG1", true).b());
			uint scanEndWaitValue = (uint)(store.a(section, set, "SCAN_END_WAIT", true).b());
			uint fir0, fir1;
			fir0 = (uint)(store.a(section, set, "BURST_FIR0", true).b());
			fir1 = (uint)(store.a(section, set, "BURST_FIR1", true).b());
			ApplyRegisterWords(config0, config1, filterMode, fir0, fir1, adcClockControl, scanEndWaitValue);
		}
		/// <summary>
		/// Sets the members of the class from configuration registers.
		/// </summary>
		protected void ApplyRegisterWords(uint config0, uint config1, byte filterMode, uint fir0, uint fir1, uint adcClockControl, uint scanEndWaitValue) {
			// Any non-zero filterMode selects PacketFilter.BandPass, so 1 and 7 load alike, while
			// PackRegisters writes back only 0 or 1.
			FilterType = (filterMode == 0 ? PacketFilter.LowPass : PacketFilter.BandPass);
			burstFir0 = fir0;
			burstFir1 = fir1;
			//
			SetDelay((int)(PacketChannel.BitField.A(adcClockControl, 0, 5) + 1));
			SetLow((int)(PacketChannel.BitField.A(adcClockControl, 12, 4) + 1));
			SetHigh((int)(PacketChannel.BitField.A(adcClockControl, 8, 4) + 1));
			SetClocks((int)(PacketChannel.BitField.A(adcClockControl, 16, 4)));
			//
			Init = (int)(PacketChannel.BitField.A(config0, 0, 6) + 1);
			// With the +2, a stored 0 loads as CsaReset 2, the floor of CsaResetRange.
			CsaReset = (int)(PacketChannel.BitField.A(config0, 16, 9) + 2);
			CsaInit = (int)(PacketChannel.BitField.A(config0, 8, 8) + 1);
			//
			CDOEDelay = (int)(PacketChannel.BitField.A(config1, 0, 9) + 1);
			Inj = (int)(PacketChannel.BitField.A(config1, 12, 11) + 1);
			// With no offset, a zero field loads as 0 bursts, which IsValid rejects.
			NumBursts = (int)(PacketChannel.BitField.A(config1, 28, 4));
			//
			byte edgeCode;
			edgeCode = (byte)PacketChannel.BitField.A(config1, 24, 2);
			// Throwing here leaves every field above already overwritten, while ScanEndWait and
			// the derived spans keep their old values.
			NumEdges = EdgeCountFromCode(edgeCode);
			// ScanEndWait
			SetScanEndWait((int)scanEndWaitValue + 1);
			// Now update the waveform cycles to be up to date
			RecomputeDerived();
		}
		/// <summary>
		/// Writes the register values of this waveform to the configuration.
		/// </summary>
		/// <param name="store">
		/// A configuration object with update entries for this waveform object.
		/// </param>
		/// <param name="section">
		/// The section name in the configuration.
		/// </param>
		/// <param name="set">
		/// The set name in the configuration.
		/// </param>
		public void SaveConfig(DeviceContext store, string section, string set) {
			// Get the register values
			uint config0, config1;
			byte filterMode;
			uint adcClockControl, scanEndWaitValue, fir0, fir1;
			// Writes the same seven keys LoadConfig reads, each taken from PackRegisters, so the
			// store holds register words rather than cycle counts.
			PackRegisters(out config0, out config1, out filterMode, out fir0, out fir1, out adcClockControl, out scanEndWaitValue);
			// Set the values
			store.a(section, set, "CONFIG0", true).A((long)config0);
			store.a(section, set, "CONFIG1", true).A((long)config1);
			store.a(section, set, "FILTER_MODE", true).A((long)filterMode);
			store.a(section, set, "ADC_CLK_CTRL", true).A((long)adcClockControl);
			store.a(section, set, "SCAN_END_WAIT", true).A((long)scanEndWaitValue);
			store.a(section, set, "BURST_FIR0", true).A((long)fir0);
			store.a(section, set, "BURST_FIR1", true).A((long)fir1);
		}
		/// <summary>
		/// Sets the members of a device register snapshot to be those
		/// of this waveform.
		/// </summary>
		/// <param name="snapshot">
		/// A reference to a register snapshot containing the
		/// updated parameters on exit.
		/// </param>
		public void ExportRegisters(ref DeviceSnapshot snapshot) {
			// Get the register values
			uint config0, config1;
			byte filterMode;
			uint adcClockControl, scanEndWaitValue, fir0, fir1;
			PackRegisters(out config0, out config1, out filterMode, out fir0, out fir1, out adcClockControl, out scanEndWaitValue);
			// Only these seven snapshot fields change; gain fields keep whatever the caller put
			// there, and AcquisitionConfig.ToRegisters fills them after this call.
			snapshot.eqt = config0;
			snapshot.equ = config1;
			snapshot.eqz = filterMode;
			snapshot.eqx = fir0;
			snapshot.eqy = fir1;
			snapshot.eqv = adcClockControl;
			snapshot.eqw = scanEndWaitValue;
		}
		/// <summary>
		/// Converts the class data to the MSTCON register values.
		/// </summary>
		public void PackRegisters(out uint config0, out uint config1, out byte filterMode, out uint fir0, out uint fir1, out uint adcClockControl, out uint scanEndWaitValue) {
			// Any NumEdges other than 1 or 2, such as 3 or 0, is packed as code 2 and reads back
			// as 4 edges.
			uint edgeCode;
			if (NumEdges==1)
				edgeCode = (uint)0;
			else if (NumEdges==2)
				edgeCode=(uint)1;
			else
				edgeCode=(uint)2;
			// FilterMode; 0 for single, 1 for dual
			filterMode = (byte)((FilterType == PacketFilter.LowPass) ? 0 : 1);
			fir0 = burstFir0;
			fir1 = burstFir1;
			// ADC clock control
			adcClockControl = (uint)0;
			// Each setting is packed with the offset ApplyRegisterWords adds taken off, so Delay 1
			// is stored as 0 and CsaReset 2 as 0.
			adcClockControl = PacketChannel.BitField.A(adcClockControl, 0, 5, (int)((uint)(GetDelay() - 1)));
			adcClockControl = PacketChannel.BitField.A(adcClockControl, 12, 4, (int)((uint)(GetLow() - 1)));
			adcClockControl = PacketChannel.BitField.A(adcClockControl, 8, 4, (int)((uint)(GetHigh() - 1)));
			adcClockControl = PacketChannel.BitField.A(adcClockControl, 16, 4, (int)((uint)(GetClocks())));
			// Init
			config0 = (uint)0;
			config0 = PacketChannel.BitField.A(config0, 0, 6, (int)((uint)(Init - 1)));
			config0 = PacketChannel.BitField.A(config0, 8, 8, (int)((uint)(CsaInit - 1)));
			config0 = PacketChannel.BitField.A(config0, 16, 9, (int)((uint)(CsaReset - 2)));
			//
			config1 = (uint)0;
			config1 = PacketChannel.BitField.A(config1, 0, 9, (int)((uint)(CDOEDelay - 1)));
			config1 = PacketChannel.BitField.A(config1, 12, 11, (int)((uint)(Inj - 1)));
			config1 = PacketChannel.BitField.A(config1, 24, 2, edgeCode);
			config1 = PacketChannel.BitField.A(config1, 28, 4, NumBursts);
			// Stored one lower, so the largest value IsValid accepts, 16777216, is stored as
			// 16777215.
			scanEndWaitValue = (uint)(GetScanEndWait() - 1);
		}
		public void RecomputeDerived() {
			// Update waveform parameters that are dependent on other waveform
			// parameters.
			SetCsaStart(GetDelay() + (GetHigh() + GetLow()) * GetClocks());
			SetCsaEnd(GetCsaStart() + CsaReset);
			SetCsaInitSpan(CsaInit);
			SetInjSpan(Subtract(Inj,CDOEDelay));
			SetBurstLength(SumCycles(Init, GetCsaStart(), CsaReset, CsaInit, Inj, NumEdges));
			SetLineLength(GetBurstLength() * NumBursts);
		}
		/// <summary>
		/// Method for computing the clock cycles of a burst.
		/// </summary>
		/// <returns>
		/// The sum of the first four values plus the Inj cycles times the edge count.
		/// </returns>
		public static int SumCycles(int init, int csaStartCycles, int csaReset, int csaInit, int inj, int edges) {
			// Init, CsaStart, CsaReset and CsaInit are counted once per burst, while Inj is
			// counted once per edge.
			return init + csaStartCycles + csaReset + csaInit + inj * edges;
		}
		// Returns the difference of two cycle counts.
		public static int Subtract(int value, int subtrahend) {
			return value - subtrahend;
		}
		/// <summary>
		/// Modifies CsaReset and CsaInit to be consistent with the specified
		/// burst length and Inj setting.
		/// </summary>
		/// <param name="burstCycles">
		/// The burst length in cycles.
		/// </param>
		/// <param name="inj">
		/// The Inj setting in cycles.
		/// </param>
		/// <param name="minimumCsaReset">
		/// The smallest accepted CsaReset in cycles.
		/// </param>
		/// <returns>
		/// True for success and false for failure.
		/// </returns>
		public bool TrySetSample(int burstCycles, int inj, int minimumCsaReset) {
			// Solves the burst sum for CsaReset from the current Init, CsaInit, NumEdges and
			// cached CsaStart, so RecomputeDerived must be current before this call.
			int csaReset = burstCycles-(Init+CsaInit+inj*NumEdges) - GetCsaStart();
			if (csaReset>=minimumCsaReset) {
				int csaInit = CsaInit;
				// Cycles above 513 move into CsaInit, so the burst total is unchanged. Burst 900,
				// Init 2, CsaInit 8, inj 32, 4 edges and CsaStart 101 leave 661, so CsaReset
				// becomes 513 and CsaInit becomes 8 + 148 = 156.
				if (csaReset>(int)CsaResetRange.maximum) {
					csaInit += (csaReset-(int)CsaResetRange.maximum);
					// Fails before changing any field when CsaInit would pass 256.
					if (csaInit>(int)CsaInitRange.maximum)
						return false;
					csaReset = (int)CsaResetRange.maximum;
				}
				//
				SetBurstLength(burstCycles);
				Inj = inj;
				CsaReset = csaReset;
				CsaInit = csaInit;
				// Update values dependent on (care must be taken if changing values)
				RecomputeDerived();
				return true;
			}
			return false;
		}
		/// <summary>
		/// Gives the largest Inj setting that fits the burst length for the given CsaReset.
		/// </summary>
		public int FloorEdgeCount(int burstCycles, int csaReset) {
			// Returns the Inj per edge that fills the cycles left after the other parts. Burst 480
			// with csaReset 241 gives (480 - 352) / 4 = 32. Flooring keeps the total at or below
			// burstCycles, and the result is not checked against InjRange.
			return (int)Math.Floor(((double)burstCycles-((double)(Init+CsaInit+csaReset+GetCsaStart()))) / (double)NumEdges);
		}
		/// <summary>
		/// Gives the Inj setting that fits the burst length with CsaReset at its
		/// maximum, but no less than the smallest Inj setting.
		/// </summary>
		public int CeilingEdgeCount(int burstCycles) {
			// Assumes CsaReset at 513 and rounds up, so it gives the smallest Inj that keeps
			// CsaReset within range. Burst 900 leaves 900 - 624 = 276, which gives 69 with 4
			// edges.
			int inj = (int)Math.Ceiling(((double)burstCycles - ((double)(Init + CsaInit + CsaResetRange.maximum + GetCsaStart())))/NumEdges);
			// Short bursts give zero or negative values; burst 480 gives -36, which is raised to
			// 1.
			if (inj<InjRange.minimum) {
				inj = InjRange.minimum;
			}
			return inj;
		}
		// Configures the waveform from burst, edge and filter settings and times.
		public bool TryConfigure(int burstCount, int edgeCount, PacketFilter filter, float injTime, float burstTime, float outputTime) {
			// The ADC timing, Init and CsaInit are fixed here; only CsaReset and CDOEDelay are
			// solved from the given times.
			int initCycles = 2;
			int delayCycles = 2;
			int lowCycles = 8;
			int highCycles = 1;
			int clockCount = 11;
			int csaStartCycles = delayCycles + (lowCycles + highCycles) * clockCount;
			// Times are taken in microseconds through the default unit: 2 µs, 30 µs and 1 µs
			// become 32, 480 and 16 cycles.
			int injCycles = SecondsToCycles(injTime);
			int burstCycles = SecondsToCycles(burstTime);
			int outputCycles = SecondsToCycles(outputTime);
			int csaInitCycles = 8;
			// Compute the outputs
			int csaResetCycles = burstCycles - (initCycles + csaStartCycles + csaInitCycles + (injCycles * edgeCount));
			// Counts the output time back from the end of Inj: 32 - 16 + 1 = 17, and an outputTime
			// equal to injTime gives 1.
			int cdoeDelayCycles = injCycles-outputCycles+1;
			// Returns before any field is set, so a false result leaves the object as it was;
			// IsValid still checks the full ranges afterwards.
			if (!CsaResetRange.Contains(csaResetCycles) || cdoeDelayCycles < 1) {
				return false;
			}
			Init = initCycles;
			SetDelay(delayCycles);
			SetLow(lowCycles);
			SetHigh(highCycles);
			SetClocks(clockCount);
			CsaInit = csaInitCycles;
			CsaReset = csaResetCycles;
			Inj = injCycles;
			NumBursts = burstCount;
			NumEdges = edgeCount;
			FilterType = filter;
			CDOEDelay = cdoeDelayCycles;
			RecomputeDerived();
			return true;
		}
		/// <summary>
		/// Creates a string representing the values of the configuration.
		/// </summary>
		public override string ToString() {
			StringBuilder text;
			text = new StringBuilder();
			// Shows the clock in MHz, 16 for the default. Burst and Line are the cached values, so
			// they reflect the last RecomputeDerived.
			text.AppendFormat("MSTCON Clock = {0}MHz", GetClock()/1E6);
			text.AppendLine();
			text.AppendFormat("#Bursts = {0}, #Edges = {1}, {2}", NumBursts, NumEdges, Capture.EnumExtensions.GetDescription(FilterType));
			text.AppendLine();
			text.AppendLine("ADC Timing (Cycles):");
			text.AppendFormat("  Delay = {0}, High = {1}, Low = {2}, Clocks = {3}", GetDelay(), GetHigh(), GetLow(), GetClocks());
			text.AppendLine();
			text.AppendLine("Burst/Edge/Line Timing (Cycles):");
			text.AppendFormat("  Init = {0}, CsaInit = {1}, CsaReset = {2}, CdOeDelay = {3}, Inj = {4}", Init, CsaInit, CsaReset, CDOEDelay, Inj);
			text.AppendLine();
			text.AppendFormat("  Burst = {0}",GetBurstLength());
			text.AppendLine();
			text.AppendFormat("  Line = {0}", GetLineLength());
			text.AppendLine();
			text.AppendFormat("  ScanEndWait = {0}",GetScanEndWait());
			text.AppendLine();
			return text.ToString();
		}
		// Returns true if the current values in the objects are in specific
		// ranges.
		public bool IsValid() {
			// Check the size range
			if (NumBursts<1 || NumBursts>8)
				return false;
			//
			if (NumEdges!=1 && NumEdges!=2 && NumEdges!=4)
				return false;
			//
			if (FilterType!=PacketFilter.LowPass && FilterType!=PacketFilter.BandPass)
				return false;
			// PacketFilter.BandPass is accepted only with 4 or 8 bursts, the same combinations
			// AcquisitionConfig.AlternateSettings lists.
			if (FilterType==PacketFilter.BandPass && 
			(NumBursts!=4 && NumBursts!=8))
				return false;
			//
			if (Init < 1 || Init > 64)
				return false;
			// Cycles for ADC sampling
			if (GetDelay() < 1 || GetDelay() > 32)
				return false;
			if (GetLow() < 1 || GetLow() > 16)
				return false;
			if (GetHigh() < 1 || GetHigh() > 16)
				return false;
			// Number of ADC sampling clocks (assumes fixed)
			if (GetClocks() != 11)
				return false;
			//
			if (!CsaResetRange.Contains(CsaReset))
				return false;
			if (!CsaInitRange.Contains(CsaInit))
				return false;
			if (!CdoeDelayRange.Contains(CDOEDelay))
				return false;
			if (!InjRange.Contains(Inj))
				return false;
			//
			if (GetScanEndWait() < 1 || GetScanEndWait() > 16777216)
				return false;
			// Check more complicated constraints the waveform should hold
			if (GetCsaStart() != GetDelay() + (GetHigh() + GetLow()) * GetClocks()) 
				return false;
			// These equalities fail whenever a primary value changed without RecomputeDerived,
			// even when every value is in range.
			if (GetCsaEnd() != GetCsaStart() + CsaReset) 
				return false;
			if (GetCsaInitSpan() != CsaInit) 
				return false;
			if (GetInjSpan() != (Inj-CDOEDelay))
				return false;
			// CsaEnd already includes CsaStart and CsaReset, so this is the same sum SumCycles
			// makes.
			if (GetBurstLength() != (Init + GetCsaEnd() + GetCsaInitSpan() + (Inj*NumEdges))) 
				return false;
			if (GetLineLength() != (GetBurstLength() * NumBursts)) 
				return false;
			return true; // Configuration valid
		}
		/// <summary>
		/// Both bounds are inclusive. Writing new IntRange() uses the struct's zero default, 0 to
		/// 0, not the int.MinValue to int.MaxValue of the optional parameters.
		/// </summary>
		public struct IntRange {
			public int minimum;
			public int maximum;
			public IntRange(int minimum = int.MinValue, int maximum = int.MaxValue) {
				this.minimum = minimum;
				this.maximum = maximum;
			}
			public bool Contains(int value) {
				return (value >= minimum && value <= maximum);
			}
		}
	}
}
