/*
 * Builds the file name and the metadata header for a CSV dump of a sensor image; neither method
 * writes a file. GenerateDumpFileName probes the target folder for the first free numbered name of
 * the day, and BuildDumpHeader reads channel counts and a channel range from the connection,
 * clamps that range to the counts and formats all of it as text lines. The value of hid.B() both
 * prefixes the file name and fills the Controller line.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Control
{
    class DumpWriter
    {
        /// <summary>
        /// Get a valid filename for dumping image.
        /// </summary>
        /// <param name="hid">SelsaTia inteface.</param>
        /// <param name="folder">Target folder path.</param>
        /// <returns></returns>
        public static string GenerateDumpFileName(DeviceConnection hid, string folder)
        {
            string text;
            // Tries suffixes 000 to 999 in order and returns the first whose combined path does
            // not exist; if _000 and _001 are present, the result ends in _002.csv. Only the bare
            // name is returned, not the folder path.
            for (int i = 0; i < 1000; i++)
            {
                text = string.Format("{0}_SelfCDump_{1:yyyy_MMdd}_{2:d3}.csv", new object[]
                {
                    hid.B(),
                    DateTime.Now,
                    i
                });
                if (!File.Exists(Path.Combine(folder, text)))
                {
                    return text;
                }
            }
            // Reached only when all 1000 numbered names are taken; this unnumbered name is
            // returned without an existence check.
            return string.Format("{0}_SelfCDump_{1:yyyy_MMdd}.csv", hid.B(), DateTime.Now);
        }

        /// <summary>
        /// Compose the additional header lines for the dumped image file.
        /// </summary>
        /// <param name="hid">SelsaTia inteface.</param>
        /// <param name="source">Diagnostic options.</param>
        /// <returns></returns>
        public static string BuildDumpHeader(DeviceConnection hid, global::Capture.ChannelDescriptor source)
        {
            int x1;
            int xn;
            int y1;
            int yn;
            int cdCount = hid.G();
            int csCount = hid.g();
            // Clamps the reported range into 0..count-1: with csCount 32, o() returning -2 and P()
            // returning 40 give X1 0 and XN 31.
            try
            {
                x1 = hid.o();
                xn = hid.P();
                y1 = hid.n();
                yn = hid.O();
                x1 = Math.Max(x1, 0);
                y1 = Math.Max(y1, 0);
                xn = Math.Min(xn, csCount - 1);
                yn = Math.Min(yn, cdCount - 1);
            }
            catch
            {
                // Any exception from the range calls falls back to the full channel range on both
                // axes.
                x1 = 0;
                xn = csCount - 1;
                y1 = 0;
                yn = cdCount - 1;
            }
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine("# SelsaTia image dump file");
            // The "s" format gives a sortable yyyy-MM-ddTHH:mm:ss timestamp.
            stringBuilder.AppendLine(DateTime.Now.ToString("s"));
            // Written as a label with no value after it.
            stringBuilder.AppendLine("Firmware version:");
            stringBuilder.AppendLine("Controller: " + hid.B());
            stringBuilder.AppendLine("N_CS: " + csCount);
            stringBuilder.AppendLine("N_CD: " + cdCount);
            // Used counts are inclusive spans: X1 0 and XN 31 give 32.
            stringBuilder.AppendLine("N_CS_USED: " + (xn - x1 + 1));
            stringBuilder.AppendLine("N_CD_USED: " + (yn - y1 + 1));
            stringBuilder.AppendLine("X1: " + x1);
            stringBuilder.AppendLine("XN: " + xn);
            stringBuilder.AppendLine("Y1: " + y1);
            stringBuilder.AppendLine("YN: " + yn);
            stringBuilder.AppendLine("Source: " + source.A());
            return stringBuilder.ToString();
        }
    }
}
