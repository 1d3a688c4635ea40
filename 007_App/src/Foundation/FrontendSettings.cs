/*
 * Holds one set of touch front-end settings: four analog values (CsaCfb, ShGain, CsaLpf, TCopGain)
 * plus an MstconConfig with the scan timing. An instance moves between a ConfigStore group named
 * "Set n" (LoadFromDevice, SaveToDevice), an InfoRecord (ApplyRecord, ToRecord) and copies (copy
 * constructor, Clone). The Timing object must exist before saving, validating, building a record
 * or configuring. Static tables list the allowed burst patterns and gain steps. FindPattern and
 * FindGainStep return the shared table instances, and the list builders hand those instances out
 * as object arrays for list displays.
 */
using System;
using System.Reflection;

using Capture;
using CheckFramework;
using Control;
using Hardware.Layouts;

namespace Foundation
{
	#region Class: FrontendSettings
	//------------
	// FrontendSettings
	//------------
	// This class encapsulates all the individual modal parameters in addition to 
	// the timing settings defined in MstconConfig.
	//
	internal class FrontendSettings
	{
		#region Predefined Values

		/// <summary>
		/// Low-pass patterns are ordered by burst count from 1 to 8, each with 4, 2 and 1 edges in
		/// that order. FindPattern relies on this order to read entry (bursts - 1) * 3 + edge slot,
		/// so reordering the table breaks every lookup.
		/// </summary>
		public static readonly BurstPattern[] standardPatterns = new BurstPattern[24]
		{
			new BurstPattern(1, 4, SignalFilterType.LowPass),
			new BurstPattern(1, 2, SignalFilterType.LowPass),
			new BurstPattern(1, 1, SignalFilterType.LowPass),
			new BurstPattern(2, 4, SignalFilterType.LowPass),
			new BurstPattern(2, 2, SignalFilterType.LowPass),
			new BurstPattern(2, 1, SignalFilterType.LowPass),
			new BurstPattern(3, 4, SignalFilterType.LowPass),
			new BurstPattern(3, 2, SignalFilterType.LowPass),
			new BurstPattern(3, 1, SignalFilterType.LowPass),
			new BurstPattern(4, 4, SignalFilterType.LowPass),
			new BurstPattern(4, 2, SignalFilterType.LowPass),
			new BurstPattern(4, 1, SignalFilterType.LowPass),
			new BurstPattern(5, 4, SignalFilterType.LowPass),
			new BurstPattern(5, 2, SignalFilterType.LowPass),
			new BurstPattern(5, 1, SignalFilterType.LowPass),
			new BurstPattern(6, 4, SignalFilterType.LowPass),
			new BurstPattern(6, 2, SignalFilterType.LowPass),
			new BurstPattern(6, 1, SignalFilterType.LowPass),
			new BurstPattern(7, 4, SignalFilterType.LowPass),
			new BurstPattern(7, 2, SignalFilterType.LowPass),
			new BurstPattern(7, 1, SignalFilterType.LowPass),
			new BurstPattern(8, 4, SignalFilterType.LowPass),
			new BurstPattern(8, 2, SignalFilterType.LowPass),
			new BurstPattern(8, 1, SignalFilterType.LowPass)
		};

		/// <summary>
		/// Band-pass patterns exist only for 4 and 8 bursts, in the same 4, 2, 1 edge order, so
		/// FindPattern indexes them as (bursts / 4 - 1) * 3 + edge slot.
		/// </summary>
		public static readonly BurstPattern[] filteredPatterns = new BurstPattern[6]
		{
			new BurstPattern(4, 4, SignalFilterType.BandPass),
			new BurstPattern(4, 2, SignalFilterType.BandPass),
			new BurstPattern(4, 1, SignalFilterType.BandPass),
			new BurstPattern(8, 4, SignalFilterType.BandPass),
			new BurstPattern(8, 2, SignalFilterType.BandPass),
			new BurstPattern(8, 1, SignalFilterType.BandPass)
		};

		/// <summary>
		/// Sorted by gain rather than by code: codes 0, 2, 4, 6 come first, then 1, 3, 5, 7. Each
		/// code is paired with the same gain that gainValues holds at that code's index.
		/// </summary>
		public static readonly GainStep[] gainTable = new GainStep[8]
		{
			new GainStep(0, 0.1875),
			new GainStep(2, 0.375),
			new GainStep(4, 0.5625),
			new GainStep(6, 0.75),
			new GainStep(1, 0.20625000000000002),
			new GainStep(3, 0.41250000000000003),
			new GainStep(5, 0.61875),
			new GainStep(7, 0.8250000000000001)
		};
		/// <summary>
		/// Indexed directly by code, so gainValues[code] equals the Gain of the gainTable entry
		/// with that Code. For example, code 2 gives 0.375 and code 1 gives 0.20625.
		/// </summary>
		public static readonly double[] gainValues = new double[8]
		{
			0.1875, 0.20625000000000002,
			0.375, 0.41250000000000003,
			0.5625, 0.61875,
			0.75, 0.8250000000000001
		};

		private static object[] boxedGainTable;

		/// <summary>
		/// Runs before any static member is used, so BoxedGainTable is always filled. It holds the
		/// same GainStep instances as gainTable, not copies.
		/// </summary>
		static FrontendSettings()
		{
			BoxedGainTable = Array.ConvertAll<GainStep, object>(gainTable, (x) => x);
		}

		public static BurstPattern FindPattern(int burstsPerLine, int edgesPerBurst, SignalFilterType burstPolarity)
		{
			if (burstPolarity == SignalFilterType.LowPass)
			{
				if (1 <= burstsPerLine && burstsPerLine <= 8)
				{
					if (edgesPerBurst == 1 || edgesPerBurst == 2 || edgesPerBurst == 4)
					{
						// Map the given values into the array.
						int index = burstsPerLine - 1;
						// Maps 4, 2 and 1 edges to slots 0, 1 and 2: (5 - 4) >> 1 = 0, (5 - 2) >>
						// 1 = 1, (5 - 1) >> 1 = 2. For 3 bursts and 2 edges the index is 2 * 3 + 1
						// = 7, which is the (3, 2) entry.
						int yIndex = (5 - edgesPerBurst) >> 1;

						return standardPatterns[
							(index * 3)	// Advance to proper starting index
							+ (yIndex)	// And edge interpolate
						];
					}
				}
			}
			else if (burstPolarity == SignalFilterType.BandPass)
			{
				// 4 bursts map to group 0 and 8 bursts to group 1. For example, 8 bursts with 1
				// edge gives 1 * 3 + 2 = 5, the last entry.
				if (burstsPerLine == 4 || burstsPerLine == 8)
				{
					if (edgesPerBurst == 1 || edgesPerBurst == 2 || edgesPerBurst == 4)
					{
						// Map the given values into the array.
						int index = burstsPerLine / 4 - 1;
						int yIndex = (5 - edgesPerBurst) >> 1;

						return filteredPatterns[
							(index * 3)	// Advance to proper starting index
							+ (yIndex)	// And edge interpolate
						];
					}
				}
			}

			// Every other combination returns null, including HighPass, 3 edges, or 5 band-pass
			// bursts, so callers must check the result.
			return null;
		}

		#region Gain Settings

		/// <summary>
		/// Linear search by Code. An unknown code falls back to the first entry (code 0, gain
		/// 0.1875) instead of returning null.
		/// </summary>
		public static GainStep FindGainStep(byte code)
		{
			foreach (GainStep step in gainTable)
			{
				if (step.Code == code)
				{
					return step;
				}
			}

			return gainTable[0];
		}

		public static double GainValue(byte code)
		{
			// Masks the code to its low three bits, so any byte maps into the table; code 10 reads
			// index 2 and gives 0.375.
			return gainValues[code & 7];
		}

		public static object[] BoxedGainTable
		{
			get { return boxedGainTable; }
			private set { boxedGainTable = value; }
		}

		#endregion

		#endregion

		#region Fields

		/// <summary>
		/// Each instance owns its own Timing: copies and clones get a separate MstconConfig. Timing
		/// is null after the private constructor until LoadFromDevice or ApplyRecord sets it.
		/// </summary>
		public MstconConfig Timing;

		private byte csaCfb;
		private byte shGain;
		private byte csaLpf;
		private UInt16 tCopGain;

		#endregion

		#region Properties

		[Obfuscation(Exclude = true)]
		public byte CsaCfb
		{
			get { return csaCfb; }
			set { csaCfb = value; }
		}
		[Obfuscation(Exclude = true)]
		public byte ShGain
		{
			get { return shGain; }
			set { shGain = value; }
		}
		[Obfuscation(Exclude = true)]
		public byte CsaLpf
		{
			get { return csaLpf; }
			set { csaLpf = value; }
		}
		[Obfuscation(Exclude = true)]
		public UInt16 TCopGain
		{
			get { return tCopGain; }
			set { tCopGain = value; }
		}

		#endregion

		#region Constructors

		private FrontendSettings()
		{
		}
		// Copy constructor
		public FrontendSettings(FrontendSettings src)
		{
			// The source must have a Timing object. The MstconConfig copy constructor reads that
			// object's fields and recomputes the derived timing for the copy.
			Timing = new MstconConfig(src.Timing);

			CsaCfb = src.CsaCfb;
			ShGain = src.ShGain;
			CsaLpf = src.CsaLpf;
			TCopGain = src.TCopGain;
		}
		private FrontendSettings NewDefault()
		{
			return new FrontendSettings();
		}
		// Clone
		public virtual FrontendSettings Clone()
		{
			NewDefault();
			// The clone gets its own copy of the Timing object, as the copy constructor does.
			FrontendSettings copy = (FrontendSettings)MemberwiseClone();
			// A null Timing stays null in the clone. The four front-end values arrive through
			// MemberwiseClone.
			if (Timing != null)
			{
				copy.Timing = new MstconConfig(Timing);
			}
			return copy;
		}

		public FrontendSettings(InfoRecord values)
		{
			// Timing is still null at this point, so ApplyRecord builds it from the record with
			// MstconConfig.FromRecord.
			this.ApplyRecord(values);
		}

		#endregion

		#region Value Conversions

		#region Public Methods

		public static FrontendSettings FromDevice(ConfigStore config, int i)
		{
			// The private constructor leaves every field at its default until LoadFromDevice fills
			// it.
			FrontendSettings mi = new FrontendSettings();

			mi.LoadFromDevice(config, i);

			return mi;
		}

		#region Common Usages

		/// <summary>
		/// Returns newly created BurstPattern objects, not table instances, so a reference
		/// comparison with FindPattern results will not match them.
		/// </summary>
		public static object[] DefaultPatterns()
		{
			return new object[]
			{
				new BurstPattern(4, 4, SignalFilterType.LowPass),
				new BurstPattern(4, 1, SignalFilterType.LowPass)
			};
		}
		/// <summary>
		/// With combined set to true, returns ten shared table entries: eight low-pass patterns
		/// with 2 to 6 bursts, then the 4-burst band-pass patterns with 4 and 2 edges. With false,
		/// returns all 30 table entries, the 24 low-pass ones first and the 6 band-pass ones after.
		/// </summary>
		public static object[] BuildPatternList(bool combined = true)
		{
			if (combined)
			{
				return new object[]
				{
					FindPattern(2, 4, SignalFilterType.LowPass),
					FindPattern(2, 2, SignalFilterType.LowPass),
					FindPattern(3, 4, SignalFilterType.LowPass),
					FindPattern(3, 2, SignalFilterType.LowPass),
					FindPattern(4, 4, SignalFilterType.LowPass),
					FindPattern(4, 2, SignalFilterType.LowPass),
					FindPattern(5, 2, SignalFilterType.LowPass),
					FindPattern(6, 2, SignalFilterType.LowPass),
					FindPattern(4, 4, SignalFilterType.BandPass),
					FindPattern(4, 2, SignalFilterType.BandPass)
				};
			}
			else
			{
				object[] f = Array.ConvertAll<BurstPattern, object>(
					standardPatterns, (x) => x);
				object[] a = Array.ConvertAll<BurstPattern, object>(
					filteredPatterns, (x) => x);

				object[] combo = new object[f.Length + a.Length];
				f.CopyTo(combo, 0);
				a.CopyTo(combo, f.Length);

				return combo;
			}
		}
		/// <summary>
		/// The same eight low-pass entries that lead the combined list of BuildPatternList, without
		/// the band-pass ones.
		/// </summary>
		public static object[] SupportedPatterns()
		{
			return new object[]
			{
				FindPattern(2, 4, SignalFilterType.LowPass),
				FindPattern(2, 2, SignalFilterType.LowPass),
				FindPattern(3, 4, SignalFilterType.LowPass),
				FindPattern(3, 2, SignalFilterType.LowPass),
				FindPattern(4, 4, SignalFilterType.LowPass),
				FindPattern(4, 2, SignalFilterType.LowPass),
				FindPattern(5, 2, SignalFilterType.LowPass),
				FindPattern(6, 2, SignalFilterType.LowPass),
			};
		}

		#endregion
		#endregion

		#region Device Methods

		public void LoadFromDevice(ConfigStore config, int n)
		{
			// The group should be set to Set#
			string g = "Set " + n.ToString();
			// For n = 2, both the timing registers and the values below are read from member group
			// "Set 2" of "Touch Frontend". Any existing Timing object is replaced, not updated.
			Timing = MstconConfig.FromDevice(config, g);
			ConfigNode cfb, gain, lpf, tGopGain;

			// CSA_CFB, SH_GAIN and CSA_LPF are used without a null check, so the group must
			// contain all three.
			cfb = config.GetMember("Touch Frontend", g, "CSA_CFB", true);
			{
				CsaCfb = (byte)cfb.AsTetra();
			}

			gain = config.GetMember("Touch Frontend", g, "SH_GAIN", true);
			{
				ShGain = (byte)gain.AsTetra();
			}

			lpf = config.GetMember("Touch Frontend", g, "CSA_LPF", true);
			{
				CsaLpf = (byte)lpf.AsTetra();
			}

			// This is an extension for some modes, not always present.
			{
				tGopGain = config.GetMember("Touch Frontend", g, "TCOP_GAIN", true);

				// When the TCOP_GAIN member is missing, TCopGain is set to 0.
				TCopGain = (tGopGain == null ?
					(UInt16)0
					: (UInt16)tGopGain.AsTetra()
					);
			}
		}
		public void SaveToDevice(ConfigStore config, int n)
		{
			// The group should be set to Set#
			string g = "Set " + n.ToString();
			// Timing must not be null. Its registers go to the same "Touch Frontend" / "Set n"
			// group that LoadFromDevice reads.
			Timing.SaveToRegisters(config, "Touch Frontend", g);

			config.GetMember("Touch Frontend", g, "CSA_CFB", true).AsLong(CsaCfb);
			config.GetMember("Touch Frontend", g, "SH_GAIN", true).AsLong(ShGain);
			config.GetMember("Touch Frontend", g, "CSA_LPF", true).AsLong(CsaLpf);

			// This is an extension for some modes, not always present.
			ConfigNode tGopGain = config.GetMember("Touch Frontend", g, "TCOP_GAIN", true);
			// TCOP_GAIN is written only when the group has that member; otherwise the TCopGain
			// value is not stored anywhere.
			if (tGopGain != null)
			{
				tGopGain.AsLong((long)TCopGain);
			}
		}

		public void ApplyRecord(InfoRecord values)
		{
			// An existing Timing object is updated in place, so anything else holding that
			// reference sees the new values.
			if (Timing == null)
			{
				Timing = MstconConfig.FromRecord(values);
			}
			else
			{
				Timing.ApplyRecord(values);
			}

			CsaCfb =  values.CsaCfb;
			ShGain = values.ShGain;
			CsaLpf = values.CsaLpf;
			TCopGain = values.TCopGain;
		}
		public InfoRecord ToRecord()
		{
			// Create an instance to fill
			InfoRecord values = default(InfoRecord);
	
			// Timing must not be null. It writes the packed register words into the record, then
			// the four front-end values are added; other record fields keep their default.
			Timing.SaveToRecord(ref values);
			values.CsaCfb = CsaCfb;
			values.ShGain = ShGain;
			values.CsaLpf = CsaLpf;
			values.TCopGain = TCopGain;

			return values;
		}

		/// <summary>
		/// Timing must not be null. The timing check runs first, then each front-end value is
		/// checked against its range: CsaCfb 0 to 63, ShGain 0 to 7 (the codes in gainTable),
		/// CsaLpf 0 to 127.
		/// </summary>
		public bool IsValid()
		{
			// Check to see if the timings are within the legal limits.
			if (!Timing.IsValid())
			{
				return false;
			}

			// Check the values of mode specific settings.
			if (CsaCfb < 0 || CsaCfb > 63)
			{
				return false;
			}
			if (ShGain < 0 || ShGain > 7)
			{
				return false;
			}
			if (CsaLpf < 0 || CsaLpf > 127)
			{
				return false;
			}

			// Reached only when Timing and all three checked values pass; TCopGain has no limit
			// check.
			return true;
		}

		/// <summary>
		/// Generates the timing settings from the given times.
		/// </summary>
		/// <returns>Whether generation was successful or not.</returns>
		public bool TryConfigure(int burstsPerLine, int edgesPerBurst, SignalFilterType burstPolarity, float injTime, float burstTime, float sampleTime)
		{
			// Only Timing changes; the front-end values are untouched. When the call returns
			// false, Timing keeps its previous values.
			return Timing.TryConfigure(burstsPerLine, edgesPerBurst, burstPolarity, 
				injTime, burstTime, sampleTime);
		}

		#endregion
		#endregion

	}
	#endregion

	#region Class: BurstPattern
	//--------------
	// BurstPattern
	//--------------
	// A class that encapsulates a single combined setting that can be used 
	// as a list element.
	internal class BurstPattern
	{
		// BurstsPerLine, Edges Per Burst
		public int Bursts;
		/// <summary>
		/// Together with Polarity, these fields carry the same three values that FindPattern takes
		/// as arguments.
		/// </summary>
		public int Edges;
		// Burst Polarity
		public SignalFilterType Polarity;

		// Constructor
		public BurstPattern
		(int burstsPerLine, int edgesPerBurst, SignalFilterType burstPolarity)
		{
			// Values are stored as given, with no range check.
			this.Bursts = burstsPerLine;
			this.Edges = edgesPerBurst;
			this.Polarity = burstPolarity;
		}

		// Convert to string mainly for display in lists.
		public override string ToString()
		{
			// Produces text such as "4-burst/2-edge/" followed by the description of Polarity.
			string typeString = EnumExtensions.GetDescription(Polarity);

			return string.Format(
				"{0}-burst/{1}-edge/{2}",
				Bursts, Edges, typeString);
		}
	}
	#endregion

	#region Class: GainStep
	//-----------------------
	// GainStep
	//-----------------------
	// A container for the setting value with its respective
	// gain value.
	internal class GainStep
	{
		/// <summary>
		/// The code ranges from 0 to 7 in gainTable; Gain is the value paired with that code.
		/// </summary>
		public byte Code;
		public double Gain;

		// Constructor
		public GainStep
		(byte value, double gain)
		{
			Code = value;
			this.Gain = gain;
		}
		/// <summary>
		/// For display: "[010] 0.375"
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The code is shown in binary padded to three digits, so code 2 becomes "010". PadLeft
			// never truncates, so codes above 7 print more than three digits.
			return string.Format(
				"[{0}] {1}", 
				Convert.ToString(Code, 2).PadLeft(3, '0'), 
				Gain);
		}
	}
	#endregion
}
