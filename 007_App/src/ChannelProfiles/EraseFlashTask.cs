/*
 * Erases a flash region of a device on a background worker. EraseFlashResult reports success, a
 * message and the elapsed time in seconds.
 */
using System.ComponentModel;
using System.Diagnostics;
using Control;
using App.FlashImage;
using Capture;

namespace ChannelProfiles
{
    class EraseFlashTask : BackgroundTask
    {
        /// <summary>
        /// The setters are private and called only from the constructor, so the values do not
        /// change after construction.
        /// </summary>
        public class EraseFlashResult : BackgroundTask.TaskResultBase
        {
            bool success;
            string message;
            double durationSeconds;
            public bool GetSuccess()
            {
                return success;
            }
            private void SetSuccess(bool value)
            {
                success = value;
            }
            public string GetMessage()
            {
                return message;
            }
            private void SetMessage(string value)
            {
                message = value;
            }
            public double GetDurationSeconds()
            {
                return durationSeconds;
            }
            private void SetDurationSeconds(double value)
            {
                durationSeconds = value;
            }
            public EraseFlashResult(bool success, string message, double durationSeconds) { SetSuccess(success); SetMessage(message); SetDurationSeconds(durationSeconds); }
        }
        private DeviceConnection device;
       private IPenRequest flash;
        public EraseFlashTask(DeviceConnection dev, IPenRequest flash)
        {
            device = dev;
            this.flash = flash;
        }
        public override void DoWork(System.ComponentModel.BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                Stopwatch sw = new Stopwatch();
                sw.Restart();
                device.EraseFlash(flash);
                sw.Stop();
                // The stopwatch covers only the EraseFlash call. Milliseconds are divided by 1000,
                // so 2500 ms becomes 2.5 seconds.
                e.Result = new EraseFlashResult (true, "Erase flash OK", sw.Elapsed.TotalMilliseconds/1000d);
            }
            catch
            {
                // A failure result with a duration of 0 is stored in e.Result, and the exception
                // is then passed on to the worker.
                e.Result = new EraseFlashResult(false, "Fail to erase flash.",0);
                throw;
            }
        }
    }
}
