namespace Checks
{
    using Inspection;

    /// <summary>
    /// The parameters for the delta image check pattern
    /// </summary>
    internal class DeltaImageTestCase : global::Inspection.ThresholdSettings
    {
        private int testOption;

        /// <summary>
        /// Creates an instance of the delta image check settings
        /// </summary>
        public DeltaImageTestCase(int option) : base("DeltaImageCheck")
        {
            this.testOption = option;
        }
        public DeltaImageTestCase(int option, DeltaImageTestCase source) : base(source)
        {
            this.testOption = option;
        }

        public override ChannelProfiles.WorkerJob CreateProcessor()
        {
            return new global::Inspection.DeltaImageTest(testOption, this);
        }
    }
}
