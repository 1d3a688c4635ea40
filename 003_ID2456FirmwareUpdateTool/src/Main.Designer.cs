namespace ID2456FirmwareUpdateTool
{
    partial class Main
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.label_Description = new System.Windows.Forms.Label();
            this.label_Detail = new System.Windows.Forms.Label();
            this.button_Exit = new System.Windows.Forms.Button();
            this.button_UpdateOldFW = new System.Windows.Forms.Button();
            this.button_UpdateNewFW = new System.Windows.Forms.Button();
            this.pictureBox_Close = new System.Windows.Forms.PictureBox();
            this.pictureBox_Main = new System.Windows.Forms.PictureBox();
            this.label_Prompt = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Main)).BeginInit();
            this.SuspendLayout();
            // 
            // label_Description
            // 
            this.label_Description.BackColor = System.Drawing.Color.Transparent;
            this.label_Description.Font = new System.Drawing.Font("Open Sans", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Description.Location = new System.Drawing.Point(40, 61);
            this.label_Description.Name = "label_Description";
            this.label_Description.Size = new System.Drawing.Size(430, 32);
            this.label_Description.TabIndex = 3;
            this.label_Description.Text = "ID2456 Firmware Update Tool for ACP501";
            this.label_Description.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_Description.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseDown);
            this.label_Description.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseMove);
            this.label_Description.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseUp);
            // 
            // label_Detail
            // 
            this.label_Detail.BackColor = System.Drawing.Color.Transparent;
            this.label_Detail.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Detail.Location = new System.Drawing.Point(164, 198);
            this.label_Detail.Name = "label_Detail";
            this.label_Detail.Size = new System.Drawing.Size(184, 24);
            this.label_Detail.TabIndex = 6;
            this.label_Detail.Text = "Please check connection";
            this.label_Detail.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_Detail.Visible = false;
            this.label_Detail.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseDown);
            this.label_Detail.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseMove);
            this.label_Detail.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseUp);
            // 
            // button_Exit
            // 
            this.button_Exit.BackColor = System.Drawing.Color.Transparent;
            this.button_Exit.BackgroundImage = global::ID2456FirmwareUpdateTool.Properties.Resources.Exit_Normal;
            this.button_Exit.FlatAppearance.BorderSize = 0;
            this.button_Exit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Exit.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_Exit.Location = new System.Drawing.Point(208, 227);
            this.button_Exit.Name = "button_Exit";
            this.button_Exit.Size = new System.Drawing.Size(96, 24);
            this.button_Exit.TabIndex = 5;
            this.button_Exit.Text = "Exit";
            this.button_Exit.UseVisualStyleBackColor = false;
            this.button_Exit.Visible = false;
            this.button_Exit.Click += new System.EventHandler(this.pictureBox_Button_Close_Click);
            this.button_Exit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxs_Buttons_MouseDown);
            this.button_Exit.MouseLeave += new System.EventHandler(this.pictureBoxs_Buttons_MouseLeave);
            this.button_Exit.MouseHover += new System.EventHandler(this.pictureBoxs_Buttons_MouseHover);
            this.button_Exit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Buttons_MouseUp);
            // 
            // button_UpdateOldFW
            // 
            this.button_UpdateOldFW.BackColor = System.Drawing.Color.Transparent;
            this.button_UpdateOldFW.BackgroundImage = global::ID2456FirmwareUpdateTool.Properties.Resources.Main_Button_Normal;
            this.button_UpdateOldFW.FlatAppearance.BorderSize = 0;
            this.button_UpdateOldFW.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_UpdateOldFW.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_UpdateOldFW.Location = new System.Drawing.Point(164, 227);
            this.button_UpdateOldFW.Name = "button_UpdateOldFW";
            this.button_UpdateOldFW.Size = new System.Drawing.Size(184, 24);
            this.button_UpdateOldFW.TabIndex = 4;
            this.button_UpdateOldFW.Text = "Revert to Original Firmware";
            this.button_UpdateOldFW.UseVisualStyleBackColor = false;
            this.button_UpdateOldFW.Click += new System.EventHandler(this.button_UpdateOldFW_Click);
            this.button_UpdateOldFW.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxs_Buttons_MouseDown);
            this.button_UpdateOldFW.MouseLeave += new System.EventHandler(this.pictureBoxs_Buttons_MouseLeave);
            this.button_UpdateOldFW.MouseHover += new System.EventHandler(this.pictureBoxs_Buttons_MouseHover);
            this.button_UpdateOldFW.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Buttons_MouseUp);
            // 
            // button_UpdateNewFW
            // 
            this.button_UpdateNewFW.BackgroundImage = global::ID2456FirmwareUpdateTool.Properties.Resources.Main_Button_Normal;
            this.button_UpdateNewFW.FlatAppearance.BorderSize = 0;
            this.button_UpdateNewFW.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_UpdateNewFW.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_UpdateNewFW.Location = new System.Drawing.Point(164, 187);
            this.button_UpdateNewFW.Name = "button_UpdateNewFW";
            this.button_UpdateNewFW.Size = new System.Drawing.Size(184, 24);
            this.button_UpdateNewFW.TabIndex = 2;
            this.button_UpdateNewFW.Text = "Update Firmware";
            this.button_UpdateNewFW.UseVisualStyleBackColor = true;
            this.button_UpdateNewFW.Click += new System.EventHandler(this.button_UpdateNewFW_Click);
            this.button_UpdateNewFW.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxs_Buttons_MouseDown);
            this.button_UpdateNewFW.MouseLeave += new System.EventHandler(this.pictureBoxs_Buttons_MouseLeave);
            this.button_UpdateNewFW.MouseHover += new System.EventHandler(this.pictureBoxs_Buttons_MouseHover);
            this.button_UpdateNewFW.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Buttons_MouseUp);
            // 
            // pictureBox_Close
            // 
            this.pictureBox_Close.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_Close.Image = global::ID2456FirmwareUpdateTool.Properties.Resources.Main_Close_Normal;
            this.pictureBox_Close.Location = new System.Drawing.Point(484, 8);
            this.pictureBox_Close.Name = "pictureBox_Close";
            this.pictureBox_Close.Size = new System.Drawing.Size(16, 16);
            this.pictureBox_Close.TabIndex = 1;
            this.pictureBox_Close.TabStop = false;
            this.pictureBox_Close.Click += new System.EventHandler(this.pictureBox_Button_Close_Click);
            this.pictureBox_Close.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxs_Buttons_MouseDown);
            this.pictureBox_Close.MouseLeave += new System.EventHandler(this.pictureBoxs_Buttons_MouseLeave);
            this.pictureBox_Close.MouseHover += new System.EventHandler(this.pictureBoxs_Buttons_MouseHover);
            this.pictureBox_Close.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Buttons_MouseUp);
            // 
            // pictureBox_Main
            // 
            this.pictureBox_Main.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_Main.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox_Main.Image = global::ID2456FirmwareUpdateTool.Properties.Resources.Main_background;
            this.pictureBox_Main.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_Main.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.pictureBox_Main.Name = "pictureBox_Main";
            this.pictureBox_Main.Size = new System.Drawing.Size(512, 336);
            this.pictureBox_Main.TabIndex = 0;
            this.pictureBox_Main.TabStop = false;
            this.pictureBox_Main.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseDown);
            this.pictureBox_Main.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseMove);
            this.pictureBox_Main.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Main_MouseUp);
            // 
            // label_Prompt
            // 
            this.label_Prompt.BackColor = System.Drawing.Color.Transparent;
            this.label_Prompt.Font = new System.Drawing.Font("Open Sans", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_Prompt.Location = new System.Drawing.Point(40, 156);
            this.label_Prompt.Name = "label_Prompt";
            this.label_Prompt.Size = new System.Drawing.Size(430, 24);
            this.label_Prompt.TabIndex = 7;
            this.label_Prompt.Text = "Please check your connection before update";
            this.label_Prompt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label_Prompt.Visible = false;
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(512, 336);
            this.Controls.Add(this.label_Prompt);
            this.Controls.Add(this.label_Detail);
            this.Controls.Add(this.button_Exit);
            this.Controls.Add(this.button_UpdateOldFW);
            this.Controls.Add(this.label_Description);
            this.Controls.Add(this.button_UpdateNewFW);
            this.Controls.Add(this.pictureBox_Close);
            this.Controls.Add(this.pictureBox_Main);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Open Sans", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.Name = "Main";
            this.Text = "ID2456 Firmware Update Tool for ACP401";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Main)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pictureBox_Main;
        private System.Windows.Forms.PictureBox pictureBox_Close;
        private System.Windows.Forms.Button button_UpdateNewFW;
        private System.Windows.Forms.Label label_Description;
        private System.Windows.Forms.Button button_UpdateOldFW;
        private System.Windows.Forms.Button button_Exit;
        private System.Windows.Forms.Label label_Detail;
        private System.Windows.Forms.Label label_Prompt;
    }
}
