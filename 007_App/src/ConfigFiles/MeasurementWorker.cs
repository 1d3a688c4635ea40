/*
 * Runs a measurement capture as a background job. It reads a RecordLayout from the device, makes
 * setup calls, then captures repeatCount frames of frameCount each with that same layout and
 * collects them into one SampleSet. The SampleSet is returned in e.Result, wrapped in a
 * MeasurementResult. The finally block makes a closing device call whether capture succeeds or
 * throws, and any exception still propagates afterwards.
 */
using C;
using App.Merging;
using App.ParameterLinks;
using Diagnostics;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WT0032;

namespace ConfigFiles
{
    class MeasurementWorker : BackgroundJob
    {
        public class MeasurementResult : BackgroundJob.JobResult
        {
            public MeasurementResult(SampleSet v)
            {
                Samples = v;
            }
            public SampleSet Samples { get; private set; }
        }
        private int frameCount;
        private int repeatCount;
        private PenDevice device;
        public MeasurementWorker(PenDevice device, int frames, int repeats)
        {
            this.device = device;
            // Clamps frames into 1..64: for example, 0 becomes 1 and 200 becomes 64.
            frameCount = Math.Max(Math.Min(64, frames), 1);
            // Keeps repeats at least 1, so the capture loop runs at least once.
            repeatCount = Math.Max(repeats, 1);
        }
        /**
         * @brief Collect measurement frames
         * @param[in]  worker  BackgroundWorker
         * @param[in]  e  DoWorkEventArgs
         */
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                RecordLayout layout = device.A();
                device.a(device.aO().f(), 100, 5);
                device.A((DiagnosticLevel)31);
                device.A((DiagnosticLevel)16);
                SampleSet samples = new SampleSet();
                for (int i = 0; i < repeatCount; i++)
                {
                    FrameImage frame = device.A(frameCount, layout);
                    samples.A(frame);
                }
                e.Result = new MeasurementResult(samples);
            }
            finally
            {
                device.A(100, 5);
            }
        }
    }
}
