/*
 * A file-path text box with a Browse button and an error provider. Every text change checks
 * File.Exists and marks a missing file with a pink background and a message. HasError reads that
 * background back, so the colour itself is the error state, and ShowError sets the same state from
 * outside.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Common {
	public partial class CsvFileControl : UserControl {
		public CsvFileControl() {
			InitializeComponent();
		}

		#region properties

		[Browsable(true)]
		public string FilePath {
			get {
				return TextBoxCsvsFile.Text.Trim();
			}
			set {
				TextBoxCsvsFile.Text = value;
			}
		}

		#endregion

		#region Functions

		public Boolean HasError() {
			if (TextBoxCsvsFile.BackColor == Color.Pink) {
				return true;
			}
			return false;
		}

		public void ShowError(string message) {
			errorProviderBinSetting.SetError(TextBoxCsvsFile, message);
			TextBoxCsvsFile.BackColor = Color.Pink;
		}

		#endregion

		#region UI event handle

		void btnBrsCsvsFile_Click(object sender, EventArgs e) {
			BrowseFile(TextBoxCsvsFile);
		}
		bool BrowseFile(Hardware.Callbacks.AutoCompleteTextBox textBox) {
			bool selected;
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				string fullPath;
				// If the current text is not a valid path, GetFullPath throws and the dialog falls
				// back to the application's startup folder.
				try { fullPath = System.IO.Path.GetFullPath(textBox.Text); } catch { fullPath = System.Windows.Forms.Application.StartupPath; }
				dialog.Title = "Load File";
				dialog.RestoreDirectory = true;
				// An existing folder opens as is; otherwise the parent folder of the path is used.
				dialog.InitialDirectory = Directory.Exists(fullPath)
					? fullPath
					: Path.GetDirectoryName(fullPath)
				; ;
				selected = dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK;
				if (selected) {
					// Paths under the startup folder are stored relative: with startup folder
					// C:\Tool, choosing C:\Tool\data\a.csv leaves data\a.csv in the box.
					textBox.Text = dialog.FileName.Replace(System.Windows.Forms.Application.StartupPath.TrimEnd(new char[] { '\\' }) + "\\", "");
				}
			}
			return selected;
		}

		void TextBoxCsvsFile_TextChanged(object sender, EventArgs e) {
			ValidateFileTextBox(sender);
		}

		void ValidateFileTextBox(object sender) {
			Hardware.Callbacks.AutoCompleteTextBox textBox = sender as Hardware.Callbacks.AutoCompleteTextBox;
			if (textBox == null) {
				return;
			}

			if (File.Exists(textBox.Text)) {
				errorProviderBinSetting.SetError(textBox, "");
				textBox.ResetBackColor();
			} else {
				errorProviderBinSetting.SetError(textBox, "Please select a file.");
				textBox.BackColor = Color.Pink;
			}
		}

		#endregion
	}
}
