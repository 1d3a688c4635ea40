/*
 * Builds a readable text dump of a device's CD and CS front-end configuration. Create reads a
 * fresh CdRegisters snapshot from the device and decodes it at once into a DecodedCdConfig, so
 * both fields are set before ToString can run. The private constructor makes Create the only way
 * to get an instance. ToString prints raw register words in hex, grouped as low/high or
 * low/mid/high, mixed with the decoded fields. The report shows the device state at the moment of
 * Create, not at the time of printing.
 */
using System;
using System.Text;
using CheckFramework;

namespace Device
{
	internal class CdConfigReport
	{
		private CdRegisters registers = null;
		private DecodedCdConfig decoded = null;

		private CdConfigReport ()
		{
		}

		/// <summary>
		/// The device is read here, once; callers that want current values must call Create again.
		/// </summary>
		public static CdConfigReport Create (IDevice aa)
		{
			CdConfigReport ab = new CdConfigReport ();
			ab.registers = CdRegisters.ReadFrom (aa);
			ab.decoded = new DecodedCdConfig ();
			ab.decoded.Decode (ab.registers);
			return ab;
		}

		/// <summary>
		/// Multi-word registers are printed lowest word first, each padded to eight uppercase hex
		/// digits, with (L) and (H) marking the two ends.
		/// </summary>
		public override string ToString ()
		{
			StringBuilder aa = new StringBuilder ();
			aa.AppendFormat ("CdConfig = 0x{0:X8}", this.registers.CdConfig); aa.AppendLine ();
			aa.AppendFormat ("CdEn = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.CdEnLow, this.registers.CdEnHigh); aa.AppendLine ();
			aa.AppendFormat ("CdData = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.CdDataLow, this.registers.CdDataHigh); aa.AppendLine ();
			aa.AppendFormat ("CdShtChkInj = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.ShtChkInjLow, this.registers.ShtChkInjHigh); aa.AppendLine ();
			aa.AppendFormat ("PsiInputCdEn = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.PsiInputCdEnLow, this.registers.PsiInputCdEnHigh); aa.AppendLine ();
			aa.AppendFormat ("PsiInputCdSel = (L)0x{0:X8}, 0x{1:X8}(H)", this.registers.PsiInputCdSelLow, this.registers.PsiInputCdSelHigh); aa.AppendLine ();

			// The voltage comes from DecodedCdConfig as 32 minus the value BitField.A returns for
			// the boost register, and the enabled flag comes from bit 0 of that register.
			aa.AppendLine ("Boost HV:");
			aa.AppendFormat ("  BoostHV voltage = {0}V, {1}", this.decoded.BoostHvVoltage, this.decoded.BoostHvEnabled ? "enabled" : "disabled"); aa.AppendLine ();
			// Every field under this heading comes from DaqConfig0 and is printed as a plain
			// decimal.
			aa.AppendLine ("DaqCsConfig0:");
			aa.AppendFormat ("  TouchShGain = {0}", this.decoded.TouchShGain); aa.AppendLine ();
			aa.AppendFormat ("  PenRLPF = {0}", this.decoded.PenRLPF); aa.AppendLine ();
			aa.AppendFormat ("  DiffSelCd = {0}, DiffSelCs = {1}", this.decoded.DiffSelCd, this.decoded.DiffSelCs); aa.AppendLine ();
			aa.AppendFormat ("  AfeSliceTestModeEnable = {0}", this.decoded.AfeSliceTestModeEnable); aa.AppendLine ();
			aa.AppendFormat ("  AdcTestModeEnable = {0}", this.decoded.AdcTestModeEnable); aa.AppendLine ();
			aa.AppendFormat ("  CsaReset = {0}", this.decoded.CsaReset); aa.AppendLine ();
			aa.AppendFormat ("  TouchInitHigh = {0}", this.decoded.TouchInitHigh); aa.AppendLine ();
			aa.AppendFormat ("  PenInput2DiffCs = {0}", this.decoded.PenInput2DiffCs); aa.AppendLine ();
			aa.AppendFormat ("  AdcBiasEnable = {0}", this.decoded.AdcBiasEnable); aa.AppendLine ();
			aa.AppendFormat ("  CsaBiasEnable = {0}", this.decoded.CsaBiasEnable); aa.AppendLine ();
			aa.AppendFormat ("  CsaBiasLowCurrentMode = {0}", this.decoded.CsaBiasLowCurrentMode); aa.AppendLine ();
			aa.AppendFormat ("  PProcBiasEnable = {0}", this.decoded.PProcBiasEnable); aa.AppendLine ();
			aa.AppendFormat ("  DaqEnable = {0}", this.decoded.DaqEnable); aa.AppendLine ();

			// DaqConfig1 fields use lowercase two-digit hex, unlike the uppercase X8 used for raw
			// words.
			aa.AppendLine ("DaqCsConfig1:");
			aa.AppendFormat ("  PenGain = 0x{0:x2}", this.decoded.PenGain); aa.AppendLine ();
			aa.AppendFormat ("  PenCLPF = 0x{0:x2}", this.decoded.PenCLPF); aa.AppendLine ();
			aa.AppendFormat ("  CsaISelect = 0x{0:x2}", this.decoded.CsaISelect); aa.AppendLine ();
			aa.AppendFormat ("  TouchLPFRValue = 0x{0:x2}", this.decoded.TouchLPFRValue); aa.AppendLine ();

			aa.AppendFormat ("PsiInputCsEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.PsiInputCsEnLow, this.registers.PsiInputCsEnMid, this.registers.PsiInputCsEnHigh); aa.AppendLine ();
			aa.AppendFormat ("PsiInputCsSel = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.PsiInputCsSelLow, this.registers.PsiInputCsSelMid, this.registers.PsiInputCsSelHigh); aa.AppendLine ();
			aa.AppendFormat ("AfeSliceEn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.AfeSliceEnLow, this.registers.AfeSliceEnMid, this.registers.AfeSliceEnHigh); aa.AppendLine ();

			// Prints the 42 decoded CsaCfbSel values sixteen per line, each line indented two
			// spaces and each value followed by a comma, so 42 values give lines of 16, 16 and 10.
			aa.AppendLine ("CsaCfbSel = ");
			for (Int32 i = 0; i < this.decoded.CsaCfbSelBytes.Length; i++)
			{
				if (i % 16 == 0) { aa.Append ("  "); }
				aa.AppendFormat ("0x{0:X2},", this.decoded.CsaCfbSelBytes[i]);
				if ((i+1) % 16 == 0) { aa.AppendLine (); }
			}
			// Ends the last partial line; if the count were a multiple of 16, this would add a
			// blank line instead.
			aa.AppendLine ();
			aa.AppendFormat ("CsShtChkInj = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.CsShtChkInjLow, this.registers.CsShtChkInjMid, this.registers.CsShtChkInjHigh); aa.AppendLine ();
			aa.AppendFormat ("TateIn = (L)0x{0:X8}, 0x{1:X8}, 0x{2:X8}(H)", this.registers.TateInLow, this.registers.TateInMid, this.registers.TateInHigh); aa.AppendLine ();

			return aa.ToString ();
		}
	}
}
