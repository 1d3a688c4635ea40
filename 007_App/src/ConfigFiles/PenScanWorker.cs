/*
 * Sends each pen packet in the list to the device as a background job and shows text for each
 * non-null result through an optional callback. It first reads pen parameters to show a diff0 flag
 * and a start channel pair. It then makes the call announced as measurement mode, scans the
 * packets in order, and makes the sensing-mode call in finally. Failures are stored as a
 * PenScanResult in e.Result, and exceptions are rethrown with their message prefixed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using C;
using Diagnostics;
using App.ParameterLinks;

namespace ConfigFiles
{
    /// <summary>
    /// 配合action更改pen Scan的UI
    /// </summary>
    class PenScanWorker : BackgroundJob
    {
        public class PenScanResult : JobResult
        {
            public PenScanResult(bool success, string details, string errorMessage)
            {
                this.Success = success;
                this.Details = errorMessage;
                this.ErrorMessage = details;
            }
            public bool Success { get; private set; }
            public string ErrorMessage { get; private set; }
            public string Details { get; private set; }

            /// <summary>
            /// Builds the report from a fixed heading line followed by the ErrorMessage property.
            /// </summary>
            public string BuildReport(int v = 0)
            {
                StringBuilder s = new StringBuilder(1024 * 8);
                s.AppendLine("# PenNoise Scan");
                s.AppendLine(this.ErrorMessage);
                return s.ToString();
            }
            public string GetDetails()
            {
                return this.Details;
            }
        }

        public PenScanWorker(PenDevice tP0054_, List<byte[]> penPkt, Action<string> RefreshMsg)
        {
            this.tP0054 = tP0054_;
            this.RefreshMsg = RefreshMsg;
            this.penPkt = penPkt;
        }
        PenDevice tP0054;

        List<byte[]> penPkt;
        /// <summary>
        /// Action委派的參考
        /// </summary>
        Action<string> RefreshMsg;

        private void Display_msg(string msg)
        {
            if (RefreshMsg != null)
            {
                RefreshMsg(msg);
            }
        }

        /// <summary>
        /// DoWork event for pen scan.
        /// </summary>
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {

            try
            {
                Display_msg("Set device to measurement mode. ");
                try
                {
                    // A P3 value of zero prints diff0: 0 and any other value prints diff0: 1. A
                    // lookup that is not an O, or a value that cannot be converted, throws into
                    // the catch below.
                    if (Convert.ToInt32((tP0054.aB().A("Pen", "Algo_Development", "P3", false) as O).b()) == 0)
                    {
                        Display_msg("diff0: 0, ");
                    }
                    else
                    {
                        Display_msg("diff0: 1, ");
                    }

                    var win_tracking_mode = Convert.ToByte((tP0054.aB().A("Pen", "Algo", "WIN_TRACKING_MODE", false) as O).b());
                    // Bit 1 of WIN_TRACKING_MODE decides whether the start channels are read from
                    // the device or shown as the fixed pair (10, 10). For example, a mode of 2 or
                    // 3 reads them, while 0 or 1 does not.
                    if (GetTrackingBit(win_tracking_mode, 1))
                    {
                        int start_adr_cd = Convert.ToInt32((tP0054.aB().A("Pen", "Algo", "WIN_START_ADR_CD", false) as O).b());
                        int start_adr_cs = Convert.ToInt32((tP0054.aB().A("Pen", "Algo", "WIN_START_ADR_CS", false) as O).b());
                        Display_msg($"Start CH:(CS, CD) = ({start_adr_cs}, {start_adr_cd})" + Environment.NewLine);
                    }
                    else
                    {
                        Display_msg($"Start CH:(CS, CD) = (10, 10)" + Environment.NewLine);
                    }
                }
                catch
                {
                    // These reads only feed the message text, so any failure just ends the line
                    // and the scan goes on.
                    Display_msg(Environment.NewLine);
                }
                tP0054.A(tP0054.at().f(), 100, 5);
                for (int i = 0; i < penPkt.Count; i++)
                {                   
                    f result = tP0054.a(penPkt[i]);                     
                    // A null result stores a failed PenScanResult but does not stop the loop; the
                    // remaining packets are still scanned.
                    if (result == null)
                    {
                        Display_msg($"Scan Result is Null!{Environment.NewLine}");

                        e.Result = new PenScanResult(false, $"Scan Result is Null!", null);
                    }
                    else
                    {
                        Display_msg(result.A());
                    }

                }
            }
            catch (Exception ex)
            {
                e.Result = new PenScanResult(false, $"{ex.Message}", null);
                Display_msg("Pen Scan Failed : " + ex.Message);
                throw new Exception("Pen Scan Failed : " + ex.Message);
            }
            finally
            {
                // Runs after success or failure; if the sensing-mode call returns false, this
                // failure result replaces any result set earlier.
                if (tP0054.A(tP0054.at().a(), 100, 5) == false)
                {
                    e.Result = new PenScanResult(false, $"Set device to Sensing mode Fail", null);

                }
                else
                    Display_msg("Set device to Sensing mode." + Environment.NewLine);
            }
        }
        /// <summary>
        /// @brief 查詢 mapping 的 index 位
        /// </summary>
        private bool GetTrackingBit(int mapping, int index)
        {
            // Example: mapping 6 (binary 110) with index 1 gives 6 & 2 = 2, so true; mapping 5
            // gives 5 & 2 = 0, so false.
            return (mapping & (1 << index)) != 0 ? true : false;
        }
    }
}
