/*
 * A dialog that lists devices from a DeviceRegistry and returns the chosen one through
 * SelectedDevice. It registers its window handle for Windows device-change messages, rebuilds the
 * list when a matching device arrives or is removed, and unregisters when closing. The devices
 * list is kept in the same order as the list view rows, which is how a selected row index maps
 * back to a device object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Device;
using DeviceAccess;

namespace Common {
	public partial class OpenDeviceForm : Form {
		/// <summary>
		/// Windows message and event codes for device arrival and removal, matched in WndProc.
		/// </summary>
		private const int WM_DEVICECHANGE = 0x0219;
		private const int DBT_DEVICEARRIVAL = 0x8000;
		private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

		DeviceRegistry deviceRegistry = new DeviceRegistry();
		DeviceNotifier deviceNotifier = new DeviceNotifier();
		List<DeviceAccess.l> devices = new List<DeviceAccess.l>();

		public OpenDeviceForm() {
			InitializeComponent();
			Icon = global::SelsaTiaGui.Program.LoadAppIcon();
			this.Font = global::SelsaTiaGui.Program.CreateDialogFont();
			this.SelectedDevice = null;

			// Reading Handle creates the window handle, so notifications can be registered before
			// the form is shown.
			deviceNotifier.Register(Handle);

			deviceRegistry.b();

			RefreshDeviceList();

			this.FormClosing += OpenDeviceForm_FormClosing;
		}
		void OpenDeviceForm_FormClosing(object sender, FormClosingEventArgs e) {
			deviceNotifier.Unregister();
		}


		internal void RefreshDeviceList() {
			listViewOpenDevice.SuspendLayout();

			listViewOpenDevice.Items.Clear();

			List<UInt32> bridgeIds = new List<UInt32>();
			// Rows and devices are cleared together so row indices and list positions stay
			// aligned.
			devices.Clear();

			foreach (var bridge in deviceRegistry.A()) {
				if (bridge.H()) {
					ListViewItem bridgeItem = listViewOpenDevice.Items.Add(bridge.G());

					bridgeItem.SubItems.Add(bridge.f());
					bridgeItem.SubItems.Add("0x" + bridge.d().ToString("X4"));
					bridgeItem.SubItems.Add("0x" + bridge.E().ToString("X4"));
					bridgeItem.SubItems.Add("ZALNOZA bridge");

					// Ids from the first pass are recorded so the second pass skips any entry that
					// shares one of these B() values.
					bridgeIds.Add(bridge.B());
					devices.Add(bridge);
				}
			}

			foreach (var device in deviceRegistry.A()) {
				if (device.h()) {
					bool found = false;
					foreach (var id in bridgeIds) {
						if (device.B() == id) {
							found = true;
							break;
						}
					}
					if (found == false) {
						ListViewItem deviceItem = listViewOpenDevice.Items.Add(device.G());

						deviceItem.SubItems.Add(device.f());
						deviceItem.SubItems.Add("0x" + device.d().ToString("X4"));
						deviceItem.SubItems.Add("0x" + device.E().ToString("X4"));
						if (device.h()) {
							deviceItem.SubItems.Add("ZALNOZA device");
						} else {
							deviceItem.SubItems.Add(String.Empty);
						}

						devices.Add(device);
					}
				}
			}

			listViewOpenDevice.ResumeLayout();

			// Clearing the rows drops the selection, so Open ends up disabled until a row is
			// picked again.
			buttonOpen.Enabled = listViewOpenDevice.SelectedIndices.Count != 0;
		}

		protected override void WndProc(ref Message m) {
			if (m.Msg == WM_DEVICECHANGE) {
				int eventType = m.WParam.ToInt32();
				switch (eventType) {
					case DBT_DEVICEARRIVAL:
						DeviceNotifier.DeviceInfo arrivedInfo = new DeviceNotifier.DeviceInfo();
						DeviceNotifier.TryReadMessage(m.LParam, arrivedInfo);

						// Only arrivals whose registry result reports h() or H() cause a rebuild;
						// other arrivals leave the list unchanged.
						var arrived = deviceRegistry.B(arrivedInfo.DevicePath);
						if (arrived.h() || arrived.H()) {
							this.RefreshDeviceList();
						}

						break;
					case DBT_DEVICEREMOVECOMPLETE:
						DeviceNotifier.DeviceInfo removedInfo = new DeviceNotifier.DeviceInfo();
						DeviceNotifier.TryReadMessage(m.LParam, removedInfo);

						if (deviceRegistry.b(removedInfo.DevicePath) == true) {
							this.RefreshDeviceList();
						}

						break;
				}
			}

			// The base handler still runs for every message, device changes included.
			base.WndProc(ref m);
			return;
		}

		void listViewOpenDevice_SelectedIndexChanged(object sender, EventArgs e) {
			if (listViewOpenDevice.SelectedIndices.Count != 0) {
				buttonOpen.Enabled = true;
				int index = listViewOpenDevice.SelectedIndices[0];
				// A row index past the end of devices yields no selection rather than an
				// exception.
				if (index < devices.Count) {
					SelectedDevice = devices[index];
				} else {
					SelectedDevice = null;
				}
			} else {
				buttonOpen.Enabled = false;
				SelectedDevice = null;
			}
		}
		void listViewOpenDevice_DoubleClick(object sender, EventArgs e) {
			if (listViewOpenDevice.SelectedIndices.Count != 0) {
				Close();
				DialogResult = DialogResult.OK;
			}
		}
		void FormOpenDevice_Load(object sender, EventArgs e) {
			if (Owner != null) {
				// When the dialog has an owner, the owner's icon replaces the one set in the
				// constructor.
				Icon = Owner.Icon;
			}
		}
	}
}
