/*
 * Code sets for diagnostics in byte, sbyte, ushort and uint forms. DiagnosticFlags is the one-byte
 * field type in DiagnosticBlock and DiagnosticInfo, and the others carry no behaviour.
 */
using System;
using System.ComponentModel;
namespace Diagnostics
{
    
    /// <summary>
    /// Three low bits are named; for example, Bit0|Bit2 is 5 and prints "Bit0, Bit2".
    /// </summary>
    [Flags()]
    internal enum DiagnosticFlags : byte
    {
        Bit0 = 1 << 0x00,
        Bit1 = 1 << 0x01,
        Bit2 = 1 << 0x02
    }
    
    [Flags()]
    internal enum DiagnosticOption : byte
    {
        Bit4 = 0x10,
        Bit5 = 0x20
    }
    
    public enum DiagnosticRange : byte
    {
        Code00 = 0x00,
        Code01 = 0x01,
        Code02 = 0x02,
        Code03 = 0x03,
        Code05 = 0x05,
        Code10 = 0x10,
        Code90 = 0x90,
        Code96 = 0x96,
        Code99 = 0x99,
        Code9F = 0x9f,
        CodeFF = 0xff
    }
    
    internal enum DiagnosticLevel : byte
    {
        Level00 = 0x00,
        Level01 = 0x01,
        Level02 = 0x02,
        Level10 = 0x10,
        Level11 = 0x11,
        Level12 = 0x12,
        Level13 = 0x13,
        Level1F = 0x1f
    }
    
    /// <summary>
    /// LowPass is 0, so default(DiagnosticFilter) is LowPass, and only an explicit -1 gives
    /// Invalid.
    /// </summary>
    internal enum DiagnosticFilter : sbyte
    {
        [Description("Invalid")]
        Invalid = -1,
        [Description("LPF")]
        LowPass =  0,
        [Description("HPF")]
        HighPass =  1,
        [Description("BPF")]
        BandPass =  2,
        [Description("APF")]
        AllPass =  3,
        [Description("Undefined")]
        Undefined =  4
    }
    
    [Flags()]
    internal enum DiagnosticMask : uint
    {
        Bit0 = 0x00000001,
        Bit1 = 0x00000002
    }
    
    /// <summary>
    /// 0x0d is not named, so casting 13 gives a value that Enum.IsDefined rejects and that ToString
    /// prints as "13".
    /// </summary>
    internal enum DiagnosticCode : byte
    {
        Code00 = 0x00,
        Code01 = 0x01,
        Code02 = 0x02,
        Code03 = 0x03,
        Code04 = 0x04,
        Code05 = 0x05,
        Code06 = 0x06,
        Code07 = 0x07,
        Code08 = 0x08,
        Code09 = 0x09,
        Code0A = 0x0a,
        Code0B = 0x0b,
        Code0C = 0x0c,
        Code0E = 0x0e,
        Code80 = 0x80,
        Code81 = 0x81,
        Code82 = 0x82
    }
    
    internal enum DiagnosticState : byte
    {
        State00 = 0x00,
        State01 = 0x01,
        State02 = 0x02,
        State04 = 0x04
    }
    
    internal enum DiagnosticMode : byte
    {
        Mode00 = 0x00,
        Mode01 = 0x01,
        ModeFF = 0xff
    }
    
    /// <summary>
    /// These names repeat those of DiagnosticFilter, but the numbers differ, so casting between the
    /// two does not map same-named members.
    /// </summary>
    internal enum DiagnosticStatus : ushort
    {
        LowPass = 0xFFFF,
        BandPass = 0x9999,
        HighPass = 0xAAAA
    }
    
    /// <summary>
    /// No member is 0, so default(DiagnosticTag) has no name.
    /// </summary>
    internal enum DiagnosticTag : byte
    {
        Code10 = 0x10,
        Code11 = 0x11,
        Code12 = 0x12,
        CodeFF = 0xff
    }
}
