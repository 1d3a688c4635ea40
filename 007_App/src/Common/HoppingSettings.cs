/*
 * Holds the frequency hopping configuration read from the "Touch Frontend/Hopping" section of a
 * ConfigStore. It has a slot count that sizes an array of ChannelSettings, and the number of
 * hopping sets in use. Load builds an instance and fills every slot through
 * ChannelSettings.FromDevice. WriteConfig later writes the in-use count and each slot back, so
 * ReadConfig must have run first or the array is still null.
 */
using Control;
using CheckFramework;
namespace Common
{
    internal class HoppingSettings
    {
        /// <summary>
        /// The default of 1 survives ReadConfig when the HOPPING_NUM node is absent.
        /// </summary>
        private int hoppingNum = 1;
        private int maxHoppingSets = 4;
        private ChannelSettings[] channelSettings;
        public ChannelSettings[] GetChannelSettings()
        {
            return channelSettings;
        }
        private void SetChannelSettings(ChannelSettings[] value)
        {
            channelSettings = value;
        }
        public int GetHoppingNum()
        {
            return hoppingNum;
        }
        public void SetHoppingNum(int value)
        {
            hoppingNum = value;
        }
        public int GetMaxHoppingSets()
        {
            return maxHoppingSets;
        }
        private void SetMaxHoppingSets(int value)
        {
            maxHoppingSets = value;
        }
        public static HoppingSettings Load(ConfigStore store)
        {
            HoppingSettings settings = new HoppingSettings();
            settings.ReadConfig(store);
            return settings;
        }
        protected void ReadConfig(ConfigStore store)
        {
            // The hopping count is read into the array size, which defaults to 4 when the node is
            // missing. A missing HOPPING_NUM keeps the current value.
            ConfigNode node = store.a("Touch Frontend", "Hopping", "MAX_HOPPING_SETS", true);
            this.SetMaxHoppingSets((int)(node == null ? 4L : node.b()));
            node = store.a("Touch Frontend", "Hopping", "HOPPING_NUM", true);
            this.SetHoppingNum((int)(node == null ? this.GetHoppingNum() : node.b()));
            // The array is sized by the slot count, not by hoppingNum, so every slot is read and
            // written even when fewer sets are in use.
            this.SetChannelSettings(new ChannelSettings[this.GetMaxHoppingSets()]);
            for (int i = 0; i < this.GetMaxHoppingSets(); i++)
            {
                this.GetChannelSettings()[i] = ChannelSettings.FromDevice(store, i);
            }
        }
        public void WriteConfig(ConfigStore store)
        {
            // Only HOPPING_NUM is written back; the slot count is not, while the loop still covers
            // every slot.
            store.a("Touch Frontend", "Hopping", "HOPPING_NUM", true).A((long)this.GetHoppingNum());
            for (int i = 0; i < this.GetMaxHoppingSets(); i++)
            {
                this.GetChannelSettings()[i].SaveToDevice(store, i);
            }
        }
    }
}
