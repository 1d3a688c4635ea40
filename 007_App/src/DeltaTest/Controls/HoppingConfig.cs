/*
 * Loads and saves the hopping settings: the number of sets in use and MAX_HOPPING_SETS
 * AcquisitionConfig sets. Each set is read from and written to its own "Set N" entries in the
 * Touch Frontend section. ReadHopping must run before WriteHopping, because the public constructor
 * leaves the array null.
 */
using System;
using App.Merging;
using App.ParameterLinks;

namespace DeltaTest.Controls {
	/// <summary>
	/// Class that describes up to 8 different
	/// dynamic configurations.
	/// </summary>
	internal class HoppingConfig {
		/// <summary>
		/// Array of configured waveforms that can be used in dynamic operation.
		/// </summary>
		private AcquisitionConfig[] sets;
		/// <summary>
		/// Number of hopping sets in use (HOPPING_NUM).
		/// </summary>
		private int hoppingNum = 1;
		/// <summary>
		/// Number of hopping sets stored (MAX_HOPPING_SETS).
		/// </summary>
		private int maxHoppingSets = 4;
		public AcquisitionConfig[] GetSets() {
			return sets;
		}
		private void SetSets(AcquisitionConfig[] value) {
			sets = value;
		}
		public int GetHoppingNum() {
			return hoppingNum;
		}
		public void SetHoppingNum(int value) {
			hoppingNum = value;
		}
		public int GetMaxHoppingSets() {
			return maxHoppingSets;
		}
		private void SetMaxHoppingSets(int value) {
			maxHoppingSets = value;
		}
		/// <summary>
		/// Gets the hopping configuration from the INI file configuration.
		/// </summary>
		public static HoppingConfig LoadFromStore(DeviceContext store) {
			HoppingConfig config = new HoppingConfig();
			config.ReadHopping(store);
			return config;
		}
		/// <summary>
		/// Sets the members of the current object from the INI file configuration.
		/// </summary>
		protected void ReadHopping(DeviceContext store) {
			ValueSlot entry;
			entry = store.a("Touch Frontend", "Hopping", "MAX_HOPPING_SETS", true);
			// A missing MAX_HOPPING_SETS entry falls back to 4, while a missing HOPPING_NUM keeps
			// its current value.
			SetMaxHoppingSets((int)(entry?.b() ?? 4));
			entry = store.a("Touch Frontend", "Hopping", "HOPPING_NUM", true);
			SetHoppingNum((int)(entry?.b() ?? GetHoppingNum()));
			// The array length follows the stored count, and HOPPING_NUM is not checked against
			// it.
			SetSets(new AcquisitionConfig[GetMaxHoppingSets()]);

			// Index i reads "Set i", so sets 0 to 3 are read by default.
			for (int index = 0; index < GetMaxHoppingSets(); index++) {
				GetSets()[index] = AcquisitionConfig.FromStore(store, index);
			}
		}
		/// <summary>
		/// Writes the members of this object to the configuration.
		/// </summary>
		/// <param name="store">
		/// A configuration object with update entries for this object.
		/// </param>
		public void WriteHopping(DeviceContext store) {
			// MAX_HOPPING_SETS is read by ReadHopping but not written here, so saving keeps
			// whatever count the store already holds.
			store.a("Touch Frontend", "Hopping", "HOPPING_NUM", true).A((long)GetHoppingNum());
			for (int index = 0; index < GetMaxHoppingSets(); index++) {
				GetSets()[index].SaveToStore(store, index);
			}
		}
		public HoppingConfig() {
		}
	}
}
