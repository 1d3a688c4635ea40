/*
 * Wraps a ProgressRunner so it runs on a BackgroundWorker. DoWork calls the runner's A with a
 * callback that forwards each percent and message to ReportProgress. It then returns the device
 * and the same runner in a ShortTestResult.
 */
namespace ConfigFiles
{
    using App.ParameterLinks;
    using C;
    using Diagnostics;
    using System;
    using System.ComponentModel;

    internal class ProgressTestWorker : BackgroundJob
    {
        private PenDevice device;
        private ProgressRunner runner;

        /// <summary>
        /// The three modes and three values go straight to the matching ProgressRunner constructor;
        /// the runner is built here, so it exists before DoWork runs.
        /// </summary>
        public ProgressTestWorker(PenDevice device, byte firstMode, byte secondMode, byte thirdMode, int firstValue, int secondValue, int thirdValue)
        {
            this.device = device;
            this.runner = new ProgressRunner(device, firstMode, secondMode, thirdMode, firstValue, secondValue, thirdValue);
        }

        public ProgressTestWorker(PenDevice device, int firstValue, int secondValue)
        {
            this.device = device;
            this.runner = new ProgressRunner(device, firstValue, secondValue);
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // The lambda captures worker, so progress raised by the runner is forwarded on the
            // worker's ReportProgress with the message as userState.
            Action<int, string> report = (percent, message) => worker.ReportProgress(percent, message);
            this.runner.A(report);
            e.Result = new ShortTestResult(this.device, this.runner);
        }

        /// <summary>
        /// Holds the runner itself, so whatever state A left in it can be read after the job ends.
        /// </summary>
        public class ShortTestResult : JobResult
        {
            private PenDevice pen;
            private ProgressRunner runner;

            public PenDevice GetPen()
            {
                return this.pen;
            }

            private void SetPen(PenDevice pen)
            {
                this.pen = pen;
            }

            public ProgressRunner GetRunner()
            {
                return this.runner;
            }

            private void SetRunner(ProgressRunner runner)
            {
                this.runner = runner;
            }

            public ShortTestResult(PenDevice pen, ProgressRunner runner)
            {
                this.SetPen(pen);
                this.SetRunner(runner);
            }
        }
    }
}
