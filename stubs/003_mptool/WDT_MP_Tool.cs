// Stand-in for WDT_MP_Tool.exe, the MP flashing tool that the 003 firmware packages carry, and for the
// touch controller it flashes. Run as `WDT_MP_Tool.exe AutoRun Hide AutoExit` from its package folder:
// it flashes the Intel HEX firmware in that folder into the simulated controller (controller.ini beside
// it, or the file WDT_CONTROLLER names) and writes its log into the PASS or FAIL subfolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WDT_MP_Tool
{
    static class Program
    {
        static int Main(string[] args)
        {
            // Only the automatic run is stood in for; there is no manual window.
            if (!args.Contains("AutoRun"))
                return 2;

            // The caller may write the path with backslashes (run under MONO_IOMAP=all).
            string strDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location.Replace('\\', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.Combine(strDir, "PASS"));
            Directory.CreateDirectory(Path.Combine(strDir, "FAIL"));

            string strLog;
            bool bPass = Flash(strDir, out strLog);
            string strLogName = DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
            File.WriteAllText(Path.Combine(strDir, bPass ? "PASS" : "FAIL", strLogName), strLog + Environment.NewLine);
            return bPass ? 0 : 1;
        }

        static bool Flash(string strDir, out string strLog)
        {
            string strController = Environment.GetEnvironmentVariable("WDT_CONTROLLER") ?? Path.Combine(strDir, "controller.ini");
            Dictionary<string, string> controller = File.Exists(strController)
                ? File.ReadAllLines(strController).Where(l => !l.StartsWith(";") && l.Contains("="))
                      .ToDictionary(l => l.Split('=')[0].Trim(), l => l.Split('=')[1].Trim())
                : new Dictionary<string, string>();
            string strValue;
            if (!controller.TryGetValue("Connected", out strValue) || strValue != "1")
            {
                strLog = "Controller not found";
                return false;
            }

            string[] firmwares = Directory.GetFiles(strDir, "*.hex");
            if (firmwares.Length != 1)
            {
                strLog = "Expected one firmware file (*.hex), found " + firmwares.Length;
                return false;
            }

            // Intel HEX: ":" count(1) address(2) type(1) data(count) checksum(1); type 0 data, 1 end of file.
            long lEnd = 0, lBytes = 0;
            uint uSum = 0;
            bool bEof = false;
            string[] lines = File.ReadAllLines(firmwares[0]);
            for (int i = 0; i < lines.Length && !bEof; i++)
            {
                byte[] rec;
                try
                {
                    rec = Enumerable.Range(0, (lines[i].Length - 1) / 2)
                                    .Select(k => Convert.ToByte(lines[i].Substring(1 + 2 * k, 2), 16)).ToArray();
                }
                catch (Exception)
                {
                    rec = new byte[0];
                }
                if (!lines[i].StartsWith(":") || rec.Length < 5 || rec.Length != rec[0] + 5 || rec.Sum(b => b) % 256 != 0)
                {
                    strLog = Path.GetFileName(firmwares[0]) + ": bad record at line " + (i + 1);
                    return false;
                }
                if (rec[3] == 1)
                    bEof = true;
                else if (rec[3] == 0)
                {
                    lEnd = Math.Max(lEnd, (rec[1] << 8 | rec[2]) + rec[0]);
                    lBytes += rec[0];
                    for (int k = 4; k < rec.Length - 1; k++)
                        uSum += rec[k];
                }
            }
            if (!bEof)
            {
                strLog = Path.GetFileName(firmwares[0]) + ": no end-of-file record";
                return false;
            }

            long lFlashSize;
            if (!controller.TryGetValue("FlashSize", out strValue) || !long.TryParse(strValue, out lFlashSize) || lEnd > lFlashSize)
            {
                strLog = string.Format("{0}: image ends at 0x{1:X}, past the controller's flash ({2})", Path.GetFileName(firmwares[0]), lEnd, strValue);
                return false;
            }

            strLog = string.Format("{0}: {1} bytes flashed, checksum 0x{2:X8}", Path.GetFileName(firmwares[0]), lBytes, uSum);
            return true;
        }
    }
}
