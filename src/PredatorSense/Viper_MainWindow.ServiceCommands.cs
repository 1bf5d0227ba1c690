/*
 * Builds command values from the saved profile and sends them to a local service over named pipes,
 * then reads back fixed-size replies. Every sender opens a fresh client connection and writes one
 * command through IPCMethods.SendCommandByNamedPipe. It then waits for the pipe to drain, reads a
 * reply of known length on a thread pool task and closes the pipe. Replies are decoded from byte
 * offset 5 onward, and two of them update shared window state: sys_fan2_support and groupIndex.
 * The methods catch every exception, so a failed exchange leaves that state as it was; all but the
 * two backlight writes (Write_KB_BL_async, awaited for the answer) are async void.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.ServiceProcess;
using System.Xml;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using TsDotNetLib;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace PredatorSense
{
    public partial class Viper_MainWindow : Window
    {
        public static string _imagepath = string.Empty;
        public static Boolean _loadingQuit = false; //for loading.xaml
        static int KEY_LIMIT = 50;

        /// <summary>
        /// Walks the visual tree depth first and yields each matching element before any of its
        /// descendants. A null root yields nothing, and the walk is lazy, so it happens only as the
        /// caller enumerates.
        /// </summary>
        public IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Recursion goes into every child, matching or not, so matches nested inside
                    // non-matching containers are still found.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        #region linkkeyboard

        /// <summary>
        /// Reads light1 to light4 from Main.xml in the current profile folder, packs them into one
        /// value and sends it as command 11. It does nothing if no profile path is set, or the file
        /// can't be read or has no ROOT/light element. It returns the service's answer, or -1 when nothing was sent.
        /// </summary>
        private async Task<int> Write_KB_BL_async()
        {
            if (System.Windows.Application.Current.Properties["currentProfilePath"] != null)
            {
                XmlDocument xmlDoc2 = new XmlDocument();
                try { xmlDoc2.Load(System.Windows.Application.Current.Properties["currentProfilePath"] + "\\Main.xml"); }
                catch (Exception) { return -1; }
                XmlNode xmlNodeRoot2 = xmlDoc2.SelectSingleNode("ROOT/light");
                if (xmlNodeRoot2 != null)
                {
                    XmlElement xmlElementRoot = (XmlElement)xmlNodeRoot2;
                    xmlElementRoot.GetAttribute("light1").Equals("1");
                    // Each attribute counts as on only when it is exactly "1", with light1 as bit
                    // 0 up to light4 as bit 3. Example: light1="1", light3="1" and the others "0"
                    // give 1 | 4 = 5.
                    ulong intput = Convert.ToUInt64(xmlElementRoot.GetAttribute("light1").Equals("1"))
                                                                | (Convert.ToUInt64(xmlElementRoot.GetAttribute("light2").Equals("1"))) << 1
                                                                | (Convert.ToUInt64(xmlElementRoot.GetAttribute("light3").Equals("1"))) << 2
                                                                | (Convert.ToUInt64(xmlElementRoot.GetAttribute("light4").Equals("1"))) << 3;
                    // The four light bits move up to bits 40 to 43 and the low bits are set to
                    // 0x8. Continuing the example, 5 << 40 | 0x8 = 0x50000000008.
                    intput = (intput << 40) | 0x8;
                    try
                    {
                        var cline_stream = new NamedPipeClientStream(
                           ".", // local machine
                           "predatorsense_service_namedpipe",
                           PipeDirection.InOut);

                        // Connect runs on the calling thread; only the send, drain and read move
                        // to the thread pool.
                        cline_stream.Connect(3000);
                        var task = Task.Run(() =>
                        {
                            IPCMethods.SendCommandByNamedPipe(cline_stream, 11, intput);
                            cline_stream.WaitForPipeDrain();
                            var recv_struct = new Byte[9];
                            cline_stream.Read(recv_struct, 0, recv_struct.Length);

                            // The 9-byte reply is read with one Read call, and its bytes 5 to 8
                            // are taken as an int.
                            return BitConverter.ToInt32(recv_struct, 5);
                        });
                        int id = await task;
                        cline_stream.Close();
                        return id;
                    }
                    catch (Exception) { }
                }
            }
            return -1;
        }

        #endregion

        #region
        /// <summary>
        /// Does the same exchange as the profile-driven overload, but sends a value built by the
        /// caller as command 11 and reads no file.
        /// </summary>
        private async Task<int> Write_KB_BL_async(ulong intput)
        {
            try
            {
                var cline_stream = new NamedPipeClientStream(
                   ".", // local machine
                   "predatorsense_service_namedpipe",
                   PipeDirection.InOut);

                cline_stream.Connect(3000);
                var task = Task.Run(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 11, intput);
                    cline_stream.WaitForPipeDrain();
                    var recv_struct = new Byte[9];
                    cline_stream.Read(recv_struct, 0, recv_struct.Length);

                    return BitConverter.ToInt32(recv_struct, 5);
                });
                int id = await task;
                cline_stream.Close();
                return id;
            }
            catch (Exception) { }
            return -1;
        }

        /// <summary>
        /// Uses the pipe name from Global_var rather than the literal used by the other senders,
        /// and sends t_Get_Model_Name with no value.
        /// </summary>
        private async void Connect_PredatorSense_Service()
        {
            try
            {
                var cline_stream = new NamedPipeClientStream(
                   ".", // local machine
                   Global_var.PIPE_NAME,
                   PipeDirection.InOut);

                cline_stream.Connect(3000);
                var task = Task.Run(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, IPCMethods.t_Get_Model_Name);
                    cline_stream.WaitForPipeDrain();
                    // The reply length is fixed at 16 + 36 bytes, and the task returns 0 whatever
                    // arrives, so this method passes no model data to its caller.
                    var recv_struct = new Byte[16 + 36];
                    cline_stream.Read(recv_struct, 0, recv_struct.Length);

                    return 0;
                });
                await task;

                cline_stream.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Talks to a per-session pipe whose name ends in "_" followed by session_id, sends command
        /// 5 with no value and reads no reply.
        /// </summary>
        private async void connect_session()
        {
            try
            {
                var cline_stream = new NamedPipeClientStream(
                   ".", // local machine
                   "predatorsense_admin_agent" + '_' + session_id,
                   PipeDirection.InOut);

                cline_stream.Connect(3000);
                var task = Task.Run(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 5);
                    cline_stream.WaitForPipeDrain();

                    return 0;
                });
                await task;

                cline_stream.Close();
            }
            catch (Exception) { }
        }

        public async void set_rgb_kblight(ulong intput)
        {
            // When rgb_keyboard_support is false, no connection is made at all.
            if (this.rgb_keyboard_support)
            {
                try
                {
                    var cline_stream = new NamedPipeClientStream(
                       ".", // local machine
                       "predatorsense_service_namedpipe",
                       PipeDirection.InOut);

                    cline_stream.Connect(3000);
                    var task = Task.Run(() =>
                    {
                        IPCMethods.SendCommandByNamedPipe(cline_stream, 16, intput);
                        cline_stream.WaitForPipeDrain();
                        var recv_struct = new Byte[9];
                        cline_stream.Read(recv_struct, 0, recv_struct.Length);

                        return BitConverter.ToInt32(recv_struct, 5);
                    });
                    await task;

                    cline_stream.Close();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Sends command 17 and reads a 13-byte reply whose bytes 5 to 12 form a long.
        /// </summary>
        public async void Get_Gaming_Sys_info(uint intput)
        {
            // Reset first, so a failed connection, a failed read or a non-zero status all leave
            // the second-fan flag false.
            this.sys_fan2_support = false;
            try
            {
                var cline_stream = new NamedPipeClientStream(
                   ".", // local machine
                   "predatorsense_service_namedpipe",
                   PipeDirection.InOut);

                cline_stream.Connect(3000);
                var task = Task.Run(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 17, intput);
                    cline_stream.WaitForPipeDrain();
                    var recv_struct = new Byte[13];
                    cline_stream.Read(recv_struct, 0, recv_struct.Length);

                    return BitConverter.ToInt64(recv_struct, 5);
                });
                var res = await task;

                cline_stream.Close();
                // A zero low byte is treated as success, and only then are the feature bits
                // checked.
                if ((res & 0xff) == 0)
                {
                    // Shift binds tighter than &, so this tests bit 28 of the reply. Example: res
                    // = 0x10000000 gives a low byte of 0 and (res >> 24) & 0x10 = 0x10, so the
                    // flag is set.
                    if ((res >> 24 & 0x10) == 0x10)
                    {
                        this.sys_fan2_support = true;
                    }
                    else
                    {
                        this.sys_fan2_support = false;
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Stops the polling work shared through tokenSource and pollingTask. It requests
        /// cancellation, waits for the task to finish, then disposes the source and clears the
        /// field.
        /// </summary>
        public async void UpdateMainGroup_keyboard_load()
        {
            try
            {
                if (tokenSource != null)
                {
                    tokenSource.Cancel();
                }
                // Awaiting after Cancel lets the polling task end before its token source is
                // disposed. An exception from the cancelled task goes to the catch below, which
                // also skips the disposal.
                await pollingTask;
                if (tokenSource != null)
                {
                    tokenSource.Dispose();
                    tokenSource = null;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends command 9 with the given value and reads a 9-byte reply; nothing in the reply
        /// changes window state.
        /// </summary>
        public async void UpdateMainGroup_keyboard(ulong intput)
        {
            try
            {
                var cline_stream = new NamedPipeClientStream(
                   ".", // local machine
                   "predatorsense_service_namedpipe",
                   PipeDirection.InOut);

                cline_stream.Connect(3000);
                var task = Task.Run(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 9, intput);
                    cline_stream.WaitForPipeDrain();
                    var recv_struct = new Byte[9];
                    cline_stream.Read(recv_struct, 0, recv_struct.Length);

                    return BitConverter.ToInt32(recv_struct, 5);
                });
                await task;
                cline_stream.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends command 10, then refreshes the main group display from the service's answer.
        /// </summary>
        public async void UpdateMainGroup_keyboard_flush(ulong intput)
        {
            try
            {
                var cline_stream = new NamedPipeClientStream(
                   ".", // local machine
                   "predatorsense_service_namedpipe",
                   PipeDirection.InOut);

                cline_stream.Connect(3000);
                var task = Task.Run(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 10, intput);
                    cline_stream.WaitForPipeDrain();
                    var recv_struct = new Byte[13];
                    cline_stream.Read(recv_struct, 0, recv_struct.Length);

                    return BitConverter.ToInt64(recv_struct, 5);
                });
                var res = await task;

                // On a zero status byte, the group index comes from bits 32 to 39. Example: res =
                // 0x0000000300000000 gives groupIndex 3.
                if ((res & 0xff) == 0)
                {
                    groupIndex = (int)((res >> 32) & 0xff);
                }
                // Runs even when the status byte is non-zero; in that case the groupIndex already
                // stored is shown again.
                UpdateMainGroup(groupIndex);
                cline_stream.Close();
            }
            catch (Exception) { }
        }

        #endregion
    }
}
