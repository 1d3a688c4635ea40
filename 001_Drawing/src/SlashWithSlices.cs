/*
 * Quadrilateral cut into a row of four-cornered slices by splitting the edge from corner 0 to 1
 * and the edge from corner 3 to 2 into equal steps and joining the matching points. The
 * constructor builds the slices once. GetNeedDrawArea then fills at most one slice per point and
 * returns its corners, AreaComplete checks that all are filled, and ClearSliceAreas resets them.
 */
using System;
using System.Drawing;

namespace Drawing
{
    public class SlashWithSlices : BaseAreaWithSlices
    {
        public enum SlashType : int
        {
            BackSlash = 0,
            Slash
        }

        #region Properties

        public override PointF[] AreaByPoints
        {
            get
            {
                return this.Area;
            }
        }

        public PointF[] Area { get; private set; }
        public override BaseSliceArea[] Slices { get; protected set; }
        public SlashType Direction { get; private set; }

        #endregion

        /// <summary>
        /// Area needs at least four points: corners 0 and 3 start the first slice, and corners 1
        /// and 2 end the last.
        /// </summary>
        public SlashWithSlices(PointF[] area, SlashType direction, int sliceSize)
        {
            this.Area = area;
            this.Direction = direction;
            this.Slices = new SlashSliceArea[sliceSize];

            this.InitSliceAreas();
        }

        #region Private members

        private void InitBackSlashSliceAreas()
        {
            PointF point1 = new PointF(this.Area[0].X, this.Area[0].Y);
            PointF point2;
            PointF point3;
            PointF point4 = new PointF(this.Area[3].X, this.Area[3].Y);

            // Example: corner 0 at (0,0), corner 1 at (100,20) and four slices give a step of
            // (25,5), so division points fall at (25,5), (50,10), (75,15) and (100,20).
            var spaceBetweenPointsX = (this.Area[1].X - this.Area[0].X) / this.Slices.Length;
            var spaceBetweenPointsY = (this.Area[1].Y - this.Area[0].Y) / this.Slices.Length;

            // The 3-to-2 edge gets its own step, so the two edges need not be parallel or of equal
            // length.
            var spaceBetweenPointsX2 = (this.Area[2].X - this.Area[3].X) / this.Slices.Length;
            var spaceBetweenPointsY2 = (this.Area[2].Y - this.Area[3].Y) / this.Slices.Length;

            for (int i = 0; i < this.Slices.Length; i++)
            {
                // The far corners of each slice become the near corners of the next, so slices
                // share edges without overlapping.
                point2 = new PointF(point1.X + spaceBetweenPointsX, point1.Y + spaceBetweenPointsY);
                point3 = new PointF(point4.X + spaceBetweenPointsX2, point4.Y + spaceBetweenPointsY2);

                var points = new[] { point1, point2, point3, point4 };
                this.Slices[i] = new SlashSliceArea(points);

                point1 = point2;
                point4 = point3;
            }
        }

        private void InitSlashSliceAreas()
        {
            PointF point1 = new PointF(this.Area[0].X, this.Area[0].Y);
            PointF point2;
            PointF point3;
            PointF point4 = new PointF(this.Area[3].X, this.Area[3].Y);

            // The X step is stored negated and then subtracted, so corners still advance from
            // corner 0 toward 1 and from 3 toward 2.
            var spaceBetweenPointsX = (this.Area[0].X - this.Area[1].X) / this.Slices.Length;
            var spaceBetweenPointsY = (this.Area[1].Y - this.Area[0].Y) / this.Slices.Length;

            var spaceBetweenPointsX2 = (this.Area[3].X - this.Area[2].X) / this.Slices.Length;
            var spaceBetweenPointsY2 = (this.Area[2].Y - this.Area[3].Y) / this.Slices.Length;

            for (int i = 0; i < this.Slices.Length; i++)
            {
                point2 = new PointF(point1.X - spaceBetweenPointsX, point1.Y + spaceBetweenPointsY);
                point3 = new PointF(point4.X - spaceBetweenPointsX2, point4.Y + spaceBetweenPointsY2);

                var points = new[] { point1, point2, point3, point4 };
                this.Slices[i] = new SlashSliceArea(points);

                point1 = point2;
                point4 = point3;
            }
        }

        /// <summary>
        /// BackSlash uses the first builder; Slash, or any other value, uses the second.
        /// </summary>
        private void InitSliceAreas()
        {
            if (this.Direction == SlashType.BackSlash)
            {
                this.InitBackSlashSliceAreas();
            }
            else
            {
                this.InitSlashSliceAreas();
            }
        }

        #endregion

        #region Public members

        public override void ClearSliceAreas()
        {
            for (int i = 0; i < this.Slices.Length; i++)
            {
                this.Slices[i].ClearArea();
            }
        }

        /// <summary>
        /// An empty slice array gives true; the cast relies on the constructor creating only
        /// SlashSliceArea slices.
        /// </summary>
        public override bool AreaComplete()
        {
            if (this.Slices == null)
            {
                throw new Exception("Slices are null");
            }

            bool result = true;

            foreach (BaseSliceArea slice in this.Slices)
            {
                if (((SlashSliceArea)slice).Filled == false)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first newly filled slice's own Area array, not a copy, or null when no
        /// unfilled slice holds the point.
        /// </summary>
        public override PointF[] GetNeedDrawArea(Point p)
        {
            if (this.Slices == null)
            {
                throw new Exception("Slices are null");
            }

            PointF[] result = null;

            foreach (SlashSliceArea slice in this.Slices)
            {
                var flag = slice.NeedDrawTheArea(p);
                if (flag == true)
                {
                    result = slice.Area;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gives the enum name for defined values in place of the base class's "NotSlash".
        /// </summary>
        public override string GetCurrentAreaType()
        {
            return this.Direction.ToString();
        }

        #endregion
    }
}
