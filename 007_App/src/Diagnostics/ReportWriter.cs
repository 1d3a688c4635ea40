/*
 * Builds text reports for raw images of one device and can write them to a file. BuildImageDump
 * gives the header from FrameFormatter.FormatHeader, optionally after checking that the image
 * matches the device's channel ranges. WriteImageReport appends the formatted image and then
 * either writes the text to a file or returns it.
 */
namespace Diagnostics
{
    using App.Merging;
    using App.ParameterLinks;
    using C;
    using System.IO;

    /// <summary>
    /// Writes image reports of a device
    /// </summary>
    internal class ReportWriter
    {
        /// <summary>
        /// attr device
        /// </summary>
        private PenDevice device;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportWriter" /> class
        /// </summary>
        public ReportWriter()
        {
            this.device = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportWriter" /> class
        /// </summary>
        /// <param name="device">The device<see cref="PenDevice"/></param>
        public ReportWriter(PenDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Builds the header text of an image dump
        /// </summary>
        /// <param name="title">The title<see cref="string"/></param>
        /// <param name="image">The image<see cref="FrameImage"/></param>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="count">The count<see cref="int"/></param>
        /// <param name="checkSize">Whether the image size is compared with the device</param>
        /// <returns>The <see cref="string"/></returns>
        public string BuildImageDump(string title, FrameImage image, int index, int count = 1, bool checkSize = false)
        {
            string text = "";
            // The expected width is the inclusive Cs span and the expected height the inclusive Cd
            // span: CsStart 0 and CsEnd 31 give a width of 32. On a mismatch only a warning is
            // returned, with no header.
            if (checkSize && (image.Width() != this.device.CsEnd() - this.device.CsStart() + 1 || image.Height() != this.device.CdEnd() - this.device.CdStart() + 1))
            {
                text += "Setting of device's dimension isn't matched with input image !\r\n\r\n";
                return text;
            }

            text = FrameFormatter.FormatHeader((DeviceLink)this.device, title, index, count, true);
            return text;
        }

        /// <summary>
        /// Builds an image report and writes it to a file when a path is given
        /// </summary>
        /// <param name="title">The title<see cref="string"/></param>
        /// <param name="path">The file path<see cref="string"/></param>
        /// <param name="image">The image<see cref="FrameImage"/></param>
        /// <param name="index">The index<see cref="int"/></param>
        /// <param name="checkSize">Whether the image size is compared with the device</param>
        /// <returns>The report, or an empty string when it was written to the file</returns>
        public string WriteImageReport(string title, string path, FrameImage image, int index, bool checkSize = false)
        {
            string text = "";
            // The header is always built for a count of 1, with the size check when checkSize
            // is set.
            text += this.BuildImageDump(title, image, index, 1, checkSize);
            text += FrameFormatter.FormatImage((DeviceLink)this.device, image, "@@ Raw Image 1");
            if (!string.IsNullOrEmpty(path))
            {
                // StreamWriter replaces any existing file at the path; the text is returned only
                // when no path is given.
                using (StreamWriter writer = new StreamWriter(path))
                {
                    writer.Write(text);
                }

                return "";
            }

            return text;
        }
    }
}
