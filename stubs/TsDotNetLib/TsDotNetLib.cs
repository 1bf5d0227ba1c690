/*
 * Stand-in for the maker's own TsDotNetLib library, which no package registry serves. It holds only
 * the members that PredatorSense calls: HKLM registry access, a text log, the named-pipe request
 * writer (one command byte, then for each value an Int32 byte count and the value's little-endian
 * bytes), a ShellExecute wrapper, and the enums and constants that the program names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace TsDotNetLib
{
    /// <summary>
    /// HKLM values in the 32-bit registry view, the view that the program's own ReadReg reads.
    /// </summary>
    public static class Registry
    {
        private static RegistryKey Open(string path, bool write)
        {
            RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            return write ? root.CreateSubKey(path) : root.OpenSubKey(path);
        }

        private static object Get(string path, string name)
        {
            try
            {
                using (RegistryKey key = Open(path, false))
                {
                    return key?.GetValue(name);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static void Set(string path, string name, object value, RegistryValueKind kind)
        {
            try
            {
                using (RegistryKey key = Open(path, true))
                {
                    key.SetValue(name, value, kind);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The DWORD value, or def when it is missing or not a number.</summary>
        public static int CheckLM(string path, string name, uint def = 0)
        {
            try
            {
                object value = Get(path, name);
                return value == null ? (int)def : Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return (int)def;
            }
        }

        public static bool ValueExistsLM(string path, string name)
        {
            return Get(path, name) != null;
        }

        /// <summary>The value as a string, or null when it is missing.</summary>
        public static string GetStringLM(string path, string name)
        {
            return Get(path, name)?.ToString();
        }

        public static void SetStringLM(string path, string name, string value)
        {
            Set(path, name, value, RegistryValueKind.String);
        }

        public static void SetValueLM(string path, string name, uint value)
        {
            Set(path, name, unchecked((int)value), RegistryValueKind.DWord);
        }

        public static void SetValueLM(string path, string name, string value)
        {
            Set(path, name, value, RegistryValueKind.String);
        }

        /// <summary>A QWORD value, or 0 when it is missing.</summary>
        public static ulong GetPat6LM(string path, string name)
        {
            try
            {
                object value = Get(path, name);
                return value == null ? 0 : unchecked((ulong)Convert.ToInt64(value));
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

    public enum LogType
    {
        FileOnly,
        FileAndConsole,
        FILE,
        INFO,
        ERROR
    }

    /// <summary>A text log: one line per entry, appended to the file given at creation.</summary>
    public class Log
    {
        private static readonly object sync = new object();
        private readonly string file;
        private readonly string appName;

        public Log(string file, string appName)
        {
            this.file = file;
            this.appName = appName;
        }

        public static void LogWrite(Log log, LogType type, string method, string message)
        {
            if (log == null)
                return;
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + log.appName + "] [" + type + "] " + method + ": " + message;
            try
            {
                lock (sync)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(log.file));
                    File.AppendAllText(log.file, line + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
            if (type == LogType.FileAndConsole)
                Console.WriteLine(line);
        }
    }

    public static class IPCMethods
    {
        /// <summary>Commands of the overclock service's pipe.</summary>
        public enum IPCCMD_TYPE
        {
            CMD_CLOSE = 0,
            CMD_SET_KBBL = 1
        }

        /// <summary>Asks the service behind Global_var.PIPE_NAME for the model name.</summary>
        public const uint t_Get_Model_Name = 1;

        public static void SendCommandByNamedPipe(PipeStream pipe, IPCCMD_TYPE command, params object[] args)
        {
            SendCommandByNamedPipe(pipe, (uint)command, args);
        }

        /// <summary>
        /// Writes one message in a single write: the command as one byte, then for each value an
        /// Int32 byte count and the value's little-endian bytes. (13, 2u) gives 0D 04000000 02000000.
        /// </summary>
        public static void SendCommandByNamedPipe(PipeStream pipe, uint command, params object[] args)
        {
            List<byte> message = new List<byte> { (byte)command };
            foreach (object arg in args ?? new object[0])
            {
                byte[] value = ToBytes(arg);
                message.AddRange(BitConverter.GetBytes(value.Length));
                message.AddRange(value);
            }
            pipe.Write(message.ToArray(), 0, message.Count);
            pipe.Flush();
        }

        private static byte[] ToBytes(object arg)
        {
            switch (arg)
            {
                case byte b: return new[] { b };
                case short s: return BitConverter.GetBytes(s);
                case ushort us: return BitConverter.GetBytes(us);
                case int i: return BitConverter.GetBytes(i);
                case uint ui: return BitConverter.GetBytes(ui);
                case long l: return BitConverter.GetBytes(l);
                case ulong ul: return BitConverter.GetBytes(ul);
                case bool bo: return BitConverter.GetBytes(bo ? 1 : 0);
                case string str: return System.Text.Encoding.Unicode.GetBytes(str);
                case byte[] bytes: return bytes;
                case Enum e: return BitConverter.GetBytes(Convert.ToInt32(e));
                default: throw new ArgumentException("Unsupported pipe value: " + arg);
            }
        }
    }

    public static class RunCmd
    {
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "ShellExecuteW")]
        private static extern IntPtr NativeShellExecute(IntPtr hwnd, string verb, string file, string args, string dir, int show);

        public static IntPtr ShellExecute(IntPtr hwnd, string verb, string file, string args, string dir, int show)
        {
            return NativeShellExecute(hwnd, verb, file, args, dir, show);
        }
    }

    public static class Global_var
    {
        public const string PIPE_NAME = "predatorsense_service_namedpipe";
    }

    public static class Constants
    {
        /// <summary>Requests of predatorsense_service_namedpipe, as the literal callers send them.</summary>
        public enum APSGCmd_Req
        {
            GetCPUFrequency = 13,
            GetTemperatureAndFanSpeed = 15
        }

        /// <summary>Window messages posted to the main window (WM_APP + n).</summary>
        public enum UIMessages
        {
            KBBL_STATE_CHANGE = 0x8005,
            ADD_NEW_MACRO = 0x8006,
            PWS_CHANGE = 0x8007,
            PWS_PERCENTAGE_CHANGE = 0x8008
        }

        /// <summary>Byte 0 of a gaming-settings WMI buffer.</summary>
        public enum gSense_Event
        {
            Light_preset = 1,
            Light_key = 2
        }

        /// <summary>Byte 1 of a Light_key buffer.</summary>
        public enum LK_SubCmd
        {
            Custom_BK_Light = 1
        }

        public enum gSense_Brightness_value
        {
            Disable = 0
        }

        /// <summary>Colour of a zone on a keyboard without RGB support.</summary>
        public enum gSense_Color_select
        {
            RED = 1,
            BLUE = 2
        }
    }

    public static class Shared
    {
        /// <summary>Overclock and GPU requests of predatorsense_service_namedpipe.</summary>
        public enum Command
        {
            GET_GPU_INFO = 18,
            GET_GPU_FAN_INFO = 19,
            SET_GPU_OC = 28,
            SET_CPU_OC = 29
        }

        public enum GPU_Freq
        {
            Normal = 1,
            Faster = 2,
            Turbo = 3
        }

        public enum CPU_Freq
        {
            Normal = 1,
            Faster = 2,
            Turbo = 3
        }
    }
}
