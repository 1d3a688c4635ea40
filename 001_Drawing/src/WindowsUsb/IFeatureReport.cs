namespace Drawing.WindowsUsb {
	/// <summary>
	/// Feature report access of an open HID interface (HidDevice and its vendor-defined kinds).
	/// </summary>
	public interface IFeatureReport {
		bool SetFeatureReport(object obj);
		bool SetFeatureReport(byte[] report_buffer);
		T GetFeatureReport<T>(byte id);
		bool GetFeatureReport<T>(byte id, out T report);
		bool GetFeatureReport(byte id, byte[] report_buffer);
	}

	/// <summary>
	/// What a HID interface is, by its top-level collection (HidDevice.DetermineInterfaceType).
	/// </summary>
	public enum DeviceInterfaceType {
		Touch,
		Pen,
		Mouse,
		VendorDefined,
		Others,
	}
}
