using System;
using System.Collections.Generic;
using System.IO;

namespace DrasaVio
{
    /// <summary>
    /// Reads "key=value" lines under "[section]" headers. Values come back trimmed and with any
    /// trailing comment left in place; a missing file, section or key reads as "".
    /// </summary>
    class IniFile
    {
        Dictionary<string, string> values = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

        public IniFile (string path)
        {
            if (!File.Exists (path))
                return;

            string section = "";
            foreach (string raw in File.ReadAllLines (path)) {
                string line = raw.Trim ();
                if (line.StartsWith ("[") && line.EndsWith ("]"))
                    section = line.Substring (1, line.Length - 2).Trim ();
                else if (line.IndexOf ('=') > 0 && !line.StartsWith (";") && !line.StartsWith ("#")) {
                    int eq = line.IndexOf ('=');
                    values [section + "\n" + line.Substring (0, eq).Trim ()] = line.Substring (eq + 1).Trim ();
                }
            }
        }

        public string ReadIni (string section, string key)
        {
            return values.TryGetValue (section + "\n" + key, out string value) ? value : "";
        }
    }
}
