using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Drawing.WindowsUsb {
	/// <summary>
	/// Lists the present HID interfaces through SetupAPI, each with its install state.
	/// </summary>
	public class DeviceManager {
		// CM_INSTALL_STATE, read with SPDRP_INSTALL_STATE.
		public enum DEVICE_INSTALL_STATE : uint {
			INSTALLED = 0,
			NEEDS_REINSTALL = 1,
			FAILED_INSTALL = 2,
			FINISH_INSTALL = 3,
			Installed = INSTALLED,
		}

		private const uint DIGCF_PRESENT = 0x02;
		private const uint DIGCF_DEVICEINTERFACE = 0x10;
		private const uint SPDRP_INSTALL_STATE = 0x22;

		[StructLayout(LayoutKind.Sequential)]
		private struct SP_DEVICE_INTERFACE_DATA {
			public int cbSize;
			public Guid InterfaceClassGuid;
			public int Flags;
			public IntPtr Reserved;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct SP_DEVINFO_DATA {
			public int cbSize;
			public Guid ClassGuid;
			public uint DevInst;
			public IntPtr Reserved;
		}

		#region external reference
		[DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, IntPtr enumerator, IntPtr hwndParent, uint flags);

		[DllImport("setupapi.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetupDiEnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData, ref Guid interfaceClassGuid, uint memberIndex, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

		[DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref SP_DEVICE_INTERFACE_DATA deviceInterfaceData, IntPtr deviceInterfaceDetailData, int deviceInterfaceDetailDataSize, out int requiredSize, ref SP_DEVINFO_DATA deviceInfoData);

		[DllImport("setupapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, uint property, out uint propertyRegDataType, out uint propertyBuffer, int propertyBufferSize, out int requiredSize);

		[DllImport("setupapi.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
		#endregion

		public List<HidDeviceInfo> DeviceInfoList { get; } = new List<HidDeviceInfo>();

		/// <summary>
		/// Rebuilds DeviceInfoList from the HID interfaces present now.
		/// </summary>
		public void ScanDeviceControlList() {
			DeviceInfoList.Clear();
			Guid hid_guid = Hid.guid;
			IntPtr dev_info_set = SetupDiGetClassDevs(ref hid_guid, IntPtr.Zero, IntPtr.Zero, DIGCF_PRESENT | DIGCF_DEVICEINTERFACE);
			if (dev_info_set == IntPtr.Zero || dev_info_set == new IntPtr(-1)) {
				return;
			}
			try {
				var if_data = new SP_DEVICE_INTERFACE_DATA { cbSize = Marshal.SizeOf(typeof(SP_DEVICE_INTERFACE_DATA)) };
				for (uint i = 0; SetupDiEnumDeviceInterfaces(dev_info_set, IntPtr.Zero, ref hid_guid, i, ref if_data); i++) {
					var dev_data = new SP_DEVINFO_DATA { cbSize = Marshal.SizeOf(typeof(SP_DEVINFO_DATA)) };
					int required;
					// The first call only asks for the size of the detail data.
					SetupDiGetDeviceInterfaceDetail(dev_info_set, ref if_data, IntPtr.Zero, 0, out required, ref dev_data);
					if (required <= 0) {
						continue;
					}
					string path;
					using (var detail = new InteropHelper.AutoIntPtr(required)) {
						// SP_DEVICE_INTERFACE_DETAIL_DATA: a DWORD cbSize, then the path; cbSize
						// is the fixed part with its padding, 8 on 64-bit and 6 on 32-bit.
						Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
						if (!SetupDiGetDeviceInterfaceDetail(dev_info_set, ref if_data, detail, required, out required, ref dev_data)) {
							continue;
						}
						path = Marshal.PtrToStringUni(detail + 4);
					}
					uint reg_type, state;
					int size;
					SetupDiGetDeviceRegistryProperty(dev_info_set, ref dev_data, SPDRP_INSTALL_STATE, out reg_type, out state, sizeof(uint), out size);
					DeviceInfoList.Add(new HidDeviceInfo(path, (DEVICE_INSTALL_STATE)state));
				}
			} finally {
				SetupDiDestroyDeviceInfoList(dev_info_set);
			}
		}
	}
}
