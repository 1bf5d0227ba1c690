/*
 * Handles custom keyboard backlight colours for the zone in g_current_setting_color_index (1 to
 * 4), and reads GPU readings from a named pipe. More_color_pick_Click seeds a modal picker with
 * the zone's stored "#RRGGBB" colour, sends the chosen RGB to setKeyboardColor and updates that
 * zone's button and KB_Color_Line field. Colours not in basic_color_table go to the front of
 * g_recent_color; the colour is then saved to the registry and to Main.xml.
 * pre_check_LightColor_note makes sure Main.xml has the LightColor attributes that
 * Set_Color_reg_xml needs. GetGPUInfo sends one pipe request per call and posts the reply to the
 * labels through the Dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Windows.Interop;
using System.Xml;
using System.Xml.XPath;
using TsDotNetLib;

namespace PredatorSense
{
    /// <summary>
    /// Viper_nonOC_MainWindow.xaml 的互動邏輯
    /// </summary>

    public partial class Viper_nonOC_MainWindow : Window
    {
        private void More_color_pick_Click(object sender, RoutedEventArgs e)
        {
            bg_mask_Rectangle.Visibility = Visibility.Visible; //要啟用、關閉背景

            // The stored value must be "#RRGGBB". A shorter or non-hex string makes Substring or
            // byte.Parse throw before the dialog opens.
            string source_color_string = Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color" + g_current_setting_color_index);

            // Substring starts at 1 to skip the '#'. For example, "#FF8000" gives red 255, green
            // 128 and blue 0.
            byte red = byte.Parse(source_color_string.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
            byte green = byte.Parse(source_color_string.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
            byte blue = byte.Parse(source_color_string.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);

            More_color_picker more_window = new More_color_picker(red, green, blue);
            more_window.Owner = this;
            // ShowDialog blocks until the picker closes, so the mask is hidden only after the user
            // has finished.
            more_window.ShowDialog();

            bg_mask_Rectangle.Visibility = Visibility.Hidden; //要啟用、關閉背景

            if (more_window.DialogResult.Value)
            {
                UInt64 red_value, blue_value, green_value, param;

                // The text boxes are read as decimal text. Convert.ToByte below throws
                // OverflowException for values above 255.
                red_value = Convert.ToUInt64(more_window.color_r_TextBox.Text);
                green_value = Convert.ToUInt64(more_window.color_g_TextBox.Text);
                blue_value = Convert.ToUInt64(more_window.color_b_TextBox.Text);

                param = 0;
                // The low bits hold one flag for the zone: zone 1 is bit 0 and zone 4 is 0x08.
                // Red, green and blue fill bits 8, 16 and 24 upward. For zone 2 with RGB 255,128,0
                // the value is 0x02 | 0xFF00 | 0x800000 = 0x0080FF02.
                param = (UInt64)1 << (g_current_setting_color_index - 1); // setting flag!
                param |= (red_value << 8) | (green_value << 16) | (blue_value << 24);

                setKeyboardColor(param);

                Color source_color = Color.FromRgb(Convert.ToByte(red_value), Convert.ToByte(green_value), Convert.ToByte(blue_value));

                //切右邊區塊。
                if (1 == g_current_setting_color_index)
                {
                    onOffA_Color_Button.Background = new SolidColorBrush(source_color);
                    this.KB_Color_Line_A = source_color;
                }
                else if (2 == g_current_setting_color_index)
                {
                    onOffB_Color_Button.Background = new SolidColorBrush(source_color);
                    this.KB_Color_Line_B = source_color;
                }
                else if (3 == g_current_setting_color_index)
                {
                    onOffC_Color_Button.Background = new SolidColorBrush(source_color);
                    this.KB_Color_Line_C = source_color;
                }
                else if (4 == g_current_setting_color_index)
                {
                    onOffD_Color_Button.Background = new SolidColorBrush(source_color);
                    this.KB_Color_Line_D = source_color;
                }

                // X2 formats in uppercase, so "#FF8000" matches table entries in the same form
                // under the ordinal string equality below.
                string current_color_rgb_string = string.Format("#{0:X2}{1:X2}{2:X2}", source_color.R, source_color.G, source_color.B);

                //最近色的部分。
                bool isCustom = true;
                // A colour found in basic_color_table is left out of the recent list. Only custom
                // colours are recorded.
                for(int i = 0; i < basic_color_table.Length; i++)
                {
                    if(basic_color_table[i] == current_color_rgb_string)
                    {
                        isCustom = false;
                        break;
                    }
                }
                if(isCustom == true)
                {
                    this.Recent_Color_Sort(current_color_rgb_string);
                }

                // Saves to the registry first, then to the profile file, keyed by the same
                // "current_colorN" name.
                this.Set_Color_reg_xml(g_current_setting_color_index, current_color_rgb_string);
            }
        }

        /// <summary>
        /// Writes the hex colour to the registry value and to the matching attribute of
        /// ROOT/LightColor in the current profile's Main.xml. If the element is missing, only the
        /// registry is updated.
        /// </summary>
        private void Set_Color_reg_xml(int index, string color_hex)
        {
            string reg_current_color_key = "current_color" + index;
            Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", reg_current_color_key, color_hex);

            XmlDocument doc = new XmlDocument();
            doc.Load((string)App.Current.Properties["currentProfilePath"] + @"\Main.xml");
            XmlNode node = doc.SelectSingleNode("ROOT/LightColor");

            if (node == null)
                return;

            XmlElement light_color_Element = (XmlElement)node;
            // GetAttributeNode returns null when the attribute is absent.
            // pre_check_LightColor_note creates all four attributes, so the assignment below has a
            // node to set.
            XmlAttribute color_Attribute = light_color_Element.GetAttributeNode(reg_current_color_key);

            color_Attribute.Value = color_hex;

            doc.Save((string)App.Current.Properties["currentProfilePath"] + @"\Main.xml");
        }

        /// <summary>
        /// Moves new_recent_color to the front of g_recent_color, a most-recently-used list. The
        /// rest is written back to the registry as recent_color1 to recent_colorN.
        /// </summary>
        private void Recent_Color_Sort(string new_recent_color)
        {
            // This is the same array object, not a copy. Shifting from the top down reads each j-1
            // slot before it is overwritten.
            string[] source_recent_color_array = g_recent_color;
            bool isCurrent_hit = false;

            for (int i = 0;i < g_recent_color.Length;i++)
            {
                if(new_recent_color == g_recent_color[i])
                {
                    // A colour already in the list moves to slot 0 and the entries before it shift
                    // down one. For example, [A,B,C] with C becomes [C,A,B].
                    for(int j = i; j > 0; j--)
                    {
                        g_recent_color[j] = source_recent_color_array[j - 1];
                    }
                    g_recent_color[0] = new_recent_color;
                    isCurrent_hit = true;
                    break;
                }
            }

            if(isCurrent_hit == false)
            {
                // A new colour drops the last entry. For example, [A,B,C] with D becomes [D,A,B].
                for(int i = (g_recent_color.Length - 1); i > 0; i--)
                {
                    g_recent_color[i] = source_recent_color_array[i - 1];
                }
                g_recent_color[0] = new_recent_color;
            }

            for(int i = 0; i < g_recent_color.Length; i++)
            {
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color" + (i + 1), g_recent_color[i]);
            }
        }
        /// <summary>
        /// Paints the radio buttons recent_RadioButton1 to recent_RadioButtonN from the table. Each
        /// named button must exist, or rr is null and setting its properties throws.
        /// </summary>
        private void Set_Recent_Color_RadioButton(string[] recent_color_table)
        {
            for (int i = 0; i < recent_color_table.Length; i++)
            {
                object mm = this.FindName("recent_RadioButton" + (i + 1));
                RadioButton rr = mm as RadioButton;

                // An empty entry marks an unused slot. Its button is disabled and shown grey.
                if("" == recent_color_table[i])
                {
                    rr.IsEnabled = false;
                    rr.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB2B2B2"));
                }
                else
                {
                    rr.IsEnabled = true;
                    byte red_value = byte.Parse(recent_color_table[i].Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                    byte green_value = byte.Parse(recent_color_table[i].Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                    byte blue_value = byte.Parse(recent_color_table[i].Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                    rr.Background = new SolidColorBrush(Color.FromRgb(red_value, green_value, blue_value));
                }
            }
        }


        /// <summary>
        /// Makes sure the profile's Main.xml has a LightColor element. If it is missing, one is
        /// added with four default zone colours and the file is saved. An existing element is never
        /// changed.
        /// </summary>
        private void pre_check_LightColor_note(string curProfile)
        {
            string curProfilePath = System.IO.Path.Combine(mainDir, curProfile);
            XmlDocument doc = new XmlDocument();
            doc.Load(curProfilePath + @"\Main.xml");

            if (null == doc.SelectSingleNode("ROOT/LightColor"))
            {
                XmlNode node_tt = doc.SelectSingleNode("ROOT");

                XmlElement element_light_color = doc.CreateElement("LightColor");
                element_light_color.SetAttribute("current_color1", "#FF0000");
                element_light_color.SetAttribute("current_color2", "#0000FF");
                element_light_color.SetAttribute("current_color3", "#00FF00");
                element_light_color.SetAttribute("current_color4", "#FFFFFF");

                node_tt.AppendChild(element_light_color);

                doc.Save(curProfilePath + @"\Main.xml");
            }
        }

        /// <summary>
        /// Closes the colour popup when any colour radio button is clicked.
        /// </summary>
        private void Color_RadioButtob_Click(object sender, RoutedEventArgs e)
        {
            color_Popup.IsOpen = false;
        }

        /// <summary>
        /// Opens a new pipe connection for each request. Connect has no timeout and waits until the
        /// server accepts. Any exception is swallowed, so the labels keep their previous values.
        /// </summary>
        private void GetGPUInfo(GPU_Info_Type flag)
        {
            NamedPipeClientStream pipe = null;
            try
            {
                pipe = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                pipe.Connect();

                #region FanSpeed
                
                if (flag == GPU_Info_Type.FanSpeed)
                {
                    // Command 19 asks for fan speed. The 13-byte reply is read as a UInt64
                    // starting at offset 5.
                    IPCMethods.SendCommandByNamedPipe(pipe, 19);
                    pipe.WaitForPipeDrain();
                    var tmp = new Byte[13];
                    pipe.Read(tmp, 0, tmp.Length);
                    // BeginInvoke queues the update on the UI thread without waiting. The delegate
                    // captures tmp after the read has filled it.
                    this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(
                            delegate()
                            {
                                var ret = BitConverter.ToUInt64(tmp, 5);
                                // The low byte must be zero for the reading to be shown, and bits
                                // 8 to 23 carry the RPM. For example, 0x0A8C00 shows 2700.
                                if ((ret & 0xFF) == 0)
                                    GPU_rpm.Content = ((ret >> 8) & 0xFFFF).ToString();
                            }
                        )
                    );
                }
                #endregion FanSpeed
                
                #region GPU_Frequency_Temperature

                else
                {
                    // Command 18 takes the GPU_Info_Type value as its argument. The reply is 9
                    // bytes, with an Int32 at offset 5.
                    IPCMethods.SendCommandByNamedPipe(pipe, 18, (uint)(int)flag);
                    pipe.WaitForPipeDrain();
                    var tmp = new Byte[9];
                    pipe.Read(tmp, 0, tmp.Length);
                    this.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Normal,
                        new Action(
                            delegate()
                            {
                                if (flag == GPU_Info_Type.Frequency)
                                {
                                    // Negative values are skipped, so the label keeps its last
                                    // valid reading.
                                    if (BitConverter.ToInt32(tmp, 5) >= 0)
                                    {
                                        gpu_frequency_label.Content = BitConverter.ToInt32(tmp, 5).ToString();
                                    }
                                }
                                else if (flag == GPU_Info_Type.Temperature)
                                {
                                    if (BitConverter.ToInt32(tmp, 5) >= 0)
                                    {
                                        // _Temp_GPU keeps the raw number. The label gets the
                                        // TempratureString form.
                                        _Temp_GPU = BitConverter.ToInt32(tmp, 5);
                                        GPU_temp.Content = TempratureString(BitConverter.ToInt32(tmp, 5));
                                    }
                                }
                            }
                        )
                    );
                }
                #endregion GPU_Frequency_Temperature
                
                pipe.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (pipe != null)
                    pipe.Close();
            }
        }


    }
}
