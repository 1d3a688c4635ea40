/*
 * Builds a text report for one captured image through C.FrameFormatter and either returns it or
 * writes it to a file. FormatImage can first compare the image size with the device's configured
 * span.
 */
using System.IO;

namespace App.Sweep
{
    class ReportBuilder
    {
        private ConfigFiles.ScanDevice _device;
        public ReportBuilder(ConfigFiles.ScanDevice device) { _device = device; }

        public string FormatImage(string name, global::C.FrameImage image, int index, int count = 1, bool validate = false)
        {
            string s = "";
            //坏点测试不需要验证
            if (validate)
            {
                // The span is inclusive, so P() 0 and p() 63 expect A() to be 64.
                if (image.A() != _device.p() - _device.P() + 1
                     || image.a() != _device.o() - _device.O() + 1)
                {
                    s += "Setting of device's dimension isn't matched with input image !\r\n\r\n";
                    return s;
                }
            }

            // The image is used only by the size check; the formatter call receives the device,
            // name, index and count.
            s = global::C.FrameFormatter.FormatHeader((App.Merging.DeviceLink)_device, name, index, count, true);

            return s;
        }

        public string WriteReport(string name, string path, global::C.FrameImage image, int index, bool check = false)
        {
            string ret = "";
            // Passes check as validate, so the size check runs only when asked.
            ret += FormatImage(name, image, index, 1, check);
            ret += global::C.FrameFormatter.FormatImage((App.Merging.DeviceLink)_device, image, "@@ Raw Image 1");
            if (!string.IsNullOrEmpty(path))
            {
                // A non-empty path writes the whole text to that file, replacing any existing one,
                // and returns an empty string.
                using (StreamWriter writer = new StreamWriter(path))
                {
                    writer.Write(ret);
                    writer.Close();
                }
                return "";
            }
            else
            {
                return ret;
            }
        }
    }
}
