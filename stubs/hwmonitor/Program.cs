// Stand-in for the outside hardware-monitor tool uthardwaremonitorcmd.exe, which the dashboard
// runs as "uthardwaremonitorcmd.exe -t All -o all_hwm.xml" (MainWindow.Dashboard.cs, Get_SIV).
// It writes the file named after -o (all_hwm.xml by default) with one element per reading under
// the root, each with Type, Title, Value and Unit, as DisplayNodes_HW reads them. It writes only
// what Windows itself can measure and the reader takes for what it is: the dashboard files every
// CPU entry not in RPM as the CPU temperature, and measures CPU usage and frequency itself, so
// the CPU entry here is the temperature alone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading;
using System.Xml;

namespace HwMonitorStub
{
    static class Program
    {
        static int Main(string[] args)
        {
            string output = "all_hwm.xml";
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "-o")
                    output = args[i + 1];
            }

            List<string[]> readings = new List<string[]>();
            int cpuTemp = CpuTemperature();
            if (cpuTemp > 0)
                readings.Add(new[] { "Temperature", "CPU Temperature", cpuTemp.ToString(), "°C" });
            int gpuUsage = GpuUsage();
            if (gpuUsage >= 0)
                readings.Add(new[] { "Usage", "GPU Usage", gpuUsage.ToString(), "%" });

            XmlWriterSettings settings = new XmlWriterSettings { Indent = true };
            using (XmlWriter w = XmlWriter.Create(output, settings))
            {
                w.WriteStartElement("HardwareMonitor");
                foreach (string[] r in readings)
                {
                    w.WriteStartElement("Sensor");
                    w.WriteElementString("Type", r[0]);
                    w.WriteElementString("Title", r[1]);
                    w.WriteElementString("Value", r[2]);
                    w.WriteElementString("Unit", r[3]);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            return 0;
        }

        // The hottest ACPI thermal zone in whole °C (the firmware reports tenths of a kelvin);
        // 0 when there is none or it cannot be read (it needs administrator rights).
        static int CpuTemperature()
        {
            int max = 0;
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\WMI", "SELECT CurrentTemperature FROM MSAcpi_ThermalZoneTemperature"))
                {
                    foreach (ManagementObject zone in searcher.Get())
                    {
                        int celsius = (int)Math.Round(Convert.ToDouble(zone["CurrentTemperature"]) / 10 - 273.15);
                        max = Math.Max(max, celsius);
                    }
                }
            }
            catch (Exception)
            {
            }
            return max;
        }

        // The load of the 3D engines over a quarter of a second, in whole percent, from
        // the GPU Engine counters (Windows 10 1709 and later); -1 when they are missing.
        static int GpuUsage()
        {
            try
            {
                List<PerformanceCounter> counters = new List<PerformanceCounter>();
                foreach (string name in new PerformanceCounterCategory("GPU Engine").GetInstanceNames())
                {
                    if (name.EndsWith("engtype_3D"))
                        counters.Add(new PerformanceCounter("GPU Engine", "Utilization Percentage", name));
                }
                if (counters.Count == 0)
                    return -1;
                foreach (PerformanceCounter c in counters)
                    c.NextValue();
                Thread.Sleep(250);
                float sum = 0;
                foreach (PerformanceCounter c in counters)
                    sum += c.NextValue();
                return (int)Math.Min(100, Math.Round(sum));
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
