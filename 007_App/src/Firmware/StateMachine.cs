using System;
using System.Collections.Generic;
using Device;
using f;

namespace Firmware
{
	/// <summary>
	/// The device monitor: the list of present HID interfaces, rebuilt by a scan and kept up to
	/// date from device-change notices (arrival and removal by interface path).
	/// </summary>
	public class StateMachine
	{
		private readonly List<UsbDeviceInfo> devices = new List<UsbDeviceInfo>();

		/// <summary>
		/// The interfaces found by the last scan, with arrivals added and removals taken out since.
		/// </summary>
		public List<UsbDeviceInfo> Devices()
		{
			return this.devices;
		}

		/// <summary>
		/// Scans the HID class again.
		/// </summary>
		public void Rescan()
		{
			this.devices.Clear();
			foreach (string[] entry in SetupApi.ListHidInterfaces())
			{
				this.devices.Add(new UsbDeviceInfo(entry[0], entry[1]));
			}
		}

		/// <summary>
		/// An arrival: the interface at path, added to the list unless it is there already.
		/// </summary>
		public UsbDeviceInfo AddArrived(string path)
		{
			foreach (UsbDeviceInfo known in this.devices)
			{
				if (string.Equals(known.Path, path, StringComparison.OrdinalIgnoreCase))
				{
					return known;
				}
			}
			// The location comes from the class listing, so the arrival is looked up there.
			foreach (string[] entry in SetupApi.ListHidInterfaces())
			{
				if (string.Equals(entry[0], path, StringComparison.OrdinalIgnoreCase))
				{
					UsbDeviceInfo arrived = new UsbDeviceInfo(entry[0], entry[1]);
					this.devices.Add(arrived);
					return arrived;
				}
			}
			return new UsbDeviceInfo(path, string.Empty);
		}

		/// <summary>
		/// A removal: true when the list held the interface at path (it is taken out).
		/// </summary>
		public bool Remove(string path)
		{
			return this.devices.RemoveAll(w => string.Equals(w.Path, path, StringComparison.OrdinalIgnoreCase)) > 0;
		}
	}
}
