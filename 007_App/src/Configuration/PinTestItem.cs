/*
 * Shows one row of pin-test settings: a captioned toggle followed by INT and TPEN check boxes,
 * with each checked state exposed as a boolean property. An outer table puts the toggle in column
 * 0 and an inner table of check boxes in column 1. INT starts checked and TPEN unchecked.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Configuration
{
    public class PinTestItem : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tlpItemMap;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private CheckBox intCheckBox;
        private CaptionedTextBox pinTestControl;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox tpenCheckBox;

        public PinTestItem() { InitializeComponent(); }

        public bool IntChecked
        {
            get { return intCheckBox.Checked; }
            set { intCheckBox.Checked = value; }
        }

        public bool PinTestChecked
        {
            get { return pinTestControl.Checked; }
            set { pinTestControl.Checked = value; }
        }

        public bool TpenChecked
        {
            get { return tpenCheckBox.Checked; }
            set { tpenCheckBox.Checked = value; }
        }

        /// <summary>
        /// Hands out the captioned control itself for uses beyond Checked; the private setter
        /// discards any value.
        /// </summary>
        public CaptionedTextBox PinTestControl
        {
            get { return pinTestControl; }
            private set { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tlpItemMap = new TableLayoutPanel();
            intCheckBox = new CheckBox();
            pinTestControl = new CaptionedTextBox();
            errorProvider = new System.Windows.Forms.ErrorProvider(components);
            tableLayoutPanel1 = new TableLayoutPanel();
            tpenCheckBox = new CheckBox();
            tlpItemMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            //
            // tlpItemMap
            //
            tlpItemMap.AutoSize = true;
            tlpItemMap.ColumnCount = 3;
            tlpItemMap.ColumnStyles.Add(new ColumnStyle());
            tlpItemMap.ColumnStyles.Add(new ColumnStyle());
            tlpItemMap.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 380));
            tlpItemMap.Controls.Add(this.tpenCheckBox, 1, 0);
            tlpItemMap.Controls.Add(this.intCheckBox, 0, 0);
            tlpItemMap.Dock = DockStyle.Fill;
            tlpItemMap.Location = new System.Drawing.Point(120, 0);
            tlpItemMap.Margin = new System.Windows.Forms.Padding(0);
            tlpItemMap.Name = "tlpItemMap";
            tlpItemMap.RowCount = 1;
            tlpItemMap.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpItemMap.Size = new System.Drawing.Size(487, 34);
            tlpItemMap.TabIndex = 51;
            //
            // cBBLPlt
            //
            this.intCheckBox.AutoSize = true;
            this.intCheckBox.Checked = true;
            this.intCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.intCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.intCheckBox.Enabled = true;
            this.intCheckBox.Location = new System.Drawing.Point(3, 3);
            this.intCheckBox.Name = "cBBLPlt";
            this.intCheckBox.Size = new System.Drawing.Size(43, 28);
            this.intCheckBox.TabIndex = 0;
            this.intCheckBox.Text = "INT";
            this.intCheckBox.UseVisualStyleBackColor = true;
            //
            // uctisBLPlt
            //
            this.pinTestControl.BackColor = SystemColors.Control;
            this.pinTestControl.BorderStyle = BorderStyle.FixedSingle;
            this.pinTestControl.Checked = false;
            this.pinTestControl.Dock = DockStyle.Fill;
            this.pinTestControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.pinTestControl.ItemText = "Pin Test";
            this.pinTestControl.Location = new System.Drawing.Point(0, 0);
            this.pinTestControl.Margin = new System.Windows.Forms.Padding(0);
            this.pinTestControl.Name = "uctisBLPlt";
            this.pinTestControl.ReadOnly = false;
            this.pinTestControl.Size = new System.Drawing.Size(120, 34);
            this.pinTestControl.State = LogMode.Default;
            this.pinTestControl.TabIndex = 1;
            //
            // ErrorProvider
            //
            this.errorProvider.ContainerControl = this;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(this.pinTestControl, 0, 0);
            tableLayoutPanel1.Controls.Add(this.tlpItemMap, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new System.Drawing.Size(599, 34);
            tableLayoutPanel1.TabIndex = 52;
            //
            // cbTpen
            //
            this.tpenCheckBox.AutoSize = true;
            this.tpenCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tpenCheckBox.Enabled = true;
            this.tpenCheckBox.Location = new System.Drawing.Point(52, 3);
            this.tpenCheckBox.Name = "cbTpen";
            this.tpenCheckBox.Size = new System.Drawing.Size(52, 28);
            this.tpenCheckBox.TabIndex = 1;
            this.tpenCheckBox.Text = "TPEN";
            this.tpenCheckBox.UseVisualStyleBackColor = true;
            //
            // UserControlPinTestItem
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(this.tableLayoutPanel1);
            Name = "UserControlPinTestItem";
            Size = new System.Drawing.Size(599, 34);
            tlpItemMap.ResumeLayout(false);
            tlpItemMap.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
