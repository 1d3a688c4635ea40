/*
 * A checkbox sits next to a text box that stretches to fill the rest of the width.
 * ConditionChecked and ConditionText read and write those two child controls directly, so callers
 * always get their current state.
 */
using System.Windows.Forms;

namespace Configuration {
    public class TestConditionControl : UserControl {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox checkBoxTestCondition;
        private TextBox textBoxCondition;

        public TestConditionControl() {
            this.InitializeComponent();
        }

        public bool ConditionChecked {
            get => this.checkBoxTestCondition.Checked;
            set {
                this.checkBoxTestCondition.Checked = value;
            }
        }

        public string ConditionText {
            get => this.textBoxCondition.Text;
            set {
                this.textBoxCondition.Text = value;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The second column is sized at 100 percent, so the text box takes all the width the
        /// auto-sized checkbox leaves. Its left and right anchors make it stretch when the control
        /// is resized.
        /// </summary>
        private void InitializeComponent() {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.checkBoxTestCondition = new CheckBox();
            this.textBoxCondition = new TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.checkBoxTestCondition, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxCondition, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(622, 34);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // checkBoxTestCondition
            // 
            this.checkBoxTestCondition.Anchor = AnchorStyles.Left;
            this.checkBoxTestCondition.AutoSize = true;
            this.checkBoxTestCondition.Location = new System.Drawing.Point(3, 9);
            this.checkBoxTestCondition.Name = "checkBoxTestCondition";
            this.checkBoxTestCondition.Size = new System.Drawing.Size(153, 16);
            this.checkBoxTestCondition.TabIndex = 0;
            this.checkBoxTestCondition.Text = "Log contains test conditions";
            this.checkBoxTestCondition.UseVisualStyleBackColor = true;
            // 
            // textBoxCondition
            // 
            this.textBoxCondition.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxCondition.Location = new System.Drawing.Point(162, 6);
            this.textBoxCondition.Name = "textBoxCondition";
            this.textBoxCondition.Size = new System.Drawing.Size(457, 22);
            this.textBoxCondition.TabIndex = 1;
            // 
            // UserControlTestCondtion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UserControlTestCondtion";
            this.Size = new System.Drawing.Size(622, 34);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
