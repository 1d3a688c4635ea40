/*
 * Shows one row of settings in a table layout: a neighbor checkbox and four ValueBox number
 * fields, each with a label. The public properties read and write those child controls directly,
 * so the control keeps no separate state. The values a caller reads are always the ones shown on
 * screen.
 */
namespace Common
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using Device;

    public class L2LSettingsControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        public L2LSettingsControl()
        {
            InitializeComponent();
        }

		#region Property
        public bool NeighborChecked
        {
            get
            {
                return (cbL2LCompNbr.Checked);
            }
            set
            {
                cbL2LCompNbr.Checked = value;
                return;
            }
        }
        /// <summary>
        /// The designer range is 1 to 4095, with a default of 10. On read, the long Value is cast
        /// to int; on write, the int is widened to long.
        /// </summary>
        public int DataDiffThreshold
        {
            get
            {
                return ((int)ntbL2LDataDiffTh.Value);
            }
            set
            {
                ntbL2LDataDiffTh.Value = (long)value;
                return;
            }
        }
        /// <summary>
        /// IgnoreStart and IgnoreEnd share a designer range of 0 to 100, with a default of 1.
        /// </summary>
        public int IgnoreStart
        {
            get
            {
                return ((int)ntbL2LIgnoreStart.Value);
            }
            set
            {
                ntbL2LIgnoreStart.Value = (long)value;
                return;
            }
        }
        public int IgnoreEnd
        {
            get
            {
                return ((int)ntbL2LIgnoreEnd.Value);
            }
            set
            {
                ntbL2LIgnoreEnd.Value = (long)value;
                return;
            }
        }
        /// <summary>
        /// The designer range is 1 to 64, with a default of 4.
        /// </summary>
        public int SampleNum
        {
            get
            {
                return ((int)ntbL2LSampleNum.Value);
            }
            set
            {
                ntbL2LSampleNum.Value = (long)value;
                return;
            }
        }
		#endregion

        /// <summary>
        /// components is disposed only when disposing is true and the field is not null. Child
        /// controls added to Controls are released by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// 設計工具所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpL2LTst = new System.Windows.Forms.TableLayoutPanel();
            this.ntbL2LIgnoreStart = new Device.ValueBox();
            this.lbL2LIgnoreStart = new System.Windows.Forms.Label();
            this.lbL2LDataDiffTh = new System.Windows.Forms.Label();
            this.lbL2LIgnoreEnd = new System.Windows.Forms.Label();
            this.lbSampleNum = new System.Windows.Forms.Label();
            this.cbL2LCompNbr = new System.Windows.Forms.CheckBox();
            this.ntbL2LDataDiffTh = new Device.ValueBox();
            this.ntbL2LSampleNum = new Device.ValueBox();
            this.ntbL2LIgnoreEnd = new Device.ValueBox();
            this.tlpL2LTst.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpL2LTst
            // 
            this.tlpL2LTst.BackColor = System.Drawing.Color.Transparent;
            this.tlpL2LTst.ColumnCount = 14;
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpL2LTst.Controls.Add(this.ntbL2LIgnoreStart, 6, 0);
            this.tlpL2LTst.Controls.Add(this.lbL2LIgnoreStart, 5, 0);
            this.tlpL2LTst.Controls.Add(this.lbL2LDataDiffTh, 0, 0);
            this.tlpL2LTst.Controls.Add(this.lbL2LIgnoreEnd, 8, 0);
            this.tlpL2LTst.Controls.Add(this.lbSampleNum, 12, 0);
            this.tlpL2LTst.Controls.Add(this.cbL2LCompNbr, 3, 0);
            this.tlpL2LTst.Controls.Add(this.ntbL2LDataDiffTh, 1, 0);
            this.tlpL2LTst.Controls.Add(this.ntbL2LSampleNum, 13, 0);
            this.tlpL2LTst.Controls.Add(this.ntbL2LIgnoreEnd, 9, 0);
            this.tlpL2LTst.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpL2LTst.Location = new System.Drawing.Point(0, 0);
            this.tlpL2LTst.Margin = new System.Windows.Forms.Padding(0);
            this.tlpL2LTst.Name = "tlpL2LTst";
            this.tlpL2LTst.RowCount = 1;
            this.tlpL2LTst.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpL2LTst.Size = new System.Drawing.Size(581, 35);
            this.tlpL2LTst.TabIndex = 57;
            // 
            // ntbL2LIgnoreStart
            // 
            this.ntbL2LIgnoreStart.MaxValue = 100L;
            this.ntbL2LIgnoreStart.MinValue = 0L;
            this.ntbL2LIgnoreStart.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbL2LIgnoreStart.DisplayMode = Device.ValueBox.ValueBoxMode.Normal;
            this.ntbL2LIgnoreStart.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbL2LIgnoreStart.FormatString = "X4";
            this.ntbL2LIgnoreStart.HexOnly = true;
            this.ntbL2LIgnoreStart.InputMode = Device.ValueBox.ValueBoxMode.Unsigned;
            this.ntbL2LIgnoreStart.NumberOnly = true;
            this.ntbL2LIgnoreStart.Location = new System.Drawing.Point(270, 7);
            this.ntbL2LIgnoreStart.Margin = new System.Windows.Forms.Padding(2);
            this.ntbL2LIgnoreStart.Name = "ntbL2LIgnoreStart";
            this.ntbL2LIgnoreStart.Size = new System.Drawing.Size(33, 21);
            this.ntbL2LIgnoreStart.TabIndex = 9;
            this.ntbL2LIgnoreStart.TabStop = false;
            this.ntbL2LIgnoreStart.Tag = "XC";
            this.ntbL2LIgnoreStart.Text = "1";
            this.ntbL2LIgnoreStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbL2LIgnoreStart.Value = 1L;
            // 
            // lbL2LIgnoreStart
            // 
            this.lbL2LIgnoreStart.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbL2LIgnoreStart.AutoSize = true;
            this.lbL2LIgnoreStart.Location = new System.Drawing.Point(209, 11);
            this.lbL2LIgnoreStart.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbL2LIgnoreStart.Name = "lbL2LIgnoreStart";
            this.lbL2LIgnoreStart.Size = new System.Drawing.Size(57, 12);
            this.lbL2LIgnoreStart.TabIndex = 11;
            this.lbL2LIgnoreStart.Text = "IgnoreStart";
            // 
            // lbL2LDataDiffTh
            // 
            this.lbL2LDataDiffTh.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbL2LDataDiffTh.AutoSize = true;
            this.lbL2LDataDiffTh.Location = new System.Drawing.Point(2, 11);
            this.lbL2LDataDiffTh.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbL2LDataDiffTh.Name = "lbL2LDataDiffTh";
            this.lbL2LDataDiffTh.Size = new System.Drawing.Size(24, 12);
            this.lbL2LDataDiffTh.TabIndex = 10;
            this.lbL2LDataDiffTh.Text = "Diff";
            // 
            // lbL2LIgnoreEnd
            // 
            this.lbL2LIgnoreEnd.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbL2LIgnoreEnd.AutoSize = true;
            this.lbL2LIgnoreEnd.Location = new System.Drawing.Point(327, 11);
            this.lbL2LIgnoreEnd.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbL2LIgnoreEnd.Name = "lbL2LIgnoreEnd";
            this.lbL2LIgnoreEnd.Size = new System.Drawing.Size(55, 12);
            this.lbL2LIgnoreEnd.TabIndex = 11;
            this.lbL2LIgnoreEnd.Text = "IgnoreEnd";
            // 
            // lbSampleNum
            // 
            this.lbSampleNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbSampleNum.AutoSize = true;
            this.lbSampleNum.Location = new System.Drawing.Point(443, 11);
            this.lbSampleNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSampleNum.Name = "lbSampleNum";
            this.lbSampleNum.Size = new System.Drawing.Size(62, 12);
            this.lbSampleNum.TabIndex = 14;
            this.lbSampleNum.Text = "SampleNum";
            // 
            // cbL2LCompNbr
            // 
            this.cbL2LCompNbr.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbL2LCompNbr.AutoSize = true;
            this.cbL2LCompNbr.Checked = true;
            this.cbL2LCompNbr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbL2LCompNbr.Location = new System.Drawing.Point(87, 9);
            this.cbL2LCompNbr.Margin = new System.Windows.Forms.Padding(2);
            this.cbL2LCompNbr.Name = "cbL2LCompNbr";
            this.cbL2LCompNbr.Size = new System.Drawing.Size(98, 16);
            this.cbL2LCompNbr.TabIndex = 13;
            this.cbL2LCompNbr.TabStop = false;
            this.cbL2LCompNbr.Text = "NeighborCheck";
            this.cbL2LCompNbr.UseVisualStyleBackColor = true;
            // 
            // ntbL2LDataDiffTh
            // 
            this.ntbL2LDataDiffTh.MaxValue = 4095L;
            this.ntbL2LDataDiffTh.MinValue = 1L;
            this.ntbL2LDataDiffTh.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbL2LDataDiffTh.DisplayMode = Device.ValueBox.ValueBoxMode.Normal;
            this.ntbL2LDataDiffTh.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbL2LDataDiffTh.FormatString = "X4";
            this.ntbL2LDataDiffTh.HexOnly = true;
            this.ntbL2LDataDiffTh.InputMode = Device.ValueBox.ValueBoxMode.Unsigned;
            this.ntbL2LDataDiffTh.NumberOnly = true;
            this.ntbL2LDataDiffTh.Location = new System.Drawing.Point(30, 7);
            this.ntbL2LDataDiffTh.Margin = new System.Windows.Forms.Padding(2);
            this.ntbL2LDataDiffTh.Name = "ntbL2LDataDiffTh";
            this.ntbL2LDataDiffTh.Size = new System.Drawing.Size(33, 21);
            this.ntbL2LDataDiffTh.TabIndex = 12;
            this.ntbL2LDataDiffTh.TabStop = false;
            this.ntbL2LDataDiffTh.Tag = "XC";
            this.ntbL2LDataDiffTh.Text = "10";
            this.ntbL2LDataDiffTh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbL2LDataDiffTh.Value = 10L;
            // 
            // ntbL2LSampleNum
            // 
            this.ntbL2LSampleNum.MaxValue = 64L;
            this.ntbL2LSampleNum.MinValue = 1L;
            this.ntbL2LSampleNum.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbL2LSampleNum.DisplayMode = Device.ValueBox.ValueBoxMode.Normal;
            this.ntbL2LSampleNum.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbL2LSampleNum.FormatString = "X4";
            this.ntbL2LSampleNum.HexOnly = true;
            this.ntbL2LSampleNum.InputMode = Device.ValueBox.ValueBoxMode.Unsigned;
            this.ntbL2LSampleNum.NumberOnly = true;
            this.ntbL2LSampleNum.Location = new System.Drawing.Point(509, 7);
            this.ntbL2LSampleNum.Margin = new System.Windows.Forms.Padding(2);
            this.ntbL2LSampleNum.Name = "ntbL2LSampleNum";
            this.ntbL2LSampleNum.Size = new System.Drawing.Size(33, 21);
            this.ntbL2LSampleNum.TabIndex = 15;
            this.ntbL2LSampleNum.TabStop = false;
            this.ntbL2LSampleNum.Tag = "XC";
            this.ntbL2LSampleNum.Text = "4";
            this.ntbL2LSampleNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbL2LSampleNum.Value = 4L;
            // 
            // ntbL2LIgnoreEnd
            // 
            this.ntbL2LIgnoreEnd.MaxValue = 100L;
            this.ntbL2LIgnoreEnd.MinValue = 0L;
            this.ntbL2LIgnoreEnd.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ntbL2LIgnoreEnd.DisplayMode = Device.ValueBox.ValueBoxMode.Normal;
            this.ntbL2LIgnoreEnd.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbL2LIgnoreEnd.FormatString = "X4";
            this.ntbL2LIgnoreEnd.HexOnly = true;
            this.ntbL2LIgnoreEnd.InputMode = Device.ValueBox.ValueBoxMode.Unsigned;
            this.ntbL2LIgnoreEnd.NumberOnly = true;
            this.ntbL2LIgnoreEnd.Location = new System.Drawing.Point(386, 7);
            this.ntbL2LIgnoreEnd.Margin = new System.Windows.Forms.Padding(2);
            this.ntbL2LIgnoreEnd.Name = "ntbL2LIgnoreEnd";
            this.ntbL2LIgnoreEnd.Size = new System.Drawing.Size(33, 21);
            this.ntbL2LIgnoreEnd.TabIndex = 9;
            this.ntbL2LIgnoreEnd.TabStop = false;
            this.ntbL2LIgnoreEnd.Tag = "XC";
            this.ntbL2LIgnoreEnd.Text = "1";
            this.ntbL2LIgnoreEnd.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbL2LIgnoreEnd.Value = 1L;
            // 
            // UserControlL2L
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpL2LTst);
            this.Name = "UserControlL2L";
            this.Size = new System.Drawing.Size(581, 35);
            this.tlpL2LTst.ResumeLayout(false);
            this.tlpL2LTst.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// InitializeComponent creates these child controls. The four ValueBox fields take hex-only
        /// input and are formatted as X4.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tlpL2LTst;
        private Device.ValueBox ntbL2LIgnoreStart;
        private System.Windows.Forms.Label lbL2LIgnoreStart;
        private System.Windows.Forms.Label lbL2LDataDiffTh;
        private System.Windows.Forms.Label lbL2LIgnoreEnd;
        private System.Windows.Forms.Label lbSampleNum;
        private System.Windows.Forms.CheckBox cbL2LCompNbr;
        private Device.ValueBox ntbL2LDataDiffTh;
        private Device.ValueBox ntbL2LSampleNum;
        private Device.ValueBox ntbL2LIgnoreEnd;
    }
}
