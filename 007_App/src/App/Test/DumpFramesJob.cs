/*
 * Captures a series of frame images from the device for one dump target and writes them as text to
 * a file, on a background worker. Execute picks one of two paths from the trigger condition. An
 * immediate condition dumps frames at once, cut to a clamped region, and reports PASS or FAIL
 * through DumpResult. Any other condition takes the triggered path, which for the range conditions
 * first polls until a frame matches. Both paths write a FrameFormatter header, pause 50 ms between
 * reads, retry failed reads, check for cancellation after each written frame and report percent
 * progress.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using SelsaTiaGui;
using App.Merging;
using C;

namespace App.Test
{
    internal class DumpFramesJob : BackgroundJob
    {
        public class DumpResult : BackgroundJob.JobResult
        {
            public bool Success { get; private set; }

            public string Message { get; private set; }

            public DumpResult(bool success, string message)
            {
                Success = success;
                Message = message;
            }
        }
        /// <summary>
        /// Matches returns true for any frame, and ManualCondition and ImmediateCondition keep
        /// that. Execute tells those two apart by their type and never calls Matches on them.
        /// </summary>
        public abstract class TriggerCondition
        {
            public virtual bool Matches(FrameImage frame)
            {
                return true;
            }
        }
        public class ManualCondition : TriggerCondition
        {
        }
        public class ImmediateCondition : TriggerCondition
        {
        }
        public class InRangeCondition : TriggerCondition
        {
            public int Minimum { get; private set; }

            public int Maximum { get; private set; }

            /// <summary>
            /// Maximum comes first and minimum second, so new InRangeCondition(200, 50) matches
            /// values from 50 to 200.
            /// </summary>
            public InRangeCondition(int maximum, int minimum)
            {
                Maximum = maximum;
                Minimum = minimum;
            }

            /// <summary>
            /// Scans every cell, with frame.a() bounding the outer loop and frame.A() the inner
            /// one, and stops at the first value inside the closed range. With 50..200, a value of
            /// 50 or 200 matches and 49 does not. A frame with no cells never matches.
            /// </summary>
            public override bool Matches(FrameImage frame)
            {
                for (int i = 0; i < frame.a(); i++)
                {
                    for (int j = 0; j < frame.A(); j++)
                    {
                        if (frame.A(j, i) >= Minimum && frame.A(j, i) <= Maximum)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        public class OutOfRangeCondition : TriggerCondition
        {
            public int Minimum { get; private set; }

            public int Maximum { get; private set; }

            public OutOfRangeCondition(int maximum, int minimum)
            {
                Maximum = maximum;
                Minimum = minimum;
            }

            /// <summary>
            /// The bounds themselves count as out of range. With minimum 50 and maximum 200, the
            /// values 50 and 200 trigger while 51 to 199 do not.
            /// </summary>
            public override bool Matches(FrameImage frame)
            {
                for (int i = 0; i < frame.a(); i++)
                {
                    for (int j = 0; j < frame.A(); j++)
                    {
                        if (frame.A(j, i) <= Minimum || frame.A(j, i) >= Maximum)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        private DeviceLink device;
        private DumpTarget target;
        private string path;
        private int frameCount;
        private bool overwrite;
        private TriggerCondition condition;
        public DumpFramesJob(DeviceLink device, string path, DumpTarget target, int frameCount, TriggerCondition condition, bool overwrite = false)
        {
            this.device = device;
            this.path = path;
            this.target = target;
            this.frameCount = frameCount;
            this.condition = condition;
            this.overwrite = overwrite;
        }

        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
            if (condition is ImmediateCondition)
            {
                DumpRawFrames(worker, e);
                return;
            }
            // The overwrite flag is applied only on the triggered path, where false appends and
            // true truncates. The raw path always opens the file in append mode.
            bool append = !overwrite;
            DumpTriggeredFrames(worker, e, append);
        }

        private void DumpRawFrames(BackgroundWorker worker, DoWorkEventArgs e)
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                using (StreamWriter streamWriter = new StreamWriter(fileStream))
                {
                    int columnCount = device.g();
                    int rowCount = device.H();
                    int firstRow;
                    int lastRow;
                    int firstColumn;
                    int lastColumn;
                    // The region bounds come from the device and are clamped to the frame size.
                    // For example, with rowCount 40 and a reported last row of 45, lastRow becomes
                    // 39, and a negative first row becomes 0. If any of the four reads throws, the
                    // whole frame is used.
                    try
                    {
                        firstRow = device.P();
                        lastRow = device.p();
                        firstColumn = device.O();
                        lastColumn = device.o();
                        firstRow = Math.Max(firstRow, 0);
                        firstColumn = Math.Max(firstColumn, 0);
                        lastRow = Math.Min(lastRow, rowCount - 1);
                        lastColumn = Math.Min(lastColumn, columnCount - 1);
                    }
                    catch
                    {
                        firstRow = 0;
                        lastRow = rowCount - 1;
                        firstColumn = 0;
                        lastColumn = columnCount - 1;
                    }
                    streamWriter.WriteLine(FrameFormatter.A(device, target, false, true, frameCount));
                    // The call with mode 1 or 0 (from device.af()) is issued once here, and every
                    // read in the loop is followed by the same call, so each read has one before
                    // it.
                    try
                    {
                        if (device.af())
                        {
                            device.A(target, 1, 0);
                        }
                        else
                        {
                            device.A(target, 0, 0);
                        }
                    }
                    catch
                    {
                        e.Result = new DumpResult(false, ">> Dump " + target.A() + " Data, FAIL: Unable to get frame image #0002\r\n");
                        return;
                    }
                    // retries counts consecutive failures and is reset after each good frame. i
                    // advances only on a good frame, so a failed read retries the same frame
                    // number.
                    int retries = 0;
                    int i = 0;
                    while (i < frameCount)
                    {
                        Thread.Sleep(50);
                        FrameImage frame = null;
                        try
                        {
                            FrameCapture capture = device.A(target, false);
                            if (device.af())
                            {
                                device.A(target, 1, 0);
                            }
                            else
                            {
                                device.A(target, 0, 0);
                            }
                            // For this one target the frame comes from capture.C() without the
                            // region bounds. Every other target is passed the clamped bounds.
                            if (target == device.aP().cpx.E())
                            {
                                frame = capture.C();
                            }
                            else
                            {
                                frame = capture.A(firstRow, lastRow, firstColumn, lastColumn);
                            }
                            frame.A(device.Q(), device.q(), device.R());
                            // The latest frame is also published to Program.GetMainForm().foi.
                            Program.GetMainForm().foi = frame;
                        }
                        catch
                        {
                            // Allows five retries: failures one to five re-issue the call and loop
                            // again, and the sixth consecutive failure ends the job with #0003. A
                            // throw while re-issuing ends it at once with #0004.
                            if (retries++ < 5)
                            {
                                try
                                {
                                    if (device.af())
                                    {
                                        device.A(target, 1, 0);
                                    }
                                    else
                                    {
                                        device.A(target, 0, 0);
                                    }
                                    continue;
                                }
                                catch
                                {
                                    e.Result = new DumpResult(false, ">> Dump " + target.A() + " Data, FAIL: Unable to get frame image #0004\r\n");
                                    return;
                                }
                            }
                            e.Result = new DumpResult(false, ">> Dump " + target.A() + " Data, FAIL: Unable to get frame image #0003\r\n");
                            return;
                        }
                        retries = 0;
                        streamWriter.Write(FrameFormatter.FormatImage(device, frame, $"@@ Raw Image {i + 1}"));
                        // Cancellation is checked only after a frame has been written, so a
                        // cancelled dump keeps every finished frame and sets no result.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // Integer percent after each frame: with frameCount 3 the reports are 33,
                        // 66 and 100. A frameCount of 0 skips the loop and never divides.
                        if (worker.WorkerReportsProgress)
                        {
                            worker.ReportProgress((i + 1) * 100 / frameCount);
                        }
                        i++;
                    }
                }
            }
            e.Result = new DumpResult(true, ">> Dump " + target.A() + " Data, PASS\r\n");
        }

        private void DumpTriggeredFrames(BackgroundWorker worker, DoWorkEventArgs e, bool append)
        {
            byte mode = (byte)(device.af() ? 1 : 0);
            using (StreamWriter streamWriter = new StreamWriter(path, append))
            {
                streamWriter.WriteLine(FrameFormatter.A(device, target, false, true, frameCount));
                // For the two range conditions, the matching frame is written as Image 1 and the
                // later loop starts at 1. For ManualCondition or any other non-immediate
                // condition, nothing waits and the loop starts at 0.
                bool triggerWritten = condition is InRangeCondition || condition is OutOfRangeCondition;
                if (triggerWritten)
                {
                    if (worker.WorkerReportsProgress)
                    {
                        worker.ReportProgress(0, "Waiting trigger...");
                    }
                    FrameImage triggerFrame = null;
                    bool triggered = false;
                    try
                    {
                        device.A(target, mode, 0);
                    }
                    catch
                    {
                        throw new Exception("Unable to get frame image #0000");
                    }
                    // Polls every 50 ms until a frame matches, with no timeout, so only
                    // cancellation ends the wait early. Read failures here are thrown at once, not
                    // retried.
                    do
                    {
                        Thread.Sleep(50);
                        try
                        {
                            triggerFrame = device.A(target, true, false);
                            device.A(target, mode, 0);
                        }
                        catch
                        {
                            throw new Exception("Unable to get frame image #0001");
                        }
                        triggered = condition.Matches(triggerFrame);
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    while (!triggered);
                    streamWriter.Write(FrameFormatter.FormatImage(device, triggerFrame, $"@@ {target} Image 1"));
                    if (worker.WorkerReportsProgress)
                    {
                        // Reports the share of one frame, for example 10 when frameCount is 10.
                        worker.ReportProgress(100 / frameCount, "Trigged");
                    }
                }
                try
                {
                    device.A(target, mode, 0);
                }
                catch
                {
                    throw new Exception("Unable to get frame image #0002");
                }
                // Unlike the raw path, failures here end the job by throwing with a numbered
                // message, and a successful run leaves e.Result unset.
                int retries = 0;
                int i = triggerWritten ? 1 : 0;
                while (i < frameCount)
                {
                    Thread.Sleep(50);
                    FrameImage frame = null;
                    try
                    {
                        frame = device.A(target, true, false);
                        device.A(target, mode, 0);
                    }
                    catch
                    {
                        // Five retries as on the raw path, but each one shows a message box with
                        // the running count. The re-issued call sits outside any try, so a throw
                        // there ends the job directly.
                        if (retries++ < 5)
                        {
                            System.Windows.Forms.MessageBox.Show("Unable to get frame image 0003 err=" + retries);
                            device.A(target, mode, 0);
                            continue;
                        }
                        throw new Exception("Unable to get frame image #0004");
                    }
                    retries = 0;
                    streamWriter.Write(FrameFormatter.FormatImage(device, frame, $"@@ {target} Image {i + 1}"));
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    if (worker.WorkerReportsProgress)
                    {
                        // With 10 frames after a trigger, the reports run 20, 30 and so on up to
                        // 100, because the trigger frame already took the first tenth.
                        worker.ReportProgress((i + 1) * 100 / frameCount);
                    }
                    i++;
                }
            }
        }
    }
}
