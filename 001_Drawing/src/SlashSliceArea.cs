/*
 * Slice bounded by a polygon that turns filled the first time a point falls inside it. Like the
 * rectangle slice, it shifts the point one unit up and left and returns true only on that first
 * hit, until ClearArea resets it.
 */
using System.Drawing;

namespace Drawing
{
    public class SlashSliceArea : BaseSliceArea
    {
        #region Properties

        public override PointF[] AreaByPoints
        {
            get
            {
                return this.Area;
            }
        }

        public PointF[] Area { get; private set; }
        public override bool Filled { get; protected set; }

        #endregion

        public SlashSliceArea(PointF[] area)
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
            if (this.Filled == false)
            {
                p.X--;
                p.Y--;

                // Containment is left to PositionAlgorithmHelper.PositionPnpoly with a fixed 4;
                // the slices SlashWithSlices builds have four corners each.
                if (PositionAlgorithmHelper.PositionPnpoly(this.Area, p, 4))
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
