/*
 * The monitoring page that MainWindow_PO3/PO5 create and fill every few seconds. Temperatures come in
 * as °C and are shown in the unit the window's °C/°F setting picks, with the lowest and highest seen
 * since start; each other reading is shown as it is pushed.
 */
using System.Windows;
using System.Windows.Controls;

namespace PredatorSense
{
    public partial class MonitoringPage : UserControl
    {
        /// <summary>
        /// Keeps six temperature rows and four GPU panels on screen from readings that the windows
        /// push one call at a time. Each temperature goes through push_temperature, which stores
        /// the raw Celsius value, widens that row's lowest and highest and rewrites all three
        /// cells. Every other reading is formatted straight into its text block and not kept.
        /// Because stored values stay in Celsius, a unit change only needs the text redrawn. Both
        /// public unit methods set degree_type, which starts as Celsius and is used by every later
        /// push.
        /// </summary>
        private CommonFunction.Degree_Type degree_type = CommonFunction.Degree_Type.dCelsius;

        // Temperature rows: 0 CPU, 1 System, 2 to 5 GPU 1 to 4 (°C; NaN until the first reading).
        private TextBlock[] temperature_TextBlock;
        /// <summary>
        /// Uses the same row order as temperature_TextBlock, so index i of every temperature array
        /// refers to the same sensor.
        /// </summary>
        private TextBlock[] temperature_min_TextBlock;
        private TextBlock[] temperature_max_TextBlock;
        /// <summary>
        /// NaN means no value yet: temperature_text turns it into "--", and push_temperature treats
        /// a NaN lowest or highest as empty, so the first reading fills it.
        /// </summary>
        private float[] temperature = { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };
        private float[] temperature_min = { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };
        private float[] temperature_max = { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };

        /// <summary>
        /// The GPU arrays are indexed 0 to 3 for GPU 1 to 4, which is two less than the same GPU's
        /// temperature row.
        /// </summary>
        private StackPanel[] gpu_StackPanel;
        private TextBlock[] gpu_usage_TextBlock;
        private TextBlock[] gpu_fan_TextBlock;
        private TextBlock[] gpu_frequency_TextBlock;

        public MonitoringPage()
        {
            InitializeComponent();
            // The arrays can only be built after InitializeComponent has assigned the named
            // elements, and the order of each list is what ties an index to a sensor.
            temperature_TextBlock = new TextBlock[] { cpu_temperature_TextBlock, system_temperature_TextBlock, gpu1_temperature_TextBlock, gpu2_temperature_TextBlock, gpu3_temperature_TextBlock, gpu4_temperature_TextBlock };
            temperature_min_TextBlock = new TextBlock[] { cpu_temperature_min_TextBlock, system_temperature_min_TextBlock, gpu1_temperature_min_TextBlock, gpu2_temperature_min_TextBlock, gpu3_temperature_min_TextBlock, gpu4_temperature_min_TextBlock };
            temperature_max_TextBlock = new TextBlock[] { cpu_temperature_max_TextBlock, system_temperature_max_TextBlock, gpu1_temperature_max_TextBlock, gpu2_temperature_max_TextBlock, gpu3_temperature_max_TextBlock, gpu4_temperature_max_TextBlock };
            gpu_StackPanel = new StackPanel[] { gpu1_StackPanel, gpu2_StackPanel, gpu3_StackPanel, gpu4_StackPanel };
            gpu_usage_TextBlock = new TextBlock[] { gpu1_usage_TextBlock, gpu2_usage_TextBlock, gpu3_usage_TextBlock, gpu4_usage_TextBlock };
            gpu_fan_TextBlock = new TextBlock[] { gpu1_fan_TextBlock, gpu2_fan_TextBlock, gpu3_fan_TextBlock, gpu4_fan_TextBlock };
            gpu_frequency_TextBlock = new TextBlock[] { gpu1_frequency_TextBlock, gpu2_frequency_TextBlock, gpu3_frequency_TextBlock, gpu4_frequency_TextBlock };
        }

        private string temperature_text(float celsius)
        {
            if (float.IsNaN(celsius))
            {
                return "--";
            }
            if (degree_type == CommonFunction.Degree_Type.dFahrenheit)
            {
                // The helper receives the Celsius value truncated toward zero, so 36.9 °C is
                // passed on as 36.
                return CommonFunction.transfer_celsius_to_fahrenheit_name((int)celsius).ToString();
            }
            // Celsius is shown truncated to a whole number: 36.9 becomes "36".
            return ((int)celsius).ToString();
        }

        private void push_temperature(int index, float celsius)
        {
            temperature[index] = celsius;
            // Once the lowest and highest hold numbers, a NaN reading fails both comparisons, so
            // it only turns the current cell into "--" and leaves the range alone. Readings 45,
            // 52, 48 leave a lowest of 45 and a highest of 52.
            if (float.IsNaN(temperature_min[index]) || celsius < temperature_min[index])
            {
                temperature_min[index] = celsius;
            }
            if (float.IsNaN(temperature_max[index]) || celsius > temperature_max[index])
            {
                temperature_max[index] = celsius;
            }
            // All three cells are rewritten on each push, so they follow degree_type even if it
            // changed since the last push.
            temperature_TextBlock[index].Text = temperature_text(temperature[index]);
            temperature_min_TextBlock[index].Text = temperature_text(temperature_min[index]);
            temperature_max_TextBlock[index].Text = temperature_text(temperature_max[index]);
        }

        /// <summary>data: the GPU's temperature in °C and its usage in %.</summary>
        private void push_gpu(int gpu, float[] data)
        {
            // Visibility is set on every push, so a GPU's panel is shown whenever a reading for it
            // arrives.
            gpu_StackPanel[gpu].Visibility = Visibility.Visible;
            // data[0] goes to temperature row 2 + gpu, so GPU 2 (gpu 1) lands in row 3.
            push_temperature(2 + gpu, data[0]);
            // Usage uses float's default formatting, so 12.5 shows as "12.5 %".
            gpu_usage_TextBlock[gpu].Text = data[1] + " %";
        }

        private void update_discrete_gpu(int gpu, bool enabled)
        {
            // In WPF, disabling the panel also disables everything inside it. The opacity is what
            // greys it out, and a later call with true restores both.
            gpu_StackPanel[gpu].IsEnabled = enabled;
            gpu_StackPanel[gpu].Opacity = enabled ? 1.0 : 0.4;
        }

        /// <summary>Titles the temperature column with the unit and shows the current temperatures in it.</summary>
        public void update_title_text(CommonFunction.Degree_Type type)
        {
            degree_type = type;
            // A key missing from the language dictionary gives null, and the ToString call throws.
            string unit = Startup.langRd[type == CommonFunction.Degree_Type.dFahrenheit ? "MUI_Fahrenheit" : "MUI_Celsius"].ToString();
            temperature_title_TextBlock.Text = Startup.langRd["MUI_TEMPERATURE"].ToString() + " (" + unit + ")";
            // Only the current column is redrawn here, while change_min_max_temperature_text
            // redraws the lowest and highest columns.
            for (int i = 0; i < temperature.Length; i++)
            {
                temperature_TextBlock[i].Text = temperature_text(temperature[i]);
            }
        }

        /// <summary>Shows the lowest and highest temperatures in the unit given.</summary>
        public void change_min_max_temperature_text(CommonFunction.Degree_Type type)
        {
            degree_type = type;
            for (int i = 0; i < temperature.Length; i++)
            {
                temperature_min_TextBlock[i].Text = temperature_text(temperature_min[i]);
                temperature_max_TextBlock[i].Text = temperature_text(temperature_max[i]);
            }
        }

        /// <summary>data: the CPU temperature in °C and its usage in %.</summary>
        public void PushData_CPU(float[] data)
        {
            push_temperature(0, data[0]);
            cpu_usage_TextBlock.Text = data[1] + " %";
        }

        /// <summary>data: the system temperature in °C.</summary>
        public void PushData_System(float[] data)
        {
            push_temperature(1, data[0]);
        }

        public void PushData_GPU(float[] data)
        {
            push_gpu(0, data);
        }

        public void PushData_GPU2(float[] data)
        {
            push_gpu(1, data);
        }

        public void PushData_GPU3(float[] data)
        {
            push_gpu(2, data);
        }

        public void PushData_GPU4(float[] data)
        {
            push_gpu(3, data);
        }

        public void pushdata_CPU_voltage(float volt)
        {
            cpu_voltage_TextBlock.Text = volt.ToString("0.000") + " V";
        }

        public void pushdata_CPU_frequency(int mhz)
        {
            cpu_frequency_TextBlock.Text = mhz + " MHz";
        }

        public void pushdata_RAM_usage(float gb)
        {
            ram_usage_TextBlock.Text = gb.ToString("0.0") + " GB";
        }

        /// <summary>data: the RAM in use and the whole RAM, in GB.</summary>
        public void pushdata_RAM_usage_percent(double[] data)
        {
            // A total of zero or less shows "--" instead of dividing. Otherwise used × 100 / total
            // is rounded to a whole number, so 8.1 of 16 GB gives 50.625, shown as "51 %".
            ram_usage_percent_TextBlock.Text = data[1] > 0 ? (data[0] * 100 / data[1]).ToString("0") + " %" : "--";
        }

        public void pushdata_RAM_frenquency(int mhz)
        {
            ram_frequency_TextBlock.Text = mhz + " MHz";
        }

        public void pushdata_Wifi_Upload(float kbps)
        {
            // Kbps values keep one decimal in the current culture, so 1234.56 shows as "1234.6
            // Kbps".
            wifi_upload_TextBlock.Text = "↑ " + kbps.ToString("0.0") + " Kbps";
        }

        public void pushdata_Wifi_download(float kbps)
        {
            wifi_download_TextBlock.Text = "↓ " + kbps.ToString("0.0") + " Kbps";
        }

        public void pushdata_Ethernet_Upload(float kbps)
        {
            ethernet_upload_TextBlock.Text = "↑ " + kbps.ToString("0.0") + " Kbps";
        }

        public void pushdata_Ethernet_download(float kbps)
        {
            ethernet_download_TextBlock.Text = "↓ " + kbps.ToString("0.0") + " Kbps";
        }

        public void pushdata_GPU_speed(int rpm)
        {
            // The fan and clock setters for GPUs 1 to 4 write to indexes 0 to 3. Unlike push_gpu,
            // they leave the panel's visibility as it is.
            gpu_fan_TextBlock[0].Text = rpm + " RPM";
        }

        public void pushdata_GPU2_speed(int rpm)
        {
            gpu_fan_TextBlock[1].Text = rpm + " RPM";
        }

        public void pushdata_GPU3_speed(int rpm)
        {
            gpu_fan_TextBlock[2].Text = rpm + " RPM";
        }

        public void pushdata_GPU4_speed(int rpm)
        {
            gpu_fan_TextBlock[3].Text = rpm + " RPM";
        }

        public void pushdata_GPU_frequency(int mhz)
        {
            gpu_frequency_TextBlock[0].Text = mhz + " MHz";
        }

        public void pushdata_GPU2_frequency(int mhz)
        {
            gpu_frequency_TextBlock[1].Text = mhz + " MHz";
        }

        public void pushdata_GPU3_frequency(int mhz)
        {
            gpu_frequency_TextBlock[2].Text = mhz + " MHz";
        }

        public void pushdata_GPU4_frequency(int mhz)
        {
            gpu_frequency_TextBlock[3].Text = mhz + " MHz";
        }

        /// <summary>A discrete GPU that is switched off is shown greyed out.</summary>
        public void update_discrete_gpu_state(bool enabled)
        {
            // The four state setters map GPUs 1 to 4 to indexes 0 to 3 of gpu_StackPanel.
            update_discrete_gpu(0, enabled);
        }

        public void update_discrete_gpu2_state(bool enabled)
        {
            update_discrete_gpu(1, enabled);
        }

        public void update_discrete_gpu3_state(bool enabled)
        {
            update_discrete_gpu(2, enabled);
        }

        public void update_discrete_gpu4_state(bool enabled)
        {
            update_discrete_gpu(3, enabled);
        }
    }
}
