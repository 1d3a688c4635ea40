/*
 * Checks one tip/ring scan against lower and upper limits and records PASS or FAIL. The scan is
 * turned into TipRingData, and its differences from both limits are checked for failures. The raw
 * scan text is kept as Data for pass and fail alike. A null scan or an exception gives a failure
 * result, and an exception is also rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

namespace Channels
{
    class TipRingTest : Capture.BackgroundTask
    {
        CheckFramework.PenDevice device;
        /// <summary>
        /// Upper limit, set from the max_offset argument.
        /// </summary>
        Common.TipRingData result_max;
        /// <summary>
        /// Lower limit, set from the min_offset argument.
        /// </summary>
        Common.TipRingData result_min;
        public TipRingTest(CheckFramework.PenDevice t, Common.TipRingData max_offset, Common.TipRingData min_offset)
        {
            device = t;
            result_max = max_offset;
            result_min = min_offset;
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            try
            {
                device.SetMode(device.GetModes().Measurement(), 100, 5);
                Datasets.ScanData scan_result = null;
                scan_result = device.ScanTipRing(64);
                if (scan_result == null)
                {
                    args.Result = new TipRingTestResult(false, ">> TipRing Test, FAIL: Scan Result is Null!", null);
                    return;
                }
                Common.TipRingData current = new Common.TipRingData(scan_result);
                // max is the scan minus the lower limit and min is the upper limit minus the scan;
                // both are checked for failures.
                Common.TipRingData max = current - result_min;
                Common.TipRingData min = result_max - current;
                // Both checks add to one set, so an entry reported by both counts once, and the
                // test passes only if the set is still empty.
                HashSet<string> sets = new HashSet<string>();
                max.CollectFailures(sets);
                min.CollectFailures(sets);
                bool result = (sets.Count == 0);
                // Both messages show the scan within its limits, and both keep the raw text as
                // Data, so a failed test still has its data.
                if (result)
                    args.Result = new TipRingTestResult(result, ">> TipRing Test(" + current.FormatRange(result_min, result_max) + "), PASS", scan_result.GetRawText());
                else
                    args.Result = new TipRingTestResult(result, ">> TipRing Test(" + current.FormatRange(result_min, result_max) + "), FAIL", scan_result.GetRawText());
            }
            catch (Exception ex)
            {
                args.Result = new TipRingTestResult(false, ">> TipRing Test, FAIL: " + ex.Message, null);
                throw new Exception("Pen TipRing Test Failed : " + ex.Message);
            }
        }
        public class TipRingTestResult : Capture.BackgroundTask.TaskResultBase
        {
            public bool Succeeded { get; private set; }
            public string Message { get; private set; }
            public string Data { get; private set; }
            /// <summary>
            /// The second parameter becomes Message, the PASS/FAIL line, and the third becomes
            /// Data, the raw text.
            /// </summary>
            public TipRingTestResult(bool result, string data, string message)
            {
                this.Succeeded = result;
                this.Data = message;
                this.Message = data;
            }
            public string BuildReport(int level = 0)
            {
                StringBuilder sb = new StringBuilder(8192);
                sb.AppendLine("# TipRing Test");
                sb.AppendLine(Message);
                return sb.ToString();
            }
            public string GetData()
            {
                return Data;
            }
        }
    }
}
