using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QUALAFEN
{
    /// <summary>
    /// The dashboard settings: one switch per reading the monitor can show, each with the reading
    /// of the last poll. OK takes the switches into the *_sel fields (1 on, 0 off); Cancel leaves
    /// them as they were given.
    /// </summary>
    public partial class HW : Window
    {
        public IntPtr dev;
        public int dev_genesys;
        public int dev_realtek;
        public int VIA_RealTek;
        public int Dash_ON_flag;

        public string CPU_freq, CPU_fan, CPU_temp, CPU_usage;
        public string GPU_freq, GPU_fan, GPU_temp, GPU_usage;

        public int CPU_freq_sel, CPU_fan_sel, CPU_temp_sel, CPU_usage_sel;
        public int GPU_freq_sel, GPU_fan_sel, GPU_temp_sel, GPU_usage_sel;
        public int Mouse_DPI_sel;

        public HW()
        {
            InitializeComponent();
        }

        // The readings and switches are set after the constructor, so they are shown here.
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ShowReading(CPU_temp_chk, "CPU temperature", CPU_temp, "°C", CPU_temp_sel);
            ShowReading(CPU_usage_chk, "CPU usage", CPU_usage, "%", CPU_usage_sel);
            ShowReading(CPU_freq_chk, "CPU frequency", CPU_freq, "MHz", CPU_freq_sel);
            ShowReading(CPU_fan_chk, "CPU fan", CPU_fan, "RPM", CPU_fan_sel);
            ShowReading(GPU_temp_chk, "GPU temperature", GPU_temp, "°C", GPU_temp_sel);
            ShowReading(GPU_usage_chk, "GPU usage", GPU_usage, "%", GPU_usage_sel);
            ShowReading(GPU_freq_chk, "GPU frequency", GPU_freq, "MHz", GPU_freq_sel);
            ShowReading(GPU_fan_chk, "GPU fan", GPU_fan, "RPM", GPU_fan_sel);
            Mouse_DPI_chk.IsChecked = Mouse_DPI_sel == 1;
        }

        // "-1" (or nothing) is the dashboard's "no reading".
        private static void ShowReading(CheckBox box, string title, string reading, string unit, int sel)
        {
            bool none = string.IsNullOrEmpty(reading) || reading == "-1";
            box.Content = title + ":  " + (none ? "-" : reading + " " + unit);
            box.IsChecked = sel == 1;
        }

        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            CPU_temp_sel = CPU_temp_chk.IsChecked == true ? 1 : 0;
            CPU_usage_sel = CPU_usage_chk.IsChecked == true ? 1 : 0;
            CPU_freq_sel = CPU_freq_chk.IsChecked == true ? 1 : 0;
            CPU_fan_sel = CPU_fan_chk.IsChecked == true ? 1 : 0;
            GPU_temp_sel = GPU_temp_chk.IsChecked == true ? 1 : 0;
            GPU_usage_sel = GPU_usage_chk.IsChecked == true ? 1 : 0;
            GPU_freq_sel = GPU_freq_chk.IsChecked == true ? 1 : 0;
            GPU_fan_sel = GPU_fan_chk.IsChecked == true ? 1 : 0;
            Mouse_DPI_sel = Mouse_DPI_chk.IsChecked == true ? 1 : 0;
            DialogResult = true;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
