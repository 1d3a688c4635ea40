/*
 * Immutable pair of a time and a level.
 */
namespace Calibration
{
	internal struct SamplePoint
	{
		public float Time { get; private set; }

		public float Level { get; private set; }

		/// <summary>
		/// Level comes first, time second.
		/// </summary>
		public SamplePoint(float level, float time)
		{
			Level = level;
			Time = time;
		}
	}
}
