/*
 * Runs one TouchMeasurer measurement on a background worker and returns the measurer itself, so
 * the caller can build reports from it. The two constructors mirror TouchMeasurer's manual and
 * auto configuration.
 */
using System;
using System.ComponentModel;
using Capture;
using CheckFramework;
using ChipConfig;

namespace DeviceAccess
{
    internal class MeasurementWorker : BackgroundTask
    {
        private IDevice device;
        private TouchMeasurer measurer;

        public MeasurementWorker(IDevice device, byte vcd, byte cfbSel, byte shGainSel, int edges, int bursts)
        {
            this.device = device;
            measurer = new TouchMeasurer(device, vcd, cfbSel, shGainSel, edges, bursts);
        }

        public MeasurementWorker(IDevice device, int edges, int bursts)
        {
            this.device = device;
            measurer = new TouchMeasurer(device, edges, bursts);
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // The progress message travels as ReportProgress's user state alongside the
            // percentage.
            Action<int, string> report = delegate(int percent, string message) {
                worker.ReportProgress(percent, message);
            };
            // There is no cancellation check, so the measurement either runs to the end or throws.
            measurer.RunMeasurement(report);
            e.Result = new MeasurementResult(device, measurer);
        }

        public class MeasurementResult : BackgroundTask.TaskResultBase
        {
            public IDevice Device { get; private set; }

            public TouchMeasurer Session { get; private set; }

            public MeasurementResult(IDevice device, TouchMeasurer session)
            {
                Device = device;
                Session = session;
            }
        }
    }
}
