/*
 * Runs a sync scan check. The device is switched to Sensing mode and then Measurement mode. Six
 * scans are then logged at start addresses 0, 14, 28, 42, 56 and 70, and sixteen channel groups
 * are taken from them. Check_Thold compares each group, value by value, against min and max tables
 * from the threshold loader, and adds a text entry for each value out of range. The group lists
 * are instance fields, so Execute clears and refills them on every run. SyncResult carries the
 * verdict, the raw scans and the failure text, and renders them as a report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Sync;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Control;
using ElectrodeChecks;

namespace Adapters {
    class SyncTest : WorkerJob {
        /// <summary>
        /// Supplies the min and max tables for each group, and the name that the report shows as
        /// the checksum.
        /// </summary>
        ThresholdMapLoader st;

        /// <summary>
        /// Per-group values, one array per scan, filled during Execute and read by the Check_Thold
        /// calls that follow.
        /// </summary>
        List<ushort[]> TxBC_CD = new List<ushort[]>(); List<ushort[]> RxBC_CD = new List<ushort[]>();
        List<ushort[]> TxPT_CD = new List<ushort[]>(); List<ushort[]> RxPT_CD = new List<ushort[]>();
        List<ushort[]> TxPR_CD = new List<ushort[]>(); List<ushort[]> RxPR_CD = new List<ushort[]>();
        List<ushort[]> TxHFBC_CD = new List<ushort[]>(); List<ushort[]> RxHFBC_CD = new List<ushort[]>();
        List<ushort[]> TxBC_CS = new List<ushort[]>(); List<ushort[]> RxBC_CS = new List<ushort[]>();
        List<ushort[]> TxPT_CS = new List<ushort[]>(); List<ushort[]> RxPT_CS = new List<ushort[]>();
        List<ushort[]> TxPR_CS = new List<ushort[]>(); List<ushort[]> RxPR_CS = new List<ushort[]>();
        List<ushort[]> TxHFBC_CS = new List<ushort[]>(); List<ushort[]> RxHFBC_CS = new List<ushort[]>();

        public SyncTest(ThresholdMapLoader st)
            : base("Sync Test") {
            this.st = st;
        }

        public override CheckOutcome Execute(DeviceConnection mpdev, IDeviceBridge line) {
            #region initialize
            //-------------------- initialize --------------------
            var cmpt_dev = mpdev as DeviceContext;
            try {
                // The device is put in Sensing mode and then Measurement mode; a refusal or throw from either
                // Write ends the test with a failed result and no scan data.
                if (!cmpt_dev.Write(cmpt_dev.DevInfo.Sensing, 100, 5)) {
                    return new SyncResult(cmpt_dev, this, false, null, "Set device to Sensing mode fail");
                }
            } catch {
                return new SyncResult(cmpt_dev, this, false, null, "Set device to Sensing mode fail");
            }
            try {
                if (!cmpt_dev.Write(cmpt_dev.DevInfo.Measurement, 100, 5)) {
                    return new SyncResult(cmpt_dev, this, false, null, "Set device to Measurement mode fail");
                }
            } catch {
                return new SyncResult(cmpt_dev, this, false, null, "Set device to Measurement mode fail");
            }

            ScanResult sr;
            List<ScanResult> srs = new List<ScanResult>();
            // Scan i starts at address i*14 for both CD and CS, so the sixth scan starts at 70. A
            // null scan ends the test with no scan data kept.
            for (int i = 0; i < 6; ++i) {
                int start_adr_cd = i * 14;
                int start_adr_cs = i * 14;
                sr = cmpt_dev.Log(64, start_adr_cd, start_adr_cs, 0);
                if (sr == null) {
                    return new SyncResult(cmpt_dev, this, false, null, "Scan result is Null");
                }

                // Only the first scan is flagged with PorcFw.
                if (i == 0) { sr.PorcFw = true; }
                else { sr.PorcFw = false; }

                srs.Add(sr);
            }


            // These lists are fields, so they must be emptied first. Without this, a second
            // Execute would append to the previous run's arrays and the size check below would
            // fail.
            TxBC_CD.Clear(); RxBC_CD.Clear(); TxPT_CD.Clear(); RxPT_CD.Clear();
            TxPR_CD.Clear(); RxPR_CD.Clear(); TxHFBC_CD.Clear(); RxHFBC_CD.Clear();
            TxBC_CS.Clear(); RxBC_CS.Clear(); TxPT_CS.Clear(); RxPT_CS.Clear();
            TxPR_CS.Clear(); RxPR_CS.Clear(); TxHFBC_CS.Clear(); RxHFBC_CS.Clear();

            // CD groups take scans 0 to 3 only, which gives four arrays per CD list.
            for (int i = 0; i < 4; ++i) {
                TxBC_CD.Add(srs[i].Get_BcTxCd(false));
                RxBC_CD.Add(srs[i].Get_BcRxCd(false));
                TxPT_CD.Add(srs[i].Get_PtTxCd(false));
                RxPT_CD.Add(srs[i].Get_PtRxCd(false));
                TxPR_CD.Add(srs[i].Get_PrTxCd(false));
                RxPR_CD.Add(srs[i].Get_PrRxCd(false));
                TxHFBC_CD.Add(srs[i].Get_HfbcTxCd(false));
                RxHFBC_CD.Add(srs[i].Get_HfbcRxCd(false));
            }

            // CS groups take all six scans, which gives six arrays per CS list.
            for (int i = 0; i < 6; ++i) {
                TxBC_CS.Add(srs[i].Get_BcTxCs(false));
                RxBC_CS.Add(srs[i].Get_BcRxCs(false));
                TxPT_CS.Add(srs[i].Get_PtTxCs(false));
                RxPT_CS.Add(srs[i].Get_PtRxCs(false));
                TxPR_CS.Add(srs[i].Get_PrTxCs(false));
                RxPR_CS.Add(srs[i].Get_PrRxCs(false));
                TxHFBC_CS.Add(srs[i].Get_HfbcTxCs(false));
                RxHFBC_CS.Add(srs[i].Get_HfbcRxCs(false));
            }
            #endregion  //------------ initialize END------------- */



            // Only the BC/T/CD table's row count is compared with its list (four). Check_Thold
            // indexes the other lists by their own table's row count, so those tables need
            // matching sizes too.
            if (st.BcTxCdMin().Count != TxBC_CD.Count) {
                return new SyncResult(cmpt_dev, this, false, srs, "Scan result and Thold size mismatch.");
            }

            // Collects the failure text from every Check_Thold call below, in call order.
            StringBuilder failList = new StringBuilder();

            bool isOK_TxBC_CD = Check_Thold(st.BcTxCdMin(), st.Settings(), TxBC_CD, "BC/T/CD", failList);
            bool isOK_RxBC_CD = Check_Thold(st.BcRxCdMin(), st.BcRxCdMax(), RxBC_CD, "BC/R/CD", failList);
            bool isOK_TxPT_CD = Check_Thold(st.PtTxCdMin(), st.PtTxCdMax(), TxPT_CD, "PT/T/CD", failList);
            bool isOK_RxPT_CD = Check_Thold(st.PtRxCdMin(), st.PtRxCdMax(), RxPT_CD, "PT/R/CD", failList);

            bool isOK_TxPR_CD = Check_Thold(st.PrTxCdMin(), st.PrTxCdMax(), TxPR_CD, "PR/T/CD", failList);
            bool isOK_RxPR_CD = Check_Thold(st.PrRxCdMin(), st.PrRxCdMax(), RxPR_CD, "PR/R/CD", failList);
            bool isOK_TxHFBC_CD = Check_Thold(st.HfbcTxCdMin(), st.HfbcTxCdMax(), TxHFBC_CD, "HFBC/T/CD", failList);
            bool isOK_RxHFBC_CD = Check_Thold(st.HfbcRxCdMin(), st.HfbcRxCdMax(), RxHFBC_CD, "HFBC/R/CD", failList);

            bool isOK_TxBC_CS = Check_Thold(st.BcTxCsMin(), st.BcTxCsMax(), TxBC_CS, "BC/T/CS", failList);
            bool isOK_RxBC_CS = Check_Thold(st.BcRxCsMin(), st.BcRxCsMax(), RxBC_CS, "BC/R/CS", failList);
            bool isOK_TxPT_CS = Check_Thold(st.PtTxCsMin(), st.PtTxCsMax(), TxPT_CS, "PT/T/CS", failList);
            bool isOK_RxPT_CS = Check_Thold(st.PtRxCsMin(), st.PtRxCsMax(), RxPT_CS, "PT/R/CS", failList);

            bool isOK_TxPR_CS = Check_Thold(st.PrTxCsMin(), st.PrTxCsMax(), TxPR_CS, "PR/T/CS", failList);
            bool isOK_RxPR_CS = Check_Thold(st.PrRxCsMin(), st.PrRxCsMax(), RxPR_CS, "PR/R/CS", failList);
            bool isOK_TxHFBC_CS = Check_Thold(st.HfbcTxCsMin(), st.HfbcTxCsMax(), TxHFBC_CS, "HFBC/T/CS", failList);
            bool isOK_RxHFBC_CS = Check_Thold(st.HfbcRxCsMin(), st.HfbcRxCsMax(), RxHFBC_CS, "HFBC/R/CS", failList);

            // The test passes only when all sixteen groups are in range. Every check has already
            // run by this point, so each failing group has added its text.
            bool isRight = isOK_TxBC_CD & isOK_RxBC_CD & isOK_TxPT_CD & isOK_RxPT_CD
                        & isOK_TxPR_CD & isOK_RxPR_CD & isOK_TxHFBC_CD & isOK_RxHFBC_CD
                        & isOK_TxBC_CS & isOK_RxBC_CS & isOK_TxPT_CS & isOK_RxPT_CS
                        & isOK_TxPR_CS & isOK_RxPR_CS & isOK_TxHFBC_CS & isOK_RxHFBC_CS;

            // Strips the trailing separator. For example, "BC/R/CD:[0:0][3]120, " becomes
            // "BC/R/CD:[0:0][3]120".
            return new SyncResult(cmpt_dev, this, isRight, srs, failList.ToString().Trim().TrimEnd(new char[] { ',' }));

        }

        /// <summary>
        /// Returns true when every value of TEST_Array lies within the A_THOLD and B_THOLD entries
        /// at the same row and index. The row count and row lengths come from A_THOLD. For example,
        /// min {10,10}, max {20,20} and values {15,25} fail at index 1.
        /// </summary>
        private bool Check_Thold(List<ushort[]> A_THOLD, List<ushort[]> B_THOLD, List<ushort[]> TEST_Array, string test_item, StringBuilder failDetail = null) {
            bool isRight = true;

            for (int t = 0; t < A_THOLD.Count(); ++t) {
                ushort[] A_thold = A_THOLD[t];
                ushort[] B_thold = B_THOLD[t];
                ushort[] test_array = TEST_Array[t];

                for (int i = 0; i < A_THOLD[t].Length; ++i) {
                    if (test_array[i] < A_thold[i] || test_array[i] > B_thold[i]) {
                        isRight = false;
                    }
                }
            }

            // A second pass writes the item name once, then one entry for each value out of range.
            // A passing group writes nothing.
            if (!isRight) {
                failDetail.AppendFormat("{0}:", test_item);
                for (int t = 0; t < A_THOLD.Count(); ++t) {
                    ushort[] A_thold = A_THOLD[t];
                    ushort[] B_thold = B_THOLD[t];
                    ushort[] test_array = TEST_Array[t];

                    for (int i = 0; i < A_THOLD[t].Length; ++i) {
                        if (test_array[i] < A_thold[i] || test_array[i] > B_thold[i]) {
                            // Each entry shows the row's start address t*14 in both slots, then
                            // the index and the value. For example, row 1, index 3 and value 300
                            // give "[14:14][3]300, ".
                            failDetail.AppendFormat("[{0}:{0}][{1}]{2}, ", t * 14, i, test_array[i]);
                        }
                    }
                }

            }

            return isRight;
        }

        /// <summary>
        /// Report for one sync run: the verdict, the checksum name, the scans and the failure text.
        /// The scans are null when the run stopped before scanning finished.
        /// </summary>
        public class SyncResult : CheckOutcome {
            private ThresholdMapLoader thresholds;
            private string checksum;
            private List<ScanResult> sr;
            private string fail_list;

            public string GetChecksum() {
                return checksum;
            }

            private void SetChecksum(string value) {
                checksum = value;
            }

            public SyncResult(DeviceContext device, SyncTest test, bool isRight, List<ScanResult> sr, string fail_list)
                : base(test.GetDescription(), device, isRight, TestCategory.INFO, false, "") {
                // The result builds its own ThresholdMapLoader from the test's loader.
                this.thresholds = new ThresholdMapLoader(test.st);
                this.sr = sr;
                this.fail_list = fail_list;

                // The checksum in the report is the name returned by the threshold loader's
                // sourceName.
                SetChecksum(test.st.sourceName());
            }

            public override string Render(int level) {
                StringBuilder summary = new StringBuilder();
                summary.AppendLine("# " + GetDescription());
                summary.AppendLine(IsOk() ? "Pass(Checksum:" + GetChecksum() + ")" : "Fail(Checksum:" + GetChecksum() + ")");
                // Runs that stopped early carry no scans, so the report ends after the verdict
                // line.
                if (sr==null)
                    return summary.ToString();


                summary.AppendLine("# Sync Scan, ref_num 0");
                
                // Addresses are recomputed as i*14, matching the start addresses used in Execute's
                // scan loop.
                for (int i = 0; i < sr.Count; ++i) {
                    int start_adr_cd = i * 14;
                    int start_adr_cs = i * 14;
                    summary.AppendLine(string.Format("Start_Adr_CD, {0}, Start_Adr_CS, {1}",start_adr_cd,start_adr_cs));
                    summary.AppendLine(sr[i].Set_summary());
                }

                return summary.ToString();
            }

            /// <summary>
            /// Holds only the failure text, which is either the Check_Thold entries or a
            /// mode-switch or scan error message.
            /// </summary>
            public override string Summary() {
                return fail_list + "\r\n";
            }

        }
    }
}
