using System.Drawing;
using System.Windows.Forms;

namespace Firmware
{
    /// <summary>
    /// Label panel: ShowText shows a text in Font and ForeColor; with FillEnabled set the panel
    /// is filled with FillColor, and with BorderWidth above zero it gets a border of BorderColor.
    /// </summary>
    public class ChannelView : Label
    {
        public Color FillColor { get; set; }
        public Color BorderColor { get; set; }
        public bool FillEnabled { get; set; }
        public bool e { get; set; }
        public int BorderWidth { get; set; }

        public void ShowText(string text)
        {
            Text = text;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (FillEnabled)
            {
                using (SolidBrush brush = new SolidBrush(FillColor))
                    pe.Graphics.FillRectangle(brush, ClientRectangle);
            }
            base.OnPaint(pe);
            if (BorderWidth > 0 && !BorderColor.IsEmpty)
                new BorderPainter(this, pe, BorderColor, BorderWidth);
        }
    }
}
