/*
 * Repeatedly fetches the range built from 0u and 256u through B on the device and compares each
 * result with the first one fetched. Each match writes a running count, and the first mismatch
 * writes "ERROR!" and stops. Between checks the worker waits about three seconds in 100 ms steps,
 * so cancellation is noticed within one step.
 */
namespace ConfigFiles
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;

    internal class DataVerifyWorker : BackgroundJob
    {
        private PenDevice device;
        private Action<string> output;

        public DataVerifyWorker(PenDevice device, Action<string> output)
        {
            this.device = device;
            this.output = output;
        }

        private void Write(string text)
        {
            if (this.output != null)
            {
                this.output(text);
            }
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            DeviceAddress range = new AddressRange(0u, 256u);
            // Taken once before the loop; every later fetch is compared with this array.
            byte[] reference = ((DeviceLink)this.device).B(range);
            int count = 0;
            while (true)
            {
                byte[] data = ((DeviceLink)this.device).B(range);
                // A null from either fetch counts as a mismatch, so the loop ends only here or on
                // cancellation.
                if (data == null || reference == null || !data.SequenceEqual(reference))
                {
                    this.Write("ERROR!" + Environment.NewLine);
                    return;
                }
                this.Write(count.ToString() + Environment.NewLine);
                count++;
                // 30 steps of 100 ms give roughly 3 seconds between checks.
                for (int i = 0; i < 30; i++)
                {
                    if (worker.CancellationPending)
                    {
                        this.Write("Cancelled!" + Environment.NewLine);
                        e.Cancel = true;
                        return;
                    }
                    Thread.Sleep(100);
                }
            }
        }
    }
}
