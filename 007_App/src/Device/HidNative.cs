/*
 * Declares the Windows HID library (hid.dll) entry points and the data layouts passed to them, so
 * managed code can query and exchange reports with HID devices. The HidD_ imports work on an open
 * device handle, while the HidP_ imports work on a preparsed-data pointer that
 * HidD_GetPreparsedData returns. That pointer has to be released with HidD_FreePreparsedData once
 * the parsing calls are done. The HidP_ imports return an int status, the same type as the status
 * constants here, and the HidD_ imports return a one-byte boolean.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Device
{
	/// <summary>
	/// Holds only type declarations, constants and extern imports; it has no state and no instance
	/// members.
	/// </summary>
	public class HidNative
	{
		/// <summary>
		/// With default sequential layout this marshals as 12 bytes: a 4-byte int plus three 2-byte
		/// ushorts gives 10, padded to 12 for int alignment.
		/// </summary>
		public struct HidAttributes
		{
			public int Size;

			public ushort VendorId;

			public ushort ProductId;

			public ushort VersionNumber;
		}

		/// <summary>
		/// The HidP_ imports take the report type as an int, so a member is passed by casting, e.g.
		/// (int)HidpReportKind.InputKind gives 2.
		/// </summary>
		public enum HidpReportKind : ushort
		{
			InputKind = 2,
			OutputKind = 6,
			FeatureKind = 0x30,
			OtherKind = 0x31
		}

		public enum HidpStatusCode : ushort
		{
			Success = 34992,
			Failure = 56321
		}

		/// <summary>
		/// With Pack = 1 the fields sit back to back: twelve bytes of ushorts, two bytes, then
		/// LinkCount ends at 16, so Handle starts at offset 16 and the struct is 20 bytes in a
		/// 32-bit process and 24 bytes in a 64-bit one.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct HidpPreparsedHeader
		{
			public ushort Usage;

			public ushort UsagePage;

			public ushort InputLength;

			public ushort OutputLength;

			public ushort FeatureLength;

			public ushort Reserved;

			public byte Flags;

			public byte Version;

			public ushort LinkCount;

			public IntPtr Handle;
		}

		/// <summary>
		/// Eight ushorts make 16 bytes, the same size as HidpCollectionNode, which it overlays at
		/// offset 56 in HidpNodeUnion.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct HidpUsageCaps
		{
			public ushort UsagePage;

			public ushort Flags;

			public ushort RangeStart;

			public ushort RangeEnd;

			public ushort Reserved;

			public ushort Index;

			public ushort Count;

			public ushort ExtraField;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct HidpValueCaps
		{
			public ushort UsagePage;

			public ushort Flags;

			public ushort LogicalMin;

			public ushort LogicalMax;

			public ushort PhysicalMin;

			public ushort PhysicalMax;

			public ushort Padding;

			public ushort Reserved;
		}

		/// <summary>
		/// Explicit offsets let one 72-byte block be read several ways: header fields fill bytes 0
		/// to 15, Values fills 16 to 55, and Node and Range both start at 56.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct HidpNodeUnion
		{
			[FieldOffset(0)]
			public ushort Page;

			[FieldOffset(2)]
			public byte Kind;

			[FieldOffset(3)]
			public byte Flags;

			[FieldOffset(4)]
			public ushort Index;

			[FieldOffset(6)]
			public ushort Min;

			[FieldOffset(8)]
			public ushort Max;

			[FieldOffset(10)]
			public ushort Scale;

			[FieldOffset(12)]
			public byte Count;

			[FieldOffset(13)]
			public byte Size;

			[FieldOffset(14)]
			public byte Extra;

			[FieldOffset(15)]
			public byte Reserved;

			/// <summary>
			/// Ten 4-byte entries from offset 16 end exactly at 56, where the overlapping tail
			/// begins, so changing SizeConst would push into Node and Range.
			/// </summary>
			[FieldOffset(16)]
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public uint[] Values;

			/// <summary>
			/// Node and Range share the same 16 bytes, so writing one changes what the other reads;
			/// only one view is meaningful for a given buffer.
			/// </summary>
			[FieldOffset(56)]
			[MarshalAs(UnmanagedType.Struct)]
			public HidpCollectionNode Node;

			[FieldOffset(56)]
			[MarshalAs(UnmanagedType.Struct)]
			public HidpUsageCaps Range;
		}

		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct HidpCollectionNode
		{
			public ushort LinkUsage;

			public ushort LinkUsagePage;

			public ushort Parent;

			public ushort NumberOfChildren;

			public ushort NextSibling;

			public ushort PreviousSibling;

			public ushort FirstChild;

			public ushort LastChild;
		}

		/// <summary>
		/// Uses default sequential layout with every field a short: 5 leading fields, 17 reserved
		/// and 10 counts make 32 shorts, i.e. 64 bytes, filled in place by HidP_GetCaps through a
		/// ref argument.
		/// </summary>
		public struct HidpCaps
		{
			public short Usage;

			public short UsagePage;

			public short InputLength;

			public short OutputLength;

			public short FeatureLength;

			/// <summary>
			/// The marshaller copies exactly 17 shorts here; a different SizeConst would shift
			/// every count field that follows.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
			public short[] Reserved;

			public short NumberLinkCollectionNodes;

			public short NumberInputButtonCaps;

			public short NumberInputValueCaps;

			public short NumberInputDataIndices;

			public short NumberOutputButtonCaps;

			public short NumberOutputValueCaps;

			public short NumberOutputDataIndices;

			public short NumberFeatureButtonCaps;

			public short NumberFeatureValueCaps;

			public short NumberFeatureDataIndices;
		}

		/// <summary>
		/// Eight ushorts make 16 bytes, matching HidpValueCaps so either can sit at offset 56 in
		/// HidpCapsUnion.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct HidpButtonCaps
		{
			public ushort UsagePage;

			public ushort ReportId;

			public ushort Collection;

			public ushort LinkUsage;

			public ushort RangeStart;

			public ushort RangeEnd;

			public ushort Index;

			public ushort Extra;
		}

		/// <summary>
		/// Two ushorts per entry, usage first and page second; an array of these is the element
		/// type HidP_GetUsagesEx fills.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct HidpUsageAndPage
		{
			public ushort Usage;

			public ushort UsagePage;
		}

		/// <summary>
		/// Values share bits, so a test such as (value &amp; Extended) == Extended also holds for
		/// Full, because 0xD &amp; 9 is 9; All (0xFF00) shares no bits with the other three.
		/// </summary>
		public enum HidpKeyFlags : ushort
		{
			Basic = 1,
			Extended = 9,
			Full = 0xD,
			All = 0xFF00
		}

		/// <summary>
		/// Members are matched by value. The numeric suffixes do not follow value order, e.g.
		/// UsageCode16 is 0x42 while UsageCode15 is 0x44, and UsageCode13 is the largest value.
		/// </summary>
		public enum HidUsageCode : ushort
		{
			UsageCode01 = 1,
			UsageCode02 = 2,
			UsageCode03 = 4,
			UsageCode04 = 5,
			UsageCode05 = 0xE,
			UsageCode06 = 0x20,
			UsageCode07 = 0x22,
			UsageCode08 = 0x30,
			UsageCode09 = 0x31,
			UsageCode10 = 0x32,
			UsageCode11 = 0x3C,
			UsageCode12 = 0x3D,
			UsageCode14 = 0x3E,
			UsageCode16 = 0x42,
			UsageCode15 = 0x44,
			UsageCode17 = 0x45,
			UsageCode18 = 0x47,
			UsageCode19 = 0x48,
			UsageCode20 = 0x49,
			UsageCode21 = 0x51,
			UsageCode22 = 0x54,
			UsageCode13 = 0x56
		}

		/// <summary>
		/// Same 72-byte overlay idea as HidpNodeUnion but with a different view of bytes 16 to 55.
		/// Ordinal, Option and the Spare fields take 16 to 23, and Ranges 24 to 31. First and Last
		/// take 32 to 39, and Left to Bottom take 40 to 55.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		public struct HidpCapsUnion
		{
			[FieldOffset(0)]
			public ushort Page;

			[FieldOffset(2)]
			public byte Kind;

			[FieldOffset(3)]
			public byte Flags;

			[FieldOffset(4)]
			public ushort Index;

			[FieldOffset(6)]
			public ushort Min;

			[FieldOffset(8)]
			public ushort Max;

			[FieldOffset(10)]
			public ushort Scale;

			[FieldOffset(12)]
			public byte Count;

			[FieldOffset(13)]
			public byte Size;

			[FieldOffset(14)]
			public byte Extra;

			[FieldOffset(15)]
			public byte Reserved;

			[FieldOffset(16)]
			public byte Ordinal;

			[FieldOffset(17)]
			public byte Option;

			[FieldOffset(18)]
			public ushort Spare1;

			[FieldOffset(20)]
			public ushort Spare2;

			[FieldOffset(22)]
			public ushort Spare3;

			/// <summary>
			/// Four 2-byte entries from offset 24 end at 32, where First begins.
			/// </summary>
			[FieldOffset(24)]
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U2)]
			public ushort[] Ranges;

			[FieldOffset(32)]
			public uint First;

			[FieldOffset(36)]
			public uint Last;

			[FieldOffset(40)]
			public int Left;

			[FieldOffset(44)]
			public int Right;

			[FieldOffset(48)]
			public int Top;

			[FieldOffset(52)]
			public int Bottom;

			/// <summary>
			/// Nested and NestedAlt overlay the same 16 bytes at offset 56, so only one of the two
			/// views applies to a given buffer.
			/// </summary>
			[FieldOffset(56)]
			[MarshalAs(UnmanagedType.Struct)]
			public HidpValueCaps Nested;

			[FieldOffset(56)]
			[MarshalAs(UnmanagedType.Struct)]
			public HidpButtonCaps NestedAlt;
		}

		public const short ShortCodeZero = 0;

		public const short ShortCodeOne = 1;

		public const short ShortCodeTwo = 2;

		/// <summary>
		/// Status values returned by the int-typed HidP_ imports are compared against these
		/// constants.
		/// </summary>
		public const int StatusSuccess = 1114112;

		public const int StatusNull = -2146369535;

		/// <summary>
		/// StatusError1 through StatusError16 are consecutive, each one greater than the last.
		/// </summary>
		public const int StatusError1 = -1072627711;

		public const int StatusError2 = -1072627710;

		public const int StatusError3 = -1072627709;

		public const int StatusError4 = -1072627708;

		public const int StatusError5 = -1072627707;

		public const int StatusError6 = -1072627706;

		public const int StatusError7 = -1072627705;

		public const int StatusError8 = -1072627704;

		public const int StatusError9 = -1072627703;

		public const int StatusError10 = -1072627702;

		public const int StatusError11 = -1072627701;

		public const int StatusError12 = -1072627700;

		public const int StatusError13 = -1072627699;

		public const int StatusError14 = -1072627698;

		public const int StatusError15 = -1072627697;

		public const int StatusError16 = -1072627696;

		/// <summary>
		/// Sits 16 above StatusError16 rather than 1, so a range check written over the consecutive
		/// block does not include it.
		/// </summary>
		public const int StatusError17 = -1072627680;

		/// <summary>
		/// Discards input reports already buffered for the handle, so later reads return only
		/// reports that arrive after the flush.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidD_FlushQueue", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool FlushQueue(SafeFileHandle hidHandle);

		/// <summary>
		/// Releases the pointer obtained from GetPreparsedData; it has to be called once per
		/// successful GetPreparsedData, after the last HidP_ call that uses it.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidD_FreePreparsedData", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool FreePreparsedData(IntPtr preparsedData);

		[DllImport("hid.dll", EntryPoint = "HidD_GetAttributes", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool GetAttributes(SafeFileHandle hidHandle, ref HidAttributes attributes);

		/// <summary>
		/// Byte 0 of the buffer carries the report ID, and bufferLength must cover the ID byte plus
		/// the report data.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[DllImport("hid.dll", EntryPoint = "HidD_GetFeature", SetLastError = true)]
		internal static extern bool GetFeature(SafeFileHandle hidHandle, byte[] buffer, int bufferLength);

		/// <summary>
		/// Overload for a caller-owned unmanaged buffer; the caller keeps that memory alive and
		/// frees it after the call.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[DllImport("hid.dll", EntryPoint = "HidD_GetFeature", SetLastError = true)]
		internal static extern bool GetFeature(SafeFileHandle hidHandle, IntPtr buffer, int bufferLength);

		[return: MarshalAs(UnmanagedType.I1)]
		[DllImport("hid.dll", EntryPoint = "HidD_GetInputReport", SetLastError = true)]
		internal static extern bool GetInputReport(SafeFileHandle hidHandle, byte[] buffer, int bufferLength);

		/// <summary>
		/// Fills the GUID of the HID device interface class, which device enumeration uses to find
		/// HID devices.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidD_GetHidGuid", SetLastError = true)]
		internal static extern void GetHidGuid(ref Guid hidGuid);

		/// <summary>
		/// Reads the number of input report buffers the driver keeps for this handle into
		/// numberBuffers.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidD_GetNumInputBuffers", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool GetNumInputBuffers(SafeFileHandle hidHandle, ref int numberBuffers);

		/// <summary>
		/// On success preparsedData points to memory owned by the HID library; every HidP_ import
		/// below takes it as its preparsedData argument.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidD_GetPreparsedData", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool GetPreparsedData(SafeFileHandle hidHandle, out IntPtr preparsedData);

		[DllImport("hid.dll", EntryPoint = "HidD_SetFeature", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool SetFeature(SafeFileHandle hidHandle, byte[] buffer, int bufferLength);

		[DllImport("hid.dll", EntryPoint = "HidD_SetFeature", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool SetFeature(SafeFileHandle hidHandle, IntPtr buffer, int bufferLength);

		/// <summary>
		/// Sets how many input reports the driver buffers before older ones are dropped.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidD_SetNumInputBuffers", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool SetNumInputBuffers(SafeFileHandle hidHandle, int numberBuffers);

		[DllImport("hid.dll", EntryPoint = "HidD_SetOutputReport", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool SetOutputReport(SafeFileHandle hidHandle, byte[] buffer, int bufferLength);

		/// <summary>
		/// nodesLength is in entries: on input the capacity of the buffer at nodes, on output the
		/// number of entries written.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidP_GetLinkCollectionNodes", SetLastError = true)]
		internal static extern int GetLinkCollectionNodes(IntPtr nodes, ref uint nodesLength, IntPtr preparsedData);

		/// <summary>
		/// Fills every field of the HidpCaps passed by ref; its Number fields give the entry counts
		/// for sizing the buffers of the calls that follow.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidP_GetCaps", SetLastError = true)]
		internal static extern int GetCaps(IntPtr preparsedData, ref HidpCaps capabilities);

		/// <summary>
		/// buttonCapsLength is an entry count: on input the room in buttonCaps, on output how many
		/// entries were written.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidP_GetButtonCaps", SetLastError = true)]
		internal static extern int GetButtonCaps(int reportType, IntPtr buttonCaps, ref ushort buttonCapsLength, IntPtr preparsedData);

		[DllImport("hid.dll", EntryPoint = "HidP_GetValueCaps", SetLastError = true)]
		internal static extern int GetValueCaps(int reportType, IntPtr valueCaps, ref ushort valueCapsLength, IntPtr preparsedData);

		/// <summary>
		/// usageLength is an entry count: on input the capacity of usageList, on output how many
		/// usages were found in the report.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidP_GetUsages", SetLastError = true)]
		internal static extern int GetUsages(int reportType, ushort usagePage, ushort linkCollection, ushort[] usageList, ref uint usageLength, IntPtr preparsedData, byte[] report, uint reportLength);

		[DllImport("hid.dll", EntryPoint = "HidP_GetUsages", SetLastError = true)]
		internal static extern int GetUsages(int reportType, ushort usagePage, ushort linkCollection, ushort[] usageList, ref uint usageLength, IntPtr preparsedData, IntPtr report, uint reportLength);

		/// <summary>
		/// The ref ushort variants take the first element of a caller's buffer instead of an array,
		/// so the capacity in usageLength must still fit that buffer.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidP_GetUsages", SetLastError = true)]
		internal static extern int GetUsages(int reportType, ushort usagePage, ushort linkCollection, ref ushort usageList, ref uint usageLength, IntPtr preparsedData, byte[] report, uint reportLength);

		[DllImport("hid.dll", EntryPoint = "HidP_GetUsages", SetLastError = true)]
		internal static extern int GetUsages(int reportType, ushort usagePage, ushort linkCollection, ref ushort usageList, ref uint usageLength, IntPtr preparsedData, IntPtr report, uint reportLength);

		/// <summary>
		/// [In][Out] makes the marshaller copy the filled HidpUsageAndPage entries back into the
		/// managed array after the call.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidP_GetUsagesEx", SetLastError = true)]
		internal static extern int GetUsagesEx(int reportType, ushort linkCollection, [In][Out] HidpUsageAndPage[] buttonList, ref uint usageLength, IntPtr preparsedData, byte[] report, uint reportLength);

		[DllImport("hid.dll", EntryPoint = "HidP_GetUsagesEx", SetLastError = true)]
		internal static extern int GetUsagesEx(int reportType, ushort linkCollection, [In][Out] HidpUsageAndPage[] buttonList, ref uint usageLength, IntPtr preparsedData, IntPtr report, uint reportLength);

		/// <summary>
		/// The ushort[] variant receives the same data flattened, usage then page, so for N entries
		/// in usageLength the array needs 2 × N elements.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidP_GetUsagesEx", SetLastError = true)]
		internal static extern int GetUsagesEx(int reportType, ushort linkCollection, ushort[] buttonList, ref uint usageLength, IntPtr preparsedData, byte[] report, uint reportLength);

		[DllImport("hid.dll", EntryPoint = "HidP_GetUsagesEx", SetLastError = true)]
		internal static extern int GetUsagesEx(int reportType, ushort linkCollection, ushort[] buttonList, ref uint usageLength, IntPtr preparsedData, IntPtr report, uint reportLength);

		/// <summary>
		/// Writes one value for the usage on the given page and link collection into usageValue.
		/// </summary>
		[DllImport("hid.dll", EntryPoint = "HidP_GetUsageValue", SetLastError = true)]
		internal static extern int GetUsageValue(int reportType, ushort usagePage, ushort linkCollection, ushort usage, ref uint usageValue, IntPtr preparsedData, byte[] report, uint reportLength);

		[DllImport("hid.dll", EntryPoint = "HidP_GetUsageValue", SetLastError = true)]
		internal static extern int GetUsageValue(int reportType, ushort usagePage, ushort linkCollection, ushort usage, ref uint usageValue, IntPtr preparsedData, IntPtr report, uint reportLength);

		/// <summary>
		/// bufferLength is in bytes while StringBuilder capacity is in UTF-16 characters, so a
		/// capacity of 126 needs a bufferLength of 252.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[DllImport("hid.dll", EntryPoint = "HidD_GetManufacturerString", SetLastError = true, CharSet = CharSet.Unicode)]
		internal static extern bool GetManufacturerString(SafeFileHandle hidHandle, StringBuilder buffer, int bufferLength);

		[DllImport("hid.dll", EntryPoint = "HidD_GetProductString", SetLastError = true, CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.I1)]
		internal static extern bool GetProductString(SafeFileHandle hidHandle, StringBuilder buffer, int bufferLength);
	}
}
