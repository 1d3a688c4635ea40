/*
 * TotalSize is Count * (Offset + Padding), so 4 * (12 + 4) = 64.
 */
namespace Calibration
{
    struct BlockLayout
    {
        public int Offset;
        public int Padding;
        public int Count;
        public int TotalSize()
        {
            return this.Count * (Offset + this.Padding);
        }
    }
}
