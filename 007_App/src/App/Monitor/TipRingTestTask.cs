/*
 * Tests one tip/ring scan against two reference data sets on a background worker. The scan is
 * wrapped in TipRingData and compared by subtraction with diff and with deviceUp, and each
 * difference adds entries to a shared HashSet through A; the test passes only when no entries were
 * added. The result carries a PASS or FAIL message containing j.A(diff, deviceUp), with the scan's
 * i() text as Data. A null scan or an exception gives a failing result, and exceptions are
 * rethrown.
 */
using DeltaTest.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace App.Monitor
{
    class TipRingTestTask : global::C.BackgroundJob
    {
        global::App.ParameterLinks.PenDevice pen;

        TipRingData deviceUp;
        TipRingData diff;

        public TipRingTestTask(global::App.ParameterLinks.PenDevice pen, TipRingData deviceUp, TipRingData diff)
        {
            this.pen = pen;
            this.deviceUp = deviceUp;
            this.diff = diff;
        }

        public override void DoWork(BackgroundWorker bw, DoWorkEventArgs e)
        {
            global::App.Merging.DeviceLink link = pen;
            try
            {
                link.A(link.at().f(), 100, 5);

                global::DeviceAccess.PenScanData result = pen.d(64);
                if (result == null)
                { e.Result = new TipRingTestResult(false, ">> TipRing Test, FAIL: Scan Result is Null!", null); }
                else
                {
                    TipRingData j = new TipRingData(result);

                    // Operand order differs between the two comparisons: the scan minus diff, but
                    // deviceUp minus the scan.
                    TipRingData df_rst = j - diff;
                    TipRingData md_rst = deviceUp - j;

                    // Both results write into one set, so an entry reported by both counts once,
                    // and any entry from either comparison makes the test fail.
                    HashSet<string> newHashSet = new HashSet<string>();
                    df_rst.A(newHashSet);
                    md_rst.A(newHashSet);

                    bool pass = newHashSet.Count == 0;

                    if (pass)
                    {
                        // PASS and FAIL results both keep the scan text as Data, so a failed test
                        // still returns its data.
                        e.Result = new TipRingTestResult(pass, ">> TipRing Test(" + j.A(diff, deviceUp) + "), PASS", result.i());
                    }
                    else
                    {
                        e.Result = new TipRingTestResult(pass, ">> TipRing Test(" + j.A(diff, deviceUp) + "), FAIL", result.i());
                    }
                }
            }
            catch (Exception ex)
            {
                e.Result = new TipRingTestResult(false, ">> TipRing Test, FAIL: " + ex.Message, null);
                // The failure result is stored before the throw; only the original exception's
                // message is carried.
                throw new Exception("Pen TipRing Test Failed : " + ex.Message);
            }
        }

        public class TipRingTestResult : global::C.BackgroundJob.JobResult
        {
            bool b_result;
            string s_description;
            string s_content;

            public bool Succeeded { get { return b_result; } private set { b_result = value; } }
            public string Message { get { return s_description; } private set { s_description = value; } }
            public string Data { get { return s_content; } private set { s_content = value; } }

            public TipRingTestResult(bool r, string des, string cont)
            {
                Succeeded = r;
                Message = des;
                Data = cont;
            }

            public string BuildReport(int options = 0)
            {
                StringBuilder sb = new StringBuilder(8192);
                sb.AppendLine("# TipRing Test");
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
