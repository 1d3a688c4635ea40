using System;

using Foundation;
using Control;
using Devices;
using Datasets;
using CheckFramework;
using Checks2;

namespace Channels
{
    class MeasurementChannel : ByteTransfer
    {
        protected IDeviceBridge Source;

        private byte reportId;
        public new byte Transport()
        {
            return reportId;
        }
        protected new void SlotA(byte value)
        {
            reportId = value;
        }

        public new bool SlotA()
        {
            return enabled;
        }
        public void SetEnabled(bool value)
        {
            enabled = value;
        }
        private bool enabled = true;

        public MeasurementChannel(IDeviceBridge source, byte slot = 255)
        {
            base.Transport(ReadMode.Verify);
            Source = source;
            // Slot values 0 to 127 are taken as given; the default of 255 or any value above 127
            // means the report id is found from the device.
            if (slot <= 127)
            {
                this.SlotA(slot);
            }
            else if (Source is HidDeviceBridge)
            {
                this.SlotA((Source as HidDeviceBridge).GetInfo().ReportId);
            }
            else
            {
                // 44 stays in place when the flag query returns null or sets no flag.
                this.SlotA((byte)44);
                var flags = ((ITouchTransport)Source).QueryFlags((byte)8, (byte)119, false);
                if (flags != null)
                {
                    // The first set flag wins, and its index becomes the report id.
                    for (byte index = 0; index < flags.Length; index++)
                    {
                        if (flags[index])
                        {
                            this.SlotA(index);
                            break;
                        }
                    }
                }
            }
            base.SlotA(60);
            this.SlotB(9);
            // This value is always one less than the 60 set just above it.
            this.SlotC((byte)(base.SlotA() - 1));
            var legacy = Source as LegacyBridge;

            if (legacy != null)
            {
                this.SlotD(legacy.GetPacketSize());
                return;
            }
            var extended = Source as ExtendedBridge;

            if (extended != null)
            {
                this.SlotD(extended.GetPacketSize());
                return;
            }
            // 60 is used when the source is neither bridge type that reports its own packet size.
            this.SlotD(60);
        }
        
        /// <summary>
        /// TryRead and TryReadBlock both call SendPartial, and TryWrite calls ReceivePartial, so
        /// the names are from the other side's view; keep this mapping if the calls are changed.
        /// </summary>
        public override bool TryRead(Array buffer, int offset, int count)
        {
            return ((ITouchTransport)Source).SendPartial(this.Transport(), buffer, offset, count);
        }
        public override bool TryWrite(Array buffer, int offset, int count)
        {
            return ((ITouchTransport)Source).ReceivePartial(this.Transport(), buffer, offset, count);
        }
        public override bool TryReadBlock(Array buffer, int offset, int count)
        {
            return ((ITouchTransport)Source).SendPartial(this.Transport(), buffer, offset, count);

        }
        public override bool TryTransfer(Array output, Array input, int offset, int count)
        {
            // The enabled flag goes along with every exchange, so a disabled channel still calls
            // Exchange and the bridge sees the flag.
            return Source.Exchange(this.Transport(), output, this.SlotA(), input, offset, count);

        }
    }
}
