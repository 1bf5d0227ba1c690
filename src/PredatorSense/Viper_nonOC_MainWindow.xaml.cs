/*
 * Part of the main window that creates profile folders with their Main.xml files and shows each of
 * the fifteen macro keys as set or empty. A new profile gets a folder under mainDir with a
 * MacroKeyPool subfolder. Its Main.xml holds three key groups (r, p and o, five keys each) plus
 * light switches and colours, and the profile is then added to the sorted list and selected.
 * setLabel paints one key, either from the shared "sendData" dataflow in the application
 * properties or from values passed in. overWriteObject2Main copies that same dataflow into the
 * matching KEY of the Main.xml under "currentProfilePath". Both depend on the key names r1–r5,
 * p1–p5 and o1–o5 that newMainXML writes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Xml.XPath;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Media.Animation;
using PredatorSense.ControllerMethods;
using TsDotNetLib;
using ICSharpCode.SharpZipLib.Zip;
using System.ServiceProcess;
using static PredatorSense.CommonFunction;
using static PredatorSense.Win32API;


namespace PredatorSense
{
    public partial class Viper_nonOC_MainWindow : Window
    {
        /// <summary>
        /// Sets a checkbox's background to the named picture from _imagepath. The path is built by
        /// plain concatenation, so _imagepath must already end with a separator, and the Uri
        /// constructor needs the result to be absolute. If the file is missing, the old background
        /// stays. Any exception while loading is swallowed, so the key keeps its previous look.
        /// </summary>
        private void UpdateImage(System.Windows.Controls.CheckBox sender, string name)
        {
            try
            {
                if (File.Exists(_imagepath + name) == true)
                {
                    // The brush is new for every call, so each key gets its own background object.
                    ImageBrush _imageBrush = new ImageBrush();
                    _imageBrush.ImageSource = new BitmapImage(new Uri(_imagepath + name));
                    sender.Background = _imageBrush;
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// This Image overload reports whether the picture was set. It returns true only when the
        /// file exists and the BitmapImage was assigned to Source. A missing file gives false, as
        /// does an exception (for example a relative path rejected by UriKind.Absolute), and in
        /// both cases Source is left unchanged.
        /// </summary>
        private Boolean UpdateImage(System.Windows.Controls.Image sender, string name)
        {
            try
            {
                if (File.Exists(_imagepath + name) == true)
                {
                    Uri UriSource = new Uri(_imagepath + name, UriKind.Absolute);
                    sender.Source = new BitmapImage(UriSource);
                    return true;
                }
            }
            catch (Exception e)
            {
                // Exceptions from building the Uri or the bitmap end here, so callers see the same
                // false as for a missing file.
                return false;
            }

            return false;
        }

        //  native methods
        #region Native

        internal static double GetDpiX
        {
            get
            {
                // Reads the horizontal pixels per logical inch from the device context of the
                // whole desktop, obtained by passing a zero window handle. At 100% Windows scaling
                // this is 96, and at 150% it is 144.
                var desktop = GetDC(IntPtr.Zero);
                try
                {
                    return GetDeviceCaps(desktop, LOGPIXELSX);
                }
                finally
                {
                    ReleaseDC(IntPtr.Zero, desktop);
                }
            }
        }

        internal static double GetDpiY
        {
            get
            {
                // Same reading as GetDpiX, but for the vertical direction through LOGPIXELSY.
                var desktop = GetDC(IntPtr.Zero);
                try
                {
                    return GetDeviceCaps(desktop, LOGPIXELSY);
                }
                finally
                {
                    ReleaseDC(IntPtr.Zero, desktop);
                }
            }
        }

        #endregion Native

        /// <summary>
        /// Handler for the new-profile button. It sets the new_profile_click flag, then creates an
        /// auto-numbered profile. The empty name is ignored because byMain is false, and any
        /// failure is swallowed so the click never throws.
        /// </summary>
        private void newProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new_profile_click = true;
                CreateNewProfile(string.Empty, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates a profile folder and its list entry, and returns whether it got through. With
        /// byMain true, new_name is used as is, and an existing folder of that name returns false
        /// with nothing added. With byMain false, the first free name from Profile_content_name + 1
        /// to 255 is taken and the user goes straight into renaming. Any exception returns false,
        /// possibly after the folder was already made.
        /// </summary>
        private Boolean CreateNewProfile(string new_name, Boolean byMain)
        {
            try
            {
                string basedir = this.mainDir;
                string filename = String.Empty;
                string path = String.Empty;

                // Stays true until a free folder path is found; only then are the folder, its
                // MacroKeyPool subfolder and Main.xml created.
                bool foundNextFile = true;

                if (byMain)
                {
                    filename = new_name;
                    path = System.IO.Path.Combine(basedir, filename);
                    if (!Directory.Exists(path))
                    {
                        foundNextFile = false;
                    }
                    else
                    {
                        // Returns before any list item is added, so a clash with an existing
                        // folder leaves both the disk and the list untouched.
                        return false;
                    }
                }
                else
                {
                    // Tries suffixes 1 to 255 in order and stops at the first one with no folder.
                    // For example, if folders ending in 1 and 2 exist but 3 does not, filename
                    // becomes Profile_content_name + "3".
                    for (int i = 1; i < 256; i++)
                    {
                        filename = Profile_content_name + i;
                        path = System.IO.Path.Combine(basedir, filename);

                        if (!Directory.Exists(path))
                        {
                            foundNextFile = false;
                            break;
                        }

                    }
                }

                if (!foundNextFile)
                {
                    // The subfolder is joined with a backslash rather than Path.Combine, so this
                    // assumes Windows paths. Both folders exist before Main.xml is written into
                    // the profile folder.
                    Directory.CreateDirectory(path);
                    Directory.CreateDirectory(path + "\\MacroKeyPool");

                    //create new main.xml
                    newMainXML(path, filename);
                }

                // Content is the folder name shown in the list, and Tag keeps the full folder path
                // for that entry.
                ListBoxItem newList = new ListBoxItem();
                newList.Content = filename;
                newList.Tag = path;
                newList.Selected += selectedProfileItemFocus;
                // The default profile never gets the double-click rename handler, so its name
                // cannot be changed from the list; every other profile can be renamed.
                if (!newList.Content.ToString().Equals(this.Default_content_name))
                {
                    newList.MouseDoubleClick += reNameProfile;
                }
                // Add MetroStyle to the ListBoxItem
                newList.Style = (Style)this.Resources["MetroListBoxItemStyle"];
                newList.ContentTemplate = (DataTemplate)this.Resources["MetroListBoxItemTemplate"];

                // The order matters. The item is added and selected, the list is sorted by Content
                // ascending, then scrolled so the new entry is visible even if sorting moved it,
                // and finally focused.
                this.profileList.Items.Add(newList);
                this.profileList.SelectedItem = newList;
                this.profileList.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));
                this.profileList.ScrollIntoView(newList);
                newList.Focus();

                // Only auto-numbered profiles drop straight into renaming, with the item passed as
                // sender and no event args. A profile made with byMain already has its final name.
                if (!byMain)
                {
                    reNameProfile(newList, null);
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the first Main.xml of a new profile folder. The file holds a ROOT element named
        /// after the profile and three groups, red, purple and orange, named Group_contennt_name
        /// plus 1, 2 and 3, each with five KEY elements. It also holds a light element with four
        /// switches set to "1" and a LightColor element with four starting colours. Errors are
        /// passed on to the caller.
        /// </summary>
        private void newMainXML(string path, string filename)
        {
            try
            {
                string m_path = path + "";
                if (!File.Exists(m_path))
                {
                    XmlDocument doc = new XmlDocument();
                    //child node

                    doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");

                    // ROOT's name attribute records the profile's folder name inside the file.
                    XmlElement root = doc.CreateElement("ROOT");
                    root.SetAttribute("name", filename);
                    doc.AppendChild(root);

                    XmlElement red = doc.CreateElement("red");
                    red.SetAttribute("name", Group_contennt_name + "1");
                    root.AppendChild(red);
                    // Each group names its keys by colour letter and position: r1–r5 here, p1–p5
                    // and o1–o5 below. These are the names setLabel switches on and
                    // overWriteObject2Main searches for, so renaming them breaks both.
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement r_cell = doc.CreateElement("KEY");
                        r_cell.SetAttribute("name", "r" + i);
                        // The three macro attributes start without a value. overWriteObject2Main
                        // fills userDefineName, type and path for a key when a macro is stored.
                        r_cell.SetAttribute("userDefineName", null);
                        r_cell.SetAttribute("type", null);
                        r_cell.SetAttribute("path", null);
                        red.AppendChild(r_cell);
                    }

                    XmlElement purple = doc.CreateElement("purple");
                    purple.SetAttribute("name", Group_contennt_name + "2");
                    root.AppendChild(purple);
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement p_cell = doc.CreateElement("KEY");
                        p_cell.SetAttribute("name", "p" + i);
                        p_cell.SetAttribute("userDefineName", null);
                        p_cell.SetAttribute("type", null);
                        p_cell.SetAttribute("path", null);
                        purple.AppendChild(p_cell);
                    }

                    XmlElement orange = doc.CreateElement("orange");
                    orange.SetAttribute("name", Group_contennt_name + "3");
                    root.AppendChild(orange);
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement o_cell = doc.CreateElement("KEY");
                        o_cell.SetAttribute("name", "o" + i);
                        o_cell.SetAttribute("userDefineName", null);
                        o_cell.SetAttribute("type", null);
                        o_cell.SetAttribute("path", null);
                        orange.AppendChild(o_cell);
                    }

                    // All four light switches start at "1", and the four colours start as red,
                    // blue, green and white, in the order current_color1 to current_color4.
                    XmlElement light = doc.CreateElement("light");
                    light.SetAttribute("light1", "1");
                    light.SetAttribute("light2", "1");
                    light.SetAttribute("light3", "1");
                    light.SetAttribute("light4", "1");
                    root.AppendChild(light);
                    XmlElement lightColor = doc.CreateElement("LightColor");
                    lightColor.SetAttribute("current_color1", "#FF0000");
                    lightColor.SetAttribute("current_color2", "#0000FF");
                    lightColor.SetAttribute("current_color3", "#00FF00");
                    lightColor.SetAttribute("current_color4", "#FFFFFF");

                    root.AppendChild(lightColor);

                    // Saved as Main.xml inside the profile folder; overWriteObject2Main later
                    // opens this same file through currentProfilePath.
                    doc.Save(m_path + "\\Main.xml");
                }
                else
                {
                    return;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        //set、remove this attribute to show the status of keyboard key relation：gree(existed macro)、gray(no macro)

        public void setLabel(string loc)
        {
            // Shows one key using the macro held in the shared dataflow stored under "sendData" in
            // the application properties, so that object must be set before the call. The loc code
            // picks the controls by group (r, p or o) and position (1 to 5); for example, "p3"
            // updates p3Type, p3Func and the p3 checkbox. The type, the name and the raw data
            // (kept in the Func element's Tag) are copied. A non-empty type then shows the active
            // picture with #FFFFFFFF text, and an empty type shows the grey picture with #666666
            // text. An unknown loc changes nothing.
            try
            {
                // If the property is missing, the cast yields null and the first call on it
                // throws, which the catch turns into no change at all.
                dataflow sendData = (dataflow)System.Windows.Application.Current.Properties["sendData"];
                switch (loc)
                {
                    case "r1":
                        r1Type.Text = (string)sendData.getType();
                        r1Func.Text = (string)sendData.getName();
                        r1Func.Tag = sendData.getdata();

                        // Whether a key counts as holding a macro depends only on the type text: a
                        // key with a name but an empty type is still shown grey.
                        if (!r1Type.Text.Equals(""))
                        {
                            UpdateImage(r1, "r1.png");
                            r1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r1, "img_hotkey_p1_gray.png");
                            r1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r2":
                        r2Type.Text = (string)sendData.getType();
                        r2Func.Text = (string)sendData.getName();
                        r2Func.Tag = sendData.getdata();
                        if (!r2Type.Text.Equals(""))
                        {
                            UpdateImage(r2, "r2.png");
                            r2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r2, "img_hotkey_p2_gray.png");
                            r2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r3":
                        r3Type.Text = (string)sendData.getType();
                        r3Func.Text = (string)sendData.getName();
                        r3Func.Tag = sendData.getdata();
                        if (!r3Type.Text.Equals(""))
                        {
                            UpdateImage(r3, "r3.png");
                            r3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r3, "img_hotkey_p3_gray.png");
                            r3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r4":
                        r4Type.Text = (string)sendData.getType();
                        r4Func.Text = (string)sendData.getName();
                        r4Func.Tag = sendData.getdata();
                        if (!r4Type.Text.Equals(""))
                        {
                            UpdateImage(r4, "r4.png");
                            r4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r4, "img_hotkey_p4_gray.png");
                            r4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r5":
                        r5Type.Text = (string)sendData.getType();
                        r5Func.Text = (string)sendData.getName();
                        r5Func.Tag = sendData.getdata();
                        if (!r5Type.Text.Equals(""))
                        {
                            UpdateImage(r5, "r5.png");
                            r5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r5, "img_hotkey_p5_gray.png");
                            r5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    // Orange keys reuse the r pictures for their active state, so position n uses
                    // rN.png in every group. Only the grey picture, img_hotkey_pN_gray.png, is
                    // chosen by position alone.
                    case "o1":
                        o1Type.Text = (string)sendData.getType();
                        o1Func.Text = (string)sendData.getName();
                        o1Func.Tag = sendData.getdata();
                        if (!o1Type.Text.Equals(""))
                        {
                            UpdateImage(o1, "r1.png");
                            o1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o1, "img_hotkey_p1_gray.png");
                            o1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o2":
                        o2Type.Text = (string)sendData.getType();
                        o2Func.Text = (string)sendData.getName();
                        o2Func.Tag = sendData.getdata();
                        if (!o2Type.Text.Equals(""))
                        {
                            UpdateImage(o2, "r2.png");
                            o2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o2, "img_hotkey_p2_gray.png");
                            o2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o3":
                        o3Type.Text = (string)sendData.getType();
                        o3Func.Text = (string)sendData.getName();
                        o3Func.Tag = sendData.getdata();
                        if (!o3Type.Text.Equals(""))
                        {
                            UpdateImage(o3, "r3.png");
                            o3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o3, "img_hotkey_p3_gray.png");
                            o3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o4":
                        o4Type.Text = (string)sendData.getType();
                        o4Func.Text = (string)sendData.getName();
                        o4Func.Tag = sendData.getdata();
                        if (!o4Type.Text.Equals(""))
                        {
                            UpdateImage(o4, "r4.png");
                            o4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o4, "img_hotkey_p4_gray.png");
                            o4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o5":
                        o5Type.Text = (string)sendData.getType();
                        o5Func.Text = (string)sendData.getName();
                        o5Func.Tag = sendData.getdata();
                        if (!o5Type.Text.Equals(""))
                        {
                            UpdateImage(o5, "r5.png");
                            o5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o5, "img_hotkey_p5_gray.png");
                            o5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    // Purple keys follow the same rule: rN.png when set and the grey picture for
                    // position N when empty.
                    case "p1":
                        p1Type.Text = (string)sendData.getType();
                        p1Func.Text = (string)sendData.getName();
                        p1Func.Tag = sendData.getdata();
                        if (!p1Type.Text.Equals(""))
                        {
                            UpdateImage(p1, "r1.png");
                            p1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p1, "img_hotkey_p1_gray.png");
                            p1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p2":
                        p2Type.Text = (string)sendData.getType();
                        p2Func.Text = (string)sendData.getName();
                        p2Func.Tag = sendData.getdata();
                        if (!p2Type.Text.Equals(""))
                        {
                            UpdateImage(p2, "r2.png");
                            p2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p2, "img_hotkey_p2_gray.png");
                            p2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p3":
                        p3Type.Text = (string)sendData.getType();
                        p3Func.Text = (string)sendData.getName();
                        p3Func.Tag = sendData.getdata();
                        if (!p3Type.Text.Equals(""))
                        {
                            UpdateImage(p3, "r3.png");
                            p3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p3, "img_hotkey_p3_gray.png");
                            p3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p4":
                        p4Type.Text = (string)sendData.getType();
                        p4Func.Text = (string)sendData.getName();
                        p4Func.Tag = sendData.getdata();
                        if (!p4Type.Text.Equals(""))
                        {
                            UpdateImage(p4, "r4.png");
                            p4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p4, "img_hotkey_p4_gray.png");
                            p4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p5":
                        p5Type.Text = (string)sendData.getType();
                        p5Func.Text = (string)sendData.getName();
                        p5Func.Tag = sendData.getdata();
                        if (!p5Type.Text.Equals(""))
                        {
                            UpdateImage(p5, "r5.png");
                            p5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p5, "img_hotkey_p5_gray.png");
                            p5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Paints a key the same way as the other overload, but takes name, type and data as
        /// arguments instead of reading them from the shared dataflow. It also sets the name text
        /// to size 15 for a set key and 13 for an empty one. For example, setLabel("o2", "", "",
        /// "") greys out o2 with 13-point text.
        /// </summary>
        public void setLabel(string loc, string name, string type, string data)
        {
            try
            {
                dataflow sendData = (dataflow)System.Windows.Application.Current.Properties["sendData"];
                switch (loc)
                {
                    case "r1":
                        r1Type.Text = type;
                        r1Func.Text = name;
                        r1Func.Tag = data;

                        // Font size is an extra cue in this overload, 15 for keys with a macro and
                        // 13 for empty ones, added to the colour and picture change.
                        if (!r1Type.Text.Equals(""))
                        {
                            UpdateImage(r1, "r1.png");
                            r1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r1Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r1, "img_hotkey_p1_gray.png");
                            r1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            r1Func.FontSize = 13;
                        }
                        break;
                    case "r2":
                        r2Type.Text = type;
                        r2Func.Text = name;
                        r2Func.Tag = data;
                        if (!r2Type.Text.Equals(""))
                        {
                            UpdateImage(r2, "r2.png");
                            r2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r2Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r2, "img_hotkey_p2_gray.png");
                            r2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            r2Func.FontSize = 13;
                        }
                        break;
                    case "r3":
                        r3Type.Text = type;
                        r3Func.Text = name;
                        r3Func.Tag = data;
                        if (!r3Type.Text.Equals(""))
                        {
                            UpdateImage(r3, "r3.png");
                            r3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r3Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r3, "img_hotkey_p3_gray.png");
                            r3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            r3Func.FontSize = 13;
                        }
                        break;
                    case "r4":
                        r4Type.Text = type;
                        r4Func.Text = name;
                        r4Func.Tag = data;
                        if (!r4Type.Text.Equals(""))
                        {
                            UpdateImage(r4, "r4.png");
                            r4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r4Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r4, "img_hotkey_p4_gray.png");
                            r4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            r4Func.FontSize = 13;
                        }
                        break;
                    case "r5":
                        r5Type.Text = type;
                        r5Func.Text = name;
                        r5Func.Tag = data;
                        if (!r5Type.Text.Equals(""))
                        {
                            UpdateImage(r5, "r5.png");
                            r5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r5Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r5, "img_hotkey_p5_gray.png");
                            r5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            r5Func.FontSize = 13;
                        }
                        break;
                    // As in the other overload, orange keys take r1.png to r5.png as their active
                    // picture.
                    case "o1":
                        o1Type.Text = type;
                        o1Func.Text = name;
                        o1Func.Tag = data;
                        if (!o1Type.Text.Equals(""))
                        {
                            UpdateImage(o1, "r1.png");
                            o1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o1Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o1, "img_hotkey_p1_gray.png");
                            o1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            o1Func.FontSize = 13;
                        }
                        break;
                    case "o2":
                        o2Type.Text = type;
                        o2Func.Text = name;
                        o2Func.Tag = data;
                        if (!o2Type.Text.Equals(""))
                        {
                            UpdateImage(o2, "r2.png");
                            o2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o2Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o2, "img_hotkey_p2_gray.png");
                            o2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            o2Func.FontSize = 13;
                        }
                        break;
                    case "o3":
                        o3Type.Text = type;
                        o3Func.Text = name;
                        o3Func.Tag = data;
                        if (!o3Type.Text.Equals(""))
                        {
                            UpdateImage(o3, "r3.png");
                            o3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o3Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o3, "img_hotkey_p3_gray.png");
                            o3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            o3Func.FontSize = 13;
                        }
                        break;
                    case "o4":
                        o4Type.Text = type;
                        o4Func.Text = name;
                        o4Func.Tag = data;
                        if (!o4Type.Text.Equals(""))
                        {
                            UpdateImage(o4, "r4.png");
                            o4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o4Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o4, "img_hotkey_p4_gray.png");
                            o4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            o4Func.FontSize = 13;
                        }
                        break;
                    case "o5":
                        o5Type.Text = type;
                        o5Func.Text = name;
                        o5Func.Tag = data;
                        if (!o5Type.Text.Equals(""))
                        {
                            UpdateImage(o5, "r5.png");
                            o5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o5Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o5, "img_hotkey_p5_gray.png");
                            o5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            o5Func.FontSize = 13;
                        }
                        break;
                    // Purple keys likewise use the r pictures when set and the per-position grey
                    // pictures when empty.
                    case "p1":
                        p1Type.Text = type;
                        p1Func.Text = name;
                        p1Func.Tag = data;
                        if (!p1Type.Text.Equals(""))
                        {
                            UpdateImage(p1, "r1.png");
                            p1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p1Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p1, "img_hotkey_p1_gray.png");
                            p1Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            p1Func.FontSize = 13;
                        }
                        break;
                    case "p2":
                        p2Type.Text = type;
                        p2Func.Text = name;
                        p2Func.Tag = data;
                        if (!p2Type.Text.Equals(""))
                        {
                            UpdateImage(p2, "r2.png");
                            p2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p2Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p2, "img_hotkey_p2_gray.png");
                            p2Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            p2Func.FontSize = 13;
                        }
                        break;
                    case "p3":
                        p3Type.Text = type;
                        p3Func.Text = name;
                        p3Func.Tag = data;
                        if (!p3Type.Text.Equals(""))
                        {
                            UpdateImage(p3, "r3.png");
                            p3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p3Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p3, "img_hotkey_p3_gray.png");
                            p3Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            p3Func.FontSize = 13;
                        }
                        break;
                    case "p4":
                        p4Type.Text = type;
                        p4Func.Text = name;
                        p4Func.Tag = data;
                        if (!p4Type.Text.Equals(""))
                        {
                            UpdateImage(p4, "r4.png");
                            p4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p4Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p4, "img_hotkey_p4_gray.png");
                            p4Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            p4Func.FontSize = 13;
                        }
                        break;
                    // Last case; any loc outside r1–r5, o1–o5 and p1–p5 falls through the switch
                    // without touching a control.
                    case "p5":
                        p5Type.Text = type;
                        p5Func.Text = name;
                        p5Func.Tag = data;
                        if (!p5Type.Text.Equals(""))
                        {
                            UpdateImage(p5, "r5.png");
                            p5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p5Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p5, "img_hotkey_p5_gray.png");
                            p5Func.Foreground = (Brush)new SolidColorBrush(ColorFromString("#666666"));
                            p5Func.FontSize = 13;
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the macro from the shared "sendData" dataflow in the current profile's Main.xml,
        /// under the KEY whose name attribute equals name (for example "o4"). The whole file is
        /// loaded from currentProfilePath, every matching KEY gets its userDefineName, type and
        /// path overwritten, and the file is written back. If no KEY matches, the file is saved
        /// unchanged. Any load or save error is swallowed.
        /// </summary>
        public void overWriteObject2Main(string name)
        {
            try
            {
                dataflow sendData = (dataflow)System.Windows.Application.Current.Properties["sendData"];
                XmlDocument xd = new XmlDocument();
                // A null XmlResolver stops the loader from fetching external DTDs or entities that
                // the file might reference.
                xd.XmlResolver = null;
                xd.Load(System.Windows.Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                // "//KEY" finds keys in all three groups, so the match relies on key names being
                // unique across the file. newMainXML gives them unique names through the r, p and
                // o prefixes.
                XmlNodeList key = xd.SelectNodes("//KEY");
                foreach (XmlNode element in key)
                {
                    XmlElement currentElement = (XmlElement)element;
                    if (currentElement.GetAttribute("name").Equals(name))
                    {
                        // The dataflow's name, type and data map to the attributes userDefineName,
                        // type and path, the same three that newMainXML creates empty.
                        currentElement.SetAttribute("userDefineName", (string)sendData.getName());
                        currentElement.SetAttribute("type", (string)sendData.getType());
                        currentElement.SetAttribute("path", (string)sendData.getdata());
                    }
                }
                string path = System.Windows.Application.Current.Properties["currentProfilePath"] + "\\Main.xml";
                // Writes over the same Main.xml it loaded, so the other groups, the lights and the
                // colours are kept as they were read.
                xd.Save(System.Windows.Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
            }
            catch (Exception)
            {

            }
        }
    }
}
