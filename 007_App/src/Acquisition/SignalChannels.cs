namespace Acquisition {
    using System;
    using Capture;
    using Channels;
    using CheckFramework;
    using Checks2;
    using ChipConfig;

    /// <summary>
    /// Transfer channel that sends its buffered reads and writes to one bus address on the device
    /// bridge.
    /// </summary>
    internal class BufferedChannel : TransferChannel {
        protected IDeviceBridge source;
        private byte address;

        public byte Transport() {
            return this.address;
        }

        protected void SetReadCommand(byte n) {
            this.address = n;
        }

        /// <summary>
        /// Returns the flag that ExchangeBuffer passes to the bridge. The flag starts as true.
        /// </summary>
        public bool ReadCommand() {
            return _sendusevector;
        }
        public void SetEnabled(bool n) {
            _sendusevector = n;
        }
        private bool _sendusevector = true;

        // ReSharper disable once ConvertToAutoPropertyWhenPossible
        public BufferedChannel(IDeviceBridge n, byte o = 255) {
            base.SetTransport(App.Sync.CommandOpcode.Minicap);
            source = n;
            // An address from 0 to 127 passed by the caller is used as given. The default of 255
            // means no address was supplied, so one is looked up instead.
            if (o <= 127) {
                SetReadCommand(o);
            } else if (source is ProbeDevice) {
                // A ProbeDevice reports its own address, so no bus scan is needed.
                SetReadCommand(((ProbeDevice)source).GetInfo().Address);
            } else {
                // 44 is kept as the address when the scan returns null or finds no device.
                SetReadCommand(44);
                // The first responding index in the scan result becomes the address. Only the
                // lowest one is kept, even if several devices respond.
                bool[] aa = ((global::Control.ITouchTransport)source).ScanBus(8, 119, false);
                if (aa != null) {
                    // i is a byte, so this loop assumes the scan result has no more than 255
                    // entries.
                    for (byte i = 0; i < aa.Length; i++) {
                        if (aa[i]) {
                            SetReadCommand(i);
                            break;
                        }
                    }
                }
            }
            // The base read command has to be set before the erase command, because the erase
            // command is computed from it: 60 - 1 = 59.
            base.SetReadCommand(60);
            base.SetWriteCommand(9);
            base.SetEraseCommand((byte)(base.ReadCommand() - 1));

            // Touch devices supply their own reset command. Any other source uses 60, the same
            // value as the read command.
            if (source is TouchDevice) {
                base.SetResetCommand(((TouchDevice)source).GetResetCommand());
            } else if (source is TouchDeviceEx) {
                base.SetResetCommand(((TouchDeviceEx)source).GetResetCommand());
            } else {
                base.SetResetCommand(60);
            }
        }

        public override bool WriteBuffer(Array a, int b, int c) {
            return ((global::Control.ITouchTransport)source).SendPartial(Transport(), a, b, c);
        }

        public override bool ReadBuffer(Array a, int b, int c) {
            return ((global::Control.ITouchTransport)source).ReceivePartial(Transport(), a, b, c);
        }

        public override bool SendBuffer(Array a, int b, int c) {
            return ((global::Control.ITouchTransport)source).SendPartial(Transport(), a, b, c);
        }

        /// <summary>
        /// Unlike the other transfers, this one goes through the bridge's Exchange call rather than
        /// the touch transport. It also passes the enabled flag.
        /// </summary>
        public override bool ExchangeBuffer(Array a, Array b, int c, int d) {
            return source.Exchange(Transport(), a, ReadCommand(), b, c, d);
        }
    }

    internal class ChannelPanel : ImageBuffers {
        public ChannelPanel() {
            Channels = new DefaultSettings();
            Lanes = null;
            Axes = null;

            // The basic view shows four channels and the extended view shows nine. The order of
            // the items sets the display order, so channel 4 comes before channel 3.
            if (!SelsaTiaGui.Program.Context.Options.IsExtendedView()) {
                SetValueArray(new object[]{
                    new LabeledItem(Channels.GetChannel1(), false),
                    new LabeledItem(Channels.GetChannel2(), false),
                    new LabeledItem(Channels.GetChannel4(), false),
                    new LabeledItem(Channels.GetChannel3(), false)});
            } else {
                SetValueArray(new object[] {
                    new LabeledItem(Channels.GetChannel1(), true),
                    new LabeledItem(Channels.GetChannel2(), true),
                    new LabeledItem(Channels.GetChannel4(), true),
                    new LabeledItem(Channels.GetChannel7(), true),
                    new LabeledItem(Channels.GetChannel3(), true),
                    new LabeledItem(Channels.GetChannel9(), true),
                    new LabeledItem(Channels.GetChannel17(), true),
                    new LabeledItem(Channels.GetChannel12(), true),
                    new LabeledItem(Channels.GetChannel13(), true)});
            }

            SetFlagArray(null);
            SetIndexArray(null);
        }
    }

    /// <summary>
    /// The static descriptors hold only Raw, Reference and Delta, scaled by sensor scale. Each
    /// instance fills the full base layout, keyed by partition type.
    /// </summary>
    internal class SignalChannels : ChannelLayout {
        private static ChannelDescriptor rawChannel;
        private static ChannelDescriptor referenceChannel;
        private static ChannelDescriptor deltaChannel;

        public static ChannelDescriptor GetChannel1() {
            return rawChannel;
        }

        private static void SetChannel1(ChannelDescriptor n) {
            rawChannel = n;
        }

        public static ChannelDescriptor GetChannel2() {
            return referenceChannel;
        }

        private static void SetChannel2(ChannelDescriptor n) {
            referenceChannel = n;
        }

        public static ChannelDescriptor GetChannel3() {
            return deltaChannel;
        }

        private static void SetChannel3(ChannelDescriptor n) {
            deltaChannel = n;
        }

        static SignalChannels() {
            // Unsigned channels span 0 to 1023, and signed channels span -512 to 511. Both ranges
            // are 1024 values wide.
            SetChannel1(new ChannelDescriptor("Raw", global::App.FlashImage.SensorScale.Scale1, 0, 1023));
            SetChannel2(new ChannelDescriptor("Reference", global::App.FlashImage.SensorScale.Scale2, 0, 1023));
            SetChannel3(new ChannelDescriptor("Delta", global::App.FlashImage.SensorScale.Scale3, -512, 511));
        }

        public SignalChannels() {
            base.SetChannel1(new ChannelDescriptor("Raw", global::Datasets.KnownCodes.PartitionTypes.Primary, 0, 1023));
            base.SetChannel2(new ChannelDescriptor("Reference", global::Datasets.KnownCodes.PartitionTypes.Secondary, 0, 1023));
            // Delta goes in slot 4 and Processed in slot 3 here. The static layout instead puts
            // Delta in slot 3, so the slot numbers do not match between the two.
            this.SetChannel4(new ChannelDescriptor("Delta", global::Datasets.KnownCodes.PartitionTypes.Boot, -512, 511));
            this.SetChannel7(new ChannelDescriptor("Filtered", global::Datasets.KnownCodes.PartitionTypes.Data, -512, 511));
            base.SetChannel3(new ChannelDescriptor("Processed", global::Datasets.KnownCodes.PartitionTypes.Config, -512, 511));
            // Channels tagged Unused are still defined, but neither view in ChannelPanel lists
            // them.
            this.SetChannel5(new ChannelDescriptor("PositiveHalfwave", global::Datasets.KnownCodes.Unused, 0, 1023));
            this.SetChannel6(new ChannelDescriptor("NegativeHalfwave", global::Datasets.KnownCodes.Unused, 0, 1023));
            this.SetChannel8(new ChannelDescriptor("Noise", global::Datasets.KnownCodes.Unused, 0, 1023));
            this.SetChannel9(new ChannelDescriptor("Upsampled", global::Datasets.KnownCodes.PartitionTypes.Calibration, -512, 511));
            this.SetChannel10(new ChannelDescriptor("ThumbPalmRegion", global::Datasets.KnownCodes.Unused, 0, 1023));
            this.SetChannel11(new ChannelDescriptor("WaterRegion", global::Datasets.KnownCodes.Unused, 0, 1023));
            this.SetChannel12(new ChannelDescriptor("Debug0", global::Datasets.KnownCodes.PartitionTypes.Factory, -512, 511));
            this.SetChannel13(new ChannelDescriptor("Debug1", global::Datasets.KnownCodes.PartitionTypes.Extended, -512, 511));
            this.SetChannel14(new ChannelDescriptor("PositiveRegion", global::Datasets.KnownCodes.Unused, 0, 1023));
            this.SetChannel15(new ChannelDescriptor("NegativeRegion", global::Datasets.KnownCodes.Unused, 0, 1023));
            // Slot 16 is never set here.
            this.SetChannel17(new ChannelDescriptor("Baseline Diff", global::Datasets.KnownCodes.PartitionTypes.Diagnostic, -512, 511));
        }
    }
}
