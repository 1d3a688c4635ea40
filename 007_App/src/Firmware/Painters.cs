/*
 * Draws on a control from inside its Paint handler, doing all the work in the constructor.
 * BorderPainter outlines the sender with a square or rounded border and can fill the rounded
 * shape. ImageFitPainter draws a bitmap scaled to fit the sender, keeping its aspect ratio.
 */
namespace Firmware
{
    class BorderPainter
    {
        internal BorderPainter(object sender, System.Windows.Forms.PaintEventArgs e, System.Drawing.Color borderColor, int BorderWidth, int Offset = 0, float Radius = 0, System.Drawing.Brush fillBrush = null)
        {
            System.Drawing.Graphics g = e.Graphics;

            int width = ((System.Windows.Forms.Control)sender).Width;
            int height = ((System.Windows.Forms.Control)sender).Height;

            System.Drawing.Pen pen = new System.Drawing.Pen(borderColor, BorderWidth);

            if (Radius <= 0)
            {
                // Subtracting 1 keeps the right and bottom edges inside the control, and Offset
                // insets every side; a 100-wide control with Offset 5 gives x 5 and width 89.
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(Offset, Offset, width - 1 - (Offset * 2), height - 1 - (Offset * 2));
                g.DrawRectangle(pen, rect);
            }
            else
            {
                DrawRoundRectangle(g, pen, Offset, Offset, width - 1 - (Offset * 2), height - 1 - (Offset * 2), Radius, fillBrush);
            }
            pen.Dispose();
        }
        private static void DrawRoundRectangle(System.Drawing.Graphics g, System.Drawing.Pen pen, float x, float y, float w, float h, float r, System.Drawing.Brush fillBrush = null)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // The arcs run clockwise from the top-right corner, each a quarter ellipse r*2 across,
            // and the path joins them with straight edges.
            path.AddArc(x + w - r * 2, y, r * 2, r * 2, 270, 90);
            path.AddArc(x + w - r * 2, y + h - r * 2, r * 2, r * 2, 0, 90);
            path.AddArc(x, y + h - r * 2, r * 2, r * 2, 90, 90);
            path.AddArc(x, y, r * 2, r * 2, 180, 90);
            path.CloseFigure();
            // Filling before outlining keeps the pen stroke on top of the fill.
            if (fillBrush != null)
                g.FillPath(fillBrush, path);
            g.DrawPath(pen, path);
            path.Dispose();
        }
    }
    class ImageFitPainter
    {
        internal ImageFitPainter(object sender, System.Windows.Forms.PaintEventArgs e, System.Drawing.Bitmap bitmap)
        {
            System.Windows.Forms.Control control = (System.Windows.Forms.Control)sender;
            int W = control.Size.Height * bitmap.Size.Width / bitmap.Size.Height;
            int H = control.Size.Width * bitmap.Size.Height / bitmap.Size.Width;

            // W fits the bitmap to the control's height and H fits it to the width; if W
            // overflows, the width fit is used, else the height fit. For a 200x100 control and a
            // 400x100 bitmap, W is 400 > 200, so the image is drawn 200x50 at the top-left.
            if (W > control.Size.Width)
            {
                W = control.Size.Width;
            }
            else
            {
                H = control.Size.Height;
            }

            System.Drawing.Rectangle dest = new System.Drawing.Rectangle(0, 0, W, H);

            e.Graphics.DrawImage(bitmap, dest);
        }
    }

}
