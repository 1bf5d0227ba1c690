/*
 * Manages profiles for the main window. Each profile is a directory holding a Main.xml and a
 * MacroKeyPool subdirectory. Main.xml stores three key groups of five KEY entries, plus the on/off
 * state and colour of four backlight zones. CreateNewProfile makes the directory, calls newMainXML
 * and adds a list item; for a user-started profile it then opens inline renaming through
 * reNameProfile, whose worker thread focuses the editor and hooks the invalid-character filters.
 * Selecting an item runs selectedProfileItemFocus, which publishes the profile's name and path in
 * Application.Current.Properties and pushes its lighting to the hardware. overWriteObject2Main
 * later writes the shared "sendData" assignment into that profile's Main.xml, and almost every
 * method swallows exceptions, so a failure silently ends the rest of that method.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Management;
using System.Windows.Threading;
using System.Windows.Input;
using System.IO.Pipes;
using System.ServiceProcess;
using TsDotNetLib;
using static PredatorSense.CommonFunction;

#pragma warning disable 618
namespace PredatorSense
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class Viper_MainWindow : Window
    {
        /// <summary>
        /// Shows one key's assignment. loc picks one of fifteen slots, r1 to r5, o1 to o5 or p1 to
        /// p5, the same names newMainXML gives the KEY elements. type goes into the slot's type
        /// text, name into its function text, and data into that text's Tag. A non-empty type gets
        /// the numbered image with white 15-point text; an empty type gets the gray image with
        /// #666666 13-point text. Any other loc matches no case and changes nothing.
        /// </summary>
        public void setLabel(string loc, String name, String type, String data)
        {
            try
            {


                dataflow kbdata = (dataflow)Application.Current.Properties["sendData"];
                switch (loc)
                {
                    case "r1":
                        r1Type.Text = type;
                        r1Func.Text = name;
                        r1Func.Tag = data;
                        // The test reads the text just assigned, so an empty type marks the slot
                        // as unassigned and the else branch draws it grayed out.
                        if (!r1Type.Text.Equals(""))
                        {
                            UpdateImage(r1, "r1.png");
                            r1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r1Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r1, "img_hotkey_p1_gray.png");
                            r1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            r2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r2Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r2, "img_hotkey_p2_gray.png");
                            r2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            r3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r3Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r3, "img_hotkey_p3_gray.png");
                            r3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            r4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r4Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r4, "img_hotkey_p4_gray.png");
                            r4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            r5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            r5Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(r5, "img_hotkey_p5_gray.png");
                            r5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            r5Func.FontSize = 13;
                        }
                        break;
                    // The o slots reuse r1.png to r5.png, so for an assigned key the picture
                    // depends only on the key number, not on its group.
                    case "o1":
                        o1Type.Text = type;
                        o1Func.Text = name;
                        o1Func.Tag = data;
                        if (!o1Type.Text.Equals(""))
                        {
                            UpdateImage(o1, "r1.png");
                            o1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o1Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o1, "img_hotkey_p1_gray.png");
                            o1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            o2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o2Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o2, "img_hotkey_p2_gray.png");
                            o2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            o3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o3Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o3, "img_hotkey_p3_gray.png");
                            o3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            o4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o4Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o4, "img_hotkey_p4_gray.png");
                            o4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            o5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            o5Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(o5, "img_hotkey_p5_gray.png");
                            o5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            o5Func.FontSize = 13;
                        }
                        break;
                    // Like the o slots, the p slots take the r images when assigned and the p1 to
                    // p5 gray images when not.
                    case "p1":
                        p1Type.Text = type;
                        p1Func.Text = name;
                        p1Func.Tag = data;
                        if (!p1Type.Text.Equals(""))
                        {
                            UpdateImage(p1, "r1.png");
                            p1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p1Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p1, "img_hotkey_p1_gray.png");
                            p1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            p2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p2Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p2, "img_hotkey_p2_gray.png");
                            p2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            p3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p3Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p3, "img_hotkey_p3_gray.png");
                            p3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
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
                            p4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p4Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p4, "img_hotkey_p4_gray.png");
                            p4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            p4Func.FontSize = 13;
                        }
                        break;
                    case "p5":
                        p5Type.Text = type;
                        p5Func.Text = name;
                        p5Func.Tag = data;
                        if (!p5Type.Text.Equals(""))
                        {
                            UpdateImage(p5, "r5.png");
                            p5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                            p5Func.FontSize = 15;
                        }
                        else
                        {
                            UpdateImage(p5, "img_hotkey_p5_gray.png");
                            p5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                            p5Func.FontSize = 13;
                        }
                        break;
                }
            }
            catch (Exception ex)
            {

            }


        }

        /// <summary>
        /// Copies the assignment held in the shared "sendData" object into every KEY of the current
        /// profile's Main.xml whose name attribute equals name; for example, "p3" updates the third
        /// key of the purple group. currentProfilePath must already be set, which
        /// selectedProfileItemFocus does on selection. If no KEY matches, the file is saved
        /// unchanged. A load or save failure is caught and ignored, leaving the file as it was.
        /// </summary>
        public void overWriteObject2Main(string name)
        {
            try
            {
                dataflow kbdata = (dataflow)Application.Current.Properties["sendData"];

                XmlDocument doc = new XmlDocument();
                doc.Load(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                // //KEY searches all three groups at once, which works because the r, p and o
                // prefixes keep every key name unique across groups.
                var NodeList = doc.SelectNodes("//KEY");
                foreach (XmlNode ModelNode in NodeList)
                {
                    var ele = (System.Xml.XmlElement)ModelNode;
                    if (ele.GetAttribute("name").Equals(name))
                    {

                        // userDefineName, type and path are overwritten together, so a key never
                        // keeps part of an older assignment.
                        ele.SetAttribute("userDefineName", kbdata.getName());
                        ele.SetAttribute("type", kbdata.getType());
                        ele.SetAttribute("path", kbdata.getdata());
                    }
                }


                string PATH = (Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
                // Saving to the path it was loaded from rewrites the whole document in place.
                doc.Save(Application.Current.Properties["currentProfilePath"] + "\\Main.xml");
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Marks the creation as user-started, so reNameProfile disables the new-profile button
        /// until ListBoxItemDelayFocus re-enables it, then creates an auto-numbered profile.
        /// </summary>
        private void newProfile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new_profile_click = true;
                this.CreateNewProfile(String.Empty, false);
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Creates a profile directory under mainDir and adds its list item, returning true once
        /// the item is added. With byMain, the given name is used, and false is returned with
        /// nothing added if that directory already exists. Otherwise the first free name
        /// Profile_content_name + i, with i from 1 to 255, is taken. Any exception returns false.
        /// </summary>
        private bool CreateNewProfile(string new_name, bool byMain)
        {
            try
            {
                string ParentDir = this.mainDir;
                string Name = String.Empty;
                string ChildPath = String.Empty;


                Boolean warning = true;

                if (byMain)
                {
                    Name = new_name;
                    ChildPath = Path.Combine(ParentDir, Name);
                    if (!Directory.Exists(ChildPath))
                    {
                        warning = false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // 建立新Profile
                    for (int i = 1; i < 256; i++)
                    {
                        // Example: if the directories ending in 1 and 2 exist but the one ending
                        // in 3 does not, the loop stops with Name set to Profile_content_name +
                        // "3".
                        Name = Profile_content_name + i;
                        ChildPath = Path.Combine(ParentDir, Name);
                        if (!Directory.Exists(ChildPath))
                        {
                            warning = false;
                            break;
                        }
                    }
                }

                //Profile xml不存在
                if (!warning)
                {
                    // The profile directory must exist before newMainXML saves Main.xml into it;
                    // MacroKeyPool is created empty next to it.
                    Directory.CreateDirectory(ChildPath);

                    Directory.CreateDirectory(ChildPath + "\\MacroKeyPool");

                    this.newMainXML(ChildPath, Name);

                }

                // 增加Profile項目
                ListBoxItem listboxitem = new ListBoxItem();
                listboxitem.Content = Name;
                // Tag carries the profile directory; selectedProfileItemFocus loads Main.xml from
                // it and publishes it as currentProfilePath.
                listboxitem.Tag = ChildPath;

                listboxitem.Selected += new RoutedEventHandler(selectedProfileItemFocus);

                // The Default profile gets no double-click rename, and reNameProfile refuses it as
                // well.
                if (!listboxitem.Content.ToString().Equals(Default_content_name))
                {
                    listboxitem.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(reNameProfile);
                }

                listboxitem.Style = (Style)this.Resources["MetroListBoxItemStyle"];
                listboxitem.ContentTemplate = (DataTemplate)this.Resources["MetroListBoxItemTemplate"];

                // The handlers are attached before the item joins the list, so selecting it next
                // raises Selected and loads the new profile at once.
                profileList.Items.Add(listboxitem);

                // 調整顯示的位置，並且讓該項目為選取狀態
                profileList.SelectedItem = listboxitem;
                // Sorting by Content keeps profiles in alphabetical order after the insert, while
                // the selection made just before still points at the new item.
                profileList.Items.SortDescriptions.Add(new SortDescription("Content", ListSortDirection.Ascending));

                profileList.ScrollIntoView(listboxitem);
                listboxitem.Focus();

                // Only an auto-named profile goes straight into rename mode; a profile created
                // with byMain keeps the name it was given.
                if (!byMain)
                {
                    this.reNameProfile(listboxitem, null);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the starting Main.xml into the directory path, with filename as the ROOT name. It
        /// adds three groups, red, purple and orange, named Group_contennt_name + 1, 2 and 3. They
        /// hold KEY elements r1–r5, p1–p5 and o1–o5, the names overWriteObject2Main searches for
        /// and setLabel takes as loc. All four zones start on, with colours #FF0000, #0000FF,
        /// #00FF00 and #FFFFFF.
        /// </summary>
        private void newMainXML(string path, string filename)
        {

            try
            {
                String PATH = (path);

                if (!System.IO.File.Exists(PATH))
                {
                    XmlDocument doc = new XmlDocument();

                    //建立XML宣告部分即<?xml version="1.0" encoding="utf-8"?> 
                    XmlDeclaration xmldecl;
                    xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", "yes");

                    //建立根元素

                    XmlElement root = doc.CreateElement("ROOT");
                    root.SetAttribute("name", filename);
                    doc.AppendChild(root);

                    // 建立model元素
                    XmlElement redel = doc.CreateElement("red");
                    redel.SetAttribute("name", Group_contennt_name + "1");
                    root.AppendChild(redel);
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement subel = doc.CreateElement("KEY");
                        subel.SetAttribute("name", "r" + i);
                        // The three assignment attributes start unset, leaving each key unassigned
                        // until overWriteObject2Main fills it.
                        subel.SetAttribute("userDefineName", null);
                        subel.SetAttribute("type", null);
                        subel.SetAttribute("path", null);
                        redel.AppendChild(subel);

                    }

                    // 建立model元素
                    XmlElement purpleel = doc.CreateElement("purple");
                    purpleel.SetAttribute("name", Group_contennt_name + "2");
                    root.AppendChild(purpleel);
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement subel = doc.CreateElement("KEY");
                        subel.SetAttribute("name", "p" + i);
                        subel.SetAttribute("userDefineName", null);
                        subel.SetAttribute("type", null);
                        subel.SetAttribute("path", null);
                        purpleel.AppendChild(subel);

                    }

                    // 建立model元素
                    XmlElement orangeel = doc.CreateElement("orange");
                    orangeel.SetAttribute("name", Group_contennt_name + "3");
                    root.AppendChild(orangeel);
                    for (int i = 1; i <= 5; i++)
                    {
                        XmlElement subel = doc.CreateElement("KEY");
                        subel.SetAttribute("name", "o" + i);
                        subel.SetAttribute("userDefineName", null);
                        subel.SetAttribute("type", null);
                        subel.SetAttribute("path", null);
                        orangeel.AppendChild(subel);

                    }

                    // light1 to light4 are the on/off flags of the four backlight zones, with "1"
                    // read as on by selectedProfileItemFocus.
                    XmlElement light = doc.CreateElement("light");

                    light.SetAttribute("light1", "1");
                    light.SetAttribute("light2", "1");
                    light.SetAttribute("light3", "1");
                    light.SetAttribute("light4", "1");
                    root.AppendChild(light);


                    // current_color1 to current_color4 are HTML colour strings that
                    // select_profile_load_kb_color parses with ColorTranslator.FromHtml.
                    XmlElement kbcolor = doc.CreateElement("LightColor");
                    kbcolor.SetAttribute("current_color1", "#FF0000");
                    kbcolor.SetAttribute("current_color2", "#0000FF");
                    kbcolor.SetAttribute("current_color3", "#00FF00");
                    kbcolor.SetAttribute("current_color4", "#FFFFFF");

                    root.AppendChild(kbcolor);

                    //建立文件

                    doc.Save(PATH + "\\Main.xml");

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

        /// <summary>
        /// Runs when a profile item becomes selected and makes it the current profile. It loads its
        /// macros, enables or disables the editing controls, and publishes the name and path. It
        /// then reads the group names, applies the colours and zone states from Main.xml, and
        /// refreshes the key page. The Default profile cannot be deleted. If Main.xml or one of its
        /// elements is missing, the null element throws, the exception is swallowed, and the
        /// remaining steps, including UpdateMainGroup and loadMain2Page, are skipped.
        /// </summary>
        private void selectedProfileItemFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ListBoxItem item = (ListBoxItem)sender;

                // 判斷是否為Default，是則禁止刪除動作
                loadMarco((string)item.Tag);

                if (item.Content.Equals(Default_content_name))
                {
                    deleteProfile.IsEnabled = false;

                }
                else
                {
                    deleteProfile.IsEnabled = true;
                }

                // Macro editing controls are enabled only while a macro is selected in selectBox;
                // with none selected, selectBox itself stays usable unless it is empty.
                if (this.selectBox.SelectedIndex >= 0)
                {
                    this.selectBox.IsEnabled = true;
                    this.recording_start_Button.IsEnabled = true;

                    this.recording_stop_Button.IsEnabled = true;
                    this.insertKey.IsEnabled = true;
                    this.insertDelay.IsEnabled = true;
                    // The fixDelayR_Checked handler is called directly when that option is already
                    // checked, since re-enabling the controls raises no Checked event of its own.
                    if (this.fixDelayR.IsChecked.Value)
                    {
                        this.fixDelayR_Checked(null, null);
                    }

                    this.listBoxView.IsEnabled = true;

                    this.rename_macro_Button.IsEnabled = true;
                    this.delete_macro_Button.IsEnabled = true;
                }
                else
                {
                    if (this.selectBox.Items.IsEmpty)
                    {
                        this.selectBox.IsEnabled = false;
                    }
                    else
                    {
                        this.selectBox.IsEnabled = true;
                    }

                    this.recording_start_Button.IsEnabled = false;
                    this.recording_stop_Button.IsEnabled = false;
                    this.insertKey.IsEnabled = false;
                    this.insertDelay.IsEnabled = false;

                    this.delayTime.IsEnabled = false;
                    this.listBoxView.IsEnabled = false;

                    this.rename_macro_Button.IsEnabled = false;
                    this.delete_macro_Button.IsEnabled = false;

                }
                // These shared properties are read elsewhere, for example currentProfilePath by
                // overWriteObject2Main, so they must be set before any key is written back.
                Application.Current.Properties["currentProfileName"] = item.Content;
                Application.Current.Properties["currentProfilePath"] = item.Tag;
                currentProfileInstance = item;

                pre_check_LightColor_note(item.Content.ToString());

                XmlDocument doc = new XmlDocument();
                doc.Load((string)item.Tag + "\\Main.xml");
                XmlNode xmlnode;
                System.Xml.XmlElement ele;
                // The three group names go into the shared properties redName, purpleName and
                // orangeName.
                xmlnode = doc.SelectSingleNode("ROOT/red");
                ele = (System.Xml.XmlElement)xmlnode;
                Application.Current.Properties["redName"] = ele.GetAttribute("name");

                xmlnode = doc.SelectSingleNode("ROOT/purple");
                ele = (System.Xml.XmlElement)xmlnode;
                Application.Current.Properties["purpleName"] = ele.GetAttribute("name");

                xmlnode = doc.SelectSingleNode("ROOT/orange");
                ele = (System.Xml.XmlElement)xmlnode;
                Application.Current.Properties["orangeName"] = ele.GetAttribute("name");

                xmlnode = doc.SelectSingleNode("ROOT/LightColor");
                ele = (System.Xml.XmlElement)xmlnode;

                // Colours are applied before the zone states; select_profile_load_kb_color does
                // nothing unless rgb_keyboard_support is set.
                select_profile_load_kb_color(ele);

                xmlnode = doc.SelectSingleNode("ROOT/light");
                ele = (System.Xml.XmlElement)xmlnode;
                // When the registry value KBBackLight_State is 1, the zone checkboxes are enabled
                // and set from the profile; otherwise they are all cleared and disabled, and the
                // profile's flags are sent as one packed value.
                if (TsDotNetLib.Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense", "KBBackLight_State", 0) == 1)
                {
                    this.KBBK_CheckBox_Enable_Setting(true);
                    // WPF raises Checked or Unchecked only when IsChecked changes. When the box
                    // already shows the saved state, its handler is called directly to push that
                    // state again; otherwise assigning IsChecked raises the handler. Example:
                    // light1 "1" with onOffA already checked calls onOffA_Checked; with it
                    // unchecked, setting true raises Checked. A null IsChecked falls through to
                    // the assignment.
                    if (onOffA.IsChecked == ele.GetAttribute("light1").Equals("1") && onOffA.IsChecked != null)
                    {
                        if (onOffA.IsChecked.Value) { this.onOffA_Checked(this.onOffA, null); } else { this.onOffA_Unchecked(this.onOffA, null); }
                    }
                    else { onOffA.IsChecked = ele.GetAttribute("light1").Equals("1"); }

                    if (onOffB.IsChecked == ele.GetAttribute("light2").Equals("1") && onOffB.IsChecked != null)
                    {
                        if (onOffB.IsChecked.Value) { this.onOffB_Checked(this.onOffB, null); } else { this.onOffB_Unchecked(this.onOffB, null); }
                    }
                    else { onOffB.IsChecked = ele.GetAttribute("light2").Equals("1"); }

                    if (onOffC.IsChecked == ele.GetAttribute("light3").Equals("1") && onOffC.IsChecked != null)
                    {
                        if (onOffC.IsChecked.Value) { this.onOffC_Checked(this.onOffC, null); } else { this.onOffC_Unchecked(this.onOffC, null); }
                    }
                    else { onOffC.IsChecked = ele.GetAttribute("light3").Equals("1"); }

                    if (onOffD.IsChecked == ele.GetAttribute("light4").Equals("1") && onOffD.IsChecked != null)
                    {
                        if (onOffD.IsChecked.Value) { this.onOffD_Checked(this.onOffD, null); } else { this.onOffD_Unchecked(this.onOffD, null); }
                    }
                    else { onOffD.IsChecked = ele.GetAttribute("light4").Equals("1"); }
                }
                else
                {
                    // Checked boxes are cleared, which raises their Unchecked handlers; boxes
                    // already clear get an Unchecked handler called directly, so every zone goes
                    // through its unchecked path.
                    if (onOffA.IsChecked.Value) { onOffA.IsChecked = false; } else { this.onOffA_Unchecked(this.onOffD, null); }
                    if (onOffB.IsChecked.Value) { onOffB.IsChecked = false; } else { this.onOffB_Unchecked(this.onOffD, null); }
                    if (onOffC.IsChecked.Value) { onOffC.IsChecked = false; } else { this.onOffC_Unchecked(this.onOffD, null); }
                    if (onOffD.IsChecked.Value) { onOffD.IsChecked = false; } else { this.onOffD_Unchecked(this.onOffD, null); }

                    this.KBBK_CheckBox_Enable_Setting(false);

                    // Packs light1 to light4 into bits 0 to 3, then shifts the mask left by 40 and
                    // ORs in 0x08. Example: flags 1, 0, 1, 1 give 0b1101 = 0xD, so setKBBL
                    // receives 0xD0000000008.
                    UInt64 data = 0x00;
                    for (int i = 1; i <= 4; i++)
                    {
                        string temp = "light" + i;

                        data |= (ele.GetAttribute(temp).Equals("1")) ? ((UInt64)1 << (i - 1)) : 0;
                    }
                    data = (data << 40) | 0x08;
                    setKBBL(data);
                }
                // Runs last, once the shared properties and controls reflect the new profile.
                UpdateMainGroup(groupIndex);
                loadMain2Page();
                setRegeditKey();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// For each zone 1 to 4, parses current_colorN and sends set_rgb_kblight a value with the
        /// zone as bit i-1 and red, green and blue in bits 8–15, 16–23 and 24–31. Example: zone 1
        /// with #FF0000 gives 1 | 255&lt;&lt;8 = 0xFF01; zone 2 with #0000FF gives 2 |
        /// 255&lt;&lt;24 = 0xFF000002. The same colour is shown on the zone's colour button and
        /// kept in KB_Color_Line_A to D. A malformed colour string throws out to the caller, whose
        /// catch ends the selection steps.
        /// </summary>
        private void select_profile_load_kb_color(System.Xml.XmlElement xml_element)
        {
            if (this.rgb_keyboard_support)
            {
                for (int i = 1; i <= 4; i++)
                {
                    string color_label = "current_color" + i.ToString();
                    var drawingColor = System.Drawing.ColorTranslator.FromHtml(xml_element.GetAttribute(color_label));
                    UInt64 R = drawingColor.R;
                    UInt64 G = drawingColor.G;
                    UInt64 B = drawingColor.B;

                    UInt64 data = 0x00;
                    data = ((UInt64)1 << (i - 1));
                    data |= (R << 8 | G << 16 | B << 24);

                    set_rgb_kblight(data);
                    // Convert.ToByte cannot overflow here, since each channel was read from a
                    // byte.
                    Color setMyColor = Color.FromRgb(Convert.ToByte(R), Convert.ToByte(G), Convert.ToByte(B));
                    if (i == 1)
                    {
                        this.onOffA_Color_Button.Background = new SolidColorBrush(setMyColor);
                        this.KB_Color_Line_A = setMyColor;
                    }
                    else if (i == 2)
                    {
                        this.onOffB_Color_Button.Background = new SolidColorBrush(setMyColor);
                        this.KB_Color_Line_B = setMyColor;
                    }
                    else if (i == 3)
                    {
                        this.onOffC_Color_Button.Background = new SolidColorBrush(setMyColor);
                        this.KB_Color_Line_C = setMyColor;
                    }
                    else if (i == 4)
                    {
                        this.onOffD_Color_Button.Background = new SolidColorBrush(setMyColor);
                        this.KB_Color_Line_D = setMyColor;
                    }
                }
            }
        }

        /// <summary>
        /// Starts inline renaming of a profile item and is called both on double-click and by
        /// CreateNewProfile; sender must be a ListBoxItem. The Default profile is left untouched.
        /// The item is hidden, and an editing item using the ListBoxItemTemplateTextbox template is
        /// inserted at the same index. That editing item carries the original in its Tag and is
        /// kept in tempRemoveItem, while g_listboxitem_temp keeps the original.
        /// </summary>
        private void reNameProfile(object sender, RoutedEventArgs e)
        {
            try
            {
                if (new_profile_click)
                {
                    // Blocks a second new-profile click until ListBoxItemDelayFocus re-enables the
                    // button.
                    newProfile.IsEnabled = false;
                }

                ListBoxItem item = (ListBoxItem)sender;
                if (item.Content.Equals(Default_content_name))
                {
                    return;
                }

                this.profileList_select_nolock = false;
                g_listboxitem_temp = item;

                int index = this.profileList.Items.IndexOf(item);
                this.profileList.SelectedIndex = index;
                item.Visibility = System.Windows.Visibility.Collapsed;

                ListBoxItem item2 = new ListBoxItem();
                item2.ContentTemplate = (DataTemplate)this.Resources["ListBoxItemTemplateTextbox"];
                item2.Content = item.Content.ToString();
                item2.Foreground = Brushes.White;
                item2.Tag = item;
                tempRemoveItem = item2;
                this.profileList.Items.Insert(index, item2);

                // Focusing and wiring the editor is deferred to a worker thread, which receives
                // the editing item as its parameter. At this point the inserted item's template
                // parts have not yet been generated.
                new Thread(new ParameterizedThreadStart(ListBoxItemDelayFocus)).Start(item2);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Waits 100 ms off the UI thread. Then, on the dispatcher, it focuses the editing item,
        /// finds its editName TextBox through the templated ContentPresenter, and attaches the
        /// focus, key and invalid-character handlers. Finally it re-enables newProfile and clears
        /// new_profile_click when a new-profile click started the rename.
        /// </summary>
        private void ListBoxItemDelayFocus(object data)
        {
            try
            {
                Thread.Sleep(100);

                ListBoxItem listbox = (ListBoxItem)data;

                // When started from reNameProfile's worker thread, CheckAccess is false, so the
                // Invoke branch is the one that does the wiring.
                if (this.Dispatcher.CheckAccess())
                {
                    listbox.Focus();
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        listbox.Focus();
                        ContentPresenter myContentPresenter = FindVisualChildForListbox<ContentPresenter>(listbox);
                        // editName is looked up inside the item's ContentPresenter, because
                        // template parts can only be found through the element the template was
                        // applied to.
                        TextBox testBox = (TextBox)listbox.ContentTemplate.FindName("editName", myContentPresenter);

                        testBox.LostFocus += new RoutedEventHandler(this.profileItem_LostFocus);
                        testBox.GotFocus += new RoutedEventHandler(this.profileItem_GotFocus);

                        testBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.testBox_KeyDown);

                        ////////////CheckInvalidFileNameChars
                        TextCompositionManager.AddPreviewTextInputStartHandler((DependencyObject)testBox, new TextCompositionEventHandler(this.PreviewTextInput_CheckInvalidCharacters));
                        // Filtering is hooked at both composition start and update, so
                        // input-method text is checked while it is composed; TextChanged catches
                        // text that arrives by other routes, such as paste.
                        TextCompositionManager.AddPreviewTextInputUpdateHandler((DependencyObject)testBox, new TextCompositionEventHandler(this.PreviewTextInput_CheckInvalidCharacters));
                        testBox.TextChanged += new TextChangedEventHandler(this.TextChanged_CheckInvalidCharacters);
                        testBox.Focus();
                    }));
                }

                // Runs after the wiring step, so the new-profile button is restored once the
                // editor is ready.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (new_profile_click)
                    {
                        newProfile.IsEnabled = true;

                        new_profile_click = false;
                    }

                }));

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Cancels text input that is exactly one invalid file-name character by setting Handled,
        /// since a profile's name is also its directory name. Longer input that contains such a
        /// character passes here and is cleaned by TextChanged_CheckInvalidCharacters.
        /// </summary>
        private void PreviewTextInput_CheckInvalidCharacters(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (e.TextComposition.CompositionText.Length > 0 || e.Text.Length > 0)
                {
                    char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                    foreach (char c in invalidFileNameChars)
                    {
                        // Each invalid character is compared with the whole input string, so only
                        // single-character input can match here.
                        if (c.ToString() == e.Text || c.ToString() == e.TextComposition.CompositionText)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    e.Handled = false;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Removes every invalid file-name character from the text box; for example, "a/b" becomes
        /// "ab". Text is reassigned only when something was removed. The reassignment raises
        /// TextChanged again, finds nothing to strip and stops, so the handler does not loop.
        /// </summary>
        private void TextChanged_CheckInvalidCharacters(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            String textBoxText = textBox.Text;
            if (textBox.Text.Length > 0)
            {
                char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
                foreach (char c in invalidFileNameChars)
                {
                    textBoxText = textBoxText.Replace(c.ToString(), "");
                }
            }
            if (textBoxText != textBox.Text)
            {
                textBox.Text = textBoxText;
            }
        }
    }
}
