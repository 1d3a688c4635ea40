/*
 * Lays out a captioned "Show Image" box beside a row of three checkboxes and exposes each setting
 * through Get/Set pairs. Each pair reads or writes the control directly, so the settings are kept
 * only in the controls' own state. The constructor must run InitializeComponent before any
 * accessor is called, because the control fields are null until then.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DeltaTest.Controls
{
    public class ShowImageControl : UserControl
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel showImagePanel;
        private CheckBox autoArrangeCheckBox;
        private CheckBox stillImageCheckBox;
        private CheckBox topMostCheckBox;
        private global::Configuration.CaptionedTextBox showImageTextBox;
        private TableLayoutPanel mainLayoutPanel;

        public ShowImageControl()
        {
            this.InitializeComponent();
        }

        public bool GetAutoArrange()
        {
            return autoArrangeCheckBox.Checked;
        }

        public void SetAutoArrange(bool value)
        {
            autoArrangeCheckBox.Checked = value;
        }

        public bool GetStillImage()
        {
            return stillImageCheckBox.Checked;
        }

        public void SetStillImage(bool value)
        {
            stillImageCheckBox.Checked = value;
        }

        public bool GetTopMost()
        {
            return topMostCheckBox.Checked;
        }

        public void SetTopMost(bool value)
        {
            topMostCheckBox.Checked = value;
        }

        /// <summary>
        /// This flag is held by the captioned box rather than a checkbox, and it starts false.
        /// </summary>
        public bool GetShowImage()
        {
            return showImageTextBox.GetChecked();
        }

        public void SetShowImage(bool value)
        {
            showImageTextBox.SetChecked(value);
        }

        /// <summary>
        /// Returns the captioned box itself, so callers can change more than its checked flag.
        /// </summary>
        public global::Configuration.CaptionedTextBox GetPreview()
        {
            return showImageTextBox;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The checkboxes go in columns 0, 2 and 4, with the fixed 20-pixel columns between them as
        /// spacing, and all three start checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.showImagePanel = new TableLayoutPanel();
            this.topMostCheckBox = new CheckBox();
            this.stillImageCheckBox = new CheckBox();
            this.autoArrangeCheckBox = new CheckBox();
            this.showImageTextBox = new global::Configuration.CaptionedTextBox();
            this.mainLayoutPanel = new TableLayoutPanel();
            this.showImagePanel.SuspendLayout();
            this.mainLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            this.showImagePanel.AutoSize = true;
            this.showImagePanel.ColumnCount = 5;
            this.showImagePanel.ColumnStyles.Add(new ColumnStyle());
            this.showImagePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
            this.showImagePanel.ColumnStyles.Add(new ColumnStyle());
            this.showImagePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
            this.showImagePanel.ColumnStyles.Add(new ColumnStyle());
            this.showImagePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
            this.showImagePanel.Controls.Add(this.topMostCheckBox, 4, 0);
            this.showImagePanel.Controls.Add(this.stillImageCheckBox, 2, 0);
            this.showImagePanel.Controls.Add(this.autoArrangeCheckBox, 0, 0);
            this.showImagePanel.Dock = DockStyle.Fill;
            this.showImagePanel.Location = new Point(120, 0);
            this.showImagePanel.Margin = new Padding(0);
            this.showImagePanel.Name = "tlpShowImg";
            this.showImagePanel.RowCount = 1;
            this.showImagePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.showImagePanel.Size = new Size(461, 35);
            this.showImagePanel.TabIndex = 50;

            this.topMostCheckBox.Anchor = AnchorStyles.Left;
            this.topMostCheckBox.AutoSize = true;
            this.topMostCheckBox.Checked = true;
            this.topMostCheckBox.CheckState = CheckState.Checked;
            this.topMostCheckBox.Location = new Point(260, 9);
            this.topMostCheckBox.Name = "cbShowImgTopMost";
            this.topMostCheckBox.Size = new Size(113, 16);
            this.topMostCheckBox.TabIndex = 2;
            this.topMostCheckBox.TabStop = false;
            this.topMostCheckBox.Text = "Show on Top Most";
            this.topMostCheckBox.UseVisualStyleBackColor = true;

            this.stillImageCheckBox.AutoSize = true;
            this.stillImageCheckBox.Checked = true;
            this.stillImageCheckBox.CheckState = CheckState.Checked;
            this.stillImageCheckBox.Dock = DockStyle.Fill;
            this.stillImageCheckBox.Location = new Point(161, 3);
            this.stillImageCheckBox.Name = "cbStillImg";
            this.stillImageCheckBox.Size = new Size(73, 29);
            this.stillImageCheckBox.TabIndex = 1;
            this.stillImageCheckBox.TabStop = false;
            this.stillImageCheckBox.Text = "Still image";
            this.stillImageCheckBox.TextAlign = ContentAlignment.MiddleCenter;
            this.stillImageCheckBox.UseVisualStyleBackColor = true;

            this.autoArrangeCheckBox.AutoSize = true;
            this.autoArrangeCheckBox.Checked = true;
            this.autoArrangeCheckBox.CheckState = CheckState.Checked;
            this.autoArrangeCheckBox.Dock = DockStyle.Fill;
            this.autoArrangeCheckBox.Location = new Point(3, 3);
            this.autoArrangeCheckBox.Name = "cbShowImgArrange";
            this.autoArrangeCheckBox.Size = new Size(132, 29);
            this.autoArrangeCheckBox.TabIndex = 0;
            this.autoArrangeCheckBox.TabStop = false;
            this.autoArrangeCheckBox.Text = "Auto Arrange Location";
            this.autoArrangeCheckBox.TextAlign = ContentAlignment.MiddleCenter;
            this.autoArrangeCheckBox.UseVisualStyleBackColor = true;

            this.showImageTextBox.BackColor = SystemColors.Control;
            this.showImageTextBox.BorderStyle = BorderStyle.FixedSingle;
            this.showImageTextBox.SetChecked(false);
            this.showImageTextBox.Dock = DockStyle.Fill;
            this.showImageTextBox.Font = new Font("Tahoma", 8.25f);
            this.showImageTextBox.SetCaption("Show Image");
            this.showImageTextBox.Location = new Point(0, 0);
            this.showImageTextBox.Margin = new Padding(0);
            this.showImageTextBox.Name = "uctisShowImg";
            this.showImageTextBox.SetReadOnly(false);
            this.showImageTextBox.Size = new Size(120, 35);
            this.showImageTextBox.SetLogMode(global::Configuration.LogMode.A);
            this.showImageTextBox.TabIndex = 3;

            this.mainLayoutPanel.AutoSize = true;
            this.mainLayoutPanel.ColumnCount = 2;
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.mainLayoutPanel.Controls.Add(this.showImageTextBox, 0, 0);
            this.mainLayoutPanel.Controls.Add(this.showImagePanel, 1, 0);
            this.mainLayoutPanel.Dock = DockStyle.Fill;
            this.mainLayoutPanel.Location = new Point(0, 0);
            this.mainLayoutPanel.Margin = new Padding(0);
            this.mainLayoutPanel.Name = "tableLayoutPanel1";
            this.mainLayoutPanel.RowCount = 1;
            this.mainLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.mainLayoutPanel.Size = new Size(581, 35);
            this.mainLayoutPanel.TabIndex = 51;

            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.mainLayoutPanel);
            this.Name = "UserControlShowImg";
            this.Size = new Size(581, 35);

            this.showImagePanel.ResumeLayout(false);
            this.showImagePanel.PerformLayout();
            this.mainLayoutPanel.ResumeLayout(false);
            this.mainLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
