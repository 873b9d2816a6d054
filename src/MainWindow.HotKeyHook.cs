/*
 * Handles global hotkey messages for the window, turning each one into monitor commands and
 * matching UI updates, and also manages the tray icon, its menu, and a few skin and close buttons.
 * HwndHook ignores messages while a hotkey list entry is selected, while a hotkey is being
 * created, or while Novatek_run_flag is 1. Otherwise it raises lock_flag, dispatches WM_HOTKEY by
 * its id, and builds a 4-byte command whose first byte defaults to CCCMD_NoKey. Most branches read
 * the current setting from the device, step or toggle it within a fixed range, and then either
 * send the result through SetOSD or push it into a slider or a click handler. Novatek_run_flag is
 * raised around device calls and cleared together with lock_flag once the switch finishes. The
 * tray code builds one NotifyIcon with Open and Exit entries: Open refreshes the HDR-dependent
 * controls before showing the window, and Exit releases libraries before ending the process.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Management;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;
using System.Windows.Interop;
using Microsoft.Win32;
using HTTP_LIB;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Reflection;
using System.Dynamic;
using System.Resources;

namespace QUALAFEN
{
	/// <summary>
	/// MainWindow.xaml 的互動邏輯
	/// </summary>
	public partial class MainWindow : Window
	{
        /// <summary>
        /// Window message hook with the signature of a WPF HwndSource hook. It returns IntPtr.Zero
        /// on every path and never sets handled, so every message, hotkey or not, still goes on to
        /// the window's normal processing. Only WM_HOTKEY is acted on; its wParam carries the
        /// hotkey id, which is matched against HwdnHotKey values.
        /// </summary>
        private IntPtr HwndHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Holds the value read from the device and is reused across branches. Because it is a
            // ushort, expressions such as states - 5 are computed in int, so the range checks
            // below see negative results instead of wrapped ones.
            ushort states;
            // Command buffer. Byte 0 is a prefix (CCCMD_NoKey unless a branch overwrites it), byte
            // 1 selects the setting, and bytes 2 and 3 hold values. A new array starts all zero,
            // so any byte a branch never writes is sent as 0.
            byte[] cmd_osd = new byte[4];

            cmd_osd[0] = CCCMD_NoKey;

            // The three guards return before lock_flag is raised. A hotkey pressed while a list
            // entry is selected, while a hotkey is being created, or while Novatek_run_flag is set
            // is dropped rather than queued.
            if (HotKeyList_Select != -1)
            {
                return IntPtr.Zero;
            }


            if (create_hotkey == 1)
            {
                return IntPtr.Zero;
            }

            // Branches below set Novatek_run_flag to 1 while they call UI handlers or the device.
            // This check therefore also makes a hotkey message arriving during that work return at
            // once, instead of starting a second command on top of it.
            if (Novatek_run_flag == 1)
            {
                return IntPtr.Zero;
            }

            // Held for the whole dispatch and cleared just before the final return.
            lock_flag = 1;

            switch (msg)
            {
                case (int)HwdnHotKey.WM_HOTKEY:
                    int wParamInt = wParam.ToInt32();
                    switch (wParamInt)
                    {
                        // Reuses the on-screen control's click handler, passing null sender and
                        // arguments, with Novatek_run_flag raised for the duration of the call.
                        case (int)HwdnHotKey.DynaminicContrast:
                            Novatek_run_flag = 1;
                            DASH_On_Click(null, null);
                            Novatek_run_flag = 0;
                            break;
                        case (int)HwdnHotKey.GameTimerCount:
                            Novatek_run_flag = 1;
                            // A reading of 0 means the timer feature is off. In that case the
                            // click handler switches it on instead of time values being sent.
                            states = GetCurrentGameTimer_On();
                            Novatek_run_flag = 0;

                            if (states == 0)
                            {
                                Novatek_run_flag = 1;
                                GameTimer_On_Click(null, null);
                                Novatek_run_flag = 0;
                            }
                            else
                            {
                                string minute;
                                string second;
                                byte min;
                                byte sec;

                                // Empty Minute or Second boxes count as 0. Convert.ToByte accepts
                                // only whole numbers from 0 to 255 and throws for anything else.
                                if (Second.Text == "")
                                {
                                    second = "0";
                                }
                                else
                                {
                                    second = Second.Text;
                                }

                                if (Minute.Text == "")
                                {
                                    minute = "0";
                                }
                                else
                                {
                                    minute = Minute.Text;
                                }

                                min = Convert.ToByte(minute);
                                sec = Convert.ToByte(second);

                                // Sends the time as a 4-byte command. For Minute "5" and an empty
                                // Second, the bytes are CCCMD_NoKey, ecOSD_GameTimerMin, 5, 0.
                                cmd_osd[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimerMin;
                                cmd_osd[2] = min;
                                cmd_osd[3] = sec;

                                SetOSD(4, cmd_osd);

                                // A zero time selects the count-up look (CountUp painted white,
                                // CountDown in the window background colour) and sends mode value
                                // 1. Any other time keeps the mode that CountUp currently shows.
                                if ((min == 0) && (sec == 0))
                                {
                                    CountUp.Background = Brushes.White;
                                    CountUp.Foreground = Brushes.White;
                                    CountDown.Background = Col_Sel.Background;
                                    CountDown.Foreground = Col_Sel.Background;

                                    up_label.Foreground = Col_Sel.Foreground;
                                    down_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                                    cmd_osd[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_onoff;
                                    cmd_osd[2] = 0x01;
                                    SetOSD(3, cmd_osd);
                                }
                                else
                                {
                                    // Brush == compares references, so this is true only when
                                    // CountUp holds the very object stored in Col_Sel.Foreground.
                                    // Mode 1 is sent in that case, otherwise mode 2.
                                    if (CountUp.Background == Col_Sel.Foreground)
                                    {
                                        cmd_osd[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_onoff;
                                        cmd_osd[2] = 0x01;
                                        SetOSD(3, cmd_osd);
                                    }
                                    else
                                    {
                                        cmd_osd[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_onoff;
                                        cmd_osd[2] = 0x02;
                                        SetOSD(3, cmd_osd);
                                    }
                                }

                                // Once the time and mode are set, the timer is started with value
                                // 1. This happens on the zero-time path as well.
                                cmd_osd[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_start;
                                cmd_osd[2] = 0x01;

                                SetOSD(3, cmd_osd);
                            }
                            break;
                        case (int)HwdnHotKey.GameTimerPauseContinue:
                            Novatek_run_flag = 1;
                            // Toggles pause: a reading of 0 sends 1, and any nonzero reading sends
                            // 0.
                            states = GetCurrentGameTimerPauseContinue();
                            Novatek_run_flag = 0;

                            if (states == 0)
                            {
                                states = 1;
                            }
                            else
                                states = 0;

                            // Uses the same start item as the timer key, so the value 1 or 0
                            // written here is what pauses or resumes the timer.
                            cmd_osd[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_start;
                            cmd_osd[2] = (byte)states;

                            SetOSD(3, cmd_osd);

                            break;
                        case (int)HwdnHotKey.GameTimerOnOff:

                            // Switches the timer off. The UI is first drawn as off, the time is
                            // zeroed with a 4-byte command, and the on/off item is sent 0. The
                            // device is then read back to decide what the UI finally shows.
                            Novatek_run_flag = 1;

                            GameTimer_On_off.Background = Col_Sel.Foreground;
                            GameTimer_On_on.Background = Col_Sel.Background;
                            timer_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                            cmd_osd[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimerMin;
                            cmd_osd[2] = 0x0;
                            cmd_osd[3] = 0x0;
                            SetOSD(4, cmd_osd);
                            cmd_osd[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_onoff;
                            cmd_osd[2] = 0x0;
                            SetOSD(3, cmd_osd);

                            states = GetCurrentGameTimer_On();

                            // A reading above 2 is retried once, and the second reading is used
                            // whatever it is.
                            if (states > 2)
                            {
                                states = GetCurrentGameTimer_On();
                            }
                            Novatek_run_flag = 0;

                            // Readings 1 and 2 both count as on. A 0, or any other value that
                            // remains, leaves the off look in place.
                            if (states == 1 || states == 2)
                            {
                                GameTimer_On_on.Background = Col_Sel.Foreground;
                                GameTimer_On_off.Background = Col_Sel.Background;
                                timer_label.Foreground = Col_Sel.Foreground;
                            }
                            else
                            {
                                GameTimer_On_off.Background = Col_Sel.Foreground;
                                GameTimer_On_on.Background = Col_Sel.Background;
                                timer_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                            }

                            Novatek_run_flag = 0;

                            break;
                        case (int)HwdnHotKey.GameCounterOnOff:

                            Novatek_run_flag = 1;
                            // The counter counts as off in the UI when its on button holds
                            // Col_Sel.Background. In that case it is switched on with item 0x28
                            // value 1, the page setting becomes "1", and Counter_Record is set to
                            // -1 so that the increment below sends 0 as the first count.
                            if (Counter_OnOff_on.Background == Col_Sel.Background)
                            {
                                Counter_OnOff_on.Background = Col_Sel.Foreground;
                                Counter_OnOff_off.Background = Col_Sel.Background;
                                counter_label.Foreground = Col_Sel.Foreground;
                                cmd_osd[1] = 0x28;
                                cmd_osd[2] = 0x01;
                                SetOSD(3, cmd_osd);
                                CurrentPage.GamingCounterOn = cmd_osd[2].ToString();
                                Counter_Record = -1;

                            }

                            // Caps the count at 100. A record of 100 is lowered to 99 and then
                            // incremented back to 100, so repeated presses keep sending 100; from
                            // 5, the next press sends 6.
                            if ((Counter_Record + 1) > 100)
                            {
                                Counter_Record = 99;
                            }
                            cmd_osd[1] = 0x2A;
                            // Counter_Record is updated in place, and its new value is sent as
                            // item 0x2A.
                            cmd_osd[2] = (byte)(Counter_Record = Counter_Record + 1);
                            SetOSD(3, cmd_osd);
                            break;

                        case (int)HwdnHotKey.GameCounterMinus:

                            // Floors the count at 0. A record of 0 is raised to 1 and then
                            // decremented back to 0, so repeated presses keep sending 0; from 3,
                            // this sends 2. Unlike the plus key, this branch does not check
                            // whether the counter is on.
                            if ((Counter_Record - 1) < 0)
                            {
                                Counter_Record = 1;
                            }
                            cmd_osd[1] = 0x2A;
                            cmd_osd[2] = (byte)(Counter_Record = Counter_Record - 1);
                            SetOSD(3, cmd_osd);
                            break;

                        case (int)HwdnHotKey.GameCounterReset:

                            // Turns the counter off (item 0x28 value 0), sends a count of 0 on
                            // item 0x2A, and clears both Counter_Value and Counter_Record. The on
                            // button is left with Col_Sel.Background, so the next plus press
                            // switches the counter on again first.
                            Novatek_run_flag = 1;
                            Counter_OnOff_off.Background = Col_Sel.Foreground;
                            Counter_OnOff_on.Background = Col_Sel.Background;
                            counter_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                            cmd_osd[1] = 0x28;
                            cmd_osd[2] = 0x0;
                            Counter_Value = 0;
                            SetOSD(3, cmd_osd);
                            cmd_osd[1] = 0x2A;
                            cmd_osd[2] = 0x0;
                            SetOSD(3, cmd_osd);
                            Counter_Record = 0;

                            break;

                        case (int)HwdnHotKey.Crosshair:

                            Novatek_run_flag = 1;

                            // A nonzero reading means a crosshair is showing, and this press turns
                            // it off; a reading of 0 turns one on.
                            states = GetCurrentCrosshair();


                            // Chooses between two sets of crosshair controls. The Cross and cro
                            // controls are used when the current device's Soc_num is from 1 to
                            // MonitorDev.Count; the Cross_img images are used otherwise.
                            if ((MonitorDev[Current_Monitor_Index].Soc_num != 0) && (MonitorDev[Current_Monitor_Index].Soc_num <= MonitorDev.Count))
                            {
                                Cross1_img.Visibility = Visibility.Hidden;
                                Cross2_img.Visibility = Visibility.Hidden;
                                Cross3_img.Visibility = Visibility.Hidden;

                                Cross1.Visibility = Visibility.Visible;
                                cro1.Visibility = Visibility.Visible;
                                Cross2.Visibility = Visibility.Visible;
                                cro2.Visibility = Visibility.Visible;
                                Cross3.Visibility = Visibility.Visible;
                                cro3.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                Cross1.Visibility = Visibility.Hidden;
                                cro1.Visibility = Visibility.Hidden;
                                Cross2.Visibility = Visibility.Hidden;
                                cro2.Visibility = Visibility.Hidden;
                                Cross3.Visibility = Visibility.Hidden;
                                cro3.Visibility = Visibility.Hidden;

                                Cross1_img.Visibility = Visibility.Visible;
                                Cross2_img.Visibility = Visibility.Visible;
                                Cross3_img.Visibility = Visibility.Visible;
                            }


                            // Off path: the off button is highlighted, all four cro borders are
                            // cleared, and states is set to 0 so that 0 is sent on item 0x37.
                            if (states != 0)
                            {
                                Crosshair_off.Background = Col_Sel.Foreground;
                                Crosshair_on.Background = Col_Sel.Background;
                                crosshair_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                                cro1.BorderBrush = null;
                                cro2.BorderBrush = null;
                                cro3.BorderBrush = null;
                                cro4.BorderBrush = null;
                                states = 0;

                            }
                            else
                            {

                                // When no crosshair has been chosen yet (-1), crosshair 1 is used.
                                // It is shown by a white border on cro4.
                                if (current_crosshair_index == -1)
                                {
                                    current_crosshair_index = 1;


                                    Crosshair_on.Background = Col_Sel.Foreground;
                                    Crosshair_off.Background = Col_Sel.Background;
                                    crosshair_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                                    cro4.BorderBrush = Brushes.White;
                                    cro4.BorderThickness = new Thickness(1, 1, 1, 1);

                                    cro2.BorderBrush = null;
                                    cro3.BorderBrush = null;
                                    cro1.BorderBrush = null;



                                }
                                else
                                {
                                    // Any stored index outside 1 to 4 falls back to 1 before it is
                                    // shown and sent.
                                    if ((current_crosshair_index > 4) || (current_crosshair_index < 1))
                                    {
                                        current_crosshair_index = 1;
                                    }

                                    Crosshair_on.Background = Col_Sel.Foreground;
                                    Crosshair_off.Background = Col_Sel.Background;
                                    crosshair_label.BorderBrush = Col_Sel.Foreground;

                                    cro1.BorderBrush = null;
                                    cro2.BorderBrush = null;
                                    cro3.BorderBrush = null;
                                    cro4.BorderBrush = null;

                                    // All borders and images are reset first, so exactly one
                                    // crosshair control ends up marked by the switch below.
                                    Clear_CrossImg();

                                    // The indices map one place off: 2 goes to cro1 and
                                    // Cross1_img, 3 to cro2, 4 to cro3, and 1 to cro4 with no
                                    // image change. For index 3, cro2 gets a white 1-pixel border,
                                    // Cross2_img shows cross2_click_bk_img, and 3 is sent.
                                    switch (current_crosshair_index)
                                    {
                                        case 2:
                                            cro1.BorderBrush = Brushes.White;
                                            cro1.BorderThickness = new Thickness(1, 1, 1, 1);
                                            Cross1_img.Source = cross1_click_bk_img;
                                            break;
                                        case 3:
                                            cro2.BorderBrush = Brushes.White;
                                            cro2.BorderThickness = new Thickness(1, 1, 1, 1);
                                            Cross2_img.Source = cross2_click_bk_img;
                                            break;
                                        case 4:
                                            cro3.BorderBrush = Brushes.White;
                                            cro3.BorderThickness = new Thickness(1, 1, 1, 1);
                                            Cross3_img.Source = cross3_click_bk_img;
                                            break;
                                        case 1:
                                            cro4.BorderBrush = Brushes.White;
                                            cro4.BorderThickness = new Thickness(1, 1, 1, 1);
                                            break;
                                        default:
                                            break;

                                    }


                                }
                                // The chosen index, 1 to 4, becomes the value sent on item 0x37.
                                states = (byte)current_crosshair_index;
                            }


                            cmd_osd[1] = 0x37;
                            cmd_osd[2] = (byte)states;

                            SetOSD(3, cmd_osd);

                            Novatek_run_flag = 0;
                            break;

                        case (int)HwdnHotKey.BlackeqPlus:
                            {
                                // Skipped entirely when the picture mode reads 5. The same guard
                                // appears on most of the picture adjustments below.
                                if (GetCurrentPictureMode() != 5)
                                {
                                    Novatek_run_flag = 1;
                                    states = GetCurrentBlackEQ();
                                    Novatek_run_flag = 0;
                                    // Black EQ steps by 1 within 0 to 20, so a plus press at 20
                                    // does nothing. The new value is written to BlackeQ_Slider,
                                    // and no SetOSD call is made in this branch.
                                    if (states < 20)
                                    {
                                        cmd_osd[1] = 0x02;
                                        cmd_osd[2] = (byte)(states + 1);
                                        BlackeQ_Slider.Value = (states + 1);

                                    }

                                }

                            }
                            break;

                        case (int)HwdnHotKey.BlackeqMinus:
                            {
                                if (GetCurrentPictureMode() != 5)
                                {
                                    Novatek_run_flag = 1;
                                    states = GetCurrentBlackEQ();
                                    Novatek_run_flag = 0;
                                    // A minus press at 0 does nothing; otherwise BlackeQ_Slider is
                                    // moved down by 1.
                                    if (states > 0)
                                    {
                                        cmd_osd[1] = 0x02;
                                        cmd_osd[2] = (byte)(states - 1);
                                        BlackeQ_Slider.Value = (states - 1);

                                    }

                                }

                            }
                            break;
                        case (int)HwdnHotKey.ImageBoostPower:
                            {
                                // The four image boost keys each send item 0x2C with a fixed value
                                // (6, 7 or 8, or 1 for off). They leave Novatek_run_flag at 1
                                // until it is cleared after the switch.
                                Novatek_run_flag = 1;

                                cmd_osd[1] = 0x2C;
                                cmd_osd[2] = 0x06;
                                SetOSD(3, cmd_osd);
                            }
                            break;
                        case (int)HwdnHotKey.ImageBoostStrom:
                            {
                                Novatek_run_flag = 1;
                                cmd_osd[1] = 0x2C;
                                cmd_osd[2] = 0x07;
                                SetOSD(3, cmd_osd);
                            }
                            break;
                        case (int)HwdnHotKey.ImageBoostField:
                            {
                                Novatek_run_flag = 1;
                                cmd_osd[1] = 0x2C;
                                cmd_osd[2] = 0x08;
                                SetOSD(3, cmd_osd);
                            }
                            break;
                        case (int)HwdnHotKey.ImageBoostOff:
                            {
                                Novatek_run_flag = 1;
                                cmd_osd[1] = 0x2C;
                                cmd_osd[2] = 0x01;
                                SetOSD(3, cmd_osd);
                            }
                            break;
                        case (int)HwdnHotKey.Fps:
                            {
                                Novatek_run_flag = 1;
                                // Fps, Rts, Movie, Reader, Standard and Srgb each reuse the
                                // on-screen control's mouse handler with null arguments while
                                // Novatek_run_flag is 1. Standard uses the button-up handler; the
                                // others use button-down.
                                FPS_txt_MouseLeftButtonDown(null, null);
                            }
                            break;
                        case (int)HwdnHotKey.Rts:
                            {
                                Novatek_run_flag = 1;
                                RTS_btn_MouseLeftButtonDown(null, null);


                            }
                            break;

                        case (int)HwdnHotKey.Movie:
                            {
                                Novatek_run_flag = 1;
                                Movie_btn_MouseLeftButtonDown(null, null);
                            }
                            break;

                        case (int)HwdnHotKey.Reader:
                            {
                                Novatek_run_flag = 1;
                                Reader_btn_MouseLeftButtonDown(null, null);
                            }
                            break;

                        case (int)HwdnHotKey.Standard:
                            {
                                Novatek_run_flag = 1;
                                Standard_btn_MouseLeftButtonUp(null, null);
                            }
                            break;

                        case (int)HwdnHotKey.Srgb:
                            {
                                Novatek_run_flag = 1;
                                Srgb_btn_MouseLeftButtonDown(null, null);
                            }
                            break;

                        case (int)HwdnHotKey.BrightnessPlus:
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentBrightness();
                                Novatek_run_flag = 0;

                                // Brightness steps by 5 and is capped at 100: a reading of 97 is
                                // set to 95 so the result is 100, while 40 gives 45. This branch
                                // replaces byte 0 with 0x10.
                                if ((states + 5) >= 100)
                                {
                                    states = 95;
                                }

                                cmd_osd[0] = 0x10;
                                cmd_osd[1] = 0x00;
                                cmd_osd[2] = (byte)(states + 5);

                                // The stepped brightness is written to Brightness_Slider; no
                                // SetOSD call is made in this branch.
                                Brightness_Slider.Value = (states + 5);
                                Novatek_run_flag = 0;
                            }
                            break;

                        case (int)HwdnHotKey.BrightnessMinus:
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentBrightness();
                                Novatek_run_flag = 0;
                                // Floor of 1. Because states - 5 is computed in int, a reading of
                                // 4 gives -1, which is at most 1, so states becomes 6 and the
                                // slider gets 1. A reading of 20 gives 15.
                                if ((states - 5) <= 1)
                                {
                                    states = 6;

                                }

                                cmd_osd[0] = 0x10;
                                cmd_osd[1] = 0x00;
                                cmd_osd[2] = (byte)(states - 5);

                                Brightness_Slider.Value = (states - 5);

                            }
                            break;

                        case (int)HwdnHotKey.ContrastPlus:
                            {
                                if (GetCurrentPictureMode() != 5)
                                {
                                    Novatek_run_flag = 1;
                                    states = GetCurrentContrast();

                                    Novatek_run_flag = 0;

                                    // Uses the same step of 5 and cap of 100 as brightness, but is
                                    // skipped in picture mode 5, writes to Contrast_Slider, and
                                    // sets byte 0 to 0x12.
                                    if ((states + 5) >= 100)
                                    {
                                        states = 95;
                                    }

                                    cmd_osd[0] = 0x12;
                                    cmd_osd[1] = 0x00;
                                    cmd_osd[2] = (byte)(states + 5);

                                    Contrast_Slider.Value = (states + 5);

                                }

                            }
                            break;

                        case (int)HwdnHotKey.ContrastMinus:
                            {
                                if (GetCurrentPictureMode() != 5)
                                {
                                    Novatek_run_flag = 1;
                                    states = GetCurrentContrast();
                                    Novatek_run_flag = 0;
                                    // Same floor of 1 as brightness minus: a reading of 3 becomes
                                    // 6 and then 1.
                                    if ((states - 5) <= 1)
                                    {
                                        states = 6;

                                    }

                                    cmd_osd[0] = 0x12;
                                    cmd_osd[1] = 0x00;
                                    cmd_osd[2] = (byte)(states - 5);

                                    Contrast_Slider.Value = (states - 5);

                                }

                            }
                            break;

                        case (int)HwdnHotKey.LowBlueLightPlus:
                            {
                                if (GetCurrentPictureMode() != 5)
                                {
                                    Novatek_run_flag = 1;
                                    states = GetCurrentLowBlueLight();
                                    Novatek_run_flag = 0;
                                    // Low blue light steps by 1 within 0 to 10, and the result is
                                    // written to LowBlueLight_Slider.
                                    if (states < 10)
                                    {
                                        cmd_osd[1] = 0x0B;
                                        cmd_osd[2] = (byte)(states + 1);
                                        LowBlueLight_Slider.Value = (states + 1);

                                    }

                                }

                            }
                            break;
                        case (int)HwdnHotKey.LowBlueLightMinus:
                            {
                                if (GetCurrentPictureMode() != 5)
                                {
                                    Novatek_run_flag = 1;
                                    states = GetCurrentLowBlueLight();
                                    Novatek_run_flag = 0;
                                    // A reading of 0 makes minus do nothing; otherwise
                                    // LowBlueLight_Slider is set one lower.
                                    if (states > 0)
                                    {
                                        cmd_osd[1] = 0x0B;
                                        cmd_osd[2] = (byte)(states + 1);
                                        LowBlueLight_Slider.Value = (states - 1);

                                    }

                                }

                            }
                            break;

                        case (int)HwdnHotKey.Overdriver:

                            if (GetCurrentPictureMode() != 5)
                            {

                                Novatek_run_flag = 1;
                                states = GetCurrentOverDriver();
                                Novatek_run_flag = 0;
                                cmd_osd[1] = 0x09;
                                // Overdrive cycles 0 to 1 to 2 and back to 0. A reading outside 0
                                // to 2 leaves byte 2 at its initial zero, so it selects 0.
                                switch (states)
                                {
                                    case 0x00:
                                        {
                                            cmd_osd[2] = 0x01;
                                        }
                                        break;
                                    case 0x01:
                                        {
                                            cmd_osd[2] = 0x02;
                                        }
                                        break;
                                    case 0x02:
                                        {
                                            cmd_osd[2] = 0x00;
                                        }
                                        break;

                                }
                                // The change is applied through the combo box: its index is set,
                                // then its selection handler is called directly with null
                                // arguments.
                                Overdriver.SelectedIndex = cmd_osd[2];
                                Overdriver_SelectionChanged(null, null);
                            }
                            break;
                        case (int)HwdnHotKey.Input:
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentInput();
                                Novatek_run_flag = 0;

                                cmd_osd[1] = 0x2D;
                                // Input cycles 0, 1, 2 and back to 0 on item 0x2D. An unknown
                                // reading sends 0, because byte 2 is never written in that case.
                                switch (states)
                                {
                                    case 0x00:
                                        {
                                            cmd_osd[2] = 0x01;
                                        }
                                        break;
                                    case 0x01:
                                        {
                                            cmd_osd[2] = 0x02;
                                        }
                                        break;
                                    case 0x02:
                                        {
                                            cmd_osd[2] = 0x00;
                                        }
                                        break;

                                }
                                SetOSD(3, cmd_osd);

                                Novatek_run_flag = 1;
                                states = GetCurrentInput();
                                Novatek_run_flag = 0;

                            }
                            break;

                        case (int)HwdnHotKey.VolumePlus:
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentVolume();

                                // Volume up is capped so the sent value is at most 254: a reading
                                // of 253 or more is set to 253, then 1 is added. Byte 0 is 0x62
                                // for all three volume commands.
                                if (states >= 253)
                                {
                                    states = 253;
                                }

                                cmd_osd[0] = 0x62;
                                cmd_osd[1] = 0x00;
                                cmd_osd[2] = (byte)(states + 1);

                                SetOSD(3, cmd_osd);

                            }
                            break;

                        case (int)HwdnHotKey.VolumeMinus:

                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentVolume();

                                // Volume down stops at 1: a reading of 2 or less is set to 2
                                // before 1 is subtracted. Only the mute key sends 0.
                                if (states <= 2)
                                {
                                    states = 2;
                                }

                                cmd_osd[0] = 0x62;
                                cmd_osd[1] = 0x00;
                                cmd_osd[2] = (byte)(states - 1);
                                SetOSD(3, cmd_osd);

                            }
                            break;

                        case (int)HwdnHotKey.VolumeMute:
                            {
                                Novatek_run_flag = 1;
                                cmd_osd[0] = 0x62;
                                cmd_osd[1] = 0x00;
                                cmd_osd[2] = 0x00;
                                SetOSD(3, cmd_osd);
                            }
                            break;

                        // The default label sits in the middle of the case list. C# matches cases
                        // by value, so the cases after it are still reached.
                        default:
                            break;


                        case (int)HwdnHotKey.RefreshRate:

                            {
                                Novatek_run_flag = 1;
                                // Reuses the refresh-rate click handler with null arguments while
                                // Novatek_run_flag is 1.
                                Refresh_On_Click(null, null);
                            }
                            break;
                        case (int)HwdnHotKey.SharpnessPlus:
                            if (GetCurrentPictureMode() != 5)
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentSharpness();
                                Novatek_run_flag = 0;
                                // Sharpness steps by 1 within 0 to 10, is written to
                                // Sharpness_Slider, and has byte 0 set to 0x87.
                                if (states < 10)
                                {
                                    cmd_osd[0] = 0x87;
                                    cmd_osd[1] = 0x00;
                                    cmd_osd[2] = (byte)(states + 1);
                                    Sharpness_Slider.Value = (states + 1);

                                }


                            }
                            break;
                        case (int)HwdnHotKey.SharpnessMinus:
                            if (GetCurrentPictureMode() != 5)
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentSharpness();
                                Novatek_run_flag = 0;
                                if (states > 0)
                                {
                                    cmd_osd[0] = 0x87;
                                    cmd_osd[1] = 0x00;
                                    cmd_osd[2] = (byte)(states - 1);
                                    Sharpness_Slider.Value = (states - 1);
                                }


                            }
                            break;
                        case (int)HwdnHotKey.ColorPlus:

                            if (GetCurrentPictureMode() != 5)
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentColorVibrance();
                                Novatek_run_flag = 0;
                                // Color vibrance steps by 1 within 0 to 20, and the result is
                                // written to Color_Slider.
                                if (states < 20)
                                {
                                    cmd_osd[1] = 0x08;
                                    cmd_osd[2] = (byte)(states + 1);
                                    Color_Slider.Value = (states + 1);

                                }

                            }
                            break;
                        case (int)HwdnHotKey.ColorMinus:
                            if (GetCurrentPictureMode() != 5)
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentColorVibrance();
                                Novatek_run_flag = 0;
                                if (states > 0)
                                {
                                    cmd_osd[1] = 0x08;
                                    cmd_osd[2] = (byte)(states - 1);
                                    Color_Slider.Value = (states - 1);

                                }

                            }
                            break;
                        case (int)HwdnHotKey.SuperSolutionPlus:
                            if (GetCurrentPictureMode() != 5)
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentSuperResolution();
                                Novatek_run_flag = 0;
                                // Super resolution steps by 1 within 0 to 4, and the result is
                                // written to SuperResolution_Slider.
                                if (states < 4)
                                {
                                    cmd_osd[1] = 0x0D;
                                    cmd_osd[2] = (byte)(states + 1);
                                    SuperResolution_Slider.Value = (states + 1);

                                }

                            }
                            break;
                        case (int)HwdnHotKey.SuperSolutionMinus:
                            if (GetCurrentPictureMode() != 5)
                            {
                                Novatek_run_flag = 1;
                                states = GetCurrentSuperResolution();
                                Novatek_run_flag = 0;
                                if (states > 0)
                                {
                                    cmd_osd[1] = 0x0D;
                                    cmd_osd[2] = (byte)(states - 1);
                                    SuperResolution_Slider.Value = (states - 1);

                                }

                            }
                            break;
                        case (int)HwdnHotKey.AdaptiveSync:

                            // Toggles the setting read by GetCurrentDyacOn (item 0x0A). The waits
                            // and polls here run inside the message hook, so the window handles no
                            // other messages until they end. The longest path, through the
                            // FreeSync wait and the on checks, can take about 13 seconds.
                            int count = 0;
                            Novatek_run_flag = 1;
                            cmd_osd[0] = CCCMD_NoKey;
                            cmd_osd[1] = 0x0A;
                            states = GetCurrentDyacOn();

                            if (states == 0)
                            {
                                // Before turning on, FreeSync is turned off if its on button is
                                // highlighted. Item 0x0C value 0 is sent, then after 600 ms
                                // GetCurrentFreeSync is polled once a second, at most 10 times,
                                // until it reads 0. The setting is saved as "0" either way.
                                if (FreeSync_on.Background == Col_Sel.Foreground)
                                {
                                    FreeSync_off.Background = Col_Sel.Foreground;
                                    FreeSync_on.Background = Col_Sel.Background;
                                    freesync_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                                    cmd_osd[1] = 0x0C;
                                    cmd_osd[2] = 0x00;
                                    SetOSD(3, cmd_osd);

                                    Thread.Sleep(600);

                                    states = GetCurrentFreeSync();
                                    count = 0;



                                    while ((states != 0) && (count < 10))
                                    {
                                        Thread.Sleep(1000);
                                        states = GetCurrentFreeSync();
                                        count++;
                                    }

                                    CurrentPage.FreeSync = cmd_osd[2].ToString();
                                    RealTimeSave("FreeSync");

                                }

                                // HDR_Flag is refreshed here. The on look is shown at once and
                                // Brightness_Slider is disabled, then 1 is sent and saved before
                                // the device is checked.
                                HDR_Flag = GetCurrentHDR();

                                DyAC_OnOff_on.Background = Col_Sel.Foreground;
                                DyAC_OnOff_on.Opacity = 1;
                                DyAC_OnOff_off.Background = Col_Sel.Background;
                                DyAC_OnOff_off.Opacity = 0.4;
                                aim_cover.Visibility = Visibility.Visible;
                                aim_cover2.Visibility = Visibility.Visible;
                                Brightness_Slider.IsEnabled = false;
                                aim_label.Foreground = Col_Sel.Foreground;
                                cmd_osd[2] = 0x01;
                                cmd_osd[1] = 0x0A;
                                SetOSD(3, cmd_osd);
                                CurrentPage.Dyac = cmd_osd[2].ToString();
                                RealTimeSave("Dyac");
                                Thread.Sleep(300);
                                states = GetCurrentDyacOn();

                                count = 0;


                                // Waits for a reading of 1: one read after 300 ms, then up to 3
                                // more reads 600 ms apart. Two further reads follow, the second
                                // only after a 0 and another 300 ms.
                                while ((states != 1) && (count < 3))
                                {
                                    Thread.Sleep(600);
                                    states = GetCurrentDyacOn();
                                    count++;
                                }

                                states = GetCurrentDyacOn();

                                if (states == 0)
                                {
                                    Thread.Sleep(300);
                                    states = GetCurrentDyacOn();
                                }

                                // If the final reading is 0 or above 10, the UI and the saved
                                // setting go back to off. No command is sent on this path; only
                                // the UI and the saved value change.
                                if ((states == 0) || (states > 10))
                                {
                                    DyAC_OnOff_off.Background = Col_Sel.Foreground;
                                    DyAC_OnOff_off.Opacity = 1;
                                    DyAC_OnOff_on.Background = Col_Sel.Background;
                                    aim_cover.Visibility = Visibility.Hidden;
                                    aim_cover2.Visibility = Visibility.Hidden;
                                    Brightness_Slider.IsEnabled = true;
                                    aim_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                                    cmd_osd[2] = 0x00;
                                    cmd_osd[1] = 0x0A;
                                    CurrentPage.Dyac = cmd_osd[2].ToString();
                                    RealTimeSave("Dyac");
                                }
                            }

                            else
                            {
                                // Turning off: the off look is shown, Brightness_Slider is enabled
                                // again, and 0 is sent on item 0x0A and saved before polling.
                                DyAC_OnOff_off.Background = Col_Sel.Foreground;
                                DyAC_OnOff_off.Opacity = 1;
                                DyAC_OnOff_on.Background = Col_Sel.Background;
                                aim_cover.Visibility = Visibility.Hidden;
                                aim_cover2.Visibility = Visibility.Hidden;
                                Brightness_Slider.IsEnabled = true;
                                aim_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                                cmd_osd[2] = 0x00;
                                SetOSD(3, cmd_osd);
                                CurrentPage.Dyac = cmd_osd[2].ToString();
                                RealTimeSave("Dyac");
                                states = GetCurrentDyacOn();
                                count = 0;
                                // This poll waits for a reading of 0 after off was sent. With a
                                // 100 ms interval it gives up after about 1 s.
                                while ((states != 0) && (count < 10))
                                {
                                    Thread.Sleep(100);
                                    states = GetCurrentDyacOn();
                                    count++;
                                }
                            }
                            Novatek_run_flag = 0;

                            break;
                        case (int)HwdnHotKey.BC:
                            // Acts only when the current mode reads as B or C, and switches to
                            // the other port (see the BC enum).
                            if (GetCurrentBC() == (int)BC.B)
                            {
                                SetB();

                            }
                            else if (GetCurrentBC() == (int)BC.C)
                            {
                                SetC();

                            }
                            break;
                        case (int)HwdnHotKey.ANC:
                            Novatek_run_flag = 1;
                            // Reuses the ANC click handler with null arguments, with
                            // Novatek_run_flag raised only for that call.
                            ANC_Click(null, null);
                            Novatek_run_flag = 0;
                            break;

                    }

                    break;
                default:
                    break;

            }

            // Cleared after every dispatch that got past the guards. This also covers branches
            // that left the flag at 1.
            Novatek_run_flag = 0;

            lock_flag = 0;
            return IntPtr.Zero;

        }


        /// <summary>
        /// Creates the tray icon once; later calls return after the null check. The icon image
        /// comes from the APP-ICON.ico resource, while the tooltip and the Open and Exit menu
        /// entries come from Lang_Obj, with Open listed first.
        /// </summary>
        private void AddTrayIcon()
		{
            NotifyIcon icon = new NotifyIcon();
            // The resource stream is opened before the null check, so it is fetched on every call,
            // including calls that then return.
            Stream iconStream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Images/APP-ICON.ico")).Stream;
            if (trayIcon != null)
				return;

			trayIcon = new NotifyIcon
			{
				Icon = new System.Drawing.Icon(iconStream),
               
				Text = Lang_Obj.Get_Lang_Resource("OSD_Sidekick")
			};
			// The icon appears in the notification area as soon as Visible is set, before its menu
			// is attached.
			trayIcon.Visible = true;
			System.Windows.Forms.ContextMenu menu = new System.Windows.Forms.ContextMenu();
            System.Windows.Forms.MenuItem Exit = new System.Windows.Forms.MenuItem();
            Exit.Text = Lang_Obj.Get_Lang_Resource("Exit");
            Exit.Click += new EventHandler(Menu_Exit);
            System.Windows.Forms.MenuItem Open = new System.Windows.Forms.MenuItem();
            Open.Text = Lang_Obj.Get_Lang_Resource("Open_OSDSidekick");
            Open.Click += new EventHandler(Menu_Open);
            menu.MenuItems.Add(Open);
            menu.MenuItems.Add(Exit);
            trayIcon.ContextMenu = menu;
			// Left clicks are handled here; right clicks show the attached ContextMenu through
			// NotifyIcon itself.
			trayIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(trayIcon_MouseClick);


        }

		private void trayIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
                // Looks up the non-public ShowContextMenu method of NotifyIcon by reflection and
                // invokes it on trayIcon. A left click therefore opens the same Open/Exit menu as
                // a right click.
                MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
                mi.Invoke(trayIcon, null);



            }

		}
        private void Menu_Exit(object sender, System.EventArgs e)
        {
            // For the AOC2870 and CMO1720 models no library shutdown is done. For any other model,
            // dllexp_ExitLib runs when cmedia_support is 1.
            switch (Monitor_Model)
            {

                case "AOC2870":
                case "CMO1720":

                    break;
                default:
                    if (cmedia_support == 1)
                    {
                        dllexp_ExitLib();
                    }
                    break;

            }

            // Gen_Close runs only when VIA_RealTek is 2, independent of the model check above.
            if (VIA_RealTek == 2)
            {
                Gen_Close();
            }
            // The window is closed first, then Environment.Exit ends the process with code 0, so
            // nothing after this line runs.
            this.Close();
            System.Environment.Exit(0);
        }

        private void Menu_Open(object sender, System.EventArgs e)
        {
            // For the AOC2870 and CMO1720 models this does nothing, so the window stays hidden.
            switch (Monitor_Model)
            {

                case "AOC2870":
                case "CMO1720":

                    break;
                default:
                    byte[] cmd_osd = new byte[4];
                    // lock_flag is held only around the HDR read.
                    lock_flag = 1;
                    cmd_osd[0] = CCCMD_NoKey;
                    HDR_Flag = GetCurrentHDR();
                    lock_flag = 0;
                    // An HDR reading of 1 forces the PIP/PBP section into its off state: the
                    // setting is stored as "0", its controls are disabled, and the HDR_Disable1
                    // and TransBorder overlays are shown. Any other reading hides HDR_Disable1 and
                    // leaves TransBorder as it was.
                    switch (HDR_Flag)
                    {
                        case 1:
                            PIP_PBP_ON_off.Background = Col_Sel.Foreground;
                            PIP_PBP_ON_off.Opacity = 1;
                            PIP_PBP_ON_on.Background = Col_Sel.Background;
                            PIP_PBP_ON_on.Opacity = 0.4;
                            pip_label.Foreground = Brushes.White;
                            PIP_PBP_on_off_flag = 0;
                            CurrentPage.PIP_PBP_On = "0";
                            PBP_OnOff.IsEnabled = false;
                            PBPSource.IsEnabled = false;
                            PBP_OnOff.Background = Col_Sel.Background;
                            PIP_OnOff.IsEnabled = false;
                            DisplaySW.IsEnabled = false;
                            AudioSW.IsEnabled = false;
                            PIP_Size.IsEnabled = false;
                            PIP_Location.IsEnabled = false;
                            PIP_OnOff.Background = Col_Sel.Background;
                            HDR_Disable1.Visibility = Visibility.Visible;
                            TransBorder.Visibility = Visibility.Visible;
                            break;
                        default:
                            HDR_Disable1.Visibility = Visibility.Hidden;
                            break;
                    }

                    // The GBT2702 and GBT2703 models always get both overlays, whatever the HDR
                    // reading.
                    if ((Monitor_Model == "GBT2702") || (Monitor_Model == "GBT2703"))
                    {
                        HDR_Disable1.Visibility = Visibility.Visible;
                        TransBorder.Visibility = Visibility.Visible;
                    }

                    // Show is called last, after the controls reflect the HDR state.
                    this.Show();
                    break;
            }
        }

        /// <summary>
        /// Hides the window without closing it; the tray menu's Open entry can show it again.
        /// </summary>
        private void Menu_Close(object sender, System.EventArgs e)
		{
            this.Hide();
		}

        /// <summary>
        /// Accent buttons 0 to 3 each load a highlight brush from resources into Col_Sel.Foreground
        /// and pass the same four image paths to Change_Skin_color. Button 0 uses brush 0, button 1
        /// uses brush 2, button 2 uses brush 3, and button 3 uses brush 1.
        /// </summary>
        private void Button_Click_0(object sender, RoutedEventArgs e)
        {
            // The hotkey branches compare control brushes to Col_Sel.Foreground by reference, so
            // after this assignment only controls painted with the new brush object match it.
            Col_Sel.Foreground = (Brush)FindResource("ComboBoxItemHighlightBrush0");
            normal_btn_B = Change_Skin_color("pack://application:,,,/Images/link_app_default.png");
            normal_btn_F = Change_Skin_color("pack://application:,,,/Images/link_app_hover.png");
            normal_btn_B2 = Change_Skin_color("pack://application:,,,/Images/DefaultImg.png");
            normal_btn_F2 = Change_Skin_color("pack://application:,,,/Images/DefaultImg.png");

        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Col_Sel.Foreground = (Brush)FindResource("ComboBoxItemHighlightBrush2");
            normal_btn_B = Change_Skin_color("pack://application:,,,/Images/link_app_default.png");
            normal_btn_F = Change_Skin_color("pack://application:,,,/Images/link_app_hover.png");
            normal_btn_B2 = Change_Skin_color("pack://application:,,,/Images/DefaultImg.png");
            normal_btn_F2 = Change_Skin_color("pack://application:,,,/Images/DefaultImg.png");

        }
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Col_Sel.Foreground = (Brush)FindResource("ComboBoxItemHighlightBrush3");
            normal_btn_B = Change_Skin_color("pack://application:,,,/Images/link_app_default.png");
            normal_btn_F = Change_Skin_color("pack://application:,,,/Images/link_app_hover.png");
            normal_btn_B2 = Change_Skin_color("pack://application:,,,/Images/DefaultImg.png");
            normal_btn_F2 = Change_Skin_color("pack://application:,,,/Images/DefaultImg.png");


        }
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            Col_Sel.Foreground = (Brush)FindResource("ComboBoxItemHighlightBrush1");
            normal_btn_B = Change_Skin_color("pack://application:,,,/Images/link_app_default.png");
            normal_btn_F = Change_Skin_color("pack://application:,,,/Images/link_app_hover.png");
            normal_btn_B2 = Change_Skin_color("pack://application:,,,/Images/DefaultImg.png");
            normal_btn_F2 = Change_Skin_color("pack://application:,,,/Images/DefaultImg.png");

        }
        /// <summary>
        /// Sets Col_Sel.Background to the D_BG resource. Hotkey branches that test a control
        /// against Col_Sel.Background compare it with whichever brush object is set here.
        /// </summary>
        private void Button_Click_5(object sender, RoutedEventArgs e)
        {
            Col_Sel.Background = (Brush)FindResource("D_BG");
        }
        /// <summary>
        /// Same as the previous handler, but uses the H_BG resource.
        /// </summary>
        private void Button_Click_6(object sender, RoutedEventArgs e)
        {
            Col_Sel.Background = (Brush)FindResource("H_BG");
        }
        /// <summary>
        /// Hides the window rather than closing it, after a 300 ms pause. Any exception from these
        /// two steps is discarded.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Thread.Sleep(300);
                this.Hide();
            }
            catch
            {
            }
        }
    }
}
