/*
 * Logs sampleCount status frames to a text file, one frame's ToString() per line, sending the
 * command byte and waiting delay milliseconds before each read.
 */
using System.ComponentModel;
using System.IO;
using System.Threading;
using Capture;
using CheckFramework;
using Control;
using Device;

namespace DeviceAccess
{
    internal class StatusLogWorker : BackgroundTask
    {
        private DeviceConnection connection;
        private string filePath;
        private byte command;
        private int sampleCount;
        private int delay;

        public StatusLogWorker(DeviceConnection connection, string filePath, byte command, int sampleCount, int delay)
        {
            this.connection = connection;
            this.command = command;
            this.filePath = filePath;
            this.sampleCount = sampleCount;
            this.delay = delay;
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // StreamWriter replaces any existing file. The using block disposes the writer on
            // every exit, including cancellation and the thrown exception.
            using (var writer = new StreamWriter(filePath)) {
                connection.A(command);
                Thread.Sleep(delay);
                for (var i = 0; i < sampleCount; i++) {
                    var frame = PenStatusReader.A(connection as IDevice);
                    if (frame == null) {
                        // A null read aborts the whole log with an exception; lines already
                        // written stay in the file.
                        throw new System.Exception("Failed to read Pen status");
                    }
                    writer.WriteLine(frame.ToString());
                    if (worker.CancellationPending) {
                        e.Cancel = true;
                        return;
                    }
                    if (worker.WorkerReportsProgress) {
                        // With 4 samples this reports 25, 50, 75, 100. The loop body never runs
                        // when sampleCount is 0, so this division never sees zero.
                        worker.ReportProgress((i + 1) * 100 / sampleCount);
                    }
                    // The command is sent again after every frame, including the last, so a
                    // completed loop sends it sampleCount+1 times.
                    connection.A(command);
                    Thread.Sleep(delay);
                }
            }
        }
    }
}
