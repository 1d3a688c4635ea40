using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;

namespace Drawing.Win32Api
{
    public class MessageId
    {
        public const int WM_INPUT = 0x00FF;
        public const int WM_DEVICECHANGE = 0x0219;
    }

    public class RawInputInfo
    {
        private const uint RIDI_DEVICENAME = 0x20000007;

        public string DevicePathName;
        public RawInputDevice.RawInput RawInputData;
        public byte[] RawInputReport;

        /// <summary>
        /// Uses the usual two calls: the first, with a null buffer, only gets the required size in
        /// dwSize; the second fills the buffer. Returns null for non-HID input and rejected HID sizes.
        /// </summary>
        public static RawInputInfo FromMessage(ref Message m)
        {
            var dwSize = 0;
            RawInputDevice.GetRawInputData(m.LParam,
                RawInputDevice.RawInputCommand.Input,
                null,
                ref dwSize,
                Marshal.SizeOf(typeof(RawInputDevice.RawInputHeader)));

            using (InteropHelper.AutoIntPtr buffer = new InteropHelper.AutoIntPtr(dwSize))
            {
                var rawInputInfo = new RawInputInfo();

                RawInputDevice.GetRawInputData(m.LParam,
                    RawInputDevice.RawInputCommand.Input,
                    buffer,
                    ref dwSize,
                    Marshal.SizeOf(typeof(RawInputDevice.RawInputHeader)));
                rawInputInfo.RawInputData = (RawInputDevice.RawInput)Marshal.PtrToStructure(buffer, typeof(RawInputDevice.RawInput));

                // Make sure we only work with HID messages.
                if (rawInputInfo.RawInputData.Header.Type != RawInputDevice.RawInputType.Hid ||
                    rawInputInfo.RawInputData.Data.Hid.Size > 0xFF || rawInputInfo.RawInputData.Data.Hid.Size < 0)
                {
                    return null;
                }

                // Collect hid message.
                rawInputInfo.RawInputReport = new byte[rawInputInfo.RawInputData.Data.Hid.Count * rawInputInfo.RawInputData.Data.Hid.Size];
                // The report starts after the header plus the two 4-byte RAWHID fields, dwSizeHid
                // and dwCount. That is the 8.
                Marshal.Copy((IntPtr)buffer + Marshal.SizeOf(typeof(RawInputDevice.RawInputHeader)) + 8, rawInputInfo.RawInputReport, 0, rawInputInfo.RawInputReport.Length);

                // Get name of the device that originated the event
                var deviceName = new StringBuilder(1024);
                // The size is passed as 2048, twice the 1024-character capacity.
                var deviceNameSize = (uint)(deviceName.Capacity * 2);
                RawInputDevice.GetRawInputDeviceInfo(
                    rawInputInfo.RawInputData.Header.hDevice,
                    RIDI_DEVICENAME,
                    deviceName,
                    ref deviceNameSize);
                rawInputInfo.DevicePathName = deviceName.ToString();
                return rawInputInfo;
            }
        }
    }
}
