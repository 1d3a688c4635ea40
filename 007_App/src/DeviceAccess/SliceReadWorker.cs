/*
 * Background task that captures one image per hopping set. For each set it reports a 0 percent
 * progress entry, applies that set to the device, captures an image with 16 as the first argument,
 * computes statistics on it, and reports a 100 percent entry carrying four of those values. The
 * images are returned in hopping order through ReadSlicesResult.
 */
namespace DeviceAccess {
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using ChipConfig;
    using Control;
    using Capture;
    using CheckFramework;

    internal class SliceReadWorker : BackgroundTask {
        private IDevice device;
        private HoppingConfig hopping;
        private byte mode;

        public SliceReadWorker(IDevice device, HoppingConfig hopping, byte mode) {
            this.device = device;
            this.hopping = hopping;
            this.mode = mode;
        }

        /// <summary>
        /// Calls worker.ReportProgress, which throws InvalidOperationException when the
        /// BackgroundWorker was not created with WorkerReportsProgress set to true. The finally
        /// block casts device to DeviceConnection, so a device of any other type throws there.
        /// </summary>
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e) {
            try {
                this.device.a(this.device.aM().f(), 100, 5);
                // The mode byte given to the constructor is applied once here, before the range is
                // taken and before any hopping set is applied.
                this.device.A(true, this.mode);
                ChannelRange range = this.device.A();
                // The array is sized by the first call to GetHoppingNum, while the loop calls it
                // again on every pass, so the count must stay stable during the run. GetSets()
                // must hold at least that many entries. A count of 0 produces an empty result.
                ImageData[] images = new ImageData[this.hopping.GetHoppingNum()];
                for (int index = 0; index < this.hopping.GetHoppingNum(); index++) {
                    // This entry marks the slice as started: it carries the slice index with 0
                    // percent and all four values set to zero.
                    worker.ReportProgress(0, new SliceProgress(index, 0, 0.0, 0.0, 0.0, 0.0));
                    this.device.A(this.hopping.GetSets()[index].a());
                    // Passes 16 as the first argument, in the same position where RepeatReadWorker
                    // passes its clamped frameCount.
                    ImageData image = this.device.A(0x10, range);
                    ImageData.ImageStatistics stats = image.j();
                    images[index] = image;
                    // Reports the slice as done, with the four statistics values passed in the
                    // order C, A, a, D.
                    worker.ReportProgress(0, new SliceProgress(index, 100, stats.C(), stats.A(), stats.a(), stats.D()));
                }
                // As in RepeatReadWorker, a result exists only when every slice completed. An
                // exception leaves e.Result unset.
                e.Result = new ReadSlicesResult(images);
            }
            finally {
                ((DeviceConnection) this.device).A(100, 5);
            }
        }

        /// <summary>
        /// Progress entry passed through ReportProgress. The four values default to 0.0 so that a
        /// start entry can leave them out.
        /// </summary>
        public class SliceProgress {
            private int index;
            private int percent;
            private double firstValue;
            private double secondValue;
            private double thirdValue;
            private double fourthValue;

            public SliceProgress(int index, int percent, double firstValue = 0.0, double secondValue = 0.0, double thirdValue = 0.0, double fourthValue = 0.0) {
                this.SetIndex(index);
                this.SetPercent(percent);
                this.SetFirstValue(firstValue);
                this.SetSecondValue(secondValue);
                this.SetThirdValue(thirdValue);
                this.SetFourthValue(fourthValue);
            }

            [SpecialName]
            public int Index() {
                return this.index;
            }

            [SpecialName]
            public int Percent() {
                return this.percent;
            }

            [SpecialName]
            public double FirstValue() {
                return this.firstValue;
            }

            [SpecialName]
            public double SecondValue() {
                return this.secondValue;
            }

            [SpecialName]
            public double ThirdValue() {
                return this.thirdValue;
            }

            [SpecialName]
            public double FourthValue() {
                return this.fourthValue;
            }

            [SpecialName]
            private void SetIndex(int value) {
                this.index = value;
            }

            [SpecialName]
            private void SetPercent(int value) {
                this.percent = value;
            }

            [SpecialName]
            private void SetFirstValue(double value) {
                this.firstValue = value;
            }

            [SpecialName]
            private void SetSecondValue(double value) {
                this.secondValue = value;
            }

            [SpecialName]
            private void SetThirdValue(double value) {
                this.thirdValue = value;
            }

            [SpecialName]
            private void SetFourthValue(double value) {
                this.fourthValue = value;
            }
        }

        /// <summary>
        /// Holds the captured images in the same order as the hopping sets, one image per set.
        /// </summary>
        public class ReadSlicesResult : BackgroundTask.TaskResultBase {
            private ImageData[] slices;

            public ReadSlicesResult(ImageData[] slices) {
                this.SetSlices(slices);
            }

            [SpecialName]
            public ImageData[] Slices() {
                return this.slices;
            }

            [SpecialName]
            private void SetSlices(ImageData[] value) {
                this.slices = value;
            }
        }
    }
}
