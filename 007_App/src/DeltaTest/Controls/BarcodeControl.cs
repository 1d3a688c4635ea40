/*
 * Puts a captioned toggle box labelled Barcode next to a character-count indicator and a "Fixed
 * Char Length" check box, all in one 600-pixel-wide strip. Plain get/set pairs let callers read or
 * load these settings without touching the child controls.
 */
namespace DeltaTest.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Configuration;
    using Firmware;

    public class BarcodeControl : UserControl
    {
        private IContainer components = null;
        private CaptionedTextBox uctisBarcode;
        private TableLayoutPanel tlpBarcodeData;
        private Label barcodeCharNumLabel;
        private Indicator ntbInputChars;
        private CheckBox cbCharLength;
        private TableLayoutPanel tableLayoutPanel1;

        public BarcodeControl()
        {
            this.InitializeComponent();
        }

        public bool GetFixedCharLength() => 
            this.cbCharLength.Checked;

        public void SetFixedCharLength(bool value)
        {
            this.cbCharLength.Checked = value;
        }

        /// <summary>
        /// Casts the indicator's numeric value to int. InitializeComponent sets this indicator's
        /// range to 4 through 72 (0x48) and its starting value to 12.
        /// </summary>
        public int GetInputCharCount() => 
            ((int) this.ntbInputChars.getNumeric());

        public void SetInputCharCount(int value)
        {
            this.ntbInputChars.setNumeric(value);
        }

        public bool GetBarcodeEnabled() => 
            this.uctisBarcode.getChecked();

        public void SetBarcodeEnabled(bool value)
        {
            this.uctisBarcode.setChecked(value);
        }

        /// <summary>
        /// Returns the inner box itself, so callers can reach its members that are not wrapped
        /// here.
        /// </summary>
        public CaptionedTextBox GetBarcodeBox() => 
            this.uctisBarcode;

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
            this.tlpBarcodeData = new TableLayoutPanel();
            this.barcodeCharNumLabel = new Label();
            this.ntbInputChars = new Indicator();
            this.cbCharLength = new CheckBox();
            this.uctisBarcode = new CaptionedTextBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tlpBarcodeData.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.tlpBarcodeData.AutoSize = true;
            this.tlpBarcodeData.ColumnCount = 4;
            this.tlpBarcodeData.ColumnStyles.Add(new ColumnStyle());
            this.tlpBarcodeData.ColumnStyles.Add(new ColumnStyle());
            this.tlpBarcodeData.ColumnStyles.Add(new ColumnStyle());
            this.tlpBarcodeData.ColumnStyles.Add(new ColumnStyle());
            this.tlpBarcodeData.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
            this.tlpBarcodeData.Controls.Add(this.barcodeCharNumLabel, 0, 0);
            this.tlpBarcodeData.Controls.Add(this.ntbInputChars, 1, 0);
            this.tlpBarcodeData.Controls.Add(this.cbCharLength, 2, 0);
            this.tlpBarcodeData.Dock = DockStyle.Fill;
            this.tlpBarcodeData.Location = new System.Drawing.Point(120, 0);
            this.tlpBarcodeData.Margin = new Padding(0);
            this.tlpBarcodeData.Name = "tlpBarcodeData";
            this.tlpBarcodeData.RowCount = 1;
            this.tlpBarcodeData.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tlpBarcodeData.Size = new Size(480, 0x23);
            this.tlpBarcodeData.TabIndex = 50;
            this.barcodeCharNumLabel.AutoSize = true;
            this.barcodeCharNumLabel.Dock = DockStyle.Fill;
            this.barcodeCharNumLabel.Location = new System.Drawing.Point(3, 0);
            this.barcodeCharNumLabel.Name = "lbInputChars";
            this.barcodeCharNumLabel.Size = new Size(0x33, 0x23);
            this.barcodeCharNumLabel.TabIndex = 0x16;
            this.barcodeCharNumLabel.Tag = "XC";
            this.barcodeCharNumLabel.Text = "CharNum";
            this.barcodeCharNumLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.ntbInputChars.C_MAX_VALUE = 0x48L;
            this.ntbInputChars.C_MIN_VALUE = 4L;
            this.ntbInputChars.setDefaultFormat(Indicator.NumberFormat.Hex);
            this.ntbInputChars.Dock = DockStyle.Fill;
            this.ntbInputChars.Font = new Font("Tahoma", 8.25f);
            this.ntbInputChars.setFormatString("X4");
            this.ntbInputChars.setAutoFormatEnabled(true);
            this.ntbInputChars.setDisplayFormat(Indicator.NumberFormat.Decimal);
            this.ntbInputChars.setLimitEnabled(true);
            this.ntbInputChars.Location = new System.Drawing.Point(60, 7);
            this.ntbInputChars.Margin = new Padding(3, 7, 3, 3);
            this.ntbInputChars.Name = "ntbInputChars";
            this.ntbInputChars.Size = new Size(0x23, 0x15);
            this.ntbInputChars.TabIndex = 14;
            this.ntbInputChars.TabStop = false;
            this.ntbInputChars.Text = "12";
            this.ntbInputChars.TextAlign = HorizontalAlignment.Center;
            this.ntbInputChars.setNumeric(12L);
            this.cbCharLength.AutoSize = true;
            this.cbCharLength.Dock = DockStyle.Fill;
            this.cbCharLength.Location = new System.Drawing.Point(0x65, 3);
            this.cbCharLength.Name = "cbCharLength";
            this.cbCharLength.Size = new Size(0x70, 0x1d);
            this.cbCharLength.TabIndex = 0x17;
            this.cbCharLength.TabStop = false;
            this.cbCharLength.Text = "Fixed Char Length";
            this.cbCharLength.UseVisualStyleBackColor = true;
            this.uctisBarcode.BackColor = SystemColors.Control;
            this.uctisBarcode.BorderStyle = BorderStyle.FixedSingle;
            this.uctisBarcode.setChecked(false);
            this.uctisBarcode.Dock = DockStyle.Fill;
            this.uctisBarcode.Font = new Font("Tahoma", 8.25f);
            this.uctisBarcode.setLabelText("Barcode");
            this.uctisBarcode.Location = new System.Drawing.Point(0, 0);
            this.uctisBarcode.Margin = new Padding(0);
            this.uctisBarcode.Name = "uctisBarcode";
            this.uctisBarcode.setReadOnly(false);
            this.uctisBarcode.Size = new Size(120, 0x23);
            this.uctisBarcode.setLogMode(LogMode.None);
            this.uctisBarcode.TabIndex = 0x18;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.uctisBarcode, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tlpBarcodeData, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(600, 0x23);
            this.tableLayoutPanel1.TabIndex = 0x33;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.tableLayoutPanel1);
            base.Name = "UserControlBarcode";
            base.Size = new Size(600, 0x23);
            this.tlpBarcodeData.ResumeLayout(false);
            this.tlpBarcodeData.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
