/*
 * Decodes and encodes a set of channel settings stored across the TCON CONFIG_01 to CONFIG_25
 * nodes of a ConfigStore. Load reads the register fields and two lookup tables, then derives
 * ActiveChannels. It drops primary table entries that lie outside the start and stop lines or
 * whose value has no bit set in CdSelMask, and packs the rest at the front. Save works the other
 * way: it writes the register fields into their nodes and then calls WriteTables, so both tables
 * must be set before Save runs. ToString formats the register fields for display.
 */
using System.Text;
using Capture;
using CheckFramework;
using Control;

namespace App.FlashImage
{
    class FlashConfig
    {
        /// <summary>
        /// Length of the primary table and of ActiveChannels, and also the number of mask bits
        /// tested in Load.
        /// </summary>
        const int parameter_size = 50;
        /// <summary>
        /// Length of the secondary table: eight nodes of four byte-wide entries.
        /// </summary>
        const int pattern_parameter_size = 32;

        public struct CdRegisters
        {
            public uint CdStartLine;
            public uint CdStopLine;
            public ulong CdSelMask;
            public uint CsSel;
            public byte CdCsMux;
        };

        public struct CdLineCounts
        {
            public uint ZeroBitCount;
            public uint OneBitCount;
        }


        public CdRegisters Config;
        public CdLineCounts LineCounts;
        public int[] PrimaryTable;
        public int[] ActiveChannels;
        public int[] SecondaryTable;

        public FlashConfig()
        {
            this.Config = new CdRegisters();
        }

        public static FlashConfig Load(ConfigStore param)
        {
            int i;

            FlashConfig cd = new FlashConfig();


            ConfigNode covered_pattern_01 = param.a("TCON", "CONFIG_01", true);
            ConfigNode covered_pattern_03 = param.a("TCON", "CONFIG_03", true);
            ConfigNode covered_pattern_04 = param.a("TCON", "CONFIG_04", true);
            ConfigNode cdcs_mux = param.a("TCON", "CONFIG_17", true);
            ConfigNode csports = param.a("TCON", "CONFIG_44", true);

            // extract config
            cd.Config.CdStartLine = (uint)BitField.A((uint)covered_pattern_01.b(), 18, 6);
            cd.Config.CdStopLine =  (uint)BitField.A((uint)covered_pattern_01.b(), 26, 6);
            // The mask's low 32 bits come from CONFIG_03 and the next 18 bits from the low bits of
            // CONFIG_04. For example, CONFIG_04 = 0x1 and CONFIG_03 = 0 give a mask with only bit
            // 32 set.
            cd.Config.CdSelMask = (ulong)(((covered_pattern_04.b() & 0x3ffff) * 0x100000000) | covered_pattern_03.b());
            cd.Config.CsSel = (uint)cdcs_mux.b();
            cd.Config.CdCsMux = (byte)BitField.A((uint)csports.b(), 24, 7);

            // check cd_cs_mux
            cd.ComputeLineCounts();


            cd.PrimaryTable = cd.ReadPrimaryTable(param);
            cd.SecondaryTable = cd.ReadSecondaryTable(param);

            int[] dnType = (int[])cd.PrimaryTable.Clone();

            // filter start and stop
            for (i = 0; i < dnType.Length; i++)
            {
                // Indexes below the start line or above the stop line are removed, while both
                // bounds themselves stay in.
                if (i < cd.Config.CdStartLine) dnType[i] = -1;
                if (i > cd.Config.CdStopLine) dnType[i] = -1;
            }

            // filter setting
            for (i = 0; i < dnType.Length; i++)
            {
                // 1ul keeps the shift 64-bit, so bits 32 to 49 of the mask can be tested. Only
                // values 0 to 49 are checked, so an entry holding 50 to 63 is never removed here.
                if ((cd.Config.CdSelMask & (0x1ul << i)) == 0)
                {
                    for (int j = 0; j < dnType.Length; j++)
                    {
                        if (dnType[j] == i)
                            dnType[j] = -1;
                    }
                }
            }

            // shrink dnType to 50
            cd.ActiveChannels = new int[parameter_size];
            i = 0;
            // Surviving entries keep their order. For example, [3, -1, 7, ...] packs to [3, 7,
            // ...], with -1 filling the tail.
            for (int j = 0; j < dnType.Length; j++)
            {
                if (dnType[j] >= 0)
                {
                    cd.ActiveChannels[i] = dnType[j];
                    i++;
                }
            }
            for (; i < cd.ActiveChannels.Length; i++)
                cd.ActiveChannels[i] = -1;


            return cd;
        }

        public void ComputeLineCounts()
        {
            // Each of the seven CdCsMux bits adds one to one of the counts, so the two counts
            // always sum to 75. CdCsMux = 0x05 gives OneBitCount 27 and ZeroBitCount 48.
            LineCounts.ZeroBitCount = 43;
            LineCounts.OneBitCount = 25;
            for (int i = 0;i<7;i++)
            {
                if ((Config.CdCsMux & (1 << i)) != 0)
                    LineCounts.OneBitCount++;
                else
                    LineCounts.ZeroBitCount++;
            }
        }

        public void Save(ConfigStore param)
        {
            ConfigNode covered_pattern_01 = param.a("TCON", "CONFIG_01", true);
            ConfigNode covered_pattern_03 = param.a("TCON", "CONFIG_03", true);
            ConfigNode covered_pattern_04 = param.a("TCON", "CONFIG_04", true);
            ConfigNode cdcs_mux = param.a("TCON", "CONFIG_17", true);
            ConfigNode csports = param.a("TCON", "CONFIG_44", true);


            uint oph = (uint)covered_pattern_01.b();
            uint opm = (uint)covered_pattern_03.b();
            uint opl = (uint)covered_pattern_04.b();
            uint oai9 = (uint)cdcs_mux.b();
            uint oac = (uint)csports.b();

            // encapsulate config
            oph = BitField.A(oph, 18, 6, this.Config.CdStartLine);
            oph = BitField.A(oph, 26, 6, this.Config.CdStopLine);

            opm = (uint)(this.Config.CdSelMask & uint.MaxValue);
            // Keeps bits 18 to 31 of CONFIG_04, where WriteTables stores the first two primary
            // entries. It clears the low bits before mask bits 32 and up are placed there.
            opl &= 0x3fffu << 18;
            
            opl |= (uint)((this.Config.CdSelMask & 0x3fffff00000000) >> 32);

            oai9 = (uint)this.Config.CsSel;

            oac = BitField.A(oac, 24, 7, this.Config.CdCsMux);


            // Prepare data
            covered_pattern_01.A((long)oph);
            covered_pattern_03.A((long)opm);
            covered_pattern_04.A((long)opl);
            cdcs_mux.A((long)oai9);
            csports.A((long)oac);


            // write it back
            this.WriteTables(param);
        }

        // read CONFIG_04 to CONFIG_16 into the primary table
        int[] ReadPrimaryTable(ConfigStore param)
        {
            ConfigNode config;
            string gpu;
            int[] dn_type = new int[parameter_size];

            config = param.a("TCON", "CONFIG_04", true);
            // The first two entries come from CONFIG_04 at shifts 18 and 24, so they share that
            // node with the upper mask bits.
            dn_type[0] = (int)((config.b() >> 18) & 0x3f);
            dn_type[1] = (int)((config.b() >> 24) & 0x3f);

            for (int i = 5; i < 17; i++)
            {
                gpu = "CONFIG_" + i.ToString("D2");
                config = param.a("TCON", gpu, true);

                for (int j = 0; j < 4; j++)
                    dn_type[2 + (i - 5) * 4 + j] = (int)((config.b() >> (j * 8)) & 0x3f);
            }

            return dn_type;
        }

        // read CONFIG_18 to CONFIG_25 into the secondary table
        int[] ReadSecondaryTable(ConfigStore param)
        {
            ConfigNode config;
            string gpu;
            int[] dn_on = new int[pattern_parameter_size];

            for (int i = 18; i < 26; i++)
            {
                gpu = "CONFIG_" + i.ToString("D2");
                config = param.a("TCON", gpu, true);

                for (int j = 0; j < 4; j++)
                    dn_on[(i - 18) * 4 + j] = (int)((config.b() >> (j * 8)) & 0x3f);
            }

            return dn_on;

        }

        // write both tables back to CONFIG_04 to CONFIG_25
        void WriteTables(ConfigStore param)
        {

            ConfigNode config = param.a("TCON", "CONFIG_04", true);

            long data = config.b();

            // Keeps bits 0 to 17, where Save places the upper mask bits, and replaces everything
            // above them with entries 0 and 1.
            data &= (0x1 << 18) - 1;
            data = data | (this.PrimaryTable[0] << 18);
            data = data | (this.PrimaryTable[1] << 24);

            config.A(data);

            for (int i = 5; i < 17; i++)
            {
                string code = "CONFIG_" + i.ToString("D2");
                config = param.a("TCON", code, true);

                data = 0;

                for (int j = 0; j < 4; j++)
                    data = data | (this.PrimaryTable[2 + (i - 5) * 4 + j] << (j * 8));

                config.A(data);
            }


            for (int i = 18; i < 26; i++)
            {
                string code = "CONFIG_" + i.ToString("D2");
                config = param.a("TCON", code, true);

                data = 0;

                for (int j = 0; j < 4; j++)
                    data = data | (this.SecondaryTable[(i - 18) * 4 + j] << (j * 8));

                config.A(data);
            }

        }

        public override string ToString()
        {
            StringBuilder mon = new StringBuilder();

            mon.AppendFormat("{0,-16} = {1}", "CD start line", this.Config.CdStartLine);
            mon.AppendLine();
            mon.AppendFormat("{0,-16} = {1}", "CD stop line", this.Config.CdStopLine);
            mon.AppendLine();
            // The mask is shown as two 32-bit hex halves, high half first, then low.
            mon.AppendFormat("{0,-16} = 0x{1:X8}-{2:X8}", "cd_sel", this.Config.CdSelMask / 0x100000000, this.Config.CdSelMask & 0xffffffff);
            mon.AppendLine();
            mon.AppendFormat("{0,-16} = 0x{1:X8}", "cs_sel", this.Config.CsSel);
            mon.AppendLine();
            mon.AppendFormat("{0,-16} = 0x{1:X2}", "cd_cs_mux", this.Config.CdCsMux);
            mon.AppendLine();

            return mon.ToString();
        }


    }
}
