/*
 * Builds a strip with a captioned Short Test toggle, two threshold indicators and a charge-time
 * combo box, and offers get/set pairs over them. The combo box is bound to an in-memory table of
 * five options. The table's Value column holds the codes "0" to "4", and the charge-time getter
 * and setter work on those codes rather than on the display text.
 */
namespace DeltaTest.Controls
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Configuration;
    using Firmware;

    public class ChargeTimeShortTestControl : UserControl
    {
        private IContainer components = null;
        /// <summary>
        /// Data source for the charge-time combo box. The constructor fills it with a display
        /// column and a value column.
        /// </summary>
        private DataTable chargeTimeDt = new DataTable();
        private ComboBox comboBoxChargeTime;
        private Label labelChargeTime;
        private Indicator ntbCSTHOLD;
        private Label labelCsTh;
        private Indicator ntbCDTHOLD;
        private Label labelCdTh;
        private TableLayoutPanel tlpCdCsShortMap;
        private CaptionedTextBox uctisShortTst;
        private TableLayoutPanel tableLayoutPanel1;

        public ChargeTimeShortTestControl()
        {
            // Must run first, because comboBoxChargeTime is only created inside
            // InitializeComponent.
            this.InitializeComponent();
            this.chargeTimeDt.Columns.Add("Display Name");
            this.chargeTimeDt.Columns.Add("Value");
            this.chargeTimeDt.Rows.Add(new object[] { "[0]0.1ms", "0" });
            this.chargeTimeDt.Rows.Add(new object[] { "[1]0.2ms", "1" });
            this.chargeTimeDt.Rows.Add(new object[] { "[2]0.5ms", "2" });
            this.chargeTimeDt.Rows.Add(new object[] { "[3]1.2ms", "3" });
            this.chargeTimeDt.Rows.Add(new object[] { "[4]2.5ms", "4" });
            this.comboBoxChargeTime.DataSource = this.chargeTimeDt;
            this.comboBoxChargeTime.DisplayMember = "Display Name";
            this.comboBoxChargeTime.ValueMember = "Value";
            // Selects the first row, code "0", so SelectedValue already holds a code before any
            // caller reads it.
            this.comboBoxChargeTime.SelectedIndex = 0;
        }

        public int GetCdThreshold() => 
            ((int) this.ntbCDTHOLD.getNumeric());

        public void SetCdThreshold(int value)
        {
            this.ntbCDTHOLD.setNumeric(value);
        }

        public int GetCsThreshold() => 
            ((int) this.ntbCSTHOLD.getNumeric());

        public void SetCsThreshold(int value)
        {
            this.ntbCSTHOLD.setNumeric(value);
        }

        public string GetChargeTimeValue() => 
            this.comboBoxChargeTime.SelectedValue.ToString();

        public void SetChargeTimeValue(string value)
        {
            try
            {
                // Any code outside "0" to "4", null included, is replaced with "0". For example,
                // "7" selects "[0]0.1ms". If the assignment throws, the catch falls back to the
                // first row.
                if ((((value != "0") && (value != "1")) && ((value != "2") && (value != "3"))) && (value != "4"))
                {
                    value = "0";
                    this.comboBoxChargeTime.SelectedValue = value;
                }
                else
                {
                    this.comboBoxChargeTime.SelectedValue = value;
                }
            }
            catch
            {
                this.comboBoxChargeTime.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns the DisplayMember property, which is the column name "Display Name", not the
        /// text of the selected item.
        /// </summary>
        public string GetChargeTimeDisplayMember() => 
            this.comboBoxChargeTime.DisplayMember;

        public bool GetShortTestEnabled() => 
            this.uctisShortTst.getChecked();

        public void SetShortTestEnabled(bool value)
        {
            this.uctisShortTst.setChecked(value);
        }

        public CaptionedTextBox GetShortTestControl() => 
            this.uctisShortTst;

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
            this.tlpCdCsShortMap = new TableLayoutPanel();
            this.labelCsTh = new Label();
            this.comboBoxChargeTime = new ComboBox();
            this.labelChargeTime = new Label();
            this.ntbCSTHOLD = new Indicator();
            this.ntbCDTHOLD = new Indicator();
            this.labelCdTh = new Label();
            this.uctisShortTst = new CaptionedTextBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tlpCdCsShortMap.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.tlpCdCsShortMap.AutoSize = true;
            this.tlpCdCsShortMap.ColumnCount = 7;
            this.tlpCdCsShortMap.ColumnStyles.Add(new ColumnStyle());
            this.tlpCdCsShortMap.ColumnStyles.Add(new ColumnStyle());
            this.tlpCdCsShortMap.ColumnStyles.Add(new ColumnStyle());
            this.tlpCdCsShortMap.ColumnStyles.Add(new ColumnStyle());
            this.tlpCdCsShortMap.ColumnStyles.Add(new ColumnStyle());
            this.tlpCdCsShortMap.ColumnStyles.Add(new ColumnStyle());
            this.tlpCdCsShortMap.ColumnStyles.Add(new ColumnStyle());
            this.tlpCdCsShortMap.Controls.Add(this.labelCsTh, 3, 0);
            this.tlpCdCsShortMap.Controls.Add(this.comboBoxChargeTime, 6, 0);
            this.tlpCdCsShortMap.Controls.Add(this.labelChargeTime, 5, 0);
            this.tlpCdCsShortMap.Controls.Add(this.ntbCSTHOLD, 4, 0);
            this.tlpCdCsShortMap.Controls.Add(this.ntbCDTHOLD, 2, 0);
            this.tlpCdCsShortMap.Controls.Add(this.labelCdTh, 1, 0);
            this.tlpCdCsShortMap.Dock = DockStyle.Fill;
            this.tlpCdCsShortMap.Location = new System.Drawing.Point(120, 0);
            this.tlpCdCsShortMap.Margin = new Padding(0);
            this.tlpCdCsShortMap.Name = "tlpCdCsShortMap";
            this.tlpCdCsShortMap.RowCount = 1;
            this.tlpCdCsShortMap.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tlpCdCsShortMap.Size = new Size(480, 0x22);
            this.tlpCdCsShortMap.TabIndex = 0;
            this.labelCsTh.AutoSize = true;
            this.labelCsTh.Dock = DockStyle.Fill;
            this.labelCsTh.Location = new System.Drawing.Point(0x7f, 0);
            this.labelCsTh.Name = "labelCsTh";
            this.labelCsTh.Size = new Size(0x41, 0x22);
            this.labelCsTh.TabIndex = 2;
            this.labelCsTh.Text = "CS threshold";
            this.labelCsTh.TextAlign = ContentAlignment.MiddleCenter;
            this.comboBoxChargeTime.Dock = DockStyle.Left;
            this.comboBoxChargeTime.FormattingEnabled = true;
            this.comboBoxChargeTime.Location = new System.Drawing.Point(0x141, 6);
            this.comboBoxChargeTime.Margin = new Padding(3, 6, 3, 3);
            this.comboBoxChargeTime.Name = "comboBoxChargeTime";
            this.comboBoxChargeTime.Size = new Size(0x79, 20);
            this.comboBoxChargeTime.TabIndex = 5;
            this.comboBoxChargeTime.TabStop = false;
            this.labelChargeTime.AutoSize = true;
            this.labelChargeTime.Dock = DockStyle.Fill;
            this.labelChargeTime.Location = new System.Drawing.Point(0xf9, 0);
            this.labelChargeTime.Name = "labelChargeTime";
            this.labelChargeTime.Size = new Size(0x42, 0x22);
            this.labelChargeTime.TabIndex = 4;
            this.labelChargeTime.Text = "Charge Time";
            this.labelChargeTime.TextAlign = ContentAlignment.MiddleCenter;
            this.ntbCSTHOLD.C_MAX_VALUE = 0xfffL;
            this.ntbCSTHOLD.C_MIN_VALUE = 0L;
            this.ntbCSTHOLD.setDefaultFormat(Indicator.NumberFormat.Hex);
            this.ntbCSTHOLD.Dock = DockStyle.Fill;
            this.ntbCSTHOLD.Font = new Font("Tahoma", 8.25f);
            this.ntbCSTHOLD.setFormatString("X4");
            this.ntbCSTHOLD.setAutoFormatEnabled(true);
            this.ntbCSTHOLD.setDisplayFormat(Indicator.NumberFormat.Decimal);
            this.ntbCSTHOLD.setLimitEnabled(true);
            this.ntbCSTHOLD.Location = new System.Drawing.Point(0xc6, 6);
            this.ntbCSTHOLD.Margin = new Padding(3, 6, 3, 3);
            this.ntbCSTHOLD.Name = "ntbCSTHOLD";
            this.ntbCSTHOLD.Size = new Size(0x2d, 0x15);
            this.ntbCSTHOLD.TabIndex = 3;
            this.ntbCSTHOLD.TabStop = false;
            this.ntbCSTHOLD.Tag = "XC";
            this.ntbCSTHOLD.Text = "3750";
            this.ntbCSTHOLD.TextAlign = HorizontalAlignment.Center;
            this.ntbCSTHOLD.setNumeric(0xeaeL);
            this.ntbCDTHOLD.C_MAX_VALUE = 0xfffL;
            this.ntbCDTHOLD.C_MIN_VALUE = 0L;
            this.ntbCDTHOLD.setDefaultFormat(Indicator.NumberFormat.Hex);
            this.ntbCDTHOLD.Dock = DockStyle.Fill;
            this.ntbCDTHOLD.Font = new Font("Tahoma", 8.25f);
            this.ntbCDTHOLD.setFormatString("X4");
            this.ntbCDTHOLD.setAutoFormatEnabled(true);
            this.ntbCDTHOLD.setDisplayFormat(Indicator.NumberFormat.Decimal);
            this.ntbCDTHOLD.setLimitEnabled(true);
            this.ntbCDTHOLD.Location = new System.Drawing.Point(0x4c, 6);
            this.ntbCDTHOLD.Margin = new Padding(3, 6, 3, 3);
            this.ntbCDTHOLD.Name = "ntbCDTHOLD";
            this.ntbCDTHOLD.Size = new Size(0x2d, 0x15);
            this.ntbCDTHOLD.TabIndex = 1;
            this.ntbCDTHOLD.TabStop = false;
            this.ntbCDTHOLD.Tag = "XC";
            this.ntbCDTHOLD.Text = "3750";
            this.ntbCDTHOLD.TextAlign = HorizontalAlignment.Center;
            this.ntbCDTHOLD.setNumeric(0xeaeL);
            this.labelCdTh.AutoSize = true;
            this.labelCdTh.Dock = DockStyle.Fill;
            this.labelCdTh.Location = new System.Drawing.Point(3, 0);
            this.labelCdTh.Name = "labelCdTh";
            this.labelCdTh.Size = new Size(0x43, 0x22);
            this.labelCdTh.TabIndex = 0;
            this.labelCdTh.Text = "CD threshold";
            this.labelCdTh.TextAlign = ContentAlignment.MiddleCenter;
            this.uctisShortTst.BackColor = SystemColors.Control;
            this.uctisShortTst.BorderStyle = BorderStyle.FixedSingle;
            this.uctisShortTst.setChecked(false);
            this.uctisShortTst.Dock = DockStyle.Fill;
            this.uctisShortTst.Font = new Font("Tahoma", 8.25f);
            this.uctisShortTst.setLabelText("Short Test");
            this.uctisShortTst.Location = new System.Drawing.Point(0, 0);
            this.uctisShortTst.Margin = new Padding(0);
            this.uctisShortTst.Name = "uctisShortTst";
            this.uctisShortTst.setReadOnly(false);
            this.uctisShortTst.Size = new Size(120, 0x22);
            this.uctisShortTst.setLogMode(LogMode.None);
            this.uctisShortTst.TabIndex = 0;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.uctisShortTst, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tlpCdCsShortMap, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(600, 0x22);
            this.tableLayoutPanel1.TabIndex = 0x34;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.Controls.Add(this.tableLayoutPanel1);
            base.Name = "UserControlChargeTimeShortTest";
            base.Size = new Size(600, 0x22);
            this.tlpCdCsShortMap.ResumeLayout(false);
            this.tlpCdCsShortMap.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
