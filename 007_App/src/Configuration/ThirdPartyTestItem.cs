/*
 * Lets the user set up an external test in one row: a captioned toggle, an argument box, and an
 * executable path with a Browse button. Each edit of the path is validated, which turns the box
 * pink with an error message unless it names an existing .exe file. Both validation and
 * back-colour changes of the toggle run UpdateErrorState. That method keeps the main form's shared
 * error count and status in step, adding at most one per item.
 */
using SelsaTiaGui;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Configuration
{
    public class ThirdPartyTestItem : UserControl
    {
        /// <summary>
        /// Raised with the toggle as sender each time the toggle's back colour changes.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// True while this item has added one to the main form's error count, so repeated checks
        /// cannot count it twice.
        /// </summary>
        private bool settingErrorCounted;
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tlpItemMap;
        private System.Windows.Forms.Label lbTestFile;
        private PathTextBox exeFileTextBox;
        private System.Windows.Forms.Button btnBrsExeFile;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private PathTextBox argsTextBox;
        private System.Windows.Forms.Label lbArgs;
        private CaptionedTextBox thirdPartyControl;
        private TableLayoutPanel tableLayoutPanel1;

        public ThirdPartyTestItem() { InitializeComponent(); }

        public string ExeFile
        {
            get { return exeFileTextBox.Text.Trim(); }
            set { exeFileTextBox.Text = value; }
        }

        public string Args
        {
            get { return argsTextBox.Text.Trim(); }
            set { argsTextBox.Text = value; }
        }

        /// <summary>
        /// Reads only the pink colour left by ValidateFile; the error-provider message is not
        /// checked.
        /// </summary>
        public bool HasError() { if (exeFileTextBox.BackColor == Color.Pink) return true; else return false; }

        private void BrowseButtonClick(object sender, System.EventArgs e) { BrowseFile(exeFileTextBox, "exe"); }

        private bool BrowseFile(PathTextBox textBox, string extension)
        {
            bool selected;

            using (System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog())
            {
                string path;
                // GetFullPath throws on text that is not a usable path, such as an empty box;
                // browsing then starts in the application folder.
                try
                {
                    path = System.IO.Path.GetFullPath(textBox.Text);
                }
                catch
                {
                    path = System.Windows.Forms.Application.StartupPath;
                }

                dialog.Title = "Load File";
                dialog.RestoreDirectory = true;
                dialog.Filter = extension.ToUpper() + " Files (*." + extension + ")|*." + extension + "|All Files (*.*)|*.*";
                dialog.InitialDirectory = System.IO.Directory.Exists(path) ? path : System.IO.Path.GetDirectoryName(path);
                selected = (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK);
                if (selected)
                {
                    // Removes the startup folder plus a backslash, so files under it are stored
                    // relative: with startup C:\App, C:\App\tools\t.exe becomes tools\t.exe.
                    textBox.Text = dialog.FileName.Replace(System.Windows.Forms.Application.StartupPath.TrimEnd(new[] { '\\' }) + "\\", "");
                }
            }
            return selected;
        }

        private void ExeFileTextChanged(object sender, System.EventArgs e) { ValidateFile(sender, "exe"); }

        private void ValidateFile(object sender, string extension)
        {
            PathTextBox textBox = sender as PathTextBox;
            if (textBox == null)
                return;

            // Passes only for an existing file ending in the extension, ignoring letter case;
            // anything else gets the message and the pink colour.
            if (System.IO.File.Exists(textBox.Text) && textBox.Text.EndsWith("." + extension, StringComparison.OrdinalIgnoreCase))
            {
                errorProvider.SetError(textBox, "");
                textBox.ResetBackColor();
            }
            else
            {
                errorProvider.SetError(textBox, "Select a \"." + extension + "\" file.");
                textBox.BackColor = Color.Pink;
            }
            UpdateErrorState();
        }

        public bool ThirdPartyChecked
        {
            get { return thirdPartyControl.Checked; }
            set { thirdPartyControl.Checked = value; }
        }

        public CaptionedTextBox ThirdPartyControl
        {
            get { return thirdPartyControl; }
            private set { }
        }

        private void ThirdPartyBackColorChanged(object sender, EventArgs e) 
        { 
            if (StateChanged != null) StateChanged(sender, e);

            UpdateErrorState();
        }

        private void UpdateErrorState()
        {
            if (Program.MainForm == null) return;
            try
            {
                App.Monitor.MainForm mainForm = Program.MainForm;

                bool isChecked = ThirdPartyChecked;
                // A bad path counts only while the toggle is checked; unchecking withdraws this
                // item's share of the count even if the path is still wrong.
                if (isChecked && HasError())
                {
                    mainForm.SetStatus("Setting Error", Color.Red, true);
                    mainForm.OnSettingError();
                    if (!settingErrorCounted)
                    {
                        mainForm.ErrorCount = mainForm.ErrorCount + 1;
                        settingErrorCounted = true;

                    }
                }
                else if (!isChecked || (isChecked && !HasError()))// NoError
                {
                    if (settingErrorCounted)
                    {
                        mainForm.ErrorCount = mainForm.ErrorCount - 1;
                        if (mainForm.ErrorCount < 0)
                        {
                            mainForm.ErrorCount = 0;
                        }
                        settingErrorCounted = false;
                    }
                }
                // Status returns to Ready only when the shared count is zero and the current text
                // does not contain "Test".
                if (mainForm.ErrorCount == 0)
                {
                    if (!mainForm.StatusText.Contains("Test"))
                        mainForm.SetStatus("Ready", Color.Cyan, false);
                }
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The exe text is set to "*" before its TextChanged handler is attached, so building the
        /// control does not validate it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            tlpItemMap = new TableLayoutPanel();
            btnBrsExeFile = new System.Windows.Forms.Button();
            exeFileTextBox = new PathTextBox();
            lbTestFile = new System.Windows.Forms.Label();
            argsTextBox = new PathTextBox();
            lbArgs = new System.Windows.Forms.Label();
            thirdPartyControl = new CaptionedTextBox();
            errorProvider = new System.Windows.Forms.ErrorProvider(components);
            tableLayoutPanel1 = new TableLayoutPanel();
            tlpItemMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(errorProvider)).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            //
            // tlpItemMap
            //
            tlpItemMap.AutoSize = true;
            tlpItemMap.ColumnCount = 5;
            tlpItemMap.ColumnStyles.Add(new ColumnStyle());
            tlpItemMap.ColumnStyles.Add(new ColumnStyle());
            tlpItemMap.ColumnStyles.Add(new ColumnStyle());
            tlpItemMap.ColumnStyles.Add(new ColumnStyle());
            tlpItemMap.ColumnStyles.Add(new ColumnStyle());
            tlpItemMap.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20));
            tlpItemMap.Controls.Add(this.btnBrsExeFile, 4, 0);
            tlpItemMap.Controls.Add(this.exeFileTextBox, 3, 0);
            tlpItemMap.Controls.Add(this.lbTestFile, 2, 0);
            tlpItemMap.Controls.Add(this.argsTextBox, 1, 0);
            tlpItemMap.Controls.Add(this.lbArgs, 0, 0);
            tlpItemMap.Dock = DockStyle.Fill;
            tlpItemMap.Location = new System.Drawing.Point(120, 0);
            tlpItemMap.Margin = new System.Windows.Forms.Padding(0);
            tlpItemMap.Name = "tlpItemMap";
            tlpItemMap.RowCount = 1;
            tlpItemMap.RowStyles.Add(new RowStyle());
            tlpItemMap.Size = new System.Drawing.Size(599, 34);
            tlpItemMap.TabIndex = 51;
            //
            // btnBrsExeFile
            //
            btnBrsExeFile.AutoSize = true;
            btnBrsExeFile.Dock = DockStyle.Left;
            btnBrsExeFile.Location = new System.Drawing.Point(528, 3);
            btnBrsExeFile.Name = "btnBrsExeFile";
            btnBrsExeFile.Size = new System.Drawing.Size(66, 28);
            btnBrsExeFile.TabIndex = 25;
            btnBrsExeFile.TabStop = false;
            btnBrsExeFile.Tag = "XC";
            btnBrsExeFile.Text = "Browse...";
            btnBrsExeFile.UseVisualStyleBackColor = true;
            btnBrsExeFile.Click += BrowseButtonClick;
            exeFileTextBox.AllowDrop = true;
            exeFileTextBox.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            exeFileTextBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            exeFileTextBox.AutoCompleteSource = AutoCompleteSource.FileSystem;
            var point1 = new Point(210, 6);
            exeFileTextBox.Location = point1;
            exeFileTextBox.Name = "TextBoxExeFile";
            var size1 = new Size(312, 22);
            exeFileTextBox.Size = size1;
            exeFileTextBox.TabIndex = 24;
            exeFileTextBox.TabStop = false;
            exeFileTextBox.Tag = "XC";
            exeFileTextBox.Text = "*";
            exeFileTextBox.TextChanged += ExeFileTextChanged;
            lbTestFile.Anchor = AnchorStyles.Left;
            lbTestFile.Location = new Point(160, 11);
            lbTestFile.Margin = new Padding(0);
            lbTestFile.Name = "lbTestFile";
            size1 = new Size(47, 12);
            lbTestFile.Size = size1;
            lbTestFile.TabIndex = 11;
            lbTestFile.Text = "Exe File";
            argsTextBox.AllowDrop = true;
            argsTextBox.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
            argsTextBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            argsTextBox.AutoCompleteSource = AutoCompleteSource.FileSystem;
            point1 = new Point(40, 6);
            argsTextBox.Location = point1;
            argsTextBox.Name = "TextBoxArgs";
            size1 = new Size(117, 22);
            argsTextBox.Size = size1;
            argsTextBox.TabIndex = 27;
            argsTextBox.TabStop = false;
            argsTextBox.Tag = "XC";
            lbArgs.Anchor = AnchorStyles.Left;
            lbArgs.Location = new Point(0, 11);
            lbArgs.Margin = new Padding(0);
            lbArgs.Name = "lbArgs";
            size1 = new Size(37, 12);
            lbArgs.Size = size1;
            lbArgs.TabIndex = 26;
            lbArgs.Text = "Args";
            thirdPartyControl.BackColor = SystemColors.Control;
            thirdPartyControl.BorderStyle = BorderStyle.FixedSingle;
            thirdPartyControl.Checked = false;
            thirdPartyControl.Dock = DockStyle.Fill;
            thirdPartyControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            thirdPartyControl.ItemText = "3rd Party Test";
            point1 = new Point(0, 0);
            thirdPartyControl.Location = point1;
            thirdPartyControl.Margin = new Padding(0);
            thirdPartyControl.Name = "uctis3rdTest";
            thirdPartyControl.ReadOnly = false;
            size1 = new Size(120, 34);
            thirdPartyControl.Size = size1;
            thirdPartyControl.State = LogMode.Default;
            thirdPartyControl.TabIndex = 28;
            thirdPartyControl.BackColorChanged += ThirdPartyBackColorChanged;
            //
            // ErrorProvider
            //
            errorProvider.ContainerControl = this;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(this.thirdPartyControl, 0, 0);
            tableLayoutPanel1.Controls.Add(this.tlpItemMap, 1, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            size1 = new Size(719, 34);
            tableLayoutPanel1.Size = size1;
            tableLayoutPanel1.TabIndex = 52;
            //
            // UserControl3rdTestItem
            //
            var sizeF1 = new System.Drawing.SizeF(6F, 12F);
            AutoScaleDimensions = sizeF1;
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(this.tableLayoutPanel1);
            Name = "UserControl3rdTestItem";
            size1 = new Size(719, 34);
            Size = size1;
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
