/*
 * Byte- and ushort-backed codes for the flash contracts; DeviceKind is the parameter type of
 * IDeviceChannel.Send.
 */
namespace Flash
{
    public enum DeviceKind : byte
    {
        Primary = 0x00,
        Secondary = 0x01
    }
    
    /// <summary>
    /// The values are single bits, but the type has no [Flags], so Bit0|Bit1 is 3 and prints "3".
    /// </summary>
    public enum LinkFlags : ushort
    {
        None = 0x0000,
        Bit0 = 0x0001,
        Bit1 = 0x0002,
        Bit2 = 0x0004,
        Bit3 = 0x0008
    }
    
    internal enum ChannelState : byte
    {
        State01 = 0x01,
        State04 = 0x04
    }
    
    public enum TransferStatus : ushort
    {
        Status0 = 0x0000,
        Status1 = 0x0001,
        Status2 = 0x0002,
        Status3 = 0x0003,
        Status4 = 0x0004,
        Status5 = 0x0005
    }
    
    /// <summary>
    /// Each value has an Alt twin with the same number, so a switch may list only one of each pair
    /// as a case label.
    /// </summary>
    internal enum ChannelCode : ushort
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
    
    internal enum ChannelRate : byte
    {
        RateF2 = 0xf2,
        Rate06 = 0x06,
        Rate07 = 0x07,
        Rate0B = 0x0b,
        Rate0D = 0x0d,
        Rate0E = 0x0e,
        Rate43 = 0x43
    }
}
