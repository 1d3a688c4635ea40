/*
 * Holds a channel number next to the inherited pulse thresholds. The copy constructor takes the
 * channel separately from the source check, and the runner it builds receives both the channel and
 * this check.
 */
using ChannelProfiles;
using Device.Extended;

namespace Checks
{
	internal class DeltaImageCheck : PulseThresholds
	{
		private int channel;

		public DeltaImageCheck(int channel)
			: base("DeltaImageCheck", true)
		{
			this.channel = channel;
		}

		public DeltaImageCheck(int channel, DeltaImageCheck other)
			: base((PulseThresholds)other)
		{
			this.channel = channel;
		}

		public override WorkerJob CreateDeltaImageRunner()
		{
			return new global::Device.Extended.DeltaImageCheck(channel, this);
		}
	}
}
