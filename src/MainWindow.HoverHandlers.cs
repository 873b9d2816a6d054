/*
 * Handles pointer feedback, the preset panel's slide-in, display-mode switching, hotkey creation
 * and crosshair selection for the main window. Most handlers either swap an image Source among
 * cached default, hover and click bitmaps, or switch a label between the accent brush
 * Col_Sel.Foreground and grey. In that second case, group opacity also moves between 1 and 0.4.
 * FillMonitorFreq builds FreqUI and the two mode lists from the current monitor, and a later
 * change in either list runs ChangeMonitorFreq, which finds the chosen pair in FreqUI and applies
 * it. ADD_Button_Click moves a function from the left hotkey list into a new, selected row of
 * HotKeyList, and the crosshair clicks send a three-byte command through SetOSD.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime;
using System.IO.Ports;
using Seltevia.OSD.Helper;
using Seltevia.OSD.DeviceLib;
using picker;
using Brushes = System.Windows.Media.Brushes;

namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Runs on timer_canvasB every 30 ms after back2picture is clicked, sliding the preset
        /// panel toward a Canvas.Top of 0 and revealing its rows as the top passes each threshold.
        /// </summary>
        private void timerB_Tick(object sender, EventArgs e)
        {
            double Canvas_Top = Canvas.GetLeft(canvas);
            // Each tick moves the preset panel down by 10. The loop ends once the top reaches 0
            // or passes it (a click while the panel rests at 0, or a handler attached twice), and
            // the panel is then put back at exactly 0.
            Canvas.SetTop(canvas, Canvas.GetTop(canvas) + 10.0);

            // Reads the top after the move, so the thresholds below are tested against the new
            // position.
            Canvas_Top = Canvas.GetTop(canvas);
            if (Canvas_Top >= 0.0)
            {
                Canvas.SetTop(canvas, 0.0);
                // Removes one subscription of the handler that back2picture_MouseLeftButtonDown
                // attaches each time it starts the slide.
                timer_canvasB.Tick -= new EventHandler(timerB_Tick);
                timer_canvasB.Stop();
                // Re-enables the seven preset buttons that were disabled while they slid in;
                // blank_btn is not changed here.
                Standard_btn.IsEnabled = true;
                FPS_btn.IsEnabled = true;
                RTS_btn.IsEnabled = true;
                Movie_btn.IsEnabled = true;
                Reader_btn.IsEnabled = true;
                Srgb_btn.IsEnabled = true;
                Toteam_btn.IsEnabled = true;
            }
            else
            {

                // Rows appear at 47-unit steps. At a top of -200, only the tests against -235,
                // -282, -329 and -376 pass, so the Reader, Srgb, Toteam and blank rows show, while
                // Movie waits until the top passes -188. Revealed buttons stay disabled until the
                // panel stops at 0.
                if (Canvas_Top > -47.0)
                {
                    Standard_btn.Visibility = Visibility.Visible;
                    standard_black.Visibility = Visibility.Visible;
                    Standard_img.Visibility = Visibility.Visible;
                    Standard_btn.IsEnabled = false;
                }
                if (Canvas_Top > -94.0)
                {
                    FPS_btn.Visibility = Visibility.Visible;
                    fps_black.Visibility = Visibility.Visible;
                    FPS_img.Visibility = Visibility.Visible;
                    FPS_btn.IsEnabled = false;
                }
                if (Canvas_Top > -141.0)
                {
                    RTS_btn.Visibility = Visibility.Visible;
                    rts_black.Visibility = Visibility.Visible;
                    RTS_img.Visibility = Visibility.Visible;
                    RTS_btn.IsEnabled = false;
                }
                if (Canvas_Top > -188.0)
                {
                    Movie_btn.Visibility = Visibility.Visible;
                    movie_black.Visibility = Visibility.Visible;
                    Movie_img.Visibility = Visibility.Visible;
                    Movie_btn.IsEnabled = false;
                }
                if (Canvas_Top > -235.0)
                {
                    Reader_btn.Visibility = Visibility.Visible;
                    reader_black.Visibility = Visibility.Visible;
                    Reader_img.Visibility = Visibility.Visible;
                    Reader_btn.IsEnabled = false;
                }
                if (Canvas_Top > -282.0)
                {
                    Srgb_btn.Visibility = Visibility.Visible;
                    srgb_black.Visibility = Visibility.Visible;
                    Srgb_img.Visibility = Visibility.Visible;
                    Srgb_btn.IsEnabled = false;
                }
                if (Canvas_Top > -329.0)
                {
                    Toteam_btn.Visibility = Visibility.Visible;
                    toteam_black.Visibility = Visibility.Visible;
                    Toteam_img.Visibility = Visibility.Visible;
                    Toteam_btn.IsEnabled = false;
                }
                if (Canvas_Top > -376.0)
                {
                    blank_btn.Visibility = Visibility.Visible;
                    blank_black.Visibility = Visibility.Visible;
                    Toteam_btn.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Hover shows the hover bitmap with a hand cursor; leaving restores the default bitmap and
        /// the arrow.
        /// </summary>
        private void back2picture_MouseEnter(object sender, MouseEventArgs e)
        { back2picture.Source = back_hover_bk_img;
            this.Cursor = Cursors.Hand;
        }
        private void back2picture_MouseLeave(object sender, MouseEventArgs e)
        { back2picture.Source = back_default_bk_img;
            this.Cursor = Cursors.Arrow;

        }
        /// <summary>
        /// Shows the click bitmap and starts the slide.
        /// </summary>
        private void back2picture_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            back2picture.Source = back_click_bk_img;
            this.Cursor = Cursors.Arrow;
            timer_canvasB.Tick += new EventHandler(timerB_Tick);
            // At 10 units per 30 ms tick, a panel starting at -376 reaches -6 after 37 ticks and
            // is clamped to 0 on the 38th, about 1.14 s.
            timer_canvasB.Interval = new TimeSpan(0, 0, 0, 0, 30);
            timer_canvasB.Start();

        }

        /// <summary>
        /// Each of the six preset reset images follows one pattern with the shared reset2 bitmaps:
        /// hover bitmap and hand cursor on enter, default and arrow on leave, click bitmap on
        /// press.
        /// </summary>
        private void standard_reset_MouseEnter(object sender, MouseEventArgs e)
        {
            standard_reset.Source = reset2_hover_bk_img;
            this.Cursor = Cursors.Hand;
        }
        private void standard_reset_MouseLeave(object sender, MouseEventArgs e)
        {
            standard_reset.Source = reset2_default_bk_img;
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// The press handlers here only change the image.
        /// </summary>
        private void standard_reset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            standard_reset.Source = reset2_click_bk_img;
            this.Cursor = Cursors.Arrow;
        }

        private void fps_reset_MouseEnter(object sender, MouseEventArgs e)
        {
            fps_reset.Source = reset2_hover_bk_img;
            this.Cursor = Cursors.Hand;
        }
        private void fps_reset_MouseLeave(object sender, MouseEventArgs e)
        {
            fps_reset.Source = reset2_default_bk_img;
            this.Cursor = Cursors.Arrow;
        }
        private void fps_reset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            fps_reset.Source = reset2_click_bk_img;
            this.Cursor = Cursors.Arrow;
        }

        private void rts_reset_MouseEnter(object sender, MouseEventArgs e)
        {
            rts_reset.Source = reset2_hover_bk_img;
            this.Cursor = Cursors.Hand;
        }
        private void rts_reset_MouseLeave(object sender, MouseEventArgs e)
        {
            rts_reset.Source = reset2_default_bk_img;
            this.Cursor = Cursors.Arrow;
        }
        private void rts_reset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            rts_reset.Source = reset2_click_bk_img;
            this.Cursor = Cursors.Arrow;
        }

        private void movie_reset_MouseEnter(object sender, MouseEventArgs e)
        {
            movie_reset.Source = reset2_hover_bk_img;
            this.Cursor = Cursors.Hand;
        }
        private void movie_reset_MouseLeave(object sender, MouseEventArgs e)
        {
            movie_reset.Source = reset2_default_bk_img;
            this.Cursor = Cursors.Arrow;
        }
        private void movie_reset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            movie_reset.Source = reset2_click_bk_img;
            this.Cursor = Cursors.Arrow;
        }

        private void reader_reset_MouseEnter(object sender, MouseEventArgs e)
        {
            reader_reset.Source = reset2_hover_bk_img;
            this.Cursor = Cursors.Hand;
        }
        private void reader_reset_MouseLeave(object sender, MouseEventArgs e)
        {
            reader_reset.Source = reset2_default_bk_img;
            this.Cursor = Cursors.Arrow;
        }
        private void reader_reset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            reader_reset.Source = reset2_click_bk_img;
            this.Cursor = Cursors.Arrow;
        }

        private void srgb_reset_MouseEnter(object sender, MouseEventArgs e)
        {
            srgb_reset.Source = reset2_hover_bk_img;
            this.Cursor = Cursors.Hand;
        }
        private void srgb_reset_MouseLeave(object sender, MouseEventArgs e)
        {
            srgb_reset.Source = reset2_default_bk_img;
            this.Cursor = Cursors.Arrow;
        }
        private void srgb_reset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            srgb_reset.Source = reset2_click_bk_img;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Holds one entry per distinct refresh rate, each listing every enumerated mode at that
        /// rate with its enumeration index. FillMonitorFreq fills it and ChangeMonitorFreq reads
        /// it.
        /// </summary>
        public List<Freq_Resoultion_UI> FreqUI = new List<Freq_Resoultion_UI>();

        /// <summary>
        /// Fills FreqUI, Freq_Selection and Resolution with the display modes of the current
        /// monitor's display device, in the text form ChangeMonitorFreq compares.
        /// </summary>
        public void FillMonitorFreq()
        {
            // EnumDisplaySettings requires dmSize to hold the structure's size before the call.
            DEVMODE devMode = new DEVMODE();
            devMode.dmSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(typeof(DEVMODE));
            // The monitor at Current_Monitor_Index supplies the device name whose modes are
            // listed.
            string name = MonitorDev[Current_Monitor_Index].SELTEVIAMonitorFreq.ddDeviceName;
            // Mode indices run from 0 until EnumDisplaySettings returns 0, which ends the list.
            // New entries are appended to whatever FreqUI and the two lists already hold.
            for (int iMode = 0; NativeMethods.EnumDisplaySettings(name, iMode, ref devMode) != 0; iMode++)
            {
                int fqr = devMode.dmDisplayFrequency;
                // The first mode seen at a rate creates its group and adds the rate to
                // Freq_Selection, so that list holds each rate once, in enumeration order.
                Freq_Resoultion_UI RU = FreqUI.Find(f => f.freq == fqr);
                if (RU == null)
                {
                    RU = new Freq_Resoultion_UI();
                    RU.freq = fqr;
                    FreqUI.Add(RU);
                    Freq_Selection.Items.Add(fqr.ToString());
                }
                // Every mode is stored, including ones whose text repeats. iMode is kept so
                // ChangeMonitorFreq can enumerate the same mode again.
                Resulution_Freq RF = new Resulution_Freq();
                RF.width = devMode.dmPelsWidth;
                RF.height = devMode.dmPelsHeight;
                RF.bit = devMode.dmBitsPerPel;
                RF.iMode = iMode;
                RU.Res_Freq.Add(RF);
                // The text leaves out the frequency, so Resolution shows each size and depth once
                // across all rates. For example, 1920x1080 at 32 bits found at both 60 and 144
                // adds one list item but a Resulution_Freq to both FreqUI groups. The trailing
                // space is part of the text ChangeMonitorFreq compares.
                String text = String.Format("{0:d} x {1:d}, {2:d} bits ", RF.width, RF.height, RF.bit);
                if (!Resolution.Items.Contains(text))
                {
                    Resolution.Items.Add(text);
                }
            }
            // The handlers are detached while the current mode is preselected, so filling the
            // lists does not trigger a display change.
            Freq_Selection.SelectionChanged -= Freq_Selection_SelectionChanged;
            Resolution.SelectionChanged -= Resolution_SelectionChanged;
            // Index -1 is ENUM_CURRENT_SETTINGS, which returns the mode in use; if the call
            // returns 0, both selections are left as they were.
            if (NativeMethods.EnumDisplaySettings(name, -1, ref devMode) != 0)
            {
                Freq_Selection.SelectedItem = devMode.dmDisplayFrequency.ToString();
                Resolution.SelectedItem = String.Format("{0:d} x {1:d}, {2:d} bits ", devMode.dmPelsWidth, devMode.dmPelsHeight, devMode.dmBitsPerPel);
            }
            Freq_Selection.SelectionChanged += Freq_Selection_SelectionChanged;
            Resolution.SelectionChanged += Resolution_SelectionChanged;
        }

        public void ChangeMonitorFreq()
        {
            All_Monitor Dev = new All_Monitor();

            // Dev supplies the device name used to re-enumerate and apply the mode.
            Dev = MonitorDev[Current_Monitor_Index];

            // Only the group whose rate equals the selected one is searched for the selected text.
            // If that rate has no such mode, nothing is applied; an example is a size listed only
            // at 60 while 144 is selected.
            for (int i = 0; i < FreqUI.Count; i++)
            {
                Freq_Resoultion_UI RU = new Freq_Resoultion_UI();
                RU = FreqUI[i];

                List<Resulution_Freq> RF = new List<Resulution_Freq>();
                RF = FreqUI[i].Res_Freq;

                // Both lists need a selection when this runs, since SelectedValue is used
                // directly. The rate string is parsed back to the integer FillMonitorFreq stored.
                string fq = Freq_Selection.SelectedValue.ToString();
                int fqr = Convert.ToInt32(fq);

                if (RU.freq == fqr)
                {
                    for (int j = 0; j < RF.Count; j++)
                    {

                        String text = "";
                        // Uses the same format as FillMonitorFreq, so equal modes compare equal as
                        // strings.
                        text = String.Format("{0:d} x {1:d}, {2:d} bits ", RF[j].width, RF[j].height, RF[j].bit);

                        string text_compare = Resolution.SelectedValue.ToString();
                        // Each stored mode in the group with matching text is applied in turn, so
                        // when several share the text, the last one enumerated stays in effect.
                        if (text == text_compare)
                        {

                            DEVMODE devMode = new DEVMODE();
                            devMode.dmSize = (short)System.Runtime.InteropServices.Marshal.SizeOf(typeof(DEVMODE));

                            int EnumResult;

                            // iMode is the mode index used when the list was built.
                            // EnumDisplaySettings fills devMode with that mode and returns 0 if
                            // the index is not valid for this device.
                            int iMode = RF[j].iMode;
                            EnumResult = NativeMethods.EnumDisplaySettings(Dev.SELTEVIAMonitorFreq.ddDeviceName, iMode, ref devMode);

                            if (EnumResult != 0)
                            {
                                // The stored size, depth and rate are written over the
                                // re-enumerated values before the change is requested.
                                devMode.dmPelsHeight = RF[j].height;
                                devMode.dmBitsPerPel = RF[j].bit;
                                devMode.dmPelsWidth = RF[j].width;
                                devMode.dmDisplayFrequency = fqr;
                                // CDS_UPDATEREGISTRY changes the mode now and also records it in
                                // the registry for the device.
                                int ires = NativeMethods.ChangeDisplaySettingsEx(Dev.SELTEVIAMonitorFreq.ddDeviceName, ref devMode, new IntPtr(0), DisplaySettingsFlags.CDS_UPDATEREGISTRY, new IntPtr(0));
                            }
                        }
                    }
                }
            }
            return;
        }
        /// <summary>
        /// A change in either list re-applies the selected rate and resolution pair at once.
        /// </summary>
        private void Freq_Selection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChangeMonitorFreq();
        }
        private void Resolution_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChangeMonitorFreq();
        }

        /// <summary>
        /// Clears hot_key_cover_enable on every HotKeyList row. When enable is a row index, that
        /// row is skipped and keeps its flag. Each row is written back and the view refreshed so
        /// bound controls read the new flags.
        /// </summary>
        private void Disable_Right_ListView(int enable)
        {
            if (enable == -1)
            {
                for (int i = 0; i < HotKeyList.Items.Count; i++)
                {
                    HotKey_item item = new HotKey_item();
                    item = (HotKey_item)HotKeyList.Items[i];
                    item.hot_key_cover_enable = false;
                    HotKeyList.Items[i] = item;
                }
                HotKeyList.Items.Refresh();
                return;
            }

            for (int i = 0; i < HotKeyList.Items.Count; i++)
            {
                if (i != enable)
                {
                    HotKey_item item = new HotKey_item();

                    item = (HotKey_item)HotKeyList.Items[i];
                    item.hot_key_cover_enable = false;

                    HotKeyList.Items[i] = item;
                }
            }
            HotKeyList.Items.Refresh();
        }

        /// <summary>
        /// Turns the selected left-list function into a new hotkey row with Alt, Shift and Ctrl at
        /// "0" in grey and no key, then selects it for editing. left_hotk_add_down is set before
        /// the check, so it is set even when no left item is selected and nothing else happens.
        /// </summary>
        private void ADD_Button_Click(object sender, MouseButtonEventArgs e)
        {
            left_hotk_add_down = 1;
            if (left_HotKeyList_Select == -1) return;
            HotKey_Add.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/ADD_click.png", UriKind.RelativeOrAbsolute));


            Left_HotKey_item item = new Left_HotKey_item();
            item = (Left_HotKey_item)left_HotKeyListView.Items[left_HotKeyList_Select];

            // Any right-side selection is cleared before the new row becomes the selected one.
            ClearRightBoardSelect();

            create_hotkey = 1;

            HotKey_item hki = new HotKey_item();


            hki.left_Hot_key_tag = item.left_Hot_key_tag;
            hki.function_Title = item.left_function_Title;
            hki.function_Title2 = item.left_function_Title2;
            hki.function_Title_color = Col_Sel.Foreground;
            hki.alt_color = Col_Sel.Background;
            hki.alt_color_fore = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            hki.alt = "0";
            hki.shift_color = Col_Sel.Background;
            hki.shift_color_fore = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            hki.shift = "0";
            hki.control_color = Col_Sel.Background;
            hki.control_color_fore = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            hki.control = "0";
            hki.Hot_key = "";
            hki.Hot_key_color_fore = Col_Sel.Background;
            hki.Hot_key_color = Col_Sel.Background;

            // The tag is the row count before adding, which equals the new row's index: with 3
            // rows, the new one gets tag "3" at index 3.
            int total_number = HotKeyList.Items.Count;

            hki.Hot_key_tag = total_number.ToString();
            hki.fun_title_enable = true;
            hki.hot_key_del_enable = true;
            hki.hot_key_add_enable = false;
            hki.modify_ok = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/Cross_Edit.png", UriKind.RelativeOrAbsolute));
            hki.hot_enable = true;
            hki.alt_enable = true;
            hki.ctrl_enable = true;
            hki.shift_enable = true;

            HotKeyList.Items.Add(hki);


            // The new row is read back by index and given the selected look: a white border,
            // editable modifiers and a hidden cover.
            HotKeyList_Select = HotKeyList.Items.Count - 1;

            HotKey_item selected_item = new HotKey_item();
            selected_item = (HotKey_item)HotKeyList.Items[HotKeyList_Select];

            selected_item.border_color = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 255));
            selected_item.hot_key_del_enable = true;
            selected_item.hot_key_add_enable = false;
            selected_item.alt_enable = true;
            selected_item.ctrl_enable = true;
            selected_item.shift_enable = true;
            selected_item.hot_enable = true;
            selected_item.Hot_key_cover = Visibility.Hidden;
            HotKeyList.Items[HotKeyList_Select] = selected_item;
            HotKeyList.Items.Refresh();

            // Clears the cover flag on every row except the new one.
            Disable_Right_ListView(HotKeyList_Select);


            HotKeyList.ScrollIntoView(selected_item);

            // Marks the used function as no longer offered. The left list is then rebuilt from
            // Left_HotKey_item_org with only the entries whose left_fun_title_enable is still
            // true.
            item.left_border_color = null;
            item.left_fun_title_enable = false;

            left_HotKeyListView.Items[left_HotKeyList_Select] = item;
            left_HotKeyListView.Items.Clear();

            for (int i = 0; i < Left_HotKey_item_org.Count; i++)
            {
                Left_HotKey_item list = new Left_HotKey_item();

                list = Left_HotKey_item_org[i];

                if (list.left_fun_title_enable)
                    left_HotKeyListView.Items.Add(list);
            }
            left_HotKeyListView.Items.Refresh();

            // Resetting the left selection to -1 makes HotKey_Add_MouseLeftButtonUp show the plain
            // ADD image after this click.
            Disable_Left_ListView(-1);
            left_HotKeyList_Select = -1;
        }

        /// <summary>
        /// Shows the plain image when no left item is selected and the hover image otherwise.
        /// </summary>
        private void HotKey_Add_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (left_HotKeyList_Select == -1)
                HotKey_Add.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/ADD.png", UriKind.RelativeOrAbsolute));
            else
                HotKey_Add.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/ADD_hover.png", UriKind.RelativeOrAbsolute));

        }

        /// <summary>
        /// Puts all three crosshair images back to default, resets the on/off buttons and label
        /// colour, and clears the cro1 to cro4 borders, before a click marks a new choice.
        /// </summary>
        public void Clear_CrossImg()
        {
            Cross1_img.Source = cross1_default_bk_img;
            Cross2_img.Source = cross2_default_bk_img;
            Cross3_img.Source = cross3_default_bk_img;

            Crosshair_on.Background = Col_Sel.Foreground;
            Crosshair_off.Background = Col_Sel.Background;
            crosshair_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));

            cro1.BorderBrush = null;
            cro2.BorderBrush = null;
            cro3.BorderBrush = null;
            cro4.BorderBrush = null;

            // When Soc_num is nonzero and no larger than the number of monitors, the Cross1 to
            // Cross3 and cro1 to cro3 controls replace the images. A Soc_num of 0, or one above
            // MonitorDev.Count, shows the images instead.
            if (MonitorDev[Current_Monitor_Index].Soc_num != 0 && MonitorDev[Current_Monitor_Index].Soc_num <= MonitorDev.Count)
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
        }

        /// <summary>
        /// Entering skips the swap while the clicked bitmap is shown, and leaving only reverts the
        /// hover bitmap, so the chosen crosshair keeps its look. Both tests compare against the
        /// cached bitmap objects by reference.
        /// </summary>
        private void Cross1_img_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Cross1_img.Source == cross1_click_bk_img)
                return;
            Cross1_img.Source = cross1_hover_bk_img;
        }
        private void Cross1_img_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Cross1_img.Source == cross1_hover_bk_img)
            {
                Cross1_img.Source = cross1_default_bk_img;
            }
        }
        /// <summary>
        /// Sends three bytes through SetOSD: CCCMD_NoKey, 0x37, and a last byte that differs per
        /// crosshair (0x02, 0x03, 0x04 for the three images). cross_hair_select records the choice
        /// by name.
        /// </summary>
        private void Cross1_img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            byte[] data = new byte[3];
            Clear_CrossImg();
            Cross1_img.Source = cross1_click_bk_img;

            data[0] = CCCMD_NoKey;
            data[1] = 0x37;
            data[2] = 0x02;
            SetOSD(3, data);

            cross_hair_select = "Cross1";
        }

        /// <summary>
        /// Same pattern as the Cross1 image, with the Cross2 bitmaps.
        /// </summary>
        private void Cross2_img_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Cross2_img.Source == cross2_click_bk_img)
                return;
            Cross2_img.Source = cross2_hover_bk_img;
        }
        private void Cross2_img_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Cross2_img.Source == cross2_hover_bk_img)
            {
                Cross2_img.Source = cross2_default_bk_img;
            }
        }
        /// <summary>
        /// Same as Cross1 except the last byte is 0x03.
        /// </summary>
        private void Cross2_img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            byte[] data = new byte[3];
            Clear_CrossImg();
            Cross2_img.Source = cross2_click_bk_img;

            data[0] = CCCMD_NoKey;
            data[1] = 0x37;
            data[2] = 0x03;
            SetOSD(3, data);
            cross_hair_select = "Cross2";
        }

        /// <summary>
        /// Same pattern as the Cross1 image, with the Cross3 bitmaps.
        /// </summary>
        private void Cross3_img_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Cross3_img.Source == cross3_click_bk_img)
                return;

            Cross3_img.Source = cross3_hover_bk_img;
        }
        private void Cross3_img_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Cross3_img.Source == cross3_hover_bk_img)
            {
                Cross3_img.Source = cross3_default_bk_img;
            }
        }
        /// <summary>
        /// Same as Cross1 except the last byte is 0x04.
        /// </summary>
        private void Cross3_img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            byte[] data = new byte[3];
            Clear_CrossImg();
            Cross3_img.Source = cross3_click_bk_img;
            data[0] = CCCMD_NoKey;
            data[1] = 0x37;
            data[2] = 0x04;
            SetOSD(3, data);
            cross_hair_select = "Cross3";
        }

        private void Window_Activated_1(object sender, EventArgs e)
        {

        }

        private void Window_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// On enter, the label takes the accent, the group goes to full opacity and the cursor
        /// becomes a hand. On leave, the label turns grey (125,125,125), opacity drops to 0.4 and
        /// the arrow returns. The Freesync, crosshair, dashboard, refresh and timer groups below do
        /// the same.
        /// </summary>
        private void ain_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            aim_label.Foreground = Col_Sel.Foreground;
            aim_label.Opacity = 1;

            ain_grp.Opacity = 1;
            this.Cursor = Cursors.Hand;
        }
        private void ain_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            aim_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));

            ain_grp.Opacity = 0.4;
            this.Cursor = Cursors.Arrow;

        }

        private void Freesync_grp_MouseEnter(object sender, MouseEventArgs e)
        {

            freesync_label.Foreground = Col_Sel.Foreground;

            Freesync_grp.Opacity = 1;
            this.Cursor = Cursors.Hand;
        }
        private void Freesync_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            freesync_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            Freesync_grp.Opacity = 0.4;
            this.Cursor = Cursors.Arrow;
        }
        private void cross_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            crosshair_label.Foreground = Col_Sel.Foreground;
            this.Cursor = Cursors.Hand;

            cross_grp.Opacity = 1;
        }
        private void cross_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            crosshair_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            this.Cursor = Cursors.Arrow;
            cross_grp.Opacity = 0.4;
        }

        /// <summary>
        /// For the four listed model strings, both PIP/PBP on and off buttons are disabled on enter
        /// and on leave, and the group is not highlighted. Any other model gets the usual hover
        /// pattern.
        /// </summary>
        private void pip_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Monitor_Model == "GBT2708" || Monitor_Model == "GBT270A" ||
            Monitor_Model == "GBT2709" || Monitor_Model == "GBT270C")
            {
                PIP_PBP_ON_on.IsEnabled = false;
                PIP_PBP_ON_off.IsEnabled = false;
            }
            else
            {
                pip_label.Foreground = Col_Sel.Foreground;
                this.Cursor = Cursors.Hand;
                pip_grp.Opacity = 1;
            }
        }
        private void pip_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            if (Monitor_Model == "GBT2708" || Monitor_Model == "GBT270A" ||
           Monitor_Model == "GBT2709" || Monitor_Model == "GBT270C")
            {
                PIP_PBP_ON_on.IsEnabled = false;
                PIP_PBP_ON_off.IsEnabled = false;
            }
            else
            {
                pip_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
                this.Cursor = Cursors.Arrow;
                pip_grp.Opacity = 0.4;
            }
        }
        /// <summary>
        /// A Background equal to the accent brush marks the switch as active. The test compares
        /// brush references, so it holds only when Background is the same object as
        /// Col_Sel.Foreground. Only an inactive switch turns accent on hover.
        /// </summary>
        private void DisplaySW_MouseEnter(object sender, MouseEventArgs e)
        {
            if (DisplaySW.Background != Col_Sel.Foreground)
            {
                DisplaySW.Foreground = Col_Sel.Foreground;
            }
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// On leave, an active switch gets white text and an inactive one goes back to grey.
        /// </summary>
        private void DisplaySW_MouseLeave(object sender, MouseEventArgs e)
        {
            if (DisplaySW.Background != Col_Sel.Foreground)
            {
                DisplaySW.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            }
            else
                DisplaySW.Foreground = Brushes.White;

            this.Cursor = Cursors.Arrow;

        }
        /// <summary>
        /// Follows the same rule as DisplaySW.
        /// </summary>
        private void AudioSW_MouseEnter(object sender, MouseEventArgs e)
        {
            if (AudioSW.Background != Col_Sel.Foreground)
            {
                AudioSW.Foreground = Col_Sel.Foreground;
            }
            this.Cursor = Cursors.Hand;
        }
        private void AudioSW_MouseLeave(object sender, MouseEventArgs e)
        {
            if (AudioSW.Background != Col_Sel.Foreground)
            {
                AudioSW.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            }
            else
                AudioSW.Foreground = Brushes.White;

            this.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// An active button (accent background) keeps white text on enter and leave, while an
        /// inactive one shows accent text on hover and grey afterwards.
        /// </summary>
        private void PBP_OnOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (PBP_OnOff.Background == Col_Sel.Foreground)
                PBP_OnOff.Foreground = Brushes.White;
            else
                PBP_OnOff.Foreground = Col_Sel.Foreground;
        }
        private void PBP_OnOff_MouseLeave(object sender, MouseEventArgs e)
        {
            if (PBP_OnOff.Background == Col_Sel.Foreground)
                PBP_OnOff.Foreground = Brushes.White;
            else
                PBP_OnOff.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));

        }
        /// <summary>
        /// Follows the same rule as PBP_OnOff.
        /// </summary>
        private void PIP_OnOff_MouseEnter(object sender, MouseEventArgs e)
        {
            if (PIP_OnOff.Background == Col_Sel.Foreground)
                PIP_OnOff.Foreground = Brushes.White;
            else
                PIP_OnOff.Foreground = Col_Sel.Foreground;
        }
        private void PIP_OnOff_MouseLeave(object sender, MouseEventArgs e)
        {
            if (PIP_OnOff.Background == Col_Sel.Foreground)
                PIP_OnOff.Foreground = Brushes.White;
            else
                PIP_OnOff.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
        }
        /// <summary>
        /// Unlike the other groups, this one also fills DashSet with the accent and white text on
        /// hover, and it leaves the cursor unchanged.
        /// </summary>
        private void set_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            DashSet_label.Foreground = Col_Sel.Foreground;
            DashSet.Background = Col_Sel.Foreground;
            DashSet.Foreground = Brushes.White;
            set_grp.Opacity = 1;
        }
        private void set_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            DashSet_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            DashSet.Background = Col_Sel.Background;
            DashSet.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            set_grp.Opacity = 0.4;

        }

        private void dash_on_off_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            dashboard_label.Foreground = Col_Sel.Foreground;
            dash_on_off_grp.Opacity = 1;
            this.Cursor = Cursors.Hand;
        }

        private void dash_on_off_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            dashboard_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            dash_on_off_grp.Opacity = 0.4;
            this.Cursor = Cursors.Arrow;

        }

        private void refresh_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            refresh_label.Foreground = Col_Sel.Foreground;
            refresh_grp.Opacity = 1;
            this.Cursor = Cursors.Hand;
        }

        private void refresh_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            refresh_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            refresh_grp.Opacity = 0.4;
            this.Cursor = Cursors.Arrow;
        }


        private void timer_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            timer_label.Foreground = Col_Sel.Foreground;
            timer_grp.Opacity = 1;
            this.Cursor = Cursors.Hand;
        }

        private void timer_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            timer_label.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
            timer_grp.Opacity = 0.4;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The Minute and Second fields go to full opacity under the pointer and back to 0.4
        /// afterwards.
        /// </summary>
        private void Minute_MouseEnter(object sender, MouseEventArgs e)
        {
            Minute.Opacity = 1;
        }

        private void Minute_MouseLeave(object sender, MouseEventArgs e)
        {
            Minute.Opacity = 0.4;
        }

        private void Second_MouseEnter(object sender, MouseEventArgs e)
        {
            Second.Opacity = 1;
        }

        private void Second_MouseLeave(object sender, MouseEventArgs e)
        {
            Second.Opacity = 0.4;
        }
    }
}
