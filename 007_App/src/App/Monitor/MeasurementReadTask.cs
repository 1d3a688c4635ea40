/*
 * Puts the pen device in measurement mode, opens and clears its report reader, then keeps polling
 * for report bytes and cuts them into fixed-size TipRingSample structures, each logged and
 * collected. A sample with Status 255 ends the job with all samples as the result; cancellation
 * also ends it. The finally block puts the device back in sensing mode on every exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using App.Core;
using App.ParameterLinks;
using App.Sweep;
using DeviceAccess;

namespace App.Monitor
{
    /// <summary>
    /// Collects tip/ring samples from the pen in measurement mode until the end marker arrives.
    /// </summary>
    class MeasurementReadTask : BackgroundJob
    {
        private PenDevice device;
        private Action<string> postWriteLog;

        public MeasurementReadTask(PenDevice controller, Action<string> postWriteLog)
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
            try
            {
                WriteLog("Set device to measurement mode." + Environment.NewLine);
                device.EnterOpState(device.GetOpStates().Measurement(), 100, 5);

                WriteLog("Please touch the tip of the pen to the touchpad." + Environment.NewLine);
                device.GetReportReader().Open();
                device.GetReportReader().Clear();

                // Each sample takes exactly its unmanaged struct size in the byte stream.
                int sampleSize = Marshal.SizeOf(typeof(TipRingSample));
                byte[] buffer = new byte[1024];
                int length = 0;
                List<TipRingSample> samples = new List<TipRingSample>();

                while (true)
                {
                    byte[] data = device.GetReportReader().ReadAll();
                    if (data.Length != 0)
                    {
                        // New bytes go after any partial sample left over from the previous read.
                        Buffer.BlockCopy(data, 0, buffer, length, data.Length);
                        length += data.Length;

                        int offset = 0;
                        // Each pass decodes one whole sample: with a 12-byte sample and 30 bytes
                        // buffered, the samples at offsets 0 and 12 are decoded and 6 bytes
                        // remain.
                        for (; length >= sampleSize; length -= sampleSize)
                        {
                            TipRingSample sample;
                            StructMarshaller.FromBytes<TipRingSample>(buffer, offset, out sample);
                            WriteLog(sample.ToString() + Environment.NewLine);
                            samples.Add(sample);

                            if (sample.Status == 255)
                            {
                                e.Result = samples;
                                return;
                            }
                            offset += sampleSize;
                        }

                        // Moves the leftover partial sample to the front; in the example, bytes 24
                        // to 29 move to 0 to 5.
                        if (offset > 0)
                            Buffer.BlockCopy(buffer, offset, buffer, 0, length);
                    }

                    if (worker.CancellationPending)
                    {
                        WriteLog("Cancelled!" + Environment.NewLine);
                        return;
                    }

                    // Set again on every pass, so a cancelled run still has the collected list as
                    // its result once one pass has finished.
                    e.Result = samples;
                }
            }
            finally
            {
                device.SetSensingMode(100, 5);
            }
        }
    }
}
