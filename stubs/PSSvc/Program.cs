/*
 * Stand-in for PSSvc, the background service (Windows service "PSSvc") through which PredatorSense
 * does every hardware job. That service drives the laptop's hardware, a device, so it is not rebuilt:
 * this stand-in serves the named pipes that the program opens (predatorsense_service_namedpipe,
 * predatorsense_admin_agent_<session id>, gamingcenter_service and the overclock service's
 * ite_oc_service_pipe), keeps in memory what each set-command sends and answers each get-command
 * from that state, with the reply layout its callers read. Sensor readings and the state at start
 * come from PSSvc.ini beside the executable, which a tester edits. Requests and replies share
 * TsDotNetLib's wire format: one command byte, then per value an Int32 byte count and the value's
 * little-endian bytes. Started by hand it serves until a key or Ctrl+C; started by the service
 * manager it runs through ServiceBase.Run, as PSSvc and, in the same process, as the overclock
 * service ite_OC_service, which the program checks before it uses that service's pipe.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TsDotNetLib;

namespace PSSvc
{
    public static class Program
    {
        const string ServicePipe = "predatorsense_service_namedpipe";
        const string GamingCenterPipe = "gamingcenter_service";
        const string OverclockPipe = "ite_oc_service_pipe";
        const string OverclockService = "ite_OC_service";
        /// <summary>The ite_OC_service entry when run by the service manager, else null.</summary>
        static ServiceBase overclockService;
        static string AgentPipe;

        /// <summary>CommonFunction.System_Health_Information_Index (command 32) to its setting.</summary>
        static readonly string[] HealthKeys = { "CpuTemp", "SysTemp", "CpuVoltage", "SysFan1Rpm", "SysFan2Rpm", "FanGroup1Rate", "FanGroup2Rate" };

        static readonly Log _log = new Log(Path.Combine(AppContext.BaseDirectory, "PSSvc.log"), "PSSvc");
        static readonly object sync = new object();
        static Dictionary<string, string> settings = new Dictionary<string, string>();

        /// <summary>What the set-commands stored, by name; the get-commands read it back.</summary>
        static readonly Dictionary<string, ulong> state = new Dictionary<string, ulong>();

        static void Main(string[] args)
        {
            if (OperatingSystem.IsWindows() && !Environment.UserInteractive)
            {
                overclockService = new Service(OverclockService);
                ServiceBase.Run(new ServiceBase[] { new Service("PSSvc"), overclockService });
                return;
            }
            Start();
            Console.WriteLine("PSSvc stand-in is serving; press a key or Ctrl+C to stop.");
            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            if (!Console.IsInputRedirected)
            {
                new Thread(() => { Console.ReadKey(true); stop.Set(); }) { IsBackground = true }.Start();
            }
            stop.Wait();
        }

        [SupportedOSPlatform("windows")]
        class Service : ServiceBase
        {
            public Service(string name)
            {
                ServiceName = name;
            }

            protected override void OnStart(string[] args)
            {
                lock (sync)
                {
                    if (AgentPipe == null)
                    {
                        Start();
                    }
                }
            }
        }

        [DllImport("kernel32.dll")]
        static extern uint WTSGetActiveConsoleSessionId();

        static void Start()
        {
            LoadSettings();
            // Run as a service it sits in session 0, so it names the pipe after the active console
            // session, the user's; AgentSession overrides either.
            int session = overclockService != null ? (int)WTSGetActiveConsoleSessionId() : Process.GetCurrentProcess().SessionId;
            AgentPipe = "predatorsense_admin_agent_" + Number("AgentSession", session);
            state["group"] = (ulong)Number("Group", 1);
            state["system config"] = 14 | (ulong)Number("TurboButton", 1) << 8 | (ulong)Number("CpuFanAuto", 1) << 16
                                   | (ulong)Number("SysFanAuto", 1) << 24 | (ulong)Number("S3Lighting", 0) << 32;
            foreach (string name in new[] { ServicePipe, AgentPipe, GamingCenterPipe, OverclockPipe })
            {
                Task.Run(() => Listen(name));
                Log.LogWrite(_log, LogType.FileAndConsole, "Start", "listening on " + name);
            }
        }

        /// <summary>
        /// Accept loop of one pipe: a new server instance waits for each connection, and each
        /// connection is served on its own task, so clients never wait for each other.
        /// </summary>
        static async Task Listen(string name)
        {
            try
            {
                while (true)
                {
                    NamedPipeServerStream server = new NamedPipeServerStream(name, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                    await server.WaitForConnectionAsync();
                    _ = Task.Run(() => Serve(name, server));
                }
            }
            catch (Exception ex)
            {
                Log.LogWrite(_log, LogType.FileAndConsole, name, "Stopped listening: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the request with one large read, answers in one write (or not at all when its
        /// caller reads nothing), then waits for the client to close before closing this end, so
        /// the reply is never dropped unread.
        /// </summary>
        static void Serve(string name, NamedPipeServerStream server)
        {
            using (server)
            {
                try
                {
                    byte[] request = new byte[4096];
                    int length = server.Read(request, 0, request.Length);
                    if (length <= 0)
                    {
                        return;
                    }
                    List<byte[]> args = Parse(request, length);
                    object[] reply;
                    lock (sync)
                    {
                        LoadSettings();
                        reply = Handle(name, request[0], args);
                    }
                    Log.LogWrite(_log, LogType.FileAndConsole, name, "command " + request[0] + " (" + string.Join(", ", args.Select(a => a.Length > 8 ? BitConverter.ToString(a) : "0x" + Value(a).ToString("X"))) + ") -> "
                        + (reply == null ? "no reply" : string.Join(", ", reply.Select(r => r is byte[] b ? BitConverter.ToString(b) : r is int i ? i.ToString() : "0x" + ((ulong)r).ToString("X")))));
                    if (reply != null)
                    {
                        IPCMethods.SendCommandByNamedPipe(server, request[0], reply);
                    }
                    try
                    {
                        while (server.Read(request, 0, request.Length) > 0)
                        {
                        }
                    }
                    catch (IOException)
                    {
                        // The client closed with bytes of the reply left unread (the overclock
                        // pipe's caller reads 8 of 9); that ends the connection as well.
                    }
                }
                catch (Exception ex)
                {
                    Log.LogWrite(_log, LogType.FileAndConsole, name, "Exception: " + ex.Message);
                }
            }
        }

        /// <summary>The values of a request: after the command byte, an Int32 byte count and the bytes, per value.</summary>
        static List<byte[]> Parse(byte[] request, int length)
        {
            List<byte[]> args = new List<byte[]>();
            int pos = 1;
            while (pos + 4 <= length)
            {
                int size = BitConverter.ToInt32(request, pos);
                pos += 4;
                if (size < 0 || pos + size > length)
                {
                    break;
                }
                args.Add(request.Skip(pos).Take(size).ToArray());
                pos += size;
            }
            return args;
        }

        /// <summary>A value's little-endian bytes as a number (a uint and a ulong 0 read the same).</summary>
        static ulong Value(byte[] arg)
        {
            byte[] bytes = new byte[8];
            Array.Copy(arg, bytes, Math.Min(arg.Length, 8));
            return BitConverter.ToUInt64(bytes, 0);
        }

        static object[] Handle(string pipe, byte command, List<byte[]> args)
        {
            ulong arg = args.Count > 0 ? Value(args[0]) : 0;
            if (pipe == ServicePipe)
            {
                switch (command)
                {
                    case (byte)IPCMethods.t_Get_Model_Name:
                        // Its caller reads 52 bytes: 5 of framing, then the name padded to 47.
                        byte[] model = new byte[47];
                        byte[] text = Encoding.ASCII.GetBytes(settings.TryGetValue("ModelName", out string modelName) ? modelName : "");
                        Array.Copy(text, model, Math.Min(text.Length, model.Length));
                        return new object[] { model };
                    case 9:
                        SetSystemInfo(arg);
                        return Int(0);
                    case 10:
                        // Low byte 0 = OK, bits 32-39 the active group, bits 40-47 the discrete GPU
                        // byte that function 8 last set.
                        return new object[] { Get("group") << 32 | ((Get("function 8") >> 40) & 0xFF) << 40 };
                    case 11:
                        return Store("zone mask", arg, Int(0));
                    case 13:
                        return Int(Number("CpuMHz", 0));
                    case 15:
                        return new object[] { Field("CpuTemp"), Field("CpuFanRpm"), Field("SysTemp"), Field("SysFan1Rpm"), Field("SysFan2Rpm") };
                    case 16:
                        return Store("rgb keyboard", arg, Int(0));
                    case 17:
                        return new object[] { Number("SysFan2Support", 0) == 1 ? 1UL << 28 : 0UL };
                    case 18:
                        return Int(arg == 1 ? Number("GpuTemp") : arg == 2 ? Number("GpuMHz") : -1);
                    case 19:
                        // The Viper windows' GPU fan reading (13 bytes) and GPULibraryClass.GetGraphicCount
                        // (9 bytes) both send 19 with no value, so they can't be told apart: this
                        // answers the fan reading, and a 9-byte reader gets its low 4 bytes.
                        return new object[] { Field("GpuFanRpm") };
                    case 20:
                        return Int(Number("GpuMHz"));
                    case 21:
                        // Without a value it is the splash's hello; with a GPU index, the max clock.
                        return Int(args.Count == 0 ? 0 : Number("GpuMaxMHz"));
                    case 22:
                        return Int(Number("GpuLoad"));
                    case 23:
                        return Int(Number("GpuTemp"));
                    case 24:
                        return Int(Number("GpuFanRpm"));
                    case 25:
                        return Int(Number("GpuMaxFanRpm"));
                    case 26:
                        return Int(Number("CoprocStatus"));
                    case 27:
                        return Store("gpu overclock level", arg, Int(0));
                    case (byte)Shared.Command.SET_GPU_OC:
                        return Store("gpu oc", arg, null);
                    case (byte)Shared.Command.SET_CPU_OC:
                        return Store("cpu oc", arg, null);
                    case 30:
                        return new object[] { WmiBuffer() };
                    case 31:
                        SetSystemInfo(arg);
                        return new object[] { WmiBuffer() };
                    case 32:
                        return Int(arg < (ulong)HealthKeys.Length ? Number(HealthKeys[arg]) : -1);
                }
            }
            else if (pipe == AgentPipe)
            {
                switch (command)
                {
                    case 3:
                        return Store("sticky key", arg, null);
                    case 4:
                        return Store("audio profile", arg, null);
                    case 5:
                        return Store("fan session max", Get("fan session max") + 1, null);
                    case 6:
                        return Store("osd " + arg, args.Count > 1 ? Value(args[1]) : 0, null);
                }
            }
            else if (pipe == GamingCenterPipe)
            {
                ulong area = arg & 0xFFFF;
                byte[] b;
                switch (command)
                {
                    case 16:
                        // Status, pattern, speed, delay and type: bytes 2, 3, 5, 6, 7 of what 18 set.
                        b = BitConverter.GetBytes(Get("led behaviour " + area));
                        return Reply(0, b[2], b[3], b[5], b[6], b[7]);
                    case 17:
                        // Red, green, blue and luminance: bytes 2 to 5 of what 19 set.
                        b = BitConverter.GetBytes(Get("led rgb " + area));
                        return Reply(0, b[2], b[3], b[4], b[5]);
                    case 18:
                        return Store("led behaviour " + area, arg, Reply(0));
                    case 19:
                        return Store("led rgb " + area, arg, Reply(0));
                    case 21:
                        // Turbo button, CPU fan auto, system fan auto and S3 lighting: bytes 1 to 4 of what 22 set.
                        b = BitConverter.GetBytes(Get("system config"));
                        return Reply(0, b[1], b[2], b[3], b[4]);
                    case 22:
                        return Store("system config", arg, Reply(0));
                }
            }
            else if (pipe == OverclockPipe)
            {
                switch (command)
                {
                    case (byte)IPCMethods.IPCCMD_TYPE.CMD_SET_KBBL:
                        return Store("kbbl", arg, Int(0));
                    case (byte)IPCMethods.IPCCMD_TYPE.CMD_CLOSE:
                        // The program waits for ite_OC_service to stop, then relaunches it; the
                        // stand-in stops that service entry (its pipes go on) and starts it again.
                        if (OperatingSystem.IsWindows() && overclockService != null)
                        {
                            Task.Run(() =>
                            {
                                overclockService.Stop();
                                Thread.Sleep(3000);
                                new ServiceController(OverclockService).Start();
                            });
                        }
                        return null;
                }
            }
            Log.LogWrite(_log, LogType.FileAndConsole, pipe, "unknown command " + command);
            return null;
        }

        /// <summary>
        /// The gaming-settings value of commands 9 and 31 (Win32API.PSSetWMI): byte 0 is the
        /// function (gSense_Event), stored per function. Function 1 with a group in byte 1 makes it
        /// the active group (with 0 there it is the full fan, on/off in byte 2); function 2 with
        /// Custom_BK_Light in byte 1 carries the backlight zone colours in the 17-byte buffer
        /// (zone A in 2-4, B in 6-8, C in 12-14, D in 16, 11 and 15); the state keeps its low 8
        /// bytes and the log shows all 17.
        /// </summary>
        static void SetSystemInfo(ulong value)
        {
            byte[] data = BitConverter.GetBytes(value);
            state["function " + data[0]] = value;
            if (data[0] == (byte)Constants.gSense_Event.Light_preset && data[1] >= 1 && data[1] <= 3)
            {
                state["group"] = data[1];
            }
            if (data[0] == (byte)Constants.gSense_Event.Light_key && data[1] == (byte)Constants.LK_SubCmd.Custom_BK_Light)
            {
                state["backlight"] = value;
            }
        }

        /// <summary>The 17-byte reply of commands 30 and 31: [0] Light_preset, [1] active group, [12] power limit.</summary>
        static byte[] WmiBuffer()
        {
            byte[] buffer = new byte[17];
            buffer[0] = (byte)Constants.gSense_Event.Light_preset;
            buffer[1] = (byte)Get("group");
            buffer[12] = (byte)Number("PowerLimit", 20);
            return buffer;
        }

        static object[] Store(string key, ulong value, object[] reply)
        {
            state[key] = value;
            return reply;
        }

        static ulong Get(string key)
        {
            return state.TryGetValue(key, out ulong value) ? value : 0;
        }

        static object[] Int(int value)
        {
            return new object[] { value };
        }

        /// <summary>One UInt64 whose bytes, from the low one, are the given bytes (byte 0 lands at reply offset 5).</summary>
        static object[] Reply(params byte[] bytes)
        {
            byte[] value = new byte[8];
            Array.Copy(bytes, value, bytes.Length);
            return new object[] { BitConverter.ToUInt64(value, 0) };
        }

        /// <summary>A reading field of commands 15 and 19: low byte 0 = valid, the value shifted left by 8; low byte 1 when there is no reading.</summary>
        static ulong Field(string key)
        {
            int value = Number(key);
            return value < 0 ? 1UL : (ulong)value << 8;
        }

        static int Number(string key, int def = -1)
        {
            return settings.TryGetValue(key, out string text) && int.TryParse(text, out int value) ? value : def;
        }

        /// <summary>Reads PSSvc.ini beside the executable: key=value lines, ';' starts a comment line.</summary>
        static void LoadSettings()
        {
            Dictionary<string, string> loaded = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "PSSvc.ini")))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && !line.TrimStart().StartsWith(";"))
                    {
                        loaded[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogWrite(_log, LogType.FileAndConsole, "LoadSettings", "Exception: " + ex.Message);
            }
            settings = loaded;
        }
    }
}
