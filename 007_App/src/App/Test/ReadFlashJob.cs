/*
 * Gathers what a caller needs to compare an in-memory image with the device at an offset. It
 * computes a value over the image bytes, asks the device for the block at that offset and, when a
 * block exists, reads that block's checksum. Everything is returned in ReadResult.
 */
using System.ComponentModel;
using C;
using App.Merging;

namespace App.Test
{
    internal class ReadFlashJob : BackgroundJob
    {
        public class ReadResult : BackgroundJob.JobResult
        {
            public int Offset { get; private set; }

            public int Size { get; private set; }

            public uint Checksum { get; private set; }

            /// <summary>
            /// False when the device gave no block or the lookup threw. FlashChecksum is then 0 and
            /// carries no meaning.
            /// </summary>
            public bool HasBlock
            {
                get
                {
                    return Block != null;
                }
            }

            public DeviceAddress Block { get; private set; }

            public uint FlashChecksum { get; private set; }

            public ReadResult(int size, uint checksum, DeviceAddress block, uint flashChecksum, int offset)
            {
                Size = size;
                Checksum = checksum;
                Block = block;
                FlashChecksum = flashChecksum;
                Offset = offset;
            }

            public ReadResult(int size, uint checksum, int offset)
                : this(size, checksum, null, 0u, offset)
            {
            }
        }
        private DeviceLink device;
        private ImageData image;
        private int offset;
        public ReadFlashJob(DeviceLink device, ImageData image, int offset = 0)
        {
            this.device = device;
            this.image = image;
            this.offset = offset;
        }

        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Computed outside the try, so a failure here escapes the job. Any failure while
            // talking to the device below is instead swallowed into a result without a block.
            uint fileChecksum = Checksum.a(0, image.a(), 0, image.a().Length);
            try
            {
                DeviceAddress block = device.C(offset);
                if (block != null)
                {
                    uint flashChecksum = device.A(block, 0u);
                    e.Result = new ReadResult(image.a().Length, fileChecksum, block, flashChecksum, offset);
                }
                else
                {
                    e.Result = new ReadResult(image.a().Length, fileChecksum, offset);
                }
            }
            catch
            {
                e.Result = new ReadResult(image.a().Length, fileChecksum, offset);
            }
        }
    }
}
