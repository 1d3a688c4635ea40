/*
 * Settings for the single point test, keeping all thresholds in ThresholdSettings2 under the name
 * "SinglePointTest" and handing itself to a new SinglePointCheck when a processor is requested.
 */
namespace Checks
{
    using ChannelProfiles;
    using Inspection;

    /// <summary>
    /// Represents the single point test pattern settings
    /// </summary>
    internal class SinglePointTestCase : ThresholdSettings2
    {
        public SinglePointTestCase() : 
            base("SinglePointTest")
        {
        }
        public SinglePointTestCase(SinglePointTestCase source) : 
            base(source)
        {
        }

        public override WorkerJob CreateProcessor()
        {
            return new global::Inspection.SinglePointCheck(this);
        }
    }
}
