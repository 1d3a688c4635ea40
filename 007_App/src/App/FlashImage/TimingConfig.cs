/*
 * Keeps a timing model for six TCON register words, held as whole cycle counts of a fixed clock
 * frequency. FromRegisters and the two loaders built on it decode the words into counts.
 * UpdateFromCodes then turns the stored codes into masks and a filter type, and Recalculate fills
 * in the counts that have no register of their own. Set methods and UnitConverter change one value
 * and let a partner value absorb the difference, and Validate checks the result. ToRegisters
 * writes the counts back with their offsets, and SaveToRegistry uses it as a read-modify-write
 * step. RegisterCodec offers stateless per-field helpers that work on a single word and a
 * frequency.
 */
using System;
using System.Text;
using Capture;
using Control;
using CheckFramework;

namespace App.FlashImage
{
    /// <summary>
    /// Holds counts in cycles of tconFrequency. The constructor is protected, so code outside
    /// derived types gets instances through FromRegisters, LoadFromRegistry, LoadFromDevice or
    /// Clone.
    /// </summary>
    class TimingConfig
    {
        /// <summary>
        /// Static readonly, so it is computed once, when the type is initialised, and is shared by
        /// every instance.
        /// </summary>
        public static readonly double ClockTickBase = 19.0 / ClockSource.aL();
        /// <summary>
        /// Cycles per second: UnitConverter divides a count by it to get seconds. Only the
        /// constructor sets it, so it stays fixed for the life of an instance.
        /// </summary>
        private double tconFrequency;
        /// <summary>
        /// Each count from here through scanEndWait comes from a register, stored one or two below
        /// its value. settleTime, adcQuant and burstTime have no register and are derived by
        /// Recalculate and the Set methods, so they are stale until one of those runs.
        /// </summary>
        private int initTime;
        private int csaResetTime;
        private int csaInitTime;
        private int cdOeOffDelay;
        private int injTime;
        private int adcClockDelay;
        private int adcClockHigh;
        private int adcClockLow;
        private int adcClockNum;
        private int scanEndWait;
        private int adcQuant;
        private int burstTime;
        private int settleTime;
        /// <summary>
        /// Two-bit codes written to Register2. edgeMask and burstMask are 1 shifted left by these
        /// codes, and the mask setters map back the other way.
        /// </summary>
        private uint edgeSelect;
        private uint burstSelect;
        /// <summary>
        /// Two-bit code written to Register1. FilterType(value) and UpdateFromCodes keep it in step
        /// with filterType, while FromRegisters assigns it directly.
        /// </summary>
        private uint filterCode;
        private int edgeMask;
        private int burstMask;
        private SensorChannel filterType;
        private uint csaIsel;
        private uint csaCfb;
        private uint csaLpf;
        private uint shGain;
        /// <summary>
        /// Only LoadFromRegistry sets this, so it is null after LoadFromDevice. SaveToRegistry and
        /// ToString use it only when it is non-null.
        /// </summary>
        private FlashConfig extension;
        /// <summary>
        /// Minimum cycle counts. Validate checks the same numbers written as literals, and
        /// ResetCsaInitTime uses 8.
        /// </summary>
        public const int InjMinCycles = 19;
        public const int CdoeMinCycles = 1;
        public const int CsaInitMinCycles = 8;
        public const int CsaResetMinCycles = 8;
        public const double SecondsPerMicrosecond = 1.0E-06;
        public const double MicrosecondUnit = 1.0E-06;
        /// <summary>
        /// DecodeFrequency indexes this table with bits 1 and 2 of a code. Example: code 4 has
        /// index 2 and gives 0.75.
        /// </summary>
        public static readonly double[] CoarseFactors = new double[4]
        {
            0.25,
            0.5,
            0.75,
            1.0
        };
        /// <summary>
        /// Each entry is the coarse entry times 1.1, the same multiplier DecodeFrequency applies
        /// when bit 0 is set. This lets EncodeFrequency compare a value against every decodable
        /// result.
        /// </summary>
        public static readonly double[] FineFactors = new double[4]
        {
            0.275,
            0.55,
            0.8250000000000001,
            1.1
        };
        /// <summary>
        /// Converter bound to this instance. Clone replaces it so that a copy never reads or writes
        /// the original's counts.
        /// </summary>
        private TimingConfig.UnitConverter units;

        /// <summary>
        /// Every value has a public getter and a same-named setter overload. Most setters are
        /// private, so outside code changes timing through the Set methods, the mask and filter
        /// setters, the CSA and gain setters, or UnitConverter, which as a nested class can call
        /// the private setters.
        /// </summary>
        public double TconFrequency()
        {
            return this.tconFrequency;
        }

        /// <summary>
        /// The only caller is the constructor.
        /// </summary>
        private void TconFrequency(double value)
        {
            this.tconFrequency = value;
        }

        public int InitTime()
        {
            return this.initTime;
        }

        private void InitTime(int value)
        {
            this.initTime = value;
        }

        public int CsaResetTime()
        {
            return this.csaResetTime;
        }

        private void CsaResetTime(int value)
        {
            this.csaResetTime = value;
        }

        public int CsaInitTime()
        {
            return this.csaInitTime;
        }

        private void CsaInitTime(int value)
        {
            this.csaInitTime = value;
        }

        public int CdOeOffDelay()
        {
            return this.cdOeOffDelay;
        }

        private void CdOeOffDelay(int value)
        {
            this.cdOeOffDelay = value;
        }

        public int InjTime()
        {
            return this.injTime;
        }

        private void InjTime(int value)
        {
            this.injTime = value;
        }

        public int AdcClockDelay()
        {
            return this.adcClockDelay;
        }

        private void AdcClockDelay(int value)
        {
            this.adcClockDelay = value;
        }

        public int AdcClockHigh()
        {
            return this.adcClockHigh;
        }

        private void AdcClockHigh(int value)
        {
            this.adcClockHigh = value;
        }

        public int AdcClockLow()
        {
            return this.adcClockLow;
        }

        private void AdcClockLow(int value)
        {
            this.adcClockLow = value;
        }

        public int AdcClockNum()
        {
            return this.adcClockNum;
        }

        private void AdcClockNum(int value)
        {
            this.adcClockNum = value;
        }

        public int ScanEndWait()
        {
            return this.scanEndWait;
        }

        private void ScanEndWait(int value)
        {
            this.scanEndWait = value;
        }

        public int AdcQuant()
        {
            return this.adcQuant;
        }

        private void AdcQuant(int value)
        {
            this.adcQuant = value;
        }

        public int BurstTime()
        {
            return this.burstTime;
        }

        private void BurstTime(int value)
        {
            this.burstTime = value;
        }

        public int SettleTime()
        {
            return this.settleTime;
        }

        private void SettleTime(int value)
        {
            this.settleTime = value;
        }

        public uint EdgeSelect()
        {
            return this.edgeSelect;
        }

        private void EdgeSelect(uint value)
        {
            this.edgeSelect = value;
        }

        public uint BurstSelect()
        {
            return this.burstSelect;
        }

        private void BurstSelect(uint value)
        {
            this.burstSelect = value;
        }

        public int EdgeMask()
        {
            return this.edgeMask;
        }

        /// <summary>
        /// Stores the mask and picks the code from it: 1 gives code 0, 2 gives code 1, and any
        /// other value, including 4, 0 or 8, gives code 2. Example: mask 4 gives code 2, and
        /// UpdateFromCodes turns that back into 1 &lt;&lt; 2 = 4.
        /// </summary>
        public void EdgeMask(int value)
        {
            this.edgeMask = value;
            switch (this.edgeMask)
            {
                case 1:
                    this.EdgeSelect(0U);
                    break;
                case 2:
                    this.EdgeSelect(1U);
                    break;
                default:
                    this.EdgeSelect(2U);
                    break;
            }
        }

        public int BurstMask()
        {
            return this.burstMask;
        }

        /// <summary>
        /// Uses the same mapping as EdgeMask: 1 gives code 0, 2 gives code 1, and anything else
        /// gives code 2. The mask keeps the value passed in even when it does not round-trip, so 8
        /// stays 8 here but becomes 4 after a reload.
        /// </summary>
        public void BurstMask(int value)
        {
            this.burstMask = value;
            switch (this.burstMask)
            {
                case 1:
                    this.BurstSelect(0U);
                    break;
                case 2:
                    this.BurstSelect(1U);
                    break;
                default:
                    this.BurstSelect(2U);
                    break;
            }
        }

        public SensorChannel FilterType()
        {
            return this.filterType;
        }

        /// <summary>
        /// Chooses filterCode from the channel: Channel1 gives 0, Channel2 gives 2, Channel3 gives
        /// 3, and any other channel gives 0. Because UpdateFromCodes reads code 0 as Channel1,
        /// setting Channel0 or Channel4 comes back as Channel1 after a save and reload.
        /// </summary>
        public void FilterType(SensorChannel value)
        {
            this.filterType = value;
            switch (this.filterType)
            {
                case SensorChannel.Channel1:
                    this.filterCode = 0U;
                    break;
                case SensorChannel.Channel3:
                    this.filterCode = 3U;
                    break;
                case SensorChannel.Channel2:
                    this.filterCode = 2U;
                    break;
                default:
                    this.filterCode = 0U;
                    break;
            }
        }

        public uint CsaIsel()
        {
            return this.csaIsel;
        }

        private void CsaIsel(uint value)
        {
            this.csaIsel = value;
        }

        public uint CsaCfb()
        {
            return this.csaCfb;
        }

        /// <summary>
        /// Stores the code as given, with no range check. ToRegisters passes it on unchanged.
        /// </summary>
        public void CsaCfb(uint value)
        {
            this.csaCfb = value;
        }

        public uint CsaLpf()
        {
            return this.csaLpf;
        }

        public void CsaLpf(uint value)
        {
            this.csaLpf = value;
        }

        public uint ShGain()
        {
            return this.shGain;
        }

        public void ShGain(uint value)
        {
            this.shGain = value;
        }

        public FlashConfig Extension()
        {
            return this.extension;
        }

        private void Extension(FlashConfig value)
        {
            this.extension = value;
        }

        /// <summary>
        /// Rounds to the nearest cycle, with ties going to the even count (Math.Round's default).
        /// Example: 2.5e-6 s at 10e6 Hz gives 25.
        /// </summary>
        public static int CyclesFromTime(double seconds, double frequency)
        {
            return (int)Math.Round(seconds * frequency);
        }

        /// <summary>
        /// Exact inverse of CyclesFromTime apart from rounding. Example: 25 cycles at 10e6 Hz gives
        /// 2.5e-6 s. A frequency of 0 yields infinity or NaN, not an exception.
        /// </summary>
        public static double TimeFromCycles(int cycles, double frequency)
        {
            return (double)cycles / frequency;
        }

        public TimingConfig.UnitConverter Units()
        {
            return this.units;
        }

        private void Units(TimingConfig.UnitConverter value)
        {
            this.units = value;
        }

        /// <summary>
        /// The counts stay zero until FromRegisters fills them. The converter only keeps a
        /// reference to this object, so it always sees the current values.
        /// </summary>
        protected TimingConfig(double frequency)
        {
            this.TconFrequency(frequency);
            this.Units(new TimingConfig.UnitConverter(this));
        }

        /// <summary>
        /// MemberwiseClone copies every field shallowly, so the copy shares the same Extension
        /// object. units is rebuilt because the copied reference would still point at the original
        /// instance.
        /// </summary>
        public TimingConfig Clone()
        {
            TimingConfig copy = this.MemberwiseClone() as TimingConfig;
            copy.Units(new TimingConfig.UnitConverter(copy));
            return copy;
        }

        /// <summary>
        /// Decodes the six words into counts, then derives the codes' meanings and the unstored
        /// counts. The order matters: UpdateFromCodes must set EdgeMask before Recalculate, because
        /// the burst sum multiplies InjTime by it.
        /// </summary>
        public static TimingConfig FromRegisters(double frequency, TimingConfig.RawRegisters registers)
        {
            TimingConfig config = new TimingConfig(frequency);
            // Each count is kept one below its value in the register, except CsaResetTime, which
            // is kept two below. ToRegisters subtracts the same offsets with the same argument
            // pairs. Example: if BitField.A returns 10 for Register1 with 0, 9, CsaResetTime
            // becomes 12.
            config.InitTime((int)global::Capture.BitField.A(registers.Register0, 24, 6) + 1);
            config.CsaResetTime((int)global::Capture.BitField.A(registers.Register1, 0, 9) + 2);
            config.CsaInitTime((int)global::Capture.BitField.A(registers.Register1, 9, 8) + 1);
            config.CdOeOffDelay((int)global::Capture.BitField.A(registers.Register2, 0, 9) + 1);
            config.InjTime((int)global::Capture.BitField.A(registers.Register2, 9, 11) + 1);
            config.AdcClockDelay((int)global::Capture.BitField.A(registers.Register3, 3, 5) + 1);
            config.AdcClockHigh((int)global::Capture.BitField.A(registers.Register3, 8, 4) + 1);
            config.AdcClockLow((int)global::Capture.BitField.A(registers.Register3, 12, 4) + 1);
            // No offset: the value read is used directly as the count, and ToRegisters writes it
            // back unchanged.
            config.AdcClockNum((int)global::Capture.BitField.A(registers.Register3, 16, 4));
            config.ScanEndWait((int)global::Capture.BitField.A(registers.Register5, 0, 24) + 1);
            config.EdgeSelect(global::Capture.BitField.A(registers.Register2, 20, 2));
            config.BurstSelect(global::Capture.BitField.A(registers.Register2, 22, 2));
            // Assigned directly rather than through FilterType(value), so a code of 1 is kept as
            // read. UpdateFromCodes derives filterType from it afterwards.
            config.filterCode = global::Capture.BitField.A(registers.Register1, 24, 2);
            config.CsaIsel(global::Capture.BitField.A(registers.Register4, 8, 5));
            config.CsaCfb(global::Capture.BitField.A(registers.Register4, 13, 6));
            config.CsaLpf(global::Capture.BitField.A(registers.Register4, 19, 5));
            config.ShGain(global::Capture.BitField.A(registers.Register4, 24, 3));
            // UpdateFromCodes must run before Recalculate, because ComputeAdcQuantTime reads
            // EdgeMask.
            config.UpdateFromCodes();
            config.Recalculate();
            return config;
        }

        /// <summary>
        /// Writes into the caller's object in place. Each word is passed back in with its current
        /// value, so later writes build on earlier ones, and the words should hold the current
        /// register contents beforehand.
        /// </summary>
        public void ToRegisters(TimingConfig.RawRegisters registers)
        {
            // A count below its offset wraps when cast to uint in an unchecked context. Example:
            // InitTime 0 gives 0xFFFFFFFF.
            registers.Register0 = global::Capture.BitField.A(registers.Register0, 24, 6, (uint)(this.InitTime() - 1));
            registers.Register1 = global::Capture.BitField.A(registers.Register1, 0, 9, (uint)(this.CsaResetTime() - 2));
            registers.Register1 = global::Capture.BitField.A(registers.Register1, 9, 8, (uint)(this.CsaInitTime() - 1));
            registers.Register2 = global::Capture.BitField.A(registers.Register2, 0, 9, (uint)(this.CdOeOffDelay() - 1));
            registers.Register2 = global::Capture.BitField.A(registers.Register2, 9, 11, (uint)(this.InjTime() - 1));
            registers.Register3 = global::Capture.BitField.A(registers.Register3, 3, 5, (uint)(this.AdcClockDelay() - 1));
            registers.Register3 = global::Capture.BitField.A(registers.Register3, 8, 4, (uint)(this.AdcClockHigh() - 1));
            registers.Register3 = global::Capture.BitField.A(registers.Register3, 12, 4, (uint)(this.AdcClockLow() - 1));
            // Written without an offset, matching FromRegisters.
            registers.Register3 = global::Capture.BitField.A(registers.Register3, 16, 4, (uint)this.AdcClockNum());
            registers.Register5 = global::Capture.BitField.A(registers.Register5, 0, 24, (uint)(this.ScanEndWait() - 1));
            registers.Register2 = global::Capture.BitField.A(registers.Register2, 20, 2, this.EdgeSelect());
            registers.Register2 = global::Capture.BitField.A(registers.Register2, 22, 2, this.BurstSelect());
            // Writes filterCode as it is, whether it came from a register or from
            // FilterType(value).
            registers.Register1 = global::Capture.BitField.A(registers.Register1, 24, 2, this.filterCode);
            registers.Register4 = global::Capture.BitField.A(registers.Register4, 8, 5, this.CsaIsel());
            registers.Register4 = global::Capture.BitField.A(registers.Register4, 13, 6, this.CsaCfb());
            registers.Register4 = global::Capture.BitField.A(registers.Register4, 19, 5, this.CsaLpf());
            registers.Register4 = global::Capture.BitField.A(registers.Register4, 24, 3, this.ShGain());
        }

        /// <summary>
        /// Reads the six TCON entries from the store, decodes them through FromRegisters, and then
        /// attaches FlashConfig settings loaded from the same store.
        /// </summary>
        public static TimingConfig LoadFromRegistry(ConfigStore store, double frequency)
        {
            try
            {
                ConfigNode config00 = store.a("TCON", "CONFIG_00", true);
                ConfigNode config01 = store.a("TCON", "CONFIG_01", true);
                ConfigNode config02 = store.a("TCON", "CONFIG_02", true);
                ConfigNode config26 = store.a("TCON", "CONFIG_26", true);
                ConfigNode config42 = store.a("TCON", "CONFIG_42", true);
                ConfigNode config48 = store.a("TCON", "CONFIG_48", true);
                // Register0 to Register5 correspond to CONFIG_00, 01, 02, 26, 42 and 48 in that
                // order, and SaveToRegistry and LoadFromDevice use the same mapping.
                TimingConfig.RawRegisters registers = new TimingConfig.RawRegisters();
                registers.Register0 = (uint)config00.b();
                registers.Register1 = (uint)config01.b();
                registers.Register2 = (uint)config02.b();
                registers.Register3 = (uint)config26.b();
                registers.Register4 = (uint)config42.b();
                registers.Register5 = (uint)config48.b();
                TimingConfig config = FromRegisters(frequency, registers);
                config.Extension(FlashConfig.Load(store));
                return config;
            }
            catch
            {
                // Any exception thrown by the store, the casts or FlashConfig.Load ends up here,
                // so callers must check for null.
                return (TimingConfig)null;
            }
        }

        /// <summary>
        /// Follows the same decoding path as LoadFromRegistry, but the words come from the device's
        /// tcon.config_* parameters.
        /// </summary>
        public static TimingConfig LoadFromDevice(DeviceConnection device, double frequency)
        {
            try
            {
                Parameter2 param00 = device.H().A("tcon.config_00");
                Parameter2 param01 = device.H().A("tcon.config_01");
                Parameter2 param02 = device.H().A("tcon.config_02");
                Parameter2 param26 = device.H().A("tcon.config_26");
                Parameter2 param42 = device.H().A("tcon.config_42");
                Parameter2 param48 = device.H().A("tcon.config_48");
                TimingConfig.RawRegisters registers = new TimingConfig.RawRegisters();
                registers.Register0 = device.B(param00.a());
                registers.Register1 = device.B(param01.a());
                registers.Register2 = device.B(param02.a());
                registers.Register3 = device.B(param26.a());
                registers.Register4 = device.B(param42.a());
                registers.Register5 = device.B(param48.a());
                // No FlashConfig is loaded here, so Extension stays null and SaveToRegistry will
                // skip it.
                return TimingConfig.FromRegisters(frequency, registers);
            }
            catch
            {
                // Any failure while looking up or reading a parameter returns null rather than
                // throwing.
                return (TimingConfig)null;
            }
        }

        /// <summary>
        /// Read-modify-write: it first reads the stored words so that ToRegisters starts from their
        /// current contents, and then writes all six back. It returns true only when every step
        /// completed without an exception.
        /// </summary>
        public bool SaveToRegistry(ConfigStore store)
        {
            try
            {
                ConfigNode config00 = store.a("TCON", "CONFIG_00", true);
                ConfigNode config01 = store.a("TCON", "CONFIG_01", true);
                ConfigNode config02 = store.a("TCON", "CONFIG_02", true);
                ConfigNode config26 = store.a("TCON", "CONFIG_26", true);
                ConfigNode config42 = store.a("TCON", "CONFIG_42", true);
                ConfigNode config48 = store.a("TCON", "CONFIG_48", true);
                TimingConfig.RawRegisters registers = new TimingConfig.RawRegisters();
                registers.Register0 = (uint)config00.b();
                registers.Register1 = (uint)config01.b();
                registers.Register2 = (uint)config02.b();
                registers.Register3 = (uint)config26.b();
                registers.Register4 = (uint)config42.b();
                registers.Register5 = (uint)config48.b();
                // Replaces the timing values in the words just read, then the loop of writes below
                // stores the results.
                this.ToRegisters(registers);
                config00.A((long)registers.Register0);
                config01.A((long)registers.Register1);
                config02.A((long)registers.Register2);
                config26.A((long)registers.Register3);
                config42.A((long)registers.Register4);
                config48.A((long)registers.Register5);
                // Extension is saved only when it is present, so a config from LoadFromDevice
                // writes only the six TCON words.
                if (this.Extension() != null)
                    this.Extension().Save(store);
                return true;
            }
            catch
            {
                // Any exception, whether from reading, writing or the extension save, is reported
                // as false.
                return false;
            }
        }

        /// <summary>
        /// Sets SettleTime to InjTime minus CdOeOffDelay. Example: InjTime 20 and delay 5 give 15.
        /// Validate's rule that InjTime exceed the delay keeps this result positive.
        /// </summary>
        public void ComputeBurstTime()
        {
            this.SettleTime(this.InjTime() - this.CdOeOffDelay());
        }

        /// <summary>
        /// Computes and stores AdcQuant as AdcClockDelay + (AdcClockHigh + AdcClockLow) *
        /// AdcClockNum, leaving ScanEndWait unchanged. Example: 3 + (2 + 2) * 4 = 19. AdcClockNum 0
        /// leaves only the delay.
        /// </summary>
        public int ComputeScanEndWait()
        {
            this.AdcQuant(this.AdcClockDelay() + (this.AdcClockHigh() + this.AdcClockLow()) * this.AdcClockNum());
            return this.AdcQuant();
        }

        /// <summary>
        /// Gives CsaResetTime whatever is left of BurstTime after the other phases. Example:
        /// BurstTime 100, InitTime 10, AdcQuant 19, CsaInitTime 8, InjTime 20 and EdgeMask 2 give
        /// 100 - 77 = 23. The result can be negative, and nothing here clamps it.
        /// </summary>
        public int ComputeInitTime()
        {
            int n = this.BurstTime() - (this.InitTime() + this.AdcQuant() + this.CsaInitTime() + this.InjTime() * this.EdgeMask());
            this.CsaResetTime(n);
            return n;
        }

        /// <summary>
        /// Stores BurstTime as the sum of the phases, where InjTime repeats once per edge in
        /// EdgeMask. Example: 10 + 19 + 12 + 8 + 20 * 2 = 89. AdcQuant must be current, so
        /// ComputeScanEndWait runs before this in Recalculate.
        /// </summary>
        public int ComputeAdcQuantTime()
        {
            this.BurstTime(this.InitTime() + this.AdcQuant() + this.CsaResetTime() + this.CsaInitTime() + this.InjTime() * this.EdgeMask());
            return this.BurstTime();
        }

        /// <summary>
        /// Sets InjTime to the given count and keeps SettleTime fixed, so the delay absorbs the
        /// change. Example: SettleTime 15 with 25 cycles gives a delay of 10. BurstTime is not
        /// updated until ComputeAdcQuantTime or Recalculate runs.
        /// </summary>
        public int SetCdoeDelay(int cycles)
        {
            this.InjTime(cycles);
            this.CdOeOffDelay(this.InjTime() - this.SettleTime());
            return this.CdOeOffDelay();
        }

        /// <summary>
        /// Sets SettleTime and recomputes the delay from the unchanged InjTime, then returns that
        /// delay rather than the settle time. Example: InjTime 20 and 15 cycles give 5. A settle
        /// time at or above InjTime leads to a delay that Validate rejects.
        /// </summary>
        public int SetBurstTime(int cycles)
        {
            this.SettleTime(cycles);
            this.CdOeOffDelay(this.InjTime() - this.SettleTime());
            return this.CdOeOffDelay();
        }

        /// <summary>
        /// The reverse of ComputeAdcQuantTime: it fixes BurstTime and lets CsaResetTime take up the
        /// rest, using the same formula as ComputeInitTime. Example: 100 with the phases from
        /// ComputeInitTime's example gives 23.
        /// </summary>
        public int SetAdcQuantTime(int cycles)
        {
            this.BurstTime(cycles);
            this.CsaResetTime(this.BurstTime() - (this.InitTime() + this.AdcQuant() + this.CsaInitTime() + this.InjTime() * this.EdgeMask()));
            return this.CsaResetTime();
        }

        /// <summary>
        /// Keeps CsaInitTime + CsaResetTime constant, so BurstTime stays correct without a
        /// recalculation. Example: init 8 and reset 12 make a sum of 20, and setting init to 10
        /// leaves reset at 10. A large value can push the reset below Validate's minimum of 8.
        /// </summary>
        public int SetCsaInitTime(int cycles)
        {
            int numBig = this.CsaInitTime() + this.CsaResetTime();
            this.CsaInitTime(cycles);
            this.CsaResetTime(numBig - this.CsaInitTime());
            return this.CsaInitTime();
        }

        /// <summary>
        /// Puts CsaInitTime back to the 8-cycle minimum, with CsaResetTime taking up the
        /// difference.
        /// </summary>
        public void ResetCsaInitTime()
        {
            this.SetCsaInitTime(8);
        }

        /// <summary>
        /// Order matters: AdcQuant from ComputeScanEndWait feeds the BurstTime sum in
        /// ComputeAdcQuantTime. ComputeBurstTime only sets SettleTime, so its position before them
        /// does not affect them.
        /// </summary>
        public void Recalculate()
        {
            this.ComputeBurstTime();
            this.ComputeScanEndWait();
            this.ComputeAdcQuantTime();
        }

        /// <summary>
        /// Turns the register codes into their model values. Codes 0, 2 and 3 map to Channel1,
        /// Channel2 and Channel3, and code 1 maps to Channel0.
        /// </summary>
        private void UpdateFromCodes()
        {
            switch (this.filterCode)
            {
                case 0:
                    this.filterType = SensorChannel.Channel1;
                    break;
                case 2:
                    this.filterType = SensorChannel.Channel2;
                    break;
                case 3:
                    this.filterType = SensorChannel.Channel3;
                    break;
                default:
                    this.filterType = SensorChannel.Channel0;
                    break;
            }
            // Codes 0 to 3 give masks 1, 2, 4 and 8. Only these two shifts set the masks from
            // codes, and the mask setters map back by value.
            this.edgeMask = 1 << (int)this.EdgeSelect();
            this.burstMask = 1 << (int)this.BurstSelect();
        }

        /// <summary>
        /// Runs every check, not stopping at the first failure, and appends one line per failed
        /// rule to messages, which is never cleared. messages is only used when a check fails, so a
        /// null builder causes an exception only then.
        /// </summary>
        public bool Validate(StringBuilder messages)
        {
            bool flag = true;
            // Channel3 is accepted only with BurstMask exactly 4, and Channel2 only with BurstMask
            // 2 or more. Example: Channel2 with mask 1 fails.
            if (this.FilterType() == SensorChannel.Channel3)
            {
                if (this.BurstMask() != 4)
                {
                    messages.AppendFormat("{0} can not be selected in {1} Burst Mode", (object)"Band-Pass Filter", (object)this.BurstMask());
                    messages.AppendLine();
                    flag = false;
                }
            }
            else if (this.FilterType() == SensorChannel.Channel2 && this.BurstMask() < 2)
            {
                messages.AppendFormat("{0} can not be selected in {1} Burst Mode", (object)"High-Pass Filter", (object)this.BurstMask());
                messages.AppendLine();
                flag = false;
            }
            // Minimums are counted in cycles but reported in microseconds through Units. Example:
            // 8 cycles at 10e6 Hz prints 0.8.
            if (this.CsaInitTime() < 8)
            {
                messages.AppendFormat("CsaInit time must be at least {0} us", (object)((double)this.Units().ToSeconds(8) * 1000000.0));
                messages.AppendLine();
                flag = false;
            }
            if (this.CsaResetTime() < 8)
            {
                messages.AppendFormat("CsaReset time must be at least {0} us", (object)((double)this.Units().ToSeconds(8) * 1000000.0));
                messages.AppendLine();
                flag = false;
            }
            if (this.InjTime() < 19)
            {
                messages.AppendFormat("Inj time must be at least {0} us", (object)((double)this.Units().ToSeconds(19) * 1000000.0));
                messages.AppendLine();
                flag = false;
            }
            // The same condition as keeping SettleTime = InjTime - CdOeOffDelay above zero.
            if (this.InjTime() <= this.CdOeOffDelay())
            {
                messages.AppendFormat("Inj time must be greater than CDOEDelay Time");
                messages.AppendLine();
                flag = false;
            }
            if (this.CdOeOffDelay() < 1)
            {
                messages.AppendFormat("CDOE delay must at least {0} us", (object)(this.Units().ToSeconds(1) * 1000000.0));
                messages.AppendLine();
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Bits 1 and 2 select a coarse factor, and bit 0 multiplies it by 1.1. Example: code 5
        /// (binary 101) gives index 2, so 0.75 * 1.1 = 0.825. Bits above bit 2 are ignored.
        /// </summary>
        public static double DecodeFrequency(uint code)
        {
            double factor = TimingConfig.CoarseFactors[(int)code >> 1 & 3];
            if (((int)code & 1) != 0)
                return factor * 1.1;
            else
                return factor;
        }

        /// <summary>
        /// Finds the nearest decodable value. The comparison is strict, so on a tie the coarse
        /// table and the lower index win. Example: 0.8 is 0.05 from coarse 0.75 (code 4) but 0.025
        /// from fine 0.825, so it returns code 5. Input out of range is clamped to the nearest end,
        /// so 2.0 gives code 7.
        /// </summary>
        public static uint EncodeFrequency(double value)
        {
            double bestDistance = double.PositiveInfinity;
            uint code = 0U;
            for (int index = 0; index < TimingConfig.CoarseFactors.Length; ++index)
            {
                double distance = Math.Abs(value - TimingConfig.CoarseFactors[index]);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    code = (uint)(index << 1);
                }
            }
            for (int index = 0; index < TimingConfig.FineFactors.Length; ++index)
            {
                double distance = Math.Abs(value - TimingConfig.FineFactors[index]);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    code = (uint)(index << 1 | 1);
                }
            }
            return code;
        }

        /// <summary>
        /// Builds a multi-line text: frequency, masks, filter name, each count with its time in
        /// microseconds, the CSA codes in decimal and hex, and the extension when it is present.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            // TconFrequency is divided by 1e6 and labelled MHz.
            stringBuilder.AppendFormat("F_tcon = {0}MHz", (object)(this.TconFrequency() / 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0} burst(s) and {1} edge(s)", (object)this.BurstMask(), (object)this.EdgeMask());
            stringBuilder.AppendLine();
            switch (this.FilterType())
            {
                case SensorChannel.Channel1:
                    stringBuilder.AppendLine("Low-pass filter");
                    break;
                case SensorChannel.Channel2:
                    stringBuilder.AppendLine("High-pass filter");
                    break;
                case SensorChannel.Channel3:
                    stringBuilder.AppendLine("Band-pass filter");
                    break;
                case SensorChannel.Channel4:
                    stringBuilder.AppendLine("All-pass filter");
                    break;
                default:
                    stringBuilder.AppendLine("Invalid filter");
                    break;
            }
            // Each time is the count converted through Units and multiplied by 1e6. Example:
            // InitTime 10 at 10e6 Hz prints 1.000us.
            stringBuilder.AppendFormat("{0,-18} = {1,4}cycles({2:F3}us)", (object)"T_init", (object)this.InitTime(), (object)(this.Units().InitTime() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-18} = {1,4}cycles({2:F3}us)", (object)"T_csa_reset", (object)this.CsaResetTime(), (object)(this.Units().CsaResetTime() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-18} = {1,4}cycles({2:F3}us)", (object)"T_csa_init", (object)this.CsaInitTime(), (object)(this.Units().CsaInitTime() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-18} = {1,4}cycles({2:F3}us)", (object)"T_cd_oe_off_delay", (object)this.CdOeOffDelay(), (object)(this.Units().CdOeOffDelay() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-18} = {1,4}cycles({2:F3}us)", (object)"T_inj", (object)this.InjTime(), (object)(this.Units().InjTime() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-18} = {1,4}cycles({2:F3}us)", (object)"T_adc_quant", (object)this.AdcQuant(), (object)(this.Units().AdcQuant() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("    {0,-18} = {1,4}cycles({2:F3}us)", (object)"T_adc_clock_delay", (object)this.AdcClockDelay(), (object)(this.Units().AdcClockDelay() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("    {0,-18} = {1,4}cycles({2:F3}us)", (object)"T_adc_clock_high", (object)this.AdcClockHigh(), (object)(this.Units().AdcClockHigh() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("    {0,-18} = {1,4}cycles({2:F3}us)", (object)"T_adc_clock_low", (object)this.AdcClockLow(), (object)(this.Units().AdcClockLow() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("    {0,-18} = {1,4}", (object)"T_adc_clock_num", (object)this.AdcClockNum());
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-18} = {1,4}cycles({2:F3}us)", (object)"T_burst", (object)this.BurstTime(), (object)(this.Units().BurstTime() * 1000000.0));
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-18} = {1,4}cycles({2:F3}us)", (object)"T_scan_end_wait", (object)this.ScanEndWait(), (object)(this.Units().ScanEndWait() * 1000000.0));
            stringBuilder.AppendLine();
            // The same argument is formatted twice: first right-aligned in decimal, then as
            // two-digit hex. Example: 10 prints as "  10(0x0A)".
            stringBuilder.AppendFormat("{0,-12} = {1,4}(0x{1:X2})", (object)"csa_isel", (object)this.CsaIsel());
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-12} = {1,4}(0x{1:X2})", (object)"csa_cfb", (object)this.CsaCfb());
            stringBuilder.AppendLine();
            stringBuilder.AppendFormat("{0,-12} = {1,4}(0x{1:X2})", (object)"csa_lpf", (object)this.CsaLpf());
            stringBuilder.AppendLine();
            // ShGain is also shown through DecodeFrequency. Example: 5 prints as 0.825.
            stringBuilder.AppendFormat("{0,-12} = {1,4}(0x{1:X2}) => {2}", (object)"sh_gain", (object)this.ShGain(), (object)TimingConfig.DecodeFrequency(this.ShGain()));
            stringBuilder.AppendLine();
            if (this.Extension() != null)
                stringBuilder.Append(this.Extension().ToString());
            return ((object)stringBuilder).ToString();
        }

        /// <summary>
        /// Exposes the owner's counts in seconds. Setters round with ToCycles and write the owner's
        /// fields directly, and nothing triggers Recalculate, so derived counts are refreshed only
        /// by the Apply methods that route through the owner's Set methods.
        /// </summary>
        internal class UnitConverter
        {
            private TimingConfig owner;

            public UnitConverter(TimingConfig owner)
            {
                this.owner = owner;
            }

            /// <summary>
            /// Same rounding as CyclesFromTime, but it reads the owner's frequency at every call.
            /// </summary>
            public int ToCycles(double seconds)
            {
                return (int)Math.Round(seconds * this.owner.TconFrequency());
            }

            /// <summary>
            /// Divides by the owner's current frequency. Example: 12 cycles at 10e6 Hz gives 1.2e-6
            /// s.
            /// </summary>
            public double ToSeconds(int cycles)
            {
                return (double)cycles / this.owner.TconFrequency();
            }

            public double InitTime()
            {
                return this.ToSeconds(this.owner.InitTime());
            }

            /// <summary>
            /// Writes only this one count, so sums such as BurstTime keep their old value until the
            /// owner recalculates.
            /// </summary>
            public void InitTime(double seconds)
            {
                this.owner.InitTime(this.ToCycles(seconds));
            }

            public double CsaResetTime()
            {
                return this.ToSeconds(this.owner.CsaResetTime());
            }

            public void CsaResetTime(double seconds)
            {
                this.owner.CsaResetTime(this.ToCycles(seconds));
            }

            public double CsaInitTime()
            {
                return this.ToSeconds(this.owner.CsaInitTime());
            }

            public void CsaInitTime(double seconds)
            {
                this.owner.CsaInitTime(this.ToCycles(seconds));
            }

            public double CdOeOffDelay()
            {
                return this.ToSeconds(this.owner.CdOeOffDelay());
            }

            public void CdOeOffDelay(double seconds)
            {
                this.owner.CdOeOffDelay(this.ToCycles(seconds));
            }

            public double InjTime()
            {
                return this.ToSeconds(this.owner.InjTime());
            }

            public void InjTime(double seconds)
            {
                this.owner.InjTime(this.ToCycles(seconds));
            }

            public double AdcClockDelay()
            {
                return this.ToSeconds(this.owner.AdcClockDelay());
            }

            public void AdcClockDelay(double seconds)
            {
                this.owner.AdcClockDelay(this.ToCycles(seconds));
            }

            public double AdcClockHigh()
            {
                return this.ToSeconds(this.owner.AdcClockHigh());
            }

            public void AdcClockHigh(double seconds)
            {
                this.owner.AdcClockHigh(this.ToCycles(seconds));
            }

            public double AdcClockLow()
            {
                return this.ToSeconds(this.owner.AdcClockLow());
            }

            public void AdcClockLow(double seconds)
            {
                this.owner.AdcClockLow(this.ToCycles(seconds));
            }

            public double ScanEndWait()
            {
                return this.ToSeconds(this.owner.ScanEndWait());
            }

            public void ScanEndWait(double seconds)
            {
                this.owner.ScanEndWait(this.ToCycles(seconds));
            }

            public double AdcQuant()
            {
                return this.ToSeconds(this.owner.AdcQuant());
            }

            public void AdcQuant(double seconds)
            {
                this.owner.AdcQuant(this.ToCycles(seconds));
            }

            public double BurstTime()
            {
                return this.ToSeconds(this.owner.BurstTime());
            }

            public void BurstTime(double seconds)
            {
                this.owner.BurstTime(this.ToCycles(seconds));
            }

            public double SettleTime()
            {
                return this.ToSeconds(this.owner.SettleTime());
            }

            public void SettleTime(double seconds)
            {
                this.owner.SettleTime(this.ToCycles(seconds));
            }

            /// <summary>
            /// The delay that SetCdoeDelay returns is discarded, so callers read it back through
            /// CdOeOffDelay().
            /// </summary>
            public void ApplyCdoeDelay(double seconds)
            {
                this.owner.SetCdoeDelay(this.ToCycles(seconds));
            }

            /// <summary>
            /// Sets the settle time from seconds and returns the resulting CdOe delay, converted to
            /// seconds, rather than the settle time.
            /// </summary>
            public double ApplyBurstTime(double seconds)
            {
                int cycles = this.owner.SetBurstTime(this.ToCycles(seconds));
                return this.ToSeconds(cycles);
            }

            /// <summary>
            /// Fixes BurstTime from seconds and returns the CsaResetTime that absorbed the
            /// difference, in seconds.
            /// </summary>
            public double ApplyAdcQuantTime(double seconds)
            {
                int cycles = this.owner.SetAdcQuantTime(this.ToCycles(seconds));
                return this.ToSeconds(cycles);
            }

            /// <summary>
            /// Runs the owner's ComputeInitTime, which stores a new CsaResetTime, and returns it in
            /// seconds.
            /// </summary>
            public double ComputeInitTime()
            {
                return this.ToSeconds(this.owner.ComputeInitTime());
            }
        }

        /// <summary>
        /// Six register words that TimingConfig decodes and encodes. Register0 to Register5 hold
        /// CONFIG_00, 01, 02, 26, 42 and 48 respectively, and a new instance starts with all six at
        /// zero.
        /// </summary>
        public class RawRegisters
        {
            public uint Register0;
            public uint Register1;
            public uint Register2;
            public uint Register3;
            public uint Register4;
            public uint Register5;
        }

        /// <summary>
        /// Stateless helpers that each take one register word, plus a frequency where times are
        /// involved. Write and Set methods return a new word, so the caller must store the result.
        /// </summary>
        public class RegisterCodec
        {
            /// <summary>
            /// Subtracts two cycles after scaling. Example: 1.2e-6 s at 10e6 Hz gives 12 - 2 = 10,
            /// and DecodeCycleTimePlusTwo turns 10 back into 1.2e-6 s.
            /// </summary>
            public static uint EncodeCyclesMinusTwo(double seconds, double frequency)
            {
                return (uint)Math.Round(seconds * frequency - 2.0);
            }

            /// <summary>
            /// These three encoders share one formula: cycles minus one, rounded. Example: 1.2e-6 s
            /// at 10e6 Hz gives 11, which the +1 decoders map back to 12 cycles.
            /// </summary>
            public static uint EncodeAdcClockCycles(double seconds, double frequency)
            {
                return (uint)Math.Round(seconds * frequency - 1.0);
            }

            public static uint EncodeBurstCycles(double seconds, double frequency)
            {
                return (uint)Math.Round(seconds * frequency - 1.0);
            }

            public static uint EncodeScanCycles(double seconds, double frequency)
            {
                return (uint)Math.Round(seconds * frequency - 1.0);
            }

            /// <summary>
            /// Drops the lowest bit: masks 1, 2 and 4 give 0, 1 and 2, and 3 gives 1.
            /// </summary>
            public static uint ExtractHalfCode(int value)
            {
                return (uint)(value >> 1);
            }

            public static uint ExtractHalfCodeAlt(int value)
            {
                return (uint)(value >> 1);
            }

            /// <summary>
            /// Looks up a five-entry table by the channel's byte value. A channel whose value is 5
            /// or more throws IndexOutOfRangeException.
            /// </summary>
            public static uint EncodeFilterType(SensorChannel filter)
            {
                return (new uint[5]
                {
                    1U,
                    0U,
                    2U,
                    3U,
                    1U
                })[(int)(byte)filter];
            }

            /// <summary>
            /// Each Decode method pairs one Extract helper with one time or count decoder, using
            /// the argument pairs written in those helpers.
            /// </summary>
            public static double DecodeInitTime(uint register, double frequency)
            {
                return TimingConfig.RegisterCodec.DecodeCycleTimePlusTwo(TimingConfig.RegisterCodec.ExtractInitField(register), frequency);
            }

            public static double DecodeCsaResetTime(uint register, double frequency)
            {
                return TimingConfig.RegisterCodec.DecodeCycleTime(TimingConfig.RegisterCodec.ExtractResetField(register), frequency);
            }

            public static double DecodeCsaInitTime(uint register, double frequency)
            {
                return TimingConfig.RegisterCodec.DecodeBurstTime(TimingConfig.RegisterCodec.ExtractInitFieldAlt(register), frequency);
            }

            public static double DecodeCdOeTime(uint register, double frequency)
            {
                return TimingConfig.RegisterCodec.DecodeScanTime(TimingConfig.RegisterCodec.ExtractInjField(register), frequency);
            }

            /// <summary>
            /// Reads with ExtractEdgeSelect and maps through DecodeClockDividerAlt: codes 0 to 3
            /// give 1, 2, 4 and 0.
            /// </summary>
            public static int DecodeFilterCount(uint register)
            {
                return TimingConfig.RegisterCodec.DecodeClockDividerAlt(TimingConfig.RegisterCodec.ExtractEdgeSelect(register));
            }

            /// <summary>
            /// Reads with ExtractBurstSelect and maps through DecodeClockDivider, with the same 1,
            /// 2, 4, 0 table.
            /// </summary>
            public static int DecodeEdgeCount(uint register)
            {
                return TimingConfig.RegisterCodec.DecodeClockDivider(TimingConfig.RegisterCodec.ExtractBurstSelect(register));
            }

            /// <summary>
            /// Each Write method encodes a value and passes it to the matching Set helper. The word
            /// is a uint passed by value, so only the returned value carries the change.
            /// </summary>
            public static uint WriteInitCode(uint register, double seconds, double frequency)
            {
                return TimingConfig.RegisterCodec.SetInitField(register, TimingConfig.RegisterCodec.EncodeCyclesMinusTwo(seconds, frequency));
            }

            public static uint WriteCsaResetCode(uint register, double seconds, double frequency)
            {
                return TimingConfig.RegisterCodec.SetResetField(register, TimingConfig.RegisterCodec.EncodeAdcClockCycles(seconds, frequency));
            }

            public static uint WriteFilterCode(uint register, SensorChannel filter)
            {
                return TimingConfig.RegisterCodec.SetFilterField(register, TimingConfig.RegisterCodec.EncodeFilterType(filter));
            }

            public static uint WriteSettleCode(uint register, double seconds, double frequency)
            {
                return TimingConfig.RegisterCodec.SetInitFieldAlt(register, TimingConfig.RegisterCodec.EncodeBurstCycles(seconds, frequency));
            }

            public static uint WriteInjCode(uint register, double seconds, double frequency)
            {
                return TimingConfig.RegisterCodec.SetInjField(register, TimingConfig.RegisterCodec.EncodeScanCycles(seconds, frequency));
            }

            public static uint WriteEdgeSelect(uint register, int value)
            {
                return TimingConfig.RegisterCodec.SetEdgeSelect(register, TimingConfig.RegisterCodec.ExtractHalfCodeAlt(value));
            }

            public static uint WriteBurstSelect(uint register, int value)
            {
                return TimingConfig.RegisterCodec.SetBurstSelect(register, TimingConfig.RegisterCodec.ExtractHalfCode(value));
            }

            /// <summary>
            /// Adds two cycles before dividing. Example: code 10 at 10e6 Hz gives 1.2e-6 s.
            /// </summary>
            public static double DecodeCycleTimePlusTwo(uint code, double frequency)
            {
                return (double)(code + 2U) / frequency;
            }

            /// <summary>
            /// Adds one cycle before dividing. Example: code 11 at 10e6 Hz gives 1.2e-6 s.
            /// </summary>
            public static double DecodeCycleTime(uint code, double frequency)
            {
                return (double)(code + 1U) / frequency;
            }

            public static double DecodeBurstTime(uint code, double frequency)
            {
                return (double)(code + 1U) / frequency;
            }

            public static double DecodeScanTime(uint code, double frequency)
            {
                return (double)(code + 1U) / frequency;
            }

            /// <summary>
            /// The lowest two bits index the table. Example: code 2 gives 4, code 3 gives 0, and
            /// code 6 also gives 4.
            /// </summary>
            public static int DecodeClockDivider(uint code)
            {
                return (new int[4]
                {
                    1,
                    2,
                    4,
                    0
                })[(int)code & 3];
            }

            public static int DecodeClockDividerAlt(uint code)
            {
                return (new int[4]
                {
                    1,
                    2,
                    4,
                    0
                })[(int)code & 3];
            }

            /// <summary>
            /// Extract helpers differ only in the argument pair they pass to BitField.A. Some pairs
            /// repeat under different names: (0, 9) appears twice, and (0, 24) is the pair
            /// FromRegisters uses for ScanEndWait in Register5.
            /// </summary>
            public static uint ExtractInitField(uint register)
            {
                return global::Capture.BitField.A(register, 0, 9);
            }

            public static uint ExtractResetField(uint register)
            {
                return global::Capture.BitField.A(register, 9, 8);
            }

            public static uint ExtractInitFieldAlt(uint register)
            {
                return global::Capture.BitField.A(register, 0, 9);
            }

            public static uint ExtractInjField(uint register)
            {
                return global::Capture.BitField.A(register, 9, 11);
            }

            public static uint ExtractCdoeField(uint register)
            {
                return global::Capture.BitField.A(register, 0, 24);
            }

            public static uint ExtractEdgeSelect(uint register)
            {
                return global::Capture.BitField.A(register, 22, 2);
            }

            public static uint ExtractBurstSelect(uint register)
            {
                return global::Capture.BitField.A(register, 20, 2);
            }

            /// <summary>
            /// Set helpers mirror the Extract helpers with the same argument pairs and add the code
            /// as a fourth argument.
            /// </summary>
            public static uint SetInitField(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 0, 9, code);
            }

            public static uint SetResetField(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 9, 8, code);
            }

            public static uint SetFilterField(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 24, 2, code);
            }

            public static uint SetInitFieldAlt(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 0, 9, code);
            }

            public static uint SetInjField(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 9, 11, code);
            }

            public static uint SetCdoeField(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 0, 24, code);
            }

            public static uint SetEdgeSelect(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 22, 2, code);
            }

            public static uint SetBurstSelect(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 20, 2, code);
            }

            /// <summary>
            /// These four pairs, (8, 5), (13, 6), (19, 5) and (24, 3), are the ones FromRegisters
            /// and ToRegisters use for the CSA and gain codes in Register4.
            /// </summary>
            public static uint ExtractCsaIsel(uint register)
            {
                return global::Capture.BitField.A(register, 8, 5);
            }

            public static uint ExtractCsaCfb(uint register)
            {
                return global::Capture.BitField.A(register, 13, 6);
            }

            public static uint ExtractCsaLpf(uint register)
            {
                return global::Capture.BitField.A(register, 19, 5);
            }

            public static uint ExtractShGain(uint register)
            {
                return global::Capture.BitField.A(register, 24, 3);
            }

            public static uint SetCsaIsel(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 8, 5, code);
            }

            public static uint SetCsaCfb(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 13, 6, code);
            }

            public static uint SetCsaLpf(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 19, 5, code);
            }

            public static uint SetShGain(uint register, uint code)
            {
                return global::Capture.BitField.A(register, 24, 3, code);
            }
        }
    }
}
