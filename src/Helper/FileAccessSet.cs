using System;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace QUALAFEN.Helper
{
    /// <summary>
    /// The update settings and the folder helpers of the live update. The auto-update switch and
    /// the last-check dates are kept in AutoUpdate.xml in the working folder, beside the program's
    /// other settings files (GProfile.xml, HotKey.xml): one element per application key, one
    /// attribute per setting. The installed version is read from the installer's registry key.
    /// </summary>
    public static class FileAccessSet
    {
        private const string RegKeyPath = @"Software\Norrano\AppCenter\Apinfo\";

        private static string SettingsPath
        {
            get { return Path.Combine(Environment.CurrentDirectory, "AutoUpdate.xml"); }
        }

        public static void SetAutoUpdate(string app, string key, string value)
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(SettingsPath))
                doc.Load(SettingsPath);
            else
                doc.AppendChild(doc.CreateElement("AutoUpdate"));

            XmlElement node = doc.DocumentElement[app];
            if (node == null)
                node = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement(app));
            node.SetAttribute(key, value);
            doc.Save(SettingsPath);
        }

        /// <summary>
        /// A value never set, or a settings file that is missing or unreadable, reads as "".
        /// </summary>
        public static string GetAutoUpdate(string app, string key)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(SettingsPath);
                XmlElement node = doc.DocumentElement[app];
                return node == null ? "" : node.GetAttribute(key);
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// The version strings (the registry's Version and the server's ver.ini Ver=) are
        /// date-stamped in fixed-width fields, so their digits read in order as one number grow
        /// with the build date. "unknown" or "" gives 0; digits past nine are dropped so the number
        /// fits an int.
        /// </summary>
        public static int GetBuildDate(string version)
        {
            StringBuilder digits = new StringBuilder();
            foreach (char c in version ?? "")
            {
                if (c >= '0' && c <= '9' && digits.Length < 9)
                    digits.Append(c);
            }
            return digits.Length == 0 ? 0 : int.Parse(digits.ToString());
        }

        /// <summary>
        /// Reads a value the installer wrote under the application's key; "" when the key or the
        /// value is missing or cannot be read.
        /// </summary>
        public static string GetRegVersion(string app, string name)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegKeyPath + app))
                {
                    return key == null ? "" : Convert.ToString(key.GetValue(name, ""));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Clears read-only and other attributes of the folder and of everything in it, so that
        /// EmptyFolder can delete the files of an earlier download.
        /// </summary>
        public static void SetAttriNormal(string dir)
        {
            DirectoryInfo info = new DirectoryInfo(dir);
            info.Attributes = FileAttributes.Directory;
            foreach (FileSystemInfo item in info.GetFileSystemInfos("*", SearchOption.AllDirectories))
            {
                item.Attributes = (item is DirectoryInfo) ? FileAttributes.Directory : FileAttributes.Normal;
            }
        }

        /// <summary>
        /// Deletes every file and subfolder in dir and keeps dir itself. Throws when something
        /// cannot be deleted.
        /// </summary>
        public static void EmptyFolder(string dir)
        {
            DirectoryInfo info = new DirectoryInfo(dir);
            foreach (FileInfo file in info.GetFiles())
                file.Delete();
            foreach (DirectoryInfo sub in info.GetDirectories())
                sub.Delete(true);
        }
    }
}
