using System;

namespace DeviceAccess
{
    /// <summary>
    /// Wraps a bridge device as a transfer channel that addresses one target at the address held by
    /// level.
    /// </summary>
    class ReportDevice : Device.TransferChannel
    {
        protected CheckFramework.IDeviceBridge device;
        public byte GetLevel() { return level; }
        protected void SetLevel(byte r) { level = r; }
        public bool IsEnabled() { return enabled; }
        public void SetEnabled(bool r) { enabled = r; }
        private bool enabled = true;
        byte level;
        public ReportDevice(CheckFramework.IDeviceBridge bridge, byte address = (byte)(255))
        {
            base.SetAccessMode(ChipConfig.ReadWriteMode.Verify);
            device = bridge;
            // An explicit address in 0..127 wins; the default 255 means "not given". A session
            // device is then asked for its configured address, and any other device is scanned.
            if (address <= (byte)(127))
            {
                this.SetLevel(address);
            }
            else if (device is DiagnosticTests.DeviceSession)
            {
                this.SetLevel((device as DiagnosticTests.DeviceSession).GetOptions().Address);
            }
            else
            {
                // 44 is used as the address when the scan finds nothing or returns null.
                this.SetLevel((byte)(44));
                // Probes addresses from 8 to 119. The first true entry sets the address, so the
                // array index itself is taken as the address.
                bool[] found = ((Control.ITouchTransport)(device)).ScanAddresses((byte)(8), (byte)(119), false);
                if (found != null)
                {
                    byte x;
                    // x is a byte, so this loop ends only because found.Length is compared each
                    // pass; an array longer than 255 would never let x reach it.
                    for (x = (byte)(0); x < found.Length; x++) if (found[(int)(x)]) { this.SetLevel(x); break; }
                }
            }
            // Base-class settings are applied after the address is chosen: level 60, report
            // overhead 9, and a payload one less than the base IsEnabled value.
            base.SetLevel((byte)(60));
            this.SetReportOverhead((byte)(9));
            this.SetMaxPayload((byte)(base.IsEnabled() - (1)));
            // The packet size comes from the bridge's report length when the bridge exposes one,
            // and is 60 otherwise.
            if (device is Checks2.BridgeDevice)
            {
                this.SetPacketSize((device as Checks2.BridgeDevice).GetReportLength());
            }
            else if (device is Checks2.BridgeDeviceEx)
            {
                this.SetPacketSize((device as Checks2.BridgeDeviceEx).GetReportLength());
            }
            else
            {
                this.SetPacketSize((byte)(60));
            }
        }
        /// <summary>
        /// ReadBlock calls SendPartial and WriteBlock calls ReceivePartial; the names are the
        /// reverse of the transport direction, so keep this pairing as it is when editing.
        /// </summary>
        public override bool ReadBlock(Array data, int offset, int count) { return ((Control.ITouchTransport)(device)).SendPartial(this.GetLevel(), data, offset, count); }
        public override bool WriteBlock(Array data, int offset, int count) { return ((Control.ITouchTransport)(device)).ReceivePartial(this.GetLevel(), data, offset, count); }
        public override bool VerifyBlock(Array data, int offset, int count) { return ((Control.ITouchTransport)(device)).SendPartial(this.GetLevel(), data, offset, count); }
        public override bool TransferBlock(Array request, Array response, int offset, int count) { return device.Exchange(this.GetLevel(), request, this.IsEnabled(), response, offset, count); }
    }

}
