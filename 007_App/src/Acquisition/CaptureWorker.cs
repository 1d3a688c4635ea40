/*
 * Runs one session of App.FlashImage.p for a device on a background worker and hands the device
 * and the session back as the result. The session's log output is forwarded to ReportProgress, so
 * each log line arrives with its id as the percent value and its text as user state.
 */
using System;
using System.ComponentModel;
using Capture;
using CheckFramework;

namespace Acquisition
{
    class CaptureWorker : BackgroundTask
    {
        ke device;
        bool useDefaults;
        byte low;
        byte high;
        byte option;

        public CaptureWorker(ke k, byte lo, byte h, byte g)
        {
            this.device = k;
            this.low = lo;
            this.high = h;
            this.option = g;
            this.useDefaults = false;
        }
        /// <summary>
        /// With this constructor, useDefaults is true and DoWork builds the session from the device
        /// alone. The low, high and option values set here are not passed on.
        /// </summary>
        public CaptureWorker(ke k)
        {
            this.device = k;
            this.low = 0;
            this.high = 0x3f;
            this.option = 2;
            this.useDefaults = true;
        }

        public override void DoWork(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            Action<int, string> log = (id, txt) => worker.ReportProgress(id, txt);

            App.FlashImage.p pg;

            if (!this.useDefaults)
                pg = new App.FlashImage.p(this.device, this.low, this.high, this.option);
            else
                pg = new App.FlashImage.p(this.device);

            pg.a(log);

            // The result holds the same session object that a() just ran, so callers can inspect
            // it after the run.
            e.Result = new CaptureResult(this.device, pg);
        }
        public class CaptureResult : TaskResultBase
        {
            ke device;
            App.FlashImage.p session;

            public ke Device()
            {
                return device;
            }
            private void SetDevice(ke value)
            {
                this.device = value;
            }

            public App.FlashImage.p Session()
            {
                return this.session;
            }
            private void SetSession(App.FlashImage.p value)
            {
                this.session = value;
            }

            public CaptureResult(ke pg, App.FlashImage.p par)
            {
                this.SetDevice(pg);
                this.SetSession(par);
            }
        }
    }
}
