/*
 * Byte- and ushort-backed code sets for device access, several of which give one value two names.
 */
using System;
namespace DeviceAccess
{
    /// <summary>
    /// Every value has an Alt twin with the same number. A switch can use only one of each pair as
    /// a case label, and ToString may print either name.
    /// </summary>
    internal enum PortCode : ushort
    {
        Code0000 = 0x0000,
        Code0000Alt = 0x0000,
        Code002C = 0x002C,
        Code002CAlt = 0x002C,
        Code000C = 0x000C,
        Code000CAlt = 0x000C,
        Code4028 = 0x4028,
        Code4028Alt = 0x4028,
        Code0008 = 0x0008,
        Code0008Alt = 0x0008,
        Code0044 = 0x0044,
        Code0044Alt = 0x0044,
        Code007C = 0x007C,
        Code007CAlt = 0x007C
    }
    
    internal enum PacketKind : byte
    {
        Code00 = 0x00,
        Code01 = 0x01,
        Code02 = 0x02,
        Code10 = 0x10,
        Code11 = 0x11,
        Code12 = 0x12,
        Code13 = 0x13,
        Code1F = 0x1f
    }
    
    [Flags()]
    internal enum PacketFlags : byte
    {
        Bit0 = 1 << 0x00,
        Bit1 = 1 << 0x01,
        Bit2 = 1 << 0x02
    }
    
    internal enum BusState : byte
    {
        State01 = 0x01,
        State04 = 0x04,
    }
    
    internal enum BusMode : byte
    {
        ModeF2 = 0xf2,
        Mode06 = 0x06,
        Mode07 = 0x07,
        Mode0B = 0x0b,
        Mode0D = 0x0d,
        Mode0E = 0x0e,
        Mode43 = 0x43
    }
    
    /// <summary>
    /// Parsing Image or XT yields 0x11, and parsing bad or jfz yields 0x12, but ToString returns
    /// only one name per value. Enum.Parse matches names case-sensitively unless told to ignore
    /// case.
    /// </summary>
    internal enum BusStatus : byte
    {
        Code10 = 0x10,
        Code11 = 0x11,
        Code12 = 0x12,
        CodeFF = 0xff,
        // The names the test settings give these codes.
        DC = Code10,
        Image = Code11,
        XT = Code11,
        bad = Code12,
        jfz = Code12,
        ParameterCheck = CodeFF
    }
}
