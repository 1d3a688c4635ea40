/*
 * Runs a measurement over a list of items taken from a MeasureConfig and finds the smallest A
 * value among the samples that config.A returns for them. The device is prepared with a call to a
 * before the loop. It gets A(100, 5) in the finally block whether the loop completes, is cancelled
 * or throws. On completion the samples and the minimum are packed with the device into a
 * MinimumResult stored in e.Result.
 */
namespace ConfigFiles
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using Diagnostics;
    using System.Collections.Generic;
    using System.ComponentModel;

    internal class MinimumMeasureWorker : BackgroundJob
    {
        private PenDevice device;
        private MeasureConfig config;
        private int channel;
        private int progress;

        public MinimumMeasureWorker(PenDevice device, MeasureConfig config, int channel)
        {
            this.device = device;
            this.config = config;
            this.channel = channel;
            this.progress = 0;
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                List<MeasureConfig.MeasureItem> items;
                // An empty duh list falls back to the list that b() returns.
                if (this.config.duh.Count == 0)
                {
                    items = this.config.b();
                }
                else
                {
                    items = this.config.duh;
                }
                this.device.a(this.device.aO().f(), 100, 5);
                // Starts at double.MaxValue, so with no items the result carries double.MaxValue
                // and an empty sample list.
                double minimum = double.MaxValue;
                List<MeasureConfig.MeasureSample> samples = new List<MeasureConfig.MeasureSample>();
                for (int i = 0; i < items.Count; i++)
                {
                    MeasureConfig.MeasureSample sample = this.config.A(items[i]);
                    samples.Add(sample);
                    if (minimum > sample.A)
                    {
                        minimum = sample.A;
                    }
                    // With 3 items the reported values are 33, 66 and 100, since integer division
                    // truncates.
                    this.progress = (i + 1) * 100 / items.Count;
                    worker.ReportProgress(this.progress);
                    // Checked after the sample is added and progress reported; on cancel e.Result
                    // stays unset.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                e.Result = new MinimumResult(this.device, minimum, samples);
            }
            finally
            {
                ((DeviceLink)this.device).A(100, 5);
            }
        }

        public class MinimumResult : JobResult
        {
            private PenDevice pen;
            private double minimum;
            public List<MeasureConfig.MeasureSample> measures;

            public PenDevice GetPen()
            {
                return this.pen;
            }

            private void SetPen(PenDevice pen)
            {
                this.pen = pen;
            }

            public double GetMinimum()
            {
                return this.minimum;
            }

            private void SetMinimum(double minimum)
            {
                this.minimum = minimum;
            }

            public MinimumResult(PenDevice pen, double minimum, List<MeasureConfig.MeasureSample> measures)
            {
                this.SetPen(pen);
                this.SetMinimum(minimum);
                this.measures = measures;
            }
        }
    }
}
