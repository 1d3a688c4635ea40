using System;
using System.Collections.Generic;
using System.ComponentModel;
using C;
using App.ParameterLinks;
using Diagnostics;
using WT0032;

namespace ConfigFiles
{
    /// <summary>
    /// 配合action更改pen Scan2的UI
    /// </summary>
    class RefSetScanWorker : BackgroundJob
    {
        public class RefSetScanResult : JobResult
        {
            public List<e> Set0Results;
            public List<e> Set1Results;
            public bool success;
            public string message;
            public RefSetScanResult(bool _result, string _msg, List<e> _ref0Set, List<e> _ref1Set)
            {
                Set0Results = _ref0Set;
                Set1Results = _ref1Set;
                success = _result;
                message = _msg;
            }

        }

        public RefSetScanWorker(PenDevice mpTool, PenScanSet _ctrlInfo, Action<string> RefreshMsg)
        {
            mp_Tool0038 = mpTool;
            this.RefreshMsg = RefreshMsg;
            ctrlInfo = _ctrlInfo;
        }
        PenDevice mp_Tool0038;

        PenScanSet ctrlInfo = null;
        List<e> ref0Set = new List<e>();
        List<e> ref1Set = new List<e>();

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
            // The lists are fields, so they are emptied to keep results from an earlier run out of
            // this one.
            ref0Set.Clear();
            ref1Set.Clear();
            //Set device to measurement mode.
            try
            {
                // If this throws, the job returns a failed result, and the finally block below is
                // never entered.
                mp_Tool0038.A(mp_Tool0038.at().f(), 100, 5);
                Display_msg("Set device to measurement mode." + Environment.NewLine);
            }
            catch
            {
                Display_msg("Set device to measurement mode Failed." + Environment.NewLine);
                e.Result = new RefSetScanResult(false, "Set device to measurement mode Failed.", this.ref0Set, this.ref1Set);
                return;
            }
            bool ScanResult = false;

            try
            {
                //get 10 points
                if (ctrlInfo.Set0 || ctrlInfo.All)
                    ScanResult = DoPenScan(0);

                // ScanResult is true only if every chosen set succeeded; if neither set nor
                // All is chosen, it stays false and the job reports failure.
                if (ctrlInfo.Set1 || ctrlInfo.All)
                    ScanResult = DoPenScan(1) && (ScanResult || !(ctrlInfo.Set0 || ctrlInfo.All));

                if (!ScanResult)
                {
                    e.Result = new RefSetScanResult(false, "Scan Result is Null", this.ref0Set, this.ref1Set);
                    // Returning from inside the try still runs the finally block, so the switch
                    // back happens before this result is used.
                    return;

                }
            }

            catch (Exception ex)
            {
                // After an exception is shown here, a failure result is set and the job returns.
                Display_msg(ex.Message + Environment.NewLine);
                e.Result = new RefSetScanResult(false, ex.Message, this.ref0Set, this.ref1Set);
                return;
            }
            finally
            {
                mp_Tool0038.A(mp_Tool0038.at().a(), 100, 5);
                Display_msg("Set device to Sensing mode." + Environment.NewLine);
            }

            e.Result = new RefSetScanResult(true, "", ref0Set, ref1Set);
        }



        /// <summary>
        /// @brief different ref_set_num scan
        /// @param[in]  ref_set_num define ref set
        /// @return true為做完
        /// </summary>
        private bool DoPenScan(int ref_set_num)
        {

            Display_msg($"ref_set_num = {ref_set_num}." + Environment.NewLine);
            e result;
            // Ten scans per set use start addresses 14 * i for both CD and CS: 0, 14, 28 … 126.
            for (int i = 0; i < 10; i++)
            {
                //different start address in ref bank
                int start_adr_cd;
                int start_adr_cs;
                start_adr_cd = 14 * i;
                start_adr_cs = 14 * i;

                result = mp_Tool0038.A(64, start_adr_cd, start_adr_cs, ref_set_num);

                if (result == null)
                {
                    Display_msg($"Scan Result is Null!{Environment.NewLine}");
                    // A null result stops this set, and results added before it stay in the list.
                    return false;
                }

                // Only the first scan of each set is passed true.
                if (i == 0)
                    result.A(true);
                else
                    result.A(false);

                Display_msg($"Start_Adr_CD = {start_adr_cd}, Start_Adr_CS = {start_adr_cs}" + Environment.NewLine);
                Display_msg(result.ToString());
                if (ref_set_num == 0)
                    ref0Set.Add(result);
                else if (ref_set_num == 1)
                    ref1Set.Add(result);
            }
            return true;
        }
    }
}
