/*
 * Wraps a Win32 handle to one HID top-level collection and reads or writes its feature reports.
 * Open(HidDeviceInfo) opens the path with CreateFile, reads the manufacturer and product strings,
 * then loads preparsed data and the capability tables; it returns true only when the top-level
 * usage pair is in a fixed accepted set. The handle and preparsed data are shared by every
 * feature-report method until Close resets them, and Dispose only calls Close. Feature-report
 * reads put the report ID in byte 0 of the buffer before HidD_GetFeature fills it, and two size
 * overloads retry three times with 10 ms pauses.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using DM = Drawing.WindowsUsb.DeviceManager;

namespace Drawing.WindowsUsb {
	public class HidDevice : IDisposable, IFeatureReport {
		/// <summary>
		/// Starts as the invalid placeholder made in the constructor and is replaced by the
		/// CreateFile result on each Open.
		/// </summary>
		protected SafeFileHandle handle;
		private string _device_path_name;
		private Hid.HIDP_CAPS _caps;
		/// <summary>
		/// Filled by HidD_GetPreparsedData in GetDeviceCapabilities and freed in Close; IntPtr.Zero
		/// means nothing is held.
		/// </summary>
		private IntPtr _preparsed_data;
		/// <summary>
		/// Element 0 is read as the top-level collection, which sets the top-level usage page,
		/// usage and interface type.
		/// </summary>
		private Hid.HIDP_LINK_COLLECTION_NODE[] _link_col_nodes;
		private Hid.HIDP_BUTTON_CAPS[] _button_caps;
		private Hid.HIDP_VALUE_CAPS[] _value_caps;
		/// <summary>
		/// Only the ReportID of these entries is used, by IsFeatureReportIdSupported.
		/// </summary>
		private Hid.HIDP_VALUE_CAPS[] _feature_value_caps;
		private DeviceInterfaceType _interfaceType;
		private ushort _topLevelColUsagePage;
		private ushort _topLevelColUsage;
		
		internal const int FILE_ATTRIBUTE_NORMAL		= 128;
		internal const int FILE_FLAG_OVERLAPPED			= 1073741824; // 1 << 30
		internal const int INVALID_HANDLE_VALUE			= -1;
		public	const uint GENERIC_READ						= 2147483648U;
		public	const uint GENERIC_WRITE						= 1073741824U;
		/// <summary>
		/// Used as the default access in OpenDevice and by HidDeviceInfo, which opens devices only
		/// to query them.
		/// </summary>
		public	const uint MAXIMUM_ALLOWED						= 33554432U;
		internal const uint FILE_SHARE_READ				= 1U;
		internal const uint FILE_SHARE_WRITE				= 2U;
		internal const uint CREATE_NEW					= 1U;
		internal const uint CREATE_ALWAYS				= 2U;
		internal const uint OPEN_EXISTING				= 3U;
		
		#region external reference
		/// <summary>
		/// Returns a SafeFileHandle, so failure shows as IsInvalid rather than as a raw -1 value.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, BestFitMapping = false)]
		internal static extern SafeFileHandle CreateFile(
			string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes,
			uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);
		#endregion
		/// <summary>
		/// Copied from the HidDeviceInfo on Open, not read from the device, and reset to -1 by
		/// Close.
		/// </summary>
		public int vid { get; private set; }
		public int pid { get; private set; }
		
		
		public string PathName {
			get { return _device_path_name; }
		}
		
		public string ManufacturerName { get; private set; }
		public string ProductName { get; private set; }
		
		public Hid.HIDP_CAPS Caps {
			get { return _caps; }
		}
		
		public int FeatureReportSize {
			get { return _caps.FeatureReportByteLength; }
		}
		
		public int InputReportSize {
			get { return _caps.InputReportByteLength; }
		}
		
		public int OutputReportSize {
			get { return _caps.OutputReportByteLength; }
		}
		
	
		public IntPtr PreparsedData {
			get { return _preparsed_data; }
		}
		
		public Hid.HIDP_LINK_COLLECTION_NODE[] LinkCollectionNodes {
			get { return _link_col_nodes; }
		}
		
		public Hid.HIDP_BUTTON_CAPS[] ButtonCaps {
			get { return _button_caps; }
		}
		
		public Hid.HIDP_VALUE_CAPS[] ValueCaps {
			get { return _value_caps; }
		}
		
		public Hid.HIDP_VALUE_CAPS[] FeatureValueCaps {
			get { return _feature_value_caps; }
		}
		
		public DeviceInterfaceType InterfaceType {
			get { return _interfaceType; }
		}
		
		public ushort TopLevelColUsagePage {
			get { return _topLevelColUsagePage; }
		}
		
		public ushort TopLevelColUsage {
			get { return _topLevelColUsage; }
		}
		
		/// <summary>
		/// The placeholder handle wraps -1 with ownsHandle false and is marked invalid, so IsOpened
		/// is false and Close has nothing to release before any Open.
		/// </summary>
		public HidDevice() {
			handle = new SafeFileHandle(new IntPtr(INVALID_HANDLE_VALUE), false);
			handle.SetHandleAsInvalid();
			vid = pid = -1;
			_device_path_name = string.Empty;
			ManufacturerName = string.Empty;
			ProductName = string.Empty;
			_preparsed_data = IntPtr.Zero;
			_interfaceType = DeviceInterfaceType.Others;
		}
		
		/// <summary>
		/// Shares read and write so other openers of the same collection are not locked out, and
		/// uses OPEN_EXISTING because a device path can only be opened, never created.
		/// </summary>
		private bool Open(string path_name, uint access = GENERIC_READ | GENERIC_WRITE) {
			handle = CreateFile(path_name, access, FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, FILE_ATTRIBUTE_NORMAL, IntPtr.Zero);
			return !handle.IsInvalid;
		}
		
		/*
		 * open device by given device information
		 */
		public bool Open(HidDeviceInfo dev_info, uint access = GENERIC_READ | GENERIC_WRITE) {
			// The identity fields and strings are set only after the handle opens; the strings are
			// read through that handle.
			if (Open(dev_info.Path, access)) {
				vid = dev_info.vid;
				pid = dev_info.pid;
				_device_path_name = dev_info.Path;
				ManufacturerName = GetManufacturerString();
				ProductName = GetProductString();
				
				// Without preparsed data none of the capability tables exist, so the handle is
				// closed and the open fails.
				if (GetDeviceCapabilities() == false) {
					Close();
					return false;
				}
				
				// && binds tighter than ||, so each line of the condition is one page/usage pair:
				// digitizer touch screen or pen, vendor page FF00 with usage 0x8801, desktop
				// mouse, or the vendor bridge usage. Devices in any other install state also
				// return false.
				if (dev_info.InstallState == DM.DEVICE_INSTALL_STATE.INSTALLED) {
					if (TopLevelColUsagePage == Convert.ToUInt16(Hid.UsagePage.Digitizer)
						&& (TopLevelColUsage == Convert.ToUInt16(Hid.DigitizerUsage.TouchScreen) || TopLevelColUsage == Convert.ToUInt16(Hid.DigitizerUsage.Pen))
						|| TopLevelColUsagePage == (ushort)Hid.UsagePage.VendorFF00 && TopLevelColUsage == 0x8801
						|| TopLevelColUsagePage == Convert.ToUInt16(Hid.UsagePage.Desktop) && TopLevelColUsage == Convert.ToUInt16(Hid.DesktopUsage.Mouse)
						|| TopLevelColUsagePage == Convert.ToUInt16(Hid.UsagePage.VendorFF00) && TopLevelColUsage == Convert.ToUInt16(Hid.VendorFF00Usage.Bridge)) {
						return true;
					}
				}
			}
			return false;
		}
		
		/*
		 * open device with predefined class type
		 */
		public static HidDevice OpenDevice(HidDeviceInfo dev_info, uint access = MAXIMUM_ALLOWED) {
			// The bridge usage pair gets the HidI2cBridge subclass. Open's boolean is dropped and
			// the instance is returned in every case, so callers must check it themselves.
			HidDevice tmp_dev;
			
			// never open bridge interface as HidDevice
			if (dev_info.usagepage == (ushort)Hid.UsagePage.VendorFF00 && dev_info.usage == (ushort)Hid.VendorFF00Usage.Bridge) {
				tmp_dev = new HidI2cBridge();
			} else {
				tmp_dev = new HidDevice();
			}
			
			tmp_dev.Open(dev_info, access);
			
			return tmp_dev;
		}
		
		/// <summary>
		/// Frees the preparsed data once and zeroes the pointer, so a second Close or Dispose does
		/// not free it again.
		/// </summary>
		public void Close() {
			vid = -1;
			pid = -1;
			_device_path_name = string.Empty;
			ManufacturerName = string.Empty;
			ProductName = string.Empty;
			handle.Close();
			if (_preparsed_data != IntPtr.Zero) {
				Hid.HidD_FreePreparsedData(_preparsed_data);
				_preparsed_data = IntPtr.Zero;
			}
		}
		
		public void Dispose() {
			Close();
		}
		
		public bool IsOpened {
			// A handle that was never opened is invalid but not closed, so validity is checked
			// as well.
			get { return !handle.IsClosed && !handle.IsInvalid; }
		}
		
		public bool IsInvalid {
			get { return handle.IsInvalid; }
		}
		
		/// <summary>
		/// Uses a 256-character buffer; an empty string means the query failed.
		/// </summary>
		internal string GetManufacturerString() {
			StringBuilder sb = new StringBuilder(256);
			if (Hid.HidD_GetManufacturerString(handle, sb, sb.Capacity)) {
				return sb.ToString();
			} else {
				return string.Empty;
			}
		}
	
		internal string GetProductString() {
			StringBuilder sb = new StringBuilder(256);
			if (Hid.HidD_GetProductString(handle, sb, sb.Capacity)) {
				return sb.ToString();
			} else {
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Each table is sized from a count in HIDP_CAPS, read into a temporary unmanaged buffer
		/// that the using block frees, then copied element by element into a managed array. Only a
		/// failure of HidD_GetPreparsedData returns false; the HidP_ results are not checked.
		/// </summary>
		internal bool GetDeviceCapabilities() {
			if (Hid.HidD_GetPreparsedData(handle, out _preparsed_data)) {
				
				// caps
				_caps = new Hid.HIDP_CAPS();
				Hid.HidP_GetCaps(_preparsed_data, ref _caps);
				
				// link collection nodes
				{
					// Example: 3 nodes of N marshaled bytes each give a 3*N byte buffer.
					int intptr_size = _caps.NumberLinkCollectionNodes * Marshal.SizeOf(typeof(Hid.HIDP_LINK_COLLECTION_NODE));
					using (var buf = new InteropHelper.AutoIntPtr(intptr_size)) {
						uint link_col_count = _caps.NumberLinkCollectionNodes;
						Hid.HidP_GetLinkCollectionNodes(buf, ref link_col_count, _preparsed_data);
						_link_col_nodes = new Hid.HIDP_LINK_COLLECTION_NODE[_caps.NumberLinkCollectionNodes];
						InteropHelper.Interop.IntPtrToStructArray(_link_col_nodes, buf);
					}
				}
	
				if (LinkCollectionNodes != null) {
					_topLevelColUsagePage = LinkCollectionNodes[0].LinkUsagePage;
					_topLevelColUsage = LinkCollectionNodes[0].LinkUsage;
					_interfaceType = DetermineInterfaceType(_topLevelColUsagePage, _topLevelColUsage);
				}
				
				// button caps
				{
					// The managed array takes its length from NumberInputButtonCaps, not from the
					// value written back into intptr_size.
					ushort intptr_size = (ushort)(_caps.NumberInputButtonCaps * Marshal.SizeOf(typeof(Hid.HIDP_BUTTON_CAPS)));
					using (var buf = new InteropHelper.AutoIntPtr(intptr_size)) {
						Hid.HidP_GetButtonCaps(Hid.HIDP_REPORT_TYPE.HidP_Input, buf, ref intptr_size, _preparsed_data);
						_button_caps = new Hid.HIDP_BUTTON_CAPS[_caps.NumberInputButtonCaps];
						InteropHelper.Interop.IntPtrToStructArray(_button_caps, buf);
					}
				}
				
				
				// value caps
				{
					ushort intptr_size = (ushort)(_caps.NumberInputValueCaps * Marshal.SizeOf(typeof(Hid.HIDP_VALUE_CAPS)));
					using (var buf = new InteropHelper.AutoIntPtr(intptr_size)) {
						Hid.HidP_GetValueCaps(Hid.HIDP_REPORT_TYPE.HidP_Input, buf, ref intptr_size, _preparsed_data);
						_value_caps = new Hid.HIDP_VALUE_CAPS[_caps.NumberInputValueCaps];
						InteropHelper.Interop.IntPtrToStructArray(_value_caps, buf);
					}
				}
				
				// feature value caps
				{
					// Here the array length is the count the call writes back, so only the entries
					// actually returned are kept.
					int intptr_size = _caps.NumberFeatureValueCaps * Marshal.SizeOf(typeof(Hid.HIDP_VALUE_CAPS));
					using (var buf = new InteropHelper.AutoIntPtr(intptr_size)) {
						ushort value_cap_count_out = _caps.NumberFeatureValueCaps;
						Hid.HidP_GetValueCaps(Hid.HIDP_REPORT_TYPE.HidP_Feature, buf, ref value_cap_count_out, _preparsed_data);
						_feature_value_caps = new Hid.HIDP_VALUE_CAPS[value_cap_count_out];
						InteropHelper.Interop.IntPtrToStructArray(_feature_value_caps, buf);
					}
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Case-sensitive substring test on the product string read at Open; it is false after
		/// Close because ProductName is reset to empty.
		/// </summary>
		public bool IsHIDI2C() {
			if (ProductName.Contains("HIDI2C")) {
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Returns false before capabilities are loaded; only feature value caps are searched, not
		/// button caps.
		/// </summary>
		public bool IsFeatureReportIdSupported(byte id) {
			if (FeatureValueCaps == null) {
				return false;
			}
			foreach (var val_caps in FeatureValueCaps) {
				if (val_caps.ReportID == id) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// The buffer is Marshal.SizeOf(obj) bytes and is sent whole, so the structure's first byte
		/// must hold the report ID.
		/// </summary>
		public bool SetFeatureReport(object obj) {
			int obj_size = Marshal.SizeOf(obj);
			using (var buf = new InteropHelper.AutoIntPtr(obj_size)) {
				Marshal.StructureToPtr(obj, buf, false);
				return Hid.HidD_SetFeature(handle, buf, obj_size);
			}
		}
		
		/// <summary>
		/// The array is sent as given; its byte 0 is the report ID.
		/// </summary>
		public bool SetFeatureReport(byte[] report_buffer) {
			return Hid.HidD_SetFeature(handle, report_buffer, report_buffer.Length);
		}
		
		/// <summary>
		/// The length passed to the device is the marshaled size of T. A failed read throws, while
		/// the out overload below returns false with default(T).
		/// </summary>
		public T GetFeatureReport<T>(byte id) {
			int size = Marshal.SizeOf(typeof(T));
			using (var buf = new InteropHelper.AutoIntPtr(size)) {
				Marshal.WriteByte(buf, id);
				if (Hid.HidD_GetFeature(handle, buf, size)) {
					return (T)Marshal.PtrToStructure(buf, typeof(T));
				} else {
					throw new Exception("GetFeatureReport<T>() fails.");
				}
			}
		}
		
		public bool GetFeatureReport<T>(byte id, out T report) {
			int size = Marshal.SizeOf(typeof(T));
			using (var buf = new InteropHelper.AutoIntPtr(size)) {
				Marshal.WriteByte(buf, id);
				if (Hid.HidD_GetFeature(handle, buf, size)) {
					report = (T)Marshal.PtrToStructure(buf, typeof(T));
					return true;
				} else {
					report = default(T);
					return false;
				}
			}
		}
		
		/// <summary>
		/// Byte 0 is overwritten with the ID, so an empty array throws IndexOutOfRangeException.
		/// </summary>
		public bool GetFeatureReport(byte id, byte[] report_buffer) {
			report_buffer[0] = id;
			return Hid.HidD_GetFeature(handle, report_buffer, report_buffer.Length);
		}
		
		#region size overload
		/// <summary>
		/// obj_size sets both the allocation and the length sent, instead of Marshal.SizeOf(obj). A
		/// pause follows every failed attempt, including the last, so three failures wait about 30
		/// ms before returning false.
		/// </summary>
		public bool SetFeatureReport(object obj, int obj_size) {
			using (var buf = new InteropHelper.AutoIntPtr(obj_size)) {
				Marshal.StructureToPtr(obj, buf, false);
				int n_retries = 0;
				while (n_retries < 3) {
					if (Hid.HidD_SetFeature(handle, buf, obj_size)) {
						return true;
					}
					n_retries += 1;
					System.Threading.Thread.Sleep(10);
				}
				return false;
			}
		}
		
		/// <summary>
		/// Allocates max(size, sizeof T) so the device may write size bytes and PtrToStructure may
		/// read sizeof T bytes within one buffer; for example size 65 and an 8-byte T allocate 65.
		/// It throws after the third failure.
		/// </summary>
		public T GetFeatureReport<T>(byte id, int size) {
			using (var buf = new InteropHelper.AutoIntPtr(Math.Max(size, Marshal.SizeOf(typeof(T))))) {
				Marshal.WriteByte(buf, id);
				int n_retries = 0;
				while (n_retries < 3) {
					if (Hid.HidD_GetFeature(handle, buf, size)) {
						return (T)Marshal.PtrToStructure(buf, typeof(T));
					}
					n_retries += 1;
					System.Threading.Thread.Sleep(10);
				}
				throw new Exception("GetFeatureReport<T>() fails.");
			}
		}
		
		/// <summary>
		/// Uses the same buffer sizing as above but makes a single attempt.
		/// </summary>
		public bool GetFeatureReport<T>(byte id, out T report, int size) {
			using (var buf = new InteropHelper.AutoIntPtr(Math.Max(size, Marshal.SizeOf(typeof(T))))) {
				Marshal.WriteByte(buf, id);
				if (Hid.HidD_GetFeature(handle, buf, size)) {
					report = (T)Marshal.PtrToStructure(buf, typeof(T));
					return true;
				} else {
					report = default(T);
					return false;
				}
			}
		}
		
		/// <summary>
		/// Only the first size bytes of the array are requested, so size may be smaller than the
		/// array.
		/// </summary>
		public bool GetFeatureReport(byte id, byte[] report_buffer, int size) {
			report_buffer[0] = id;
			return Hid.HidD_GetFeature(handle, report_buffer, size);
		}
		#endregion
		
		/// <summary>
		/// Maps the top-level usage pair to an interface type; any pair not listed gives Others.
		/// </summary>
		private DeviceInterfaceType DetermineInterfaceType(ushort usagePage, ushort usage)
		{
			if (usagePage == Convert.ToUInt16(Hid.UsagePage.Digitizer)
				&& usage == Convert.ToUInt16(Hid.DigitizerUsage.TouchScreen))
			{
				return DeviceInterfaceType.Touch;
			}
			if (usagePage == Convert.ToUInt16(Hid.UsagePage.Digitizer)
				&& usage == Convert.ToUInt16(Hid.DigitizerUsage.Pen))
			{
				return DeviceInterfaceType.Pen;
			}
			if (usagePage == Convert.ToUInt16(Hid.UsagePage.Desktop)
				&& usage == Convert.ToUInt16(Hid.DesktopUsage.Mouse))
			{
				return DeviceInterfaceType.Mouse;
			}
			if (usagePage == Convert.ToUInt16(Hid.UsagePage.VendorFF00)
				&& usage == 0x8801)
			{
				return DeviceInterfaceType.VendorDefined;
			}
			return DeviceInterfaceType.Others;
		}
	}
}
