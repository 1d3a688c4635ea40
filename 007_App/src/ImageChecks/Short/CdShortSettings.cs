/*
 * Short-test settings for the Cd threshold alone. The parameterless base names the object
 * CdCsShortTest, this constructor renames it CdShortTest through SetName, and CreateReport builds
 * a Firmware2.CdShortCheck.
 */
using App.ParameterLinks;
using System.Windows.Forms;

namespace ImageChecks.Short
{
    class CdShortSettings : Inspection.Tests.CdCsShortTestConfig
    {
        public CdShortSettings() 
        {
            this.SetName("CdShortTest");
        }

        public CdShortSettings(CdShortSettings source)
            : base(source)
        {
        }

        public void SetThreshold(ushort value)
        {
            this.cdThreshold = value;
        }
		
        public ushort GetOptions()
        {
            return this.cdThreshold;
        }

        public override IMapView CreateReport()
        {
            return new Firmware2.CdShortCheck(this);
        }
    }
}
