using Control;
using CheckFramework;

namespace Foundation
{
    /// <summary>
    /// Holds the frequency-hopping frontend settings read from and written to a ConfigStore under
    /// "Touch Frontend"/"Hopping".
    /// </summary>
    class HoppingConfig
    {
        int maxHoppingSets = 4;
        /// <summary>
        ///  Maximum number of hopping sets
        /// </summary>
        public int MaxHoppingSets()
        {
            return maxHoppingSets;
        }
        void MaxHoppingSets(int count)
        {
            maxHoppingSets = count;
        }


        int hoppingNum = 1;
        /// <summary>
        /// Number of hopping sets in use
        /// </summary>
        public int HoppingNum()
        {
            return hoppingNum;
        }
        /// <summary>
        /// Number of hopping sets in use
        /// </summary>
        public void HoppingNum(int number)
        {
            hoppingNum = number;
        }

        FrontendSettings[] hoppingSets;
        /// <summary>
        ///  Frontend settings of each hopping set
        /// </summary>
        public FrontendSettings[] HoppingSets()
        {
            return hoppingSets;
        }

        void HoppingSets(FrontendSettings[] sets)
        {
            hoppingSets = sets;
        }
        /// <summary>
        ///  Create the hopping settings and initialize them with data read
        ///  from the configuration store.
        /// </summary>
        public static HoppingConfig Create(ConfigStore ram)
        {
            HoppingConfig data = new HoppingConfig();
            data.Read(ram);
            return data;
        }
        protected void Read(ConfigStore ram)
        {

            ConfigNode maxHopping = ram.Find("Touch Frontend", "Hopping", "MAX_HOPPING_SETS", true);
            // A missing MAX_HOPPING_SETS node falls back to 4 sets; a missing HOPPING_NUM node
            // keeps the current value.
            MaxHoppingSets((int)(maxHopping != null ? maxHopping.Value() : 4L));
            ConfigNode hopping = ram.Find("Touch Frontend", "Hopping", "HOPPING_NUM", true);
            HoppingNum((int)(hopping != null ? hopping.Value() : HoppingNum()));

            // The array is sized by the maximum, not by HoppingNum, so every slot up to
            // MaxHoppingSets is read and later saved, including sets not in use.
            HoppingSets(new FrontendSettings[MaxHoppingSets()]);
            for (int i = 0; i < MaxHoppingSets(); i++)
            {
                HoppingSets()[i] = FrontendSettings.Create(ram, i);
            }
        }
        /// <summary>
        ///  Write the hopping settings
        /// </summary>
        public void Save(ConfigStore ram)
        {
            // Only HOPPING_NUM is written back; MAX_HOPPING_SETS is read but never saved, so the
            // store keeps its own maximum.
            ram.Find("Touch Frontend", "Hopping", "HOPPING_NUM", true).Value((long)HoppingNum());
            // Save assumes Read has already filled HoppingSets with MaxHoppingSets entries; the
            // Create path always does this.
            for (int i = 0; i < MaxHoppingSets(); i++)
            {
                HoppingSets()[i].SaveToDevice(ram, i);
            }
        }

    }
}
