using System.Drawing;
using System.Windows.Forms;

namespace Firmware
{
    /// <summary>
    /// Progress bar: value E between d and D, drawn in i_ (h once it reaches c percent) on B with
    /// border C; A(text) writes a caption over it in hpq and H.
    /// </summary>
    public class Gauge : System.Windows.Forms.Control
    {
        public Color h_ { get; set; }
        public Color i_ { get; set; }
        public Color B { get; set; }
        public Color C { get; set; }
        public Color H { get; set; }
        public Color h { get; set; }
        public Color I { get; set; }
        public bool k { get; set; }
        public Font hpq { get; set; }
        public int c { get; set; }
        public int D { get; set; }
        public int d { get; set; }
        public int E { get; set; }

        public Gauge()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public void A(string text)
        {
            Text = text;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            using (SolidBrush back = new SolidBrush(B))
                g.FillRectangle(back, ClientRectangle);
            int span = D - d;
            int percent = span > 0 ? (E - d) * 100 / span : 0;
            Rectangle bar = new Rectangle(0, 0, Width * percent / 100, Height);
            using (SolidBrush fill = new SolidBrush(percent >= c ? h : i_))
                g.FillRectangle(fill, bar);
            using (Pen border = new Pen(C))
                g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
            if (!string.IsNullOrEmpty(Text))
                TextRenderer.DrawText(g, Text, hpq ?? Font, ClientRectangle, H, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
