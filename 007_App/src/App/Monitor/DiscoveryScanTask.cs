/*
 * Puts the pen device in measurement mode, runs one discovery scan, logs it and builds a result
 * from its scan-format text, then tries to put the device back in sensing mode. A null scan gives
 * a failed result; an exception gives a failed result and is then rethrown with a prefixed
 * message. If the switch back to sensing fails, a failure result replaces whatever result was set
 * before.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using App.Core;
using App.ParameterLinks;
using DeviceAccess;

namespace App.Monitor
{
    /// <summary>
    /// 執行費時的Discovery掃描，並輸出Discovery scan format字串。需在背景執行緒執行
    /// </summary>
    class DiscoveryScanTask : BackgroundJob
    {
        private PenDevice device;
        private Action<string> postWriteLog;

        public DiscoveryScanTask(PenDevice Controller, Action<string> postWriteLog)
        {
            this.device = Controller;
            this.postWriteLog = postWriteLog;
        }

        private void WriteLog(string str)
        {
            if (postWriteLog != null)
                postWriteLog(str);
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                //Set Device OP State to Measurement
                WriteLog("Set device to measurement mode." + Environment.NewLine);
                device.SetOpState(device.GetOpStates().Measurement(), 100, 5);

                PenDevice pen = this.device;
                WriteLog("Scan pen in discovery mode." + Environment.NewLine);
                DiscoveryData discoveryResult = pen.ScanDiscovery(64);
                // Returning here still runs the finally block, so sensing mode is restored after a
                // null scan too.
                if (discoveryResult == null)
                {
                    WriteLog("Scan Result is Null!" + Environment.NewLine);
                    e.Result = new DiscoveryScanResult(false, "Scan Result is Null!", null);
                    return;
                }

                WriteLog(discoveryResult.ToString());
                e.Result = new DiscoveryScanResult(true, "", discoveryResult.ToScanFormat());
            }
            catch (Exception ex)
            {
                // The failed result is set before the rethrow; the new exception keeps only the
                // original message, not its type or stack.
                e.Result = new DiscoveryScanResult(false, ex.Message, null);
                throw new Exception("Pen Discovery Scan Failed : "+ex.Message);
            }
            finally
            {
                // Runs on every exit path; a false return replaces any earlier result, even a
                // successful one, with a failure.
                bool result = device.SetOpState(device.GetOpStates().Sensing(), 100, 5);
                if (result == false)
                    e.Result = new DiscoveryScanResult(false, "Set device to Sensing mode Fail", null);
                else
                {
                    //Set Device OP State to Sensing
                    WriteLog("Set device to Sensing mode." + Environment.NewLine);
                }
            }
            
        }

        /// <summary>
        /// Outcome of one discovery scan; its values are set only through the constructor.
        /// </summary>
        public class DiscoveryScanResult : JobResult
        {
            public bool Succeeded { get; private set; }
            public string Message { get; private set; }
            public string ScanData { get; private set; }

            public DiscoveryScanResult(bool passOr
                    ,string errMessage
                    ,string penData)
            {
                this.Succeeded = passOr;
                this.Message = errMessage;
                this.ScanData = penData;
            }

            public string FormatReport(int setNum = 0)
            {
                StringBuilder fromat = new StringBuilder(8192);

                fromat.AppendLine(String.Format("# Discovery Scan"));
                fromat.AppendLine(this.Message);

                return fromat.ToString();
            }

            public string GetScanData()
            {
                return this.ScanData;
            }
        }
    }
}
