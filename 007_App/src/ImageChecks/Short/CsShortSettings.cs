/*
 * Short-test settings for the Cs threshold alone. The parameterless base names the object
 * CdCsShortTest, this constructor renames it CsShortTest through SetName, and CreateReport builds
 * a Firmware2.CsShortCheck.
 */
using App.ParameterLinks;
using System.Windows.Forms;

namespace ImageChecks.Short
{
    class CsShortSettings : Inspection.Tests.CdCsShortTestConfig
    {
        public CsShortSettings()
        {
            this.SetName("CsShortTest");
        }

        public CsShortSettings(CsShortSettings source)
            : base(source)
        {
        }

        public void SetThreshold(ushort value)
        {
            this.csThreshold = value;
        }

        /// <summary>
        /// Hides the base GetOptions and returns csThreshold; called through a CdCsShortTestConfig
        /// reference, the base version returns cdThreshold instead.
        /// </summary>
        public ushort GetOptions()
        {
            return this.csThreshold;
        }

        public override IMapView CreateReport()
        {
            return new Firmware2.CsShortCheck(this);
        }
    }
}
