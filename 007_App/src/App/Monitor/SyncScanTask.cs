/*
 * Runs sync scans on the pen device for reference set 0, set 1 or both, as the scan set map
 * selects, after putting the device in measurement mode. Each set is scanned in six address
 * windows, and every scan is logged and kept in that set's list. The lists go into the job result,
 * which can render set 0 as scan-format text. Once scanning has started, the device is put back in
 * sensing mode whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// 依照給定的PenSyncScanSet, 掃描0/1 set的CD或CS region pen.
    /// </summary>
    class SyncScanTask : BackgroundJob
    {
        private PenDevice device;
        private Action<string> postWriteLog;
        private WT0031.PenScanSet setMap;
        private List<SyncScanData> penScanList0 = new List<SyncScanData>();
        private List<SyncScanData> penScanList1 = new List<SyncScanData>();

        public SyncScanTask(PenDevice controller, WT0031.PenScanSet setMap,Action<string> postWriteLog)
        {
            this.device = controller;
            this.setMap = setMap;
            this.postWriteLog = postWriteLog;
        }

        private void WriteLog(string str)
        {
            if (postWriteLog != null)
                postWriteLog(str);
        }

        public override void Run(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // The lists are fields, so clearing them here keeps a rerun from adding to the
            // previous run's scans.
            penScanList0.Clear();
            penScanList1.Clear();

            bool pass = false;
            try
            {
                // If entering measurement mode throws, the job logs it and returns a failed result
                // before the scan try block.
                this.device.EnterOpState(this.device.GetOpStates().Measurement(), 100, 5);
                WriteLog("Set device to measurement mode." + Environment.NewLine);
            }
            catch 
            {

                WriteLog("Set device to measurement mode Failed." + Environment.NewLine);
                e.Result = new SyncScanResult(false, "Set device to measurement mode Failed.", this.penScanList0, this.penScanList1);
                return;
            }

            try
            {
                if (this.setMap.Set0 || this.setMap.All)
                    pass = ScanPen(0);

                if (this.setMap.Set1 || this.setMap.All)
                    pass = ScanPen(1) && (pass || !(this.setMap.Set0 || this.setMap.All));

                // pass is also false when the map selects neither set, because then no scan runs.
                if (pass == false)
                {
                    e.Result = new SyncScanResult(false, "Scan Result is Null", this.penScanList0, this.penScanList1);
                    return;
                }
            }
            catch (Exception ex)
            {
                // The finally block runs before this exception leaves Run, so sensing mode is
                // restored; the new exception keeps only the original message.
                throw new Exception("Pen Sync Scan Failed : "+ex.Message);
            }
            finally
            {
                //Set Device OP State to Sensing
                device.SetSensingMode(100, 5);
                WriteLog("Set device to Sensing mode." + Environment.NewLine);
            }

            e.Result = new SyncScanResult(pass, "", this.penScanList0, this.penScanList1);
        }

        private bool ScanPen(int setNum)
        {
            WriteLog(String.Format("ref_set_num = {0}.", setNum) + Environment.NewLine);

            // Six windows with CD and CS start addresses 0, 14, 28, 42, 56 and 70.
            for (int n = 0; n < 6; n++)
            {
                int Start_Adr_CD = 14 * n;
                int Start_Adr_CS = 14 * n;
                SyncScanData ps = device.ScanSync(64, Start_Adr_CD, Start_Adr_CS, setNum);
                // A null scan stops this set at once; windows already added stay in the list.
                if (ps == null)
                {
                    WriteLog("Scan Result is Null!" + Environment.NewLine);
                    return false;
                }

                // Only the first window of a set, at address 0, is marked as the start entry.
                if (n == 0)
                    ps.MarkStart(true); //確認啟動資料
                else
                    ps.MarkStart(false); //確認啟動資料
                WriteLog(String.Format("Start_Adr_CD = {0}, Start_Adr_CS = {1}", Start_Adr_CD, Start_Adr_CS) + Environment.NewLine);
                WriteLog(ps.ToString());
                if (setNum == 0)
                    penScanList0.Add(ps);
                else if (setNum == 1)
                    this.penScanList1.Add(ps);
            }

            return true;
        }

        /// <summary>
        /// Its two lists are the task's own list instances, not copies, so running the same task
        /// again clears the lists this result holds.
        /// </summary>
        public class SyncScanResult : JobResult
        {
            public bool Succeeded { get; private set; }
            public string ErrorMessage { get; private set; }
            public List<SyncScanData> Set0Results;
            public List<SyncScanData> Set1Results;

            public SyncScanResult(bool passOr
                    ,string errMessage
                    ,List<SyncScanData> penScanList
                    ,List<SyncScanData> penScanList1)
            {
                this.Succeeded = passOr;
                this.ErrorMessage = errMessage;
                this.Set0Results = penScanList;
                this.Set1Results = penScanList1;
            }

            /// <summary>
            /// Writes each set-0 scan under a line with its window's start addresses, recomputed as
            /// 14 * n in the order ScanPen added them; the third entry, for example, gets
            /// Start_Adr_CD, 28, Start_Adr_CS, 28.
            /// </summary>
            public string FormatReport(int setNum = 0)
            {
                StringBuilder fromat = new StringBuilder(8192);
                

                fromat.AppendLine(String.Format("# Sync Scan, ref_num 0"));

                for (int n = 0; n < this.Set0Results.Count; n++)
                {
                    int Start_Adr_CD = 14 * n;
                    int Start_Adr_CS = 14 * n;
                    fromat.AppendLine(String.Format("Start_Adr_CD, {0}, Start_Adr_CS, {1}", Start_Adr_CD, Start_Adr_CS));
                    fromat.AppendLine(Set0Results[n].ToScanFormat());
                }
                

                return fromat.ToString();
            }


            public string GetMessage()
            {
                return this.ErrorMessage;
            }
        }
    }
}
