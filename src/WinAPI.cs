using System.Runtime.InteropServices;
using System.Text;

namespace QUALAFEN
{
    public static class WinAPI
    {
        /// <summary>
        /// Reads key from [section] of an ini file into retVal; def when the file, the section or
        /// the key is missing. Returns the number of characters copied.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
    }
}
