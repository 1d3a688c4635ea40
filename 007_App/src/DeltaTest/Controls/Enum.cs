/*
 * Declares a name-providing source contract and byte- and sbyte-backed packet code sets with no
 * behaviour of their own.
 */
using System;
using System.ComponentModel;
namespace DeltaTest.Controls
{
	internal interface IPacketSource
	{
		string GetName();
	}

	public enum PacketRate : byte
	{
		Code00  = 0x00,
		Code01  = 0x01,
		Code02 = 0x02,
		Code03 = 0x03,
		Code05  = 0x05,
		Code10 = 0x10,
		Code90 = 0x90,
		Code96 = 0x96,
		Code99 = 0x99,
		Code9F = 0x9f,
		CodeFF = 0xff
	}
	
	/// <summary>
	/// The type is signed so that Invalid can be -1. Because LowPass is 0, default(PacketFilter) is
	/// LowPass, not Invalid.
	/// </summary>
	internal enum PacketFilter : sbyte
	{
		[Description("Invalid")]
		Invalid = -1,
		[Description("LPF")]
		LowPass =  0,
		[Description("HPF")]
		HighPass =  1,
		[Description("BPF")]
		BandPass =  2,
		[Description("APF")]
		AllPass =  3,
		[Description("Undefined")]
		Undefined =  4
	}
	
	/// <summary>
	/// With [Flags], Bit0|Bit1 prints "Bit0, Bit1", while a zero value has no name and prints "0".
	/// </summary>
	[Flags()]
	internal enum PacketFlagSet : uint
	{
		Bit0 = 0x00000001,
		Bit1 = 0x00000002
	}

	internal enum PacketState : byte
	{
		Code00 = 0x00,
		Code01 = 0x01,
		Code02 = 0x02,
		Code03 = 0x03,
		Code04 = 0x04,
		Code05 = 0x05,
		Code06 = 0x06,
		Code07 = 0x07,
		Code09 = 0x09,
		Code0A = 0x0a,
		Code0B = 0x0b,
		Code0C = 0x0c,
		Code0D = 0x0d,
		Code0E = 0x0e,
		Code80 = 0x80,
		Code81 = 0x81,
		Code82 = 0x82
	}
	
	internal enum PacketOption : byte
	{
		Option00 = 0x00,
		Option01 = 0x01,
		Option02 = 0x02,
		Option04 = 0x04,
	}
	
	internal enum PacketChannel : byte
	{
		Code00 = 0x00,
		Code01 = 0x01,
		CodeFF = 0xff
	}
	
	/// <summary>
	/// Only bits 4 and 5 are named, so under [Flags] a value with any other bit set prints as a
	/// number.
	/// </summary>
	[Flags()]
	internal enum PacketMode : byte
	{
		Bit4 = 0x10,
		Bit5 = 0x20
	}
}
