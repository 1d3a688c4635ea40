/*
 * Declares packed register and record layouts plus the enums used in their fields, with no logic
 * of their own. StatusRegisters embeds Foundation.Header and ExtendedRecord embeds AfeRegisters.
 * ControlBlock and ModeRecord take ChannelFlags bits. Changing any field's type or order moves
 * every offset after it.
 */
using System.Runtime.InteropServices;

namespace Datasets
{
    /// <summary>
    /// After the Foundation.Header come fifteen uints, 60 bytes, ending with Trailer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct StatusRegisters
    {
        public Foundation.Header Header;
        public uint FlagsLow;
        public uint CounterA;
        public uint LevelB;
        public uint ModeB;
        public uint FlagsHigh;
        public uint CounterC;
        public uint LevelD;
        public uint ModeD;
        public uint LevelE;
        public uint ModeE;
        public uint LevelF;
        public uint ModeF;
        public uint LevelG;
        public uint ModeG;
        public uint Trailer;
    }

    internal enum OperatingMode : byte
    {
        Off = 0,
        Idle = 1,
        Run = 2,
        Hold = 16,
        Pause = 17,
        Resume = 18,
        Test = 19,
        Diagnostic = 31,
    }

    /// <summary>
    /// Sixteen ushorts with no padding, 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ChannelWords
    {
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
        public ushort Word16;
    }

    [System.Flags]
    internal enum ChannelFlags : byte
    {
        Enabled = 1,
        Inverted = 2,
        Latched = 4,
    }

    /// <summary>
    /// Same 12-byte shape as ChipConfig.FilterBlock but with Options typed as ChannelFlags; Version
    /// is a constant and takes no space.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ControlBlock
    {
        public const int Version = 1;
        public byte Command;
        public byte Index;
        public byte Channel;
        public ChannelFlags Options;
        public byte Extra;
        public byte Port;
        public byte Lane;
        public byte Bank;
        public ushort Address;
        public ushort Length;
    }

    public enum GestureCode : byte
    {
        None = 0,
        Tap = 1,
        Swipe = 2,
        Pinch = 3,
        Rotate = 5,
        Hold = 16,
        Flick = 144,
        Zoom = 150,
        Scroll = 153,
        Drag = 159,
        Reset = 255,
    }

    [System.Flags]
    internal enum CapabilityFlags : uint
    {
        Basic = 1u,
        Extended = 2u,
    }

    internal enum PowerState : byte
    {
        Off = 0,
        On = 1,
        Fault = 255,
    }

    [System.Flags]
    internal enum ReportFlags : byte
    {
        Alert = 16,
        Notice = 32,
    }

    /// <summary>
    /// Retired is declared first but has the largest value, so Enum.GetValues, which orders by
    /// value, returns it last.
    /// </summary>
    internal enum RevisionCode : byte
    {
        Retired = 242,
        Rev6 = 6,
        Rev7 = 7,
        Rev11 = 11,
        Rev13 = 13,
        Rev14 = 14,
        Rev67 = 67,
    }

    internal enum FaultLevel : byte
    {
        Ok = 16,
        Warn = 17,
        Error = 18,
        Critical = 255,
    }

    /// <summary>
    /// Frame and Sequence are unsigned and the eight X/Y fields signed, 20 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct MotionRecord
    {
        public ushort Frame;
        public ushort Sequence;
        public short OffsetX;
        public short OffsetY;
        public short VelocityX;
        public short VelocityY;
        public short AccelX;
        public short AccelY;
        public short JerkX;
        public short JerkY;
    }

    /// <summary>
    /// Two uints then four single bytes, 12 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct TimestampRecord
    {
        public uint Seconds;
        public uint Ticks;
        public byte Hours;
        public byte Minutes;
        public byte Day;
        public byte Month;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ModeRecord
    {
        public const int Version = 1;
        public ChannelFlags Flags;
        /// <summary>
        /// Holds offset 1 so Level sits at offset 2; Delay and Window start at offset 6, 10 bytes
        /// in all.
        /// </summary>
        private byte reserved;
        public byte Level;
        public byte Channel;
        public byte Rate;
        public byte Gain;
        public ushort Delay;
        public ushort Window;
    }

    /// <summary>
    /// Kind and the reserved fields take 5 bytes; the rest is the size of AfeRegisters, and Size is
    /// only a declared constant.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct ExtendedRecord
    {
        public const int Size = 33;
        public byte Kind;
        public AfeRegisters Mode;
        private ushort reservedWord;
        private byte reservedByte1;
        private byte reservedByte2;
    }

    /// <summary>
    /// From Nack on, the numbers differ from ResponseStatus and FirmwareResponse (Nack is 9 here
    /// and 8 there).
    /// </summary>
    internal enum ResponseCode : byte
    {
        Ok = 0,
        Busy = 1,
        Retry = 2,
        Timeout = 3,
        Abort = 4,
        Reset = 5,
        Ready = 6,
        Idle = 7,
        Nack = 9,
        Ack = 10,
        Pending = 11,
        Done = 12,
        Unknown = 13,
        Invalid = 14,
        Secure = 128,
        SecureBusy = 129,
        SecureFault = 130,
    }

    internal enum ReadMode : byte
    {
        Read = 0,
        Write = 1,
        Verify = 2,
        Erase = 4,
    }
}
