/*
 * Background task that gathers repeated image captures from a device. The constructor clamps its
 * inputs. DoWork then takes a channel range, makes setup calls on the device, and runs a capture
 * repeatCount times, collecting every ImageData into one Capture.L that is returned in
 * RepeatReadResult.
 */
namespace DeviceAccess {
    using ChipConfig;
    using Control;
    using Capture;
    using CheckFramework;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    internal class RepeatReadWorker : BackgroundTask {
        private IDevice device;
        private int frameCount;
        private int repeatCount;

        /// <summary>
        /// frameCount is clamped to the range 1 to 64, so 100 becomes 64 and 0 becomes 1.
        /// repeatCount is raised to at least 1, so -3 becomes 1.
        /// </summary>
        public RepeatReadWorker(IDevice device, int frameCount, int repeatCount) {
            this.device = device;
            this.frameCount = Math.Max(Math.Min(0x40, frameCount), 1);
            this.repeatCount = Math.Max(repeatCount, 1);
        }

        /// <summary>
        /// The finally block casts device to DeviceConnection, so a device of any other type throws
        /// InvalidCastException there. The final call still runs when a capture throws.
        /// </summary>
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e) {
            try {
                // The range is taken once, before the setup calls, and the same range is reused
                // for every capture in the loop.
                ChannelRange range = this.device.A();
                this.device.a(this.device.aM().f(), 100, 5);
                // The two FilterMode calls are made in this order, 0x1f first and then 0x10,
                // before any capture runs.
                this.device.A((FilterMode) 0x1f);
                this.device.A((FilterMode) 0x10);
                Capture.L results = new Capture.L();
                // Each pass passes the clamped frameCount to device.A and adds the returned image
                // to results, so results ends up with repeatCount images.
                for (int num1 = 0; num1 < this.repeatCount; num1++) {
                    ImageData image = this.device.A(this.frameCount, range);
                    results.A(image);
                }
                // e.Result is set only after every pass succeeds. An exception leaves it unset and
                // propagates after the finally block runs.
                e.Result = new RepeatReadResult(results);
            }
            finally {
                ((DeviceConnection) this.device).A(100, 5);
            }
        }

        /// <summary>
        /// Holds the collected images. The setter is private, so the results are fixed once the
        /// object is constructed.
        /// </summary>
        public class RepeatReadResult : BackgroundTask.TaskResultBase {
            private Capture.L results;

            public RepeatReadResult(Capture.L results) {
                this.SetResults(results);
            }

            [SpecialName]
            public Capture.L Results() {
                return this.results;
            }

            [SpecialName]
            private void SetResults(Capture.L value) {
                this.results = value;
            }
        }
    }
}
