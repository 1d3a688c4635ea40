/*
 * Pushes a configuration to a device on a background worker and reports the outcome in
 * ApplyOptionsResult. The constructor keeps a clone of the given ConfigStore. DoWork calls
 * ApplyConfigDirect when bypass is set and ApplyConfig otherwise.
 */
using System;
using System.ComponentModel;
using Control;
using App.FlashImage;
using Capture;

namespace ChannelProfiles
{
    class ApplyOptionsTask : BackgroundTask
    {
        public class ApplyOptionsResult : BackgroundTask.TaskResultBase
        {
            bool success;
            public bool GetSuccess()
            {
                return success;
            }
            private void SetSuccess(bool value)
            {
                success = value;
            }
            public ApplyOptionsResult(bool success) { SetSuccess(success); }
        }
        DeviceConnection device;
        ConfigStore config;
        bool bypass;
        public ApplyOptionsTask(DeviceConnection dev, ConfigStore snsr, bool bypass)
        {
            device = dev;
            config = snsr.Clone();
            this.bypass = bypass;
        }
        public override void DoWork(System.ComponentModel.BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                if (bypass)
                {
                    device.ApplyConfigDirect(config);
                }
                else
                {
                    device.ApplyConfig(config);
                }
            }
            catch (Exception)
            {
                throw;
            }
            // This line runs only when the apply call returns. Any exception leaves e.Result unset
            // and goes to the worker, so a stored result is always true.
            e.Result = new ApplyOptionsResult(true);
        }
    }
}
