/*
 * Declares firmware header, command, response and access codes, together with nested packed tables
 * for firmware slot banks. FirmwareBank holds two FirmwareSlots, each made of four
 * FirmwareChannelTable values built from 15-element ushort arrays. These are followed by a
 * FirmwareDataBlock of two 440-byte arrays. The whole bank marshals to 1840 bytes, a count that
 * follows from Pack = 1.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Foundation
{
    [System.Flags]
    internal enum FirmwareFlags : byte
    {
        Boot = 1,
        Debug = 2,
        Secure = 4,
    }

    /// <summary>
    /// Eight single bytes, then Crc at offset 8 and Signature at offset 10, 12 bytes; Version is a
    /// constant, not a field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FirmwareHeader
    {
        public const int Version = 1;
        public byte Major;
        public byte Minor;
        public byte Patch;
        public FirmwareFlags Flags;
        public byte Reserved;
        public byte Size;
        public byte Build;
        public byte Revision;
        public ushort Crc;
        public ushort Signature;
    }

    public enum FirmwareCommand : byte
    {
        Nop = 0,
        Reset = 1,
        Erase = 2,
        Program = 3,
        Verify = 5,
        Boot = 16,
        Update = 144,
        Rollback = 150,
        Status = 153,
        Info = 159,
        Abort = 255,
    }

    [System.Flags]
    internal enum FirmwareCapabilities : uint
    {
        Upgrade = 1u,
        Downgrade = 2u,
    }

    internal enum FirmwareStage : byte
    {
        Idle = 0,
        Loading = 1,
        Failed = 255,
    }

    [System.Flags]
    internal enum FirmwareAlerts : byte
    {
        Warning = 16,
        Critical = 32,
    }

    /// <summary>
    /// Same descriptions and sbyte values as Common.ConfigFilterType, starting at Invalid = -1.
    /// </summary>
    internal enum SignalFilterType : sbyte
    {
        [Description("Invalid")]
        Invalid = -1,
        [Description("LPF")]
        LowPass = 0,
        [Description("HPF")]
        HighPass = 1,
        [Description("BPF")]
        BandPass = 2,
        [Description("APF")]
        AllPass = 3,
        [Description("Undefined")]
        Undefined = 4,
    }

    /// <summary>
    /// Four 120-byte tables, 480 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FirmwareSlots
    {
        public FirmwareChannelTable SlotA;
        public FirmwareChannelTable SlotB;
        public FirmwareChannelTable SlotC;
        public FirmwareChannelTable SlotD;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FirmwareBank
    {
        /// <summary>
        /// Two inline FirmwareSlots take 960 bytes, so Config starts at offset 960.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        internal FirmwareSlots[] Slots;
        internal FirmwareDataBlock Config;
    }

    /// <summary>
    /// Unset and each Alt member share a number with a partner, so a value converts back to only
    /// one name.
    /// </summary>
    internal enum FirmwareRate : ushort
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
    /// 10 bytes; the private reserved byte holds offset 1 so Index stays at offset 2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FirmwareRecord
    {
        public const int Version = 1;
        public FirmwareFlags Flags;
        private byte reserved;
        public byte Index;
        public byte Channel;
        public byte Extra;
        public byte Port;
        public ushort Address;
        public ushort Length;
    }

    /// <summary>
    /// Kind and the reserved fields take 5 bytes; the rest is the size of
    /// Hardware.Layouts.InfoRecord.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FirmwarePayload
    {
        public const int Size = 33;
        public byte Kind;
        public Hardware.Layouts.InfoRecord Rate;
        private ushort reservedWord;
        private byte reservedByte1;
        private byte reservedByte2;
    }

    /// <summary>
    /// Differs from ResponseCode from Nack on (Nack is 8 here, 9 there) and from ResponseStatus
    /// from Pending on (10 here, 128 there).
    /// </summary>
    internal enum FirmwareResponse : byte
    {
        Ok = 0,
        Busy = 1,
        Retry = 2,
        Timeout = 3,
        Abort = 4,
        Reset = 5,
        Ready = 6,
        Idle = 7,
        Nack = 8,
        Ack = 9,
        Pending = 10,
        Done = 11,
        Unknown = 12,
        Invalid = 14,
        Secure = 128,
        SecureBusy = 129,
        SecureFault = 130,
    }

    internal enum FirmwareAccess : byte
    {
        Read = 0,
        Write = 1,
        Verify = 2,
        Erase = 4,
    }

    internal enum FirmwareMagic : ushort
    {
        Max = 65535,
        Pattern1 = 39321,
        Pattern2 = 43690,
    }

    /// <summary>
    /// Four arrays marshalled as 15 ushorts each, 30 bytes per array and 120 in all; each array is
    /// null in a default instance.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FirmwareChannelTable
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

    /// <summary>
    /// Two 440-byte arrays, 880 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FirmwareDataBlock
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
        public byte[] Payload;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 440)]
        public byte[] Mirror;
    }

    internal enum FirmwareLinkState : byte
    {
        Down = 1,
        Up = 4,
    }
}
