using System.Drawing;
using System.Windows.Forms;

namespace Configuration
{
    /// <summary>
    /// Test-item header of a setting strip: a check box carrying the item's caption. The strips
    /// call it under three sets of names (Checked/ItemText/ReadOnly/State, SetChecked/SetCaption,
    /// setChecked/setLabelText). Checking it turns it green, which the strips hear as
    /// BackColorChanged and re-check their settings.
    /// </summary>
    public class CaptionedTextBox : UserControl
    {
        private readonly CheckBox checkBox = new CheckBox();

        public CaptionedTextBox()
        {
            checkBox.AutoSize = true;
            checkBox.Dock = DockStyle.Fill;
            checkBox.Font = new Font("Tahoma", 9f, FontStyle.Bold);
            checkBox.CheckedChanged += (s, e) => BackColor = checkBox.Checked ? Color.PaleGreen : SystemColors.Control;
            Controls.Add(checkBox);
            AutoSize = true;
        }

        public bool Checked { get => checkBox.Checked; set => checkBox.Checked = value; }
        public string ItemText { get => checkBox.Text; set => checkBox.Text = value; }
        public bool ReadOnly { get => !checkBox.Enabled; set => checkBox.Enabled = !value; }
        public LogMode State { get; set; }

        public bool GetChecked() { return Checked; }
        public bool getChecked() { return Checked; }
        public void SetChecked(bool value) { Checked = value; }
        public void setChecked(bool value) { Checked = value; }
        public void SetCaption(string text) { ItemText = text; }
        public void setLabelText(string text) { ItemText = text; }
        public void SetReadOnly(bool value) { ReadOnly = value; }
        public void setReadOnly(bool value) { ReadOnly = value; }
        public void SetLogMode(LogMode mode) { State = mode; }
        public void setLogMode(LogMode mode) { State = mode; }
    }
}
