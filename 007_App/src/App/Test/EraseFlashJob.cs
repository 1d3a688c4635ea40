/*
 * Erases device flash for one address on a background worker and reports success along with how
 * long the erase took.
 */
using System.Diagnostics;
using System.ComponentModel;
using C;
using App.Merging;

namespace App.Test
{
    internal class EraseFlashJob : BackgroundJob
    {
        public class EraseResult : BackgroundJob.JobResult
        {
            public bool Success { get; private set; }

            public string Message { get; private set; }

            public double Duration { get; private set; }

            public EraseResult(bool success, string message, double duration)
            {
                Success = success;
                Message = message;
                Duration = duration;
            }
        }
        private DeviceLink device;
        private DeviceAddress address;
        public EraseFlashJob(DeviceLink device, DeviceAddress address)
        {
            this.device = device;
            this.address = address;
        }

        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Restart();
                device.a(address);
                stopwatch.Stop();
                // Duration is in seconds: 2500 ms elapsed gives 2.5.
                e.Result = new EraseResult(true, "Erase flash OK", stopwatch.Elapsed.TotalMilliseconds / 1000.0);
            }
            catch
            {
                // A result with Success false and duration 0 is stored before the exception is
                // rethrown, so the failure text is set even though the job still ends in error.
                e.Result = new EraseResult(false, "Fail to erase flash.", 0.0);
                throw;
            }
        }
    }
}
