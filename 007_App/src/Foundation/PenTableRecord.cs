/*
 * Holds a pen table record read from the device: a header, a FirmwareBank payload and a checksum.
 * The sequential Pack = 1 layout makes Marshal.SizeOf give the byte count requested from the
 * device.
 */
using System.Runtime.InteropServices;
using App.FlashImage;
using CheckFramework;
using Datasets;

namespace Foundation
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal class PenTableRecord
    {
        public const int FormatVersion = 1;

        private Header header;
        public FirmwareBank Payload;
        private uint checksum;

        public uint GetChecksum()
        {
            return checksum;
        }

        private void SetChecksum(uint value)
        {
            checksum = value;
        }

        /// <summary>
        /// Returns null when the reported length is zero or negative. Otherwise the header is read
        /// from offset 0 and the payload from offset 16, and the checksum comes from a separate
        /// ReadRequest for the same length.
        /// </summary>
        public static PenTableRecord ReadFrom(PenDevice pen)
        {
            int length = pen.GetDevice().GetLength(ResponseCode.Unknown, 0u);
            PenTableRecord record = new PenTableRecord();
            if (length > 0)
            {
                byte[] bytes = pen.GetDevice().ReadPayload(Marshal.SizeOf(typeof(PenTableRecord)));
                BufferHelper.Read<Header>(bytes, 0, out record.header);
                BufferHelper.Read<FirmwareBank>(bytes, 16, out record.Payload);
                record.SetChecksum(pen.Execute(new ReadRequest(pen.GetChannel().GetId(), (uint)length)));
                return record;
            }
            return null;
        }

        /// <summary>
        /// Packs only the header and the serialized payload; the checksum field is not passed to
        /// Pack.
        /// </summary>
        public byte[] ToBytes()
        {
            byte[] payload = BufferHelper.ToBytes(Payload);
            return RecordPacker.Pack(header, payload);
        }
    }
}
