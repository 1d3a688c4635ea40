/*
 * Defines a short-test check that keeps its MinValue and MaxValue in the CD and CS thresholds
 * inherited from ThresholdCheckBase, and whose CreateTest turns the definition into a ShortCheck
 * job.
 */
using ChannelProfiles;
using Device.Extended;

namespace Checks
{
    class ShortTest : ThresholdCheckBase
    {
        /// <summary>
        /// This frame count is held only by this class; the inherited XML load and save handle the
        /// thresholds, channel and Enable, but not this value.
        /// </summary>
        byte m_numFrames = 0;
        public byte NumFrames
        {
            get { return m_numFrames; }
            set { m_numFrames = value; }
        }

        public ushort MinValue
        {
            get { return cdThreshold; }
            set { cdThreshold = value; }
        }

        public ushort MaxValue
        {
            get { return csThreshold; }
            set { csThreshold = value; }
        }

        public ShortTest()
            : base("ShortTest")
        { 
        }

        public ShortTest(ShortTest def)
            : base(def)
        {
            this.m_numFrames = def.NumFrames;
        } 

        /// <summary>
        /// Create a test according to this definition.
        /// </summary>
        public override WorkerJob CreateTest()
        {
            return new ShortCheck(this);
        }
    }
}
