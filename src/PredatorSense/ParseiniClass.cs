/*
 * Reads a whole section of the program's ini file, %PROGRAMDATA%\OEM\PredatorSense\PredatorSense.ini
 * (the file that Loading reads), as key/value pairs in file order.
 */
using System;
using System.Collections.Specialized;
using System.IO;

namespace PredatorSense
{
    public static class ParseiniClass
    {
        /// <summary>
        /// Adds each "key=value" line of [section] (name matched case-insensitively) to values.
        /// Lines starting with ';' are comments. A missing file throws, as the callers expect.
        /// </summary>
        public static void ReadSectionValues(string section, NameValueCollection values)
        {
            string ini_path = Path.Combine(Environment.GetEnvironmentVariable("PROGRAMDATA"), "OEM", "PredatorSense", "PredatorSense.ini");
            bool in_section = false;
            foreach (string text in File.ReadAllLines(ini_path))
            {
                string line = text.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    in_section = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                }
                else if (in_section && !line.StartsWith(";") && line.Contains("="))
                {
                    int equal = line.IndexOf('=');
                    values.Add(line.Substring(0, equal).Trim(), line.Substring(equal + 1).Trim());
                }
            }
        }
    }
}
