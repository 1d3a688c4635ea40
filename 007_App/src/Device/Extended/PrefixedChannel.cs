/*
 * Measurement channel that puts a one-byte prefix in front of block reads and transfers, while
 * plain reads and writes pass through unchanged. The prefix is picked once in the constructor from
 * identifiers reported by the source. If none can be read, it stays 0.
 */
using System;

namespace Device.Extended
{
    internal class PrefixedChannel : global::Channels.MeasurementChannel
    {
        private byte prefix;
        public PrefixedChannel(global::CheckFramework.IDeviceBridge bridge, byte slot = 255) : base(bridge, slot)
        {
            global::Device.Q ids = default(global::Device.Q);
            var found = false;
            ushort usedId = 0;
            // Only the two shown source types are checked. For a prefix to be picked, the source
            // must return true from J() and fill ids through A.
            if (Source is global::Checks2.u primary)
            {
                if (primary.J() && primary.A(out ids))
                {
                    usedId = primary.e().D;
                    found = true;
                }
            }
            else if (Source is global::Checks2.U secondary)
            {
                if (secondary.J() && secondary.A(out ids))
                {
                    usedId = secondary.e().D;
                    found = true;
                }
            }
            if (found)
            {
                int candidate;
                // Takes the lowest value from 128 upward that matches neither the used id nor any
                // of the five ids fields. At most six values are excluded, so a free one at or
                // below 134 is always found.
                for (candidate = 128; candidate <= 255; candidate++)
                {
                    if (candidate != usedId && candidate != ids.E && candidate != ids.e && candidate != ids.b &&
                        candidate != ids.D && candidate != ids.C)
                    {
                        break;
                    }
                }
                this.prefix = (byte)candidate;
            }
            else
            {
                this.prefix = 0;
            }
        }
        public override bool TryRead(Array data, int offset, int count)
        {
            return base.TryRead(data, offset, count);
        }
        public override bool TryWrite(Array data, int offset, int count)
        {
            return base.TryWrite(data, offset, count);
        }
        public override bool TryReadBlock(Array data, int offset, int count)
        {
            // Buffer.BlockCopy counts offset and count in bytes. The prefix goes at index 0, and
            // the base call covers count + 1 bytes.
            var buffer = new byte[count + 1];
            Buffer.BlockCopy(data, offset, buffer, 1, count);
            buffer[0] = this.prefix;
            return base.TryReadBlock(buffer, 0, buffer.Length);
        }
        public override bool TryTransfer(Array data, Array response, int offset, int count)
        {
            // The whole data array is copied after the prefix, whatever offset and count are.
            // Those two values go to the base call unchanged.
            var array = new byte[data.Length + 1];
            Buffer.BlockCopy(data, 0, array, 1, data.Length);
            array[0] = this.prefix;
            return base.TryTransfer(array, response, offset, count);
        }
    }
}
