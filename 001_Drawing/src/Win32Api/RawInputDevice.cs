using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Drawing.Win32Api
{
    /// <summary>
    /// Raw input of the touch screen and pen collections: registration of a window for WM_INPUT
    /// and the calls that read one WM_INPUT (user32).
    /// </summary>
    public class RawInputDevice
    {
        private const ushort HID_USAGE_PAGE_DIGITIZER = 0x0D;
        private const ushort HID_USAGE_DIGITIZER_PEN = 0x02;
        private const ushort HID_USAGE_DIGITIZER_TOUCH_SCREEN = 0x04;

        [Flags]
        public enum RawInputDeviceFlags : uint
        {
            None = 0,
            Remove = 0x00000001,
            InputSink = 0x00000100,
        }

        public enum RawInputCommand : uint
        {
            Input = 0x10000003,
            Header = 0x10000005,
        }

        public enum RawInputType : uint
        {
            Mouse = 0,
            Keyboard = 1,
            Hid = 2,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RAWINPUTDEVICE
        {
            public ushort UsagePage;
            public ushort Usage;
            public RawInputDeviceFlags Flags;
            public IntPtr hwndTarget;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RawInputHeader
        {
            public RawInputType Type;
            public int Size;
            public IntPtr hDevice;
            public IntPtr wParam;
        }

        /// <summary>
        /// RAWHID without its reports: the size of one report and how many follow.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RawHid
        {
            public int Size;
            public int Count;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RawData
        {
            public RawHid Hid;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RawInput
        {
            public RawInputHeader Header;
            public RawData Data;
        }

        #region external reference
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool RegisterRawInputDevices(RAWINPUTDEVICE[] pRawInputDevices, uint uiNumDevices, uint cbSize);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetRawInputData(IntPtr hRawInput, RawInputCommand uiCommand, IntPtr pData, ref int pcbSize, int cbSizeHeader);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern int GetRawInputData(IntPtr hRawInput, RawInputCommand uiCommand, byte[] pData, ref int pcbSize, int cbSizeHeader);

        // For RIDI_DEVICENAME the size is in characters.
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern uint GetRawInputDeviceInfo(IntPtr hDevice, uint uiCommand, StringBuilder pData, ref uint pcbSize);
        #endregion

        private static bool Register(ushort usage, RawInputDeviceFlags flags, IntPtr hwnd)
        {
            var rid = new RAWINPUTDEVICE[1];
            rid[0].UsagePage = HID_USAGE_PAGE_DIGITIZER;
            rid[0].Usage = usage;
            rid[0].Flags = flags;
            rid[0].hwndTarget = hwnd;
            return RegisterRawInputDevices(rid, (uint)rid.Length, (uint)Marshal.SizeOf(typeof(RAWINPUTDEVICE)));
        }

        /// <summary>
        /// The window gets WM_INPUT from the touch screen even when it is not in the foreground.
        /// </summary>
        public static bool RegisterTouchInput(IntPtr hwnd)
        {
            return Register(HID_USAGE_DIGITIZER_TOUCH_SCREEN, RawInputDeviceFlags.InputSink, hwnd);
        }

        // A removal names no window.
        public static bool UnregisterTouchInput(IntPtr hwnd)
        {
            return Register(HID_USAGE_DIGITIZER_TOUCH_SCREEN, RawInputDeviceFlags.Remove, IntPtr.Zero);
        }

        public static bool RegisterPenInput(IntPtr hwnd)
        {
            return Register(HID_USAGE_DIGITIZER_PEN, RawInputDeviceFlags.InputSink, hwnd);
        }

        public static bool UnregisterPenInput(IntPtr hwnd)
        {
            return Register(HID_USAGE_DIGITIZER_PEN, RawInputDeviceFlags.Remove, IntPtr.Zero);
        }
    }
}
