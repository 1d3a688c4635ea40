/*
 * Combines a ScanTiming with four gain values into one front-end parameter set. The set is read
 * and written either by name under "Touch Frontend" and "Set N", or as a D parameter set, with the
 * timing part delegated to ScanTiming's own register methods. Static tables list the allowed
 * burst, edge and filter combinations and the code-to-level pairs, and the lookups return the
 * shared table instances. IsValid calls ScanTiming.IsValid before checking the gain ranges.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using App.Merging;
using App.ParameterLinks;

namespace Diagnostics
{
	internal class FrontendConfig
	{
		/// <summary>
		/// Ordered by burst count 1 to 8, each with edges 4, 2 and 1, which is the order
		/// FindBurstSetting's index arithmetic depends on.
		/// </summary>
		public static readonly BurstEdgeSetting[] SingleEdgeSettings = new BurstEdgeSetting[24]
		{
			new BurstEdgeSetting(1, 4, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(1, 2, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(1, 1, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(2, 4, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(2, 2, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(2, 1, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(3, 4, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(3, 2, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(3, 1, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(4, 4, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(4, 2, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(4, 1, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(5, 4, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(5, 2, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(5, 1, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(6, 4, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(6, 2, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(6, 1, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(7, 4, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(7, 2, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(7, 1, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(8, 4, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(8, 2, DiagnosticFilter.LowPass),
			new BurstEdgeSetting(8, 1, DiagnosticFilter.LowPass)
		};

		/// <summary>
		/// Only 4 and 8 bursts, in the same edge order, indexed with bursts / 4 - 1.
		/// </summary>
		public static readonly BurstEdgeSetting[] MultiEdgeSettings = new BurstEdgeSetting[6]
		{
			new BurstEdgeSetting(4, 4, DiagnosticFilter.BandPass),
			new BurstEdgeSetting(4, 2, DiagnosticFilter.BandPass),
			new BurstEdgeSetting(4, 1, DiagnosticFilter.BandPass),
			new BurstEdgeSetting(8, 4, DiagnosticFilter.BandPass),
			new BurstEdgeSetting(8, 2, DiagnosticFilter.BandPass),
			new BurstEdgeSetting(8, 1, DiagnosticFilter.BandPass)
		};

		/// <summary>
		/// Codes appear in the order 0, 2, 4, 6, 1, 3, 5, 7; LevelValues holds the same levels
		/// sorted by code, so LevelValues[c] equals the level paired with code c here.
		/// </summary>
		public static readonly CodeLevel[] CodeLevels = new CodeLevel[8]
		{
			new CodeLevel(0, 0.1875),
			new CodeLevel(2, 0.375),
			new CodeLevel(4, 0.5625),
			new CodeLevel(6, 0.75),
			new CodeLevel(1, 0.20625000000000002),
			new CodeLevel(3, 0.41250000000000003),
			new CodeLevel(5, 0.61875),
			new CodeLevel(7, 0.8250000000000001)
		};

		public static readonly double[] LevelValues = new double[8]
		{
			0.1875, 0.20625000000000002, 0.375, 0.41250000000000003, 0.5625, 0.61875, 0.75, 0.8250000000000001
		};

		/// <summary>
		/// Clone and the copy constructor both give the copy its own instance.
		/// </summary>
		public ScanTiming timing;

		private byte csaCfb;

		private byte shGain;

		private byte csaLpf;

		private ushort tcopGain;

		/// <summary>
		/// Holds the same CodeLevel instances as CodeLevels, boxed as objects, and
		/// GetConvertedLevels hands out this one array rather than a copy.
		/// </summary>
		private static object[] convertedLevels = Array.ConvertAll<CodeLevel, object>(CodeLevels, (CodeLevel level) => level);

		[Obfuscation(Exclude = true)]
		public byte CsaCfb
		{
			get
			{
				return csaCfb;
			}
			set
			{
				csaCfb = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public byte ShGain
		{
			get
			{
				return shGain;
			}
			set
			{
				shGain = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public byte CsaLpf
		{
			get
			{
				return csaLpf;
			}
			set
			{
				csaLpf = value;
			}
		}

		[Obfuscation(Exclude = true)]
		public ushort TCopGain
		{
			get
			{
				return tcopGain;
			}
			set
			{
				tcopGain = value;
			}
		}

		/// <summary>
		/// Returns the shared table entry, or null for any combination outside the tables. Example:
		/// 3 bursts, 2 edges and filter value zero give i = 2 and j = (5 - 2) &gt;&gt; 1 = 1, so
		/// index 7, the (3, 2) entry.
		/// </summary>
		public static BurstEdgeSetting FindBurstSetting(int numbcurst, int edge, DiagnosticFilter pol)
		{
			if (pol == 0)
			{
				if (1 <= numbcurst && numbcurst <= 8 && (edge == 1 || edge == 2 || edge == 4))
				{
					int i = numbcurst - 1;
					int j = 5 - edge >> 1;
					return SingleEdgeSettings[i * 3 + j];
				}
			}
			else if (pol == DiagnosticFilter.BandPass && (numbcurst == 4 || numbcurst == 8) && (edge == 1 || edge == 2 || edge == 4))
			{
				int i = numbcurst / 4 - 1;
				int j = 5 - edge >> 1;
				return MultiEdgeSettings[i * 3 + j];
			}
			return null;
		}

		/// <summary>
		/// Falls back to the code 0 entry, so an unknown code such as 9 yields 0.1875 here, while
		/// LevelValue(9) masks to code 1 and yields 0.20625.
		/// </summary>
		public static CodeLevel FindLevel(byte code)
		{
			CodeLevel[] array = CodeLevels;
			foreach (CodeLevel cs in array)
			{
				if (cs.code == code)
				{
					return cs;
				}
			}
			return CodeLevels[0];
		}

		public static double LevelValue(byte code)
		{
			return LevelValues[code & 7];
		}

		private FrontendConfig()
		{
		}

		/// <summary>
		/// Deep-copies timing through ScanTiming's copy constructor, which also recalculates its
		/// derived values.
		/// </summary>
		public FrontendConfig(FrontendConfig from)
		{
			timing = new ScanTiming(from.timing);
			CsaCfb = from.CsaCfb;
			ShGain = from.ShGain;
			CsaLpf = from.CsaLpf;
			TCopGain = from.TCopGain;
		}

		private FrontendConfig CreateEmpty()
		{
			return new FrontendConfig();
		}

		public virtual FrontendConfig Clone()
		{
			CreateEmpty();
			FrontendConfig copy = (FrontendConfig)MemberwiseClone();
			copy.timing = timing?.Clone();
			return copy;
		}

		/// <summary>
		/// timing is still null here, so LoadFromRegisters builds a new ScanTiming.
		/// </summary>
		public FrontendConfig(D source)
		{
			LoadFromRegisters(source);
		}

		public static FrontendConfig CreateFromDevice(DeviceContext mpf, int id)
		{
			FrontendConfig t = new FrontendConfig();
			t.ReadFromDevice(mpf, id);
			return t;
		}

		/// <summary>
		/// Fresh instances, not reference-equal to the table entries FindBurstSetting returns.
		/// </summary>
		public static object[] DefaultBurstSettings()
		{
			return new object[2]
			{
				new BurstEdgeSetting(4, 4, DiagnosticFilter.LowPass),
				new BurstEdgeSetting(4, 1, DiagnosticFilter.LowPass)
			};
		}

		[SpecialName]
		public static object[] GetConvertedLevels()
		{
			return convertedLevels;
		}

		[SpecialName]
		private static void SetConvertedLevels(object[] value)
		{
			convertedLevels = value;
		}

		/// <summary>
		/// With false, returns all 30 table entries, single-edge table first.
		/// </summary>
		public static object[] GetSettingsList(bool preferredOnly = true)
		{
			if (preferredOnly)
			{
				return new object[10]
				{
					FindBurstSetting(2, 4, DiagnosticFilter.LowPass),
					FindBurstSetting(2, 2, DiagnosticFilter.LowPass),
					FindBurstSetting(3, 4, DiagnosticFilter.LowPass),
					FindBurstSetting(3, 2, DiagnosticFilter.LowPass),
					FindBurstSetting(4, 4, DiagnosticFilter.LowPass),
					FindBurstSetting(4, 2, DiagnosticFilter.LowPass),
					FindBurstSetting(5, 2, DiagnosticFilter.LowPass),
					FindBurstSetting(6, 2, DiagnosticFilter.LowPass),
					FindBurstSetting(4, 4, DiagnosticFilter.BandPass),
					FindBurstSetting(4, 2, DiagnosticFilter.BandPass)
				};
			}
			object[] array = Array.ConvertAll<BurstEdgeSetting, object>(SingleEdgeSettings, (BurstEdgeSetting setting) => setting);
			object[] array2 = Array.ConvertAll<BurstEdgeSetting, object>(MultiEdgeSettings, (BurstEdgeSetting setting) => setting);
			object[] array3 = new object[array.Length + array2.Length];
			array.CopyTo(array3, 0);
			array2.CopyTo(array3, array.Length);
			return array3;
		}

		public static object[] GetSingleEdgeSettings()
		{
			return new object[8]
			{
				FindBurstSetting(2, 4, DiagnosticFilter.LowPass),
				FindBurstSetting(2, 2, DiagnosticFilter.LowPass),
				FindBurstSetting(3, 4, DiagnosticFilter.LowPass),
				FindBurstSetting(3, 2, DiagnosticFilter.LowPass),
				FindBurstSetting(4, 4, DiagnosticFilter.LowPass),
				FindBurstSetting(4, 2, DiagnosticFilter.LowPass),
				FindBurstSetting(5, 2, DiagnosticFilter.LowPass),
				FindBurstSetting(6, 2, DiagnosticFilter.LowPass)
			};
		}

		/// <summary>
		/// Replaces timing with a new instance read from the "Set N" record, for example "Set 3"
		/// for id 3. Only TCOP_GAIN tolerates a null slot, which reads as 0.
		/// </summary>
		public void ReadFromDevice(DeviceContext mpf, int id)
		{
			string record = "Set " + id;
			timing = ScanTiming.CreateFromDevice(mpf, record);
			ValueSlot slot = mpf.a("Touch Frontend", record, "CSA_CFB", true);
			CsaCfb = (byte)slot.b();
			slot = mpf.a("Touch Frontend", record, "SH_GAIN", true);
			ShGain = (byte)slot.b();
			slot = mpf.a("Touch Frontend", record, "CSA_LPF", true);
			CsaLpf = (byte)slot.b();
			slot = mpf.a("Touch Frontend", record, "TCOP_GAIN", true);
			TCopGain = (ushort)(slot?.b() ?? 0);
		}

		/// <summary>
		/// Writes the timing words first, then the gains; TCOP_GAIN is skipped when its slot is
		/// null.
		/// </summary>
		public void WriteToDevice(DeviceContext mpf, int id)
		{
			string record = "Set " + id;
			timing.WriteToDevice(mpf, "Touch Frontend", record);
			mpf.a("Touch Frontend", record, "CSA_CFB", true).A(CsaCfb);
			mpf.a("Touch Frontend", record, "SH_GAIN", true).A(ShGain);
			mpf.a("Touch Frontend", record, "CSA_LPF", true).A(CsaLpf);
			mpf.a("Touch Frontend", record, "TCOP_GAIN", true)?.A(TCopGain);
		}

		/// <summary>
		/// Reuses an existing timing object, so other holders of that reference see the new values.
		/// </summary>
		public void LoadFromRegisters(D source)
		{
			if (timing == null)
			{
				timing = ScanTiming.CreateFromRegisters(source);
			}
			else
			{
				timing.LoadRegisters(source);
			}
			CsaCfb = source.drt;
			ShGain = source.drs;
			CsaLpf = source.dru;
			TCopGain = source.drw;
		}

		/// <summary>
		/// Starts from default(D), so any field that neither StoreRegisters nor the lines below set
		/// keeps its default.
		/// </summary>
		public D ToRegisters()
		{
			D result = default(D);
			timing.StoreRegisters(ref result);
			result.drt = CsaCfb;
			result.drs = ShGain;
			result.dru = CsaLpf;
			result.drw = TCopGain;
			return result;
		}

		public bool IsValid()
		{
			if (!timing.IsValid())
			{
				return false;
			}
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
			return true;
		}

		/// <summary>
		/// Changes only the timing; the gain values stay as they are.
		/// </summary>
		public bool TryConfigure(int bursts, int edges, DiagnosticFilter filt, float max, float @base, float min)
		{
			return timing.TryConfigure(bursts, edges, filt, max, @base, min);
		}
	}
}
