using System;
using System.IO;

namespace ini
{
    /// <summary>
    /// Reads an INI file as Windows does: sections and keys match without regard to case, and a
    /// missing file, section or key reads as "".
    /// </summary>
    public class iniFiles
    {
        private readonly string path;

        public iniFiles(string path)
        {
            this.path = path;
        }

        public string ReadString(string section, string key)
        {
            if (!File.Exists(path)) return "";

            string current = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }

                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(eq + 1).Trim();
                }
            }
            return "";
        }
    }
}
