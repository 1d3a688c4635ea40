/*
 * Switches a device link into or out of a state picked by the enabled flag, on a background
 * worker, and hands back the device's context afterwards as ApplyStateResult.State. PortDriverA,
 * PenDevice and PortDriverC take a bracketed path. It runs an opening call, then a value write for
 * that driver type, then a closing call that runs even on failure, and then ab(). Any other device
 * link gets aC() when enabled and ab() when not.
 */
using System;
using System.ComponentModel;
using C;
using App.Merging;
using DeltaTest.Controls;
using App.ParameterLinks;
using B;
using ConfigFiles;
using Diagnostics;

namespace App.Test
{
    internal class ApplyStateJob : BackgroundJob
    {
        public class ApplyStateResult : BackgroundJob.JobResult
        {
            public DeviceContext State { get; private set; }

            public ApplyStateResult(DeviceContext state)
            {
                State = state;
            }
        }
        private DeviceLink device;
        private bool enabled;
        public ApplyStateJob(DeviceLink device, bool enabled)
        {
            this.device = device;
            this.enabled = enabled;
        }

        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
            try
            {
                if ((object)device is PortDriverA || (object)device is PenDevice || (object)device is PortDriverC)
                {
                    try
                    {
                        // Opening call of the bracket. The closing call in the finally block uses
                        // the same 100 and 5, so the two pairs must change together.
                        device.a(device.at().C(), 100, 5);
                        if ((object)device is PortDriverA portDriverA)
                        {
                            // The flag picks the raw value cast to the enum: 0 when enabled and
                            // 255 when not. Each driver type below repeats the same 0/255 choice.
                            if (enabled)
                            {
                                portDriverA.aN().a((PacketChannel)0);
                            }
                            else
                            {
                                portDriverA.aN().a((PacketChannel)255);
                            }
                        }
                        else if ((object)device is PenDevice penDevice)
                        {
                            if (enabled)
                            {
                                penDevice.aN().a((DiagnosticMode)0);
                            }
                            else
                            {
                                penDevice.aN().a((DiagnosticMode)255);
                            }
                        }
                        else if ((object)device is PortDriverC portDriverC)
                        {
                            if (enabled)
                            {
                                portDriverC.aN().A((PinLevelC)0);
                            }
                            else
                            {
                                portDriverC.aN().A((PinLevelC)255);
                            }
                        }
                    }
                    finally
                    {
                        // Runs whether or not the value write threw. An exception still propagates
                        // after it, so ab() below is skipped on failure.
                        device.A(100, 5);
                    }
                    device.ab();
                }
                else if (enabled)
                {
                    device.aC();
                }
                else
                {
                    device.ab();
                }
                // Reached only when every step succeeded. The context is read from aB() after the
                // change, not taken from any argument.
                e.Result = new ApplyStateResult(device.aB());
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
