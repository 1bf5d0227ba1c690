/*
 * Hosts the home, lighting, overclock, fan and monitoring pages in one window, switches between
 * them by tab, and keeps the home readouts and the monitoring and fan pages fed with hardware
 * readings. The constructor builds and places the child pages and applies tab visibility from an
 * ini section. Window_Loaded then restores saved settings from the registry, counts GPUs, starts
 * three background polling loops and last clears App.initial_flag, so change handlers begin
 * writing to hardware. Each loop gathers readings on a worker thread every five seconds and queues
 * them to the UI thread. There they are pushed to the pages and written into the home text blocks,
 * which then drive the gauge images and the Celsius/Fahrenheit conversion. Closing cancels the
 * loops and ends the process.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using TsDotNetLib;

namespace PredatorSense
{
    public partial class MainWindow_PO3 : Window
    {
        //Global variable
        private const string LOG_REGISTRY_PATH = @"SOFTWARE\OEM\PredatorSense\Log";
        /// <summary>
        /// Log sink passed to every Log.LogWrite call here; the constructor creates it only when a
        /// registry value named after the assembly exists, and otherwise it keeps its default null.
        /// </summary>
        private Log _log;

        // CPU / GPU / Fan loading
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// Handles of the three polling loops started in pollingMainWindowsStatus; pollingStop
        /// cancels the shared token source, awaits each of them and then disposes them and the
        /// source.
        /// </summary>
        private System.Threading.Tasks.Task cpu_data_pollingTask;
        private System.Threading.Tasks.Task fan_speed_pollingTask;
        private System.Threading.Tasks.Task gpu_data_pollingTask;
        /// <summary>
        /// System-wide processor time counter read once per CPU polling pass; the first NextValue
        /// of a PerformanceCounter returns 0, so the first CPU load sample is 0.
        /// </summary>
        private PerformanceCounter cpuCounter;

        /// <summary>
        /// Set false the first time the overclock tab is shown, so Init_oc_indicatorAnimation runs
        /// on one visit only.
        /// </summary>
        public bool first_run_overclock = true;

        //Initial First Page
        public bool run_home_animate = true;
        /// <summary>
        /// run_home_animate keeps the idle gauge animation going until the first real CPU, system
        /// or GPU reading arrives; first_run_home makes the home tab create its animation timer
        /// once.
        /// </summary>
        public bool first_run_home = true;

        /// <summary>
        /// Number of GPUs reported by GPULibraryClass, with a -1 result stored as 0; it bounds the
        /// GPU radio buttons that are revealed and the per-GPU loops in get_gpu_info_data, which
        /// index four-slot arrays.
        /// </summary>
        private int get_current_gpu_state;

        /// <summary>
        /// Child pages created in the constructor, each hosted in its own grid; the polling
        /// callbacks push data into them, and the main-page radio buttons mirror state into
        /// FanControl_Page and Overclock_Page.
        /// </summary>
        FanControl_PO3 FanControl_Page = null;
        OverclockPage Overclock_Page = null;
        MonitoringPage Monitoring_Page = null;
        LightingPage Lighting_Page = null;

        InterNetInfomation InterNetInfomationClass = new InterNetInfomation();

        /// <summary>
        /// Frame counter for the idle gauge animation; it runs from 1 to 26, and the frame drawn is
        /// its value modulo 25.
        /// </summary>
        private int home_animate_count = 1;
        /// <summary>
        /// 20 ms timer driving home_temperature_animate; each tick stops it, and it is restarted
        /// only while run_home_animate is true.
        /// </summary>
        DispatcherTimer home_animate_timer;


        //Main
        public MainWindow_PO3()
        {
            // The update check runs on its own thread and sleeps ten seconds before starting the
            // tool, so window construction is not held up by it.
            Thread th = new Thread(DelayLaunchUpdateCheck);
            th.Start();

            InitializeComponent();
            // When Startup._TTFont is set, the window uses the font family embedded in the
            // application's Font folder.
            if (Startup._TTFont)
            {
                FontFamily = new FontFamily(new Uri("pack://application:,,,/"), "./Font/#Predator");
            }

            // Replacing Resources with the shared Startup.styled dictionary is what lets later
            // lookups such as Resources["ComboBoxItemStyle"] find their styles.
            Resources = Startup.styled;

            // Passing false centers the window on the work area after any height shrink.
            AdjustWindowSizeAndPos(false);

            //Use application name as Log file name
            string App_Name = Assembly.GetExecutingAssembly().FullName.Split(',')[0];
            string App_Log_Path;
            // App_Name is the assembly's simple name, the text before the first comma of its full
            // name. File logging is turned on only if a value of that name exists under the log
            // registry key, and the file goes under ProgramData, named from the user name, an
            // underscore and App_Name with a .log extension.
            if (Registry.ValueExistsLM(LOG_REGISTRY_PATH, App_Name))
            {
                App_Log_Path = System.Environment.GetEnvironmentVariable("PROGRAMDATA") + @"\OEM\PredatorSense\Log\" + System.Environment.UserName + "_" + App_Name + ".log";
                _log = new Log(App_Log_Path, App_Name);
            }

            //-- Setup PerformanceCounter for CPU USAGE
            cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total", true);
            // The RAM and network helpers are called once here, before the polling loops started
            // in Window_Loaded read from them.
            RamInfomation.raminfomation();
            InterNetInfomation internet = new InterNetInfomation();
            internet.internetinfomation();

            // Each child page is sized 980 by 620, pinned to the top left and placed in row 1,
            // column 1 of its host grid; the tab selection handler then shows or hides that grid
            // as a whole.
            FanControl_Page = new FanControl_PO3();
            FanControl_Page.Width = 980;
            FanControl_Page.Height = 620;
            FanControl_Page.HorizontalAlignment = HorizontalAlignment.Left;
            FanControl_Page.VerticalAlignment = VerticalAlignment.Top;
            Grid.SetRow(FanControl_Page, 1);
            Grid.SetColumn(FanControl_Page, 1);
            FanContol_main_Grid.Children.Add(FanControl_Page);



            Overclock_Page = new OverclockPage();
            Overclock_Page.Width = 980;
            Overclock_Page.Height = 620;
            Overclock_Page.HorizontalAlignment = HorizontalAlignment.Left;
            Overclock_Page.VerticalAlignment = VerticalAlignment.Top;
            Grid.SetRow(Overclock_Page, 1);
            Grid.SetColumn(Overclock_Page, 1);
            Overclock_main_Grid.Children.Add(Overclock_Page);

            Monitoring_Page = new MonitoringPage();
            Monitoring_Page.Width = 980;
            Monitoring_Page.Height = 620;
            Monitoring_Page.HorizontalAlignment = HorizontalAlignment.Left;
            Monitoring_Page.VerticalAlignment = VerticalAlignment.Top;
            Grid.SetRow(Monitoring_Page, 1);
            Grid.SetColumn(Monitoring_Page, 1);
            monitoring_main_Grid.Children.Add(Monitoring_Page);

            // The static back-reference is assigned before the LightingPage is constructed, so it
            // is already set when the page's constructor runs; this page gets no row or column, so
            // it sits in the grid's first cell.
            LightingPage.MainWindow = this;
            Lighting_Page = new LightingPage();
            Lighting_Page.Width = 980;
            Lighting_Page.Height = 620;
            Lighting_Page.HorizontalAlignment = HorizontalAlignment.Left;
            Lighting_Page.VerticalAlignment = VerticalAlignment.Top;
            lighting_main_Grid.Children.Add(Lighting_Page);


            //Initial Main_TabPage Function Select
            try
            {
                // Each key in the MainFunction ini section names a tab: key K maps to the element
                // named K_TabItem. A value of 1 shows it, 0 collapses it, any other number leaves
                // its XAML visibility, and a key with no matching element is skipped.
                NameValueCollection nvc = new NameValueCollection();
                ParseiniClass.ReadSectionValues("MainFunction", nvc);
                string key;
                for (int i = 0; i < nvc.Count; i++)
                {
                    // Keys are read by position with AllKeys[i] and values with nvc[i], which stay
                    // aligned for each index.
                    key = nvc.AllKeys[i].ToString();

                    TabItem tb = (TabItem)FindName(key + "_TabItem");
                    // A non-numeric value throws here and ends the loop, so keys after it are not
                    // applied; the catch below logs the failure once.
                    int value_current = Convert.ToInt32(nvc[i]);
                    if (tb != null)
                    {
                        if (value_current == 1)
                        {
                            tb.Visibility = Visibility.Visible;
                        }
                        else if (value_current == 0)
                        {
                            tb.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch
            {
                // Any failure, including a bad value, is only logged; tabs not yet reached keep
                // their XAML visibility.
                Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Load Main_TabControl ini to fail");
            }
        }

        /// <summary>
        /// Registry value Degree 0 selects Celsius and any other value Fahrenheit. Checking the
        /// radio button fires its Checked handler, which writes the same value back and converts
        /// the home texts.
        /// </summary>
        private void load_advance_settings()
        {
            if (Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\AdvanceSettings", "Degree", 0) == 0)
            {
                C_RadioButton.IsChecked = true;
            }
            else
            {
                F_RadioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Switches the temperature displays to Fahrenheit: persists Degree 1, retitles the
        /// monitoring page, converts the home numbers in place, highlights the F label and redraws
        /// the gauges from the converted texts.
        /// </summary>
        private void F_RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\AdvanceSettings", "Degree", 1);

            Monitoring_Page.update_title_text(CommonFunction.Degree_Type.dFahrenheit);
            Monitoring_Page.change_min_max_temperature_text(CommonFunction.Degree_Type.dFahrenheit);
            change_main_page_info_data(CommonFunction.Degree_Type.dFahrenheit);

            advance_F_TextBlock.Foreground = new SolidColorBrush(CommonFunction.ColorFromString("#00AEC7"));
            advance_C_TextBlock.Foreground = new SolidColorBrush(CommonFunction.ColorFromString("#808080"));
            // The gauge code converts Fahrenheit texts back to Celsius before choosing frames, so
            // a unit switch does not move the gauges.
            update_home_temperature_img();
        }

        /// <summary>
        /// Mirror of the Fahrenheit handler, with Degree 0 and the C label highlighted.
        /// </summary>
        private void C_RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\AdvanceSettings", "Degree", 0);

            Monitoring_Page.update_title_text(CommonFunction.Degree_Type.dCelsius);
            Monitoring_Page.change_min_max_temperature_text(CommonFunction.Degree_Type.dCelsius);
            change_main_page_info_data(CommonFunction.Degree_Type.dCelsius);

            advance_F_TextBlock.Foreground = new SolidColorBrush(CommonFunction.ColorFromString("#808080"));
            advance_C_TextBlock.Foreground = new SolidColorBrush(CommonFunction.ColorFromString("#00AEC7"));
            update_home_temperature_img();
        }


        //Application Button
        private void Setting_Button_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the settings popup; its Opened and Closed handlers show and hide the mask
            // rectangle.
            if (setting_Popup.IsOpen == false)
            {
                setting_Popup.IsOpen = true;
            }
            else
            {
                setting_Popup.IsOpen = false;
            }
        }


        /// <summary>
        /// Hides the mask whenever the popup closes, by whatever route.
        /// </summary>
        public void setting_Popup_Closed(object sender, EventArgs e)
        {
            if (Mask_Rectangle.Visibility == Visibility.Visible)
            {
                Mask_Rectangle.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Converts the six home temperature texts in place, treating them as holding the other
        /// unit; a text of "--" marks no reading and is left alone. Example: switching to Celsius
        /// turns "122" into the result of transfer_fahrenheit_to_celsius_name(122). A text that is
        /// not an integer makes Convert.ToInt32 throw out of this method.
        /// </summary>
        private void change_main_page_info_data(CommonFunction.Degree_Type degree_type)
        {
            if (degree_type == CommonFunction.Degree_Type.dCelsius)
            {
                // The title becomes the localized temperature label with the unit name in
                // parentheses, both taken from Startup.langRd.
                main_page_title_TextBlock.Text = Startup.langRd["MUI_TEMPERATURE"].ToString() + " (" + Startup.langRd["MUI_Celsius"].ToString() + ")";

                // Only texts holding a number are converted; each is parsed, converted and written
                // back as an integer string.
                if (home_cpu_temp_info_TextBlock.Text != "--")
                {
                    home_cpu_temp_info_TextBlock.Text = CommonFunction.transfer_fahrenheit_to_celsius_name(Convert.ToInt32(home_cpu_temp_info_TextBlock.Text)).ToString();
                }

                if (home_gpu1_temp_info_TextBlock.Text != "--")
                {
                    home_gpu1_temp_info_TextBlock.Text = CommonFunction.transfer_fahrenheit_to_celsius_name(Convert.ToInt32(home_gpu1_temp_info_TextBlock.Text)).ToString();
                }

                if (home_gpu2_temp_info_TextBlock.Text != "--")
                {
                    home_gpu2_temp_info_TextBlock.Text = CommonFunction.transfer_fahrenheit_to_celsius_name(Convert.ToInt32(home_gpu2_temp_info_TextBlock.Text)).ToString();
                }

                if (home_gpu3_temp_info_TextBlock.Text != "--")
                {
                    home_gpu3_temp_info_TextBlock.Text = CommonFunction.transfer_fahrenheit_to_celsius_name(Convert.ToInt32(home_gpu3_temp_info_TextBlock.Text)).ToString();
                }

                if (home_gpu4_temp_info_TextBlock.Text != "--")
                {
                    home_gpu4_temp_info_TextBlock.Text = CommonFunction.transfer_fahrenheit_to_celsius_name(Convert.ToInt32(home_gpu4_temp_info_TextBlock.Text)).ToString();
                }

                if (home_system_temp_info_TextBlock.Text != "--")
                {
                    home_system_temp_info_TextBlock.Text = CommonFunction.transfer_fahrenheit_to_celsius_name(Convert.ToInt32(home_system_temp_info_TextBlock.Text)).ToString();
                }
            }
            else if (degree_type == CommonFunction.Degree_Type.dFahrenheit)
            {
                main_page_title_TextBlock.Text = Startup.langRd["MUI_TEMPERATURE"].ToString() + " (" + Startup.langRd["MUI_Fahrenheit"].ToString() + ")";

                if (home_cpu_temp_info_TextBlock.Text != "--")
                {
                    home_cpu_temp_info_TextBlock.Text = CommonFunction.transfer_celsius_to_fahrenheit_name(Convert.ToInt32(home_cpu_temp_info_TextBlock.Text)).ToString();
                }

                if (home_gpu1_temp_info_TextBlock.Text != "--")
                {
                    home_gpu1_temp_info_TextBlock.Text = CommonFunction.transfer_celsius_to_fahrenheit_name(Convert.ToInt32(home_gpu1_temp_info_TextBlock.Text)).ToString();
                }

                if (home_gpu2_temp_info_TextBlock.Text != "--")
                {
                    home_gpu2_temp_info_TextBlock.Text = CommonFunction.transfer_celsius_to_fahrenheit_name(Convert.ToInt32(home_gpu2_temp_info_TextBlock.Text)).ToString();
                }

                if (home_gpu3_temp_info_TextBlock.Text != "--")
                {
                    home_gpu3_temp_info_TextBlock.Text = CommonFunction.transfer_celsius_to_fahrenheit_name(Convert.ToInt32(home_gpu3_temp_info_TextBlock.Text)).ToString();
                }

                if (home_gpu4_temp_info_TextBlock.Text != "--")
                {
                    home_gpu4_temp_info_TextBlock.Text = CommonFunction.transfer_celsius_to_fahrenheit_name(Convert.ToInt32(home_gpu4_temp_info_TextBlock.Text)).ToString();
                }

                if (home_system_temp_info_TextBlock.Text != "--")
                {
                    home_system_temp_info_TextBlock.Text = CommonFunction.transfer_celsius_to_fahrenheit_name(Convert.ToInt32(home_system_temp_info_TextBlock.Text)).ToString();
                }
            }
        }

        /// <summary>
        /// A MouseLeftButtonDown handler is attached on each opening, and the handler detaches
        /// itself on the first click, so one is attached per opening.
        /// </summary>
        public void setting_Popup_Opened(object sender, EventArgs e)
        {
            Mask_Rectangle.Visibility = Visibility.Visible;
            Mask_Rectangle.MouseLeftButtonDown += Mask_Rectangle_MouseLeftButtonDown;
        }

        private void Close_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {

            }
        }

        private void Minimize_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception ex)
            {

            }
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Minimized)
            {
                WindowState = System.Windows.WindowState.Minimized;
            }
            else
            {
                WindowState = System.Windows.WindowState.Normal;
            }
        }

        /// <summary>
        /// Installs WndProc as a hook on the window's HWND source so custom window messages reach
        /// it; this has to wait for SourceInitialized because the handle does not exist earlier.
        /// </summary>
        private void mainWindow_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                WindowInteropHelper helper = new WindowInteropHelper(this);
                HwndSource source = HwndSource.FromVisual(this) as HwndSource;
                source.AddHook(WndProc);
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Watches for window message 0x8004 and uses wParam to set the overclock page's CPU mode:
        /// 0 checks Normal if it is not already checked, 1 checks Turbo only while Normal is
        /// checked, and any other value is only logged. handled is never set and zero is returned,
        /// so every message continues to default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            //Check Message
            if (msg == 0x8004)
            {
                Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Message: UICMD_TURBOBUTTON_EVENT, wParam: " + wParam.ToInt32() + " lParam: " + lParam.ToInt32());

                if (wParam.ToInt32() == 0)
                {
                    if (Overclock_Page.CPUModeNormal.IsChecked.Value != true)
                    {
                        this.Overclock_Page.CPUModeNormal.IsChecked = true;
                    }
                }

                if (wParam.ToInt32() == 1)
                {
                    if (Overclock_Page.CPUModeNormal.IsChecked.Value == true)
                    {
                        this.Overclock_Page.CPUModeTurbo.IsChecked = true;
                    }
                }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Runs the startup steps in a fixed order: ini and registry visibility, home and overclock
        /// setup, GPU count, GPU radio buttons, polling, fan setup, and last App.initial_flag =
        /// false. get_gpu_count must come before the radio buttons and the polling loops, which
        /// read get_current_gpu_state. The flag is cleared last so Checked handlers fired by
        /// restored settings skip their hardware writes.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A CPU_OC_Support value of 0 hides the overclock tab; its grid and page are still
            // created in the constructor.
            if (Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\Overclock", "CPU_OC_Support", 0) == 0)
            {
                this.Overclocking_TabItem.Visibility = Visibility.Collapsed;
            }

            //Visibility
            IniFile iniFile = new IniFile(@"C:\ProgramData\oem\PredatorSense\Feature.ini");
            int left_light = 1;
            // The initial 1 is replaced at once by the LightingOption/LeftPanelLighting ini value.
            // A value of 0 hides the left panel lighting section; any other value restores its
            // checkbox from Left_Side_Status, where 1 means checked.
            left_light = Convert.ToInt32(iniFile.Read("LightingOption", "LeftPanelLighting"));

            if (left_light == 0)
            {
                this.l_panel_lighting_StackPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                //Left_side_lighting_checkbox
                left_side_lighting_Checkbox.IsChecked = Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\LightSetting", "Left_Side_Status", 0) == 1;
            }

            Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "initial_main_page");
            initial_main_page();

            Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "load_advance_settings");
            load_advance_settings();

            Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "initial_overclock_page");
            initial_overclock_page();

            get_gpu_count();

            initial_gpu_RadioButton();

            //-- polling task
            this.tokenSource = new CancellationTokenSource();
            // The token source is stored before the loops start so pollingStop can cancel them.
            this.pollingMainWindowsStatus(this.tokenSource.Token);

            Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "initial_fan_page");
            initial_fan_page();

            //--
            App.initial_flag = false;
        }

        /// <summary>
        /// Starts all three gauges on frame 00, before any reading or animation.
        /// </summary>
        private void initial_main_page()
        {
            CommonFunction.UpdateImage(home_cpu_bg_Image, "img_home_temp00.png");
            CommonFunction.UpdateImage(home_gpu1_bg_Image, "img_home_temp00.png");
            CommonFunction.UpdateImage(home_system_bg_Image, "img_home_temp00.png");
        }

        /// <summary>
        /// Blocks on the async GPU count. A result of -1 is logged and stored as 0; if the call
        /// throws, the field keeps its earlier value, which is 0 on a new window.
        /// </summary>
        private void get_gpu_count()
        {
            try
            {
                // GetAwaiter().GetResult() blocks the UI thread until the count is known and
                // rethrows the call's exception unwrapped.
                get_current_gpu_state = GPULibraryClass.GetGraphicCount().GetAwaiter().GetResult();
                if (get_current_gpu_state == -1) //detect fail
                {
                    get_current_gpu_state = 0;
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_current_gpu_state = -1");
                }
            }
            catch
            {
                Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_gpu_count fail");
            }
        }

        /// <summary>
        /// Reveals gpu_RadioButton1 through gpu_RadioButtonN for N detected GPUs; for example, N =
        /// 2 shows buttons 1 and 2 and leaves 3 and 4 as declared.
        /// </summary>
        private void initial_gpu_RadioButton()
        {
            for (int i = 0; i < get_current_gpu_state; i++)
            {
                // Names are built 1-based, so i = 0 looks up gpu_RadioButton1.
                string get_radio_button_name = "gpu_RadioButton" + (i + 1).ToString();
                object _temperature = FindName(get_radio_button_name);
                RadioButton gpu_rb = _temperature as RadioButton;
                gpu_rb.Visibility = Visibility.Visible;               
            }
        }

        // No using
        private ComboBoxItem create_main_cpu_comboboxitem(string content_name, string tag, Thickness thickness, string border_color_hex, string bg_color_hex, HorizontalAlignment horizon)
        {
            // Builds a combo box item with the ComboBoxItemStyle from the window resources, border
            // and background brushes parsed from the hex strings, and the given content, tag and
            // alignment.
            ComboBoxItem temp = new ComboBoxItem
            {
                Content = content_name,
                Tag = tag,
                Style = (System.Windows.Style)Resources["ComboBoxItemStyle"],
                BorderThickness = thickness,
                BorderBrush = new SolidColorBrush(CommonFunction.ColorFromString(border_color_hex)),
                Background = new SolidColorBrush(CommonFunction.ColorFromString(bg_color_hex)),
                HorizontalContentAlignment = horizon,
            };
            return temp;
        }

        /// <summary>
        /// Runs on the thread started in the constructor: it waits ten seconds, then launches the
        /// upgrade tool under the common application data folder with the -ns argument. A missing
        /// file or a start failure is swallowed.
        /// </summary>
        private void DelayLaunchUpdateCheck()
        {
            //For check Upgrade Tool UWP
            Thread.Sleep(10000);

            try
            {
                //Delay Launch Update Check
                string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"OEM\UpgradeTool\PredatorSenseV20D\UpgradeTool.exe");
                // The Process object is closed straight away without waiting; closing it does not
                // stop the child.
                Process childProcess = Process.Start(fileName, "-ns");
                childProcess.Close();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Shrinks the window to the work area height while keeping its aspect ratio, then centers
        /// it unless owner_center is true. Example: 1280 x 800 on a 1366 x 728 work area gives
        /// ratio 1.6, height 728, width 1164.8, Left 100.6 and Top 0.
        /// </summary>
        private void AdjustWindowSizeAndPos(bool owner_center)
        {
            double desktopWidth, desktopHeight, ratio;

            Rect desktop = SystemParameters.WorkArea;
            desktopWidth = desktop.Width;
            desktopHeight = SystemParameters.WorkArea.Height;
            // The ratio is taken before the height changes so the width can be rescaled to match.
            ratio = Width / Height;
            if (Height > desktopHeight)
            {
                Height = desktopHeight;
                Width = Height * ratio;
            }
            if (owner_center == false)
            {
                Left = (desktopWidth / 2) - (Width / 2);
                Top = (desktopHeight / 2) - (Height / 2);
            }
        }

        /// <summary>
        /// pollingStop is async void: it cancels the token and returns to this handler at its first
        /// await on an unfinished task, so Environment.Exit(0) then ends the process without
        /// waiting for the loops to finish.
        /// </summary>
        private void mainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            pollingStop();
            Environment.Exit(0);
        }

        /// <summary>
        /// Indexes follow the tab order: 0 home, 1 lighting, 2 overclock, 3 fan, 4 and 5
        /// monitoring, and each branch shows one host grid and hides the rest. Collapsed tabs keep
        /// their indexes, so hiding a tab through the ini does not shift this mapping.
        /// </summary>
        private void Main_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Main_TabControl.SelectedIndex == 0)
            {
                this.home_main_Grid.Visibility = Visibility.Visible;
                this.lighting_main_Grid.Visibility = Visibility.Hidden;
                this.Overclock_main_Grid.Visibility = Visibility.Hidden;
                this.FanContol_main_Grid.Visibility = Visibility.Hidden;
                this.monitoring_main_Grid.Visibility = Visibility.Hidden;

                if (first_run_home)
                {
                    // The animation timer is created on the first visit only; after that,
                    // run_home_animate decides whether it keeps ticking.
                    home_animate_timer = new DispatcherTimer();
                    home_animate_timer.Tick += new EventHandler(home_temperature_animate);
                    home_animate_timer.Interval = new TimeSpan(0, 0, 0, 0, 20);
                    home_animate_timer.Start();
                    first_run_home = false;
                }
            }
            else if (Main_TabControl.SelectedIndex == 1)
            {
                this.home_main_Grid.Visibility = Visibility.Hidden;
                this.lighting_main_Grid.Visibility = Visibility.Visible;
                this.Overclock_main_Grid.Visibility = Visibility.Hidden;
                this.FanContol_main_Grid.Visibility = Visibility.Hidden;
                this.monitoring_main_Grid.Visibility = Visibility.Hidden;
            }
            else if (Main_TabControl.SelectedIndex == 2)
            {
                this.home_main_Grid.Visibility = Visibility.Hidden;
                this.lighting_main_Grid.Visibility = Visibility.Hidden;
                this.Overclock_main_Grid.Visibility = Visibility.Visible;
                this.FanContol_main_Grid.Visibility = Visibility.Hidden;
                this.monitoring_main_Grid.Visibility = Visibility.Hidden;
                if (first_run_overclock)
                {
                    first_run_overclock = false;
                    Overclock_Page.Init_oc_indicatorAnimation();
                }
            }
            else if (Main_TabControl.SelectedIndex == 3)
            {
                this.home_main_Grid.Visibility = Visibility.Hidden;
                this.lighting_main_Grid.Visibility = Visibility.Hidden;
                this.Overclock_main_Grid.Visibility = Visibility.Hidden;
                this.FanContol_main_Grid.Visibility = Visibility.Visible;
                this.monitoring_main_Grid.Visibility = Visibility.Hidden;
            }
            else if (Main_TabControl.SelectedIndex == 4)
            {
                this.home_main_Grid.Visibility = Visibility.Hidden;
                this.lighting_main_Grid.Visibility = Visibility.Hidden;
                this.Overclock_main_Grid.Visibility = Visibility.Hidden;
                this.FanContol_main_Grid.Visibility = Visibility.Hidden;
                this.monitoring_main_Grid.Visibility = Visibility.Visible;
            }
            else if (Main_TabControl.SelectedIndex == 5)
            {
                this.home_main_Grid.Visibility = Visibility.Hidden;
                this.lighting_main_Grid.Visibility = Visibility.Hidden;
                this.Overclock_main_Grid.Visibility = Visibility.Hidden;
                this.FanContol_main_Grid.Visibility = Visibility.Hidden;
                this.monitoring_main_Grid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Tag 1 to 4 shows that GPU's gauge image and detail panel and hides the other three; any
        /// other tag changes nothing. A Tag that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        private void main_GPU_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton temp_rb = sender as RadioButton;
            int tag = Convert.ToInt32(temp_rb.Tag);

            if (tag == 1)
            {
                home_gpu1_bg_Image.Visibility = Visibility.Visible;
                home_gpu2_bg_Image.Visibility = Visibility.Hidden;
                home_gpu3_bg_Image.Visibility = Visibility.Hidden;
                home_gpu4_bg_Image.Visibility = Visibility.Hidden;

                GPU1_StackPanel.Visibility = Visibility.Visible;
                GPU2_StackPanel.Visibility = Visibility.Hidden;
                GPU3_StackPanel.Visibility = Visibility.Hidden;
                GPU4_StackPanel.Visibility = Visibility.Hidden;
            }
            else if (tag == 2)
            {
                home_gpu1_bg_Image.Visibility = Visibility.Hidden;
                home_gpu2_bg_Image.Visibility = Visibility.Visible;
                home_gpu3_bg_Image.Visibility = Visibility.Hidden;
                home_gpu4_bg_Image.Visibility = Visibility.Hidden;

                GPU1_StackPanel.Visibility = Visibility.Hidden;
                GPU2_StackPanel.Visibility = Visibility.Visible;
                GPU3_StackPanel.Visibility = Visibility.Hidden;
                GPU4_StackPanel.Visibility = Visibility.Hidden;
            }
            else if (tag == 3)
            {
                home_gpu1_bg_Image.Visibility = Visibility.Hidden;
                home_gpu2_bg_Image.Visibility = Visibility.Hidden;
                home_gpu3_bg_Image.Visibility = Visibility.Visible;
                home_gpu4_bg_Image.Visibility = Visibility.Hidden;

                GPU1_StackPanel.Visibility = Visibility.Hidden;
                GPU2_StackPanel.Visibility = Visibility.Hidden;
                GPU3_StackPanel.Visibility = Visibility.Visible;
                GPU4_StackPanel.Visibility = Visibility.Hidden;
            }
            else if (tag == 4)
            {
                home_gpu1_bg_Image.Visibility = Visibility.Hidden;
                home_gpu2_bg_Image.Visibility = Visibility.Hidden;
                home_gpu3_bg_Image.Visibility = Visibility.Hidden;
                home_gpu4_bg_Image.Visibility = Visibility.Visible;

                GPU1_StackPanel.Visibility = Visibility.Hidden;
                GPU2_StackPanel.Visibility = Visibility.Hidden;
                GPU3_StackPanel.Visibility = Visibility.Hidden;
                GPU4_StackPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Forwards a main-page fan mode choice to the fan page by tag: 0 auto, 1 max, 2 custom. It
        /// returns early while App.initial_flag is set, so checks made while startup restores
        /// settings do not push a mode into the fan page.
        /// </summary>
        private void main_fan_mode_RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (App.initial_flag)
            {
                return;
            }

            RadioButton temp_rb = sender as RadioButton;
            int tag = Convert.ToInt32(temp_rb.Tag);

            if (tag == 0)
            {
                // Checking only when not already checked avoids re-raising the fan page's Checked
                // handling for the mode it already shows.
                if (FanControl_Page.FanModeAuto.IsChecked == false)
                {
                    FanControl_Page.FanModeAuto.IsChecked = true;
                }
            }
            else if (tag == 1)
            {
                if (FanControl_Page.FanModeMax.IsChecked == false)
                {
                    FanControl_Page.FanModeMax.IsChecked = true;
                }
            }
            else if (tag == 2)
            {
                if (FanControl_Page.FanModeCustom.IsChecked == false)
                {
                    FanControl_Page.FanModeCustom.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Timer tick for the idle gauge animation: it stops the timer, draws frame
        /// home_animate_count % 25 on the CPU, GPU1 and system gauges, advances the counter, and
        /// restarts the timer only if run_home_animate is still true. Counts 1 to 24 draw frames 01
        /// to 24, 25 draws 00, and 26 draws 01 and resets the counter to 1.
        /// </summary>
        private void home_temperature_animate(object sender, EventArgs e)
        {
            home_animate_timer.Stop();
            try
            {
                if (run_home_animate)
                {
                    int img_index = home_animate_count % 25;
                    CommonFunction.UpdateImage(home_cpu_bg_Image, "img_home_temp" + img_index.ToString("00") + ".png");
                    CommonFunction.UpdateImage(home_gpu1_bg_Image, "img_home_temp" + img_index.ToString("00") + ".png");
                    CommonFunction.UpdateImage(home_system_bg_Image, "img_home_temp" + img_index.ToString("00") + ".png");
                }

            }
            catch (Exception ex)
            {

            }

            if (home_animate_count == 26)
            {
                home_animate_count = 1;
            }
            else
            {
                home_animate_count = home_animate_count + 1;
            }

            // A polling callback sets run_home_animate false on its first reading, so the timer is
            // not restarted and the gauges keep the last frame drawn until real readings replace
            // it.
            if (run_home_animate)
            {
                home_animate_timer.Start();
            }
        }

        /// <summary>
        /// Reads the CPU and system texts and the unit on the UI thread, computes frame indexes on
        /// a new thread, and draws them back through Dispatcher.Invoke. Index = Celsius / 4 - 1,
        /// clamped to 0..24: 50 gives 11, 3 gives 0, and 110 gives 24. A "--" text keeps index 0,
        /// so that gauge shows frame 00.
        /// </summary>
        private void update_home_temperature_img_cpu_system()
        {
            int cpu_temp_temperature = 0;
            int system_temp_temperature = 0;
            int cpu_img_index = 0;
            int system_img_index = 0;
            bool cpu_text_number = false;
            bool system_text_number = false;
            bool celsius_uint = false;

            if (home_cpu_temp_info_TextBlock.Text != "--")
            {
                cpu_text_number = true;
                cpu_temp_temperature = Convert.ToInt32(home_cpu_temp_info_TextBlock.Text);
            }

            if (home_system_temp_info_TextBlock.Text != "--")
            {
                system_text_number = true;
                system_temp_temperature = Convert.ToInt32(home_system_temp_info_TextBlock.Text);
            }

            if (C_RadioButton.IsChecked.Value)
            {
                celsius_uint = true;
            }

            // The delegate works only on captured local copies of the temperatures and flags and
            // touches UI elements only through the dispatcher.
            ThreadStart start = delegate
            {
                if (cpu_text_number)
                {
                    // Fahrenheit texts are taken back through transfer_fahrenheit_to_celsius_name
                    // so the index is computed on the Celsius scale in both units.
                    if (!celsius_uint)
                    {
                        cpu_temp_temperature = CommonFunction.transfer_fahrenheit_to_celsius_name(cpu_temp_temperature);
                    }

                    // Integer division makes each frame cover a 4-degree band: 48 to 51 all give
                    // index 11.
                    cpu_img_index = cpu_temp_temperature / 4;
                    cpu_img_index = cpu_img_index - 1;

                    if (cpu_img_index < 0)
                    {
                        cpu_img_index = 0;
                    }

                    if (cpu_img_index > 24)
                    {
                        cpu_img_index = 24;
                    }

                }

                if (system_text_number)
                {
                    if (!celsius_uint)
                    {
                        system_temp_temperature = CommonFunction.transfer_fahrenheit_to_celsius_name(system_temp_temperature);
                    }

                    system_img_index = system_temp_temperature / 4;
                    system_img_index = system_img_index - 1;

                    if (system_img_index < 0)
                    {
                        system_img_index = 0;
                    }

                    if (system_img_index > 24)
                    {
                        system_img_index = 24;
                    }
                }

                // Images belong to the UI thread, so the draw is marshalled back; Invoke blocks
                // this worker thread until the UI has run it.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
               delegate
               {
                   try
                   {
                       CommonFunction.UpdateImage(home_cpu_bg_Image, "img_home_temp" + cpu_img_index.ToString("00") + ".png");
                       CommonFunction.UpdateImage(home_system_bg_Image, "img_home_temp" + system_img_index.ToString("00") + ".png");
                   }
                   catch (Exception ex)
                   {

                   }
               }));
            };

            // A new thread is started on each call, so every CPU pass and every unit switch
            // creates one.
            Thread t = new Thread(start);
            t.Start();
        }

        /// <summary>
        /// Same scheme as update_home_temperature_img_cpu_system for the four GPU gauges, with each
        /// index computed on its own from its text.
        /// </summary>
        private void update_home_temperature_img_gpu()
        {
            int gpu1_temp_temperature = 0;
            int gpu2_temp_temperature = 0;
            int gpu3_temp_temperature = 0;
            int gpu4_temp_temperature = 0;
            int gpu1_img_index = 0;
            int gpu2_img_index = 0;
            int gpu3_img_index = 0;
            int gpu4_img_index = 0;
            bool gpu1_text_number = false;
            bool gpu2_text_number = false;
            bool gpu3_text_number = false;
            bool gpu4_text_number = false;
            bool celsius_uint = false;

            if (home_gpu1_temp_info_TextBlock.Text != "--")
            {
                gpu1_text_number = true;
                gpu1_temp_temperature = Convert.ToInt32(home_gpu1_temp_info_TextBlock.Text);
            }

            if (home_gpu2_temp_info_TextBlock.Text != "--")
            {
                gpu2_text_number = true;
                gpu2_temp_temperature = Convert.ToInt32(home_gpu2_temp_info_TextBlock.Text);
            }

            if (home_gpu3_temp_info_TextBlock.Text != "--")
            {
                gpu3_text_number = true;
                gpu3_temp_temperature = Convert.ToInt32(home_gpu3_temp_info_TextBlock.Text);
            }

            if (home_gpu4_temp_info_TextBlock.Text != "--")
            {
                gpu4_text_number = true;
                gpu4_temp_temperature = Convert.ToInt32(home_gpu4_temp_info_TextBlock.Text);
            }

            if (C_RadioButton.IsChecked.Value)
            {
                celsius_uint = true;
            }

            ThreadStart start = delegate
            {
                if (gpu1_text_number)
                {
                    if (!celsius_uint)
                    {
                        gpu1_temp_temperature = CommonFunction.transfer_fahrenheit_to_celsius_name(gpu1_temp_temperature);
                    }

                    gpu1_img_index = gpu1_temp_temperature / 4;
                    gpu1_img_index = gpu1_img_index - 1;

                    if (gpu1_img_index < 0)
                    {
                        gpu1_img_index = 0;
                    }

                    if (gpu1_img_index > 24)
                    {
                        gpu1_img_index = 24;
                    }
                }

                if (gpu2_text_number)
                {
                    if (!celsius_uint)
                    {
                        gpu2_temp_temperature = CommonFunction.transfer_fahrenheit_to_celsius_name(gpu2_temp_temperature);
                    }

                    gpu2_img_index = gpu2_temp_temperature / 4;
                    gpu2_img_index = gpu2_img_index - 1;

                    if (gpu2_img_index < 0)
                    {
                        gpu2_img_index = 0;
                    }

                    if (gpu2_img_index > 24)
                    {
                        gpu2_img_index = 24;
                    }
                }

                if (gpu3_text_number)
                {
                    if (!celsius_uint)
                    {
                        gpu3_temp_temperature = CommonFunction.transfer_fahrenheit_to_celsius_name(gpu3_temp_temperature);
                    }

                    gpu3_img_index = gpu3_temp_temperature / 4;
                    gpu3_img_index = gpu3_img_index - 1;

                    if (gpu3_img_index < 0)
                    {
                        gpu3_img_index = 0;
                    }

                    if (gpu3_img_index > 24)
                    {
                        gpu3_img_index = 24;
                    }
                }

                if (gpu4_text_number)
                {
                    if (!celsius_uint)
                    {
                        gpu4_temp_temperature = CommonFunction.transfer_fahrenheit_to_celsius_name(gpu4_temp_temperature);
                    }

                    gpu4_img_index = gpu4_temp_temperature / 4;
                    gpu4_img_index = gpu4_img_index - 1;

                    if (gpu4_img_index < 0)
                    {
                        gpu4_img_index = 0;
                    }

                    if (gpu4_img_index > 24)
                    {
                        gpu4_img_index = 24;
                    }
                }

                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                           delegate
                           {
                               try
                               {
                                   CommonFunction.UpdateImage(home_gpu1_bg_Image, "img_home_temp" + gpu1_img_index.ToString("00") + ".png");
                                   CommonFunction.UpdateImage(home_gpu2_bg_Image, "img_home_temp" + gpu2_img_index.ToString("00") + ".png");
                                   CommonFunction.UpdateImage(home_gpu3_bg_Image, "img_home_temp" + gpu3_img_index.ToString("00") + ".png");
                                   CommonFunction.UpdateImage(home_gpu4_bg_Image, "img_home_temp" + gpu4_img_index.ToString("00") + ".png");
                               }
                               catch (Exception ex)
                               {

                               }
                           }));
            };

            Thread t = new Thread(start);
            t.Start();
        }

        /// <summary>
        /// Redraws every gauge from the current texts; the unit-switch handlers call it after
        /// converting them.
        /// </summary>
        private void update_home_temperature_img()
        {
            update_home_temperature_img_cpu_system();
            update_home_temperature_img_gpu();
        }

        // Pooling
        private void pollingMainWindowsStatus(CancellationToken token)
        {
            // Starts three long-running loops, for CPU/system, GPU and fan data. Each loop fetches
            // once, sleeps five seconds and checks the token only after sleeping, so each runs at
            // least one pass and stops up to five seconds after cancellation. The token is also
            // passed to StartNew, so a loop cancelled before it starts does not run.
            try
            {
                this.cpu_data_pollingTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    do
                    {
                        get_cpu_system_info_data();

                        Thread.Sleep(5000);
                    } while (!token.IsCancellationRequested);
                }, token, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default);

                // The 10 ms pauses stagger the first passes; they run on the calling UI thread
                // inside Window_Loaded.
                Thread.Sleep(10);

                this.gpu_data_pollingTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    do
                    {
                        get_gpu_info_data();

                        Thread.Sleep(5000);
                    } while (!token.IsCancellationRequested);
                }, token, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default);

                Thread.Sleep(10);

                this.fan_speed_pollingTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    do
                    {
                        get_fan_info_data();

                        Thread.Sleep(5000);
                    } while (!token.IsCancellationRequested);
                }, token, System.Threading.Tasks.TaskCreationOptions.LongRunning, System.Threading.Tasks.TaskScheduler.Default);

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Cancels the shared token, waits for all three loops, then disposes them and the source
        /// and clears the field so a second call does nothing; any exception on the way is
        /// swallowed.
        /// </summary>
        private async void pollingStop()
        {
            if (this.tokenSource != null)
            {
                try
                {
                    // Cancel only sets the token; each loop notices it after its current
                    // five-second sleep, so these awaits can take up to that long.
                    this.tokenSource.Cancel();
                    await this.cpu_data_pollingTask;
                    await this.gpu_data_pollingTask;
                    await this.fan_speed_pollingTask;

                    this.cpu_data_pollingTask.Dispose();
                    this.gpu_data_pollingTask.Dispose();
                    this.fan_speed_pollingTask.Dispose();

                    this.tokenSource.Dispose();
                    this.tokenSource = null;
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Worker-thread half of the CPU pass. It reads CPU temperature, system temperature and CPU
        /// voltage through WMI, then the CPU load counter, CPU frequency and RAM frequency. It then
        /// queues one UI-thread action that pushes them to the monitoring and overclock pages and
        /// updates the home texts and gauges.
        /// </summary>
        private void get_cpu_system_info_data()
        {
            // Slots 0, 1 and 2 hold CPU temperature, system temperature and CPU voltage, -1 until
            // read; the matching flags record which reads succeeded.
            int[] cpu_system_data_pool = { -1, -1, -1 };
            bool[] cpu_system_ret_pool = new bool[3];
            int cpu_loading_data = 0;

            // 30 ms pauses separate the successive reads.
            Thread.Sleep(30);
            if (CommonFunction.get_wmi_system_health_info(ref cpu_system_data_pool[0], CommonFunction.System_Health_Information_Index.sCPU_Temperature))
            {
                cpu_system_ret_pool[0] = true;
            }

            Thread.Sleep(30);
            if (CommonFunction.get_wmi_system_health_info(ref cpu_system_data_pool[1], CommonFunction.System_Health_Information_Index.sSystem_Temperature))
            {
                cpu_system_ret_pool[1] = true;
            }

            Thread.Sleep(30);
            if (CommonFunction.get_wmi_system_health_info(ref cpu_system_data_pool[2], CommonFunction.System_Health_Information_Index.sCPU_Voltage))
            {
                cpu_system_ret_pool[2] = true;
            }

            Thread.Sleep(30); //For CPU Usage
            // The cast truncates toward zero, so 37.8 becomes 37.
            cpu_loading_data = (int)cpuCounter.NextValue();

            int cpu_frequency_data = -1;
            try
            {
                // -1 stays as the failure marker if the frequency call throws; the UI step checks
                // for it.
                cpu_frequency_data = IntelSDKClass.IntelGetCPUMonitorValue(CommonFunction.IntelMonitorType.kIMT_Frequency).GetAwaiter().GetResult();
            }
            catch
            {
                Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_frequency_data fail");
            }

            int ram_frequency_data = -1;
            bool ram_frequency_ret = false;
            try
            {
                ram_frequency_data = (int)WMIFunction.GetRAMFrequency().GetAwaiter().GetResult();
                ram_frequency_ret = true;
            }
            catch
            {
                Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_Ram_Frequency_data fail");
            }

            // BeginInvoke queues without waiting, so this worker returns to its sleep while the UI
            // applies the values. Each group below has its own try, so one failing page call does
            // not stop the rest.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                //--
                try
                {
                    if (cpu_system_ret_pool[0])
                    {
                        // A real reading ends the idle gauge animation.
                        run_home_animate = false;
                        Monitoring_Page.PushData_CPU(new float[] { cpu_system_data_pool[0], cpu_loading_data });
                        // Readings are treated as Celsius: they are shown raw when C is checked
                        // and converted otherwise, so the text is in the selected unit.
                        home_cpu_temp_info_TextBlock.Text = C_RadioButton.IsChecked.Value ? cpu_system_data_pool[0].ToString() : CommonFunction.transfer_celsius_to_fahrenheit_name(cpu_system_data_pool[0]).ToString();
                    }
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_temperature_data fail");
                }

                //--
                try
                {
                    if (cpu_system_ret_pool[1])
                    {
                        run_home_animate = false;
                        Monitoring_Page.PushData_System(new float[] { cpu_system_data_pool[1] });
                        home_system_temp_info_TextBlock.Text = C_RadioButton.IsChecked.Value ? cpu_system_data_pool[1].ToString() : CommonFunction.transfer_celsius_to_fahrenheit_name(cpu_system_data_pool[1]).ToString();
                    }
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_system_temperatur_data fail");
                }

                //--
                try
                {
                    // A voltage of -1 is skipped even if the read reported success; the value is
                    // divided by 1000 before it is pushed, so 1150 becomes 1.15.
                    if (cpu_system_ret_pool[2] && cpu_system_data_pool[2] != -1)
                    {
                        Monitoring_Page.pushdata_CPU_voltage((float)cpu_system_data_pool[2] / 1000);
                    }
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_voltage_data fail");
                }

                //--
                int Cpu_frequency;
                try
                {
                    Cpu_frequency = cpu_frequency_data;
                    // The overclock page gets frequency and load together; a frequency of -1 is
                    // only logged.
                    if (Cpu_frequency != -1)
                    {
                        Monitoring_Page.pushdata_CPU_frequency(Cpu_frequency);
                        Overclock_Page.PushData_CPU(new float[] { Cpu_frequency, cpu_loading_data });
                    }
                    else
                    {
                        Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_frequency_data fail, Cpu_frequency = -1");
                    }
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_frequency_data fail");
                }

                //--
                double Ram_usage;
                double Ram_usage_total;
                try
                {
                    // RAM usage is pushed once as an amount, and again with the total as a
                    // used/total pair to pushdata_RAM_usage_percent.
                    Ram_usage = RamInfomation.getusageMemory();
                    Ram_usage_total = RamInfomation.getTotalMemory();

                    Monitoring_Page.pushdata_RAM_usage((float)Ram_usage); //Ram_Usage
                    Monitoring_Page.pushdata_RAM_usage_percent(new double[] { Ram_usage, Ram_usage_total }); //Ram_Usage_percent
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_Ram_usage_total_data fail");
                }

                //--
                int RAM_frequency;
                try
                {
                    RAM_frequency = ram_frequency_data;
                    // The success flag is set only if GetRAMFrequency returned without throwing.
                    if (ram_frequency_ret)
                    {
                        Monitoring_Page.pushdata_RAM_frenquency(RAM_frequency);
                    }
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_Ram_Frequency_data fail");
                }

                //--
                try
                {
                    // A new InterNetInfomation is created on each pass to read the Wi-Fi and
                    // Ethernet upload and download rates.
                    InterNetInfomation cIntenlInfo = new InterNetInfomation();
                    float WifiUpload = (float)cIntenlInfo.getWifiUploadBps();
                    float WifiDownload = (float)cIntenlInfo.getWifiDownloadBps();
                    float EthernetUpload = (float)cIntenlInfo.getEthernetUploadBps();
                    float EthernetDownload = (float)cIntenlInfo.getEthernetDownloadBps();

                    Monitoring_Page.pushdata_Wifi_Upload(WifiUpload);
                    Monitoring_Page.pushdata_Wifi_download(WifiDownload);
                    Monitoring_Page.pushdata_Ethernet_Upload(EthernetUpload);
                    Monitoring_Page.pushdata_Ethernet_download(EthernetDownload);
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_internet_data fail");
                }

                //--
                update_home_temperature_img_cpu_system();
            }));
        }

        /// <summary>
        /// Worker-thread half of the GPU pass. It reads temperature, load, fan speed and core
        /// frequency for each of the first get_current_gpu_state GPUs. On the UI thread it pushes
        /// valid values to the monitoring page's per-GPU series, writes the home temperature texts,
        /// sets unused slots to "--" and redraws the GPU gauges.
        /// </summary>
        private void get_gpu_info_data()
        {
            bool[] gpu_state = new bool[4];
            bool gpu_enable_flag = true;

            // Four slots, one per supported GPU, each -1 until read.
            int[] gpu_temperature_pool = { -1, -1, -1, -1 };
            int[] gpu_loading_pool = { -1, -1, -1, -1 };
            int[] gpu_fan_speed_pool = { -1, -1, -1, -1 };
            int[] gpu_frequency_pool = { -1, -1, -1, -1 };

            //--
            for (int i = 0; i < gpu_state.Length; i++)
            {
                gpu_state[i] = false;
            }

            // Marks the first get_current_gpu_state slots as present; a count of 2 sets slots 0
            // and 1.
            for (int i = 0; i < get_current_gpu_state; i++)
            {
                gpu_state[i] = true;
            }

            for (int i = 0; i < get_current_gpu_state; i++)
            {
                // The four reads share one try, so a throw leaves that GPU's later values at -1.
                // For example, if the fan speed read fails, temperature and load are kept but fan
                // speed and frequency stay -1.
                try
                {
                    gpu_temperature_pool[i] = GPULibraryClass.GetGPUTemperature(i).GetAwaiter().GetResult();
                    gpu_loading_pool[i] = GPULibraryClass.GetGPUUsageLoading(i).GetAwaiter().GetResult();
                    gpu_fan_speed_pool[i] = GPULibraryClass.GetGPUFanSpeed(i).GetAwaiter().GetResult();
                    gpu_frequency_pool[i] = GPULibraryClass.GetGPUCoreFrequency(i).GetAwaiter().GetResult();
                }
                catch
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_gpu_data fail , i = " + i.ToString());
                }
            }

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                if (gpu_enable_flag)
                {
                    for (int i = 0; i < get_current_gpu_state; i++)
                    {
                        try
                        {
                            if (gpu_state[i] == true)
                            {
                                run_home_animate = false;

                                // Index 0 to 3 selects the monitoring page's first to fourth GPU
                                // series.
                                if (i == 0)
                                {
                                    // Temperature and load go out as a pair and only when both are
                                    // valid; fan speed and frequency are pushed separately, each
                                    // when valid.
                                    if (gpu_temperature_pool[i] != -1 && gpu_loading_pool[i] != -1)
                                    {
                                        Monitoring_Page.PushData_GPU(new float[] { gpu_temperature_pool[i], gpu_loading_pool[i] });
                                    }

                                    if (gpu_fan_speed_pool[i] != -1)
                                    {
                                        Monitoring_Page.pushdata_GPU_speed(gpu_fan_speed_pool[i]);
                                    }

                                    if (gpu_frequency_pool[i] != -1)
                                    {
                                        Monitoring_Page.pushdata_GPU_frequency(gpu_frequency_pool[i]);
                                    }

                                }
                                else if (i == 1)
                                {
                                    if (gpu_temperature_pool[i] != -1 && gpu_loading_pool[i] != -1)
                                    {
                                        Monitoring_Page.PushData_GPU2(new float[] { gpu_temperature_pool[i], gpu_loading_pool[i] });
                                    }

                                    if (gpu_fan_speed_pool[i] != -1)
                                    {
                                        Monitoring_Page.pushdata_GPU2_speed(gpu_fan_speed_pool[i]);
                                    }

                                    if (gpu_frequency_pool[i] != -1)
                                    {
                                        Monitoring_Page.pushdata_GPU2_frequency(gpu_frequency_pool[i]);
                                    }
                                }
                                else if (i == 2)
                                {
                                    if (gpu_temperature_pool[i] != -1 && gpu_loading_pool[i] != -1)
                                    {
                                        Monitoring_Page.PushData_GPU3(new float[] { gpu_temperature_pool[i], gpu_loading_pool[i] });
                                    }

                                    if (gpu_fan_speed_pool[i] != -1)
                                    {
                                        Monitoring_Page.pushdata_GPU3_speed(gpu_fan_speed_pool[i]);
                                    }

                                    if (gpu_frequency_pool[i] != -1)
                                    {
                                        Monitoring_Page.pushdata_GPU3_frequency(gpu_frequency_pool[i]);
                                    }
                                }
                                else if (i == 3)
                                {
                                    if (gpu_temperature_pool[i] != -1 && gpu_loading_pool[i] != -1)
                                    {
                                        Monitoring_Page.PushData_GPU4(new float[] { gpu_temperature_pool[i], gpu_loading_pool[i] });
                                    }

                                    if (gpu_fan_speed_pool[i] != -1)
                                    {
                                        Monitoring_Page.pushdata_GPU4_speed(gpu_fan_speed_pool[i]);
                                    }

                                    if (gpu_frequency_pool[i] != -1)
                                    {
                                        Monitoring_Page.pushdata_GPU4_frequency(gpu_frequency_pool[i]);
                                    }
                                }

                                // The home text block is found by name,
                                // home_gpu1_temp_info_TextBlock through
                                // home_gpu4_temp_info_TextBlock, and is left unchanged when the
                                // temperature is -1.
                                string get_gpu_temperature_index = "home_gpu" + (i + 1).ToString() + "_temp_info_TextBlock";
                                object _temp_temperature = FindName(get_gpu_temperature_index);
                                TextBlock _temp_temperature_TextBlock = _temp_temperature as TextBlock;

                                if (gpu_temperature_pool[i] != -1)
                                    _temp_temperature_TextBlock.Text = C_RadioButton.IsChecked.Value ? gpu_temperature_pool[i].ToString() : CommonFunction.transfer_celsius_to_fahrenheit_name(gpu_temperature_pool[i]).ToString();
                            }
                        }
                        catch
                        {
                            Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_gpu_data fail , i = " + i.ToString());
                        }
                    }

                    // Slots from the GPU count up to 4 get "--", which the gauge code treats as no
                    // reading and draws as frame 00.
                    for (int i = get_current_gpu_state; i < 4; i++)
                    {
                        try
                        {
                            string get_gpu_temperature_index = "home_gpu" + (i + 1).ToString() + "_temp_info_TextBlock";
                            object _temp_temperature = FindName(get_gpu_temperature_index);
                            TextBlock _temp_temperature_TextBlock = _temp_temperature as TextBlock;
                            _temp_temperature_TextBlock.Text = "--";
                        }
                        catch
                        {
                            Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "change temperature text = -- fail , i = " + i.ToString());
                        }
                    }

                    // Once readings are shown, the GPU tip icon is hidden and its popup is closed.
                    this.main_gpu_tip_icon_Button.Visibility = Visibility.Collapsed;
                    if (this.main_gpu_tip_Popup.IsOpen)
                    {
                        this.main_gpu_tip_Popup.IsOpen = false;
                    }
                }
                else
                {
                    run_home_animate = false;
                    for (int i = 0; i < get_current_gpu_state; i++)
                    {
                        if (i == 0) { Monitoring_Page.PushData_GPU(new float[] { 0, 0 }); home_gpu1_temp_info_TextBlock.Text = "--"; }
                        else if (i == 1) { Monitoring_Page.PushData_GPU2(new float[] { 0, 0 }); home_gpu2_temp_info_TextBlock.Text = "--"; }
                        else if (i == 2) { Monitoring_Page.PushData_GPU3(new float[] { 0, 0 }); home_gpu3_temp_info_TextBlock.Text = "--"; }
                        else if (i == 3) { Monitoring_Page.PushData_GPU4(new float[] { 0, 0 }); home_gpu4_temp_info_TextBlock.Text = "--"; }
                    }

                    this.main_gpu_tip_icon_Button.Visibility = Visibility.Visible;
                }

                //--
                Monitoring_Page.update_discrete_gpu_state(gpu_enable_flag);
                Monitoring_Page.update_discrete_gpu2_state(gpu_enable_flag);
                Monitoring_Page.update_discrete_gpu3_state(gpu_enable_flag);
                Monitoring_Page.update_discrete_gpu4_state(gpu_enable_flag);

                // Gauges are redrawn from the texts just written.
                update_home_temperature_img_gpu();
            }));
        }

        /// <summary>
        /// Reads the fan group 1 and 2 speeds through WMI, each followed by its speed rate only if
        /// the speed read succeeded; a group counts as read only when both calls succeed. Slots 0
        /// and 3 are never read, and on the UI thread slot 1 goes to the fan page as speed and
        /// rate.
        /// </summary>
        private void get_fan_info_data()
        {
            int[] data_pool = new int[] { -1, -1, -1, -1 };
            int[] data_Rate_pool = new int[] { -1, -1, -1, -1 };
            bool[] ret_pool = new bool[4];

            Thread.Sleep(30);
            // Fan group 1 fills slot 1 and group 2 fills slot 2.
            if (CommonFunction.get_wmi_system_health_info(ref data_pool[1], CommonFunction.System_Health_Information_Index.sSystem_Fan_Speed_1))
            {
                Thread.Sleep(30);
                if (CommonFunction.get_wmi_system_health_info(ref data_Rate_pool[1], CommonFunction.System_Health_Information_Index.sSystem_Fan_Group1_Speed_Rate))
                {
                    ret_pool[1] = true;
                }
            }

            Thread.Sleep(30);
            if (CommonFunction.get_wmi_system_health_info(ref data_pool[2], CommonFunction.System_Health_Information_Index.sSystem_Fan_Speed_2))
            {
                Thread.Sleep(30);
                if (CommonFunction.get_wmi_system_health_info(ref data_Rate_pool[2], CommonFunction.System_Health_Information_Index.sSystem_Fan_Group2_Speed_Rate))
                {
                    ret_pool[2] = true;
                }
            }

            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                for (int i = 0; i < data_pool.Length; i++)
                {
                    try
                    {
                        // Only Fan group1
                        if (ret_pool[i] && i == 1)
                        {
                            FanControl_Page.PushData_Front(data_pool[i], data_Rate_pool[i]);
                        }
                    }
                    catch
                    {
                        Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_fan_data fail , i = " + i.ToString());
                    }
                }
            }));
        }

        /// <summary>
        /// Runs only if CurrentCPUMode exists. It restores the saved mode and blocks on the CPU's
        /// maximum frequency, which is passed as all three frequency arguments of SetCPUMode and as
        /// the page's maximum MHz.
        /// </summary>
        private void initial_overclock_page()
        {
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\Overclock", "CurrentCPUMode"))
            {
                int current_mode;
                current_mode = Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\Overclock", "CurrentCPUMode", 0);
                int max_frequency;

                // GetAwaiter().GetResult() blocks Window_Loaded until the frequency is returned;
                // the result is cast to int.
                max_frequency = (int)IntelSDKClass.IntelGetCPUMaxFrequency().GetAwaiter().GetResult();
                Overclock_Page.SetCPUMode(current_mode, max_frequency, max_frequency, max_frequency);
                Overclock_Page.SetCPUMaxMHz(max_frequency);
            }
        }

        /// <summary>
        /// Removes itself before hiding the mask, so the next popup opening leaves exactly one
        /// handler attached again.
        /// </summary>
        private void Mask_Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Mask_Rectangle.MouseLeftButtonDown -= Mask_Rectangle_MouseLeftButtonDown;
            this.Mask_Rectangle.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Sets the main page's fan mode radio buttons for 0 auto, 1 max or 2 custom and clears the
        /// other two; any other mode changes nothing.
        /// </summary>
        public void main_fan_mode_switch(int mode)
        {
            if (mode == 0)
            {
                this.min_fan_auto_RadioButton.IsChecked = true;
                this.min_fan_max_RadioButton.IsChecked = false;
                this.min_fan_custom_RadioButton.IsChecked = false;
            }
            else if (mode == 1)
            {
                this.min_fan_auto_RadioButton.IsChecked = false;
                this.min_fan_max_RadioButton.IsChecked = true;
                this.min_fan_custom_RadioButton.IsChecked = false;
            }
            else if (mode == 2)
            {
                this.min_fan_auto_RadioButton.IsChecked = false;
                this.min_fan_max_RadioButton.IsChecked = false;
                this.min_fan_custom_RadioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Runs only if CurrentFanMode exists. It reads the mode, the front and back percentages
        /// and the front and back custom-auto flags, where 1 means true. It applies them to the fan
        /// page in that order, front first in each array, then mirrors the mode on the main page,
        /// all while App.initial_flag is still true.
        /// </summary>
        private void initial_fan_page()
        {
            if (Registry.ValueExistsLM(@"SOFTWARE\OEM\PredatorSense\FanControl", "CurrentFanMode"))
            {
                try
                {
                    int current_fan_mode;
                    current_fan_mode = Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\FanControl", "CurrentFanMode", 0);

                    int front_fan_percnetage;
                    int back_fan_percnetage;
                    front_fan_percnetage = Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\FanControl", "FrontFanPercentage", 0);
                    back_fan_percnetage = Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\FanControl", "BackFanPercentage", 0);

                    bool front_fan_custom_auto;
                    bool back_fan_custom_auto;
                    front_fan_custom_auto = (Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\FanControl", "FrontFanCustomAuto", 0) == 1);
                    back_fan_custom_auto = (Registry.CheckLM(@"SOFTWARE\OEM\PredatorSense\FanControl", "BackFanCustomAuto", 0) == 1);

                    FanControl_Page.SetFanMode(current_fan_mode);
                    FanControl_Page.SetCustomFanSpeedMode(new int[] { front_fan_percnetage, back_fan_percnetage });
                    FanControl_Page.SetCustomFanAutoMode(new bool[] { front_fan_custom_auto, back_fan_custom_auto });

                    // Mirroring last keeps the main-page radios in step with what the fan page was
                    // given.
                    main_fan_mode_switch(current_fan_mode);
                }
                catch (Exception ex)
                {
                    Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "initial fan page fail");
                }
            }
        }

        /// <summary>
        /// Persists EnableLighting 1 and sends a fixed configuration word through WMI; the returned
        /// task is not waited on, so the handler goes straight on to a 30 ms pause.
        /// </summary>
        private void sleep_Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\AdvanceSettings", "EnableLighting", 1);

            ulong temp = 0;
            temp = 0x0000000100000008;
            WMIFunction.SetAlririoGamingSystemConfiguration(temp).GetAwaiter();
            Thread.Sleep(30);
        }

        /// <summary>
        /// Unchecked counterpart: persists EnableLighting 0 and sends its own configuration word,
        /// again without waiting.
        /// </summary>
        private void sleep_Checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\AdvanceSettings", "EnableLighting", 0);

            ulong temp = 0;
            temp = 0x0000000000000008;
            WMIFunction.SetAlririoGamingSystemConfiguration(temp).GetAwaiter();
            Thread.Sleep(30);
        }

        /// <summary>
        /// A left press starts a drag; MouseMove calls DragMove while isdraging is set, and the
        /// left-button release clears it.
        /// </summary>
        private void Main_Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                try
                {
                    isdraging = true;
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void Main_Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if (isdraging)
            {
                try
                {
                    // DragMove throws when the left button is not down, and the empty catch
                    // absorbs that.
                    this.DragMove();
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void Main_Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                try
                {
                    isdraging = false;
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Toggles the GPU tip popup, which get_gpu_info_data closes when readings arrive.
        /// </summary>
        private void main_gpu_tip_icon_Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.main_gpu_tip_Popup.IsOpen == false)
            {
                this.main_gpu_tip_Popup.IsOpen = true;
            }
            else
            {
                this.main_gpu_tip_Popup.IsOpen = false;
            }
        }

        /// <summary>
        /// Set and cleared by the Main_Grid mouse handlers above; true between a left press and its
        /// release.
        /// </summary>
        private bool isdraging = false;

        /// <summary>
        /// After startup, sends an LED behavior word and waits for it, then sends an RGB setting
        /// word without waiting. The registry status and the icon color change in every case,
        /// including the restore in Window_Loaded.
        /// </summary>
        private void left_side_lighting_Checkbox_Checked(object sender, RoutedEventArgs e)
        {
            if (!App.initial_flag)
            {
                ulong temp;
                temp = 0x0000000400010080;
                // GetResult waits for the behavior call before the RGB call is started, so the two
                // are issued in that order.
                WMIFunction.SetAlririoGamingLEDBehavior(temp).GetAwaiter().GetResult();
                temp = 0x000064F0FF000080;
                WMIFunction.SetAlririoGamingRGBSetting(temp).GetAwaiter();
            }

            Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\LightSetting", "Left_Side_Status", 1);

            this.icon_lighting.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00AEC7")); ;
        }

        /// <summary>
        /// After startup, sends a different LED behavior word without waiting; the registry value 0
        /// and the grey icon are applied in every case.
        /// </summary>
        private void left_side_lighting_Checkbox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!App.initial_flag)
            {
                ulong temp;
                temp = 0x0000000400000080;
                WMIFunction.SetAlririoGamingLEDBehavior(temp).GetAwaiter();
            }

            Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\LightSetting", "Left_Side_Status", 0);

            this.icon_lighting.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
        }
    }
}
