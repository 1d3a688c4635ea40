using System.Drawing;
using System.Windows.Forms;

namespace Firmware
{
    /// <summary>
    /// Label panel: A(text) shows a text in font f_ and colour b; with E set the panel is filled
    /// with colour a, and with D above zero it gets a border of colour B.
    /// </summary>
    public class ChannelView : Label
    {
        public Color a { get; set; }
        public Color b { get => ForeColor; set => ForeColor = value; }
        public Color B { get; set; }
        public bool E { get; set; }
        public bool e { get; set; }
        public Font f_ { get => Font; set => Font = value; }
        public int D { get; set; }

        public void A(string text)
        {
            Text = text;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (E)
            {
                using (SolidBrush brush = new SolidBrush(a))
                    pe.Graphics.FillRectangle(brush, ClientRectangle);
            }
            base.OnPaint(pe);
            if (D > 0 && !B.IsEmpty)
                new BorderPainter(this, pe, B, D);
        }
    }
}
