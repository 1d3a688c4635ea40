/*
 * Combines one BurstConfig with four front-end gain values into the settings of one numbered set.
 * It also keeps static tables of the supported burst, edge and filter combinations and of the
 * hopping codes with their weights. Loading and saving go through a set's "Set N" entries in the
 * Touch Frontend section or through a DeviceSnapshot; the waveform part is handed to BurstConfig
 * and the gains are handled here. The static constructor fills every table before any static
 * member is used. The public burstConfig field must be non-null before saving, exporting,
 * validating or configuring.
 */
using System;
using System.Reflection;
using App.Merging;
using App.ParameterLinks;
using DeviceAccess;

namespace DeltaTest.Controls {
	/// <summary>
	/// Class that describes the waveform and front-end settings of a configuration set.
	/// </summary>
	/// <remarks>
	/// The description has members that match the register values with
	/// methods to read and write them from the configuration and from
	/// device register snapshots.
	/// </remarks>
	internal class AcquisitionConfig {
		/// <summary>
		/// The 24 supported single frequency settings.
		/// </summary>
		public static readonly EdgeFilterMode[] StandardSettings;
		/// <summary>
		/// The 6 supported dual frequency settings.
		/// </summary>
		public static readonly EdgeFilterMode[] AlternateSettings;
		/// <summary>
		/// Tables hold three entries per burst count in edge order 4, 2, 1, so column (5 -
		/// edgeCount) &gt;&gt; 1 maps 4 to 0, 2 to 1 and 1 to 2; (3, 2, a) gives row 2, column 1,
		/// index 7. The dual rows are 4 and 8 bursts, so burstCount / 4 - 1 gives rows 0 and 1.
		/// Unsupported combinations return null, and returned objects are the table entries
		/// themselves.
		/// </summary>
		public static EdgeFilterMode FindSetting(int burstCount, int edgeCount, PacketFilter filter) {
			// #Burst = 1 to 8 for single frequency, 4 or 8 for dual frequency
			int row, column;
			if (filter==PacketFilter.LowPass) {
				if ((burstCount>=1 && burstCount<=8 ) && 
				(edgeCount==1 || edgeCount==2 || edgeCount==4)) {
					row = (burstCount-1);
					column = ((5-edgeCount)>>1);
					return StandardSettings[row*3+column];
				}
			} else if (filter==PacketFilter.BandPass) {
				if ((burstCount==4 || burstCount==8 ) && 
				(edgeCount==1 || edgeCount==2 || edgeCount==4)) {
					row = (burstCount/4-1);
					column = ((5-edgeCount)>>1);
					return AlternateSettings[row*3+column];
				}
			}
			return null;
		}
		/// <summary>
		/// The 8 supported codes with their weights.
		/// </summary>
		public static readonly LevelCode[] HoppingCodes;
		/// <summary>
		/// The weights indexed by the low three bits of a code.
		/// </summary>
		public static readonly double[] GainTable;
		/// <summary>
		/// Returns the entry for the specified code, or the first entry if there is none.
		/// </summary>
		public static LevelCode FindCode(byte code) {
			// Linear search; an unknown code such as 0x09 returns the 0x00 entry rather than null.
			foreach (LevelCode entry in HoppingCodes) {
				if (entry.Code == code)
					return entry;
			}
			return HoppingCodes[0];
		}
		public static double GainFor(byte code) {
			// Masks to the low three bits, so 0x0D reads index 5, 9.9/16. The table is indexed by
			// code, so GainTable[c] equals FindCode(c).Weight for codes 0 to 7.
			return GainTable[code & 7];
		}
		/// <summary>
		/// The codes as an object array.
		/// </summary>
		private static object[] cachedCodes;
		/// <summary>
		/// Holds the same LevelCode instances as HoppingCodes, in the same order, typed as object.
		/// </summary>
		public static object[] GetCachedCodes() {
			return cachedCodes;
		}
		private static void SetCachedCodes(object[] codes) {
			cachedCodes = codes;
		}
		/// <summary>
		/// Static constructor used to initialize static values.
		/// </summary>
		static AcquisitionConfig() {
			// Each burst count from 1 to 8 lists edge counts 4, 2, 1 in that order; FindSetting's
			// row and column arithmetic depends on this layout.
			StandardSettings = new EdgeFilterMode[] {
				new EdgeFilterMode(1,4,PacketFilter.LowPass), new EdgeFilterMode(1,2,PacketFilter.LowPass),new EdgeFilterMode(1,1,PacketFilter.LowPass),
				new EdgeFilterMode(2,4,PacketFilter.LowPass), new EdgeFilterMode(2,2,PacketFilter.LowPass), new EdgeFilterMode(2,1,PacketFilter.LowPass), 
				new EdgeFilterMode(3,4,PacketFilter.LowPass), new EdgeFilterMode(3,2,PacketFilter.LowPass), new EdgeFilterMode(3,1,PacketFilter.LowPass),
				new EdgeFilterMode(4,4,PacketFilter.LowPass), new EdgeFilterMode(4,2,PacketFilter.LowPass), new EdgeFilterMode(4,1,PacketFilter.LowPass),
				new EdgeFilterMode(5,4,PacketFilter.LowPass), new EdgeFilterMode(5,2,PacketFilter.LowPass), new EdgeFilterMode(5,1,PacketFilter.LowPass),
				new EdgeFilterMode(6,4,PacketFilter.LowPass), new EdgeFilterMode(6,2,PacketFilter.LowPass), new EdgeFilterMode(6,1,PacketFilter.LowPass),
				new EdgeFilterMode(7,4,PacketFilter.LowPass), new EdgeFilterMode(7,2,PacketFilter.LowPass), new EdgeFilterMode(7,1,PacketFilter.LowPass),
				new EdgeFilterMode(8,4,PacketFilter.LowPass), new EdgeFilterMode(8,2,PacketFilter.LowPass), new EdgeFilterMode(8,1,PacketFilter.LowPass)
			};
			AlternateSettings = new EdgeFilterMode[] {
				new EdgeFilterMode(4,4,PacketFilter.BandPass), new EdgeFilterMode(4,2,PacketFilter.BandPass),new EdgeFilterMode(4,1,PacketFilter.BandPass),
				new EdgeFilterMode(8,4,PacketFilter.BandPass), new EdgeFilterMode(8,2,PacketFilter.BandPass), new EdgeFilterMode(8,1,PacketFilter.BandPass)
			};
			// Even codes come first, then odd ones; each odd code's weight is 1.1 times the weight
			// of the code one below it.
			HoppingCodes = new LevelCode[] {
				new LevelCode(0x00, 3.0/16.0),
				new LevelCode(0x02, 6.0/16.0),
				new LevelCode(0x04, 9.0/16.0),
				new LevelCode(0x06, 12/16.0),
				new LevelCode(0x01, 3 * 1.1/16.0),
				new LevelCode(0x03, 6 * 1.1/16.0),
				new LevelCode(0x05, 9.9/16.0),
				new LevelCode(0x07, 12 * 1.1/16.0)
			};
			GainTable = new double[] {
				3.0/16.0, 3 * 1.1/16.0, 6.0/16.0, 6 * 1.1/16.0,
				9.0/16.0, 9.9/16.0, 12/16.0, 12 * 1.1/16.0
			};
			// Built last because it reads HoppingCodes.
			SetCachedCodes(Array.ConvertAll<LevelCode, object>(HoppingCodes, v => (object)v));
		}
		/// <summary>
		/// Null after the private constructor until a load runs, and LoadFromStore replaces it with
		/// a new object.
		/// </summary>
		public BurstConfig burstConfig;
		/// <summary>
		/// IsValid checks CsaCfb from 0 to 63, ShGain from 0 to 7 and CsaLpf from 0 to 31; TCopGain
		/// is not range-checked.
		/// </summary>
		private byte csaCfb;
		private byte shGain;
		private byte csaLpf;
		private ushort tcopGain;
		[Obfuscation(Exclude=true)]
		public byte CsaCfb {get {return csaCfb; } set {csaCfb = value;}}
		[Obfuscation(Exclude=true)]
		public byte ShGain {get {return shGain; } set {shGain = value;}}
		[Obfuscation(Exclude=true)]
		public byte CsaLpf {get {return csaLpf; } set {csaLpf = value;}}
		[Obfuscation(Exclude=true)]
		public ushort TCopGain {get {return tcopGain; } set {tcopGain = value;}}
		private AcquisitionConfig() {
		}
		/// <summary>
		/// Creates a copy of the specified configuration.
		/// </summary>
		/// <param name="source">
		/// A configuration to copy.
		/// </param>
		public AcquisitionConfig(AcquisitionConfig source) {
			// Builds a new BurstConfig, so changing the copy's waveform leaves the source
			// untouched, as with Clone.
			burstConfig = new BurstConfig(source.burstConfig);
			CsaCfb = source.CsaCfb;
			ShGain = source.ShGain;
			CsaLpf = source.CsaLpf;
			TCopGain = source.TCopGain;
		}
		/// <summary>
		/// Create an empty configuration.
		/// </summary>
		private AcquisitionConfig CreateEmpty() {
			return new AcquisitionConfig();
		}
		/// <summary>
		/// Create a clone of the configuration.
		/// </summary>
		public virtual AcquisitionConfig Clone() {
			this.CreateEmpty();
			// The clone gets its own BurstConfig, so a waveform change through either object
			// does not show in the other.
			AcquisitionConfig copy = (AcquisitionConfig)MemberwiseClone();
			copy.burstConfig = burstConfig?.CloneSettings();
			return copy;
		}
		/// <summary>
		/// Create a configuration from a device register snapshot.
		/// </summary>
		/// <param name="snapshot">
		/// The register snapshot containing the waveform parameters for
		/// a specified set.
		/// </param>
		public AcquisitionConfig(DeviceSnapshot snapshot) {
			// burstConfig is still null here, so LoadRegisters builds it with
			// BurstConfig.FromRegisters.
			LoadRegisters(snapshot);
		}
		/// <summary>
		/// Create a configuration from a set in the configuration store.
		/// </summary>
		/// <param name="store">
		/// The configuration store.
		/// </param>
		/// <param name="setIndex">
		/// The index of the set.
		/// </param>
		public static AcquisitionConfig FromStore(DeviceContext store, int setIndex) {
			AcquisitionConfig config = new AcquisitionConfig();
			config.LoadFromStore(store, setIndex);
			return config;
		}
		/// <summary>
		/// Builds new instances instead of returning table entries.
		/// </summary>
		public static object[] SampleSettings() {
			return new object[] {
				new EdgeFilterMode(4,4,PacketFilter.LowPass), new EdgeFilterMode(4,1,PacketFilter.LowPass)
			};
		}
		/// <summary>
		/// The recommended list is DefaultSettings' eight single entries plus dual (4, 4) and (4,
		/// 2); otherwise it is all 24 single entries followed by the 6 dual ones, 30 in all.
		/// </summary>
		public static object[] BuildSettingList(bool recommended = true) {
			if (recommended)
				return new object[] {
				FindSetting(2,4,PacketFilter.LowPass), FindSetting(2,2,PacketFilter.LowPass),FindSetting(3,4,PacketFilter.LowPass),FindSetting(3,2,PacketFilter.LowPass),
				FindSetting(4,4,PacketFilter.LowPass), FindSetting(4,2,PacketFilter.LowPass),FindSetting(5,2,PacketFilter.LowPass),FindSetting(6,2,PacketFilter.LowPass),
				FindSetting(4,4,PacketFilter.BandPass), FindSetting(4,2,PacketFilter.BandPass)
			};
			else {
				object[] standard = Array.ConvertAll<EdgeFilterMode, object>(StandardSettings, v => (object)v);
				object[] alternate = Array.ConvertAll<EdgeFilterMode, object>(AlternateSettings, v => (object)v);
				object[] all = new object[standard.Length+alternate.Length];
				standard.CopyTo(all, 0);
				alternate.CopyTo(all, standard.Length);
				return all;
			}
		}
		public static object[] DefaultSettings() {
			return new object[] {
				FindSetting(2,4,PacketFilter.LowPass), FindSetting(2,2,PacketFilter.LowPass),FindSetting(3,4,PacketFilter.LowPass),FindSetting(3,2,PacketFilter.LowPass),
				FindSetting(4,4,PacketFilter.LowPass), FindSetting(4,2,PacketFilter.LowPass),FindSetting(5,2,PacketFilter.LowPass),FindSetting(6,2,PacketFilter.LowPass),
			};
		}
		/// <summary>
		/// Sets the members of the current object from the INI file configuration.
		/// </summary>
		public void LoadFromStore(DeviceContext store, int setIndex) {
			// Index 0 reads the entries under "Set 0".
			string set = "Set " + setIndex.ToString();
			// Replaces burstConfig with a new object, so other references to the old one do not
			// see the loaded values; LoadRegisters updates it in place instead.
			burstConfig = BurstConfig.FromConfigStore(store, set);
			//
			ValueSlot entry;
			entry = store.a("Touch Frontend", set, "CSA_CFB", true);
			CsaCfb = (byte)entry.b();
			entry = store.a("Touch Frontend", set, "SH_GAIN", true);
			ShGain = (byte)entry.b();
			entry = store.a("Touch Frontend", set, "CSA_LPF", true);
			CsaLpf = (byte)entry.b();
			entry = store.a("Touch Frontend", set, "TCOP_GAIN", true);
			// Only this entry may be missing: a null entry gives 0, while the other three are used
			// without a null check.
			TCopGain = (ushort)(entry?.b() ?? 0);
		}
		/// <summary>
		/// Writes the members of this object to the configuration.
		/// </summary>
		/// <param name="store">
		/// A configuration object with update entries for this object.
		/// </param>
		/// <param name="setIndex">
		/// The index of the set in the configuration.
		/// </param>
		public void SaveToStore(DeviceContext store, int setIndex) {
			string set = "Set " + setIndex.ToString();
			burstConfig.SaveConfig(store, "Touch Frontend", set);
			//
			store.a("Touch Frontend", set, "CSA_CFB", true).A((long)CsaCfb);
			store.a("Touch Frontend", set, "SH_GAIN", true).A((long)ShGain);
			store.a("Touch Frontend", set, "CSA_LPF", true).A((long)CsaLpf);
			// Written only when the entry exists, matching the null that loading allows.
			store.a("Touch Frontend", set, "TCOP_GAIN", true)?.A((long)TCopGain);
		}
		/// <summary>
		/// Loads the configuration from a device register snapshot.
		/// </summary>
		/// <param name="snapshot">
		/// The register snapshot containing the waveform parameters for
		/// a specified configuration set.
		/// </param>
		public void LoadRegisters(DeviceSnapshot snapshot) {
			// Load the MSTCON/ADC parameters for the class
			if (burstConfig==null) {
				burstConfig = BurstConfig.FromRegisters(snapshot);
			} else {
				// Updating in place keeps every existing reference to this BurstConfig current.
				burstConfig.LoadRegisters(snapshot);
			}
			// Front-end gains
			CsaCfb = snapshot.erb;
			ShGain = snapshot.era;
			CsaLpf = snapshot.erc;
			TCopGain = snapshot.erd;
		}
		/// <summary>
		/// Returns a device register snapshot for this configuration.
		/// </summary>
		public DeviceSnapshot ToRegisters() {
			// Starts from a new snapshot, so fields set neither by BurstConfig nor by this method
			// keep their defaults.
			DeviceSnapshot registers;
			registers = new DeviceSnapshot();
			// Get the MSTCON register values.
			burstConfig.ExportRegisters(ref registers);
			// Get ADC-related items
			registers.erb= CsaCfb;
			// Uses the same mapping LoadRegisters reads: erb, era, erc and erd hold CsaCfb,
			// ShGain, CsaLpf and TCopGain.
			registers.era = ShGain;
			registers.erc = CsaLpf;
			registers.erd = TCopGain;
			return registers;
		}
		public bool IsValid() {
			if (!burstConfig.IsValid())
				return false;
			if (CsaCfb < 0 || CsaCfb > 63)
				return false;
			if (ShGain < 0 || ShGain > 7)
				return false;
			if (CsaLpf < 0 || CsaLpf > 31)
				return false;
			return true;
		}
		public bool TryConfigure(int burstCount, int edgeCount, PacketFilter filter, float injTime, float burstTime, float outputTime) {
			// Changes only the waveform; the gains stay as they are, and a false result leaves
			// everything unchanged.
			return burstConfig.TryConfigure(burstCount, edgeCount, filter, injTime, burstTime, outputTime);
		}
	}
}
