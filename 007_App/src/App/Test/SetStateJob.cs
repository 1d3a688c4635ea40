/*
 * Writes a device context to the device on a background worker, using one of two calls chosen by
 * the alternate flag, and reports success once the call returns.
 */
using System;
using System.ComponentModel;
using C;
using App.Merging;

namespace App.Test
{
    internal class SetStateJob : BackgroundJob
    {
        public class SetStateResult : BackgroundJob.JobResult
        {
            public bool Success { get; private set; }

            public SetStateResult(bool success)
            {
                Success = success;
            }
        }
        private DeviceLink device;
        private DeviceContext state;
        private bool alternate;
        public SetStateJob(DeviceLink device, DeviceContext state, bool alternate)
        {
            this.device = device;
            // Keeps the object returned by state.a() instead of the argument, taken when the job
            // is built rather than when it runs.
            this.state = state.a();
            this.alternate = alternate;
        }

        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                if (alternate)
                {
                    device.a(state);
                }
                else
                {
                    device.A(state);
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Reached only without an exception, so Success is always true whenever a result
            // exists.
            e.Result = new SetStateResult(true);
        }
    }
}
