/*
 * Collects one FrameImage per entry of a PenTableRequest and returns them in a PenTableResult. The
 * device is first set up through a and A(true, mode), and the RecordLayout from A() is reused for
 * every capture. A(100, 5) runs in the finally block on every exit. For each entry it reports a
 * start event and an end event carrying statistics of the captured frame, both as the userState of
 * ReportProgress with the percent argument fixed at 0.
 */
namespace ConfigFiles
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using Diagnostics;
    using System.ComponentModel;

    internal class PenTableWorker : BackgroundJob
    {
        private PenDevice device;
        private PenTableRequest request;
        private byte mode;

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                this.device.a(this.device.aO().f(), 100, 5);
                this.device.A(true, this.mode);
                RecordLayout lclASpiDataReader = this.device.A();
                // request.a() sizes the array and bounds the loop; it is called again on each
                // pass, so it has to keep returning the same count while the loop runs.
                FrameImage[] values = new FrameImage[this.request.a()];
                for (int i = 0; i < this.request.a(); i++)
                {
                    worker.ReportProgress(0, new PenSampleProgress(i, 0, 0.0, 0.0, 0.0, 0.0));
                    // The entry's c() value is sent before the capture of the same index.
                    this.device.A(this.request.A()[i].c());
                    // 0x10 is passed together with the layout read once before the loop.
                    FrameImage frameResult = this.device.A(0x10, lclASpiDataReader);
                    FrameImage.FrameStatistics numE = frameResult.j();
                    values[i] = frameResult;
                    // Statistics passed in the order C, A, a, D land in average, minimumValue,
                    // maximumValue and deviation of PenSampleProgress.
                    worker.ReportProgress(0, new PenSampleProgress(i, 100, numE.C(), numE.A(), numE.a(), numE.D()));
                }
                e.Result = new PenTableResult(values);
            }
            finally
            {
                ((DeviceLink)this.device).A(100, 5);
            }
        }

        public PenTableWorker(PenDevice device, PenTableRequest request, byte mode)
        {
            this.device = device;
            this.request = request;
            this.mode = mode;
        }

        /// <summary>
        /// Travels as userState of ReportProgress; because the worker's own percent is always 0,
        /// the percent inside this object, 0 or 100, tells the start of entry index from its
        /// finish.
        /// </summary>
        public class PenSampleProgress
        {
            private int index;
            private int percent;
            private double average;
            private double minimumValue;
            private double maximumValue;
            private double deviation;

            public PenSampleProgress(int index, int percent, double average = 0.0, double minimumValue = 0.0, double maximumValue = 0.0, double deviation = 0.0)
            {
                this.SetIndex(index);
                this.SetPercent(percent);
                this.SetAverage(average);
                this.SetMinimumValue(minimumValue);
                this.SetMaximumValue(maximumValue);
                this.SetDeviation(deviation);
            }

            public int GetIndex()
            {
                return this.index;
            }

            private void SetIndex(int index)
            {
                this.index = index;
            }

            public int GetPercent()
            {
                return this.percent;
            }

            private void SetPercent(int percent)
            {
                this.percent = percent;
            }

            public double GetAverage()
            {
                return this.average;
            }

            private void SetAverage(double average)
            {
                this.average = average;
            }

            public double GetMinimumValue()
            {
                return this.minimumValue;
            }

            private void SetMinimumValue(double minimumValue)
            {
                this.minimumValue = minimumValue;
            }

            public double GetMaximumValue()
            {
                return this.maximumValue;
            }

            private void SetMaximumValue(double maximumValue)
            {
                this.maximumValue = maximumValue;
            }

            public double GetDeviation()
            {
                return this.deviation;
            }

            private void SetDeviation(double deviation)
            {
                this.deviation = deviation;
            }
        }

        /// <summary>
        /// Array order matches the order of the request's entries.
        /// </summary>
        public class PenTableResult : JobResult
        {
            private FrameImage[] samples;

            public PenTableResult(FrameImage[] samples)
            {
                this.SetSamples(samples);
            }

            public FrameImage[] GetSamples()
            {
                return this.samples;
            }

            private void SetSamples(FrameImage[] samples)
            {
                this.samples = samples;
            }
        }
    }
}
