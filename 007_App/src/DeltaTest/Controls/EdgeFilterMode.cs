/*
 * Holds one burst count, edge count and filter choice, the element type of AcquisitionConfig's
 * setting tables and lists.
 */
namespace DeltaTest.Controls {
	/// <summary>
	/// Class that describes a burst, edge and filter combination.
	/// </summary>
	internal class EdgeFilterMode {
		/// <summary>
		/// Number of bursts (i.e., pulses).
		/// </summary>
		public int BurstCount;
		/// <summary>
		/// Number of edges in each burst.
		/// </summary>
		public int EdgeCount;
		/// <summary>
		/// Filter mode indicates if one frequency (single) or dual frequency
		/// is used.
		/// </summary>
		public PacketFilter Filter;
		public EdgeFilterMode(int burstCount, int edgeCount, PacketFilter filter) {
			this.BurstCount = burstCount;
			this.EdgeCount = edgeCount;
			Filter = filter;
		}
		/// <summary>
		/// Formats as burst count, edge count and filter text, so (4, 2, LowPass) starts with
		/// "4-burst/2-edge/" followed by the filter's text.
		/// </summary>
		public override string ToString() {
			string filterText = Capture.EnumExtensions.GetDescription(Filter);
			return string.Format("{0}-burst/{1}-edge/{2}", BurstCount, EdgeCount, filterText);
		}
	}
}
