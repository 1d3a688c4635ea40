/*
 * Packed, sequential layouts for device packets; fields follow each other with no padding, so
 * sizes are plain sums, and const members add no bytes. PacketShort, PacketWord, PacketInfo,
 * PacketBody and PacketPayload have fixed sizes. PacketHeader and PacketSlot embed ByteReader and
 * DeviceSnapshot, so their sizes depend on those types.
 */
using System;
using System.Runtime.InteropServices;
namespace DeviceAccess
{
    /// <summary>
    /// Size is 2 + 2 + 8×2 = 20 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct PacketShort
    {
        public ushort Value0;
        public ushort Value1;
        public short Target0;
        public short Target1;
        public short Target2;
        public short Target3;
        public short Target4;
        public short Target5;
        public short Target6;
        public short Target7;
    }
    
    /// <summary>
    /// Size is 4 + 4 + 4×1 = 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct PacketWord
    {
        public uint Value0;
        public uint Value1;
        public byte Flag0;
        public byte Flag1;
        public byte Flag2;
        public byte Flag3;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct PacketHeader
    {
        public ByteReader Reader;
        /// <summary>
        /// The fifteen words start directly after Reader, at an offset equal to the marshaled size
        /// of ByteReader, and add 60 bytes.
        /// </summary>
        public uint Word0;
        public uint Word1;
        public uint Word2;
        public uint Word3;
        public uint Word4;
        public uint Word5;
        public uint Word6;
        public uint Word7;
        public uint Word8;
        public uint Word9;
        public uint Word10;
        public uint Word11;
        public uint Word12;
        public uint Word13;
        public uint Word14;
    }
    
    /// <summary>
    /// Size is 10 bytes: Flags at 0, reserved at 1, Param0–Param3 at 2–5, Value0 at 6 and Value1 at
    /// 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct PacketInfo
    {
        public const int Revision = 1;
        public PacketFlags Flags;
        private byte reserved;
        public byte Param0;
        public byte Param1;
        public byte Param2;
        public byte Param3;
        public ushort Value0;
        public ushort Value1;
    }
    
    /// <summary>
    /// Size is 12 bytes: eight single-byte fields at offsets 0–7, then Value0 at 8 and Value1 at
    /// 10.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct PacketBody
    {
        public const int Revision = 1;
        public byte Index;
        public byte Param0;
        public byte Param1;
        public PacketFlags Flags;
        public byte Param2;
        public byte Param3;
        public byte Param4;
        public byte Param5;
        public ushort Value0;
        public ushort Value1;
    }
    
    /// <summary>
    /// Sixteen ushorts make 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct PacketPayload
    {
        public ushort Word0;
        public ushort Word1;
        public ushort Word2;
        public ushort Word3;
        public ushort Word4;
        public ushort Word5;
        public ushort Word6;
        public ushort Word7;
        public ushort Word8;
        public ushort Word9;
        public ushort Word10;
        public ushort Word11;
        public ushort Word12;
        public ushort Word13;
        public ushort Word14;
        public ushort Word15;
    }
    
    /// <summary>
    /// Index is at offset 0 and Snapshot at 1, so the reserved fields follow at 1 plus the size of
    /// DeviceSnapshot, with no alignment gap.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct PacketSlot
    {
        public const int Id = 33;
        public byte Index;
        public DeviceSnapshot Snapshot;
        private ushort reserved0;
        private byte reserved1;
        private byte reserved2;
    }
}
