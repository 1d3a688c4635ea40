/*
 * Runs a pen discovery scan on a background worker: the device is switched to measurement mode, a
 * detect-address scan is read, and a copy of it becomes the worker's result. Sensing mode is
 * restored in the finally block, so that happens after a null scan, an exception or a success
 * alike.
 */
using Capture;
using Control;
using Hardware.Layouts;
using CheckFramework;
using System;
using System.ComponentModel;

namespace Channels
{
    class PenDiscoveryWorker : BackgroundTask
    {
        private TouchDevice _dev;
        private Action<string> _consoleLog;

        public PenDiscoveryWorker(TouchDevice dev, Action<string> consoleLog)
        {
            _dev = dev;
            _consoleLog = consoleLog;
        }

        private void ConsoleLog(string msg)
        {
            this._consoleLog?.Invoke(msg);
        }

        public override void DoWork(BackgroundWorker scontroller, DoWorkEventArgs e)
        {
            try
            {
                this.ConsoleLog("Set device to measurement mode." + Environment.NewLine);

                ((DeviceConnection)_dev).SetMode(((DeviceConnection)_dev).GetParameterClass().tMeasurementMode, 100 /*wait ms time*/, 5 /* try times */);

                TouchDevice dev = _dev;

                this.ConsoleLog("Scan pen in discovery mode." + Environment.NewLine);
                ScanData tmp = dev.GetPenDetectAddrScan(64);
                // A null scan ends the work with e.Result left unset, and the finally block still
                // restores sensing mode.
                if (tmp == null)
                {
                    this.ConsoleLog("Scan Result is Null!" + Environment.NewLine);
                    return;
                }

                this.ConsoleLog(tmp.ToString());

                e.Result = tmp.Copy();
            }
            catch (Exception ex)
            {
                // The new exception carries only the original message text, with a prefix added.
                throw new Exception("Pen Discovery Scan Failed : " + ex.Message);
            }
            finally
            {
                ((DeviceConnection)_dev).SetMode(((DeviceConnection)_dev).GetParameterClass().tSenseMode, 100 /*wait ms time*/, 5 /* try times */);
                this.ConsoleLog("Set device to Sensing mode." + Environment.NewLine);
            }
        }
    }
}
