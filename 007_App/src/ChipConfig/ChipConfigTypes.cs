/*
 * Declares enums and Pack = 1 structs for filter blocks, equalizer and counter records, and
 * response codes, with no logic of their own. Several types repeat shapes found in other
 * namespaces: FilterType matches SensorFilterType, and RateSetting matches FirmwareRate and
 * RateCode. They are still distinct types and need explicit casts between them.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ChipConfig
{
    internal enum FilterMode : byte
    {
        Off = 0,
        Standby = 1,
        Active = 2,
        Mute = 16,
        Pending = 17,
        Hold = 18,
        Test = 19,
        Error = 31,
    }

    [System.Flags]
    internal enum FilterOptions : byte
    {
        Invert = 1,
        Smooth = 2,
        Clamp = 4,
    }

    /// <summary>
    /// 12 bytes: eight single bytes, then the ushort Address at offset 8 and Length at offset 10.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FilterBlock
    {
        /// <summary>
        /// A constant, not an instance field, so it adds no bytes to the layout.
        /// </summary>
        public const int Version = 1;
        public byte Command;
        public byte Index;
        public byte Channel;
        public FilterOptions Options;
        public byte Extra;
        public byte Port;
        public byte Lane;
        public byte Bank;
        public ushort Address;
        public ushort Length;
    }

    public enum FilterKind : byte
    {
        Unset = 0,
        Custom = 1,
        Preset = 2,
        Auto = 3,
        Manual = 16,
        Bypass = 144,
        Tuned = 150,
        Locked = 159,
        Invalid = 255,
    }

    [System.Flags]
    internal enum ExtendedFlags : uint
    {
        Primary = 1u,
        Secondary = 2u,
    }

    internal enum BypassState : byte
    {
        Off = 0,
        On = 1,
        Forced = 255,
    }

    [System.Flags]
    internal enum NotifyFlags : byte
    {
        Alert = 16,
        Warning = 32,
    }

    internal enum FilterType : byte
    {
        [Description("Invalid")]
        Invalid = 0,
        [Description("LPF")]
        LowPass = 1,
        [Description("HPF")]
        HighPass = 2,
        [Description("BPF")]
        BandPass = 3,
        [Description("APF")]
        AllPass = 4,
        [Description("Undefined")]
        Undefined = 5,
    }

    /// <summary>
    /// Each Alt member is an alias with the same number, as are Off and Unset at 0, so turning a
    /// value back into a name cannot tell a pair apart.
    /// </summary>
    internal enum RateSetting : ushort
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

    internal enum StatusLevel : byte
    {
        Normal = 16,
        Notice = 17,
        Alarm = 18,
        Critical = 255,
    }

    /// <summary>
    /// Two ushorts then eight signed shorts, 20 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct EqualizerRecord
    {
        public ushort Gain;
        public ushort Band;
        public short CutoffX;
        public short CutoffY;
        public short QX;
        public short QY;
        public short BoostX;
        public short BoostY;
        public short Shift;
        public short Trim;
    }

    /// <summary>
    /// Two uints then four single bytes, 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct CounterRecord
    {
        public uint Total;
        public uint Errors;
        public byte Hours;
        public byte Minutes;
        public byte Seconds;
        public byte Ticks;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FilterControl
    {
        public const int Version = 1;
        public FilterOptions Options;
        /// <summary>
        /// Holds offset 1 so that Index sits at offset 2 and Address at offset 6, giving 10 bytes
        /// in all.
        /// </summary>
        private byte reserved;
        public byte Index;
        public byte Channel;
        public byte Extra;
        public byte Port;
        public ushort Address;
        public ushort Length;
    }

    /// <summary>
    /// Kind and the three reserved fields take 5 bytes; the rest of the marshalled size is that of
    /// AfeConfig, and Size is a separate declared constant.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ExtendedBlock
    {
        public const int Size = 33;
        public byte Kind;
        public AfeConfig Payload;
        private ushort reservedWord;
        private byte reservedByte1;
        private byte reservedByte2;
    }

    /// <summary>
    /// Matches ResponseCode and FirmwareResponse only through Idle = 7; from Nack on the numbers
    /// differ (Nack is 8 here and 9 in ResponseCode), so values cannot be swapped between these
    /// enums.
    /// </summary>
    internal enum ResponseStatus : byte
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
        Pending = 128,
        Done = 129,
        Unknown = 130,
    }

    internal enum ReadWriteMode : byte
    {
        Read = 0,
        Write = 1,
        Verify = 2,
        Erase = 4,
    }

    /// <summary>
    /// Max is the largest ushort value, 65535.
    /// </summary>
    internal enum MagicCode : ushort
    {
        Max = 65535,
        Pattern1 = 39321,
        Pattern2 = 43690,
    }

    internal enum LinkSpeed : byte
    {
        Slow = 1,
        Fast = 4,
    }
}
