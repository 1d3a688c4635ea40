/*
 * Loads the frequency-hopping setup: MAX_HOPPING_SETS (4 when the slot is missing) and HOPPING_NUM
 * from the Hopping section, then one FrontendSettings per index from sections Set 0 up to the set
 * count minus one. WriteTo writes HOPPING_NUM and every set back in the same order but leaves
 * MAX_HOPPING_SETS untouched. The settings array exists only after ReadFrom, so WriteTo needs an
 * instance built by Load.
 */
using System.Linq;
using App.Merging;
using App.ParameterLinks;

namespace Calibration
{
    class HoppingConfig
    {
        /// MSTCON parameters in standard form.
        private FrontendSettings[] settings;
        /// MSTCON parameters in standard form.
        public FrontendSettings[] GetSettings() {return settings;}
        private void SetSettings(FrontendSettings[] value) {settings = value;}

        private int hoppingNum = 1;
        public int GetHoppingNum() {return hoppingNum;}
        public void SetHoppingNum(int value) {hoppingNum = value;}

        private int maxSets = 4;
        public int GetMaxSets() {return maxSets;}
        private void SetMaxSets(int value) {maxSets = value;}

        /// Initialize from device context.
        public static HoppingConfig Load(DeviceContext context)
        {
            HoppingConfig config = new HoppingConfig();
            config.ReadFrom(context);
            return config;
        }

        /// Initialize from device context.
        protected void ReadFrom(DeviceContext context)
        {
            ValueSlot slot = context.FindValue("Touch Frontend", "Hopping", "MAX_HOPPING_SETS", true);
            SetMaxSets((int) (slot?.GetValue() ?? 4));
            slot = context.FindValue("Touch Frontend", "Hopping", "HOPPING_NUM", true);
            SetHoppingNum((int) (slot?.GetValue() ?? GetHoppingNum()));

            // The array length equals the set count read just above, so the loop over GetMaxSets
            // in WriteTo stays in bounds.
            SetSettings(new FrontendSettings[GetMaxSets()]);

            for (int index = 0; index < GetMaxSets(); index++)
                GetSettings()[index] = FrontendSettings.Load(context, index);
        }

        /// Save to device context.
        public void WriteTo(DeviceContext context)
        {
            context.FindValue("Touch Frontend", "Hopping", "HOPPING_NUM", true).SetValue(GetHoppingNum());

            for (int index = 0; index < GetMaxSets(); index++)
                GetSettings()[index].WriteToFrontend(context, index);
        }
    }
}
