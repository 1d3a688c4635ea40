/*
 * The user picks a file with a "csvs" extension, by typing its path or by browsing, and the
 * control tracks whether that path is valid. Each text change runs ValidateFile. If the file is
 * missing or has another extension, it paints the box pink and sets an ErrorProvider message, and
 * HasError later reads that pink color as the error flag. UpdateErrorStatus then updates the main
 * form's shared error count and status line. It counts this control at most once, through
 * isErrorCounted, and only while TestItemChecked is true. TestMode sets the item caption to Sync
 * or Discovery.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;


using System.Runtime.CompilerServices;

using SelsaTiaGui;
using App.Monitor;

namespace Configuration
{
    public class ThresholdCsvsControl : UserControl
    {


        #region Override(Control)

        [Category("Discovery/Sync"), Description("UI test\r\ndefault：Discovery")]
        public string TestMode
        {
            get
            {
                return this._testMode;
            }
            // The comparison is exact and case-sensitive, so any other value, including null,
            // shows the Discovery caption.
            set
            {
                this._testMode = value;
                if (_testMode == "Sync")
                {
                    this.uctisTst.SetCaption("Sync Test");
                }
                else
                {
                    this.uctisTst.SetCaption("Discovery Test");
                }
                this.Invalidate();
            }
        }
        private string _testMode = "Discovery";
        #endregion

        // Required designer variable
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Label lbThreshold;
        private PathTextBox TextBoxCsvsFile;
        private Button btnBrsCsvsFile;
        private ErrorProvider ErrorProvider;
        private TableLayoutPanel tableLayoutPanel2;
        private CaptionedTextBox uctisTst;

        public ThresholdCsvsControl()
        {
            this.InitializeComponent();
        }

        #region Get, Set

        /// <summary>
        /// Thresholdテキストを取得・設定します。
        /// </summary>
        public string PathText
        {
            // Reads are trimmed, but the setter stores the value as given. Assigning a value
            // raises TextChanged, which runs validation.
            get => this.TextBoxCsvsFile.Text.Trim();
            set
            {
                this.TextBoxCsvsFile.Text = value;
            }
        }

        /// <summary>
        /// The error state comes only from the pink background set by ValidateFile or
        /// MarkPathError, so any other code that sets that color changes this result.
        /// </summary>
        public bool HasError() => this.TextBoxCsvsFile.BackColor == Color.Pink;

        #endregion

        /// <summary>
        /// The mark stays until the next text change validates the box again. This method does not
        /// call UpdateErrorStatus, so the main form's count is not changed here.
        /// </summary>
        public void MarkPathError(string message)
        {
            this.ErrorProvider.SetError(this.TextBoxCsvsFile, message);
            this.TextBoxCsvsFile.BackColor = Color.Pink;
        }

        private void btnBrsCsvsFile_Click(object sender, EventArgs e) {
            this.BrowseFile(this.TextBoxCsvsFile, "csvs");
        }

        #region Method

        /// <summary>
        /// Returns true only when the dialog closes with OK. A file under the startup folder is
        /// stored as a relative path. For example, with startup folder C:\App, choosing
        /// C:\App\th\a.csvs stores th\a.csvs.
        /// </summary>
        private bool BrowseFile(PathTextBox textBox, string extension) {
            bool chosen;
            using (OpenFileDialog openFileDialog = new OpenFileDialog()) {
                string startPath;
                // When GetFullPath throws on an invalid path, the dialog starts in the startup
                // folder instead.
                try {
                    startPath = Path.GetFullPath(path: textBox.Text);
                }
                catch {
                    startPath = Application.StartupPath;
                }
                openFileDialog.Title = "Load File";
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Filter = extension.ToUpper() + " Files (*." + extension + ")|*." + extension + "|All Files (*.*)|*.*";
                // A start path that is not an existing folder, such as a file path, is replaced by
                // its parent directory.
                openFileDialog.InitialDirectory = !Directory.Exists(path: startPath) ? Path.GetDirectoryName(path: startPath) : startPath;
                chosen = openFileDialog.ShowDialog() == DialogResult.OK;
                if (chosen)
                    textBox.Text = openFileDialog.FileName.Replace(oldValue: Application.StartupPath.TrimEnd('\\') + "\\", newValue: "");
            }
            return chosen;
        }

        private void TextBoxCsvsFile_TextChanged(object sender, EventArgs e) {
            this.ValidateFile(sender, "csvs");
        }

        private void ValidateFile(object sender, string extension) {
            PathTextBox textBox = sender as PathTextBox;
            if (textBox == null) {
                return;
            }
            // File.Exists resolves a relative path against the current directory. The extension
            // check ignores case, so ".CSVS" passes.
            if (File.Exists(textBox.Text) && textBox.Text.EndsWith("." + extension, StringComparison.OrdinalIgnoreCase)) {
                this.ErrorProvider.SetError(textBox, "");
                textBox.ResetBackColor();
            }
            else {
                this.ErrorProvider.SetError(textBox, "Select a \"." + extension + "\" file.");
                textBox.BackColor = Color.Pink;
            }
            this.UpdateErrorStatus();
        }

        public bool TestItemChecked {
            get => this.uctisTst.GetChecked();
            set {
                this.uctisTst.SetChecked(value);
            }
        }

        public CaptionedTextBox TestItemControl {
            get => this.uctisTst;
            private set {
            }
        }

        #endregion

        #region Event

        public event EventHandler CsvsPathChanged;

        /// <summary>
        /// CsvsPathChanged is raised here, when the test item's back color changes, with the test
        /// item as sender. The error status is then recomputed.
        /// </summary>
        private void uctisTst_BackColorChanged(object sender, EventArgs e) {
            EventHandler eventHandler = this.CsvsPathChanged;
            if (eventHandler != null) {
                eventHandler(sender, e);
            }
            this.UpdateErrorStatus();
        }
        #endregion

        #region 警告表示指示

        private void UpdateErrorStatus() {
            // Without a main form there is no shared count or status line to update.
            if (Program.GetMainForm() == null) {
                return;
            }
            try {
                MainForm mainForm = Program.GetMainForm();

                bool blnIsError = this.TestItemChecked;
                // An error counts only when the item is checked and the path box is pink.
                if (blnIsError && this.HasError()) {
                    // 设置错误
                    mainForm.SetStatus("Setting Error", Color.Red, true);
                    mainForm.OnSettingError();
                    // 每次只算１个錯誤
                    if (this.isErrorCounted == false) {
                        mainForm.ErrorCount = mainForm.ErrorCount + 1;
                        this.isErrorCounted = true;
                    }
                }
                else if (!blnIsError || (blnIsError && !this.HasError())) {
                    //エラー回復
                    if (this.isErrorCounted == true) {
                        // Removes this control's earlier increment. The count is clamped at zero.
                        mainForm.ErrorCount = mainForm.ErrorCount - 1;
                        if (mainForm.ErrorCount < 0)
                            mainForm.ErrorCount = 0;
                        this.isErrorCounted = false;
                    }
                }
                // 根据设定检查的结果，补充警告表示
                if (mainForm.ErrorCount == 0 && mainForm.StatusText.Contains("Test") == false) {
                    // "Ready" is shown only when no errors are counted and the status text does
                    // not contain "Test".
                    mainForm.SetStatus("Ready", Color.Cyan, false);
                }

            }
            catch {
            }
        }
        /// <summary>
        /// True while this control's error is included in mainForm.ErrorCount.
        /// </summary>
        private bool isErrorCounted;
        #endregion


        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text "*" is assigned before the TextChanged handler is attached. So no validation
        /// runs during construction, and the box starts without the error mark.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lbThreshold = new Label();
            this.TextBoxCsvsFile = new PathTextBox();
            this.btnBrsCsvsFile = new Button();
            this.ErrorProvider = new ErrorProvider(this.components);
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.uctisTst = new CaptionedTextBox();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();

            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.lbThreshold, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextBoxCsvsFile, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnBrsCsvsFile, 2, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Left;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(120, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tlpTholdMap";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(594, 34);
            this.tableLayoutPanel1.TabIndex = 51;

            this.lbThreshold.AutoSize = true;
            this.lbThreshold.Dock = DockStyle.Fill;
            this.lbThreshold.Location = new System.Drawing.Point(0, 0);
            this.lbThreshold.Margin = new Padding(0);
            this.lbThreshold.Name = "lbThreshold";
            this.lbThreshold.Size = new System.Drawing.Size(94, 34);
            this.lbThreshold.TabIndex = 11;
            this.lbThreshold.Text = "Threshold csvs File";
            this.lbThreshold.TextAlign = ContentAlignment.MiddleCenter;

            this.TextBoxCsvsFile.AllowDrop = true;
            this.TextBoxCsvsFile.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.TextBoxCsvsFile.AutoCompleteSource = AutoCompleteSource.FileSystem;
            this.TextBoxCsvsFile.Dock = DockStyle.Fill;
            this.TextBoxCsvsFile.Location = new System.Drawing.Point(97, 6);
            this.TextBoxCsvsFile.Margin = new Padding(3, 6, 3, 3);
            this.TextBoxCsvsFile.Name = "TextBoxCsvsFile";
            this.TextBoxCsvsFile.Size = new System.Drawing.Size(422, 22);
            this.TextBoxCsvsFile.TabIndex = 24;
            this.TextBoxCsvsFile.TabStop = false;
            this.TextBoxCsvsFile.Tag = "XC";
            this.TextBoxCsvsFile.Text = "*";
            this.TextBoxCsvsFile.TextChanged += new EventHandler(this.TextBoxCsvsFile_TextChanged);

            this.btnBrsCsvsFile.Dock = DockStyle.Fill;
            this.btnBrsCsvsFile.Location = new System.Drawing.Point(525, 3);
            this.btnBrsCsvsFile.Name = "btnBrsCsvsFile";
            this.btnBrsCsvsFile.Size = new System.Drawing.Size(66, 28);
            this.btnBrsCsvsFile.TabIndex = 25;
            this.btnBrsCsvsFile.TabStop = false;
            this.btnBrsCsvsFile.Tag = "XC";
            this.btnBrsCsvsFile.Text = "Browse...";
            this.btnBrsCsvsFile.UseVisualStyleBackColor = true;
            this.btnBrsCsvsFile.Click += new EventHandler(this.btnBrsCsvsFile_Click);

            this.ErrorProvider.ContainerControl = this;

            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel2.Controls.Add(this.uctisTst, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 1, 0);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel1";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(715, 34);
            this.tableLayoutPanel2.TabIndex = 52;

            this.uctisTst.BackColor = SystemColors.Control;
            this.uctisTst.BorderStyle = BorderStyle.FixedSingle;
            this.uctisTst.SetChecked(false);
            this.uctisTst.Dock = DockStyle.Fill;
            this.uctisTst.Font = new Font("Tahoma", 8.25F);
            this.uctisTst.SetCaption("Test Item");
            this.uctisTst.Location = new System.Drawing.Point(0, 0);
            this.uctisTst.Margin = new Padding(0);
            this.uctisTst.Name = "uctisTst";
            this.uctisTst.SetReadOnly(false);
            this.uctisTst.Size = new System.Drawing.Size(120, 34);
            this.uctisTst.SetLogMode(LogMode.A);
            this.uctisTst.TabIndex = 0;
            this.uctisTst.BackColorChanged += new EventHandler(this.uctisTst_BackColorChanged);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Margin = new Padding(0);
            this.Name = "UserControlTholdcsvs";
            this.Size = new System.Drawing.Size(715, 34);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
