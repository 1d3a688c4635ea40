/*
 * Owns one AllocHGlobal block for a using block's lifetime; the implicit conversion and + operator
 * hand its address, or an offset into it, to marshaling calls.
 */
using System;
using System.Runtime.InteropServices;

namespace DrasaVio {
    class AutoIntPtr : IDisposable
    {
        static public implicit operator IntPtr (AutoIntPtr p)
        {
            return p.ptr;
        }

        protected IntPtr ptr;

        public AutoIntPtr (int size)
        {
            ptr = Marshal.AllocHGlobal (size);
        }

        public void Dispose ()
        {
            Marshal.FreeHGlobal (ptr);
            ptr = IntPtr.Zero;
        }

        public static IntPtr operator + (AutoIntPtr aptr, int offset)
        {
            return aptr.ptr + offset;
        }
    }
}
