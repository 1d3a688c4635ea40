/*
 * Combines a raw register snapshot with its decoded fields and formats both as multi-line text.
 * Read builds the pair in one step, and the private constructor means no instance exists without
 * them. ToString prints the raw words in hex, each followed where relevant by the decoded fields
 * below it, indented.
 */
using System.Text;
using CheckFramework;

namespace Foundation
{
    internal class ConfigReport
    {
        /// <summary>
        /// Both fields are set only by Read; ToString dereferences them without a null check.
        /// </summary>
        private ConfigRegisters registers;
        private ConfigFields fields;

        private ConfigReport()
        {
        }

        /// <summary>
        /// The registers must be read before Decode runs, because Decode reads every value from
        /// them.
        /// </summary>
        public static ConfigReport Read(PenDevice pen)
        {
            ConfigReport report = new ConfigReport();
            report.registers = ConfigRegisters.Read(pen);
            report.fields = new ConfigFields();
            report.fields.Decode(report.registers);
            return report;
        }

        /// <summary>
        /// Multi-word registers print low word first, marked (L) and (H), with (M) between for
        /// three-word groups. DaqCsConfig0 fields print in decimal, while DaqCsConfig1 fields print
        /// as two-digit lowercase hex.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("CdConfig = 0x{0:X8}", registers.CdConfig);
            sb.AppendLine();
            sb.AppendFormat("CdEn = (L)0x{0:X8}, 0x{1:X8}(H)", registers.CdEnLow, registers.CdEnHigh);
            sb.AppendLine();
            sb.AppendFormat("CdData = (L)0x{0:X8}, 0x{1:X8}(H)", registers.CdDataLow, registers.CdDataHigh);
            sb.AppendLine();
            sb.AppendFormat("CdShtChkInj = (L)0x{0:X8}, 0x{1:X8}(H)", registers.CdShtChkInjLow, registers.CdShtChkInjHigh);
            sb.AppendLine();
            sb.AppendFormat("PsiInputCdEn = (L)0x{0:X8}, 0x{1:X8}(H)", registers.PsiInputCdEnLow, registers.PsiInputCdEnHigh);
            sb.AppendLine();
            sb.AppendFormat("PsiInputCdSel = (L)0x{0:X8}, 0x{1:X8}(H)", registers.PsiInputCdSelLow, registers.PsiInputCdSelHigh);
            sb.AppendLine();
            sb.AppendLine("Boost HV:");
            // Prints the decoded voltage, 32 minus the register field, followed by V.
            sb.AppendFormat("  BoostHV voltage = {0}V, {1}", fields.BoostHvVoltage, fields.BoostHvEnabled ? "enabled" : "disabled");
            sb.AppendLine();
            sb.AppendLine(string.Format("DaqCsConfig0 = 0x{0:X8}", registers.DaqCsConfig0));
            sb.AppendFormat("  TouchShGain = {0}", fields.TouchShGain);
            sb.AppendLine();
            sb.AppendFormat("  PenRLPF = {0}", fields.PenRLPF);
            sb.AppendLine();
            sb.AppendFormat("  DiffSelCd = {0}, DiffSelCs = {1}", fields.DiffSelCd, fields.DiffSelCs);
            sb.AppendLine();
            sb.AppendFormat("  AfeSliceTestModeEnable = {0}", fields.AfeSliceTestModeEnable);
            sb.AppendLine();
            sb.AppendFormat("  AdcTestModeEnable = {0}", fields.AdcTestModeEnable);
            sb.AppendLine();
            sb.AppendFormat("  CsaReset = {0}", fields.CsaReset);
            sb.AppendLine();
            sb.AppendFormat("  TouchInitHigh = {0}", fields.TouchInitHigh);
            sb.AppendLine();
            sb.AppendFormat("  PenInput2DiffCs = {0}", fields.PenInput2DiffCs);
            sb.AppendLine();
            sb.AppendFormat("  AdcBiasEnable = {0}", fields.AdcBiasEnable);
            sb.AppendLine();
            sb.AppendFormat("  CsaBiasEnable = {0}", fields.CsaBiasEnable);
            sb.AppendLine();
            sb.AppendFormat("  CsaBiasLowCurrentMode = {0}", fields.CsaBiasLowCurrentMode);
            sb.AppendLine();
            sb.AppendFormat("  PProcBiasEnable = {0}", fields.PProcBiasEnable);
            sb.AppendLine();
            sb.AppendFormat("  DaqEnable = {0}", fields.DaqEnable);
            sb.AppendLine();
            sb.AppendLine(string.Format("DaqCsConfig1 = 0x{0:X8}", registers.DaqCsConfig1));
            sb.AppendFormat("  PenGain = 0x{0:x2}", fields.PenGain);
            sb.AppendLine();
            sb.AppendFormat("  PenCLPF = 0x{0:x2}", fields.PenCLPF);
            sb.AppendLine();
            sb.AppendFormat("  CsaISelect = 0x{0:x2}", fields.CsaISelect);
            sb.AppendLine();
            sb.AppendFormat("  TouchLPFRValue = 0x{0:x2}", fields.TouchLPFRValue);
            sb.AppendLine();
            sb.AppendFormat("PsiInputCsEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", registers.PsiInputCsEnLow, registers.PsiInputCsEnMid, registers.PsiInputCsEnHigh);
            sb.AppendLine();
            sb.AppendFormat("PsiInputCsSel = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", registers.PsiInputCsSelLow, registers.PsiInputCsSelMid, registers.PsiInputCsSelHigh);
            sb.AppendLine();
            sb.AppendFormat("AfeSliceEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", registers.AfeSliceEnLow, registers.AfeSliceEnMid, registers.AfeSliceEnHigh);
            sb.AppendLine();
            sb.AppendLine("CsaCfbSel = ");
            // Prints 16 values per row, each row indented two spaces. The 84 values give five full
            // rows and a final row of 4 without a line break, which the AppendLine after the loop
            // ends.
            for (int i = 0; i < fields.CsaCfbSel.Length; i++)
            {
                if (i % 16 == 0)
                {
                    sb.Append("  ");
                }
                sb.AppendFormat("0x{0:X2},", fields.CsaCfbSel[i]);
                if ((i + 1) % 16 == 0)
                {
                    sb.AppendLine();
                }
            }
            sb.AppendLine();
            // Entry 42 covers bits 252–257 and entry 43 covers 258–263 of the packed CsaCfbSel
            // bits, matching the bit ranges in the labels.
            sb.AppendLine(string.Format("  CsaCfbSel[257:252](for pure touch slices(59:42) in pen phase) = 0x{0:X2}", fields.CsaCfbSel[42]));
            sb.AppendLine(string.Format("  CsaCfbSel[263:258](for all slices in touch phase) = 0x{0:X2}", fields.CsaCfbSel[43]));
            sb.AppendFormat("CsShtChkInj = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", registers.CsShtChkInjLow, registers.CsShtChkInjMid, registers.CsShtChkInjHigh);
            sb.AppendLine();
            sb.AppendFormat("TateIn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", registers.TateInLow, registers.TateInMid, registers.TateInHigh);
            sb.AppendLine();
            return sb.ToString();
        }
    }
}
