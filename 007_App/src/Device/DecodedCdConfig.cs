/*
 * Turns a CdRegisters snapshot into individual fields by passing register words with pairs of
 * numbers to BitField.A and narrowing each result to a byte. Decode must run before any field is
 * read; until then every field is zero or false and CsaCfbSelBytes holds 42 zeros. Calling Decode
 * again overwrites every field from the new registers.
 */
using System;
using Capture;

namespace Device
{
	internal class DecodedCdConfig
	{
		public byte BoostHvVoltage;

		public bool BoostHvEnabled;

		public byte CdBitOne;
		public byte CdBitTwo;
		public byte CdBitFour;
		public byte CdBitThree;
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
		/// The size of 42 is fixed here, and Decode fills every entry.
		/// </summary>
		public byte[] CsaCfbSelBytes = new byte[42];

		public void Decode (CdRegisters aa)
		{
			this.CdBitOne = (byte) BitField.A (aa.CdConfig, 1, 1);
			this.CdBitTwo = (byte) BitField.A (aa.CdConfig, 2, 1);
			this.CdBitThree = (byte) BitField.A (aa.CdConfig, 3, 1);
			this.CdBitFour = (byte) BitField.A (aa.CdConfig, 4, 1);
			this.BoostHvEnabled = (aa.BoostHvConfig & 0x1) != 0;
			// Example: if BitField.A returns 20, the stored voltage is 12.
			this.BoostHvVoltage = (byte) (32 - BitField.A (aa.BoostHvConfig, 16, 5));
			this.TouchShGain = (byte) BitField.A (aa.DaqConfig0, 24, 3);
			this.PenRLPF = (byte) BitField.A (aa.DaqConfig0, 20, 4);
			this.DiffSelCd = (byte) BitField.A (aa.DaqConfig0, 16, 2);
			this.DiffSelCs = (byte) BitField.A (aa.DaqConfig0, 12, 2);
			this.AfeSliceTestModeEnable = (byte) BitField.A (aa.DaqConfig0, 9, 1);
			this.AdcTestModeEnable = (byte) BitField.A (aa.DaqConfig0, 8, 1);
			this.CsaReset = (byte) BitField.A (aa.DaqConfig0, 7, 1);
			this.TouchInitHigh = (byte) BitField.A (aa.DaqConfig0, 6, 1);
			this.PenInput2DiffCs = (byte) BitField.A (aa.DaqConfig0, 5, 1);
			this.AdcBiasEnable = (byte) BitField.A (aa.DaqConfig0, 4, 1);
			this.CsaBiasEnable = (byte) BitField.A (aa.DaqConfig0, 3, 1);
			this.CsaBiasLowCurrentMode = (byte) BitField.A (aa.DaqConfig0, 2, 1);
			this.PProcBiasEnable = (byte) BitField.A (aa.DaqConfig0, 1, 1);
			this.DaqEnable = (byte) BitField.A (aa.DaqConfig0, 0, 1);
			this.PenGain = (byte) BitField.A (aa.DaqConfig1, 0, 5);
			this.PenCLPF = (byte) BitField.A (aa.DaqConfig1, 8, 6);
			this.CsaISelect = (byte) BitField.A (aa.DaqConfig1, 16, 5);
			this.TouchLPFRValue = (byte) BitField.A (aa.DaqConfig1, 24, 5);

			// Buffer.BlockCopy copies the raw memory of the 16 words, 64 bytes, and
			// BitConverter.ToUInt16 below reads with the same platform byte order, so the two stay
			// consistent.
			Byte[] ab = new Byte[aa.RawWords.Length * 4];
			Buffer.BlockCopy (aa.RawWords, 0, ab, 0, ab.Length);
			for (Int32 ac = 0; ac < this.CsaCfbSelBytes.Length; ac++)
			{
				// Entry ac starts at bit ac*6 of the byte stream: ae is the byte index and ad is
				// the bit remainder. Example: ac = 5 gives bit 30, so ae = 3 and ad = 6, and the
				// 16-bit value from bytes 3 and 4 goes to BitField.A with ad and 6. The last
				// entry, ac = 41, reads bytes 30 and 31, inside the 64-byte buffer.
				Int32 ad = ac * 6 % 8;
				Int32 ae = ac * 6 / 8;
				CsaCfbSelBytes[ac] = (Byte) BitField.A (BitConverter.ToUInt16 (ab, ae), ad, 6);
			}
		}
	}
}
