using Microsoft.Win32.SafeHandles;


namespace Drawing.WindowsUsb {
	// General class for vendor-defined HID devices with feature reports and data structures.
	internal class HidVendorDefined : HidDevice, IFeatureReport {
		public new bool SetFeatureReport(object obj) {
			return base.SetFeatureReport(obj);
		}
		public new bool SetFeatureReport(byte[] report_buffer) {
			return base.SetFeatureReport(report_buffer);
		}
		public new T GetFeatureReport<T>(byte id) {
			return base.GetFeatureReport<T>(id);
		}
		public new bool GetFeatureReport<T>(byte id, out T report) {
			return base.GetFeatureReport<T>(id, out report);
		}
		public new bool GetFeatureReport(byte id, byte[] report_buffer) {
			return base.GetFeatureReport(id, report_buffer);
		}
	}
	
	// Utility class for vendor-defined HID I2C bridges.
	internal class HidI2cBridge : HidVendorDefined {
		
		public uint Vid { get { return 0U; } }
		public uint Pid { get { return 0U; } }
	}
	
	internal class HidSolroviaDeviceControl : HidVendorDefined {
	}
}
