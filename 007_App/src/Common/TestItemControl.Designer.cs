using Hardware.Callbacks;

namespace Common
{
    partial class TestItemControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tlpItemMap = new System.Windows.Forms.TableLayoutPanel();
            this.TextBoxArgs = new AutoCompleteTextBox();
            this.lbTestFile = new System.Windows.Forms.Label();
            this.TextBoxExeFile = new AutoCompleteTextBox();
            this.btnBrsExeFile = new System.Windows.Forms.Button();
            this.lbArgs = new System.Windows.Forms.Label();
            this.ErrorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.tlpItemMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpItemMap
            // 
            this.tlpItemMap.AutoSize = true;
            this.tlpItemMap.ColumnCount = 5;
            this.tlpItemMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpItemMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlpItemMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpItemMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 66.66666F));
            this.tlpItemMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpItemMap.Controls.Add(this.TextBoxArgs, 1, 0);
            this.tlpItemMap.Controls.Add(this.lbTestFile, 2, 0);
            this.tlpItemMap.Controls.Add(this.TextBoxExeFile, 3, 0);
            this.tlpItemMap.Controls.Add(this.btnBrsExeFile, 4, 0);
            this.tlpItemMap.Controls.Add(this.lbArgs, 0, 0);
            this.tlpItemMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpItemMap.Location = new System.Drawing.Point(0, 0);
            this.tlpItemMap.Margin = new System.Windows.Forms.Padding(0);
            this.tlpItemMap.Name = "tlpItemMap";
            this.tlpItemMap.RowCount = 1;
            this.tlpItemMap.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpItemMap.Size = new System.Drawing.Size(599, 34);
            this.tlpItemMap.TabIndex = 51;
            // 
            // TextBoxArgs
            // 
            this.TextBoxArgs.AllowDrop = true;
            this.TextBoxArgs.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.TextBoxArgs.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.TextBoxArgs.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.TextBoxArgs.Location = new System.Drawing.Point(40, 6);
            this.TextBoxArgs.Name = "TextBoxArgs";
            this.TextBoxArgs.Size = new System.Drawing.Size(144, 22);
            this.TextBoxArgs.TabIndex = 27;
            this.TextBoxArgs.TabStop = false;
            this.TextBoxArgs.Tag = "XC";
            // 
            // lbTestFile
            // 
            this.lbTestFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbTestFile.Location = new System.Drawing.Point(187, 11);
            this.lbTestFile.Margin = new System.Windows.Forms.Padding(0);
            this.lbTestFile.Name = "lbTestFile";
            this.lbTestFile.Size = new System.Drawing.Size(47, 12);
            this.lbTestFile.TabIndex = 11;
            this.lbTestFile.Text = "Exe File";
            // 
            // TextBoxExeFile
            // 
            this.TextBoxExeFile.AllowDrop = true;
            this.TextBoxExeFile.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.TextBoxExeFile.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.TextBoxExeFile.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.TextBoxExeFile.Location = new System.Drawing.Point(237, 6);
            this.TextBoxExeFile.Name = "TextBoxExeFile";
            this.TextBoxExeFile.Size = new System.Drawing.Size(294, 22);
            this.TextBoxExeFile.TabIndex = 24;
            this.TextBoxExeFile.TabStop = false;
            this.TextBoxExeFile.Tag = "XC";
            this.TextBoxExeFile.Text = "*";
            this.TextBoxExeFile.TextChanged += new System.EventHandler(this.TextBoxExeFile_TextChanged);
            // 
            // btnBrsExeFile
            // 
            this.btnBrsExeFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnBrsExeFile.AutoSize = true;
            this.btnBrsExeFile.Location = new System.Drawing.Point(537, 6);
            this.btnBrsExeFile.Name = "btnBrsExeFile";
            this.btnBrsExeFile.Size = new System.Drawing.Size(59, 22);
            this.btnBrsExeFile.TabIndex = 25;
            this.btnBrsExeFile.TabStop = false;
            this.btnBrsExeFile.Tag = "XC";
            this.btnBrsExeFile.Text = "Browse...";
            this.btnBrsExeFile.UseVisualStyleBackColor = true;
            this.btnBrsExeFile.Click += new System.EventHandler(this.btnBrsExeFile_Click);
            // 
            // lbArgs
            // 
            this.lbArgs.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbArgs.Location = new System.Drawing.Point(0, 11);
            this.lbArgs.Margin = new System.Windows.Forms.Padding(0);
            this.lbArgs.Name = "lbArgs";
            this.lbArgs.Size = new System.Drawing.Size(37, 12);
            this.lbArgs.TabIndex = 26;
            this.lbArgs.Text = "Args";
            // 
            // ErrorProvider1
            // 
            this.ErrorProvider1.ContainerControl = this;
            // 
            // TestItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpItemMap);
            this.Name = "UserControl3rdTestItem";
            this.Size = new System.Drawing.Size(599, 34);
            this.tlpItemMap.ResumeLayout(false);
            this.tlpItemMap.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel tlpItemMap;
        private System.Windows.Forms.Label lbTestFile;
        private AutoCompleteTextBox TextBoxExeFile;
        private System.Windows.Forms.Button btnBrsExeFile;
        private System.Windows.Forms.ErrorProvider ErrorProvider1;
        private AutoCompleteTextBox TextBoxArgs;
        private System.Windows.Forms.Label lbArgs;
    }
}
