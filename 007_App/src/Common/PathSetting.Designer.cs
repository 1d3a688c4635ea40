namespace Common
{
    /// <summary>
    /// this user control use to unit test spot check and load thresholds file
    /// </summary>
    public class PathSetting : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Encapsulate resources
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Initializes a new instance of the control.
        /// </summary>
        public PathSetting()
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
        /// Store csvs file folder
        /// </summary>
        public string FilePath
        {
            get { return txtboxCsvsFile.Text.Trim(); }
            set { txtboxCsvsFile.Text = value; }
        }

        /// <summary>
        /// Whether the path is in the error state
        /// </summary>
        /// <returns>Has error true — turns red</returns>
        public bool HasError()
        {
            if (txtboxCsvsFile.BackColor == System.Drawing.Color.Pink) { return true; }
            return false;
        }

        /// <summary>
        /// Set to the error state
        /// </summary>
        /// <param name="value">display error state</param>
        public void SetError(string value)
        {
            ErrorProvider.SetError(txtboxCsvsFile, value);
            txtboxCsvsFile.BackColor = System.Drawing.Color.Pink;
        }

        private void btnBrsCsvsFile_Click(object sender, System.EventArgs e)
        {
            InitLotClassFilePath(txtboxCsvsFile, "csvs");
        }

        private bool InitLotClassFilePath(Hardware.Callbacks.AutoCompleteTextBox ctltxtbox, string ctlfile)
        {
            // file dialog
            using (System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog())
            {
                string fileName;
                // See whether it is possible to retrieve the directory / file name.
                try
                {
                    fileName = System.IO.Path.GetFullPath(ctltxtbox.Text);
                }
                catch
                {
                    fileName = System.Windows.Forms.Application.StartupPath;
                }

                fileDialog.Title = "Load File";
                fileDialog.RestoreDirectory = true;
                fileDialog.Filter = ctlfile.ToUpper() + " Files (*." + ctlfile + ")|*." + ctlfile + "|All Files (*.*)|*.*";
                fileDialog.InitialDirectory = System.IO.Directory.Exists(fileName) ? fileName : System.IO.Path.GetDirectoryName(fileName);
                bool result = fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK;
                if (result)
                {
                    ctltxtbox.Text = fileDialog.FileName.Replace(System.Windows.Forms.Application.StartupPath.TrimEnd('\\') + "\\", "");
                }
                return result;
            }
        }

        private void txtboxCsvsFile_TextChanged(object sender, System.EventArgs e)
        {
            TextBox_TextChanged(sender, "csvs");
        }
        private void TextBox_TextChanged(object sender, string fileFormat)
        {
            if (!(sender is Hardware.Callbacks.AutoCompleteTextBox)) { return; }
            Hardware.Callbacks.AutoCompleteTextBox txt = (sender as Hardware.Callbacks.AutoCompleteTextBox);
            if (System.IO.File.Exists(txt.Text) && txt.Text.EndsWith("." + fileFormat, System.StringComparison.OrdinalIgnoreCase))
            {
                ErrorProvider.SetError(txt, "");
                txt.ResetBackColor();
            }
            else
            {
                ErrorProvider.SetError(txt, "Select a \"." + fileFormat + "\" file.");
                txt.BackColor = System.Drawing.Color.Pink;
            }
        }

        #region Component Initialization Code

        /// <summary>
        /// Component Initialization.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tlpTholdMap = new System.Windows.Forms.TableLayoutPanel();
            this.lbThreshold = new System.Windows.Forms.Label();
            this.txtboxCsvsFile = new Hardware.Callbacks.AutoCompleteTextBox();
            this.btnBrsCsvsFile = new System.Windows.Forms.Button();
            this.ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tlpTholdMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpTholdMap
            // 
            this.tlpTholdMap.ColumnCount = 3;
            this.tlpTholdMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTholdMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpTholdMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpTholdMap.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpTholdMap.Controls.Add(this.lbThreshold, 0, 0);
            this.tlpTholdMap.Controls.Add(this.txtboxCsvsFile, 1, 0);
            this.tlpTholdMap.Controls.Add(this.btnBrsCsvsFile, 2, 0);
            this.tlpTholdMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpTholdMap.Location = new System.Drawing.Point(0, 0);
            this.tlpTholdMap.Margin = new System.Windows.Forms.Padding(0);
            this.tlpTholdMap.Name = "tlpTholdMap";
            this.tlpTholdMap.RowCount = 1;
            this.tlpTholdMap.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTholdMap.Size = new System.Drawing.Size(599, 34);
            this.tlpTholdMap.TabIndex = 51;
            // 
            // lbThreshold
            // 
            this.lbThreshold.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lbThreshold.AutoSize = true;
            this.lbThreshold.Location = new System.Drawing.Point(0, 11);
            this.lbThreshold.Margin = new System.Windows.Forms.Padding(0);
            this.lbThreshold.Name = "lbThreshold";
            this.lbThreshold.Size = new System.Drawing.Size(94, 12);
            this.lbThreshold.TabIndex = 11;
            this.lbThreshold.Text = "Threshold csvs File";
            // 
            // txtboxCsvsFile
            // 
            this.txtboxCsvsFile.AllowDrop = true;
            this.txtboxCsvsFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtboxCsvsFile.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtboxCsvsFile.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.txtboxCsvsFile.Location = new System.Drawing.Point(97, 6);
            this.txtboxCsvsFile.Name = "TextBoxCsvsFile";
            this.txtboxCsvsFile.Size = new System.Drawing.Size(422, 22);
            this.txtboxCsvsFile.TabIndex = 24;
            this.txtboxCsvsFile.TabStop = false;
            this.txtboxCsvsFile.Tag = "XC";
            this.txtboxCsvsFile.Text = "*";
            this.txtboxCsvsFile.TextChanged += new System.EventHandler(this.txtboxCsvsFile_TextChanged);
            // 
            // btnBrsCsvsFile
            // 
            this.btnBrsCsvsFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.btnBrsCsvsFile.AutoSize = true;
            this.btnBrsCsvsFile.Location = new System.Drawing.Point(525, 6);
            this.btnBrsCsvsFile.Name = "btnBrsCsvsFile";
            this.btnBrsCsvsFile.Size = new System.Drawing.Size(71, 22);
            this.btnBrsCsvsFile.TabIndex = 25;
            this.btnBrsCsvsFile.TabStop = false;
            this.btnBrsCsvsFile.Tag = "XC";
            this.btnBrsCsvsFile.Text = "Browse...";
            this.btnBrsCsvsFile.UseVisualStyleBackColor = true;
            this.btnBrsCsvsFile.Click += new System.EventHandler(this.btnBrsCsvsFile_Click);
            // 
            // ErrorProvider
            // 
            this.ErrorProvider.ContainerControl = this;
            // 
            // UserControlTholdcsvs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpTholdMap);
            this.Name = "UserControlTholdcsvs";
            this.Size = new System.Drawing.Size(599, 34);
            this.tlpTholdMap.ResumeLayout(false);
            this.tlpTholdMap.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tlpTholdMap;
        private System.Windows.Forms.Label lbThreshold;
        private System.Windows.Forms.Button btnBrsCsvsFile;
        private System.Windows.Forms.ErrorProvider ErrorProvider;
        private Hardware.Callbacks.AutoCompleteTextBox txtboxCsvsFile;
    }
}
