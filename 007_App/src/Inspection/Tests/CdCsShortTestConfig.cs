/*
 * Combined short-test settings named CdCsShortTest. They add accessors for both ShortTestBase
 * thresholds, and CreateReport builds a Firmware2.CdCsShortCheck.
 */
using App.ParameterLinks;
using System.Windows.Forms;

namespace Inspection.Tests
{
    class CdCsShortTestConfig : Inspection.Core.ShortTestBase
    {
        public CdCsShortTestConfig()
            : base("CdCsShortTest", true)
        {
        }

        public CdCsShortTestConfig(CdCsShortTestConfig source)
            : base(source)
        {
        }

        public void SetCdThreshold(ushort value)
        {
            this.cdThreshold = value;
        }

        /// <summary>
        /// Returns cdThreshold. It is not virtual, so CdShortSettings and CsShortSettings hide it,
        /// and the version called depends on the reference type.
        /// </summary>
        public ushort GetOptions()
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
            return new Firmware2.CdCsShortCheck(this);
        }
    }
}
