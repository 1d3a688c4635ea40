/*
 * Byte-, ushort- and uint-backed code sets for calibration. SensorFlags is the one-byte field type
 * of CalibrationInfo and SensorBlock, and the rest are named constants with no behaviour.
 */
using System;
using System.ComponentModel;
namespace Calibration
{
	[Flags()]
	internal enum SensorOption : byte
	{
		Bit4 = 0x10,
		Bit5 = 0x20
	}
	
	public enum SensorRange : byte
	{
		Code00 = 0x00,
		Code01 = 0x01,
		Code02 = 0x02,
		Code03 = 0x03,
		Code10 = 0x10,
		Code90 = 0x90,
		Code96 = 0x96,
		Code9F = 0x9f,
		CodeFF = 0xff
	}
	
	[Flags()]
	internal enum SensorMask : uint
	{
		Bit0 = 0x00000001,
		Bit1 = 0x00000002
	}
	
	/// <summary>
	/// These share member names with SensorFilterType but have unrelated values, so casting between
	/// the two does not map LowPass to LowPass; convert by name instead.
	/// </summary>
	internal enum CalibrationCode : ushort
	{
		LowPass = 0xFFFF,
		BandPass = 0x9999,
		HighPass = 0xAAAA

	}
	
	/// <summary>
	/// Invalid is 0, so an unset or default-initialized value reads as Invalid.
	/// </summary>
	internal enum SensorFilterType : byte
	{
		[Description("Invalid")]
		Invalid  = 0x00,
		// LPF
		[Description("LPF")]
		LowPass  = 0x01,
		[Description("HPF")]
		HighPass = 0x02,
		[Description("BPF")]
		BandPass = 0x03,
		[Description("APF")]
		AllPass  = 0x04,
		[Description("Undefined")]
		Undefined = 0x05,
	}
	
	[Flags()]
	internal enum SensorFlags : byte
	{
		Bit0 = 1 << 0x00,
		Bit1 = 1 << 0x01,
		Bit2 = 1 << 0x02
	}
	
	/// <summary>
	/// The values look like bits, but the type has no [Flags]; Kind01|Kind02 gives 3, which has no
	/// name and prints as "3".
	/// </summary>
	internal enum CalibrationKind : byte
	{
		Kind00 = 0x00,
		Kind01 = 0x01,
		Kind02 = 0x02,
		Kind04 = 0x04
	}
	
	internal enum SensorPolarity : byte
	{
		Code00 = 0x00,
		Code01 = 0x01,
		CodeFF = 0xff
	}
	
	internal enum CalibrationLevel : byte
	{
		Level00 = 0x00,
		Level01 = 0x01,
		Level02 = 0x02,
		Level03 = 0x03,
		Level04 = 0x04,
		Level05 = 0x05,
		Level06 = 0x06,
		Level07 = 0x07,
		Level08 = 0x08,
		Level09 = 0x09,
		Level80 = 0x80,
		Level81 = 0x81,
		Level82 = 0x82
	}
	
	internal enum SensorMode : byte
	{
		Mode00 = 0x00,
		Mode01 = 0x01,
		Mode02 = 0x02,
		Mode10 = 0x10,
		Mode11 = 0x11,
		Mode12 = 0x12,
		Mode13 = 0x13,
		Mode1F = 0x1f
	}
	
	internal enum CalibrationStatus : byte
	{
		Code10 = 0x10,
		Code11 = 0x11,
		Code12 = 0x12,
		CodeFF = 0xff
	}
}
