/*
 * Captures frames from the pen a set number of times on a background worker and returns them
 * together as a SampleSet. The record layout is read first, then the pen is prepared and packet
 * kinds All and Raw are passed to pen.A in that order before capturing. link.A(100, 5) runs in a
 * finally block after success or failure.
 */
using System;
using System.ComponentModel;

namespace App.Monitor
{
    class RepeatedCollectTask : global::C.BackgroundJob
    {
        global::App.ParameterLinks.PenDevice pen;
        int frameCount;
        int repeatCount;

        public RepeatedCollectTask(global::App.ParameterLinks.PenDevice pen, int frameCount, int repeatCount)
        {
            this.pen = pen;
            // Frame count is clamped to 1..64: 100 becomes 64, and 0 or a negative value becomes
            // 1. Repeat count is at least 1, so the loop always runs.
            this.frameCount = Math.Max(Math.Min(64, frameCount), 1);
            this.repeatCount = Math.Max(repeatCount, 1);
        }

        public override void DoWork(BackgroundWorker bw, DoWorkEventArgs e)
        {
            global::App.Merging.DeviceLink link = pen;
            try
            {
                global::App.Merging.RecordLayout r = pen.A();
                pen.a(pen.aO().f(), 100, 5);
                pen.A(global::DeviceAccess.PacketKind.All);
                pen.A(global::DeviceAccess.PacketKind.Raw);

                global::C.SampleSet samples = new global::C.SampleSet();
                for (int k = 0; k < repeatCount; k++)
                {
                    // Each pass captures frameCount frames with the same layout and adds one frame
                    // image to the set.
                    global::C.FrameImage frame = pen.A(frameCount, r);
                    samples.A(frame);
                }

                e.Result = new RepeatedCollectResult(samples);
            }
            finally
            {
                link.A(100, 5);
            }
        }

        public class RepeatedCollectResult : global::C.BackgroundJob.JobResult
        {
            global::C.SampleSet s;
            public global::C.SampleSet Samples { get { return s; } private set { s = value; } }

            public RepeatedCollectResult(global::C.SampleSet t)
            {
                this.Samples = t;
            }
        }
    }
}
