/*
 * Models flash memory as a byte array that starts filled with 0xFF, supports erasing in 4096-byte
 * sectors and copying data segments to their addresses, and computes checksums over address
 * ranges. Wif2File passes instances to each chunk's ReadBlock during validation and checksum
 * collection.
 */
using System;
using App.ParameterLinks;

namespace Flash
{
    class FlashImage
    {
        // 可擦除區塊的單位
        private const int SectorSize = 4096;

        // 擦除區塊可擦除區域限制
        private int capacity;

        // 資料來源
        private byte[] data;

        // 快閃記憶體的空間大小
        public int Capacity
        {
            get { return this.capacity; }
            private set { this.capacity = value; }
        }

        // 初始化快閃記憶體的空間
        public FlashImage(int sizeKb = 512)
        {
            // sizeKb counts kibibytes, so the default 512 gives a capacity of 524,288 bytes, all
            // set to the erased value 0xFF.
            this.Capacity = sizeKb * 1024;
            this.data = new byte[this.Capacity];
            // the flash initialized is full of 0xFF
            // 將快閃記憶體中的資料全都填滿 0xFF
            for (int i = 0; i < this.Capacity; i++)
            {
                this.data[i] = 0xff;
            }
        }

        // 依檔案項目刪除資料
        public void EraseRange(AddressRange range)
        {
            // 可刪除位置的起始與終末處置取整
            int start = (int)(range.GetStart() & 0xfffffffffffff000);
            // Start is masked down and end rounded up to 4096-byte boundaries, because + binds
            // before &. For example, start 0x1234 with length 0x100 gives 0x1000 and 0x2000, so
            // one sector is erased.
            int end = (int)(range.GetStart() + range.GetLength()) + (SectorSize - 1) & ~(SectorSize - 1);

            // 確認刪除位置未超出檔案可刪除範圍
            if (end > this.Capacity)
            {
                throw new ArgumentOutOfRangeException("Erase space overflow");
            }

            // 進行刪除行為
            for (int sector = start; sector < end; sector += SectorSize)
            {
                for (int i = 0; i < SectorSize; i++)
                {
                    data[sector + i] = 0xff;
                }
            }
        }

        // 依實體二進制檔案項目寫入資料
        public void WriteData(DataSegment segment)
        {
            // 確認項目未超出快閃記憶體容量
            if ((long)segment.GetAddress() + segment.GetData().Length > this.Capacity)
            {
                // Reached when address plus length exceeds capacity. The sum is taken as long so
                // it cannot wrap in 32-bit arithmetic.
                throw new ArgumentOutOfRangeException("Binary data size is larger than the flash capacity.");
            }

            // 依二進制檔案內容修改快閃記憶體值
            Buffer.BlockCopy(segment.GetData(), 0, this.data, (int)segment.GetAddress(), segment.GetData().Length);
        }

        /// <summary>
        /// The seed is cast to UInt16, keeping only its low 16 bits, and the range start and length
        /// become the Int32 offset and count into the image bytes.
        /// </summary>
        public UInt32 ComputeCrc(UInt32 seed, AddressRange range)
        {
            return global::C.Checksum.Calculate((UInt16)seed, data, (Int32)range.GetStart(), (Int32)range.GetLength());
        }

        /// <summary>
        /// Takes the same truncated seed and range arguments as ComputeCrc but calls FastChecksum
        /// instead.
        /// </summary>
        public UInt32 ComputeCrcFast(UInt32 seed, AddressRange range)
        {
            return global::C.FastChecksum.Calculate((UInt16)seed, data, (Int32)range.GetStart(), (Int32)range.GetLength());
        }
    }
}
