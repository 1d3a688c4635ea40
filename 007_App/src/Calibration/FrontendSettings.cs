/*
 * Bundles one timing set with four amplifier settings and moves the whole set between a device
 * context section named Set N and a FrontendRegisters record. Timing goes through the MstconConfig
 * held in mstconConfig, while CSA_CFB, SH_GAIN, CSA_LPF and TCOP_GAIN are handled here. Instances
 * come from Load, the register constructor or the copy constructor; the private constructor leaves
 * mstconConfig null until ReadFromFrontend or ImportFrontend fills it. Static tables list the
 * burst, edge and filter combinations and the eight ADC clock delay codes with their ratios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Merging;
using App.ParameterLinks;

namespace Calibration
{
    /// MSTCON configuration.
    class FrontendSettings
    {
        #region Members and properties

        /// MSTCON timing configuration.
        public MstconConfig mstconConfig;

        /// Secondary integrator capacitance setting.
        private byte csaCfb;
        /// Secondary integrator capacitance setting.
        [System.Reflection.Obfuscation(Exclude = true)]
        public byte CsaCfb { get { return csaCfb; } set { csaCfb = value; } }

        /// Sample and hold gain setting.
        private byte shGain;
        /// Sample and hold gain setting.
        [System.Reflection.Obfuscation(Exclude = true)]
        public byte ShGain { get { return shGain; } set { shGain = value; } }

        /// Secondary/Tertiary amplifier low pass filter setting.
        /// 0 (LPF disabled) to 127 (maximum attenuation)
        private byte csaLpf;
        /// Secondary/Tertiary amplifier low pass filter setting.
        /// 0 (LPF disabled) to 127 (maximum attenuation)
        [System.Reflection.Obfuscation(Exclude = true)]
        public byte CsaLpf { get { return csaLpf; } set { csaLpf = value; } }

        /// Post amplifier gain setting.
        private ushort tcopGain;
        /// Post amplifier gain setting.
        [System.Reflection.Obfuscation(Exclude = true)]
        public ushort TCopGain { get { return tcopGain; } set { tcopGain = value; } }

        #endregion // Members and properties

        #region Standard values

        /// Burst/Edge/Ft/Gain configurations.
        public readonly static BurstOption[] burstOptions = new[]
        { 
            new BurstOption(1, 4, SensorFilterType.LowPass, false),
            new BurstOption(1, 2, SensorFilterType.LowPass, false),
            new BurstOption(1, 1, SensorFilterType.LowPass, false),
            new BurstOption(2, 4, SensorFilterType.LowPass, true),
            new BurstOption(2, 2, SensorFilterType.LowPass, true),
            new BurstOption(2, 1, SensorFilterType.LowPass, false),
            new BurstOption(3, 4, SensorFilterType.LowPass, true),
            new BurstOption(3, 2, SensorFilterType.LowPass, true),
            new BurstOption(3, 1, SensorFilterType.LowPass, false),
            new BurstOption(4, 4, SensorFilterType.LowPass, true),
            new BurstOption(4, 4, SensorFilterType.BandPass, true),
            new BurstOption(4, 2, SensorFilterType.LowPass, true),
            new BurstOption(4, 2, SensorFilterType.BandPass, true),
            new BurstOption(4, 1, SensorFilterType.LowPass, false),
            new BurstOption(4, 1, SensorFilterType.BandPass, false),
            new BurstOption(5, 4, SensorFilterType.LowPass, false),
            new BurstOption(5, 2, SensorFilterType.LowPass, false),
            new BurstOption(5, 1, SensorFilterType.LowPass, false),
            new BurstOption(6, 4, SensorFilterType.LowPass, false),
            new BurstOption(6, 2, SensorFilterType.LowPass, false),
            new BurstOption(6, 1, SensorFilterType.LowPass, false),
            new BurstOption(7, 4, SensorFilterType.LowPass, false),
            new BurstOption(7, 2, SensorFilterType.LowPass, false),
            new BurstOption(7, 1, SensorFilterType.LowPass, false),
            new BurstOption(8, 4, SensorFilterType.LowPass, false),
            new BurstOption(8, 4, SensorFilterType.BandPass, false),
            new BurstOption(8, 2, SensorFilterType.LowPass, false),
            new BurstOption(8, 2, SensorFilterType.BandPass, false),
            new BurstOption(8, 1, SensorFilterType.LowPass, false),
            new BurstOption(8, 1, SensorFilterType.BandPass, false)
        };

        /// Valid ADC clock delays.
        public readonly static DelayOption[] delayOptions = new[]
        { 
            new DelayOption(0, 0.1875),
            new DelayOption(2, 0.375),
            new DelayOption(4, 0.5625),
            new DelayOption(6, 0.75),
            new DelayOption(1, 0.20625),
            new DelayOption(3, 0.4125),
            new DelayOption(5, 0.61875),
            new DelayOption(7, 0.825)
        };

        /// Delay factors indexed by delay code.
        public readonly static double[] delayFactors = new[]
        {
            0.1875,
            0.20625,
            0.375,
            0.4125,
            0.5625,
            0.61875,
            0.75,
            0.825
        };

        /// Valid ADC clock delays as objects.
        private static object[] delayOptionObjects = System.Array.ConvertAll(FrontendSettings.delayOptions, option => (object) option);

        /// Valid ADC clock delays as objects.
        public static object[] GetDelayObjects() {return delayOptionObjects;}

        #endregion // Standard values

        #region Constructors

        /// Constructor.
        private FrontendSettings()
        {
            
        }

        /// Creates settings from frontend register values.
        public FrontendSettings(FrontendRegisters registers)
        {
            // Delegates to ImportFrontend, so register-built and imported settings decode
            // identically.
            ImportFrontend(registers);
        }

        #endregion // Constructors

        #region Functions

        /// Lookup tables.
        public static BurstOption FindBurstOption(int bursts, int edges, SensorFilterType polarity)
        {
            // Linear search over burstOptions; each combination of bursts, edges and polarity
            // appears once, so the first match is the only one.
            foreach (var option in burstOptions)
            {
                if (option.Bursts == bursts && option.Edges == edges && option.Polarity == polarity)
                    return option;
            }

            // Combinations absent from the table, such as 5 bursts with BandPass polarity,
            // return null, so callers must check.
            return null;
        }

        /// <summary>
        /// Looks up by Code rather than position, since delayOptions lists even codes first.
        /// </summary>
        public static DelayOption FindDelayOption(byte code)
        {
            foreach (var option in delayOptions)
            {
                if (option.Code == code)
                    return option;
            }

            // An unknown code, e.g. 9, falls back to the code 0 entry.
            return delayOptions[0];
        }

        public static double DelayFactor(byte code)
        {
            // delayFactors is indexed by code, so each entry equals the Ratio of the DelayOption
            // with that Code. The mask keeps any byte in range, e.g. code 9 reads index 1,
            // 0.20625.
            return delayFactors[code & 0x07];
        }

        #endregion // Functions

        #region Copy constructors

        /// Copy constructor.
        public FrontendSettings(FrontendSettings other)
        {
            // Deep-copies the timing through MstconConfig's copy constructor, which also
            // recomputes its totals, so later edits to either object stay separate.
            mstconConfig = new MstconConfig(other.mstconConfig);
            CsaCfb = other.CsaCfb;
            ShGain = other.ShGain;
            CsaLpf = other.CsaLpf;
            TCopGain = other.TCopGain;
        }

        #endregion // Copy constructors

        #region File functions

        /// Get parameters from device context.
        /// -context: Device context.
        /// -setNumber: Setting number.
        public static FrontendSettings Load(DeviceContext context, int setNumber)
        {
            // setNumber becomes the section name, e.g. 2 reads section Set 2.
            FrontendSettings settings = new FrontendSettings();
            settings.ReadFromFrontend(context, setNumber);
            return settings;
        }

        /// Get standard burst options.
        /// -enabledOnly: return only the enabled options or all of them
        public static object[] GetBurstOptions(bool enabledOnly = true)
        {
            // Of the 30 table rows, only the eight with 2, 3 or 4 bursts and 2 or 4 edges are
            // enabled.
            if (enabledOnly)
            {
                // Keep only enabled options.
                var enabled = new List<BurstOption>();

                foreach (var option in burstOptions)
                {
                    if (option.Enabled)
                        enabled.Add(option);
                }

                // Returned as object[] in table order; the elements are the shared table entries,
                // not copies.
                return System.Array.ConvertAll(enabled.ToArray(), item => (object) item);
            }

            return System.Array.ConvertAll(burstOptions, item => (object) item);
        }

        /// Get parameters from device context.
        /// -context: Device context.
        /// -setNumber: Setting number.
        public void ReadFromFrontend(DeviceContext context, int setNumber)
        {
            string section = "Set " + setNumber;
            // The timing registers are read from the same section through MstconConfig.Load.
            mstconConfig = MstconConfig.Load(context, section);
            
            // Other.
            ValueSlot slot = context.FindValue("Touch Frontend", section, "CSA_CFB", true);
            // These three slots are dereferenced directly, while TCOP_GAIN below falls back to 0
            // when FindValue returns null.
            CsaCfb = (byte) slot.GetValue();

            slot = context.FindValue("Touch Frontend", section, "SH_GAIN", true);
            ShGain = (byte) slot.GetValue();
            
            slot = context.FindValue("Touch Frontend", section, "CSA_LPF", true);
            CsaLpf = (byte) slot.GetValue();

            slot = context.FindValue("Touch Frontend", section, "TCOP_GAIN", true);
            TCopGain = (ushort) (slot?.GetValue() ?? 0);
        }

        /// Save parameters to device context.
        /// -context: Device context.
        /// -setNumber: Setting number.
        public void WriteToFrontend(DeviceContext context, int setNumber)
        {
            string section = "Set " + setNumber;
            // Writes to the same section ReadFromFrontend reads, so a write followed by a read
            // returns these values.
            mstconConfig.WriteRegisters(context, "Touch Frontend", section);

            // Other.
            context.FindValue("Touch Frontend", section, "CSA_CFB", true).SetValue(CsaCfb);
            context.FindValue("Touch Frontend", section, "SH_GAIN", true).SetValue(ShGain);
            context.FindValue("Touch Frontend", section, "CSA_LPF", true).SetValue(CsaLpf);
            // Skipped without error when the context has no TCOP_GAIN slot, matching the read
            // side's default of 0.
            context.FindValue("Touch Frontend", section, "TCOP_GAIN", true)?.SetValue(TCopGain);
        }

        #endregion // File functions

        #region Conversion functions

        /// Parse values from frontend registers.
        public void ImportFrontend(FrontendRegisters registers)
        {
            // Replaces the timing object instead of updating it, so references to the previous
            // MstconConfig keep the old values.
            mstconConfig = MstconConfig.FromFrontend(registers);
            
            // Other.
            CsaCfb = (byte) registers.CsaCfb;
            ShGain = (byte) registers.ShGain;
            CsaLpf = (byte) registers.CsaLpf;
            TCopGain = (ushort) registers.TCopGain;
        }

        /// Return values for frontend registers.
        public FrontendRegisters ExportFrontend()
        {
            FrontendRegisters registers = new FrontendRegisters();
            // ToFrontend fills the timing words first; the amplifier fields below are then set on
            // the same record.
            mstconConfig.ToFrontend(ref registers);
            
            // Other.
            registers.CsaCfb = CsaCfb;
            registers.ShGain = ShGain;
            registers.CsaLpf = CsaLpf;
            registers.TCopGain = TCopGain;

            return registers;
        }

        #endregion // Conversion functions

        #region Validation functions

        /// Parameter validation check.
        public bool IsValid()
        {
            // Timing is checked first; the amplifier ranges are 0 to 63, 0 to 7 and 0 to 127, and
            // TCopGain is not range-checked.
            if (!mstconConfig.IsValid())
                return false;

            // Other.
            if (CsaCfb < 0 || CsaCfb > 63)
                return false;

            if (ShGain < 0 || ShGain > 7)
                return false;

            if (CsaLpf < 0 || CsaLpf > 127)
                return false;

            return true;
        }

        #endregion // Validation functions

        #region Calibration functions

        public bool TryConfigureBurst(int bursts, int edges, SensorFilterType filterType, float injTime, float burstTime, float sampleTime)
        {
            // Only the timing changes; the amplifier settings keep their values.
            return mstconConfig.TryConfigure(bursts, edges, filterType, injTime, burstTime, sampleTime);
        }

        #endregion // Calibration functions
    }
}
