/*
 * Ties the single-point settings to their job: Factory passes this settings object to a new
 * SinglePointCheck.
 */
using ChannelProfiles;
using ElectrodeChecks;


namespace DataChecks
{
    class SinglePointTest : SinglePointTestBase
    {
        public SinglePointTest() : base("SinglePointTest", true) { }
        public SinglePointTest(SinglePointTest p) : base(p) { }
        public override WorkerJob Factory()
        {
            return new SinglePointCheck(this);
        }
    }
}
