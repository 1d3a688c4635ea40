/*
 * Performs one tip/ring scan on a background worker: the link is switched with link.at().f(),
 * pen.d(64) returns scan data, and the data's I() text becomes the Data of a ScanResult. A null
 * scan or an exception produces a failing result, and exceptions are rethrown with a prefixed
 * message. The finally block switches the link back with link.at().a() in every case.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace App.Monitor
{
    class PenTipRingScanTask : global::C.BackgroundJob
    {
        global::App.ParameterLinks.PenDevice pen;

        public PenTipRingScanTask(global::App.ParameterLinks.PenDevice pen)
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
                if (result == null)
                { e.Result = new ScanResult(false, "Scan Result is Null!", null); }
                else
                {
                    // A successful result has an empty Message, so BuildReport then prints the
                    // heading and an empty line.
                    e.Result = new ScanResult(true, "", result.I());
                }
            }
            catch (Exception ex)
            {
                e.Result = new ScanResult(false, ex.Message, null);
                // The failure result is set before the throw; the finally block still runs
                // afterwards.
                throw new Exception("Pen TipRing Scan Failed : " + ex.Message);
            }
            finally
            {
                // A false return replaces any earlier result, including a successful one, with the
                // mode failure.
                if (!link.A(link.at().a(), 100, 5))
                { e.Result = new ScanResult(false, "Set device to Sensing mode Fail", null); }
            }
        }

        public class ScanResult : global::C.BackgroundJob.JobResult
        {
            bool b_result;
            string s_description;
            string s_content;

            public bool Succeeded { get { return b_result; } private set { b_result = value; } }
            public string Message { get { return s_description; } private set { s_description = value; } }
            public string Data { get { return s_content; } private set { s_content = value; } }

            public ScanResult(bool r, string des, string cont)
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
                sb.AppendLine("# PenTipRing Scan");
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
