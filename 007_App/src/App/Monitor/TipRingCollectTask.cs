/*
 * Collects one tip/ring scan on a background worker: the link is switched with link.at().f(),
 * pen.d(64) is read, and the scan's i() text is returned as Data in a TipRingCollectResult. A null
 * scan gives a failing result whose Data is a fixed note instead of scan text. An exception gives
 * a failing result with null Data and is rethrown with a prefixed message.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace App.Monitor
{
    class TipRingCollectTask : global::C.BackgroundJob
    {
        global::App.ParameterLinks.PenDevice pen;

        public TipRingCollectTask(global::App.ParameterLinks.PenDevice pen)
        {
            this.pen = pen;
        }

        public override void DoWork(BackgroundWorker bw, DoWorkEventArgs e)
        {
            global::App.Merging.DeviceLink link = pen;
            try
            {
                link.A(link.at().f(), 100, 5);

                global::DeviceAccess.PenScanData result = pen.d(64);

                // Data here is a fixed note rather than null, while Succeeded is false.
                if (result == null)
                { e.Result = new TipRingCollectResult(false, ">> TipRing Collect, FAIL: Scan Result is Null!", "This file should be deleted manually"); }
                else
                {
                    e.Result = new TipRingCollectResult(true, ">> TipRing Collect, PASS", result.i());
                }
            }
            catch (Exception ex)
            {
                e.Result = new TipRingCollectResult(false, ">> TipRing Collect, FAIL: " + ex.Message, null);
                // The failure result is stored before the new exception is thrown; only the
                // original exception's message is carried.
                throw new Exception("Pen TipRing Collect Failed : " + ex.Message);
            }
        }

        public class TipRingCollectResult : global::C.BackgroundJob.JobResult
        {
            bool b_result;
            string s_description;
            string s_content;

            public bool Succeeded { get { return b_result; } private set { b_result = value; } }
            public string Message { get { return s_description; } private set { s_description = value; } }
            public string Data { get { return s_content; } private set { s_content = value; } }

            public TipRingCollectResult(bool r, string des, string cont)
            {
                Succeeded = r;
                Message = des;
                Data = cont;
            }

            /// <summary>
            /// options is ignored; the report is the heading followed by Message.
            /// </summary>
            public string BuildReport(int options = 0)
            {
                StringBuilder sb = new StringBuilder(8192);
                sb.AppendLine("# TipRing Collect");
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
