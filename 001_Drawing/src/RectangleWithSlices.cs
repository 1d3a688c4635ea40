/*
 * Rectangle cut into equal strips along one axis, each a RectangleSliceArea built once by the
 * constructor. Callers feed points into GetNeedDrawArea, which fills the first unfilled strip
 * under the point and returns its corners. AreaComplete reports when all strips are filled, and
 * ClearSliceAreas resets them for reuse.
 */
using System;
using System.Drawing;

namespace Drawing
{
    public class RectangleWithSlices : BaseAreaWithSlices
    {
        public enum BarDirection : int
        {
            Vertical = 0,
            Horizontal
        }

        #region Properties

        public override PointF[] AreaByPoints
        {
            get
            {
                var rect = this.Area;
                float x = (float)rect.X;
                float y = (float)rect.Y;
                float w = (float)rect.Width;
                float h = (float)rect.Height;

                var p1 = new PointF(x, y);
                var p2 = new PointF(x + w, y);
                var p3 = new PointF(x + w, y + h);
                var p4 = new PointF(x, y + h);

                return new[] { p1, p2, p3, p4 };
            }
        }

        public RectangleF Area { get; private set; }
        public override BaseSliceArea[] Slices { get; protected set; }
        public BarDirection Direction { get; private set; }

        #endregion

        /// <summary>
        /// sliceSize is the strip count; zero leaves Slices empty, so AreaComplete returns true and
        /// GetNeedDrawArea returns null, while a negative count throws from the array allocation.
        /// </summary>
        public RectangleWithSlices(RectangleF area, BarDirection direction, int sliceSize)
        {
            this.Area = area;
            this.Direction = direction;
            this.Slices = new RectangleSliceArea[sliceSize];

            this.InitSliceAreas();
        }

        #region Private members

        private void InitSliceAreasByX()
        {
            float x = this.Area.X;
            float y = this.Area.Y;

            // Example: width 100 and 4 slices give strips starting at X, X+25, X+50 and X+75.
            float width = (float)this.Area.Width / Slices.Length;
            float height = (float)this.Area.Height;

            for (int i = 0; i < this.Slices.Length; i++)
            {
                // Each strip is one unit wider than the step, so neighbours overlap by one unit
                // and no gap is left at strip borders; a point in an overlap goes to the earlier
                // strip if that one is still unfilled.
                var rect = new RectangleF(x, y, (width + 1), height);
                this.Slices[i] = new RectangleSliceArea(rect);

                x = x + width;
            }
        }

        private void InitSliceAreasByY()
        {
            float x = this.Area.X;
            float y = this.Area.Y;

            float width = (float)this.Area.Width;
            float height = (float)this.Area.Height / Slices.Length;

            for (int i = 0; i < this.Slices.Length; i++)
            {
                var rect = new RectangleF(x, y, width, (height + 1));
                this.Slices[i] = new RectangleSliceArea(rect);

                y = y + height;
            }
        }

        /// <summary>
        /// Horizontal lays strips side by side across the width; Vertical, or any other value,
        /// stacks them down the height.
        /// </summary>
        private void InitSliceAreas()
        {
            if (this.Direction == BarDirection.Horizontal)
            {
                this.InitSliceAreasByX();
            }
            else
            {
                this.InitSliceAreasByY();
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
        /// Stops at the first unfilled slice; the foreach cast relies on the constructor filling
        /// Slices with RectangleSliceArea.
        /// </summary>
        public override bool AreaComplete()
        {
            if (this.Slices == null)
            {
                throw new Exception("Slices are null");
            }

            bool result = true;

            foreach (RectangleSliceArea slice in this.Slices)
            {
                if (slice.Filled == false)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Walks slices in order and returns the bounds of the first one this point newly fills, or
        /// null. A hit marks that slice filled, so each call changes state and fills at most one
        /// slice.
        /// </summary>
        public RectangleF? GetNeedDrawRectangleArea(Point p)
        {
            if (this.Slices == null)
            {
                throw new Exception("Slices are null");
            }

            RectangleF? result = null;

            foreach (RectangleSliceArea slice in this.Slices)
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

        public override PointF[] GetNeedDrawArea(Point p)
        {
            var rect = this.GetNeedDrawRectangleArea(p);

            if (rect == null)
            {
                return null;
            }

            // rect is non-null here; the null-conditional reads give float? values that are cast
            // back to float.
            float x = (float)rect?.X;
            float y = (float)rect?.Y;
            float w = (float)rect?.Width;
            float h = (float)rect?.Height;

            var p1 = new PointF(x, y);
            var p2 = new PointF(x + w, y);
            var p3 = new PointF(x + w, y + h);
            var p4 = new PointF(x, y + h);

            return new[] { p1, p2, p3, p4 };
        }

        #endregion
    }
}
