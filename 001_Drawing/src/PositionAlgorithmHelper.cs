/*
 * Point-in-polygon tests, a polygon centroid and an integer clamp, all as independent static
 * helpers. Both containment tests count crossings of a horizontal ray with the polygon's edges and
 * treat an odd count as inside.
 */
using System;
using System.Drawing;
using System.Linq;

namespace Drawing
{
    public  class PositionAlgorithmHelper
    {
        /// <summary>
        /// Checks only the first nvert vertices (four by default), not area.Length, so area needs
        /// at least nvert entries. Because of short-circuiting, the division runs only when the
        /// edge's endpoints lie on opposite sides of point.Y, so their Y values never match.
        /// </summary>
        public static bool PositionPnpoly(PointF[] area, Point point, int nvert = 4)
        {
            int i, j;
            int c = 0;
            for (i = 0, j = nvert - 1; i < nvert; j = i++)
            {//以某目标点向右做水平射线，数数与多边形的交点数。如果是偶数，则点在多边形外；为奇数则在多边形内
                if (((area[i].Y > point.Y) != (area[j].Y > point.Y)) &&
                 (point.X < (area[j].X - area[i].X) * (point.Y - area[i].Y) / (area[j].Y - area[i].Y) + area[i].X))
                {
                    c++;
                }
            }
            if (c % 2 == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Toggles the result for each edge crossed to the left of testPoint. An edge counts only
        /// when one end lies strictly below the point and the other at or above it, so a vertex
        /// exactly at the point's height is not counted twice.
        /// </summary>
        public static bool IsPointInPolygon4(PointF[] polygon, PointF testPoint)
        {
            bool result = false;
            int j = polygon.Count() - 1;
            for (int i = 0; i < polygon.Count(); i++)
            {
                if (polygon[i].Y < testPoint.Y && polygon[j].Y >= testPoint.Y || polygon[j].Y < testPoint.Y && polygon[i].Y >= testPoint.Y)
                {
                    if (polygon[i].X + (testPoint.Y - polygon[i].Y) / (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < testPoint.X)
                    {
                        result = !result;
                    }
                }
                j = i;
            }
            return result;
        }
        /// <summary>
        /// Shoelace centroid over the first count nodes, closing the loop from the last node. For
        /// the square (0,0),(2,0),(2,2),(0,2), the sum k is 8, cx and cy are both 24, and A*3 is
        /// 24, giving (1,1). Vertex order does not matter because k carries the same sign in
        /// numerator and denominator. Zero area returns (0,0).
        /// </summary>
        public static PointF GetCentroid(PointF[] nodes, int count)
        {
            float cx = 0;
            float cy = 0;
            float A = 0;

            float k;
            PointF p1, p2;
            PointF p0 = nodes[count - 1];

            for (int i = 0; i < count; i++)
            {
                p1 = nodes[i];
                k = p1.Y * p0.X - p1.X * p0.Y;
                A += k;
                cx += (p1.X + p0.X) * k;
                cy += (p1.Y + p0.Y) * k;
                p0 = p1;
            }

            A *= 3;

            if (A != 0)
                return new PointF(cx = cx / A, cy = cy / A);

            return Point.Empty;
        }
        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }
    }
}
