/*
 * Packed, sequential layouts for calibration data, with each field placed directly after the last
 * and no padding, so the marshaled size is the sum of the field sizes. The const members are not
 * instance fields and add no bytes. CalibrationInfo and SensorBlock both carry a SensorFlags byte,
 * and CalibrationSlot embeds a field of type F between its index and its reserved bytes.
 */
using System;
using System.Runtime.InteropServices;
namespace Calibration
{
	/// <summary>
	/// Marshaled size is 4 + 4 + 4×1 = 12 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct CalibrationWord
	{
		public uint            Value0;
		public uint            Value1;
		public byte              Flag0;
		public byte              Flag1;
		public byte              Flag2;
		public byte              Flag3;
	}

	/// <summary>
	/// Size is 2 + 2 + 8×2 = 20 bytes; the Target fields are signed and the Value fields unsigned.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct CalibrationShort
	{
		public ushort            Value0;
		public ushort            Value1;
		public short            Target0;
		public short            Target1;
		public short            Target2;
		public short            Target3;
		public short            Target4;
		public short            Target5;
		public short            Target6;
		public short            Target7;
	}

	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct CalibrationSlot
	{
		public const int            Id = 33;
		public byte              Index;
		public F              Data;
		private ushort            reserved0;
		private byte            reserved1;
		private byte            reserved2;
	}

	/// <summary>
	/// Size is 1 + 1 + 4 + 2 + 2 = 10 bytes, and the private reserved byte keeps Param0 at offset
	/// 2.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct CalibrationInfo
	{
		public const int            Revision = 0x1;
		public SensorFlags              Flags;
		private byte reserved;
		public byte              Param0;
		public byte              Param1;
		public byte              Param2;
		public byte              Param3;
		public ushort            Value0;
		public ushort            Value1;
	}

	/// <summary>
	/// Eight single bytes are followed by two ushorts, giving 8 + 4 = 12 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct SensorBlock
	{
		public const int            Revision = 0x1;
		public byte             Index;
		public byte             Param0;
		public byte             Param1;
		public SensorFlags             Flags;
		public byte             Param2;
		public byte             Param3;
		public byte             Param4;
		public byte             Param5;
		public ushort           Value0;
		public ushort           Value1;
	}

	/// <summary>
	/// 0x30 is 48, equal to ClockHz / 1,000,000, so changing one constant means changing the other.
	/// The fields total 12×4 + 4×2 = 56 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	internal struct CalibrationBlock
	{
		public const int ClockHz = 48000000;
		public const int ClockMHz = 0x30;
		public uint             Clock0;
		public uint             Clock1;
		public uint             Clock2;
		public uint             Clock3;
		public uint             Clock4;
		public uint             Clock5;
		public uint             Clock6;
		public uint             Clock7;
		public uint             Clock8;
		public uint             Clock9;
		public uint             Clock10;
		public uint             Clock11;
		public ushort           Value0;
		public ushort           Value1;
		public ushort           Value2;
		public ushort           Value3;
	}
}
