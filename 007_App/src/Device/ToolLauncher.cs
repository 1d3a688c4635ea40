using System.Collections;
using System.Diagnostics;

namespace Device
{
    /// <summary>Runs an outside program (the 3rd-party test, the WIF update tool) for a task.</summary>
    internal class ToolLauncher
    {
        /// <summary>
        /// Starts file with arguments; record's entries, if any, are set as its environment. With wait
        /// it returns once the program ends or after timeout ms (-1: no limit). Returns the exit code,
        /// or -1 when it could not start or is still running.
        /// </summary>
        public int Run(string file, string arguments, Hashtable record, int timeout, bool wait)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments ?? "") { UseShellExecute = false, CreateNoWindow = true };
            if (record != null)
                foreach (DictionaryEntry entry in record)
                    info.EnvironmentVariables[entry.Key.ToString()] = entry.Value == null ? "" : entry.Value.ToString();
            try
            {
                using (Process process = Process.Start(info))
                {
                    if (!wait || !process.WaitForExit(timeout))
                        return -1;
                    return process.ExitCode;
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                return -1;
            }
        }
    }
}
