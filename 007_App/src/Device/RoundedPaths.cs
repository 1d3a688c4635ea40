namespace Device {
    public static class RoundedPaths {
        /// <summary>
        /// Builds an outline of bounds whose chosen corners are quarter-circle arcs of the given
        /// diameter and whose other corners stay square; the caller owns and must dispose the
        /// returned path.
        /// </summary>
        public static System.Drawing.Drawing2D.GraphicsPath CreateRoundedPath(System.Drawing.Rectangle bounds, int diameter, CornerStyle style, bool inset) {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // Rectangle.Right and Bottom lie one pixel past the last pixel, so inset pulls the
            // right and bottom edges in by one. Example: bounds (0,0,100,40) with diameter 10 puts
            // the top-right arc box at x=89, so its outer edge is x=99.
            int offset = inset ? 1 : 0;
            switch (style) {
            case CornerStyle.None:
                // Diameter and inset have no effect here.
                path.AddRectangle(bounds);
                break;
            case CornerStyle.All:
                // Start angles follow GDI+ clockwise degrees from the positive x axis: 180 is
                // top-left, 270 top-right, 0 bottom-right and 90 bottom-left. Consecutive segments
                // in one open figure are joined by straight lines, and those joins form the
                // straight edges.
                path.AddArc(bounds.X, bounds.Y, diameter, diameter, 180f, 90f);
                path.AddArc(bounds.Right - diameter - offset, bounds.Y, diameter, diameter, 270f, 90f);
                path.AddArc(bounds.Right - diameter - offset, bounds.Bottom - diameter - offset, diameter, diameter, 0f, 90f);
                path.AddArc(bounds.X, bounds.Bottom - diameter - offset, diameter, diameter, 90f, 90f);
                break;
            case CornerStyle.Left:
                path.AddArc(bounds.X, bounds.Y, diameter, diameter, 180f, 90f);
                // The right edge runs downward so the joins to the top-left arc and then to the
                // bottom-left arc trace the outline in order.
                path.AddLine(bounds.Right - offset, bounds.Y, bounds.Right - offset, bounds.Bottom - offset);
                path.AddArc(bounds.X, bounds.Bottom - diameter - offset, diameter, diameter, 90f, 90f);
                break;
            case CornerStyle.Right:
                path.AddArc(bounds.Right - diameter - offset, bounds.Y, diameter, diameter, 270f, 90f);
                path.AddArc(bounds.Right - diameter - offset, bounds.Bottom - diameter - offset, diameter, diameter, 0f, 90f);
                // The left edge ends at the top-left corner, so closing the figure draws the top
                // edge back to the first arc.
                path.AddLine(bounds.X, bounds.Bottom - offset, bounds.X, bounds.Y);
                break;
            case CornerStyle.Top:
                path.AddArc(bounds.X, bounds.Y, diameter, diameter, 180f, 90f);
                path.AddArc(bounds.Right - diameter - offset, bounds.Y, diameter, diameter, 270f, 90f);
                path.AddLine(bounds.Right - offset, bounds.Bottom - offset, bounds.X, bounds.Bottom - offset);
                break;
            case CornerStyle.Bottom:
                path.AddArc(bounds.Right - diameter - offset, bounds.Bottom - diameter - offset, diameter, diameter, 0f, 90f);
                path.AddArc(bounds.X, bounds.Bottom - diameter - offset, diameter, diameter, 90f, 90f);
                path.AddLine(bounds.X, bounds.Y, bounds.Right - offset, bounds.Y);
                break;
            case CornerStyle.BottomLeft:
                path.AddArc(bounds.X, bounds.Bottom - diameter - offset, diameter, diameter, 90f, 90f);
                path.AddLine(bounds.X, bounds.Y, bounds.Right - offset, bounds.Y);
                path.AddLine(bounds.Right - offset, bounds.Y, bounds.Right - offset, bounds.Bottom - offset);
                break;
            case CornerStyle.BottomRight:
                path.AddArc(bounds.Right - diameter - offset, bounds.Bottom - diameter - offset, diameter, diameter, 0f, 90f);
                path.AddLine(bounds.X, bounds.Bottom - offset, bounds.X, bounds.Y);
                path.AddLine(bounds.X, bounds.Y, bounds.Right - offset, bounds.Y);
                break;
            }
            // Closing adds the last straight edge, from the final point back to the figure's
            // start.
            path.CloseFigure();
            return path;
        }
    }
}
