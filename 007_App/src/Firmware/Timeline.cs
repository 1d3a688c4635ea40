using System;
using System.Runtime.InteropServices;
using System.Text;
using Device;

namespace Firmware
{
	/// <summary>
	/// Device-change notices (WM_DEVICECHANGE) for the HID interface class, sent to one window.
	/// The same work as Device.DeviceNotifier of the older build.
	/// </summary>
	public class Timeline
	{
		public const int DeviceInterfaceType = 0x0005;

		[DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

		[DllImport("user32.dll")]
		private static extern bool UnregisterDeviceNotification(IntPtr handle);

		private IntPtr notificationHandle = IntPtr.Zero;

		/// <summary>
		/// Registers window for arrivals and removals of HID interfaces; false when it is
		/// registered already.
		/// </summary>
		public bool Register(IntPtr window)
		{
			if (this.notificationHandle != IntPtr.Zero)
			{
				return false;
			}
			// DEV_BROADCAST_DEVICEINTERFACE: size, type, reserved, class GUID, first name character.
			int size = 12 + 16 + 4;
			Guid hidGuid = Guid.Empty;
			HidNative.GetHidGuid(ref hidGuid);
			IntPtr filter = Marshal.AllocHGlobal(size);
			try
			{
				Marshal.WriteInt32(filter, 0, size);
				Marshal.WriteInt32(filter, 4, DeviceInterfaceType);
				Marshal.WriteInt32(filter, 8, 0);
				Marshal.Copy(hidGuid.ToByteArray(), 0, filter + 12, 16);
				Marshal.WriteInt32(filter, 28, 0);
				this.notificationHandle = RegisterDeviceNotification(window, filter, 0);
			}
			finally
			{
				Marshal.FreeHGlobal(filter);
			}
			return true;
		}

		/// <summary>
		/// Stops the notices; a second call does nothing.
		/// </summary>
		public void Unregister()
		{
			if (this.notificationHandle != IntPtr.Zero)
			{
				UnregisterDeviceNotification(this.notificationHandle);
				this.notificationHandle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Reads the interface class and path from a notice's LParam; false (data unchanged) for
		/// any other broadcast kind.
		/// </summary>
		public static bool TryReadMessage(IntPtr broadcast, DeviceEventData data)
		{
			if (Marshal.ReadInt32(broadcast, 4) != DeviceInterfaceType)
			{
				return false;
			}
			int size = Marshal.ReadInt32(broadcast, 0);
			byte[] bytes = new byte[size];
			Marshal.Copy(broadcast, bytes, 0, size);
			byte[] guid = new byte[16];
			Array.Copy(bytes, 12, guid, 0, 16);
			data.InterfaceGuid = new Guid(guid);
			data.DevicePath = Encoding.Unicode.GetString(bytes, 28, size - 28).TrimEnd('\0');
			return true;
		}

		public class DeviceEventData
		{
			public Guid InterfaceGuid;

			public string DevicePath;
		}
	}
}
