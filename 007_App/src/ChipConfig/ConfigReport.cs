/*
 * Builds a readable text dump of a device's chip configuration. Create does all the work up front:
 * RegisterBlock.Read captures the raw 32-bit words from the device, then a new DecodedConfig
 * derives named field values from those words, and the instance keeps both. The constructor is
 * private, so any instance comes from Create and has both fields set before ToString runs.
 * ToString prints each raw word in hex, followed by the decoded values grouped under the word they
 * come from.
 */
namespace ChipConfig {
    using System.Text;
    using CheckFramework;

    /// <summary>
    /// Holds one snapshot. Nothing here re-reads the device, so ToString reports the values seen
    /// when Create ran.
    /// </summary>
    internal class ConfigReport {
        private RegisterBlock registers;
        private DecodedConfig decoded;

        private ConfigReport() {
        }

        /// <summary>
        /// Order matters: Load reads from the RegisterBlock, so the block must be filled before
        /// DecodedConfig.Load is called. Any exception from the device calls inside
        /// RegisterBlock.Read propagates out of Create.
        /// </summary>
        public static ConfigReport Create(kl device) {
            ConfigReport local1 = new ConfigReport();
            local1.registers = RegisterBlock.Read(device);
            local1.decoded = new DecodedConfig();
            local1.decoded.Load(local1.registers);
            return local1;
        }

        /// <summary>
        /// Each entry is written with AppendFormat followed by AppendLine, so every value ends up
        /// on its own line. Decoded values are indented two spaces under the header line of the
        /// word they come from.
        /// </summary>
        public override string ToString() {
            StringBuilder builder1 = new StringBuilder();
            builder1.AppendFormat("CdConfig = 0x{0:X8}", this.registers.CdConfig);
            builder1.AppendLine();
            // Paired words are printed with the Low word first, tagged (L), and the High word
            // last, tagged (H). The three-word groups further down follow the same Low, Mid, High
            // order.
            builder1.AppendFormat("CdEn = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.CdEnLow, this.registers.CdEnHigh);
            builder1.AppendLine();
            builder1.AppendFormat("CdData = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.CdDataLow, this.registers.CdDataHigh);
            builder1.AppendLine();
            builder1.AppendFormat("CdShtChkInj = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.CdShtChkInjLow, this.registers.CdShtChkInjHigh);
            builder1.AppendLine();
            builder1.AppendFormat("PsiInputCdEn = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.PsiInputCdEnLow, this.registers.PsiInputCdEnHigh);
            builder1.AppendLine();
            builder1.AppendFormat("PsiInputCdSel = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.PsiInputCdSelLow, this.registers.PsiInputCdSelHigh);
            builder1.AppendLine();
            builder1.AppendLine("Boost HV:");
            // BoostVoltage is printed as a plain decimal number with a V suffix. BoostEnabled is
            // printed as the word enabled or disabled rather than as True or False.
            builder1.AppendFormat("  BoostHV voltage = {0}V, {1}", this.decoded.BoostVoltage, this.decoded.BoostEnabled ? "enabled" : "disabled");
            builder1.AppendLine();
            builder1.AppendLine(string.Format("DaqCsConfig0 = 0x{0:X8}", this.registers.DaqCsConfig0));
            builder1.AppendFormat("  TouchShGain = {0}", this.decoded.TouchShGain);
            builder1.AppendLine();
            builder1.AppendFormat("  PenRLPF = {0}", this.decoded.PenRLPF);
            builder1.AppendLine();
            builder1.AppendFormat("  DiffSelCd = {0}, DiffSelCs = {1}", this.decoded.DiffSelCd, this.decoded.DiffSelCs);
            builder1.AppendLine();
            builder1.AppendFormat("  AfeSliceTestModeEnable = {0}", this.decoded.AfeSliceTestModeEnable);
            builder1.AppendLine();
            builder1.AppendFormat("  AdcTestModeEnable = {0}", this.decoded.AdcTestModeEnable);
            builder1.AppendLine();
            builder1.AppendFormat("  CsaReset = {0}", this.decoded.CsaReset);
            builder1.AppendLine();
            builder1.AppendFormat("  TouchInitHigh = {0}", this.decoded.TouchInitHigh);
            builder1.AppendLine();
            builder1.AppendFormat("  PenInput2DiffCs = {0}", this.decoded.PenInput2DiffCs);
            builder1.AppendLine();
            builder1.AppendFormat("  AdcBiasEnable = {0}", this.decoded.AdcBiasEnable);
            builder1.AppendLine();
            builder1.AppendFormat("  CsaBiasEnable = {0}", this.decoded.CsaBiasEnable);
            builder1.AppendLine();
            builder1.AppendFormat("  CsaBiasLowCurrentMode = {0}", this.decoded.CsaBiasLowCurrentMode);
            builder1.AppendLine();
            builder1.AppendFormat("  PProcBiasEnable = {0}", this.decoded.PProcBiasEnable);
            builder1.AppendLine();
            builder1.AppendFormat("  DaqEnable = {0}", this.decoded.DaqEnable);
            builder1.AppendLine();
            builder1.AppendLine(string.Format("DaqCsConfig1 = 0x{0:X8}", this.registers.DaqCsConfig1));
            // The format changes here from eight upper-case hex digits to lower-case hex with at
            // least two digits, because these fields come from DecodedConfig as bytes.
            builder1.AppendFormat("  PenGain = 0x{0:x2}", this.decoded.PenGain);
            builder1.AppendLine();
            builder1.AppendFormat("  PenCLPF = 0x{0:x2}", this.decoded.PenCLPF);
            builder1.AppendLine();
            builder1.AppendFormat("  CsaISelect = 0x{0:x2}", this.decoded.CsaISelect);
            builder1.AppendLine();
            builder1.AppendFormat("  TouchLPFRValue = 0x{0:x2}", this.decoded.TouchLPFRValue);
            builder1.AppendLine();
            builder1.AppendFormat("PsiInputCsEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.PsiInputCsEnLow, this.registers.PsiInputCsEnMid, this.registers.PsiInputCsEnHigh);
            builder1.AppendLine();
            builder1.AppendFormat("PsiInputCsSel = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.PsiInputCsSelLow, this.registers.PsiInputCsSelMid, this.registers.PsiInputCsSelHigh);
            builder1.AppendLine();
            builder1.AppendFormat("AfeSliceEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.AfeSliceEnLow, this.registers.AfeSliceEnMid, this.registers.AfeSliceEnHigh);
            builder1.AppendLine();
            builder1.AppendLine("CsaCfbSel = ");
            // Prints the CsaCfbSel array 16 values to a line, indenting at the start of each line.
            // With the 84 entries DecodedConfig allocates, that makes 5 full lines and a last line
            // of 4 values. Every value, including the last one, is followed by a comma.
            int num1 = 0;
            while (num1 < this.decoded.CsaCfbSel.Length) {
                if ((num1 % 0x10) == 0) {
                    builder1.Append("  ");
                }
                builder1.AppendFormat("0x{0:X2},", this.decoded.CsaCfbSel[num1]);
                if (((num1 + 1) % 0x10) == 0) {
                    builder1.AppendLine();
                }
                num1++;
            }
            // Ends the last partial line. If the length were a multiple of 16, the loop would
            // already have ended the line and this call would add a blank line.
            builder1.AppendLine();
            // Entry 42 starts at bit 42 × 6 = 252 and takes 6 bits, so it covers bits 252 to 257,
            // which matches the label. Entry 43 covers bits 258 to 263 in the same way. This line
            // indexes the array directly and throws if it has fewer than 44 entries.
            builder1.AppendLine(string.Format("  CsaCfbSel[257:252](for pure touch slices(59:42) in pen phase) = 0x{0:X2}", this.decoded.CsaCfbSel[0x2a]));
            builder1.AppendLine(string.Format("  CsaCfbSel[263:258](for all slices in touch phase) = 0x{0:X2}", this.decoded.CsaCfbSel[0x2b]));
            builder1.AppendFormat("CsShtChkInj = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.CsShtChkInjLow, this.registers.CsShtChkInjMid, this.registers.CsShtChkInjHigh);
            builder1.AppendLine();
            builder1.AppendFormat("TateIn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.TateInLow, this.registers.TateInMid, this.registers.TateInHigh);
            builder1.AppendLine();
            return builder1.ToString();
        }
    }
}
