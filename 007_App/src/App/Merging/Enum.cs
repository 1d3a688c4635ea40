/*
 * Declares the shared vocabulary of the merging area: small value types, callback and provider
 * contracts, and byte- or int-backed codes for input kind, priority, device, option, mode and
 * source. Implementers of IInputSink receive some of these codes directly, as in SetDevice and
 * SetOption.
 */
using System;
using System.ComponentModel;
namespace App.Merging
{
	internal struct InputFlag
	{
		public bool Enabled;
	}

	/// <summary>
	/// A struct, so assignment and argument passing copy all eight T fields at once.
	/// </summary>
	public struct InputPair<T>
	{
		public T Value0;
		public T Value1;
		public T Value2;
		public T Value3;
		public T Value4;
		public T Value5;
		public T Value6;
		public T Value7;
	}

	internal delegate void InputHandler(string message);

	internal interface ILayoutProvider
	{
		RecordLayout GetLayout();
	}

	public interface IInputSink
	{
		void Apply(H value);
		void SetDevice(InputDevice device, int index);
		void SetOption(InputOption option);
		void Update(int first, int second);
		bool Active { get; set; }
		int Count { get; set; }
	}

	internal interface IInputReader
	{
		/// <summary>
		/// The address is a ushort, so only 0 through 65535 can be requested.
		/// </summary>
		byte[] Read(ushort address, int length);
	}

	public enum InputKindEx : byte
	{
		[Description("Mouse")]
		Mouse = 0x00,
		[Description("Single Input (Single Touch or Stylus)")]
		SingleInput = 0x01,
		[Description("Multiple Input")]
		MultipleInput = 0x02,
		[Description("Adaptive")]
		Adaptive = 0x03,
		[Description("INVALID")]
		Invalid = 0xff
	}

	public enum InputPriority : int
	{
		Priority0 = 0x00,
		Priority1 = 0x01,
		Priority2 = 0x02,
		Priority3 = 0x03,
		Priority4 = 0x04
	}

	public enum InputDevice : int
	{
		Device0 = 0x00,
		Device1 = 0x01,
		Device2 = 0x02
	}
	
	/// <summary>
	/// With [Flags], Bit0|Bit1 (value 3) prints "Bit0, Bit1", and x.HasFlag(All) is true only when
	/// all 32 bits are set.
	/// </summary>
	[Flags()]
	internal enum InputMask : uint
	{
		Bit4 = 0x00000010,
		Bit0 = 0x00000001,
		Bit1 = 0x00000002,
		All = 0xffffffff
	}

	public enum InputOption : int
	{
		Option0 = 0x00,
		Option1 = 0x01
	}

	public enum InputMode : int
	{
		/// <summary>
		/// default(InputMode) is Mode0, not Unknown, because an enum's default is always 0.
		/// </summary>
		Unknown = -1,
		Mode0 = 0x00,
		Mode1 = 0x01,
		Mode2 = 0x02,
		Mode3 = 0x03
	}

	internal enum InputKind : byte
	{
		Kind01 = 0x01,
		Kind02 = 0x02,
		Kind03 = 0x03,
		Kind04 = 0x04,
		Kind10 = 0x10,
		Kind20 = 0x20
	}

	public enum InputSource : int
	{
		Source0 = 0x00,
		Source1 = 0x01,
		Source2 = 0x02,
		Source3 = 0x03,
		Source4 = 0x04,
		Source5 = 0x05,
		Source6 = 0x06
	}
}
