/*
 * Reads a pen configuration block and pen register values from a device, and turns them into
 * editable tables, a text file format and a readable report. PenBlock reads a master config and a
 * profile from the bus. PenTable maps the profile's two channel sets and config block onto named
 * tables (RefSetGroup, then RefSet, then Table, plus TiltMap). FromFile and ToText move those
 * tables to and from "PenTable Format 1" text, and ApplyTo writes them back into a PenBlock for
 * ToBytes. PenRegisters reads fixed register addresses, DerivedSettings pulls bit fields from
 * them, and PenConfigReport formats both. BufferTransport is an abstract transfer base whose
 * whole-buffer helpers call four primitives that subclasses supply.
 */
using System;
using System.Linq;
using System.Text;
using App.FlashImage;
using Capture;
using Foundation;
using CheckFramework;
using Control;
using System.IO;
using System.Runtime.InteropServices;

namespace Hardware.Layouts
{
    /// <summary>
    /// Sequential layout with Pack = 1, so Marshal.SizeOf(PenBlock), used by Read to size the
    /// transfer, depends on the field order and sizes below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    class PenBlock
    {
        public const int FormatVersion = 1;

        /// <summary>
        /// Read decodes this from byte 0 of the block and Profile from byte 16.
        /// </summary>
        MasterConfig master;
        public ProfileBlock Profile;
        /// <summary>
        /// Set only inside Read, from the Send result of the ReadRequest; there is no public
        /// setter.
        /// </summary>
        uint flags;
        public uint GetFlags()
        {
            return flags;
        }
        void SetFlags(uint value)
        {
            flags = value;
        }

        /// <summary>
        /// Returns null when Query reports a length of 0 or less. Otherwise it reads
        /// Marshal.SizeOf(PenBlock) bytes, not the queried length. The explicit cast needs the
        /// device to be a DeviceConnection, or it throws InvalidCastException.
        /// </summary>
        public static PenBlock Read(PenDevice device)
        {

            int length = device.GetBus().Query(FirmwareResponse.Unknown, 0);

            PenBlock block = new PenBlock();

            if (length > 0)
            {
                byte[] data = device.GetBus().ReadBytes(Marshal.SizeOf(typeof(PenBlock)));

                BufferHelper.FromBytes(data, 0, out block.master);

                BufferHelper.FromBytes(data, 16, out block.Profile);

                // The queried length is sent in a ReadRequest on the device's channel, and the
                // reply becomes the block's flags.
                block.SetFlags(((DeviceConnection)device).Send(new ReadRequest(device.GetInfo().GetChannel(), (uint)length)));

                return block;

            }

            return null;
        }
        /// <summary>
        /// Only master and the serialized Profile are packed, so flags is not part of the output.
        /// </summary>
        public Byte[] ToBytes()
        {
            byte[] profile = BufferHelper.ToBytes(this.Profile);

            return LayoutPacker.Pack(this.master, profile);
        }

    }

    /// <summary>
    /// Groups four tables, each built with arguments (0, 30). Their names follow
    /// "RefSet{index}.{kind}.{suffix}", so index 1 and kind "Pressure" give
    /// "RefSet1.Pressure.TIP_CD". The text format reads and writes these names as keys.
    /// </summary>
    class RefSet
    {
        public Platform.Utilities.Table TipCd;
        public Platform.Utilities.Table TipCs;
        public Platform.Utilities.Table RingCd;
        public Platform.Utilities.Table RingCs;
        public RefSet(int index, string kind)
        {
            this.TipCd = new Platform.Utilities.Table(0, 30);
            this.TipCs = new Platform.Utilities.Table(0, 30);
            this.RingCd = new Platform.Utilities.Table(0, 30);
            this.RingCs = new Platform.Utilities.Table(0, 30);


            this.TipCd.SetName(String.Format("RefSet{0}.{1}.TIP_CD", index, kind));
            this.TipCs.SetName(String.Format("RefSet{0}.{1}.TIP_CS", index, kind));
            this.RingCd.SetName(String.Format("RefSet{0}.{1}.RING_CD", index, kind));
            this.RingCs.SetName(String.Format("RefSet{0}.{1}.RING_CS", index, kind));


        }

        /// <summary>
        /// Maps Primary to TipCd, Backup to TipCs, Tertiary to RingCd and Spare to RingCs. Save
        /// uses the same mapping, so a Load then Save round trip puts each array back in place.
        /// </summary>
        public void Load(ref ChannelTable table)
        {
            this.TipCd.Load(table.Primary);
            this.TipCs.Load(table.Backup);
            this.RingCd.Load(table.Tertiary);
            this.RingCs.Load(table.Spare);
        }
        public void Save(ref ChannelTable table)
        {
            // Each copy writes GetByteLength bytes of table values from the start of the matching
            // array.
            Buffer.BlockCopy(this.TipCd.Values, 0, table.Primary, 0, this.TipCd.GetByteLength());
            Buffer.BlockCopy(this.TipCs.Values, 0, table.Backup, 0, this.TipCs.GetByteLength());
            Buffer.BlockCopy(this.RingCd.Values, 0, table.Tertiary, 0, this.RingCd.GetByteLength());
            Buffer.BlockCopy(this.RingCs.Values, 0, table.Spare, 0, this.RingCs.GetByteLength());
        }
        /// <summary>
        /// Writes one "name,values" line per table, the same form that FromFile splits on a comma.
        /// </summary>
        public String Describe()
        {
            string text = this.TipCd.GetName() + "," + this.TipCd.ToString() + Environment.NewLine;
            text += this.TipCs.GetName() + "," + this.TipCs.ToString() + Environment.NewLine;
            text += this.RingCd.GetName() + "," + this.RingCd.ToString() + Environment.NewLine;
            text += this.RingCs.GetName() + "," + this.RingCs.ToString() + Environment.NewLine;
            return text;
        }
        /// <summary>
        /// Matches on the suffix only; callers have already chosen the RefSet by prefix. Returns
        /// false when no suffix matches or when the table's parse fails.
        /// </summary>
        public bool TryParseLine(String key, String value)
        {
            if (key.EndsWith(".TIP_CD"))
            {
                return this.TipCd.TryParse(value);
            }
            if (key.EndsWith(".TIP_CS"))
            {
                return this.TipCs.TryParse(value);
            }
            if (key.EndsWith(".RING_CD"))
            {
                return this.RingCd.TryParse(value);
            }

            if (key.EndsWith(".RING_CS"))
            {
                return this.RingCs.TryParse(value);
            }
            return false;
        }
    }

    /// <summary>
    /// Four RefSets share one index and differ by kind. They map to a ChannelSet's Primary, Backup,
    /// Tertiary and Spare in that order, both when loading and when saving.
    /// </summary>
    class RefSetGroup
    {
        public RefSet Beacon;
        public RefSet PortType;
        public RefSet Pressure;
        public RefSet HfBeacon;

        public RefSetGroup(int index)
        {
            Beacon = new RefSet(index, "Beacon");
            PortType = new RefSet(index, "PortType");
            Pressure = new RefSet(index, "Pressure");
            HfBeacon = new RefSet(index, "HfBeacon");
        }

        public void Load(ref ChannelSet set)
        {
            Beacon.Load(ref set.Primary);
            PortType.Load(ref set.Backup);
            Pressure.Load(ref set.Tertiary);
            HfBeacon.Load(ref set.Spare);

        }

        public void Save(ref ChannelSet set)
        {
            Beacon.Save(ref set.Primary);
            PortType.Save(ref set.Backup);
            Pressure.Save(ref set.Tertiary);
            HfBeacon.Save(ref set.Spare);
        }

        public string Describe()
        {
            return Beacon.Describe() + PortType.Describe() + Pressure.Describe() + HfBeacon.Describe();
        }

        /// <summary>
        /// Dispatches on the ".kind." segment. For example, "RefSet0.Pressure.RING_CS" goes to
        /// Pressure and then to RingCs.
        /// </summary>
        public bool TryParseLine(string key, string value)
        {
            if (key.Contains(".Beacon."))
            {
                return Beacon.TryParseLine(key, value);
            }
            if (key.Contains(".PortType."))
            {
                return PortType.TryParseLine(key, value);
            }
            if (key.Contains(".Pressure."))
            {
                return Pressure.TryParseLine(key, value);
            }

            if (key.Contains(".HfBeacon."))
            {
                return HfBeacon.TryParseLine(key, value);
            }
            return false;
        }
    }

    /// <summary>
    /// Two fixed-point tables built with (0, 0x1B8). X loads from the config block's Payload and Y
    /// from its Mirror, and the keys must match exactly.
    /// </summary>
    class TiltMap
    {
        public Platform.Utilities.FxdPtTable TiltX = new Platform.Utilities.FxdPtTable(0, 0x1B8);
        public Platform.Utilities.FxdPtTable TiltY = new Platform.Utilities.FxdPtTable(0, 0x1B8);
        public TiltMap()
        {
            this.TiltX.SetName("TiltMap.X");
            this.TiltY.SetName("TiltMap.Y");
        }

        public void Load(ref ConfigBlock block)
        {
            this.TiltX.Load(block.Payload);
            this.TiltY.Load(block.Mirror);
        }
        public void Save(ref ConfigBlock block)
        {
            Buffer.BlockCopy(this.TiltX.Values, 0, block.Payload, 0, this.TiltX.GetByteLength());
            Buffer.BlockCopy(this.TiltY.Values, 0, block.Mirror, 0, this.TiltY.GetByteLength());
        }
        public String Describe()
        {
            string text = this.TiltX.GetName() + "," + this.TiltX.ToString() + Environment.NewLine;
            text += this.TiltY.GetName() + "," + this.TiltY.ToString() + Environment.NewLine;
            return text;
        }
        public bool TryParseLine(String key, String value)
        {
            if (key == "TiltMap.X")
            {
                return this.TiltX.TryParse(value);
            }
            if (key == "TiltMap.Y")
            {
                return this.TiltY.TryParse(value);
            }
            return false;
        }

    }

    /// <summary>
    /// Group 0 and group 1 correspond to Profile.Channels[0] and Channels[1]. The constructor is
    /// private, so instances come only from FromPenBlock or FromFile.
    /// </summary>
    class PenTable
    {
        RefSetGroup[] refSets;
        TiltMap tiltMap;
        PenTable()
        {
            this.refSets = new RefSetGroup[] { new RefSetGroup(0), new RefSetGroup(1) };
            this.tiltMap = new TiltMap();
        }
        //stream pressure optimized interpretation of coil driver and touch sense settings of Pen Spec from asic
        public static PenTable FromPenBlock(PenBlock block)
        {
            // Fills a fresh table from the block's profile; the block itself is not changed.
            PenTable table = new PenTable();
            table.refSets[0].Load(ref block.Profile.Channels[0]);
            table.refSets[1].Load(ref block.Profile.Channels[1]);
            table.tiltMap.Load(ref block.Profile.Config);
            return table;
        }
        //portable pen table optimied interpretation of coil driver and touch senes settings of Pen Spec from asic
        public static PenTable FromFile(String path)
        {
            // The first line, trimmed, must equal the format header. Then lines are skipped up to
            // and including the first blank one, and reaching the end of the file first throws.
            // ToText writes the header and then a blank line, so its own output passes.
            using (StreamReader reader = new StreamReader(path))
            {
                if (reader.ReadLine()?.Trim() != "PenTable Format 1")
                {
                    throw new Exception("Invalid Pen Table file header.");
                }
                String line;
                do
                {
                    line = reader.ReadLine();
                    if (line == null)
                    {
                        throw new Exception("Invalid Pen Table file format.");
                    }
                }
                while (!string.IsNullOrWhiteSpace(line));
                
                PenTable table = new PenTable();
                // Each remaining line is trimmed and split on commas. For
                // "RefSet1.Beacon.TIP_CS,<values>", prefix RefSet1 picks refSets[1], then Beacon,
                // then TipCs.
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim();
                    String[] parts = line.Split(new Char[] { ',' });
                    
                    // Lines that do not split into exactly two parts, or that have an unknown
                    // prefix, are skipped without error. A known prefix whose key or value fails
                    // to parse throws. Tables that no line names keep their constructor contents.
                    if(parts.Length == 2)
                    {
                        if (parts[0].StartsWith("RefSet0."))
                        {
                            if (!table.refSets[0].TryParseLine(parts[0], parts[1]))
                            {
                                throw new Exception("Invalid line: " + line);
                            }
                        }
                        else if (parts[0].StartsWith("RefSet1."))
                        {
                            if (!table.refSets[1].TryParseLine(parts[0], parts[1]))
                            {
                                throw new Exception("Invalid line: " + line);
                            }
                        }
                        else if (parts[0].StartsWith("TiltMap."))
                        {
                            if (!table.tiltMap.TryParseLine(parts[0], parts[1]))
                            {
                                throw new Exception("Invalid line: " + line);
                            }
                        }
                    }
                }

                return table;

            }

        }
        //pressure optimized format coil driver and touch sense settings from stream pen spec
        public void ApplyTo(PenBlock block)
        {
            // The inverse of FromPenBlock with the same index mapping; it writes into
            // block.Profile in place, and block.ToBytes then serializes the result.
            this.refSets[0].Save(ref block.Profile.Channels[0]);
            this.refSets[1].Save(ref block.Profile.Channels[1]);
            this.tiltMap.Save(ref block.Profile.Config);

        }
        //portable pen table format coil driver and touch sense settings in string
        public String ToText()
        {
            // The header line, a blank line, then group 0, group 1 and the tilt map, one
            // "name,values" line per table.
            return "PenTable Format 1" + Environment.NewLine + Environment.NewLine + this.refSets[0].Describe() + this.refSets[1].Describe() + this.tiltMap.Describe();


        }
    }


    /// <summary>
    /// Holds raw register words; the private constructor means instances come only from Read.
    /// </summary>
    class PenRegisters
    {
        private PenRegisters()
        {
        }

        public uint CdConfig = 0u;
        public uint CdEnLow = 0u;
        public uint CdEnHigh = 0u;
        public uint SpareRegister1 = 0u;
        public uint CdDataLow = 0u;
        public uint CdDataHigh = 0u;
        public uint SpareRegister2 = 0u;
        public uint CdShtChkInjLow = 0u;
        public uint CdShtChkInjHigh = 0u;
        public uint SpareRegister3 = 0u;
        public uint PsiInputCdSelLow = 0u;
        public uint PsiInputCdSelHigh = 0u;
        public uint SpareRegister4 = 0u;
        public uint DaqCsConfig = 0u;
        public uint BoostHvConfig = 0u;
        public uint PsiInputCsSelLow = 0u;
        public uint PsiInputCsSelMid = 0u;
        public uint PsiInputCsSelHigh = 0u;
        public uint SpareRegister5 = 0u;
        public uint SpareRegister6 = 0u;
        public uint AfeSliceEnLow = 0u;
        public uint AfeSliceEnMid = 0u;
        public uint AfeSliceEnHigh = 0u;
        public uint SpareRegister7 = 0u;
        public uint SpareRegister8 = 0u;
        public uint CsShtChkInjLow = 0u;
        public uint CsShtChkInjMid = 0u;
        public uint CsShtChkInjHigh = 0u;
        public uint SpareRegister9 = 0u;
        public uint SpareRegister10 = 0u;
        public uint TateInLow = 0u;
        public uint TateInMid = 0u;
        public uint TateInHigh = 0u;
        public uint SpareRegister11 = 0u;
        public uint SpareRegister12 = 0u;
        public uint[] ExtraRegisters = new uint[25];
        /// <summary>
        /// Reads every field with one ReadRegister call at a fixed address. Addresses step by 4
        /// with some gaps, such as the jump from the SpareRegister3 address to the PsiInputCdSelLow
        /// address. BoostHvConfig is read last.
        /// </summary>
        public static PenRegisters Read(PenDevice device)
        {
            PenRegisters registers;
            registers = new PenRegisters();
            registers.CdConfig = device.GetBus().ReadRegister(2424312852u);
            registers.CdEnLow = device.GetBus().ReadRegister(2424312856u);
            registers.CdEnHigh = device.GetBus().ReadRegister(2424312860u);
            registers.SpareRegister1 = device.GetBus().ReadRegister(2424312864u);
            registers.CdDataLow = device.GetBus().ReadRegister(2424312868u);
            registers.CdDataHigh = device.GetBus().ReadRegister(2424312872u);
            registers.SpareRegister2 = device.GetBus().ReadRegister(2424312876u);
            registers.CdShtChkInjLow = device.GetBus().ReadRegister(2424312880u);
            registers.CdShtChkInjHigh = device.GetBus().ReadRegister(2424312884u);
            registers.SpareRegister3 = device.GetBus().ReadRegister(2424312888u);
            registers.PsiInputCdSelLow = device.GetBus().ReadRegister(2424312904u);
            registers.PsiInputCdSelHigh = device.GetBus().ReadRegister(2424312908u);
            registers.SpareRegister4 = device.GetBus().ReadRegister(2424312912u);
            registers.DaqCsConfig = device.GetBus().ReadRegister(2424312916u);
            registers.PsiInputCsSelLow = device.GetBus().ReadRegister(2424312948u);
            registers.PsiInputCsSelMid = device.GetBus().ReadRegister(2424312952u);
            registers.PsiInputCsSelHigh = device.GetBus().ReadRegister(2424312956u);
            registers.SpareRegister5 = device.GetBus().ReadRegister(2424312960u);
            registers.SpareRegister6 = device.GetBus().ReadRegister(2424312964u);
            registers.AfeSliceEnLow = device.GetBus().ReadRegister(2424312968u);
            registers.AfeSliceEnMid = device.GetBus().ReadRegister(2424312972u);
            registers.AfeSliceEnHigh = device.GetBus().ReadRegister(2424312976u);
            registers.SpareRegister7 = device.GetBus().ReadRegister(2424312980u);
            registers.SpareRegister8 = device.GetBus().ReadRegister(2424312984u);
            for (int index = 0; index < (int)registers.ExtraRegisters.Length; index++)
            {
                // Reads 25 consecutive words. The address is computed as a long and then cast, so
                // index 24 reads 2424312988 + 96 = 2424313084.
                registers.ExtraRegisters[index] = device.GetBus().ReadRegister((uint)(2424312988L + index * 4));
            }
            registers.CsShtChkInjLow = device.GetBus().ReadRegister(2424313188u);
            registers.CsShtChkInjMid = device.GetBus().ReadRegister(2424313192u);
            registers.CsShtChkInjHigh = device.GetBus().ReadRegister(2424313196u);
            registers.SpareRegister9 = device.GetBus().ReadRegister(2424313200u);
            registers.SpareRegister10 = device.GetBus().ReadRegister(2424313204u);
            registers.TateInLow = device.GetBus().ReadRegister(2424313208u);
            registers.TateInMid = device.GetBus().ReadRegister(2424313212u);
            registers.TateInHigh = device.GetBus().ReadRegister(2424313216u);
            registers.SpareRegister11 = device.GetBus().ReadRegister(2424313228u);
            registers.SpareRegister12 = device.GetBus().ReadRegister(2424313232u);
            registers.BoostHvConfig = device.GetBus().ReadRegister(2424313308u);
            return registers;
        }
    }
    /// <summary>
    /// Derive sets only the four CdConfig bits, BoostEnabled and BoostVoltage. All other fields,
    /// and the 42 bytes of CsaCfbSel, keep their initial values.
    /// </summary>
    class DerivedSettings
    {
        public byte BoostVoltage;
        public bool BoostEnabled;
        public byte CdConfigBit1 = 0;
        public byte CdConfigBit2 = 0;
        public byte CdConfigBit4 = 0;
        public byte CdConfigBit3 = 0;
        public byte TouchShGain = 0;
        public byte PenRLPF = 0;
        public byte DiffSelCd = 0;
        public byte DiffSelCs = 0;
        public byte AfeSliceTestModeEnable = 0;
        public byte AdcTestModeEnable = 0;
        public byte CsaReset = 0;
        public byte TouchInitHigh = 0;
        public byte PenInput2DiffCs = 0;
        public byte AdcBiasEnable = 0;
        public byte CsaBiasEnable = 0;
        public byte CsaBiasLowCurrentMode = 0;
        public byte PProcBiasEnable = 0;
        public byte DaqEnable;
        public byte PenGain = 0;
        public byte PenCLPF = 0;
        public byte CsaISelect = 0;
        public byte TouchLPFRValue = 0;

        public void Derive(PenRegisters registers)
        {
            // Each of these takes a one-bit-wide field of CdConfig at positions 1, 2, 3 and 4.
            this.CdConfigBit1 = (byte)BitField.Extract(registers.CdConfig, 1, 1);
            this.CdConfigBit2 = (byte)BitField.Extract(registers.CdConfig, 2, 1);
            this.CdConfigBit3 = (byte)BitField.Extract(registers.CdConfig, 3, 1);
            this.CdConfigBit4 = (byte)BitField.Extract(registers.CdConfig, 4, 1);
            // Bit 0 of BoostHvConfig decides whether the boost is enabled.
            this.BoostEnabled = (registers.BoostHvConfig & 1u) != 0u;
            // If f is the 5-bit field taken from bit 24 of BoostHvConfig, the voltage is 32 − f,
            // so f = 12 gives 20.
            this.BoostVoltage = (byte)(32u - BitField.Extract(registers.BoostHvConfig, 24, 5));
        }

        public byte[] CsaCfbSel;

        public DerivedSettings()
        {
            this.CsaCfbSel = new byte[42];
        }
    }

    /// <summary>
    /// Read fetches the registers once and derives settings from them. ToString reads only these
    /// two cached objects and does not touch the device again.
    /// </summary>
    class PenConfigReport
    {
        PenRegisters registers;
        DerivedSettings settings;
        private PenConfigReport()
        {
        }
        public static PenConfigReport Read(PenDevice device)
        {
            PenConfigReport report;
            report = new PenConfigReport();
            report.registers = PenRegisters.Read(device);
            report.settings = new DerivedSettings();
            report.settings.Derive(report.registers);
            return report;
        }
        public override String ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("CdConfig = 0x{0:X8}", this.registers.CdConfig);
            text.AppendLine();

            // Register pairs and triples are printed from low word to high word, marked (L) and
            // (H).
            text.AppendFormat("CdEn = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.CdEnLow, this.registers.CdEnHigh);
            text.AppendLine();
            text.AppendFormat("CdData = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.CdDataLow, this.registers.CdDataHigh);
            text.AppendLine();
            text.AppendFormat("CdShtChkInj = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.CdShtChkInjLow, this.registers.CdShtChkInjHigh);
            text.AppendLine();
            text.AppendFormat("PsiInputCdSel = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.PsiInputCdSelLow, this.registers.PsiInputCdSelHigh);
            text.AppendLine();
            text.AppendLine("Boost HV:");
            text.AppendFormat("  BoostHV voltage = {0}V, {1}", this.settings.BoostVoltage, this.settings.BoostEnabled ? "enabled" : "disabled");
            text.AppendLine();
            text.AppendLine(String.Format("DaqCsConfig = 0x{0:X8}", this.registers.DaqCsConfig));
            text.AppendFormat("  TouchShGain = {0}", this.settings.TouchShGain);
            text.AppendLine();
            text.AppendFormat("  PenRLPF = {0}", this.settings.PenRLPF);
            text.AppendLine();
            text.AppendFormat("  DiffSelCd = {0}, DiffSelCs = {1}", this.settings.DiffSelCd, this.settings.DiffSelCs);
            text.AppendLine();
            text.AppendFormat("  AfeSliceTestModeEnable = {0}", this.settings.AfeSliceTestModeEnable);
            text.AppendLine();
            text.AppendFormat("  AdcTestModeEnable = {0}", this.settings.AdcTestModeEnable);
            text.AppendLine();
            text.AppendFormat("  CsaReset = {0}", this.settings.CsaReset);
            text.AppendLine();
            text.AppendFormat("  TouchInitHigh = {0}", this.settings.TouchInitHigh);
            text.AppendLine();
            text.AppendFormat("  PenInput2DiffCs = {0}", this.settings.PenInput2DiffCs);
            text.AppendLine();
            text.AppendFormat("  AdcBiasEnable = {0}", this.settings.AdcBiasEnable);
            text.AppendLine();
            text.AppendFormat("  CsaBiasEnable = {0}", this.settings.CsaBiasEnable);
            text.AppendLine();
            text.AppendFormat("  CsaBiasLowCurrentMode = {0}", this.settings.CsaBiasLowCurrentMode);
            text.AppendLine();
            text.AppendFormat("  PProcBiasEnable = {0}", this.settings.PProcBiasEnable);
            text.AppendLine();
            text.AppendFormat("  DaqEnable = {0}", this.settings.DaqEnable);
            text.AppendLine();
            text.AppendFormat("  PenGain = 0x{0:x2}", this.settings.PenGain);
            text.AppendLine();
            text.AppendFormat("  PenCLPF = 0x{0:x2}", this.settings.PenCLPF);
            text.AppendLine();
            text.AppendFormat("  CsaISelect = 0x{0:x2}", this.settings.CsaISelect);
            text.AppendLine();
            text.AppendFormat("  TouchLPFRValue = 0x{0:x2}", this.settings.TouchLPFRValue);
            text.AppendLine();
            text.AppendFormat("PsiInputCsSel = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.PsiInputCsSelLow, this.registers.PsiInputCsSelMid, this.registers.PsiInputCsSelHigh);
            text.AppendLine();
            text.AppendFormat("AfeSliceEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.AfeSliceEnLow, this.registers.AfeSliceEnMid, this.registers.AfeSliceEnHigh);
            text.AppendLine();
            text.AppendLine("CsaCfbSel = ");
            // Prints 16 values per row, each row indented by two spaces. The 42 entries give rows
            // of 16, 16 and 10, and the AppendLine after the loop ends the last, partial row.
            for (Int32 index = 0; index < (int)this.settings.CsaCfbSel.Length; index++)
            {
                if (index % 16 == 0)
                {
                    text.Append("  ");
                }
                text.AppendFormat("0x{0:X2},", (Byte)this.settings.CsaCfbSel[index]);
                if ((index + 1) % 16 == 0)
                {
                    text.AppendLine();
                }
            }
            text.AppendLine();
            text.AppendFormat("CsShtChkInj = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.CsShtChkInjLow, this.registers.CsShtChkInjMid, this.registers.CsShtChkInjHigh);
            text.AppendLine();
            text.AppendFormat("TateIn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.TateInLow, this.registers.TateInMid, this.registers.TateInHigh);
            text.AppendLine();
            return text.ToString();
        }
    }

    /// <summary>
    /// Subclasses supply the four primitives. The *All helpers pass offset 0 and a count from
    /// Buffer.ByteLength, which counts bytes rather than elements and throws for arrays of
    /// non-primitive types.
    /// </summary>
    abstract class BufferTransport
    {
        public abstract bool TryRead(Array buffer, int offset, int count);

        public abstract bool TryWrite(Array buffer, int offset, int count);

        public abstract bool TryReadSegment(Array buffer, int offset, int count);

        public abstract bool TryTransform(Array input, Array output, int offset, int count);


        /// <summary>
        /// Settable from outside. The four bytes below can be written only by subclasses, through
        /// their protected setters.
        /// </summary>
        FirmwareAccess access;

        byte firstByte;

        byte secondByte;

        byte thirdByte;

        byte fourthByte;

        public FirmwareAccess GetRegisters()
        {
            return access;
        }

        public void SetRegisters(FirmwareAccess value)
        {
            access = value;
        }

        public byte GetFirstByte()
        {
            return firstByte;
        }

        protected void SetFirstByte(byte value)
        {
            firstByte = value;
        }

        public byte GetSecondByte()
        {
            return secondByte;
        }

        protected void SetSecondByte(byte value)
        {
            secondByte = value;
        }

        public byte GetThirdByte()
        {
            return thirdByte;
        }

        protected void SetThirdByte(byte value)
        {
            thirdByte = value;
        }

        public byte GetFourthByte()
        {
            return fourthByte;
        }

        protected void SetFourthByte(byte value)
        {
            fourthByte = value;
        }

        public bool TryReadAll(Array buffer)
        {
            return this.TryRead(buffer, 0, System.Buffer.ByteLength(buffer));

        }

        public bool TryWriteAll(Array buffer)
        {
            return this.TryWrite(buffer, 0, System.Buffer.ByteLength(buffer));

        }

        /// <summary>
        /// Returns a new array of count bytes on success, or null when TryRead fails.
        /// </summary>
        public byte[] ReadBytes(Int32 count)
        {
            byte[] data = new Byte[count];

            if (this.TryRead(data, 0, data.Length))
            {
                return data;
            }

            return null;
        }

        public bool TryReadSegmentAll(Array buffer)
        {
            return this.TryReadSegment(buffer, 0, System.Buffer.ByteLength(buffer));

        }

        /// <summary>
        /// The count is the byte length of output, not of input.
        /// </summary>
        public bool TryTransformAll(Array input, Array output)
        {
            return this.TryTransform(input, output, 0, System.Buffer.ByteLength(output));

        }

        /// <summary>
        /// Allocates count bytes for the output, and returns null when the transform fails.
        /// </summary>
        public byte[] TransformToBytes(Array input, Int32 count)
        {
            byte[] output = new Byte[count];

            if (this.TryTransformAll(input, output))
            {
                return output;
            }

            return null;
        }
    }
}
