/*
 * Adds a measurement flag to the CipherSettings base for test configurations; the main constructor
 * stores the given flag, and the copy constructor passes the source to the base copy constructor
 * and then takes over its flag.
 */
using C;

namespace App.Test
{
    abstract class TestConfigBase : CipherSettings
    {
        private App.Sweep.MeasureFlag settings;
        public App.Sweep.MeasureFlag Settings()
        {
            return settings;
        }

        protected void SetSettings(App.Sweep.MeasureFlag value)
        {
            settings = value;
        }

        public TestConfigBase(string name, bool option, bool enabled, App.Sweep.MeasureFlag flag)
            : base(name, option, enabled)
        {
            SetSettings(flag);
        }
        public TestConfigBase(TestConfigBase other)
            : base(other)
        {
            SetSettings(other.Settings());
        }
    }
}
