namespace Checks2
{
    /// <summary>
    /// Open-test configs for drive and sense lines; each builds its matching test from these range
    /// settings.
    /// </summary>
    internal class CdOpenTestConfig : DiagnosticTests.RangeTestConfig
    {
        public CdOpenTestConfig() : base("CdOpenTest", true)
        {
        }

        public CdOpenTestConfig(CdOpenTestConfig other) : base(other)
        {
        }

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new DiagnosticTests.CdOpenTest(this);
        }
    }

    internal class CsOpenTestConfig : DiagnosticTests.RangeTestConfig
    {
        public CsOpenTestConfig() : base("CsOpenTest", true)
        {
        }

        public CsOpenTestConfig(CsOpenTestConfig other) : base(other)
        {
        }

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new DiagnosticTests.CsOpenTest(this);
        }
    }

}
