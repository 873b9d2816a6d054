/*
 * Turns changes in the main window's controls into short monitor commands and sends each one
 * through SetOSD, which frames it for one of three transports chosen by VIA_RealTek. Most slider
 * and list handlers follow one pattern: build a three-byte command, append it to
 * XML2CurrentPageData, send it unless loading_page is set, then store the value as text on
 * CurrentPage and call RealTimeSave. The toggle handlers find their current state from which
 * button holds the Col_Sel.Foreground brush. Some handlers also read the monitor back through
 * GetCurrentDyacOn, GetCurrentFreeSync and GetCurrentHDR, so they can switch FreeSync or DyAC off
 * and poll for the change before switching something else on. Every wait is a Thread.Sleep on the
 * calling thread, so a single click can block for many seconds.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace QUALAFEN
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sends one command of count bytes from ary to the monitor, framed for the transport that
        /// VIA_RealTek selects, then waits 150 ms and sets Novatek_run_flag to 0. Every handler in
        /// this file calls it with count 3. A count of 0 makes Convert.ToByte(count - 1) throw
        /// OverflowException before anything is sent, because count - 1 is then negative.
        /// </summary>
        public void SetOSD(int count, byte[] ary)
        {
            // With lock_flag at 1, a command whose second byte is 26 to 33, or exactly 74, is
            // dropped here. This return also skips the trailing wait and the flag reset. No
            // sub-command built in this file has one of those values.
            if (lock_flag == 1)
            {
                if (ary[1] > 25 && ary[1] < 34)
                    return;
                if (ary[1] == 74)
                    return;
            }

            byte n = 0;
            byte[] Draw_buff = new byte[32];
            byte length_byte = 0;

            // Length byte for the generic Realtek frame. For count 3 it is 0x82 + 2 = 0x84, the
            // same value the other transports compute as 0x80 + count + 1.
            length_byte = 0x82; length_byte += System.Convert.ToByte(count - 1);

            Array.Clear(Draw_buff, 0, 32);

            // VIA_RealTek selects the transport: 1 goes through the HID I2C calls with
            // dev_realtek, 0 through G_usb_control_msg with dev, and 2 through Gen_SetOSD with
            // dev_genesys. Any other value sends nothing but still reaches the final wait and flag
            // reset.
            if (VIA_RealTek == 1)
            {

                // A dev_realtek of -1 skips the write entirely, but the method still falls through
                // to the final 150 ms wait.
                if (dev_realtek != -1)
                {
                    // A command whose first byte is not CCCMD_NoKey uses a fixed frame whatever
                    // count is: length byte 0x84, exactly three payload bytes, and a
                    // Calculate_XOR_CheckSum result in byte 6. In this file that covers
                    // brightness, contrast and sharpness.
                    if (ary[0] != CCCMD_NoKey)
                    {
                        Draw_buff[0] = 0x51;
                        Draw_buff[1] = 0x84;
                        Draw_buff[2] = 0x03;
                        Draw_buff[3] = ary[0];
                        Draw_buff[4] = ary[1];
                        Draw_buff[5] = ary[2];
                        Draw_buff[6] = Calculate_XOR_CheckSum(Draw_buff, 6);
                    }
                    else if (count == 3)
                    {
                        // A three-byte CCCMD_NoKey command gets length byte 0x85 and a zero
                        // inserted before its value. For example, {CCCMD_NoKey, 0x0b, 40} becomes
                        // 51 85 03, then CCCMD_NoKey, 0B, 00, 28, with the checksum in byte 7.
                        Draw_buff[0] = 0x51;  // Start +
                        Draw_buff[1] = 0x85;
                        Draw_buff[2] = 0x03;
                        Draw_buff[3] = ary[0];
                        Draw_buff[4] = ary[1];
                        Draw_buff[5] = 0x00;
                        Draw_buff[6] = ary[2];
                        Draw_buff[7] = Calculate_XOR_CheckSum(Draw_buff, 7);
                    }
                    else
                    {
                        // Any other count copies ary directly after the three header bytes and
                        // uses the computed length byte. This branch makes no checksum call, so
                        // every byte after the payload stays zero.
                        Draw_buff[0] = 0x51;  // Start +
                        Draw_buff[1] = length_byte;
                        Draw_buff[2] = 0x03;
                        for (n = 0; n < count; n++)
                        {
                            Draw_buff[3 + n] = ary[n];
                        }
                    }
                    // Marshal.SizeOf of a byte is 1, so the size is 32 and the whole buffer is
                    // sent on this path, whatever count is.
                    byte SZofin = System.Convert.ToByte(Marshal.SizeOf(Draw_buff[0]) * Draw_buff.Length);

                    IntPtr ptrin = Marshal.AllocHGlobal(SZofin);
                    
                    Marshal.Copy(Draw_buff, 0, ptrin, Draw_buff.Length);

                    int WR_ret;

                    // If the write returns nonzero, the HID device is reopened with Open_mutiHID
                    // and the write is tried once more. No third attempt follows.
                    WR_ret = HID_i2cwrite(ptrin, SZofin, 0x6E, 0x00);

                    if (WR_ret != 0)
                    {
                        Open_mutiHID(dev_realtek);

                        WR_ret = HID_i2cwrite(ptrin, SZofin, 0x6E, 0x00);
                    }
                    Marshal.FreeHGlobal(ptrin);
                }
            }
            else if (VIA_RealTek == 0 || VIA_RealTek == 2)
            {
                Draw_buff[0] = 0x6E;  //OSD Write Address
                Draw_buff[1] = 0x51;  // Start +
                // Same length rule as the Realtek generic frame: count 3 gives 0x80 + 3 + 1 =
                // 0x84. Here the 0x6E address is the first byte of the buffer, whereas the HID
                // path passes it as a separate argument.
                Draw_buff[2] = (byte)((byte)0x80 + count + 1);
                Draw_buff[3] = 0x03;

                for (n = 0; n < count; n++)
                {
                    Draw_buff[n + 4] = ary[n];
                }

                int SZofin = Marshal.SizeOf(Draw_buff[0]) * Draw_buff.Length;

                IntPtr ptrin = Marshal.AllocHGlobal(SZofin);

                // Only the header plus payload, count + 4 bytes, is copied and sent, although the
                // unmanaged block is 32 bytes.
                Marshal.Copy(Draw_buff, 0, ptrin, count + 4);
                // The finally frees the unmanaged block also when the handle check returns early
                // or a send call throws.
                try
                {
                    if (VIA_RealTek == 0)
                    {
                        // A missing USB handle returns from inside the try. The block is still
                        // freed, but the trailing 150 ms wait and the Novatek_run_flag reset are
                        // skipped.
                        if (dev == IntPtr.Zero)
                            return;

                        G_usb_control_msg(dev, 64, 178, 0, 0, ptrin, count + 4, 1000);
                    }

                    if (VIA_RealTek == 2)
                    {
                        // This transport wraps the call in 200 ms waits on both sides, adding 400
                        // ms to the common 150 ms wait.
                        Thread.Sleep(200);
                        Gen_SetOSD(dev_genesys, ptrin, count + 4);
                        Thread.Sleep(200);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(ptrin);
                }
            }

            // Every path that does not return early ends here, so each send blocks the caller at
            // least 150 ms and leaves Novatek_run_flag at 0.
            Thread.Sleep(150);
            Novatek_run_flag = 0;
        }
        /// <summary>
        /// Writes the brightness slider value as command {0x10, 0x00, value}. The change is ignored
        /// while the DyAC on button is highlighted; Dyac_OnOff_Click also disables this slider in
        /// that state. The test compares Brush references, so only the exact Col_Sel.Foreground
        /// instance counts as highlighted, not another brush of the same color.
        /// </summary>
        private void Brightness_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (DyAC_OnOff_on.Background == Col_Sel.Foreground)
            {
                return;
            }

            // While program_start_flag is not 1, a value change neither records nor sends
            // anything.
            if (program_start_flag == 1)
            {
                Brightness_val.Foreground = Col_Sel.Foreground;

                var slider = (Slider)sender;
                double sliderValue = slider.Value;

                byte[] ary_br = new byte[3];

                // The cast drops the fraction: a slider value of 49.7 sends 49, while
                // CurrentPage.Brightness below stores the double's text, 49.7.
                ary_br[0] = 0x10; ary_br[1] = 0x00; ary_br[2] = (byte)sliderValue;

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_br[0];
                XML2Save_temp.command[1] = ary_br[1];
                XML2Save_temp.command[2] = ary_br[2];

                // The command is appended to XML2CurrentPageData even when loading_page is
                // nonzero, so a page load records the setting without sending it to the monitor.
                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_br);       
                }

                // RealTimeSave is passed the key of the CurrentPage property just written.
                CurrentPage.Brightness = slider.Value.ToString();
                RealTimeSave("Brightness");
            }

        }

        /// <summary>
        /// Same pattern as brightness, using command {0x12, 0x00, value}, but gated on picture mode
        /// instead. When GetCurrentPictureMode returns 5, the change is ignored entirely. That
        /// check runs before the program_start_flag test, so it is queried on every change.
        /// </summary>
        private void Contrast_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            if (program_start_flag == 1)
            {
                Contrast_val.Foreground = Col_Sel.Foreground;

                var slider = (Slider)sender;
                double sliderValue = slider.Value;

                byte[] ary_cs = new byte[3];

                ary_cs[0] = 0x12; ary_cs[1] = 0x00; ary_cs[2] = (byte)sliderValue;

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_cs[0];
                XML2Save_temp.command[1] = ary_cs[1];
                XML2Save_temp.command[2] = ary_cs[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_cs);    
                }

                CurrentPage.Contrast = slider.Value.ToString();
                RealTimeSave("Contrast");
            }
        }

        /// <summary>
        /// Sends {CCCMD_NoKey, 0x0d, value}. Because the first byte is CCCMD_NoKey, the Realtek
        /// path frames it with the inserted zero byte. Unlike brightness, the stored text is the
        /// truncated byte, so a slider value of 49.7 is saved as 49.
        /// </summary>
        private void SuperResolution_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            if (program_start_flag == 1)
            {
                SuperResolution_val.Foreground = Col_Sel.Foreground;

                var slider = (Slider)sender;
                double sliderValue = slider.Value;

                byte[] ary_DC = new byte[3];

                ary_DC[0] = CCCMD_NoKey; ary_DC[1] = 0x0d; ary_DC[2] = (byte)sliderValue;

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_DC[0];
                XML2Save_temp.command[1] = ary_DC[1];
                XML2Save_temp.command[2] = ary_DC[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                
                if (loading_page == 0)
                {
                    SetOSD(3, ary_DC);
                }

                CurrentPage.SuperResolution = ary_DC[2].ToString();
                RealTimeSave("SuperResolution");
            }
        }

        /// <summary>
        /// Uses sub-command 0x0b, with the same flow and byte-based storage as super resolution.
        /// </summary>
        private void LowBlueLight_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            if (program_start_flag == 1)
            {
                LowBlueLight_val.Foreground = Col_Sel.Foreground;

                var slider = (Slider)sender;
                double sliderValue = slider.Value;

                byte[] ary_BL = new byte[3];
                ary_BL[0] = CCCMD_NoKey; ary_BL[1] = 0x0b; ary_BL[2] = (byte)sliderValue;

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_BL[0];
                XML2Save_temp.command[1] = ary_BL[1];
                XML2Save_temp.command[2] = ary_BL[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_BL);    
                }

                CurrentPage.LowBlueLight = ary_BL[2].ToString();
                RealTimeSave("LowBlueLight");
            }
        }

        /// <summary>
        /// Uses {0x87, 0x00, value}. Its first byte is not CCCMD_NoKey, so on the Realtek path it
        /// takes the fixed checksummed frame. CurrentPage keeps the slider's double text.
        /// </summary>
        private void Sharpness_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            if (program_start_flag == 1)
            {
                Sharpness_val.Foreground = Col_Sel.Foreground;

                var slider = (Slider)sender;
                double sliderValue = slider.Value;

                byte[] ary_sh = new byte[3];

                ary_sh[0] = 0x87; ary_sh[1] = 0x00; ary_sh[2] = (byte)sliderValue;

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_sh[0];
                XML2Save_temp.command[1] = ary_sh[1];
                XML2Save_temp.command[2] = ary_sh[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_sh);    
                }

                CurrentPage.Sharpness = slider.Value.ToString();
                RealTimeSave("Sharpness");
            }
        }

        /// <summary>
        /// Uses sub-command 0x02 under CCCMD_NoKey and stores the slider's double text as BlackEQ.
        /// </summary>
        private void BlackeQ_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            if (program_start_flag == 1)
            {
                BlackeQ_val.Foreground = Col_Sel.Foreground;

                var slider = (Slider)sender;
                double sliderValue = slider.Value;

                byte[] ary_blk = new byte[3];

                ary_blk[0] = CCCMD_NoKey; ary_blk[1] = 0x02; ary_blk[2] = (byte)sliderValue;

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_blk[0];
                XML2Save_temp.command[1] = ary_blk[1];
                XML2Save_temp.command[2] = ary_blk[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_blk);    
                }

                CurrentPage.BlackEQ = slider.Value.ToString();
                RealTimeSave("BlackEQ");
            }
        }

        /// <summary>
        /// Uses sub-command 0x08. The value is saved as ColorVibrance, both on CurrentPage and as
        /// the RealTimeSave key.
        /// </summary>
        private void Color_Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            if (program_start_flag == 1)
            {
                Color_val.Foreground = Col_Sel.Foreground;

                var slider = (Slider)sender;
                double sliderValue = slider.Value;

                byte[] ary_CLR = new byte[3];

                ary_CLR[0] = CCCMD_NoKey; ary_CLR[1] = 0x08; ary_CLR[2] = (byte)sliderValue;

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_CLR[0];
                XML2Save_temp.command[1] = ary_CLR[1];
                XML2Save_temp.command[2] = ary_CLR[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_CLR);    
                }

                CurrentPage.ColorVibrance = slider.Value.ToString();
                RealTimeSave("ColorVibrance");
            }
        }

        /// <summary>
        /// Maps selected index 0 to 5 onto the same byte value for sub-command 0x07. Any other
        /// index, including -1 when nothing is selected, returns before anything is recorded or
        /// sent.
        /// </summary>
        private void Gamma_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            byte[] ary_GMMA = new byte[3];

            ary_GMMA[0] = CCCMD_NoKey; ary_GMMA[1] = 0x07;

            if (program_start_flag == 1)
            {
                int gmma_temp = Gamma.SelectedIndex;

                switch (gmma_temp)
                {
                    case 0:
                        ary_GMMA[2] = 0x00;
                        break;
                    case 1:
                        ary_GMMA[2] = 0x01;
                        break;
                    case 2:
                        ary_GMMA[2] = 0x02;
                        break;
                    case 3:
                        ary_GMMA[2] = 0x03;
                        break;
                    case 4:
                        ary_GMMA[2] = 0x04;
                        break;
                    case 5: ary_GMMA[2] = 0x05; break;
                    default:
                        return;
                }

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_GMMA[0];
                XML2Save_temp.command[1] = ary_GMMA[1];
                XML2Save_temp.command[2] = ary_GMMA[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_GMMA);  
                }

                CurrentPage.Gamma = ary_GMMA[2].ToString();
                RealTimeSave("Gamma");
            }
        }

        /// <summary>
        /// When the list closes with index 3 selected, opens the UserRGB dialog modally, passing it
        /// the three device handles and the transport selector. ShowDialog blocks until the dialog
        /// closes; an RGBSetOK of 1 only writes OK to the console. The empty catch swallows any
        /// exception raised here, including one from the dialog.
        /// </summary>
        private void Color_temp_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                int current_temp_count = Color_temp.SelectedIndex;

                if (current_temp_count == 3)
                {
                    if (program_start_flag == 1)
                    {
                        UserRGB rgb_window = new UserRGB();
                        rgb_window.dev_genesys = this.dev_genesys;
                        rgb_window.dev_realtek = this.dev_realtek;
                        rgb_window.dev = this.dev;
                        rgb_window.VIA_Realtek = this.VIA_RealTek;
                        rgb_window.Topmost = true;
                        rgb_window.ShowDialog();

                        if (rgb_window.RGBSetOK == 1)
                        {
                            System.Console.Write("OK");
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Sends sub-command 0x03 with index 0 to 3 as its value. Index 3 is sent here as well; the
        /// dialog for it is opened by Color_temp_DropDownClosed.
        /// </summary>
        private void Color_temp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            if (program_start_flag == 1)
            {
                byte[] ary_CT = new byte[3];

                ary_CT[0] = CCCMD_NoKey; ary_CT[1] = 0x03;

                int ct_temp = Color_temp.SelectedIndex;

                switch (ct_temp)
                {
                    case 0:
                        ary_CT[2] = 0x00;
                        break;
                    case 1:
                        ary_CT[2] = 0x01;
                        break;
                    case 2:
                        ary_CT[2] = 0x02;
                        break;
                    case 3:
                        ary_CT[2] = 0x03;
                        break;
                    default:
                        return;
                }

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_CT[0];
                XML2Save_temp.command[1] = ary_CT[1];
                XML2Save_temp.command[2] = ary_CT[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_CT); 
                }

                CurrentPage.ColorTemp = ary_CT[2].ToString();
                RealTimeSave("ColorTemperature");
            }
        }

        /// <summary>
        /// Uses sub-command 0x09 with index 0 to 2. A 50 ms wait comes before the selection is
        /// read.
        /// </summary>
        private void Overdriver_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (5 == GetCurrentPictureMode())
            {
                return;
            }

            byte[] ary_OD = new byte[3];

            ary_OD[0] = CCCMD_NoKey; ary_OD[1] = 0x09;

            if (program_start_flag == 1)
            {
                Thread.Sleep(50);

                var OD_selected = Overdriver.SelectedIndex;

                switch (OD_selected)
                {
                    case 0:
                        ary_OD[2] = 0x00;
                        break;
                    case 1:
                        ary_OD[2] = 0x01;
                        break;
                    case 2:
                        ary_OD[2] = 0x02;
                        break;
                    default:
                        return;
                }

                OSDSet_Struct XML2Save_temp = new OSDSet_Struct();

                XML2Save_temp.count = 3;
                XML2Save_temp.command[0] = ary_OD[0];
                XML2Save_temp.command[1] = ary_OD[1];
                XML2Save_temp.command[2] = ary_OD[2];

                XML2CurrentPageData.Add(XML2Save_temp);

                if (loading_page == 0)
                {
                    SetOSD(3, ary_OD);   
                }
                CurrentPage.Overdrive = ary_OD[2].ToString();
                RealTimeSave("OverDrive");
            }
        }

        /// <summary>
        /// Differs from the handlers above: it skips the picture-mode check, ignores loading_page,
        /// does not append to XML2CurrentPageData and calls no RealTimeSave. It sends sub-command
        /// 0x19 with index 0 or 1 and updates only CurrentPage.
        /// </summary>
        private void DASH_Location_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (program_start_flag == 1)
            {
                byte[] ary_DASH = new byte[3];

                ary_DASH[0] = CCCMD_NoKey; ary_DASH[1] = 0x19;

                if (program_start_flag == 1)
                {

                    int DASH_selected = DASH_Location.SelectedIndex;

                    switch (DASH_selected)
                    {
                        case 0:
                            ary_DASH[2] = 0x00;
                            break;
                        case 1:
                            ary_DASH[2] = 0x01;
                            break;
                        default:
                            return;
                    }

                    SetOSD(3, ary_DASH);
                    CurrentPage.DashBoardLocation = ary_DASH[2].ToString();
                }
            }
        }
        /// <summary>
        /// Hides the tray icon before disposing it. Window_Closed_GSync below performs the same two
        /// steps.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            trayIcon.Visible = false;
            trayIcon.Dispose();
        }

        private void Window_Closed_GSync(object sender, EventArgs e)
        {
            trayIcon.Visible = false;
            trayIcon.Dispose();
        }

        /// <summary>
        /// Toggles FreeSync on sub-command 0x0c, reading the current state from which of its two
        /// buttons holds Col_Sel.Foreground; if neither does, nothing happens. Turning it off sends
        /// 0 at once. Turning it on first turns DyAC off if its on button is highlighted, so
        /// FreeSync is not switched on while DyAC shows on.
        /// </summary>
        private void FreeSync_Click(object sender, RoutedEventArgs e)
        {
            byte[] ary_freesync = new byte[3];

            ary_freesync[0] = CCCMD_NoKey; ary_freesync[1] = 0x0c;

            if (FreeSync_on.Background == Col_Sel.Foreground)
            {
                FreeSync_off.Background = Col_Sel.Foreground;
                FreeSync_on.Background = Col_Sel.Background;

                ary_freesync[1] = 0x0c;
                ary_freesync[2] = 0x00;

                SetOSD(3, ary_freesync);
                CurrentPage.FreeSync = ary_freesync[2].ToString();
                RealTimeSave("FreeSync");

            }
            else if (FreeSync_off.Background == Col_Sel.Foreground)
            {
                // Mirrors the off branch of Dyac_OnOff_Click: hides the covers, re-enables the
                // brightness slider, greys the label, sends {CCCMD_NoKey, 0x0a, 0} and saves Dyac
                // as 0.
                if (DyAC_OnOff_on.Background == Col_Sel.Foreground)
                {
                    DyAC_OnOff_off.Background = Col_Sel.Foreground;
                    DyAC_OnOff_off.Opacity = 1;
                    DyAC_OnOff_on.Background = Col_Sel.Background;

                    aim_cover.Visibility = Visibility.Hidden;
                    aim_cover2.Visibility = Visibility.Hidden;
                    Brightness_Slider.IsEnabled = true;
                    aim_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    ary_freesync[1] = 0x0a;
                    ary_freesync[2] = 0x00;

                    SetOSD(3, ary_freesync);
                    CurrentPage.Dyac = ary_freesync[2].ToString();
                    RealTimeSave("Dyac");

                    // Waits 600 ms, then polls GetCurrentDyacOn once a second until it reports 0,
                    // for at most 20 further reads, then waits one more second. In the worst case
                    // this blocks about 21.6 s before FreeSync is touched.
                    Thread.Sleep(600);
                    ushort have_value2 = GetCurrentDyacOn();

                    for (int i = 0; (have_value2 != 0) && i < 20; have_value2 = GetCurrentDyacOn(), i++)
                    {
                        Thread.Sleep(1000);
                    }

                    Thread.Sleep(1000);
                }

                FreeSync_on.Background = Col_Sel.Foreground;
                FreeSync_off.Background = Col_Sel.Background;

                ary_freesync[1] = 0x0c;
                ary_freesync[2] = 0x01;

                // After sending 1, the state is read back after 600 ms. The command is sent a
                // second time if the monitor does not report 1, and the page records 1 either way.
                SetOSD(3, ary_freesync);

                Thread.Sleep(600);
                ushort have_value = GetCurrentFreeSync();

                if (have_value != 1)
                {
                    ary_freesync[1] = 0x0c;
                    ary_freesync[2] = 0x01;
                    SetOSD(3, ary_freesync);
                }

                CurrentPage.FreeSync = ary_freesync[2].ToString();
                RealTimeSave("FreeSync");
            }
        }

        /// <summary>
        /// Toggles DyAC on sub-command 0x0a. Unlike FreeSync_Click, the branch comes from the
        /// monitor's reported state rather than the buttons: a reading of 0 turns it on, and any
        /// other reading turns it off.
        /// </summary>
        private void Dyac_OnOff_Click(object sender, RoutedEventArgs e)
        {
            int loop_cnt = 0;
            ushort have_value = 0;

            byte[] Dyac_tmp = new byte[3];

            Dyac_tmp[0] = CCCMD_NoKey; Dyac_tmp[1] = 0x0a;

            // Novatek_run_flag is held at 1 only around this first read.
            Novatek_run_flag = 1;
            ushort have_value_for_check = GetCurrentDyacOn();
            Novatek_run_flag = 0;

            if (have_value_for_check == 0)
            {
                // If HDR reads 1, the click is ignored and nothing changes, in the UI or on the
                // monitor.
                HDR_Flag = GetCurrentHDR();
                
                if (HDR_Flag == 1)
                {
                    return;
                } 
                // FreeSync is switched off and confirmed first: a one-second wait, then up to 10
                // further reads one second apart until it reports 0, and 0 is saved.
                if (FreeSync_on.Background == Col_Sel.Foreground)
                {
                    FreeSync_off.Background = Col_Sel.Foreground;
                    FreeSync_on.Background = Col_Sel.Background;
                    freesync_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    Dyac_tmp[1] = 0x0c;
                    Dyac_tmp[2] = 0x00;
                    SetOSD(3, Dyac_tmp);
                    Thread.Sleep(1000);
                    have_value = GetCurrentFreeSync();

                    loop_cnt = 0;
                    for (; (have_value != 0) && (loop_cnt < 10); have_value = GetCurrentFreeSync(), loop_cnt++)
                    {
                        Thread.Sleep(1000);
                    }

                    CurrentPage.FreeSync = Dyac_tmp[2].ToString();
                    RealTimeSave("FreeSync");
                }

                // The UI shows DyAC as on, and the brightness slider is disabled, before the
                // command is sent.
                DyAC_OnOff_on.Background = Col_Sel.Foreground;
                DyAC_OnOff_on.Opacity = 1;
                DyAC_OnOff_off.Background = Col_Sel.Background;
                DyAC_OnOff_off.Opacity = 0.4;

                aim_cover.Visibility = Visibility.Visible;
                aim_cover2.Visibility = Visibility.Visible;
                Brightness_Slider.IsEnabled = false;
                aim_label.Foreground = Col_Sel.Foreground;

                #region Dynamic Response Optimization On

                Dyac_tmp[2] = 0x01;
                Dyac_tmp[1] = 0x0a;
                SetOSD(3, Dyac_tmp);
                CurrentPage.Dyac = Dyac_tmp[2].ToString();
                RealTimeSave("Dyac");
                Thread.Sleep(300);

                // Confirms the switch: up to 3 extra reads 600 ms apart, waiting for 1, then one
                // more read. If that read gives 0, it reads once more after 300 ms.
                have_value = GetCurrentDyacOn();
                loop_cnt = 0;
                for (; (have_value != 1) && (loop_cnt < 3); have_value = GetCurrentDyacOn(), loop_cnt++)
                {
                    Thread.Sleep(600);
                }

                have_value = GetCurrentDyacOn();
                if (have_value == 0)
                {
                    Thread.Sleep(300);
                    have_value = GetCurrentDyacOn();
                }

                // A reading of 0, or above 10, counts as a failed switch: the buttons, covers,
                // slider and saved page are set back to off, but this branch sends no off command.
                // Readings of 1 to 10 leave DyAC shown as on.
                if (have_value == 0 || have_value > 10)
                {
                    DyAC_OnOff_off.Background = Col_Sel.Foreground;
                    DyAC_OnOff_off.Opacity = 1;
                    DyAC_OnOff_on.Background = Col_Sel.Background;
                    aim_cover.Visibility = Visibility.Hidden;
                    aim_cover2.Visibility = Visibility.Hidden;
                    Brightness_Slider.IsEnabled = true;
                    aim_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    Dyac_tmp[1] = 0x0a;
                    Dyac_tmp[2] = 0x00;

                    CurrentPage.Dyac = Dyac_tmp[2].ToString();
                    RealTimeSave("Dyac");
                    return;
                }

                #endregion

            }
            else
            {
                // In the off branch, the UI is restored first; then 0 is sent, and it is saved
                // after 300 ms.
                DyAC_OnOff_off.Background = Col_Sel.Foreground;
                DyAC_OnOff_off.Opacity = 1;
                DyAC_OnOff_on.Background = Col_Sel.Background;
                aim_cover.Visibility = Visibility.Hidden;
                aim_cover2.Visibility = Visibility.Hidden;
                Brightness_Slider.IsEnabled = true;
                aim_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                Dyac_tmp[2] = 0x00;
                Dyac_tmp[1] = 0x0a;
                SetOSD(3, Dyac_tmp);

                Thread.Sleep(300);
                CurrentPage.Dyac = Dyac_tmp[2].ToString();
                RealTimeSave("Dyac");

                // This polls for up to about one second until the monitor reports off; the result
                // is not used.
                have_value = GetCurrentDyacOn();
                loop_cnt = 0;
                for (; (have_value != 0) && (loop_cnt < 10); have_value = GetCurrentDyacOn(), loop_cnt++)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Toggles the crosshair on sub-command 0x37, then sends the resulting value and passes it
        /// to Show_Crosshair. If neither button is highlighted, the value byte is still 0 from the
        /// array's creation, so 0 is sent. No RealTimeSave is made; only
        /// CurrentPage.Crosshair_index changes.
        /// </summary>
        private void Crosshair_Click(object sender, RoutedEventArgs e)
        {
            byte[] ary_crosshair = new byte[3];

            ary_crosshair[0] = CCCMD_NoKey; ary_crosshair[1] = 0x37;

            if (Crosshair_off.Background == Col_Sel.Foreground)
            {
                Crosshair_on.Background = Col_Sel.Foreground;
                Crosshair_off.Background = Col_Sel.Background;
                cross_grp.Opacity = 1;
                crosshair_label.Foreground = Col_Sel.Foreground;

                // Turning on reuses the index the monitor reports; for example, a report of 3
                // sends 3 and leaves the outlines unchanged. A report of 0 falls back to index 1,
                // which the UI marks by outlining cro4 and setting cross_hair_select to Cross4.
                ushort have_value = GetCurrentCrosshair();
                current_crosshair_index = have_value;
                if (current_crosshair_index != -1 && current_crosshair_index != 0x00)
                {
                    ary_crosshair[2] = (byte)current_crosshair_index;
                }
                else
                {
                    ary_crosshair[2] = 0x01;
                    current_crosshair_index = 0x01;
                    cro4.BorderBrush = Brushes.White;
                    cro4.BorderThickness = new Thickness(1, 1, 1, 1);

                    cro1.BorderBrush = null;
                    cro2.BorderBrush = null;
                    cro3.BorderBrush = null;
                    cross_hair_select = "Cross4";
                }

                CurrentPage.Crosshair_index = ary_crosshair[2].ToString();
            }
            else if (Crosshair_on.Background == Col_Sel.Foreground)
            {
                Crosshair_off.Background = Col_Sel.Foreground;
                Crosshair_on.Background = Col_Sel.Background;
                crosshair_label.Foreground = Col_Sel.Foreground;

                cross_grp.Opacity = 1;

                // The reading taken here is discarded; the value sent is always 0.
                GetCurrentCrosshair();

                ary_crosshair[2] = 0x00;

                CurrentPage.Crosshair_index = "0";

                cro1.BorderBrush = null;
                cro2.BorderBrush = null;
                cro3.BorderBrush = null;
                cro4.BorderBrush = null;
            }

            SetOSD(3, ary_crosshair);
            Show_Crosshair(ary_crosshair[2]);
        }

        /// <summary>
        /// Disables the same PIP/PBP controls as the off branch of PIP_PBP_ON_Click and gives the
        /// PBP and PIP buttons the Col_Sel.Background look. It sends nothing, and it leaves the
        /// foregrounds, PIP_PBP_on_off_flag and TransBorder unchanged.
        /// </summary>
        public void PIP_PBP_GrayORNot(int gray)
        {
            PBP_OnOff.IsEnabled = false;
            PBPSource.IsEnabled = false;
            PBP_OnOff.Background = Col_Sel.Background;
            PIP_OnOff.IsEnabled = false;
            DisplaySW.IsEnabled = false;
            AudioSW.IsEnabled = false;
            PIP_Size.IsEnabled = false;
            PIP_Location.IsEnabled = false;
            PIP_OnOff.Background = Col_Sel.Background;
        }

        /// <summary>
        /// Switches the PIP/PBP group on or off; three Monitor_Model values ignore the click.
        /// Turning it off sends {CCCMD_NoKey, 0x0e, 0}. Turning it on sends no 0x0e command itself
        /// and only enables the controls; PBP_OnOff_Click sends the mode value later.
        /// </summary>
        private void PIP_PBP_ON_Click(object sender, RoutedEventArgs e)
        {
            if (Monitor_Model == "GBT2708" || Monitor_Model == "GBT270A" || Monitor_Model == "GBT2709")
                return;
            
            byte[] ary_pip_pbp = new byte[3];
            ary_pip_pbp[0] = CCCMD_NoKey; ary_pip_pbp[1] = 0x0e;

            if (PIP_PBP_ON_on.Background == Col_Sel.Foreground)
            {
                PIP_PBP_ON_off.Background = Col_Sel.Foreground;
                PIP_PBP_ON_on.Background = Col_Sel.Background;
                pip_label.Foreground = System.Windows.Media.Brushes.White;

                // PBP_OnOff_Click acts only while this flag is 1.
                PIP_PBP_on_off_flag = 0;

                ary_pip_pbp[2] = 0x00;
                SetOSD(3, ary_pip_pbp);
                Thread.Sleep(300);

                // Only CurrentPage is updated; RealTimeSave is not called for this setting.
                CurrentPage.PIP_PBP_On = "0";

                PBP_OnOff.IsEnabled = false;
                PBPSource.IsEnabled = false;
                PBP_OnOff.Background = Col_Sel.Background;
                PBP_OnOff.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                PIP_OnOff.IsEnabled = false;
                DisplaySW.IsEnabled = false;
                AudioSW.IsEnabled = false;
                PIP_Size.IsEnabled = false;
                PIP_Location.IsEnabled = false;
                PIP_OnOff.Background = Col_Sel.Background;
                PIP_OnOff.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                // TransBorder is shown while the group is off and hidden again in the on branch.
                TransBorder.Visibility = Visibility.Visible;
            }
            else if (PIP_PBP_ON_off.Background == Col_Sel.Foreground)
            {
                // Turning on is refused if HDR reads 1; that check comes after a one-second wait.
                HDR_Flag = GetCurrentHDR();
                Thread.Sleep(1000);
                if (HDR_Flag == 1)
                {
                    return;
                }

                // FreeSync is always shown as off. The off command and its confirmation poll, up
                // to ten more one-second reads, run only if the monitor reported FreeSync as
                // nonzero. The page saves 0 either way.
                ushort have_value = GetCurrentFreeSync();
                Thread.Sleep(300);
                FreeSync_off.Background = Col_Sel.Foreground;
                FreeSync_on.Background = Col_Sel.Background;
                freesync_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                ary_pip_pbp[1] = 0x0c;
                ary_pip_pbp[2] = 0x00;
                if (have_value != 0)
                {
                    SetOSD(3, ary_pip_pbp);
                
                    Thread.Sleep(600);
                    have_value = GetCurrentFreeSync();

                    for (int i = 0; (have_value != 0) && (i < 10); have_value = GetCurrentFreeSync(), i++)
                    {
                        Thread.Sleep(1000);
                    }
                }

                CurrentPage.FreeSync = ary_pip_pbp[2].ToString();
                RealTimeSave("FreeSync");

                PIP_PBP_ON_on.Background = Col_Sel.Foreground;
                PIP_PBP_ON_off.Background = Col_Sel.Background;
                pip_label.Foreground = Col_Sel.Foreground;

                PBP_OnOff.Opacity = 1;
                PIP_OnOff.Opacity = 1;
                DisplaySW.Opacity = 1;
                AudioSW.Opacity = 1;

                PIP_PBP_on_off_flag = 1;
                PBP_OnOff.IsEnabled = true;
                PBPSource.IsEnabled = true;
                DisplaySW.IsEnabled = true;
                AudioSW.IsEnabled = true;
                PIP_OnOff.IsEnabled = true;
                PIP_Size.IsEnabled = true;
                PIP_Location.IsEnabled = true;
                TransBorder.Visibility = Visibility.Hidden;
                AudioSW.Opacity = 1;
                DisplaySW.Opacity = 1;

                // The MouseLeave handlers are called with a null sender and null args to refresh
                // the three groups' visuals, so those handlers must not read either argument.
                pipsource_grp_MouseLeave(null, null);
                pipsize_grp_MouseLeave(null, null);
                piplocation_grp_MouseLeave(null, null);
            }
        }

        /// <summary>
        /// Toggles PBP on sub-command 0x0e between 0 and 2. It does nothing when HDR reads 1, or
        /// when PIP_PBP_ON_Click has not set PIP_PBP_on_off_flag to 1.
        /// </summary>
        private void PBP_OnOff_Click(object sender, RoutedEventArgs e)
        {
            HDR_Flag = GetCurrentHDR();

            if (HDR_Flag == 1)
            {
                return;
            }

            if (PIP_PBP_on_off_flag == 1)
            {
                byte[] ary_pip_pbp = new byte[3];

                ary_pip_pbp[0] = CCCMD_NoKey; ary_pip_pbp[1] = 0x0e;


                // Switching PBP off sends value 0 on subcommand 0x0e and keeps "0" in the page.
                if (PBP_OnOff.Background == Col_Sel.Foreground)
                {
                    ary_pip_pbp[2] = 0x00;
                    SetOSD(3, ary_pip_pbp);
                    CurrentPage.PIP_PBP_On = "0";
                    PBP_OnOff.Background = Col_Sel.Background;
                    PBP_OnOff.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    PIP_cover.Visibility = Visibility.Hidden;
                }
                else if (PBP_OnOff.Background == Col_Sel.Background)
                {
                    // Before PBP goes on, FreeSync is sent off without first reading its state,
                    // unlike in PIP_PBP_ON_Click. It is then polled for up to 10 further seconds
                    // until it reads 0.
                    FreeSync_off.Background = Col_Sel.Foreground;
                    FreeSync_on.Background = Col_Sel.Background;
                    freesync_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    ary_pip_pbp[1] = 0x0c;
                    ary_pip_pbp[2] = 0x00;
                    SetOSD(3, ary_pip_pbp);

                    Thread.Sleep(600);
                    ushort have_value = GetCurrentFreeSync();

                    for (int i = 0; (have_value != 0) && (i < 10); have_value = GetCurrentFreeSync(), i++)
                    {
                        Thread.Sleep(1000);
                    }

                    CurrentPage.FreeSync = ary_pip_pbp[2].ToString();
                    RealTimeSave("FreeSync");


                    PBP_OnOff.Background = Col_Sel.Foreground;
                    PBP_OnOff.Foreground = Brushes.White;

                    // After a 200 ms gap, mode value 2 is sent, followed by a one-second wait.
                    // CurrentPage stores 2 for this mode, but RealTimeSave is not called.
                    Thread.Sleep(200);
                    ary_pip_pbp[1] = 0x0e;
                    ary_pip_pbp[2] = 0x02;
                    SetOSD(3, ary_pip_pbp);
                    Thread.Sleep(1000);
                    CurrentPage.PIP_PBP_On = "2";

                    // The PIP button is reset to its off look, and PIP_cover is shown while PBP is
                    // on; the off branch above hides it again.
                    PIP_OnOff.Background = Col_Sel.Background;
                    PIP_OnOff.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    PIP_cover.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
