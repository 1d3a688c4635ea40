namespace Common {
    partial class CsvFileControl
	{
        /// <summary> 
        /// 必要的設計工具變數。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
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
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.tlpTholdMap = new System.Windows.Forms.TableLayoutPanel();
			this.TextBoxCsvsFile = new Hardware.Callbacks.AutoCompleteTextBox();
			this.btnBrsCsvsFile = new System.Windows.Forms.Button();
			this.errorProviderBinSetting = new System.Windows.Forms.ErrorProvider(this.components);
			this.tlpTholdMap.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderBinSetting)).BeginInit();
			this.SuspendLayout();
			// 
			// tlpTholdMap
			// 
			this.tlpTholdMap.ColumnCount = 2;
			this.tlpTholdMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpTholdMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpTholdMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlpTholdMap.Controls.Add(this.TextBoxCsvsFile, 0, 0);
			this.tlpTholdMap.Controls.Add(this.btnBrsCsvsFile, 1, 0);
			this.tlpTholdMap.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpTholdMap.Location = new System.Drawing.Point(0, 0);
			this.tlpTholdMap.Margin = new System.Windows.Forms.Padding(0);
			this.tlpTholdMap.Name = "tlpTholdMap";
			this.tlpTholdMap.RowCount = 1;
			this.tlpTholdMap.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpTholdMap.Size = new System.Drawing.Size(599, 37);
			this.tlpTholdMap.TabIndex = 51;
			// 
			// TextBoxCsvsFile
			// 
			this.TextBoxCsvsFile.AllowDrop = true;
			this.TextBoxCsvsFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.TextBoxCsvsFile.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
			this.TextBoxCsvsFile.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
			this.TextBoxCsvsFile.Location = new System.Drawing.Point(3, 8);
			this.TextBoxCsvsFile.Name = "TextBoxCsvsFile";
			this.TextBoxCsvsFile.Size = new System.Drawing.Size(516, 20);
			this.TextBoxCsvsFile.TabIndex = 24;
			this.TextBoxCsvsFile.TabStop = false;
			this.TextBoxCsvsFile.Tag = "XC";
			this.TextBoxCsvsFile.Text = "*";
			this.TextBoxCsvsFile.TextChanged += new System.EventHandler(this.TextBoxCsvsFile_TextChanged);
			// 
			// btnBrsCsvsFile
			// 
			this.btnBrsCsvsFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btnBrsCsvsFile.AutoSize = true;
			this.btnBrsCsvsFile.Location = new System.Drawing.Point(525, 6);
			this.btnBrsCsvsFile.Name = "btnBrsCsvsFile";
			this.btnBrsCsvsFile.Size = new System.Drawing.Size(71, 25);
			this.btnBrsCsvsFile.TabIndex = 25;
			this.btnBrsCsvsFile.TabStop = false;
			this.btnBrsCsvsFile.Tag = "XC";
			this.btnBrsCsvsFile.Text = "Browse...";
			this.btnBrsCsvsFile.UseVisualStyleBackColor = true;
			this.btnBrsCsvsFile.Click += new System.EventHandler(this.btnBrsCsvsFile_Click);
			// 
			// errorProviderBinSetting
			// 
			this.errorProviderBinSetting.ContainerControl = this;
			// 
			// UserControlPostRunEvent
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpTholdMap);
			this.Name = "UserControlPostRunEvent";
			this.Size = new System.Drawing.Size(599, 37);
			this.tlpTholdMap.ResumeLayout(false);
			this.tlpTholdMap.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderBinSetting)).EndInit();
			this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpTholdMap;
        private Hardware.Callbacks.AutoCompleteTextBox TextBoxCsvsFile;
        private System.Windows.Forms.Button btnBrsCsvsFile;
        private System.Windows.Forms.ErrorProvider errorProviderBinSetting;
    }
}
