using System;
using System.Runtime.InteropServices;

namespace App.Sweep
{
    /// <summary>
    /// Reads a structure from its bytes as the controller sends them (the struct's own layout).
    /// </summary>
    internal static class StructMarshaller
    {
        public static void A<T>(byte[] data, int offset, out T value) where T : struct
        {
            int size = Marshal.SizeOf(typeof(T));
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(data, offset, buffer, size);
                value = (T)Marshal.PtrToStructure(buffer, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
