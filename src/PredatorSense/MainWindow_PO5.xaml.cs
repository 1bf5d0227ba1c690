using System;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using PredatorSense;
using TsDotNetLib;

namespace PredatorSense
{
	public class MainWindow_PO5 : Window, System.Windows.Markup.IComponentConnector
	{
		public bool first_run_overclock = true;

		public bool run_home_animate = true;

		public bool first_run_home = true;

		private int home_animate_count = 1;

		private InterNetInfomation InterNetInfomationClass = new InterNetInfomation();

		private const string LOG_REGISTRY_PATH = "SOFTWARE\\OEM\\PredatorSense\\Log";

		private Log _log;

		private CancellationTokenSource tokenSource;

		private Task cpu_data_pollingTask;

		private Task fan_speed_pollingTask;

		private Task gpu_data_pollingTask;

		private PerformanceCounter cpuCounter;

		private FanControl_PO5 FanControl_Page;

		private OverclockPage Overclock_Page;

		private MonitoringPage Monitoring_Page;

		private int get_current_gpu_state = 0;


		private DispatcherTimer home_animate_timer;

		private bool isdraging;

		internal MainWindow_PO5 mainWindow;

		internal Viewbox wndViewbox;

		internal Grid Main_Grid;

		internal Button Close_Button;

		internal Button Minimize_Button;

		internal Button Setting_Button;

		internal Popup setting_Popup;

		internal System.Windows.Shapes.Path bg;

		internal RadioButton C_RadioButton;

		internal TextBlock advance_C_TextBlock;

		internal RadioButton F_RadioButton;

		internal TextBlock advance_F_TextBlock;

		internal TabControl Main_TabControl;

		internal TabItem Main_TabItem;

		internal TabItem Lighting_TabItem;

		internal TabItem Overclocking_TabItem;

		internal TabItem FanControl_TabItem;

		internal TabItem Monitoring_TabItem;

		internal TabItem AppCenter_TabItem;

		internal Grid home_main_Grid;

		internal StackPanel l_panel_lighting_StackPanel;

		internal System.Windows.Shapes.Path icon_lighting;

		internal CheckBox left_side_lighting_Checkbox;

		internal RadioButton min_fan_auto_RadioButton;

		internal RadioButton min_fan_max_RadioButton;

		internal RadioButton min_fan_custom_RadioButton;

		internal TextBlock main_page_title_TextBlock;

		internal Image home_cpu_bg_Image;

		internal Image home_gpu1_bg_Image;

		internal Image home_gpu2_bg_Image;

		internal Image home_gpu3_bg_Image;

		internal Image home_gpu4_bg_Image;

		internal Button main_gpu_tip_icon_Button;

		internal Popup main_gpu_tip_Popup;

		internal Image home_system_bg_Image;

		internal TextBlock home_cpu_temp_info_TextBlock;

		internal StackPanel GPU1_StackPanel;

		internal TextBlock home_gpu1_temp_info_TextBlock;

		internal StackPanel GPU2_StackPanel;

		internal TextBlock home_gpu2_temp_info_TextBlock;

		internal StackPanel GPU3_StackPanel;

		internal TextBlock home_gpu3_temp_info_TextBlock;

		internal StackPanel GPU4_StackPanel;

		internal TextBlock home_gpu4_temp_info_TextBlock;

		internal TextBlock home_system_temp_info_TextBlock;

		internal TextBlock home_gpu1_name_TextBlock;

		internal RadioButton gpu_RadioButton1;

		internal RadioButton gpu_RadioButton2;

		internal RadioButton gpu_RadioButton3;

		internal RadioButton gpu_RadioButton4;

		internal Grid lighting_main_Grid;

		internal Grid FanContol_main_Grid;

		internal Grid Overclock_main_Grid;

		internal Grid monitoring_main_Grid;

		internal System.Windows.Shapes.Rectangle Mask_Rectangle;

		internal System.Windows.Shapes.Rectangle main_mask_Rectangle;

		private bool _contentLoaded;

		public MainWindow_PO5()
		{
			Thread thread = new Thread(DelayLaunchUpdateCheck);
			thread.Start();
			InitializeComponent();
			if (Startup._TTFont)
			{
				base.FontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/"), "./Font/#Predator");
			}

			base.Resources = Startup.styled;
			AdjustWindowSizeAndPos(false);
			string text = System.Reflection.Assembly.GetExecutingAssembly().FullName.Split(new char[1] { ',' })[0];
			if (Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\Log", text))
			{
				string text2 = Environment.GetEnvironmentVariable("PROGRAMDATA") + "\\OEM\\PredatorSense\\Log\\" + Environment.UserName + "_" + text + ".log";
				_log = new Log(text2, text);
			}

			cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total", readOnly: true);
			RamInfomation.raminfomation();

			InterNetInfomation interNetInfomation = new InterNetInfomation();
			interNetInfomation.internetinfomation();

			FanControl_Page = new FanControl_PO5();
			FanControl_Page.Width = 980.0;
			FanControl_Page.Height = 620.0;
			FanControl_Page.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			FanControl_Page.VerticalAlignment = VerticalAlignment.Top;
			Grid.SetRow(FanControl_Page, 1);
			Grid.SetColumn(FanControl_Page, 1);
			FanContol_main_Grid.Children.Add(FanControl_Page);

			Overclock_Page = new OverclockPage();
			Overclock_Page.Width = 980.0;
			Overclock_Page.Height = 620.0;
			Overclock_Page.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			Overclock_Page.VerticalAlignment = VerticalAlignment.Top;
			Grid.SetRow(Overclock_Page, 1);
			Grid.SetColumn(Overclock_Page, 1);
			Overclock_main_Grid.Children.Add(Overclock_Page);

			Monitoring_Page = new MonitoringPage();
			Monitoring_Page.Width = 980.0;
			Monitoring_Page.Height = 620.0;
			Monitoring_Page.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
			Monitoring_Page.VerticalAlignment = VerticalAlignment.Top;
			Grid.SetRow(Monitoring_Page, 1);
			Grid.SetColumn(Monitoring_Page, 1);
			monitoring_main_Grid.Children.Add(Monitoring_Page);
			try
			{
				NameValueCollection nameValueCollection = new NameValueCollection();
				ParseiniClass.ReadSectionValues("MainFunction", nameValueCollection);
				for (int i = 0; i < nameValueCollection.Count; i++)
				{
					string text3 = nameValueCollection.AllKeys[i].ToString();
					TabItem tabItem = (TabItem)FindName(text3 + "_TabItem");
					int num = Convert.ToInt32(nameValueCollection[i]);
					if (tabItem != null)
					{
						if (num == 1)
						{
							tabItem.Visibility = Visibility.Visible;
						}
						else if (num == 0)
						{
							tabItem.Visibility = Visibility.Collapsed;
						}
					}
				}
			}
			catch
			{
				Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "Load Main_TabControl ini to fail");
			}

		}

		private void load_advance_settings()
		{
			if (Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\AdvanceSettings", "Degree", 0u) == 0)
			{
				C_RadioButton.IsChecked = true;
			}
			else
			{
				F_RadioButton.IsChecked = true;
			}
		}

		private void F_RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\AdvanceSettings", "Degree", 1u);
			Monitoring_Page.update_title_text(CommonFunction.Degree_Type.dFahrenheit);
			Monitoring_Page.change_min_max_temperature_text(CommonFunction.Degree_Type.dFahrenheit);
			change_main_page_info_data(CommonFunction.Degree_Type.dFahrenheit);
			advance_F_TextBlock.Foreground = new SolidColorBrush(CommonFunction.ColorFromString("#00AEC7"));
			advance_C_TextBlock.Foreground = new SolidColorBrush(CommonFunction.ColorFromString("#808080"));
			update_home_temperature_img();
		}

		private void C_RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\AdvanceSettings", "Degree", 0u);
			Monitoring_Page.update_title_text(CommonFunction.Degree_Type.dCelsius);
			Monitoring_Page.change_min_max_temperature_text(CommonFunction.Degree_Type.dCelsius);
			change_main_page_info_data(CommonFunction.Degree_Type.dCelsius);
			advance_F_TextBlock.Foreground = new SolidColorBrush(CommonFunction.ColorFromString("#808080"));
			advance_C_TextBlock.Foreground = new SolidColorBrush(CommonFunction.ColorFromString("#00AEC7"));
			update_home_temperature_img();
		}

		private void Setting_Button_Click(object sender, RoutedEventArgs e)
		{
			if (!setting_Popup.IsOpen)
			{
				setting_Popup.IsOpen = true;
			}
			else
			{
				setting_Popup.IsOpen = false;
			}
		}

		public void setting_Popup_Closed(object sender, EventArgs e)
		{
			if (Mask_Rectangle.Visibility == Visibility.Visible)
			{
				Mask_Rectangle.Visibility = Visibility.Hidden;
			}
		}

		private void change_main_page_info_data(CommonFunction.Degree_Type degree_type)
		{
			if (degree_type == CommonFunction.Degree_Type.dCelsius)
			{
				main_page_title_TextBlock.Text = $"{Startup.langRd["MUI_TEMPERATURE"]} ({Startup.langRd["MUI_Celsius"]})";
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
				main_page_title_TextBlock.Text = $"{Startup.langRd["MUI_TEMPERATURE"]} ({Startup.langRd["MUI_Fahrenheit"]})";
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
			catch (Exception)
			{
			}
		}

		private void Minimize_Button_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				base.WindowState = WindowState.Minimized;
			}
			catch (Exception)
			{
			}
		}

		private void Window_StateChanged(object sender, EventArgs e)
		{
			base.WindowState = ((base.WindowState == WindowState.Minimized) ? WindowState.Minimized : WindowState.Normal);
		}

		private void mainWindow_SourceInitialized(object sender, EventArgs e)
		{
			try
			{
				WindowInteropHelper windowInteropHelper = new WindowInteropHelper(this);
				if (PresentationSource.FromVisual(this) is HwndSource hwndSource)
				{
					hwndSource.AddHook(WndProc);
				}
			}
			catch (Exception)
			{
			}
		}

		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg == 32772)
			{
				Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, $"Message: UICMD_TURBOBUTTON_EVENT, wParam: {wParam.ToInt32()} lParam: {lParam.ToInt32()}");
				if (wParam.ToInt32() == 0)
				{
					if (!Overclock_Page.CPUModeNormal.IsChecked.Value)
					{
						Overclock_Page.CPUModeNormal.IsChecked = true;
					}
				}
				else if (wParam.ToInt32() == 1 && Overclock_Page.CPUModeNormal.IsChecked.Value)
				{
					Overclock_Page.CPUModeTurbo.IsChecked = true;
				}
			}
			return IntPtr.Zero;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\Overclock", "CPU_OC_Support", 0u) == 0)
			{
				Overclocking_TabItem.Visibility = Visibility.Collapsed;
			}
			IniFile iniFile = new IniFile("C:\\ProgramData\\oem\\PredatorSense\\Feature.ini");
			int leftPanelLighting = 1;
			leftPanelLighting = Convert.ToInt32(iniFile.Read("LightingOption", "LeftPanelLighting"));
			if (leftPanelLighting == 0)
			{
				l_panel_lighting_StackPanel.Visibility = Visibility.Collapsed;
			}
			else
			{
				left_side_lighting_Checkbox.IsChecked = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\LightSetting", "Left_Side_Status", 0u) == 1;
			}
			Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "initial_main_page");
			initial_main_page();
			Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "load_advance_settings");
			load_advance_settings();
			Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "initial_overclock_page");
			initial_overclock_page();
			get_gpu_count();
			initial_gpu_RadioButton();
			tokenSource = new CancellationTokenSource();
			pollingMainWindowsStatus(tokenSource.Token);
			Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "initial_fan_page");
			initial_fan_page();
			App.initial_flag = false;

		}
		private void initial_main_page() {
			CommonFunction.UpdateImage(home_cpu_bg_Image, "img_home_temp00.png");
			CommonFunction.UpdateImage(home_gpu1_bg_Image, "img_home_temp00.png");
			CommonFunction.UpdateImage(home_system_bg_Image, "img_home_temp00.png");
		}

		private void get_gpu_count()
		{
			try
			{
				get_current_gpu_state = GPULibraryClass.GetGraphicCount().GetAwaiter().GetResult();
				if (get_current_gpu_state == -1)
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

		private void initial_gpu_RadioButton()
		{
			for (int j = 0; j < get_current_gpu_state; j++)
			{
				string name = "gpu_RadioButton" + (j + 1).ToString();
				object obj = FindName(name);
				(obj as RadioButton).Visibility = Visibility.Visible;
			}
		}

		private ComboBoxItem create_main_cpu_comboboxitem(string content_name, string tag, Thickness thickness, string border_color_hex, string bg_color_hex, System.Windows.HorizontalAlignment horizon)
		{
			return new ComboBoxItem
			{
				Content = content_name,
				Tag = tag,
				Style = (Style)Resources["ComboBoxItemStyle"],
				BorderThickness = thickness,
				BorderBrush = new SolidColorBrush(CommonFunction.ColorFromString(border_color_hex)),
				Background = new SolidColorBrush(CommonFunction.ColorFromString(bg_color_hex)),
				HorizontalContentAlignment = horizon
			};
		}

		private void DelayLaunchUpdateCheck()
		{
			Thread.Sleep(10000);
			try
			{
				string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OEM\\UpgradeTool\\PredatorSenseV20D\\UpgradeTool.exe");
				Process process = Process.Start(fileName, "-ns");
				process.Close();
			}
			catch (Exception)
			{
			}
		}
		private void AdjustWindowSizeAndPos(bool owner_center)
		{
			System.Windows.Rect workArea = SystemParameters.WorkArea;
			double width = workArea.Width;
			double height = SystemParameters.WorkArea.Height;
			double num = base.Width / base.Height;
			if (base.Height > height) {
				base.Height = height;
				base.Width = base.Height * num;
			}

			if (!owner_center)
			{
				base.Left = width / 2.0 - base.Width / 2.0;
				base.Top = height / 2.0 - base.Height / 2.0;
			}
		}

		private async void pollingStop() {
			try {
				if (tokenSource != null) {
					tokenSource.Cancel();
					await cpu_data_pollingTask;
					await gpu_data_pollingTask;
					await fan_speed_pollingTask;
					cpu_data_pollingTask.Dispose();
					gpu_data_pollingTask.Dispose();
					fan_speed_pollingTask.Dispose();
					tokenSource.Dispose();
					tokenSource = null;
				}
			} catch (Exception) { }
		}

		private void mainWindow_Closing(object sender, CancelEventArgs e)
		{
			pollingStop();
			Environment.Exit(0);
		}

		private void Main_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (Main_TabControl.SelectedIndex == 0)
			{
				home_main_Grid.Visibility = Visibility.Visible;
				lighting_main_Grid.Visibility = Visibility.Hidden;
				Overclock_main_Grid.Visibility = Visibility.Hidden;
				FanContol_main_Grid.Visibility = Visibility.Hidden;
				monitoring_main_Grid.Visibility = Visibility.Hidden;
				if (first_run_home)
				{
					home_animate_timer = new DispatcherTimer();
					home_animate_timer.Tick += new EventHandler(home_temperature_animate);
					home_animate_timer.Interval = new TimeSpan(0, 0, 0, 0, 20);
					home_animate_timer.Start();
					first_run_home = false;

				}
			}
			else if (Main_TabControl.SelectedIndex == 1)
			{
				home_main_Grid.Visibility = Visibility.Hidden;
				lighting_main_Grid.Visibility = Visibility.Visible;
				Overclock_main_Grid.Visibility = Visibility.Hidden;
				FanContol_main_Grid.Visibility = Visibility.Hidden;
				monitoring_main_Grid.Visibility = Visibility.Hidden;
			}
			else if (Main_TabControl.SelectedIndex == 2)
			{
				home_main_Grid.Visibility = Visibility.Hidden;
				lighting_main_Grid.Visibility = Visibility.Hidden;
				Overclock_main_Grid.Visibility = Visibility.Visible;
				FanContol_main_Grid.Visibility = Visibility.Hidden;
				monitoring_main_Grid.Visibility = Visibility.Hidden;
				if (first_run_overclock)
				{
					first_run_overclock = false;
					Overclock_Page.Init_oc_indicatorAnimation();
				}
			}
			else if (Main_TabControl.SelectedIndex == 3)
			{
				home_main_Grid.Visibility = Visibility.Hidden;
				lighting_main_Grid.Visibility = Visibility.Hidden;
				Overclock_main_Grid.Visibility = Visibility.Hidden;
				FanContol_main_Grid.Visibility = Visibility.Visible;
				monitoring_main_Grid.Visibility = Visibility.Hidden;
			}
			else if (Main_TabControl.SelectedIndex == 4)
			{
				home_main_Grid.Visibility = Visibility.Hidden;
				lighting_main_Grid.Visibility = Visibility.Hidden;
				Overclock_main_Grid.Visibility = Visibility.Hidden;
				FanContol_main_Grid.Visibility = Visibility.Hidden;
				monitoring_main_Grid.Visibility = Visibility.Visible;
			}
			else if (Main_TabControl.SelectedIndex == 5)
			{
				home_main_Grid.Visibility = Visibility.Hidden;
				lighting_main_Grid.Visibility = Visibility.Hidden;
				Overclock_main_Grid.Visibility = Visibility.Hidden;
				FanContol_main_Grid.Visibility = Visibility.Hidden;
				monitoring_main_Grid.Visibility = Visibility.Visible;
			}
		}

		private void main_GPU_Checked(object sender, RoutedEventArgs e)
		{
			RadioButton obj = sender as RadioButton;
			int num = Convert.ToInt32(obj.Tag);
			if (num == 1)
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
			else if (num == 2)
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
			else if (num == 3)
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
			else if (num == 4)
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

		private void main_fan_mode_RadioButton_Checked(object sender, RoutedEventArgs e)
		{
			if (App.initial_flag)
			{
				return;
			}
			RadioButton obj = sender as RadioButton;
			int num = Convert.ToInt32(obj.Tag);
			switch (num) {
			case 0:
				if (FanControl_Page.FanModeAuto.IsChecked == false) {
					FanControl_Page.FanModeAuto.IsChecked = true;
				}
				break;
			case 1:
				if (FanControl_Page.FanModeMax.IsChecked == false) {
					FanControl_Page.FanModeMax.IsChecked = true;
				}
				break;
			case 2:
				if (FanControl_Page.FanModeCustom.IsChecked == false) {
					FanControl_Page.FanModeCustom.IsChecked = true;
				}
				break;
			}
		}
		private void home_temperature_animate(object sender, EventArgs e)
		{
			home_animate_timer.Stop();
			try
			{
				if (run_home_animate)
				{
					int num = home_animate_count % 25;
					CommonFunction.UpdateImage(home_cpu_bg_Image, "img_home_temp" + num.ToString("00") + ".png");
					CommonFunction.UpdateImage(home_gpu1_bg_Image, "img_home_temp" + num.ToString("00") + ".png");
					CommonFunction.UpdateImage(home_system_bg_Image, "img_home_temp" + num.ToString("00") + ".png");
				}
			}
			catch (Exception)
			{
			}
			if (home_animate_count == 26)
			{
				home_animate_count = 1;
			}
			else
			{
				home_animate_count++;
			}
			if (run_home_animate)
			{
				home_animate_timer.Start();
			}
		}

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
			ThreadStart start = delegate
			{
				if (cpu_text_number)
				{
					if (!celsius_uint)
					{
						cpu_temp_temperature = CommonFunction.transfer_fahrenheit_to_celsius_name(cpu_temp_temperature);
					}
					cpu_img_index = cpu_temp_temperature / 4;
					cpu_img_index--;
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
					system_img_index--;
					if (system_img_index < 0)
					{
						system_img_index = 0;
					}
					if (system_img_index > 24)
					{
						system_img_index = 24;
					}
				}
				base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) delegate
				{
					try
					{
						CommonFunction.UpdateImage(home_cpu_bg_Image, "img_home_temp" + cpu_img_index.ToString("00") + ".png");
						CommonFunction.UpdateImage(home_system_bg_Image, "img_home_temp" + system_img_index.ToString("00") + ".png");
					}
					catch (Exception)
					{
					}
				});
			};
			new Thread(start).Start();
		}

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
					gpu1_img_index--;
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
					gpu2_img_index--;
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
					gpu3_img_index--;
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
					gpu4_img_index--;
					if (gpu4_img_index < 0)
					{
						gpu4_img_index = 0;
					}
					if (gpu4_img_index > 24)
					{
						gpu4_img_index = 24;
					}
				}
				base.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) delegate
				{
					try
					{
						CommonFunction.UpdateImage(home_gpu1_bg_Image, "img_home_temp" + gpu1_img_index.ToString("00") + ".png");
						CommonFunction.UpdateImage(home_gpu2_bg_Image, "img_home_temp" + gpu2_img_index.ToString("00") + ".png");
						CommonFunction.UpdateImage(home_gpu3_bg_Image, "img_home_temp" + gpu3_img_index.ToString("00") + ".png");
						CommonFunction.UpdateImage(home_gpu4_bg_Image, "img_home_temp" + gpu4_img_index.ToString("00") + ".png");
					}
					catch (Exception)
					{
					}
				});
			};
			new Thread(start).Start();
		}

		private void update_home_temperature_img()
		{
			update_home_temperature_img_cpu_system();
			update_home_temperature_img_gpu();
		}

		private void pollingMainWindowsStatus(CancellationToken token)
		{
			try {
				cpu_data_pollingTask = Task.Factory.StartNew(delegate {
					do {
						get_cpu_system_info_data();
						Thread.Sleep(5000);
					} while (!token.IsCancellationRequested);
				}, token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
				Thread.Sleep(10);
				gpu_data_pollingTask = Task.Factory.StartNew(delegate {
					do {
						get_gpu_info_data();
						Thread.Sleep(5000);
					} while (!token.IsCancellationRequested);
				}, token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
				Thread.Sleep(10);
				fan_speed_pollingTask = Task.Factory.StartNew(delegate {
					do {
						get_fan_info_data();
						Thread.Sleep(5000);
					} while (!token.IsCancellationRequested);
				}, token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
			} catch (Exception) { }
		}

		private void get_cpu_system_info_data() {
			int[] cpu_system_data_pool = new int[3] { -1, -1, -1 };
			bool[] cpu_system_ret_pool = new bool[3];
			int cpu_loading_data = 0;
			Thread.Sleep(30);
			if (CommonFunction.get_wmi_system_health_info(ref cpu_system_data_pool[0], CommonFunction.System_Health_Information_Index.sCPU_Temperature)) {
				cpu_system_ret_pool[0] = true;
			}
			Thread.Sleep(30);
			if (CommonFunction.get_wmi_system_health_info(ref cpu_system_data_pool[1], CommonFunction.System_Health_Information_Index.sSystem_Temperature)) {
				cpu_system_ret_pool[1] = true;
			}
			Thread.Sleep(30);
			if (CommonFunction.get_wmi_system_health_info(ref cpu_system_data_pool[2], CommonFunction.System_Health_Information_Index.sCPU_Voltage)) {
				cpu_system_ret_pool[2] = true;
			}
			Thread.Sleep(30);
			cpu_loading_data = (int)cpuCounter.NextValue();
			int? cpu_frequency_data = null;
			int? ram_frequency_data = null;
			try {
				cpu_frequency_data = IntelSDKClass.IntelGetCPUMonitorValue(CommonFunction.IntelMonitorType.kIMT_Frequency).GetAwaiter().GetResult();
			} catch (Exception) { }
			try {
				ram_frequency_data = (int)WMIFunction.GetRAMFrequency().GetAwaiter().GetResult();
			} catch (Exception) { }
			base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate {
				try {
					if (cpu_system_ret_pool[0]) {
						run_home_animate = false;
						Monitoring_Page.PushData_CPU(new float[2] {
							cpu_system_data_pool[0],
							cpu_loading_data
						});
						home_cpu_temp_info_TextBlock.Text = ((!C_RadioButton.IsChecked.Value) ? CommonFunction.transfer_celsius_to_fahrenheit_name(cpu_system_data_pool[0]).ToString() : cpu_system_data_pool[0].ToString());
					}
				} catch {
					Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_temperature_data fail");
				}
				try {
					if (cpu_system_ret_pool[1]) {
						run_home_animate = false;
						Monitoring_Page.PushData_System(new float[1] {
							cpu_system_data_pool[1]
						});
						home_system_temp_info_TextBlock.Text = ((!C_RadioButton.IsChecked.Value) ? CommonFunction.transfer_celsius_to_fahrenheit_name(cpu_system_data_pool[1]).ToString() : cpu_system_data_pool[1].ToString());
					}
				} catch {
					Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_system_temperatur_data fail");
				}
				try {
					if ((bool)cpu_system_ret_pool[2] && cpu_system_data_pool[2] != -1) {
						Monitoring_Page.pushdata_CPU_voltage((float)cpu_system_data_pool[2] / 1000f);
					}
				} catch {
					Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_voltage_data fail");
				}
				int num;
				try {
					num = cpu_frequency_data.Value;
					if (num != -1) {
						Monitoring_Page.pushdata_CPU_frequency(num);
						Overclock_Page.PushData_CPU(new float[2] {
							num,
							cpu_loading_data
						});
					} else {
						Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_frequency_data fail, Cpu_frequency = -1");
					}
				} catch {
					Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_cpu_frequency_data fail");
				}
				double num2;
				double num3;
				try {
					num2 = RamInfomation.getusageMemory();
					num3 = RamInfomation.getTotalMemory();
					Monitoring_Page.pushdata_RAM_usage((float)num2);
					Monitoring_Page.pushdata_RAM_usage_percent(new double[2] {
						num2,
						num3
					});
				} catch {
					Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_Ram_usage_total_data fail");
				}
				int num4;
				try {
					num4 = ram_frequency_data.Value;
					Monitoring_Page.pushdata_RAM_frenquency(num4);
				} catch {
					Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_Ram_Frequency_data fail");
				}
				try {
					InterNetInfomation interNetInfomation = new InterNetInfomation();
					float num5 = (float)interNetInfomation.getWifiUploadBps();
					float num6 = (float)interNetInfomation.getWifiDownloadBps();
					float num7 = (float)interNetInfomation.getEthernetUploadBps();
					float num8 = (float)interNetInfomation.getEthernetDownloadBps();
					Monitoring_Page.pushdata_Wifi_Upload(num5);
					Monitoring_Page.pushdata_Wifi_download(num6);
					Monitoring_Page.pushdata_Ethernet_Upload(num7);
					Monitoring_Page.pushdata_Ethernet_download(num8);
				} catch {
					Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_internet_data fail");
				}
				update_home_temperature_img_cpu_system();
			});
		}

		private void get_gpu_info_data() {
			bool gpu_enable_flag = true;

			bool[] gpu_state = new bool[4];
			int[] gpu_temperature_pool = new int[4] { -1, -1, -1, -1 };
			int[] gpu_loading_pool = new int[4] { -1, -1, -1, -1 };
			int[] gpu_fan_speed_pool = new int[4] { -1, -1, -1, -1 };
			int[] gpu_frequency_pool = new int[4] { -1, -1, -1, -1 };
			int i;
			for (i = 0; i < gpu_state.Length; i++) {
				gpu_state[i] = false;
			}
			for (i = 0; i < get_current_gpu_state; i++) {
				gpu_state[i] = true;
				try {
					gpu_temperature_pool[i] = GPULibraryClass.GetGPUTemperature(i).GetAwaiter().GetResult();
					gpu_loading_pool[i] = GPULibraryClass.GetGPUUsageLoading(i).GetAwaiter().GetResult();
					gpu_fan_speed_pool[i] = GPULibraryClass.GetGPUFanSpeed(i).GetAwaiter().GetResult();
					gpu_frequency_pool[i] = GPULibraryClass.GetGPUCoreFrequency(i).GetAwaiter().GetResult();
				} catch {
					Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_gpu_data fail , i = " + i.ToString());
				}
			}
			base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) delegate
			{
				int j;
				if (gpu_enable_flag)
				{
					for (j = 0; j < get_current_gpu_state; j++)
					{
						try
						{
							if (gpu_state[j])
							{
								run_home_animate = false;
								if (j == 0)
								{
									if (gpu_temperature_pool[j] != -1 && gpu_loading_pool[j] != -1)
									{
										Monitoring_Page.PushData_GPU(new float[2]
										{
										gpu_temperature_pool[j],
										gpu_loading_pool[j]
										});
									}
									if (gpu_fan_speed_pool[j] != -1)
									{
										Monitoring_Page.pushdata_GPU_speed(gpu_fan_speed_pool[j]);
									}
									if (gpu_frequency_pool[j] != -1)
									{
										Monitoring_Page.pushdata_GPU_frequency(gpu_frequency_pool[j]);
									}
								}
								else if (j == 1)
								{
									if (gpu_temperature_pool[j] != -1 && gpu_loading_pool[j] != -1)
									{
										Monitoring_Page.PushData_GPU2(new float[2]
										{
										gpu_temperature_pool[j],
										gpu_loading_pool[j]
										});
									}
									if (gpu_fan_speed_pool[j] != -1)
									{
										Monitoring_Page.pushdata_GPU2_speed(gpu_fan_speed_pool[j]);
									}
									if (gpu_frequency_pool[j] != -1)
									{
										Monitoring_Page.pushdata_GPU2_frequency(gpu_frequency_pool[j]);
									}
								}
								else if (j == 2)
								{
									if (gpu_temperature_pool[j] != -1 && gpu_loading_pool[j] != -1)
									{
										Monitoring_Page.PushData_GPU3(new float[2]
										{
										gpu_temperature_pool[j],
										gpu_loading_pool[j]
										});
									}
									if (gpu_fan_speed_pool[j] != -1)
									{
										Monitoring_Page.pushdata_GPU3_speed(gpu_fan_speed_pool[j]);
									}
									if (gpu_frequency_pool[j] != -1)
									{
										Monitoring_Page.pushdata_GPU3_frequency(gpu_frequency_pool[j]);
									}
								}
								else if (j == 3)
								{
									if (gpu_temperature_pool[j] != -1 && gpu_loading_pool[j] != -1)
									{
										Monitoring_Page.PushData_GPU4(new float[2]
										{
										gpu_temperature_pool[j],
										gpu_loading_pool[j]
										});
									}
									if (gpu_fan_speed_pool[j] != -1)
									{
										Monitoring_Page.pushdata_GPU4_speed(gpu_fan_speed_pool[j]);
									}
									if (gpu_frequency_pool[j] != -1)
									{
										Monitoring_Page.pushdata_GPU4_frequency(gpu_frequency_pool[j]);
									}
								}
								string name = "home_gpu" + (j + 1).ToString() + "_temp_info_TextBlock";
								object obj = FindName(name);
								TextBlock textBlock = obj as TextBlock;
								if (gpu_temperature_pool[j] != -1)
								{
									textBlock.Text = ((!C_RadioButton.IsChecked.Value) ? CommonFunction.transfer_celsius_to_fahrenheit_name(gpu_temperature_pool[j]).ToString() : gpu_temperature_pool[j].ToString());
								}
							}
						}
						catch
						{
							Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_gpu_data fail , i = " + j.ToString());
						}
					}
					for (j = get_current_gpu_state; j < 4; j++)
					{
						try
						{
							string name2 = "home_gpu" + (j + 1).ToString() + "_temp_info_TextBlock";
							object obj2 = FindName(name2);
							TextBlock textBlock2 = obj2 as TextBlock;
							textBlock2.Text = "--";
						}
						catch
						{
							Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "change temperature text = -- fail , i = " + j.ToString());
						}
					}
					main_gpu_tip_icon_Button.Visibility = Visibility.Collapsed;
					if (main_gpu_tip_Popup.IsOpen)
					{
						main_gpu_tip_Popup.IsOpen = false;
					}
				}
				else
				{
					run_home_animate = false;
					for (j = 0; j < get_current_gpu_state; j++)
					{
						if (j == 0) {
							Monitoring_Page.PushData_GPU(new float[2]);
							home_gpu1_temp_info_TextBlock.Text = "--";
						}
						else if (j == 1) {
							Monitoring_Page.PushData_GPU2(new float[2]);
							home_gpu2_temp_info_TextBlock.Text = "--";
						}
						else if (j == 2) {
							Monitoring_Page.PushData_GPU3(new float[2]);
							home_gpu3_temp_info_TextBlock.Text = "--";
						}
						else if (j == 3) {
							Monitoring_Page.PushData_GPU4(new float[2]);
							home_gpu4_temp_info_TextBlock.Text = "--";
						}
					}
					main_gpu_tip_icon_Button.Visibility = Visibility.Visible;
				}
				Monitoring_Page.update_discrete_gpu_state(gpu_enable_flag);
				Monitoring_Page.update_discrete_gpu2_state(gpu_enable_flag);
				Monitoring_Page.update_discrete_gpu3_state(gpu_enable_flag);
				Monitoring_Page.update_discrete_gpu4_state(gpu_enable_flag);
				update_home_temperature_img_gpu();
			});
		}

		private void get_fan_info_data()
		{
			int[] data_pool = new int[4]
			{
				-1,
				-1,
				-1,
				-1
			};
			int[] data_Rate_pool = new int[4]
			{
				-1,
				-1,
				-1,
				-1
			};
			bool[] ret_pool = new bool[4];
			Thread.Sleep(30);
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
			base.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action) delegate
			{
				for (int i = 0; i < data_pool.Length; i++)
				{
					try
					{
						if (ret_pool[i])
						{
							if (i == 1)
							{
								FanControl_Page.PushData_Front(data_pool[i], data_Rate_pool[i]);
							}
							else if (i == 2)
							{
								FanControl_Page.PushData_Back(data_pool[i], data_Rate_pool[i]);
							}
						}
					}
					catch
					{
						Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "get_fan_data fail , i = " + i.ToString());
					}
				}
			});
		}

		private void initial_overclock_page()
		{
			if (Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\Overclock", "CurrentCPUMode"))
			{
				int num = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\Overclock", "CurrentCPUMode", 0u);
				int num2 = IntelSDKClass.IntelGetCPUMaxFrequency().GetAwaiter().GetResult();
				Overclock_Page.SetCPUMode(num, num2, num2, num2);
				Overclock_Page.SetCPUMaxMHz(num2);
			}
		}

		private void Mask_Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Mask_Rectangle.MouseLeftButtonDown -= Mask_Rectangle_MouseLeftButtonDown;
			Mask_Rectangle.Visibility = Visibility.Hidden;
		}

		public void main_fan_mode_switch(int mode)
		{
			if (mode == 0)
			{
				min_fan_auto_RadioButton.IsChecked = true;
				min_fan_max_RadioButton.IsChecked = false;
				min_fan_custom_RadioButton.IsChecked = false;
			}
			else if (mode == 1)
			{
				min_fan_auto_RadioButton.IsChecked = false;
				min_fan_max_RadioButton.IsChecked = true;
				min_fan_custom_RadioButton.IsChecked = false;
			}
			else if (mode == 2)
			{
				min_fan_auto_RadioButton.IsChecked = false;
				min_fan_max_RadioButton.IsChecked = false;
				min_fan_custom_RadioButton.IsChecked = true;
			}
		}

		private void initial_fan_page()
		{
			if (!Registry.ValueExistsLM("SOFTWARE\\OEM\\PredatorSense\\FanControl", "CurrentFanMode"))
			{
				return;
			}
			try
			{
				int num = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\FanControl", "CurrentFanMode", 0u);
				int num2 = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\FanControl", "FrontFanPercentage", 0u);
				int num3 = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\FanControl", "BackFanPercentage", 0u);
				bool flag = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\FanControl", "FrontFanCustomAuto", 0u) == 1;
				bool flag2 = Registry.CheckLM("SOFTWARE\\OEM\\PredatorSense\\FanControl", "BackFanCustomAuto", 0u) == 1;
				FanControl_Page.SetFanMode(num);
				FanControl_Page.SetCustomFanSpeedMode(new int[2]
				{
					num2,
					num3
				});
				FanControl_Page.SetCustomFanAutoMode(new bool[2]
				{
					flag,
					flag2
				});
				main_fan_mode_switch(num);
			}
			catch (Exception)
			{
				Log.LogWrite(_log, LogType.FileOnly, MethodBase.GetCurrentMethod().Name, "initial fan page fail");
			}
		}

		private void sleep_Checkbox_Checked(object sender, RoutedEventArgs e)
		{
			Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\AdvanceSettings", "EnableLighting", 1u);
			ulong sGamingSystemConfigurationNumber = 4294967304uL;
			WMIFunction.SetAlririoGamingSystemConfiguration(sGamingSystemConfigurationNumber).GetAwaiter();
			Thread.Sleep(30);
		}

		private void sleep_Checkbox_Unchecked(object sender, RoutedEventArgs e)
		{
			Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\AdvanceSettings", "EnableLighting", 0u);
			ulong sGamingSystemConfigurationNumber = 8uL;
			WMIFunction.SetAlririoGamingSystemConfiguration(sGamingSystemConfigurationNumber).GetAwaiter();
			Thread.Sleep(30);
		}

		private void Main_Grid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				try
				{
					isdraging = true;
				}
				catch (Exception)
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
					DragMove();
				}
				catch (Exception)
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
				catch (Exception)
				{
				}
			}
		}

		private void main_gpu_tip_icon_Button_Click(object sender, RoutedEventArgs e)
		{
			if (!main_gpu_tip_Popup.IsOpen)
			{
				main_gpu_tip_Popup.IsOpen = true;
			}
			else
			{
				main_gpu_tip_Popup.IsOpen = false;
			}
		}

		private void left_side_lighting_Checkbox_Checked(object sender, RoutedEventArgs e)
		{
			if (!App.initial_flag)
			{
				ulong sLEDBehavior = 17179934848uL;
				WMIFunction.SetAlririoGamingLEDBehavior(sLEDBehavior).GetAwaiter().GetResult();
				ulong sRGBLightingSetting = 110986233118848uL;
				WMIFunction.SetAlririoGamingRGBSetting(sRGBLightingSetting).GetAwaiter();
			}
			Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\LightSetting", "Left_Side_Status", 1u);
			icon_lighting.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00AEC7"));
		}

		private void left_side_lighting_Checkbox_Unchecked(object sender, RoutedEventArgs e)
		{
			if (!App.initial_flag)
			{
				ulong sLEDBehavior = 17179869312uL;
				WMIFunction.SetAlririoGamingLEDBehavior(sLEDBehavior).GetAwaiter();
			}
			Registry.SetValueLM("SOFTWARE\\OEM\\PredatorSense\\LightSetting", "Left_Side_Status", 0u);
			icon_lighting.Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri("/PredatorSense;component/mainwindow_po5.xaml", UriKind.Relative);
				System.Windows.Application.LoadComponent(this, resourceLocator);
			}
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
				case 1:
					mainWindow = (MainWindow_PO5)target;
					mainWindow.StateChanged += new EventHandler(Window_StateChanged);
					mainWindow.Loaded += new RoutedEventHandler(Window_Loaded);
					mainWindow.SourceInitialized += new EventHandler(mainWindow_SourceInitialized);
					mainWindow.Closing += new CancelEventHandler(mainWindow_Closing);
					break;
				case 2:
					wndViewbox = (Viewbox)target;
					break;
				case 3:
					Main_Grid = (Grid)target;
					Main_Grid.MouseDown += new MouseButtonEventHandler(Main_Grid_MouseDown);
					Main_Grid.MouseMove += new MouseEventHandler(Main_Grid_MouseMove);
					Main_Grid.MouseUp += new MouseButtonEventHandler(Main_Grid_MouseUp);
					break;
				case 4:
					Close_Button = (Button)target;
					Close_Button.Click += new RoutedEventHandler(Close_Button_Click);
					break;
				case 5:
					Minimize_Button = (Button)target;
					Minimize_Button.Click += new RoutedEventHandler(Minimize_Button_Click);
					break;
				case 6:
					Setting_Button = (Button)target;
					Setting_Button.Click += new RoutedEventHandler(Setting_Button_Click);
					break;
				case 7:
					setting_Popup = (Popup)target;
					setting_Popup.Closed += new EventHandler(setting_Popup_Closed);
					setting_Popup.Opened += new EventHandler(setting_Popup_Opened);
					break;
				case 8:
					bg = (System.Windows.Shapes.Path)target;
					break;
				case 9:
					C_RadioButton = (RadioButton)target;
					C_RadioButton.Checked += new RoutedEventHandler(C_RadioButton_Checked);
					break;
				case 10:
					advance_C_TextBlock = (TextBlock)target;
					break;
				case 11:
					F_RadioButton = (RadioButton)target;
					F_RadioButton.Checked += new RoutedEventHandler(F_RadioButton_Checked);
					break;
				case 12:
					advance_F_TextBlock = (TextBlock)target;
					break;
				case 13:
					Main_TabControl = (TabControl)target;
					Main_TabControl.SelectionChanged += new SelectionChangedEventHandler(Main_TabControl_SelectionChanged);
					break;
				case 14:
					Main_TabItem = (TabItem)target;
					break;
				case 15:
					Lighting_TabItem = (TabItem)target;
					break;
				case 16:
					Overclocking_TabItem = (TabItem)target;
					break;
				case 17:
					FanControl_TabItem = (TabItem)target;
					break;
				case 18:
					Monitoring_TabItem = (TabItem)target;
					break;
				case 19:
					AppCenter_TabItem = (TabItem)target;
					break;
				case 20:
					home_main_Grid = (Grid)target;
					break;
				case 21:
					l_panel_lighting_StackPanel = (StackPanel)target;
					break;
				case 22:
					icon_lighting = (System.Windows.Shapes.Path)target;
					break;
				case 23:
					left_side_lighting_Checkbox = (CheckBox)target;
					left_side_lighting_Checkbox.Checked += new RoutedEventHandler(left_side_lighting_Checkbox_Checked);
					left_side_lighting_Checkbox.Unchecked += new RoutedEventHandler(left_side_lighting_Checkbox_Unchecked);
					break;
				case 24:
					min_fan_auto_RadioButton = (RadioButton)target;
					min_fan_auto_RadioButton.Checked += new RoutedEventHandler(main_fan_mode_RadioButton_Checked);
					break;
				case 25:
					min_fan_max_RadioButton = (RadioButton)target;
					min_fan_max_RadioButton.Checked += new RoutedEventHandler(main_fan_mode_RadioButton_Checked);
					break;
				case 26:
					min_fan_custom_RadioButton = (RadioButton)target;
					min_fan_custom_RadioButton.Checked += new RoutedEventHandler(main_fan_mode_RadioButton_Checked);
					break;
				case 27:
					main_page_title_TextBlock = (TextBlock)target;
					break;
				case 28:
					home_cpu_bg_Image = (Image)target;
					break;
				case 29:
					home_gpu1_bg_Image = (Image)target;
					break;
				case 30:
					home_gpu2_bg_Image = (Image)target;
					break;
				case 31:
					home_gpu3_bg_Image = (Image)target;
					break;
				case 32:
					home_gpu4_bg_Image = (Image)target;
					break;
				case 33:
					main_gpu_tip_icon_Button = (Button)target;
					main_gpu_tip_icon_Button.Click += new RoutedEventHandler(main_gpu_tip_icon_Button_Click);
					break;
				case 34:
					main_gpu_tip_Popup = (Popup)target;
					main_gpu_tip_Popup.Closed += new EventHandler(setting_Popup_Closed);
					main_gpu_tip_Popup.Opened += new EventHandler(setting_Popup_Opened);
					break;
				case 35:
					home_system_bg_Image = (Image)target;
					break;
				case 36:
					home_cpu_temp_info_TextBlock = (TextBlock)target;
					break;
				case 37:
					GPU1_StackPanel = (StackPanel)target;
					break;
				case 38:
					home_gpu1_temp_info_TextBlock = (TextBlock)target;
					break;
				case 39:
					GPU2_StackPanel = (StackPanel)target;
					break;
				case 40:
					home_gpu2_temp_info_TextBlock = (TextBlock)target;
					break;
				case 41:
					GPU3_StackPanel = (StackPanel)target;
					break;
				case 42:
					home_gpu3_temp_info_TextBlock = (TextBlock)target;
					break;
				case 43:
					GPU4_StackPanel = (StackPanel)target;
					break;
				case 44:
					home_gpu4_temp_info_TextBlock = (TextBlock)target;
					break;
				case 45:
					home_system_temp_info_TextBlock = (TextBlock)target;
					break;
				case 46:
					home_gpu1_name_TextBlock = (TextBlock)target;
					break;
				case 47:
					gpu_RadioButton1 = (RadioButton)target;
					gpu_RadioButton1.Checked += new RoutedEventHandler(main_GPU_Checked);
					break;
				case 48:
					gpu_RadioButton2 = (RadioButton)target;
					gpu_RadioButton2.Checked += new RoutedEventHandler(main_GPU_Checked);
					break;
				case 49:
					gpu_RadioButton3 = (RadioButton)target;
					gpu_RadioButton3.Checked += new RoutedEventHandler(main_GPU_Checked);
					break;
				case 50:
					gpu_RadioButton4 = (RadioButton)target;
					gpu_RadioButton4.Checked += new RoutedEventHandler(main_GPU_Checked);
					break;
				case 51:
					lighting_main_Grid = (Grid)target;
					break;
				case 52:
					FanContol_main_Grid = (Grid)target;
					break;
				case 53:
					Overclock_main_Grid = (Grid)target;
					break;
				case 54:
					monitoring_main_Grid = (Grid)target;
					break;
				case 55:
					Mask_Rectangle = (System.Windows.Shapes.Rectangle)target;
					break;
				case 56:
					main_mask_Rectangle = (System.Windows.Shapes.Rectangle)target;
					break;
				default:
					_contentLoaded = true;
					break;
			}
		}
	}
}
