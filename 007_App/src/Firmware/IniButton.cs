using System.Drawing;
using System.Windows.Forms;

namespace Firmware
{
    /// <summary>
    /// Button framed by a rounded border of BorderColor (corner radius CornerRadius) over a
    /// TintColor tint.
    /// </summary>
    public class IniButton : Button
    {
        public Color TintColor { get; set; }
        public Color BorderColor { get; set; }
        public int CornerRadius { get; set; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            using (SolidBrush tint = new SolidBrush(TintColor))
                new BorderPainter(this, pevent, BorderColor, 2, 1, CornerRadius, tint);
        }
    }
}
