/*
 * Wraps a codec so every outgoing block starts with a one-byte tag, while reads pass through
 * unchanged. The constructor picks the tag when the host is an open HID or USB entry whose report
 * IDs can be read. It takes the lowest value from 128 up that matches neither the descriptor's
 * report ID nor any of the five IDs in the set; otherwise the tag is 0.
 */
using System;
using Catalog;
using ConfigFiles;
using Firmware;

namespace Firmware2
{
    internal class TagPrefixCodec : CodecBase
    {
        byte tag;

        public TagPrefixCodec(IControlHost host, byte channel = 255) : base(host, channel)
        {
            ReportIdSet reportIds = default(ReportIdSet);
            bool found = false;
            ushort reportId = 0;

            IControlHost current = Host;
            HidEntry hidEntry = current as HidEntry;
            // A HidEntry that is closed or yields no report IDs keeps tag 0. The USB branch runs
            // only when the host is not a HidEntry at all.
            if (hidEntry != null)
            {
                if (hidEntry.IsOpen() && hidEntry.TryGetReportIds(out reportIds))
                {
                    reportId = hidEntry.GetDescriptor().ReportId;
                    found = true;
                }
            }
            else
            {
                UsbEntry usbEntry = current as UsbEntry;
                if (usbEntry != null && usbEntry.IsOpen() && usbEntry.TryGetReportIds(out reportIds))
                {
                    reportId = usbEntry.GetDescriptor().ReportId;
                    found = true;
                }
            }

            if (found)
            {
                // Only six values are excluded, so the loop always stops by 134. For example, IDs
                // 128 and 129 in use with the rest below 128 give 130.
                int candidate = 128;
                for (; candidate <= 255; candidate++)
                {
                    if (candidate != reportId && candidate != reportIds.InputId && candidate != reportIds.OutputId
                        && candidate != reportIds.FeatureId && candidate != reportIds.CommandId && candidate != reportIds.StatusId)
                    {
                        break;
                    }
                }
                tag = (byte)candidate;
                return;
            }
            tag = 0;
        }

        public override bool ReadBlock(Array buffer, int offset, int count)
        {
            return base.ReadBlock(buffer, offset, count);
        }

        public override bool ReadBlockExact(Array buffer, int offset, int count)
        {
            return base.ReadBlockExact(buffer, offset, count);
        }

        public override bool WriteBlock(Array buffer, int offset, int count)
        {
            // Buffer.BlockCopy counts offset and count in bytes, and the tag takes index 0 ahead
            // of the copied data.
            byte[] packet = new byte[count + 1];
            Buffer.BlockCopy(buffer, offset, packet, 1, count);
            packet[0] = tag;
            return base.WriteBlock(packet, 0, packet.Length);
        }

        public override bool TransferBlock(Array output, Array input, int offset, int count)
        {
            // The whole output array is prefixed regardless of offset and count; those go
            // unchanged to the base along with input.
            byte[] packet = new byte[output.Length + 1];
            Buffer.BlockCopy(output, 0, packet, 1, output.Length);
            packet[0] = tag;
            return base.TransferBlock(packet, input, offset, count);
        }
    }
}
