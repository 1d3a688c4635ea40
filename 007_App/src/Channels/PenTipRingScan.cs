/*
 * Runs one tip/ring scan in measurement mode and returns its text in a PenTipRingScanResult, then
 * puts the device back in sensing mode. A null scan or an exception gives a failure result. An
 * exception is then rethrown with a prefix, and a failed switch back overrides any earlier result.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace Channels
{
    class PenTipRingScan : Capture.BackgroundTask
    {
        CheckFramework.PenDevice device;
        public PenTipRingScan(CheckFramework.PenDevice t)
        {
            device = t;
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            try
            {
                // SetMode is used here, with the sensing mode restored in finally, not ResetMode.
                device.SetMode(device.GetModes().Measurement(), 100, 5);
                Datasets.ScanData scan_result = null;
                scan_result = device.ScanTipRing(64);
                if (scan_result == null)
                {
                    args.Result = new PenTipRingScanResult(false, "Scan Result is Null!", null);
                    return;
                }
                // The constructor's second parameter lands in Message and the third in Data, so
                // the scan text becomes Data.
                args.Result = new PenTipRingScanResult(true, "", scan_result.GetText());
            }
            catch (Exception ex)
            {
                args.Result = new PenTipRingScanResult(false, ex.Message, null);
                // Wraps the message in a new exception, so the worker sees a failure even though
                // args.Result was also set.
                throw new Exception("Pen TipRing Scan Failed : " + ex.Message);
            }
            finally
            {
                // Because this runs last, a failed return to sensing mode turns even a successful
                // scan into a failure result without data.
                if (!device.SetMode(device.GetModes().Sensing(), 100, 5))
                {
                    args.Result = new PenTipRingScanResult(false, "Set device to Sensing mode Fail", null);
                }
            }
        }
        public class PenTipRingScanResult : Capture.BackgroundTask.TaskResultBase
        {
            public bool Succeeded { get; private set; }
            public string Message { get; private set; }
            public string Data { get; private set; }
            /// <summary>
            /// Callers pass status text second and scan text third; the status text is stored as
            /// Message and the scan text as Data.
            /// </summary>
            public PenTipRingScanResult(bool result, string data, string message)
            {
                this.Succeeded = result;
                this.Data = message;
                this.Message = data;
            }
            /// <summary>
            /// On success Message is empty, so the report is the heading followed by a blank line,
            /// and the scan text comes only from GetData.
            /// </summary>
            public string BuildReport(int level = 0)
            {
                StringBuilder sb = new StringBuilder(8192);
                sb.AppendLine("# PenTipRing Scan");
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
