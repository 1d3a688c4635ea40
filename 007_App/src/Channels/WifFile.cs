/*
 * Reads and writes a chunked firmware image. The parsing constructor walks the layout in order: a
 * file header, then a format chunk, then a chunk header followed by its body for each remaining
 * chunk. It can check the format chunk against the connected pen's part-number CRCs, and it keeps
 * the bodies of recognized chunk ids as PacketEntry objects in blocks. The building constructor
 * writes the same layout into data from firmware, config and optional extra channels. Rewrite
 * later passes data through the inherited RewriteImage. ParseBlocks calls the IsValidHeader
 * override and BuildImage calls the MakeEntryTag override.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Capture;
using CheckFramework;
using Control;
using Hardware.Layouts;

namespace Channels
{
    internal class WifFile : PacketBase
    {
        /// <summary>
        /// Filled only by the parsing constructor; it stays null for an image built from channels.
        /// </summary>
        protected List<PacketEntry> blocks;
        /// <summary>
        /// Set only by the building constructor and by Rewrite. It stays null for a parsed image,
        /// so Rewrite returns false on one.
        /// </summary>
        protected byte[] data;

        public byte[] GetData()
        {
            return data;
        }

        public List<PacketEntry> GetBlocks()
        {
            return blocks;
        }

        /// <summary>
        /// When pen is null the part-number check is skipped and only the chunk layout is
        /// validated.
        /// </summary>
        public WifFile(byte[] image, PenDevice pen = null)
        {
            blocks = ParseBlocks(image, pen);
        }

        /// <summary>
        /// Walks the image by a running offset. Every Array.Copy assumes the image holds the bytes
        /// the headers promise, so a short image throws from Array.Copy. chunkIndex starts at 1
        /// because the format chunk counts toward ChunkCount. For example, ChunkCount 4, as
        /// BuildImage writes it, reads three chunk headers at indexes 1, 2 and 3.
        /// </summary>
        internal List<PacketEntry> ParseBlocks(byte[] image, PenDevice pen = null)
        {
            List<PacketEntry> entries = new List<PacketEntry>();
            PacketEntry entry;
            ChunkHeader chunk;
            FormatChunk format;
            int offset = 0;
            int chunkIndex = 0;
            try
            {
                byte[] fileHeader = new byte[Marshal.SizeOf(typeof(FileHeader))];
                Array.Copy(image, 0, fileHeader, 0, fileHeader.Length);
                offset += fileHeader.Length;
                // The decoded file header is not kept; only its size moves the offset past it.
                FromBytes<FileHeader>(fileHeader);
                byte[] formatBytes = new byte[Marshal.SizeOf(typeof(FormatChunk))];
                Array.Copy(image, offset, formatBytes, 0, formatBytes.Length);
                offset += formatBytes.Length;
                format = FromBytes<FormatChunk>(formatBytes);
                // The part-number check runs only when a pen is given and its touch state is
                // anything other than Up.
                if (pen != null && pen.GetTouchState() != TouchEvent.Up)
                {
                    CheckPartNumber(pen, format);
                }
                chunkIndex++;
                while (chunkIndex < format.ChunkCount)
                {
                    byte[] chunkBytes = new byte[Marshal.SizeOf(typeof(ChunkHeader))];
                    Array.Copy(image, offset, chunkBytes, 0, chunkBytes.Length);
                    offset += chunkBytes.Length;
                    chunk = FromBytes<ChunkHeader>(chunkBytes);
                    // The body length comes from Entry.Length, not chunk.Size. BuildImage sets
                    // Size to Entry.Length plus the PacketHeader size, so using Size here would
                    // overrun into the next chunk.
                    byte[] body = new byte[(int)chunk.Entry.Length];
                    Array.Copy(image, offset, body, 0, body.Length);
                    offset += body.Length;
                    chunkIndex++;
                    // This is the id BuildImage writes on the firmware chunk. Its header must pass
                    // IsValidHeader and becomes the base class's activeHeader before the body is
                    // kept.
                    if (chunk.Id == 1381454406u)
                    {
                        if (!IsValidHeader(chunk.Entry))
                        {
                            throw new Exception("Not a correct wif file");
                        }
                        activeHeader = default(PacketHeader);
                        activeHeader = chunk.Entry;
                    }
                    else if (chunk.Id != 1195789891u && chunk.Id != 1163416642u && chunk.Id != 1380144729u)
                    {
                        continue;
                    }
                    // Each kept entry pairs the body bytes with the address from its chunk's
                    // header.
                    entry = new PacketEntry(body, chunk.Entry.Address);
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
        /// Works in three cases. If both format part numbers are nonzero, a 32-bit CRC of the pen's
        /// PartNumber and a 16-bit CRC of PartNumberExt must both match. If only PartNumber is
        /// nonzero, the CRC of GetWifPartNumber must match it. If PartNumber is zero, nothing is
        /// checked.
        /// </summary>
        private void CheckPartNumber(PenDevice pen, FormatChunk format)
        {
            if (pen != null && format.PartNumber != 0u && format.PartNumberExt != 0u)
            {
                uint partCrc = Crc.Calculate(0u, pen.GetIdentity().PartNumber, 0, pen.GetIdentity().PartNumber.Length);
                // The ushort seed and result select the 16-bit CRC, matching the width compared
                // against PartNumberExt.
                ushort partExtCrc = Crc.Calculate((ushort)0, pen.GetIdentity().PartNumberExt, 0, pen.GetIdentity().PartNumberExt.Length);
                if (partCrc != format.PartNumber)
                {
                    throw new Exception("Not a correct wif file(PartNum) Lagacy format... Please update your ZALNOZA Studio");
                }
                if (partExtCrc != format.PartNumberExt)
                {
                    throw new Exception("Not a correct wif file(PartNumExt) Lagacy format... Please update your ZALNOZA Studio");
                }
            }
            else if (pen != null && format.PartNumber != 0u && format.PartNumberExt == 0u && Crc.Calculate(0u, pen.GetIdentity().GetWifPartNumber(), 0, pen.GetIdentity().GetWifPartNumber().Length) != format.PartNumber)
            {
                throw new Exception("Not a correct wif file(Wif PartNum)");
            }
        }

        /// <summary>
        /// A null extra channel selects the inherited BuildBasicImage; otherwise BuildImage adds a
        /// third chunk. Either way the image goes to data and blocks stays null.
        /// </summary>
        public WifFile(uint firmwareChipId, uint firmwareVersion, uint configChipId, ChannelAddress firmware, ChannelAddress config, ChannelAddress extra = null, uint extraChipId = 0u, uint versionHigh = 0u, uint partNumber = 0u, uint partNumberExt = 0u)
        {
            if (extra == null)
            {
                data = BuildBasicImage(firmwareChipId, firmwareVersion, configChipId, firmware, config, versionHigh, partNumber, partNumberExt);
                return;
            }
            data = BuildImage(firmwareChipId, firmwareVersion, configChipId, firmware, config, extra, extraChipId, versionHigh, partNumber, partNumberExt);
        }

        /// <summary>
        /// Lays out the file header, then the format chunk, then three header-plus-body chunks for
        /// firmware, config and extra, in the order ParseBlocks reads them back. ChunkCount is 4
        /// because the format chunk counts as the first.
        /// </summary>
        private byte[] BuildImage(uint firmwareChipId, uint firmwareVersion, uint configChipId, ChannelAddress firmware, ChannelAddress config, ChannelAddress extra, uint extraChipId, uint versionHigh = 0u, uint partNumber = 0u, uint partNumberExt = 0u)
        {
            FileHeader fileHeader;
            fileHeader = default(FileHeader);
            FormatChunk format;
            format = default(FormatChunk);
            ChunkHeader firmwareChunk;
            firmwareChunk = default(ChunkHeader);
            ChunkHeader configChunk;
            configChunk = default(ChunkHeader);
            ChunkHeader extraChunk;
            extraChunk = default(ChunkHeader);
            fileHeader.Magic = 1179011410u;
            fileHeader.FormType = 1179207767u;
            format.Id = 1414353478u;
            format.Size = 28u;
            format.ChunkCount = 4u;
            format.Version = 259u;
            format.Reserved = 0u;
            format.PartNumber = partNumber;
            format.PartNumberExt = partNumberExt;
            firmwareChunk.Id = 1381454406u;
            firmwareChunk.Entry.Address = firmware.GetAddress();
            firmwareChunk.Entry.Flags = 0u;
            firmwareChunk.Entry.ChipId = firmwareChipId;
            firmwareChunk.Entry.Kind = EntryKind.Default;
            // The firmware tag packs firmwareVersion and versionHigh through MakeEntryTag, so its
            // top byte is the one IsValidHeader accepts.
            firmwareChunk.Entry.Tag = MakeEntryTag(firmwareVersion, versionHigh);
            uint totalSize;
            int position;
            // The channel bytes are copied into a new array. Entry.Length records the payload size
            // alone, while Size also counts the PacketHeader that travels in the chunk header.
            byte[] firmwareBytes = new byte[firmware.GetBytes().Length];
            Array.Copy(firmware.GetBytes(), firmwareBytes, firmware.GetBytes().Length);
            firmwareChunk.Entry.Length = (uint)firmwareBytes.Length;
            firmwareChunk.Size = (uint)(firmwareBytes.Length + Marshal.SizeOf(typeof(PacketHeader)));
            configChunk.Id = 1195789891u;
            configChunk.Entry.Address = config.GetAddress();
            configChunk.Entry.Flags = 0u;
            configChunk.Entry.ChipId = configChipId;
            configChunk.Entry.Kind = EntryKind.Default;
            configChunk.Entry.Tag = 0u;
            byte[] configBytes = new byte[config.GetBytes().Length];
            Array.Copy(config.GetBytes(), configBytes, config.GetBytes().Length);
            configChunk.Entry.Length = (uint)configBytes.Length;
            configChunk.Size = (uint)(configBytes.Length + Marshal.SizeOf(typeof(PacketHeader)));
            // The extra chunk reuses the config chunk id, so ParseBlocks keeps it exactly as it
            // keeps the config chunk.
            extraChunk.Id = 1195789891u;
            extraChunk.Entry.Address = extra.GetAddress();
            extraChunk.Entry.Flags = 0u;
            extraChunk.Entry.ChipId = extraChipId;
            extraChunk.Entry.Kind = EntryKind.Default;
            extraChunk.Entry.Tag = 0u;
            byte[] extraBytes = new byte[extra.GetBytes().Length];
            Array.Copy(extra.GetBytes(), extraBytes, extra.GetBytes().Length);
            extraChunk.Entry.Length = (uint)extraBytes.Length;
            extraChunk.Size = (uint)(extraBytes.Length + Marshal.SizeOf(typeof(PacketHeader)));
            // Counts the whole file, including the file header itself. For example, bodies of
            // 1000, 200 and 50 bytes give the size of FileHeader plus FormatChunk plus three
            // ChunkHeaders plus 1250.
            totalSize = (uint)(Marshal.SizeOf(typeof(FileHeader)) + Marshal.SizeOf(typeof(FormatChunk)) + Marshal.SizeOf(typeof(ChunkHeader)) + firmwareChunk.Entry.Length + Marshal.SizeOf(typeof(ChunkHeader)) + configChunk.Entry.Length + Marshal.SizeOf(typeof(ChunkHeader)) + extraChunk.Entry.Length);
            fileHeader.TotalSize = totalSize;
            byte[] image = new byte[(int)totalSize];
            // Each copy advances position by the exact size written, so every block begins where
            // the previous one ended. Reordering these copies would break ParseBlocks.
            Buffer.BlockCopy(ToBytes(fileHeader), 0, image, 0, Marshal.SizeOf(typeof(FileHeader)));
            position = Marshal.SizeOf(typeof(FileHeader));
            Buffer.BlockCopy(ToBytes(format), 0, image, position, Marshal.SizeOf(typeof(FormatChunk)));
            position += Marshal.SizeOf(typeof(FormatChunk));
            Buffer.BlockCopy(ToBytes(firmwareChunk), 0, image, position, Marshal.SizeOf(typeof(ChunkHeader)));
            position += Marshal.SizeOf(typeof(ChunkHeader));
            Buffer.BlockCopy(firmwareBytes, 0, image, position, firmwareBytes.Length);
            position += firmwareBytes.Length;
            Buffer.BlockCopy(ToBytes(configChunk), 0, image, position, Marshal.SizeOf(typeof(ChunkHeader)));
            position += Marshal.SizeOf(typeof(ChunkHeader));
            Buffer.BlockCopy(configBytes, 0, image, position, configBytes.Length);
            position += configBytes.Length;
            Buffer.BlockCopy(ToBytes(extraChunk), 0, image, position, Marshal.SizeOf(typeof(ChunkHeader)));
            position += Marshal.SizeOf(typeof(ChunkHeader));
            Buffer.BlockCopy(extraBytes, 0, image, position, extraBytes.Length);
            return image;
        }

        /// <summary>
        /// Returns false when data is null, as for a parsed image, or when RewriteImage returns
        /// null. In the second case data is left null.
        /// </summary>
        public bool Rewrite(uint chipId, uint version, ChannelAddress address, uint versionHigh, PacketSettings settings)
        {
            if (data != null)
            {
                data = RewriteImage(data, chipId, version, address, versionHigh, settings);
                if (data != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts ChipId when it equals one of the four BlockTag values or when its top nibble is
        /// 0x4. The tag's top byte must then be 0x00 or 0x31, so MakeEntryTag results and
        /// GetEmptyTag's 0 both pass.
        /// </summary>
        internal override bool IsValidHeader(PacketHeader header)
        {
            // Masks to the top byte; the test below then looks only at that byte's upper nibble.
            uint family = header.ChipId & 4278190080u;
            if (header.ChipId != 943011640u && header.ChipId != 808859448u && header.ChipId != 825636664u && header.ChipId != 1498825554u && (family & 4026531840u) != 1073741824u)
            {
                return false;
            }
            switch (header.Tag & 4278190080u)
            {
                case 0u:
                case 822083584u:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Puts 0x31 in bits 24–31, the low 16 bits of low in bits 0–15, and the low 8 bits of high
        /// in bits 16–23. For example, low 0x00020005 and high 0x1FF give 0x31FF0005.
        /// </summary>
        internal override uint MakeEntryTag(uint low, uint high)
        {
            return 822083584u | low & 65535u | high << 16 & 16711680u;
        }

        internal override uint GetEmptyTag()
        {
            return 0u;
        }

        /// <summary>
        /// Lists the same four ChipId values that IsValidHeader accepts by exact match.
        /// </summary>
        internal enum BlockTag : uint
        {
            FirstTag = 943011640u,
            SecondTag = 808859448u,
            ThirdTag = 825636664u,
            FourthTag = 1498825554u,
        }
    }
}
