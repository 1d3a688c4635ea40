/*
 * Builds, writes and reads a RIFF container with form type "WIF2", made of a header, a file-name
 * metadata table and a list of chunk objects. Adding binary-data or checksum chunks marks the
 * layout dirty. ValidateLayout replays every chunk into a 512 KB FlashImage and then stores the
 * total byte size in the header. ToBytes and SaveFile validate first when dirty, then write
 * header, metadata and chunks in that order, and Parse and LoadFile read them back in the same
 * order. NormalizeLines is a standalone helper for KEY=VAL text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using App.ParameterLinks;
using Flash;
using K;

namespace App.Merging
{
    class Wif2File
    {
        public static readonly string Version = "2.0";

        /// <summary>
        /// Its Size stays 0 until ValidateLayout writes the computed total, and Parse overwrites it
        /// from the buffer.
        /// </summary>
        private RiffHeader header;
        // 我的檔案表
        public Metadata Info
        {
            get { return info; }
            protected set { info = value; }
        }
        // 我的區塊列表（資料）
        public List<ChunkParser> Chunks
        {
            get { return chunks; }
            protected set { chunks = value; }
        }

        // 取得檔案名稱列表
        public string[] GetStrings()
        {
            return Info.GetFileNames();
        }

        // 檔案表實例
        private Metadata info = new Metadata();
        // 區塊列表實例（預設內容）
        private List<ChunkParser> chunks = new List<ChunkParser>();

        // 是否變更檔案區塊表
        private bool dirty = true;

        // 建構子
        public Wif2File()
        {
            // Chunk id and form type are four-character codes packed into 32-bit values. A new
            // file starts dirty, so its first ToBytes or GetChecksums validates the layout.
            header = new RiffHeader
            {
                ChunkId = FourCcConverter.ToUInt32("RIFF"),
                Size = 0,
                FormType = FourCcConverter.ToUInt32("WIF2")
            };
        }

        // 計算整個檔案的大小
        private int GetTotalSize()
        {
            // This total is also the exact buffer length ToBytes allocates before writing.
            int size = Marshal.SizeOf(typeof(RiffHeader));
            size += Info.GetSize();
            foreach (var chunk in Chunks)
            {
                size += chunk.GetSize();
            }
            return size;
        }

        // 清除 WIF2 的檔案並設為指定的 bin 檔案
        public void SetFiles(ICollection<string> fileNames)
        {
            Info.SetFiles(fileNames);
        }

        // 正規化 KEY=VAL 格式
        public static string NormalizeLines(string text)
        {
            // get each line
            string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            // Splitting drops empty entries, so blank lines vanish while whitespace-only lines
            // become empty strings. Keys shorter than four characters are right-padded, so " ab =
            // 1 " becomes "ab  =1". Longer keys stay unchanged, and lines without '=' are only
            // trimmed.
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();

                var separator = line.IndexOf('=');
                if (separator >= 0)
                {
                    string key = line.Substring(0, separator).Trim();
                    string value = line.Substring(separator + 1).Trim();

                    for (; key.Length < 4; key += " ")
                    {
                        // 補區間內的空格量讓每一行"等號前面"的字元數相等（4字元）
                    }

                    line = key + "=" + value;
                }
                else if (String.IsNullOrWhiteSpace(line))
                {
                    line = String.Empty;
                }
                lines[i] = line;
            }
            return String.Join(Environment.NewLine, lines);
        }

        // 新增一個標籤至檔案區塊結構裡
        private void AddChunk(ChunkParser chunk)
        {
            Chunks.Add(chunk);
            // Any new chunk invalidates the stored header size, forcing validation before the next
            // serialization.
            dirty = true;
        }

        // 新增一個二進位區域至檔案區塊結構裡
        public void AddData(DataSegment segment, bool withRange = true)
        {
            // When withRange is false, the chunk gets AddressRange.Empty instead of the segment's
            // own range.
            var chunk = new BinaryChunk(
                withRange ? segment.GetRange() as AddressRange : AddressRange.Empty,
                segment);

            AddChunk(chunk);
        }

        // 新增一個檢查和區塊至檔案區塊結構裡
        public void AddChecksum(ICollection<AddressRange> ranges)
        {
            var checksum = new ChecksumChunk("FSUM", 0u);
            checksum.SetRanges(ranges);
            AddChunk(checksum);
        }

        // 填滿檔案區塊中所有區塊的 cSum 欄位
        public bool ValidateLayout()
        {
            var image = new FlashImage(512);
            foreach (var chunk in Chunks)
            {
                // Validation stops at the first chunk rejected for the 512 KB capacity, leaving
                // dirty set and the header size unchanged.
                if (!chunk.Accepts(image.Capacity)) { return false; }
                chunk.ReadBlock(image, false);
            }
            int size = GetTotalSize();
            header.Size = (uint)size;

            dirty = false;
            return true;
        }

        // 轉換為二元數組
        public byte[] ToBytes()
        {
            // A null result means validation failed. Each WriteTo returns the bytes it wrote, so
            // offset advances in the same order Parse reads.
            if (dirty && !ValidateLayout()) { return null; }
            byte[] buffer = new byte[GetTotalSize()];
            int offset = 0;

            offset += header.WriteTo(buffer, offset);
            offset += Info.WriteTo(buffer, offset);

            foreach (var chunk in Chunks)
            {
                offset += chunk.WriteTo(buffer, offset);
            }
            return buffer;
        }

        // 從二元數組恢復檔案鏡像
        public void Parse(byte[] buffer, int start = 0)
        {
            int offset = start;

            offset += header.ReadFrom(buffer, offset);
            offset += Info.ReadFrom(buffer, offset);

            Chunks.Clear();
            // Chunks are read up to the buffer end, not up to the header size. Rejecting a zero or
            // negative size keeps the loop from stalling, and rejecting an oversized one keeps
            // offset inside the buffer.
            while (offset < buffer.Length)
            {
                ChunkParser chunk = ChunkParser.FromData(buffer, offset);
                int chunkSize = chunk.GetSize();
                if (chunkSize <= 0 || chunkSize > buffer.Length - offset)
                {
                    throw new System.Exception("Invalid WIF2 format");
                }
                offset += chunkSize;
                Chunks.Add(chunk);
            }
        }

        // 將目前的鏡像輸出為 WIF2
        public void SaveFile(string path)
        {
            byte[] buffer = ToBytes();
            if (buffer == null)
            {
                throw new InvalidOperationException("WIF2 layout validation failed");
            }
            File.WriteAllBytes(path, buffer);
        }

        // 載入 WIF2 來恢復鏡像
        public void LoadFile(string path)
        {
            FileInfo fileInfo = new FileInfo(path);
            // Files over 1,048,576 bytes are refused before being read into memory.
            if (fileInfo.Length > 1024 * 1024)
            {
                throw new System.Exception("Invalid WIF2 format");
            }

            byte[] buffer = File.ReadAllBytes(path);
            Parse(buffer);
            // Parse alone leaves the dirty flag untouched, so loading explicitly marks the parsed
            // layout as current.
            dirty = false;
        }

        // 取得所有檢查和區塊的值
        public List<uint> GetChecksums()
        {
            // The validation result is ignored here. The chunks are then replayed into a fresh
            // default image, and each ChecksumChunk's Sum is collected in chunk order.
            if (dirty) { ValidateLayout(); }

            List<uint> sums = new List<uint>();
            var image = new FlashImage();
            foreach (var chunk in Chunks)
            {
                chunk.ReadBlock(image, false);

                if (chunk is ChecksumChunk)
                {
                    var sum = ((ChecksumChunk)chunk).Sum;
                    sums.Add(sum);
                }
            }
            return sums;
        }
    }
}
