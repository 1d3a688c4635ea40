namespace Checks
{
    using Inspection;

    /// <summary>
    /// Common settings for the small area uniformity check
    /// </summary>
    internal class SmallAreaUniformCheck2 : SmallAreaSettings
    {
        /// <summary>
        /// Initializes a new instance of the SmallAreaUniformCheck2 class
        /// </summary>
        public SmallAreaUniformCheck2() : base("SmallAreaUniformChk")
        {
        }
        public SmallAreaUniformCheck2(SmallAreaUniformCheck2 source) : base(source)
        {
        }

        public override ChannelProfiles.WorkerJob CreateProcessor()
        {
            return new global::Inspection.SmallAreaUniformityCheck(this);
        }
    }
}
