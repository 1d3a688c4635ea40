/*
 * Two channel-test configs that differ only in the name they pass to ChannelTestConfig and in the
 * worker job CreateTest builds from them; both start enabled with every channel's threshold
 * defaulting to 150.
 */
namespace Checks2
{
	internal class CdShortRawTestConfig : DiagnosticTests.ChannelTestConfig
    {
        public CdShortRawTestConfig(int channels, int maskBytes, byte threshold = 150) : base("CdShorRaw", channels, maskBytes, threshold, true)
        {
        }

        public CdShortRawTestConfig(CdShortRawTestConfig other) : base(other)
        {
        }

        /// <summary>
        /// A new job is built on each call and is handed this config object itself.
        /// </summary>
        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new DiagnosticTests.CdShortRaw(this);
        }
    }

    internal class CsShortRawTestConfig : DiagnosticTests.ChannelTestConfig
    {
        public CsShortRawTestConfig(int channels, int maskBytes, byte threshold = 150) : base("CsShortRaw", channels, maskBytes, threshold, true)
        {
        }

        public CsShortRawTestConfig(CsShortRawTestConfig other) : base(other)
        {
        }

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new DiagnosticTests.CsShortRaw(this);
        }
    }

}
