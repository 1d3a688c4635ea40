/*
 * Holds a path to an executable and its argument text, and flags the path field when it does not
 * name an existing file of the wanted type. Browsing fills the path field, and every edit to it
 * runs ValidateFile. ValidateFile marks a failure with an error icon and a pink background, which
 * IsExeFileHighlighted later reads back. The getters return trimmed text.
 */
using System;
using System.Windows.Forms;
using Hardware.Callbacks;

namespace Common
{
    /// <summary>
    /// 3rd Party 프로그램
    /// </summary>
    public partial class TestItemControl : UserControl
    {
        public TestItemControl()
        {
            this.InitializeComponent();
        }

        public string GetExeFile() { return TextBoxExeFile.Text.Trim(); }
        public void SetExeFile(string aa) { TextBoxExeFile.Text = aa; }
        public string GetArgs() { return TextBoxArgs.Text.Trim(); }
        public void SetArgs(string aa) { TextBoxArgs.Text = aa; }

        #region - Method -
        public bool IsExeFileHighlighted()
        {
            // Pink is set only by ValidateFile, so this reports whether the last check of the path
            // failed.
            return (TextBoxExeFile.BackColor == System.Drawing.Color.Pink) ? true : false;
        }
        #endregion

        #region - Event Process -
        private void btnBrsExeFile_Click(object aa, EventArgs ab)
        {
            this.BrowseFile(TextBoxExeFile, "exe");
        }

        private bool BrowseFile(AutoCompleteTextBox aa, string ab)
        {
            bool ac;
            using (OpenFileDialog ad = new OpenFileDialog())
            {
                string ae;
                // Text that is not a valid path makes GetFullPath throw, so the dialog starts in
                // the startup folder instead.
                try { ae = System.IO.Path.GetFullPath(aa.Text); }
                catch { ae = Application.StartupPath; }

                ad.Title = "Load File";
                ad.Filter = ab.ToUpper() + " Files (*." + ab + ")|*." + ab + "|All Files (*.*)|*.*";
                // A folder path is used as is; a file path opens in its parent folder.
                ad.InitialDirectory = System.IO.Directory.Exists(ae) ? ae : System.IO.Path.GetDirectoryName(ae);
                ac = ad.ShowDialog() == DialogResult.OK;

                if (ac)
                {
                    // Paths under the startup folder become relative, e.g. C:\App\tools\t.exe with
                    // startup C:\App gives tools\t.exe; other paths stay absolute.
                    aa.Text = ad.FileName.Replace(Application.StartupPath.TrimEnd(new char[] { '\\' }) + "\\", "");
                }
            }
            return ac;
        }

        private void TextBoxExeFile_TextChanged(object aa, EventArgs ab)
        {
            ValidateFile(aa, "exe");
        }

        private void ValidateFile(object aa, string ab)
        {
            AutoCompleteTextBox ac = aa as AutoCompleteTextBox;
            if (ac == null) { return; }

            // A relative path is resolved against the startup folder, matching how BrowseFile
            // stores it.
            string ad = ac.Text;
            // Invalid path characters leave the text unchanged, so the File.Exists check below
            // fails and the error is shown.
            try { if (!System.IO.Path.IsPathRooted(ad)) { ad = System.IO.Path.Combine(Application.StartupPath, ad); } }
            catch (ArgumentException) { }
            // The extension test ignores case, so "TOOL.EXE" passes.
            if (System.IO.File.Exists(ad) && ac.Text.EndsWith("." + ab, StringComparison.OrdinalIgnoreCase))
            {
                ErrorProvider1.SetError(ac, "");
                ac.ResetBackColor();
            }
            else
            {
                ErrorProvider1.SetError(ac, "Select a \"." + ab + "\" file.");
                ac.BackColor = System.Drawing.Color.Pink;
            }
        }
        #endregion
    }
}
