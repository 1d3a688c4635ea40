/*
 * Open-test settings registered under the name CdOpenTest; CreateReport builds a
 * Firmware2.CdOpenCheck from this object, and everything else comes from OpenLimitsBase.
 */
using App.ParameterLinks;
using System.Windows.Forms;

namespace Inspection.Tests
{
    class CdOpenLimits : Inspection.Core.OpenLimitsBase
    {
        public CdOpenLimits()
            : base("CdOpenTest", true)
        {
        }

        public CdOpenLimits(CdOpenLimits source)
            : base(source)
        {
        }

        public override IMapView CreateReport()
        {
            return new Firmware2.CdOpenCheck(this);
        }
    }
}
