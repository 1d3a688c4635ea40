/*
 * Names a check "SmallAreaUniformChk", keeps its area limits through AreaThresholds, and wraps
 * itself in a SmallAreaUniformityCheck job in CreateJob.
 */
using ChannelProfiles;
using Device.Extended;


namespace Checks
{
    class SmallAreaUniformCheck : AreaThresholds
    {
        public SmallAreaUniformCheck()
            : base("SmallAreaUniformChk", true)
        {

        }
        public SmallAreaUniformCheck(SmallAreaUniformCheck p)
            : base(p)
        {

        }

        public override WorkerJob CreateJob()
        {
            return new SmallAreaUniformityCheck(this);
        }


    }
}
