/*
 * Evaluates a list of burst sweep points on the pen device in measurement mode, keeps every result
 * and the smallest deviation, and reports percent progress after each point. The finally block
 * switches the device back to sensing mode whether the sweep finishes, is cancelled or throws.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using App.Core;
using App.ParameterLinks;
using DeviceAccess;


namespace App.Monitor
{
    /// <summary>
    /// 根據提供的PenScanTestCase取得Pen的Scan Frame數據
    /// </summary>
    class SensorScanTask : BackgroundJob
    {
        private PenDevice device;
        private BurstSweep penScan;
        private int outputFilePath;
        private int progress;

        public SensorScanTask(PenDevice Controller, BurstSweep penScan,int outputFilePath)
        {
            this.device = Controller;
            this.penScan = penScan;
            this.outputFilePath = outputFilePath;
            this.progress = 0;
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                List<BurstSweep.SweepPoint> caseList;
                // Existing results are re-evaluated as the point list; fresh points are generated
                // only when there are none.
                if (this.penScan.Results.Count == 0)
                    caseList = penScan.GenerateSweepPoints();
                else
                    caseList = this.penScan.Results;

                device.EnterOpState(device.GetPenOpStates().Measurement(), 100, 5);

                // Starts at double.MaxValue so the first deviation always replaces it; an empty
                // point list leaves Minimum at double.MaxValue.
                double min = double.MaxValue;
                List<BurstSweep.SweepResult> outScanList = new List<BurstSweep.SweepResult>();

                for (int i = 0; i < caseList.Count; i++)
                {
                    BurstSweep.SweepResult result = this.penScan.EvaluatePoint(caseList[i]);
                    outScanList.Add(result);

                    if (min > result.Deviation)
                        min = result.Deviation;

                    // Integer division rounds down: with 8 points, the third point (i = 2) reports
                    // 300 / 8 = 37, and the last point always reports 100.
                    this.progress = ((i + 1) * 100) / caseList.Count;
                    worker.ReportProgress(this.progress);

                    // Checked after the point is evaluated and reported, so the current point
                    // always finishes; a cancelled run sets no result.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                e.Result = new SensorScanResult(device, min, outScanList);
            }
            catch
            {
                throw;
            }
            finally
            {
                device.SetSensingMode(100, 5);
            }
        }

        public class SensorScanResult : JobResult
        {
            public PenDevice Device { get; private set; }
            public double Minimum { get; private set; }
            public List<BurstSweep.SweepResult> Results;

            public SensorScanResult(PenDevice controller, double minTime,
                List<BurstSweep.SweepResult> outputScanList)
            {
                this.Device = controller;
                this.Minimum = minTime;
                this.Results = outputScanList;
            }
        }
    }
}
