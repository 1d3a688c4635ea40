using System.Windows.Forms;

namespace Configuration
{
    /// <summary>
    /// Text box for a file or folder path: a file dropped on it replaces the text.
    /// </summary>
    public class PathTextBox : TextBox
    {
        protected override void OnDragEnter(DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
            base.OnDragEnter(e);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && files.Length > 0)
                Text = files[0];
            base.OnDragDrop(e);
        }
    }
}
