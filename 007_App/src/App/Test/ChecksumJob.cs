/*
 * Asks the device for a checksum of one address on a background worker, logs progress and elapsed
 * time to the terminal, and returns the value as ChecksumResult.Checksum.
 */
using System;
using System.ComponentModel;
using C;
using App.Merging;

namespace App.Test
{
    internal class ChecksumJob : BackgroundJob
    {
        public class ChecksumResult : BackgroundJob.JobResult
        {
            public uint Checksum { get; private set; }

            public ChecksumResult(uint checksum)
            {
                Checksum = checksum;
            }
        }
        private DeviceLink device;
        private DeviceAddress address;
        public ChecksumJob(DeviceLink device, DeviceAddress address)
        {
            this.device = device;
            this.address = address;
        }

        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                uint result = 0u;
                Terminal.cpu("Calculating checksum...\r\n");
                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Restart();
                result = device.A(address, 0u);
                stopwatch.Stop();
                // The elapsed time is printed in TimeSpan form, for example 00:00:01.2345678.
                Terminal.cpu(stopwatch.Elapsed.ToString() + Environment.NewLine);
                e.Result = new ChecksumResult(result);
            }
            catch (Exception ex)
            {
                // Any failure becomes an IOException that carries only the original message text
                // and no inner exception, so the original exception type and stack trace are not
                // passed on.
                throw new System.IO.IOException("Fail to calculate flash checksum:" + ex.Message);
            }
        }
    }
}
