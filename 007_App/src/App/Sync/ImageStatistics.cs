using System;
using System.Runtime.InteropServices;

namespace App.Sync
{
    /// <summary>
    /// Pack=1 keeps the fields byte-for-byte in device order, 41 bytes in total, so the struct can
    /// be filled straight from a reply buffer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ImageStatistics
    {
        /// <summary>
        /// Each group holds left, right and inner regions in that fixed order. Reordering the
        /// fields changes how the bytes map.
        /// </summary>
        public ushort NoiseCountLeft;

        public ushort NoiseCountRight;

        public ushort NoiseCountInner;

        public short DeltaMaxLeft;

        public short DeltaMaxRight;

        public short DeltaMaxInner;

        public short DeltaMinLeft;

        public short DeltaMinRight;

        public short DeltaMinInner;

        public ushort StddevLeft;

        public ushort StddevRight;

        public ushort StddevInner;

        public short ProcessedMaxLeft;

        public short ProcessedMaxRight;

        public short ProcessedMaxInner;

        public short ProcessedMinLeft;

        public short ProcessedMinRight;

        public short ProcessedMinInner;

        public byte PixelDa1MaxLeft;

        public byte PixelDa1MaxRight;

        public byte EdgeDa1MaxLeft;

        public byte EdgeDa1MaxRight;

        public byte InnerDa1Max;

        /// <summary>
        /// Prints one labelled line per group, each ending in a newline. StddevInner is not
        /// printed, and the DA1 values are printed as raw bytes.
        /// </summary>
        public override string ToString()
        {
            return string.Concat(
                string.Concat(
                    string.Concat(
                        string.Concat(
                            string.Concat(
                                string.Concat(
                                    string.Concat(
                                        string.Concat(
                                            string.Format("Noise count (L/R/Inner) = {0} {1} {2}", this.NoiseCountLeft, this.NoiseCountRight, this.NoiseCountInner) +
                                            Environment.NewLine, string.Format("Delta max (L/R/Inner) = {0} {1} {2}",
                                                this.DeltaMaxLeft, this.DeltaMaxRight, this.DeltaMaxInner), Environment.NewLine),
                                        string.Format("Delta min (L/R/Inner) = {0} {1} {2}", DeltaMinLeft, this.DeltaMinRight, this.DeltaMinInner),
                                        Environment.NewLine), string.Format("Stddev (L/R) = {0} {1}", this.StddevLeft, this.StddevRight),
                                    Environment.NewLine),
                                string.Format("Processed max (L/R/Inner) = {0} {1} {2}", this.ProcessedMaxLeft, this.ProcessedMaxRight, this.ProcessedMaxInner), Environment.NewLine),
                            string.Format("Processed min (L/R/Inner) = {0} {1} {2}", this.ProcessedMinLeft, this.ProcessedMinRight, this.ProcessedMinInner),
                            Environment.NewLine), string.Format("Pixel DA1 max (L/R) = {0} {1}", this.PixelDa1MaxLeft, this.PixelDa1MaxRight),
                        Environment.NewLine), string.Format("Edge DA1 max (L/R) = {0} {1}", this.EdgeDa1MaxLeft, this.EdgeDa1MaxRight),
                    Environment.NewLine), string.Format("Inner DA1 max = {0}", this.InnerDa1Max), Environment.NewLine);
        }
    }
}
