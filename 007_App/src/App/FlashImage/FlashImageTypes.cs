/*
 * Declares the byte-sized sensor enums and the Pack = 1 structs built from them. The file holds no
 * logic, so every value is interpreted by code elsewhere. Because of Pack = 1 there is no padding,
 * so a struct's marshalled size is the plain sum of its fields. SampleRecord is nested at the
 * start of SensorBlock. PowerMode and SampleMode each fill a single byte of SensorPacket and
 * SensorHeader.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace App.FlashImage
{
    /// <summary>
    /// Values start at Invalid = 0, one higher than the sbyte filter enums in Common and Foundation
    /// that carry the same descriptions, so a direct cast between them shifts the meaning; for
    /// example LowPass (1) cast to ConfigFilterType reads as HighPass.
    /// </summary>
    internal enum SensorFilterType : byte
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
    /// Each member is a single bit, so values can be OR-ed; the type has no Flags attribute, so
    /// Temperature | Pressure prints as the number 3.
    /// </summary>
    public enum SensorFlags : byte
    {
        Temperature = 1,
        Pressure = 2,
        Humidity = 4,
        Light = 8,
    }

    public enum SensorStatus : byte
    {
        Unavailable = 255,
    }

    internal enum SensorError : byte
    {
        Ok = 16,
        Warn = 17,
        Fault = 18,
        Critical = 255,
    }

    internal enum SensorChannel : byte
    {
        Channel0 = 0,
        Channel1 = 1,
        Channel2 = 2,
        Channel3 = 3,
        Channel4 = 4,
    }

    /// <summary>
    /// 16 bytes: one uint and three ints, with Timestamp at offset 0 and Quality at offset 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SampleRecord
    {
        internal uint Timestamp;
        internal int Offset;
        internal int Reading;
        internal int Quality;
    }

    internal enum SensorRegister : byte
    {
        Idle = 0,
        Init = 1,
        Sample = 16,
        Sampling = 17,
        Filter = 18,
        Filtering = 19,
        Calibrate = 32,
        Calibrating = 33,
        Read = 34,
        Reading = 35,
        Write = 48,
        Writing = 49,
        Sync = 34,
        Syncing = 35,
        Reset = 128,
        Resetting = 129,
    }

    public struct SensorSample
    {
        public uint X;
        public uint Y;
        public uint Z;
        public uint Time;
        public uint Value;
    }

    internal enum PowerMode : byte
    {
        Off = 0,
        On = 1,
    }

    /// <summary>
    /// Bits 1, 2, 4, 16 and 32 combine; for example Enabled | Filtered is 5, and HasFlag(Enabled)
    /// on it is true.
    /// </summary>
    [System.Flags]
    internal enum SensorOptions : uint
    {
        None = 0u,
        Enabled = 1u,
        Averaged = 2u,
        Filtered = 4u,
        Buffered = 16u,
        Calibrated = 32u,
    }

    public enum SensorRange : byte
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Low = 128,
        LowMax = 143,
        High = 144,
        HighMax = 150,
        /// <summary>
        /// Nominal shares the value 150 with HighMax, so converting 150 back to a name cannot tell
        /// the two apart.
        /// </summary>
        Nominal = 150,
        NominalMax = 153,
        Wide = 160,
        WideMax = 176,
        Saturated = 255,
    }

    public enum SensorScale : byte
    {
        Unity = 0,
        Scale1 = 1,
        Scale2 = 2,
        Scale3 = 3,
        Scale4 = 4,
        Scale5 = 5,
        Scale8 = 8,
        Scale9 = 9,
        Scale10 = 10,
        Scale16 = 16,
        Scale20 = 20,
        Scale21 = 21,
        Scale32 = 32,
        Scale33 = 33,
        Max = 255,
    }

    public enum SensorGain : byte
    {
        Gain0 = 0,
        Gain1 = 1,
        Gain2 = 2,
        Gain3 = 3,
        Max = 255,
    }

    /// <summary>
    /// The 16-byte SampleRecord header is followed by fifteen uints (Timestamp, Counter, LevelB
    /// through LevelM, Checksum), 76 bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SensorBlock
    {
        public SampleRecord Header;
        public uint Timestamp;
        public uint Counter;
        public uint LevelB;
        public uint LevelC;
        public uint LevelD;
        public uint LevelE;
        public uint LevelF;
        public uint LevelG;
        public uint LevelH;
        public uint LevelI;
        public uint LevelJ;
        public uint LevelK;
        public uint LevelL;
        public uint LevelM;
        public uint Checksum;
    }

    /// <summary>
    /// Seven ushorts, four single bytes, one uint and the 8-byte Payload, 30 bytes in all; Range is
    /// typed SampleMode, not SensorRange.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SensorPacket
    {
        public ushort Sync;
        public ushort Length;
        public ushort Type;
        public PowerMode Mode;
        public SampleMode Range;
        public ushort Reserved;
        public ushort Checksum;
        public uint Timestamp;
        public byte Flags;
        public byte Status;
        public ushort Crc;
        /// <summary>
        /// Marshalled inline as 8 bytes; the field is null in default(SensorPacket).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Payload;
        public ushort Tail;
    }

    /// <summary>
    /// Seven ushorts and four single bytes, 18 bytes, with Mode, Range, Flags and Status adjacent
    /// between Type and Length.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct SensorHeader
    {
        public ushort Sync;
        public ushort Version;
        public ushort Type;
        public PowerMode Mode;
        public SampleMode Range;
        public byte Flags;
        public byte Status;
        public ushort Length;
        public ushort Checksum;
        public ushort Crc;
        public ushort Tail;
    }

    internal enum SampleMode : byte
    {
        Off = 0,
        On = 1,
    }
}
