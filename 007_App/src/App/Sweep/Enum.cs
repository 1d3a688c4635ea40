/*
 * Byte-backed code sets for the sweep area; MeasureState is the one-byte field type inside
 * MeasureRecord, and the others are plain named values with no behaviour.
 */
namespace App.Sweep
{
	/// <summary>
	/// The members are distinct bits, but the type lacks [Flags], so Option1|Option2 is 3 and
	/// ToString prints "3" rather than the names.
	/// </summary>
	public enum MeasureOption : byte
	{
		Option1 = 1 << 0x00,
		Option2 = 1 << 0x01,
		Option4 = 1 << 0x02,
		Option8 = 1 << 0x03
	}
	
	public enum MeasureRange : byte
	{
		Code00 = 0x00,
		Code01 = 0x01,
		Code02 = 0x02,
		Code03 = 0x03,
		Code80 = 0x80,
		Code8F = 0x8f,
		Code90 = 0x90, Code96 = 0x96,
		/// <summary>
		/// Alias of Code96 (0x96), so ToString on that value may return either name.
		/// </summary>
		Code96Alt = Code96,
		Code99 = 0x99,
		CodeA0 = 0xa0,
		CodeB0 = 0xb0,
		CodeFF = 0xff
	}
	
	public enum MeasureKind : byte
	{
		Kind00 = 0x00,
		Kind01 = 0x01,
		Kind02 = 0x02,
		Kind03 = 0x03,
		Kind04 = 0x04,
		Kind05 = 0x05,
		Kind08 = 0x08,
		Kind09 = 0x09,
		Kind0A = 0x0a,
		Kind10 = 0x10,
		Kind14 = 0x14,
		Kind15 = 0x15,
		Kind20 = 0x20,
		Kind21 = 0x21,
		KindFF = 0xff
	}
	
	internal enum MeasureMode : byte
	{
		Mode0 = 0x00,
		Mode1 = 0x01,
		Mode2 = 0x02,
		Mode3 = 0x03,
		Mode4 = 0x04
	}
	
	internal enum MeasureFlag : byte
	{
		Code10 = 0x10,
		Code11 = 0x11,
		Code12 = 0x12,
		CodeFF = 0xff
	}
	
	public enum MeasureUnit : byte
	{
		Unit0 = 0x00,
		Unit1 = 0x01,
		Unit2 = 0x02,
		Unit3 = 0x03,
		UnitFF = 0xff
	}
	
	public enum MeasureLimit : byte
	{
		Max = 0xff
	}
	
	internal enum MeasureState : byte
	{
		State0 = 0x00,
		State1 = 0x01
	}
}
