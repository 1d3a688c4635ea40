/*
 * Runs a PenSampler on a background worker and forwards each progress value and data string the
 * sampler posts through ReportProgress. When the sampler returns, the device and the sampler are
 * packed into the job result.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using App.Core;
using App.ParameterLinks;
using DeltaTest.Controls;

namespace App.Monitor
{
    class PenSamplingTask : BackgroundJob
    {
        private PenDevice device;
        private PenSampler sampler;

        public PenSamplingTask(PenDevice Controller, byte length, byte deltaX, byte deltaY,
            int integralTime, int nLevel, int nFrame)
        {
            device = Controller;
            sampler = new PenSampler(Controller, length, deltaX, deltaY, integralTime, nLevel, nFrame);
        }

        /// <summary>
        /// Only the integration time and frame count are given here; the other sampler settings
        /// come from that PenSampler constructor.
        /// </summary>
        public PenSamplingTask(PenDevice Controller, int integralTime, int nFrame)
        {
            device = Controller;
            sampler = new PenSampler(Controller, integralTime, nFrame);
        }


        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            Action<int, string> postData = delegate(int progress, string data)
                {
                    worker.ReportProgress(progress, data);
                };
            this.sampler.Run(postData);

            // The result holds the same sampler object that ran, so its collected data is read
            // through Sampler after the job completes.
            e.Result = new SamplingResult(device, this.sampler);
        }

        public class SamplingResult : JobResult
        {
            public PenDevice Device { get; private set; }
            public PenSampler Sampler { get; private set; }

            public SamplingResult(PenDevice Controller, PenSampler tc)
            {
                this.Device = Controller;
                this.Sampler = tc;
            }
        }
    }
    
}
