using System;

using CheckFramework;
using Capture;

using System.IO;
using System.Windows.Forms;

namespace App.FlashImage
{
    class ImageReportWriter
    {
        private TouchDevice device;

        public ImageReportWriter(TouchDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Before Acq EL image convert to Log String
        /// </summary>
        /// <param name="title">샘플 정보 Title</param>
        /// <param name="image">Raw Image 정보</param>
        /// <returns>Image Data 값을 String으로 출력</returns>
        public string FormatReport(string title, ImageData image, int index, int step = 1, bool checkSize = false)// Data
        {
            string result = "";

            if (checkSize)
            {
                if (image.Width() != (this.device.XEnd() - this.device.XStart() + 1) || image.Height() != (this.device.YEnd() - this.device.YStart() + 1))
                {
                    result += "Setting of device's dimension isn't matched with input image !\r\n\r\n";
                    return result;
                }
            }
            result = ImageDumpReport.BuildSampledReport(this.device, title, index, step, true);

            return result;
        }

        public string ExportReport(string title, string path, ImageData image, int index, bool checkSize = false)// File save
        {
            string result = "";

            // FormatReport is called with the default step 1 and the given checkSize
            // argument.
            result += FormatReport(title, image, index, 1, checkSize);
            result += ImageDumpReport.BuildCsvTable(this.device, image, "@@ Raw Image 1");

            // With a path, the text is written to the file, overwriting it, and an empty string is
            // returned; otherwise the text is returned.
            if (!string.IsNullOrEmpty(path))
            {
                using (StreamWriter sw = new StreamWriter(path))
                {
                    sw.Write(result);
                    sw.Close();
                }
                return "";
            }
            else
                return result;
        }
    }
}
