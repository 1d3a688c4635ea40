/*
 * Holds the scan timing of one MSTCON mode in clock cycles and converts it to and from packed
 * register words: CONFIG0, CONFIG1, ADC_CLK_CTRL, BURST_POL, SCAN_END_WAIT and the two BURST_FIR
 * words. SetFromRegisters unpacks the words, which come from a ConfigStore via LoadFromRegisters
 * or from an InfoRecord. SplitRegisters packs them back for SaveToRegisters and SaveToRecord. The
 * derived totals (AdcTotal, BurstCycles, LineCycles and the windows) are refreshed only by
 * RecalculateTiming, and the public setters do not call it, so code that changes parameters
 * directly must call it afterwards or IsValid fails. TryConfigure and TrySetTiming derive a whole
 * timing set from microsecond times or from a burst length.
 */
using System;
using System.Reflection;
using System.Text;

using Capture;
using Control;
using Hardware.Layouts;

namespace Foundation
{
	#region Class: MstconConfig
	//------------
	// MstconConfig
	//------------
	// This class encapsulates the timing parameters of MSTCON
	// modes.  The derived values (ADC total, burst and line cycles)
	// are recalculated whenever the timing parameters are loaded.
	//
	internal class MstconConfig
	{
		#region Constants

		/// <summary>
		/// Inclusive limits in cycles that match the register encodings. Init is a 6-bit field plus
		/// 1 (1 to 64), CsaReset a 9-bit field plus 2 (2 to 513), CsaInit an 8-bit field plus 1 (1
		/// to 256), CDOEDelay a 9-bit field plus 1 (1 to 512), and Inj an 11-bit field plus 1 (1 to
		/// 2048).
		/// </summary>
		public static readonly IntRange InitRange = new IntRange(1, 64);
		public static readonly IntRange CsaResetRange = new IntRange(2, 513);
		public static readonly IntRange CsaInitRange = new IntRange(1, 256);
		public static readonly IntRange CdoeDelayRange = new IntRange(1, 512);
		public static readonly IntRange InjRange = new IntRange(1, 2048);

		#endregion

		#region Fields

		/// <summary>
		/// The clock used by every cycle/time conversion. It is 16 MHz unless copied from another
		/// instance, since nothing else here sets it.
		/// </summary>
		private double clockHz = 16e6;
		/// <summary>
		/// Raw BURST_FIR0 and BURST_FIR1 words, passed through unchanged between registers and
		/// records. These defaults remain until registers or a record are loaded.
		/// </summary>
		private uint burstFir0 = 0x01010101;
		private uint burstFir1 = 0x01010101;

		/// <summary>
		/// Timing parameters in clock cycles, stored after decoding with the register offsets (+1,
		/// +2) already added.
		/// </summary>
		private int numBursts;
		private int numEdges;
		private FirmwareMagic burstPolarity;
		private int init;
		private int adcClockDelay;
		private int adcClockLow;
		private int adcClockHigh;
		private int adcClockNumber;
		private int csaReset;
		private int csaInit;
		private int cdoeDelay;
		private int inj;
		private int scanEndWait;

		/// <summary>
		/// Derived values, written only by RecalculateTiming and TrySetTiming.
		/// </summary>
		private int adcTotal;
		private int csaResetEnd;
		private int csaInitWindow;
		private int burstCycles;
		private int injWindow;
		private int lineCycles;

		#endregion

		#region Properties

		public double ClockHz
		{
			get { return clockHz; }
			private set { clockHz = value; }
		}

		[Obfuscation(Exclude = true)]
		public int NumBursts
		{
			get { return numBursts; }
			set { numBursts = value; }
		}
		[Obfuscation(Exclude = true)]
		public int NumEdges
		{
			get { return numEdges; }
			set { numEdges = value; }
		}
		[Obfuscation(Exclude = true)]
		public FirmwareMagic BurstPolarity
		{
			get { return burstPolarity; }
			set { burstPolarity = value; }
		}
		[Obfuscation(Exclude = true)]
		public int Init
		{
			get { return init; }
			set { init = value; }
		}
		[Obfuscation(Exclude = true)]
		public int ADCClockDelay
		{
			get { return adcClockDelay; }
			private set { adcClockDelay = value; }
		}
		[Obfuscation(Exclude = true)]
		public int ADCClockLow
		{
			get { return adcClockLow; }
			private set { adcClockLow = value; }
		}
		[Obfuscation(Exclude = true)]
		public int ADCClockHigh
		{
			get { return adcClockHigh; }
			private set { adcClockHigh = value; }
		}
		[Obfuscation(Exclude = true)]
		public int ADCClockNumber
		{
			get { return adcClockNumber; }
			private set { adcClockNumber = value; }
		}
		[Obfuscation(Exclude = true)]
		public int CsaReset
		{
			get { return csaReset; }
			set { csaReset = value; }
		}
		[Obfuscation(Exclude = true)]
		public int CsaInit
		{
			get { return csaInit; }
			set { csaInit = value; }
		}
		[Obfuscation(Exclude = true)]
		public int CDOEDelay
		{
			get { return cdoeDelay; }
			set { cdoeDelay = value; }
		}
		[Obfuscation(Exclude = true)]
		public int Inj
		{
			get { return inj; }
			set { inj = value; }
		}
		[Obfuscation(Exclude = true)]
		public int ScanEndWait
		{
			get { return scanEndWait; }
			private set { scanEndWait = value; }
		}

		public int AdcTotal
		{
			get { return adcTotal; }
			private set { adcTotal = value; }
		}
		public int CsaResetEnd
		{
			get { return csaResetEnd; }
			private set { csaResetEnd = value; }
		}
		public int CsaInitWindow
		{
			get { return csaInitWindow; }
			private set { csaInitWindow = value; }
		}
		public int BurstCycles
		{
			get { return burstCycles; }
			private set { burstCycles = value; }
		}
		public int InjWindow
		{
			get { return injWindow; }
			private set { injWindow = value; }
		}
		public int LineCycles
		{
			get { return lineCycles; }
			private set { lineCycles = value; }
		}

		#endregion

		#region Constructors

		private MstconConfig()
		{
		}

		// Copy constructor
		public MstconConfig(MstconConfig src)
		{
			// Copies only the clock and the parameters, then rebuilds the derived values from them
			// with RecalculateTiming.
			ClockHz = src.ClockHz;

			NumBursts = src.NumBursts;
			NumEdges = src.NumEdges;

			burstFir0 = src.burstFir0;
			burstFir1 = src.burstFir1;
			BurstPolarity = src.BurstPolarity;
			
			Init = src.Init;
			ADCClockDelay = src.ADCClockDelay;
			ADCClockLow = src.ADCClockLow;
			ADCClockHigh = src.ADCClockHigh;
			ADCClockNumber = src.ADCClockNumber;
			CsaReset = src.CsaReset;
			CsaInit = src.CsaInit;
			CDOEDelay = src.CDOEDelay;
			Inj = src.Inj;
			ScanEndWait = src.ScanEndWait;
			
			RecalculateTiming();
		}

		public MstconConfig NewDefault()
		{
			return new MstconConfig();
		}

		// Clone
		public MstconConfig Clone()
		{
			NewDefault();
			// Every field is a value type, so the shallow MemberwiseClone is a fully independent
			// copy.
			return (MstconConfig)MemberwiseClone();
		}
		public void ApplyRecord(InfoRecord values)
		{
			// BurstPolarity is narrowed to 16 bits and then widened to uint, the register form
			// that SetFromRegisters expects.
			SetFromRegisters(values.UrmConfig0, values.UrmConfig1, (uint)(UInt16)values.BurstPolarity, values.BurstFir0, values.BurstFir1, values.StatcomConfig, values.ScanEndWait);
			RecalculateTiming();
		}

		// Convert the encoded value of the nSampEdge parameter back to 
		// an "actual" number of edges.
		private static int DecodeNumEdges(byte value)
		{
			// Encoded values 0, 1 and 2 decode to 1, 2 and 4 edges. Code 3 throws, and because
			// SetFromRegisters calls this after assigning earlier fields, a load that hits it
			// leaves the object partly updated.
			switch (value)
			{
			case 0:
			case 1:
			case 2:
				return 1 << value;

			default:
				throw new ArgumentOutOfRangeException();
			}
		}

		#endregion

		#region Value Conversions

		#region Public Methods

		public SignalFilterType FilterType
		{
			get
			{
				// Mapping: Pattern1 is BandPass, Pattern2 is HighPass and Max is LowPass. Any
				// other BurstPolarity reads as Undefined, which IsValid rejects.
				FirmwareMagic value = BurstPolarity;

				switch (value)
				{
				case FirmwareMagic.Pattern1:
					return SignalFilterType.BandPass;

				case FirmwareMagic.Pattern2:
					return SignalFilterType.HighPass;
				}

				if (value == FirmwareMagic.Max)
				{
					return SignalFilterType.LowPass;
				}

				return SignalFilterType.Undefined;
			}
			set
			{
				// Reverses the getter's mapping. Undefined or any other value throws and leaves
				// BurstPolarity unchanged.
				switch (value)
				{
				case SignalFilterType.LowPass:
					BurstPolarity = FirmwareMagic.Max;
					break;

				case SignalFilterType.BandPass:
					BurstPolarity = FirmwareMagic.Pattern1;
					break;

				case SignalFilterType.HighPass:
					BurstPolarity = FirmwareMagic.Pattern2;
					break;

				default:
					throw new ArgumentOutOfRangeException("Invalid filter type.");
				}
			}
		}
		/// <summary>
		/// With the default multiplier the result is in microseconds: 16 cycles / 16e6 Hz / 1e-6 =
		/// 1.0.
		/// </summary>
		public double CyclesToSeconds(int value, double multiplier = 1e-06)
		{ return value / ClockHz / multiplier; }
		/// <summary>
		/// Inverse of CyclesToSeconds: 2.5 µs * 16e6 * 1e-6 = 40 cycles. Math.Round uses its
		/// default to-even rounding, so an exact half goes to the even count.
		/// </summary>
		public int SecondsToCycles(double value, double multiplier = 1e-06)
		{ return (int)Math.Round(value * ClockHz * multiplier); }

		// Convert a time to an MstCon count and back again, so the
		// time becomes a multiple of the clock period.
		public double QuantizeSeconds(double time, double multiplier = 1e-06)
		{ return CyclesToSeconds(SecondsToCycles(time, multiplier), multiplier); }
		/// <summary>
		/// Quantizes through double, so the result has double precision. For example, 1.03 µs
		/// becomes 16.48 cycles, rounds to 16 and returns 1.0.
		/// </summary>
		public decimal QuantizeSecondsDecimal(decimal time, double multiplier = 1e-06)
		{ return (decimal)QuantizeSeconds((double)time, multiplier); }

		/// <summary>
		/// c names the member group inside "Touch Frontend", for example "Set 2" from
		/// FrontendSettings.LoadFromDevice. SetFromRegisters computes the derived values.
		/// </summary>
		public static MstconConfig FromDevice(ConfigStore config, string c)
		{
			MstconConfig t = new MstconConfig();

			t.LoadFromRegisters(config, "Touch Frontend", c);

			return t;
		}
		/// <summary>
		/// Decodes the same record fields as ApplyRecord, but into a new instance whose derived
		/// values SetFromRegisters computes.
		/// </summary>
		public static MstconConfig FromRecord(InfoRecord values)
		{
			MstconConfig t = new MstconConfig();

			t.SetFromRegisters(values.UrmConfig0, values.UrmConfig1, (uint)(UInt16)values.BurstPolarity, values.BurstFir0, values.BurstFir1, values.StatcomConfig, values.ScanEndWait);

			return t;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// g is the register group and c the member group. All seven members are dereferenced
		/// without a null check, so each one must exist before the raw words reach
		/// SetFromRegisters.
		/// </summary>
		protected void LoadFromRegisters(ConfigStore config, string g, string c)
		{
			uint mstcon_config0, mstcon_config1;
			uint burstPolarity, 
				statcomBurstPattern, statcomBurstPatternEx, 
				statcomConfig,
				scanEndWait;

			// Read all variable from the current config settings
			burstPolarity = (uint)config.GetMember(g, c, "BURST_POL", true).AsTetra();
			statcomConfig = (uint)config.GetMember(g, c, "ADC_CLK_CTRL", true).AsTetra();

			mstcon_config0 = (uint)config.GetMember(g, c, "CONFIG0", true).AsTetra();
			mstcon_config1 = (uint)config.GetMember(g, c, "CONFIG1", true).AsTetra();
			

			scanEndWait = (uint)config.GetMember(g, c, "SCAN_END_WAIT", true).AsTetra();
			statcomBurstPattern = (uint)config.GetMember(g, c, "BURST_FIR0", true).AsTetra();
			statcomBurstPatternEx = (uint)config.GetMember(g, c, "BURST_FIR1", true).AsTetra();

			SetFromRegisters(mstcon_config0, mstcon_config1, burstPolarity, statcomBurstPattern, statcomBurstPatternEx, statcomConfig, scanEndWait);
		}
		// Set the member variables from all these parameters.
		protected void SetFromRegisters(uint mstcon_config0, uint mstcon_config1, 
			uint burstPolarity, uint statcomBurstPattern, uint statcomBurstPatternEx, 
			uint statcomConfig, uint scanEndWait)
		{
			BurstPolarity = (FirmwareMagic)(UInt16)burstPolarity;

			burstFir0 = statcomBurstPattern;
			burstFir1 = statcomBurstPatternEx;

			// ADC_CLK_CTRL fields by start bit and width: delay at bit 0 (5 bits, plus 1), high at
			// bit 8 (4 bits, plus 1), low at bit 12 (4 bits, plus 1), and clock count at bit 16 (4
			// bits, no offset). For example, a stored delay of 1 gives ADCClockDelay 2.
			ADCClockDelay = (int)BitField.ReadBits(statcomConfig, 0, 5) + 1;
			ADCClockLow = (int)BitField.ReadBits(statcomConfig, 12, 4) + 1;
			ADCClockHigh = (int)BitField.ReadBits(statcomConfig, 8, 4) + 1;
			ADCClockNumber = (int)BitField.ReadBits(statcomConfig, 16, 4);
			
			// CONFIG0 holds Init at bit 0 (6 bits), CsaInit at bit 8 (8 bits) and CsaReset at bit
			// 16 (9 bits, offset 2). CONFIG1 holds CDOEDelay at bit 0 (9 bits), Inj at bit 12 (11
			// bits), the edge code at bit 24 (2 bits) and NumBursts at bit 28 (4 bits, no offset).
			Init = (int)BitField.ReadBits(mstcon_config0, 0, 6) + 1;
			CsaReset = (int)BitField.ReadBits(mstcon_config0, 16, 9) + 2;
			CsaInit = (int)BitField.ReadBits(mstcon_config0, 8, 8) + 1;
			CDOEDelay = (int)BitField.ReadBits(mstcon_config1, 0, 9) + 1;
			Inj = (int)BitField.ReadBits(mstcon_config1, 12, 11) + 1;
			NumBursts = (int)BitField.ReadBits(mstcon_config1, 28, 4);
			byte samp_edge = (byte)BitField.ReadBits(mstcon_config1, 24, 2);
			NumEdges = DecodeNumEdges(samp_edge);
			// The register stores one less than the wait, so a raw 0 means 1.
			ScanEndWait = (int)scanEndWait + 1;

			// Brings the derived values in line with the new parameters, so IsValid's consistency
			// checks pass.
			RecalculateTiming();
		}

		#region Register Based Methods

		/// <summary>
		/// Packs the words with SplitRegisters and writes each one under the same member names that
		/// LoadFromRegisters reads.
		/// </summary>
		public void SaveToRegisters(ConfigStore config, string g, string c)
		{
			uint mstcon_config0, mstcon_config1;
			uint burstPolarity, statcomConfig,
				statcomBurstPattern, statcomBurstPatternEx,
				scanEndWait;

			this.SplitRegisters(
				out mstcon_config0, out mstcon_config1,
				out burstPolarity,
				out statcomBurstPattern, out statcomBurstPatternEx, out statcomConfig,
				out scanEndWait
				);

			config.GetMember(g, c, "CONFIG0", true).AsLong(mstcon_config0);
			config.GetMember(g, c, "CONFIG1", true).AsLong(mstcon_config1);
			config.GetMember(g, c, "BURST_POL", true).AsLong(burstPolarity);
			config.GetMember(g, c, "ADC_CLK_CTRL", true).AsLong(statcomConfig);
			config.GetMember(g, c, "SCAN_END_WAIT", true).AsLong(scanEndWait);
			config.GetMember(g, c, "BURST_FIR0", true).AsLong(statcomBurstPattern);
			config.GetMember(g, c, "BURST_FIR1", true).AsLong(statcomBurstPatternEx);
		}
		/// <summary>
		/// Writes the packed words into the caller's record through the reference; the record's
		/// other fields are left as they were.
		/// </summary>
		public void SaveToRecord(ref InfoRecord values)
		{
			// Compute the new values for the URM config from the
			// current settings.
			uint mstcon_config0, mstcon_config1, statcomConfig;
			uint burstPolarity, statcomBurstPatternEx, statcomBurstPattern;
			uint scanEndWait;

			SplitRegisters(
				out mstcon_config0, out mstcon_config1,
				out burstPolarity,
				out statcomBurstPattern, out statcomBurstPatternEx, out statcomConfig,
				out scanEndWait
				);

			values.UrmConfig0 = mstcon_config0;
			values.UrmConfig1 = mstcon_config1;
			values.BurstPolarity = (FirmwareMagic)(UInt16)burstPolarity;
			values.StatcomConfig = statcomConfig;
			values.ScanEndWait = scanEndWait;
			values.BurstFir1 = statcomBurstPatternEx;
			values.BurstFir0 = statcomBurstPattern;
		}

		public void SplitRegisters(out uint mstcon_config0, out uint mstcon_config1, 
			out uint burstPolarity,
			out uint statcomBurstPattern, out uint statcomBurstPatternEx, out uint statcomConfig,
			out uint scanEndWait)
		{
			uint sampEdgesValue;

			// Inverse of DecodeNumEdges. Any count other than 1 or 2, not only 4, is encoded as 2.
			if (NumEdges == 1)
			{
				sampEdgesValue = 0;
			}
			else if (NumEdges == 2)
			{
				sampEdgesValue = 1;
			}
			else
			{
				sampEdgesValue = 2;
			}

			burstPolarity = (ushort)BurstPolarity;

			statcomBurstPattern = burstFir0;
			statcomBurstPatternEx = burstFir1;

			statcomConfig = 0;
			// Each field is written at the same bit position and width that SetFromRegisters
			// reads, with its decode offset subtracted. For example, CsaReset 513 is stored as 511
			// at bit 16 of CONFIG0.
			statcomConfig = BitField.WriteBits(statcomConfig, 0, 5, ADCClockDelay - 1);
			statcomConfig = BitField.WriteBits(statcomConfig, 12, 4, ADCClockLow - 1);
			statcomConfig = BitField.WriteBits(statcomConfig, 8, 4, ADCClockHigh - 1);
			statcomConfig = BitField.WriteBits(statcomConfig, 16, 4, ADCClockNumber);

			mstcon_config0 = 0;
			mstcon_config0 = BitField.WriteBits(mstcon_config0, 0, 6, Init - 1);
			mstcon_config0 = BitField.WriteBits(mstcon_config0, 8, 8, CsaInit - 1);
			mstcon_config0 = BitField.WriteBits(mstcon_config0, 16, 9, CsaReset - 2);

			mstcon_config1 = 0;
			mstcon_config1 = BitField.WriteBits(mstcon_config1, 0, 9, CDOEDelay - 1);
			mstcon_config1 = BitField.WriteBits(mstcon_config1, 12, 11, Inj - 1);
			mstcon_config1 = BitField.WriteBits(mstcon_config1, 24, 2, sampEdgesValue);
			mstcon_config1 = BitField.WriteBits(mstcon_config1, 28, 4, NumBursts);

			// ScanEndWait 1 is stored as 0. IsValid keeps ScanEndWait at 1 or more, so this
			// unsigned cast does not wrap.
			scanEndWait = (uint)(ScanEndWait - 1);
		}

		// Recompute the derived timing values.  They depend on each other
		// and on the timing parameters, so they are refreshed together.
		public void RecalculateTiming()
		{
			// Worked with TryConfigure's fixed ADC values: 2 + (1 + 8) * 11 = 101 cycles.
			AdcTotal =
				ADCClockDelay
				+ (ADCClockHigh + ADCClockLow) * ADCClockNumber;
			CsaResetEnd = AdcTotal + CsaReset;
			CsaInitWindow = CsaInit;
			// Inj minus CDOEDelay, for example 40 - 25 = 15.
			InjWindow = Difference(Inj, CDOEDelay);
			// Sums Init, AdcTotal, CsaReset, CsaInit, and Inj once per edge, for example 2 + 101 +
			// 100 + 8 + 40 * 2 = 291; with 4 bursts, LineCycles is 1164. IsValid recomputes the
			// same sums and rejects any mismatch.
			BurstCycles = SumTiming(Init, AdcTotal, CsaReset, CsaInit, Inj, NumEdges);
			LineCycles = BurstCycles * NumBursts;
		}

		public static int SumTiming(int init, int adcTotal, int csaReset, int csaInit, int inj, int numEdges)
		{
			return init + adcTotal + csaReset + csaInit + inj * numEdges;
		}
		public static int Difference(int inj, int cDOEDelay)
		{
			return inj - cDOEDelay;
		}

		// Set the burst length and injection time; the CSA reset takes
		// the remaining cycles and overflows into the CSA init time.
		public bool TrySetTiming(int burstCycles, int inj, int minCsaReset)
		{
			// The CSA reset gets whatever is left of the burst after Init, CsaInit, the injections
			// and the ADC time. Example: 800 - (2 + 8 + 40 * 2) - 101 = 609.
			int csaResetTime = burstCycles - (Init + CsaInit + inj * NumEdges) - AdcTotal;

			if (csaResetTime >= minCsaReset)
			{
				int csaInitTime = CsaInit;

				// A reset above 513 is capped, and the excess moves into CsaInit. With 609, the
				// reset becomes 513 and CsaInit becomes 8 + 96 = 104, which keeps the burst at 800
				// cycles.
				if (csaResetTime > CsaResetRange.Max)
				{
					csaInitTime += csaResetTime - CsaResetRange.Max;

					if (csaInitTime > CsaInitRange.Max)
					{
						// Returns false without changing anything if CsaInit would exceed 256; the
						// same happens when the reset falls below minCsaReset.
						return false;
					}

					csaResetTime = CsaResetRange.Max;
				}

				BurstCycles = burstCycles;
				Inj = inj;
				CsaReset = csaResetTime;
				CsaInit = csaInitTime;

				// The parts add up to burstCycles, so the recalculated BurstCycles equals the
				// value just assigned.
				RecalculateTiming();

				return true;
			}

			return false;
		}

		public int FloorEdgeCount(int burstCycles, int csaReset)
		{
			// Returns the largest per-edge Inj that still leaves csaReset cycles of reset in the
			// burst, rounded down: (800 - (2 + 8 + 100 + 101)) / 2 = 294.5 gives 294.
			return (int)Math.Floor((double)(burstCycles - (Init + CsaInit + csaReset + AdcTotal)) / (double)NumEdges);
		}

		public int CeilingEdgeCount(int burstCycles)
		{
			// Smallest per-edge Inj that keeps the reset at or below its 513 maximum, rounded up:
			// (800 - (2 + 8 + 513 + 101)) / 2 = 88.
			int inj = (int)Math.Ceiling((double)(burstCycles - (Init + CsaInit + CsaResetRange.Max + AdcTotal)) / (double)NumEdges);

			// A short burst can make the quotient zero or negative; such results are raised to
			// InjRange.Min, which is 1.
			if (inj < InjRange.Min)
			{
				inj = InjRange.Min;
			}

			return inj;
		}

		/// <summary>
		/// Times are in microseconds, through the default multiplier of SecondsToCycles. Init and
		/// the ADC timing are fixed, giving 101 ADC cycles, and CsaInit is fixed at 8.
		/// </summary>
		public bool TryConfigure(int numBursts, int numEdges, SignalFilterType filterType, float injTime, float burstTime, float sampleTime)
		{
			int init = 2;
			int adcClockDelay = 2;
			int adcClockLow = 8;
			int adcClockHigh = 1;
			int adcClockNumber = 11;
			int adcClockDuration = adcClockDelay + (adcClockHigh + adcClockLow) * adcClockNumber;
			int injDuration = SecondsToCycles(injTime);
			int burstDuration = SecondsToCycles(burstTime);
			int sampleDuration = SecondsToCycles(sampleTime);

			// -----
			// Fixed values set by this function.
			int notAvailableToCdoeDelay = 8;
			// -----

			int csaResetTime = burstDuration - (init + adcClockDuration + notAvailableToCdoeDelay + injDuration * numEdges);

			// Example: a 20 µs burst is 320 cycles and a 2.5 µs injection is 40 cycles, so with 2
			// edges the reset is 320 - (2 + 101 + 8 + 80) = 129, inside 2 to 513. A 1 µs sample is
			// 16 cycles, giving CDOEDelay 40 - 16 + 1 = 25.
			int cdoeDelay = injDuration - sampleDuration + 1;

			// If all the values of timings are valid
			if (   CsaResetRange.Contains(csaResetTime)
				&& cdoeDelay >= 1)
			{
				// Set the usable values from the previously fixed ones.
				Init = init;
				// Nothing is assigned unless both checks pass, so when the method returns false
				// the object is unchanged.
				ADCClockDelay = adcClockDelay;
				ADCClockLow = adcClockLow;
				ADCClockHigh = adcClockHigh;
				ADCClockNumber = adcClockNumber;
				CsaInit = notAvailableToCdoeDelay;
				CsaReset = csaResetTime;
				Inj = injDuration;
				NumBursts = numBursts;
				NumEdges = numEdges;
				// filterType must be LowPass, BandPass or HighPass; the setter throws for any
				// other value.
				FilterType = filterType;
				CDOEDelay = cdoeDelay;

				// And resolve all the dependent values.
				RecalculateTiming();

				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion
		#endregion

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			// Prints 16 for the default clock; BurstPolarity is printed in hex through the X
			// format.
			sb.AppendFormat("MSTCON Clock = {0}MHz", ClockHz / 1e6);
			sb.AppendLine();
			sb.AppendFormat("#Bursts = {0}, #Edges = {1}, {2}, Burst polarity=0x{3:X}", NumBursts, NumEdges, EnumExtensions.GetDescription(FilterType), BurstPolarity);
			sb.AppendLine();
			sb.AppendLine("ADC Timing (Cycles):");
			sb.AppendFormat("  Delay = {0}, High = {1}, Low = {2}, Clocks = {3}", ADCClockDelay, ADCClockHigh, ADCClockLow, ADCClockNumber);
			sb.AppendLine();
			sb.AppendLine("Burst/Edge/Line Timing (Cycles):");
			sb.AppendFormat("  Init = {0}, CsaInit = {1}, CsaReset = {2}, CdOeDelay = {3}, Inj = {4}", Init, CsaInit, CsaReset, CDOEDelay, Inj);
			sb.AppendLine();
			sb.AppendFormat("  Burst = {0}", BurstCycles);
			sb.AppendLine();
			sb.AppendFormat("  Line = {0}", LineCycles);
			sb.AppendLine();
			sb.AppendFormat("  ScanEndWait = {0}", ScanEndWait);
			sb.AppendLine();

			return sb.ToString();
		}

		/// <summary>
		/// Verify that the values of the properties are within their legal limits.
		/// </summary>
		/// <returns>True if within limits; false otherwise.</returns>
		public bool IsValid()
		{
			// NumBursts 1 to 8 and NumEdges 1, 2 or 4 are the combinations
			// FrontendSettings.FindPattern accepts. Band-pass also needs 4 or 8 bursts, and
			// HighPass fails the filter check.
			if (NumBursts < 1 || NumBursts > 8)
			{
				return false;
			}
			if (NumEdges != 1 && NumEdges != 2 && NumEdges != 4)
			{
				return false;
			}

			if (FilterType != SignalFilterType.LowPass && FilterType != SignalFilterType.BandPass)
			{
				return false;
			}
			if (FilterType == SignalFilterType.BandPass)
			{
				if (NumBursts != 4 && NumBursts != 8)
				{
					return false;
				}
			}

			if (Init < 1 || Init > 64)
			{
				return false;
			}
			// ADCClockDelay 1 to 32 and ADCClockLow/ADCClockHigh 1 to 16 are the ranges of their
			// 5-bit and 4-bit fields plus 1.
			if (ADCClockDelay < 1 || ADCClockDelay > 32)
			{
				return false;
			}
			if (ADCClockLow < 1 || ADCClockLow > 16)
			{
				return false;
			}
			if (ADCClockHigh < 1 || ADCClockHigh > 16)
			{
				return false;
			}
			// ADCClockNumber must be exactly 11, the value TryConfigure sets.
			if (ADCClockNumber != 11)
			{
				return false;
			}
			if (!CsaResetRange.Contains(CsaReset))
			{
				return false;
			}
			if (!CsaInitRange.Contains(CsaInit))
			{
				return false;
			}
			if (!CdoeDelayRange.Contains(CDOEDelay))
			{
				return false;
			}
			if (!InjRange.Contains(Inj))
			{
				return false;
			}
			// 16777216 is 2^24, so the stored value ScanEndWait - 1 fits in 24 bits.
			if (ScanEndWait < 1 || ScanEndWait > 16777216)
			{
				return false;
			}

			// These checks fail when a parameter was changed through a setter without a following
			// call to RecalculateTiming.
			if (AdcTotal != ADCClockDelay + (ADCClockHigh + ADCClockLow) * ADCClockNumber)
			{
				return false;
			}
			if (CsaResetEnd != AdcTotal + CsaReset)
			{
				return false;
			}
			if (CsaInitWindow != CsaInit)
			{
				return false;
			}
			if (InjWindow != Inj - CDOEDelay)
			{
				return false;
			}
			// Burst Duration
			if (BurstCycles != Init + CsaResetEnd + CsaInitWindow + Inj * NumEdges)
			{
				return false;
			}
			// Line Duration
			if (LineCycles != BurstCycles * NumBursts)
			{
				return false;
			}

			// All values were within their limits.
			return true;
		}

		#endregion

		#region Structures

		// Parameter Value Checkers
		public struct IntRange
		{
			public int Min;
			public int Max;
			/// <summary>
			/// Both bounds are inclusive. Omitted bounds default to the full int range, so Contains
			/// then accepts every value.
			/// </summary>
			public IntRange(
				int min = Int32.MinValue,		// Check for minimum value
				int max = Int32.MaxValue		// Check for maximum value
				)
			{
				this.Min = min;
				this.Max = max;
			}

			public bool Contains(int value)
			{
				// For example, CsaResetRange contains 2 and 513 but not 1 or 514.
				return !(value < Min || value > Max);
			}
		}

		#endregion
	}
	#endregion
}
