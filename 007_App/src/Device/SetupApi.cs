using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Device
{
	/// <summary>
	/// P/Invoke layer over setupapi.dll and kernel32.dll that HidNative leaves out: listing the
	/// present HID interfaces and opening one by its path.
	/// </summary>
	internal static class SetupApi
	{
		public const int DigcfPresent = 0x02;

		public const int DigcfDeviceInterface = 0x10;

		public const uint GenericRead = 0x80000000;

		public const uint GenericWrite = 0x40000000;

		public const uint FileShareReadWrite = 3;

		public const uint OpenExisting = 3;

		/// <summary>
		/// Registry properties of a device (SPDRP_*).
		/// </summary>
		public enum DeviceProperty
		{
			LocationInformation = 0x0D
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct DeviceInterfaceData
		{
			public int Size;

			public Guid InterfaceClassGuid;

			public int Flags;

			public IntPtr Reserved;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct DeviceInfoData
		{
			public int Size;

			public Guid ClassGuid;

			public int DevInst;

			public IntPtr Reserved;
		}

		[DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevsW", CharSet = CharSet.Unicode, SetLastError = true)]
		internal static extern IntPtr GetClassDevs(ref Guid classGuid, string enumerator, IntPtr parent, int flags);

		[DllImport("setupapi.dll", EntryPoint = "SetupDiEnumDeviceInterfaces", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool EnumDeviceInterfaces(IntPtr deviceInfoSet, IntPtr deviceInfoData, ref Guid classGuid, int index, ref DeviceInterfaceData interfaceData);

		/// <summary>
		/// The detail buffer starts with its own size field: 8 on 64-bit, 6 on 32-bit (4 + one
		/// character with Pack 1 rounding); the path follows at offset 4.
		/// </summary>
		[DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceInterfaceDetailW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool GetDeviceInterfaceDetail(IntPtr deviceInfoSet, ref DeviceInterfaceData interfaceData, IntPtr detail, int detailSize, out int requiredSize, ref DeviceInfoData infoData);

		[DllImport("setupapi.dll", EntryPoint = "SetupDiGetDeviceRegistryPropertyW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool GetDeviceRegistryProperty(IntPtr deviceInfoSet, ref DeviceInfoData infoData, DeviceProperty property, out int dataType, byte[] buffer, int bufferSize, out int requiredSize);

		/// <summary>
		/// A text property of the device, null when it has none.
		/// </summary>
		internal static string GetDeviceProperty(IntPtr deviceInfoSet, ref DeviceInfoData infoData, DeviceProperty property)
		{
			byte[] buffer = new byte[512];
			int type, needed;
			return GetDeviceRegistryProperty(deviceInfoSet, ref infoData, property, out type, buffer, buffer.Length, out needed)
				? Encoding.Unicode.GetString(buffer, 0, Math.Max(0, needed))
				: null;
		}

		[DllImport("setupapi.dll", EntryPoint = "SetupDiDestroyDeviceInfoList", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		internal static extern bool DestroyDeviceInfoList(IntPtr deviceInfoSet);

		[DllImport("kernel32.dll", EntryPoint = "CreateFile", CharSet = CharSet.Auto, SetLastError = true, BestFitMapping = false)]
		internal static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flags, IntPtr template);

		/// <summary>
		/// Paths of the present interfaces of the HID class, in the order setupapi lists them, each
		/// with its location text (empty when the driver gives none).
		/// </summary>
		internal static System.Collections.Generic.List<string[]> ListHidInterfaces()
		{
			var list = new System.Collections.Generic.List<string[]>();
			Guid hidGuid = Guid.Empty;
			HidNative.GetHidGuid(ref hidGuid);
			IntPtr set = GetClassDevs(ref hidGuid, null, IntPtr.Zero, DigcfPresent | DigcfDeviceInterface);
			if (set == IntPtr.Zero || set == new IntPtr(-1))
			{
				return list;
			}
			try
			{
				var data = new DeviceInterfaceData();
				data.Size = Marshal.SizeOf(typeof(DeviceInterfaceData));
				for (int index = 0; EnumDeviceInterfaces(set, IntPtr.Zero, ref hidGuid, index, ref data); index++)
				{
					var info = new DeviceInfoData();
					info.Size = Marshal.SizeOf(typeof(DeviceInfoData));
					int size;
					GetDeviceInterfaceDetail(set, ref data, IntPtr.Zero, 0, out size, ref info);
					if (size <= 0)
					{
						continue;
					}
					IntPtr detail = Marshal.AllocHGlobal(size);
					try
					{
						Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
						if (!GetDeviceInterfaceDetail(set, ref data, detail, size, out size, ref info))
						{
							continue;
						}
						string path = Marshal.PtrToStringUni(detail + 4);
						string location = GetDeviceProperty(set, ref info, DeviceProperty.LocationInformation);
						list.Add(new[] { path, location == null ? string.Empty : location.TrimEnd('\0') });
					}
					finally
					{
						Marshal.FreeHGlobal(detail);
					}
				}
			}
			finally
			{
				DestroyDeviceInfoList(set);
			}
			return list;
		}
	}
}
