/*
 * Runs the sync scan step. It switches the device through two mode commands, then reads six scan
 * blocks whose start addresses step by 14. The CD and CS channel arrays pulled from those blocks
 * are compared against matching min and max maps from the threshold loader. CheckThresholds checks
 * each of the sixteen channel groups and appends any out-of-range entries to one shared
 * StringBuilder. A failure before the checks returns a SyncResult with passed false and a message.
 * A completed scan returns the full block list, so the report can print every scan.
 */
using App.Merging;
using App.ParameterLinks;
using B;
using C;
using ConfigFiles;
using System;
using System.Collections.Generic;
using System.Text;

namespace PenSync
{
    /// <summary>
    /// Holds the threshold loader and sixteen per-group lists. Each list gets one UInt16 array per
    /// scan block: CD groups take theirs from the first four blocks, CS groups from all six.
    /// </summary>
    class MapView : IMapView
    {
        /// <summary>
        /// Source of every min and max map. SyncResult copies it and reads its file hash for the
        /// checksum line.
        /// </summary>
        private ThresholdMapLoader info;
        /// <summary>
        /// CD lists are filled in block order 0 to 3, so entry j lines up with map j when
        /// CheckThresholds walks them side by side.
        /// </summary>
        List<UInt16[]> bcTxCd = new List<UInt16[]>();
        List<UInt16[]> bcRxCd = new List<UInt16[]>();
        List<UInt16[]> ptTxCd = new List<UInt16[]>();
        List<UInt16[]> ptRxCd = new List<UInt16[]>();
        List<UInt16[]> prTxCd = new List<UInt16[]>();
        List<UInt16[]> prRxCd = new List<UInt16[]>();
        List<UInt16[]> hfbcTxCd = new List<UInt16[]>();
        List<UInt16[]> hfbcRxCd = new List<UInt16[]>();
        /// <summary>
        /// CS lists are filled in block order 0 to 5, one array per block.
        /// </summary>
        List<UInt16[]> bcTxCs = new List<UInt16[]>();
        List<UInt16[]> bcRxCs = new List<UInt16[]>();
        List<UInt16[]> ptTxCs = new List<UInt16[]>();
        List<UInt16[]> ptRxCs = new List<UInt16[]>();
        List<UInt16[]> prTxCs = new List<UInt16[]>();
        List<UInt16[]> prRxCs = new List<UInt16[]>();
        List<UInt16[]> hfbcTxCs = new List<UInt16[]>();
        List<UInt16[]> hfbcRxCs = new List<UInt16[]>();
        public MapView(ThresholdMapLoader info)
            : base("Sync Test")
        {
            this.info = info;
        }

        /// <summary>
        /// Order matters: the sensing-mode command must succeed before the measurement-mode
        /// command, and both before any scan. An exception from either call is caught and becomes a
        /// failed result with no blocks, so its report shows only the header and checksum.
        /// </summary>
        public override TestOutcome A(DeviceLink mpService, IControlHost h)
        {
            ScanDevice cs = mpService as ScanDevice;
            try
            {
                if (!cs.A(mpService.at().a(), 100, 5))
                {
                    return new SyncResult(cs, this, false, null, "Set device to Sensing mode fail");
                }
            }
            catch
            {
                return new SyncResult(cs, this, false, null, "Set device to Sensing mode fail");
            }

            try
            {
                if (!cs.A(mpService.at().f(), 100, 5))
                {
                    return new SyncResult(cs, this, false, null, "Set device to Measurement mode fail");
                }
            }
            catch
            {
                return new SyncResult(cs, this, false, null, "Set device to Measurement mode fail");
            }

            ScanBlock bq;

            List<ScanBlock> list = new List<ScanBlock>();
            // Six scans use 14 * mode as both CD and CS start address, giving 0, 14, 28, 42, 56
            // and 70. A null block stops the whole step before any threshold check.
            for (int mode = 0; mode < 6; mode++)
            {
                UInt16 start_adr_cd = (UInt16)(14 * mode);
                UInt16 start_adr_cs = (UInt16)(14 * mode);
                bq = cs.A((byte)(0x40), start_adr_cd, start_adr_cs, 0);
                if (bq == null)
                {
                    return new SyncResult(cs, this, false, null, "Scan result is Null");
                }
                else
                {
                    // Only the first block is passed true; every later block is passed false.
                    if (mode == 0)
                    {
                        bq.A(true);
                    }
                    else
                    {
                        bq.A(false);
                    }


                    list.Add(bq);
                }
            }

            // Only blocks 0 to 3 feed the CD groups. The six-scan loop always leaves at least four
            // blocks in the list.
            bcTxCd.Clear(); bcRxCd.Clear(); ptTxCd.Clear(); ptRxCd.Clear();
            prTxCd.Clear(); prRxCd.Clear(); hfbcTxCd.Clear(); hfbcRxCd.Clear();
            bcTxCs.Clear(); bcRxCs.Clear(); ptTxCs.Clear(); ptRxCs.Clear();
            prTxCs.Clear(); prRxCs.Clear(); hfbcTxCs.Clear(); hfbcRxCs.Clear();
            for (int i = 0; i < 4; i++)
            {
                bcTxCd.Add(list[i].a(false));
                bcRxCd.Add(list[i].b(false));
                ptTxCd.Add(list[i].c(false));
                ptRxCd.Add(list[i].d(false));
                prTxCd.Add(list[i].e(false));
                prRxCd.Add(list[i].f(false));
                hfbcTxCd.Add(list[i].g(false));
                hfbcRxCd.Add(list[i].h(false));
            }


            // All six blocks feed the CS groups, so CS lists end up longer than CD lists.
            for (int i = 0; i < 6; i++)
            {
                bcTxCs.Add(list[i].B(false));
                bcRxCs.Add(list[i].C(false));
                ptTxCs.Add(list[i].D(false));
                ptRxCs.Add(list[i].E(false));
                prTxCs.Add(list[i].F(false));
                prRxCs.Add(list[i].G(false));
                hfbcTxCs.Add(list[i].H(false));
                hfbcRxCs.Add(list[i].I(false));
            }

            //為了檢查Thold總數與回復Frame中的總數有無符合
            if (info.BcTxCdMin().Count != bcTxCd.Count)
            {
                // Only the BC/T/CD map count is compared with the number of collected arrays. A
                // mismatch fails here, before CheckThresholds indexes values by map position.
                return new SyncResult(cs, this, false, list, "Scan result and Thold size mismatch.");
            }

            // Shared by all sixteen checks. Each failing group appends its label and then its
            // entries, each ending in ", ".
            StringBuilder b = new StringBuilder();

            bool result_1 = CheckThresholds(info.BcTxCdMin(), info.BcTxCdMax(), bcTxCd, "BC/T/CD", b);
            bool result_2 = CheckThresholds(info.BcRxCdMin(), info.BcRxCdMax(), bcRxCd, "BC/R/CD", b);
            bool result_3 = CheckThresholds(info.PtTxCdMin(), info.PtTxCdMax(), ptTxCd, "PT/T/CD", b);
            bool result_4 = CheckThresholds(info.PtRxCdMin(), info.PtRxCdMax(), ptRxCd, "PT/R/CD", b);
            bool result_5 = CheckThresholds(info.PrTxCdMin(), info.PrTxCdMax(), prTxCd, "PR/T/CD", b);
            bool result_6 = CheckThresholds(info.PrRxCdMin(), info.PrRxCdMax(), prRxCd, "PR/R/CD", b);
            bool result_7 = CheckThresholds(info.HfbcTxCdMin(), info.HfbcTxCdMax(), hfbcTxCd, "HFBC/T/CD", b);
            bool result_8 = CheckThresholds(info.HfbcRxCdMin(), info.HfbcRxCdMax(), hfbcRxCd, "HFBC/R/CD", b);
            bool result_9 = CheckThresholds(info.BcTxCsMin(), info.BcTxCsMax(), bcTxCs, "BC/T/CS", b);
            bool result_10 = CheckThresholds(info.BcRxCsMin(), info.BcRxCsMax(), bcRxCs, "BC/R/CS", b);
            bool result_11 = CheckThresholds(info.PtTxCsMin(), info.PtTxCsMax(), ptTxCs, "PT/T/CS", b);
            bool result_12 = CheckThresholds(info.PtRxCsMin(), info.PtRxCsMax(), ptRxCs, "PT/R/CS", b);
            bool result_13 = CheckThresholds(info.PrTxCsMin(), info.PrTxCsMax(), prTxCs, "PR/T/CS", b);
            bool result_14 = CheckThresholds(info.PrRxCsMin(), info.PrRxCsMax(), prRxCs, "PR/R/CS", b);
            bool result_15 = CheckThresholds(info.HfbcTxCsMin(), info.HfbcTxCsMax(), hfbcTxCs, "HFBC/T/CS", b);
            bool result_16 = CheckThresholds(info.HfbcRxCsMin(), info.HfbcRxCsMax(), hfbcRxCs, "HFBC/R/CS", b);
            // Every group is checked even after an earlier one fails, so the message lists all
            // failing groups, not just the first.
            bool result = result_1 && result_2 && result_3 && result_4 && result_5 && result_6 && result_7 && result_8 && result_9 && result_10 && result_11 && result_12 && result_13 && result_14 && result_15 && result_16;

            // Trim drops the final space and TrimEnd then drops the last comma. A run where every
            // group passes gives an empty message.
            return new SyncResult(cs, this, result, list, b.ToString().Trim().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// Makes two passes over the same data. The first only decides pass or fail; the second
        /// runs only on failure and writes each out-of-range value. The number of maps and each map
        /// array's length drive both loops, so values needs at least that many arrays, each at
        /// least as long. Bounds are inclusive: a value equal to its min or max passes.
        /// </summary>
        private bool CheckThresholds(List<UInt16[]> minThresholds, List<UInt16[]> maxThresholds, List<UInt16[]> values, string type, StringBuilder objCDSyncResultStringBuilder = null)
        {
            UInt16[] lowerBounds;
            UInt16[] upperBounds;
            UInt16[] checkValues;
            Boolean result = true;
            for (int j = 0; j < minThresholds.Count; j++)
            {
                lowerBounds = minThresholds[j];
                upperBounds = maxThresholds[j];
                checkValues = values[j];
                //依照每個Threshold的長度進行檢查
                for (int i = 0; i < minThresholds[j].Length; i++)
                {
                    if (checkValues[i] < lowerBounds[i] || checkValues[i] > upperBounds[i])
                    {
                        result = false;
                    }
                }
            }
            if (result == false)
            {
                objCDSyncResultStringBuilder.AppendFormat("{0}:", type);
                for (int j = 0; j < minThresholds.Count; j++)
                {
                    lowerBounds = minThresholds[j];
                    upperBounds = maxThresholds[j];
                    checkValues = values[j];
                    for (int i = 0; i < minThresholds[j].Length; i++)
                    {
                        if (checkValues[i] < lowerBounds[i] || checkValues[i] > upperBounds[i])
                        {
                            // Each entry repeats j * 14 twice, then the index and the value. For
                            // example, value 900 at map 2, index 5 becomes "[28:28][5]900, ".
                            objCDSyncResultStringBuilder.AppendFormat("[{0}:{0}][{1}]{2}, ", j * 14, i, checkValues[i]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Snapshot of one run: a copy of the threshold loader, the checksum taken from its file
        /// hash, the scan blocks (null when the step stopped early) and the message.
        /// </summary>
        public class SyncResult : TestOutcome
        {
            private ThresholdMapLoader info;
            private string checksum;
            private List<ScanBlock> blocks;
            private string message;
            public string GetChecksum()
            {
                return this.checksum;
            }

            private void SetChecksum(string value)
            {
                this.checksum = value;
            }

            public SyncResult(ScanDevice mpCore, MapView test, bool passed, List<ScanBlock> blocks, string message)
                : base(test.A(), mpCore, passed, TestKinds.Image, false, "")
            {
                this.info = new ThresholdMapLoader(test.info);
                this.blocks = blocks;
                this.message = message;
                SetChecksum(test.info.FileHash());
            }

            /// <summary>
            /// level is not read. The report is a title line, then Pass or Fail with the checksum.
            /// Then, for each block, comes a line with its start addresses (14 * index) followed by
            /// the block's own text.
            /// </summary>
            public override string A(int level)
            {
                StringBuilder report = new StringBuilder();
                report.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                report.AppendLine(base.c() ? "Pass(Checksum:" + GetChecksum() + ")" : "Fail(Checksum:" + GetChecksum() + ")");

                if (blocks == null)
                {
                    return report.ToString();
                }

                report.AppendLine("# Sync Scan, ref_num 0");
                int start_adr_cd;
                int start_adr_cs;
                for (int i = 0; i < blocks.Count; i++)
                {
                    start_adr_cd = 14 * i;
                    start_adr_cs = 14 * i;
                    report.AppendLine(String.Format("Start_Adr_CD, {0}, Start_Adr_CS, {1}", start_adr_cd, start_adr_cs));
                    report.AppendLine(blocks[i].A());
                }
                return report.ToString();
            }

            /// <summary>
            /// Gives the failure or diagnostic message with a CRLF appended.
            /// </summary>
            public override string C()
            {
                return this.message + "\r\n";
            }
        }
    }
}
