/*
 * Shows a plain loading window with no logic beyond its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace QUALAFEN
{
    /// <summary>
    /// LoadingDlg.xaml 的互動邏輯。
    /// </summary>
    public partial class LoadingDlg : Window
    {
        public LoadingDlg()
        {
            InitializeComponent();
        }
    }
}
