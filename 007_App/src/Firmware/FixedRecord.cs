/*
 * Fixed 10-byte packed record: one kind byte, default 6, then a 9-byte payload.
 */
using System;
using System.Runtime.InteropServices;

namespace Firmware
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct FixedRecord
	{
		public const int PayloadSize = 9;

		public const byte DefaultKind = 6;

		public byte kind;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
		public byte[] payload;

		public FixedRecord(int length = 0)
		{
			kind = 6;
			payload = new byte[9];
		}

		public FixedRecord(Array source, int offset, int length)
			: this(length)
		{
			// Copies at most 9 bytes; unfilled payload bytes stay zero.
			Buffer.BlockCopy(source, offset, payload, 0, Math.Min(length, 9));
		}

		/// <summary>
		/// Longer arrays are truncated to their first 9 bytes.
		/// </summary>
		public FixedRecord(byte[] data)
			: this(data, 0, Math.Min(data.Length, 9))
		{
		}
	}
}
