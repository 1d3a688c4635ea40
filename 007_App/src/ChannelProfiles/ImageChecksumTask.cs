/*
 * Compares an image with what a device holds. It computes a CRC over the image data and, when the
 * device has a flash region at the given index, that region's device checksum. Both go into
 * ImageChecksumResult, and HasBlock tells the caller whether a device checksum was taken.
 */
using System.ComponentModel;
using Control;
using App.FlashImage;
using Capture;

namespace ChannelProfiles
{
    class ImageChecksumTask : BackgroundTask
    {
        /// <summary>
        /// Holds the image length, the image CRC, the flash region and its checksum, and the index
        /// passed in as startOffset.
        /// </summary>
        public class ImageChecksumResult : BackgroundTask.TaskResultBase
        {
            int startOffset;
            int length;
            uint imageChecksum;
            IPenRequest block;
            uint fileChecksum;
            public int GetStartOffset()
            {
                return startOffset;
            }
            private void SetStartOffset(int value)
            {
                startOffset = value;
            }
            public int GetLength()
            {
                return length;
            }
            private void SetLength(int value)
            {
                length = value;
            }
            public uint GetImageChecksum()
            {
                return imageChecksum;
            }
            private void SetImageChecksum(uint value)
            {
                imageChecksum = value;
            }
            /// <summary>
            /// False when no flash region was found or the device call failed; the file checksum is
            /// then 0.
            /// </summary>
            public bool HasBlock()
            {
                return GetBlock() != null;
            }
            public IPenRequest GetBlock()
            {
                return block;
            }
            private void SetBlock(IPenRequest value)
            {
                block = value;
            }
            public uint GetFileChecksum()
            {
                return fileChecksum;
            }
            private void SetFileChecksum(uint value)
            {
                fileChecksum = value;
            }
            public ImageChecksumResult(int length, uint imageChecksum, IPenRequest block, uint fileChecksum, int startOffset)
            {
                SetLength(length);
                SetImageChecksum(imageChecksum);
                SetBlock(block);
                SetFileChecksum(fileChecksum);
                SetStartOffset(startOffset);
            }
            /// <summary>
            /// Used when there is no flash region: block is null and the file checksum is 0.
            /// </summary>
            public ImageChecksumResult(int length, uint imageChecksum, int startOffset)
                : this(length, imageChecksum, null, 0, startOffset)
            {
            }
        }
        private DeviceConnection device;
        private ChannelAddress image;
        private int index;
        /// <summary>
        /// nV selects the flash region and defaults to 0.
        /// </summary>
        public ImageChecksumTask(DeviceConnection dev, ChannelAddress hex, int nV = 0)
        {
            device = dev;
            image = hex;
            index = nV;
        }
        public override void DoWork(System.ComponentModel.BackgroundWorker worker, DoWorkEventArgs e)
        {
            uint local_crc;
            // The image CRC is computed before the device is touched; a failing device call is
            // passed on to the caller.
            uint hex_crc = Crc.Compute(0, image.GetData(), 0, image.GetData().Length);
            try
            {
                // A null region gives a result without a device checksum rather than an error.
                IPenRequest flash = device.GetFlashRegion(index);
                if (flash != null)
                {
                    local_crc = device.ComputeChecksum(flash);
                    e.Result = new ImageChecksumResult(image.GetData().Length, hex_crc, flash, local_crc, index);
                }
                else
                {
                    e.Result = new ImageChecksumResult(image.GetData().Length, hex_crc, index);
                }
            }
            catch
            {
                // A result holding the image CRC is stored in e.Result before the exception is
                // rethrown.
                e.Result = new ImageChecksumResult(image.GetData().Length, hex_crc, index);
                throw;
            }

        }
    }
}
