/*
 * Takes a fixed number of samples from the device for a dump target and writes them as text to a
 * file, replacing any earlier contents. Before each sample it calls b(target) and pauses for delay
 * milliseconds. Samples stay in memory until the last one is taken. They are then written in two
 * sections headed "# CD" and "# CS", which format the same samples with different InputMask
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.ComponentModel;
using App.Merging;
using C;

namespace App.Test
{
    internal class SampleDumpJob : BackgroundJob
    {
        private DeviceLink device;

        private string path;

        private DumpTarget target;

        private int delay;

        private int sampleCount;

        public SampleDumpJob(DeviceLink device, string path, DumpTarget target, int delay, int sampleCount)
        {
            this.device = device;
            this.path = path;
            this.target = target;
            this.delay = delay;
            this.sampleCount = sampleCount;
        }

        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // ReportProgress is called without checking WorkerReportsProgress, and
            // BackgroundWorker throws InvalidOperationException when that is false, so this job
            // needs a worker that reports progress.
            worker.ReportProgress(0, "Start...");
            using (StreamWriter streamWriter = new StreamWriter(path))
            {
                int columnCount = device.g();
                int rowCount = device.H();
                int firstRow;
                int lastColumn;
                try
                {
                    firstRow = device.P();
                    int lastRow = device.p();
                    int firstColumn = device.O();
                    lastColumn = device.o();
                    firstRow = Math.Max(firstRow, 0);
                    lastColumn = Math.Min(lastColumn, columnCount - 1);
                }
                catch
                {
                    firstRow = 0;
                    lastColumn = columnCount - 1;
                }
                streamWriter.WriteLine(ReportFormatter.A(device, target));
                List<FlashSample> samples = new List<FlashSample>(sampleCount);
                for (int i = 0; i < sampleCount; i++)
                {
                    device.b(target);
                    Thread.Sleep(delay);
                    FlashSample sample = device.E(false);
                    samples.Add(sample);
                    // Cancelling returns before the sample sections are written, so the file keeps
                    // only the header.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Reports the percent plus the count as text: with sampleCount 4 this gives
                    // 25/"1", 50/"2", 75/"3" and 100/"4". A count of 0 skips the loop and writes
                    // two empty sections.
                    worker.ReportProgress((i + 1) * 100 / sampleCount, (i + 1).ToString());
                }
                streamWriter.WriteLine("# CD");
                for (int j = 0; j < sampleCount; j++)
                {
                    streamWriter.Write(samples[j].A(InputMask.a));
                }
                streamWriter.WriteLine();
                streamWriter.WriteLine("# CS");
                for (int k = 0; k < sampleCount; k++)
                {
                    streamWriter.Write(samples[k].A(InputMask.B));
                }
                streamWriter.WriteLine();
                worker.ReportProgress(100);
            }
        }
    }
}
