namespace Common
{
    /// <summary>
    /// this user control holds the test conditions written to the log
    /// </summary>
    public class TestCondition : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Encapsulate resources
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the control.
        /// </summary>
        public TestCondition()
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
        /// Control whether to enable test condition.
        /// </summary>
        public bool ContainsTestConditions
        {
            get { return checkBoxTestCondition.Checked; }
            set { checkBoxTestCondition.Checked = value; }
        }

        /// <summary>
        /// Test condition text.
        /// </summary>
        public string Condition
        {
            get { return textBoxCondition.Text; }
            set { textBoxCondition.Text = value; }
        }

        #region Component Initialization Code

        /// <summary>
        /// Component Initialization.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.checkBoxTestCondition = new System.Windows.Forms.CheckBox();
            this.textBoxCondition = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.checkBoxTestCondition, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textBoxCondition, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(622, 34);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // checkBoxTestCondition
            // 
            this.checkBoxTestCondition.Anchor = System.Windows.Forms.AnchorStyles.Left;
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
            this.textBoxCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCondition.Location = new System.Drawing.Point(162, 6);
            this.textBoxCondition.Name = "textBoxCondition";
            this.textBoxCondition.Size = new System.Drawing.Size(457, 22);
            this.textBoxCondition.TabIndex = 1;
            // 
            // UserControlTestCondtion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UserControlTestCondtion";
            this.Size = new System.Drawing.Size(622, 34);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.CheckBox checkBoxTestCondition;
        private System.Windows.Forms.TextBox textBoxCondition;
    }
}
