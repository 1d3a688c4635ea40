using System;
using System.Runtime.InteropServices;

namespace DrasaVio
{
    class Interop
    {
        public static byte[] StructureToByteArray (object obj)
        {
            int length = Marshal.SizeOf(obj);
            byte[] array = new byte[length];

            // Allocate a new space in the memory
            IntPtr pointer = Marshal.AllocHGlobal(length);

            // We copy the struct to that allocated space
            Marshal.StructureToPtr(obj, pointer, false);

            // Get the copied struct data from the new memory space and put it on the array
            Marshal.Copy(pointer, array, 0, length);

            // Release the memory space allocated previously
            Marshal.FreeHGlobal(pointer);

            return array;
        }

        /// <summary>
        /// This copies Marshal.SizeOf(T) bytes starting at offset. The array must hold at least
        /// offset plus that many bytes, or Marshal.Copy throws.
        /// </summary>
        public static void ByteArrayToStructure<T> (byte[] bytearray, int offset, out T obj)
        {
            int length = Marshal.SizeOf(typeof (T));
            IntPtr i = Marshal.AllocHGlobal(length);

            Marshal.Copy (bytearray, offset, i, length);
            obj = (T)Marshal.PtrToStructure(i, typeof (T));
            Marshal.FreeHGlobal(i);
        }
    }
}
