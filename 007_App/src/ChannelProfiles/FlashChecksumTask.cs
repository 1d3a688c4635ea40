/*
 * Computes the device checksum of a flash region on a background worker. It logs how long the
 * computation took and returns the checksum in FlashChecksumResult.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Control;
using App.FlashImage;
using Capture;

namespace ChannelProfiles
{
    class FlashChecksumTask : BackgroundTask
    {
        public class FlashChecksumResult : BackgroundTask.TaskResultBase
        {
            uint checksum;
            public uint GetChecksum()
            {
                return checksum;
            }
            private void SetChecksum(uint value)
            {
                checksum = value;
            }
            public FlashChecksumResult(uint checksum) { SetChecksum(checksum); }
        }
        private DeviceConnection device;
        private IPenRequest flash;
        public FlashChecksumTask(DeviceConnection dev, IPenRequest flash)
        {
            device = dev;
            this.flash = flash;
        }
        public override void DoWork(System.ComponentModel.BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                uint crc;
                Stopwatch sw = new Stopwatch();
                // AppLog.Write is invoked without a null check, so a missing logger also ends in
                // the IOException below.
                AppLog.Write.Invoke("Calculating checksum...\r\n");
                sw.Restart();
                crc = device.ComputeChecksum(flash);
                sw.Stop();
                // Logs the elapsed TimeSpan in its default text form.
                AppLog.Write.Invoke(sw.Elapsed.ToString() + Environment.NewLine);

                e.Result = new FlashChecksumResult(crc);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as an IOException whose text carries the original
                // message.
                throw new IOException("Fail to calculate flash checksum:" + ex.Message);

            }
        }
    }
}
