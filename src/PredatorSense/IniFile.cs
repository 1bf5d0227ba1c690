/*
 * Wraps the Win32 private-profile calls so callers read and write section/key values in one INI
 * file, whose path is set per instance and can be swapped through FilePath.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace PredatorSense
{
    class IniFile
    {
        string filePath;
        [DllImport("Kernel32.DLL", CharSet = CharSet.Unicode, EntryPoint = "GetPrivateProfileStringW", CallingConvention = CallingConvention.StdCall, ExactSpelling = true, SetLastError = true)]
        static extern int GetPrivateProfileStringW(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("Kernel32.DLL", CharSet = CharSet.Unicode, EntryPoint = "WritePrivateProfileStringW", CallingConvention = CallingConvention.StdCall, ExactSpelling = true, SetLastError = true)]
        static extern long WritePrivateProfileStringW(string section, string key, string val, string filePath);

        public IniFile(string filePath)
        {
            this.filePath = filePath;
        }
        //Writes to ini file
        public long Write(string section, string key, string value)
        {
            // Creating the file empty with Encoding.Unicode writes a UTF-16 byte-order mark, so
            // WritePrivateProfileStringW then stores entries as UTF-16 rather than in the ANSI
            // code page.
            if (!File.Exists(filePath))
            {
                StreamWriter sw = new StreamWriter(filePath, false, Encoding.Unicode);
                sw.Close();
            }
            return WritePrivateProfileStringW(section, key, value, filePath);
        }
        //Reads from ini file
        public string Read(string section, string key)
        {
            // At most 254 characters plus the terminator fit, so longer values come back cut off;
            // a missing section or key yields the empty default.
            StringBuilder sb = new StringBuilder(255);
            GetPrivateProfileStringW(section, key, "", sb, 255, filePath);
            return sb.ToString();
        }

        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
    }
}
