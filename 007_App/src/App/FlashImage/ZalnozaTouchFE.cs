/*
 * Describes one hopping set of touch frontend settings and the configuration holding several such
 * sets. HoppingSet pairs an AdcTiming with four gain and filter fields. It moves them between the
 * ConfigStore entries under "Touch Frontend" and "Set <index>" and a FrontendRegisters value,
 * delegating the timing part to AdcTiming. Static tables list the allowed burst/edge/filter
 * combinations and the gain steps, offered as object arrays. HoppingConfig reads the set count and
 * each set from the store and writes them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App.Sync;
using Capture;
using CheckFramework;
using Control;

namespace App.FlashImage
{
    class HoppingSet
    {
        /// <summary>
        /// All 30 burst/edge/filter combinations, ordered by burst count; BandPass appears only
        /// with 4 or 8 bursts, matching AdcTiming.IsValid. Ten entries set ListedInPresets and
        /// eight of those also ListedInEdgePresets; no triple occurs twice, so FindPreset's first
        /// match is the only one.
        /// </summary>
        public static readonly BurstPreset[] burstEdgePresets = {
                new BurstPreset(1, 4, SensorFilterType.LowPass),
                new BurstPreset(1, 2, SensorFilterType.LowPass),
                new BurstPreset(1, 1, SensorFilterType.LowPass),
                new BurstPreset(2, 4, SensorFilterType.LowPass, true, true),
                new BurstPreset(2, 2, SensorFilterType.LowPass, true, true),
                new BurstPreset(2, 1, SensorFilterType.LowPass),
                new BurstPreset(3, 4, SensorFilterType.LowPass, true, true),
                new BurstPreset(3, 2, SensorFilterType.LowPass, true, true),
                new BurstPreset(3, 1, SensorFilterType.LowPass),
                new BurstPreset(4, 4, SensorFilterType.LowPass, true, true),
                new BurstPreset(4, 4, SensorFilterType.BandPass, true),
                new BurstPreset(4, 2, SensorFilterType.LowPass, true, true),
                new BurstPreset(4, 2, SensorFilterType.BandPass, true),
                new BurstPreset(4, 1, SensorFilterType.LowPass),
                new BurstPreset(4, 1, SensorFilterType.BandPass),
                new BurstPreset(5, 4, SensorFilterType.LowPass),
                new BurstPreset(5, 2, SensorFilterType.LowPass, true, true),
                new BurstPreset(5, 1, SensorFilterType.LowPass),
                new BurstPreset(6, 4, SensorFilterType.LowPass),
                new BurstPreset(6, 2, SensorFilterType.LowPass, true, true),
                new BurstPreset(6, 1, SensorFilterType.LowPass),
                new BurstPreset(7, 4, SensorFilterType.LowPass),
                new BurstPreset(7, 2, SensorFilterType.LowPass),
                new BurstPreset(7, 1, SensorFilterType.LowPass),
                new BurstPreset(8, 4, SensorFilterType.LowPass),
                new BurstPreset(8, 4, SensorFilterType.BandPass),
                new BurstPreset(8, 2, SensorFilterType.LowPass),
                new BurstPreset(8, 2, SensorFilterType.BandPass),
                new BurstPreset(8, 1, SensorFilterType.LowPass),
                new BurstPreset(8, 1, SensorFilterType.BandPass),
            };

        /// <summary>
        /// Gain steps in list order rather than code order; each code from 0 to 7 appears once, and
        /// each Gain equals gainValues[Code].
        /// </summary>
        public static readonly GainStep[] gainSteps = {
                new GainStep(0, 0.1875),
                new GainStep(2, 0.375),
                new GainStep(4, 0.5625),
                new GainStep(6, 0.75),
                new GainStep(1, 0.10 + 0.10625),
                new GainStep(3, 0.20 + 0.2125),
                new GainStep(5, 0.30 + 0.31875),
                new GainStep(7, 0.40 + 0.425)
            };

        /// <summary>
        /// Indexed by gain code, so it holds the same gains as gainSteps in code order.
        /// </summary>
        public static readonly double[] gainValues = { 0.1875, 0.10 + 0.10625, 0.375, 0.20 + 0.2125, 0.5625, 0.30 + 0.31875, 0.75, 0.40 + 0.425 };
        /// <summary>
        /// Built once from gainSteps; GetGainObjects returns this same array on every call.
        /// </summary>
        private static object[] gainObjects = Array.ConvertAll<GainStep, object>(gainSteps, (step) => { return step; });
        /// <summary>
        /// Linear search for the exact triple; returns null when no entry matches, e.g. BandPass
        /// with 2 bursts.
        /// </summary>
        public static BurstPreset FindPreset(int bursts, int edges, SensorFilterType filter)
        {
            foreach (BurstPreset preset in burstEdgePresets)
            {
                if (preset.BurstCount == bursts && preset.EdgeCount == edges && preset.Filter == filter)
                {
                    return preset;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the step with this code, or the first step (code 0) when none matches, so any
        /// code above 7 reads as code 0.
        /// </summary>
        public static GainStep FindGainStep(byte code)
        {
            foreach (GainStep step in gainSteps)
            {
                if (step.Code == code)
                {
                    return step;
                }
            }
            return gainSteps[0];
        }

        /// <summary>
        /// Unlike FindGainStep, this keeps only the low three bits of the code, so code 9 reads as
        /// code 1 and gives 0.10 + 0.10625.
        /// </summary>
        public static double GainValueOf(byte code)
        {
            return gainValues[code & 7];
        }

        public static object[] GetGainObjects()
        {
            return gainObjects;
        }

        /// <summary>
        /// Assigned by every load path and the copy constructor; the private constructor leaves it
        /// null until LoadFromDevice runs.
        /// </summary>
        public AdcTiming timing;

        [Obfuscation(Exclude = true)]
        public byte CsaCfb { get; set; }
        [Obfuscation(Exclude = true)]
        public byte ShGain { get; set; }
        [Obfuscation(Exclude = true)]
        public byte CsaLpf { get; set; }
        [Obfuscation(Exclude = true)]
        public ushort TCopGain { get; set; }

        private HoppingSet() { }

        /// <summary>
        /// Deep copy: the timing goes through AdcTiming's copy constructor, so edits to the copy do
        /// not reach the source.
        /// </summary>
        public HoppingSet(HoppingSet other)
        {
            timing = new AdcTiming(other.timing);
            CsaCfb = (byte)other.CsaCfb;
            ShGain = (byte)other.ShGain;
            CsaLpf = (byte)other.CsaLpf;
            TCopGain = (ushort)other.TCopGain;
        }

        public HoppingSet(FrontendRegisters registers)
        {
            LoadFromRegisters(registers);
        }

        public static HoppingSet FromDevice(ConfigStore store, int index)
        {
            HoppingSet set = new HoppingSet();
            set.LoadFromDevice(store, index);
            return set;
        }

        /// <summary>
        /// With listedOnly the result holds only the ten entries flagged ListedInPresets; otherwise
        /// all 30, in table order.
        /// </summary>
        public static object[] GetPresetObjects(bool listedOnly = true)
        {
            if (listedOnly)
            {
                List<BurstPreset> presets = new List<BurstPreset>();
                foreach (BurstPreset preset in HoppingSet.burstEdgePresets)
                {
                    if (preset.ListedInPresets)
                    {
                        presets.Add(preset);
                    }
                }
                return Array.ConvertAll<BurstPreset, object>(presets.ToArray(), (item) => { return item; });
            }
            return Array.ConvertAll<BurstPreset, object>(HoppingSet.burstEdgePresets, (item) => { return item; });
        }

        /// <summary>
        /// Returns the eight entries flagged ListedInEdgePresets, in table order.
        /// </summary>
        public static object[] GetEdgePresetObjects()
        {
            List<BurstPreset> presets = new List<BurstPreset>();
            foreach (BurstPreset preset in HoppingSet.burstEdgePresets)
            {
                if (preset.ListedInEdgePresets)
                {
                    presets.Add(preset);
                }
            }
            return Array.ConvertAll<BurstPreset, object>(presets.ToArray(), (item) => { return item; });
        }

        /// <summary>
        /// Index 2 reads set "Set 2" under "Touch Frontend". The timing entries are read first
        /// through AdcTiming; only TCOP_GAIN is read with a null-conditional and becomes 0 when its
        /// node is null.
        /// </summary>
        public void LoadFromDevice(ConfigStore store, int index)
        {
            String setName = "Set " + index.ToString();
            timing = AdcTiming.CreateFromDevice(store, setName);
            ConfigNode node = store.a("Touch Frontend", setName, "CSA_CFB", true);
            CsaCfb = (byte)node.b();
            node = store.a("Touch Frontend", setName, "SH_GAIN", true);
            ShGain = (byte)node.b();
            node = store.a("Touch Frontend", setName, "CSA_LPF", true);
            CsaLpf = (byte)node.b();
            node = store.a("Touch Frontend", setName, "TCOP_GAIN", true);
            TCopGain = (ushort)(node?.b() ?? 0);
        }

        /// <summary>
        /// Uses the same names as LoadFromDevice; the TCOP_GAIN write is skipped when its node is
        /// null.
        /// </summary>
        public void SaveToDevice(ConfigStore store, int index)
        {
            String setName = "Set " + index.ToString();
            timing.SaveToDevice(store, "Touch Frontend", setName);
            store.a("Touch Frontend", setName, "CSA_CFB", true).A(CsaCfb);
            store.a("Touch Frontend", setName, "SH_GAIN", true).A(ShGain);
            store.a("Touch Frontend", setName, "CSA_LPF", true).A(CsaLpf);
            store.a("Touch Frontend", setName, "TCOP_GAIN", true)?.A(TCopGain);
        }

        public void LoadFromRegisters(FrontendRegisters registers)
        {
            timing = AdcTiming.CreateFromRegisters(registers);
            CsaCfb = registers.atx;
            ShGain = registers.atw;
            CsaLpf = registers.aty;
            TCopGain = registers.atz;
        }

        /// <summary>
        /// Starts from a default struct, so any field that neither the timing nor this method
        /// writes stays at its default.
        /// </summary>
        public FrontendRegisters ToRegisters()
        {
            FrontendRegisters registers = default(FrontendRegisters);
            timing.ExportRegisters(ref registers);
            registers.atx = CsaCfb;
            registers.atw = ShGain;
            registers.aty = CsaLpf;
            registers.atz = TCopGain;
            return registers;
        }

        /// <summary>
        /// Fails when the timing fails; CsaCfb may be at most 63, ShGain 7 and CsaLpf 31, and
        /// TCopGain is not range-checked.
        /// </summary>
        public bool IsValid()
        {
            if (!timing.IsValid())
            {
                return false;
            }
            if (CsaCfb < 0 || CsaCfb > 63)
            {
                return false;
            }
            if (ShGain < 0 || ShGain > 7)
            {
                return false;
            }
            if (CsaLpf < 0 || CsaLpf > 31)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the request to AdcTiming.TryConfigure; the gain and filter fields are left as
        /// they are.
        /// </summary>
        public bool TryConfigure(int bursts, int edges, SensorFilterType filter, float injTime, float burstTime, float cdoeTime)
        {
            return timing.TryConfigure(
                bursts,
                edges,
                filter,
                injTime,
                burstTime,
                cdoeTime
                );
        }
    }

    /// <summary>
    /// One burst/edge/filter combination plus flags selecting which of the two lists it appears in.
    /// </summary>
    class BurstPreset
    {
        public int BurstCount;
        public int EdgeCount;
        public SensorFilterType Filter;
        public bool ListedInPresets;
        public bool ListedInEdgePresets;

        public BurstPreset(int burstCount, int edgeCount, SensorFilterType filter, bool listedInPresets = false, bool listedInEdgePresets = false)
        {
            BurstCount = burstCount;
            EdgeCount = edgeCount;
            Filter = filter;
            ListedInPresets = listedInPresets;
            ListedInEdgePresets = listedInEdgePresets;
        }

        /// <summary>
        /// Produces e.g. "4-burst/2-edge/" followed by the filter's description.
        /// </summary>
        public override string ToString()
        {
            string filterName = EnumExtensions.GetDescription(Filter);
            return string.Format("{0}-burst/{1}-edge/{2}", BurstCount, EdgeCount, filterName);
        }
    }

    class GainStep
    {
        public byte Code;
        public double Gain;

        public GainStep(byte code, double gain)
        {
            Code = code;
            Gain = gain;
        }

        /// <summary>
        /// Shows the code as three binary digits, e.g. code 5 as "[101]", followed by the gain.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}] {1}", Convert.ToString(Code, 2).PadLeft(3, '0'), Gain);
        }
    }

    /// <summary>
    /// Holds the active hopping count and an array of sets; before loading, the count is 1 and the
    /// array size 4.
    /// </summary>
    class HoppingConfig
    {
        private int hoppingNum = 1;
        private int maxSets = 4;
        private HoppingSet[] sets;

        public HoppingSet[] GetHoppingSets() { return sets; }
        private void SetHoppingSets(HoppingSet[] value) { sets = value; }

        public int GetHoppingNum()
        {
            return hoppingNum;
        }

        /// <summary>
        /// No range check; nothing here ties the value to GetMaxSets.
        /// </summary>
        public void SetHoppingNum(int value)
        {
            hoppingNum = value;
        }

        public int GetMaxSets()
        {
            return maxSets;
        }

        private void SetMaxSets(int value)
        {
            maxSets = value;
        }

        public static HoppingConfig CreateFromDevice(ConfigStore store)
        {
            HoppingConfig config = new HoppingConfig();
            config.LoadFromDevice(store);
            return config;
        }

        /// <summary>
        /// MAX_HOPPING_SETS falls back to 4 and HOPPING_NUM to the current value (1 on a new
        /// instance) when their nodes are null. The array is then sized to the maximum and every
        /// slot is loaded, so the default reads "Set 0" through "Set 3"; HOPPING_NUM is not checked
        /// against that size.
        /// </summary>
        protected void LoadFromDevice(ConfigStore store)
        {
            ConfigNode node = store.a("Touch Frontend", "Hopping", "MAX_HOPPING_SETS", true);
            SetMaxSets((int)(node?.b() ?? 4));
            node = store.a("Touch Frontend", "Hopping", "HOPPING_NUM", true);
            SetHoppingNum((int)(node?.b() ?? GetHoppingNum()));
            SetHoppingSets(new HoppingSet[GetMaxSets()]);
            for (int index = 0; index < GetMaxSets(); index++)
            {
                GetHoppingSets()[index] = HoppingSet.FromDevice(store, index);
            }
        }

        /// <summary>
        /// Writes HOPPING_NUM and every set, but not MAX_HOPPING_SETS. The sets array must already
        /// be filled by LoadFromDevice, since nothing else in this class assigns it.
        /// </summary>
        public void SaveToDevice(ConfigStore store)
        {
            store.a("Touch Frontend", "Hopping", "HOPPING_NUM", true).A(GetHoppingNum());
            for (int index = 0; index < GetMaxSets(); index++)
            {
                GetHoppingSets()[index].SaveToDevice(store, index);
            }
        }
    }

}
