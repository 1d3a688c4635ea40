using Capture;
using ChipConfig;

namespace DeviceAccess
{
    /// <summary>
    /// Describes every channel by name, command code and value range. Unsigned views span 0..1023
    /// and signed views span -512..511, both 1024 values.
    /// </summary>
    class FullChannelTable : ChannelLayout
    {
        public FullChannelTable()
        {
            SetChannel1( new ChannelDescriptor( "Raw", ProtocolCodes.CommandCodes.Read, 0, 1023 ) );
            SetChannel2( new ChannelDescriptor( "Reference", ProtocolCodes.CommandCodes.Write, 0, 1023 ) );
            SetChannel4( new ChannelDescriptor( "Delta", ProtocolCodes.CommandCodes.Erase, -512, 511 ) );
            SetChannel7( new ChannelDescriptor( "Filtered", ProtocolCodes.CommandCodes.Verify, -512, 511 ) );
            SetChannel3( new ChannelDescriptor( "Processed", ProtocolCodes.CommandCodes.Reset, -512, 511 ) );
            // Channels sent as Broadcast have no command code of their own.
            SetChannel5( new ChannelDescriptor( "PositiveHalfwave", ProtocolCodes.Broadcast, 0, 1023 ) );
            SetChannel6( new ChannelDescriptor( "NegativeHalfwave", ProtocolCodes.Broadcast, 0, 1023 ) );
            SetChannel8( new ChannelDescriptor( "Noise", ProtocolCodes.Broadcast, 0, 1023 ) );
            SetChannel9( new ChannelDescriptor( "Upsampled", ProtocolCodes.CommandCodes.Status, -512, 511 ) );
            SetChannel10( new ChannelDescriptor( "ThumbPalmRegion", ProtocolCodes.Broadcast, 0, 1023 ) );
            SetChannel11( new ChannelDescriptor( "WaterRegion", ProtocolCodes.Broadcast, 0, 1023 ) );
            SetChannel12( new ChannelDescriptor( "Debug0", ProtocolCodes.CommandCodes.Abort, -512, 511 ) );
            SetChannel13( new ChannelDescriptor( "Debug1", ProtocolCodes.CommandCodes.Shutdown, -512, 511 ) );
            SetChannel14( new ChannelDescriptor( "PositiveRegion", ProtocolCodes.Broadcast, 0, 1023 ) );
            SetChannel15( new ChannelDescriptor( "NegativeRegion", ProtocolCodes.Broadcast, 0, 1023 ) );
            SetChannel17( new ChannelDescriptor( "Baseline Diff", ProtocolCodes.CommandCodes.Query, -512, 511 ) );
        }
    }

    /// <summary>
    /// The three axes reuse the names and ranges of channels 1, 2 and 4 but are selected through
    /// flag codes.
    /// </summary>
    class BasicChannelTable : AxisLayout
    {
        public BasicChannelTable()
        {
            SetAxis1( new ChannelDescriptor( "Raw", ProtocolCodes.FlagCodes.FlagLow, 0, 1023 ) );
            SetAxis2( new ChannelDescriptor( "Reference", ProtocolCodes.FlagCodes.FlagMid, 0, 1023 ) );
            SetAxis3( new ChannelDescriptor( "Delta", ProtocolCodes.FlagCodes.FlagHigh, -512, 511 ) );
        }
    }
}
