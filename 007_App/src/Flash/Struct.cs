/*
 * Packed nested layouts with the same shape as DiagnosticHeader: 15-ushort arrays in blocks of
 * four, four blocks per group, and FrameHeader holding two groups plus two 440-byte arrays, 1840
 * bytes in all.
 */
using System.Runtime.InteropServices;
namespace Flash
{
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct ChannelBlock
    {
        /// <summary>
        /// Each array takes 30 bytes inline, so a ChannelBlock is 120 bytes and a ChannelGroup is
        /// 480 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
        public ushort[] Sequence0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
        public ushort[] Sequence1;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
        public ushort[] Sequence2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=15)]
        public ushort[] Sequence3;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct FrameBlock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=440)]
        public byte[] Primary;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=440)]
        public byte[] Secondary;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct ChannelGroup
    {
        public ChannelBlock Block0;
        public ChannelBlock Block1;
        public ChannelBlock Block2;
        public ChannelBlock Block3;
    }
    
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct FrameHeader
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=2)]
        internal ChannelGroup[] Groups;
        /// <summary>
        /// Starts at offset 960, after the two groups.
        /// </summary>
        internal FrameBlock Frames;
    }
}
