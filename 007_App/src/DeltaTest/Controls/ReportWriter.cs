/*
 * Builds text reports for a device's frame and can write them to a file. SaveReport joins
 * BuildImageReport's section with a raw-image section from FrameFormatter. It then either writes
 * the text to filePath and returns an empty string, or returns the text when no path is given.
 */
using System.IO;

using App.ParameterLinks;
using C;
using Firmware;
using ConfigFiles;
using App.Merging;

namespace DeltaTest.Controls
{
    //==================================================================================================
    class ReportWriter
    {
        /// <summary>
        /// Its bounds set the expected frame size in BuildImageReport, and it is passed to every
        /// FrameFormatter call.
        /// </summary>
        private Acquisition device;

        //================================================================================
        public ReportWriter(Acquisition l)
        {
            this.device = l;
        }
        //================================================================================
        public string BuildImageReport(string name, FrameImage image, int index, int frames = 1, bool checkSize = false)
        {
            string text = "";
            // With checkSize set, the frame must measure CsEnd() - CsStart() + 1 by CdEnd() -
            // CdStart() + 1; for example, CsStart() = 0 and CsEnd() = 15 require Width() to be 16.
            // On a mismatch, a warning replaces the formatted section.
            if (checkSize)
            {
                if (image.Width() != this.device.CsEnd() - this.device.CsStart() + 1 || image.Height() != this.device.CdEnd() - this.device.CdStart() + 1)
                {
                    text += "Setting of device's dimension isn't matched with input image !\r\n\r\n";
                }
                else
                {
                    text += FrameFormatter.FormatHeader(this.device, name, index, frames, true);
                }
            }
            else
            {
                text += FrameFormatter.FormatHeader(this.device, name, index, frames, true);
            }
            return text;
        }
        //================================================================================
        public string SaveReport(string name, string filePath, FrameImage image, int index, bool checkSize = false)
        {
            string text = "";

            // The size check runs when checkSize is set.
            text += this.BuildImageReport(name, image, index, 1, checkSize);
            text += FrameFormatter.FormatImage(this.device, image, "@@ Raw Image 1");

            if (!string.IsNullOrEmpty(filePath))
            {
                // StreamWriter creates or overwrites the file. After a write, the caller gets an
                // empty string instead of the text.
                using (StreamWriter streamWriter = new StreamWriter(filePath))
                {
                    streamWriter.Write(text);
                    streamWriter.Close();
                }
                return "";
            }
            return text;
        }
    }
}
