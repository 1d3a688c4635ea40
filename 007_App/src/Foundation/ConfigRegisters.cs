/*
 * Holds a snapshot of the pen's configuration registers, each read as one word from a fixed
 * address through pen.GetDevice().ReadValue. The constructor is private, so Read is the only way
 * to obtain an instance, and every field is filled by that one call. ConfigFields decodes selected
 * fields from this snapshot, and ConfigReport prints the raw words.
 */
using CheckFramework;

namespace Foundation
{
    internal class ConfigRegisters
    {
        /// <summary>
        /// Holds the packed word that ConfigFields splits into bit-sized CdEn and CdData values.
        /// CdEnLow through CdDataHigh below are separate full register words.
        /// </summary>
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
        public uint BoostHvConfig;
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
        /// Sized to 16 words because Read fills it from 16 consecutive addresses and ConfigFields
        /// unpacks CsaCfbSel from exactly these 64 bytes.
        /// </summary>
        public uint[] ExtraWords = new uint[16];

        private ConfigRegisters()
        {
        }

        /// <summary>
        /// Reads in ascending address order, 4 bytes apart, with the ExtraWords block between
        /// AfeSliceEnHigh and CsShtChkInjLow.
        /// </summary>
        public static ConfigRegisters Read(PenDevice pen)
        {
            ConfigRegisters regs = new ConfigRegisters();
            regs.CdConfig = pen.GetDevice().ReadValue(0x801410u);
            regs.CdEnLow = pen.GetDevice().ReadValue(0x801414u);
            regs.CdEnHigh = pen.GetDevice().ReadValue(0x801418u);
            regs.CdDataLow = pen.GetDevice().ReadValue(0x80141Cu);
            regs.CdDataHigh = pen.GetDevice().ReadValue(0x801420u);
            regs.CdShtChkInjLow = pen.GetDevice().ReadValue(0x801424u);
            regs.CdShtChkInjHigh = pen.GetDevice().ReadValue(0x801428u);
            regs.PsiInputCdEnLow = pen.GetDevice().ReadValue(0x80142Cu);
            regs.PsiInputCdEnHigh = pen.GetDevice().ReadValue(0x801430u);
            regs.PsiInputCdSelLow = pen.GetDevice().ReadValue(0x801434u);
            regs.PsiInputCdSelHigh = pen.GetDevice().ReadValue(0x801438u);
            regs.DaqCsConfig0 = pen.GetDevice().ReadValue(0x80143Cu);
            regs.DaqCsConfig1 = pen.GetDevice().ReadValue(0x801440u);
            regs.PsiInputCsEnLow = pen.GetDevice().ReadValue(0x801444u);
            regs.PsiInputCsEnMid = pen.GetDevice().ReadValue(0x801448u);
            regs.PsiInputCsEnHigh = pen.GetDevice().ReadValue(0x80144Cu);
            regs.PsiInputCsSelLow = pen.GetDevice().ReadValue(0x801450u);
            regs.PsiInputCsSelMid = pen.GetDevice().ReadValue(0x801454u);
            regs.PsiInputCsSelHigh = pen.GetDevice().ReadValue(0x801458u);
            regs.AfeSliceEnLow = pen.GetDevice().ReadValue(0x80145Cu);
            regs.AfeSliceEnMid = pen.GetDevice().ReadValue(0x801460u);
            regs.AfeSliceEnHigh = pen.GetDevice().ReadValue(0x801464u);
            // Index i reads 0x801468 + 4i, so i = 15 reads 0x8014A4, directly before
            // CsShtChkInjLow at 0x8014A8.
            for (int i = 0; i < regs.ExtraWords.Length; i++)
            {
                regs.ExtraWords[i] = pen.GetDevice().ReadValue((uint)(0x801468 + i * 4));
            }
            regs.CsShtChkInjLow = pen.GetDevice().ReadValue(0x8014A8u);
            regs.CsShtChkInjMid = pen.GetDevice().ReadValue(0x8014ACu);
            regs.CsShtChkInjHigh = pen.GetDevice().ReadValue(0x8014B0u);
            regs.TateInLow = pen.GetDevice().ReadValue(0x8014B4u);
            regs.TateInMid = pen.GetDevice().ReadValue(0x8014B8u);
            regs.TateInHigh = pen.GetDevice().ReadValue(0x8014BCu);
            // Read last, at 0x8014C4; the address 0x8014C0 between TateInHigh and this register is
            // not read.
            regs.BoostHvConfig = pen.GetDevice().ReadValue(0x8014C4u);
            return regs;
        }
    }
}
