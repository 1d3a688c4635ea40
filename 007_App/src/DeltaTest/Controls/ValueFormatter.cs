using System.Windows.Forms;

namespace DeltaTest.Controls
{
    /// <summary>
    /// "Lock VID/PID" strip of the Options page: a lock check box and the VID and PID text boxes
    /// (SetLockDevice sets the lock, SetVid the VID, SetPid the PID).
    /// </summary>
    public class ValueFormatter : UserControl
    {
        private readonly CheckBox lockBox = new CheckBox();
        private readonly TextBox vidBox = new TextBox();
        private readonly TextBox pidBox = new TextBox();

        public ValueFormatter()
        {
            TableLayoutPanel layout = new TableLayoutPanel { ColumnCount = 5, RowCount = 1, Dock = DockStyle.Fill, Margin = new Padding(0) };
            lockBox.Text = "Lock VID/PID";
            lockBox.AutoSize = true;
            lockBox.Anchor = AnchorStyles.Left;
            lockBox.CheckedChanged += (s, e) => vidBox.Enabled = pidBox.Enabled = lockBox.Checked;
            vidBox.Enabled = pidBox.Enabled = false;
            layout.Controls.Add(lockBox, 0, 0);
            layout.Controls.Add(new Label { Text = "VID", AutoSize = true, Anchor = AnchorStyles.Left }, 1, 0);
            layout.Controls.Add(vidBox, 2, 0);
            layout.Controls.Add(new Label { Text = "PID", AutoSize = true, Anchor = AnchorStyles.Left }, 3, 0);
            layout.Controls.Add(pidBox, 4, 0);
            Controls.Add(layout);
        }

        public bool LockDevice { get => lockBox.Checked; set => lockBox.Checked = value; }
        public string Vid { get => vidBox.Text; set => vidBox.Text = value; }
        public string Pid { get => pidBox.Text; set => pidBox.Text = value; }

        public void SetLockDevice(bool value) { LockDevice = value; }
        public void SetVid(string text) { Vid = text; }
        public void SetPid(string text) { Pid = text; }
    }

    /// <summary>Read position of the window's data; it carries no members until a caller needs one.</summary>
    internal class Cursor
    {
    }
}
