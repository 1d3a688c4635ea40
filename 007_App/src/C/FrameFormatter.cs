using System.Text;
using App.Merging;

namespace C
{
    /// <summary>The text sections of an image report: a header naming the capture and the device, and an image's values.</summary>
    internal static class FrameFormatter
    {
        /// <summary>"@@ name index", the number of frames it holds and, with withDevice, the device's identity.</summary>
        public static string FormatHeader(DeviceLink device, string name, int index, int frames, bool withDevice)
        {
            StringBuilder text = new StringBuilder();
            text.Append("@@ " + name + " " + index + "\r\n");
            text.Append("Frames: " + frames + "\r\n");
            if (withDevice && device != null)
                text.Append(device.Identity() + "\r\n");
            text.Append("\r\n");
            return text.ToString();
        }

        /// <summary>The title line, then one line per image row, values separated by commas.</summary>
        public static string FormatImage(DeviceLink device, FrameImage image, string title)
        {
            return title + "\r\n" + image.ToText() + "\r\n";
        }
    }
}
