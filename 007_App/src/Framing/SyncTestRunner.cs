/*
 * Runs the synchronous scan check. Ten scans are taken, each with its CD and CS start addresses
 * stepped by 14. The arrays pulled from each frame are grouped into sixteen lists, and each list
 * is compared with a matching min/max row list from the PenSyncThresholdTest parameter.
 * isItemsInThold does every comparison and writes out-of-range cells into one shared
 * StringBuilder. The AND of all sixteen checks becomes the pass flag. SyncTestResult holds the
 * frames, the failure text as key data, and the parameter's SourcePath as checksum. The sixteen
 * lists are fields that are emptied at the start of each fill and then added to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.ParameterLinks;
using C;
using App.Merging;
using Diagnostics;
using ConfigFiles;
using Firmware2;

namespace Framing
{
    /// <summary>
    /// Sync Scan
    /// </summary>
    class SyncTestRunner : IMapView
    {
        /// <summary>
        /// Source of all sixteen min/max row pairs. It is also what the result reads its checksum
        /// text from.
        /// </summary>
        PenSyncThresholdTest param;

        /// <summary>
        /// The lists come in CD/CS pairs, one array per scan in scan order, so element i lines up
        /// with min/max row i. Lists 1 to 4 are filled from the first eight frames and lists 5 to 8
        /// from all ten.
        /// </summary>
        List<ushort[]> CDThold1 = new List<ushort[]>();
        List<ushort[]> CSThold1 = new List<ushort[]>();
        List<ushort[]> CDThold2 = new List<ushort[]>();
        List<ushort[]> CSThold2 = new List<ushort[]>();
        List<ushort[]> CDThold3 = new List<ushort[]>();
        List<ushort[]> CSThold3 = new List<ushort[]>();
        List<ushort[]> CDThold4 = new List<ushort[]>();
        List<ushort[]> CSThold4 = new List<ushort[]>();
        List<ushort[]> CDThold5 = new List<ushort[]>();
        List<ushort[]> CSThold5 = new List<ushort[]>();
        List<ushort[]> CDThold6 = new List<ushort[]>();
        List<ushort[]> CSThold6 = new List<ushort[]>();
        List<ushort[]> CDThold7 = new List<ushort[]>();
        List<ushort[]> CSThold7 = new List<ushort[]>();
        List<ushort[]> CDThold8 = new List<ushort[]>();
        List<ushort[]> CSThold8 = new List<ushort[]>();

        public SyncTestRunner(PenSyncThresholdTest _param) : base("Sync Test")
        {
            this.param = _param;
        }

        /// <summary>
        /// If _container is not a PenDevice, the as-cast gives null and the first scan call throws
        /// NullReferenceException.
        /// </summary>
        public override TestOutcome A(DeviceLink _container, IControlHost _tp)
        {
            PenDevice container = _container as PenDevice;

            List<ScanFrame> scaned_data = new List<ScanFrame>();

            int cd_start_adr = 0, cs_start_adr = 0;

            // Start addresses are loop*14, so scan 3 uses 42 and scan 9 uses 126. A null frame at
            // any step ends the test at once with a failed result that carries no scan data.
            for (int loop = 0; loop < 10; loop++)
            {
                cd_start_adr = loop * 14;
                cs_start_adr = loop * 14;
                ScanFrame result = container.A(64, cd_start_adr, cs_start_adr, 0);
                if (result == null)
                    return new SyncTestResult(container, this, false, null, "Scan result is Null");
                // Only the first frame is given true; every later frame is given false.
                if (loop == 0)
                    result.A(true);
                else
                    result.A(false);
                
                scaned_data.Add(result);
            }

            // Only frames 0 to 7 feed lists 1 to 4, so those lists hold 8 arrays each. Frames 8
            // and 9 reach only lists 5 to 8, which hold 10.
            CDThold1.Clear(); CSThold1.Clear(); CDThold2.Clear(); CSThold2.Clear();
            CDThold3.Clear(); CSThold3.Clear(); CDThold4.Clear(); CSThold4.Clear();
            CDThold5.Clear(); CSThold5.Clear(); CDThold6.Clear(); CSThold6.Clear();
            CDThold7.Clear(); CSThold7.Clear(); CDThold8.Clear(); CSThold8.Clear();
            for (int loop = 0; loop < 8; loop++)
            {
                CDThold1.Add(scaned_data[loop].a(false));
                CSThold1.Add(scaned_data[loop].b(false));
                CDThold2.Add(scaned_data[loop].c(false));
                CSThold2.Add(scaned_data[loop].d(false));
                CDThold3.Add(scaned_data[loop].dsv(false));
                CSThold3.Add(scaned_data[loop].f(false));
                CDThold4.Add(scaned_data[loop].g(false));
                CSThold4.Add(scaned_data[loop].h(false));
            }
            for (int loop = 0; loop < 10; loop++)
            {
                CDThold5.Add(scaned_data[loop].B(false));
                CSThold5.Add(scaned_data[loop].C(false));
                CDThold6.Add(scaned_data[loop].D(false));
                CSThold6.Add(scaned_data[loop].E(false));
                CDThold7.Add(scaned_data[loop].F(false));
                CSThold7.Add(scaned_data[loop].G(false));
                CDThold8.Add(scaned_data[loop].H(false));
                CSThold8.Add(scaned_data[loop].I(false));
            }

            // Only the BC/T/CD row count is compared with its data list (8 arrays). isItemsInThold
            // walks every group by the length of its min list, so any other group whose data list
            // is shorter throws instead of failing.
            if (param.BcTxCdMinRows().Count != CDThold1.Count)
                return new SyncTestResult(container, this, false, scaned_data, "Scan result and Thold size mismatch.");

            // A single builder gathers the failure text of all sixteen groups in the order the
            // checks are called.
            StringBuilder strbld = new StringBuilder();
            // Each check is stored before the results are combined, so all sixteen always run and
            // the detail names every failing group, not just the first one.
            bool _cdt1 = isItemsInThold(param.BcTxCdMinRows(), param.BcTxCdMaxRows(), CDThold1, "BC/T/CD", strbld);
            bool _cdt2 = isItemsInThold(param.BcRxCdMinRows(), param.BcRxCdMaxRows(), CSThold1, "BC/R/CD", strbld);
            bool _cdt3 = isItemsInThold(param.PtTxCdMinRows(), param.PtTxCdMaxRows(), CDThold2, "PT/T/CD", strbld);
            bool _cdt4 = isItemsInThold(param.PtRxCdMinRows(), param.PtRxCdMaxRows(), CSThold2, "PT/R/CD", strbld);
            bool _cdt5 = isItemsInThold(param.PrTxCdMinRows(), param.PrTxCdMaxRows(), CDThold3, "PR/T/CD", strbld);
            bool _cdt6 = isItemsInThold(param.PrRxCdMinRows(), param.PrRxCdMaxRows(), CSThold3, "PR/R/CD", strbld);
            bool _cdt7 = isItemsInThold(param.HfbcTxCdMinRows(), param.HfbcTxCdMaxRows(), CDThold4, "HFBC/T/CD", strbld);
            bool _cdt8 = isItemsInThold(param.HfbcRxCdMinRows(), param.HfbcRxCdMaxRows(), CSThold4, "HFBC/R/CD", strbld);
            
            // This second block pairs the CS-suffixed limits with lists 5 to 8, which were built
            // from all ten frames.
            bool _cst1 = isItemsInThold(param.BcTxCsMinRows(), param.BcTxCsMaxRows(), CDThold5, "BC/T/CS", strbld);
            bool _cst2 = isItemsInThold(param.BcRxCsMinRows(), param.BcRxCsMaxRows(), CSThold5, "BC/R/CS", strbld);
            bool _cst3 = isItemsInThold(param.PtTxCsMinRows(), param.PtTxCsMaxRows(), CDThold6, "PT/T/CS", strbld);
            bool _cst4 = isItemsInThold(param.PtRxCsMinRows(), param.PtRxCsMaxRows(), CSThold6, "PT/R/CS", strbld);
            bool _cst5 = isItemsInThold(param.PrTxCsMinRows(), param.PrTxCsMaxRows(), CDThold7, "PR/T/CS", strbld);
            bool _cst6 = isItemsInThold(param.PrRxCsMinRows(), param.PrRxCsMaxRows(), CSThold7, "PR/R/CS", strbld);
            bool _cst7 = isItemsInThold(param.HfbcTxCsMinRows(), param.HfbcTxCsMaxRows(), CDThold8, "HFBC/T/CS", strbld);
            bool _cst8 = isItemsInThold(param.HfbcRxCsMinRows(), param.HfbcRxCsMaxRows(), CSThold8, "HFBC/R/CS", strbld);
            
            bool _result = _cdt1 && _cdt2 && _cdt3 && _cdt4 && _cdt5 && _cdt6 && _cdt7 && _cdt8 &&
                          _cst1 && _cst2 && _cst3 && _cst4 && _cst5 && _cst6 && _cst7 && _cst8;

            // Each failing entry ends with ", ". Trim drops the trailing space and TrimEnd drops
            // the last comma, so "BC/T/CD:[0:0][3]812, " becomes "BC/T/CD:[0:0][3]812". When every
            // group passes, the text is empty.
            return new SyncTestResult(container, this, _result, scaned_data, strbld.ToString().Trim().TrimEnd(','));
        }

        /// <summary>
        /// For each row i and each cell n up to MPLow[i].Length, the value must satisfy lower &lt;=
        /// value &lt;= upper. Both loops are driven by MPLow, so MPHigh and ScaninData must be at
        /// least as long in both dimensions. sb is touched only when something fails.
        /// </summary>
        bool isItemsInThold(List<ushort[]> MPLow, List<ushort[]> MPHigh, List<ushort[]> ScaninData, string ItemName, StringBuilder sb = null)
        {
            bool result = true;

            // Initial pass value.
            ushort[] __lower;
            ushort[] __upper;
            ushort[] __data;

            //Get thold data from parameter file.
            for (int i = 0; i < MPLow.Count; i++)
            {
                __lower = MPLow[i];
                __upper = MPHigh[i];

                __data = ScaninData[i];

                //Compare with thold
                for (int n = 0; n < MPLow[i].Length; n++)
                {
                    // Both bounds are inclusive. With lower 100 and upper 900, the values 100 and
                    // 900 pass while 99 and 901 fail. There is no break, so the scan goes on after
                    // the first failure.
                    if (__data[n] < __lower[n] || __data[n] > __upper[n])
                        result = false;
                }
            }

            // The comparison is run again only to write the detail, so a passing group adds
            // nothing to the builder.
            if (!result)
            {
                sb.AppendFormat("{0}:", ItemName);

                //Get thold data from parameter file.
                for (int i = 0; i < MPLow.Count; i++)
                {
                    __lower = MPLow[i];
                    __upper = MPHigh[i];

                    __data = ScaninData[i];

                    //Compare with thold
                    for (int n = 0; n < MPLow[i].Length; n++)
                    {
                        // Each entry is written as "[i*14:i*14][n]value, " with the first index
                        // printed twice. For example, row 2, cell 5, value 1200 gives
                        // "[28:28][5]1200, ".
                        if (__data[n] < __lower[n] || __data[n] > __upper[n])
                            sb.AppendFormat("[{0}:{0}][{1}]{2}, ", i * 14, n, __data[n]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// data class to keep test data
        /// </summary>
        public class SyncTestResult : TestOutcome
        {
            PenSyncThresholdTest paramu;

            /// <summary>
            /// check sum
            /// </summary>
            string checksum;

            /// <summary>
            /// scanned data
            /// </summary>
            List<ScanFrame> dt = new List<ScanFrame>();

            /// <summary>
            /// The runner's failure detail, returned by C() as key data. It is empty on a full pass
            /// and holds the null-scan message in that case.
            /// </summary>
            string s = "";

            /// <summary>
            /// data checksum
            /// </summary>
            public string GetChecksum() { return checksum; }

            private void SetChecksum(string value) { checksum = value; }

            /// <summary>
            /// The checksum shown in the report is whatever param.SourcePath() returns at the time
            /// the result is built.
            /// </summary>
            public SyncTestResult(PenDevice _container, SyncTestRunner _runner, bool _result, List<ScanFrame> _dt, string _s)
                : base(_runner.A(), _container, _result, TestKinds.Image, false, "")
            {
                paramu = new PenSyncThresholdTest(_runner.param);
                dt = _dt;
                s = _s;
                this.SetChecksum(_runner.param.SourcePath());
            }

            /// <summary>
            /// full data
            /// </summary>
            /// <returns></returns>
            public override string A(int _lv)
            {
                // The output is a header, then pass or fail with the checksum, then one
                // start-address line and one frame dump per scan.
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("# " + ((ReportEntry.TestResult)this).c());
                sb.AppendLine(base.c() ? "Pass(Checksum:" + this.GetChecksum() + ")" : "Fail(Checksum:" + this.GetChecksum() + ")");

                // dt is null only for the null-frame failure, so that report stops after the
                // pass/fail line.
                if (dt == null)
                    return sb.ToString();

                sb.AppendLine("# Sync Scan, ref_num 0");
                int cdStartAdr, csStartAdr;

                for (int i = 0; i < dt.Count; i++)
                {
                    // Recomputes i*14 the same way the scan loop did, so the label printed for
                    // dt[i] matches the address that frame was taken at; for example, i = 5 gives
                    // 70.
                    cdStartAdr = i * 14;
                    csStartAdr = i * 14;
                    sb.AppendLine(string.Format("Start_Adr_CD, {0}, Start_Adr_CS, {1}", cdStartAdr, csStartAdr));
                    sb.AppendLine(dt[i].A());
                }

                return sb.ToString();
            }

            /// <summary>
            /// key data
            /// </summary>
            /// <returns></returns>
            public override string C()
            {
                // Key data is the failure text followed by CRLF.
                return s + "\r\n";
            }
        }
    }
}
