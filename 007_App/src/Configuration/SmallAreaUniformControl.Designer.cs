using System.Runtime.CompilerServices;

namespace Configuration {
    public class SmallAreaUniformControl : System.Windows.Forms.UserControl {
        /// <summary>
        /// Required designer variable
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.CheckBox cbDataDiffRange;
        private Firmware.Indicator ntbSampleNum;
        private System.Windows.Forms.Label lbSPTestExpan;
        private System.Windows.Forms.Label lbSampleNum;
        private System.Windows.Forms.Label lbSPTestTH1;
        private Firmware.Indicator ntbSPTestTH1;
        private Firmware.Indicator ntbSPTestTH2;
        private System.Windows.Forms.Label lbSPTestTH2;
        private Firmware.Indicator ntbSPTestExpan;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ErrorProvider ErrorProvider;
        private CaptionedTextBox uctisSmallAreaUniformChk;

        public int SampleNum {
            get => (int)this.ntbSampleNum.GetValue();
            set => this.ntbSampleNum.ShowValue((long)value);
        }

        public int Th1 {
            get => (int)this.ntbSPTestTH1.GetValue();
            set => this.ntbSPTestTH1.ShowValue((long)value);
        }

        public int Th2 {
            get => (int)this.ntbSPTestTH2.GetValue();
            set => this.ntbSPTestTH2.ShowValue((long)value);
        }

        public int Expan {
            get => (int)this.ntbSPTestExpan.GetValue();
            set => this.ntbSPTestExpan.ShowValue((long)value);
        }

        public SmallAreaUniformControl()
        {
            this.InitializeComponent();
        }

        public bool SmallAreaChecked {
            get => this.uctisSmallAreaUniformChk.GetChecked();
            set {
                this.uctisSmallAreaUniformChk.SetChecked(value);
            }
        }

        public CaptionedTextBox SmallAreaControl {
            get => this.uctisSmallAreaUniformChk;
            private set {
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.lbSampleNum = new System.Windows.Forms.Label();
            this.lbSPTestTH2 = new System.Windows.Forms.Label();
            this.lbSPTestTH1 = new System.Windows.Forms.Label();
            this.lbSPTestExpan = new System.Windows.Forms.Label();
            this.cbDataDiffRange = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ntbSampleNum = new Firmware.Indicator();
            this.ntbSPTestExpan = new Firmware.Indicator();
            this.ntbSPTestTH1 = new Firmware.Indicator();
            this.ntbSPTestTH2 = new Firmware.Indicator();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.uctisSmallAreaUniformChk = new CaptionedTextBox();
            this.ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lbSampleNum
            // 
            this.lbSampleNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbSampleNum.AutoSize = true;
            this.lbSampleNum.Location = new System.Drawing.Point(309, 18);
            this.lbSampleNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSampleNum.Name = "lbSampleNum";
            this.lbSampleNum.Size = new System.Drawing.Size(62, 12);
            this.lbSampleNum.TabIndex = 15;
            this.lbSampleNum.Text = "SampleNum";
            // 
            // lbSPTestTH2
            // 
            this.lbSPTestTH2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbSPTestTH2.AutoSize = true;
            this.lbSPTestTH2.Location = new System.Drawing.Point(114, 18);
            this.lbSPTestTH2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSPTestTH2.Name = "lbSPTestTH2";
            this.lbSPTestTH2.Size = new System.Drawing.Size(64, 12);
            this.lbSPTestTH2.TabIndex = 40;
            this.lbSPTestTH2.Text = "DiffHV TH2";
            // 
            // lbSPTestTH1
            // 
            this.lbSPTestTH1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbSPTestTH1.AutoSize = true;
            this.lbSPTestTH1.Location = new System.Drawing.Point(2, 18);
            this.lbSPTestTH1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSPTestTH1.Name = "lbSPTestTH1";
            this.lbSPTestTH1.Size = new System.Drawing.Size(64, 12);
            this.lbSPTestTH1.TabIndex = 39;
            this.lbSPTestTH1.Text = "DiffHV TH1";
            // 
            // lbSPTestExpan
            // 
            this.lbSPTestExpan.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbSPTestExpan.AutoSize = true;
            this.lbSPTestExpan.Location = new System.Drawing.Point(226, 18);
            this.lbSPTestExpan.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSPTestExpan.Name = "lbSPTestExpan";
            this.lbSPTestExpan.Size = new System.Drawing.Size(35, 12);
            this.lbSPTestExpan.TabIndex = 43;
            this.lbSPTestExpan.Text = "Expan";
            // 
            // cbDataDiffRange
            // 
            this.cbDataDiffRange.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbDataDiffRange.AutoSize = true;
            this.cbDataDiffRange.Checked = true;
            this.cbDataDiffRange.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDataDiffRange.Location = new System.Drawing.Point(2, 9);
            this.cbDataDiffRange.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.cbDataDiffRange.Name = "cbDataDiffRange";
            this.cbDataDiffRange.Size = new System.Drawing.Size(89, 16);
            this.cbDataDiffRange.TabIndex = 13;
            this.cbDataDiffRange.TabStop = false;
            this.cbDataDiffRange.Text = "Ref Acq Num";
            this.cbDataDiffRange.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 8;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.lbSPTestTH1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSPTestExpan, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSampleNum, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSampleNum, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSPTestExpan, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSPTestTH1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSPTestTH2, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSPTestTH2, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(120, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(481, 49);
            this.tableLayoutPanel1.TabIndex = 58;
            // 
            // ntbSampleNum
            // 
            this.ntbSampleNum.Maximum = 64;
            this.ntbSampleNum.Minimum = 1;
            this.ntbSampleNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSampleNum.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbSampleNum.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSampleNum.SetFormat("X4");
            this.ntbSampleNum.SetRangeCheck(true);
            this.ntbSampleNum.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbSampleNum.SetAutoFormat(true);
            this.ntbSampleNum.Location = new System.Drawing.Point(375, 14);
            this.ntbSampleNum.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ntbSampleNum.Name = "ntbSampleNum";
            this.ntbSampleNum.Size = new System.Drawing.Size(40, 21);
            this.ntbSampleNum.TabIndex = 16;
            this.ntbSampleNum.TabStop = false;
            this.ntbSampleNum.Tag = "XC";
            this.ntbSampleNum.Text = "4";
            this.ntbSampleNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSampleNum.ShowValue(4);
            // 
            // ntbSPTestExpan
            // 
            this.ntbSPTestExpan.Maximum = 0;
            this.ntbSPTestExpan.Minimum = 0;
            this.ntbSPTestExpan.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSPTestExpan.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbSPTestExpan.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSPTestExpan.SetFormat("X4");
            this.ntbSPTestExpan.SetRangeCheck(true);
            this.ntbSPTestExpan.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbSPTestExpan.SetAutoFormat(true);
            this.ntbSPTestExpan.Location = new System.Drawing.Point(265, 14);
            this.ntbSPTestExpan.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ntbSPTestExpan.Name = "ntbSPTestExpan";
            this.ntbSPTestExpan.Size = new System.Drawing.Size(40, 21);
            this.ntbSPTestExpan.TabIndex = 44;
            this.ntbSPTestExpan.TabStop = false;
            this.ntbSPTestExpan.Tag = "XC";
            this.ntbSPTestExpan.Text = "3";
            this.ntbSPTestExpan.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSPTestExpan.ShowValue(3);
            // 
            // ntbSPTestTH1
            // 
            this.ntbSPTestTH1.Maximum = 4096;
            this.ntbSPTestTH1.Minimum = 0;
            this.ntbSPTestTH1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSPTestTH1.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbSPTestTH1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSPTestTH1.SetFormat("X4");
            this.ntbSPTestTH1.SetRangeCheck(true);
            this.ntbSPTestTH1.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbSPTestTH1.SetAutoFormat(true);
            this.ntbSPTestTH1.Location = new System.Drawing.Point(70, 14);
            this.ntbSPTestTH1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ntbSPTestTH1.Name = "ntbSPTestTH1";
            this.ntbSPTestTH1.Size = new System.Drawing.Size(40, 21);
            this.ntbSPTestTH1.TabIndex = 41;
            this.ntbSPTestTH1.TabStop = false;
            this.ntbSPTestTH1.Tag = "XC";
            this.ntbSPTestTH1.Text = "50";
            this.ntbSPTestTH1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSPTestTH1.ShowValue(50);
            // 
            // ntbSPTestTH2
            // 
            this.ntbSPTestTH2.Maximum = 4096;
            this.ntbSPTestTH2.Minimum = 0;
            this.ntbSPTestTH2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSPTestTH2.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbSPTestTH2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSPTestTH2.SetFormat("X4");
            this.ntbSPTestTH2.SetRangeCheck(true);
            this.ntbSPTestTH2.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbSPTestTH2.SetAutoFormat(true);
            this.ntbSPTestTH2.Location = new System.Drawing.Point(182, 14);
            this.ntbSPTestTH2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ntbSPTestTH2.Name = "ntbSPTestTH2";
            this.ntbSPTestTH2.Size = new System.Drawing.Size(40, 21);
            this.ntbSPTestTH2.TabIndex = 42;
            this.ntbSPTestTH2.TabStop = false;
            this.ntbSPTestTH2.Tag = "XC";
            this.ntbSPTestTH2.Text = "250";
            this.ntbSPTestTH2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSPTestTH2.ShowValue(250);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.uctisSmallAreaUniformChk, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(601, 49);
            this.tableLayoutPanel2.TabIndex = 59;
            // 
            // uctisSmallAreaUniformChk
            // 
            this.uctisSmallAreaUniformChk.BackColor = System.Drawing.SystemColors.Control;
            this.uctisSmallAreaUniformChk.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uctisSmallAreaUniformChk.SetChecked(false);
            this.uctisSmallAreaUniformChk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uctisSmallAreaUniformChk.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.uctisSmallAreaUniformChk.SetCaption("Small Area Uniformity Check");
            this.uctisSmallAreaUniformChk.Location = new System.Drawing.Point(0, 0);
            this.uctisSmallAreaUniformChk.Margin = new System.Windows.Forms.Padding(0);
            this.uctisSmallAreaUniformChk.Name = "uctisSmallAreaUniformChk";
            this.uctisSmallAreaUniformChk.SetReadOnly(false);
            this.uctisSmallAreaUniformChk.Size = new System.Drawing.Size(120, 49);
            this.uctisSmallAreaUniformChk.SetLogMode(LogMode.A);
            this.uctisSmallAreaUniformChk.TabIndex = 59;
            // 
            // ErrorProvider
            // 
            this.ErrorProvider.ContainerControl = this;
            // 
            // UserControlSmallAreaUniformChk
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "UserControlSmallAreaUniformChk";
            this.Size = new System.Drawing.Size(601, 49);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
