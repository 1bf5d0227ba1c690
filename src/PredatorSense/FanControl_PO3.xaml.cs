/*
 * The fan page that MainWindow_PO3 creates: the fan mode (Auto, Max or Custom, saved as
 * FanControl\CurrentFanMode and mirrored on the window's home page), the front fan's speed and
 * rate that the window pushes, and the front fan's custom speed (FrontFanPercentage) or custom auto
 * (FrontFanCustomAuto).
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TsDotNetLib;

namespace PredatorSense
{
    public partial class FanControl_PO3 : UserControl
    {
        private const string FAN_REGISTRY_PATH = @"SOFTWARE\OEM\PredatorSense\FanControl";

        public FanControl_PO3()
        {
            InitializeComponent();
        }

        /// <summary>mode: 0 Auto, 1 Max, 2 Custom.</summary>
        public void SetFanMode(int mode)
        {
            if (mode == 0)
            {
                FanModeAuto.IsChecked = true;
            }
            else if (mode == 1)
            {
                FanModeMax.IsChecked = true;
            }
            else if (mode == 2)
            {
                FanModeCustom.IsChecked = true;
            }
        }

        /// <summary>percentage: the custom speed of the front fan (and of the back fan, which this page lacks).</summary>
        public void SetCustomFanSpeedMode(int[] percentage)
        {
            front_fan_Slider.Value = percentage[0];
        }

        public void SetCustomFanAutoMode(bool[] auto)
        {
            front_fan_auto_CheckBox.IsChecked = auto[0];
        }

        public void PushData_Front(int rpm, int rate)
        {
            front_fan_speed_TextBlock.Text = rpm + " RPM";
            front_fan_rate_TextBlock.Text = rate + " %";
        }

        private void FanMode_Checked(object sender, RoutedEventArgs e)
        {
            int mode = Convert.ToInt32(((RadioButton)sender).Tag);
            custom_StackPanel.IsEnabled = mode == 2;
            if (App.initial_flag)
            {
                return;
            }

            Registry.SetValueLM(FAN_REGISTRY_PATH, "CurrentFanMode", (uint)mode);
            ((MainWindow_PO3)Window.GetWindow(this)).main_fan_mode_switch(mode);
        }

        private void front_fan_auto_CheckBox_Changed(object sender, RoutedEventArgs e)
        {
            front_fan_Slider.IsEnabled = front_fan_auto_CheckBox.IsChecked != true;
            if (App.initial_flag)
            {
                return;
            }

            Registry.SetValueLM(FAN_REGISTRY_PATH, "FrontFanCustomAuto", front_fan_auto_CheckBox.IsChecked == true ? 1u : 0u);
        }

        private void front_fan_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (App.initial_flag)
            {
                return;
            }

            Registry.SetValueLM(FAN_REGISTRY_PATH, "FrontFanPercentage", (uint)front_fan_Slider.Value);
        }
    }
}
