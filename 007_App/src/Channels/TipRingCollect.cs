/*
 * Runs one tip/ring scan in measurement mode and keeps its raw text as Data, with a PASS or FAIL
 * line as Message. An exception sets a failure result and is then rethrown with a prefix. The
 * device is not switched back to sensing mode here.
 */
using System;
using System.Text;
using System.ComponentModel;

namespace Channels
{
    class TipRingCollect : Capture.BackgroundTask
    {
        CheckFramework.PenDevice device;
        public TipRingCollect(CheckFramework.PenDevice t)
        {
            device = t;
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            try
            {
                // Only Measurement mode is set; with no finally, the device is left in that mode
                // after the scan.
                device.SetMode(device.GetModes().Measurement(), 100, 5);
                Datasets.ScanData scan_result = null;
                scan_result = device.ScanTipRing(64);
                if (scan_result == null)
                {
                    // The third argument becomes Data, so this placeholder text is what gets
                    // written in place of scan data.
                    args.Result = new TipRingCollectResult(false, ">> TipRing Collect, FAIL: Scan Result is Null!", "This file should be deleted manually");
                    return;
                }
                // Raw text is passed third and so is stored as Data; the verdict is Message, the
                // field BuildReport prints.
                args.Result = new TipRingCollectResult(true, ">> TipRing Collect, PASS", scan_result.GetRawText());
            }
            catch (Exception ex)
            {
                // The failure line includes the exception text, and Data is null.
                args.Result = new TipRingCollectResult(false, ">> TipRing Collect, FAIL: " + ex.Message, null);
                // The rethrown exception carries its own prefix, separate from the Message set
                // above.
                throw new Exception("Pen TipRing Collect Failed : " + ex.Message);
            }
        }
        public class TipRingCollectResult : Capture.BackgroundTask.TaskResultBase
        {
            public bool Succeeded { get; private set; }
            public string Message { get; private set; }
            public string Data { get; private set; }
            /// <summary>
            /// The second parameter is stored as Message and the third as Data.
            /// </summary>
            public TipRingCollectResult(bool result, string data, string message)
            {
                this.Succeeded = result;
                this.Data = message;
                this.Message = data;
            }
            /// <summary>
            /// Prints the heading and the PASS/FAIL line only; the raw scan text is read through
            /// GetData.
            /// </summary>
            public string BuildReport(int level = 0)
            {
                StringBuilder sb = new StringBuilder(8192);
                sb.AppendLine("# TipRing Collect");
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
