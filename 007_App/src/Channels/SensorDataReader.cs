/*
 * Captures one sensor image for each frequency in a hopping list, with calibration turned on, and
 * reports statistics for each frequency as it goes. The images are returned in the list's order in
 * a SensorDataReadResult. The device mode is reset in finally, and exceptions reach the worker.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace Channels
{
    class SensorDataReader : Capture.BackgroundTask
    {
        CheckFramework.PenDevice device;
        Common.HoppingSettings hopping;
        /// <summary>
        /// Passed to SetCalibration with calibration enabled before any capture.
        /// </summary>
        byte calValue;
        public SensorDataReader(CheckFramework.PenDevice t, Common.HoppingSettings cl, byte cal_value)
        {
            device = t;
            hopping = cl;
            calValue = cal_value;
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            try
            {
                device.ChangeMode(device.GetSensorModes().Measurement(), 100, 5);
                device.SetCalibration(true, calValue);
                Control.ChannelRange range = device.GetChannelRange();
                // One slot per hopping item; image i is captured at the frequency of item i.
                Capture.ImageData[] images = new Capture.ImageData[hopping.Count()];
                for (int i = 0; i < images.Length; i++)
                {
                    // The worker's percent argument is 0 in both calls; progress shows in
                    // SensorProgress.Percent, which is 0 before the capture and 100 after it.
                    worker.ReportProgress(0, new SensorProgress(i, 0, 0, 0, 0, 0));
                    device.SetFrequency(hopping.GetItems()[i].GetValue());
                    Capture.ImageData image = device.CaptureImage(16, range);
                    Capture.ImageData.ImageStatistics stats = image.GetStatistics();
                    images[i] = image;
                    // The statistics come from the image just captured, so a listener sees mean,
                    // minimum, maximum and deviation for each frequency.
                    worker.ReportProgress(0, new SensorProgress(i, 100, stats.Mean(), stats.Minimum(), stats.Maximum(), stats.Deviation()));
                }
                args.Result = new SensorDataReadResult(images);
            }
            finally
            {
                device.ResetMode(100, 5);
            }
        }
        public class SensorDataReadResult : Capture.BackgroundTask.TaskResultBase
        {
            public Capture.ImageData[] Readings { get; private set; }
            public SensorDataReadResult(Capture.ImageData[] o)
            {
                Readings = o;
            }
        }
        /// <summary>
        /// Progress state for one frequency: Index is its position in the hopping list, and the
        /// statistics stay 0 until the capture is done.
        /// </summary>
        public class SensorProgress
        {
            public SensorProgress(int num, int progress, double mean = 0d, double minimum = 0d, double maximum = 0d, double deviation = 0d)
            {
                Index = num;
                Percent = progress;
                Mean = mean;
                Minimum = minimum;
                Maximum = maximum;
                Deviation = deviation;
            }
            public int Index { get; private set; }
            public int Percent { get; private set; }
            public double Mean { get; private set; }
            public double Minimum { get; private set; }
            public double Maximum { get; private set; }
            public double Deviation { get; private set; }
        }
    }
}
