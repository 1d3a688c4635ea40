/*
 * Collects frame images for each target in a list on a background worker. It prepares the pen,
 * reads one record layout, then for each target selects it on the pen, captures 16 frames with
 * that layout and keeps the frame image, reporting progress before and after each capture. The
 * images come back in target order inside CollectSamplesResult, and SampleProgress carries each
 * target's statistics to the progress handler. The final link.A(100, 5) call sits in a finally
 * block, so it runs after success and after an exception.
 */
using System;
using System.ComponentModel;

namespace App.Monitor
{
    class CollectPenSamplesTask : global::C.BackgroundJob
    {
        global::App.ParameterLinks.PenDevice pen;
        global::DeltaTest.Controls.TargetList list;
        /// <summary>
        /// Passed with true to pen.A before the loop; it is stored as given and not checked.
        /// </summary>
        byte parallel;
        public CollectPenSamplesTask(global::App.ParameterLinks.PenDevice pen, global::DeltaTest.Controls.TargetList list, byte parallel)
        {
            this.pen = pen;
            this.list = list;
            this.parallel = parallel;
        }

        public override void DoWork(BackgroundWorker bw, DoWorkEventArgs e)
        {
            global::App.Merging.DeviceLink link = pen;
            try
            {
                pen.a(pen.aO().f(), 100, 5);

                pen.A(true, parallel);
                // The layout is read once and reused for every target's capture.
                global::App.Merging.RecordLayout r = pen.A();
                // One slot per target, filled by index k, so result[k] belongs to list.A()[k].
                global::C.FrameImage[] result = new global::C.FrameImage[list.a()];

                for (int k = 0; k < list.a(); ++k)
                {
                    // The first report for target k has Percent 0 and all statistics 0 from the
                    // optional parameters; the second, after capture, has Percent 100 and the
                    // frame's statistics.
                    bw.ReportProgress(0, new SampleProgress(k, 0));

                    pen.A(list.A()[k].c());

                    global::C.FrameImage probe = pen.A(16, r);
                    global::C.FrameImage.FrameStatistics rt = probe.j();
                    result[k] = probe;
                    // Statistic order: C() as Mean, A() as Deviation, a() as Minimum, D() as
                    // Maximum, matching the SampleProgress constructor parameters.
                    bw.ReportProgress(0, new SampleProgress(k, 100, rt.C(), rt.A(), rt.a(), rt.D()));
                }

                e.Result = new CollectSamplesResult(result);
            }
            finally
            {
                link.A(100, 5);
            }
        }

        public class CollectSamplesResult : global::C.BackgroundJob.JobResult
        {
            global::C.FrameImage[] l;
            public global::C.FrameImage[] Results { get { return l; } private set { l = value; } }

            public CollectSamplesResult(global::C.FrameImage[] t)
            {
                this.Results = t;
            }
        }

        public class SampleProgress
        {
            int index;
            public int Index { get { return index; } private set { this.index = value; } }

            int percent;
            public int Percent { get { return percent; } private set { this.percent = value; } }

            double mean;
            public double Mean { get { return this.mean; } private set { this.mean = value; } }

            double deviation;
            public double Deviation { get { return this.deviation; } private set { this.deviation = value; } }

            double minimum;
            public double Minimum { get { return minimum; } private set { this.minimum = value; } }

            double maximum;
            public double Maximum { get { return maximum; } private set { this.maximum = value; } }

            /// <summary>
            /// Every statistic parameter defaults to 0, so a start-of-target report needs only the
            /// index and the percent.
            /// </summary>
            public SampleProgress(int idx, int val, double mean = 0, double deviation = 0, double minimum = 0, double maximum = 0)
            {
                this.Index = idx;
                this.Percent = val;
                this.Mean = mean;
                this.Deviation = deviation;
                this.Minimum = minimum;
                this.Maximum = maximum;
            }
        }
    }
}
