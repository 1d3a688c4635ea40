using System;
using System.Collections.Generic;
using System.IO;

namespace DeltaTest.Controls
{
    /// <summary>
    /// One INI file read and written the way the profile-string calls do: sections and keys match
    /// without case, a value in double quotes loses them on read, and writing a null value removes
    /// the key. WriteString quotes the value so that leading and trailing blanks survive.
    /// </summary>
    public class IniFile
    {
        public string Path { get; }

        public IniFile(string path)
        {
            Path = path;
        }

        public string ReadValue(string key, string section, string defaultValue)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, section, key, out _);
            if (index < 0)
                return defaultValue;
            string line = lines[index];
            string value = line.Substring(line.IndexOf('=') + 1).Trim();
            if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                value = value.Substring(1, value.Length - 2);
            return value;
        }

        public void WriteValue(string key, string value, string section)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int index = FindKey(lines, section, key, out sectionEnd);
            if (value == null)
            {
                if (index >= 0)
                    lines.RemoveAt(index);
            }
            else if (index >= 0)
                lines[index] = key + "=" + value;
            else
            {
                if (sectionEnd < 0)
                {
                    lines.Add("[" + section + "]");
                    sectionEnd = lines.Count;
                }
                lines.Insert(sectionEnd, key + "=" + value);
            }
            File.WriteAllLines(Path, lines);
        }

        public void WriteString(string key, string value, string section)
        {
            WriteValue(key, "\"" + value + "\"", section);
        }

        private List<string> ReadLines()
        {
            return File.Exists(Path) ? new List<string>(File.ReadAllLines(Path)) : new List<string>();
        }

        /// <summary>
        /// Returns the line of the key, or -1; sectionEnd is the line after the section's last
        /// entry, or -1 when the section is absent.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    inSection = string.Equals(line.TrimEnd(']').Substring(1).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                        sectionEnd = i + 1;
                    continue;
                }
                if (!inSection)
                    continue;
                if (line.Length > 0)
                    sectionEnd = i + 1;
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
