/*
 * Builds the main window. The constructor picks a DPI bucket from the screen's horizontal DPI, and
 * that bucket selects both the style dictionary and the image folder, so _imagepath must be set
 * before any UpdateImage call. It creates a default profile folder whose Main.xml gets preset
 * entries for the KEY elements named r1 to r4, and writes default setting and lighting values to
 * the registry on first run. It also switches the input language to a US layout and restores the
 * OSD checkbox. setLabel later copies the type, name and data of a shared dataflow object into one
 * of fifteen hotkey slots, and greys out the slot when no type is assigned.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Reflection;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using System.Management;
using System.Threading;
using TsDotNetLib;
using Forms = System.Windows.Forms;
using System.Windows.Media.Animation;
using static PredatorSense.CommonFunction;
using static PredatorSense.Win32API;

#pragma warning disable 1591

namespace PredatorSense
{
    public partial class Viper_MainWindow : Window
    {
        #region External
        /// <summary>
        /// Reads the screen's horizontal logical pixels per inch, using the device context returned
        /// for IntPtr.Zero, which is the screen's. The integer from GetDeviceCaps is widened to
        /// double, and the constructor bases the DPI bucket on this value alone.
        /// </summary>
        internal static double GetDpiX
        {
            get
            {
                var hdc = GetDC(IntPtr.Zero);
                var dpi = GetDeviceCaps(hdc, LOGPIXELSX);
                ReleaseDC(IntPtr.Zero, hdc);
                return dpi;
            }
        }

        /// <summary>
        /// Vertical counterpart of GetDpiX: the screen's logical pixels per inch along Y, read the
        /// same way.
        /// </summary>
        internal static double GetDpiY
        {
            get
            {
                var hdc = GetDC(IntPtr.Zero);
                var dpi = GetDeviceCaps(hdc, LOGPIXELSY);
                ReleaseDC(IntPtr.Zero, hdc);
                return dpi;
            }
        }
        #endregion

        public Viper_MainWindow()
        {
            // The ten recent-color slots start empty, matching the ten recent_colorN registry
            // values cleared below on first run. basic_color_table holds ten fixed swatches.
            g_recent_color = new string[10] { "", "", "", "", "", "", "", "", "", "" };
            basic_color_table = new string[10] { "#FF0000", "#FFA000", "#FFFF00", "#64FF00", "#00FFFF", "#00B4FF", "#304FFE", "#FF3CFF", "#AA00FF", "#FFFFFF" };
            // One entry per lighting line, four in all, matching light1 to light4 and
            // current_color1 to current_color4 written further down.
            kb_clolor_line = new Color[4] { Colors.Transparent, Colors.Transparent, Colors.Transparent, Colors.Transparent };

            // DelayLaunchUpdateCheck runs on its own thread, so the constructor carries on without
            // waiting for it.
            Thread update_thread = new Thread(new ThreadStart(DelayLaunchUpdateCheck));
            update_thread.Start();

            // SetWMI is called only when First_Launch exists and reads 0. A missing value skips
            // the call just like any nonzero one.
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense", "First_Launch") && Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense", "First_Launch") == 0)
            {
                SetWMI(0x100000004);
            }
            // Sorts the DPI into one of four buckets that name both the style folder and the image
            // folder. Values below 120 stay at "96", so 110 gives "96". A DPI of 168 lies between
            // 144 and 191 and gives "144", and anything from 192 up gives "192".
            string _dpi = "96";
            double current_DPI = GetDpiX;
            if (current_DPI != 96)
            {
                if (current_DPI >= 120 && current_DPI < 144)
                    _dpi = "120";
                else if (current_DPI >= 144 && current_DPI < 192)
                    _dpi = "144";
                else if (current_DPI >= 192)
                    _dpi = "192";
            }
            ResourceDictionary resdict = null;
            // If the bucket's PSStyle.xaml can't be loaded, the error is ignored and resdict stays
            // null, so the window keeps the resources its XAML defines.
            try
            {
                resdict = Application.LoadComponent(new System.Uri("/PredatorSense;component/Style/" + _dpi + "/PSStyle.xaml", UriKind.Relative)) as ResourceDictionary;
            }
            catch
			{ }
            this.InitializeComponent();
            // This runs after InitializeComponent, so the loaded dictionary replaces the one the
            // XAML set up instead of being overwritten by it.
            if (resdict != null)
                this.Resources = resdict;
            AdjustWindowSizeAndPos();

            // These lookups sit outside any try block. Every key read here must exist in
            // Startup.langRd with a non-null value, or ToString throws out of the constructor.
            Click_edit_info = Startup.langRd["MUI_Click_Edit_Info"].ToString();
            Group_contennt_name = Startup.langRd["MUI_Group"].ToString();
            Profile_content_name = Startup.langRd["MUI_Profile"].ToString();
            Macro_content_name = Startup.langRd["KUI_TAB_MACRO"].ToString();
            macro_name_TextBlock.Text = Startup.langRd["KUI_TAB_MACRO"].ToString() + " :";
            Select_macro = "--" + Startup.langRd["MUI_Select_Macro"].ToString() + "--";
            selectBox.Text = Select_macro;
            // Images come from the bucket's subfolder, for example Images\144\ on a 168 DPI
            // screen. Every UpdateImage overload prepends this path to the file name.
            _imagepath = System.AppDomain.CurrentDomain.BaseDirectory + @"\Images\" + _dpi + @"\";
            // When Startup._TTFont is set, the window switches to the font packed in the
            // application's Font folder.
            if (Startup._TTFont)
            {
                Uri fontUri = new Uri("pack://application:,,,/");
                this.FontFamily = new System.Windows.Media.FontFamily(fontUri, "./Font/#TT Squares");
            }
            // mainDir is joined to names with no separator added, so it must end in a path
            // separator.
            if (!System.IO.Directory.Exists(mainDir))
            {
                System.IO.Directory.CreateDirectory(mainDir);
            }
            try
            {
                // The default profile is built only when its folder is absent, so an existing
                // profile is never overwritten. If a later step throws, the folder already exists,
                // and this block will not run again on the next launch.
                if (!System.IO.Directory.Exists(mainDir + Default_content_name))
                {
                    System.IO.Directory.CreateDirectory(mainDir + Default_content_name);
                    System.IO.Directory.CreateDirectory(mainDir + Default_content_name + "\\MacroKeyPool");
                    // newMainXML must have written Main.xml by now, because it is loaded right
                    // below.
                    newMainXML(mainDir + Default_content_name, Default_content_name);
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(mainDir + Default_content_name + "\\Main.xml");

                    // Presets the new profile's first four hotkeys. r1 to r3 become key
                    // assignments carrying the localized type text, and r4 becomes a macro whose
                    // path points into MacroKeyPool. Every other KEY element keeps whatever
                    // newMainXML wrote.
                    XmlNodeList xnl = xmldoc.SelectNodes("//KEY");
                    foreach (XmlNode xn in xnl)
                    {
                        XmlElement xe = (XmlElement)xn;
                        if (xe.GetAttribute("name").Equals("r1"))
                        {
                            xe.SetAttribute("userDefineName", Startup.langRd["SET_Sticky"].ToString());
                            xe.SetAttribute("type", Startup.langRd["ASSIGN_key"].ToString());
                            xe.SetAttribute("path", "disSKey");
                        }
                        if (xe.GetAttribute("name").Equals("r2"))
                        {
                            xe.SetAttribute("userDefineName", Startup.langRd["SET_Fan"].ToString());
                            xe.SetAttribute("type", Startup.langRd["ASSIGN_key"].ToString());
                            xe.SetAttribute("path", "Fan");
                        }
                        if (xe.GetAttribute("name").Equals("r3"))
                        {
                            xe.SetAttribute("userDefineName", Startup.langRd["SET_AUDIOMODE"].ToString());
                            xe.SetAttribute("type", Startup.langRd["ASSIGN_key"].ToString());
                            xe.SetAttribute("path", "Media");
                        }
                        if (xe.GetAttribute("name").Equals("r4"))
                        {
                            // The r4 macro name is a fixed string, not localized, and the same
                            // string ends the path on the next line.
                            xe.SetAttribute("userDefineName", "Game Bar");
                            xe.SetAttribute("type", Startup.langRd["KUI_TAB_MACRO"].ToString());
                            xe.SetAttribute("path", mainDir + Default_content_name + "\\MacroKeyPool\\" + "Game Bar");
                        }
                    }
                    // The file is saved first, and newMacro_Game_Bar is then given the
                    // MacroKeyPool folder that r4's path points into.
                    xmldoc.Save(mainDir + Default_content_name + "\\Main.xml");

                    newMacro_Game_Bar(mainDir + Default_content_name + "\\MacroKeyPool");
                }
            }
            catch (Exception) { }


            try
            {
                // Makes the first installed layout named exactly "US" the current input language.
                // num counts the loop position so the same language is fetched by index. If
                // nothing matches, the current input language is left unchanged.
                Forms.InputLanguageCollection installedIme = Forms.InputLanguage.InstalledInputLanguages;
                int num = 0;
                foreach (Forms.InputLanguage ime in installedIme)
                {
                    if (ime.LayoutName.Equals("US"))
                    {
                        Forms.InputLanguage newLanguage = Forms.InputLanguage.InstalledInputLanguages[num];
                        Forms.InputLanguage.CurrentInputLanguage = newLanguage;
                        break;
                    }
                    num++;
                }
                // Only the presence of Setting_OSD decides whether all four setting defaults are
                // written. If Setting_OSD exists but the others don't, the missing values are not
                // filled in.
                if (!Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_OSD"))
                {
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_OSD", 1);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_StickyKey", 1);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_FullFan", 0);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_MultiMedia", 0);
                }
                // Likewise, light1 alone gates the lighting defaults: four lines switched on, four
                // starting colors and ten cleared recent colors.
                if (!Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light1"))
                {
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light1", 1);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light2", 1);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light3", 1);
                    Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "light4", 1);
                    Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "current_color1", "#FF0000");
                    Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "current_color2", "#0000FF");
                    Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "current_color3", "#00FF00");
                    Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "current_color4", "#FFFFFF");

                    for (int i = 1; i <= 10; i++)
                        Registry.SetStringLM(@"SOFTWARE\OEM\PredatorSense\light_setting", "recent_color" + i.ToString(), "");
                }

                // OSD is checked only when Setting_OSD reads exactly 1, and any other value leaves
                // it unchecked. IsChecked has just been given a non-null value, so the bool cast
                // on the next line holds.
                OSD.IsChecked = (Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\setting", "Setting_OSD") == 1) ? true : false;
                if ((bool)!OSD.IsChecked)
                    UpdateImage(OSD, "btn_checkbox.png");
                else
                    UpdateImage(OSD, "btn_checkbox_on.png");

                GetWMI_Group(0);
                // MainWindows_SourceInitialized runs later, once the window's native handle
                // exists, not during this constructor.
                this.SourceInitialized += MainWindows_SourceInitialized;
                current_index_number = 0;
                profileList_select_nolock = true;
                g_current_setting_color_index = 1;

                // Takes the simple assembly name from FullName: "Name, Version=..., Culture=..."
                // becomes "Name". That name is both the registry value that turns logging on and
                // part of the log file name.
                string sSourceAppName = Assembly.GetExecutingAssembly().FullName.Split(',')[0];
                if (Registry.ValueExistsLM(LOG_REGISTRY_PATH, sSourceAppName))
                {
                    // The log file sits under ProgramData as <user>_<assembly>.log. When the
                    // registry value is absent, no Log is created here.
                    String sLogFile = Environment.GetEnvironmentVariable("PROGRAMDATA") + @"\OEM\PredatorSense\Log\" + Environment.UserName + @"_" + sSourceAppName + ".log";
                    _log = new Log(sLogFile, sSourceAppName);
                }
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Shows a file from the DPI image folder as the TextBlock's background. A missing file
        /// returns with no change, and load errors are ignored, so the old background stays.
        /// </summary>
        private void UpdateImage(System.Windows.Controls.TextBlock sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name))
                    return;

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new BitmapImage(new Uri(_imagepath + name));
                sender.Background = ib;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Button form of the same routine: the background becomes an ImageBrush over the file, or
        /// stays as it was when the file is absent or fails to load.
        /// </summary>
        private void UpdateImage(System.Windows.Controls.Button sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name))
                    return;

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new BitmapImage(new Uri(_imagepath + name));
                sender.Background = ib;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// CheckBox form of the same routine. The constructor uses it to switch the OSD box between
        /// its on and off pictures.
        /// </summary>
        private void UpdateImage(System.Windows.Controls.CheckBox sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name))
                    return;

                ImageBrush ib = new ImageBrush();
                ib.ImageSource = new BitmapImage(new Uri(_imagepath + name));
                sender.Background = ib;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Unlike the brush overloads, this sets Image.Source and reports the outcome. It returns
        /// true once the source is set, and false when the file is missing or loading throws.
        /// </summary>
        private bool UpdateImage(System.Windows.Controls.Image sender, string name)
        {
            try
            {
                if (!System.IO.File.Exists(_imagepath + name))
                    return false;

                Uri resourceUri = new Uri(_imagepath + name, UriKind.Absolute);
                sender.Source = new BitmapImage(resourceUri);
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Fills one hotkey slot from the dataflow stored in
        /// Application.Current.Properties["sendData"], which must be set before the call. loc must
        /// be one of r1 to r5, o1 to o5 or p1 to p5. Any exception is swallowed, leaving the labels
        /// as far as they were updated.
        /// </summary>
        public void setLabel(string loc)
        {
            try
            {
                // Without a sendData entry, d is null and the first call on it throws, which the
                // catch below absorbs.
                dataflow d = (dataflow)Application.Current.Properties["sendData"] as dataflow;
                switch (loc)
                {
                    case "r1":
                        r1Type.Text = (string)d.getType();
                        r1Func.Text = (string)d.getName();
                        // The slot's data rides in Tag, so it travels with the label without being
                        // shown.
                        r1Func.Tag = d.getdata();
                        // An empty type means nothing is assigned. A filled slot gets its numbered
                        // picture and opaque white text (#FFFFFFFF); an empty one gets the gray
                        // picture and #666666 text.
                        if (!r1Type.Text.Equals(""))
                        {
                            UpdateImage(r1, "r1.png");
                            r1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r1, "img_hotkey_p1_gray.png");
                            r1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    // Each remaining r case repeats the r1 pattern with its own controls and
                    // numbered images.
                    case "r2":
                        r2Type.Text = (string)d.getType();
                        r2Func.Text = (string)d.getName();
                        r2Func.Tag = d.getdata();
                        if (!r2Type.Text.Equals(""))
                        {
                            UpdateImage(r2, "r2.png");
                            r2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r2, "img_hotkey_p2_gray.png");
                            r2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r3":
                        r3Type.Text = (string)d.getType();
                        r3Func.Text = (string)d.getName();
                        r3Func.Tag = d.getdata();
                        if (!r3Type.Text.Equals(""))
                        {
                            UpdateImage(r3, "r3.png");
                            r3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r3, "img_hotkey_p3_gray.png");
                            r3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r4":
                        r4Type.Text = (string)d.getType();
                        r4Func.Text = (string)d.getName();
                        r4Func.Tag = d.getdata();
                        if (!r4Type.Text.Equals(""))
                        {
                            UpdateImage(r4, "r4.png");
                            r4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r4, "img_hotkey_p4_gray.png");
                            r4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "r5":
                        r5Type.Text = (string)d.getType();
                        r5Func.Text = (string)d.getName();
                        r5Func.Tag = d.getdata();
                        if (!r5Type.Text.Equals(""))
                        {
                            UpdateImage(r5, "r5.png");
                            r5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(r5, "img_hotkey_p5_gray.png");
                            r5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    // The o row reuses the r row's pictures by position, so o1 shows r1.png or
                    // img_hotkey_p1_gray.png exactly as r1 does.
                    case "o1":
                        o1Type.Text = (string)d.getType();
                        o1Func.Text = (string)d.getName();
                        o1Func.Tag = d.getdata();
                        if (!o1Type.Text.Equals(""))
                        {
                            UpdateImage(o1, "r1.png");
                            o1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o1, "img_hotkey_p1_gray.png");
                            o1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o2":
                        o2Type.Text = (string)d.getType();
                        o2Func.Text = (string)d.getName();
                        o2Func.Tag = d.getdata();
                        if (!o2Type.Text.Equals(""))
                        {
                            UpdateImage(o2, "r2.png");
                            o2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o2, "img_hotkey_p2_gray.png");
                            o2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o3":
                        o3Type.Text = (string)d.getType();
                        o3Func.Text = (string)d.getName();
                        o3Func.Tag = d.getdata();
                        if (!o3Type.Text.Equals(""))
                        {
                            UpdateImage(o3, "r3.png");
                            o3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o3, "img_hotkey_p3_gray.png");
                            o3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o4":
                        o4Type.Text = (string)d.getType();
                        o4Func.Text = (string)d.getName();
                        o4Func.Tag = d.getdata();
                        if (!o4Type.Text.Equals(""))
                        {
                            UpdateImage(o4, "r4.png");
                            o4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o4, "img_hotkey_p4_gray.png");
                            o4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "o5":
                        o5Type.Text = (string)d.getType();
                        o5Func.Text = (string)d.getName();
                        o5Func.Tag = d.getdata();
                        if (!o5Type.Text.Equals(""))
                        {
                            UpdateImage(o5, "r5.png");
                            o5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(o5, "img_hotkey_p5_gray.png");
                            o5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    // The p row follows the same mapping. For example, p3 shows r3.png when
                    // assigned and img_hotkey_p3_gray.png when empty.
                    case "p1":
                        p1Type.Text = (string)d.getType();
                        p1Func.Text = (string)d.getName();
                        p1Func.Tag = d.getdata();
                        if (!p1Type.Text.Equals(""))
                        {
                            UpdateImage(p1, "r1.png");
                            p1Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p1, "img_hotkey_p1_gray.png");
                            p1Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p2":
                        p2Type.Text = (string)d.getType();
                        p2Func.Text = (string)d.getName();
                        p2Func.Tag = d.getdata();
                        if (!p2Type.Text.Equals(""))
                        {
                            UpdateImage(p2, "r2.png");
                            p2Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p2, "img_hotkey_p2_gray.png");
                            p2Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p3":
                        p3Type.Text = (string)d.getType();
                        p3Func.Text = (string)d.getName();
                        p3Func.Tag = d.getdata();
                        if (!p3Type.Text.Equals(""))
                        {
                            UpdateImage(p3, "r3.png");
                            p3Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p3, "img_hotkey_p3_gray.png");
                            p3Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p4":
                        p4Type.Text = (string)d.getType();
                        p4Func.Text = (string)d.getName();
                        p4Func.Tag = d.getdata();
                        if (!p4Type.Text.Equals(""))
                        {
                            UpdateImage(p4, "r4.png");
                            p4Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p4, "img_hotkey_p4_gray.png");
                            p4Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        break;
                    case "p5":
                        p5Type.Text = (string)d.getType();
                        p5Func.Text = (string)d.getName();
                        p5Func.Tag = d.getdata();
                        if (!p5Type.Text.Equals(""))
                        {
                            UpdateImage(p5, "r5.png");
                            p5Func.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
                        }
                        else
                        {
                            UpdateImage(p5, "img_hotkey_p5_gray.png");
                            p5Func.Foreground = new SolidColorBrush(ColorFromString("#666666"));
                        }
                        // p5 is the last slot handled. A loc outside the fifteen cases leaves the
                        // switch with nothing changed.
                        break;
                }
            }
            catch (Exception) { }
        }
    }
}
