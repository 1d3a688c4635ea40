using System.Drawing;
using System.Windows.Forms;

namespace Firmware
{
    /// <summary>
    /// Progress bar: Value between Minimum and Maximum, drawn in BarColor (HighBarColor once it
    /// reaches HighPercent) on TrackColor with border BorderColor; ShowText writes a caption over
    /// it in CaptionFont and CaptionColor.
    /// </summary>
    public class Gauge : System.Windows.Forms.Control
    {
        public Color h_ { get; set; }
        public Color BarColor { get; set; }
        public Color TrackColor { get; set; }
        public Color BorderColor { get; set; }
        public Color CaptionColor { get; set; }
        public Color HighBarColor { get; set; }
        public Color I { get; set; }
        public bool k { get; set; }
        public Font CaptionFont { get; set; }
        public int HighPercent { get; set; }
        public int Maximum { get; set; }
        public int Minimum { get; set; }
        public int Value { get; set; }

        public Gauge()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public void ShowText(string text)
        {
            Text = text;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            using (SolidBrush back = new SolidBrush(TrackColor))
                g.FillRectangle(back, ClientRectangle);
            int span = Maximum - Minimum;
            int percent = span > 0 ? (Value - Minimum) * 100 / span : 0;
            Rectangle bar = new Rectangle(0, 0, Width * percent / 100, Height);
            using (SolidBrush fill = new SolidBrush(percent >= HighPercent ? HighBarColor : BarColor))
                g.FillRectangle(fill, bar);
            using (Pen border = new Pen(BorderColor))
                g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
            if (!string.IsNullOrEmpty(Text))
                TextRenderer.DrawText(g, Text, CaptionFont ?? Font, ClientRectangle, CaptionColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
