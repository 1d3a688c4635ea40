/*
 * Checks one or more flash images against the device on a background worker and reports a pass
 * flag and message in VerifyResult. Execute hands the whole list to Device.A, with a pre-verify
 * flag read from the options string. Any exception is turned into a failed result instead of
 * escaping the job.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using C;
using App.Merging;

namespace App.Test
{
    internal class VerifyImagesJob : BackgroundJob
    {
        public class VerifyResult : BackgroundJob.JobResult
        {
            public bool Success { get; private set; }

            public string Message { get; private set; }

            public VerifyResult(bool success, string message)
            {
                Success = success;
                Message = message;
            }
        }

        protected DeviceLink Device;

        protected List<ImageData> Images;

        private Action<string> log;

        protected string Options;

        public VerifyImagesJob(DeviceLink device, ImageData image, Action<string> log)
        {
            Device = device;
            this.log = log;
            Images = new List<ImageData>();
            Images.Add(image);
            Options = "";
        }

        public VerifyImagesJob(DeviceLink device, ImageData[] images, Action<string> log)
        {
            Device = device;
            this.log = log;
            Images = new List<ImageData>();
            Images.AddRange(images);
            Options = "";
        }

        /// <summary>
        /// The first two constructors copy into a new list and leave the options empty. This one
        /// keeps the caller's own list, so later changes to it are seen by the job.
        /// </summary>
        public VerifyImagesJob(DeviceLink device, List<ImageData> images, Action<string> log, string options)
        {
            Device = device;
            this.log = log;
            Images = images;
            Options = options;
        }

        private void Write(string text)
        {
            log?.Invoke(text);
        }

        private void WriteLine(string text)
        {
            log?.Invoke(text + Environment.NewLine);
        }

        public override void Execute(BackgroundWorker worker, DoWorkEventArgs e)
        {
            string errMsg = "";
            if (Images.Count > 0)
            {
                bool preVerify = false;
                // A plain, case-sensitive substring test: an options string such as
                // "PreVerify;Fast" turns the flag on, while "preverify" does not.
                if (Options.Contains("PreVerify"))
                {
                    preVerify = true;
                }
                bool failed = false;
                VerifyOutcome outcome = new VerifyOutcome();
                try
                {
                    outcome = Device.A(Images, preVerify);
                }
                catch (Exception ex)
                {
                    // errMsg is empty here, so the stored message is a line break followed by the
                    // exception text.
                    errMsg = errMsg + Environment.NewLine + ex.Message;
                    failed = true;
                }
                finally
                {
                    if (!failed)
                    {
                        e.Result = new VerifyResult(outcome.n_, outcome.a());
                    }
                    else
                    {
                        e.Result = new VerifyResult(false, errMsg);
                    }
                }
                return;
            }
            // An empty list is reported as a format failure without contacting the device.
            errMsg = "Invalid flash image format.";
            e.Result = new VerifyResult(false, errMsg);
        }
    }
}
