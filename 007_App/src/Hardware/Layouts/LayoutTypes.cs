/*
 * Declares packed hardware layouts and their codes. ProfileBlock nests two ChannelSets of four
 * ChannelTables plus a ConfigBlock, matching Foundation.FirmwareBank byte for byte at 1840 bytes.
 */
using System.Runtime.InteropServices;

namespace Hardware.Layouts
{
    /// <summary>
    /// 120 bytes: the four arrays are marshalled as 15 ushorts each and are null in
    /// default(ChannelTable).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ChannelTable
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public ushort[] Primary;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public ushort[] Backup;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public ushort[] Tertiary;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        public ushort[] Spare;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ConfigBlock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
        public byte[] Payload;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
        public byte[] Mirror;
    }

    internal enum LinkState : byte
    {
        Down = 1,
        Up = 4,
    }

    internal enum SensorMode : byte
    {
        Idle = 0,
        Standby = 1,
        Sampling = 2,
        Burst = 16,
        Calibrating = 17,
        Locked = 18,
        Streaming = 19,
        Faulted = 31,
    }

    public enum DeviceKind : ushort
    {
        Unknown = 0,
        Touchscreen = 1,
        Mouse = 2,
        Touchpad = 3,
        Tablet = 4,
        Stylus = 5,
    }

    /// <summary>
    /// Four 120-byte tables, 480 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ChannelSet
    {
        public ChannelTable Primary;
        public ChannelTable Backup;
        public ChannelTable Tertiary;
        public ChannelTable Spare;
    }

    /// <summary>
    /// Channels takes 960 bytes inline, so Config begins at offset 960.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ProfileBlock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal ChannelSet[] Channels;
        internal ConfigBlock Config;
    }

    /// <summary>
    /// Unset and each Alt member alias a partner's number, so a value maps back to one name only.
    /// </summary>
    internal enum RateCode : ushort
    {
        Off = 0,
        Unset = 0,
        Slow = 44,
        SlowAlt = 44,
        Medium = 12,
        MediumAlt = 12,
        Fast = 16424,
        FastAlt = 16424,
        Turbo = 8,
        TurboAlt = 8,
        Max = 68,
        MaxAlt = 68,
        Ultra = 124,
        UltraAlt = 124,
    }

    /// <summary>
    /// Retired (242) is declared first but comes last from Enum.GetValues, which orders by value.
    /// </summary>
    internal enum ChipRevision : byte
    {
        Retired = 242,
        Rev6 = 6,
        Rev7 = 7,
        Rev11 = 11,
        Rev13 = 13,
        Rev14 = 14,
        Rev67 = 67,
    }

    internal enum ErrorCode : byte
    {
        Ok = 16,
        Warning = 17,
        Fault = 18,
        Unknown = 255,
    }

    /// <summary>
    /// Two ushorts then eight signed shorts, 20 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct CalibrationData
    {
        public ushort Offset;
        public ushort Scale;
        public short GainX;
        public short GainY;
        public short BiasX;
        public short BiasY;
        public short SkewX;
        public short SkewY;
        public short ThresholdX;
        public short ThresholdY;
    }

    /// <summary>
    /// Two uints then four single bytes, 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TimingRecord
    {
        public uint Start;
        public uint End;
        public byte Hours;
        public byte Minutes;
        public byte Seconds;
        public byte Milliseconds;
    }
}
