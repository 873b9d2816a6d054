using System;
using System.Diagnostics;

namespace QUALAFEN
{
    public static class MyHelper
    {
        private static readonly PerformanceCounter cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");

        /// <summary>
        /// The CPU usage in whole percent since the previous read (the dashboard reads it once a
        /// second); the first read gives 0.
        /// </summary>
        public static string CurrentCPUusage
        {
            get { return ((int)Math.Round(cpuCounter.NextValue())).ToString(); }
        }
    }
}
