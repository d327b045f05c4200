using System;
using System.IO;

namespace ConnectOutlookAddIn
{
    /// <summary>
    /// Reads values from an ini file ([section] and key=value lines).
    /// </summary>
    class IniFile
    {
        private string path;

        public IniFile(string iniPath)
        {
            path = iniPath;
        }

        /// <summary>
        /// Returns the value of a key in a section, or an empty string when it is absent.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(path))
                return "";
            string currentSection = "";
            foreach (string rawLine in File.ReadAllLines(path))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    currentSection = line.Substring(1, line.Length - 2).Trim();
                }
                else if (line.Contains("=") && string.Equals(currentSection, section, StringComparison.OrdinalIgnoreCase))
                {
                    int index = line.IndexOf('=');
                    if (string.Equals(line.Substring(0, index).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(index + 1).Trim();
                }
            }
            return "";
        }
    }
}
