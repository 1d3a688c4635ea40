/*
 * Ties the small-area settings to their job: Factory passes this settings object to a new
 * SmallAreaUniformityCheck.
 */
using ChannelProfiles;
using ElectrodeChecks;


namespace DataChecks
{
    class SmallAreaTest : SmallAreaTestBase
    {
        public SmallAreaTest() : base("SmallAreaUniformChk", true) { }
        public SmallAreaTest(SmallAreaTest p) : base(p) { }
        public override WorkerJob Factory()
        {
            return new SmallAreaUniformityCheck(this);
        }
    }
}
