// Stand-in for the outside file dialog library (namespace picker), which is not in the
// repository. Written from its callers (Crosshair and MainWindow).
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace picker
{
    // Lists the files of a folder that match FileFilter; the user picks one or types a name.
    public partial class filePicker : Window
    {
        public string FileFilter = "*.*";       // patterns split by '|', e.g. "*.png|*.jpg|"
        public string bgColor;                  // set by every caller to "0"; not used here
        public string DefaultPath;              // the folder shown first (default: current folder)
        public string SelectedFiles = "";       // in: a suggested name; out: the chosen file name
        public string SelectFolder = "";        // out: the folder of the chosen file

        public filePicker()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            NameBox.Text = SelectedFiles;
            if (!string.IsNullOrEmpty(DefaultPath))
                Directory.CreateDirectory(DefaultPath);     // the export folders (Profile\, Crosshair\) may not exist yet
            FolderBox.Text = string.IsNullOrEmpty(DefaultPath) ? Directory.GetCurrentDirectory() : DefaultPath;
        }

        private void FolderBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            string dir = FolderBox.Text;
            FileList.ItemsSource = !Directory.Exists(dir) ? null :
                FileFilter.Split('|').Where(p => p != "")
                    .SelectMany(p => Directory.GetFiles(dir, p))
                    .Select(Path.GetFileName).Distinct().OrderBy(f => f).ToList();
        }

        private void FileList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (FileList.SelectedItem != null)
                NameBox.Text = (string)FileList.SelectedItem;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        // Takes the folder and name from the dialog; the callers call it after ShowDialog().
        public void GetSelectedItems()
        {
            SelectFolder = FolderBox.Text.TrimEnd('\\');
            SelectedFiles = NameBox.Text.Trim();
        }
    }
}
