/*
 * Writes sampleCount status lines to the file at logPath. Before each read by PenStatusReader.A it
 * calls device.A(mode) and sleeps interval milliseconds. A null status throws, and the using block
 * closes the file on every exit, including cancellation.
 */
namespace ConfigFiles
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using Flash;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;

    internal class PenStatusLogWorker : BackgroundJob
    {
        private DeviceLink device;
        private string logPath;
        private byte mode;
        private int sampleCount;
        private int interval;

        public PenStatusLogWorker(DeviceLink device, string logPath, byte mode, int sampleCount, int interval)
        {
            this.device = device;
            this.mode = mode;
            this.logPath = logPath;
            this.sampleCount = sampleCount;
            this.interval = interval;
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            using (StreamWriter writer = new StreamWriter(this.logPath))
            {
                this.device.A(this.mode);
                Thread.Sleep(this.interval);
                for (int i = 0; i < this.sampleCount; i++)
                {
                    // The device is passed with as, so a DeviceLink that is not a PenDevice
                    // reaches the reader as null.
                    PenStatus status = PenStatusReader.A(this.device as PenDevice);
                    if (status == null)
                    {
                        throw new Exception("Failed to read Pen status");
                    }
                    writer.WriteLine(status.ToString());
                    // Cancellation is checked after the line is written, so a cancelled run keeps
                    // every sample read so far.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (worker.WorkerReportsProgress)
                    {
                        // With sampleCount 4 this reports 25, 50, 75 and 100; it is skipped when
                        // the worker was not set to report progress.
                        worker.ReportProgress((i + 1) * 100 / this.sampleCount);
                    }
                    this.device.A(this.mode);
                    Thread.Sleep(this.interval);
                }
            }
        }
    }
}
