/*
 * Reads the same device region over and over and compares each read with the first one, printing a
 * running count while they match. It stops on the first failed read or mismatch, printing ERROR!,
 * or on cancellation.
 */
using CheckFramework;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Capture;

namespace DeviceAccess
{
    internal class StabilityTestWorker : BackgroundTask
    {
        private IDevice device;
        private Action<string> output;

        public StabilityTestWorker(IDevice device, Action<string> output)
        {
            this.device = device;
            this.output = output;
        }

        private void WriteOutput(string text)
        {
            if (output != null) {
                output.Invoke(text);
            }
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            var request = new ReadRequest(0u, 256u);
            var reference = device.b(request);

            var count = 0;
            while (true) {
                var current = device.b(request);
                // A null reference or current read counts as a failure, the same as differing
                // content; this path returns without setting e.Cancel.
                if (reference == null || current == null || !reference.SequenceEqual(current)) {
                    WriteOutput("ERROR!" + Environment.NewLine);
                    return;
                }
                WriteOutput(count.ToString() + Environment.NewLine);
                count++;

                // Waits about 3 seconds between reads in 100 ms slices, so cancellation is noticed
                // within one slice.
                for (var i = 0; i < 30; i++) {
                    if (worker.CancellationPending) {
                        WriteOutput("Cancelled!" + Environment.NewLine);
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(100);
                }
            }
        }
    }
}
