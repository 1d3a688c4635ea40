namespace Common
{
    using Device;

    /// <summary>
    /// Small area uniform log check Condition
    /// </summary>
    public class SmallAreaUniformCheckControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Desiner 
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the control.
        /// </summary>
        public SmallAreaUniformCheckControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null)) { this.components.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>
        /// SampleNum Size.
        /// </summary>
        public int SampleNum
        {
            get { return (int)ntbSampleNum.Value; }
            set { ntbSampleNum.Value = value; }
        }

        /// <summary>
        /// DiffHV threshold th1 value.
        /// </summary>
        public int Threshold1
        {
            get { return (int)ntbSPTestTH1.Value; }
            set { ntbSPTestTH1.Value = value; }
        }

        /// <summary>
        /// DiffHV threshold th2 value.
        /// </summary>
        public int Threshold2
        {
            get { return (int)ntbSPTestTH2.Value; }
            set { ntbSPTestTH2.Value = value; }
        }

        /// <summary>
        /// Test expansion range for spot.
        /// </summary>
        public int Expansion
        {
            get { return (int)ntbSPTestExpan.Value; }
            set { ntbSPTestExpan.Value = value; }
        }

        #region Component Initialization Code

        /// <summary>
        /// Component Initialization.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbSampleNum = new System.Windows.Forms.Label();
            this.lbSPTestTH2 = new System.Windows.Forms.Label();
            this.lbSPTestTH1 = new System.Windows.Forms.Label();
            this.lbSPTestExpan = new System.Windows.Forms.Label();
            this.cbMeasure = new System.Windows.Forms.CheckBox();
            this.ntbSampleNum = new ValueBox();
            this.ntbSPTestExpan = new ValueBox();
            this.ntbSPTestTH1 = new ValueBox();
            this.ntbSPTestTH2 = new ValueBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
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
            this.lbSampleNum.Location = new System.Drawing.Point(309, 15);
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
            this.lbSPTestTH2.Location = new System.Drawing.Point(114, 15);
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
            this.lbSPTestTH1.Location = new System.Drawing.Point(2, 15);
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
            this.lbSPTestExpan.Location = new System.Drawing.Point(226, 15);
            this.lbSPTestExpan.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSPTestExpan.Name = "lbSPTestExpan";
            this.lbSPTestExpan.Size = new System.Drawing.Size(35, 12);
            this.lbSPTestExpan.TabIndex = 43;
            this.lbSPTestExpan.Text = "Expan";
            // 
            // cbMeasure
            // 
            this.cbMeasure.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbMeasure.AutoSize = true;
            this.cbMeasure.Checked = true;
            this.cbMeasure.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMeasure.Location = new System.Drawing.Point(2, 9);
            this.cbMeasure.Margin = new System.Windows.Forms.Padding(2);
            this.cbMeasure.Name = "cbDataDiffRange";
            this.cbMeasure.Size = new System.Drawing.Size(89, 16);
            this.cbMeasure.TabIndex = 13;
            this.cbMeasure.TabStop = false;
            this.cbMeasure.Text = "Ref Acq Num";
            this.cbMeasure.UseVisualStyleBackColor = true;
            // 
            // ntbSampleNum
            // 
            this.ntbSampleNum.MaxValue = 64L;
            this.ntbSampleNum.MinValue = 1L;
            this.ntbSampleNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSampleNum.InputMode = ValueBox.NumericBoxMode.X1;
            this.ntbSampleNum.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSampleNum.Format = "X4";
            this.ntbSampleNum.FormatEnabled = true;
            this.ntbSampleNum.ErrorMode = ValueBox.NumericBoxMode.Error;
            this.ntbSampleNum.ErrorCheckEnabled = true;
            this.ntbSampleNum.Location = new System.Drawing.Point(375, 11);
            this.ntbSampleNum.Margin = new System.Windows.Forms.Padding(2);
            this.ntbSampleNum.Name = "ntbSampleNum";
            this.ntbSampleNum.Size = new System.Drawing.Size(40, 21);
            this.ntbSampleNum.TabIndex = 16;
            this.ntbSampleNum.TabStop = false;
            this.ntbSampleNum.Tag = "XC";
            this.ntbSampleNum.Text = "16";
            this.ntbSampleNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSampleNum.Value = 4L;
            // 
            // ntbSPTestExpan
            // 
            this.ntbSPTestExpan.MaxValue = int.MaxValue;
            this.ntbSPTestExpan.MinValue = 0L;
            this.ntbSPTestExpan.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSPTestExpan.InputMode = ValueBox.NumericBoxMode.X1;
            this.ntbSPTestExpan.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSPTestExpan.Format = "X4";
            this.ntbSPTestExpan.FormatEnabled = true;
            this.ntbSPTestExpan.ErrorMode = ValueBox.NumericBoxMode.Error;
            this.ntbSPTestExpan.ErrorCheckEnabled = true;
            this.ntbSPTestExpan.Location = new System.Drawing.Point(265, 11);
            this.ntbSPTestExpan.Margin = new System.Windows.Forms.Padding(2);
            this.ntbSPTestExpan.Name = "ntbSPTestExpan";
            this.ntbSPTestExpan.Size = new System.Drawing.Size(40, 21);
            this.ntbSPTestExpan.TabIndex = 44;
            this.ntbSPTestExpan.TabStop = false;
            this.ntbSPTestExpan.Tag = "XC";
            this.ntbSPTestExpan.Text = "3";
            this.ntbSPTestExpan.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSPTestExpan.Value = 3L;
            // 
            // ntbSPTestTH1
            // 
            this.ntbSPTestTH1.MaxValue = 4096L;
            this.ntbSPTestTH1.MinValue = 0L;
            this.ntbSPTestTH1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSPTestTH1.InputMode = ValueBox.NumericBoxMode.X1;
            this.ntbSPTestTH1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSPTestTH1.Format = "X4";
            this.ntbSPTestTH1.FormatEnabled = true;
            this.ntbSPTestTH1.ErrorMode = ValueBox.NumericBoxMode.Error;
            this.ntbSPTestTH1.ErrorCheckEnabled = true;
            this.ntbSPTestTH1.Location = new System.Drawing.Point(70, 11);
            this.ntbSPTestTH1.Margin = new System.Windows.Forms.Padding(2);
            this.ntbSPTestTH1.Name = "ntbSPTestTH1";
            this.ntbSPTestTH1.Size = new System.Drawing.Size(40, 21);
            this.ntbSPTestTH1.TabIndex = 41;
            this.ntbSPTestTH1.TabStop = false;
            this.ntbSPTestTH1.Tag = "XC";
            this.ntbSPTestTH1.Text = "50";
            this.ntbSPTestTH1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSPTestTH1.Value = 50L;
            // 
            // ntbSPTestTH2
            // 
            this.ntbSPTestTH2.MaxValue = 4096L;
            this.ntbSPTestTH2.MinValue = 0L;
            this.ntbSPTestTH2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbSPTestTH2.InputMode = ValueBox.NumericBoxMode.X1;
            this.ntbSPTestTH2.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbSPTestTH2.Format = "X4";
            this.ntbSPTestTH2.FormatEnabled = true;
            this.ntbSPTestTH2.ErrorMode = ValueBox.NumericBoxMode.Error;
            this.ntbSPTestTH2.ErrorCheckEnabled = true;
            this.ntbSPTestTH2.Location = new System.Drawing.Point(182, 11);
            this.ntbSPTestTH2.Margin = new System.Windows.Forms.Padding(2);
            this.ntbSPTestTH2.Name = "ntbSPTestTH2";
            this.ntbSPTestTH2.Size = new System.Drawing.Size(40, 21);
            this.ntbSPTestTH2.TabIndex = 42;
            this.ntbSPTestTH2.TabStop = false;
            this.ntbSPTestTH2.Tag = "XC";
            this.ntbSPTestTH2.Text = "250";
            this.ntbSPTestTH2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbSPTestTH2.Value = 250L;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 10;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.lbSPTestTH1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSPTestExpan, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSampleNum, 7, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSampleNum, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSPTestExpan, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSPTestTH1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.ntbSPTestTH2, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbSPTestTH2, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 72F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(691, 43);
            this.tableLayoutPanel1.TabIndex = 58;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 66.67F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(697, 49);
            this.tableLayoutPanel2.TabIndex = 59;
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
            this.Name = "UserControlSmallAreaUniformChk";
            this.Size = new System.Drawing.Size(697, 49);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private ValueBox ntbSampleNum;
        private System.Windows.Forms.Label lbSampleNum;
        private System.Windows.Forms.Label lbSPTestTH2;
        private System.Windows.Forms.Label lbSPTestTH1;
        private System.Windows.Forms.CheckBox cbMeasure;
        private ValueBox ntbSPTestExpan;
        private System.Windows.Forms.Label lbSPTestExpan;
        private ValueBox ntbSPTestTH1;
        private ValueBox ntbSPTestTH2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ErrorProvider ErrorProvider;
    }
}
