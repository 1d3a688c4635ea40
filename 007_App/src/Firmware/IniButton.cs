using System.Drawing;
using System.Windows.Forms;

namespace Firmware
{
    /// <summary>Button framed by a rounded border of colour F (corner radius H) over a tint e.</summary>
    public class IniButton : Button
    {
        public Color e { get; set; }
        public Color F { get; set; }
        public int H { get; set; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            using (SolidBrush tint = new SolidBrush(e))
                new BorderPainter(this, pevent, F, 2, 1, H, tint);
        }
    }
}
