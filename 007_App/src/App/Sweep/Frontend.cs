/*
 * Holds one set of touch front-end settings, which is a TimingConfig plus four gain and filter
 * bytes, and moves it between a device, a TimingRecord and copies. Static tables built in the
 * static constructor list the allowed burst, edge and filter combinations and the clock codes with
 * their scale values, and the Find and Get helpers search them. Device reads and writes name
 * registers in the "Touch Frontend" section under "Set N". Every copy, read, write, load and
 * export handles the timing block first and then the four bytes. IsValid checks the timing and the
 * byte ranges, while TryConfigure changes only the timing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using App.ParameterLinks;
using App.Sweep;
using App.Merging;
using C;
using B;
using BurstPolarity = FrontendEnums.BurstPolarity;
using FilterType = FrontendEnums.FilterType;

namespace App.Sweep
{
    internal class Frontend
    {
        // Static Properties
        public static readonly BurstSetting[] BurstSettingTable;

        /// <summary>
        /// Linear search that returns the first entry whose bursts, edges and filter all match, or
        /// null when none does. Each triple appears at most once in the table, so (4, 4, BandPass)
        /// finds its single row and (4, 4, HighPass) returns null.
        /// </summary>
        public static BurstSetting FindBurstSetting(int numBursts, int numEdges, FilterType filter)
        {
            foreach (BurstSetting setting in BurstSettingTable)
            {
                if (setting.bursts == numBursts && setting.edges == numEdges && setting.filter == filter)
                    return setting;
            }
            return null;
        }

        /// <summary>
        /// Maps each code 0–7 to a scale value. Index 0 holds code 0, which FindClockDivider falls
        /// back to.
        /// </summary>
        public static readonly ClockDivider[] ClockDividerTable;

        public static ClockDivider FindClockDivider(byte csaLpf)
        {
            foreach (ClockDivider divider in ClockDividerTable)
            {
                if (divider.code == csaLpf)
                    return divider;
            }
            // Any csaLpf with no entry, such as 8 or anything else from 8 up to the 31 that
            // IsValid accepts, yields the code-0 entry rather than null.
            return ClockDividerTable[0];
        }

        public static readonly double[] ClockScaleTable;

        public static double GetClockScale(byte shGain)
        {
            // Only the low three bits of shGain select the entry, so the index is always 0–7. For
            // example, shGain 9 (binary 1001) reads index 1, which is 0.20625...
            return ClockScaleTable[shGain & 0x7];
        }

        /// <summary>
        /// Filled once by the static constructor with the ClockDividerTable entries boxed as
        /// objects. The array is new, but its elements are the same ClockDivider instances.
        /// </summary>
        private static object[] cache;
        public static object[] GetCache() { return cache; }
        private static void SetCache(object[] value) { cache = value; }

        /// <summary>
        /// IsValid, WriteToDevice, ExportToRecord and LoadFromRecord dereference this field, so it
        /// must be assigned before they run.
        /// </summary>
        public TimingConfig timing;
        private byte csaCfb;
        private byte shGain;
        private byte csaLpf;
        private ushort tCopGain;

        static Frontend()
        {
            // Fifteen entries, where the two optional flags set IsSelectable and IsAlternate.
            // Eight entries are selectable, and six of those, all low-pass, are also alternate.
            BurstSettingTable = new BurstSetting[]
            {
                new BurstSetting(1, 4, FilterType.LowPass),
                new BurstSetting(1, 2, FilterType.LowPass),
                new BurstSetting(1, 1, FilterType.LowPass),
                new BurstSetting(2, 4, FilterType.LowPass, true, true),
                new BurstSetting(2, 2, FilterType.LowPass, true, true),
                new BurstSetting(2, 1, FilterType.LowPass),
                new BurstSetting(3, 4, FilterType.LowPass, true, true),
                new BurstSetting(3, 2, FilterType.LowPass, true, true),
                new BurstSetting(3, 1, FilterType.LowPass),
                new BurstSetting(4, 4, FilterType.LowPass, true, true),
                new BurstSetting(4, 4, FilterType.BandPass, true),
                new BurstSetting(4, 2, FilterType.LowPass, true, true),
                new BurstSetting(4, 2, FilterType.BandPass, true),
                new BurstSetting(4, 1, FilterType.LowPass),
                new BurstSetting(4, 1, FilterType.BandPass)
            };

            ClockDividerTable = new ClockDivider[]
            {
                new ClockDivider(0, 0.1875),
                new ClockDivider(2, 0.375),
                new ClockDivider(4, 0.5625),
                new ClockDivider(6, 0.75),
                new ClockDivider(1, 0.20625000000000002),
                new ClockDivider(3, 0.41250000000000003),
                new ClockDivider(5, 0.61875),
                new ClockDivider(7, 0.8250000000000001)
            };

            // Holds the same eight values as ClockDividerTable but ordered by code. As a result,
            // GetClockScale(i) and FindClockDivider(i).scale agree for i from 0 to 7: index 1 is
            // 0.20625..., which matches the entry for code 1.
            ClockScaleTable = new double[]
            {
                0.1875, 0.20625000000000002,
                0.375, 0.41250000000000003,
                0.5625, 0.61875,
                0.75, 0.8250000000000001,
            };

            // Must run after ClockDividerTable is assigned, because Array.ConvertAll throws on a
            // null array.
            SetCache(Array.ConvertAll(ClockDividerTable, c => (Object)c));
        }

        // Static Methods and Converters
        public static Object[] DefaultBurstSettings()
        {
            // Returns new instances rather than table rows, so both carry false flags and are not
            // reference-equal to the matching table entries.
            return new Object[] { new BurstSetting(4, 4, FilterType.LowPass), new BurstSetting(4, 1, FilterType.LowPass) };
        }

        public static Object[] GetBurstSettingOptions(bool filter = true)
        {
            // When filter is true, only IsSelectable entries are returned, in table order. When it
            // is false, the whole table is returned.
            if (filter)
            {
                List<BurstSetting> selected = new List<BurstSetting>();
                foreach (BurstSetting setting in BurstSettingTable)
                {
                    if (setting.IsSelectable)
                        selected.Add(setting);
                }
                return Array.ConvertAll(selected.ToArray(), rhs => (Object)rhs);
            }
            return Array.ConvertAll(BurstSettingTable, rhs => (Object)rhs);
        }

        public static Object[] GetSelectableBurstSettings()
        {
            List<BurstSetting> selected = new List<BurstSetting>();
            foreach (BurstSetting setting in BurstSettingTable)
            {
                // Selects by IsAlternate, not IsSelectable. This gives the six low-pass rows with
                // two to four bursts and two or four edges.
                if (setting.IsAlternate)
                    selected.Add(setting);
            }
            return Array.ConvertAll(selected.ToArray(), rhs => (Object)rhs);
        }

        // Properties
        [Obfuscation(Exclude = true)]
        public byte CsaCfb
        {
            get { return this.csaCfb; }
            set { this.csaCfb = value; }
        }

        [Obfuscation(Exclude = true)]
        public byte ShGain
        {
            get { return this.shGain; }
            set { this.shGain = value; }
        }

        [Obfuscation(Exclude = true)]
        public byte CsaLpf
        {
            get { return this.csaLpf; }
            set { this.csaLpf = value; }
        }

        [Obfuscation(Exclude = true)]
        public ushort TCopGain
        {
            get { return this.tCopGain; }
            set { this.tCopGain = value; }
        }

        // Constructors
        private Frontend() { }

        public Frontend(Frontend rhs)
        {
            // TimingConfig's copy constructor copies the primary timing fields and recomputes the
            // derived ones, so the copy does not share a timing object with rhs.
            this.timing = new TimingConfig(rhs.timing);
            this.CsaCfb = rhs.CsaCfb;
            this.ShGain = rhs.ShGain;
            this.CsaLpf = rhs.CsaLpf;
            this.TCopGain = rhs.TCopGain;
        }

        public Frontend(TimingRecord record)
        {
            // A TimingConfig must already exist before LoadFromRecord runs, because it decodes
            // into the existing object rather than replacing it.
            this.timing = TimingConfig.CreateDefault();
            this.LoadFromRecord(record);
        }

        // Creators
        public static Frontend LoadFromDevice(DeviceContext device, int setNumber)
        {
            // The private parameterless constructor leaves timing null until ReadFromDevice
            // assigns it.
            Frontend retval = new Frontend();
            retval.ReadFromDevice(device, setNumber);
            return retval;
        }

        public void ReadFromDevice(DeviceContext device, int setNumber)
        {
            // Set names are built as "Set " plus the number, so 2 gives "Set 2". Reads and writes
            // of one set must use the same number.
            string setName = "Set " + setNumber.ToString();
            this.timing = TimingConfig.LoadFromDevice(device, setName);
            ConfigRegister register;
            register = device.a("Touch Frontend", setName, "CSA_CFB", true);
            // The cast to byte keeps only the low eight bits of the value that was read.
            this.CsaCfb = (byte)register.b();
            register = device.a("Touch Frontend", setName, "SH_GAIN", true);
            this.ShGain = (byte)register.b();
            register = device.a("Touch Frontend", setName, "CSA_LPF", true);
            this.CsaLpf = (byte)register.b();
            register = device.a("Touch Frontend", setName, "TCOP_GAIN", true);
            // TCOP_GAIN is the only register here allowed to be missing. A null lookup leaves
            // TCopGain at 0.
            this.TCopGain = (ushort)(register != null ? register.b() : 0);
        }

        public void WriteToDevice(DeviceContext device, int setNumber)
        {
            string setName = "Set " + setNumber.ToString();
            this.timing.WriteRegisters(device, "Touch Frontend", setName);
            device.a("Touch Frontend", setName, "CSA_CFB", true).A(this.CsaCfb);
            device.a("Touch Frontend", setName, "SH_GAIN", true).A(this.ShGain);
            device.a("Touch Frontend", setName, "CSA_LPF", true).A(this.CsaLpf);
            // The null-conditional skips the write when TCOP_GAIN is absent, which matches
            // ReadFromDevice.
            device.a("Touch Frontend", setName, "TCOP_GAIN", true)?.A(this.TCopGain);
        }

        public void LoadFromRecord(TimingRecord record)
        {
            this.timing.LoadFromRecord(record);
            // The byte-to-record field mapping mirrors ExportToRecord field for field, and the two
            // must change together.
            this.CsaCfb = record.aww;
            this.ShGain = record.awv;
            this.CsaLpf = record.awx;
            this.TCopGain = record.awz;
        }

        public void ExportToRecord(ref TimingRecord record)
        {
            // record is passed by ref so the timing words and the bytes written here reach the
            // caller's variable.
            this.timing.ExportToRecord(ref record);
            record.aww = this.CsaCfb;
            record.awv = this.ShGain;
            record.awx = this.CsaLpf;
            record.awz = this.TCopGain;
        }

        // Methods
        public bool IsValid()
        {
            if (!this.timing.IsValid())
                return false;

            // Accepted bounds are CsaCfb 0–63, ShGain 0–7 and CsaLpf 0–31. TCopGain is not
            // checked.
            if (this.CsaCfb < 0 || this.CsaCfb > 63)
                return false;

            if (this.ShGain < 0 || this.ShGain > 7)
                return false;

            if (this.CsaLpf < 0 || this.CsaLpf > 31)
                return false;

            return true;
        }

        public bool TryConfigure(int numBursts, int numEdges, BurstPolarity burstPol,
            float ntouch, float ninit, float nstartup)
        {
            // Only the timing changes, and the four bytes keep their values. On a false result the
            // timing is left exactly as it was.
            return this.timing.TryConfigure(numBursts, numEdges, burstPol, ntouch, ninit, nstartup);
        }
    }

    /// <summary>
    /// A plain record of one allowed combination. The two flags decide which option lists include
    /// it.
    /// </summary>
    internal class BurstSetting
    {
        public int bursts;
        public int edges;
        public FilterType filter;
        public bool IsSelectable;
        public bool IsAlternate;

        public BurstSetting(int numBursts, int numEdges, FilterType filterType, bool isSelectable = false, bool isAlternate = false)
        {
            this.bursts = numBursts;
            this.edges = numEdges;
            this.filter = filterType;
            this.IsSelectable = isSelectable;
            this.IsAlternate = isAlternate;
        }

        public override string ToString()
        {
            // For example, 4 bursts and 1 edge gives "4-burst/1-edge/" followed by the name
            // EnumNames.A returns for the filter.
            string filterName = EnumNames.A(this.filter);
            return string.Format("{0}-burst/{1}-edge/{2}", this.bursts, this.edges, filterName);
        }
    }

    internal class ClockDivider
    {
        public byte code;
        public double scale;

        public ClockDivider(byte csaLpf, double voltageGain)
        {
            this.code = csaLpf;
            this.scale = voltageGain;
        }

        public override string ToString()
        {
            // Prints the code in binary padded to three digits. Code 5 with scale 0.61875 gives
            // "[101] 0.61875", using the current culture's number format.
            return string.Format("[{0}] {1}", System.Convert.ToString(this.code, 2).PadLeft(3, '0'), this.scale);
        }
    }
}
