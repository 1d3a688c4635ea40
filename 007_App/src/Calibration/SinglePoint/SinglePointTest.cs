/*
 * Holds settings for a single-point check, reuses TestSettingsBase's pass limits and copy logic,
 * and returns a SinglePointCheck built from itself as its runner.
 */
using App.ParameterLinks;
using PenSync;

namespace Calibration.SinglePoint
{
    class SinglePointTest : TestSettingsBase
    {
        public SinglePointTest() : base("SinglePointTest", true)
        {

        }

        public SinglePointTest(SinglePointTest testCal) : base(testCal)
        {
        }

        public override IMapView CreateRunner() {
            return new SinglePointCheck(this);
        }
    }
}
