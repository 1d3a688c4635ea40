/*
 * Mutable value pair of integer X and Y grid coordinates.
 */
namespace Control
{
    struct GridPoint
    {
        public int X;
        public int Y;
        public GridPoint(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
    }
}
