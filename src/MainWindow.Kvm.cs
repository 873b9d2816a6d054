/*
 * Handles this window's hover and drag-release styling and its KVM controls for a monitor reached
 * through a USB device handle. Input choices for two ports, B and C, are read and written with
 * GetOSD and SetOSD using three-byte messages whose first byte is CCCMD_NoKey and whose second
 * byte selects the setting. Show_KVM_W rebuilds the two combo boxes from those reads, and the
 * selection handlers write a choice back and then rebuild. A window hook reacts to device-change
 * messages by rescanning USB, storing the handle in dev and arming timerK. Its KVM_show tick
 * updates the B/C images once and resumes timer1. The handlers share the fields timer1, timerK,
 * timerKVMStatus, dev, kvm_e, BC_Enable and the KVM child window state.
 */
using System;
using System.IO.Ports;
using System.Management;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media.Animation;
using picker;
using Microsoft.Win32;

namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Color
        /// <summary>
        /// Hover shows the group at full opacity with its label in the Col_Sel highlight brush and
        /// a hand cursor. Leave restores the idle look: grey 125,125,125, opacity 0.4 and the arrow
        /// cursor. The counterlocation pair below follows the same pattern.
        /// </summary>
        private void counter_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            this.counter_label.Foreground = this.Col_Sel.Foreground;
            this.counter_grp.Opacity = 1;
            this.Cursor = Cursors.Hand;
        }

        private void counter_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            this.counter_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            this.counter_grp.Opacity = 0.4;
            this.Cursor = Cursors.Arrow;
        }

        private void counterlocation_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            this.counterlocation_label.Foreground = this.Col_Sel.Foreground;
            this.counterlocation_grp.Opacity = 1;
            this.Cursor = Cursors.Hand;
        }

        private void counterlocation_grp_MouseLeave(object sender, MouseEventArgs e)
        {
            this.counterlocation_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            this.counterlocation_grp.Opacity = 0.4;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The Freq and Resolution hover pairs change only the foreground and opacity, not the
        /// cursor, unlike the counter groups.
        /// </summary>
        private void Freq_Selection_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Freq.Foreground = this.Col_Sel.Foreground;
            this.Freq.Opacity = 1;
        }

        private void Freq_Selection_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Freq.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            this.Freq.Opacity = 0.4;
        }


        private void Resolution_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Resolution_label.Foreground = this.Col_Sel.Foreground;
            this.Resolution.Opacity = 1;
        }

        private void Resolution_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Resolution_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            this.Resolution.Opacity = 0.4;
        }


        #endregion

        #region Slider

        /// <summary>
        /// When a slider drag ends, its value label goes back to white; the handlers below do the
        /// same for their own labels.
        /// </summary>
        private void Brightness_Slider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.Brightness_val.Foreground = Brushes.White;
        }

        private void Contrast_Slider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.Contrast_val.Foreground = Brushes.White;
        }

        private void Sharpness_Slider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.Sharpness_val.Foreground = Brushes.White;
        }

        private void BlackeQ_Slider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.BlackeQ_val.Foreground = Brushes.White;
        }



        private void Color_Slider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.Color_val.Foreground = Brushes.White;
        }

        private void LowBlueLight_Slider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.LowBlueLight_val.Foreground = Brushes.White;
        }

        private void SuperResolution_Slider_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.SuperResolution_val.Foreground = Brushes.White;
        }

        /// <summary>
        /// display_time_val and display_time_sec are both reset together.
        /// </summary>
        private void display_time_LostMouseCapture(object sender, MouseEventArgs e)
        {
            this.display_time_val.Foreground = Brushes.White;
            this.display_time_sec.Foreground = Brushes.White;

        }
        #endregion

        #region ComboBox Selection

        /// <summary>
        /// The four profile arrows (up, left, down, right) brighten to opacity 1 on hover and fall
        /// back to 0.4 on leave.
        /// </summary>
        private void up_priofile_MouseEnter(object sender, MouseEventArgs e)
        {
            this.up_priofile.Opacity = 1;
        }

        private void up_priofile_MouseLeave(object sender, MouseEventArgs e)
        {
            this.up_priofile.Opacity = 0.4;
        }

        private void left_priofile_MouseEnter(object sender, MouseEventArgs e)
        {
            this.left_priofile.Opacity = 1;
        }

        private void left_priofile_MouseLeave(object sender, MouseEventArgs e)
        {
            this.left_priofile.Opacity = 0.4;
        }

        private void down_priofile_MouseEnter(object sender, MouseEventArgs e)
        {
            this.down_priofile.Opacity = 1;
        }

        private void down_priofile_MouseLeave(object sender, MouseEventArgs e)
        {
            this.down_priofile.Opacity = 0.4;
        }

        private void right_priofile_MouseEnter(object sender, MouseEventArgs e)
        {
            this.right_priofile.Opacity = 1;
        }

        private void right_priofile_MouseLeave(object sender, MouseEventArgs e)
        {
            this.right_priofile.Opacity = 0.4;
        }



        /// <summary>
        /// Tick handler for timerKVMStatus. It reads the brightness via GetCurrentBrightness and
        /// shows it as text in kvm_get, so the box refreshes at the interval set in
        /// kvm_start_Click.
        /// </summary>
        public void Get_KVM_Status(object sender, EventArgs e)
        {
            int brightness = GetCurrentBrightness();

            kvm_get.Text = brightness.ToString();
        }





        /// <summary>
        /// The button caption is the state: "Stop" halts timerKVMStatus and "Start" starts it. Each start
        /// first removes the Get_KVM_Status handler it adds, so each tick calls it once.
        /// </summary>
        private void kvm_start_Click(object sender, RoutedEventArgs e)
        {

            var data = kvm_start.Content.ToString();

            // data holds the caption read before any change. After "Stop" sets the caption to
            // "Start", the second test still sees "Stop", so the same click does not restart the
            // timer.
            if (data == "Stop")
            {
                timerKVMStatus.Stop();
                kvm_start.Content = "Start";
            }
            if (data == "Start")
            {
                try
                {
                    String kvm_sec_get = kvm_sec.Text;
                    // The interval is given in milliseconds and must fit in a short (up to 32767).
                    // A value that does not parse starts nothing and leaves the caption "Start".
                    short kvm_sec_int = short.Parse(kvm_sec_get);

                    timerKVMStatus.Tick -= new EventHandler(Get_KVM_Status);
                    timerKVMStatus.Tick += new EventHandler(Get_KVM_Status);
                    timerKVMStatus.Interval = TimeSpan.FromMilliseconds(kvm_sec_int);
                    timerKVMStatus.Start();
                }
                catch
                {
                    return;
                }
                // Reached only when parsing and starting succeeded; for example, "500" gives a 500
                // ms tick and the caption "Stop".
                kvm_start.Content = "Stop";
            }


        }

        /// <summary>
        /// The on/off pair acts as a toggle. The selected button is the one whose background is the
        /// Col_Sel.Foreground brush, and clicking it again runs the other button's handler instead.
        /// The comparison is by brush reference, so it holds because both handlers assign that same
        /// brush object.
        /// </summary>
        private void KVM_Win_off_Click(object sender, RoutedEventArgs e)
        {
            if (KVM_Win_off.Background == Col_Sel.Foreground)
            {
                KVM_Win_on_Click(null, null);
                return;
            }
            KVM_Win_off.Background = Col_Sel.Foreground;
            KVM_Win_on.Background = Col_Sel.Background;
            // Closing kvm_w also raises its Closed event, so ChildWindowClosed runs and sets the
            // same colours and flag.
            kvm_w.Close();
            kvm_w_active = 0;
        }

        private void KVM_Win_on_Click(object sender, RoutedEventArgs e)
        {
            if (KVM_Win_on.Background == Col_Sel.Foreground)
            {
                KVM_Win_off_Click(null, null);
                return;
            }

            // kvm_w_active keeps a single KVMWindow open at a time. The off handler and
            // ChildWindowClosed set it back to 0.
            if (kvm_w_active == 1)
            {
                return;
            }


            kvm_w = new KVMWindow();
            kvm_w_active = 1;


            // The new window gets this window's device handles and VIA_RealTek flag before it is
            // shown.
            kvm_w.dev_genesys = dev_genesys;
            kvm_w.dev_realtek = dev_realtek;
            kvm_w.dev = dev;
            kvm_w.VIA_RealTek = VIA_RealTek;
            kvm_w.Topmost = true;
            // Subscribing to Closed lets the buttons and the flag follow when the user closes the
            // child window directly.
            kvm_w.Closed += ChildWindowClosed;
            kvm_w.Show();
            KVM_Win_on.Background = Col_Sel.Foreground;
            KVM_Win_off.Background = Col_Sel.Background;

        }

        /// <summary>
        /// The handler is detached so the closed window no longer holds it, and then the off button
        /// is marked as selected.
        /// </summary>
        private void ChildWindowClosed(object sender, EventArgs e)
        {
            ((Window)sender).Closed -= ChildWindowClosed;
            KVM_Win_off.Background = Col_Sel.Foreground;
            KVM_Win_on.Background = Col_Sel.Background;
            kvm_w_active = 0;
        }
        #endregion


        //HID
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The hook can only be added once the window's HwndSource exists. From then on,
            // WndProc sees every message sent to this window.
            base.OnSourceInitialized(e);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        public ushort GetCurrentB_Input()
        {

            // Read layout: byte 0 is CCCMD_NoKey, byte 1 selects the setting and byte 2 stays 0.
            // GetOSD is given a length of 2 and returns the value as a ushort. The C, BC-enable
            // and BC readers below differ only in byte 1.
            byte[] readdata = new byte[3];
            readdata[0] = CCCMD_NoKey;
            readdata[1] = 0x6b;

            ushort result = GetOSD(2, readdata);


            return result;

        }

        public ushort GetCurrentC_Input()
        {

            byte[] readdata = new byte[3];
            readdata[0] = CCCMD_NoKey;
            readdata[1] = 0x6c;

            ushort result = GetOSD(2, readdata);


            return result;

        }

        /// <summary>
        /// Write layout is the same three bytes with the new value in byte 2, sent with a length of
        /// 3. SetC_Input differs only in byte 1.
        /// </summary>
        public void SetB_Input(byte value)
        {

            byte[] fwMsg = new byte[3];
            fwMsg[0] = CCCMD_NoKey;
            fwMsg[1] = 0x6b;
            fwMsg[2] = value;

            SetOSD(3, fwMsg);

        }

        public void SetC_Input(byte value)
        {

            byte[] fwMsg = new byte[3];
            fwMsg[0] = CCCMD_NoKey;
            fwMsg[1] = 0x6c;
            fwMsg[2] = value;

            SetOSD(3, fwMsg);

        }

        public ushort GetCurrentBC_Enable()
        {

            byte[] readdata = new byte[3];
            readdata[0] = CCCMD_NoKey;
            readdata[1] = 0x6a;

            ushort result = GetOSD(2, readdata);


            return result;

        }


        public ushort GetCurrentBC()
        {

            byte[] readdata = new byte[3];
            readdata[0] = CCCMD_NoKey;
            readdata[1] = 0x69;

            ushort result = GetOSD(2, readdata);

            return result;

        }

        /// <summary>
        /// SetB writes 0 and SetC writes 1 to the same setting that GetCurrentBC reads. Elsewhere a
        /// read of 1 shows the C images enabled and a read of 0 shows the B images enabled.
        /// </summary>
        public void SetB()
        {

            byte[] fwMsg = new byte[3];
            fwMsg[0] = CCCMD_NoKey;
            fwMsg[1] = 0x69;
            fwMsg[2] = 0;

            SetOSD(3, fwMsg);

        }

        public void SetC()
        {

            byte[] fwMsg = new byte[3];
            fwMsg[0] = CCCMD_NoKey;
            fwMsg[1] = 0x69;
            fwMsg[2] = 1;

            SetOSD(3, fwMsg);

        }



        public void Show_KVM_W()
        {
            // The selection handlers are detached while the lists are rebuilt and selected.
            // Otherwise each change would raise SelectionChanged, write an input back to the
            // monitor and call Show_KVM_W again.
            KVMB.SelectionChanged -= KVMB_SelectionChanged;
            KVMC.SelectionChanged -= KVMC_SelectionChanged;
            KVMB.Items.Clear();
            KVMC.Items.Clear();

            KVMB.IsTabStop = false;
            KVMB.Items.Add("HDMI 1");
            KVMB.Items.Add("HDMI 2");
            KVMB.Items.Add("DP");
            KVMB.Items.Add("TYPE C");

            KVMC.IsTabStop = false;
            KVMC.IsEnabled = true;
            KVMC.Items.Add("HDMI 1");
            KVMC.Items.Add("HDMI 2");
            KVMC.Items.Add("DP");
            KVMC.Items.Add("TYPE C");

            ushort KVMB_int = GetCurrentB_Input();
            ushort KVMC_int = GetCurrentC_Input();

            // The raw values are used as indices into the four-item lists before any item is
            // removed. So 0 to 3 pick HDMI 1, HDMI 2, DP and TYPE C, in that order.
            KVMB.SelectedIndex = Convert.ToInt16(KVMB_int);
            KVMC.SelectedIndex = Convert.ToInt16(KVMC_int);

            // Each port's list then drops the input in use on the other port. For example, if B
            // reports 1 and C reports 2, C loses "HDMI 2" and B loses "DP". When B reports 3, C's
            // list is disabled rather than trimmed, while C reporting 3 removes "TYPE C" from B.
            switch (KVMB_int)
            {
                case 0:
                    KVMC.Items.Remove("HDMI 1");
                    break;
                case 1:
                    KVMC.Items.Remove("HDMI 2");
                    break;
                case 2:
                    KVMC.Items.Remove("DP");
                    break;
                case 3:
                    KVMC.IsEnabled = false;
                    break;
            }

            KVMC.Items.Refresh();


            switch (KVMC_int)
            {

                case 0:
                    KVMB.Items.Remove("HDMI 1");
                    break;
                case 1:
                    KVMB.Items.Remove("HDMI 2");
                    break;
                case 2:
                    KVMB.Items.Remove("DP");
                    break;
                case 3:
                    KVMB.Items.Remove("TYPE C");
                    break;
            }

            KVMB.Items.Refresh();

            KVMB.SelectionChanged += KVMB_SelectionChanged;
            KVMC.SelectionChanged += KVMC_SelectionChanged;


        }

        /// <summary>
        /// timerK tick handler armed by WndProc. kvm_e is 1 after a device is found, and this
        /// handler clears it at the end, so later ticks return at the first check until the next
        /// device change arms it again.
        /// </summary>
        private void KVM_show(object sender, EventArgs e)
        {
            if (dev != IntPtr.Zero)
            {
                if (kvm_e == 0)
                {
                    return;
                }
                // A read of 1 enables the C images and disables the B images; 0 does the reverse.
                // The else branch reads GetCurrentBC a second time. Any other value changes no
                // image and leaves timerK running.
                if(GetCurrentBC() == 1)
                {
                    TypeB_img.Source = TypeB_Dis;
                    TypeB_cnt_img.Source = KVM_Dis;
                    TypeC_img.Source = TypeC_EN;
                    TypeC_cnt_img.Source = KVM_EN;
                    // timerK is stopped and Thread.Sleep then blocks the UI thread for one second
                    // before timer1 is touched.
                    this.timerK.Stop();
                    System.Threading.Thread.Sleep(1000);

                    if (timer1_is_running == 1)
                    {
                        dpi_support_func();
                        timer1.Start();
                        // timer1 is resumed only if the timer1_is_running flag is set. While it
                        // still reports not enabled, dpi_support_func runs again, with a 1 s pause
                        // before each further start.
                        while (!timer1.IsEnabled)
                        {
                            dpi_support_func();
                            System.Threading.Thread.Sleep(1000);
                            timer1.Start();
                        }
                    }
                }
                else if (GetCurrentBC() == 0)
                {
                    TypeB_img.Source = TypeB_EN;
                    TypeB_cnt_img.Source = KVM_EN;
                    TypeC_img.Source = TypeC_Dis;
                    TypeC_cnt_img.Source = KVM_Dis;
                    this.timerK.Stop();
                    System.Threading.Thread.Sleep(1000);

                    if (timer1_is_running == 1)
                    {
                        dpi_support_func();
                        timer1.Start();
                        while (!timer1.IsEnabled)
                        {
                            dpi_support_func();
                            System.Threading.Thread.Sleep(1000);
                            timer1.Start();
                        }
                    }
                }
                if (kvm_e == 1){
                    kvm_e = 0;
                }
            }
        }



        /// <summary>
        /// Runs for every message to this window but acts only while VIA_RealTek is 0. It never
        /// sets handled and always returns zero, so messages go on to normal processing.
        /// </summary>
        unsafe private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {


            if (VIA_RealTek == 0)
            {
                // With no device handle, timer1 is stopped on every message, not only on device
                // changes.
                if (dev == IntPtr.Zero)
                {
                    timer1.Stop();
                }
                if (msg == WM_DEVICECHANGE)
                {
                    // timer1 is stopped before the rescan. The loop keeps stopping it, with 1 s
                    // sleeps, until IsEnabled reads false.
                    if (timer1_is_running == 1)
                    {
                        timer1.Stop();

                        while (timer1.IsEnabled)
                        {
                            System.Threading.Thread.Sleep(1000);
                            timer1.Stop();
                        }
                    }





                    // USB is re-initialised and the busses and devices are rescanned on every
                    // device change. If G_usb_find_devices returns 0, one more full rescan runs
                    // after a 300 ms pause.
                    G_usb_init();
                    G_usb_find_busses();
                    int ret = G_usb_find_devices();

                    if (ret == 0)
                    {
                        G_usb_init();
                        System.Threading.Thread.Sleep(300);
                        G_usb_find_busses();
                        ret = G_usb_find_devices();

                        // dev is cleared first, then set to the value at the pointer that
                        // G_Check_Device returns for the two given IDs.
                        dev = IntPtr.Zero;


                        IntPtr* VIA_dev = G_Check_Device(0x2109, 0x8883);

                        dev = *VIA_dev;

                        VIA_RealTek = 0;
                        System.Threading.Thread.Sleep(300);
                        // The KVM_show handler is removed before it is added, so repeated plug
                        // events leave timerK with one.
                        timerK.Tick -= new EventHandler(KVM_show);
                        timerK.Tick += new EventHandler(KVM_show);
                        timerK.Interval = TimeSpan.FromMilliseconds(1000);
                        // kvm_e is set to 1 and timerK started only when a handle was found, so
                        // KVM_show acts on its next 1 s tick.
                        if (dev != IntPtr.Zero)
                        {
                            kvm_e = 1;
                            timerK.Start();
                        }
                    }
                    else
                    {
                        // Same handle lookup and timerK setup as above, without the retry and the
                        // extra 300 ms pause.
                        dev = IntPtr.Zero;


                        IntPtr* VIA_dev = G_Check_Device(0x2109, 0x8883);

                        dev = *VIA_dev;

                        VIA_RealTek = 0;
                        timerK.Tick -= new EventHandler(KVM_show);
                        timerK.Tick += new EventHandler(KVM_show);
                        timerK.Interval = TimeSpan.FromMilliseconds(1000);
                        if (dev != IntPtr.Zero)
                        {
                            kvm_e = 1;
                            timerK.Start();
                        }
                    }
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The KVMSW button's hover and press visuals do nothing while BC_Enable is 0. Pressing
        /// shows darker text (grey 96), and releasing restores the hover image and white text.
        /// </summary>
        private void KVMSW_btn_MouseEnter(object sender, MouseEventArgs e)
        {
            if (BC_Enable == 0)
            {
                return;
            }

            this.KVMSW_img.Source = KVMSW_hover_bk_img;
            this.KVMSW_txt.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.Cursor = Cursors.Hand;
        }

        private void KVMSW_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (BC_Enable == 0)
            {
                return;
            }

            this.KVMSW_img.Source = Picture_default_bk_img;
            this.KVMSW_txt.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.Cursor = Cursors.Arrow;
        }

        private void KVMSW_btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (BC_Enable == 0)
            {
                return;
            }

            this.KVMSW_img.Source = Picture_default_bk_img;
            this.KVMSW_txt.Foreground = new SolidColorBrush(Color.FromArgb(255, 96, 96, 96));
        }

        private void KVMSW_btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (BC_Enable == 0)
            {
                return;
            }

            this.KVMSW_img.Source = KVMSW_hover_bk_img;
            this.KVMSW_txt.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

            // The switch acts only for the models GBT270C and GBT270D; other models get only the
            // visual release.
            if (Monitor_Model == "GBT270C" || Monitor_Model == "GBT270D")
            {
                // Toggles by the current read: 1 leads to SetB and enables the B images, 0 leads
                // to SetC and enables the C images. timer1 is stopped first if it is running, but
                // only this first branch waits in a loop until timer1 reports disabled.
                if (GetCurrentBC() == 1)
                {
                    if (timer1_is_running == 1)
                    {
                        timer1.Stop();

                        while (timer1.IsEnabled)
                        {
                            System.Threading.Thread.Sleep(1000);
                            timer1.Stop();
                        }
                    }

                    SetB();

                    TypeB_img.Source = TypeB_EN;
                    TypeB_cnt_img.Source = KVM_EN;
                    TypeC_img.Source = TypeC_Dis;
                    TypeC_cnt_img.Source = KVM_Dis;
                }
                else if (GetCurrentBC() == 0)
                {
                    if (timer1_is_running == 1)
                    {
                        timer1.Stop();
                    }

                    SetC();

                    TypeB_img.Source = TypeB_Dis;
                    TypeB_cnt_img.Source = KVM_Dis;
                    TypeC_img.Source = TypeC_EN;
                    TypeC_cnt_img.Source = KVM_EN;
                }
            }
        }

        /// <summary>
        /// Only the enter handlers change opacity. The leave handlers are empty, so a group stays
        /// at opacity 1 once hovered.
        /// </summary>
        private void KVMB_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            if (BC_Enable == 0)
            {
                return;
            }

            KVMB_grp.Opacity = 1;
        }

        private void KVMB_grp_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void KVMC_grp_MouseEnter(object sender, MouseEventArgs e)
        {
            if (BC_Enable == 0)
            {
                return;
            }

            KVMC_grp.Opacity = 1;
        }

        private void KVMC_grp_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Reads the chosen item's text rather than its index, because Show_KVM_W removes items and
        /// positions no longer match the input codes. For example, with "HDMI 1" removed, "DP" sits
        /// at index 1 but is still sent as 2. After a 1 s pause the lists are rebuilt from the
        /// monitor, unless BC_Enable is 0 at that point, in which case both lists are disabled.
        /// </summary>
        private void KVMB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BC_Enable == 0)
            {
                return;
            }

            string KVMB_value = KVMB.Items[KVMB.SelectedIndex].ToString();

            switch (KVMB_value)
            {
                case "HDMI 1":
                    SetB_Input(0);
                    break;
                case "HDMI 2":
                    SetB_Input(1);
                    break;
                case "DP":
                    SetB_Input(2);
                    break;
                case "TYPE C":
                    SetB_Input(3);
                    break;
            }
            System.Threading.Thread.Sleep(1000);
            if (BC_Enable == 0)
            {
                KVMB.IsEnabled = false;
                KVMC.IsEnabled = false;
            }
            else
            {
                Show_KVM_W();
            }
        }

        /// <summary>
        /// Same flow for port C, writing through SetC_Input.
        /// </summary>
        private void KVMC_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (BC_Enable == 0)
            {
                return;
            }

            string KVMC_value = KVMC.Items[KVMC.SelectedIndex].ToString();

            switch (KVMC_value)
            {
                case "HDMI 1":
                    SetC_Input(0);
                    break;
                case "HDMI 2":
                    SetC_Input(1);
                    break;
                case "DP":
                    SetC_Input(2);
                    break;
                case "TYPE C":
                    SetC_Input(3);
                    break;
            }
            System.Threading.Thread.Sleep(1000);
            if (BC_Enable == 0)
            {
                KVMB.IsEnabled = false;
                KVMC.IsEnabled = false;
            }
            else
            {
                Show_KVM_W();
            }
        }
    }
}
