using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace WindowsHid
{
    /// <summary>
    /// hid.dll feature reports. Byte 0 of the buffer is the report ID; the results are BOOLEAN.
    /// </summary>
    static class Hid
    {
        [DllImport ("hid.dll", SetLastError = true)]
        [return: MarshalAs (UnmanagedType.I1)]
        public static extern bool HidD_SetFeature (SafeFileHandle HidDeviceObject, byte[] lpReportBuffer, int ReportBufferLength);

        [DllImport ("hid.dll", SetLastError = true)]
        [return: MarshalAs (UnmanagedType.I1)]
        public static extern bool HidD_SetFeature (SafeFileHandle HidDeviceObject, IntPtr lpReportBuffer, int ReportBufferLength);

        [DllImport ("hid.dll", SetLastError = true)]
        [return: MarshalAs (UnmanagedType.I1)]
        public static extern bool HidD_GetFeature (SafeFileHandle HidDeviceObject, byte[] lpReportBuffer, int ReportBufferLength);

        [DllImport ("hid.dll", SetLastError = true)]
        [return: MarshalAs (UnmanagedType.I1)]
        public static extern bool HidD_GetFeature (SafeFileHandle HidDeviceObject, IntPtr lpReportBuffer, int ReportBufferLength);
    }
}
