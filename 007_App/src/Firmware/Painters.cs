namespace Firmware
{
    class BorderPainter
    {
        internal BorderPainter(object sender, System.Windows.Forms.PaintEventArgs e, System.Drawing.Color c, int BorderWidth, int Offset = 0, float Radius = 0, System.Drawing.Brush BackColor = null)
        {
            System.Drawing.Graphics g = e.Graphics;

            int W = ((System.Windows.Forms.Control)sender).Width;
            int H = ((System.Windows.Forms.Control)sender).Height;

            System.Drawing.Pen _Pen = new System.Drawing.Pen(c, BorderWidth);

            if (Radius <= 0)
            {
                // DrawRectangle reaches x+width inclusive, so the extra 1 keeps the right and
                // bottom edges inside the control. Offset insets every side.
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(Offset, Offset, W - 1 - (Offset * 2), H - 1 - (Offset * 2));
                g.DrawRectangle(_Pen, rect);
            }
            else
            {
                DrawRoundRectangle(g, _Pen, Offset, Offset, W - 1 - (Offset * 2), H - 1 - (Offset * 2), Radius, BackColor);
            }
            _Pen.Dispose();
        }
        private static void DrawRoundRectangle(System.Drawing.Graphics g, System.Drawing.Pen _Pen, float x, float y, float w, float h, float r, System.Drawing.Brush BackColor = null)
        {
            System.Drawing.Drawing2D.GraphicsPath rec = new System.Drawing.Drawing2D.GraphicsPath();
            rec.AddArc(x + w - r * 2, y, r * 2, r * 2, 270, 90);
            rec.AddArc(x + w - r * 2, y + h - r * 2, r * 2, r * 2, 0, 90);
            rec.AddArc(x, y + h - r * 2, r * 2, r * 2, 90, 90);
            rec.AddArc(x, y, r * 2, r * 2, 180, 90);
            rec.CloseFigure();
            // The fill goes first so the border is drawn over it.
            if (BackColor != null)
                g.FillPath(BackColor, rec);
            g.DrawPath(_Pen, rec);
            rec.Dispose();
        }
    }
    class ImageFitPainter
    {
        internal ImageFitPainter(object sender, System.Windows.Forms.PaintEventArgs e, System.Drawing.Bitmap B)
        {
            System.Windows.Forms.Control s = (System.Windows.Forms.Control)sender;
            // W is the width at full control height and H the height at full control width, both
            // keeping the bitmap's ratio. For a 200x100 control and a 400x100 bitmap, W=400
            // exceeds 200, so a 200x50 image is drawn.
            int W = s.Size.Height * B.Size.Width / B.Size.Height;
            int H = s.Size.Width * B.Size.Height / B.Size.Width;

            if (W > s.Size.Width)
            {
                W = s.Size.Width;
            }
            else
            {
                H = s.Size.Height;
            }

            // The image is anchored at the top-left, not centred.
            System.Drawing.Rectangle dest = new System.Drawing.Rectangle(0, 0, W, H);

            e.Graphics.DrawImage(B, dest);
        }
    }

}
