/*
 * Runs a pen pre-scan for each entry of a device list on a background worker and logs each
 * ScanReport through the console callback. DoWork switches the device to measurement mode, loops
 * over the list, then restores sensing mode in the finally block. ScanOutcome carries a success
 * flag, a message and a detail string, and BuildReport turns the message into a short report with
 * a heading.
 */
using Capture;
using Control;
using Foundation;
using CheckFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Channels
{
    class PenScanWorker : BackgroundTask
    {
        private TouchDevice _dev;
        private Action<string> _consoleLog;
        /// <summary>
        /// Each byte array is passed unchanged to GetPenPreScan, with one call per entry.
        /// </summary>
        private List<byte[]> _deviceList;

        public class ScanOutcome : BackgroundTask.TaskResultBase
        {
            public bool Success { get; private set; }
            public string Message { get; private set; }
            public string Detail { get; private set; }

            /// <summary>
            /// Callers pass the status text second, so text goes to Message and status goes to
            /// Detail.
            /// </summary>
            public ScanOutcome(bool isSuccess, string text, string status)
            {
                this.Success = isSuccess;
                this.Detail = status;
                this.Message = text;
            }

            public string BuildReport(int option = 0)
            {
                // The 8 * 1024 figure is only the starting capacity. The report holds just the
                // heading line and Message.
                StringBuilder sb = new StringBuilder(8 * 1024);
                sb.AppendLine("# PenNoise Scan");
                sb.AppendLine(Message);
                return sb.ToString();
            }

            public string GetDetail()
            {
                return Detail;
            }
        }
        public PenScanWorker(TouchDevice dev, List<byte[]> deviceList, Action<string> consoleLog)
        {
            _dev = dev;
            _deviceList = deviceList;
            _consoleLog = consoleLog;
        }

        private void ConsoleLog(string msg)
        {
            this._consoleLog?.Invoke(msg);
        }

        public override void DoWork(BackgroundWorker scontroller, DoWorkEventArgs e)
        {
            try
            {
                this.ConsoleLog("Set device to measurement mode." + Environment.NewLine);

                ((DeviceConnection)_dev).SetMode(((DeviceConnection)_dev).GetParameterClass().tMeasurementMode, 100 /*wait ms time*/, 5 /* try times */);


                for (int i = 0; i < _deviceList.Count; i++ )
                {
                    ScanReport tmp = _dev.GetPenPreScan(this._deviceList[i]);
                    if (tmp == null)
                    {
                        this.ConsoleLog("Scan Result is Null!" + Environment.NewLine);
                        e.Result = new ScanOutcome(false,"Scan Result is Null!",null);
                        // A null report records a failed outcome, but the loop goes on to the next
                        // entry. A later null result or the finally block may replace e.Result.
                        continue;
                    }

                    this.ConsoleLog(tmp.BuildReport());
                }
            }
            catch(Exception ex)
            {
                // The failed outcome is stored before the rethrow. The new exception keeps only
                // the original message, with a prefix added.
                e.Result = new ScanOutcome(false,ex.Message,null);
                this.ConsoleLog("Pen Scan Failed : " + ex.Message);
                throw new Exception("Pen Scan Failed : " + ex.Message);
            }
            finally
            {
                // The boolean from SetMode is checked here. False overwrites e.Result with a
                // failed outcome, while a successful switch leaves e.Result as the loop set it.
                if (!((DeviceConnection)_dev).SetMode(((DeviceConnection)_dev).GetParameterClass().tSenseMode, 100 /*wait ms time*/, 5 /* try times */))
                {
                    e.Result = new ScanOutcome(false, "Set device to Sensing mode Fail", null);
                }
                else
                {
                    this.ConsoleLog("Set device to Sensing mode." + Environment.NewLine);
                }
            }
        }
    }
}
