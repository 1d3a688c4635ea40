/*
 * Runs a verify scan over the task's items as a ProgramTask. If there are items, it passes them
 * with a pre-verify flag to the device's RunData_SetDataRec, then reports a successful
 * ProgramResult. The three constructors only forward to the base class.
 */
using Control;
using ChannelProfiles;
using CheckFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using TouchScreenClass = Control.DeviceConnection;
using ScriptRunClass = Control.ChannelAddress;

namespace Device.Extended
{
    class VerifyScanWorker : ProgramTask
    {
        public VerifyScanWorker(TouchScreenClass connection, ScriptRunClass address, Action<String> consoleLog) : base(connection, address, consoleLog)
        { }
        public VerifyScanWorker(TouchScreenClass connection, ScriptRunClass[] addresses, Action<String> consoleLog) : base(connection, addresses, consoleLog)
        { }
        public VerifyScanWorker(TouchScreenClass connection, List<ScriptRunClass> addresses, Action<String> consoleLog, String script) : base(connection, addresses, consoleLog, script)
        {
        }
        public override void DoWork(BackgroundWorker worker, DoWorkEventArgs e)
        {
            if (this.items.Count > 0)
            {
                bool isPrevieverif = false;
                // The flag is true only when options contains PreVerify.
                if (this.options.Contains("PreVerify"))
                {
                    isPrevieverif = true;
                }
                try
                {
                    ((object)this.device as TouchDevice).RunData_SetDataRec(this.items, isPrevieverif);
                }
                catch (Exception)
                {
                    throw;
                }
                // Exceptions from RunData_SetDataRec propagate unchanged, so e.Result is set only
                // after the call returns.
                e.Result = new ProgramResult(true, string.Empty);
            }
            else
            {
                // An empty item list reports success without touching the device.
                e.Result = new ProgramResult(true, string.Empty);
            }
        }
    }
}
