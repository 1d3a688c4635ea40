using System;
using System.Threading;
using System.Windows.Forms;
using f;
using Firmware;
using SelsaTiaGui;

namespace App.Monitor
{
	/// <summary>
	/// The device side of the window: the Device combo lists the ZALNOZA devices present and is
	/// kept up to date from device-change notices; a device chosen there or in the picker is
	/// opened and named in the status bar.
	/// </summary>
	partial class MainForm
	{
		private const int WmDeviceChange = 0x0219;

		private const int DeviceArrival = 0x8000;

		private const int DeviceRemoveComplete = 0x8004;

		private void StartDeviceMonitor()
		{
			this.Machine = new StateMachine();
			this.Machine.Rescan();
			this.Track = new Timeline();
			this.Track.Register(this.Handle);
			this.FillDeviceList();
		}

		private void StopDeviceMonitor()
		{
			if (this.Track != null)
				this.Track.Unregister();
			if (this.Link != null)
				this.Link.Close();
		}

		/// <summary>
		/// The combo lists the ZALNOZA devices (the picker's target rows); filling it selects none.
		/// </summary>
		private void FillDeviceList()
		{
			this.SearchBox.Items.Clear();
			foreach (UsbDeviceInfo device in this.Machine.Devices())
			{
				if (device.IsController())
					this.SearchBox.Items.Add(device);
			}
		}

		/// <summary>
		/// Opens the bridge of device and the controller behind it, after the connect delay, and
		/// names what answered in the status bar ("No device" when nothing does).
		/// </summary>
		private void OpenDevice(UsbDeviceInfo device)
		{
			if (device == null)
				return;
			if (this.Link != null)
				this.Link.Close();
			this.Wire = K.DeviceHandle.Open(device);
			if (this.Wire != null && Program.OpenDelay > 0)
				Thread.Sleep(Program.OpenDelay);
			this.Link = this.Wire == null ? null : this.Wire.OpenLink(this.Wire.TargetAddress(), true);
			this.StatusMessage.Text = this.Link != null ? this.Link.Identity() : "No device";
			this.StatusTime.Enabled = this.Link != null;
		}

		/// <summary>
		/// WM_DEVICECHANGE: an arrival or removal of a HID interface refreshes the combo; the open
		/// device going away leaves "No device".
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == General.CSharp.WmMsg.WM_COPYDATA)
				this.OnCopyData(ref m);
			int eventType = m.Msg == WmDeviceChange ? m.WParam.ToInt32() : 0;
			Timeline.DeviceEventData data = new Timeline.DeviceEventData();
			if (this.Machine != null && (eventType == DeviceArrival || eventType == DeviceRemoveComplete) && Timeline.TryReadMessage(m.LParam, data))
			{
				if (eventType == DeviceArrival)
				{
					this.Machine.AddArrived(data.DevicePath);
				}
				else if (this.Machine.Remove(data.DevicePath) && this.Wire != null && string.Equals(this.Wire.Info.Path, data.DevicePath, StringComparison.OrdinalIgnoreCase))
				{
					this.Link = null;
					this.Wire = null;
					this.StatusMessage.Text = "No device";
					this.StatusTime.Enabled = false;
				}
				this.FillDeviceList();
				if (eventType == DeviceArrival)
					this.AutorunOnArrival(data.DevicePath);
			}
			base.WndProc(ref m);
		}
	}
}
