/*
 * Polls for a device at one address through a bridge until one is found or the worker is
 * cancelled. A found device is wrapped in a PollResult as e.Result. On cancellation no result is
 * set and e.Cancel is true.
 */
using System.ComponentModel;
using Capture;
using CheckFramework;
using j;

namespace Acquisition
{
    class PollDeviceWorker : BackgroundTask
    {
        iv bridge;
        byte address;

        public PollDeviceWorker(iv d, byte e)
        {
            this.bridge = d;
            this.address = e;
        }

        public override void DoWork(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            // The do-while makes at least one attempt even when cancellation is already pending,
            // and attempts follow each other without any delay.
            do
            {
                ke k = ke.a((IDeviceBridge)this.bridge, this.address);

                if (k != null)
                {
                    e.Result = new PollResult(k);
                    return;
                }


            } while (!worker.CancellationPending);

            e.Cancel = true;
        }

        public class PollResult : TaskResultBase
        {
            ke device;

            public ke Device()
            {
                return device;
            }
            private void SetDevice(ke value)
            {
                this.device = value;
            }

            public PollResult(ke k)
            {
                this.SetDevice(k);
            }
        }

    }
}
