/*
 * Reads and changes keyboard lighting and a GPU temperature offset by sending numbered commands to
 * a local service over a named pipe, and sends a one-way notice to a per-session agent pipe. Each
 * call opens a fresh client stream and connects, then starts a Task that sends the command through
 * IPCMethods and reads a fixed-length reply. It awaits that Task and closes the stream. Replies
 * are decoded from offset 5, and a zero low byte there counts as success before any further bits
 * are read. Results land in window state: groupIndex feeds UpdateMainGroup, and sys_fan2_support
 * is set from the offset reply. Every method swallows exceptions, so a failed call leaves state as
 * it was, except the fan flag, which stays false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using TsDotNetLib;

namespace PredatorSense
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class Viper_nonOC_MainWindow : Window
    {
        public static string _imagepath = String.Empty;
        public static bool _loadingQuit = false;
        private static int KEY_LIMIT = 50;

        private enum GPU_Info_Type : int
        {
            Temperature = 1,
            Frequency = 2,
            FanSpeed = 3,
        }

        private enum OCCmd : int
        {
            kOCCmd_IsSupportOC = 1,
            kOCCmd_CPUFrequency = 2,
        }

        private delegate void ThreadsSynchronizationReader(string content);
        private delegate void ThreadsSynchronizationSelecter(ListBoxItem content);
        private delegate void ThreadsSynchronizationWriter(string content);

        /// <summary>
        /// Walks the visual tree depth first and yields matches in pre-order. It keeps descending
        /// into children that match, so nested matches are returned too. A null root yields
        /// nothing, and nothing is visited until the result is enumerated.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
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

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        #region Production class  for get & send PipeMessages
        /// <summary>
        /// Builds a four-bit zone mask from the light element of the current profile's Main.xml and
        /// sends it as command 11. It returns silently when no profile path is set or the light
        /// node is absent.
        /// </summary>
        public async void getGroupColor()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                if (System.Windows.Application.Current.Properties["currentProfilePath"] != null)
                {
                    doc.Load(System.Windows.Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                }
                else
                {
                    return;
                }
                XmlNode nodePath = doc.SelectSingleNode("ROOT/light");
                if (nodePath == null)
                {
                    return;
                }

                XmlElement lightElement = (XmlElement)nodePath;

                lightElement.GetAttribute("light1").Equals("1");
                // An attribute counts as on only when it equals "1" exactly, so a missing
                // attribute gives 0. Example: light1 and light3 on give 1 | 4 = 5.
                ulong intput = (Convert.ToUInt64(lightElement.GetAttribute("light1").Equals("1"))) | (Convert.ToUInt64(lightElement.GetAttribute("light2").Equals("1")) << 1) | (Convert.ToUInt64(lightElement.GetAttribute("light3").Equals("1")) << 2) | (Convert.ToUInt64(lightElement.GetAttribute("light4").Equals("1")) << 3);

                // Shift binds tighter than OR, so the mask moves to bit 40 (byte 5) and 0x08 fills
                // byte 0. Mask 5 becomes 0x50000000008.
                intput = intput << 40 | 0x08;

                NamedPipeClientStream cline_stream;
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                // Connect waits until the service pipe accepts a client, for 3 s at most.
                cline_stream.Connect(3000);

                // The Task is created cold and then started, so the blocking pipe write and read
                // run off the UI thread. The await brings the code back to the window's context.
                Task<int> task = new Task<int>(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 11, new object[] { intput });
                    cline_stream.WaitForPipeDrain();

                    // The reply buffer is 9 bytes, so ToInt32 at offset 5 reads exactly bytes 5 to
                    // 8.
                    byte[] rev = new byte[4 + 4 + 1];
                    cline_stream.Read(rev, 0, rev.Length);
                    int max = BitConverter.ToInt32(rev, 5);
                    return max;
                });
                task.Start();
                await task;

                cline_stream.Close();
            }
            catch (Exception)
            {
            }
        }

        // Send to service to get keyboard color 
        //returned bit setup
        //byte 0:1 for success
        //byte 1~3: Reserved
        //byte 4: desired operation
        //byte 5 ~ 8: light color
        //byte 9~11: Reserved
        //byte 12: return code. 0 for success. 
        //byte 13~15: Reserved
        //byte 16~17: version info. 0x0100 for 1.00
        //others reserved

        public async void getKeyboardColor(ulong intput)
        {
            // Sends command 10 with the caller's packed request and updates groupIndex from the
            // reply.
            try
            {
                NamedPipeClientStream cline_stream;
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                cline_stream.Connect(3000);

                Task<long> task = new Task<long>(() =>
                {
                    IPCMethods.SendCommandByNamedPipe(cline_stream, 10, new object[] { intput });
                    cline_stream.WaitForPipeDrain();

                    // The buffer is 13 bytes so that ToInt64 at offset 5 can read the eight bytes
                    // 5 to 12.
                    byte[] rev = new byte[4 + 4 + 1 + 4];
                    cline_stream.Read(rev, 0, rev.Length);
                    long max = BitConverter.ToInt64(rev, 5);
                    return max;
                });
                task.Start();
                long value = await task;

                // The low byte is reply byte 5, and zero is taken as success. UpdateMainGroup
                // below runs either way, using the previous groupIndex when the check fails.
                if ((value & 0xFF) == 0)
                {
                    // Bits 32 to 39 are reply byte 9. Example: a value of 0x0000000300000000 sets
                    // groupIndex to 3.
                    this.groupIndex = (int)((value >> 32) & 0xFF);
                }

                //更換顏色組
                this.UpdateMainGroup(this.groupIndex);
                cline_stream.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Cancels first so the polling task can end, then waits for it. The token source is
        /// disposed only after that, so it is never disposed while the task may still check it.
        /// </summary>
        private async void Viper_nonOC_MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (tokenSource != null)
                tokenSource.Cancel();

            try
            {
                await pollingTask;
                //以釋放資源
                if (tokenSource != null)
                {
                    tokenSource.Dispose();
                    tokenSource = null;
                }
            }
            catch (Exception) { }

        }

        //Send to Service to update setting for AdminAgent
        public async void SendSetAdminAgent()
        {
            try
            {
                NamedPipeClientStream client;
                // The pipe name ends with session_id, so the notice goes to the agent of this
                // window's session.
                client = new NamedPipeClientStream(".", "predatorsense_admin_agent_" + session_id, PipeDirection.InOut);
                client.Connect(3000);

                Task<int> task = new Task<int>(() =>
                {

                    // Command 5 carries no arguments, and no reply is read. The call finishes once
                    // the pipe has drained.
                    IPCMethods.SendCommandByNamedPipe(client, 5, new object[] { });
                    client.WaitForPipeDrain();


                    return 0;
                });
                task.Start();
                await task;
                client.Close();
            }
            catch (Exception)
            {
            }
        }

        //Send to service to update keyboard color 
        //src bit setup
        //byte 0: desired operation 0x08. Get Company-Defined Feature
        //byte 1~3:reserved
        //byte 4~7:color hex value
        //byte 8~11:reserved
        //byte 12:group index
        //byte 13~15:reserved
        //byte 16~17:version info. 0x0100 for 1.00
        //others reserved

        //returned bit setup
        //byte 0:1 for success
        //byte 1~3: Reserved
        //byte 4: desired operation
        //byte 5 ~ 8: Reserved
        //byte 9~11: Reserved
        //byte 12: return code. 0 for success. 
        //byte 13~15: Reserved
        //byte 16~17: version info. 0x0100 for 1.00
        //others reserved



        public async void setKeyboardColor(ulong intput)
        {
            // Nothing is sent when RGB keyboard support is off.
            if (rgb_keyboard_support)
            {
                try
                {
                    NamedPipeClientStream cline_stream;
                    cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                    cline_stream.Connect(3000);
                    Task<int> task = new Task<int>(() =>
                    {
                        // Command 16 carries the packed colour and group request. The decoded
                        // reply is returned to the Task but not examined after the await.
                        IPCMethods.SendCommandByNamedPipe(cline_stream, 16, new object[] { intput });
                        cline_stream.WaitForPipeDrain();

                        byte[] rev = new byte[4 + 4 + 1];
                        cline_stream.Read(rev, 0, rev.Length);
                        return BitConverter.ToInt32(rev, 5);
                    });
                    task.Start();
                    await task;
                    cline_stream.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public async void Get_Gaming_Sys_info(uint intput)
        {
            try
            {
                // The flag is cleared before any I/O, so a connect failure or an unsuccessful
                // reply leaves it false.
                sys_fan2_support = false;
                NamedPipeClientStream cline_stream;
                cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                cline_stream.Connect(3000);

                Task<long> task = new Task<long>(() =>
                {

                    IPCMethods.SendCommandByNamedPipe(cline_stream, 17, new object[] { intput });
                    cline_stream.WaitForPipeDrain();

                    byte[] rev = new byte[4 + 4 + 1 + 4];
                    cline_stream.Read(rev, 0, rev.Length);
                    long result = BitConverter.ToInt64(rev, 5);
                    return result;
                });
                task.Start();
                long value = await task;
                cline_stream.Close();
                // The stream is already closed at this point because only the returned value is
                // needed.
                if ((value & 0xFF) == 0)
                {
                    // Bits 24 to 31 are reply byte 8. Bit 0x10 of that byte sets the second-fan
                    // flag, so a byte 8 of 0x10 or 0x30 gives true and 0x20 gives false.
                    if (((value >> 24) & 0x10) == 0x10)
                    {
                        sys_fan2_support = true;
                    }
                    else
                    {
                        sys_fan2_support = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
