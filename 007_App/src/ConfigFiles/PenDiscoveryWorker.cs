/*
 * Runs one pen discovery scan as a background job and reports progress text through an optional
 * callback. The call announced as measurement mode comes first, then a scan with 64 as its
 * argument. The finally block then makes the call announced as sensing mode, even after a failure
 * or the early return on a null result. Only a non-null scan result fills e.Result.
 */
using System;
using System.ComponentModel;
using C;
using App.ParameterLinks;
using Diagnostics;

namespace ConfigFiles
{
    /// <summary>
    /// 配合action更改pen Discovery Scan的UI
    /// </summary>
    class PenDiscoveryWorker : BackgroundJob
    {
        public PenDiscoveryWorker(PenDevice mp_Tool0038_, Action<string> RefreshMsg)
        {
            mp_Tool0038 = mp_Tool0038_;
            this.RefreshMsg = RefreshMsg;
        }
        PenDevice mp_Tool0038;
        /// <summary>
        /// Action委派的參考
        /// </summary>
        Action<string> RefreshMsg;
        /// <summary>
        /// Skips the message when no callback was given, so a null RefreshMsg is allowed.
        /// </summary>
        private void Display_msg(string msg)
        {
            if (RefreshMsg != null)
            {
                RefreshMsg(msg);
            }
        }

        /// <summary>
        /// DoWork event for pen discovery scan.
        /// </summary>
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                Display_msg("Set device to measurement mode." + Environment.NewLine);
                mp_Tool0038.A(mp_Tool0038.at().f(), 100, 5);

                Display_msg("Scan pen in discovery mode." + Environment.NewLine);
                E result = mp_Tool0038.d(64);
                if (result == null)
                {
                    Display_msg($"Scan Result is Null!{Environment.NewLine}");
                    return;
                }
                Display_msg(result.ToString());
                e.Result = result.A();
            }
            catch (Exception ex)
            {
                // Rewraps any failure as a plain Exception carrying the prefixed message text; the
                // inner exception object is not attached.
                throw new Exception("Pen Discovery Scan Failed : " + ex.Message);
            }
            finally
            {
                mp_Tool0038.A(mp_Tool0038.at().a(), 100, 5);
                Display_msg("Set device to Sensing mode." + Environment.NewLine);
            }
        }
    }

}
