/*
 * Reads and writes a chunked binary image made of a file header, a meta chunk and a run of chunks,
 * each a chunk header followed by a body. The byte-array constructor parses an image through
 * ParseChunks into a list of PacketEntry bodies, each with its checksum. When a device is given,
 * it can also reject an image whose part number CRCs do not match that device. The other
 * constructor builds a new image from config, data and optional extra channel addresses and keeps
 * it in payload, which TryUpdate can later rebuild. Parsing stores the validated header of one
 * chunk id in the inherited header field, and GetVendorId reads that field afterwards.
 */
using ChipConfig;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using App.FlashImage;
using Capture;
using Control;
using Hardware.Layouts;
using System.Runtime.InteropServices;

namespace CheckFramework
{
    class WifDocument : PacketBase
    {

        /// <summary>
        /// Filled only by the parsing constructor; the composing constructor leaves it null.
        /// </summary>
        protected List<PacketEntry> chunks;

        /// <summary>
        /// Set by the composing constructor and replaced by TryUpdate; the parsing constructor
        /// never assigns it, so GetPayload returns null there.
        /// </summary>
        protected byte[] payload;

        public byte[] GetPayload()
        {
            return payload;
        }

        public List<PacketEntry> GetChunks()
        {
            return this.chunks;
        }

        /// <summary>
        /// Parses at construction; device is optional and only drives the part number check in
        /// ParseChunks.
        /// </summary>
        public WifDocument(byte[] data, PenDevice device = null)
        {
            this.chunks = ParseChunks(data, device);
        }

        /// <summary>
        /// Walks data with a running offset: FileHeader, then MetaChunk, then ChunkHeader plus body
        /// pairs. The meta chunk counts as the first of meta.Count items, so meta.Count 4 reads
        /// three chunks (index 1, 2, 3). Header copies are not bounds-checked here, so a short
        /// array makes Array.Copy throw. Only bodies are checked against the remaining length.
        /// </summary>
        internal List<PacketEntry> ParseChunks(byte[] data, PenDevice device = null)
        {
            List<PacketEntry> entries = new List<PacketEntry>();

            PacketEntry entry;
            ChunkHeader chunk;
            MetaChunk meta;
            int offset = 0, index = 0;
            try
            {
                // The decoded FileHeader is not kept; this step only moves offset past the
                // header's marshalled size.
                byte[] headerBytes = new byte[Marshal.SizeOf(typeof(FileHeader))];

                Array.Copy(data, 0, headerBytes, 0, headerBytes.Length);

                offset = offset + headerBytes.Length;

                FromBytes<FileHeader>(headerBytes);


                byte[] metaBytes = new byte[Marshal.SizeOf(typeof(MetaChunk))];


                Array.Copy(data, offset, metaBytes, 0, metaBytes.Length);

                offset = offset + metaBytes.Length;

                meta = FromBytes<MetaChunk>(metaBytes);

                // The check runs only when a device is supplied and its last event is not
                // TouchEvent.Up.
                if (device != null && device.GetLastEvent() != TouchEvent.Up)
                {

                    CheckPartNumber(device, meta);

                }

                index++;

                while (index < meta.Count)
                {

                    byte[] chunkBytes = new byte[Marshal.SizeOf(typeof(ChunkHeader))];

                    Array.Copy(data, offset, chunkBytes, 0, chunkBytes.Length);

                    offset += chunkBytes.Length;

                    chunk = FromBytes<ChunkHeader>(chunkBytes);

                    // The body must fit in the bytes that are left. With data of 100 bytes, offset
                    // 90 and Length 12, 12 > 10 throws before the copy.
                    if (chunk.Header.Length > (uint)(data.Length - offset))
                    {
                        throw new Exception("Not a correct wif file");
                    }

                    byte[] body = new byte[chunk.Header.Length];

                    Array.Copy(data, offset, body, 0, body.Length);

                    offset += body.Length;

                    index++;

                    // For this id the header must pass IsValidHeader and is stored in the
                    // inherited header that GetVendorId reads. Its body is still added to the list
                    // below.
                    if (chunk.Id == 0x52575246)
                    {
                        if (!IsValidHeader(chunk.Header))
                        {
                            throw new Exception("Not a correct wif file");
                        }
                        this.header = new PacketHeader();
                        this.header = chunk.Header;
                    }
                    else if (chunk.Id != 0x47464E43 && chunk.Id != 0x45585442 && chunk.Id != 0x52435659)
                    {
                        continue;
                    }

                    // Each entry pairs the body bytes with the checksum taken from that chunk's
                    // header.
                    entry = new PacketEntry(body, chunk.Header.Checksum);
                    entries.Add(entry);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return entries;

        }

        /// <summary>
        /// Has two modes. If both meta part numbers are nonzero, it compares CRCs of the device
        /// identity's PartNumber and PartNumberExt. If only PartNumber is nonzero, it compares the
        /// CRC of GetWifPartNumber instead. If PartNumber is zero, nothing is checked. Any mismatch
        /// throws.
        /// </summary>
        private void CheckPartNumber(PenDevice device, MetaChunk meta)
        {
            if (device != null)
            {
                if (meta.PartNumber != 0u && meta.PartNumberExt != 0u)
                {
                    uint partNumber = CrcHelper.Compute(0, device.GetIdentity().PartNumber, 0, device.GetIdentity().PartNumber.Length);

                    // This CRC is held in a ushort and compared with meta.PartNumberExt.
                    ushort partNumberExt = CrcHelper.Compute(0, device.GetIdentity().PartNumberExt, 0, device.GetIdentity().PartNumberExt.Length);

                    if (partNumber != meta.PartNumber)
                    {
                        throw new Exception("Not a correct wif file(PartNum) Lagacy format... Please update your ZALNOZA Studio");
                    }
                    if (partNumberExt != meta.PartNumberExt)
                    {
                        throw new Exception("Not a correct wif file(PartNumExt) Lagacy format... Please update your ZALNOZA Studio");
                    }
                }
                else if (meta.PartNumber != 0u && meta.PartNumberExt == 0u)
                {
                    uint partNumber = CrcHelper.Compute(0, device.GetIdentity().GetWifPartNumber(), 0, device.GetIdentity().GetWifPartNumber().Length);
                    if (partNumber != meta.PartNumber)
                    {
                        throw new Exception("Not a correct wif file(Wif PartNum)");
                    }
                }


            }

        }
        /// <summary>
        /// Chooses the Compose overload by whether extra is given. The image goes to payload and
        /// chunks stays null.
        /// </summary>
        public WifDocument(uint configType, uint modelId, uint dataType, ChannelAddress config, ChannelAddress data, ChannelAddress extra = null, uint extraType = 0, uint pciId = 0, uint partNumber = 0, uint partNumberExt = 0)
        {
            if (extra == null)
            {
                this.payload = this.Compose(configType, modelId, dataType, config, data, pciId, partNumber, partNumberExt);
            }
            else
            {
                this.payload = this.Compose(configType, modelId, dataType, config, data, extra, extraType, pciId, partNumber, partNumberExt);
            }
        }
        /// <summary>
        /// 每个参数自动合并成wif资源格式.
        /// </summary>
        /// <returns>wif资源</returns>
        private byte[] Compose(uint configType, uint modelId, uint dataType, ChannelAddress config, ChannelAddress data, ChannelAddress extra, uint extraType, uint pciId = 0, uint partNumber = 0, uint partNumberExt = 0)
        {

            // Lays out FileHeader, MetaChunk, then the config, data and extra chunks, each a
            // ChunkHeader followed by its body, back to back with no padding.
            FileHeader fileHeader = new FileHeader();

            MetaChunk meta = new MetaChunk();

            ChunkHeader configChunk = new ChunkHeader();

            ChunkHeader dataChunk = new ChunkHeader();

            ChunkHeader extraChunk = new ChunkHeader();

            // These are fixed constants written as they are; the meta fields below are fixed too,
            // except the two part numbers passed in.
            fileHeader.Magic = 0x46464952;
            fileHeader.Format = 0x46494857;
            meta.Id = 0x544D5246;
            meta.Length = 28u;
            meta.Count = 4;
            meta.Version = 259;
            meta.Reserved = 0u;
            meta.PartNumber = partNumber;
            meta.PartNumberExt = partNumberExt;

            configChunk.Id = 0x52575246;
            configChunk.Header.Checksum = config.GetChecksum();
            configChunk.Header.Reserved = 0;
            configChunk.Header.Type = configType;
            configChunk.Header.Format = ChunkFormat.Default;
            // Only the config chunk carries a model word (see BuildModel); the data and extra
            // chunks write 0.
            configChunk.Header.Model = this.BuildModel(modelId, pciId);

            UInt32 total;
            Int32 offset;

            // The body is copied into a new array, so later changes to the source do not reach the
            // image.
            byte[] configBytes = new Byte[config.GetData().Length];

            Array.Copy(config.GetData(), configBytes, config.GetData().Length);

            configChunk.Header.Length = (uint)configBytes.Length;

            // Size counts the PacketHeader plus the body, while Header.Length counts only the
            // body.
            configChunk.Size = (uint)(configBytes.Length + Marshal.SizeOf(typeof(PacketHeader)));

            dataChunk.Id = 0x47464E43;
            dataChunk.Header.Checksum = data.GetChecksum();
            dataChunk.Header.Reserved = 0;
            dataChunk.Header.Type = dataType;
            dataChunk.Header.Format = ChunkFormat.Default;
            dataChunk.Header.Model = 0;
            byte[] dataBytes = new Byte[data.GetData().Length];
            Array.Copy(data.GetData(), dataBytes, data.GetData().Length);
            dataChunk.Header.Length = (uint)dataBytes.Length;
            dataChunk.Size = (uint)(dataBytes.Length + Marshal.SizeOf(typeof(PacketHeader)));

            extraChunk.Id = 0x47464E43;
            extraChunk.Header.Checksum = extra.GetChecksum();
            extraChunk.Header.Reserved = 0;
            extraChunk.Header.Type = extraType;
            extraChunk.Header.Format = ChunkFormat.Default;
            extraChunk.Header.Model = 0;
            byte[] extraBytes = new Byte[extra.GetData().Length];
            Array.Copy(extra.GetData(), extraBytes, extra.GetData().Length);
            extraChunk.Header.Length = (uint)extraBytes.Length;
            extraChunk.Size = (uint)(extraBytes.Length + Marshal.SizeOf(typeof(PacketHeader)));

            // With marshalled sizes F, M and C and bodies a, b and c, total = F + M + 3C + a + b +
            // c. It is the whole image length, header included.
            total = (uint)(Marshal.SizeOf(typeof(FileHeader)) + Marshal.SizeOf(typeof(MetaChunk)) + Marshal.SizeOf(typeof(ChunkHeader)) + configChunk.Header.Length +
           Marshal.SizeOf(typeof(ChunkHeader)) + dataChunk.Header.Length + Marshal.SizeOf(typeof(ChunkHeader)) + extraChunk.Header.Length);

            fileHeader.Size = total;
            byte[] image = new Byte[total];

            // Each struct is serialized by ToBytes and copied at its marshalled size, and offset
            // advances by the same amount so the next part follows directly.
            Buffer.BlockCopy(ToBytes(fileHeader), 0, image, 0, Marshal.SizeOf(typeof(FileHeader)));

            offset = Marshal.SizeOf(typeof(FileHeader));

            Buffer.BlockCopy(ToBytes(meta), 0, image, offset, Marshal.SizeOf(typeof(MetaChunk)));

            offset += Marshal.SizeOf(typeof(MetaChunk));

            Buffer.BlockCopy(ToBytes(configChunk), 0, image, offset, Marshal.SizeOf(typeof(ChunkHeader)));

            offset += Marshal.SizeOf(typeof(ChunkHeader));

            Buffer.BlockCopy(configBytes, 0, image, offset, configBytes.Length);

            offset += configBytes.Length;

            Buffer.BlockCopy(ToBytes(dataChunk), 0, image, offset, Marshal.SizeOf(typeof(ChunkHeader)));

            offset += Marshal.SizeOf(typeof(ChunkHeader));

            Buffer.BlockCopy(dataBytes, 0, image, offset, dataBytes.Length);

            offset += dataBytes.Length;

            Buffer.BlockCopy(ToBytes(extraChunk), 0, image, offset, Marshal.SizeOf(typeof(ChunkHeader)));

            offset += Marshal.SizeOf(typeof(ChunkHeader));

            Buffer.BlockCopy(extraBytes, 0, image, offset, extraBytes.Length);


            return image;
        }
        /// <summary>
        /// Returns false when there is no payload yet. Otherwise payload becomes whatever Rebuild
        /// returns, so a null result also returns false and leaves payload null.
        /// </summary>
        public bool TryUpdate(uint first, uint second, ChannelAddress address, uint value, PacketSettings settings)
        {
            if (this.payload != null)
            {
                this.payload = this.Rebuild(this.payload, first, second, address, value, settings);

                if (this.payload != null)
                {
                    return true;
                }
            }

            return false;

        }
        /// <summary>
        /// 校验wif资源头.
        /// </summary>
        internal override bool IsValidHeader(PacketHeader info)
        {
            // Type must equal the fixed literal, which matches ChunkKind.Legacy, or have 4 as its
            // top nibble. Model's top byte must then be 0 or 0x32. For example, Type 0x41000000
            // with Model 0x32AB1234 passes.
            uint kind = info.Type & 0xFF000000u;

            if (info.Type != 0x32363738u && (kind & 0xF0000000u) != 0x40000000u)
            {
                return false;
            }

            switch (info.Model & 0xFF000000u)
            {
                case 0u:
                    return true;
                case 0x32000000u:
                    return true;
                default:
                    return false;
            }

        }
        /// <summary>
        /// 根据模块PCBA号和pciid返回对应model值.
        /// </summary>
        internal override uint BuildModel(uint pcbaNumber, uint pciId)
        {
            // Bits 0 to 15 hold pcbaNumber, bits 16 to 23 hold the low byte of pciId, and the top
            // byte is 0x32. For example, pcbaNumber 0x1234 and pciId 0xAB give 0x32AB1234, which
            // IsValidHeader accepts.
            uint model = 0x32000000u | (pcbaNumber & 0xFFFFu) | ((pciId << 16) & 0xFF0000u);

            return model;
        }
        /// <summary>
        /// 获取wif info数据pcie vid.
        /// </summary>
        internal override uint GetVendorId()
        {
            // Reads bits 16 to 23 of the header stored by ParseChunks. For 0x32AB1234 this returns
            // 0xAB.
            return (this.header.Model & 0xFF0000u) >> 16;
        }

        /// <summary>
        /// Legacy has the same value as the Type literal that IsValidHeader accepts.
        /// </summary>
        internal enum ChunkKind : uint
        {
            Legacy = 0x32363738u,
            Standard = 0x59564352u,
        }
    }
}
