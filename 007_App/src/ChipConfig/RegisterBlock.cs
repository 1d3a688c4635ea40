/*
 * Captures a fixed set of 32-bit values from a device into public fields. Read makes one call per
 * field, passing a constant argument that rises in steps of 4, and fills a 16-word block in a
 * loop. The constructor is private, so instances come only from Read, and ConfigReport and
 * DecodedConfig consume the fields afterwards.
 */
namespace ChipConfig {
    using Control;
    using CheckFramework;

    internal class RegisterBlock {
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
        /// <summary>
        /// These 16 words are the source DecodedConfig uses to build its 84 six-bit CsaCfbSel
        /// entries.
        /// </summary>
        public uint[] CsaCfbWords = new uint[0x10];
        public uint DaqCsConfig0;
        public uint DaqCsConfig1;
        public uint BoostConfig;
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

        private RegisterBlock() {
        }

        /// <summary>
        /// Runs the calls in ascending argument order, from 0x801410 to 0x8014C4. This is not the
        /// order in which the fields are declared: CsaCfbWords is declared early but read after
        /// AfeSliceEnHigh. Each call fetches device.aL() again. An exception from any call stops
        /// Read and returns no block.
        /// </summary>
        public static RegisterBlock Read(kl device) {
            RegisterBlock block = new RegisterBlock();
            block.CdConfig = device.aL().a(0x801410u);
            block.CdEnLow = device.aL().a(0x801414u);
            block.CdEnHigh = device.aL().a(0x801418u);
            block.CdDataLow = device.aL().a(0x80141cu);
            block.CdDataHigh = device.aL().a(0x801420u);
            block.CdShtChkInjLow = device.aL().a(0x801424u);
            block.CdShtChkInjHigh = device.aL().a(0x801428u);
            block.PsiInputCdEnLow = device.aL().a(0x80142cu);
            block.PsiInputCdEnHigh = device.aL().a(0x801430u);
            block.PsiInputCdSelLow = device.aL().a(0x801434u);
            block.PsiInputCdSelHigh = device.aL().a(0x801438u);
            block.DaqCsConfig0 = device.aL().a(0x80143cu);
            block.DaqCsConfig1 = device.aL().a(0x801440u);
            block.PsiInputCsEnLow = device.aL().a(0x801444u);
            block.PsiInputCsEnMid = device.aL().a(0x801448u);
            block.PsiInputCsEnHigh = device.aL().a(0x80144cu);
            block.PsiInputCsSelLow = device.aL().a(0x801450u);
            block.PsiInputCsSelMid = device.aL().a(0x801454u);
            block.PsiInputCsSelHigh = device.aL().a(0x801458u);
            block.AfeSliceEnLow = device.aL().a(0x80145cu);
            block.AfeSliceEnMid = device.aL().a(0x801460u);
            block.AfeSliceEnHigh = device.aL().a(0x801464u);
            // Word n is fetched with 0x801468 + n × 4, so the 16 words use 0x801468 through
            // 0x8014A4. That leaves 0x8014A8 as the next argument, which is where CsShtChkInjLow
            // starts.
            int num1 = 0;
            while (num1 < block.CsaCfbWords.Length) {
                block.CsaCfbWords[num1] = device.aL().a((uint) (0x801468 + (num1 * 4)));
                num1++;
            }
            block.CsShtChkInjLow = device.aL().a(0x8014a8u);
            block.CsShtChkInjMid = device.aL().a(0x8014acu);
            block.CsShtChkInjHigh = device.aL().a(0x8014b0u);
            block.TateInLow = device.aL().a(0x8014b4u);
            block.TateInMid = device.aL().a(0x8014b8u);
            block.TateInHigh = device.aL().a(0x8014bcu);
            // The argument jumps from 0x8014BC to 0x8014C4, so 0x8014C0 is never passed in this
            // method.
            block.BoostConfig = device.aL().a(0x8014c4u);
            return block;
        }
    }
}
