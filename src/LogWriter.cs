using System;
using System.IO;

namespace QUALAFEN
{
    /// <summary>
    /// The trace log of the start-up sequence: each LogWrite appends one line with the time and
    /// the step to QUALAFEN.trace.log beside the program. The steps are written from a worker
    /// thread as well as the UI thread, so the appends are serialised.
    /// </summary>
    public static class LogWriter
    {
        private static readonly object sync = new object();
        private static readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QUALAFEN.trace.log");

        public static void LogWrite(string msg)
        {
            lock (sync)
            {
                File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + msg + Environment.NewLine);
            }
        }
    }
}
