using System;
using System.Collections.Generic;
using System.IO;

namespace QUALAFEN
{
    /// <summary>
    /// The program's texts, read from Lang.txt beside the program: one key=text per line.
    /// </summary>
    public class Lang
    {
        private Dictionary<string, string> texts = new Dictionary<string, string>();

        public Lang()
        {
            Get_Lang_Resource_File();
        }

        public void Get_Lang_Resource_File()
        {
            Dictionary<string, string> read = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang.txt")))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    read[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
            texts = read;
        }

        // A key with no text gives the key itself: callers show the result as it is, an empty
        // profile title counts as "no title", and hotkey entries are matched by their titles.
        public string Get_Lang_Resource(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
