/*
 * Axis-aligned rectangular slice that turns filled the first time a point lands inside it.
 * NeedDrawTheArea returns true only on that first hit, so later points over the same slice report
 * nothing until ClearArea resets the flag.
 */
using System;
using System.Linq;
using System.Drawing;

namespace Drawing
{
    public class RectangleSliceArea : BaseSliceArea
    {
        #region Properties

        /// <summary>
        /// Corners run top-left, top-right, bottom-right, bottom-left when y grows downward.
        /// </summary>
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
        public override bool Filled { get; protected set; }

        #endregion

        public RectangleSliceArea(RectangleF area)
        {
            this.Area = area;
            this.Filled = false;
        }

        #region Public members

        public override void ClearArea()
        {
            this.Filled = false;
        }

        public override bool NeedDrawTheArea(Point p)
        {
            if (!this.Filled)
            {
                // Shifts the point one unit up and left before testing; Point is a struct passed
                // by value, so the caller's point is unchanged.
                p.X--;
                p.Y--;

                // RectangleF.Contains includes the left and top edges but excludes the right and
                // bottom ones.
                if (this.Area.Contains((PointF)p))
                {
                    this.Filled = true;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        #endregion
    }
}
