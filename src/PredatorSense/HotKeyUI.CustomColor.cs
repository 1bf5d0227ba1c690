/*
 * Lets the user pick a custom colour for the keyboard zone numbered by
 * g_current_setting_color_index (1 to 4). The colour is sent to the keyboard and shown on that
 * zone's button. It is then saved twice: as the registry value "current_colorN" and as the
 * same-named attribute on ROOT/LightColor in the active profile's Main.xml. Colours that are not
 * in basic_color_table are pushed to the front of g_recent_color, whose slots are mirrored to
 * registry values "recent_color1" onward. pre_check_LightColor_note must create the LightColor
 * element before saving can reach the XML file.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;
using TsDotNetLib;
using System.Xml;


namespace PredatorSense
{
    public partial class HotKeyUI : Window
    {

        private void More_color_pick_Click(object sender, RoutedEventArgs e)
        {
            // The mask covers this window while the modal picker is open, and it is hidden again
            // after the picker closes, whether or not the user confirmed.
            bg_mask_Rectangle.Visibility = System.Windows.Visibility.Visible;
            string selected_color_hex;
            selected_color_hex = Registry.GetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "current_color" + g_current_setting_color_index.ToString());
            Byte color_r, color_g, color_b;

            // The stored colour is expected as "#RRGGBB", so offsets 1, 3 and 5 skip the '#' and
            // read two hex digits each.
            color_r = byte.Parse(selected_color_hex.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
            color_g = byte.Parse(selected_color_hex.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
            color_b = byte.Parse(selected_color_hex.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);

            More_color_picker more_colorpicker = new More_color_picker(color_r, color_g, color_b);

            more_colorpicker.Owner = this;
            more_colorpicker.ShowDialog();


            bg_mask_Rectangle.Visibility = System.Windows.Visibility.Hidden;
            if (more_colorpicker.DialogResult.Value)
            {
                ulong new_color_r, new_color_g, new_color_b;
                // The text boxes are read as decimal numbers, and Convert.ToByte below throws for
                // any value above 255.
                new_color_r = Convert.ToUInt64(more_colorpicker.color_r_TextBox.Text);
                new_color_g = Convert.ToUInt64(more_colorpicker.color_g_TextBox.Text);
                new_color_b = Convert.ToUInt64(more_colorpicker.color_b_TextBox.Text);

                ulong rgb_setting = 0;
                // The low byte is a one-bit zone mask and the next three bytes are R, G and B; for
                // example zone 2 with R=255, G=128, B=0 gives 0x2 | 0xFF00 | 0x800000 = 0x80FF02.
                rgb_setting = (ulong)1 << (g_current_setting_color_index - 1);
                rgb_setting = rgb_setting | (new_color_r << 8) | (new_color_g << 16) | (new_color_b << 24);

                set_rgb_kblight(rgb_setting);

                Color theColor = Color.FromRgb(Convert.ToByte(new_color_r), Convert.ToByte(new_color_g), Convert.ToByte(new_color_b));
                // If the index is outside 1 to 4, no button changes, but the colour is still sent
                // and saved.
                if (1 == g_current_setting_color_index)
                {
                    onOffA_Color_Button.Background = new SolidColorBrush(theColor);
                    KB_Color_Line_A = theColor;
                }
                else if (2 == g_current_setting_color_index)
                {
                    onOffB_Color_Button.Background = new SolidColorBrush(theColor);
                    KB_Color_Line_B = theColor;
                }
                else if (3 == g_current_setting_color_index)
                {
                    onOffC_Color_Button.Background = new SolidColorBrush(theColor);
                    KB_Color_Line_C = theColor;
                }
                else if (4 == g_current_setting_color_index)
                {
                    onOffD_Color_Button.Background = new SolidColorBrush(theColor);
                    KB_Color_Line_D = theColor;
                }

                // This produces upper-case "#RRGGBB", the same format that is parsed above and
                // stored in the registry, the XML file and the recent list.
                string set_current_color_hex_value = string.Format("#{0:X2}{1:X2}{2:X2}", theColor.R, theColor.G, theColor.B);

                bool isInRecentColorTable = false;
                for (int i = 0; i < basic_color_table.Length; i++)
                {
                    if (basic_color_table[i] == set_current_color_hex_value)
                    {
                        isInRecentColorTable = true;
                        break;
                    }
                }
                if (!isInRecentColorTable)
                {
                    Recent_Color_Sort(set_current_color_hex_value);
                }


                Set_Color_reg_xml(g_current_setting_color_index, set_current_color_hex_value);
            }
        }
        /// <summary>
        /// The registry value name and the XML attribute name are both "current_colorN", so the
        /// registry and the profile stay keyed the same way.
        /// </summary>
        private void Set_Color_reg_xml(int index, string color_hex)
        {
            string reg_current_color = "current_color" + index.ToString();
            Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", reg_current_color, color_hex);



            // write xml values
            XmlDocument doc = new XmlDocument();
            // With a null resolver, external resources such as DTDs are not fetched while Main.xml
            // loads.
            doc.XmlResolver = null;
            doc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
            XmlNode n = doc.SelectSingleNode("ROOT/LightColor");
            // If there is no LightColor element, only the registry is updated.
            if (n == null) return;
            XmlElement el = (XmlElement)n;
            XmlAttribute att = el.GetAttributeNode(reg_current_color);
            att.Value = color_hex;
            doc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");

        }

        private void Color_pick_select()
        {
        }

        private void Recent_Color_Sort(string new_recent_color)
        {
            // This is the same array, not a copy, so both shift loops run from the high index
            // downward, and each slot is read before it is overwritten. For example, [A,B,C,D]
            // with C becomes [C,A,B,D], and with a new colour E it becomes [E,A,B,C], so D drops
            // off the end.
            string[] backup_recent_color = g_recent_color;
            bool is_in_recent_Color_table = false;

            for (int i = 0; i < g_recent_color.Length; i++)
            {
                if (new_recent_color == g_recent_color[i])
                {
                    for (int j = i; j > 0; j--)
                    {
                        g_recent_color[j] = backup_recent_color[j - 1];
                    }
                    g_recent_color[0] = new_recent_color;
                    is_in_recent_Color_table = true;
                    break;
                }
            }
            if (!is_in_recent_Color_table)
            {
                for (int i = (g_recent_color.Length - 1); i > 0; i--)
                {
                    g_recent_color[i] = backup_recent_color[i - 1];
                }
                g_recent_color[0] = new_recent_color;
            }
            // Every slot is rewritten with a 1-based name, and empty slots are stored as they are.
            for (int i = 0; i < g_recent_color.Length; i++)
            {
                Registry.SetStringLM("SOFTWARE\\OEM\\PredatorSense\\light_setting", "recent_color" + (i + 1).ToString(), g_recent_color[i]);
            }

        }

        /// <summary>
        /// Expects a button named recent_RadioButtonN for each entry of the table.
        /// </summary>
        private void Set_Recent_Color_RadioButton(string[] recent_color_table)
        {

            for (int i = 0; i < recent_color_table.Length; i++)
            {
                object find_control_o = this.FindName("recent_RadioButton" + (i + 1).ToString());
                RadioButton btn = find_control_o as RadioButton;
                // An empty string marks an unused slot, which is shown as a disabled grey button.
                if ("" == recent_color_table[i])
                {
                    btn.IsEnabled = false;
                    btn.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB2B2B2"));
                    continue;
                }
                btn.IsEnabled = true;

                Byte color_r, color_g, color_b;
                color_r = byte.Parse(recent_color_table[i].Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                color_g = byte.Parse(recent_color_table[i].Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                color_b = byte.Parse(recent_color_table[i].Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                btn.Background = new SolidColorBrush(Color.FromRgb(color_r, color_g, color_b));
            }
        }

        /// <summary>
        /// Makes sure the profile's Main.xml has a LightColor element, giving it four default zone
        /// colours if it has none, so that Set_Color_reg_xml can find its attribute later. The file
        /// is saved only when the element was added.
        /// </summary>
        private void pre_check_LightColor_note(string curProfile)
        {
            string profilePath = System.IO.Path.Combine(mainDir, curProfile);
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            doc.Load(profilePath + "\\Main.xml");
            XmlNode lightNote = doc.SelectSingleNode("ROOT/LightColor");
            if (lightNote == null)
            {
                XmlNode root = doc.SelectSingleNode("ROOT");
                XmlElement element = doc.CreateElement("LightColor");
                element.SetAttribute("current_color1", "#FF0000");
                element.SetAttribute("current_color2", "#0000FF");
                element.SetAttribute("current_color3", "#00FF00");
                element.SetAttribute("current_color4", "#FFFFFF");
                root.AppendChild(element);
                doc.Save(profilePath + "\\Main.xml");
            }
        }


        private void Color_RadioButtob_Click(object sender, RoutedEventArgs e)
        {
            // Choosing any colour radio button closes the colour popup.
            color_Popup.IsOpen = false;
        }
    }
}
