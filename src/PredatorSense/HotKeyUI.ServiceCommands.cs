/*
 * Reads the saved lighting flags and sends lighting, keyboard LED, power and fan commands to a
 * local service over named pipes, then applies the replies to the window. Each sender opens a
 * fresh pipe, connects on the caller's thread, and does the write, drain and fixed-size read on a
 * pool task. It closes the pipe only after that task completes. Two replies change the window: a
 * group index passed to UpdateMainGroup, and a flag that shows or hides the second-fan labels
 * through the dispatcher. Any failure is swallowed, so a failed command leaves the window
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Xml;
using System.Xml.XPath;
using Microsoft.Win32;
using TsDotNetLib;

namespace PredatorSense
{
	public partial class HotKeyUI : Window, IComponentConnector
	{
		/// <summary>
		/// Rebuilds the lighting command from Main.xml under the current profile path and sends it
		/// as command 11, the same command set_light_status uses. Nothing is sent when no profile
		/// path is set or there is no light node.
		/// </summary>
		private async void show_light_status()
		{
			try
			{
				if (Application.Current.Properties["currentProfilePath"] != null)
				{
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.XmlResolver = null;
					xmlDocument.Load((string)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
					XmlNode xmlNode = xmlDocument.SelectSingleNode("ROOT/light");
					if (xmlNode != null)
					{
						XmlElement xmlElement = (XmlElement)xmlNode;
						// Each attribute equal to "1" sets one bit (light1 is bit 0 through light4
						// is bit 3), and the four bits move to bit 40 before the low byte is set
						// to 8. Shift binds tighter than OR. For example, light1 and light3 on
						// gives 0b0101, so the value is (5 << 40) | 8.
						ulong intput = (Convert.ToUInt64(xmlElement.GetAttribute("light1").Equals("1")) | (Convert.ToUInt64(xmlElement.GetAttribute("light2").Equals("1")) << 1) | (Convert.ToUInt64(xmlElement.GetAttribute("light3").Equals("1")) << 2) | (Convert.ToUInt64(xmlElement.GetAttribute("light4").Equals("1")) << 3)) << 40 | 8;
						NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
						// Connect blocks the calling thread until the service pipe accepts, for
						// 3 s at most.
						cline_stream.Connect(3000);
						Task<int> task = new Task<int>(delegate
						{
							IPCMethods.SendCommandByNamedPipe(cline_stream, 11, new object[1] { intput });
							cline_stream.WaitForPipeDrain();
							byte[] buffer = new byte[9];
							cline_stream.Read(buffer, 0, buffer.Length);
							// The 9-byte reply holds a 32-bit value at bytes 5 to 8, and the
							// caller awaits it but ignores it.
							return BitConverter.ToInt32(buffer, 5);
						});
						task.Start();
						await task;
						cline_stream.Close();
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public static string _imagepath = string.Empty;
		public static bool _loadingQuit = false;

		/// <summary>
		/// Shows the three second-fan labels. Checking only the title keeps repeated calls from
		/// resetting visibility.
		/// </summary>
		private void fk()
		{
			if (FROSTCORE_rpm_title.Visibility != Visibility.Visible)
			{
				FROSTCORE_rpm_title.Visibility = Visibility.Visible;
				FROSTCORE_rpm.Visibility = Visibility.Visible;
				FROSTCORE_rpm_unit.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Hides the three second-fan labels and keeps their layout space, because Hidden is used
		/// rather than Collapsed.
		/// </summary>
		private void fl()
		{
			if (FROSTCORE_rpm_title.Visibility != Visibility.Hidden)
			{
				FROSTCORE_rpm_title.Visibility = Visibility.Hidden;
				FROSTCORE_rpm.Visibility = Visibility.Hidden;
				FROSTCORE_rpm_unit.Visibility = Visibility.Hidden;
			}
		}

		private async void set_light_status(ulong intput)
		{
			try
			{
				NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
				cline_stream.Connect(3000);
				Task<int> task = new Task<int>(delegate
				{
					IPCMethods.SendCommandByNamedPipe(cline_stream, 11, new object[1] { intput });
					cline_stream.WaitForPipeDrain();
					byte[] buffer = new byte[9];
					cline_stream.Read(buffer, 0, buffer.Length);
					return BitConverter.ToInt32(buffer, 5);
				});
				task.Start();
				await task;
				cline_stream.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Does nothing unless rgb_keyboard_support is set. Otherwise it sends the value as command
		/// 16.
		/// </summary>
		private async void set_rgb_kblight(ulong intput)
		{
			try
			{
				if (!rgb_keyboard_support)
				{
					return;
				}
				NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
				cline_stream.Connect(3000);
				Task<int> task = new Task<int>(delegate
				{
					IPCMethods.SendCommandByNamedPipe(cline_stream, 16, new object[1] { intput });
					cline_stream.WaitForPipeDrain();
					byte[] buffer = new byte[9];
					cline_stream.Read(buffer, 0, buffer.Length);
					return BitConverter.ToInt32(buffer, 5);
				});
				task.Start();
				await task;
				cline_stream.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Sends command 10 and reads a 13-byte reply with a 64-bit value at offset 5.
		/// </summary>
		private async void set_internal_speaker_volume(ulong intput)
		{
			try
			{
				NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
				cline_stream.Connect(3000);
				Task<long> task = new Task<long>(delegate
				{
					IPCMethods.SendCommandByNamedPipe(cline_stream, 10, new object[1] { intput });
					cline_stream.WaitForPipeDrain();
					byte[] buffer = new byte[13];
					cline_stream.Read(buffer, 0, buffer.Length);
					return BitConverter.ToInt64(buffer, 5);
				});
				task.Start();
				long result = 0L;
				result = await task;
				// A zero low byte marks success, and then bits 32 to 39 hold the new group. For
				// example, a result of 0x0000000200000000 sets groupIndex to 2. On any other
				// result UpdateMainGroup still runs with the previous groupIndex.
				if ((result & 0xFF) == 0L)
				{
					groupIndex = (int)((result >> 32) & 0xFF);
				}
				base.Dispatcher.Invoke(new Action(() => UpdateMainGroup(groupIndex)));
				cline_stream.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Sends command 9 and discards the reply.
		/// </summary>
		private async void SetWMI(ulong intput)
		{
			try
			{
				NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
				cline_stream.Connect(3000);
				Task<int> task = new Task<int>(delegate
				{
					IPCMethods.SendCommandByNamedPipe(cline_stream, 9, new object[1] { intput });
					cline_stream.WaitForPipeDrain();
					byte[] buffer = new byte[9];
					cline_stream.Read(buffer, 0, buffer.Length);
					return BitConverter.ToInt32(buffer, 5);
				});
				task.Start();
				await task;
				cline_stream.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Uses a per-session agent pipe named with session_id rather than the service pipe. It
		/// sends command 5 with no arguments and reads no reply.
		/// </summary>
		private async void set_fan_session_max()
		{
			try
			{
				NamedPipeClientStream client = new NamedPipeClientStream(".", "predatorsense_admin_agent_" + session_id, PipeDirection.InOut);
				client.Connect(3000);
				Task<int> task = new Task<int>(delegate
				{
					IPCMethods.SendCommandByNamedPipe(client, 5, new object[0]);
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

		private async void Get_Gaming_Sys_info(uint intput)
		{
			try
			{
				// Cleared first so that a failed call or an error reply leaves the second fan
				// treated as unsupported.
				sys_fan2_support = false;
				NamedPipeClientStream cline_stream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
				cline_stream.Connect(3000);
				Task<long> task = new Task<long>(delegate
				{
					IPCMethods.SendCommandByNamedPipe(cline_stream, 17, new object[1] { intput });
					cline_stream.WaitForPipeDrain();
					byte[] buffer = new byte[13];
					cline_stream.Read(buffer, 0, buffer.Length);
					return BitConverter.ToInt64(buffer, 5);
				});
				task.Start();
				long result = 0L;
				result = await task;
				cline_stream.Close();
				if ((result & 0xFF) == 0L)
				{
					// Support is bit 28 of the result. For example, a result of 0x10000000 shifted
					// right by 24 gives 0x10, which masked with 16 equals 16.
					if (((result >> 24) & 16) == 16)
					{
						sys_fan2_support = true;
					}
					else
					{
						sys_fan2_support = false;
					}
				}
				if (sys_fan2_support)
				{
					// Dispatcher.Invoke runs fk or fl on the window's thread, because the labels
					// can only be changed there.
					base.Dispatcher.Invoke(new Action(fk));
				}
				else
				{
					base.Dispatcher.Invoke(new Action(fl));
				}
			}
			catch (Exception)
			{
			}
		}

		private enum OCCmd
		{
			/// <summary>
			/// Later members count up from 1, so kOCCmd_CPUFrequency is 2.
			/// </summary>
			kOCCmd_IsSupportOC = 1,
			kOCCmd_CPUFrequency,
		}

		private delegate void ThreadsSynchronizationReader(string content);

		private delegate void ThreadsSynchronizationWriter(string content);

		private delegate void ThreadsSynchronizationSelecter(ListBoxItem content);

		private static int KEY_LIMIT = 50;

		/// <summary>
		/// Cancels the token, waits for pollingTask to finish, and only then disposes and clears
		/// tokenSource, so the running loop never sees a disposed source. If the await throws, the
		/// catch skips the disposal step.
		/// </summary>
		private async void StopPollingAsync()
		{
			try
			{
				if (tokenSource != null)
				{
					tokenSource.Cancel();
				}
				await pollingTask;
				if (tokenSource != null)
				{
					tokenSource.Dispose();
					tokenSource = null;
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
