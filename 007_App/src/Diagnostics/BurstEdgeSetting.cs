/*
 * Holds one burst-count, edge-count and filter combination and formats it, for example, as
 * "4-burst/2-edge/" followed by the filter text.
 */
namespace Diagnostics
{
	internal class BurstEdgeSetting
	{
		public int burstCount;

		public int edgeCount;

		public DiagnosticFilter polarity;

		public BurstEdgeSetting(int nb, int edge, DiagnosticFilter pol)
		{
			burstCount = nb;
			edgeCount = edge;
			polarity = pol;
		}

		public override string ToString()
		{
			string polt = C.E.A(polarity);
			return string.Format("{0}-burst/{1}-edge/{2}", burstCount, edgeCount, polt);
		}
	}
}
