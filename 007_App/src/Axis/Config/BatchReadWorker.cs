/*
 * Captures repeatCount frames with a fixed sample count and collects them into one SampleSet as a
 * background job. The layout is read first, two sensor-mode calls are made in a fixed order, and
 * the finally block always issues the closing A(100, 5) call.
 */
using System.ComponentModel;


namespace Axis.Config
{
    class BatchReadWorker : C.BackgroundJob
    {
        MeasurementWorker.ITouchPanel panel;
        int sampleCount;
        int repeatCount;
        public BatchReadWorker(MeasurementWorker.ITouchPanel panel, int sampleCount, int repeatCount)
        {
            this.panel = panel;
            // The sample count is clamped to 1..64, so 100 becomes 64 and 0 or a negative value
            // becomes 1. repeatCount is raised to at least 1, so at least one frame is captured.
            this.sampleCount = System.Math.Max(System.Math.Min(64, sampleCount), 1);
            this.repeatCount = System.Math.Max(repeatCount, 1);
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // With no catch, an exception reaches the BackgroundWorker's Error and no BatchResult
            // is set.
            try
            {
                global::App.Merging.RecordLayout layout = this.panel.A();

                this.panel.a(this.panel.aO().f(), 100, 5);

                this.panel.A((global::Calibration.SensorMode)31);
                this.panel.A((global::Calibration.SensorMode)16);

                C.SampleSet batch = new C.SampleSet();

                for (int repeat = 0; repeat < this.repeatCount; repeat++)
                {
                    C.FrameImage frame = this.panel.A(this.sampleCount, layout);

                    batch.A(frame);
                }

                e.Result = new BatchResult(batch);
            }
            finally
            {
                ((global::App.Merging.DeviceLink)this.panel).A(100, 5);
            }
        }

        public class BatchResult : C.BackgroundJob.JobResult
		{
            public BatchResult(C.SampleSet batch)
            {
                this.SetBatch(batch);
            }

            #region params

            C.SampleSet batch;
            public C.SampleSet Batch()
            {
                return batch;
            }
            void SetBatch(C.SampleSet value)
            {
                batch = value;
            }

            #endregion
        }
    }
}
