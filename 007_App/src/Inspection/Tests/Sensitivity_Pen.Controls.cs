/*
 * Concrete ScreeningSettings named "SmallAreaUniformChk" that keeps the inherited defaults and
 * relies entirely on the base for copying.
 */
using Firmware2;
namespace Inspection.Tests
{
    class SmallAreaUniformCheck : ScreeningSettings
    {
        public SmallAreaUniformCheck()
            : base("SmallAreaUniformChk", true)
        {
        }
        public SmallAreaUniformCheck(SmallAreaUniformCheck c)
            : base(c)
        {
        }

        /// <summary>
        /// Each call builds a new SmallAreaCheck around this instance and returns it as an
        /// IMapView.
        /// </summary>
        public override App.ParameterLinks.IMapView CreateReport()
        {
            return new Firmware2.SmallAreaCheck(this);
        }
    }
}
