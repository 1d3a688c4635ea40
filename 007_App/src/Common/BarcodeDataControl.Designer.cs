namespace Common {
	partial class BarcodeDataControl {
		/// <summary> 
		/// 必要的設計工具變數。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// 清除任何使用中的資源。
		/// </summary>
		/// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 元件設計工具產生的程式碼

		/// <summary> 
		/// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent() {
			this.tlpBarcodeData = new System.Windows.Forms.TableLayoutPanel();
			this.cbCharLength = new System.Windows.Forms.CheckBox();
			this.lbInputChars = new System.Windows.Forms.Label();
			this.ntbInputChars = new Device.ValueBox();
			this.tlpBarcodeData.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlpBarcodeData
			// 
			this.tlpBarcodeData.ColumnCount = 4;
			this.tlpBarcodeData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpBarcodeData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpBarcodeData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this.tlpBarcodeData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpBarcodeData.Controls.Add(this.cbCharLength, 0, 0);
			this.tlpBarcodeData.Controls.Add(this.lbInputChars, 1, 0);
			this.tlpBarcodeData.Controls.Add(this.ntbInputChars, 2, 0);
			this.tlpBarcodeData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpBarcodeData.Location = new System.Drawing.Point(0, 0);
			this.tlpBarcodeData.Margin = new System.Windows.Forms.Padding(0);
			this.tlpBarcodeData.Name = "tlpBarcodeData";
			this.tlpBarcodeData.RowCount = 1;
			this.tlpBarcodeData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpBarcodeData.Size = new System.Drawing.Size(581, 38);
			this.tlpBarcodeData.TabIndex = 50;
			// 
			// cbCharLength
			// 
			this.cbCharLength.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.cbCharLength.AutoSize = true;
			this.cbCharLength.Location = new System.Drawing.Point(3, 10);
			this.cbCharLength.Name = "cbCharLength";
			this.cbCharLength.Size = new System.Drawing.Size(112, 17);
			this.cbCharLength.TabIndex = 23;
			this.cbCharLength.TabStop = false;
			this.cbCharLength.Text = "Fixed Char Length";
			this.cbCharLength.UseVisualStyleBackColor = true;
			// 
			// lbInputChars
			// 
			this.lbInputChars.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbInputChars.AutoSize = true;
			this.lbInputChars.Location = new System.Drawing.Point(121, 12);
			this.lbInputChars.Name = "lbInputChars";
			this.lbInputChars.Size = new System.Drawing.Size(51, 13);
			this.lbInputChars.TabIndex = 22;
			this.lbInputChars.Tag = "XC";
			this.lbInputChars.Text = "CharNum";
			// 
			// ntbInputChars
			// 
			this.ntbInputChars.k_ = ((long)(128));
			this.ntbInputChars.l_ = ((long)(1));
			this.ntbInputChars.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.ntbInputChars.a(Device.ValueBox.NumericBoxMode.a);
			this.ntbInputChars.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.ntbInputChars.A("X4");
			this.ntbInputChars.a(true);
			this.ntbInputChars.A(Device.ValueBox.NumericBoxMode.b);
			this.ntbInputChars.A(true);
			this.ntbInputChars.Location = new System.Drawing.Point(178, 8);
			this.ntbInputChars.Name = "ntbInputChars";
			this.ntbInputChars.Size = new System.Drawing.Size(26, 21);
			this.ntbInputChars.TabIndex = 14;
			this.ntbInputChars.TabStop = false;
			this.ntbInputChars.Text = "12";
			this.ntbInputChars.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.ntbInputChars.B(12L);
			// 
			// UserControlBarcode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpBarcodeData);
			this.Name = "UserControlBarcode";
			this.Size = new System.Drawing.Size(581, 38);
			this.tlpBarcodeData.ResumeLayout(false);
			this.tlpBarcodeData.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel tlpBarcodeData;
		private System.Windows.Forms.CheckBox cbCharLength;
		private System.Windows.Forms.Label lbInputChars;
		private Device.ValueBox ntbInputChars;
	}
}
