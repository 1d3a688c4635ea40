/*
 * A dialog that lists USB devices from a device monitor and returns the user's pick through
 * SelectedDevice. On construction it registers the window handle for device notifications, rescans
 * and fills the list. WndProc then passes each reported device path to the monitor and rebuilds
 * the list when a relevant device changes. RefreshDeviceList keeps the rows and the devices list
 * in the same order, and the selection handler relies on that order. The Usage column marks each
 * controller as the target or as another device, based on the VID/PID lock and
 * Program.LockedUsbLocation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Firmware;
using f;

namespace DeltaTest.Controls
{
	public class OpenDeviceForm : Form
	{
		private object selectedDevice;

		/// <summary>
		/// Compared as text with "0x" plus four uppercase hex digits, as in 0x04B4. Any other
		/// spelling never matches, so the device is labelled as another device.
		/// </summary>
		private string lockPid;

		private string lockVid;

		private bool lockEnabled;

		private IContainer components;

		private TableLayoutPanel tableLayoutPanelOpenDevice;

		private ListView listViewOpenDevice;

		private ColumnHeader columnHeaderVid;

		private ColumnHeader columnHeaderPid;

		private Button buttonCancel;

		private Button buttonOpen;

		private ColumnHeader columnHeaderManufacturer;

		private ColumnHeader columnHeaderDevice;

		private ColumnHeader columnHeaderUsage;

		private ColumnHeader columnHeaderLocation;

		public object SelectedDevice
		{
			get
			{
				return this.selectedDevice;
			}
			private set
			{
				this.selectedDevice = value;
			}
		}

		private StateMachine deviceMonitor = new StateMachine();

		private Timeline deviceNotifier = new Timeline();

		/// <summary>
		/// Parallel to the list rows: entry i is the device shown in row i.
		/// </summary>
		private List<UsbDeviceInfo> devices = new List<UsbDeviceInfo>();

		/// <summary>
		/// Used when a lock applies. Unlike the parameterless constructor, it also adds a Copy Row
		/// context menu.
		/// </summary>
		public OpenDeviceForm(bool lockEnabled, string lockVid, string lockPid)
		{
			this.InitializeComponent();
			this.lockVid = lockVid;
			this.lockPid = lockPid;
			this.lockEnabled = lockEnabled;
			base.Icon = SelsaTiaGui.Program.LoadAppIcon();
			this.Font = SystemFonts.MessageBoxFont;
			this.SelectedDevice = null;
			this.listViewOpenDevice.ContextMenu = new ContextMenu();
			this.listViewOpenDevice.HideSelection = false;
			this.listViewOpenDevice.ContextMenu.MenuItems.Add("Copy Row", this.CopyRowMenuItem_Click);
			// Reading Handle creates the window handle before the form is shown;
			// deviceNotifier.Unregister() is called when the form closes.
			this.deviceNotifier.Register(this.Handle);
			// The rescan runs before the first fill, so the dialog opens with devices already
			// attached, not only with those reported later.
			this.deviceMonitor.Rescan();
			this.RefreshDeviceList();
			base.FormClosing += this.LockedForm_FormClosing;
		}

		public OpenDeviceForm()
		{
			this.InitializeComponent();
			base.Icon = SelsaTiaGui.Program.LoadAppIcon();
			this.Font = SystemFonts.MessageBoxFont;
			this.SelectedDevice = null;
			this.deviceNotifier.Register(this.Handle);
			this.deviceMonitor.Rescan();
			this.RefreshDeviceList();
			base.FormClosing += this.FormOpenDevice_FormClosing;
		}

		/// <summary>
		/// Rebuilds the rows and the devices list from scratch in two passes, bridges first and
		/// then controllers, so bridges always take the top rows.
		/// </summary>
		internal void RefreshDeviceList()
		{
			this.listViewOpenDevice.SuspendLayout();
			this.listViewOpenDevice.Items.Clear();
			// Holds the UsbPort() values of rows from the first pass; the second pass skips any device
			// with a matching value so it is not listed twice.
			List<uint> list = new List<uint>();
			this.devices.Clear();
			foreach (UsbDeviceInfo w in this.deviceMonitor.Devices())
			{
				if (w.IsBridge())
				{
					ListViewItem listViewItem = this.listViewOpenDevice.Items.Add(w.ProductName());
					listViewItem.SubItems.Add(w.Manufacturer());
					listViewItem.SubItems.Add("0x" + w.VendorId().ToString("X4"));
					listViewItem.SubItems.Add("0x" + w.ProductId().ToString("X4"));
					listViewItem.SubItems.Add(w.Location());
					listViewItem.SubItems.Add("ZALNOZA bridge");
					list.Add(w.UsbPort());
					this.devices.Add(w);
				}
			}
			// A controller whose UsbPort() matches a bridge from the first pass gets no row of its
			// own.
			foreach (UsbDeviceInfo w2 in this.deviceMonitor.Devices())
			{
				if (w2.IsController())
				{
					bool alreadyListed = false;
					foreach (uint port in list)
					{
						if (w2.UsbPort() == port)
						{
							alreadyListed = true;
							break;
						}
					}
					if (!alreadyListed)
					{
						ListViewItem listViewItem2 = this.listViewOpenDevice.Items.Add(w2.ProductName());
						listViewItem2.SubItems.Add(w2.Manufacturer());
						listViewItem2.SubItems.Add("0x" + w2.VendorId().ToString("X4"));
						listViewItem2.SubItems.Add("0x" + w2.ProductId().ToString("X4"));
						listViewItem2.SubItems.Add(w2.Location());
						if (w2.IsController())
						{
							// With the lock off and Program.LockedUsbLocation null, every row from this pass is
							// labelled as the target.
							if (SelsaTiaGui.Program.LockedUsbLocation != null || this.lockEnabled)
							{
								// An empty string means every active check passed. Example: with
								// lockVid 0x1234 and lockPid 0x0001, a device 0x1234/0x0002 at the
								// locked location ends up labelled "lock by USB PID: 0x0001".
								string lockInfo = "";
								if (this.lockEnabled)
								{
									if (this.lockVid != "0x" + w2.VendorId().ToString("X4"))
									{
										lockInfo = lockInfo + "lock by USB VID: " + this.lockVid;
									}
									if (this.lockPid != "0x" + w2.ProductId().ToString("X4"))
									{
										if (lockInfo == "")
										{
											lockInfo = lockInfo + "lock by USB PID: " + this.lockPid;
										}
										else
										{
											lockInfo = lockInfo + ", lock by USB PID: " + this.lockPid;
										}
									}
								}
								// Program.LockedUsbLocation is compared with Location(), the same text shown in the
								// Location Info column.
								if (SelsaTiaGui.Program.LockedUsbLocation != null && SelsaTiaGui.Program.LockedUsbLocation != w2.Location())
								{
									if (lockInfo == "")
									{
										lockInfo = lockInfo + "lock by USB Location Info:" + SelsaTiaGui.Program.LockedUsbLocation;
									}
									else
									{
										lockInfo = lockInfo + ", lock by USB Location Info:" + SelsaTiaGui.Program.LockedUsbLocation;
									}
								}
								if (lockInfo == "")
								{
									listViewItem2.SubItems.Add("target ZALNOZA device");
								}
								else
								{
									listViewItem2.SubItems.Add("other ZALNOZA device " + lockInfo);
								}
							}
							else
							{
								listViewItem2.SubItems.Add("target ZALNOZA device");
							}
						}
						else
						{
							listViewItem2.SubItems.Add(string.Empty);
						}
						this.devices.Add(w2);
					}
				}
			}
			this.listViewOpenDevice.ResumeLayout();
			// Clearing the items drops any selection, so after a rebuild Open stays disabled until
			// a row is picked again.
			this.buttonOpen.Enabled = (this.listViewOpenDevice.SelectedIndices.Count != 0);
		}

		/// <summary>
		/// Device notifications reach this form because its handle was registered with
		/// deviceNotifier. For message 537, WParam holds the event type and LParam the event data.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 537)
			{
				int eventType = m.WParam.ToInt32();
				if (eventType == 32768)
				{
					Timeline.DeviceEventData arrivedData = new Timeline.DeviceEventData();
					Timeline.TryReadMessage(m.LParam, arrivedData);
					// Only a controller or a bridge changes what the list shows, so other devices
					// cause no rebuild.
					UsbDeviceInfo w = this.deviceMonitor.AddArrived(arrivedData.DevicePath);
					if (w.IsController() || w.IsBridge())
					{
						this.RefreshDeviceList();
					}
				}
				else if (eventType == 32772)
				{
					Timeline.DeviceEventData removedData = new Timeline.DeviceEventData();
					Timeline.TryReadMessage(m.LParam, removedData);
					// When Remove returns false, the list is not rebuilt.
					if (this.deviceMonitor.Remove(removedData.DevicePath))
					{
						this.RefreshDeviceList();
					}
				}
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// MultiSelect is off, so there is at most one selected row. An index past devices.Count
		/// gives null instead of throwing.
		/// </summary>
		private void listViewOpenDevice_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.listViewOpenDevice.SelectedIndices.Count != 0)
			{
				this.buttonOpen.Enabled = true;
				int index = this.listViewOpenDevice.SelectedIndices[0];
				if (index < this.devices.Count)
				{
					this.SelectedDevice = this.devices[index];
					return;
				}
				this.SelectedDevice = null;
				return;
			}
			else
			{
				this.buttonOpen.Enabled = false;
				this.SelectedDevice = null;
			}
		}

		/// <summary>
		/// Accepts the dialog like Open, but only when a row is selected.
		/// </summary>
		private void listViewOpenDevice_DoubleClick(object sender, EventArgs e)
		{
			if (this.listViewOpenDevice.SelectedIndices.Count != 0)
			{
				base.Close();
				base.DialogResult = DialogResult.OK;
			}
		}

		private void FormOpenDevice_Load(object sender, EventArgs e)
		{
			if (base.Owner != null)
			{
				base.Icon = base.Owner.Icon;
			}
		}

		private void listViewOpenDevice_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.KeyCode == Keys.C)
			{
				this.CopySelectedRows(this.listViewOpenDevice);
			}
		}

		/// <summary>
		/// Puts each selected row on the clipboard as its cells followed by tabs, plus a line
		/// break. For example, cells A and B give "A\tB\t" and a newline.
		/// </summary>
		private void CopySelectedRows(ListView listView)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (object selectedItem in listView.SelectedItems)
			{
				ListViewItem listViewItem = selectedItem as ListViewItem;
				if (listViewItem != null)
				{
					foreach (object subItem in listViewItem.SubItems)
					{
						ListViewItem.ListViewSubItem listViewSubItem = (ListViewItem.ListViewSubItem)subItem;
						stringBuilder.Append(listViewSubItem.Text + "\t");
					}
				}
				stringBuilder.AppendLine();
			}
			Clipboard.SetDataObject(stringBuilder.ToString());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets up a four-column table: the list spans the top row, and Cancel and Open sit in the
		/// middle cells of a 39-pixel bottom row. The buttons' DialogResult values close the dialog
		/// as Cancel or OK.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanelOpenDevice = new TableLayoutPanel();
			this.listViewOpenDevice = new ListView();
			this.columnHeaderDevice = new ColumnHeader();
			this.columnHeaderManufacturer = new ColumnHeader();
			this.columnHeaderVid = new ColumnHeader();
			this.columnHeaderPid = new ColumnHeader();
			this.columnHeaderLocation = new ColumnHeader();
			this.columnHeaderUsage = new ColumnHeader();
			this.buttonOpen = new Button();
			this.buttonCancel = new Button();
			this.tableLayoutPanelOpenDevice.SuspendLayout();
			base.SuspendLayout();
			this.tableLayoutPanelOpenDevice.ColumnCount = 4;
			this.tableLayoutPanelOpenDevice.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
			this.tableLayoutPanelOpenDevice.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
			this.tableLayoutPanelOpenDevice.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
			this.tableLayoutPanelOpenDevice.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
			this.tableLayoutPanelOpenDevice.Controls.Add(this.listViewOpenDevice, 0, 0);
			this.tableLayoutPanelOpenDevice.Controls.Add(this.buttonOpen, 2, 1);
			this.tableLayoutPanelOpenDevice.Controls.Add(this.buttonCancel, 1, 1);
			this.tableLayoutPanelOpenDevice.Dock = DockStyle.Fill;
			this.tableLayoutPanelOpenDevice.Location = new Point(0, 0);
			this.tableLayoutPanelOpenDevice.Name = "tableLayoutPanelOpenDevice";
			this.tableLayoutPanelOpenDevice.RowCount = 2;
			this.tableLayoutPanelOpenDevice.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tableLayoutPanelOpenDevice.RowStyles.Add(new RowStyle(SizeType.Absolute, 39f));
			this.tableLayoutPanelOpenDevice.Size = new Size(780, 232);
			this.tableLayoutPanelOpenDevice.TabIndex = 0;
			this.listViewOpenDevice.BackColor = SystemColors.Window;
			this.listViewOpenDevice.Columns.AddRange(new ColumnHeader[]
			{
				this.columnHeaderDevice,
				this.columnHeaderManufacturer,
				this.columnHeaderVid,
				this.columnHeaderPid,
				this.columnHeaderLocation,
				this.columnHeaderUsage
			});
			this.tableLayoutPanelOpenDevice.SetColumnSpan(this.listViewOpenDevice, 4);
			this.listViewOpenDevice.Dock = DockStyle.Fill;
			this.listViewOpenDevice.FullRowSelect = true;
			this.listViewOpenDevice.GridLines = true;
			this.listViewOpenDevice.HideSelection = false;
			this.listViewOpenDevice.Location = new Point(3, 3);
			this.listViewOpenDevice.MultiSelect = false;
			this.listViewOpenDevice.Name = "listViewOpenDevice";
			this.listViewOpenDevice.Size = new Size(774, 187);
			this.listViewOpenDevice.TabIndex = 0;
			this.listViewOpenDevice.UseCompatibleStateImageBehavior = false;
			this.listViewOpenDevice.View = View.Details;
			this.listViewOpenDevice.SelectedIndexChanged += this.listViewOpenDevice_SelectedIndexChanged;
			this.listViewOpenDevice.DoubleClick += this.listViewOpenDevice_DoubleClick;
			this.listViewOpenDevice.KeyDown += this.listViewOpenDevice_KeyDown;
			this.columnHeaderDevice.Text = "Device";
			this.columnHeaderDevice.Width = 128;
			this.columnHeaderManufacturer.Text = "Manufacturer";
			this.columnHeaderManufacturer.Width = 100;
			this.columnHeaderVid.Text = "VID";
			this.columnHeaderVid.TextAlign = HorizontalAlignment.Center;
			this.columnHeaderPid.Text = "PID";
			this.columnHeaderPid.TextAlign = HorizontalAlignment.Center;
			this.columnHeaderLocation.Text = "Location Info";
			this.columnHeaderLocation.TextAlign = HorizontalAlignment.Center;
			this.columnHeaderLocation.Width = 154;
			this.columnHeaderUsage.Text = "Usage";
			this.columnHeaderUsage.TextAlign = HorizontalAlignment.Center;
			this.columnHeaderUsage.Width = 160;
			this.buttonOpen.Anchor = AnchorStyles.None;
			this.buttonOpen.DialogResult = DialogResult.OK;
			this.buttonOpen.Location = new Point(439, 198);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new Size(96, 28);
			this.buttonOpen.TabIndex = 2;
			this.buttonOpen.Text = "Open";
			this.buttonOpen.UseVisualStyleBackColor = true;
			this.buttonCancel.Anchor = AnchorStyles.None;
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new Point(244, 198);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(96, 28);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(780, 232);
			base.Controls.Add(this.tableLayoutPanelOpenDevice);
			base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			base.Name = "FormOpenDevice";
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Open a Device";
			base.Load += this.FormOpenDevice_Load;
			this.tableLayoutPanelOpenDevice.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private void CopyRowMenuItem_Click(object sender, EventArgs e)
		{
			this.CopySelectedRows(this.listViewOpenDevice);
		}

		/// <summary>
		/// Both closing handlers undo the Register call made in the constructor.
		/// </summary>
		private void LockedForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.deviceNotifier.Unregister();
		}

		private void FormOpenDevice_FormClosing(object sender, FormClosingEventArgs e)
		{
			this.deviceNotifier.Unregister();
		}
	}
}
