/*
 * Runs one discovery-mode pen scan. It switches to measurement mode, scans, stores a
 * DiscoveryScanResult, and always tries to switch back to sensing mode afterward. If that switch
 * fails, it replaces whatever result was stored.
 */
using App.Merging;
using C;
using ConfigFiles;
using System;
using System.ComponentModel;

namespace Axis.Config
{
    class PenDiscoveryWorker : BackgroundJob
    {
        public class DiscoveryScanResult : JobResult
        {
            private bool success;
            private string message;
            private string report;

            public bool Success() => success;
            private void SetSuccess(bool n) => success = n;

            public string Message() => message;
            private void SetMessage(string n) => message = n;

            public string Report() => report;
            private void SetReport(string n) => report = n;

            /// <summary>
            /// The second argument is stored as the message and the third as the report.
            /// </summary>
            public DiscoveryScanResult(bool ok, string reportText, string messageText)
            {
                SetSuccess(ok);
                SetMessage(reportText);
                SetReport(messageText);
            }

            /// <summary>
            /// Only the message goes into the built text, under a fixed heading. The report is read
            /// through GetReportText instead.
            /// </summary>
            public string BuildReport(int set_num = 0)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(8192);

                sb.AppendLine("# Discovery Scan");

                sb.AppendLine(Message());

                return sb.ToString();
            }

            public string GetReportText()
            {
                return Report();
            }
        }

        ScanDevice m_pen;
        Action<string> m_action;

        public PenDiscoveryWorker(ScanDevice pen, Action<string> action)
        {
            m_pen = pen;
            m_action = action;
        }

        private void Log(string msg)
        {
            m_action?.Invoke(msg);
        }

        public override void DoWork(BackgroundWorker n, DoWorkEventArgs p)
        {
            try
            {
                Log("Set device to measurement mode." + Environment.NewLine);
                ((DeviceLink)m_pen).A(((DeviceLink)m_pen).at().f(), 100, 5);

                ScanDevice strm = m_pen;
                Log("Scan pen in discovery mode." + Environment.NewLine);

                global::B.p n2 = strm.d(64);

                // A null scan is not treated as an exception: it stores a failed result and the
                // job completes normally.
                if (n2 == null)
                {
                    Log("Scan Result is Null!" + Environment.NewLine);
                    p.Result = new DiscoveryScanResult(false, "Scan Result is Null!", null);
                }
                else
                {
                    Log(n2.ToString());
                    p.Result = new DiscoveryScanResult(true, "", n2.A());
                }
            }
            catch (Exception e)
            {
                // Stores a failed result, then throws a new exception that carries only the
                // original message.
                p.Result = new DiscoveryScanResult(false, e.Message, null);
                throw new Exception("Pen Discovery Scan Failed : " + e.Message);
            }
            finally
            {
                // The mode switch's return value decides the final result. A false return
                // overwrites p.Result with a failed result even after a successful scan, while
                // true leaves the stored result and only logs.
                if (!((DeviceLink)m_pen).A(((DeviceLink)m_pen).at().a(), 100, 5))
                {
                    p.Result = new DiscoveryScanResult(false, "Set device to Sensing mode Fail", null);
                }
                else
                {
                    Log("Set device to Sensing mode." + Environment.NewLine);
                }
            }
        }
    }
}
