/*
 * Runs device jobs on a BackgroundWorker thread: probing for a device, generating parameters,
 * saving a flash image, verifying with live capture, and two sweeps that capture frames for each
 * step. Each job takes its inputs in the constructor, does its work in Run, and returns a nested
 * JobResult subclass through e.Result, or sets e.Cancel when the worker is asked to stop. Progress
 * goes out through ReportProgress, and its user state is a string, a frame or a SweepSample
 * depending on the job. Three jobs put closing device calls in a finally block so they run even
 * when a step throws.
 */
namespace App.Test {
    using System;
    using System.Linq;
    using System.Text;
    using App.ParameterLinks;
    using ConfigFiles;

    /// <summary>
    /// Calls SweepPlan.a with the handle and mode again and again until it returns a plan.
    /// </summary>
    internal class ProbeWorker : C.BackgroundJob
    {
        private K.DeviceHandle handle;

        private byte mode;

        public ProbeWorker(K.DeviceHandle handle, byte mode) {
            this.handle = handle;
            this.mode = mode;
        }

        public override void Run(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            // The do-while makes at least one attempt even if cancellation is already pending. A
            // null result loops again at once, with no delay between attempts.
            do {
                SweepPlan device = SweepPlan.a((IControlHost)this.handle, this.mode);

                if (device != null) {
                    e.Result = new ProbeWorker.ProbeResult(device);

                    return;
                }
            } while(!worker.CancellationPending);

            // Reached only when cancellation ended the loop, so no ProbeResult is set.
            e.Cancel = true;
        }

        /// <summary>
        /// Carries the SweepPlan found by the probe to the completion handler.
        /// </summary>
        public class ProbeResult : C.BackgroundJob.JobResult
        {
            private SweepPlan device;

            public SweepPlan Device() {
                return this.device;
            }

            private void SetDevice(SweepPlan device) {
                this.device = device;
            }

            public ProbeResult(SweepPlan device) {
                this.SetDevice(device);
            }
        }
    }
}

namespace App.Test
{
    using App.ParameterLinks;
    using App.Sweep;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// Runs a ParameterGenerator over a SweepPlan and returns both together.
    /// </summary>
    internal class GenerateWorker : C.BackgroundJob
    {
        private SweepPlan device;

        private bool useDefaults;

        private byte lowValue;

        private byte highValue;

        private byte stepValue;

        /// <summary>
        /// Takes an explicit range; Run passes the three bytes to the generator unchanged.
        /// </summary>
        public GenerateWorker(SweepPlan device, byte lowValue, byte highValue, byte stepValue)
        {
            this.device = device;

            this.lowValue = lowValue;

            this.highValue = highValue;

            this.stepValue = stepValue;

            this.useDefaults = false;
        }

        /// <summary>
        /// Stores 0, 0x3f and 2, but useDefaults makes Run use the generator's one-argument
        /// constructor instead of passing these values.
        /// </summary>
        public GenerateWorker(SweepPlan device)
        {
            this.device = device;

            this.lowValue = 0;

            this.highValue = 0x3f;

            this.stepValue = 2;

            this.useDefaults = true;
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Wraps ReportProgress so the generator can post percent and message pairs without
            // holding the worker itself.
            Action<int, string> report = delegate(int percent, string message)
            {
                worker.ReportProgress(percent, message);
            };

            ParameterGenerator processor;

            if (!this.useDefaults)
            {
                processor = new ParameterGenerator(this.device, this.lowValue, this.highValue, this.stepValue);
            }
            else
            {
                processor = new ParameterGenerator(this.device);
            }

            // The generator receives the report delegate here, and the same instance is then
            // handed to the caller in GenerateResult.
            processor.a(report);

            e.Result = new GenerateResult(this.device, processor);
        }

        /// <summary>
        /// Pairs the device with the generator that ran against it.
        /// </summary>
        public class GenerateResult : C.BackgroundJob.JobResult
        {
            private SweepPlan device;

            private ParameterGenerator processor;

            public SweepPlan Device() {
                return this.device;
            }

            private void SetDevice(SweepPlan device) {
                this.device = device;
            }

            public ParameterGenerator Processor() {
                return this.processor;
            }

            private void SetProcessor(ParameterGenerator processor) {
                this.processor = processor;
            }

            public GenerateResult(SweepPlan device, ParameterGenerator processor) {
                this.SetDevice(device);

                this.SetProcessor(processor);
            }
        }
    }
}

namespace App.Test {
    using App.ParameterLinks;
    using App.Sweep;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Reads the firmware, parameter and backup regions from the device, checks each one, and
    /// writes them together as one wif file at fileName.
    /// </summary>
    internal class SaveImageWorker : C.BackgroundJob
    {
        private SweepPlan device;

        private string fileName;

        public SaveImageWorker(SweepPlan device, string fileName) {
            this.device = device;

            this.fileName = fileName;
        }

        /// <summary>
        /// Every failure, whether checked or thrown, ends in a SaveResult with success false rather
        /// than an exception, so callers must test Success(). The finally call runs after each of
        /// these returns.
        /// </summary>
        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            string path = this.fileName;

            try
            {
                // Paired with the device.A(100, 5) call in finally.
                this.device.a(this.device.at().C(), 100, 5);

                // aV() is the second argument here and the first argument of the parameter range
                // below.
                AddressRange firmwareRange = new AddressRange(this.device.ar(), this.device.aV());

                byte[] firmware = this.device.B(firmwareRange);

                // Compares what device.A reports for the range with Checksum.a over the bytes just
                // read. A mismatch returns before any later region is read.
                if (this.device.A(firmwareRange, 0) != C.Checksum.a(0, firmware, 0, firmware.Length))
                {
                    e.Result = new SaveImageWorker.SaveResult(false, "Fail to generate wif : read firmware fail");

                    return;
                }

                AddressRange parameterRange = new AddressRange(this.device.aV(), (uint)this.device.aw());

                byte[] parameters = this.device.B(parameterRange);

                if (this.device.A(parameterRange, 0) != C.Checksum.a(0, parameters, 0, parameters.Length))
                {
                    e.Result = new SaveImageWorker.SaveResult(false, "Fail to generate wif : read parameter fail");

                    return;
                }

                int backupLength;

                uint backupInfo;

                // Yields the backup region's length and an info word; backupInfo is later passed
                // to WifBuilder.A.
                if (!this.device.A(out backupLength, out backupInfo))
                {
                    e.Result = new SaveImageWorker.SaveResult(false, "Fail to generate wif : read backup parameter info fail");

                    return;
                }

                AddressRange backupRange = new AddressRange(this.device.aW(), (uint)backupLength);

                byte[] backup = this.device.B(backupRange);

                if (this.device.A(backupRange, 0) != C.Checksum.a(0, backup, 0, backup.Length))
                {
                    e.Result = new SaveImageWorker.SaveResult(false, "Fail to generate wif : read backup parameter fail");

                    return;
                }

                // The backup copy must match the parameter bytes exactly, length included; e.g.
                // one differing byte fails here even though both checksums passed.
                if (!parameters.SequenceEqual<byte>(backup))
                {
                    e.Result = new SaveImageWorker.SaveResult(false, "Fail to generate wif : backup parameter inconsistant.");

                    return;
                }

                FlashImage image = new FlashImage(firmware, parameters, backup);

                // image.u() is appended so the caller sees FlashImage's own text under the summary
                // line.
                if (!image.n())
                {
                    StringBuilder message = new StringBuilder();

                    message.Append("Fail to generate wif : invalid flash image." + Environment.NewLine);

                    message.Append(image.u());

                    e.Result = new SaveImageWorker.SaveResult(false, message.ToString());

                    return;
                }

                // Each region's bytes go through its AddressRange.A, then are combined with three
                // device values and backupInfo. FlashImage.A then writes the result to path.
                byte[] wif = WifBuilder.A(this.device.aO(), this.device.ao(), this.device.aa(), backupInfo, firmwareRange.A(firmware), parameterRange.A(parameters), backupRange.A(backup));

                FlashImage.A(path, wif);

                e.Result = new SaveImageWorker.SaveResult(true, "Save image OK");

                return;
            }
            catch(Exception)
            {
                // Any exception, including one from the file write, becomes this fixed message,
                // and the exception text is not kept.
                e.Result = new SaveImageWorker.SaveResult(false, "Fail to save image");

                return;
            }
            finally
            {
                this.device.A(100, 5);
            }
        }

        /// <summary>
        /// An outcome flag plus a message for display.
        /// </summary>
        public class SaveResult : C.BackgroundJob.JobResult
        {
            private bool success;

            private string message;

            public bool Success() {
                return this.success;
            }

            private void SetSuccess(bool success) {
                this.success = success;
            }

            public string Message() {
                return this.message;
            }

            private void SetMessage(string message) {
                this.message = message;
            }

            public SaveResult(bool success, string message) {
                this.SetSuccess(success);

                this.SetMessage(message);
            }
        }
    }
}

namespace App.Test
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using System;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// Checks the device state, can verify the flash checksum and write parameters, then streams
    /// captured frames until it is cancelled or capture stalls.
    /// </summary>
    internal class VerifyWorker : C.BackgroundJob
    {
        private SweepPlan device;

        private DataSegment image;

        private DeviceContext parameters;

        /// <summary>
        /// Orientation flags read from the device parameters and applied to every captured frame;
        /// all three are false when any of them cannot be read.
        /// </summary>
        private bool flipX;

        private bool flipY;

        private bool swapXY;

        public VerifyWorker(SweepPlan device, DataSegment image, DeviceContext parameters)
        {
            this.device = device;

            this.image = image;

            this.parameters = parameters;
        }

        /// <summary>
        /// Failed preconditions and a checksum mismatch throw, so they reach the completion handler
        /// as an error rather than a result. A failed parameter write is only reported, and the run
        /// continues.
        /// </summary>
        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            worker.ReportProgress(0, "Test starts at " + DateTime.Now.ToShortTimeString() + Environment.NewLine);

            worker.ReportProgress(0, "Check device status... " + Environment.NewLine);

            if (this.device.u() != InputSource.b)
            {
                throw new Exception("Device not boot in main firmware.");
            }

            if (this.device.aB() == null)
            {
                throw new Exception("Device parameter not found.");
            }

            worker.ReportProgress(10, "OK." + Environment.NewLine);

            if (this.image != null)
            {
                worker.ReportProgress(10, "Verifying flash image... ");

                // The expected sum is computed here from the image bytes and compared with what
                // the device reports for the image's range. The message prints both in hex with at
                // least four digits.
                uint expectedSum = C.Checksum.a(0, this.image.a(), 0, this.image.a().Length);

                uint deviceSum = this.device.A(this.image.A(), 0);

                if (deviceSum != expectedSum)
                {
                    throw new Exception(string.Format("Checksum fails. (0x{0}, expected sum = 0x{1})", deviceSum.ToString("X4"), expectedSum.ToString("X4")));
                }

                worker.ReportProgress(20, "OK." + Environment.NewLine);
            }

            if (this.parameters != null)
            {
                try
                {
                    this.device.c(false);

                    worker.ReportProgress(20, "Write device parameter... ");

                    this.device.A(this.parameters);

                    worker.ReportProgress(30, "OK." + Environment.NewLine);
                }
                catch
                {
                    worker.ReportProgress(30, "Failed." + Environment.NewLine);
                }
            }

            try
            {
                // All three reads share one try, so one missing name resets every flag to false,
                // including those already read.
                try
                {
                    this.flipX = this.device.aB().c("OUT_FLIP_X", true).b() != 0;

                    this.flipY = this.device.aB().c("OUT_FLIP_Y", true).b() != 0;

                    this.swapXY = this.device.aB().c("OUT_SWAP_XY", true).b() != 0;
                }
                catch
                {
                    this.flipX = this.flipY = this.swapXY = false;
                }

                worker.ReportProgress(30, "Capture image...");

                // Triggers the first capture and waits 100 ms before the loop reads it; each
                // iteration ends with the same trigger and wait.
                this.device.A(this.device.aP().cpx.A(), 0, 0);

                Thread.Sleep(100);

                // Start of the stall window. It resets on each good frame, so only more than 500
                // ms without frames ends the loop. Subtracting int TickCount values stays correct
                // across wrap-around.
                int lastCapture = Environment.TickCount;

                int captureCount = 0;

                while(true)
                {
                    FrameImage frame = null;

                    try
                    {
                        frame = this.device.A(this.device.aP().cpx.A(), false).C();

                        frame.A(this.swapXY, this.flipX, this.flipY);

                        lastCapture = Environment.TickCount;

                        captureCount++;
                    }
                    catch (Exception ex)
                    {
                        Terminal.cpu.Invoke(ex.Message + Environment.NewLine);

                        // If fewer than 5 frames were ever captured, the run fails; otherwise it
                        // ends as cancelled. E.g. 3 frames then 600 ms of errors throws, while 20
                        // frames then the same gap cancels. An error inside the window just
                        // retries.
                        if (Environment.TickCount - lastCapture > 500)
                        {
                            if (captureCount < 5)
                            {
                                throw new Exception("Image capture cancelled.");
                            }

                            e.Cancel = true;

                            return;
                        }
                    }

                    // After a failed capture inside the 500 ms window, frame is still null here
                    // and is reported as the user state, so the handler must accept null.
                    worker.ReportProgress(50, frame);

                    worker.ReportProgress(50, ".");

                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;

                        return;
                    }

                    this.device.A(this.device.aP().cpx.A(), 0, 0);

                    Thread.Sleep(100);
                }
            }
            catch
            {
                // Every exception from the capture section, including the stall error above, is
                // replaced by this one message.
                throw new Exception("Image capture cancelled.");
            }
        }

        /// <summary>
        /// Wraps a SweepPlan for a completion handler.
        /// </summary>
        public class VerifyResult : C.BackgroundJob.JobResult
        {
            private SweepPlan device;

            public SweepPlan Device() {
                return this.device;
            }

            private void SetDevice(SweepPlan device) {
                this.device = device;
            }

            public VerifyResult(SweepPlan device) {
                this.SetDevice(device);
            }
        }
    }
}

namespace App.Test {
    using App.ParameterLinks;
    using App.Sweep;
    using C;
    using System;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// For each step of a ThresholdSweep, applies the step, measures it, records a SweepResult and
    /// tracks the smallest Measured value as the threshold.
    /// </summary>
    internal class CaptureWorker : C.BackgroundJob
    {
        private SweepPlan device;

        private ThresholdSweep sweep;

        private int sampleCount;

        private int progress;

        public CaptureWorker(SweepPlan device, ThresholdSweep sweep, int sampleCount) {
            this.device = device;

            this.sweep = sweep;

            this.sampleCount = sampleCount;

            this.progress = 0;
        }

        /// <summary>
        /// sweep.IsReady() selects the measuring mode. When it is false, the worker captures
        /// sampleCount frames and derives statistics; when true, aQ() supplies expected and
        /// measured values. The same check guards the setup call before the loop and the closing
        /// call in finally, keeping them paired while IsReady() stays unchanged.
        /// </summary>
        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                if (this.device.aQ().h())
                {
                    this.device.aV();

                    SampleSet samples;

                    FrameImage.FrameStatistics baseStats;

                    FrameImage.FrameStatistics deltaStats;

                    // Running minimum of Measured over all steps. It stays float.MaxValue when the
                    // sweep has no steps.
                    float threshold = float.MaxValue;

                    if (this.sweep.IsReady())
                    {
                        this.device.a(this.device.at().F(), 100, 5);
                    }

                    for(int step = 0; step < this.sweep.steps.Count; step++)
                    {
                        samples = new SampleSet(this.sampleCount);

                        samples.B();

                        // The step is written into the parameter context and committed before any
                        // frame for it is captured.
                        this.sweep.ApplyStep(step, this.device.aB());

                        this.sweep.Commit();

                        if (!this.sweep.IsReady())
                        {
                            // Each sample triggers a capture, waits 20 ms and then reads the
                            // frame; e.g. sampleCount 16 adds about 320 ms of sleep per step.
                            for(int sample = 0; sample < this.sampleCount; sample++)
                            {
                                this.device.A(this.device.aP().cpx.A(), 0, 0);

                                Thread.Sleep(20);

                                FrameImage frame;

                                FrameCapture capture = this.device.A(this.device.aP().cpx.A(), false);

                                frame = capture.A(this.device.P(), this.device.p(), this.device.O(), this.device.o());

                                samples.A(frame);
                            }

                            // Expected comes from baseStats.C(), while Measured and the threshold
                            // both use deltaStats.A().
                            baseStats = samples.b().j();

                            deltaStats = samples.a((FrameImage)null).j();

                            ThresholdSweep.SweepResult point = new ThresholdSweep.SweepResult {
                                Measured = deltaStats.A(),

                                Expected = baseStats.C()
                            };

                            this.sweep.points.Add(point);

                            if (deltaStats.A() < threshold)
                            {
                                threshold = deltaStats.A();
                            }
                        }
                        else
                        {
                            // sampleCount goes to aQ().C before aQ().A fills expected and
                            // measured, and both values are narrowed to float for the SweepResult.
                            this.device.aQ().C(this.sampleCount);

                            double expected;

                            double measured;

                            this.device.aQ().A(out expected, out measured);

                            ThresholdSweep.SweepResult point = new ThresholdSweep.SweepResult {
                                Measured = (float)measured,

                                Expected = (float)expected
                            };

                            this.sweep.points.Add(point);

                            if (threshold > measured)
                            {
                                threshold = (float)measured;
                            }
                        }

                        // Percent after each finished step; e.g. 3 steps report 33, 66 and 100 by
                        // integer division.
                        this.progress = (step + 1) * 100 / this.sweep.steps.Count;

                        worker.ReportProgress(this.progress);

                        // Cancelling leaves e.Result unset and skips the Passed marking, but the
                        // finally block still runs.
                        if (worker.CancellationPending)
                        {
                            e.Cancel = true;

                            return;
                        }
                    }

                    // Exact float equality marks each point whose Measured equals the minimum, so
                    // tied points all pass.
                    foreach(ThresholdSweep.SweepResult item in this.sweep.points)
                    {
                        item.Passed = item.Measured == threshold;
                    }

                    e.Result = new CaptureResult(this.device, threshold);
                }
                else
                {
                    throw new Exception("Fail to capture image.");
                }
            }
            catch
            {
                // Rethrows unchanged, keeping the original stack trace; the finally block still
                // runs.
                throw;
            }
            finally
            {
                // These closing calls run on success, on cancellation and on exceptions alike.
                this.device.A(this.device.at().C());

                this.device.av();

                if (this.sweep.IsReady())
                {
                    this.device.A(100, 5);
                }
            }
        }

        /// <summary>
        /// Returns the device and the lowest Measured value across the sweep.
        /// </summary>
        public class CaptureResult : C.BackgroundJob.JobResult
        {
            private SweepPlan device;

            private float threshold;

            public SweepPlan Device() {
                return this.device;
            }

            private void SetDevice(SweepPlan device) {
                this.device = device;
            }

            public float Threshold() {
                return this.threshold;
            }

            private void SetThreshold(float threshold) {
                this.threshold = threshold;
            }

            public CaptureResult(SweepPlan device, float threshold) {
                this.SetDevice(device);

                this.SetThreshold(threshold);
            }
        }
    }
}

namespace App.Test {
    using App.Merging;
    using App.ParameterLinks;
    using App.Sweep;
    using C;
    using System;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// Applies each step of a ParameterSweep to the device parameters, captures 32 frames per step,
    /// and reports each step's statistics through progress as a SweepSample.
    /// </summary>
    internal class SweepWorker : C.BackgroundJob
    {
        private SweepPlan device;

        private ParameterSweep sweep;

        public SweepWorker(SweepPlan device, ParameterSweep sweep) {
            this.device = device;

            this.sweep = sweep;
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Called before the try, so if this call throws, the finally block does not run.
            this.device.a(this.device.at().a(), 100, 5);

            try
            {
            // The device must report the same value that was passed in above; otherwise the run
            // throws before any step.
            if (this.device.S() != this.device.at().a())
            {
                throw new Exception("Unable to capture image");
            }

            this.device.aV();

            DeviceContext parameters = this.device.aB();

            for(int step = 0; step < this.sweep.A().Length; step++)
            {
                // Each step is given the shared context, and then the same context is sent to the
                // device before any frame for that step is captured.
                this.sweep.A()[step].a(parameters);

                this.device.A(parameters);

                SampleSet samples = new SampleSet(32);

                for(int sample = 0; sample < 32; sample++)
                {
                    // Sample progress is a percent of 32; e.g. with 4 steps, step 1 at sample 16
                    // reports 25 overall and 50 for samples. The last value inside the loop is 96.
                    worker.ReportProgress(step * 100 / this.sweep.A().Length, new SweepSample(step, sample * 100 / 32));

                    this.device.A(this.device.aP().cpx.A(), 0, 0);

                    Thread.Sleep(20);

                    FrameCapture capture = this.device.A(this.device.aP().cpx.A(), false);

                    // A null capture gets one more trigger and retry; a second null throws and
                    // ends the sweep.
                    if (capture == null)
                    {
                        this.device.A(this.device.aP().cpx.A(), 0, 0);

                        Thread.Sleep(20);

                        capture = this.device.A(this.device.aP().cpx.A(), false);

                        if (capture == null)
                        {
                            throw new Exception("Fail to capture image");
                        }
                    }

                    FrameImage frame = capture.A(this.device.P(), this.device.p(), this.device.O(), this.device.o());

                    samples.A(frame);
                }

                FrameImage.FrameStatistics stats = samples.b().j();

                // The last report of a step carries sample value 100 plus C(), A(), a() and D(),
                // taken in that order as minimum, maximum, mean and deviation.
                worker.ReportProgress(step * 100 / this.sweep.A().Length, new SweepSample(step, 100, stats.C(), stats.A(), stats.a(), stats.D()));
            }

            }
            finally
            {
                // Runs on every exit, including exceptions.
                this.device.av();

                // Paired with the device.a(..., 100, 5) call made before the try.
                this.device.A(100, 5);
            }
        }

        /// <summary>
        /// Wraps the device for a completion handler.
        /// </summary>
        public class SweepResult : C.BackgroundJob.JobResult
        {
            private SweepPlan device;

            public SweepPlan Device() {
                return this.device;
            }

            private void SetDevice(SweepPlan device) {
                this.device = device;
            }

            public SweepResult(SweepPlan device) {
                this.SetDevice(device);
            }
        }

        /// <summary>
        /// Progress payload. While frames are captured, only index and samples are set and the
        /// statistics stay 0; the last report of a step fills them in.
        /// </summary>
        public class SweepSample
        {
            private int index;

            private int samples;

            private double minimum;

            private double maximum;

            private double mean;

            private double deviation;

            public int Index() {
                return this.index;
            }

            private void SetIndex(int index) {
                this.index = index;
            }

            /// <summary>
            /// Holds the percent of the step's 32 frames already requested, 0 to 96, or 100 on the
            /// statistics report, rather than a sample count.
            /// </summary>
            public int Samples() {
                return this.samples;
            }

            private void SetSamples(int samples) {
                this.samples = samples;
            }

            public double Minimum() {
                return this.minimum;
            }

            private void SetMinimum(double minimum) {
                this.minimum = minimum;
            }

            public double Maximum() {
                return this.maximum;
            }

            private void SetMaximum(double maximum) {
                this.maximum = maximum;
            }

            public double Mean() {
                return this.mean;
            }

            private void SetMean(double mean) {
                this.mean = mean;
            }

            public double Deviation() {
                return this.deviation;
            }

            private void SetDeviation(double deviation) {
                this.deviation = deviation;
            }

            public SweepSample(int index, int samples, double minimum = 0, double maximum = 0, double mean = 0, double deviation = 0) {
                this.SetIndex(index);

                this.SetSamples(samples);

                this.SetMinimum(minimum);

                this.SetMaximum(maximum);

                this.SetMean(mean);

                this.SetDeviation(deviation);
            }
        }
    }
}
