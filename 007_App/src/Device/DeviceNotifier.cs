using System;
using System.Runtime.InteropServices;
using System.Text;
using App.FlashImage;

namespace Device
{
    /// <summary>
    /// WM_DEVICECHANGE event.
    /// </summary>
    public class DeviceNotifier // WM_DeviceChangeDetector
    {
		#region [ Interop ]

		// WParam
        public const Int32 DeviceArrivedCode = 0x8000; // DBT_DEVICEARRIVAL - A device or piece of media has been inserted and becomes available.
        /// <summary>
        /// Bit 15 set marks the arrival and removal event codes; TryReadMessage does not check it,
        /// so callers compare WParam against these before parsing LParam.
        /// </summary>
        public const Int32 DeviceRemoveCompleteCode = 0x8004; // DBT_DEVICEREMOVECOMPLETE - A device or piece of media has been removed.
        public const Int32 DeviceInterfaceType = 0x0005; // DBT_DEVTYP_DEVICEINTERFACE - Class of devices. This structure is a DEV_BROADCAST_DEVICEINTERFACE structure.

        [DllImport ("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification (IntPtr recipient, IntPtr notificationFilter, Int32 flags);

        [DllImport ("user32.dll")]
        private static extern Boolean UnregisterDeviceNotification (IntPtr handle);

		#endregion


        #region [ Fields, Property ]

        private IntPtr notificationHandle = IntPtr.Zero;

		#endregion


		/// <summary>
		/// Register device notification.
		///
		/// You should call this method with passing Form.Handle to register WM_DEVICECHANGE notification.
		/// </summary>
		public Boolean Register (IntPtr aa)
		{
			if (this.notificationHandle == IntPtr.Zero)
			{
				// The struct layout must match DEV_BROADCAST_DEVICEINTERFACE: size, type and
				// reserved take 12 bytes, the GUID sits at offset 12, and Padding stands in for
				// the first character of the name.
				DeviceBroadcastHeader ab;
				ab.Size = Marshal.SizeOf (typeof (DeviceBroadcastHeader));
				ab.DeviceType = DeviceInterfaceType;
				ab.Reserved = 0;
				ab.InterfaceClassGuid = O.wv;
				ab.Padding = 0;
	
				// The filter only has to live during the call, so the native buffer is released as
				// soon as registration returns.
				using (NativeBuffer ac = new NativeBuffer (Marshal.SizeOf (typeof (DeviceBroadcastHeader))))
				{
					Marshal.StructureToPtr (ab, ac, false);
					// Flags of 0 means the recipient is a window handle, so aa must be a Form
					// handle.
					this.notificationHandle = RegisterDeviceNotification (aa, ac, 0);
				}
				// This returns true even when RegisterDeviceNotification returns zero; only a
				// second call while a handle is held returns false.
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unregister device notification.
		/// </summary>
        public void Unregister ()
        {
            if (this.notificationHandle != IntPtr.Zero)
			{
                UnregisterDeviceNotification (this.notificationHandle);
                // Clearing the handle lets Register run again and keeps a second Unregister from
                // releasing the same handle twice.
                this.notificationHandle = System.IntPtr.Zero;
            }
        }

		/// <summary>
		/// Parse WM_DEVICECHANGE event data.
		/// </summary>
        public static Boolean TryReadMessage (IntPtr aa, DeviceInfo ab)
        {
            // Offset 4 holds the broadcast device type; any other broadcast kind is ignored and
            // the DeviceInfo stays unchanged.
            if (Marshal.ReadInt32 (aa, 4) == DeviceInterfaceType)
            {
                var ac = Marshal.ReadInt32 (aa, 0);
                Byte[] ad = new Byte[ac];

                Marshal.Copy (aa, ad, 0, ac);

                // dbcc_size again, read from the copy; the path is whatever follows the 28-byte
                // fixed part. A 60-byte record gives a 32-byte path, or 16 UTF-16 characters.
                Int32 ae = BitConverter.ToInt32 (ad, 0);
                Byte[] af = new Byte[16];

                Array.Copy (ad, 12, af, 0, 16);

                ab.InterfaceGuid = new Guid (af);
                // The record pads the string with NUL characters, so they are trimmed off.
                ab.DevicePath = Encoding.Unicode.GetString (ad, 28, ae - 28).TrimEnd (new char[1]);

                return true;
            }
            return false;
        }


		#region [ Nested ]

        public class DeviceInfo
        {
            public Guid InterfaceGuid;
            public String DevicePath;
        }

        private struct DeviceBroadcastHeader
        {
            internal Int32 Size;
            internal Int32 DeviceType;
            internal Int32 Reserved;
            internal Guid InterfaceClassGuid;
            internal Int16 Padding;
        }

		#endregion
    }
}
