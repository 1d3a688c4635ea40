/*
 * Holds protocol byte constants and a packed ROM header record whose helpers turn raw fields into
 * display strings. RomHeader's fields sit back to back in declared order with no padding, 57 bytes
 * in all. Its byte arrays must match their SizeConst lengths when marshaled.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace ChipConfig
{
	public static class ProtocolCodes
	{
		public static class CommandCodes
		{
			public static readonly byte Read = 1;

			public static readonly byte Write = 2;

			public static readonly byte Erase = 3;

			public static readonly byte Verify = 4;

			public static readonly byte Reset = 5;

			public static readonly byte Status = 6;

			public static readonly byte Query = 7;

			public static readonly byte Abort = 14;

			public static readonly byte Shutdown = 15;
		}

		public static class FlagCodes
		{
			public static readonly byte FlagLow = 32;

			public static readonly byte FlagMid = 33;

			public static readonly byte FlagHigh = 34;
		}

		public static readonly byte Idle = 0;

		public static readonly byte Broadcast = byte.MaxValue;
	}
}

namespace ChipConfig
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal class RomHeader
	{
		public uint VersionCode;

		public uint SerialNumber;

		public uint Timestamp;

		public byte Channel;

		public byte Bank;

		public byte Mode;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] PartNumberHead;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		[Obfuscation(Exclude = true)]
		public byte[] RomSignature;

		public byte MajorRevision;

		public byte MinorRevision;

		public ushort Capacity;

		public ushort Offset;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public byte[] Tag;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] Digest;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public byte[] PartNumberTail;

		public string FormatVersion()
		{
			char[] array = new char[7] { '\0', '.', '\0', '.', '\0', '.', '\0' };
			array[0] = (char)(((VersionCode >> 28) & 0xF) + (((((VersionCode >> 28) & 0xF) > 9) ? 55 : 48)));
			array[2] = (char)(((VersionCode >> 24) & 0xF) + (((((VersionCode >> 24) & 0xF) > 9) ? 55 : 48)));
			array[4] = (char)(((VersionCode >> 20) & 0xF) + (((((VersionCode >> 20) & 0xF) > 9) ? 55 : 48)));
			array[6] = (char)(((VersionCode >> 16) & 0xF) + (((((VersionCode >> 16) & 0xF) > 9) ? 55 : 48)));
			int num = array.Length;
			if (((VersionCode >> 16) & 0xFF) == 0)
			{
				num -= 4;
			}
			return new string(array, 0, num);
		}

		public uint GetBuildNumber()
		{
			// Low 12 bits only: 0x12340ABC gives 0xABC = 2748.
			return VersionCode & 0xFFF;
		}

		public string FormatRelease()
		{
			// With MinorRevision 5 this gives "2748.5"; with 0 it gives just "2748".
			if (MinorRevision == 0)
			{
				return GetBuildNumber().ToString();
			}
			return $"{GetBuildNumber()}.{MinorRevision}";
		}

		/// <summary>
		/// MajorRevision is a byte holding two digits, the high nibble before the dot.
		/// </summary>
		public string FormatRevision()
		{
			// Example: 0x23 gives "2.3".
			return new string(new char[3]
			{
				(char)(48 + ((MajorRevision >> 4) & 0x0F)),
				'.',
				(char)(48 + (MajorRevision & 0x0F))
			});
		}

		public string GetTag()
		{
			// Decodes all four Tag bytes without trimming, so NUL characters stay in the string.
			return Encoding.ASCII.GetString(Tag);
		}

		public string GetPartNumber()
		{
			byte[] array = new byte[PartNumberHead.Length + PartNumberTail.Length];
			Buffer.BlockCopy(PartNumberHead, 0, array, 0, PartNumberHead.Length);
			Buffer.BlockCopy(PartNumberTail, 0, array, PartNumberHead.Length, PartNumberTail.Length);
			// Joins the 8 head bytes and 8 tail bytes, then trims NULs and '?' from both ends. The
			// ASCII decoder turns bytes above 0x7F into '?', so those are trimmed at the ends too.
			return Encoding.ASCII.GetString(array).Trim('\0', '?');
		}

		public byte[] GetDigest()
		{
			// Returns the header's own array, so changes made by the caller change the header.
			return Digest;
		}
	}
}
