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
        public short eqg;
        public short b;
        public short eqi;
        public short c;
        public short eqh;
        public short C;
        public short D;
        public short E;
        public short d;
        public short eqo;
        public short eqq;
        public short eqp;

        public override string ToString()
        {
            return string.Format("Delta(L/In/R): ({0}, {1}), ({2}, {3}), ({4}, {5}); Proc Max(L/In/R): ({6}, {7}, {8}); MinCnt(L/In/R): ({9}, {10}, {11})",
                eqg, b, eqi, c, eqh, C, D, E, d, eqo, eqq, eqp);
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
