/*
 * Reads the analog front-end register bank of a scan device into raw 32-bit words, decodes named
 * fields from them and prints both as a text report. CdConfigSummary.Create drives the path:
 * RegisterBlock.Read fetches each word by address, and DerivedConfig.Decode derives scalar fields
 * and the 84-entry CsaCfbSel table. ToString then formats the raw words in hex next to the decoded
 * values. Transport is a separate base that keeps channel settings and turns whole-array requests
 * into offset-0, full-length calls on four abstract primitives.
 */
namespace Calibration
{
    /// <summary>
    /// Holds raw register words, one field per 32-bit register, with multi-register groups split
    /// into Low, Mid and High parts. Only Read creates an instance, since the constructor is
    /// private.
    /// </summary>
    class RegisterBlock
    {
        public uint CdConfig;
        public uint CdEnLow;
        public uint CdEnHigh;
        public uint CdDataLow;
        public uint CdDataHigh;
        public uint CdShtChkInjLow;
        public uint CdShtChkInjHigh;
        public uint PsiInputCdEnLow;
        public uint PsiInputCdEnHigh;
        public uint PsiInputCdSelLow;
        public uint PsiInputCdSelHigh;
        public uint DaqCsConfig0;
        public uint DaqCsConfig1;
        public uint DaqCsConfig2;
        public uint PsiInputCsEnLow;
        public uint PsiInputCsEnMid;
        public uint PsiInputCsEnHigh;
        public uint PsiInputCsSelLow;
        public uint PsiInputCsSelMid;
        public uint PsiInputCsSelHigh;
        public uint AfeSliceEnLow;
        public uint AfeSliceEnMid;
        public uint AfeSliceEnHigh;
        public uint CsShtChkInjLow;
        public uint CsShtChkInjMid;
        public uint CsShtChkInjHigh;
        public uint TateInLow;
        public uint TateInMid;
        public uint TateInHigh;
        /// <summary>
        /// These sixteen consecutive words supply the 512 bits that DerivedConfig unpacks into
        /// CsaCfbSel.
        /// </summary>
        public uint[] CsaCfbWords = new uint[16];

        private RegisterBlock()
        {
        }
        /// <summary>
        /// Each field gets its value from one device.aN().a call with that register's address: 45
        /// calls per Read, 29 for scalar fields plus 16 for CsaCfbWords. Nothing is kept between
        /// calls to Read.
        /// </summary>
        public static RegisterBlock Read(global::ConfigFiles.ScanDevice device)
        {
            RegisterBlock block = new RegisterBlock();
            // Addresses step by 4 from 0x801410, one 32-bit word per field in ascending order.
            block.CdConfig = device.aN().a(0x801410U);
            block.CdEnLow = device.aN().a(0x801414U);
            block.CdEnHigh = device.aN().a(0x801418U);
            block.CdDataLow = device.aN().a(0x80141CU);
            block.CdDataHigh = device.aN().a(0x801420U);
            block.CdShtChkInjLow = device.aN().a(0x801424U);
            block.CdShtChkInjHigh = device.aN().a(0x801428U);
            block.PsiInputCdEnLow = device.aN().a(0x80142CU);
            block.PsiInputCdEnHigh = device.aN().a(0x801430U);
            block.PsiInputCdSelLow = device.aN().a(0x801434U);
            block.PsiInputCdSelHigh = device.aN().a(0x801438U);
            block.DaqCsConfig0 = device.aN().a(0x80143CU);
            block.DaqCsConfig1 = device.aN().a(0x801440U);
            block.PsiInputCsEnLow = device.aN().a(0x801444U);
            block.PsiInputCsEnMid = device.aN().a(0x801448U);
            block.PsiInputCsEnHigh = device.aN().a(0x80144CU);
            block.PsiInputCsSelLow = device.aN().a(0x801450U);
            block.PsiInputCsSelMid = device.aN().a(0x801454U);
            block.PsiInputCsSelHigh = device.aN().a(0x801458U);
            block.AfeSliceEnLow = device.aN().a(0x80145CU);
            block.AfeSliceEnMid = device.aN().a(0x801460U);
            block.AfeSliceEnHigh = device.aN().a(0x801464U);
            // Entry i uses 0x801468 + 4*i, which covers 0x801468 through 0x8014A4; CsShtChkInjLow
            // follows directly at 0x8014A8.
            for (int i = 0; i < block.CsaCfbWords.Length; i++)
            {
                block.CsaCfbWords[i] = device.aN().a((uint)(0x801468 + i * 4));
            }
            block.CsShtChkInjLow = device.aN().a(0x8014A8U);
            block.CsShtChkInjMid = device.aN().a(0x8014ACU);
            block.CsShtChkInjHigh = device.aN().a(0x8014B0U);
            block.TateInLow = device.aN().a(0x8014B4U);
            block.TateInMid = device.aN().a(0x8014B8U);
            block.TateInHigh = device.aN().a(0x8014BCU);
            // DaqCsConfig2 sits at 0x8014C4, skipping 0x8014C0, and comes last even though its
            // field is declared with the other DaqCsConfig words.
            block.DaqCsConfig2 = device.aN().a(0x8014C4U);
            return block;
        }
    }
    /// <summary>
    /// Named values derived from a RegisterBlock. Every field is zero until Decode runs, and each
    /// Decode call overwrites all of them.
    /// </summary>
    class DerivedConfig
    {
        public byte BoostVoltage;
        public bool BoostEnabled;
        public byte CdConfigBits1;
        public byte CdConfigBits2;
        public byte CdConfigBits4;
        public byte CdConfigBits3;
        public byte TouchShGain;
        public byte PenRLPF;
        public byte DiffSelCd;
        public byte DiffSelCs;
        public byte AfeSliceTestModeEnable;
        public byte AdcTestModeEnable;
        public byte CsaReset;
        public byte TouchInitHigh;
        public byte PenInput2DiffCs;
        public byte AdcBiasEnable;
        public byte CsaBiasEnable;
        public byte CsaBiasLowCurrentMode;
        public byte PProcBiasEnable;
        public byte DaqEnable;
        public byte PenGain;
        public byte PenCLPF;
        public byte CsaISelect;
        public byte TouchLPFRValue;

        public void Decode(RegisterBlock registers)
        {
            this.CdConfigBits1 = (byte)global::C.G.A(registers.CdConfig, 1, 1);
            this.CdConfigBits2 = (byte)global::C.G.A(registers.CdConfig, 2, 1);
            this.CdConfigBits3 = (byte)global::C.G.A(registers.CdConfig, 3, 1);
            this.CdConfigBits4 = (byte)global::C.G.A(registers.CdConfig, 4, 1);
            // BoostEnabled tests bit 0 of DaqCsConfig2 directly. BoostVoltage is 32 minus the
            // value C.G.A returns for arguments (16, 5), so a result of 12 prints as 20V.
            BoostEnabled = ((registers.DaqCsConfig2 & 1) != 0);
            BoostVoltage = (byte)(32 - ((global::C.G.A(registers.DaqCsConfig2, 16, 5))));
            this.TouchShGain = (byte)global::C.G.A(registers.DaqCsConfig0, 24, 3);
            this.PenRLPF = (byte)global::C.G.A(registers.DaqCsConfig0, 20, 4);
            this.DiffSelCd = (byte)global::C.G.A(registers.DaqCsConfig0, 16, 2);
            this.DiffSelCs = (byte)global::C.G.A(registers.DaqCsConfig0, 12, 2);
            this.AfeSliceTestModeEnable = (byte)global::C.G.A(registers.DaqCsConfig0, 9, 1);
            this.AdcTestModeEnable = (byte)global::C.G.A(registers.DaqCsConfig0, 8, 1);
            this.CsaReset = (byte)global::C.G.A(registers.DaqCsConfig0, 7, 1);
            this.TouchInitHigh = (byte)global::C.G.A(registers.DaqCsConfig0, 6, 1);
            this.PenInput2DiffCs = (byte)global::C.G.A(registers.DaqCsConfig0, 5, 1);
            this.AdcBiasEnable = (byte)global::C.G.A(registers.DaqCsConfig0, 4, 1);
            this.CsaBiasEnable = (byte)global::C.G.A(registers.DaqCsConfig0, 3, 1);
            this.CsaBiasLowCurrentMode = (byte)global::C.G.A(registers.DaqCsConfig0, 2, 1);
            this.PProcBiasEnable = (byte)global::C.G.A(registers.DaqCsConfig0, 1, 1);
            this.DaqEnable = (byte)global::C.G.A(registers.DaqCsConfig0, 0, 1);
            this.PenGain = (byte)global::C.G.A(registers.DaqCsConfig1, 0, 5);
            this.PenCLPF = (byte)global::C.G.A(registers.DaqCsConfig1, 8, 6);
            this.CsaISelect = (byte)global::C.G.A(registers.DaqCsConfig1, 16, 5);
            this.TouchLPFRValue = (byte)global::C.G.A(registers.DaqCsConfig1, 24, 5);

            // Sixteen words give a 64-byte buffer. BlockCopy keeps the words' in-memory byte
            // order, which is little-endian on Windows, so byte 0 is the low byte of
            // CsaCfbWords[0].
            byte[] buffer = new byte[registers.CsaCfbWords.Length * 4];
            System.Buffer.BlockCopy(registers.CsaCfbWords, 0, buffer, 0, buffer.Length);

            // Entry i covers bits i*6 through i*6+5 of the buffer; byteIndex and bitOffset split
            // that starting bit. For example, i = 5 starts at bit 30, giving byteIndex 3 and
            // bitOffset 6. bitOffset only cycles through 0, 6, 4 and 2, so offset plus 6 stays
            // within the 16 bits ToUInt16 reads. The last entry, i = 83 at bit 498, reads bytes 62
            // and 63, the final pair in the buffer.
            for (int i = 0; i < CsaCfbSel.Length; i++)
            {
                int bitOffset = (i * 6) % 8;
                int byteIndex = (i * 6) / 8;

                CsaCfbSel[i] = (byte)global::C.G.A((uint)System.BitConverter.ToUInt16(buffer, byteIndex), bitOffset, 6);
            }
        }

        /// <summary>
        /// The 84 six-bit entries use 504 of the 512 bits in CsaCfbWords, so the top 8 bits are
        /// never decoded.
        /// </summary>
        public byte[] CsaCfbSel = new byte[84];
    }
    /// <summary>
    /// Pairs one RegisterBlock with its DerivedConfig. Create is the only way to build one, so
    /// ToString always sees both set.
    /// </summary>
    class CdConfigSummary
    {
        RegisterBlock registers; DerivedConfig config;

        private CdConfigSummary() { }
        /// <summary>
        /// Decode runs right after Read, so the summary is a snapshot taken at Create time; later
        /// register changes need another Create.
        /// </summary>
        public static CdConfigSummary Create(global::ConfigFiles.ScanDevice device)
        {
            CdConfigSummary summary = new CdConfigSummary();

            summary.registers = RegisterBlock.Read(device);
            summary.config = new DerivedConfig();
            summary.config.Decode(summary.registers);

            return summary;
        }

        /// <summary>
        /// Raw registers print as eight upper-case hex digits in (L) to (H) order. DaqCsConfig0
        /// fields print in decimal, and DaqCsConfig1 fields as two lower-case hex digits.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            text.AppendFormat("CdConfig = 0x{0:X8}", registers.CdConfig);
            text.AppendLine();
            text.AppendFormat("CdEn = (L)0x{0:X8}, 0x{1:X8}(H)", registers.CdEnLow, registers.CdEnHigh);
            text.AppendLine();
            text.AppendFormat("CdData = (L)0x{0:X8}, 0x{1:X8}(H)", registers.CdDataLow, registers.CdDataHigh);
            text.AppendLine();
            text.AppendFormat("CdShtChkInj = (L)0x{0:X8}, 0x{1:X8}(H)", registers.CdShtChkInjLow, registers.CdShtChkInjHigh);
            text.AppendLine();
            text.AppendFormat("PsiInputCdEn = (L)0x{0:X8}, 0x{1:X8}(H)", registers.PsiInputCdEnLow, registers.PsiInputCdEnHigh);
            text.AppendLine();
            text.AppendFormat("PsiInputCdSel = (L)0x{0:X8}, 0x{1:X8}(H)", registers.PsiInputCdSelLow, registers.PsiInputCdSelHigh);
            text.AppendLine();
            text.AppendLine("Boost HV:");
            text.AppendFormat("  BoostHV voltage = {0}V, {1}", config.BoostVoltage, config.BoostEnabled ? "enabled" : "disabled");
            text.AppendLine();
            text.AppendLine(string.Format("DaqCsConfig0 = 0x{0:X8}", registers.DaqCsConfig0));
            text.AppendFormat("  TouchShGain = {0}", config.TouchShGain); text.AppendLine();
            text.AppendFormat("  PenRLPF = {0}", config.PenRLPF); text.AppendLine();
            text.AppendFormat("  DiffSelCd = {0}, DiffSelCs = {1}", config.DiffSelCd, config.DiffSelCs); text.AppendLine();
            text.AppendFormat("  AfeSliceTestModeEnable = {0}", config.AfeSliceTestModeEnable); text.AppendLine();
            text.AppendFormat("  AdcTestModeEnable = {0}", config.AdcTestModeEnable); text.AppendLine();
            text.AppendFormat("  CsaReset = {0}", config.CsaReset); text.AppendLine();
            text.AppendFormat("  TouchInitHigh = {0}", config.TouchInitHigh); text.AppendLine();
            text.AppendFormat("  PenInput2DiffCs = {0}", config.PenInput2DiffCs); text.AppendLine();
            text.AppendFormat("  AdcBiasEnable = {0}", config.AdcBiasEnable); text.AppendLine();
            text.AppendFormat("  CsaBiasEnable = {0}", config.CsaBiasEnable); text.AppendLine();
            text.AppendFormat("  CsaBiasLowCurrentMode = {0}", config.CsaBiasLowCurrentMode);
            text.AppendLine();
            text.AppendFormat("  PProcBiasEnable = {0}", config.PProcBiasEnable);
            text.AppendLine();
            text.AppendFormat("  DaqEnable = {0}", config.DaqEnable);
            text.AppendLine();
            text.AppendLine(string.Format("DaqCsConfig1 = 0x{0:X8}", registers.DaqCsConfig1));
            text.AppendFormat("  PenGain = 0x{0:x2}", config.PenGain);
            text.AppendLine();
            text.AppendFormat("  PenCLPF = 0x{0:x2}", config.PenCLPF);
            text.AppendLine();
            text.AppendFormat("  CsaISelect = 0x{0:x2}", config.CsaISelect);
            text.AppendLine();
            text.AppendFormat("  TouchLPFRValue = 0x{0:x2}", config.TouchLPFRValue);
            text.AppendLine();
            text.AppendFormat("PsiInputCsEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)",
                registers.PsiInputCsEnLow, registers.PsiInputCsEnMid, registers.PsiInputCsEnHigh);
            text.AppendLine();
            text.AppendFormat("PsiInputCsSel = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)",
                registers.PsiInputCsSelLow, registers.PsiInputCsSelMid, registers.PsiInputCsSelHigh);
            text.AppendLine();
            text.AppendFormat("AfeSliceEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)",
                registers.AfeSliceEnLow, registers.AfeSliceEnMid, registers.AfeSliceEnHigh);
            text.AppendLine();
            text.AppendLine("CsaCfbSel = ");
            // Prints 16 entries per line, each line indented two spaces. The 84 entries make five
            // full lines and a last line of four, which the AppendLine after the loop ends.
            for (int i = 0; i < config.CsaCfbSel.Length; i++)
            {
                if (i % 16 == 0) text.Append("  ");
                text.AppendFormat("0x{0:X2},", config.CsaCfbSel[i]);
                if ((i + 1) % 16 == 0) text.AppendLine();
            }
            text.AppendLine();
            // Entries 42 and 43 start at bits 42*6 = 252 and 43*6 = 258 of the packed words, which
            // matches the [257:252] and [263:258] ranges in these labels.
            text.AppendLine(string.Format("  CsaCfbSel[257:252](for pure touch slices(59:42) in pen phase) = 0x{0:X2}", config.CsaCfbSel[42]));
            text.AppendLine(string.Format("  CsaCfbSel[263:258](for all slices in touch phase) = 0x{0:X2}", config.CsaCfbSel[43]));
            text.AppendFormat("CsShtChkInj = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)",
               registers.CsShtChkInjLow, registers.CsShtChkInjMid, registers.CsShtChkInjHigh);
            text.AppendLine();
            text.AppendFormat("TateIn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)",
                registers.TateInLow, registers.TateInMid, registers.TateInHigh);
            text.AppendLine();
            return text.ToString();
        }
    }
    /// <summary>
    /// Base for a byte transport over a B.w channel. The channel setter is public, while the
    /// address, length, timeout and retry setters are protected for derived classes.
    /// </summary>
    abstract class Transport
    {
        private global::B.w channel;
        private byte address;
        private byte length;
        private byte timeout;
        private byte retries;

        protected Transport()
        {
        }

        public global::B.w Channel()
        {
            return channel;
        }
        public void SetChannel(global::B.w value)
        {
            channel = value;
        }
        public byte Address()
        {
            return address;
        }
        protected void SetAddress(byte value)
        {
            address = value;
        }
        public byte Length()
        {
            return length;
        }
        protected void SetLength(byte value)
        {
            length = value;
        }
        public byte Timeout()
        {
            return timeout;
        }
        protected void SetTimeout(byte value)
        {
            timeout = value;
        }
        public byte Retries()
        {
            return retries;
        }
        protected void SetRetries(byte value)
        {
            retries = value;
        }
        /// <summary>
        /// Every array helper starts at offset 0 and takes its count from Buffer.ByteLength, which
        /// counts bytes rather than elements, so an int[4] gives 16. A non-primitive array makes
        /// ByteLength throw ArgumentException.
        /// </summary>
        public bool Write(System.Array source)
        {
            return this.TryWrite(source, 0, System.Buffer.ByteLength(source));
        }
        public bool Read(System.Array destination)
        {
            return this.TryRead(destination, 0, System.Buffer.ByteLength(destination));
        }
        /// <summary>
        /// Returns null rather than an empty array when TryRead fails, so callers must check for
        /// null.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            byte[] buffer = new byte[count];
            if (this.TryRead(buffer, 0, buffer.Length))
            {
                return buffer;
            }
            return null;
        }
        public bool Program(System.Array source)
        {
            return this.TryProgram(source, 0, System.Buffer.ByteLength(source));
        }
        /// <summary>
        /// The byte count comes from destination alone; the source length is never checked against
        /// it.
        /// </summary>
        public bool Exchange(System.Array source, System.Array destination)
        {
            return this.TryExchange(source, destination, 0, System.Buffer.ByteLength(destination));
        }
        /// <summary>
        /// count sets the size of the reply buffer, and null means the exchange failed.
        /// </summary>
        public byte[] ExchangeBytes(System.Array source, int count)
        {
            byte[] buffer = new byte[count];
            if (this.Exchange(source, buffer))
            {
                return buffer;
            }
            return null;
        }
        public abstract bool TryWrite(System.Array source, int offset, int byteCount);
        public abstract bool TryRead(System.Array destination, int offset, int byteCount);
        public abstract bool TryProgram(System.Array source, int offset, int byteCount);
        public abstract bool TryExchange(System.Array source, System.Array destination, int offset, int byteCount);
    }
}
