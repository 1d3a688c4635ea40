/*
 * Configures the frame image data check with a 100 to 234 range and a uniformity criterion of 80,
 * turns both checks on, and builds a FrameImageCheck worker job from itself.
 */
using DiagnosticTests;
namespace Checks2
{
    class FrameImageDataCheck : FrameCheckBase
    {
        //Default Constructor
        public FrameImageDataCheck() : base("FrameImageDataCheck", true)
        {
            this.Min = 100;
            this.Max = 234; 
            this.UniformityCriteria = 80; 
            this.RangeCheck = true;
            this.UniformityCheck = true;
        }

        //Copy Constructor
        public FrameImageDataCheck(FrameCheckBase source) : base(source)
        {
        }

        public override ChannelProfiles.WorkerJob CreateTest()
        {
            return new FrameImageCheck(this);
        }
    }
}
