/*
 * Frame-check settings named FrameImageDataCheck, with range 0 to 1023 and both the range and
 * uniformity checks switched on; CreateReport builds a Firmware2.FrameCheck.
 */
using App.ParameterLinks;
using DeviceAccess;
using Inspection.Core;
using System.Windows.Forms;

namespace Inspection.Tests
{
    class FrameImageDataCheckConfig : FrameSettings
    {
        public FrameImageDataCheckConfig()
            : base("FrameImageDataCheck", true)
        {
            this.SetOptions(BusStatus.XT);
            this.Min = 0;
            this.Max = 1023;      //1023
            this.UniformityCriteria = 80;
            this.RangeCheck = true;
            this.UniformityCheck = true;
        }

        /// <summary>
        /// Accepts any FrameSettings and copies its values through the base CopyFrom, so the
        /// defaults set in the other constructor do not apply.
        /// </summary>
        public FrameImageDataCheckConfig(FrameSettings source)
            : base(source)
        {
        }

        public override IMapView CreateReport()
        {
            return new Firmware2.FrameCheck(this);
        }
    }
}
