/*
 * Captures a set number of sensor images in measurement mode and returns them as a SampleList. The
 * channel range is read once and used for every capture, and the device mode is reset in finally.
 * There is no catch, so capture errors reach the worker.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace Channels
{
    class SampleCollector : Capture.BackgroundTask
    {
        CheckFramework.PenDevice device;
        int see_num;
        int testCount;
        public SampleCollector(CheckFramework.PenDevice t, int see_num, int amount)
        {
            device = t;
            // Clamps the value to 1..64: 100 becomes 64 and 0 or a negative value becomes 1.
            this.see_num = Math.Max(Math.Min((int)64, see_num), 1);
            // At least one sample is always taken.
            testCount = Math.Max(amount, 1);
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            try
            {
                Control.ChannelRange range = device.GetChannelRange();
                device.ChangeMode(device.GetSensorModes().Measurement(), 100, 5);
                // The two operating modes are set in this order, after the mode change and before
                // any capture.
                device.SetOperatingMode((Datasets.OperatingMode)0x1F);
                device.SetOperatingMode((Datasets.OperatingMode)0x10);
                Capture.SampleList list = new Capture.SampleList();
                for (int i = 0; i < testCount; i++)
                {
                    Capture.ImageData sample = device.CaptureImage(see_num, range);
                    list.Add(sample);
                }
                args.Result = new SampleCollectorResult(list);
            }
            finally
            {
                device.ResetMode(100, 5);
            }
        }
        /// <summary>
        /// Holds the captured images in the order they were taken.
        /// </summary>
        public class SampleCollectorResult : Capture.BackgroundTask.TaskResultBase
        {
            public Capture.SampleList Samples { get; private set; }
            public SampleCollectorResult(Capture.SampleList _data)
            {
                Samples = _data;
            }
        }
    }
}
