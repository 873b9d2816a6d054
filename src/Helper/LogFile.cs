using System;
using System.IO;

namespace QUALAFEN.Helper
{
    public enum EventLogLevel
    {
        Error
    }

    /// <summary>
    /// The program's log: each wrLog call appends one line with the time, the level, the code
    /// and the message to a file beside the program.
    /// </summary>
    public class LogFile
    {
        private static readonly object sync = new object();
        public string FilePath { get; private set; }

        public LogFile(string path = null)
        {
            FilePath = path ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QUALAFEN.log");
        }

        public void wrLog(string msg, EventLogLevel level, int n)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2} {3}", DateTime.Now, level, n, msg.TrimEnd('\r', '\n'));
            lock (sync)
            {
                File.AppendAllText(FilePath, line + Environment.NewLine);
            }
        }
    }
}
