/*
 * Evaluates every scan point from a ScanPlanner on a background worker, reporting percentage
 * progress after each point. When it finishes it returns all per-point results together with the
 * smallest Sigma among them. Paired device calls bracket the scan, and the closing one sits in
 * finally, so cancellation or an exception still reaches it.
 */
using Capture;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using ChipConfig;
using CheckFramework;
using Control;

namespace DeviceAccess
{
    internal class ChannelScanWorker : BackgroundTask
    {
        private IDevice device;
        private ScanPlanner planner;
        private int scanCount;
        private int progress;

        public ChannelScanWorker(IDevice device, ScanPlanner planner, int scanCount)
        {
            this.device = device;
            this.planner = planner;
            this.scanCount = scanCount;
            progress = 0;
        }

        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try {
                var points = planner.BuildScanPoints();
                device.a(device.aM().f(), 100, 5);

                // Starts at double.MaxValue so the first result always replaces it; with no points
                // it stays there.
                var minimum = double.MaxValue;

                var stopwatch = new Stopwatch();
                stopwatch.Restart();
                var results = new List<ScanPlanner.ScanResult>();

                for (var i = 0; i < points.Count; i++) {
                    var result = planner.EvaluatePoint(points[i]);
                    results.Add(result);
                    if (minimum > result.Sigma) {
                        minimum = result.Sigma;
                    }

                    // Integer percentage; with 3 points it reports 33, 66, 100.
                    progress = ((i + 1) * 100) / points.Count;
                    worker.ReportProgress(progress);

                    // Checked after each point. Returning here leaves e.Result unset, and finally
                    // still runs.
                    if (worker.CancellationPending) {
                        e.Cancel = true;
                        return;
                    }
                }

                stopwatch.Stop();

                e.Result = new ScanResult(device, minimum, results);
            } finally {
                ((DeviceConnection)device).A(100, 5);
            }
        }

        /// <summary>
        /// Result object holding all per-point samples in scan order plus the smallest Sigma.
        /// </summary>
        public class ScanResult : BackgroundTask.TaskResultBase
        {
            public List<ScanPlanner.ScanResult> Samples;

            public IDevice Device { get; private set; }

            public double MinimumValue { get; private set; }

            public ScanResult(IDevice device, double minimumValue, List<ScanPlanner.ScanResult> samples)
            {
                Device = device;
                MinimumValue = minimumValue;
                Samples = samples;
            }
        }
    }
}
