using System.Runtime.InteropServices;

namespace DeviceAccess
{
    /// <summary>
    /// The delta image check's reply (after the 4-byte FIFO header): per band left / inner / right
    /// the delta maximum and minimum, the processed maximum and the count over the minimum, as
    /// the check's report lists them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DeltaData
    {
        public short DeltaMaxLeft;
        public short DeltaMinLeft;
        public short DeltaMaxInner;
        public short DeltaMinInner;
        public short DeltaMaxRight;
        public short DeltaMinRight;
        public short ProcessedMaxLeft;
        public short ProcessedMaxInner;
        public short ProcessedMaxRight;
        public short MinCountLeft;
        public short MinCountInner;
        public short MinCountRight;

        public override string ToString()
        {
            return string.Format("Delta(L/In/R): ({0}, {1}), ({2}, {3}), ({4}, {5}); Proc Max(L/In/R): ({6}, {7}, {8}); MinCnt(L/In/R): ({9}, {10}, {11})",
                DeltaMaxLeft, DeltaMinLeft, DeltaMaxInner, DeltaMinInner, DeltaMaxRight, DeltaMinRight, ProcessedMaxLeft, ProcessedMaxInner, ProcessedMaxRight, MinCountLeft, MinCountInner, MinCountRight);
        }
    }

    /// <summary>Leading block of PacketHeader; nothing reads its content.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ByteReader
    {
    }

    /// <summary>The device state block of PacketSlot; nothing reads its content.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct DeviceSnapshot
    {
    }
}
