/*
 * Describes one HID device path, optionally filtered by a parent ID taken from HidUsbScan. It
 * opens the device briefly to read the manufacturer, product, top-level usage pair and whether
 * feature report ID 0xF2 is listed, then closes it. Unless the product contains "HIDI2C", it
 * parses the vid, pid, interface and collection numbers as hex from the path text. Fields left
 * unset stay -1, and an early return leaves even Path null.
 */
using System;
using System.Text.RegularExpressions;
using DM = Drawing.WindowsUsb.DeviceManager;

namespace Drawing.WindowsUsb
{
	public class HidDeviceInfo
	{
		private int _vid = -1;
		private int _pid = -1;
		private int _mi = -1;
		private int _col = -1;
		private int _usagepage = -1;
		private int _usage = -1;
		private bool _0xF2_support;

		/// <summary>
		/// A null targetPath disables the filter, a blank one leaves the object empty, and
		/// otherwise element 1 of DvName(_path) must contain targetPath.
		/// </summary>
		public HidDeviceInfo(string _path, DM.DEVICE_INSTALL_STATE install_state, string targetPath = null) {
			if (string.IsNullOrEmpty(_path)) {
				return;
			}

			if (targetPath != null) {
				if (targetPath.Trim() == "") {
					return;
				}

				var getUsbDevParentName = new HidUsbScan();

				if (!getUsbDevParentName.DvName(_path)[1].Contains(targetPath))  return;
			}

			Path = _path;
			InstallState = install_state;
			
			HidDevice dev = new HidDevice();
			// Path and InstallState must be set first because Open reads them from this object;
			// when Open returns false the usage fields stay -1 and the strings stay null.
			if (dev.Open(this, HidDevice.MAXIMUM_ALLOWED)) {
				manufacturer = dev.ManufacturerName;
				product = dev.ProductName;
				_usagepage = dev.TopLevelColUsagePage;
				_usage = dev.TopLevelColUsage;

				// check if the device supports Solrovia's feature report
				_0xF2_support = dev.IsFeatureReportIdSupported(0xF2);

				dev.Close();
			}
			// Each pattern takes one to four hex digits and Substring skips the prefix; for
			// example "vid_1a2b&pid_00c3" gives vid 0x1A2B = 6699 and pid 0xC3 = 195.
			if (product == null || !product.Contains("HIDI2C")) {
				Match m = Regex.Match(Path, "vid_([\\da-f]{1,4})", RegexOptions.IgnoreCase);
				if (m.Success) {
					_vid = Convert.ToInt32(m.Value.Substring(4), 16);
				}
				m = Regex.Match(Path, "pid_([\\da-f]{1,4})", RegexOptions.IgnoreCase);
				if (m.Success) {
					_pid = Convert.ToInt32(m.Value.Substring(4), 16);
				}
				m = Regex.Match(Path, "mi_([\\da-f]{1,4})", RegexOptions.IgnoreCase);
				if (m.Success) {
					_mi = Convert.ToInt32(m.Value.Substring(3), 16);
				}
				m = Regex.Match(Path, "col_([\\da-f]{1,4})", RegexOptions.IgnoreCase);
				if (m.Success) {
					_col = Convert.ToInt32(m.Value.Substring(4), 16);
				}
			}
				
		}
		
		public string Path { get; private set; }
		
		public int vid { get { return _vid; } }
		public int pid { get { return _pid; } }
		/**
		 * interface number, which is supposed to be 0 when HID device has
		 * either 0 or 1 interface in its device configuration
		 */
		public int mi { get { return _mi;} }
		public int col { get { return _col; } }
		/**
		 * usage page
		 */
		public int usagepage { get { return _usagepage; } }
		/**
		 * usage
		 */
		public int usage { get { return _usage; } }
		
		public string manufacturer { get; private set; }
		public string product { get; private set; }
		public DM.DEVICE_INSTALL_STATE InstallState { get; private set; }
		
		/// <summary>
		/// Compares the paths ignoring case.
		/// </summary>
		public bool IsSamePath(string _path) {
			return string.Compare(Path, _path, true) == 0;
		}
		
		public bool IsTouchScreen() {
			return usagepage == (int)Hid.UsagePage.Digitizer && usage == (int)Hid.DigitizerUsage.TouchScreen;
		}
		
		public bool IsSolroviaBridge() {
			return usagepage == (int)Hid.UsagePage.VendorFF00 &&
				usage == (int)Hid.VendorFF00Usage.Bridge;
		}
		
		public bool IsSolroviaConfigurationDevice() {
			return usagepage == (int)Hid.UsagePage.VendorFF00 &&
				usage == (int)Hid.VendorFF00Usage.Config;
		}
		
		/// <summary>
		/// Reflects only whether a feature value cap with report ID 0xF2 was found at construction.
		/// </summary>
		public bool IsMaybeSolroviaDevice() {
			return _0xF2_support;
		}
	}
}
