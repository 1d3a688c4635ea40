/*
 * Groups a captioned Dump Image Data toggle with a dump-frame count indicator and check boxes for
 * raw, delta and reference images, plus a merge-files box. Every one of these except the merge box
 * has a get/set pair. Raw Image and Merge Files start checked. Merge Files is disabled and has no
 * accessor, and nothing in this class changes it afterwards.
 */
namespace DeltaTest.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Configuration;
    using Firmware;

    public class DumpImageControl : UserControl
    {
        private IContainer components = null;
        private TableLayoutPanel tlpDmpImgData;
        private Indicator ntbDmpFrames;
        private CheckBox cbDeltaImg;
        private Label lbNumImgToDmp;
        private CheckBox cbRawImg;
        private CheckBox cbDmpImgFileMerge;
        private CaptionedTextBox uctisDmpImgData;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox cbReferenceImg;

        public DumpImageControl()
        {
            this.InitializeComponent();
        }

        public bool GetDeltaImage() => 
            this.cbDeltaImg.Checked;

        public void SetDeltaImage(bool value)
        {
            this.cbDeltaImg.Checked = value;
        }

        public bool GetRawImage() => 
            this.cbRawImg.Checked;

        public void SetRawImage(bool value)
        {
            this.cbRawImg.Checked = value;
        }

        public bool GetReferenceImage() => 
            this.cbReferenceImg.Checked;

        public void SetReferenceImage(bool value)
        {
            this.cbReferenceImg.Checked = value;
        }

        /// <summary>
        /// Casts the indicator's value to int. The indicator is set up with a range of 1 to
        /// 0x7fffffff (int.MaxValue) and starts at 1, so any value in that range fits in an int.
        /// </summary>
        public int GetDumpFrames() => 
            ((int) this.ntbDmpFrames.getNumeric());

        public void SetDumpFrames(int value)
        {
            this.ntbDmpFrames.setNumeric(value);
        }

        public bool GetDumpImageEnabled() => 
            this.uctisDmpImgData.getChecked();

        public void SetDumpImageEnabled(bool value)
        {
            this.uctisDmpImgData.setChecked(value);
        }

        /// <summary>
        /// Hands callers the inner toggle box directly, for members not wrapped by this control.
        /// </summary>
        public CaptionedTextBox GetDumpImageBoxControl() => 
            this.uctisDmpImgData;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tlpDmpImgData = new TableLayoutPanel();
            this.ntbDmpFrames = new Indicator();
            this.cbDeltaImg = new CheckBox();
            this.lbNumImgToDmp = new Label();
            this.cbRawImg = new CheckBox();
            this.cbDmpImgFileMerge = new CheckBox();
            this.cbReferenceImg = new CheckBox();
            this.uctisDmpImgData = new CaptionedTextBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tlpDmpImgData.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.tlpDmpImgData.AutoSize = true;
            this.tlpDmpImgData.ColumnCount = 6;
            this.tlpDmpImgData.ColumnStyles.Add(new ColumnStyle());
            this.tlpDmpImgData.ColumnStyles.Add(new ColumnStyle());
            this.tlpDmpImgData.ColumnStyles.Add(new ColumnStyle());
            this.tlpDmpImgData.ColumnStyles.Add(new ColumnStyle());
            this.tlpDmpImgData.ColumnStyles.Add(new ColumnStyle());
            this.tlpDmpImgData.ColumnStyles.Add(new ColumnStyle());
            this.tlpDmpImgData.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
            this.tlpDmpImgData.Controls.Add(this.ntbDmpFrames, 1, 0);
            this.tlpDmpImgData.Controls.Add(this.cbDeltaImg, 3, 0);
            this.tlpDmpImgData.Controls.Add(this.lbNumImgToDmp, 0, 0);
            this.tlpDmpImgData.Controls.Add(this.cbRawImg, 2, 0);
            this.tlpDmpImgData.Controls.Add(this.cbDmpImgFileMerge, 5, 0);
            this.tlpDmpImgData.Controls.Add(this.cbReferenceImg, 4, 0);
            this.tlpDmpImgData.Dock = DockStyle.Fill;
            this.tlpDmpImgData.Location = new System.Drawing.Point(120, 0);
            this.tlpDmpImgData.Margin = new Padding(0);
            this.tlpDmpImgData.Name = "tlpDmpImgData";
            this.tlpDmpImgData.RowCount = 1;
            this.tlpDmpImgData.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tlpDmpImgData.Size = new Size(520, 0x23);
            this.tlpDmpImgData.TabIndex = 50;
            this.ntbDmpFrames.C_MAX_VALUE = 0x7fffffffL;
            this.ntbDmpFrames.C_MIN_VALUE = 1L;
            this.ntbDmpFrames.setDefaultFormat(Indicator.NumberFormat.Hex);
            this.ntbDmpFrames.Dock = DockStyle.Fill;
            this.ntbDmpFrames.Font = new Font("Tahoma", 8.25f);
            this.ntbDmpFrames.setFormatString("X4");
            this.ntbDmpFrames.setAutoFormatEnabled(true);
            this.ntbDmpFrames.setDisplayFormat(Indicator.NumberFormat.Decimal);
            this.ntbDmpFrames.setLimitEnabled(true);
            this.ntbDmpFrames.Location = new System.Drawing.Point(0x4f, 6);
            this.ntbDmpFrames.Margin = new Padding(3, 6, 3, 3);
            this.ntbDmpFrames.Name = "ntbDmpFrames";
            this.ntbDmpFrames.Size = new Size(0x26, 0x15);
            this.ntbDmpFrames.TabIndex = 14;
            this.ntbDmpFrames.TabStop = false;
            this.ntbDmpFrames.Text = "1";
            this.ntbDmpFrames.TextAlign = HorizontalAlignment.Center;
            this.ntbDmpFrames.setNumeric(1L);
            this.cbDeltaImg.AutoSize = true;
            this.cbDeltaImg.Dock = DockStyle.Fill;
            this.cbDeltaImg.Location = new System.Drawing.Point(0xd8, 3);
            this.cbDeltaImg.Margin = new Padding(3, 3, 13, 3);
            this.cbDeltaImg.Name = "cbDeltaImg";
            this.cbDeltaImg.Size = new Size(80, 0x1d);
            this.cbDeltaImg.TabIndex = 0x17;
            this.cbDeltaImg.TabStop = false;
            this.cbDeltaImg.Text = "Delta Image";
            this.cbDeltaImg.TextAlign = ContentAlignment.MiddleCenter;
            this.cbDeltaImg.UseVisualStyleBackColor = true;
            this.lbNumImgToDmp.AutoSize = true;
            this.lbNumImgToDmp.Dock = DockStyle.Fill;
            this.lbNumImgToDmp.Location = new System.Drawing.Point(3, 0);
            this.lbNumImgToDmp.Name = "lbNumImgToDmp";
            this.lbNumImgToDmp.Size = new Size(70, 0x23);
            this.lbNumImgToDmp.TabIndex = 0x16;
            this.lbNumImgToDmp.Tag = "XC";
            this.lbNumImgToDmp.Text = "Dump Frames";
            this.lbNumImgToDmp.TextAlign = ContentAlignment.MiddleCenter;
            this.cbRawImg.AutoSize = true;
            this.cbRawImg.Checked = true;
            this.cbRawImg.CheckState = CheckState.Checked;
            this.cbRawImg.Dock = DockStyle.Fill;
            this.cbRawImg.Location = new System.Drawing.Point(0x7b, 3);
            this.cbRawImg.Margin = new Padding(3, 3, 13, 3);
            this.cbRawImg.Name = "cbRawImg";
            this.cbRawImg.Size = new Size(0x4d, 0x1d);
            this.cbRawImg.TabIndex = 0x16;
            this.cbRawImg.TabStop = false;
            this.cbRawImg.Text = "Raw Image";
            this.cbRawImg.TextAlign = ContentAlignment.MiddleCenter;
            this.cbRawImg.UseVisualStyleBackColor = true;
            this.cbDmpImgFileMerge.AutoSize = true;
            this.cbDmpImgFileMerge.Checked = true;
            this.cbDmpImgFileMerge.CheckState = CheckState.Checked;
            this.cbDmpImgFileMerge.Dock = DockStyle.Left;
            this.cbDmpImgFileMerge.Enabled = false;
            this.cbDmpImgFileMerge.Location = new System.Drawing.Point(0x1af, 3);
            this.cbDmpImgFileMerge.Name = "cbDmpImgFileMerge";
            this.cbDmpImgFileMerge.Size = new Size(0x4e, 0x1d);
            this.cbDmpImgFileMerge.TabIndex = 0x18;
            this.cbDmpImgFileMerge.TabStop = false;
            this.cbDmpImgFileMerge.Text = "Merge Files";
            this.cbDmpImgFileMerge.TextAlign = ContentAlignment.MiddleCenter;
            this.cbDmpImgFileMerge.UseVisualStyleBackColor = true;
            this.cbReferenceImg.AutoSize = true;
            this.cbReferenceImg.Dock = DockStyle.Fill;
            this.cbReferenceImg.Location = new System.Drawing.Point(0x138, 3);
            this.cbReferenceImg.Margin = new Padding(3, 3, 13, 3);
            this.cbReferenceImg.Name = "cbReferenceImg";
            this.cbReferenceImg.Size = new Size(0x67, 0x1d);
            this.cbReferenceImg.TabIndex = 0x18;
            this.cbReferenceImg.TabStop = false;
            this.cbReferenceImg.Text = "Reference Image";
            this.cbReferenceImg.TextAlign = ContentAlignment.MiddleCenter;
            this.cbReferenceImg.UseVisualStyleBackColor = true;
            this.uctisDmpImgData.BackColor = SystemColors.Control;
            this.uctisDmpImgData.BorderStyle = BorderStyle.FixedSingle;
            this.uctisDmpImgData.setChecked(false);
            this.uctisDmpImgData.Dock = DockStyle.Fill;
            this.uctisDmpImgData.Font = new Font("Tahoma", 8.25f);
            this.uctisDmpImgData.setLabelText("Dump Image Data");
            this.uctisDmpImgData.Location = new System.Drawing.Point(0, 0);
            this.uctisDmpImgData.Margin = new Padding(0);
            this.uctisDmpImgData.Name = "uctisDmpImgData";
            this.uctisDmpImgData.setReadOnly(false);
            this.uctisDmpImgData.Size = new Size(120, 0x23);
            this.uctisDmpImgData.setLogMode(LogMode.None);
            this.uctisDmpImgData.TabIndex = 0x19;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.uctisDmpImgData, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tlpDmpImgData, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(640, 0x23);
            this.tableLayoutPanel1.TabIndex = 0x33;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.tableLayoutPanel1);
            base.Name = "UserControlDumpImage";
            base.Size = new Size(640, 0x23);
            this.tlpDmpImgData.ResumeLayout(false);
            this.tlpDmpImgData.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
