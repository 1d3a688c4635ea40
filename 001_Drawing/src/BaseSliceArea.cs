/*
 * Abstract single slice holding a fill flag that NeedDrawTheArea sets when a tested point first
 * lands inside.
 */
using System.Drawing;

namespace Drawing
{
    public abstract class BaseSliceArea
    {
        #region Properties

        public abstract PointF[] AreaByPoints { get; }
        public abstract bool Filled { get; protected set; }

        #endregion

        public abstract void ClearArea();
        public abstract bool NeedDrawTheArea(Point p);
    }
}
