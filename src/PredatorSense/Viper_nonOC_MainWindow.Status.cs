/*
 * Code-behind for the main window: it shows sensor readings, switches the temperature unit, turns
 * the four keyboard light zones on and off, and inserts timed entries into the macro list. On
 * load, funcWindow_Loaded reads settings from HKLM, picks the unit and the images, and starts a
 * polling task that queries the service pipe every five seconds. The polling task posts each
 * reading back to the dispatcher. Zone toggles run in a fixed order: update the UI, save to
 * Main.xml and the registry via SaveXmlKBBL, then push the colours to the hardware via setKBBL.
 * Profile selection and new-profile creation go through profileName_SelectionChanged and
 * Select_New_Profile. Nearly every handler swallows its own exceptions, so a failure only skips
 * the rest of that handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Pipes;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Xml;
using Microsoft.Win32;
using static PredatorSense.CommonFunction;
using static PredatorSense.Win32API;
using static TsDotNetLib.RunCmd;

namespace PredatorSense
{
	public partial class Viper_nonOC_MainWindow : Window, IComponentConnector
	{
		/// <summary>
		/// Adds a new time entry holding oldTime to the macro list, just after the selected row or
		/// at the end if nothing is selected, and then selects it. Recording is switched off first
		/// and both recording buttons are disabled, so the list is edited only while no recording
		/// runs.
		/// </summary>
		public void insertTimeFunc(string oldTime)
		{
			try
			{
				record_onoff(false);
				recording_start_Button.IsEnabled = false;
				recording_stop_Button.IsEnabled = false;
				listBoxView.IsEnabled = true;
				dataItem dataItem = new dataItem(0);
				dataItem.keyin.Text = oldTime;
				dataItem.setDeleteBTag(dataItem);
				dataItem.oldValue = oldTime;
				// Delegate.Combine here works like +=: the item's execute and rewrite events call
				// back into this window's ParentWPF_method and callback_rewriteXML.
				dataItem.ExecuteMethod = (EventHandler)Delegate.Combine(dataItem.ExecuteMethod, new EventHandler(ParentWPF_method));
				dataItem.ExecuteMethod_callBackreWrite = (EventHandler)Delegate.Combine(dataItem.ExecuteMethod_callBackreWrite, new EventHandler(callback_rewriteXML));
				// SelectedIndex -1 means no row is selected. Example: with 3 rows and none
				// selected the item goes to index 3; with row 1 selected it goes to index 2, and
				// the selection moves there.
				if (listBoxView.SelectedIndex == -1)
				{
					listBoxView.Items.Add(dataItem);
					listBoxView.SelectedIndex = listBoxView.Items.Count - 1;
				}
				else
				{
					listBoxView.Items.Insert(listBoxView.SelectedIndex + 1, dataItem);
					listBoxView.SelectedIndex++;
				}
				listBoxView.ScrollIntoView(dataItem);
				dataItem.Focus();
				// Focus is set once more on the item's keyin box after a short delay from a worker
				// thread. The selected item is passed as the thread argument.
				new Thread(ListViewItemDelayFocus).Start(listBoxView.SelectedItem);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Runs on a worker thread. It waits 100 ms, then focuses the entry's keyin text box on the
		/// UI thread. From the worker thread CheckAccess is false, so the Invoke branch is the one
		/// normally taken. Any failure, including a bad cast of data, is ignored.
		/// </summary>
		private void ListViewItemDelayFocus(object data)
		{
			try
			{
				dataItem selectData = (dataItem)data;
				Thread.Sleep(100);
				if (Dispatcher.CheckAccess())
				{
					selectData.keyin.Focus();
				}
				else
				{
					Dispatcher.Invoke(delegate
					{
						selectData.keyin.Focus();
					});
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Waits 100 ms and then puts Select_macro back into the selectBox text through the
		/// dispatcher. If called on the UI thread, the Sleep would stall the window for that time.
		/// </summary>
		private void Combobox_Delay_ReText(object data)
		{
			try
			{
				Thread.Sleep(100);
				Dispatcher.Invoke(delegate
				{
					selectBox.Text = Select_macro;
				});
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Saves one zone's on/off state (light is an attribute name such as "light1") into the
		/// ROOT/light element of the current profile's Main.xml. It then mirrors the same 1 or 0
		/// into the light_setting registry key. Nothing is written unless KBBackLight_State reads 1
		/// and a currentProfilePath is set.
		/// </summary>
		private void SaveXmlKBBL(CheckBox Item, string light)
		{
			try
			{
				if (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "KBBackLight_State", 0u) != 1)
				{
					return;
				}
				if (Application.Current.Properties["currentProfilePath"] == null)
				{
					return;
				}
				XmlDocument xmlDocument = new XmlDocument();
				// A null XmlResolver stops the loader from fetching external resources named by
				// the file.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load((string)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
				XmlNode xmlNode = xmlDocument.SelectSingleNode("ROOT/light");
				if (xmlNode != null)
				{
					XmlElement xmlElement = (XmlElement)xmlNode;
					// If the attribute is missing, attributeNode is null and the next assignment
					// throws. The catch then drops the whole save, so neither the file nor the
					// registry changes.
					XmlAttribute attributeNode = xmlElement.GetAttributeNode(light);
					if (Item.IsChecked.Value)
					{
						attributeNode.Value = "1";
					}
					else
					{
						attributeNode.Value = "0";
					}
					xmlDocument.Save((string)Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
					uint value = (uint)(Item.IsChecked.Value ? 1 : 0);
					TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", light, value);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The eight onOff handlers share one pattern: show or hide the zone image, enable or
		/// disable its colour button, swap the switch image, persist the state, then call setKBBL.
		/// setKBBL reads all four checkboxes, so the checkbox must already hold its new state when
		/// it runs.
		/// </summary>
		private void onOffA_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				lightA.Visibility = Visibility.Visible;
				onOffA_Color_Button.IsEnabled = true;
				UpdateImage(onOffA, "btn_switch_bg_on.png");
				SaveXmlKBBL((CheckBox)sender, "light1");
				setKBBL();
			}
			catch (Exception)
			{
			}
		}

		private void onOffA_Unchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				lightA.Visibility = Visibility.Collapsed;
				onOffA_Color_Button.IsEnabled = false;
				UpdateImage(onOffA, "btn_switch_bg_off.png");
				SaveXmlKBBL((CheckBox)sender, "light1");
				setKBBL();
			}
			catch (Exception)
			{
			}
		}

		private void onOffB_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				lightB.Visibility = Visibility.Visible;
				onOffB_Color_Button.IsEnabled = true;
				UpdateImage(onOffB, "btn_switch_bg_on.png");
				SaveXmlKBBL((CheckBox)sender, "light2");
				setKBBL();
			}
			catch (Exception)
			{
			}
		}

		private void onOffB_Unchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				lightB.Visibility = Visibility.Collapsed;
				onOffB_Color_Button.IsEnabled = false;
				UpdateImage(onOffB, "btn_switch_bg_off.png");
				SaveXmlKBBL((CheckBox)sender, "light2");
				setKBBL();
			}
			catch (Exception)
			{
			}
		}

		private void onOffC_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				lightC.Visibility = Visibility.Visible;
				onOffC_Color_Button.IsEnabled = true;
				UpdateImage(onOffC, "btn_switch_bg_on.png");
				SaveXmlKBBL((CheckBox)sender, "light3");
				setKBBL();
			}
			catch (Exception)
			{
			}
		}

		private void onOffC_Unchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				lightC.Visibility = Visibility.Collapsed;
				onOffC_Color_Button.IsEnabled = false;
				UpdateImage(onOffC, "btn_switch_bg_off.png");
				SaveXmlKBBL((CheckBox)sender, "light3");
				setKBBL();
			}
			catch (Exception)
			{
			}
		}

		private void onOffD_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				lightD.Visibility = Visibility.Visible;
				onOffD_Color_Button.IsEnabled = true;
				UpdateImage(onOffD, "btn_switch_bg_on.png");
				SaveXmlKBBL((CheckBox)sender, "light4");
				setKBBL();
			}
			catch (Exception)
			{
			}
		}

		private void onOffD_Unchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				lightD.Visibility = Visibility.Collapsed;
				onOffD_Color_Button.IsEnabled = false;
				UpdateImage(onOffD, "btn_switch_bg_off.png");
				SaveXmlKBBL((CheckBox)sender, "light4");
				setKBBL();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Sends the current zone colours and on/off states to the keyboard by one of two paths.
		/// When Get_CurrentModelID_companyID returns true, it builds a 64-byte colour buffer for
		/// ProgrammingMode.SetAllColor. Otherwise, if the KBBL_ID value exists, it builds a bit
		/// pattern and passes it to setKBBL(ulong) when it differs from the stored one.
		/// </summary>
		private async void setKBBL()
		{
			if (Get_CurrentModelID_companyID())
			{
				try
				{
					byte[] buf = new byte[64]
					{
						2,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue,
						byte.MaxValue
					};
					// The buffer holds three blocks of channels with a stride of 4 per zone: red
					// at 1/5/9/13, green at 17/21/25/29, blue at 33/37/41/45, for zones A to D.
					// Example: if zone B is (180,0,0), then buf[5]=180, buf[21]=0 and buf[37]=0.
					buf[1] = (byte)KB_Color_Line_A.R;
					buf[5] = (byte)KB_Color_Line_B.R;
					buf[9] = (byte)KB_Color_Line_C.R;
					buf[13] = (byte)KB_Color_Line_D.R;
					buf[17] = (byte)KB_Color_Line_A.G;
					buf[21] = (byte)KB_Color_Line_B.G;
					buf[25] = (byte)KB_Color_Line_C.G;
					buf[29] = (byte)KB_Color_Line_D.G;
					buf[33] = (byte)KB_Color_Line_A.B;
					buf[37] = (byte)KB_Color_Line_B.B;
					buf[41] = (byte)KB_Color_Line_C.B;
					buf[45] = (byte)KB_Color_Line_D.B;
					// Each switched-off zone has all three of its channel bytes overwritten with
					// 255, whatever colour is stored for it.
					if (!onOffA.IsChecked.Value)
					{
						buf[1] = byte.MaxValue;
						buf[17] = byte.MaxValue;
						buf[33] = byte.MaxValue;
					}
					if (!onOffB.IsChecked.Value)
					{
						buf[5] = byte.MaxValue;
						buf[21] = byte.MaxValue;
						buf[37] = byte.MaxValue;
					}
					if (!onOffC.IsChecked.Value)
					{
						buf[9] = byte.MaxValue;
						buf[25] = byte.MaxValue;
						buf[41] = byte.MaxValue;
					}
					if (!onOffD.IsChecked.Value)
					{
						buf[13] = byte.MaxValue;
						buf[29] = byte.MaxValue;
						buf[45] = byte.MaxValue;
					}
					buf[4] = 255;
					buf[8] = 255;
					buf[12] = 255;
					buf[16] = 255;
					buf[20] = 255;
					buf[24] = 255;
					buf[28] = 255;
					buf[32] = 255;
					buf[36] = 255;
					buf[40] = 255;
					buf[44] = 255;
					buf[48] = 255;
					ProgrammingMode.SetAllColor(buf);
					// This checks the raw text of Main.xml, not the parsed XML. Only a literal
					// "<vivid_color />" triggers storing the four colours as recent_color1..4 and
					// reading them back into g_recent_color. If currentProfilePath is null,
					// ToString throws here, after SetAllColor has already run.
					if (System.IO.File.ReadAllText(Application.Current.Properties["currentProfilePath"].ToString() + "\\Main.xml").Contains("<vivid_color />"))
					{
						TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color1", ColorToRGB(KB_Color_Line_A).ToString());
						TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color2", ColorToRGB(KB_Color_Line_B).ToString());
						TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color3", ColorToRGB(KB_Color_Line_C).ToString());
						TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color4", ColorToRGB(KB_Color_Line_D).ToString());
						for (int i = 0; i < 4; i++)
						{
							g_recent_color[i] = TsDotNetLib.Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color" + (i + 1));
						}
					}
					// The WASD preview swatch always shows zone A's colour.
					wasd_recent.Background = null;
					wasd_recent.Background = new SolidColorBrush(KB_Color_Line_A);
				}
				catch (Exception)
				{
				}
			}
			else if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "KBBL_ID"))
			{
				UInt64 num = 0uL;
				// pat6 is the pattern stored under KBBL_ID. The loop below compares it bit by bit
				// with the newly built one.
				UInt64 pat6 = TsDotNetLib.Registry.GetPat6LM("SOFTWARE\\OEM\\PredatorSense", "KBBL_ID");
				// _S starts from the rgb_background state and the four colours in rgb_setting_obj.
				// Each zone that is switched off gets its own activeDevice bit set in _S.state via
				// OSD_Notice.SetBit.
				Script_Interpreter _S = default(Script_Interpreter);
				_S.state = globalScriptState.rgb_background;
				_S.isFixed = fixedEffectR.IsChecked.Value;
				_S.color_A = rgb_setting_obj.color_1_rgb;
				_S.color_B = rgb_setting_obj.color_2_rgb;
				_S.color_C = rgb_setting_obj.color_3_rgb;
				_S.color_D = rgb_setting_obj.color_4_rgb;
				if (!onOffA.IsChecked.Value)
				{
					OSD_Notice.SetBit(ref _S.state, activeDevice.Logo);
				}
				if (!onOffB.IsChecked.Value)
				{
					OSD_Notice.SetBit(ref _S.state, activeDevice.Lightbar);
				}
				if (!onOffC.IsChecked.Value)
				{
					OSD_Notice.SetBit(ref _S.state, activeDevice.Pad);
				}
				if (!onOffD.IsChecked.Value)
				{
					OSD_Notice.SetBit(ref _S.state, activeDevice.Logo_2);
				}
				if (_S.state == 0L)
				{
					_S.state = globalScriptState.rgb_background;
				}
				// Only the low 8 bits are compared. For each bit j that differs between the stored
				// and the new pattern, KB_Color_Line_RGB[j] is made visible. When the window is
				// visible this goes through Dispatcher.Invoke; otherwise the property is set
				// directly.
				num = _S.state;
				for (int j = 0; j < 8; j++)
				{
					if (OSD_Notice.GetBit(pat6, j) != OSD_Notice.GetBit(num, j))
					{
						try
						{
							if (base.IsVisible)
							{
								Dispatcher.Invoke(delegate
								{
									KB_Color_Line_RGB[j].Visibility = Visibility.Visible;
								});
							}
							else
							{
								KB_Color_Line_RGB[j].Visibility = Visibility.Visible;
							}
						}
						catch (Exception)
						{
						}
					}
				}
				// The hardware write happens only when the pattern actually changed. It runs on a
				// pool thread so the UI thread is not held during the write.
				if (pat6 != num)
				{
					await Task.Run(delegate
					{
						setKBBL(num);
					});
				}
			}
		}

		/// <summary>
		/// Packs a WriteRGBInfo from rgb_setting_obj: time, style, the fixed-effect flag (read
		/// through its dispatcher, since setKBBL() may call this on a pool thread) and the four
		/// colours, with background, overlay, shuffle and count left at 0. It hands the result
		/// to setBacklight on a pool thread. After a 10 ms pause it repaints WASD_KB with zone A's
		/// temp colour through its dispatcher, using full alpha whatever the alpha of
		/// KB_Color_Line_A_Temp.
		/// </summary>
		private async void setKBBL(ulong intput)
		{
			WriteRGBInfo w = new WriteRGBInfo();
			w.config = intput;
			w.background = 0uL;
			w.overlay = 0uL;
			w.time = (long)rgb_setting_obj.time;
			w.style = rgb_setting_obj.style;
			w.isFixed = fixedEffectR.Dispatcher.Invoke(() => fixedEffectR.IsChecked.Value);
			w.shuffle = 0u;
			w.count = 0u;
			w.colors = new List<Color>();
			w.colors.Add(rgb_setting_obj.color_1_rgb);
			w.colors.Add(rgb_setting_obj.color_2_rgb);
			w.colors.Add(rgb_setting_obj.color_3_rgb);
			w.colors.Add(rgb_setting_obj.color_4_rgb);
			// Only when config equals exactly 63, all four colours are replaced by transparent
			// black and background is set to 1. Any other value keeps the colours from
			// rgb_setting_obj.
			if (w.config == 63)
			{
				w.colors[0] = Color.FromArgb(0, 0, 0, 0);
				w.colors[1] = Color.FromArgb(0, 0, 0, 0);
				w.colors[2] = Color.FromArgb(0, 0, 0, 0);
				w.colors[3] = Color.FromArgb(0, 0, 0, 0);
				w.background = 1uL;
			}
			await Task.Run(delegate
			{
				setBacklight(w);
				Thread.Sleep(10);
				WASD_KB.Dispatcher.Invoke(delegate
				{
					WASD_KB.Fill = new SolidColorBrush(Color.FromArgb(byte.MaxValue, KB_Color_Line_A_Temp.R, KB_Color_Line_A_Temp.G, KB_Color_Line_A_Temp.B));
				});
			});
		}

		/// <summary>
		/// Index 0 of the profile combo opens the new-profile flow; any other index switches to
		/// that profile. The stored profile name is the text after the last ':' plus 2 characters.
		/// Example: "System.Windows.Controls.ListBoxItem: Gaming" becomes "Gaming", because
		/// ListBoxItem.ToString is the type name, ": ", then the content.
		/// </summary>
		private void profileName_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				ComboBox comboBox = (ComboBox)sender;
				if (comboBox.SelectedIndex == 0)
				{
					string ref_name = string.Empty;
					// Select_New_Profile returns false in two cases. The typed name may already
					// exist as a folder, and then ref_name holds that name. Or an exception
					// occurred, and then ref_name stays empty. In both cases the name is stored
					// and applied, and edit mode is toggled.
					if (!Select_New_Profile(ref ref_name))
					{
						Application.Current.Properties["currentProfileName"] = ref_name;
						profileName_SelectionChanged_Action(ref_name);
						edit_Click(null, null);
					}
				}
				else
				{
					ListBoxItem listBoxItem = (ListBoxItem)comboBox.SelectedItem;
					string text = profileName.SelectedItem.ToString().Substring(profileName.SelectedItem.ToString().LastIndexOf(':') + 2);
					Application.Current.Properties["currentProfileName"] = text;
					profileName_SelectionChanged_Action(listBoxItem.Content.ToString());
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Shows the new-profile dialog modally over a visible mask rectangle, which is hidden
		/// again once the dialog closes. On OK with a fresh name, it calls edit_Click and then
		/// creates the profile folder through CreateNewProfile. On cancel it reloads the profile
		/// names.
		/// </summary>
		private bool Select_New_Profile(ref string ref_name)
		{
			string text = string.Empty;
			try
			{
				bg_mask_Rectangle.Visibility = Visibility.Visible;
				Popup_New_Hotkey_Profile popup_New_Hotkey_Profile = new Popup_New_Hotkey_Profile(mainDir, 0, "");
				popup_New_Hotkey_Profile.Owner = this;
				popup_New_Hotkey_Profile.ShowDialog();
				bg_mask_Rectangle.Visibility = Visibility.Hidden;
				if (popup_New_Hotkey_Profile.DialogResult.Value)
				{
					text = popup_New_Hotkey_Profile.GetNewPorfileName();
					string text2 = string.Empty;
					text2 = System.IO.Path.Combine(mainDir, text);
					// An existing folder under mainDir means the profile already exists. The combo
					// entry whose name matches ignoring case is selected instead, and false tells
					// the caller to switch to it.
					if (System.IO.Directory.Exists(text2))
					{
						for (int i = 0; i < profileName.Items.Count; i++)
						{
							string text3 = profileName.Items[i].ToString().Substring(profileName.Items[i].ToString().LastIndexOf(':') + 2);
							if (text3.ToLower() == text.ToLower())
							{
								profileName.SelectedIndex = i;
								break;
							}
						}
						ref_name = text;
						return false;
					}
					edit_Click(null, null);
					CreateNewProfile(text, true);
				}
				else
				{
					reloadProfileName();
				}
				popup_New_Hotkey_Profile.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Startup sequence after the window loads: read the system info, register the WMI event,
		/// choose the temperature unit, load all images and start the polling task. Then handle the
		/// first launch, load the recent colours and set up the zone colour controls. All steps
		/// share one try block, so one throw skips every later step.
		/// </summary>
		private void funcWindow_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				Get_Gaming_Sys_info(0u);
				WMIRegisterEvent();
				mainUI.Visibility = Visibility.Visible;
				// If DegreeC is missing it is created as 1, so a first run shows Celsius.
				// Afterwards only a stored 1 means Celsius; any other value, or a failed read (0),
				// means Fahrenheit.
				if (!TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC"))
				{
					TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 1u);
					_degreeC = true;
				}
				else
				{
					_degreeC = ReadReg("SOFTWARE\\OEM\\PredatorSense", "DegreeC") == 1;
				}
				if (_degreeC)
				{
					UpdateImage(btn_DegreeC, "btn_cf_c_on.png");
					UpdateImage(btn_DegreeF, "btn_cf_f_off.png");
				}
				else
				{
					UpdateImage(btn_DegreeC, "btn_cf_c_off.png");
					UpdateImage(btn_DegreeF, "btn_cf_f_on.png");
				}
				CPU_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				GPU_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				SYSTEM_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				UpdateImage(main_bg, "bg.png");
				UpdateImage(title, "title.png");
				UpdateImage(armor, "bg_armor.png");
				UpdateImage(logo, "logo.png");
				UpdateImage(Klogo, "logo.png");
				UpdateImage(heart, "heart.png");
				// Model_Name_1st picks the laptop image file. If that image fails to load, or the
				// value is missing, the fixed default image is used.
				if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "Model_Name_1st"))
				{
					string stringLM = TsDotNetLib.Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense", "Model_Name_1st");
					if (!UpdateImage(nb17, stringLM + ".png"))
					{
						UpdateImage(nb17, "Predator G9-791.png");
					}
				}
				else
				{
					UpdateImage(nb17, "Predator G9-791.png");
				}
				UpdateImage(ic_profile, "ic_profile.png");
				UpdateImage(ic_temp, "ic_temp.png");
				UpdateImage(ic_fan, "ic_fan.png");
				UpdateImage(ic_div, "ic_div.png");
				UpdateImage(recordDelayR, "btn_radiobtn.png");
				UpdateImage(fixDelayR, "btn_radiobtn.png");
				UpdateImage(noDelayR, "btn_radiobtn.png");
				UpdateImage(bg_inner, "inner.png");
				UpdateImage(Klogo, "logo.png.png");
				UpdateImage(keyAssignBackgroud, "keyAssignBackgroud.png");
				UpdateImage(macroBackgroud, "keyAssignBackgroud.png");
				UpdateImage(backB, "back.png");
				UpdateImage(lightBackgroud, "keyAssignBackgroud.png");
				UpdateImage(onOffA, "btn_switch_bg_off.png");
				UpdateImage(onOffB, "btn_switch_bg_off.png");
				UpdateImage(onOffC, "btn_switch_bg_off.png");
				UpdateImage(onOffD, "btn_switch_bg_off.png");
				// The token source kept here is the one funcWindow_Closing relies on, through
				// PollingStop, to end the five-second loop.
				tokenSource = new CancellationTokenSource();
				pollingMainWindowsStatus(tokenSource.Token);
				// When First_Launch exists and reads 0, SetWMI is sent the constant shown and the
				// configuration window opens.
				if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch") && TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "First_Launch", 0u) == 0)
				{
					SetWMI(4294967300uL);
					configurationWindow(null, null);
				}
				GroupNameTitle.Text += " :";
				for (int i = 0; i < g_recent_color.Length; i++)
				{
					g_recent_color[i] = TsDotNetLib.Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color" + (i + 1));
				}
				if (TsDotNetLib.Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense", "RGB_Keyboard_Support"))
				{
					rgb_keyboard_support = TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "RGB_Keyboard_Support", 0u) == 1;
				}
				// Without RGB support, the colour buttons are hidden, the switches shift 20 px
				// left, and fixed zone colours are used. With support, each zone colour comes from
				// its colour button's background. That background must be a SolidColorBrush or the
				// cast throws.
				if (!rgb_keyboard_support)
				{
					onOffA_Color_Button.Visibility = Visibility.Hidden;
					onOffB_Color_Button.Visibility = Visibility.Hidden;
					onOffC_Color_Button.Visibility = Visibility.Hidden;
					onOffD_Color_Button.Visibility = Visibility.Hidden;
					onOffA.Margin = new Thickness(-20.0, 0.0, 0.0, 0.0);
					onOffB.Margin = new Thickness(-20.0, 0.0, 0.0, 0.0);
					onOffC.Margin = new Thickness(-20.0, 0.0, 0.0, 0.0);
					onOffD.Margin = new Thickness(-20.0, 0.0, 0.0, 0.0);
					KB_Color_Line_A = (KB_Color_Line_B = (KB_Color_Line_C = ColorFromString("#B40000")));
					KB_Color_Line_D = ColorFromString("#0053E3");
					WASD_zone1.Fill = new SolidColorBrush(ColorFromString("#B40000"));
					WASD_zone3.Fill = new SolidColorBrush(ColorFromString("#B40000"));
					WASD_KB.Fill = new SolidColorBrush(ColorFromString("#700808"));
					TLDR_KB.Fill = new SolidColorBrush(ColorFromString("#700808"));
				}
				else
				{
					KB_Color_Line_A = ((SolidColorBrush)onOffA_Color_Button.Background).Color;
					KB_Color_Line_B = ((SolidColorBrush)onOffB_Color_Button.Background).Color;
					KB_Color_Line_C = ((SolidColorBrush)onOffC_Color_Button.Background).Color;
					KB_Color_Line_D = ((SolidColorBrush)onOffD_Color_Button.Background).Color;
				}
			}
			catch (Exception)
			{
			}
		}

		private void funcWindow_Activated(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Starts PSLauncher.exe from this assembly's folder when at least one of the three helpers
		/// is not running. For each helper that is already running, a "-no…" flag is added.
		/// Example: PSSvc is running and neither agent window exists, so the arguments are "-noui
		/// -nopssvc", num becomes 2, and the launcher starts. With all three present, num is 0 and
		/// nothing starts.
		/// </summary>
		private void EnsureProcessesAlive()
		{
			try
			{
				string text = "-noui";
				int num = 3;
				if (Process.GetProcessesByName("PSSvc").Length != 0)
				{
					text += " -nopssvc";
					num--;
				}
				if (FindWindow("PSADMINAGENT", "PSAdminAgent") != IntPtr.Zero)
				{
					text += " -nopsadminagent";
					num--;
				}
				if (FindWindow("PSAGENT", "PSAgent") != IntPtr.Zero)
				{
					text += " -nopsagent";
					num--;
				}
				if (num > 0)
				{
					ShellExecute(IntPtr.Zero, null, System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\PSLauncher.exe", text, null, 0);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Keeps the window's current position in the application-wide properties "x" and "y" on
		/// every move.
		/// </summary>
		private void funcWindow_LocationChanged(object sender, EventArgs e)
		{
			try
			{
				Application.Current.Properties["x"] = Left;
				Application.Current.Properties["y"] = Top;
			}
			catch (Exception)
			{
			}
		}

		private void returnMainB_MouseEnter(object sender, MouseEventArgs e)
		{
			try
			{
				UpdateImage(backB, "back_h.png");
			}
			catch (Exception)
			{
			}
		}

		private void returnMainB_MouseLeave(object sender, MouseEventArgs e)
		{
			try
			{
				UpdateImage(backB, "back.png");
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// A focused macro row gets the lighter grey (64,64,64); on losing focus it goes back to
		/// (37,37,37).
		/// </summary>
		private void listboxViewItems_GotFocus(object sender, MouseEventArgs e)
		{
			try
			{
				dataItem dataItem = (dataItem)sender;
				dataItem.setBackground(byte.MaxValue, 64, 64, 64);
			}
			catch (Exception)
			{
			}
		}

		private void listboxViewItems_LostFocus(object sender, MouseEventArgs e)
		{
			try
			{
				dataItem dataItem = (dataItem)sender;
				dataItem.setBackground(byte.MaxValue, 37, 37, 37);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The OSD checkbox state is kept in Setting_OSD under the setting key: 1 when checked, 0
		/// when cleared.
		/// </summary>
		private void OSD_on(object sender, RoutedEventArgs e)
		{
			try
			{
				UpdateImage(OSD, "btn_checkbox_on.png");
				TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD", 1u);
			}
			catch (Exception)
			{
			}
		}

		private void OSD_off(object sender, RoutedEventArgs e)
		{
			try
			{
				UpdateImage(OSD, "btn_checkbox.png");
				TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\setting", "Setting_OSD", 0u);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The first time mainUI becomes visible, the left and right storyboards start 200 ms late
		/// from a worker thread, and first_storyboard is cleared there. Later changes start them at
		/// once. The storyboards also start when the panel is hidden, because the new visibility
		/// value is not checked.
		/// </summary>
		private void mainUI_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				if (first_storyboard)
				{
					ThreadStart start = delegate
					{
						first_storyboard = false;
						Thread.Sleep(200);
						Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
						{
							BeginStoryboard((Storyboard)base.Resources["LeftStoryBoard"]);
							BeginStoryboard((Storyboard)base.Resources["RightStoryBoard"]);
						}));
					};
					new Thread(start).Start();
				}
				else
				{
					BeginStoryboard((Storyboard)base.Resources["LeftStoryBoard"]);
					BeginStoryboard((Storyboard)base.Resources["RightStoryBoard"]);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Switches to Celsius and persists DegreeC=1. It then re-renders the cached readings so
		/// the labels change at once instead of waiting up to five seconds for the next poll. A
		/// cached value of -1 means no reading has arrived yet, and that label is left as it is.
		/// The TT Squares font is applied again only when Startup._TTFont is set.
		/// </summary>
		private void btn_DegreeC_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				_degreeC = true;
				TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 1u);
				UpdateImage(btn_DegreeC, "btn_cf_c_on.png");
				UpdateImage(btn_DegreeF, "btn_cf_f_off.png");
				CPU_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				GPU_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				SYSTEM_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				if (_Temp_CPU != -1)
				{
					if (Startup._TTFont)
					{
						CPU_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
					}
					CPU_temp.Content = TempratureString(_Temp_CPU);
				}
				if (_Temp_SYS != -1)
				{
					if (Startup._TTFont)
					{
						SYSTEM_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
					}
					SYSTEM_temp.Content = TempratureString(_Temp_SYS);
				}
				if (_Temp_GPU != -1)
				{
					if (Startup._TTFont)
					{
						GPU_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
					}
					GPU_temp.Content = TempratureString(_Temp_GPU);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Hover images appear only on the inactive unit button, so the active button keeps its
		/// "on" image.
		/// </summary>
		private void btn_DegreeC_MouseEnter(object sender, MouseEventArgs e)
		{
			try
			{
				if (!_degreeC)
				{
					UpdateImage(btn_DegreeC, "btn_cf_c_off_hover.png");
				}
			}
			catch (Exception)
			{
			}
		}

		private void btn_DegreeC_MouseLeave(object sender, MouseEventArgs e)
		{
			try
			{
				if (!_degreeC)
				{
					UpdateImage(btn_DegreeC, "btn_cf_c_off.png");
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Mirror of the Celsius handler: it persists DegreeC=0 and re-renders the cached readings
		/// in Fahrenheit.
		/// </summary>
		private void btn_DegreeF_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				_degreeC = false;
				TsDotNetLib.Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense", "DegreeC", 0u);
				UpdateImage(btn_DegreeC, "btn_cf_c_off.png");
				UpdateImage(btn_DegreeF, "btn_cf_f_on.png");
				CPU_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				GPU_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				SYSTEM_temp_unit.Content = ((!_degreeC) ? "˚F" : "˚C");
				if (_Temp_CPU != -1)
				{
					if (Startup._TTFont)
					{
						CPU_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
					}
					CPU_temp.Content = TempratureString(_Temp_CPU);
				}
				if (_Temp_SYS != -1)
				{
					if (Startup._TTFont)
					{
						SYSTEM_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
					}
					SYSTEM_temp.Content = TempratureString(_Temp_SYS);
				}
				if (_Temp_GPU != -1)
				{
					if (Startup._TTFont)
					{
						GPU_temp.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#TT Squares");
					}
					GPU_temp.Content = TempratureString(_Temp_GPU);
				}
			}
			catch (Exception)
			{
			}
		}

		private void btn_DegreeF_MouseEnter(object sender, MouseEventArgs e)
		{
			try
			{
				if (_degreeC)
				{
					UpdateImage(btn_DegreeF, "btn_cf_f_off_hover.png");
				}
			}
			catch (Exception)
			{
			}
		}

		private void btn_DegreeF_MouseLeave(object sender, MouseEventArgs e)
		{
			try
			{
				if (_degreeC)
				{
					UpdateImage(btn_DegreeF, "btn_cf_f_off.png");
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Formats a Celsius reading for display in the current unit, and also rewrites all three
		/// unit labels to match. Fahrenheit is cut off, not rounded. Example: 45 gives 45*9/5+32 =
		/// 113, so "113". 37 gives 98.6, which prints "98". Any exception yields an empty string.
		/// </summary>
		private string TempratureString(int degreeC)
		{
			try
			{
				string text = string.Empty;
				if (_degreeC)
				{
					text = degreeC.ToString();
					CPU_temp_unit.Content = "˚C";
					GPU_temp_unit.Content = "˚C";
					SYSTEM_temp_unit.Content = "˚C";
				}
				else
				{
					float num = (float)degreeC * 9f / 5f + 32f;
					text = ((int)num).ToString();
					CPU_temp_unit.Content = "˚F";
					GPU_temp_unit.Content = "˚F";
					SYSTEM_temp_unit.Content = "˚F";
				}
				return text;
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Reads a DWORD from the 32-bit view of HKLM. A missing value gives null, which
		/// Convert.ToInt32 turns into 0. A missing key makes OpenSubKey return null, which throws
		/// and is caught as 0. So 0 covers both "not set" and "unreadable".
		/// </summary>
		public int ReadReg(string path, string key)
		{
			try
			{
				int result = 0;
				RegistryKey registryKey = null;
				registryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
				registryKey = registryKey.OpenSubKey(path);
				result = Convert.ToInt32(registryKey.GetValue(key));
				return result;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Asks the service pipe for command 15 and reads a 61-byte reply. The reply holds four
		/// 8-byte words at offsets 5, 17, 29 and 41, in the order CPU temperature, CPU fan, system
		/// temperature, system fan. Connect has no timeout, so the call waits until the service
		/// pipe accepts. It runs on the polling task, not the UI thread.
		/// </summary>
		private void GetTemperatureAndFanSpeed()
		{
			NamedPipeClientStream namedPipeClientStream = null;
			try
			{
				namedPipeClientStream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
				namedPipeClientStream.Connect();
				TsDotNetLib.IPCMethods.SendCommandByNamedPipe(namedPipeClientStream, 15u);
				namedPipeClientStream.WaitForPipeDrain();
				byte[] array = new byte[61];
				namedPipeClientStream.Read(array, 0, array.Length);
				ulong value = System.BitConverter.ToUInt64(array, 5);
				ulong value2 = System.BitConverter.ToUInt64(array, 17);
				ulong value3 = System.BitConverter.ToUInt64(array, 29);
				ulong value4 = System.BitConverter.ToUInt64(array, 41);
				// In each word, a low byte of 0 means the reading is valid, and the value is bits
				// 8 to 23. Example: 0x2D00 has low byte 0 and (0x2D00>>8)&0xFFFF = 45, so the CPU
				// shows 45 and _Temp_CPU caches 45 for unit switches. A nonzero low byte leaves
				// the label as it was.
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
				{
					if ((value & 0xFF) == 0)
					{
						_Temp_CPU = (int)(value >> 8) & 0xFFFF;
						CPU_temp.Content = TempratureString((int)(value >> 8) & 0xFFFF);
					}
					if ((value2 & 0xFF) == 0)
					{
						CPU_rpm.Content = ((value2 >> 8) & 0xFFFF).ToString();
					}
					if ((value3 & 0xFF) == 0)
					{
						_Temp_SYS = (int)(value3 >> 8) & 0xFFFF;
						SYSTEM_temp.Content = TempratureString((int)(value3 >> 8) & 0xFFFF);
					}
					if ((value4 & 0xFF) == 0)
					{
						SYSTEM_rpm.Content = ((value4 >> 8) & 0xFFFF).ToString();
					}
				}));
				namedPipeClientStream.Close();
			}
			catch (Exception)
			{
			}
			finally
			{
				if (namedPipeClientStream != null)
					namedPipeClientStream.Close();
			}
		}

		/// <summary>
		/// Queries the frequency only while the service named by ite_oc_service_name is running. It
		/// sends command 13 with argument 2 and reads a 9-byte reply whose Int32 at offset 5 is
		/// shown. A value of 0 is skipped, so the label keeps the last nonzero reading.
		/// </summary>
		private void GetCPUFrequency()
		{
			ServiceController serviceController = null;
			NamedPipeClientStream namedPipeClientStream = null;
			try
			{
				serviceController = new ServiceController(ite_oc_service_name);
				if (serviceController.Status == ServiceControllerStatus.Running)
				{
					namedPipeClientStream = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
					namedPipeClientStream.Connect();
					TsDotNetLib.IPCMethods.SendCommandByNamedPipe(namedPipeClientStream, 13u, 2u);
					namedPipeClientStream.WaitForPipeDrain();
					byte[] buffer = new byte[9];
					namedPipeClientStream.Read(buffer, 0, buffer.Length);
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
					{
						if (System.BitConverter.ToInt32(buffer, 5) != 0)
						{
							cpu_frequency_label.Content = System.BitConverter.ToInt32(buffer, 5).ToString();
						}
					}));
					namedPipeClientStream.Close();
				}
				if (serviceController != null)
				{
					serviceController.Close();
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				if (namedPipeClientStream != null)
					namedPipeClientStream.Close();
				if (serviceController != null)
					serviceController.Close();
			}
		}

		/// <summary>
		/// Runs one background loop: CPU frequency, GPU frequency and temperature, system info,
		/// CPU/system temperatures and fans, then GPU fan, followed by a 5 s sleep. Cancellation is
		/// checked only at the top of each pass, so stopping can take up to one full pass plus the
		/// sleep.
		/// </summary>
		private void pollingMainWindowsStatus(CancellationToken token)
		{
			try
			{
				pollingTask = new Task<int>(delegate
				{
					while (!token.IsCancellationRequested)
					{
						GetCPUFrequency();
						GetGPUInfo(GPU_Info_Type.Frequency);
						GetGPUInfo(GPU_Info_Type.Temperature);
						Get_Gaming_Sys_info(0u);
						GetTemperatureAndFanSpeed();
						GetGPUInfo(GPU_Info_Type.FanSpeed);
						Thread.Sleep(5000);
					}
					return 0;
				});
				pollingTask.Start();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// On close, polling is stopped and the watcher is stopped if one was created.
		/// </summary>
		private void funcWindow_Closing(object sender, CancelEventArgs e)
		{
			try
			{
				PollingStop();
				if (watcher != null)
				{
					watcher.Stop();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// SourceInitialized is the first point where the window's HwndSource exists. The WndProc
		/// hook is added here so it sees window messages from the start.
		/// </summary>
		private void MainWindows_SourceInitialized(object sender, EventArgs e)
		{
			try
			{
				new WindowInteropHelper(this);
				HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
				hwndSource.AddHook(WndProc);
			}
			catch (Exception)
			{
			}
		}
	}
}
