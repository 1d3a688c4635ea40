/*
 * Short-test settings named ShortTest that add a byte count beside the two inherited thresholds;
 * CreateReport builds a Firmware2.ShortCheck.
 */
using App.ParameterLinks;
using System.Windows.Forms;

namespace Inspection.Tests
{
    class ShortLimits : Inspection.Core.ShortTestBase
    {
        /// <summary>
        /// Defaults to 0 and is copied by the copy constructor. It is not stored in XML, because
        /// the inherited reader and writer cover only the thresholds, the channel and Enable.
        /// </summary>
        byte count;
        public ShortLimits()
            : base("ShortTest", true)
        {
        }

        public ShortLimits(ShortLimits source)
            : base(source)
        {
            this.count = source.count;
        }

        public void SetCount(byte value)
        {
            this.count = value;
        }

        /// <summary>
        /// Returns count, not a threshold.
        /// </summary>
        public byte GetOptions()
        {
            return this.count;
        }

        public void SetCdThreshold(ushort value)
        {
            this.cdThreshold = value;
        }

        public ushort GetCdThreshold()
        {
            return this.cdThreshold;
        }
        
        public void SetCsThreshold(ushort value)
        {
            this.csThreshold = value;
        }

        public ushort GetCsThreshold()
        {
            return this.csThreshold;
        }
        public override IMapView CreateReport()
        {
            return new Firmware2.ShortCheck(this);
        }
    }
}
