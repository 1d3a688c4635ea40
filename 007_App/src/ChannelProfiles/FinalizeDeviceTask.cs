/*
 * Brings a device to rest on a background worker and returns its resulting configuration. Pen,
 * staged and sync devices are halted, their controller is set to an off or idle state, and the
 * task waits for idle before rebooting. Other devices are reconnected when fromReboot is set and
 * rebooted otherwise.
 */
using System;
using System.ComponentModel;
using Control;
using App.FlashImage;
using App.Sync;
using Capture;
using CheckFramework;
using Datasets;
using Foundation;

namespace ChannelProfiles
{
    class FinalizeDeviceTask : BackgroundTask
    {
        public class FinalizeResult : BackgroundTask.TaskResultBase
        {
            ConfigStore state;
            public ConfigStore GetState()
            {
                return state;
            }
            private void SetState(ConfigStore value)
            {
                state = value;
            }
            public FinalizeResult(ConfigStore object1) { this.SetState(object1); }
        }
        DeviceConnection device;
        bool fromReboot;
        public FinalizeDeviceTask(DeviceConnection dev, bool from_reboot)
        {
            device = dev;
            fromReboot = from_reboot;
        }
        public override void DoWork(System.ComponentModel.BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                // Only one controller state call runs, chosen by device type: a PenDevice is
                // switched off, while the other two types go idle.
                if (device is PenDevice || device is StagedDevice || device is SyncDevice)
                {
                    try
                    {
                        device.Post(device.GetDescriptor().HaltCommand(), 100, 5);
                        if (device is PenDevice)
                        {
                            ((PenDevice)device).GetController().SetState(PowerState.Off);
                        }
                        else if (device is StagedDevice)
                        {
                            ((StagedDevice)device).GetController().SetState(FirmwareStage.Idle);
                        }
                        else if (device is SyncDevice)
                        {
                            ((SyncDevice)device).GetController().SetState(SyncState.Idle);
                        }
                    }
                    finally
                    {
                        // Because this is in finally, the wait for idle runs even when the halt or
                        // state change throws. That exception then leaves the task and the reboot
                        // is skipped.
                        device.WaitIdle(100, 5);
                    }
                    device.Reboot();

                }
                else if (fromReboot)
                {
                    // When fromReboot is set, the device is reconnected instead of rebooted.
                    device.Reconnect();
                }
                else
                {
                    device.Reboot();
                }
                // The config is read after the reboot or reconnect.
                e.Result = new FinalizeResult(device.GetConfig());
            }
            catch (Exception )
            {
                throw;
            }
        }
    }
}
