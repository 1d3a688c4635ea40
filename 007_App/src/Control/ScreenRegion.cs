using System.Drawing;

namespace Control
{
    /// <summary>
    /// Define a SelsaTia sensor pixel.
    /// </summary>
    class ScreenRegion
    {
        /// <summary>
        /// Access the bounds of the pixel.
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Set only by the constructors that take a cap value; the other constructors leave it
        /// false.
        /// </summary>
        public bool IsTagged { get; protected set; }

        public TouchFlags Category { get; private set; }

        /// <summary>
        /// Set only by the constructors that take a category; otherwise Category keeps its default
        /// value.
        /// </summary>
        public bool IsAssigned { get; protected set; }

        public uint Code { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x1">The left-hand side coordinate of the pixel.</param>
        /// <param name="y1">The top coordinate of the pixel.</param>
        /// <param name="x2">The right-hand side coordinate of the pixel.</param>
        /// <param name="y2">The bottom coordinate of the pixel.</param>
        public ScreenRegion(int x1, int y1, int x2, int y2)
        {
            // x2 and y2 are treated as exclusive edges: (2, 3, 10, 7) gives a 8 x 4 rectangle at
            // (2, 3). If x2 < x1 the width comes out negative.
            int left = x1;
            int top = y1;
            int width = x2 - x1;
            int height = y2 - y1;
            this.Bounds = new Rectangle(left, top, width, height);
            this.IsTagged = false;
            this.IsAssigned = false;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x1">The left-hand side coordinate of the pixel.</param>
        /// <param name="y1">The top coordinate of the pixel.</param>
        /// <param name="x2">The right-hand side coordinate of the pixel.</param>
        /// <param name="y2">The bottom coordinate of the pixel.</param>
        /// <param name="category">The category of the pixel.</param>
        public ScreenRegion(int x1, int y1, int x2, int y2, TouchFlags category)
            : this(x1, y1, x2, y2)
        {
            this.Category = category;
            this.IsAssigned = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x1">The left-hand side coordinate of the pixel.</param>
        /// <param name="y1">The top coordinate of the pixel.</param>
        /// <param name="x2">The right-hand side coordinate of the pixel.</param>
        /// <param name="y2">The bottom coordinate of the pixel.</param>
        /// <param name="cap">The cap value of the pixel.</param>
        public ScreenRegion(int x1, int y1, int x2, int y2, uint cap)
            : this(x1, y1, x2, y2)
        {
            this.Code = cap;
            this.IsTagged = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">Top left hand corner location of the pixel.</param>
        /// <param name="size">Width, height of the effective area of the pixel.</param>
        public ScreenRegion(Point location, Size size)
        {
            // IsTagged and IsAssigned are not set here and keep their default of false.
            this.Bounds = new Rectangle(location, size);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">Top left hand corner location of the pixel.</param>
        /// <param name="size">Width, height of the effective area of the pixel.</param>
        /// <param name="category">The category of the pixel.</param>
        public ScreenRegion(Point location, Size size, TouchFlags category)
            : this(location, size)
        {
            this.Category = category;
            this.IsAssigned = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">Top left hand corner location of the pixel.</param>
        /// <param name="size">Width, height of the effective area of the pixel.</param>
        /// <param name="cap">The cap value of the pixel.</param>
        public ScreenRegion(Point location, Size size, uint cap)
            : this(location, size)
        {
            this.Code = cap;
            this.IsTagged = true;
        }

        /// <summary>
        /// Steps run in a fixed order: shift to the area origin, then swap axes, then mirror X,
        /// then mirror Y. Mirroring uses the area after any swap, so the flips refer to the axes as
        /// they are after the exchange.
        /// </summary>
        public void ApplyTransform(int x1, int y1, int x2, int y2, bool exchangeAxes, bool switchX, bool switchY)
        {
            Point point = this.Bounds.Location;
            Size size = this.Bounds.Size;
            point -= new Size(x1, y1);
            Size area;
            if (exchangeAxes)
            {
                point = new Point(point.Y, point.X);
                // When the axes are exchanged, the area's width and height are swapped too, so the
                // later mirroring uses the new extents.
                area = new Size(y2 - y1, x2 - x1);
                size = new Size(size.Height, size.Width);
            }
            else
            {
                area = new Size(x2 - x1, y2 - y1);
            }
            if (switchX)
            {
                // Mirrors the far edge, not the left edge. With an area width of 10, X = 2 and
                // width 3, the cells 2..4 become 6..8, so the new X is 10 - (2 + 3 - 1) = 6.
                point = new Point(area.Width - (point.X + size.Width - 1), point.Y);
            }
            if (switchY)
            {
                // Same rule as for X: the bottom cell becomes the new top. Area height 8, Y = 1,
                // height 2 gives 8 - (1 + 2 - 1) = 6.
                point = new Point(point.X, area.Height - (point.Y + size.Height - 1));
            }
            this.Bounds = new Rectangle(point, size);
        }
    }
}
