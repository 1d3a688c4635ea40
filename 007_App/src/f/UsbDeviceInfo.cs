using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Device;
using Microsoft.Win32.SafeHandles;

namespace f
{
	/// <summary>
	/// One present HID interface as the device picker lists it: what opening it briefly tells
	/// (VID, PID, strings, top-level usage) and where it sits on the USB tree.
	/// </summary>
	public class UsbDeviceInfo
	{
		/// <summary>
		/// Both ZALNOZA interfaces use the vendor-defined page; the usage tells a controller
		/// (feature-report interface) from a USB-HID to I2C bridge.
		/// </summary>
		public const ushort VendorUsagePage = 0xFF00;

		public const ushort DeviceUsage = 0x0001;

		public const ushort BridgeUsage = 0x0002;

		private readonly string path;

		private readonly string location;

		private string manufacturer = string.Empty;

		private string product = string.Empty;

		private ushort vid;

		private ushort pid;

		private ushort usagePage;

		private ushort usage;

		private int inputLength;

		public UsbDeviceInfo(string path, string location)
		{
			this.path = path ?? string.Empty;
			this.location = location ?? string.Empty;
			using (SafeFileHandle handle = SetupApi.CreateFile(this.path, 0, SetupApi.FileShareReadWrite, IntPtr.Zero, SetupApi.OpenExisting, 0, IntPtr.Zero))
			{
				if (handle.IsInvalid)
				{
					return;
				}
				var attributes = new HidNative.HidAttributes();
				attributes.Size = Marshal.SizeOf(typeof(HidNative.HidAttributes));
				if (HidNative.GetAttributes(handle, ref attributes))
				{
					this.vid = attributes.VendorId;
					this.pid = attributes.ProductId;
				}
				var text = new StringBuilder(127);
				if (HidNative.GetManufacturerString(handle, text, text.Capacity * 2))
				{
					this.manufacturer = text.ToString();
				}
				text.Clear();
				if (HidNative.GetProductString(handle, text, text.Capacity * 2))
				{
					this.product = text.ToString();
				}
				IntPtr preparsed;
				if (HidNative.GetPreparsedData(handle, out preparsed))
				{
					var caps = new HidNative.HidpCaps();
					if (HidNative.GetCaps(preparsed, ref caps) == HidNative.StatusSuccess)
					{
						this.usagePage = (ushort)caps.UsagePage;
						this.usage = (ushort)caps.Usage;
						this.inputLength = caps.InputLength;
					}
					HidNative.FreePreparsedData(preparsed);
				}
			}
		}

		public string Path
		{
			get
			{
				return this.path;
			}
		}

		/// <summary>
		/// Report length of the input reports (0 when the interface has none).
		/// </summary>
		public int InputLength
		{
			get
			{
				return this.inputLength;
			}
		}

		/// <summary>
		/// A USB-HID to I2C bridge.
		/// </summary>
		public bool IsBridge()
		{
			return this.usagePage == VendorUsagePage && this.usage == BridgeUsage;
		}

		/// <summary>
		/// A ZALNOZA touch controller interface.
		/// </summary>
		public bool IsController()
		{
			return this.usagePage == VendorUsagePage && this.usage == DeviceUsage;
		}

		/// <summary>
		/// Device name: the product string.
		/// </summary>
		public string ProductName()
		{
			return this.product;
		}

		public string Manufacturer()
		{
			return this.manufacturer;
		}

		public ushort VendorId()
		{
			return this.vid;
		}

		public ushort ProductId()
		{
			return this.pid;
		}

		/// <summary>
		/// Location info text, as the Location Info column shows it and Program.LockedUsbLocation locks it.
		/// </summary>
		public string Location()
		{
			return this.location;
		}

		/// <summary>
		/// The USB port the interface hangs on (hub number high, port number low), so a bridge and
		/// a controller on the same port compare equal.
		/// </summary>
		public uint UsbPort()
		{
			Match port = Regex.Match(this.location, @"Port_#(\d+)", RegexOptions.IgnoreCase);
			Match hub = Regex.Match(this.location, @"Hub_#(\d+)", RegexOptions.IgnoreCase);
			uint value = port.Success ? uint.Parse(port.Groups[1].Value) : 0u;
			return hub.Success ? (uint.Parse(hub.Groups[1].Value) << 16 | value) : value;
		}

		/// <summary>
		/// As the Device combo shows it: the name and where it is plugged in.
		/// </summary>
		public override string ToString()
		{
			return this.product + " (" + this.location + ")";
		}
	}
}
