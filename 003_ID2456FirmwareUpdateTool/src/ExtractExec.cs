/*
 * Unpacks a zip archive into a folder and launches a program with a command-line string. The
 * firmware update form uses both to run a packaged flashing tool.
 */
using System.IO.Compression;
using System.Diagnostics;

namespace ID2456FirmwareUpdateTool
{
    class ExtractExec
    {
        static public void ExctractZip(string zip_fn, string extract_path)
        {
            using (ZipArchive archive = ZipFile.Open(zip_fn, ZipArchiveMode.Read))
            {
                archive.ExtractToDirectory(extract_path);
            }
        }

        static public void ExecApp(string app_full_name, string param)
        {
            Process.Start(app_full_name, param);
        }
    }
}
