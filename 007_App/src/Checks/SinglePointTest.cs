/*
 * A count-threshold check whose runner is a SinglePointCheck built on this same instance, so the
 * runner reads these thresholds.
 */
using ChannelProfiles;
using Device.Extended;

namespace Checks
{
	internal class SinglePointTest : CountThresholds
	{
		public SinglePointTest()
			: base("SinglePointTest", true)
		{
		}

		public SinglePointTest(SinglePointTest other)
			: base((CountThresholds)other)
		{
		}

		public override WorkerJob CreateSinglePointRunner()
		{
			return new SinglePointCheck(this);
		}
	}
}
