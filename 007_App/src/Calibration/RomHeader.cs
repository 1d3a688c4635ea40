/*
 * Maps a ROM header field by field with no padding between fields, because of the sequential Pack
 * = 1 layout and the fixed-size arrays of 8, 8, 4, 8 and 8 bytes. The order of the fields is the
 * byte order of the header, so reordering them changes how the bytes map. The methods turn the
 * packed version, build, revision, tag and signature fields into text.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Calibration
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal class RomHeader
	{
		public string FormatPackedVersion()
		{
			char[] array = new char[]
			{
				'\0',
				'.',
				'\0',
				'.',
				'\0',
				'.',
				'\0'
			};
			array[0] = (char)(48U + (this.packedVersion >> 28 & 15U));
			array[2] = (char)(48U + (this.packedVersion >> 24 & 15U));
			array[4] = (char)(48U + (this.packedVersion >> 20 & 15U));
			array[6] = (char)(48U + (this.packedVersion >> 16 & 15U));
			int i = array.Length;
			if ((this.packedVersion >> 16 & 255U) == 0U)
			{
				i -= 4;
			}
			return new string(array, 0, i);
		}

		/// <summary>
		/// Returns the low 12 bits, so 0x12340ABC gives 2748.
		/// </summary>
		public uint GetBuildNumber()
		{
			return this.packedVersion & 4095U;
		}

		/// <summary>
		/// 2748 with revision 3 gives "2748.3".
		/// </summary>
		public string FormatBuildVersion()
		{
			if (this.revision == 0)
			{
				return this.GetBuildNumber().ToString();
			}
			return string.Format("{0}.{1}", this.GetBuildNumber(), this.revision);
		}

		public string FormatRomVersion()
		{
			return new string(new char[]
			{
				(char)(48 + (this.romVersion >> 4 & 15)),
				'.',
				(char)(48 + (this.romVersion & 15))
			});
		}

		public string GetTagText()
		{
			return Encoding.ASCII.GetString(this.romTag);
		}

		/// <summary>
		/// signaturePart1 and signaturePart2 are joined in that order and decoded as ASCII, which
		/// turns bytes above 127 into '?'. NUL and '?' characters are then trimmed from both ends.
		/// </summary>
		public string GetFullSignature()
		{
			byte[] array = new byte[this.signaturePart1.Length + this.signaturePart2.Length];
			Buffer.BlockCopy(this.signaturePart1, 0, array, 0, this.signaturePart1.Length);
			Buffer.BlockCopy(this.signaturePart2, 0, array, this.signaturePart1.Length, this.signaturePart2.Length);
			return Encoding.ASCII.GetString(array).Trim(new char[] { '\0', '?' });
		}

		public byte[] GetTrailer()
		{
			return this.trailer;
		}

		public uint packedVersion;

		public uint headerWord1;

		public uint headerWord2;

		public byte headerByte1;

		public byte headerByte2;

		public byte headerByte3;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] signaturePart1;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		[Obfuscation(Exclude = true)]
		public byte[] RomSignature;

		public byte romVersion;

		public byte revision;

		public ushort headerWord3;

		public ushort headerWord4;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public byte[] romTag;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] trailer;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] signaturePart2;
	}
}
