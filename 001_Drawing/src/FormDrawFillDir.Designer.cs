namespace Drawing
{
    partial class FormDrawFillDir
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                RefreshTimer?.Dispose();
                TickTimer?.Dispose();
                lock (GraphicLock)
                {
                    _BGfx?.Dispose();
                    _BGfx = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormDrawFillDir
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(782, 496);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormDrawFillDir";
            this.Text = "FormDrawFillBars";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormDrawFillBars_FormClosed);
            this.Load += new System.EventHandler(this.FormDrawFillBars_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormDrawFillBars_KeyPress);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
