/*
 * Reads an image from device flash at an address and saves it to a file. It then compares a
 * checksum of the saved bytes with the one the device reports for that address, logging through an
 * optional callback.
 */
using System;
using System.ComponentModel;
using C;
using App.Merging;

namespace App.Test
{
    internal class SaveImageJob : BackgroundJob
    {
        public class SaveResult : BackgroundJob.JobResult
        {
            public bool Success { get; private set; }

            public string Message { get; private set; }

            public SaveResult(bool success, string message)
            {
                Success = success;
                Message = message;
            }
        }

        private DeviceLink device;

        private DeviceAddress address;

        private string filePath;

        /// <summary>
        /// May be null, in which case Write and WriteLine do nothing.
        /// </summary>
        private Action<string> log;

        public SaveImageJob(DeviceLink device, DeviceAddress address, string filePath, Action<string> log)
        {
            this.device = device;
            this.address = address;
            this.filePath = filePath;
            this.log = log;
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
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Restart();
            byte[] data = device.B(address);
            // The time covers only the read, and "S" is appended to the TimeSpan form, as in
            // 00:00:03.1234567S.
            WriteLine("Time elapsed=" + stopwatch.Elapsed.ToString() + "S");
            uint fileChecksum = Checksum.a(0, data, 0, data.Length);
            uint flashChecksum = device.A(address, 0u);
            // The file is written before the comparison, so it exists on disk even when the
            // checksums differ and the job throws.
            System.IO.File.WriteAllBytes(filePath, data);
            if (fileChecksum == flashChecksum)
            {
                // X4 sets a minimum of four hex digits, so a larger value such as 0x1A2B3C4D
                // prints all eight.
                WriteLine("Checksum OK = 0x" + fileChecksum.ToString("X4"));
                e.Result = new SaveResult(true, "Save image OK");
                return;
            }
            WriteLine(string.Format("(file checksum = 0x{0:x4}) != (flash checksum = 0x{1:x4})", fileChecksum, flashChecksum));
            throw new Exception("Read image error. Please try again.");
        }
    }
}
