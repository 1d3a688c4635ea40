/*
 * Runs a sync scan of the pen over one or both reference sets, first switching the device to
 * measurement mode. It scans six address blocks per selected set, keeping set 0 blocks in the
 * north list and set 1 blocks in the south list. The lists are returned in a SyncScanResult, and
 * the device is then switched back to sensing mode. Progress goes only to the log callback.
 */
using App.Merging;
using B;
using C;
using ConfigFiles;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FrontendEnums;

namespace Axis.Config
{
    class PenSyncScanWorker : BackgroundJob
    {
        public class SyncScanResult : JobResult
        {
            private bool success;
            private string message;

            public bool Success() => success;
            private void SetSuccess(bool n) => success = n;

            public string Message() => message;
            private void SetMessage(string n) => message = n;

            public List<ScanBlock> Set0Results;
            public List<ScanBlock> Set1Results;

            public SyncScanResult(bool ok, string text, List<ScanBlock> set0, List<ScanBlock> set1)
            {
                SetSuccess(ok);
                SetMessage(text);
                Set0Results = set0;
                Set1Results = set1;
            }

            /// <summary>
            /// Writes a heading, then for each set 0 block its start addresses followed by the text
            /// from the block's A(). The addresses repeat the formula used in ScanSet, so block 2
            /// shows 28 for both.
            /// </summary>
            public string BuildReport(int set_num = 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(8192);

                sb.AppendLine("# Sync Scan, ref_num 0");

                for (int i = 0; i < Set0Results.Count; ++i)
                {
                    int sadr_cd = 14 * i;
                    int sadr_cs = 14 * i;

                    sb.AppendLine(string.Format("Start_Adr_CD, {0}, Start_Adr_CS, {1}", sadr_cd, sadr_cs));
                    sb.AppendLine(Set0Results[i].A());
                }
                
                return sb.ToString();
            }

            public string GetMessageText()
            {
                return Message();
            }
        }

        private ScanDevice m_pen;
        private Action<string> m_action;
        private FrontendEnums.PenScanSet m_penScanSet;

        List<ScanBlock> m_coordiantesNorth = new List<ScanBlock>();
        List<ScanBlock> m_coordinatesSouth = new List<ScanBlock>();

        public PenSyncScanWorker(ScanDevice pen, FrontendEnums.PenScanSet penScanSet, Action<string> action)
        {
            m_pen = pen;
            m_penScanSet = penScanSet;
            m_action = action;
        }

        private void Log(string msg)
        {
            m_action?.Invoke(msg);
        }

        public override void DoWork(BackgroundWorker n, DoWorkEventArgs p)
        {
            // Cleared on every run so a reused worker does not add to lists from an earlier run.
            // The result object refers to these same lists.
            m_coordiantesNorth.Clear();
            m_coordinatesSouth.Clear();

            try
            {
                ((DeviceLink)m_pen).A(((DeviceLink)m_pen).at().f(), 100, 5);
                Log("Set device to measurement mode." + Environment.NewLine);
            }
            catch
            {
                // If the mode switch fails, the job returns a failed result and no switch back to
                // sensing mode, because the finally belongs to the next try only.
                Log("Set device to measurement mode Failed." + Environment.NewLine);
                p.Result = new SyncScanResult(false, "Set device to measurement mode Failed.", m_coordiantesNorth, m_coordinatesSouth);
                return;
            }

            // The finally of this try switches the device back to sensing mode after either a
            // completed scan or a thrown one.
            try
            {
                bool result = false;
                bool set0Ok = true;

                if (m_penScanSet.Set0 || m_penScanSet.All)
                {
                    set0Ok = ScanSet(0);
                    result = set0Ok;
                }

                if (m_penScanSet.Set1 || m_penScanSet.All)
                {
                    result = ScanSet(1) && set0Ok;
                }

                if (result)
                {
                    p.Result = new SyncScanResult(true, "", m_coordiantesNorth, m_coordinatesSouth);
                }
                else
                {
                    p.Result = new SyncScanResult(false, "Scan Result is Null", m_coordiantesNorth, m_coordinatesSouth);
                }
            }
            catch (Exception e)
            {
                // Only the original message is kept; the new exception takes the place of its type
                // and stack trace.
                throw new Exception("Pen Sync Scan Failed : " + e.Message);
            }
            finally
            {
                ((DeviceLink)m_pen).A(((DeviceLink)m_pen).at().a(), 100, 5);
                Log("Set device to Sensing mode." + Environment.NewLine);
            }
        }

        /// <summary>
        /// Scans six blocks whose CD and CS start addresses are both 14 times the block index (0,
        /// 14, 28, 42, 56, 70), each with first argument 64 and the given set number. On a null
        /// block it logs and returns false at once, keeping any blocks already added. Any set
        /// number other than 0 or 1 is scanned but nothing is stored.
        /// </summary>
        private bool ScanSet(int iRuleNum)
        {
            Log(string.Format("ref_set_num = {0}.", iRuleNum) + Environment.NewLine);
            {
                for (int iTh = 0; iTh < 6; ++iTh)
                {
                    int startAdrCD = 14 * iTh;
                    int startAdrCS = 14 * iTh;
                    ScanBlock scanResult = m_pen.A(64, startAdrCD, startAdrCS, iRuleNum);

                    if (scanResult == null)
                    {
                        Log("Scan Result is Null!" + Environment.NewLine);
                        return false;
                    }

                    // Only the first block of each set is passed true.
                    if (iTh == 0)
                    {
                        scanResult.A(true);
                    }
                    else
                    {
                        scanResult.A(false);
                    }

                    Log(string.Format("Start_Adr_CD = {0}, Start_Adr_CS = {1}", startAdrCD, startAdrCS) + Environment.NewLine);
                    Log(scanResult.ToString());

                    if (iRuleNum == 0)
                    {
                        m_coordiantesNorth.Add(scanResult);
                    }
                    else if (iRuleNum == 1)
                    {
                        m_coordinatesSouth.Add(scanResult);
                    }
                }
            }

            return true;
        }
    }
}
