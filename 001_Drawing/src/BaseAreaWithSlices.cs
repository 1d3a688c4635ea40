/*
 * Abstract shape divided into slices: subclasses give the outline, reset and check each slice's
 * fill state, and return the outline of the slice a point newly fills.
 */
using System.Drawing;

namespace Drawing
{
    public abstract class BaseAreaWithSlices
    {
        #region Properties

        public abstract PointF[] AreaByPoints { get; }
        public abstract BaseSliceArea[] Slices { get; protected set; }

        #endregion

        #region Methods

        public abstract void ClearSliceAreas();
        public abstract bool AreaComplete();
        public abstract PointF[] GetNeedDrawArea(Point p);
        public virtual string GetCurrentAreaType()
        {
            return "NotSlash";
        }

        #endregion
    }
}
