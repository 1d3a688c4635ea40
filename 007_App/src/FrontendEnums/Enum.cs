/*
 * Two filter-named code sets: a ushort-backed one and a byte-backed FilterType whose Description
 * attributes give short display labels.
 */
using System.ComponentModel;
namespace FrontendEnums
{
	[System.Reflection.Obfuscation(Exclude=true)]
	internal enum BurstPolarity : ushort
	{
		LPF = 0xFFFF,
		BPF = 0x9999,
		HPF = 0xAAAA
	}
	
	/// <summary>
	/// Invalid is 0, so default(FilterType) is Invalid.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true)]
	internal enum FilterType : byte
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
		Undefined = 0x05
	}
	
}
