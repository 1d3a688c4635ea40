/*
 * Scans pen reference sets 0 and 1 on a background worker and reports the gathered records in a
 * ScanSetOutcome. DoWork clears both record lists, puts the device in measurement mode, then calls
 * _ScanPen for each set the PenScanSet asks for. _ScanPen reads ten windows per set and appends
 * them to the list for that set number. Every outcome, whether it succeeds or fails, hands back
 * the same two lists.
 */
using Capture;
using Control;
using Hardware.Layouts;
using CheckFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WT0032;

namespace Channels
{
    class PenScanSetWorker : BackgroundTask
    {
        private TouchDevice _dev;
        private Action<string> _consoleLog;

        private PenScanSet ScanSet;

        /// <summary>
        /// There is one list per reference set. Every outcome built in DoWork shares these lists,
        /// so a failed run still reports the records read before the failure.
        /// </summary>
        private List<ScanRecord> _ScanResult_Ref0 = new List<ScanRecord>();
        private List<ScanRecord> _ScanResult_Ref1 = new List<ScanRecord>();

        public class ScanSetOutcome : BackgroundTask.TaskResultBase
        {
            public List<ScanRecord> Set0Records;
            public List<ScanRecord> Set1Records;
            public bool Success;
            public string Message;

            public ScanSetOutcome(bool isSuccess, string text, List<ScanRecord> REF0_ScanResult, List<ScanRecord> REF1_ScanResult)
            {
                this.Set0Records = REF0_ScanResult;
                this.Set1Records = REF1_ScanResult;
                this.Success = isSuccess;
                this.Message = text;
            }
        }
        public PenScanSetWorker(TouchDevice dev, PenScanSet scanSet, Action<string> consoleLog)
        {
            _dev = dev;
            _consoleLog = consoleLog;
            ScanSet = scanSet;
        }

        private void ConsoleLog(string msg)
        {
            this._consoleLog?.Invoke(msg);
        }

        public override void DoWork(BackgroundWorker scontroller, DoWorkEventArgs e)
        {
            // Clearing here keeps records from an earlier run of this worker out of the new
            // outcome.
            _ScanResult_Ref0.Clear();
            _ScanResult_Ref1.Clear();

            try
            {
                ((DeviceConnection)_dev).SetMode(((DeviceConnection)_dev).GetParameterClass().tMeasurementMode, 100 /*wait ms time*/, 5 /* try times */);
                this.ConsoleLog("Set device to measurement mode." + Environment.NewLine);
            }
            catch
            {
                this.ConsoleLog("Set device to measurement mode Failed." + Environment.NewLine);
                // This return comes before the try with the finally block, so on this path there
                // is no switch back to sensing mode.
                e.Result = new ScanSetOutcome(false, "Set device to measurement mode Failed.", _ScanResult_Ref0, _ScanResult_Ref1);
                return;
            }


            bool result = false;
            try
            {
                // If none of Set0, Set1 or All is set, no scan runs and result stays false, which
                // gives the null-result outcome. With Set1 only, result = _ScanPen(1) && (false ||
                // true), so set 1 alone decides the result.
                if (ScanSet.Set0 || ScanSet.All)
                    result = _ScanPen(0);
                // result is true only if every requested set was scanned without a null result.
                if (ScanSet.Set1 || ScanSet.All)
                    result = _ScanPen(1) && (result || !(ScanSet.Set0 || ScanSet.All));

                // Both early returns below still pass through the finally block, which restores
                // sensing mode.
                if (!result)
                {
                    e.Result = new ScanSetOutcome(false, "Scan Result is Null", _ScanResult_Ref0, _ScanResult_Ref1);
                    return;
                }
            }
            catch (Exception es)
            {
                this.ConsoleLog(es.Message + Environment.NewLine);
                e.Result = new ScanSetOutcome(false, es.Message, _ScanResult_Ref0, _ScanResult_Ref1);
                return;
            }
            finally
            {
                ((DeviceConnection)_dev).SetMode(((DeviceConnection)_dev).GetParameterClass().tSenseMode, 100 /*wait ms time*/, 5 /* try times */);
                this.ConsoleLog("Set device to Sensing mode." + Environment.NewLine);
            }
            // This line is reached only on success. It is skipped by the early returns on a null
            // result or an exception.
            e.Result = new ScanSetOutcome(true, "", _ScanResult_Ref0, _ScanResult_Ref1);
        }

        private bool _ScanPen(int set)
        {
            this.ConsoleLog(string.Format("ref_set_num = {0}.", set) + Environment.NewLine);
            for (int i = 0; i < 10; i++)
            {
                // CD and CS windows both start 14 addresses apart: i = 0 gives 0 and i = 9 gives
                // 126.
                int startAdrCd = 14 * i;
                int startAdrCs = 14 * i;

                ScanRecord tmp = _dev.GetPenScan(64, startAdrCd, startAdrCs, set);
                if (tmp == null)
                {
                    this.ConsoleLog("Scan Result is Null!" + Environment.NewLine);
                    return false;
                }

                // Only the first record of each set is flagged FirstOne.
                if (i == 0)
                {
                    tmp.FirstOne = true;
                }
                else
                {
                    tmp.FirstOne = false;
                }

                this.ConsoleLog(string.Format("Start_Adr_CD = {0}, Start_Adr_CS = {1}", startAdrCd, startAdrCs) + Environment.NewLine);

                this.ConsoleLog(tmp.ToString());

                // A set number other than 0 or 1 is scanned and logged but stored in neither list.
                if (set == 0)
                {
                    _ScanResult_Ref0.Add(tmp);
                }
                else if (set == 1)
                {
                    _ScanResult_Ref1.Add(tmp);
                }
            }
            return true;
        }
    }
}
