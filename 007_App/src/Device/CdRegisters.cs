/*
 * Takes a one-pass snapshot of a block of 32-bit device values starting at address 0x801410 and
 * stores each word in a named public field. ReadFrom is the only way to create an instance. It
 * calls aa.aL().a once per address, mostly in ascending order with a step of 4. DecodedCdConfig
 * and CdConfigReport use the result, and nothing here writes back.
 */
using System;
using CheckFramework;

namespace Device
{
	internal class CdRegisters
	{
		public uint CdConfig;
		public uint CdEnLow;
		public uint CdEnHigh;
		public uint CdDataLow;
		public uint CdDataHigh;
		public uint ShtChkInjLow;
		public uint ShtChkInjHigh;
		public uint PsiInputCdEnLow;
		public uint PsiInputCdEnHigh;
		public uint PsiInputCdSelLow;
		public uint PsiInputCdSelHigh;
		public uint DaqConfig0;
		public uint DaqConfig1;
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
		/// Sixteen words read from consecutive addresses between AfeSliceEnHigh and CsShtChkInjLow;
		/// DecodedCdConfig repacks them into bytes.
		/// </summary>
		public uint[] RawWords = new uint[16];

		private CdRegisters ()
		{
		}

		public static CdRegisters ReadFrom (IDevice aa)
		{
			CdRegisters ab = new CdRegisters ();

			ab.CdConfig = aa.aL ().a (0x801410);
			ab.CdEnLow = aa.aL ().a (0x801414);
			ab.CdEnHigh = aa.aL ().a (0x801418);
			ab.CdDataLow = aa.aL ().a (0x80141c);
			ab.CdDataHigh = aa.aL ().a (0x801420);
			ab.ShtChkInjLow = aa.aL ().a (0x801424);
			ab.ShtChkInjHigh = aa.aL ().a (0x801428);
			ab.PsiInputCdEnLow = aa.aL ().a (0x80142c);
			ab.PsiInputCdEnHigh = aa.aL ().a (0x801430);
			ab.PsiInputCdSelLow = aa.aL ().a (0x801434);
			ab.PsiInputCdSelHigh = aa.aL ().a (0x801438);
			ab.DaqConfig0 = aa.aL ().a (0x80143c);
			ab.DaqConfig1 = aa.aL ().a (0x801440);
			ab.PsiInputCsEnLow = aa.aL ().a (0x801444);
			ab.PsiInputCsEnMid = aa.aL ().a (0x801448);
			ab.PsiInputCsEnHigh = aa.aL ().a (0x80144c);
			ab.PsiInputCsSelLow = aa.aL ().a (0x801450);
			ab.PsiInputCsSelMid = aa.aL ().a (0x801454);
			ab.PsiInputCsSelHigh = aa.aL ().a (0x801458);
			ab.AfeSliceEnLow = aa.aL ().a (0x80145c);
			ab.AfeSliceEnMid = aa.aL ().a (0x801460);
			ab.AfeSliceEnHigh = aa.aL ().a (0x801464);
			// Word i comes from 0x801468 + 4*i, so the loop covers 0x801468 to 0x8014A4, and the
			// next named read continues at 0x8014A8.
			for (Int32 i = 0; i < ab.RawWords.Length; i++)
			{
				ab.RawWords[i] = aa.aL ().a ((UInt32) (0x801468 + i * 4));
			}
			ab.CsShtChkInjLow = aa.aL ().a (0x8014a8);
			ab.CsShtChkInjMid = aa.aL ().a (0x8014ac);
			ab.CsShtChkInjHigh = aa.aL ().a (0x8014b0);
			ab.TateInLow = aa.aL ().a (0x8014b4);
			ab.TateInMid = aa.aL ().a (0x8014b8);
			ab.TateInHigh = aa.aL ().a (0x8014bc);
			// BoostHvConfig is read last, at 0x8014C4, even though its field is declared among the
			// DAQ fields.
			ab.BoostHvConfig = aa.aL ().a (0x8014c4);

			return ab;
		}
	}
}
