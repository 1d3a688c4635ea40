/*
 * Open-test settings registered under the name CsOpenTest; CreateReport builds a
 * Firmware2.CsOpenCheck from this object, and everything else comes from OpenLimitsBase.
 */
using App.ParameterLinks;
using System.Windows.Forms;

namespace Inspection.Tests
{
    class CsOpenLimits : Inspection.Core.OpenLimitsBase
    {
        public CsOpenLimits()
            : base("CsOpenTest", true)
        {
        }

        public CsOpenLimits(CsOpenLimits source)
            : base(source)
        {
        }

        public override IMapView CreateReport()
        {
            return new Firmware2.CsOpenCheck(this);
        }
    }
}
