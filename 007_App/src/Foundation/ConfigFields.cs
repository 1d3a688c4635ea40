/*
 * Unpacks bit fields from a ConfigRegisters snapshot into named byte fields. Every field stays
 * zero until Decode runs. ConfigReport reads these fields when it formats its text.
 */
using System;
using Capture;

namespace Foundation
{
    internal class ConfigFields
    {
        public byte BoostHvVoltage;
        public bool BoostHvEnabled;
        public byte CdEnLow;
        public byte CdEnHigh;
        public byte CdDataLow;
        public byte CdDataHigh;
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
        /// <summary>
        /// Holds 84 six-bit values packed into the 16 ExtraWords. 84 × 6 = 504 bits fit within
        /// their 512.
        /// </summary>
        public byte[] CsaCfbSel = new byte[84];

        public void Decode(ConfigRegisters regs)
        {
            // Each call takes the register, a starting bit and a width, the same order the
            // CsaCfbSel loop uses.
            CdEnLow = (byte)BitField.Extract(regs.CdConfig, 1, 1);
            CdEnHigh = (byte)BitField.Extract(regs.CdConfig, 2, 1);
            // The data pair is read high at bit 3 and then low at bit 4, the reverse of the enable
            // pair above.
            CdDataHigh = (byte)BitField.Extract(regs.CdConfig, 3, 1);
            CdDataLow = (byte)BitField.Extract(regs.CdConfig, 4, 1);
            BoostHvEnabled = (regs.BoostHvConfig & 1u) != 0u;
            // Stored as 32 minus a 5-bit field, so field 0 gives 32, field 20 gives 12 and field
            // 31 gives 1.
            BoostHvVoltage = (byte)(32u - BitField.Extract(regs.BoostHvConfig, 16, 5));
            TouchShGain = (byte)BitField.Extract(regs.DaqCsConfig0, 24, 3);
            PenRLPF = (byte)BitField.Extract(regs.DaqCsConfig0, 20, 4);
            DiffSelCd = (byte)BitField.Extract(regs.DaqCsConfig0, 16, 2);
            DiffSelCs = (byte)BitField.Extract(regs.DaqCsConfig0, 12, 2);
            AfeSliceTestModeEnable = (byte)BitField.Extract(regs.DaqCsConfig0, 9, 1);
            AdcTestModeEnable = (byte)BitField.Extract(regs.DaqCsConfig0, 8, 1);
            CsaReset = (byte)BitField.Extract(regs.DaqCsConfig0, 7, 1);
            TouchInitHigh = (byte)BitField.Extract(regs.DaqCsConfig0, 6, 1);
            PenInput2DiffCs = (byte)BitField.Extract(regs.DaqCsConfig0, 5, 1);
            AdcBiasEnable = (byte)BitField.Extract(regs.DaqCsConfig0, 4, 1);
            CsaBiasEnable = (byte)BitField.Extract(regs.DaqCsConfig0, 3, 1);
            CsaBiasLowCurrentMode = (byte)BitField.Extract(regs.DaqCsConfig0, 2, 1);
            PProcBiasEnable = (byte)BitField.Extract(regs.DaqCsConfig0, 1, 1);
            DaqEnable = (byte)BitField.Extract(regs.DaqCsConfig0, 0, 1);
            PenGain = (byte)BitField.Extract(regs.DaqCsConfig1, 0, 5);
            PenCLPF = (byte)BitField.Extract(regs.DaqCsConfig1, 8, 6);
            CsaISelect = (byte)BitField.Extract(regs.DaqCsConfig1, 16, 5);
            TouchLPFRValue = (byte)BitField.Extract(regs.DaqCsConfig1, 24, 5);
            // BlockCopy moves the words' in-memory bytes, so the ToUInt16 reads below use the
            // platform's byte order for both steps.
            byte[] bytes = new byte[regs.ExtraWords.Length * 4];
            Buffer.BlockCopy(regs.ExtraWords, 0, bytes, 0, bytes.Length);
            for (int i = 0; i < CsaCfbSel.Length; i++)
            {
                // Entry i starts at bit 6i. For example, i = 5 starts at bit 30, giving byte 3 and
                // bit offset 6, and bits 6–11 of the 16-bit word at bytes 3–4 are taken. The bit
                // offset never exceeds 6, so a 6-bit field always fits in that 16-bit window. The
                // last entry reads bytes 62–63, still inside the 64.
                int bitOffset = i * 6 % 8;
                int byteOffset = i * 6 / 8;
                CsaCfbSel[i] = (byte)BitField.Extract((uint)BitConverter.ToUInt16(bytes, byteOffset), bitOffset, 6);
            }
        }
    }
}
