/*
 * Builds a text report for a captured image on a stored touch device, and either returns it or
 * writes it to a file.
 */
namespace Foundation
{
	internal class FrameCheckSettings
	{
		private global::CheckFramework.TouchDevice device;

		public FrameCheckSettings()
		{
			device = null;
		}

		public FrameCheckSettings(global::CheckFramework.TouchDevice value)
		{
			device = value;
		}

		public string BuildDeviceReport(string name, global::Capture.ImageData image, int frameCount, int interval = 1, bool checkDimension = false)
		{
			string text = "";
			// Image width must equal the CS channel count and height the CD count: CsStart 0 to
			// CsEnd 29 requires width 30.
			if (checkDimension && (image.GetWidth() != device.GetCsEnd() - device.GetCsStart() + 1 || image.GetHeight() != device.GetCdEnd() - device.GetCdStart() + 1))
			{
				text += "Setting of device's dimension isn't matched with input image !\r\n\r\n";
			}
			else
			{
				text = global::Capture.ImageDumpReport.BuildSampledReport(device, name, frameCount, interval, true);
			}
			return text;
		}

		public string SaveReport(string name, string path, global::Capture.ImageData image, int frameCount, bool checkDimension = false)
		{
			string text = "";
			// The dimension check follows the caller's flag.
			text += BuildDeviceReport(name, image, frameCount, 1, checkDimension);
			text += global::Capture.ImageDumpReport.BuildCsvTable(device, image, "@@ Raw Image 1");
			// With a non-empty path, the report is written to that file and an empty string is
			// returned; otherwise the text itself is returned.
			if (!string.IsNullOrEmpty(path))
			{
				System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(path);
				streamWriter.Write(text);
				streamWriter.Close();
				streamWriter.Dispose();
				return "";
			}
			return text;
		}
	}
}
