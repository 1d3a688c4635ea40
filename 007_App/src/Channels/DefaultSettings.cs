using Capture;
using App.FlashImage;
using Datasets;

namespace Channels
{
    /// <summary>
    /// Holds two sets of descriptors: static ones for raw, reference and delta, and per-instance
    /// ones set through the base layout.
    /// </summary>
    class DefaultSettings : ChannelLayout
    {
        private static ChannelDescriptor rawChannel;
        public static new ChannelDescriptor GetChannel1()
        {
            return rawChannel;
        }
        private static new void SetChannel1(ChannelDescriptor value)
        {
            rawChannel = value;
        }
        private static ChannelDescriptor referenceChannel;
        public static new ChannelDescriptor GetChannel2()
        {
            return referenceChannel;
        }
        private static new void SetChannel2(ChannelDescriptor value)
        {
            referenceChannel = value;
        }
        private static ChannelDescriptor deltaChannel;
        public static new ChannelDescriptor GetChannel3()
        {
            return deltaChannel;
        }
        private static new void SetChannel3(ChannelDescriptor value)
        {
            deltaChannel = value;
        }

        /// <summary>
        /// The static descriptors are built once before first use, so GetChannel1 to 3 on this type
        /// never return null.
        /// </summary>
        static DefaultSettings()
        {
            SetChannel1(new ChannelDescriptor("Raw", SensorScale.Scale1, 0, 1023));
            SetChannel2(new ChannelDescriptor("Reference", SensorScale.Scale2, 0, 1023));
            // Delta can be negative, so its range is signed at -512 to 511, the same width as the
            // unsigned 0 to 1023 channels.
            SetChannel3(new ChannelDescriptor("Delta", SensorScale.Scale3, -512, 511));
        }

        /// <summary>
        /// The instance setters fill the base layout, and the static accessors above hide them for
        /// calls made through this type.
        /// </summary>
        public DefaultSettings() 
        {
            base.SetChannel1(new ChannelDescriptor("Raw", KnownCodes.PartitionTypes.Primary, 0, 1023));
            base.SetChannel2(new ChannelDescriptor("Reference", KnownCodes.PartitionTypes.Secondary, 0, 1023));
            this.SetChannel4(new ChannelDescriptor("Delta", KnownCodes.PartitionTypes.Boot, -512, 511));
            this.SetChannel7(new ChannelDescriptor("Filtered", KnownCodes.PartitionTypes.Data, -512, 511));
            // Base channel 3 holds "Processed", while the static channel 3 holds "Delta", which
            // sits at instance channel 4.
            base.SetChannel3(new ChannelDescriptor("Processed", KnownCodes.PartitionTypes.Config, -512, 511));

            // Channels given KnownCodes.Unused are still defined with a range, so the layout has
            // no empty slot.
            this.SetChannel5(new ChannelDescriptor("PositiveHalfwave", KnownCodes.Unused, 0, 1023));
            this.SetChannel6(new ChannelDescriptor("NegativeHalfwave", KnownCodes.Unused, 0, 1023));
            this.SetChannel8(new ChannelDescriptor("Noise", KnownCodes.Unused, 0, 1023));
            this.SetChannel9(new ChannelDescriptor("Upsampled", KnownCodes.PartitionTypes.Calibration, -512, 511));
            this.SetChannel10(new ChannelDescriptor("ThumbPalmRegion", KnownCodes.Unused, 0, 1023));

            this.SetChannel11(new ChannelDescriptor("WaterRegion", KnownCodes.Unused, 0, 1023));
            this.SetChannel12(new ChannelDescriptor("Debug0", KnownCodes.PartitionTypes.Factory, -512, 511));
            this.SetChannel13(new ChannelDescriptor("Debug1", KnownCodes.PartitionTypes.Extended, -512, 511));
            this.SetChannel14(new ChannelDescriptor("PositiveRegion", KnownCodes.Unused, 0, 1023));

            this.SetChannel15(new ChannelDescriptor("NegativeRegion", KnownCodes.Unused, 0, 1023));
            // Channel 16 is never set here.
            this.SetChannel17(new ChannelDescriptor("Baseline Diff", KnownCodes.PartitionTypes.Diagnostic, -512, 511));
        }
    }
}
