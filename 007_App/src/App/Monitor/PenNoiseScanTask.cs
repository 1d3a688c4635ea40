/*
 * Runs a pen noise scan over a list of prepared byte buffers on a background worker, logging
 * through an optional callback. It first logs a few register settings, switches the link with
 * link.at().f(), sends each buffer through pen.a and logs the text each scan returns, then in a
 * finally block switches back with link.at().a(). This method stores a PenNoiseScanResult only
 * when a scan returns null, an exception occurs or the switch back reports false.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;

namespace App.Monitor
{
    class PenNoiseScanTask : global::C.BackgroundJob
    {
        global::App.ParameterLinks.PenDevice pen;
        Action<string> log;
        /// <summary>
        /// Each entry goes to one pen.a call, in list order; an empty list performs no scans but
        /// still switches the link both ways.
        /// </summary>
        List<byte[]> buffer;

        public PenNoiseScanTask(global::App.ParameterLinks.PenDevice pen, List<byte[]> buffer, Action<string> log)
        {
            this.pen = pen;
            this.buffer = buffer;
            this.log = log;
        }

        /// <summary>
        /// A null callback silently drops the message.
        /// </summary>
        private void doLog(string s)
        {
            if (log != null)
            { log(s); }
        }

        public override void DoWork(BackgroundWorker bw, DoWorkEventArgs e)
        {
            global::App.Merging.DeviceLink link = pen;
            try
            {
                doLog("Set device to measurement mode. ");

                // This block only logs settings; any failure in it, including a setting that is
                // missing or not a RegisterSetting (the as cast then yields null), is caught and
                // logged as a bare newline so the scan still runs.
                try
                {
                    if (Convert.ToInt32((pen.aB().A("Pen", "Algo_Development", "P3", false) as global::App.ParameterLinks.RegisterSetting).b()) == 0)
                    { doLog("diff0: 0, "); }
                    else
                    { doLog("diff0: 1, "); }

                    byte winTrackingMode = Convert.ToByte((pen.aB().A("Pen", "Algo", "WIN_TRACKING_MODE", false) as global::App.ParameterLinks.RegisterSetting).b());

                    // Bit 1 decides which start channels are logged: for example,
                    // WIN_TRACKING_MODE 6 (binary 110) has bit 1 set, so the stored CS and CD
                    // addresses are logged; 5 (binary 101) does not, so the fixed text (10, 10) is
                    // logged.
                    if (chkBit(winTrackingMode, 1))
                    {
                        int ch_cd = Convert.ToInt32((pen.aB().A("Pen", "Algo", "WIN_START_ADR_CD", false) as global::App.ParameterLinks.RegisterSetting).b());
                        int ch_cs = Convert.ToInt32((pen.aB().A("Pen", "Algo", "WIN_START_ADR_CS", false) as global::App.ParameterLinks.RegisterSetting).b());

                        // CS is printed first although CD is read first.
                        doLog(string.Format("Start CH:(CS, CD) = ({0}, {1})", ch_cs, ch_cd) + Environment.NewLine);
                    }
                    else
                    {
                        doLog("Start CH:(CS, CD) = (10, 10)" + Environment.NewLine);
                    }
                }
                catch
                {
                    doLog(Environment.NewLine);
                }

                link.A(link.at().f(), 100, 5);
                for (int k = 0; k < buffer.Count; k++)
                {
                    global::DeviceAccess.PenNoiseData r = pen.a(buffer[k]);
                    // A null scan stores a failure result but does not stop the loop; later
                    // buffers are still scanned.
                    if (r == null)
                    {
                        doLog("Scan Result is Null!" + Environment.NewLine);
                        e.Result = new PenNoiseScanResult(false, "Scan Result is Null!", null);
                        continue;
                    }
                    doLog(r.A());
                }
            }
            catch (Exception ex)
            {
                e.Result = new PenNoiseScanResult(false, ex.Message, null);
                doLog("Pen Scan Failed : " + ex.Message);
                // The failure result is stored before the throw; the finally block still runs
                // afterwards and may replace it.
                throw new Exception("Pen Scan Failed : " + ex.Message);
            }
            finally
            {
                // Runs on success and on exception; a false return overwrites whatever result was
                // stored with the mode failure.
                if (!link.A(link.at().a(), 100, 5))
                { e.Result = new PenNoiseScanResult(false, "Set device to Sensing mode Fail", null); }
                else
                { doLog("Set device to Sensing mode." + Environment.NewLine); }
            }
        }

        private bool chkBit(byte val, int bit)
        {
            // Tests a single bit: bit 1 gives the mask 1 << 1 = 2.
            return (val & (1 << bit)) != 0;
        }

        public class PenNoiseScanResult : global::C.BackgroundJob.JobResult
        {
            bool b_result;
            string s_description;
            string s_content;

            public bool Succeeded { get { return b_result; } private set { b_result = value; } }
            public string Message { get { return s_description; } private set { s_description = value; } }
            public string Data { get { return s_content; } private set { s_content = value; } }

            public PenNoiseScanResult(bool r, string des, string cont)
            {
                Succeeded = r;
                Data = cont;
                Message = des;
            }

            /// <summary>
            /// The options argument is not used; the report is a heading line followed by Message,
            /// and 8192 is only the builder's initial capacity.
            /// </summary>
            public string BuildReport(int options = 0)
            {
                StringBuilder sb = new StringBuilder(8192);
                sb.AppendLine("# PenNoise Scan");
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
