/*
 * Logs pen status to a new file. It sends the command, waits the interval, reads one status and
 * writes it as a line, and does this count times. Progress is reported as a percentage when the
 * worker allows it. Cancellation or a failed read ends the loop, and the using block closes the
 * file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using App.Core;
using App.Merging;
using App.ParameterLinks;
using DeviceAccess;

namespace App.Monitor
{
    /// <summary>
    /// Reads the pen status a given number of times and writes each one to a log file.
    /// </summary>
    class PenStatusLogger : BackgroundJob
    {
        private DeviceLink link;
        private string logPath;
        private byte command;
        private int count;
        private int interval;

        public PenStatusLogger(DeviceLink controller, string logPath, byte command, int count, int interval)
        {
            this.link = controller;
            this.command = command;
            this.logPath = logPath;
            this.count = count;
            this.interval = interval;
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Opening with a path creates the file or overwrites an existing one.
            using (StreamWriter writer = new StreamWriter(logPath))
            {
                link.SendCommand(command);
                Thread.Sleep(this.interval);
                for (int i = 0; i < count; i++)
                {
                    PenStatus status = PenStatusReader.Read(link as PenDevice);
                    if (status == null)
                        throw new Exception("Failed to read Pen status");

                    writer.WriteLine(status.ToString());

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // With count 4 this reports 25, 50, 75 and 100; count 0 skips the loop, so
                    // there is no division by zero.
                    if (worker.WorkerReportsProgress)
                        worker.ReportProgress((i + 1) * 100 / count);

                    link.SendCommand(command);
                    Thread.Sleep(this.interval);
                }
            }
        }
    }
}
