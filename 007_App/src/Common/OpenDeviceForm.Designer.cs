namespace Common {
	partial class OpenDeviceForm {
		private object selectedDevice;

		public object SelectedDevice {
			get {
				return this.selectedDevice;
			}
			private set {
				this.selectedDevice = value;
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.tableLayoutPanelOpenDevice = new System.Windows.Forms.TableLayoutPanel();
			this.listViewOpenDevice = new System.Windows.Forms.ListView();
			this.columnHeaderDeviceName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderMFG = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDeviceVid = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDevicePid = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDeviceType = new System.Windows.Forms.ColumnHeader();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.tableLayoutPanelOpenDevice.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelOpenDevice
			// 
			this.tableLayoutPanelOpenDevice.ColumnCount = 4;
			this.tableLayoutPanelOpenDevice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelOpenDevice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelOpenDevice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelOpenDevice.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelOpenDevice.Controls.Add(this.listViewOpenDevice, 0, 0);
			this.tableLayoutPanelOpenDevice.Controls.Add(this.buttonOpen, 2, 1);
			this.tableLayoutPanelOpenDevice.Controls.Add(this.buttonCancel, 1, 1);
			this.tableLayoutPanelOpenDevice.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelOpenDevice.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelOpenDevice.Name = "tableLayoutPanelOpenDevice";
			this.tableLayoutPanelOpenDevice.RowCount = 2;
			this.tableLayoutPanelOpenDevice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelOpenDevice.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 39F));
			this.tableLayoutPanelOpenDevice.Size = new System.Drawing.Size(532, 232);
			this.tableLayoutPanelOpenDevice.TabIndex = 0;
			// 
			// listViewOpenDevice
			// 
			this.listViewOpenDevice.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderDeviceName,
            this.columnHeaderMFG,
            this.columnHeaderDeviceVid,
            this.columnHeaderDevicePid,
            this.columnHeaderDeviceType});
			this.tableLayoutPanelOpenDevice.SetColumnSpan(this.listViewOpenDevice, 4);
			this.listViewOpenDevice.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewOpenDevice.FullRowSelect = true;
			this.listViewOpenDevice.GridLines = true;
			this.listViewOpenDevice.HideSelection = false;
			this.listViewOpenDevice.Location = new System.Drawing.Point(3, 3);
			this.listViewOpenDevice.MultiSelect = false;
			this.listViewOpenDevice.Name = "listViewOpenDevice";
			this.listViewOpenDevice.Size = new System.Drawing.Size(526, 187);
			this.listViewOpenDevice.TabIndex = 0;
			this.listViewOpenDevice.UseCompatibleStateImageBehavior = false;
			this.listViewOpenDevice.View = System.Windows.Forms.View.Details;
			this.listViewOpenDevice.SelectedIndexChanged += new System.EventHandler(this.listViewOpenDevice_SelectedIndexChanged);
			this.listViewOpenDevice.DoubleClick += new System.EventHandler(this.listViewOpenDevice_DoubleClick);
			// 
			// columnHeaderDeviceName
			// 
			this.columnHeaderDeviceName.Text = "Device";
			this.columnHeaderDeviceName.Width = 220;
			// 
			// columnHeaderMFG
			// 
			this.columnHeaderMFG.Text = "Manufacturer";
			this.columnHeaderMFG.Width = 100;
			// 
			// columnHeaderDeviceVid
			// 
			this.columnHeaderDeviceVid.Text = "VID";
			this.columnHeaderDeviceVid.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// columnHeaderDevicePid
			// 
			this.columnHeaderDevicePid.Text = "PID";
			this.columnHeaderDevicePid.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// columnHeaderDeviceType
			// 
			this.columnHeaderDeviceType.Text = "Usage";
			this.columnHeaderDeviceType.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeaderDeviceType.Width = 160;
			// 
			// buttonOpen
			// 
			this.buttonOpen.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonOpen.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOpen.Location = new System.Drawing.Point(284, 198);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.Size = new System.Drawing.Size(96, 28);
			this.buttonOpen.TabIndex = 2;
			this.buttonOpen.Text = "Open";
			this.buttonOpen.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(151, 198);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(96, 28);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// FormOpenDevice
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(532, 232);
			this.Controls.Add(this.tableLayoutPanelOpenDevice);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "FormOpenDevice";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Open a Device";
			this.Load += new System.EventHandler(this.FormOpenDevice_Load);
			this.tableLayoutPanelOpenDevice.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelOpenDevice;
		private System.Windows.Forms.ListView listViewOpenDevice;
		private System.Windows.Forms.ColumnHeader columnHeaderDeviceVid;
		private System.Windows.Forms.ColumnHeader columnHeaderDevicePid;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.ColumnHeader columnHeaderMFG;
		private System.Windows.Forms.ColumnHeader columnHeaderDeviceName;
		private System.Windows.Forms.ColumnHeader columnHeaderDeviceType;
	}
}
