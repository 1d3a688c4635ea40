namespace Firmware
{
	/// <summary>
	/// Operating state of a touch controller, as its status report gives it and a mode switch
	/// asks for it (the byte on the wire).
	/// </summary>
	public enum DeviceState : byte
	{
		Initializing = 0x00,
		Sensing = 0x01,
		Doze = 0x02,
		Sleep = 0x03,
		Command = 0x90,
		FlashProgram = 0x96,
		ParameterProgram = 0x99,
		Measurement = 0x9F,
		None = 0xFF
	}
}

namespace Flash
{
	/// <summary>
	/// Marker of a device host (ConfigFiles.IControlHost derives from it); no member is named by
	/// its callers.
	/// </summary>
	public interface IDeviceHost
	{
	}
}
