/*
 * The overclocking page that MainWindow_PO3/PO5 create: the CPU mode (Normal or Turbo, saved as
 * Overclock\CurrentCPUMode and sent to the service as SET_CPU_OC), the CPU clock and usage that the
 * windows push, and a clock indicator that sweeps in the first time the page is shown.
 */
using System;
using System.IO.Pipes;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using TsDotNetLib;

namespace PredatorSense
{
    public partial class OverclockPage : UserControl
    {
        private bool indicator_started = false;
        private double cpu_frequency = 0;

        public OverclockPage()
        {
            InitializeComponent();
        }

        /// <summary>Selects mode 0 (Normal) or 1 (Turbo) and shows each mode's clock and the indicator's scale.</summary>
        public void SetCPUMode(int mode, int normal_mhz, int turbo_mhz, int indicator_max_mhz)
        {
            if (mode == 1)
            {
                CPUModeTurbo.IsChecked = true;
            }
            else
            {
                CPUModeNormal.IsChecked = true;
            }
            CPUModeNormal_MHz_TextBlock.Text = normal_mhz + " MHz";
            CPUModeTurbo_MHz_TextBlock.Text = turbo_mhz + " MHz";
            cpu_frequency_indicator.Maximum = indicator_max_mhz;
        }

        public void SetCPUMaxMHz(int max_mhz)
        {
            cpu_max_frequency_TextBlock.Text = max_mhz + " MHz";
        }

        /// <summary>data: the clock in MHz and the usage in %.</summary>
        public void PushData_CPU(float[] data)
        {
            cpu_frequency = data[0];
            cpu_frequency_TextBlock.Text = data[0] + " MHz";
            cpu_usage_TextBlock.Text = data[1] + " %";
            if (indicator_started)
            {
                cpu_frequency_indicator.BeginAnimation(RangeBase.ValueProperty, new DoubleAnimation(cpu_frequency, TimeSpan.FromMilliseconds(500)));
            }
        }

        /// <summary>Sweeps the indicator up to the current clock; from then on it follows each reading.</summary>
        public void Init_oc_indicatorAnimation()
        {
            indicator_started = true;
            cpu_frequency_indicator.BeginAnimation(RangeBase.ValueProperty, new DoubleAnimation(0, cpu_frequency, TimeSpan.FromSeconds(1)));
        }

        private void CPUMode_Checked(object sender, RoutedEventArgs e)
        {
            if (App.initial_flag)
            {
                return;
            }

            int mode = Convert.ToInt32(((RadioButton)sender).Tag);
            Registry.SetValueLM(@"SOFTWARE\OEM\PredatorSense\Overclock", "CurrentCPUMode", (uint)mode);
            set_cpu_oc_state(mode == 1 ? Shared.CPU_Freq.Turbo : Shared.CPU_Freq.Normal);
        }

        private async void set_cpu_oc_state(Shared.CPU_Freq level)
        {
            try
            {
                NamedPipeClientStream pc = new NamedPipeClientStream(".", "predatorsense_service_namedpipe", PipeDirection.InOut);
                await Task.Run(() => pc.Connect());
                IPCMethods.SendCommandByNamedPipe(pc, (uint)Shared.Command.SET_CPU_OC, (uint)level);
                pc.Close();
            }
            catch (Exception)
            {
            }
        }
    }
}
