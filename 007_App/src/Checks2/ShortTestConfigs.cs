/*
 * Three threshold-test configs, each passing a fixed name to ThresholdTestConfig, starting enabled
 * and building its matching worker job in CreateTest; the copy constructors only forward to the
 * base, which copies threshold and channel.
 */
namespace Checks2
{
    internal class CdShortTestConfig : DiagnosticTests.ThresholdTestConfig
    {
        /// <summary>
        /// Threshold starts at 0 and channel at 255 from ThresholdTestConfig's field defaults,
        /// until Load or a caller sets them.
        /// </summary>
        public CdShortTestConfig() : base("CdShortTest", true)
        {
        }

        public CdShortTestConfig(CdShortTestConfig other) : base(other)
        {
        }

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new DiagnosticTests.CdShortTest(this);
        }
    }

    internal class CsShortTestConfig : DiagnosticTests.ThresholdTestConfig
    {
        public CsShortTestConfig() : base("CsShortTest", true)
        {
        }

        public CsShortTestConfig(CsShortTestConfig other) : base(other)
        {
        }

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new DiagnosticTests.CsShortTest(this);
        }
    }

    internal class CdCsShortTestConfig : DiagnosticTests.ThresholdTestConfig
    {
        public CdCsShortTestConfig() : base("CdCsShortTest", true)
        {
        }

        public CdCsShortTestConfig(CdCsShortTestConfig other) : base(other)
        {
        }

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new DiagnosticTests.CdCsShortTest(this);
        }
    }
}
