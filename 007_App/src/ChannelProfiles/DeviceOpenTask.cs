/*
 * Opens a device connection, or revives one already held, on a background worker and reports it in
 * a DeviceOpenResult. A fresh open makes up to five attempts through the DeviceLocator. Each
 * attempt checks the range of a monitored device, halts the device, reboots it out of the
 * bootloader, restarts it and initialises it. An existing connection is halted and rebooted in the
 * same way, unless it is on the boot or service channel; then the result asks the caller to close
 * it. Both paths set the software touch source for monitored devices.
 */
using System;
using System.ComponentModel;
using Control;
using App.FlashImage;
using Capture;
using CheckFramework;
using Connectivity;
using System.Threading;
using SelsaTiaGui;

namespace ChannelProfiles
{
    class DeviceOpenTask : BackgroundTask
    {
        /// <summary>
        /// Carries the opened device, the mode it was opened with, whether the open succeeded and
        /// whether the caller should close the device.
        /// </summary>
        public class DeviceOpenResult : BackgroundTask.TaskResultBase
        {
            DeviceConnection device;
            byte mode;
            bool success;
            bool shouldClose;
            public DeviceConnection GetDevice()
            {
                return this.device;
            }
            private void SetDevice(DeviceConnection value)
            {
                this.device = value;
            }
            public byte GetMode()
            {
                return this.mode;
            }
            private void SetMode(byte value)
            {
                this.mode = value;
            }
            public bool GetSuccess()
            {
                return this.success;
            }
            private void SetSuccess(bool value)
            {
                this.success = value;
            }
            public bool GetShouldClose()
            {
                return this.shouldClose;
            }
            private void SetShouldClose(bool value)
            {
                this.shouldClose = value;
            }
            public DeviceOpenResult(DeviceConnection device, byte mode, bool success, bool shouldClose = false)
            {
                this.SetDevice(device);
                this.SetMode(mode);
                this.SetSuccess(success);
                this.SetShouldClose(shouldClose);
            }
            /// <summary>
            /// This constructor leaves mode at its default of 0.
            /// </summary>
            public DeviceOpenResult(DeviceConnection device, bool success, bool shouldClose = false)
            {
                this.SetDevice(device);
                this.SetSuccess(success);
                this.SetShouldClose(shouldClose);
            }
        }
        DeviceLocator locator;
        byte initialMode;
        byte mode;
        bool fullRestore;
        bool withCalibratedData;
        DeviceConnection existingDevice;
        /// <summary>
        /// Chooses the branch in DoWork: true when built with an existing connection, false when a
        /// new one must be opened.
        /// </summary>
        bool useExisting;
        bool skipReopen = false;
        public DeviceOpenTask(DeviceLocator obj, byte mode, Action<string> action, bool with_calibratedData = true, bool full_restore = true)
        {
            locator = obj;
            useExisting = false;
            initialMode = this.mode = mode;
            withCalibratedData = with_calibratedData;
            fullRestore = full_restore;
            existingDevice = null;
        }
        public DeviceOpenTask(DeviceLocator obj, DeviceConnection dev, Action<string> action)
        {
            locator = obj;
            useExisting = true;
            existingDevice = dev;
        }
        public override void DoWork(System.ComponentModel.BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Program.OpenDelay is passed to Thread.Sleep, so it is a wait in milliseconds before
            // anything is opened; 0 skips it.
            if (Program.OpenDelay != 0)
            {
                System.Threading.Thread.Sleep(Program.OpenDelay);
            }
            if (!useExisting)
            {
                // Each failing path below ends with continue. After five attempts without an
                // accepted device, the loop falls through to a failure result with a null device
                // and mode 0.
                for (int i = 0; i < 5; i++)
                {
                    DeviceConnection dev;
                    {
                        dev = locator.Open(mode, fullRestore);
                        if (dev != null) dev.Log = AppLog.Write;
                    }
                    if (dev is MonitoredDevice)
                    {
                        MonitoredDevice new_dev = dev as MonitoredDevice;
                        // With a disabled monitor, the range checks are skipped and the device
                        // goes straight to the halt step.
                        if (new_dev.GetMonitor().IsEnabled())
                        {
                            try
                            {
                                SensorRange res = new_dev.GetMonitor().ReadRange();
                                // A Zero range is polled up to five more times, 100 ms apart. The
                                // attempt carries on whether or not a non-zero range appears.
                                if (res == SensorRange.Zero)
                                {
                                    for (int j = 0; j < 5; j++)
                                    {
                                        Thread.Sleep(100);
                                        if (new_dev.GetMonitor().ReadRange() != SensorRange.Zero) break;
                                    }
                                }
                                else if (res == SensorRange.High || res == SensorRange.HighMax || res == SensorRange.Low || res == SensorRange.LowMax || res == SensorRange.Wide)
                                { 
                                    // For High, HighMax, Low, LowMax or Wide, the monitor is reset
                                    // and, after 200 ms, the next attempt opens the device again.
                                    // Any other range carries on.
                                    new_dev.GetMonitor().Reset();
                                    Thread.Sleep(200);
                                    continue;
                                }
                            }
                            catch
                            {
                                // A failure while reading or resetting the monitor also moves to
                                // the next attempt.
                                continue;
                            }
                        }
                    }
                    else if (dev != null)
                    {
                        dev.SetHold(false);
                    }
                    else
                    {
                        // Open returned null, so the loop waits 100 ms and tries again.
                        Thread.Sleep(100);
                        continue;
                    }
                    try
                    {
                        dev.Send(dev.GetDescriptor().HaltCommand(), 2000, 5);
                        dev.Refresh();
                        if (dev.InBootloader())
                        {
                            dev.Reboot();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Halt, refresh or reboot errors are only logged, and the attempt
                        // continues.
                        AppLog.Write.Invoke("$ Open device warning : " + ex.Message + Environment.NewLine);
                    }
                    finally
                    {
                        // Runs even when halting failed, so the device is restarted before its
                        // mode and config are checked.
                        if (!dev.IsRunning())
                        {
                            dev.Send(dev.GetDescriptor().RunCommand(), 100, 5);
                        }
                    }
                    // The device is accepted only in Up, Move or Hold mode, or when it reports a
                    // config. Otherwise the next attempt opens it again.
                    if (dev.GetMode() == TouchEvent.Up || dev.GetMode() == TouchEvent.Move || dev.GetMode() == TouchEvent.Hold || dev.GetConfig() != null)
                    {
                        dev.Initialize(withCalibratedData);
                        if (dev is MonitoredDevice && locator.HasController() && dev.HasSourceSwitch())
                        {
                            // The software touch source is applied only to monitored devices whose
                            // locator has a controller and which have a source switch.
                            locator.SetTouchSource(TouchSource.Software, new byte[] { 1 });
                            dev.ApplySource();
                        }
                        e.Result = new DeviceOpenResult(dev, mode, true);
                        return;

                    }
                }
                e.Result = new DeviceOpenResult(null, 0, false);
            }
            else
            {
                try
                {
                    if (existingDevice != null) existingDevice.Log = AppLog.Write;

                    // With skipReopen false, an open connection is checked here and a closed one
                    // goes straight to a success result.
                    if (!skipReopen && existingDevice.IsOpen())
                    {
                        Channel type = existingDevice.GetChannel();
                        // A connection on the boot or service channel is not halted. It is
                        // reported as successful and to be closed, and the finally block still
                        // runs before the return.
                        if (type == existingDevice.GetDescriptor().BootChannel() || type == existingDevice.GetDescriptor().ServiceChannel())
                        {
                            e.Result = new DeviceOpenResult(existingDevice, true, true);
                            return;
                        }

                        existingDevice.Send(existingDevice.GetDescriptor().HaltCommand(), 2000, 5);
                        existingDevice.Refresh();
                        if (existingDevice.InBootloader())
                        {
                            existingDevice.Reboot();
                        }
                    }
                    e.Result = new DeviceOpenResult(existingDevice, true);
                }
                catch (Exception ex)
                {
                    AppLog.Write.Invoke("$ Open device warning : " + ex.Message + Environment.NewLine);
                    // After a failure, a device in Down mode is reported as failed and closed; any
                    // other mode is still reported as successful.
                    if (existingDevice.GetMode() == TouchEvent.Down)
                    { e.Result = new DeviceOpenResult(existingDevice, false); existingDevice.Close(); }
                    else
                    { e.Result = new DeviceOpenResult(existingDevice, true, false); }
                }
                finally
                {
                    // Runs on every exit, including the early return above. A monitored device
                    // gets the software touch source whenever a locator is set, and an open,
                    // stopped device is restarted.
                    if ((existingDevice is MonitoredDevice))
                    {
                        locator?.SetTouchSource(TouchSource.Software, new byte[] { 1 });
                    }
                    if (!skipReopen && (!existingDevice.IsRunning() && existingDevice.IsOpen())){
                       existingDevice.Send(existingDevice.GetDescriptor().RunCommand(), 100, 5);
                    }
                }
            }
        }
    }
}
