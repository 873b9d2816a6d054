/*
 * Handles the main window's monitor-settings and hotkey screens. Most setting buttons do two
 * things: they restyle their button group so the chosen one stands out, then send a three-byte
 * packet through SetOSD. The transparency and OK images switch between hover, default and clicked
 * pictures based on per-image click flags, and program_start_flag keeps the slider and profile
 * handlers idle until it is 1. Hot_Key_left_load_item builds the list of assignable hotkey
 * functions, and Register_HotKey_add maps the same 0–38 indexes to Windows hotkey IDs on
 * _windowHandle. fw_browse_Click picks a firmware file and rejects it unless a model string found
 * inside it matches the connected monitor.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Net.Sockets;

using System.Threading;
using System.IO;

using System.Management;

using picker;
using System.Xml;
using System.Runtime.InteropServices.ComTypes;

using Microsoft.Win32;
using System.ServiceProcess;
using System.Security.Principal;
using System.Windows.Interop;





namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Part of a three-button group with hdmi_DP and auto_dt: the clicked button gets Col_Sel's
        /// Foreground brush with white text, and the other two get Col_Sel's Background brush with
        /// grey (125,125,125) text.
        /// </summary>
        private void usb_Click(object sender, RoutedEventArgs e)
        {

            usb.Background = Col_Sel.Foreground;
            usb.Foreground = Brushes.White;
            hdmi_DP.Background = Col_Sel.Background;
            hdmi_DP.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            auto_dt.Background = Col_Sel.Background;
            auto_dt.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            // The first two bytes are the same for usb and auto_dt (224, 46), and only the last
            // byte picks the option: usb sends 1 and auto_dt sends 2.
            byte[] arr2 = new byte[3];
            arr2[0] = 224;
            arr2[1] = 46;
            arr2[2] = 1;
            SetOSD(3, arr2);


        }
        /// <summary>
        /// Mirror of usb_Click. It highlights auto_dt, dims usb and hdmi_DP, and sends the same
        /// packet header with 2 as the last byte.
        /// </summary>
        private void auto_dt_Click(object sender, RoutedEventArgs e)
        {
            auto_dt.Background = Col_Sel.Foreground;
            auto_dt.Foreground = Brushes.White;
            hdmi_DP.Background = Col_Sel.Background;
            hdmi_DP.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            usb.Background = Col_Sel.Background;
            usb.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            byte[] arr2 = new byte[3];
            arr2[0] = 224;
            arr2[1] = 46;
            arr2[2] = 2;
            SetOSD(3, arr2);
        }
        /// <summary>
        /// The LED buttons form their own three-button group and share the header 224, 49.
        /// </summary>
        private void led_off_Click(object sender, RoutedEventArgs e)
        {
            led_off.Background = Col_Sel.Foreground;
            led_off.Foreground = Brushes.White;
            led_medium.Background = Col_Sel.Background;
            led_medium.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            led_high.Background = Col_Sel.Background;
            led_high.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            // The last byte does not follow the order of the buttons on screen: off sends 1,
            // medium sends 0 and high sends 2.
            byte[] arr2 = new byte[3];
            arr2[0] = 224;
            arr2[1] = 49;
            arr2[2] = 1;
            SetOSD(3, arr2);
        }
        /// <summary>
        /// Highlights led_medium and dims the other two LED buttons. It sends 0 as the last byte,
        /// which is the lowest value in this group even though it is the middle button.
        /// </summary>
        private void led_medium_Click(object sender, RoutedEventArgs e)
        {
            led_medium.Background = Col_Sel.Foreground;
            led_medium.Foreground = Brushes.White;
            led_off.Background = Col_Sel.Background;
            led_off.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            led_high.Background = Col_Sel.Background;
            led_high.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            byte[] arr2 = new byte[3];
            arr2[0] = 224;
            arr2[1] = 49;
            arr2[2] = 0;
            SetOSD(3, arr2);
        }
        /// <summary>
        /// Highlights led_high and sends 2 as the last byte, the highest value used by the LED
        /// group.
        /// </summary>
        private void led_high_Click(object sender, RoutedEventArgs e)
        {
            led_high.Background = Col_Sel.Foreground;
            led_high.Foreground = Brushes.White;
            led_off.Background = Col_Sel.Background;
            led_off.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            led_medium.Background = Col_Sel.Background;
            led_medium.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            byte[] arr2 = new byte[3];
            arr2[0] = 224;
            arr2[1] = 49;
            arr2[2] = 2;
            SetOSD(3, arr2);
        }

        /// <summary>
        /// The hover image is shown only while trans0_click is 0, so a selected image keeps its
        /// clicked look. The hand cursor is set in both cases.
        /// </summary>
        private void trans0_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // trans0, trans20 and trans40 build a new BitmapImage from a pack URI on every enter
            // and leave. trans60 and trans80 reuse the preloaded fields instead.
            if (trans0_click == 0)
            {
                trans0.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/trans00_hover.png", UriKind.Absolute));
            }
            this.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// When the pointer leaves, the image returns to its default picture if it is unselected,
        /// or to trans0_click_img if it is selected, and the arrow cursor is restored.
        /// </summary>
        private void trans0_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans0_click == 0)
            {
                trans0.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/trans00_default.png", UriKind.Absolute));
            }
            else
            {
                trans0.Source = trans0_click_img;
            }
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Acts as a toggle driven by trans0_click. When the flag is 0 it applies level 0;
        /// otherwise it only shows the default image and clears the flag, and it sends no packet.
        /// </summary>
        private void trans0_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (trans0_click == 0)
            {
                // The argument to Trans and the last packet byte use the same index, so they must
                // be changed together. The mapping is trans0 0, trans20 1, trans40 2, trans60 3,
                // trans80 4.
                Trans(0);

                byte[] arr2 = new byte[3];
                arr2[0] = 224;
                arr2[1] = 47;
                arr2[2] = 0;
                // The identical packet 224, 47, 0 goes out twice in a row, and every transparency
                // handler in this file repeats it the same way.
                SetOSD(3, arr2);
                SetOSD(3, arr2);
            }
            else
            {
                // This branch only resets the picture and the flag. Whatever level was last sent
                // stays in effect because nothing is sent here.
                trans0.Source = trans0_default_img;
                trans0_click = 0;
            }
        }
        /// <summary>
        /// Same hover rule as trans0, keyed on trans40_click.
        /// </summary>
        private void trans40_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans40_click == 0)
            {
                trans40.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/trans40_hover.png", UriKind.Absolute));
            }
            this.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// Restores trans40's default picture when it is unselected, or trans40_click_img when it
        /// is selected.
        /// </summary>
        private void trans40_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans40_click == 0)
            {
                trans40.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/trans40_default.png", UriKind.Absolute));
            }
            else
            {
                trans40.Source =trans40_click_img;
            }
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// trans40 uses index 2, not 4. Its level sits between trans20 (1) and trans60 (3) even
        /// though this handler comes before trans20 in the file.
        /// </summary>
        private void trans40_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (trans40_click == 0)
            {
                // Trans(2) is paired with the last byte 2 in the packet below.
                Trans(2);

                byte[] arr2 = new byte[3];
                arr2[0] = 224;
                arr2[1] = 47;
                arr2[2] = 2;
                SetOSD(3, arr2);
                SetOSD(3, arr2);
            }
            else
            {
                // Deselects trans40 by showing the default picture and setting trans40_click to 0.
                // No packet is sent.
                trans40.Source = trans40_default_img;
                trans40_click = 0;
            }
        }
        /// <summary>
        /// Same hover rule as the other transparency images, keyed on trans20_click.
        /// </summary>
        private void trans20_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans20_click == 0)
            {
                trans20.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/trans20_hover.png", UriKind.Absolute));
            }
            this.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// Restores trans20's default or clicked picture depending on trans20_click.
        /// </summary>
        private void trans20_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans20_click == 0)
            {
                trans20.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/trans20_default.png", UriKind.Absolute));
            }
            else
            {
                trans20.Source = trans20_click_img;
            }
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// trans20 uses index 1, both as the Trans argument and as the last packet byte.
        /// </summary>
        private void trans20_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (trans20_click == 0)
            {
                Trans(1); 
                byte[] arr2 = new byte[3];
                arr2[0] = 224;
                arr2[1] = 47;
                arr2[2] = 1;
                SetOSD(3, arr2);
                SetOSD(3, arr2);
            }
            else
            {
                // Deselecting clears trans20_click and restores the default picture without
                // sending anything.
                trans20.Source = trans20_default_img;
                trans20_click = 0;
            }
        }
        /// <summary>
        /// Uses the preloaded trans60_hover_img rather than decoding a new image on each enter.
        /// </summary>
        private void trans60_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans60_click == 0)
            {
                trans60.Source = trans60_hover_img;
            }
            this.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// Chooses between the preloaded default and clicked images based on trans60_click.
        /// </summary>
        private void trans60_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans60_click == 0)
            {
                trans60.Source = trans60_default_img;
            }
            else
            {
                trans60.Source = trans60_click_img;
            }
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// trans60 uses index 3 for both Trans and the last packet byte.
        /// </summary>
        private void trans60_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (trans60_click == 0)
            {
                Trans(3);
                byte[] arr2 = new byte[3];
                arr2[0] = 224;
                arr2[1] = 47;
                arr2[2] = 3;
                SetOSD(3, arr2);
                SetOSD(3, arr2);
            }
            else
            {
                // Deselecting clears trans60_click and restores the default picture without
                // sending anything.
                trans60.Source = trans60_default_img;
                trans60_click = 0;
            }
        }
        /// <summary>
        /// Uses the preloaded trans80_hover_img while trans80_click is 0.
        /// </summary>
        private void trans80_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans80_click == 0)
            {
                trans80.Source = trans80_hover_img;
            }
            this.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// Chooses between the preloaded default and clicked images based on trans80_click.
        /// </summary>
        private void trans80_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (trans80_click == 0)
            {
                trans80.Source = trans80_default_img;
            }
            else
            {
                trans80.Source = trans80_click_img;
            }
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// trans80 uses index 4, the highest in the transparency set, for both Trans and the
        /// packet.
        /// </summary>
        private void trans80_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (trans80_click == 0)
            {
                Trans(4);
                byte[] arr2 = new byte[3];
                arr2[0] = 224;
                arr2[1] = 47;
                arr2[2] = 4;
                SetOSD(3, arr2);
                SetOSD(3, arr2);
            }
            else
            {
                // Deselecting clears trans80_click and restores the default picture without
                // sending anything.
                trans80.Source = trans80_default_img;
                trans80_click = 0;
            }
            
        }
        private void trans100_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            
        }
        private void trans100_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            
        }
        private void trans100_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// This only acts once program_start_flag is 1, so value changes raised while the window is
        /// still being set up are not sent to the monitor.
        /// </summary>
        private void display_time_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (program_start_flag == 1)
            {
                // The value and unit labels are switched to Col_Sel's Foreground brush as soon as
                // the user changes the slider.
                display_time_val.Foreground = Col_Sel.Foreground;
                display_time_sec.Foreground = Col_Sel.Foreground;
                Slider slider = sender as Slider;
                double display_time = slider.Value;
                // The value is truncated to an int, divided by 5 with integer division, and
                // reduced by 1. For example, 30 gives 5 and 37.4 gives 37 / 5 - 1 = 6. A value
                // from 5 up to just under 10 gives 0.
                byte tmp_time = (byte)((int)display_time / 5 - 1);

                byte[] arr8 = new byte[3];
                arr8[0] = 224;
                arr8[1] = 48;
                arr8[2] = tmp_time;
                SetOSD(3, arr8);
            }
        }
        /// <summary>
        /// Shows the hover image only while ok_m_click is 0, and always sets the hand cursor.
        /// </summary>
        private void ok_m_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ok_m_click == 0)
            {
                ok_m.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/ok_hover.png", UriKind.Absolute));
            }
            this.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// On leave, the default image comes back only when ok_m_click is 0; when it is 1, the
        /// clicked image set on mouse-down stays.
        /// </summary>
        private void ok_m_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (ok_m_click == 0)
            {
                ok_m.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/ok_default.png", UriKind.Absolute));
            }
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Toggles ok_m between its clicked and default pictures by flipping ok_m_click between 1
        /// and 0. Nothing is sent to the monitor.
        /// </summary>
        private void ok_m_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (ok_m_click == 0)
            {
                ok_m.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/ok_click.png", UriKind.Absolute));
                ok_m_click = 1; ;
            }
            else
            {
                ok_m.Source = new BitmapImage(new System.Uri(@"pack://application:,,,/Images/ok_default.png", UriKind.Absolute));
                ok_m_click = 0;
            }
        }

        /// <summary>
        /// Builds a fixed XML document and writes it to a hard-coded absolute path: a declaration,
        /// a body root and one level1 element holding two level2 text elements. No window state
        /// goes into the document.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            XmlDocument doc = new XmlDocument();

            // 創建 XML 宣告
            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            // The new document has no root yet, so root is null. InsertBefore with a null
            // reference node appends the declaration as the first child.
            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(xmldecl, root);

            // 創建 body 元素
            XmlElement body = doc.CreateElement(string.Empty, "body", string.Empty);
            // Because the declaration is already in place, body follows it and becomes the
            // document element.
            doc.AppendChild(body);

            // 創建第一個層級1 元素
            XmlElement levelOneNode = doc.CreateElement(string.Empty, "level1", string.Empty);
            body.AppendChild(levelOneNode);

            // 創建第一個層級2 元素
            XmlElement levelTwoNode = doc.CreateElement(string.Empty, "level2", string.Empty);
            XmlText text = doc.CreateTextNode("text");
            levelTwoNode.AppendChild(text);
            levelOneNode.AppendChild(levelTwoNode);

            // 創建第二個層級2 元素
            XmlElement levelTwoNode2 = doc.CreateElement(string.Empty, "level2", string.Empty);
            XmlText text2 = doc.CreateTextNode("other text");
            levelTwoNode2.AppendChild(text2);
            levelOneNode.AppendChild(levelTwoNode2);

            // 保存文檔到文件
            try
            {
                // Save replaces any existing file at that path. Any exception, such as a missing
                // drive or denied access, is swallowed by the empty catch.
                doc.Save(@"D:\document.xml");
            }
            catch { }
        }
        /// <summary>
        /// Delegates to Hotkey_Reset_Click and passes null for both the sender and the event args.
        /// </summary>
        public void FillHotkey1FromList()
        {
            Hotkey_Reset_Click(null, null);
        }
        public void FillHotkey2FromList()
        {

        }
        public void HotKey2_On(int On_flag)
        {
            
            return;
        }
        /// <summary>
        /// Builds one Left_HotKey_item for each function index 0 to 38 with a pair of localized
        /// titles. It then shows only the entries not already assigned in HotKeyList.
        /// </summary>
        public void Hot_Key_left_load_item()
        {
            int c;
            int d;
            c = 0;
            d = 0;
            // The 39 indexes here match the cases in Register_HotKey_add, so adding or reordering
            // a function means changing both switches together.
            for (c = 0; c < 39; c++)
            {

                Left_HotKey_item li = new Left_HotKey_item();
                switch (c)
                {
                    case 0:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Dashboard");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("hOn_Off");
                        break;
                    case 1:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Timer");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Start_Reset");
                        break;
                    case 2:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Timer");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Pause_Continue");
                        break;
                    case 3:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Timer");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_Off");
                        break;
                    case 4:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Counter");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_Start_add");
                        break;
                    case 5:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Counter");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 6:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Counter");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_Off");
                        break;
                    case 7:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Refresh_Rate");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("hOn_Off");
                        break;
                    case 8:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Crosshair");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("hOn_Off");
                        break;
                    case 9:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Aim_Stabilizer");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("hOn_Off");
                        break;
                    case 10:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Black_Equalizer");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_add");
                        break;
                    case 11:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Black_Equalizer");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 12:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Super_Resolution");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_add");
                        break;
                    case 13:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Super_Resolution");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 14:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Custom_1");
                        break;
                    case 15:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Custom_2");
                        break;
                    case 16:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Custom_3");
                        break;
                    case 17:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("FPS");
                        break;
                    case 18:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("RTS_RPG");
                        break;
                    case 19:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Movie");
                        break;
                    case 20:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Reader");
                        break;
                    case 21:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Standard");
                        break;
                    case 22:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Picture_Mode");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("sRGB");
                        break;
                    case 23:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Overdrive");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("qbs");
                        break;
                    case 24:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Brightness");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_add");
                        break;
                    case 25:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Brightness");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 26:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Contrast");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_add");
                        break;
                    case 27:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Contrast");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 28:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Sharpness");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_add");
                        break;
                    case 29:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Sharpness");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 30:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Color_Vibrance");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_add");
                        break;
                    case 31:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Color_Vibrance");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 32:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Low_Blue_Light");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_add");
                        break;
                    case 33:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Low_Blue_Light");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 34:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Volume");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_add");
                        break;
                    case 35:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Volume");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("h_sub");
                        break;
                    case 36:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("Volume");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("Mute");
                        break;
                    case 37:
                        li.left_function_Title = Lang_Obj.Get_Lang_Resource("h_Input");
                        li.left_function_Title2 = Lang_Obj.Get_Lang_Resource("HDMI1_HDMI2_DP");
                        break;
                    case 38:
                        // Index 38 uses fixed literal titles instead of language resources, so its
                        // text stays the same in every language.
                        li.left_function_Title = "KVM";
                        li.left_function_Title2 = "(USB B/TYPE C)";
                        break;
                    default:
                        break;

                } 

                // The index is kept as a string tag so the entry can be traced back to its
                // function number.
                li.left_Hot_key_tag = c.ToString();
                li.left_function_Title_color = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                // An entry starts enabled and is disabled when any HotKeyList item has exactly the
                // same two titles. The match compares localized strings, so both lists must be
                // built in the same language.
                li.left_fun_title_enable = true;
                for (d = 0; d < HotKeyList.Items.Count; d++)
                {
                    HotKey_item hitem = new HotKey_item();
                    hitem = (HotKey_item)HotKeyList.Items[d];
                    if ((hitem.function_Title == li.left_function_Title) && (hitem.function_Title2 == li.left_function_Title2))
                    {
                        li.left_fun_title_enable = false;
                    }
                }
                // Left_HotKey_item_org is appended to and never cleared here, so each call adds
                // another 39 entries after any already present.
                Left_HotKey_item_org.Add(li);
            }
            // The visible list is rebuilt from scratch out of Left_HotKey_item_org, keeping only
            // the entries still enabled.
            left_HotKeyListView.Items.Clear();
            for (d = 0; d < Left_HotKey_item_org.Count; d++)
            {
                Left_HotKey_item hitem = new Left_HotKey_item();
                hitem = Left_HotKey_item_org[d];
                if (hitem.left_fun_title_enable == true)
                { 
                    left_HotKeyListView.Items.Add(hitem);
                }
            }
           
          
            left_HotKeyListView.Items.Refresh();
        }
        
        public void Hot_Key_Show(string selected_text)
        {

        }
        /// <summary>
        /// This only acts after start-up (program_start_flag 1) and while Hot0_Click_flag is 0. It
        /// then reads the text of the selected ComboBoxItem.
        /// </summary>
        private void Hot_Profile_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (program_start_flag == 1)
            {
                try
                {
                    String selected_text;
                    if (Hot0_Click_flag == 0)
                    {
                        // If the selection is null or not a ComboBoxItem, the as-cast yields null
                        // and reading Content throws. The empty catch absorbs that.
                        selected_text = ((sender as System.Windows.Controls.ComboBox).SelectedItem as ComboBoxItem).Content as string;
                        Hot_Key_Show(selected_text);
                    }
                }
                catch
                {

                }
            }
        }
        private void Hotkey_Del_Click(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// KeyInterop.VirtualKeyFromKey converts a WPF Key into the Win32 virtual-key code that
        /// RegisterHotKey expects. For example, Key.A becomes 0x41.
        /// </summary>
        public uint HotKey2VK(System.Windows.Input.Key key_name)
        {
            uint vk_code;
            vk_code = (uint)KeyInterop.VirtualKeyFromKey(key_name);
            return vk_code;
        }
        /// <summary>
        /// Turns a function index string into a Windows hotkey ID and then registers or unregisters
        /// that ID against _windowHandle.
        /// </summary>
        public void Register_HotKey_add(string index_str, uint modifiers, uint vk, int add_del)
        {
            // 0x1F40 (8000) is the ID used when the index falls outside 0 to 38, because no case
            // overrides it.
            int reg_id = 0x1F40;
            // Convert.ToInt32 throws on non-numeric text and returns 0 for a null string, so a
            // null index maps to case 0.
            int index = System.Convert.ToInt32(index_str);
            // When a registered combination is pressed, Windows sends this window WM_HOTKEY
            // carrying reg_id, so each function needs its own distinct ID.
            switch (index)
            {
                case 0:
                    reg_id = (int)HwdnHotKey.DynaminicContrast;
                    break;
                case 1:
                    reg_id = (int)HwdnHotKey.GameTimerCount;
                    break;
                case 2:
                    reg_id = (int)HwdnHotKey.GameTimerPauseContinue;
                    break;
                case 3:
                    reg_id = (int)HwdnHotKey.GameTimerOnOff;
                    break;
                case 4:
                    reg_id = (int)HwdnHotKey.GameCounterOnOff;
                    
                    break;
                case 5:
                    reg_id = (int)HwdnHotKey.GameCounterMinus;
                   
                    break;
                case 6:
                    reg_id = (int)HwdnHotKey.GameCounterReset;
                    
                    break;
                case 7:
                    reg_id = (int)HwdnHotKey.RefreshRate;
                    break;
                case 8:
                    reg_id = (int)HwdnHotKey.Crosshair;
                    break;
                case 9:
                    reg_id = (int)HwdnHotKey.AdaptiveSync;
                    break;
                case 10:
                    reg_id = (int)HwdnHotKey.BlackeqPlus;
                    break;
                case 11:
                    reg_id = (int)HwdnHotKey.BlackeqMinus;
                    break;
                case 12:
                    reg_id = (int)HwdnHotKey.SuperSolutionPlus;
                    break;
                case 13:
                    reg_id = (int)HwdnHotKey.SuperSolutionMinus;
                    break;
                case 14:
                    reg_id = (int)HwdnHotKey.ImageBoostPower;
                    break;
                case 15:
                    reg_id = (int)HwdnHotKey.ImageBoostStrom;
                    break;
                case 16:
                    reg_id = (int)HwdnHotKey.ImageBoostField;
                    break;
                case 17:
                    reg_id = (int)HwdnHotKey.Fps;
                    break;
                case 18:
                    reg_id = (int)HwdnHotKey.Rts;
                   
                    break;
                case 19:
                    reg_id = (int)HwdnHotKey.Movie;//movie
                   
                    break;
                case 20:
                    reg_id = (int)HwdnHotKey.Reader;
                    break;
                case 21:
                    reg_id = (int)HwdnHotKey.Standard;
                    break;
                case 22:
                    reg_id = (int)HwdnHotKey.Srgb;
                    break;
                case 23:
                    reg_id = (int)HwdnHotKey.Overdriver;
                    break;
                case 24:
                    reg_id = (int)HwdnHotKey.BrightnessPlus;
                    break;
                case 25:
                    reg_id = (int)HwdnHotKey.BrightnessMinus;
                    break;
                case 26:
                    reg_id = (int)HwdnHotKey.ContrastPlus;
                    break;
                case 27:
                    reg_id = (int)HwdnHotKey.ContrastMinus;
                    break;
                case 28:
                    reg_id = (int)HwdnHotKey.SharpnessPlus;
                    break;
                case 29:
                    reg_id = (int)HwdnHotKey.SharpnessMinus;
                    break;
                case 30:
                    reg_id = (int)HwdnHotKey.ColorPlus;
                    break;
                case 31:
                    reg_id = (int)HwdnHotKey.ColorMinus;
                    break;
                case 32:
                    reg_id = (int)HwdnHotKey.LowBlueLightPlus;
                    break;
                case 33:
                    reg_id = (int)HwdnHotKey.LowBlueLightMinus;
                    break;
                case 34:
                    reg_id = (int)HwdnHotKey.VolumePlus;
                    break;
                case 35:
                    reg_id = (int)HwdnHotKey.VolumeMinus;
                    break;
                case 36:
                    reg_id = (int)HwdnHotKey.VolumeMute;
                    break;
                case 37:
                    reg_id = (int)HwdnHotKey.Input;
                    break;
                case 38:
                    reg_id = (int)HwdnHotKey.BC;
                    break;
                  
            }
            // add_del set to 0 registers the hotkey and any other value unregisters it. The
            // modifiers and key are only used when registering. Windows keeps an earlier
            // combination under the same ID, so it is removed before the new one is registered.
            if (add_del == 0)
            {
                UnregisterHotKey(this._windowHandle, reg_id);
                RegisterHotKey(this._windowHandle, reg_id, modifiers, vk);
            }
            else
            {
                UnregisterHotKey(this._windowHandle, reg_id);
            }
        }



        public void Register_HotKey()
        {
        }

        /// <summary>
        /// The hook removal, the unregistration of HOTKEY_ID and the base call share one try. An
        /// exception in an earlier step skips the later ones, including base.OnClosed.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                _source.RemoveHook(HwndHook);
                UnregisterHotKey(_windowHandle, HOTKEY_ID);
                base.OnClosed(e);
            }
            catch { }
        }

        /// <summary>
        /// The tray icon is hidden before it is disposed, so it is taken off the notification area
        /// as the window closes.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            trayIcon.Visible = false;
            trayIcon.Dispose();
        }
        private void fw_browse_Click(object sender, RoutedEventArgs e)
        {
            // Any failure here, such as an unreadable file or a picker error, is swallowed
            // silently and clears the firmware path.
            try
            {
                // A new picker is created on every click, and it opens in the Downloads folder
                // showing only .bin files.
                fpickerX = new picker.filePicker();
                string downloadsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // The path is cut after its last backslash and Downloads is appended, turning a
                // path ending in \Documents into the sibling \Downloads. With no backslash,
                // LastIndexOf returns -1 and the result is just Downloads.
                int lastBackslashIndex = downloadsPath.LastIndexOf('\\');
                downloadsPath = downloadsPath.Substring(0, lastBackslashIndex + 1);
                downloadsPath += "Downloads";

                fpickerX.DefaultPath = downloadsPath;

                fpickerX.FileFilter = "*.bin";
                fpickerX.bgColor = "0";
                if (fpickerX.ShowDialog() == true)
                {
                    fpickerX.GetSelectedItems();
                    // An empty selection leaves firmware_file untouched.
                    if (fpickerX.SelectedFiles != "")
                    {
                        string filePath = fpickerX.SelectFolder + "\\" + fpickerX.SelectedFiles;
                        firmware_file.Text = filePath;
                        if (firmware_file.Text != "")
                        {
                            string tmp_model = "";
                            // The model is mapped only when MonitorDev holds at most one device.
                            // With more devices, or an unlisted Monitor_Model, tmp_model stays
                            // empty.
                            if (MonitorDev.Count <= 1)
                            {
                                switch (Monitor_Model)
                                {
                                    case "GBT2708":
                                        tmp_model = "G27F";
                                        break;
                                    case "GBT2709":
                                        tmp_model = "G27Q";
                                        break;
                                    case "GBT3200":
                                        tmp_model = "G32QC";
                                        break;
                                    case "GBT270B":
                                        tmp_model = "G27QC";
                                        break;
                                    case "GBT270A":
                                        tmp_model = "G27FC";
                                        break;
                                    case "GBT270C":
                                        tmp_model = "M27F";
                                        break;
                                    case "GBT270D":
                                        tmp_model = "M27Q";
                                        break;
                                }
                            }

                            // The whole file is read into memory so it can be scanned for a model
                            // string.
                            byte[] bin = File.ReadAllBytes(filePath);
                            byte[] tmp_model_bytes = System.Text.Encoding.UTF8.GetBytes(tmp_model);
                            // Each row is a byte pattern searched for in the file. When one is
                            // found, its bytes are decoded as UTF-8 and compared with tmp_model.
                            byte[][] possible_models = new byte[][]
                            {
                    new byte[] { (byte)'G', 0x32, 0x37, 0x46 },
                    new byte[] { (byte)'G', 0x33, 0x32, 0x51, 0x43 },
                    new byte[] { (byte)'G', 0x32, 0x37, 0x51 },
                    new byte[] { (byte)'G', 0x32, 0x37, 0x51, 0x43 },
                    new byte[] { (byte)'G', 0x32, 0x37, 0x46, 0x43 },
                    new byte[] { (byte)'M', 0x32, 0x37, 0x51 },
                    new byte[] { (byte)'M', 0x32, 0x37, 0x46 },
                            };

                            // -1 means no pattern was found anywhere in the file.
                            int found_model_index = -1;

                            // Every start position is tried against every pattern. The bound
                            // depends on tmp_model's length, and the check inside keeps longer
                            // patterns from reading past the end of the file.
                            for (int i = 0; i <= bin.Length - tmp_model_bytes.Length; i++)
                            {
                                for (int j = 0; j < possible_models.Length; j++)
                                {
                                    // Checking the first byte first skips the full comparison at
                                    // most positions.
                                    if (bin[i] == possible_models[j][0])
                                    {
                                        int k;
                                        for (k = 1; k < possible_models[j].Length; k++)
                                        {
                                            // A pattern that would run past the end of the file,
                                            // or that differs at any byte, stops early and leaves
                                            // k short of its length.
                                            if (i + k >= bin.Length || bin[i + k] != possible_models[j][k])
                                                break;
                                        }
                                        // k reaches the pattern length only if the loop ran
                                        // through without a break, which means a full match.
                                        if (k == possible_models[j].Length)
                                        {
                                            // The search does not stop at the first hit, so the
                                            // last match wins. That is the latest position in the
                                            // file, or at the same position the later row of the
                                            // table.
                                            found_model_index = j;
                                        }
                                    }
                                }
                            }

                            if (found_model_index != -1)
                            {
                                // The matched pattern's bytes are turned back into a string so it
                                // can be compared with the mapped model name.
                                string found_model = System.Text.Encoding.UTF8.GetString(possible_models[found_model_index], 0, possible_models[found_model_index].Length);
                                // Any difference rejects the file. With an empty tmp_model, every
                                // found pattern differs, so the file is always rejected when
                                // several monitors are connected.
                                if(tmp_model != found_model)
                                {
                                    string Other_Bin = Lang_Obj.Get_Lang_Resource("Other_Bin");
                                    string Only = Lang_Obj.Get_Lang_Resource("Only");
                                    string Your_Model = Lang_Obj.Get_Lang_Resource("Your_Model");
                                    Other_Bin = Other_Bin + " " + found_model + " " + Only + Your_Model + " " + tmp_model;
                                    string OK = Lang_Obj.Get_Lang_Resource("OK");
                                    string Cancel = Lang_Obj.Get_Lang_Resource("Cancel");
                                    // The path is cleared whatever CusMsgBox returns, so after
                                    // this warning no firmware file stays selected.
                                    if(CusMsgBox(Other_Bin, IconType.WARNING, BtnType.BTN_OK, OK, Cancel, "-1"))
                                    {
                                        firmware_file.Text = "";
                                    }
                                    firmware_file.Text = "";
                                }
                            }
                            else
                            {
                                //the file isn't for the monitor model we're using right now (or it's not a bin file at all)
                                string Error_Bin = Lang_Obj.Get_Lang_Resource("Error_Bin");
                                // The message names the expected model. When tmp_model is empty,
                                // it ends with just a space.
                                Error_Bin = Error_Bin + " " +tmp_model;
                                string OK = Lang_Obj.Get_Lang_Resource("OK");
                                string Cancel = Lang_Obj.Get_Lang_Resource("Cancel");
                                // As in the mismatch case, the path is cleared whether or not the
                                // box returns true.
                                if (CusMsgBox(Error_Bin, IconType.WARNING, BtnType.BTN_OK, OK, Cancel, "-1"))
                                {
                                    firmware_file.Text = "";
                                }
                                firmware_file.Text = "";
                            }
                        }
                    }
                }
            }
            catch { firmware_file.Text = ""; }
        }
    }
}
