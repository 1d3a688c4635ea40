/*
 * Registers a window for device-interface arrival and removal broadcasts of the HID class GUID,
 * and parses the broadcast structure that comes with those messages into a GUID and a device path.
 * RegisterUsbDeviceNotification stores the handle that UnregisterUsbDeviceNotification releases,
 * so the two calls must come in that order.
 */
using System;
using System.Runtime.InteropServices;

// interop
using DWORD = System.UInt32;
using UINT  = System.UInt32;
using WCHAR = System.Char;
using SIZE_T= System.UInt32;
using GUID  = System.Guid;


namespace Drawing.WindowsUsb
{
	public class UsbNotification
	{
		/// <summary>
		/// These are the WM_DEVICECHANGE event codes for an arriving and a removed device.
		/// </summary>
		public const int DbtDeviceArrival = 0x8000; // system detected a new device        
		public const int DbtDeviceRemoveComplete = 0x8004; // device is gone      
		public const int DBT_DEVTYP_DEVICEINTERFACE = 5; // device interface class
			
		#region external reference
		[DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
		private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, Int32 flags);        
		
		[DllImport("user32.dll")]
		private static extern bool UnregisterDeviceNotification(IntPtr handle);
		#endregion
		
		private IntPtr notificationHandle;
		
		public void RegisterUsbDeviceNotification(IntPtr windowHandle) {
			DevBroadcastDeviceinterface dbi = new DevBroadcastDeviceinterface {
				Size = Marshal.SizeOf(typeof(DevBroadcastDeviceinterface)),
				DeviceType = DBT_DEVTYP_DEVICEINTERFACE,
				Reserved = 0, ClassGuid = Hid.guid, Name = 0
			};
			
			using (var buf = new InteropHelper.AutoIntPtr(Marshal.SizeOf(typeof(DevBroadcastDeviceinterface)))) {
				Marshal.StructureToPtr(dbi, buf, false);
				// Flags 0 means the recipient is a window handle; the filter buffer is freed as
				// soon as the call returns.
				notificationHandle = RegisterDeviceNotification(windowHandle, buf, 0);
			}
		}
	
		public void UnregisterUsbDeviceNotification() {
			UnregisterDeviceNotification(notificationHandle);
		}
		
		public class DeviceInterfaceBroadcastInfo
		{
			public GUID guid;
			public string path_name;
		}
		
		/*
		 * receive HID device broadcast struct
		 */
		public static bool ParseDeviceInterfaceStruct(IntPtr p, ref DeviceInterfaceBroadcastInfo dev_if) {
			// Reads the DEV_BROADCAST_DEVICEINTERFACE layout: size at offset 0, device type at 4,
			// class GUID at 12 to 27, and the UTF-16 name from 28. Other device types return false
			// and leave dev_if unchanged.
			if (Marshal.ReadInt32(p, 4) == DBT_DEVTYP_DEVICEINTERFACE)
			{
				int size = Marshal.ReadInt32(p, 0);
				byte[] BS = new byte[size];
				Marshal.Copy(p, BS, 0, size);
				                
				int dbch_Size = BitConverter.ToInt32(BS, 0);                

				byte[] guid = new byte[16];
				Array.Copy(BS, 12, guid, 0, 16);
				                
				dev_if.guid = new GUID(guid);
				                
				// Decodes bytes 28 to size as UTF-16, trims trailing NULs, then cuts after the
				// last '}' so any text after the interface GUID is dropped.
				dev_if.path_name = System.Text.Encoding.Unicode.GetString(BS, 28, dbch_Size - 28).TrimEnd('\0');
				int x = dev_if.path_name.LastIndexOf('}');
				if (x > 0) {
					dev_if.path_name = dev_if.path_name.Substring(0, x + 1);
				}
				
				return true;
			}
			else {
				return false;
			}
		}

		/// <summary>
		/// Name is a 2-byte placeholder for the variable-length name field; registration leaves it
		/// 0, and Size is the marshaled size of the whole struct.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
			private struct DevBroadcastDeviceinterface
		{
			internal int    Size;
			internal int    DeviceType;
			internal int    Reserved;
			internal Guid   ClassGuid;
			internal short  Name;
		}
	}

}
