using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Drawing.WindowsUsb {
	/// <summary>
	/// hid.dll wrapper: the HidD_* calls work on an open device handle, the HidP_* calls on its
	/// preparsed data. Struct layouts follow hidpi.h / hidsdi.h.
	/// </summary>
	public static class Hid {
		// GUID_DEVINTERFACE_HID, the interface class of every HID collection.
		public static Guid guid = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");

		#region usages
		public enum UsagePage : ushort {
			Desktop = 0x01,
			Digitizer = 0x0D,
			VendorFF00 = 0xFF00,
		}

		// Older spelling of UsagePage, used by the report parsers.
		public enum HID_USAGE_PAGE : ushort {
			GENERIC = UsagePage.Desktop,
			Digitizer = UsagePage.Digitizer,
		}

		public enum DesktopUsage : ushort {
			Mouse = 0x02,
			X = 0x30,
			Y = 0x31,
		}

		public enum DigitizerUsage : ushort {
			Pen = 0x02,
			TouchScreen = 0x04,
			Stylus = 0x20,
			Finger = 0x22,
			TipPressure = 0x30,
			InRange = 0x32,
			Invert = 0x3C,
			XTilt = 0x3D,
			YTilt = 0x3E,
			Tip = 0x42,
			Barrel = 0x44,
			Eraser = 0x45,
			ContactId = 0x51,
			ContactCount = 0x54,
			ScanTime = 0x56,
		}

		public enum VendorFF00Usage : ushort {
			Config = 0x0001,
			Bridge = 0x0002,
		}

		public const ushort HID_USAGE_X = (ushort)DesktopUsage.X;
		public const ushort HID_USAGE_Y = (ushort)DesktopUsage.Y;
		public const ushort HID_USAGE_DIGITIZER_TIP_PRESSURE = (ushort)DigitizerUsage.TipPressure;
		public const ushort HID_USAGE_DIGITIZER_X_TILT = (ushort)DigitizerUsage.XTilt;
		public const ushort HID_USAGE_DIGITIZER_Y_TILT = (ushort)DigitizerUsage.YTilt;
		public const ushort HID_USAGE_DIGITIZER_TIP_SWITCH = (ushort)DigitizerUsage.Tip;
		public const ushort HID_USAGE_DIGITIZER_CONTACTID = (ushort)DigitizerUsage.ContactId;
		public const ushort HID_USAGE_DIGITIZER_CONTACTCOUNT = (ushort)DigitizerUsage.ContactCount;
		public const ushort HID_USAGE_DIGITIZER_SCANTIME = (ushort)DigitizerUsage.ScanTime;
		#endregion

		public enum HIDP_REPORT_TYPE : int {
			HidP_Input = 0,
			HidP_Output = 1,
			HidP_Feature = 2,
		}

		public enum HIDP_STATUS : uint {
			HIDP_STATUS_SUCCESS = 0x00110000,
			HIDP_STATUS_INVALID_REPORT_LENGTH = 0xC0110003,
			HIDP_STATUS_USAGE_NOT_FOUND = 0xC0110004,
			HIDP_STATUS_BUFFER_TOO_SMALL = 0xC0110007,
			HIDP_STATUS_INCOMPATIBLE_REPORT_ID = 0xC011000A,
		}

		#region structs
		[StructLayout(LayoutKind.Sequential)]
		public struct HIDP_CAPS {
			public ushort Usage;
			public ushort UsagePage;
			public ushort InputReportByteLength;
			public ushort OutputReportByteLength;
			public ushort FeatureReportByteLength;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
			public ushort[] Reserved;
			public ushort NumberLinkCollectionNodes;
			public ushort NumberInputButtonCaps;
			public ushort NumberInputValueCaps;
			public ushort NumberInputDataIndices;
			public ushort NumberOutputButtonCaps;
			public ushort NumberOutputValueCaps;
			public ushort NumberOutputDataIndices;
			public ushort NumberFeatureButtonCaps;
			public ushort NumberFeatureValueCaps;
			public ushort NumberFeatureDataIndices;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct HIDP_LINK_COLLECTION_NODE {
			public ushort LinkUsage;
			public ushort LinkUsagePage;
			public ushort Parent;
			public ushort NumberOfChildren;
			public ushort NextSibling;
			public ushort FirstChild;
			public uint CollectionTypeAndAlias; // CollectionType:8, IsAlias:1, Reserved:23
			public IntPtr UserContext;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct HIDP_RANGE {
			public ushort UsageMin, UsageMax;
			public ushort StringMin, StringMax;
			public ushort DesignatorMin, DesignatorMax;
			public ushort DataIndexMin, DataIndexMax;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct HIDP_NOT_RANGE {
			public ushort Usage, Reserved1;
			public ushort StringIndex, Reserved2;
			public ushort DesignatorIndex, Reserved3;
			public ushort DataIndex, Reserved4;
		}

		[StructLayout(LayoutKind.Explicit)]
		public struct HIDP_RANGE_UNION {
			[FieldOffset(0)] public HIDP_RANGE Range;
			[FieldOffset(0)] public HIDP_NOT_RANGE NotRange;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct HIDP_BUTTON_CAPS {
			public ushort UsagePage;
			public byte ReportID;
			[MarshalAs(UnmanagedType.U1)] public bool IsAlias;
			public ushort BitField;
			public ushort LinkCollection;
			public ushort LinkUsage;
			public ushort LinkUsagePage;
			[MarshalAs(UnmanagedType.U1)] public bool IsRange;
			[MarshalAs(UnmanagedType.U1)] public bool IsStringRange;
			[MarshalAs(UnmanagedType.U1)] public bool IsDesignatorRange;
			[MarshalAs(UnmanagedType.U1)] public bool IsAbsolute;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
			public uint[] Reserved;
			public HIDP_RANGE_UNION U;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct HIDP_VALUE_CAPS {
			public ushort UsagePage;
			public byte ReportID;
			[MarshalAs(UnmanagedType.U1)] public bool IsAlias;
			public ushort BitField;
			public ushort LinkCollection;
			public ushort LinkUsage;
			public ushort LinkUsagePage;
			[MarshalAs(UnmanagedType.U1)] public bool IsRange;
			[MarshalAs(UnmanagedType.U1)] public bool IsStringRange;
			[MarshalAs(UnmanagedType.U1)] public bool IsDesignatorRange;
			[MarshalAs(UnmanagedType.U1)] public bool IsAbsolute;
			[MarshalAs(UnmanagedType.U1)] public bool HasNull;
			public byte Reserved;
			public ushort BitSize;
			public ushort ReportCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
			public ushort[] Reserved2;
			public uint UnitsExp;
			public uint Units;
			public int LogicalMin, LogicalMax;
			public int PhysicalMin, PhysicalMax;
			public HIDP_RANGE_UNION U;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct USAGE_AND_PAGE {
			public ushort Usage;
			public ushort UsagePage;
		}
		#endregion

		#region hid.dll
		[DllImport("hid.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool HidD_GetPreparsedData(SafeFileHandle hidDeviceObject, out IntPtr preparsedData);

		[DllImport("hid.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool HidD_FreePreparsedData(IntPtr preparsedData);

		// bufferLength is in bytes.
		[DllImport("hid.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool HidD_GetManufacturerString(SafeFileHandle hidDeviceObject, StringBuilder buffer, int bufferLength);

		[DllImport("hid.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool HidD_GetProductString(SafeFileHandle hidDeviceObject, StringBuilder buffer, int bufferLength);

		[DllImport("hid.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool HidD_GetFeature(SafeFileHandle hidDeviceObject, IntPtr reportBuffer, int reportBufferLength);

		[DllImport("hid.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool HidD_GetFeature(SafeFileHandle hidDeviceObject, byte[] reportBuffer, int reportBufferLength);

		[DllImport("hid.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool HidD_SetFeature(SafeFileHandle hidDeviceObject, IntPtr reportBuffer, int reportBufferLength);

		[DllImport("hid.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool HidD_SetFeature(SafeFileHandle hidDeviceObject, byte[] reportBuffer, int reportBufferLength);

		[DllImport("hid.dll")]
		public static extern HIDP_STATUS HidP_GetCaps(IntPtr preparsedData, ref HIDP_CAPS capabilities);

		// The length goes in as the capacity of the buffer and comes back as the number of nodes.
		[DllImport("hid.dll")]
		public static extern HIDP_STATUS HidP_GetLinkCollectionNodes(IntPtr linkCollectionNodes, ref uint linkCollectionNodesLength, IntPtr preparsedData);

		[DllImport("hid.dll")]
		public static extern HIDP_STATUS HidP_GetButtonCaps(HIDP_REPORT_TYPE reportType, IntPtr buttonCaps, ref ushort buttonCapsLength, IntPtr preparsedData);

		[DllImport("hid.dll")]
		public static extern HIDP_STATUS HidP_GetValueCaps(HIDP_REPORT_TYPE reportType, IntPtr valueCaps, ref ushort valueCapsLength, IntPtr preparsedData);

		// A link collection of 0 searches every collection of the report.
		[DllImport("hid.dll")]
		public static extern HIDP_STATUS HidP_GetUsageValue(HIDP_REPORT_TYPE reportType, ushort usagePage, ushort linkCollection, ushort usage, ref uint usageValue, IntPtr preparsedData, byte[] report, uint reportLength);

		[DllImport("hid.dll")]
		public static extern HIDP_STATUS HidP_GetUsageValue(HIDP_REPORT_TYPE reportType, ushort usagePage, ushort linkCollection, ushort usage, ref uint usageValue, IntPtr preparsedData, IntPtr report, uint reportLength);

		// The usage length goes in as the capacity of the list and comes back as the number of
		// buttons that are on.
		[DllImport("hid.dll")]
		public static extern HIDP_STATUS HidP_GetUsages(HIDP_REPORT_TYPE reportType, ushort usagePage, ushort linkCollection, [In, Out] ushort[] usageList, ref uint usageLength, IntPtr preparsedData, byte[] report, uint reportLength);

		[DllImport("hid.dll")]
		public static extern HIDP_STATUS HidP_GetUsagesEx(HIDP_REPORT_TYPE reportType, ushort linkCollection, [In, Out] USAGE_AND_PAGE[] buttonList, ref uint usageLength, IntPtr preparsedData, IntPtr report, uint reportLength);
		#endregion
	}
}
