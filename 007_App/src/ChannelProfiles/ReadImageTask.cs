/*
 * Reads a flash region from a device on a background worker and checks it against the device's own
 * checksum. The file is saved only when both agree. The log action receives timing and checksum
 * lines, and a mismatch raises an exception instead of setting a result.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Control;
using App.FlashImage;
using Capture;

namespace ChannelProfiles
{
    class ReadImageTask : BackgroundTask
    {
        public class ReadImageResult : BackgroundTask.TaskResultBase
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
            public ReadImageResult(bool success, string message) { SetSuccess(success); SetMessage(message); }
        }
        private DeviceConnection device;
        private IPenRequest flash;
        private string savePath;
        private Action<string> log;

        public ReadImageTask(DeviceConnection dev, IPenRequest flash, string save_file_path, Action<string> action)
        {
            device = dev;
            this.flash = flash;
            savePath = save_file_path;
            log = action;
        }
        private void Write(string txt)
        {
            // With no log action, the text is dropped.
            log?.Invoke(txt);
        }
        private void WriteLine(string txt)
        {
            Write(txt + Environment.NewLine);
        }
        public override void DoWork(System.ComponentModel.BackgroundWorker worker, DoWorkEventArgs e)
        {
            Stopwatch sw = new Stopwatch();
            sw.Restart();
            byte[] data = device.ReadFlash(flash);
            // The time covers only ReadFlash.
            WriteLine("Time elapsed=" + sw.Elapsed.ToString() + "S");
            // Crc.Compute over the bytes read must equal the device's ComputeChecksum for the same
            // region.
            uint crc = Crc.Compute(0, data, 0, data.Length);
            uint crc2 = device.ComputeChecksum(flash);
            if (crc == crc2)
            {
                // X4 pads to at least four hex digits, so 0x1A prints as 001A while larger values
                // print in full.
                WriteLine("Checksum OK = 0x" + crc.ToString("X4"));
                File.WriteAllBytes(savePath, data);
                e.Result = new ReadImageResult(true, "Save image OK");
                return;
            }
            WriteLine(string.Format("(file checksum = 0x{0:x4}) != (flash checksum = 0x{1:x4})", crc, crc2));
            // On a mismatch no result is set and nothing is saved.
            throw new Exception("Read image error. Please try again.");

        }
    }
}
