/*
 * Reads device settings one at a time and shows each in the window's controls. Each getter fills a
 * three-byte buffer, usually CCCMD_NoKey plus one selector byte, passes it to GetOSD and returns
 * the ushort it gives back; some getters read a second time when the first value is out of range.
 * Each matching _show method takes such a value and repaints buttons, labels, combo boxes or
 * images with the Col_Sel brushes and a fixed grey for inactive items. Getters change no controls
 * and _show methods do not call GetOSD themselves, so a value must be read first and then handed
 * to its _show method. Shared state touched here includes Dash_thread, DPI_thread, timer1 with
 * timer1_is_running, minrtn and secrtn, and the trans*_click flags.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Timers;
using System.Threading;
using System.Windows.Interop;
using Microsoft.Win32;

namespace QUALAFEN
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Shows the dashboard on/off state. A value of 0 means off and any other value means on.
        /// Both branches stop a running dashboard thread first, so at most one StartDashboardTimer
        /// thread is left running afterwards.
        /// </summary>
        public void GetCurrentDASHOn_show(ushort value)
        {

            if (value == 0)
            {
                DASH_On_off.Background = Col_Sel.Foreground;
                DASH_On_on.Background = Col_Sel.Background;
                // The grey ARGB(255,125,125,125) brush is the dimmed colour for whichever option
                // is not active; the active one takes Col_Sel.Foreground, as in the else branch.
                dashboard_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                // timer1 is stopped and timer1_is_running set to 0 only inside this block, so if
                // the dashboard thread has already ended on its own the timer is left as it was.
                if (Dash_thread != null && Dash_thread.IsAlive)
                {
                    // Abort raises ThreadAbortException inside the dashboard thread and Join
                    // blocks the calling thread until that thread has finished, so timer1 is
                    // stopped only after StartDashboardTimer is no longer running.
                    Dash_thread.Abort();
                    Dash_thread.Join();

                    timer1.Stop();
                    timer1_is_running = 0;
                }
            }
            else
            {

                DASH_On_on.Background = Col_Sel.Foreground;
                DASH_On_off.Background = Col_Sel.Background;
                dashboard_label.Foreground = Col_Sel.Foreground;
                // The old dashboard thread has to be stopped before a new one is created. Without
                // this, two StartDashboardTimer threads could run at once.
                if (Dash_thread != null && Dash_thread.IsAlive)
                {
                    Dash_thread.Abort();
                    Dash_thread.Join();

                    timer1.Stop();
                    timer1_is_running = 0;
                }
                // A new DPI_thread is created on every nonzero value; unlike Dash_thread, no
                // earlier DPI_thread is checked or stopped before this.
                DPI_thread = new System.Threading.Thread(dpi_support_func);
                // Background threads do not keep the process alive, so both threads end when the
                // application's foreground threads exit.
                DPI_thread.IsBackground = true;
                DPI_thread.Start();

                Dash_thread = new System.Threading.Thread(StartDashboardTimer);
                Dash_thread.IsBackground = true;
                Dash_thread.Start();

            }
        }
        public ushort GetCurrentDASHOn()
        {
            // Byte 0 is CCCMD_NoKey, byte 1 selects the setting and byte 2 stays 0; the 0x02
            // passed with it is the same for every two-byte read below.
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x18;
            ushort result = GetOSD(0x02, data2);
            return result;
         }
        /// <summary>
        /// The single object parameter matches the System.Threading.TimerCallback signature; state
        /// is ignored and the work is left to Get_SIV.
        /// </summary>
        private void Get_SIV_Callback(object state)
        {
            Get_SIV();
        }
        public void GetCurrentDASHLocation_show(ushort value)
        {
            // The raw value becomes the combo box index as it is, so value 2 selects the third
            // item.
            DASH_Location.SelectedIndex = value;
        }
        public ushort GetCurrentDASHLocation()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x19;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentRefreshOn_show(ushort value)
        {
            // Zero paints the off button as active and dims the label; any nonzero value, not only
            // 1, shows the on state.
            if (value == 0)
            {
                Refresh_On_off.Background = Col_Sel.Foreground;
                Refresh_On_on.Background = Col_Sel.Background;
                refresh_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            }
            else
            {
                Refresh_On_on.Background = Col_Sel.Foreground;
                Refresh_On_off.Background = Col_Sel.Background;
                refresh_label.Foreground = Col_Sel.Foreground;
            }
        }
        public ushort GetCurrentRefreshOn()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x22;
            ushort result = GetOSD(0x02, data2);
            // Only one extra read is made and its result is returned as is: a first reading of 3
            // then 0 returns 0, while 3 then 3 returns 3.
            if (result > 1)    //Fixed incorrect return value when checking
            {
                result = GetOSD(0x02, data2);
            }
            return result;
        }
        public void GetCurrentCounter_UP_Dwon_show(ushort value)
        {
            // Only 1 and 2 are handled; any other value leaves both buttons and labels unchanged.
            // The chosen button is painted white on both foreground and background.
            if (value == 1)
            {
                
                CountUp.Background = Brushes.White;
                CountUp.Foreground = Brushes.White;
                CountDown.Background = Col_Sel.Background;
                CountDown.Foreground = Col_Sel.Background;
                
                up_label.Foreground = Col_Sel.Foreground;
                down_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            }
            else if (value == 2)
            {
                CountDown.Background = Brushes.White;
                CountDown.Foreground = Brushes.White;
                CountUp.Background = Col_Sel.Background;
                CountUp.Foreground = Col_Sel.Background;
             
                down_label.Foreground = Col_Sel.Foreground;
                up_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            }
        }
        public ushort GetCurrentCounter_UP_Dwon()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x23;
            ushort result = GetOSD(0x02, data2);
            // Same single retry as above but with an upper bound of 2, since 1 and 2 are both
            // values the _show method handles; e.g. 5 then 2 returns 2.
            if (result > 2)    //Fixed incorrect return value when checking
            {
                result = GetOSD(0x02, data2);
            }
            return result;
        }

        public void GetCurrentGameTimer_On_show(ushort value)
        {

            // The off state also resets the count-up/count-down buttons to the count-up look, but
            // leaves their IsEnabled values untouched.
            if (value == 0)
            {
                GameTimer_On_off.Background = Col_Sel.Foreground;
                GameTimer_On_on.Background = Col_Sel.Background;
                timer_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                CountUp.Background = Brushes.White;
                CountUp.Foreground = Brushes.White;
                CountDown.Background = Col_Sel.Background;
                CountDown.Foreground = Col_Sel.Background;
              
                up_label.Foreground = Col_Sel.Foreground;
                down_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            }
            else
            {
                // Both buttons are enabled for every nonzero value, then values 1 and 2 choose
                // which one is highlighted; other nonzero values only change the on/off part.
                CountDown.IsEnabled = true;
                CountUp.IsEnabled = true;
                GameTimer_On_on.Background = Col_Sel.Foreground;
                GameTimer_On_off.Background = Col_Sel.Background;
                timer_label.Foreground = Col_Sel.Foreground;
                if (value == 1)
                {
                    CountUp.Foreground = Brushes.White;
                    CountUp.Background = Brushes.White;
                    CountDown.Foreground = Col_Sel.Background;
                    CountDown.Background = Col_Sel.Background;
                    up_label.Foreground = Col_Sel.Foreground;
                    down_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                }
                else if (value == 2)
                {
                    CountDown.Background = Brushes.White;
                    CountDown.Foreground = Brushes.White;
                    CountUp.Background = Col_Sel.Background;
                    CountUp.Foreground = Col_Sel.Background;
                    down_label.Foreground = Col_Sel.Foreground;
                    up_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                }
            }
        }
        public ushort GetCurrentGameTimer_On()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            // This sends the same selector as GetCurrentCounter_UP_Dwon but without the retry, so
            // a reading above 2 is returned unchanged.
            data2[0x1] = 0x23;
            ushort result = GetOSD(0x02, data2);
            // When the reading is 2 a second read is made through GetCurrentGameTimer; its result
            // is not kept here and the first reading is returned.
            if (result == 0x02)
            {
                GetCurrentGameTimer();
            }
            return result;
        }
        public void GetCurrentCounter_OnOff_show(ushort value)
        {

            // Zero shows the counter as off with a dimmed label; any nonzero value shows it as on.
            if (value == 0)
            {
                Counter_OnOff_off.Background = Col_Sel.Foreground;
                Counter_OnOff_on.Background = Col_Sel.Background;
                counter_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            }
            else
            {
                Counter_OnOff_on.Background = Col_Sel.Foreground;
                Counter_OnOff_off.Background = Col_Sel.Background;
                counter_label.Foreground = Col_Sel.Foreground;
            }
        }
        public ushort GetCurrentCounter_OnOff()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x28;
            ushort result = GetOSD(0x02, data2);
            if (result > 1)    //Fixed incorrect return value when checking
            {
                result = GetOSD(0x02, data2);
            }
            return result;
        }
        /// <summary>
        /// Unlike the on/off getters, this read has no range check or retry.
        /// </summary>
        public ushort GetCurrentCounter_value()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x29;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentSelteviaLocation_show(ushort value)
        {
            byte data2 = 0;
            // D1D0 under 1-10 mode
            byte temp_loc1 = (byte)(value & 0x00ff);
            // D1D0 under 11-4f mode
            byte temp_loc2 = (byte)((value & 0xff00) >> 8);
            // The high byte picks how the low byte maps to the list. For 0x00 the whole value,
            // which then equals the low byte, is the index; for 0x01 the low byte is shifted by 3.
            // Any other high byte leaves the selection unchanged.
            switch (temp_loc2)
            {
                case 0x00:
                    SelteviaLocation.SelectedIndex = value;
                    break;
                // Example: value 0x0102 gives temp_loc2 = 1 and temp_loc1 = 2, so the selected
                // index is 2 + 3 = 5.
                case 0x01:
                    data2 = temp_loc1;
                    value = data2;
                    value = (ushort)(value + 3);
                    SelteviaLocation.SelectedIndex = value;
                    break;
            }
        }
        public ushort GetCurrentSelteviaLocation()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x2b;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentBrightnessInput_show(ushort value)
        {

            // Exactly one of DP, hdmi1 and hdmi2 is highlighted, and the other two are reset to
            // the dimmed look; values above 2 change nothing.
            switch (value)
            {

                case 0:

                    DP.Background = Col_Sel.Foreground;
                    DP.Foreground = Brushes.White;
                    hdmi1.Background = Col_Sel.Background;
                    hdmi1.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    hdmi2.Background = Col_Sel.Background;
                    hdmi2.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));


                    break;
                case 1:

                    hdmi1.Background = Col_Sel.Foreground;
                    hdmi1.Foreground = Brushes.White;
                    hdmi2.Background = Col_Sel.Background;
                    hdmi2.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    DP.Background = Col_Sel.Background;
                    DP.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    break;
                case 2:
                    hdmi2.Background = Col_Sel.Foreground;
                    hdmi2.Foreground = Brushes.White;
                    hdmi1.Background = Col_Sel.Background;
                    hdmi1.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    DP.Background = Col_Sel.Background;
                    DP.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    break;
            }
        }
        public void GetCurrentAudioInput_show(ushort value)
        {

            // Only the chosen button is painted; the other two audio buttons are not reset here,
            // so they keep whatever colours they already had.
            if (value == 0)
            {
                hdmi_DP.Background = Col_Sel.Foreground;
                hdmi_DP.Foreground = Brushes.White;
            }
            else if (value == 1)
            {
                usb.Background = Col_Sel.Foreground;
                usb.Foreground = Brushes.White;
            }
            else if (value == 2)
            {
                auto_dt.Background = Col_Sel.Foreground;
                auto_dt.Foreground = Brushes.White;
            }
        }
        public ushort GetCurrentAudioInput()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x2e;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        /// <summary>
        /// Values 0 to 4 are passed on to Trans unchanged. Any other value leaves the transparency
        /// images as they are.
        /// </summary>
        public void GetCurrentTrans_show(ushort value)
        {
            // Default state when starting, the current state
            if (value == 0x01)
            {
                Trans(0x01);
            }
            else if (value == 0x02)//Transparency index 2
            {
                Trans(0x02);
            }
            else if (value == 0x03)//Transparency index 3
            {
                Trans(0x03);
            }
            else if (value == 0x04)//Transparency index 4
            {
                Trans(0x04);
            }
            else if (value == 0x00)//Transparency index 0
            {
                Trans(0x00);
            }
        }
        public ushort GetCurrentTrans()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x2f;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentLEDIndicator_show(ushort value)
        {


            // The order is not by brightness of the index: 0 marks led_medium, 1 marks led_off,
            // and every other value, including out-of-range ones, marks led_high.
            if (value == 0)
            {
                led_medium.Background = Col_Sel.Foreground;
                led_medium.Foreground = Brushes.White;
                led_off.Background = Col_Sel.Background;
                led_off.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                led_high.Background = Col_Sel.Background;
                led_high.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

            }
            else if (value == 1)
            {
                led_off.Background = Col_Sel.Foreground;
                led_off.Foreground = Brushes.White;
                led_medium.Background = Col_Sel.Background;
                led_medium.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                led_high.Background = Col_Sel.Background;
                led_high.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            }
            else
            {
                led_high.Background = Col_Sel.Foreground;
                led_high.Foreground = Brushes.White;
                led_off.Background = Col_Sel.Background;
                led_off.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                led_medium.Background = Col_Sel.Background;
                led_medium.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            }
        }
        public ushort GetCurrentLEDIndicator()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x31;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentQuickSWUp_show(ushort value)
        {

            // The read value is used directly as the profile list index; the three other
            // quick-switch _show methods below work the same way.
            up_priofile.SelectedIndex = value;
        }
        public ushort GetCurrentQuickSWUp()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x32;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentQuickSWDown_show(ushort value)
        {

            down_priofile.SelectedIndex = value;
        }
        public ushort GetCurrentQuickSWDown()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x33;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentQuickSWRight_show(ushort value)
        {

            right_priofile.SelectedIndex = value;
        }
        public ushort GetCurrentQuickSWRight()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x34;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentQuickSWLeft_show(ushort value)
        {

            left_priofile.SelectedIndex = value;
        }
        public ushort GetCurrentQuickSWLeft()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x35;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentOSDDisplayTime_show(ushort value)
        {
            // Each step adds 5, so display_time.Value = 5 × (value + 1): 0 gives 5, 3 gives 20 and
            // 5 gives 30. Values above 5 leave the slider as it was.
            if (value == 0x00)
            {
                display_time.Value = 5;

            }
            else if (value == 0x01)
            {
                display_time.Value = 10;
            }
            else if (value == 0x02)
            {
                display_time.Value = 15;
            }
            else if (value == 0x03)
            {
                display_time.Value = 20;
            }
            else if (value == 0x04)
            {
                display_time.Value = 25;
            }
            else if (value == 0x05)
            {
                display_time.Value = 30;
            }
        }
        public ushort GetCurrentOSDDisplayTime()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x30;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public ushort GetCurrentInput()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x2d;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public ushort GetCurrentVolume()
        {
            byte[] data2 = new byte[3];
            // The volume read uses a different layout: byte 0 carries the request itself with no
            // CCCMD_NoKey, bytes 1 and 2 stay 0, and 0x01 is passed instead of 0x02.
            data2[0x0] = 0x62;
            ushort result = GetOSD(0x01, data2);
            return result;
        }
        public void GetCurrentFirmwareVer_show(ushort value)
        {
            // The "00" format pads to at least two digits without cutting longer numbers: 7 shows
            // "F07" and 123 shows "F123".
            String ret = String.Format("{0:00}", value);
            FirmwareVer.Content = "F" + ret;
        }
        public ushort GetCurrentFirmwareVer()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x38;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public ushort GetCurrentPictureMode()
        {

            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x2c;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        /// <summary>
        /// Plain single read with selector 0x27 and no range check.
        /// </summary>
        public ushort GetCurrentGameTimerPauseContinue()
        {

            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x27;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void GetCurrentGameTimer_show(ushort value)
        {

            // D1D0 under 1-10 mode
            byte seconds = (byte)(value & 0x00ff);
            // D1D0 under 11-4f mode
            byte minutes = (byte)((value & 0xff00) >> 8);

            // The high byte is the minute index and the low byte the second index: 0x0A1E gives
            // Minute index 10 and Second index 30. The same bytes are kept in minrtn and secrtn
            // for use elsewhere.
            Minute.SelectedIndex = minutes;
            minrtn = minutes;
            secrtn = seconds;


            Second.SelectedIndex = seconds;
        }
        public ushort GetCurrentGameTimer()
        {
            byte[] data2 = new byte[3];
            data2[0x0] = CCCMD_NoKey;
            data2[0x1] = 0x25;
            ushort result = GetOSD(0x02, data2);
            return result;
        }
        public void Trans(int enable_index)
        {
            // All five images and all click flags are reset first so that, after the switch, at
            // most one option is marked; an index outside 0 to 4 leaves every image at its default
            // and every flag at 0.
            trans0.Source = trans0_default_img;
            trans20.Source = trans20_default_img;
            trans40.Source = trans40_default_img;
            trans60.Source = trans60_default_img;
            trans80.Source = trans80_default_img;

            trans0_click = 0;
            trans20_click = 0;
            trans40_click = 0;
            trans60_click = 0;
            trans80_click = 0;
            // trans100_click is cleared as well, although no trans100 image is reset and no case
            // below sets it, so after this call it is always 0.
            trans100_click = 0;

            // Index n marks the image whose name carries n × 20: 0 marks trans0, 1 marks trans20,
            // and 4 marks trans80.
            switch (enable_index)
            {
                case 0x00:
                    trans0.Source = trans0_click_img;
                    trans0_click = 1;
                    break;
                case 0x01:

                    trans20.Source = trans20_click_img;
                    trans20_click = 1;
                    break;
                case 0x02:

                    trans40.Source = trans40_click_img;
                    trans40_click = 1;
                    break;

                case 0x03:

                    trans60.Source = trans60_click_img;
                    trans60_click = 1;
                    break;
                case 0x04:

                    trans80.Source = trans80_click_img;
                    trans80_click = 1;
                    break;

            }
        }
    }
}
