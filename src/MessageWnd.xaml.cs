using System.Windows;
using System.Windows.Input;

namespace QUALAFEN
{
    public enum IconType
    {
        WARNING
    }

    public enum BtnType
    {
        BTN_OK,
        BTN_OK_CANCEL
    }

    /// <summary>
    /// The program's message box: the message beside a warning sign, the OK button and, for
    /// BTN_OK_CANCEL, the Cancel button, with the captions given. OK closes it with DialogResult
    /// true; Cancel, Esc or Alt+F4 with false or null.
    /// </summary>
    public partial class MessageWnd : Window
    {
        /// <summary>
        /// The button chosen: "0" for the left one (OK), "1" for the right one (Cancel). It keeps
        /// the left_right given ("-1" from every caller: none yet) when the box closes otherwise.
        /// </summary>
        public string L_R { get; private set; }

        public MessageWnd(IconType icon, string msg, BtnType btn, string ok, string cancel, string left_right)
        {
            InitializeComponent();
            // WARNING is the only icon there is, so the warning sign is always shown.
            Msg_text.Text = msg;
            OK_btn.Content = ok;
            Cancel_btn.Content = cancel;
            if (btn == BtnType.BTN_OK)
                Cancel_btn.Visibility = Visibility.Collapsed;
            L_R = left_right;
        }

        private void OK_btn_Click(object sender, RoutedEventArgs e)
        {
            L_R = "0";
            DialogResult = true;
        }

        private void Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            L_R = "1";
            DialogResult = false;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
