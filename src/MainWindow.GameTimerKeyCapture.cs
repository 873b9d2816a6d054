/*
 * Event handlers of the main window that send game timer, game counter, location and input source
 * settings through SetOSD, and that record and highlight hotkey rows. Each command is built in a
 * small byte array: byte 0 is CCCMD_NoKey, byte 1 a command code and the remaining bytes its
 * values, and the array is passed to SetOSD with the count 3 or 4. Selection state lives in
 * brushes. A chosen button gets Col_Sel.Foreground or White, and an unchosen one gets
 * Col_Sel.Background or grey (125,125,125). Handlers read state back by comparing those brush
 * references. Several handlers hold lock_flag at 1 while sending, selection handlers act only when
 * program_start_flag is 1, and the hotkey handlers share HotKeyList_Select,
 * left_HotKeyList_Select, before_modify_item and org_item.
 */
using picker;
using System;
using System.IO.Ports;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Game Timer 開關按鈕：依目前狀態決定開／關，並同步 UI 顏色。
        /// </summary>
        private void GameTimer_On_Click(object sender, RoutedEventArgs e)
        {
            // lock_flag stays 1 for the whole handler and is set back to 0 at its end; there is no
            // early return in between.
            lock_flag = 1;
            int timerOn = -1;
            // The color of the On button gives the requested action. If it already shows
            // Col_Sel.Foreground, the click means turn off (timerOn 0); otherwise it means turn on
            // (timerOn 1). The test compares brush references.
            if (GameTimer_On_on.Background == Col_Sel.Foreground)
            {
                timerOn = 0;
            }
            else
            {
                timerOn = 1;
            }

            // Four bytes are needed because the 0x26 command carries minutes in byte 2 and seconds
            // in byte 3. The three-byte commands reuse the same array and leave byte 3 as it was.
            byte[] GetTimerBuf = new byte[4];
            GetTimerBuf[0] = CCCMD_NoKey;
            // Novatek_run_flag is 1 only while the device's timer state is read. A reading above 2
            // is retried once; if the second reading is also out of range, it is kept and handled
            // by the else branch below.
            Novatek_run_flag = 1;
            ushort GetGamingTimerOn = GetCurrentGameTimer_On();
            if (GetGamingTimerOn > 2)
            {
                GetGamingTimerOn = GetCurrentGameTimer_On();
            }
            Novatek_run_flag = 0;
            // The timer is switched on only when the device reports 0 and the UI showed it off.
            // Every other combination falls to the else branch.
            if (GetGamingTimerOn == 0 && timerOn == 1)
            {
                // 目前關閉 → 開啟，預設使用 CountUp 計時
                GameTimer_On_on.Background = Col_Sel.Foreground;
                GameTimer_On_off.Background = Col_Sel.Background;
                timer_label.Foreground = Col_Sel.Foreground;

                // The chosen mode button has a White background and the other has
                // Col_Sel.Background. Either exact pattern picks count-up or countdown; any other
                // coloring is treated as no mode and reset to count-up in the last branch.
                if (CountUp.Background == Brushes.White && CountDown.Background == Col_Sel.Background)
                {
                    GetTimerBuf[1] = 0x26;
                    GetTimerBuf[2] = 0;
                    GetTimerBuf[3] = 0;
                    // SetOSD gets 4 with the 0x26 command, whose byte 3 is used, and 3 with the
                    // single-value commands. The 300 ms and 700 ms sleeps run inside the click
                    // handler, so the window stops responding for about a second.
                    SetOSD(4, GetTimerBuf);
                    System.Threading.Thread.Sleep(300);

                    // Each sequence in this file that sends 0x23 with a nonzero mode byte ends
                    // with 0x27 carrying 1.
                    GetTimerBuf[1] = 0x23;
                    GetTimerBuf[2] = 1;
                    SetOSD(3, GetTimerBuf);
                    System.Threading.Thread.Sleep(700);

                    GetTimerBuf[1] = 0x27;
                    GetTimerBuf[2] = 1;
                    SetOSD(3, GetTimerBuf);

                    // The stored value matches the mode byte sent with 0x23: "1" for count-up
                    // here, "2" for countdown.
                    CurrentPage.GamingTimerOn = "1";
                }
                else if (CountDown.Background == Brushes.White && CountUp.Background == Col_Sel.Background)
                {
                    // Minute and Second items must be numeric strings from 0 to 255, or
                    // Convert.ToByte throws. For example, 5 and 30 send 0x26, 5, 30.
                    string str_minute = Minute.SelectedItem.ToString();
                    string str_second = Second.SelectedItem.ToString();
                    byte cmd_minute = Convert.ToByte(str_minute);
                    byte cmd_second = Convert.ToByte(str_second);

                    GetTimerBuf[1] = 0x26;
                    GetTimerBuf[2] = cmd_minute;
                    GetTimerBuf[3] = cmd_second;
                    SetOSD(4, GetTimerBuf);
                    System.Threading.Thread.Sleep(300);

                    GetTimerBuf[1] = 0x23;
                    GetTimerBuf[2] = 2;
                    SetOSD(3, GetTimerBuf);
                    System.Threading.Thread.Sleep(700);

                    GetTimerBuf[1] = 0x27;
                    GetTimerBuf[2] = 1;
                    SetOSD(3, GetTimerBuf);

                    CurrentPage.GamingTimerOn = "2";
                }
                else
                {
                    // No mode was chosen, so count-up is selected in the UI before the same
                    // count-up sequence is sent.
                    CountUp.Background = Brushes.White;
                    CountUp.Foreground = Brushes.White;
                    CountDown.Background = Col_Sel.Background;
                    CountDown.Foreground = Col_Sel.Background;
                    up_label.Foreground = Col_Sel.Foreground;
                    down_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    GetTimerBuf[1] = 0x26;
                    GetTimerBuf[2] = 0;
                    GetTimerBuf[3] = 0;
                    SetOSD(4, GetTimerBuf);
                    System.Threading.Thread.Sleep(300);

                    GetTimerBuf[1] = 0x23;
                    GetTimerBuf[2] = 1;
                    SetOSD(3, GetTimerBuf);
                    System.Threading.Thread.Sleep(700);

                    GetTimerBuf[1] = 0x27;
                    GetTimerBuf[2] = 1;
                    SetOSD(3, GetTimerBuf);

                    CurrentPage.GamingTimerOn = "1";
                }
            }
            else
            {
                // Turns the timer off when the click meant off, or when the device reading was
                // above 50. If the device reports 1 or 2 while the UI shows off, nothing is sent
                // and the colors stay as they are.
                if (timerOn == 0 || GetGamingTimerOn > 50)
                {
                    GetTimerBuf[1] = 0x23;
                    GetTimerBuf[2] = 0;
                    SetOSD(3, GetTimerBuf);

                    GameTimer_On_off.Background = Col_Sel.Foreground;
                    GameTimer_On_on.Background = Col_Sel.Background;
                    timer_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                }

                // Byte 2 of the buffer is still 0 on both paths here, so the saved state is "0".
                CurrentPage.GamingTimerOn = GetTimerBuf[2].ToString();
            }

            lock_flag = 0;
        }

        /// <summary>遊戲計時器切換至正向計時 (COUNTUP)。</summary>
        private void CountUp_Click(object sender, RoutedEventArgs e)
        {
            // Commands are sent only while the timer's On button is highlighted; otherwise only
            // the mode buttons are recolored. The sequence is 0x27 with 0, 0x26 with zero time,
            // 0x23 with 1 and 0x27 with 1, with no pauses between sends, unlike
            // GameTimer_On_Click.
            lock_flag = 1;
            byte[] Setbuf = new byte[4];
            Setbuf[0] = CCCMD_NoKey;

            if (GameTimer_On_on.Background == Col_Sel.Foreground)
            {
                Setbuf[1] = 0x27;
                Setbuf[2] = 0;
                SetOSD(3, Setbuf);

                Setbuf[1] = 0x26;
                Setbuf[2] = 0;
                Setbuf[3] = 0;
                SetOSD(4, Setbuf);

                Setbuf[1] = 0x23;
                Setbuf[2] = 1;
                SetOSD(3, Setbuf);

                Setbuf[1] = 0x27;
                Setbuf[2] = 1;
                SetOSD(3, Setbuf);
            }

            // Both mode buttons stay enabled. The chosen one is marked by a White foreground and
            // background, which GameTimer_On_Click tests later.
            CountDown.IsEnabled = true;
            CountUp.IsEnabled = true;
            CountUp.Foreground = Brushes.White;
            CountUp.Background = Brushes.White;
            CountDown.Foreground = Col_Sel.Background;
            CountDown.Background = Col_Sel.Background;
            up_label.Foreground = Col_Sel.Foreground;
            down_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            lock_flag = 0;
        }

        /// <summary>遊戲計時器切換至倒數計時 (COUNTDOWN)。</summary>
        private void CountDown_Click(object sender, RoutedEventArgs e)
        {
            // As in CountUp_Click, the device is told only when the timer's On button is
            // highlighted, and the mode buttons are recolored in every case. The sequence is 0x27
            // with 0, 0x26 with the chosen minutes and seconds, 0x23 with 2, then 0x27 with 1.
            lock_flag = 1;
            byte[] Data4 = new byte[4];
            Data4[0] = CCCMD_NoKey;

            if (GameTimer_On_on.Background == Col_Sel.Foreground)
            {
                Data4[1] = 0x27;
                Data4[2] = 0;
                SetOSD(3, Data4);

                // Both selections are parsed with Convert.ToInt32 and cast to byte when stored.
                // SelectedItem must not be null, since ToString is called on it directly.
                String temp2 = Minute.SelectedItem.ToString();
                String temp3 = Second.SelectedItem.ToString();
                int new_temp2 = Convert.ToInt32(temp2);
                int new_temp3 = Convert.ToInt32(temp3);

                // Both branches produce the same bytes: minutes (or 0) in byte 2 and seconds (or
                // 0) in byte 3, because a "0" string also parses to 0. For example, 10 and 0 send
                // 0x26, 10, 0.
                if ((temp2 != "0") && (temp2 != null))
                {
                    Data4[1] = 0x26;
                    Data4[2] = (byte)new_temp2;
                    Data4[3] = 0;
                    if ((temp3 != "0") && (temp3 != null))
                    {
                        Data4[3] = (byte)new_temp3;
                    }
                    SetOSD(4, Data4);
                }
                else
                {
                    Data4[1] = 0x26;
                    Data4[2] = 0;
                    Data4[3] = 0;
                    if ((temp3 != "0") && (temp3 != null))
                    {
                        Data4[3] = (byte)new_temp3;
                    }
                    SetOSD(4, Data4);
                }

                Data4[1] = 0x23;
                Data4[2] = 2;
                SetOSD(3, Data4);

                Data4[1] = 0x27;
                Data4[2] = 1;
                SetOSD(3, Data4);
            }

            CountDown.IsEnabled = true;
            CountUp.IsEnabled = true;
            CountUp.Foreground = Col_Sel.Background;
            CountUp.Background = Col_Sel.Background;
            CountDown.Foreground = Brushes.White;
            CountDown.Background = Brushes.White;
            down_label.Foreground = Col_Sel.Foreground;
            up_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            lock_flag = 0;
        }

        /// <summary>倒數計時分鐘下拉選單變動時，若計時器已啟動則即時更新 OSD。</summary>
        private void Minute_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes while program_start_flag is not 1 are ignored, so nothing is sent
            // or saved.
            if (program_start_flag == 1)
            {
                try
                {
                    // Minutes come from the sender's new selection and seconds from the Second
                    // box's Text. Any parse or null failure is swallowed by the empty catch, which
                    // also skips the save.
                    ComboBox currentComboBox = sender as ComboBox;
                    String str_minute = currentComboBox.SelectedItem.ToString();
                    String str_second = Second.Text;
                    byte cmd_minute = Convert.ToByte(str_minute);
                    byte cmd_second = Convert.ToByte(str_second);

                    // The new time is pushed only when the device reports 2, the value this file
                    // uses for countdown. The sequence is 0x26 with the time, 0x27 with 0, 0x26
                    // again, 0x23 with 2, then 0x27 with 1. In other modes the value is only
                    // saved.
                    if (2 == GetCurrentGameTimer_On())
                    {
                        byte[] GetBuf = new byte[4];
                        GetBuf[0] = CCCMD_NoKey;
                        GetBuf[1] = 0x26;
                        GetBuf[2] = cmd_minute;
                        GetBuf[3] = cmd_second;
                        SetOSD(4, GetBuf);

                        GetBuf[1] = 0x27;
                        GetBuf[2] = 0;
                        SetOSD(3, GetBuf);

                        GetBuf[1] = 0x26;
                        GetBuf[2] = cmd_minute;
                        GetBuf[3] = cmd_second;
                        SetOSD(4, GetBuf);

                        GetBuf[1] = 0x23;
                        GetBuf[2] = 2;
                        SetOSD(3, GetBuf);

                        GetBuf[1] = 0x27;
                        GetBuf[2] = 1;
                        SetOSD(3, GetBuf);
                    }

                    // The minute is stored as the parsed byte's decimal text, so an item "05"
                    // would be saved as "5". The save runs whatever the device mode.
                    CurrentPage.Minute = cmd_minute.ToString();
                    RealTimeSave("Minute");
                }
                catch { }
            }
        }

        /// <summary>倒數計時秒數下拉選單變動時，若計時器已啟動則即時更新 OSD。</summary>
        private void Second_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (program_start_flag == 1)
            {
                try
                {
                    // Same steps as Minute_SelectionChanged with the roles swapped: seconds come
                    // from the sender's new selection and minutes from Minute.Text. Here 0x26 is
                    // sent only once, before 0x27 with 0.
                    ComboBox currentComboBox = sender as ComboBox;
                    String str_minute;
                    String str_second = currentComboBox.SelectedItem.ToString();
                    str_minute = Minute.Text;
                    byte cmd_minute = Convert.ToByte(str_minute);
                    byte cmd_second = Convert.ToByte(str_second);

                    if (2 == GetCurrentGameTimer_On())
                    {
                        byte[] GetBuf = new byte[4];
                        GetBuf[0] = CCCMD_NoKey;
                        GetBuf[1] = 0x26;
                        GetBuf[2] = cmd_minute;
                        GetBuf[3] = cmd_second;
                        SetOSD(4, GetBuf);

                        GetBuf[1] = 0x27;
                        GetBuf[2] = 0;
                        SetOSD(3, GetBuf);

                        GetBuf[1] = 0x23;
                        GetBuf[2] = 2;
                        SetOSD(3, GetBuf);

                        GetBuf[1] = 0x27;
                        GetBuf[2] = 1;
                        SetOSD(3, GetBuf);
                    }

                    // Saved whenever parsing succeeds, whatever the device mode.
                    CurrentPage.Second = cmd_second.ToString();
                    RealTimeSave("Second");
                }
                catch { }
            }
        }

        /// <summary>Game Counter 開關按鈕：依目前狀態開啟或關閉計數器。</summary>
        private void Counter_OnOff_Click(object sender, RoutedEventArgs e)
        {
            // The On button's color decides the action: Col_Sel.Background means the counter is
            // off, so the click turns it on. Novatek_run_flag is 1 for the whole handler.
            lock_flag = 1;
            // Three bytes hold CCCMD_NoKey, the command 0x28 and its single value.
            byte[] GetCounterBuf = new byte[3];
            GetCounterBuf[0] = CCCMD_NoKey;
            GetCounterBuf[1] = 0x28;
            Novatek_run_flag = 1;

            if (Counter_OnOff_on.Background == Col_Sel.Background)
            {
                Counter_OnOff_on.Background = Col_Sel.Foreground;
                Counter_OnOff_off.Background = Col_Sel.Background;
                counter_label.Foreground = Col_Sel.Foreground;
                // Turning on sends 0x28 with 1 and saves "1".
                GetCounterBuf[2] = 1;
                SetOSD(3, GetCounterBuf);

                CurrentPage.GamingCounterOn = GetCounterBuf[2].ToString();
            }
            else
            {
                // Turning off sends 0x28 with 0, then 0x2a with 0. Counter_Value is cleared before
                // the first send and Counter_Record after it. Byte 2 is 0 at the end, so "0" is
                // saved.
                Counter_OnOff_off.Background = Col_Sel.Foreground;
                Counter_OnOff_on.Background = Col_Sel.Background;
                counter_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                GetCounterBuf[2] = 0;
                Counter_Value = 0;
                SetOSD(3, GetCounterBuf);
                Counter_Record = 0;

                GetCounterBuf[1] = 0x2a;
                GetCounterBuf[2] = 0;
                SetOSD(3, GetCounterBuf);

                CurrentPage.GamingCounterOn = GetCounterBuf[2].ToString();
            }

            Novatek_run_flag = 0;
            lock_flag = 0;
        }

        /// <summary>Seltevia Key 頁面位置下拉選單變動時，同步 OSD 與設定。</summary>
        private void SelteviaLocation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (program_start_flag == 1)
            {
                // lock_flag is 1 while the location is sent and is set back to 0 on both the
                // default exit and the normal path.
                lock_flag = 1;
                byte[] GetBuf = new byte[4];
                GetBuf[0] = CCCMD_NoKey;
                GetBuf[1] = 0x2B;

                int index = SelteviaLocation.SelectedIndex;
                // Byte 2 equals index / 3 and byte 3 equals index % 3. For example, index 4 gives
                // (1, 1). Indexes outside 0 to 5, including -1 when nothing is selected, release
                // the lock and return without sending or saving.
                switch (index)
                {
                    case 0: GetBuf[2] = 0; GetBuf[3] = 0; break;
                    case 1: GetBuf[2] = 0; GetBuf[3] = 1; break;
                    case 2: GetBuf[2] = 0; GetBuf[3] = 2; break;
                    case 3: GetBuf[2] = 1; GetBuf[3] = 0; break;
                    case 4: GetBuf[2] = 1; GetBuf[3] = 1; break;
                    case 5: GetBuf[2] = 1; GetBuf[3] = 2; break;
                    default:
                        lock_flag = 0;
                        return;
                }

                SetOSD(4, GetBuf);
                // The saved setting is the list index as text, for example "4", not the two bytes
                // that were sent.
                CurrentPage.SelteviaLocation = SelteviaLocation.SelectedIndex.ToString();
                lock_flag = 0;
            }
        }

        /// <summary>將 WPF KeyEventArgs 轉換為可讀的鍵名字串。</summary>
        public String Show_Key(KeyEventArgs e)
        {
            // Digit and punctuation keys map to their printed characters. Keypad Subtract, Decimal
            // and Divide get a "Pad( )" label, while Add and Multiply return "+" and "*", and
            // OemPlus shows "=".
            switch (e.Key)
            {
                case Key.D0: return "0";
                case Key.D1: return "1";
                case Key.D2: return "2";
                case Key.D3: return "3";
                case Key.D4: return "4";
                case Key.D5: return "5";
                case Key.D6: return "6";
                case Key.D7: return "7";
                case Key.D8: return "8";
                case Key.D9: return "9";
                case Key.Subtract: return "Pad(-)";
                case Key.Add: return "+";
                case Key.Decimal: return "Pad(.)";
                case Key.Divide: return "Pad(/)";
                case Key.Multiply: return "*";
                case Key.OemPlus: return "=";
                case Key.OemMinus: return "-";
                case Key.Oem2: return "/";
                case Key.OemComma: return ",";
                case Key.OemPeriod: return ".";
                case Key.Oem4: return "[";
                case Key.Oem7: return @"'";
                case Key.Oem1: return ";";
                case Key.Oem3: return @"`";
                case Key.Oem5: return @"\";
                case Key.Oem6: return "]";
                // Shift, Ctrl and Alt pressed alone return an empty string, so a bare modifier
                // press records an empty key name.
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                case Key.LeftAlt:
                case Key.RightAlt:
                    return "";
                default:
                    // Any other key shows its enum name; for example, Key.A gives "A" and Key.F5
                    // gives "F5".
                    return e.Key.ToString();
            }
        }

        /// <summary>HotKey 錄入模式（一般按鍵）：記錄按鍵並更新左側 UI。</summary>
        private void Window_PreviewKeyDown_1(object sender, KeyEventArgs e)
        {
            // A key is recorded only on the SelteviaKey page, with a HotKeyList row selected for
            // editing, and with at least one of that row's alt, shift or control colors set to
            // Col_Sel.Foreground. A key pressed without such a modifier is ignored.
            if (SelteviaKey_Page.Visibility != Visibility.Visible)
                return;
            if (HotKeyList_Select == -1)
                return;

            HotKey_item AddHotkey_item = new HotKey_item();
            // The row object is taken from HotKeyList.Items, so the assignments below change that
            // row directly.
            AddHotkey_item = HotKeyList.Items[HotKeyList_Select] as HotKey_item;

            if (AddHotkey_item.alt_color != Col_Sel.Foreground &&
                AddHotkey_item.shift_color != Col_Sel.Foreground &&
                AddHotkey_item.control_color != Col_Sel.Foreground)
                return;

            // While Alt is held, WPF reports Key.System and puts the real key in SystemKey. Only
            // F10 is accepted on this path, so other Alt combinations are not recorded.
            if (e.Key == Key.System)
            {
                // 錄入 F10 系統健
                if (e.SystemKey.ToString() == "F10")
                {
                    AddHotkey_item.Hot_key = e.SystemKey.ToString();
                    AddHotkey_item.Hot_key_color_fore = Brushes.White;
                    AddHotkey_item.wpf_key = e.SystemKey;
                    AddHotkey_item.vk_key = HotKey2VK(e.SystemKey);
                }
            }
            else
            {
                // wpf_key keeps the WPF key, Hot_key the label from Show_Key and vk_key the value
                // from HotKey2VK; all three are set together.
                AddHotkey_item.wpf_key = e.Key;
                AddHotkey_item.Hot_key = Show_Key(e);
                AddHotkey_item.Hot_key_color_fore = Brushes.White;
                AddHotkey_item.vk_key = HotKey2VK(e.Key);
            }

            // The edited item belongs to HotKeyList, so that list is redrawn.
            HotKeyList.Items.Refresh();
        }

        /// <summary>HotKey 錄入模式（PrtScr/Snapshot 鍵）：記錄按鍵並更新 UI。</summary>
        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            // Uses the same checks as Window_PreviewKeyDown_1, but records only Key.Snapshot, on
            // key release, with the fixed label "PrtScr".
            if (SelteviaKey_Page.Visibility != Visibility.Visible)
                return;
            if (HotKeyList_Select == -1)
                return;

            HotKey_item AddHotkey_item = new HotKey_item();
            AddHotkey_item = HotKeyList.Items[HotKeyList_Select] as HotKey_item;

            if (AddHotkey_item.alt_color != Col_Sel.Foreground &&
                AddHotkey_item.shift_color != Col_Sel.Foreground &&
                AddHotkey_item.control_color != Col_Sel.Foreground)
                return;

            if (e.Key == Key.Snapshot)
            {
                AddHotkey_item.Hot_key = "PrtScr";
                AddHotkey_item.Hot_key_color_fore = Brushes.White;
                AddHotkey_item.wpf_key = e.Key;
                AddHotkey_item.vk_key = HotKey2VK(e.Key);
            }

            HotKeyList.Items.Refresh();
        }

        /// <summary>Alt 按鈕點擊。</summary>
        private void Alt_Click(object sender, RoutedEventArgs e) { }

        /// <summary>Shift 按鈕點擊。</summary>
        private void SHIFT_Click(object sender, RoutedEventArgs e) { }

        /// <summary>Ctrl 按鈕點擊。</summary>
        private void CTRL_Click(object sender, RoutedEventArgs e) { }

        /// <summary>Alt2 按鈕點擊。</summary>
        private void Alt2_Click(object sender, RoutedEventArgs e) { }

        /// <summary>Shift2 按鈕點擊。</summary>
        private void SHIFT2_Click(object sender, RoutedEventArgs e) { }

        /// <summary>Ctrl2 按鈕點擊。</summary>
        private void CTRL2_Click(object sender, RoutedEventArgs e) { }

        public void SetListFocus(int up_down)
        {
        }

        /// <summary>上方按鈕點擊。</summary>
        private void up_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { }

        /// <summary>下方按鈕點擊。</summary>
        private void down_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { }

        /// <summary>Label 點擊。</summary>
        private void Label_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e) { }

        /// <summary>Plus 按鈕點擊。</summary>
        private void Plus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { }

        /// <summary>輸入鍵按鈕。</summary>
        private void Input_Key_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) { }

        /// <summary>重設熱鍵按鈕。</summary>
        private void Hotkey_Reset2_Click(object sender, RoutedEventArgs e) { }

        /// <summary>重設熱鍵按鈕。</summary>
        private void Hotkey_Reset_Click(object sender, RoutedEventArgs e) { }

        /// <summary>輸入鍵按鈕 2。</summary>
        private void Input_Key2_Click(object sender, RoutedEventArgs e) { }

        /// <summary>輸入鍵按鈕 1。</summary>
        private void Input_Key_Click(object sender, RoutedEventArgs e) { }

        /// <summary>Label2 點擊：觸發 down 滑鼠處理。</summary>
        private void Label_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            // Passes null for both sender and args, so down_MouseLeftButtonDown must not read
            // either.
            down_MouseLeftButtonDown(null, null);
        }

        /// <summary>Plus2 按鈕點擊：觸發 down 滑鼠處理。</summary>
        private void Plus2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            down_MouseLeftButtonDown(null, null);
        }

        /// <summary>輸入鍵 2 按鈕：觸發 down 滑鼠處理。</summary>
        private void Input_Key2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            down_MouseLeftButtonDown(null, null);
        }

        /// <summary>重設熱鍵 2 按鈕：觸發 down 滑鼠處理。</summary>
        private void Hotkey_Reset2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            down_MouseLeftButtonDown(null, null);
        }

        /// <summary>左側熱鍵項目點擊：選取並高亮顯示對應右側列表行。</summary>
        private void LeftHot0_Click(object sender, RoutedEventArgs e)
        {
            // Left-list clicks are ignored while create_hotkey is 1. On every other click
            // left_Hot0_down is set to 1, even when no row matches.
            if (create_hotkey == 1)
                return;

            left_Hot0_down = 1;
            // The sender must be a TextBlock whose Tag is the same object as a row's
            // left_Hot_key_tag, because the != test compares object references.
            TextBlock currentTextBlock = sender as TextBlock;

            for (int i = 0; i < left_HotKeyListView.Items.Count; i++)
            {
                Left_HotKey_item left_part = new Left_HotKey_item();
                left_part = left_HotKeyListView.Items[i] as Left_HotKey_item;

                if (currentTextBlock.Tag != (object)left_part.left_Hot_key_tag)
                    continue;

                // 高亮目前項目
                ClearRightBoardSelect();
                // The call above ends any right-list edit first; then the clicked row gets the
                // grey border and a white title.
                left_part.left_border_color = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                left_part.left_function_Title_color = Brushes.White;
                left_HotKeyListView.Items[i] = left_part;

                // 取消先前選取項目的高亮
                if (left_HotKeyList_Select != -1)
                {
                    // The previous row is un-highlighted after the new highlight is applied, so
                    // clicking the selected row again clears it. For example, with row 2 selected,
                    // a click on row 2 highlights it, resets that same row, and sets
                    // left_HotKeyList_Select to -1.
                    Left_HotKey_item OriginalSelect = new Left_HotKey_item();
                    OriginalSelect = left_HotKeyListView.Items[left_HotKeyList_Select] as Left_HotKey_item;
                    OriginalSelect.left_border_color = null;
                    OriginalSelect.left_function_Title_color = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    left_HotKeyListView.Items[left_HotKeyList_Select] = OriginalSelect;
                }

                if (left_HotKeyList_Select == i)
                {
                    // 再次點擊同一項：取消選取
                    left_HotKeyList_Select = -1;
                    // ADD.png is shown when no left row is selected, and ADD_hover.png when one
                    // is.
                    HotKey_Add.Source = new BitmapImage(new Uri("pack://application:,,,/Images/ADD.png"));
                }
                else
                {
                    left_HotKeyList_Select = i;
                    HotKey_Add.Source = new BitmapImage(new Uri("pack://application:,,,/Images/ADD_hover.png"));
                }

                // Stops at the first matching row; if none matches, only the refresh below runs.
                break;
            }

            left_HotKeyListView.Items.Refresh();
        }

        /// <summary>清除左側列表的 Select 狀態，使其低亮顯示。</summary>
        public void ClearLeftBoardSelect()
        {
            // Does nothing when no left row is selected. Only the border is cleared; the title
            // color set by LeftHot0_Click stays.
            if (left_HotKeyList_Select != -1)
            {
                Left_HotKey_item left_part = new Left_HotKey_item();
                left_part = left_HotKeyListView.Items[left_HotKeyList_Select] as Left_HotKey_item;
                left_part.left_border_color = null;
                left_HotKeyListView.Items[left_HotKeyList_Select] = left_part;
                left_HotKeyListView.Items.Refresh();
                left_HotKeyList_Select = -1;
                HotKey_Add.Source = new BitmapImage(new Uri("pack://application:,,,/Images/ADD.png"));
            }
        }

        /// <summary>清除右側列表的 Select/編輯狀態，恢復低亮顯示。</summary>
        public void ClearRightBoardSelect()
        {
            // Every right-list row goes back to view mode: no border, add and delete disabled, the
            // edit image, inputs enabled and the cover visible.
            for (int i = 0; i < HotKeyList.Items.Count; i++)
            {
                HotKey_item oriItem = new HotKey_item();
                oriItem = HotKeyList.Items[i] as HotKey_item;
                oriItem.border_color = null;
                oriItem.hot_key_del_enable = false;
                oriItem.hot_key_add_enable = false;
                oriItem.modify_ok = new BitmapImage(new Uri("pack://application:,,,/Images/Cross_Edit.png"));
                oriItem.alt_enable = true;
                oriItem.ctrl_enable = true;
                oriItem.shift_enable = true;
                oriItem.hot_enable = true;
                oriItem.hot_key_cover_enable = true;
                oriItem.Hot_key_cover = Visibility.Visible;

                // The row whose two titles match before_modify_item gets its modifier and key
                // values and their colors copied back, which drops unsaved edits. wpf_key and
                // vk_key are not restored here.
                if (oriItem.function_Title == before_modify_item.function_Title &&
                    oriItem.function_Title2 == before_modify_item.function_Title2)
                {
                    oriItem.alt = before_modify_item.alt;
                    oriItem.shift = before_modify_item.shift;
                    oriItem.control = before_modify_item.control;
                    oriItem.alt_color_fore = before_modify_item.alt_color_fore;
                    oriItem.alt_color = before_modify_item.alt_color;
                    oriItem.shift_color_fore = before_modify_item.shift_color_fore;
                    oriItem.shift_color = before_modify_item.shift_color;
                    oriItem.control_color_fore = before_modify_item.control_color_fore;
                    oriItem.control_color = before_modify_item.control_color;
                    oriItem.Hot_key = before_modify_item.Hot_key;
                    oriItem.Hot_key_color_fore = before_modify_item.Hot_key_color_fore;
                    oriItem.Hot_key_color = before_modify_item.Hot_key_color;
                }

                HotKeyList.Items[i] = oriItem;
            }

            HotKeyList.Items.Refresh();
            // Set after the loop; with -1 the key capture handlers stop recording.
            HotKeyList_Select = -1;
        }

        /// <summary>
        /// 檢查目前修改中的熱鍵組合是否與列表中其他項目衝突。
        /// 若有衝突會還原為原始項目並回傳 false。
        /// </summary>
        public bool Check_Modify_Conflict()
        {
            // With no row selected there is nothing to check, so true is returned.
            if (HotKeyList_Select == -1)
                return true;

            HotKey_item AddItem = new HotKey_item();
            AddItem = HotKeyList.Items[HotKeyList_Select] as HotKey_item;

            // Compares the selected row with every other row and stops at the first clash. For
            // example, if edited row 3 ends with the same alt, shift, control and Hot_key as row
            // 1, row 3 receives org_item's fields and false is returned.
            for (int j = 0; j < HotKeyList.Items.Count; j++)
            {
                HotKey_item oriItem = new HotKey_item();
                oriItem = HotKeyList.Items[j] as HotKey_item;

                // Two rows conflict when alt, shift, control and Hot_key are all equal. wpf_key and
                // vk_key are not compared.
                if (j != HotKeyList_Select &&
                    oriItem.alt == AddItem.alt &&
                    oriItem.shift == AddItem.shift &&
                    oriItem.control == AddItem.control &&
                    oriItem.Hot_key == AddItem.Hot_key)
                {
                    // 發現衝突 → 還原為 org_item
                    AddItem.function_Title = org_item.function_Title;
                    // Every listed field of org_item, including Register_id, wpf_key and vk_key,
                    // is copied into the selected row object.
                    AddItem.function_Title2 = org_item.function_Title2;
                    AddItem.left_Hot_key_tag = org_item.left_Hot_key_tag;
                    AddItem.function_Title_color = org_item.function_Title_color;
                    AddItem.alt = org_item.alt;
                    AddItem.shift = org_item.shift;
                    AddItem.control = org_item.control;
                    AddItem.alt_color_fore = org_item.alt_color_fore;
                    AddItem.alt_color = org_item.alt_color;
                    AddItem.shift_color_fore = org_item.shift_color_fore;
                    AddItem.shift_color = org_item.shift_color;
                    AddItem.control_color_fore = org_item.control_color_fore;
                    AddItem.control_color = org_item.control_color;
                    AddItem.Hot_key = org_item.Hot_key;
                    AddItem.Hot_key_color_fore = org_item.Hot_key_color_fore;
                    AddItem.Hot_key_color = org_item.Hot_key_color;
                    AddItem.border_color = org_item.border_color;
                    AddItem.Register_id = org_item.Register_id;
                    AddItem.wpf_key = org_item.wpf_key;
                    AddItem.Hot_key_tag = org_item.Hot_key_tag;
                    AddItem.hot_key_del_enable = org_item.hot_key_del_enable;
                    AddItem.hot_key_add_enable = org_item.hot_key_add_enable;
                    AddItem.fun_title_enable = org_item.fun_title_enable;
                    AddItem.alt_enable = org_item.alt_enable;
                    AddItem.ctrl_enable = org_item.ctrl_enable;
                    AddItem.shift_enable = org_item.shift_enable;
                    AddItem.hot_enable = org_item.hot_enable;
                    AddItem.vk_key = org_item.vk_key;
                    HotKeyList.Items[HotKeyList_Select] = AddItem;
                    HotKeyList.Items.Refresh();
                    return false;
                }
            }

            // No other row shares the selected row's combination.
            return true;
        }

        /// <summary>根據目前輸入模式更新 HDMI 1 / HDMI 2 / DP 按鈕的高亮狀態。</summary>
        public void ShowInput(ushort value)
        {
            // Values 0, 1 and 2 select HDMI 1, HDMI 2 and DP; any other value leaves all three
            // buttons unchanged.
            switch (value)
            {
                case 2: // DP
                    DP.Background = Col_Sel.Foreground;
                    DP.Foreground = Brushes.White;
                    hdmi2.Background = Col_Sel.Background;
                    hdmi2.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    hdmi1.Background = Col_Sel.Background;
                    hdmi1.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    break;

                case 0: // HDMI 1
                    hdmi1.Background = Col_Sel.Foreground;
                    hdmi1.Foreground = Brushes.White;
                    hdmi2.Background = Col_Sel.Background;
                    hdmi2.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    DP.Background = Col_Sel.Background;
                    DP.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    break;

                case 1: // HDMI 2
                    hdmi2.Background = Col_Sel.Foreground;
                    hdmi2.Foreground = Brushes.White;
                    DP.Background = Col_Sel.Background;
                    DP.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    hdmi1.Background = Col_Sel.Background;
                    hdmi1.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    break;

                default:
                    // 不處理其餘值
                    break;
            }
        }

        /// <summary>切換輸入來源為 HDMI 1。</summary>
        private void hdmi1_Click(object sender, RoutedEventArgs e)
        {
            // The buttons are recolored before the send, and ShowInput then repaints the same
            // colors from the value sent, 0 here.
            hdmi1.Background = Col_Sel.Foreground;
            hdmi1.Foreground = Brushes.White;
            hdmi2.Background = Col_Sel.Background;
            hdmi2.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            DP.Background = Col_Sel.Background;
            DP.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            // Command 0x2D carries the same input index that ShowInput uses: 0, 1 or 2.
            byte[] GetBuf = new byte[3];
            GetBuf[0] = CCCMD_NoKey;
            GetBuf[1] = 0x2D;
            GetBuf[2] = 0;
            SetOSD(3, GetBuf);

            ShowInput(GetBuf[2]);
        }

        /// <summary>切換輸入來源為 HDMI 2。</summary>
        private void hdmi2_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as hdmi1_Click with index 1.
            hdmi2.Background = Col_Sel.Foreground;
            hdmi2.Foreground = Brushes.White;
            hdmi1.Background = Col_Sel.Background;
            hdmi1.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            DP.Background = Col_Sel.Background;
            DP.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            byte[] GetBuf = new byte[3];
            GetBuf[0] = CCCMD_NoKey;
            GetBuf[1] = 0x2D;
            GetBuf[2] = 1;
            SetOSD(3, GetBuf);

            ShowInput(GetBuf[2]);
        }

        /// <summary>切換輸入來源為 DisplayPort。</summary>
        private void DP_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as hdmi1_Click with index 2.
            DP.Background = Col_Sel.Foreground;
            DP.Foreground = Brushes.White;
            hdmi2.Background = Col_Sel.Background;
            hdmi2.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            hdmi1.Background = Col_Sel.Background;
            hdmi1.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            byte[] GetBuf = new byte[3];
            GetBuf[0] = CCCMD_NoKey;
            GetBuf[1] = 0x2D;
            GetBuf[2] = 2;
            SetOSD(3, GetBuf);

            ShowInput(GetBuf[2]);
        }

        /// <summary>選取 HDMI/DP 選項並傳送設定至 OSD。</summary>
        private void hdmi_DP_Click(object sender, RoutedEventArgs e)
        {
            // Highlights hdmi_DP, greys usb and auto_dt, then sends 0x2E with 0. Unlike the input
            // buttons, it does not call ShowInput.
            hdmi_DP.Background = Col_Sel.Foreground;
            hdmi_DP.Foreground = Brushes.White;
            usb.Background = Col_Sel.Background;
            usb.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            auto_dt.Background = Col_Sel.Background;
            auto_dt.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            byte[] GetBuf = new byte[3];
            GetBuf[0] = CCCMD_NoKey;
            GetBuf[1] = 0x2E;
            GetBuf[2] = 0;
            SetOSD(3, GetBuf);
        }
    }
}
