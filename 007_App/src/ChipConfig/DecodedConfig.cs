/*
 * Turns the raw words of a RegisterBlock into named values. Load fills every field in one pass.
 * Single flags and multi-bit values are taken from CdConfig, BoostConfig, DaqCsConfig0 and
 * DaqCsConfig1 through BitField.A, and the CsaCfbSel array is cut out of the CsaCfbWords block in
 * fixed 6-bit steps.
 */
namespace ChipConfig {
    using App.Sync;
    using Control;
    using Capture;
    using System;

    internal class DecodedConfig {
        public byte BoostVoltage;
        public bool BoostEnabled;
        public byte FlagOne;
        public byte FlagTwo;
        public byte FlagFour;
        public byte FlagThree;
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
        /// There are 84 entries of 6 bits each, which is 504 bits. That fits in the 64 bytes held
        /// by the 16 words of RegisterBlock.CsaCfbWords.
        /// </summary>
        public byte[] CsaCfbSel = new byte[0x54];

        /// <summary>
        /// Overwrites every field on each call, so calling Load again with another block fully
        /// replaces the earlier values.
        /// </summary>
        public void Load(RegisterBlock registers) {
            this.FlagOne = (byte) BitField.A(registers.CdConfig, 1, 1);
            this.FlagTwo = (byte) BitField.A(registers.CdConfig, 2, 1);
            this.FlagThree = (byte) BitField.A(registers.CdConfig, 3, 1);
            this.FlagFour = (byte) BitField.A(registers.CdConfig, 4, 1);
            // This flag is read directly from bit 0 of BoostConfig with a mask, rather than
            // through BitField.A.
            this.BoostEnabled = (registers.BoostConfig & 1) != 0;
            // The result is 0x20 minus the value BitField.A returns. For example, a return of 12
            // gives 20 and a return of 0 gives 32, and the result is then cast to byte.
            this.BoostVoltage = (byte) (0x20 - BitField.A(registers.BoostConfig, 0x10, 5));
            this.TouchShGain = (byte) BitField.A(registers.DaqCsConfig0, 0x18, 3);
            this.PenRLPF = (byte) BitField.A(registers.DaqCsConfig0, 20, 4);
            this.DiffSelCd = (byte) BitField.A(registers.DaqCsConfig0, 0x10, 2);
            this.DiffSelCs = (byte) BitField.A(registers.DaqCsConfig0, 12, 2);
            this.AfeSliceTestModeEnable = (byte) BitField.A(registers.DaqCsConfig0, 9, 1);
            this.AdcTestModeEnable = (byte) BitField.A(registers.DaqCsConfig0, 8, 1);
            this.CsaReset = (byte) BitField.A(registers.DaqCsConfig0, 7, 1);
            this.TouchInitHigh = (byte) BitField.A(registers.DaqCsConfig0, 6, 1);
            this.PenInput2DiffCs = (byte) BitField.A(registers.DaqCsConfig0, 5, 1);
            this.AdcBiasEnable = (byte) BitField.A(registers.DaqCsConfig0, 4, 1);
            this.CsaBiasEnable = (byte) BitField.A(registers.DaqCsConfig0, 3, 1);
            this.CsaBiasLowCurrentMode = (byte) BitField.A(registers.DaqCsConfig0, 2, 1);
            this.PProcBiasEnable = (byte) BitField.A(registers.DaqCsConfig0, 1, 1);
            this.DaqEnable = (byte) BitField.A(registers.DaqCsConfig0, 0, 1);
            this.PenGain = (byte) BitField.A(registers.DaqCsConfig1, 0, 5);
            this.PenCLPF = (byte) BitField.A(registers.DaqCsConfig1, 8, 6);
            this.CsaISelect = (byte) BitField.A(registers.DaqCsConfig1, 0x10, 5);
            this.TouchLPFRValue = (byte) BitField.A(registers.DaqCsConfig1, 0x18, 5);
            // Copies the 16 words into a 64-byte buffer in the same memory order, so the 6-bit
            // steps can be taken across word boundaries.
            byte[] buffer1 = new byte[registers.CsaCfbWords.Length * 4];
            Buffer.BlockCopy(registers.CsaCfbWords, 0, buffer1, 0, buffer1.Length);
            int num1 = 0;
            while (num1 < this.CsaCfbSel.Length) {
                // For entry i, num3 = (i × 6) / 8 is a byte index and num2 = (i × 6) % 8 is the
                // remainder. For example, i = 5 gives 30, which is byte 3 with remainder 6. The
                // remainder is never more than 6, so a 16-bit read starting at num3 always covers
                // all 6 bits.
                int num2 = (num1 * 6) % 8;
                int num3 = (num1 * 6) / 8;
                // For the last entry, i = 83 gives byte 62, so ToUInt16 reads bytes 62 and 63, the
                // end of the buffer. A longer CsaCfbSel array or a shorter CsaCfbWords array would
                // make ToUInt16 throw.
                this.CsaCfbSel[num1] = (byte) BitField.A((uint) BitConverter.ToUInt16(buffer1, num3), num2, 6);
                num1++;
            }
        }
    }
}
