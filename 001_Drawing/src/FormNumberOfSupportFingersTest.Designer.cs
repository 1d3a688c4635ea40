namespace Drawing
{
    partial class FormNumberOfSupportFingersTest
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerCheck = new System.Windows.Forms.Timer(this.components);
            this.lblFillStatus = new System.Windows.Forms.Label();
            this.lbTestInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // timerCheck
            // 
            this.timerCheck.Tick += new System.EventHandler(this.timerCheck_Tick);
            // 
            // lblFillStatus
            // 

            this.lblFillStatus.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFillStatus.ForeColor = System.Drawing.Color.Yellow;
            this.lblFillStatus.Location = new System.Drawing.Point(0, 0);
            this.lblFillStatus.Name = "lblFillStatus";
            this.lblFillStatus.Size = new System.Drawing.Size(330, 65);
            this.lblFillStatus.TabIndex = 1;
            this.lblFillStatus.Text = "Text";
            this.lblFillStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // 
            // lbTestInfo
            // 
            this.lbTestInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTestInfo.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTestInfo.ForeColor = System.Drawing.Color.Yellow;
            this.lbTestInfo.Location = new System.Drawing.Point(0, 178);
            this.lbTestInfo.Name = "lbTestInfo";
            this.lbTestInfo.Size = new System.Drawing.Size(330, 65);
            this.lbTestInfo.TabIndex = 2;
            this.lbTestInfo.Text = "Test Information";
            this.lbTestInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormNumberOfSupportFingersTest
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(782, 496);
            this.Controls.Add(this.lbTestInfo);
            this.Controls.Add(this.lblFillStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormNumberOfSupportFingersTest";
            this.Text = "FormNumberOfSupportFingersTest";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormNumberOfSupportFingersTest_FormClosed);
            this.Load += new System.EventHandler(this.FormNumberOfSupportFingersTest_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormNumberOfSupportFingersTest_Paint);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormNumberOfSupportFingersTest_KeyPress);
            this.ResumeLayout(false);

        }

        #endregion

        #region Designer Value
        // ********************************************************************
        // Private and public Variables
        // ********************************************************************

        private System.Windows.Forms.Timer timerCheck;
        private System.Windows.Forms.Label lblFillStatus;

        System.Drawing.Graphics _ThisGraphics;

        #endregion

        private System.Windows.Forms.Label lbTestInfo;
    }
}
