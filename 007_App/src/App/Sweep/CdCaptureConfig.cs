/*
 * Reads a block of TCON registers into a settings structure and two tables of 6-bit values,
 * derives the list of usable lines from them, and writes everything back on Save. Load reads
 * CONFIG_01, 03, 04, 17 and 44 into Settings and calls ComputeBounds. It then fills Timing from
 * CONFIG_04 and CONFIG_05 to CONFIG_16, and BackupParams from CONFIG_18 to CONFIG_25, before
 * filtering a copy of Timing into ValidLines. Save writes Settings back and then calls
 * WriteTables, which repacks both tables into the same registers. Register numbers are formatted
 * in decimal, so loop value 0x12 names CONFIG_18.
 */
namespace App.Sweep
{
    using System.Text;
    using App.Merging;
    using App.ParameterLinks;

    internal class CdCaptureConfig
    {
        /// <summary>
        /// Matches the 50 entries ReadTiming fills: two from CONFIG_04 plus four from each of the
        /// 12 registers CONFIG_05 to CONFIG_16.
        /// </summary>
        private const int LineCount = 50;

        /// <summary>
        /// Matches the 32 backup entries: four from each of the 8 registers CONFIG_18 to CONFIG_25.
        /// </summary>
        private const int BackupCount = 32;

        /// <summary>
        /// Fields decoded from the five control registers; Save writes them back to the same
        /// places.
        /// </summary>
        public CdSettings Settings;
        /// <summary>
        /// Set by ComputeBounds from MuxMode.
        /// </summary>
        public LineRange Bounds;

        /// <summary>
        /// One 6-bit value per line, indexes 0 to 49, in the order ReadTiming unpacks them;
        /// WriteTables writes it back as stored.
        /// </summary>
        public int[] Timing;

        /// <summary>
        /// Timing values that pass both the line-range and select-mask filters, packed to the front
        /// in line order, with -1 filling the rest of the 50 entries.
        /// </summary>
        public int[] ValidLines;

        public int[] BackupParams;

        public CdCaptureConfig() {
            this.Settings = default(CdSettings);
        }

        public static CdCaptureConfig Load(DeviceContext context)
        {
            CdCaptureConfig config = new CdCaptureConfig();

            int index;

            ConfigRegister config01 = context.a("TCON", "CONFIG_01", true);

            ConfigRegister config03 = context.a("TCON", "CONFIG_03", true);

            ConfigRegister config04 = context.a("TCON", "CONFIG_04", true);

            ConfigRegister config17 = context.a("TCON", "CONFIG_17", true);

            ConfigRegister config44 = context.a("TCON", "CONFIG_44", true);

            config.Settings.Start = C.BitField.A((uint)config01.b(), 18, 6);

            config.Settings.Stop = C.BitField.A((uint)config01.b(), 26, 6);

            // The low 32 bits come from CONFIG_03 and bits 32 to 49 from the low 18 bits of
            // CONFIG_04; the higher CONFIG_04 bits hold Timing[0] and Timing[1] instead.
            config.Settings.SelectMask = (ulong)(((config04.b() & 0x3ffff) << 32) | config03.b());

            config.Settings.CsSelect = (uint)config17.b();

            config.Settings.MuxMode = (byte)C.BitField.A((uint)config44.b(), 24, 7);

            // ComputeBounds reads MuxMode, so it must run after MuxMode is set above.
            config.ComputeBounds();

            config.Timing = config.ReadTiming(context);

            config.BackupParams = config.ReadBackupParams(context);

            // Filters a copy so that Timing keeps every raw value for WriteTables.
            int[] lines = (int[])config.Timing.Clone();

            index = 0;

            for(; index < lines.Length; index++)
            {
                if (index < config.Settings.Start)
                {
                    lines[index] = -1;
                }

                if (index > config.Settings.Stop)
                {
                    lines[index] = -1;
                }
            }

            index = 0;

            // For each value whose SelectMask bit is clear, clears every line still holding that
            // value, so a value survives only if its line is in range and its bit is set; only
            // values 0 to 49 are tested.
            for(; index < lines.Length; index++)
            {
                if ((config.Settings.SelectMask & (((ulong)1) << index)) == 0)
                {
                    for(int line = 0; line < lines.Length; line++)
                    {
                        if (lines[line] == index)
                        {
                            lines[line] = -1;
                        }
                    }
                }
            }

            config.ValidLines = new int[50];

            index = 0;

            // Compacts the surviving values in line order; e.g. lines [-1, 7, -1, 3, ...] give
            // ValidLines starting 7, 3, followed by -1 padding.
            for(int line = 0; line < lines.Length; line++)
            {
                if (lines[line] >= 0)
                {
                    config.ValidLines[index] = lines[line];

                    index++;
                }
            }

            for(; index < config.ValidLines.Length; index++)
            {
                config.ValidLines[index] = -1;
            }

            return config;
        }

        /// <summary>
        /// Starts at 43 and 25, then counts each of MuxMode's low 7 bits: a set bit raises Stop and
        /// a clear bit raises Start, so Start + Stop is always 75. E.g. MuxMode 0x03 gives Stop 27
        /// and Start 48.
        /// </summary>
        public void ComputeBounds()
        {
            this.Bounds.Start = 43U;
            this.Bounds.Stop = 25U;

            for(int bit = 0; bit < 7; bit++)
            {
                if ((this.Settings.MuxMode & (1 << bit)) != 0)
                {
                    this.Bounds.Stop++;
                }
                else
                {
                    this.Bounds.Start++;
                }
            }
        }

        /// <summary>
        /// CONFIG_03 and CONFIG_17 are replaced whole from Settings, while CONFIG_01, CONFIG_04 and
        /// CONFIG_44 are rebuilt from the values they currently return.
        /// </summary>
        public void Save(DeviceContext context)
        {
            ConfigRegister config01 = context.a("TCON", "CONFIG_01", true);

            ConfigRegister config03 = context.a("TCON", "CONFIG_03", true);

            ConfigRegister config04 = context.a("TCON", "CONFIG_04", true);

            ConfigRegister config17 = context.a("TCON", "CONFIG_17", true);

            ConfigRegister config44 = context.a("TCON", "CONFIG_44", true);

            uint value01 = (uint)config01.b();

            uint value03 = (uint)config03.b();

            uint value04 = (uint)config04.b();

            uint value17 = (uint)config17.b();

            uint value44 = (uint)config44.b();

            value01 = C.BitField.A(value01, 18, 6, this.Settings.Start);

            value01 = C.BitField.A(value01, 26, 6, this.Settings.Stop);

            value03 = (uint)(this.Settings.SelectMask & 0xffffffff);

            // Keeps bits 18 to 31, where Timing[0] and Timing[1] sit, and clears the low 18 bits
            // for the upper select-mask bits.
            value04 &= 0xfffc0000;

            value04 |= (uint)((this.Settings.SelectMask & 0x3fffff00000000) >> 32);

            value17 = this.Settings.CsSelect;

            value44 = C.BitField.A(value44, 24, 7, (int)this.Settings.MuxMode);

            config01.A(value01);

            config03.A(value03);

            config04.A(value04);

            config17.A(value17);

            config44.A(value44);

            // Runs after the five writes above. It rebuilds the upper bits of CONFIG_04 from
            // Timing and keeps only the low 18 bits of the value b() returns at that point.
            this.WriteTables(context);
        }

        /// <summary>
        /// Entries 0 and 1 come from bits 18 and 24 of CONFIG_04. Entries 2 to 49 come four per
        /// register from CONFIG_05 to CONFIG_16, each the low 6 bits of one byte. E.g. CONFIG_07
        /// byte 2 lands at 2 + 2*4 + 2 = 12.
        /// </summary>
        private int[] ReadTiming(DeviceContext context)
        {
            ConfigRegister register;

            string name;

            int[] values = new int[50];

            register = context.a("TCON", "CONFIG_04", true);

            values[0] = (int)((register.b() >> 18) & 0x3f);

            values[1] = (int)((register.b() >> 24) & 0x3f);

            for(int number = 5; number < 0x11; number++)
            {
                name = "CONFIG_" + number.ToString("D2");

                register = context.a("TCON", name, true);

                for(int slot = 0; slot < 4; slot++)
                {
                    values[2 + ((number - 5) * 4) + slot] = (int)((register.b() >> (slot * 8)) & 0x3f);
                }
            }

            return values;
        }

        /// <summary>
        /// Uses the same byte layout as ReadTiming over CONFIG_18 to CONFIG_25: 8 registers of 4
        /// bytes fill all 32 entries, e.g. CONFIG_20 byte 1 goes to index (20-18)*4+1 = 9.
        /// </summary>
        private int[] ReadBackupParams(DeviceContext context)
        {
            ConfigRegister register;

            string name;

            int[] values = new int[32];

            for(int number = 0x12; number < 0x1a; number++)
            {
                name = "CONFIG_" + number.ToString("D2");

                register = context.a("TCON", name, true);

                for(int slot = 0; slot < 4; slot++)
                {
                    values[((number - 0x12) * 4) + slot] = (int)((register.b() >> (slot * 8)) & 0x3f);
                }
            }

            return values;
        }

        /// <summary>
        /// Reverses ReadTiming and ReadBackupParams. Each of CONFIG_05 to CONFIG_16 and CONFIG_18
        /// to CONFIG_25 is rebuilt from zero with entry n in byte slot n, so earlier register
        /// contents are not kept.
        /// </summary>
        private void WriteTables(DeviceContext context) {
            ConfigRegister register = context.a("TCON", "CONFIG_04", true);

            long value = register.b();

            value &= 0x3ffff;

            value |= (this.Timing[0] << 18);

            value |= (this.Timing[1] << 24);

            register.A(value);

            string name;

            for(int number = 5; number < 0x11; number++)
            {
                name = "CONFIG_" + number.ToString("D2");

                register = context.a("TCON", name, true);

                value = 0;

                for(int slot = 0; slot < 4; slot++)
                {
                    value |= (this.Timing[2 + ((number - 5) * 4) + slot] << (slot * 8));
                }

                register.A(value);
            }

            for(int number = 0x12; number < 0x1a; number++)
            {
                name = "CONFIG_" + number.ToString("D2");

                register = context.a("TCON", name, true);

                value = 0;

                for(int slot = 0; slot < 4; slot++)
                {
                    value |= (this.BackupParams[((number - 0x12) * 4) + slot] << (slot * 8));
                }

                register.A(value);
            }
        }

        public override string ToString() {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("{0,-16} = {1}", "CD start line", this.Settings.Start);
            builder.AppendLine();

            builder.AppendFormat("{0,-16} = {1}", "CD stop line", this.Settings.Stop);
            builder.AppendLine();

            // Prints the select mask as its high and low 32-bit halves joined by a dash.
            builder.AppendFormat("{0,-16} = 0x{1:X8}-{2:X8}", "cd_sel", this.Settings.SelectMask >> 32, this.Settings.SelectMask & 0xffffffff);
            builder.AppendLine();

            builder.AppendFormat("{0,-16} = 0x{1:X8}", "cs_sel", this.Settings.CsSelect);
            builder.AppendLine();

            builder.AppendFormat("{0,-16} = 0x{1:X2}", "cd_cs_mux", this.Settings.MuxMode);
            builder.AppendLine();

            return builder.ToString();
        }

        /// <summary>
        /// Line bounds derived from MuxMode by ComputeBounds.
        /// </summary>
        public struct LineRange
        {
            public uint Start;

            public uint Stop;
        }

        /// <summary>
        /// CD settings as Load decodes them: 6-bit start and stop lines, a select mask of up to 50
        /// bits, a raw CS select word and a 7-bit mux value.
        /// </summary>
        public struct CdSettings
        {
            public uint Start;

            public uint Stop;

            public ulong SelectMask;

            public uint CsSelect;

            public byte MuxMode;
        }
    }
}
