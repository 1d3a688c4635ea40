/*
 * Wraps a bridge-backed buffered channel and puts a one-byte prefix in front of every send and
 * exchange, leaving plain writes and reads untouched. The constructor picks that prefix once. If
 * the bridge is an open PrimaryBridge or SecondaryBridge that reports its slave addresses, the
 * prefix is the lowest value from 128 upward that differs from the bridge's own address and the
 * five reported addresses. Otherwise the prefix is 0.
 */
using System;
using Acquisition;
using CheckFramework;
using Checks2;
using Device;

namespace Adapters
{
    class KeyedChannel : BufferedChannel
    {
        private byte prefix;

        public KeyedChannel(IDeviceBridge bridge, byte readCommand = 0xFF)
            : base(bridge, readCommand)
        {
            SlaveAddresses addresses = default(SlaveAddresses);
            bool found = false;
            ushort ownAddress = 0;
            // The base class's source is tried as PrimaryBridge first; SecondaryBridge is tried
            // only when that cast fails.
            PrimaryBridge primary = source as PrimaryBridge;
            if (primary != null)
            {
                if (primary.IsOpen() && primary.TryGetAddresses(out addresses))
                {
                    ownAddress = primary.GetConfig().Address;
                    found = true;
                }
            }
            else
            {
                SecondaryBridge secondary = source as SecondaryBridge;
                if (secondary != null && secondary.IsOpen() && secondary.TryGetAddresses(out addresses))
                {
                    ownAddress = secondary.GetConfig().Address;
                    found = true;
                }
            }
            if (!found)
            {
                this.prefix = 0;
                return;
            }
            // At most six values are excluded, so the scan always stops by 134 and the byte cast
            // cannot overflow. Example: own address 128, Main 129 and the rest below 128 give a
            // prefix of 130.
            int candidate = 128;
            while (candidate <= 255)
            {
                if ((candidate != ownAddress)
                 && (candidate != addresses.Main)
                 && (candidate != addresses.Boot)
                 && (candidate != addresses.Test)
                 && (candidate != addresses.Debug)
                 && (candidate != addresses.Aux))
                    break;
                candidate++;
            }
            this.prefix = (byte)candidate;
        }

        public override bool WriteBuffer(Array data, int offset, int count)
        {
            return base.WriteBuffer(data, offset, count);
        }

        public override bool ReadBuffer(Array data, int offset, int count)
        {
            return base.ReadBuffer(data, offset, count);
        }

        public override bool SendBuffer(Array data, int offset, int count)
        {
            // Buffer.BlockCopy counts in bytes, so offset and count are byte positions in data.
            // With count 3, four bytes are sent: the prefix, then the three data bytes.
            byte[] buffer = new byte[count + 1];
            Buffer.BlockCopy(data, offset, buffer, 1, count);
            buffer[0] = this.prefix;
            return base.SendBuffer(buffer, 0, buffer.Length);
        }

        public override bool ExchangeBuffer(Array output, Array input, int offset, int count)
        {
            // The whole output array is copied behind the prefix, while offset and count are
            // passed to the base unchanged.
            byte[] buffer = new byte[output.Length + 1];
            Buffer.BlockCopy(output, 0, buffer, 1, output.Length);
            buffer[0] = this.prefix;
            return base.ExchangeBuffer(buffer, input, offset, count);
        }
    }
}
