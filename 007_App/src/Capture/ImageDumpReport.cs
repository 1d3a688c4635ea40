/*
 * Produces the text of an image dump CSV: a free file name, a metadata block for a dump or a
 * sampled acquisition, and a labeled table of one image with its average. The two metadata
 * builders read the same device values and clamp the range the same way. They differ only in their
 * option line and closing count lines. BuildCsvTable takes the text built so far and appends the
 * table, using the same swap and flip settings the metadata reports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Capture {
    internal class ImageDumpReport {
        public static string BuildUniqueFileName(global::Control.DeviceConnection device, string folder) {
            // Tries suffixes 000 to 999 under today's date and returns the first name not yet
            // present in folder; index 7 formats as 007 through d3. Only the bare file name is
            // returned, not the combined path.
            for (int index = 0; index < 1000; index++) {
                string fileName = string.Format("{0}_ImageDump_{1:yyyy_MMdd}_{2:d3}.csv", (object)device.B(), (object)DateTime.Now, (object)index);
                if (!File.Exists(Path.Combine(folder, fileName))) {
                    return fileName;
                }
            }
            // When all thousand names exist, the suffix-less name is returned without checking
            // whether it exists too.
            string fallbackName = string.Format("{0}_ImageDump_{1:yyyy_MMdd}.csv", (object)device.B(), (object)DateTime.Now);
            return fallbackName;
        }
        public static string BuildDumpReport(global::Control.DeviceConnection device, ChannelDescriptor channel, bool dumpAll, bool includeHeader = true, int imageCount = 1) {
            int firstCs;
            int lastCs;
            int firstCd;
            int lastCd;
            int cdCount = device.G();
            int csCount = device.g();
            // A throw from any of the four range reads resets the range to the full grid. The two
            // count reads above sit outside the try, so a throw there reaches the caller.
            try {
                firstCs = device.o();
                lastCs = device.P();
                firstCd = device.n();
                lastCd = device.O();
                // A last index beyond the count raises the count so the range fits: with csCount
                // 10 and lastCs 12, csCount becomes 13. When lastCs equals csCount, the count is
                // left alone and the Min below pulls lastCs back to 9.
                if (lastCs > csCount) {
                    csCount = lastCs + 1;
                }
                if (lastCd > cdCount) {
                    cdCount = lastCd + 1;
                }
                firstCs = Math.Max(firstCs, 0);
                firstCd = Math.Max(firstCd, 0);
                lastCs = Math.Min(lastCs, csCount - 1);
                lastCd = Math.Min(lastCd, cdCount - 1);
            } catch {
                firstCs = 0;
                lastCs = csCount - 1;
                firstCd = 0;
                lastCd = cdCount - 1;
            }
            // A full dump replaces the device range even when it was read without error.
            if (dumpAll) {
                firstCs = 0;
                lastCs = csCount - 1;
                firstCd = 0;
                lastCd = cdCount - 1;
            }
            StringBuilder report = new StringBuilder();
            if (includeHeader) {
                report.AppendLine("## " + channel.A() + " Image Dump");
                string version = Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion;
                report.AppendLine("Solrovia Image Format by " + Process.GetCurrentProcess().MainModule.ModuleName.TrimEnd(Enumerable.ToArray<char>((IEnumerable<char>)".exe")) + " - v" + version.ToString());
            }
            report.AppendLine("DateTime: " + DateTime.Now.ToString("yyMMdd") + "_" + DateTime.Now.ToString("HHmmss"));
            report.AppendLine("Controller: " + device.a());
            report.AppendLine("FirmwareVersion: " + device.C());
            if (device.E() != null) {
                report.AppendLine("TrackingId: " + device.d());
            }
            report.AppendLine("NCsCd: " + csCount.ToString() + ", " + cdCount.ToString());
            // Used counts are inclusive: firstCs 2 and lastCs 9 give 8.
            report.AppendLine("NCsCdUsed: " + (lastCs - firstCs + 1).ToString() + ", " + (lastCd - firstCd + 1).ToString());
            report.AppendLine("X1XnY1Yn: " + firstCs.ToString() + ", " + lastCs.ToString() + ", " + firstCd.ToString() + ", " + lastCd.ToString());
            report.AppendLine("Option: " + (dumpAll ? "Dump All Channels" : "Dump Used Channels"));
            // Flag names are joined with trailing spaces, and TrimEnd with an empty array strips
            // trailing white space, so FlipX and FlipY together print as "FlipX FlipY". With no
            // flag set, the line reads Normal.
            string setting = (device.Q() ? "FlipX " : "");
            setting = setting + (device.q() ? "FlipY " : "");
            setting = setting + (device.p() ? "SwapXY" : "");
            report.AppendLine("DisplaySetting: " + (setting == "" ? "Normal" : setting).TrimEnd(new char[0]));
            report.AppendLine("ImageOrientation: Panel Display");
            report.AppendLine("NumImage: " + imageCount.ToString());
            return report.ToString();
        }
        /// <summary>
        /// Uses the same range logic as BuildDumpReport but has no full-dump option. It ends with
        /// the sample and acquired counts in place of the orientation and image-count lines.
        /// </summary>
        public static string BuildSampledReport(global::Control.DeviceConnection device, string title, int sampleCount, int acquiredCount, bool includeHeader = true) {
            int firstCs;
            int lastCs;
            int firstCd;
            int lastCd;
            int cdCount = device.G();
            int csCount = device.g();
            try {
                firstCs = device.o();
                lastCs = device.P();
                firstCd = device.n();
                lastCd = device.O();
                if (lastCs > csCount) {
                    csCount = lastCs + 1;
                }
                if (lastCd > cdCount) {
                    cdCount = lastCd + 1;
                }
                firstCs = Math.Max(firstCs, 0);
                firstCd = Math.Max(firstCd, 0);
                lastCs = Math.Min(lastCs, csCount - 1);
                lastCd = Math.Min(lastCd, cdCount - 1);
            } catch {
                firstCs = 0;
                lastCs = csCount - 1;
                firstCd = 0;
                lastCd = cdCount - 1;
            }
            StringBuilder report = new StringBuilder();
            if (includeHeader) {
                report.AppendLine("## " + title + " Image Dump");
                string version = Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion;
                report.AppendLine("Solrovia Image Format by " + Process.GetCurrentProcess().MainModule.ModuleName.TrimEnd(Enumerable.ToArray<char>((IEnumerable<char>)".exe")) + " - v" + version.ToString());
            }
            report.AppendLine("DateTime: " + DateTime.Now.ToString("yyMMdd") + "_" + DateTime.Now.ToString("HHmmss"));
            report.AppendLine("Controller: " + device.a());
            report.AppendLine("FirmwareVersion: " + device.C());
            if (device.E() != null) {
                report.AppendLine("TrackingId: " + device.d());
            }
            report.AppendLine("NCsCd: " + csCount.ToString() + ", " + cdCount.ToString());
            report.AppendLine("NCsCdUsed: " + (lastCs - firstCs + 1).ToString() + ", " + (lastCd - firstCd + 1).ToString());
            report.AppendLine("X1XnY1Yn: " + firstCs.ToString() + ", " + lastCs.ToString() + ", " + firstCd.ToString() + ", " + lastCd.ToString());
            report.AppendLine("Option: Dump Used Channels");
            string setting = (device.Q() ? "FlipX " : "");
            setting = setting + (device.q() ? "FlipY " : "");
            setting = setting + (device.p() ? "SwapXY" : "");
            report.AppendLine("DisplaySetting: " + (setting == "" ? "Normal" : setting).TrimEnd(new char[0]));
            report.AppendLine("SampleNum: " + sampleCount.ToString());
            report.AppendLine("NumImageAcquired: " + acquiredCount.ToString());
            return report.ToString();
        }
        public static string BuildCsvTable(global::Control.DeviceConnection device, ImageData image, string text) {
            bool swapXY = device.p();
            bool flipX = device.Q();
            bool flipY = device.q();
            // With swapXY the origins trade places, so n() numbers the columns and o() numbers the
            // rows, and the CD and CS prefixes trade with them.
            int firstColumn = swapXY ? device.n() : device.o();
            int firstRow = swapXY ? device.o() : device.n();
            string columnPrefix = swapXY ? "CD" : "CS";
            string rowPrefix = swapXY ? "CS" : "CD";
            string header = "    ,";
            text += "\r\n";
            for (int column = 0; column < image.A(); column++) {
                // flipX numbers columns from the far end: with firstColumn 3 and four columns the
                // labels read CS06, CS05, CS04, CS03. D2 pads to two digits, but wider numbers
                // print in full.
                header = header + columnPrefix + (flipX ? (firstColumn + image.A() - 1 - column) : (firstColumn + column)).ToString("D2") + ",";
            }
            text = text + header + "\r\n";
            double sum = 0.0;
            for (int row = 0; row < image.a(); row++) {
                // Starting at -1 gives each row one extra pass that writes its label before the
                // values. flipY numbers rows the same way flipX numbers columns.
                for (int column = -1; column < image.A(); column++) {
                    if (column < 0) {
                        text = text + rowPrefix + (flipY ? (firstRow + image.a() - 1 - row) : (firstRow + row)).ToString("D2") + ",";
                    } else {
                        float value = image.A(column, row);
                        // A period as the decimal mark keeps a locale's comma from splitting one
                        // value across two cells.
                        text = text + value.ToString(CultureInfo.InvariantCulture) + ",";
                        sum += (double)value;
                    }
                }
                text += "\r\n";
            }
            // The divisor counts only value cells, not the label column.
            sum /= (double)(image.a() * image.A());
            // The average uses the invariant culture, as do the cell values above.
            text = text + "Average," + sum.ToString("F1", CultureInfo.InvariantCulture) + "\r\n";
            return text + "\r\n";
        }
    }
}
