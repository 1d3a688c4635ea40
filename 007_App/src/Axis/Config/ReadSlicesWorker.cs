/*
 * Captures one measurement frame per frequency-hopping setting as a background job. Run applies
 * each setting in turn, captures a frame with the shared record layout and stores it at that
 * setting's index. Progress is reported twice per setting: at 0 percent before capture, and at 100
 * percent with the frame's statistics. The frames come back as a ReadResult, and the finally block
 * always issues the closing A(100, 5) call.
 */
using System.ComponentModel;

namespace Axis.Config
{
    class ReadSlicesWorker : C.BackgroundJob
    {
        MeasurementWorker.ITouchPanel panel;
        global::Calibration.HoppingConfig hopping;
        byte option;
        public ReadSlicesWorker(MeasurementWorker.ITouchPanel panel, global::Calibration.HoppingConfig hopping, byte option)
        {
            this.panel = panel;
            this.hopping = hopping;
            this.option = option;
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // There is no catch here. An exception leaves Run, BackgroundWorker reports it through
            // the completed event's Error, and no ReadResult is set.
            try
            {
                this.panel.a(this.panel.aO().f(), 100, 5);

                this.panel.A(true, this.option);

                global::App.Merging.RecordLayout layout = this.panel.A();
                // There is one slot per hopping setting, so GetSettings() must hold at least
                // GetHoppingNum() entries or the indexing below throws.
                C.FrameImage[] frames = new C.FrameImage[this.hopping.GetHoppingNum()];
                for (int index = 0; index < this.hopping.GetHoppingNum(); index++)
                {
                    // The BackgroundWorker percentage always stays 0; listeners read the real
                    // percent and statistics from the ProgressInfo user state.
                    worker.ReportProgress(0, new ProgressInfo(index, 0));

                    this.panel.A(this.hopping.GetSettings()[index].a());
                    C.FrameImage frame = this.panel.A(16, layout);
                    C.FrameImage.FrameStatistics stats = frame.j();

                    frames[index] = frame;
					
                    // stats.C(), A(), a() and D() fill mean, minimum, maximum and sigma, matching
                    // the constructor's parameter order.
                    worker.ReportProgress(0, new ProgressInfo(index, 100, stats.C(), stats.A(), stats.a(), stats.D()));
                }

                e.Result = new ReadResult(frames);
            }
            finally
            {
                ((global::App.Merging.DeviceLink)this.panel).A(100, 5);
            }
        }

        public class ReadResult : C.BackgroundJob.JobResult
		{
            public ReadResult(C.FrameImage[] readings)
            {
                this.SetReadings(readings);
            }

            #region params

            C.FrameImage[] readings;
            public C.FrameImage[] Readings()
            {
                return readings;
            }
            void SetReadings(C.FrameImage[] value)
            {
                readings = value;
            }

            #endregion
        }
        public class ProgressInfo
        {
            /// <summary>
            /// The statistics default to 0, so the report sent before each capture carries only
            /// index and percent.
            /// </summary>
            public ProgressInfo(int index, int percent, double mean = 0, double minimum = 0, double maximum = 0, double sigma = 0)
            {
                this.SetIndex(index);
                this.SetPercent(percent);
                this.SetMean(mean);
                this.SetMinimum(minimum);
                this.SetMaximum(maximum);
                this.SetSigma(sigma);
            }

            #region params

            int index;
            public int Index()
            {
                return index;
            }
            void SetIndex(int value)
            {
                index = value;
            }

            int percent;
            public int Percent()
            {
                return percent;
            }
            void SetPercent(int value)
            {
                percent = value;
            }

            double mean;
            public double Mean()
            {
                return mean;
            }
            void SetMean(double value)
            {
                mean = value;
            }

            double minimum;
            public double Minimum()
            {
                return minimum;
            }
            void SetMinimum(double value)
            {
                minimum = value;
            }


            double maximum;
            public double Maximum()
            {
                return maximum;
            }
            void SetMaximum(double value)
            {
                maximum = value;
            }

            double sigma;
            public double Sigma()
            {
                return sigma;
            }
            void SetSigma(double value)
            {
                sigma = value;
            }
            #endregion
        }
    }
}
