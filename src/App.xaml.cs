using System;
using System.Windows;
using QUALAFEN.Helper;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.Principal;


namespace QUALAFEN
{
    public partial class App : Application
    {
        public static string g_Desc = "";
        public static int skin_color = 0;
        public static UInt32[] iColor = { 0xFF00A5FF, 0xFFFF6400, 0xFF7DFF00, 0xFFFF0000 };
        public static string CurLangId = "";
        public static int backgroung = 0;
        public static LogFile log = new LogFile();
        /// <summary>
        /// Returns the exit code when bWait is set. Otherwise it returns 0 if Start reports a new
        /// process and 1 if it does not. Returns 1 when the start or the wait throws.
        /// </summary>
        public static int LaunchApp(string Exe, string strCmd, bool bWait = false)  //false: don't wait for exit, true: wait for exit and get exit code
        {
            int res = 0;
            bool bResult = true;
            Process proc = new Process();
            ProcessStartInfo para = new ProcessStartInfo();
            para.FileName = Exe;
            para.Arguments = strCmd;
            para.CreateNoWindow = false;
            // Shell execution lets Exe be resolved the way the shell resolves it, not only as a
            // direct executable path.
            para.UseShellExecute = true;
            para.WindowStyle = ProcessWindowStyle.Normal;
            proc.StartInfo = para;
            try
            {
                bResult = proc.Start();
                if (bWait)
                {
                    proc.WaitForExit();
                    res = proc.ExitCode;
                }
                else
                    res = (bResult == true) ? 0 : 1;

            }
            catch (Exception exp)
            {
                // The log field must be assigned before this runs; after logging, 1 is returned.
                log.wrLog("[ex574]: Launch Launch.exe fail, " + exp.Message, EventLogLevel.Error, 0);
                res = 1;

            }

            proc.Close();
            return res;

        }
    }
}
