/*
 * Pairs a duration with an array of sample points.
 */
namespace Calibration
{
	internal class Segment
	{
		public float Duration { get; private set; }

		public SamplePoint[] Points { get; private set; }

		public int PointCount
		{
			get
			{
				// A null point array counts as zero points.
				return Points?.Length ?? 0;
			}
		}

		public Segment(float duration, SamplePoint[] points)
		{
			Duration = duration;
			Points = points;
		}
	}
}
