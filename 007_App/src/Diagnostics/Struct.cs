/*
 * Packed, sequential layouts for diagnostic data, nested upward from fixed arrays. Four 15-ushort
 * arrays make a DiagnosticRecord, four records make a DiagnosticFrame, and DiagnosticHeader holds
 * two frames followed by a DiagnosticPayload of two 440-byte arrays. With no padding, the header
 * marshals to 2×480 + 880 = 1840 bytes.
 */
using System;
using System.Runtime.InteropServices;
namespace Diagnostics
{
	/// <summary>
	/// Index is at offset 0 and Data at 1, and the reserved fields follow Data with no alignment
	/// gap.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticSlot
	{
		public const int Id = 33;
		public byte Index;
		public D Data;
		private ushort reserved0;
		private byte    reserved1;
		private byte    reserved2;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticBlock
	{
		public const int Revision = 0x1;
		public byte Index;
		public byte Param0;
		public byte Param1;
		public DiagnosticFlags Flags;
		public byte Param2;
		public byte Param3;
		public byte Param4;
		public byte Param5;
		public ushort Value0;
		public ushort Value1;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticRecord
	{
		/// <summary>
		/// Each ByValArray takes 15×2 = 30 bytes inline, so the record is 120 bytes; unmarshaling
		/// always yields arrays of exactly 15 elements.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
		public ushort[] Sequence0;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
		public ushort[] Sequence1;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
		public ushort[] Sequence2;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
		public ushort[] Sequence3;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticShort
	{
		public ushort Value0;
		public ushort Value1;
		public short Target0;
		public short Target1;
		public short Target2;
		public short Target3;
		public short Target4;
		public short Target5;
		public short Target6;
		public short Target7;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticWord
	{
		public uint Value0;
		public uint Value1;
		public byte Flag0;
		public byte Flag1;
		public byte Flag2;
		public byte Flag3;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticInfo
	{
		public const int Revision = 0x1;
		public DiagnosticFlags Flags;
		private byte reserved;
		public byte Param0;
		public byte Param1;
		public byte Param2;
		public byte Param3;
		public ushort Value0;
		public ushort Value1;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticPayload
	{
		/// <summary>
		/// Two inline 440-byte arrays make 880 bytes in all.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=440)]
		public byte[] Primary;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=440)]
		public byte[] Secondary;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticFrame
	{
		/// <summary>
		/// The four records total 4 × 120 = 480 bytes.
		/// </summary>
		public DiagnosticRecord Record0;
		public DiagnosticRecord Record1;
		public DiagnosticRecord Record2;
		public DiagnosticRecord Record3;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct DiagnosticHeader
	{
		/// <summary>
		/// Two frames are stored inline, taking 960 bytes, so Payload starts at offset 960.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
		internal DiagnosticFrame[] Frames;

		internal DiagnosticPayload Payload;
	}
}
