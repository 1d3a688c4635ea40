namespace Drawing
{
    partial class FormDrawOneStageFillTwoBars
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
            this.SuspendLayout();
            // 
            // timerCheck
            // 
            this.timerCheck.Tick += new System.EventHandler(this.timerCheck_Tick);
            // 
            // FormDrawOneStageFillTwoBars
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(782, 496);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormDrawOneStageFillTwoBars";
            this.Text = "FormDrawFillBars";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDrawOneStageFillTwoBars_FormClosed);
            this.Load += new System.EventHandler(this.FormDrawOneStageFillTwoBars_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormDrawOneStageFillTwoBars_Paint);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormDrawOneStageFillTwoBars_KeyPress);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Timer timerCheck;
    }
}
