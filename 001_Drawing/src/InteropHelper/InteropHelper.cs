using System;
using System.Runtime.InteropServices;

namespace Drawing.InteropHelper
{
	#region helper classes
	internal class Interop {
		
		public static byte[] StructureToByteArray(object obj) {
			int length = Marshal.SizeOf(obj);
			byte[] array = new byte[length];
			// Allocate a new block of unmanaged memory.
			IntPtr pnt = Marshal.AllocHGlobal(length);
			// Copy the struct into the unmanaged memory block.
			Marshal.StructureToPtr(obj, pnt, false);
			// Copy the unmanaged memory to the byte array.
			Marshal.Copy(pnt, array, 0, length);
			// Free the unmanaged memory block.
			Marshal.FreeHGlobal(pnt);
			// Return the byte array.
			return array;
		}
		
		public static void ByteArrayToStructure<T>(byte[] bytearray, int offset, out T obj) {
			int length = Marshal.SizeOf(typeof(T));
			IntPtr ptr = Marshal.AllocHGlobal(length);
			// Copy the byte array into the unmanaged memory block.
			Marshal.Copy(bytearray, offset, ptr, length);
			// Return the structure from unmanaged memory.
			obj = (T)Marshal.PtrToStructure(ptr, typeof(T));
			// Free the unmanaged memory block.
			Marshal.FreeHGlobal(ptr);
		}
		
		public static T MarshalBytesToStruct<T>(byte[] bytes) {
			// The pinned buffer must hold at least the size of T, otherwise the read runs past the
			// array.
			GCHandle gch = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			T ret = (T)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(T));
			gch.Free();
			return ret;
		}
		
		public static void MarshalStructToBytes(byte[] bytes, int offset, object obj) {
			using (var pnt_bytes = new AutoPinnedPtr(bytes)) {
				// No bounds check: the offset plus the struct size must fit inside the array.
				IntPtr pnt = (IntPtr)pnt_bytes + offset;
				Marshal.StructureToPtr(obj, pnt, false);
			}
		}
		
		/// <summary>
		/// Reads length structs packed back to back from ptr, each one struct size further on.
		/// </summary>
		public static void IntPtrToStructArray<T>(T[] t_array, int start, int length, IntPtr ptr) {
			for (int i = 0; i < length; ++i) {
				t_array[start + i] = (T)Marshal.PtrToStructure(ptr, typeof(T));
				ptr += Marshal.SizeOf(typeof(T));
			}
		}
		
		public static void IntPtrToStructArray<T>(T[] t_array, IntPtr ptr) {
			IntPtrToStructArray<T>(t_array, 0, t_array.Length, ptr);
		}
		
		public static byte[] IntPtrToBytes(IntPtr iptr, int n_bytes) {
			byte[] ret = new byte[n_bytes];
			Marshal.Copy(iptr, ret, 0, n_bytes);
			return ret;
		}
	}
	
	internal class AutoIntPtr : IDisposable {
		protected IntPtr ptr;
		
		public static implicit operator IntPtr(AutoIntPtr p) {
			return p.ptr;
		}
		
		public AutoIntPtr(int size) {
			// throws OutOfMemoryException if the value of size is too large
			ptr = Marshal.AllocHGlobal(size);
		}
	
		public void Dispose() {
			Marshal.FreeHGlobal(this.ptr);
			ptr = IntPtr.Zero;
		}
		
		public static IntPtr operator +(AutoIntPtr aptr, int offset) {
			return aptr.ptr + offset;
		}
	};
	
	internal class AutoPinnedPtr : IDisposable {
		private GCHandle pinned_buffer;
		protected IntPtr ptr;
		
		public static implicit operator IntPtr(AutoPinnedPtr p) {
			return p.ptr;
		}
		
		public AutoPinnedPtr(byte[] byte_array) {
			// Get the address of the buffers.
			pinned_buffer = GCHandle.Alloc(byte_array, GCHandleType.Pinned);
			ptr = pinned_buffer.AddrOfPinnedObject();
		}
	
		public void Dispose() {
			// The pinned address must not be used after this, since the array can move once it is
			// unpinned.
			ptr = IntPtr.Zero;
			pinned_buffer.Free();
		}
		
		public static IntPtr operator +(AutoPinnedPtr apptr, int offset) {
			return apptr.ptr + offset;
		}
	};
	#endregion
}
