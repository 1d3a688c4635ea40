/*
 * A WinForms control showing one row of settings: a captioned box, then labelled number fields for
 * a difference threshold, ignore-start, ignore-end and sample count, plus a neighbor checkbox.
 * Each setting is read and written through a Get/Set pair that passes the value straight to or
 * from its field, casting to int on read. Mode only changes the box's caption.
 */
using System;
using System.Windows.Forms;
using Firmware;
using System.ComponentModel;
using System.Drawing;

namespace Configuration
{
    public class L2LTestControl : UserControl
    {
        private IContainer components;
        private TableLayoutPanel tlpL2LTst;
        private Indicator ntbL2LIgnoreStart;
        private Label lbL2LIgnoreStart;
        private Label lbL2LDataDiffTh;
        private Label lbL2LIgnoreEnd;
        private Label lbSampleNum;
        private CheckBox cbL2LCompNbr;
        private Indicator ntbL2LDataDiffTh;
        private Indicator ntbL2LSampleNum;
        private Indicator ntbL2LIgnoreEnd;
        private CaptionedTextBox uctisImgL2LChk;
        private  TableLayoutPanel tableLayoutPanel1;
        public L2LTestControl()
        {
            InitializeComponent();
        }

        private string mode = "CS";

        [CategoryAttribute("CD/CSUI")]
        [DescriptionAttribute("UI test\r\ndefault：CS")]
        public string Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                // The comparison is exact and case-sensitive, so "cd" or any other value shows the
                // CS caption.
                if (mode == "CD")
                {
                    uctisImgL2LChk.SetCaption("CD L2L Test");
                }
                else
                {
                    uctisImgL2LChk.SetCaption("CS L2L Test");
                }
                Invalidate();
            }
        }

        public bool GetNeighborCheck()
        {
            return cbL2LCompNbr.Checked;
        }

        public void SetNeighborCheck(bool u)
        {
            cbL2LCompNbr.Checked = u;
        }

        public int GetDataDiffThreshold()
        {
            return (int) ntbL2LDataDiffTh.GetValue();
        }

        /// <summary>
        /// Ranges come from InitializeComponent, with range checking switched on: 1–4095 here,
        /// 0–100 for both ignore fields, 1–64 for the sample count.
        /// </summary>
        public void SetDataDiffThreshold(int u)
        {
            ntbL2LDataDiffTh.SetValue(u);
        }

        public int GetIgnoreStart()
        {
            return (int) ntbL2LIgnoreStart.GetValue();
        }

        public void SetIgnoreStart(int u)
        {
            ntbL2LIgnoreStart.SetValue(u);
        }

        public int GetIgnoreEnd()
        {
            return (int) ntbL2LIgnoreEnd.GetValue();
        }

        public void SetIgnoreEnd(int u)
        {
            ntbL2LIgnoreEnd.SetValue(u);
        }

        public int GetSampleNum()
        {
            return (int) ntbL2LSampleNum.GetValue();
        }

        public void SetSampleNum(int u)
        {
            ntbL2LSampleNum.SetValue(u);
        }

        public bool GetL2LTestState()
        {
            return uctisImgL2LChk.GetChecked();
        }

        public void SetL2LTestState(bool u)
        {
            uctisImgL2LChk.SetChecked(u);
        }

        /// <summary>
        /// Returns the live child control, so changes made through it show in this control.
        /// </summary>
        public CaptionedTextBox GetL2LImageBox()
        {
            return uctisImgL2LChk;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended on both tables and the control while children are added, then
        /// resumed once at the end. Defaults are threshold 10, ignore start and end 1, sample count
        /// 4, neighbor check on and test state off.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpL2LTst=new System.Windows.Forms.TableLayoutPanel();
            this.lbSampleNum=new System.Windows.Forms.Label();
            this.ntbL2LSampleNum=new Firmware.Indicator();
            this.ntbL2LIgnoreEnd=new Firmware.Indicator();
            this.lbL2LIgnoreEnd=new System.Windows.Forms.Label();
            this.ntbL2LIgnoreStart=new Firmware.Indicator();
            this.lbL2LIgnoreStart=new System.Windows.Forms.Label();
            this.cbL2LCompNbr=new System.Windows.Forms.CheckBox();
            this.ntbL2LDataDiffTh=new Firmware.Indicator();
            this.lbL2LDataDiffTh=new System.Windows.Forms.Label();
            this.uctisImgL2LChk=new Configuration.CaptionedTextBox();
            this.tableLayoutPanel1=new System.Windows.Forms.TableLayoutPanel();
            this.tlpL2LTst.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlpL2LTst
            // 
            this.tlpL2LTst.AutoSize=true;
            this.tlpL2LTst.BackColor=System.Drawing.Color.Transparent;
            this.tlpL2LTst.ColumnCount=9;
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tlpL2LTst.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpL2LTst.Controls.Add(this.lbSampleNum, 7, 0);
            this.tlpL2LTst.Controls.Add(this.ntbL2LSampleNum, 8, 0);
            this.tlpL2LTst.Controls.Add(this.ntbL2LIgnoreEnd, 6, 0);
            this.tlpL2LTst.Controls.Add(this.lbL2LIgnoreEnd, 5, 0);
            this.tlpL2LTst.Controls.Add(this.ntbL2LIgnoreStart, 4, 0);
            this.tlpL2LTst.Controls.Add(this.lbL2LIgnoreStart, 3, 0);
            this.tlpL2LTst.Controls.Add(this.cbL2LCompNbr, 2, 0);
            this.tlpL2LTst.Controls.Add(this.ntbL2LDataDiffTh, 1, 0);
            this.tlpL2LTst.Controls.Add(this.lbL2LDataDiffTh, 0, 0);
            this.tlpL2LTst.Dock=System.Windows.Forms.DockStyle.Fill;
            this.tlpL2LTst.Location=new System.Drawing.Point(120, 0);
            this.tlpL2LTst.Margin=new System.Windows.Forms.Padding(0);
            this.tlpL2LTst.Name="tlpL2LTst";
            this.tlpL2LTst.RowCount=1;
            this.tlpL2LTst.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpL2LTst.Size=new System.Drawing.Size(472, 35);
            this.tlpL2LTst.TabIndex=57;
            // 
            // lbSampleNum
            // 
            this.lbSampleNum.AutoSize=true;
            this.lbSampleNum.Dock=System.Windows.Forms.DockStyle.Fill;
            this.lbSampleNum.Location=new System.Drawing.Point(369, 0);
            this.lbSampleNum.Margin=new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSampleNum.Name="lbSampleNum";
            this.lbSampleNum.Size=new System.Drawing.Size(62, 35);
            this.lbSampleNum.TabIndex=14;
            this.lbSampleNum.Text="SampleNum";
            this.lbSampleNum.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ntbL2LSampleNum
            // 
            this.ntbL2LSampleNum.Maximum=64L;
            this.ntbL2LSampleNum.Minimum=1L;
            this.ntbL2LSampleNum.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbL2LSampleNum.Dock=System.Windows.Forms.DockStyle.Left;
            this.ntbL2LSampleNum.Font=new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbL2LSampleNum.SetFormat("X4");
            this.ntbL2LSampleNum.SetRangeCheck(true);
            this.ntbL2LSampleNum.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbL2LSampleNum.SetAutoFormat(true);
            this.ntbL2LSampleNum.Location=new System.Drawing.Point(436, 6);
            this.ntbL2LSampleNum.Margin=new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.ntbL2LSampleNum.Name="ntbL2LSampleNum";
            this.ntbL2LSampleNum.Size=new System.Drawing.Size(33, 21);
            this.ntbL2LSampleNum.TabIndex=15;
            this.ntbL2LSampleNum.TabStop=false;
            this.ntbL2LSampleNum.Tag="XC";
            this.ntbL2LSampleNum.Text="4";
            this.ntbL2LSampleNum.TextAlign=System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbL2LSampleNum.SetValue(4L);
            // 
            // ntbL2LIgnoreEnd
            // 
            this.ntbL2LIgnoreEnd.Maximum=100L;
            this.ntbL2LIgnoreEnd.Minimum=0L;
            this.ntbL2LIgnoreEnd.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbL2LIgnoreEnd.Dock=System.Windows.Forms.DockStyle.Fill;
            this.ntbL2LIgnoreEnd.Font=new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbL2LIgnoreEnd.SetFormat("X4");
            this.ntbL2LIgnoreEnd.SetRangeCheck(true);
            this.ntbL2LIgnoreEnd.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbL2LIgnoreEnd.SetAutoFormat(true);
            this.ntbL2LIgnoreEnd.Location=new System.Drawing.Point(331, 6);
            this.ntbL2LIgnoreEnd.Margin=new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.ntbL2LIgnoreEnd.Name="ntbL2LIgnoreEnd";
            this.ntbL2LIgnoreEnd.Size=new System.Drawing.Size(33, 21);
            this.ntbL2LIgnoreEnd.TabIndex=9;
            this.ntbL2LIgnoreEnd.TabStop=false;
            this.ntbL2LIgnoreEnd.Tag="XC";
            this.ntbL2LIgnoreEnd.Text="1";
            this.ntbL2LIgnoreEnd.TextAlign=System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbL2LIgnoreEnd.SetValue(1L);
            // 
            // lbL2LIgnoreEnd
            // 
            this.lbL2LIgnoreEnd.AutoSize=true;
            this.lbL2LIgnoreEnd.Dock=System.Windows.Forms.DockStyle.Fill;
            this.lbL2LIgnoreEnd.Location=new System.Drawing.Point(271, 0);
            this.lbL2LIgnoreEnd.Margin=new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbL2LIgnoreEnd.Name="lbL2LIgnoreEnd";
            this.lbL2LIgnoreEnd.Size=new System.Drawing.Size(55, 35);
            this.lbL2LIgnoreEnd.TabIndex=11;
            this.lbL2LIgnoreEnd.Text="IgnoreEnd";
            this.lbL2LIgnoreEnd.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ntbL2LIgnoreStart
            // 
            this.ntbL2LIgnoreStart.Maximum=100L;
            this.ntbL2LIgnoreStart.Minimum=0L;
            this.ntbL2LIgnoreStart.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbL2LIgnoreStart.Dock=System.Windows.Forms.DockStyle.Fill;
            this.ntbL2LIgnoreStart.Font=new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbL2LIgnoreStart.SetFormat("X4");
            this.ntbL2LIgnoreStart.SetRangeCheck(true);
            this.ntbL2LIgnoreStart.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbL2LIgnoreStart.SetAutoFormat(true);
            this.ntbL2LIgnoreStart.Location=new System.Drawing.Point(233, 6);
            this.ntbL2LIgnoreStart.Margin=new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.ntbL2LIgnoreStart.Name="ntbL2LIgnoreStart";
            this.ntbL2LIgnoreStart.Size=new System.Drawing.Size(33, 21);
            this.ntbL2LIgnoreStart.TabIndex=9;
            this.ntbL2LIgnoreStart.TabStop=false;
            this.ntbL2LIgnoreStart.Tag="XC";
            this.ntbL2LIgnoreStart.Text="1";
            this.ntbL2LIgnoreStart.TextAlign=System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbL2LIgnoreStart.SetValue(1L);
            // 
            // lbL2LIgnoreStart
            // 
            this.lbL2LIgnoreStart.AutoSize=true;
            this.lbL2LIgnoreStart.Dock=System.Windows.Forms.DockStyle.Fill;
            this.lbL2LIgnoreStart.Location=new System.Drawing.Point(171, 0);
            this.lbL2LIgnoreStart.Margin=new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbL2LIgnoreStart.Name="lbL2LIgnoreStart";
            this.lbL2LIgnoreStart.Size=new System.Drawing.Size(57, 35);
            this.lbL2LIgnoreStart.TabIndex=11;
            this.lbL2LIgnoreStart.Text="IgnoreStart";
            this.lbL2LIgnoreStart.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbL2LCompNbr
            // 
            this.cbL2LCompNbr.AutoSize=true;
            this.cbL2LCompNbr.Checked=true;
            this.cbL2LCompNbr.CheckState=System.Windows.Forms.CheckState.Checked;
            this.cbL2LCompNbr.Dock=System.Windows.Forms.DockStyle.Fill;
            this.cbL2LCompNbr.Location=new System.Drawing.Point(69, 2);
            this.cbL2LCompNbr.Margin=new System.Windows.Forms.Padding(2);
            this.cbL2LCompNbr.Name="cbL2LCompNbr";
            this.cbL2LCompNbr.Size=new System.Drawing.Size(98, 31);
            this.cbL2LCompNbr.TabIndex=13;
            this.cbL2LCompNbr.TabStop=false;
            this.cbL2LCompNbr.Text="NeighborCheck";
            this.cbL2LCompNbr.UseVisualStyleBackColor=true;
            // 
            // ntbL2LDataDiffTh
            // 
            this.ntbL2LDataDiffTh.Maximum=4095L;
            this.ntbL2LDataDiffTh.Minimum=1L;
            this.ntbL2LDataDiffTh.SetInputStyle(Firmware.Indicator.NumberStyle.Decimal);
            this.ntbL2LDataDiffTh.Dock=System.Windows.Forms.DockStyle.Fill;
            this.ntbL2LDataDiffTh.Font=new System.Drawing.Font("Tahoma", 8.25F);
            this.ntbL2LDataDiffTh.SetFormat("X4");
            this.ntbL2LDataDiffTh.SetRangeCheck(true);
            this.ntbL2LDataDiffTh.SetDisplayStyle(Firmware.Indicator.NumberStyle.Hexadecimal);
            this.ntbL2LDataDiffTh.SetAutoFormat(true);
            this.ntbL2LDataDiffTh.Location=new System.Drawing.Point(31, 6);
            this.ntbL2LDataDiffTh.Margin=new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.ntbL2LDataDiffTh.Name="ntbL2LDataDiffTh";
            this.ntbL2LDataDiffTh.Size=new System.Drawing.Size(33, 21);
            this.ntbL2LDataDiffTh.TabIndex=12;
            this.ntbL2LDataDiffTh.TabStop=false;
            this.ntbL2LDataDiffTh.Tag="XC";
            this.ntbL2LDataDiffTh.Text="10";
            this.ntbL2LDataDiffTh.TextAlign=System.Windows.Forms.HorizontalAlignment.Center;
            this.ntbL2LDataDiffTh.SetValue(10L);
            // 
            // lbL2LDataDiffTh
            // 
            this.lbL2LDataDiffTh.AutoSize=true;
            this.lbL2LDataDiffTh.Dock=System.Windows.Forms.DockStyle.Fill;
            this.lbL2LDataDiffTh.Location=new System.Drawing.Point(2, 0);
            this.lbL2LDataDiffTh.Margin=new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbL2LDataDiffTh.Name="lbL2LDataDiffTh";
            this.lbL2LDataDiffTh.Size=new System.Drawing.Size(24, 35);
            this.lbL2LDataDiffTh.TabIndex=10;
            this.lbL2LDataDiffTh.Text="Diff";
            this.lbL2LDataDiffTh.TextAlign=System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uctisImgL2LChk
            // 
            this.uctisImgL2LChk.BackColor=System.Drawing.SystemColors.Control;
            this.uctisImgL2LChk.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;
            this.uctisImgL2LChk.SetChecked(false);
            this.uctisImgL2LChk.Dock=System.Windows.Forms.DockStyle.Fill;
            this.uctisImgL2LChk.Font=new System.Drawing.Font("Tahoma", 8.25F);
            this.uctisImgL2LChk.SetCaption("L2L Test");
            this.uctisImgL2LChk.Location=new System.Drawing.Point(0, 0);
            this.uctisImgL2LChk.Margin=new System.Windows.Forms.Padding(0);
            this.uctisImgL2LChk.Name="uctisImgL2LChk";
            this.uctisImgL2LChk.SetReadOnly(false);
            this.uctisImgL2LChk.Size=new System.Drawing.Size(120, 35);
            this.uctisImgL2LChk.SetLogMode(Configuration.LogMode.Normal);
            this.uctisImgL2LChk.TabIndex=16;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize=true;
            this.tableLayoutPanel1.ColumnCount=2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.Controls.Add(this.uctisImgL2LChk, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tlpL2LTst, 1, 0);
            this.tableLayoutPanel1.Dock=System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location=new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin=new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name="tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount=1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size=new System.Drawing.Size(592, 35);
            this.tableLayoutPanel1.TabIndex=58;
            // 
            // UserControlL2L
            // 
            this.AutoScaleDimensions=new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin=new System.Windows.Forms.Padding(0);
            this.Name="UserControlL2L";
            this.Size=new System.Drawing.Size(592, 35);
            this.tlpL2LTst.ResumeLayout(false);
            this.tlpL2LTst.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
