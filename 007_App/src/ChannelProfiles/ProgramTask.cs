/*
 * Writes one or more images to a device on a background worker through DeviceConnection.Program.
 * ProgramResult reports success and either the returned text or the error message. The options
 * string only switches pre-verification on.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Control;
using App.FlashImage;
using Capture;

namespace ChannelProfiles
{
    class ProgramTask : BackgroundTask
    {
        public class ProgramResult : BackgroundTask.TaskResultBase
        {
            bool success;
            string message;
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
            public ProgramResult(bool success, string message) { SetSuccess(success); SetMessage(message); }
        }
        protected DeviceConnection device;
        protected List<ChannelAddress> items;
        private Action<string> log;
        /// <summary>
        /// Empty for the first two constructors; only the list constructor takes a command.
        /// </summary>
        protected string options;
        public ProgramTask(DeviceConnection dev, ChannelAddress update, Action<string> action)
        {
            device = dev;
            log = action;
            items = new List<ChannelAddress>();
            items.Add(update);
            options = "";
        }
        public ProgramTask(DeviceConnection dev, ChannelAddress[] updates, Action<string> action)
        {
            device = dev;
            log = action;
            items = new List<ChannelAddress>();
            items.AddRange(updates);
            options = "";
        }
        public ProgramTask(DeviceConnection dev, List<ChannelAddress> updates, Action<string> action, string command)
        {
            device = dev;
            log = action;
            // The caller's list is kept, not copied, so changes made to it before DoWork runs are
            // seen here.
            items = updates;
            options = command;
        }
        public override void DoWork(System.ComponentModel.BackgroundWorker worker, DoWorkEventArgs e)
        {
            string ret = "";
            if (items.Count > 0)
            {
                bool verify = false;

                // This is a plain substring test: "PreVerify,Fast" turns verification on,
                // "preverify" does not.
                if (options.Contains("PreVerify")) verify = true;

                bool error = false;
                try
                {
                    // Both returns leave through the finally block, which stores the result. The
                    // last line of DoWork therefore runs only for an empty list.
                    ret = device.Program(items, verify);
                    return;
                }
                catch (Exception ex)
                {
                    // The exception message is appended, after a newline, to the text already in
                    // ret, which is still the empty string here.
                    ret += Environment.NewLine + ex.Message;
                    error = true;
                    return;
                }
                finally
                {
                    if (error)
                    {
                        e.Result = new ProgramResult(false, ret);
                    }
                    else
                    {
                        e.Result = new ProgramResult(true, ret);
                    }
                }
            }
            // An empty list never calls the device and is reported as a failure with an empty
            // message.
            e.Result = new ProgramResult(false, ret);
        }
    }
}
