/*
 * Runs a pen noise scan once for each given packet while the device is in measurement mode. Each
 * result's text goes to an optional text callback, and the device is put back in sensing mode
 * afterwards. args.Result is set only on a null scan, on an exception or when the switch to
 * sensing mode fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

namespace Channels
{
    class PenNoiseScan : Capture.BackgroundTask
    {
        CheckFramework.PenDevice device;
        List<byte[]> packets;
        /// <summary>
        /// Optional; Report ignores it when it is null, so the scan can run without a display.
        /// </summary>
        Action<string> gui;
        public PenNoiseScan(CheckFramework.PenDevice t, List<byte[]> packets, Action<string> build_gui)
        {
            device = t;
            this.packets = packets;
            gui = build_gui;
        }
        void Report(string text)
        {
            if (gui != null) gui(text);
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs args)
        {
            try
            {
                Report("Set device to measurement mode." + Environment.NewLine);
                device.SetMode(device.GetModes().Measurement(), 100, 5);
                // A null result does not stop the loop, so later packets are still scanned after a
                // failure result has been recorded.
                for (int j = 0; j < packets.Count; j++)
                {
                    Datasets.NoiseScanData scan_result = device.ScanNoise(packets[j]);
                    if (scan_result == null)
                    {
                        Report("Scan Result is Null!" + Environment.NewLine);
                        args.Result = new PenNoiseScanResult(false, "Scan Result is Null!", null);
                    }
                    else
                    {
                        Report(scan_result.ToText());
                    }
                }
            }
            catch (Exception ex)
            {
                args.Result = new PenNoiseScanResult(false, ex.Message, null);
                Report("Pen Scan Failed : " + ex.Message);
                // The result is set before rethrowing, but the worker reports the new exception as
                // its error.
                throw new Exception("Pen Scan Failed : " + ex.Message);
            }
            finally
            {
                // A failed switch back replaces any earlier result, and a successful one leaves
                // the result unchanged.
                if (!this.device.SetMode(device.GetModes().Sensing(), 100, 5))
                {
                    args.Result = new PenNoiseScanResult(false, "Set device to Sensing mode Fail", null);
                }
                else
                {
                    Report("Set device to Sensing mode." + Environment.NewLine);
                }
            }
        }
        public class PenNoiseScanResult : Capture.BackgroundTask.TaskResultBase
        {
            public bool Succeeded { get; private set; }
            public string Message { get; private set; }
            public string Data { get; private set; }
            /// <summary>
            /// The second parameter is stored as Message and the third as Data, so callers pass
            /// status text second.
            /// </summary>
            public PenNoiseScanResult(bool result, string data, string message)
            {
                this.Succeeded = result;
                this.Data = message;
                this.Message = data;
            }
            /// <summary>
            /// The report is a heading followed by Message; Data is left out and is returned
            /// separately by GetData.
            /// </summary>
            public string BuildReport(int level = 0)
            {
                StringBuilder sb = new StringBuilder(8192);
                sb.AppendLine("# PenNoise Scan");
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
