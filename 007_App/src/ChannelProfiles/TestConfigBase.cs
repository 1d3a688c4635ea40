/*
 * Extends Capture.CryptoKeys with a SensorError config type, stored by each constructor after the
 * base constructor runs; the copy constructor takes the type from the source, so copies keep it.
 */
namespace ChannelProfiles
{
    internal abstract class TestConfigBase : Capture.CryptoKeys
    {
        private global::App.FlashImage.SensorError configType;

        public global::App.FlashImage.SensorError GetConfigType()
        {
            return this.configType;
        }

        /// <summary>
        /// Protected, so only subclasses can change the type after construction.
        /// </summary>
        protected void SetConfigType(global::App.FlashImage.SensorError type)
        {
            this.configType = type;
        }

        public TestConfigBase(string name, bool t, bool enabled, global::App.FlashImage.SensorError type)
            : base(name, t, enabled)
        {
            SetConfigType(type);
        }

        public TestConfigBase(TestConfigBase other)
            : base(other)
        {
            SetConfigType(other.GetConfigType());
        }
    }
}
