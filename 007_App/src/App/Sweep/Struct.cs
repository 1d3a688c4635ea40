/*
 * Fixed byte layouts for sweep data. Pack=1 with sequential layout puts each field right after the
 * previous one with no padding. MeasureHeader is therefore 16 bytes, and MeasureBlock, which
 * embeds it first, is 16 + 15×4 = 76 bytes.
 */
using System.Runtime.InteropServices;
namespace App.Sweep
{
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct MeasureHeader
	{
		internal uint Tag;
		internal int Value0;
		internal int Value1;
		internal int Value2;
	}
	
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct MeasureBlock
	{
		public MeasureHeader Header;
		public uint Word0;
		public uint Word1;
		public uint Word2;
		public uint Word3;
		public uint Word4;
		public uint Word5;
		public uint Word6;
		public uint Word7;
		public uint Word8;
		public uint Word9;
		public uint Word10;
		public uint Word11;
		public uint Word12;
		public uint Word13;
		public uint Word14;
	}
	
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct MeasureRecord
	{
		public ushort           Value0;
		public ushort           Value1;
		public ushort           Value2;
		/// <summary>
		/// The three ushorts sit at offsets 0, 2 and 4, so State is at byte 6 and Extra starts at
		/// 7; the later ushort and uint fields may fall on odd offsets.
		/// </summary>
		public MeasureState                State;
		public x                Extra;
		public ushort           Value3;
		public ushort           Value4;
		public uint             Stamp;
		public byte             Flag0;
		public byte             Flag1;
		public ushort           Value5;

		/// <summary>
		/// Unmarshaling always yields an array of exactly 8 bytes here.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=8)]
		public byte[]           Data;
		public ushort           Value6;
	}

	public struct MeasureSample
	{
		public uint Value0;
		public uint Value1;
		public uint Value2;
		public uint Value3;
		public uint Value4;
	}
}
