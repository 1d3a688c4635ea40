/*
 * Repeatedly reads the same address range from the pen device on a background worker and compares
 * every read with the first one, logging a running count for each match. The job ends on the first
 * mismatch or null read, or when cancellation is requested.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using App.Core;
using App.ParameterLinks;

namespace App.Monitor
{
    class RepeatReadTask : BackgroundJob
    {
        private PenDevice device;
        private Action<string> postWriteLog;

        public RepeatReadTask(PenDevice controller, Action<string> postWriteLog)
        {
            this.device = controller;
            this.postWriteLog = postWriteLog;
        }

        private void WriteLog(string str)
        {
            if (postWriteLog != null)
                postWriteLog(str);
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            AddressRange reportCmd = new AddressRange(0u, 256u);

            // The first read is the reference that every later read must equal byte for byte.
            byte[] lastResult = device.ReadData(reportCmd);
            int ib=0;
                while (true)
                {
                    byte[] rt = device.ReadData(reportCmd);
                    if (rt == null || lastResult == null || !rt.SequenceEqual(lastResult))
                    {
                        WriteLog("ERROR!" + Environment.NewLine);
                        return;
                    }
                    WriteLog(ib.ToString() + Environment.NewLine);
                    ib++;

                    // Thirty 100 ms sleeps give about three seconds between reads while checking
                    // for cancellation every tenth of a second.
                    for (int i = 0; i < 30; i++)
                    {
                        if (worker.CancellationPending)
                        {
                            WriteLog("Cancelled!" + Environment.NewLine);
                            e.Cancel = true;
                            return;
                        }
                        Thread.Sleep(100);
                    }
                }
        }
    }
}
