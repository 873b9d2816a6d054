/*
 * Drives a monitor's picture-in-picture, picture-by-picture, display and audio switch,
 * refresh-rate and game-timer settings, and feeds a hardware dashboard on the monitor's OSD with
 * PC sensor readings. Each control builds a short byte command that starts with CCCMD_NoKey and
 * sends it through SetOSD, and usually stores the sent value as a string in CurrentPage. The
 * dashboard path starts in DASH_On_Click, which runs StartDashboardTimer. Each one-second tick of
 * that timer goes to Show_siv, which starts a BackgroundWorker that calls Get_SIV; Get_SIV runs an
 * external sensor tool, parses its XML through DisplayNodes_HW, and SendSIV pushes each value to
 * the monitor. Shared int flags coordinate this: lock_flag makes polls skip while a toggle or the
 * settings dialog runs, Get_SIV_flag makes a tick skip while a poll is still in progress, and the
 * list handlers send only once program_start_flag is 1.
 */
using Microsoft.Win32;
using picker;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using System.Management;
using System.Threading;
using System.Windows.Threading;

using System.Security.Cryptography;

namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
    
        /// <summary>
        /// This handler turns picture-in-picture on or off (value 0 on 0x0E). The monitor needs
        /// FreeSync off first, so FreeSync is switched off and polled until it reports 0 before the
        /// PIP command goes out.
        /// </summary>
        private void PIP_OnOff_Click(object sender, RoutedEventArgs e)
        {
            // HDR is read fresh on every click. While it reports 1, the click changes nothing,
            // neither the button nor the monitor.
            HDR_Flag = GetCurrentHDR();
            if (HDR_Flag == 1)
            {
                return;
            }
            // The click acts only when PIP_PBP_on_off_flag is 1; otherwise it is ignored without
            // any feedback.
            if (PIP_PBP_on_off_flag == 1)
            {
                byte[] writebuffer = new byte[3];
                writebuffer[0] = CCCMD_NoKey;
                writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETPIP_onoff;

                // The button's state is kept in its own brush. A Col_Sel.Foreground background
                // means PIP is on and Col_Sel.Background means off. A brush that matches neither
                // skips both branches, so nothing is sent.
                if (PIP_OnOff.Background == Col_Sel.Foreground) //  off
                {
                    // Turning PIP off sends only the PIP command. FreeSync is not switched back on
                    // here, and the PBP source list is not touched.
                    writebuffer[2] = 0;
                    SetOSD(3, writebuffer);
                    CurrentPage.PIP_PBP_On = "0";
                    PIP_OnOff.Background = Col_Sel.Background;
                    PIP_OnOff.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                }
                else if (PIP_OnOff.Background == Col_Sel.Background)
                {
                    // The FreeSync buttons are redrawn as off before the command is sent, so the
                    // UI already shows the new state while the monitor settles.
                    FreeSync_off.Background = Col_Sel.Foreground;
                    FreeSync_on.Background = Col_Sel.Background;
                    freesync_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    writebuffer[1] = 0x0C;
                    writebuffer[2] = 0;
                    SetOSD(3, writebuffer);
                    // In the worst case the UI thread blocks for 600 ms plus ten more reads 1 s
                    // apart, about 10.6 s, and the window does not repaint during that time. If
                    // FreeSync still does not read 0 after the tenth retry, the loop ends and PIP
                    // is turned on anyway.
                    Thread.Sleep(600);
                    ushort tmp2 = GetCurrentFreeSync();
                    for (int check_cnt = 0; (tmp2 != 0) && (check_cnt < 10); check_cnt++)
                    {
                        Thread.Sleep(1000);
                        tmp2 = GetCurrentFreeSync();
                    }

                    // writebuffer[2] still holds 0 at this point, so the stored FreeSync setting
                    // is "0", and it is saved at once through RealTimeSave.
                    CurrentPage.FreeSync = writebuffer[2].ToString();
                    RealTimeSave("FreeSync");

                    PIP_cover.Visibility = Visibility.Hidden;
                    PIP_OnOff.Background = Col_Sel.Foreground;
                    PIP_OnOff.Foreground = Brushes.White;

                    // The buffer is reused for the PIP command: byte 1 is set back from the
                    // FreeSync command to the PIP on/off command before the value 1 is sent.
                    Thread.Sleep(200);
                    writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETPIP_onoff;
                    writebuffer[2] = 1;
                    CurrentPage.PIP_PBP_On = "1";
                    SetOSD(3, writebuffer);
                    Thread.Sleep(1000);

                    // Whenever PIP goes on, the PBP button is shown as off.
                    PBP_OnOff.Background = Col_Sel.Background;
                    PBP_OnOff.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    GetUIValue.CurrentPBPSouce = GetCurrentPBPSouce();
                    // The handler is detached while the list is synced to the source the monitor
                    // reports. Without this, setting SelectedIndex would fire
                    // PBPSource_SelectionChanged and send a source command back. It is attached
                    // again after the sync.
                    PBPSource.SelectionChanged -= PBPSource_SelectionChanged;
                    // These two model strings have a fourth input (code 4, list index 3); the
                    // other models have three. Codes map to list indexes as 2→0, 0→1, 1→2 and 4→3.
                    // For example, a reported code of 1 selects index 2. A code outside the table
                    // leaves the current selection as it is.
                    if (Monitor_Model == "GBT270C" || Monitor_Model == "GBT270D")
                    {
                        switch (GetUIValue.CurrentPBPSouce)
                         {
                             case 0x00:
                                PBPSource.SelectedIndex = 1;
                                break;
                             case 0x01:
                                PBPSource.SelectedIndex = 2;
                                break;
                             case 0x02:
                                PBPSource.SelectedIndex = 0;
                                break;
                            case 0x04:
                                PBPSource.SelectedIndex = 3;
                                break;
                         }
                    }
                    else
                    {
                        // Three-input mapping, the same table without code 4. On these models a
                        // reported 4 leaves the selection unchanged.
                        switch (GetUIValue.CurrentPBPSouce)
                        {
                            case 0x00:
                                PBPSource.SelectedIndex = 1;
                                break;
                            case 0x01:
                                PBPSource.SelectedIndex = 2;
                                break;
                            case 0x02:
                                PBPSource.SelectedIndex = 0;
                                break;
                        }

                    }

                    PBPSource.SelectionChanged += PBPSource_SelectionChanged;


                }
            }
        }

        /// <summary>
        /// The list index maps to a monitor source code, the inverse of the table in
        /// PIP_OnOff_Click: index 0 sends 2, index 1 sends 0, index 2 sends 1, and index 3 sends 4
        /// on the models with four inputs.
        /// </summary>
        private void PBPSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Like the other list handlers, this one does nothing while HDR reads 1.
            HDR_Flag = GetCurrentHDR();
            if (HDR_Flag == 1)
            {
                return;
            }
            byte[] writebuffer = new byte[3];
            writebuffer[0] = CCCMD_NoKey;
            writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETPBP_SRC;

            // Until program_start_flag is 1, selection changes, such as the initial filling of the
            // list, send nothing to the monitor.
            if (program_start_flag == 1)
            {
                int index = PBPSource.SelectedIndex;

                if (Monitor_Model == "GBT270C" || Monitor_Model == "GBT270D")
                {
                    switch (index)
                    {
                        case 0: writebuffer[2] = 2; break;//DP2
                        case 1: writebuffer[2] = 0; break;  //DP1
                        case 2: writebuffer[2] = 1; break;//HDMI
                        case 3: writebuffer[2] = 4; break;//USBC
                        // The default case also covers index -1 (nothing selected): the method
                        // returns before anything is sent or stored.
                        default: return;
                    }
                }

                else
                {
                    switch (index)
                    {
                        case 0: writebuffer[2] = 2; break;//DP2
                        case 1: writebuffer[2] = 0; break;  //DP1
                        case 2: writebuffer[2] = 1; break;//HDMI
                        default: return;

                    }
                }

                   
                SetOSD(3, writebuffer);
                // The stored value is the source code, not the list index. For example, picking
                // index 3 stores "4".
                CurrentPage.PBPSource = writebuffer[2].ToString();
            }
        }

        /// <summary>
        /// Sends the PIP size picked in the list. The index order is the reverse of the code: index
        /// 0 sends 2, index 1 sends 1 and index 2 sends 0. Nothing is sent while HDR reads 1,
        /// before program_start_flag is 1, or for an index outside 0–2.
        /// </summary>
        private void PIP_Size_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HDR_Flag = GetCurrentHDR();
            if (HDR_Flag == 1)
            {
                return;
            }
            byte[] writebuffer = new byte[3];
            writebuffer[0] = CCCMD_NoKey;
            writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETPIP_SIZE;

            if (program_start_flag == 1)
            {
                int index = PIP_Size.SelectedIndex;
                switch (index)
                {
                    case 0: writebuffer[2] = 2; break;
                    case 1: writebuffer[2] = 1; break;
                    case 2: writebuffer[2] = 0; break;
                    default: return;

                }
                SetOSD(3, writebuffer);
                CurrentPage.PIPSize = writebuffer[2].ToString();
            }
        }

        /// <summary>
        /// Sends the PIP location. List index and code are the same value, 0 to 3; any other index,
        /// including -1, returns without sending. The code is stored in CurrentPage.PIPLOcation.
        /// </summary>
        private void PIP_Location_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            HDR_Flag = GetCurrentHDR();
            if (HDR_Flag == 1)
            {
                return;
            }
            byte[] writebuffer = new byte[3];
            writebuffer[0] = CCCMD_NoKey;
            writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETPIP_Location;
            if (program_start_flag == 1)
            {
                int index = PIP_Location.SelectedIndex;
                switch (index)
                {
                    case 0: writebuffer[2] = 0; break;
                    case 1: writebuffer[2] = 1; break;
                    case 2: writebuffer[2] = 2; break;
                    case 3: writebuffer[2] = 3; break;
                    default: return;

                }
                SetOSD(3, writebuffer);
                CurrentPage.PIPLOcation = writebuffer[2].ToString();
            }
        }


        /// <summary>
        /// Toggles the display switch from the button's current brush, redraws the button, and then
        /// sends 1 for on or 0 for off. HDR reading 1 blocks it, as in the PIP handlers.
        /// </summary>
        private void DisplaySW_Click(object sender, RoutedEventArgs e)
        {
            HDR_Flag = GetCurrentHDR();
            if (HDR_Flag == 1)
            {
                return;
            }
            byte[] writebuffer = new byte[3];
            writebuffer[0] = CCCMD_NoKey;
            writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETDisplaySW_onoff;

            // If the background matches neither brush, byte 2 keeps its default 0, so an off
            // command is sent and "0" is stored.
            if (DisplaySW.Background == Col_Sel.Foreground)
            {
                DisplaySW.Background = Col_Sel.Background;
                DisplaySW.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                writebuffer[2] = 0;
            }
            else if (DisplaySW.Background == Col_Sel.Background)
            {
                DisplaySW.Background = Col_Sel.Foreground;
                DisplaySW.Foreground = Brushes.White;
                writebuffer[2] = 1;
            }
            SetOSD(3, writebuffer);
            CurrentPage.DisplaySW = writebuffer[2].ToString();
        }

        /// <summary>
        /// Unlike the display switch, this handler has no HDR check. Each toggle sends two commands
        /// with the same value: the audio on/off command and then, after 150 ms, the audio switch
        /// command.
        /// </summary>
        private void AudioSW_Click(object sender, RoutedEventArgs e)
        {
            byte[] writebuffer = new byte[3];
            writebuffer[0] = CCCMD_NoKey;
            writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETAudioSW_onoff;

            if (AudioSW.Background == Col_Sel.Foreground)
            {
                AudioSW.Background = Col_Sel.Background;
                AudioSW.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETAudioSW_onoff;
                writebuffer[2] = 0;
                SetOSD(3, writebuffer);
                Thread.Sleep(150);

                writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETAudioSW;
                writebuffer[2] = 0;
                SetOSD(3, writebuffer);

            }
            else if (AudioSW.Background == Col_Sel.Background)
            {
                AudioSW.Background = Col_Sel.Foreground;
                AudioSW.Foreground = Brushes.White;
                writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETAudioSW_onoff;
                writebuffer[2] = 1;
                SetOSD(3, writebuffer);
                Thread.Sleep(150);

                writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETAudioSW;
                writebuffer[2] = 1;
                SetOSD(3, writebuffer);
                

            }
            SetOSD(3, writebuffer);
            // The stored value is the one that was last sent: "1" when the button turned on, "0"
            // when it turned off.
            CurrentPage.AudioSW = writebuffer[2].ToString();
        }

        /// <summary>
        /// Starts the one-second polling timer with Show_siv as its tick handler. timer1_is_running
        /// keeps a second call from starting it again while it is marked running; the stop paths in
        /// this class set the flag back to 0.
        /// </summary>
        public void StartDashboardTimer()
        {
            if (timer1_is_running == 0)
            {
                timer1.Tick += new EventHandler(Show_siv);
                timer1.Interval = TimeSpan.FromSeconds(1);
                timer1.Start();
                timer1_is_running = 1;
            }
        }
        /// <summary>
        /// Toggles the monitor's dashboard. It reads the monitor's current dashboard state and
        /// sends the opposite. Turning it on restarts the polling setup; turning it off stops the
        /// timer.
        /// </summary>
        private void DASH_On_Click(object sender, RoutedEventArgs e)
        {
            // lock_flag is held at 1 for the whole toggle, so any Get_SIV tick that starts
            // meanwhile returns without polling.
            lock_flag = 1;
            byte[] writebuffer = new byte[3];
            writebuffer[0] = CCCMD_NoKey;
            writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETDashBoardOn;
            // Novatek_run_flag is 1 only around the state read.
            Novatek_run_flag = 1;
            ushort tmp = GetCurrentDASHOn();
            // A reading above 100 is treated as a failed read and is retried once. The retried
            // value is used whatever it is.
            if (tmp > 100)
            {
                tmp = GetCurrentDASHOn();
            }
            Novatek_run_flag = 0;
            // 0 from the monitor means the dashboard is off, so this branch turns it on by sending
            // 1.
            if (tmp == 0)  // OFF
            {
                DASH_On_on.Background = Col_Sel.Foreground;
                DASH_On_off.Background = Col_Sel.Background;
                dashboard_label.Foreground = Col_Sel.Foreground;
                writebuffer[2] = 1;
                SetOSD(3, writebuffer);

                // A previous dashboard thread that is still alive is ended and joined, and the
                // timer is stopped, before new ones are created. The timer is stopped only in this
                // case.
                if (Dash_thread != null && Dash_thread.IsAlive)
                {
                    Dash_thread.Abort();
                    Dash_thread.Join();
                    timer1.Stop();
                    timer1_is_running = 0;
                }
                // The DPI thread starts first and both status reads run on the UI thread; only
                // then does a new background thread call StartDashboardTimer.
                DPI_thread = new Thread(dpi_support_func);
                DPI_thread.IsBackground = true;
                DPI_thread.Start();
                GetCurrent_Status_50();
                GetCurrent_Status_51();
                Dash_thread = new Thread(StartDashboardTimer);
                Dash_thread.IsBackground = true;
                Dash_thread.Start();
            }
            else // ON
            {
                DASH_On_off.Background = Col_Sel.Foreground;
                DASH_On_on.Background = Col_Sel.Background;
                dashboard_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                    writebuffer[2] = 0;
                SetOSD(3, writebuffer);
                if ((Dash_thread != null) && (Dash_thread.IsAlive == true))
                {
                    Dash_thread.Abort();
                    Dash_thread.Join();
                }
                 // The timer is stopped whether or not a dashboard thread was alive, so ticks end
                 // as soon as the dashboard is turned off.
                 timer1.Stop();
                timer1_is_running = 0;
            }
            // The stored value is the one sent to the monitor: "1" after turning on, "0" after
            // turning off.
            CurrentPage.DashBoardOn = writebuffer[2].ToString();
            lock_flag = 0;
        }

        private void DuringSIVWork(object sender, ProgressChangedEventArgs e)
        {


        }

        /// <summary>
        /// Pushes the current readings to the monitor and then clears do_siv_work.
        /// </summary>
        private void AfterSIVWork(object sender, RunWorkerCompletedEventArgs e)
        {
            SendSIV();
            do_siv_work = 0;
        }

        /// <summary>
        /// Sends up to nine readings, in order: CPU temperature, frequency, fan and usage; GPU
        /// temperature, frequency, fan and usage; and mouse DPI. A reading of "-1" sends that
        /// reading's marker command whatever its selection flag. Otherwise the value is sent only
        /// when its _sel flag is 1 and the text is not empty or null. A reading that is selected
        /// but empty sends nothing.
        /// </summary>
        private void SendSIV()
        {
            byte[] writebufer = new byte[10];
            writebufer[0] = CCCMD_NoKey;

            // The marker payload is 0, 0, 1, 1, sent with a six-byte length, under its own command
            // code, separate from the value command.
            if (CPU_temp == "-1")
            {
                writebufer[1] = 0x56;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
            }
            else if ((CPU_temp_sel == 1) && (CPU_temp != "") && (CPU_temp != null))
            {
                Double aa = Convert.ToDouble(CPU_temp);
                int bb = Convert.ToInt32(aa);
                writebufer[1] = 0x1a;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(bb)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) % 100);
                // Temperatures carry a sign byte. For example, -5 is sent as 0, 0, 5 followed by
                // sign 1.
                if (bb < 0)
                {
                    writebufer[5] = 0x01;
                }
                else
                {
                    writebufer[5] = 0x00;
                }

                SetOSD(6, writebufer);
            }

            if (CPU_freq == "-1")
            {
                writebufer[1] = 0x57;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
            }
            else if ((CPU_freq_sel == 1) && (CPU_freq != "") && (CPU_freq != null))
            {
                Double aa = Convert.ToDouble(CPU_freq);
                int bb = Convert.ToInt32(aa);
                writebufer[1] = 0x1b;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(bb)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) % 100);
                // Frequency, fan and usage always send sign 0, so a negative value would go out as
                // its magnitude alone.
                writebufer[5] = 0x00;
                SetOSD(6, writebufer);
            }

            if (CPU_fan == "-1")
            {
                writebufer[1] = 0x58;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
            }
            else if ((CPU_fan_sel == 1) && (CPU_fan != "") && (CPU_fan != null))
            {
                Double aa = Convert.ToDouble(CPU_fan);
                int bb = Convert.ToInt32(aa);
                writebufer[1] = 0x1c;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(bb)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) % 100);
                writebufer[5] = 0x00;
                SetOSD(6, writebufer);
            }

            if (CPU_usage == "-1")
            {
                writebufer[1] = 0x59;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
            }
            else if ((CPU_usage_sel == 1) && (CPU_usage != "") && (CPU_usage != null))
            {
                Double aa = Convert.ToDouble(CPU_usage);
                int bb = Convert.ToInt32(aa);
                writebufer[1] = 0x1d;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(bb)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) % 100);
                writebufer[5] = 0x00;
                SetOSD(6, writebufer);
            }

            // The GPU blocks repeat the CPU pattern under their own codes. Only the GPU
            // temperature carries a sign byte.
            if (GPU_temp == "-1")
            {
                writebufer[1] = 0x5a;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
            }
            else if ((GPU_temp_sel == 1) && (GPU_temp != "") && (GPU_temp != null))
            {
                Double aa = Convert.ToDouble(GPU_temp);
                int bb = Convert.ToInt32(aa);
                writebufer[1] = 0x1e;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(bb)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) % 100);
                if (bb < 0)
                {
                    writebufer[5] = 0x01;
                }
                else
                {
                    writebufer[5] = 0x00;
                }

                SetOSD(6, writebufer);
            }

            if (GPU_freq == "-1")
            {
                writebufer[1] = 0x5b;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
            }
            else if ((GPU_freq_sel == 1) && (GPU_freq != "") && (GPU_freq != null))
            {
                Double aa = Convert.ToDouble(GPU_freq);
                int bb = Convert.ToInt32(aa);
                writebufer[1] = 0x1f;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(bb)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) % 100);
                writebufer[5] = 0x00;
                SetOSD(6, writebufer);
            }

            if (GPU_fan == "-1")
            {
                writebufer[1] = 0x5c;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
            }
            else if ((GPU_fan_sel == 1) && (GPU_fan != "") && (GPU_fan != null))
            {
                Double aa = Convert.ToDouble(GPU_fan);
                int bb = Convert.ToInt32(aa);
                writebufer[1] = 0x20;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(bb)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) % 100);
                writebufer[5] = 0x00;
                SetOSD(6, writebufer);
            }

            if (GPU_usage == "-1")
            {
                writebufer[1] = 0x5d;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
            }
            else if ((GPU_usage_sel == 1) && (GPU_usage != "") && (GPU_usage != null))
            {
                Double aa = Convert.ToDouble(GPU_usage);
                int bb = Convert.ToInt32(aa);
                writebufer[1] = 0x21;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(bb)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(bb)) % 10000) % 100);
                writebufer[5] = 0x00;
                SetOSD(6, writebufer);
            }
            // The DPI marker is the last send, so the early return skips only the DPI value block
            // below.
            if (Mouse_DPI == "-1")
            {
                writebufer[1] = 0x55;
                writebufer[2] = 0x00;
                writebufer[3] = 0x00;
                writebufer[4] = 0x01;
                writebufer[5] = 0x01;
                SetOSD(6, writebufer);
                return;
            }
            // The DPI value also needs Mouse_DPI_Support set to 1. It is parsed directly as an
            // integer, so, unlike the other readings, text with a decimal point throws here.
            if ((Mouse_DPI_Support == 1) && (Mouse_DPI_sel == 1) && (Mouse_DPI != "") && (Mouse_DPI != null))
            {
                writebufer[1] = 0x4A;
                writebufer[2] = (byte)(Math.Abs(Convert.ToInt32(Mouse_DPI)) / 10000);
                writebufer[3] = (byte)((Math.Abs(Convert.ToInt32(Mouse_DPI)) % 10000) / 100);
                writebufer[4] = (byte)((Math.Abs(Convert.ToInt32(Mouse_DPI)) % 10000) % 100);
                writebufer[5] = 0x00;
                SetOSD(6, writebufer);
            }
        }

        private void DoSIVWork(object sender, DoWorkEventArgs e)
        {
      

        }

        /// <summary>
        /// One dashboard poll. It resets all readings, fills them from FreqOSD, the mouse DPI call,
        /// the sensor tool's XML and MyHelper, and then sends them with SendSIV. It runs on a
        /// BackgroundWorker for timer ticks and on the UI thread from DashSet_Click.
        /// </summary>
        unsafe public void Get_SIV()
        {
            // Without a device handle on this path, the polling timer is stopped and nothing is
            // sent.
            if ((VIA_RealTek == 0) && (dev == IntPtr.Zero))
            {
                timer1.Stop();
                return;
            }
            // A toggle or the settings dialog in progress (lock_flag), or a poll already running
            // (Get_SIV_flag), makes this call return at once, so that tick is skipped.
            if (lock_flag == 1) { return; }
            if (Get_SIV_flag == 1) { return; }
            if (Get_SIV_flag == 0)
            {
                Get_SIV_flag = 1;
                try
                {

                    int i = 0;


                    // Every reading starts as "-1", so any value not found in this poll is sent as
                    // its marker command instead of a stale value.
                    CPU_usage = "-1";
                    CPU_freq = "-1";
                    CPU_fan = "-1";
                    CPU_temp = "-1";
                    GPU_freq = "-1";
                    GPU_fan = "-1";
                    GPU_temp = "-1";
                    GPU_usage = "-1";
                    Mouse_DPI = "-1";

                    // The CPU frequency comes from FreqOSD, not from the XML. CPU entries in the
                    // XML only ever fill the fan or temperature, so this value is never
                    // overwritten below.
                    int tmp = FreqOSD();

                    CPU_freq = tmp.ToString();


                    int pDPIX, pDPIY;
                    // Only the X resolution from the DPI call is used.
                    if (Mouse_DPI_Support == 1)
                    {
                        dllexp_GetMouseDPI(&pDPIX, &pDPIY);
                        Mouse_DPI = (pDPIX).ToString();
                    }
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, loading fetches no external DTDs or entities.
                    doc.XmlResolver = null;
                    // The output is written to all_hwm.xml in the current directory, which is read
                    // just below. RunProcess waits for the tool to exit (up to 5 s), so the load
                    // reads the file this poll wrote.
                    RunProcess("uthardwaremonitorcmd.exe", "-t All -o all_hwm.xml >xx");

                    doc.Load(Path.Combine(System.Environment.CurrentDirectory, "all_hwm.xml"));

                    XmlNode RootNode = doc.DocumentElement;
                    // Only this poll's entries are matched below.
                    hw_siv.Clear();
                    DisplayNodes_HW(RootNode);

                    i = 0;

                    // Readings are sorted by title and unit. A title containing "CPU" goes to fan
                    // (RPM) or otherwise temperature. A title containing "GPU" goes to fan (RPM),
                    // usage (%), frequency (MHz) or otherwise temperature. "CPU" is tested first,
                    // and when several entries match the same field, the last one wins.
                    for (i = 0; i < hw_siv.Count; i++)
                    {
                        SIV reading = new SIV();
                        reading = hw_siv[i];
                        if (reading.Title.Contains("CPU"))
                        {
                            if (reading.Unit == "RPM")
                            {
                                CPU_fan = reading.Value;
                            }
                            else
                            {
                                CPU_temp = reading.Value;
                            }
                        }
                        else if (reading.Title.Contains("GPU"))
                        {
                            if (reading.Unit == "RPM")
                            {
                                GPU_fan = reading.Value;
                            }
                            else if (reading.Unit == "%")
                            {
                                GPU_usage = reading.Value;
                            }
                            else if (reading.Unit == "MHz")
                            {
                                GPU_freq = reading.Value;
                            }
                            else
                            {
                                GPU_temp = reading.Value;
                            }
                        }
                    }


                    // A failure reading CPU usage only resets that value to "-1"; the other
                    // readings are still sent.
                    try
                    {
                        string tmp2 = MyHelper.CurrentCPUusage;
                        CPU_usage = tmp2;
                    }
                    catch
                    {
                        CPU_usage = "-1";
                    }
                    SendSIV();
                    Get_SIV_flag = 0;
                }
                catch
                {
                    // A failure in the tool run or the XML parse still sends the readings gathered
                    // so far; those not reached are still "-1".
                    SendSIV();
                    Get_SIV_flag = 0;
                }
                Get_SIV_flag = 0;
            }
        }

        /// <summary>
        /// Sends the dashboard title command for each selected reading, 150 ms apart, which is
        /// about 1.2 s of blocking in total. While win_load_flag is 0, every selected title is
        /// sent. At other flag values, a title is sent only when its GetUIValue entry is 0.
        /// </summary>
        private void Show_siv_title(object sender, EventArgs e)
        {
            byte[] writebuffer = new byte[10];
            writebuffer[0] = CCCMD_NoKey;
            // While lock_flag is 1, no titles are sent and win_load_flag stays as it is.
            if (lock_flag == 1) return;
            if (CPU_temp_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentCPUTemp == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            Thread.Sleep(150);
            if (CPU_freq_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle2;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentCPUFreq == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle2;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            Thread.Sleep(150);
            if (CPU_fan_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle3;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentCPUFan == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle3;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            Thread.Sleep(150);
            if (CPU_usage_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle4;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentCPUUsage == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle4;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            Thread.Sleep(150);
            if (GPU_temp_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle5;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentGPUTemp == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle5;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            Thread.Sleep(150);
            if (GPU_freq_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle6;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentGPUFreq == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle6;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            Thread.Sleep(150);
            if (GPU_fan_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle7;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentGPUFan == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle7;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            Thread.Sleep(150);
            if (GPU_usage_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle8;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentGPUUsage == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle8;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            Thread.Sleep(150);
            if (Mouse_DPI_sel == 1)
            {
                if (win_load_flag == 0)
                {
                    writebuffer[1] = (byte)CCCMDExt.DashBoardTitle0;
                    writebuffer[2] = 1;
                    SetOSD(3, writebuffer);
                }
                else
                {
                    if (GetUIValue.CurrentMouseDPI == 0)
                    {
                        writebuffer[1] = (byte)CCCMDExt.DashBoardTitle0;
                        writebuffer[2] = 1;
                        SetOSD(3, writebuffer);
                    }
                }
            }
            // A flag of 0 or 1 becomes 2, so later calls take the GetUIValue-checked path. Any
            // other value is left unchanged.
            if ((win_load_flag == 1) || (win_load_flag == 0))
            {
                win_load_flag = 2;
            }
        }

        /// <summary>
        /// Runs one poll on the worker's thread.
        /// </summary>
        private void DoWork_Dash(object sender, DoWorkEventArgs e)
        {
            Get_SIV();
        }

        /// <summary>
        /// Each timer tick creates a new worker, so ticks never wait for each other; overlap is
        /// handled by Get_SIV_flag inside Get_SIV. No completion handler is attached here.
        /// </summary>
        private void Show_siv(object sender,EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();

            worker.WorkerSupportsCancellation = true;
            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(DoWork_Dash);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Toggles the refresh-rate display the same way the dashboard toggle works: read the
        /// state, retry once above 100, send the opposite, and store the sent value. It does not
        /// touch the timer or any threads.
        /// </summary>
        private void Refresh_On_Click(object sender, RoutedEventArgs e)
        {
            lock_flag = 1;
            byte[] writebuffer = new byte[3];
            writebuffer[0] = CCCMD_NoKey;
            writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_SETRefreshRate;
            Novatek_run_flag = 1;
            ushort tmp = GetCurrentRefreshOn();
            if (tmp > 100)
            {
                tmp = GetCurrentRefreshOn();
            }
            Novatek_run_flag = 0;
            if (tmp == 0)  // OFF
            {
                Refresh_On_on.Background = Col_Sel.Foreground;
                Refresh_On_off.Background = Col_Sel.Background;
                refresh_label.Foreground = Col_Sel.Foreground;
                writebuffer[2] = 1;
                SetOSD(3, writebuffer);
            }
            else
            {
                Refresh_On_off.Background = Col_Sel.Foreground;
                Refresh_On_on.Background = Col_Sel.Background;
                refresh_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                writebuffer[2] = 0;
                SetOSD(3, writebuffer);
            }
            // "1" is stored after turning on and "0" after turning off, under
            // CurrentPage.RereshRate.
            CurrentPage.RereshRate = writebuffer[2].ToString();
            lock_flag = 0;
        }

        /// <summary>
        /// The process is started and waited on for up to 5 s, then its handle is released. The
        /// return value is always true, even if the tool is still running. A missing executable
        /// throws from Start.
        /// </summary>
        public static bool RunProcess(string name, string arg)
        {
            Process myProcess = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = name;
            startInfo.Arguments = arg;
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            myProcess.StartInfo = startInfo;
            myProcess.Start();
            myProcess.WaitForExit(5000);
            myProcess.Dispose();
            return true;
        }

        /// <summary>
        /// Builds one SIV from a node's child elements named Type, Title, Value and Unit. Other
        /// names are ignored, and a repeated name keeps the last text. The entry is added even if
        /// none of these children exist.
        /// </summary>
        private void DisplayNodes_Sub_HW(XmlNode node)
        {
            XmlNodeList nodeList = node.ChildNodes;
            SIV siv1 = new SIV();
            foreach (XmlNode node1 in nodeList)
            {
                string nodeName = node1.Name;
                switch (nodeName)
                {
                    case "Type":
                        siv1.type = node1.InnerText;
                        break;
                    case "Title":
                        siv1.Title = node1.InnerText;
                        break;

                    case "Value":
                        siv1.Value = node1.InnerText;
                        break;
                    case "Unit":
                        siv1.Unit = node1.InnerText;
                        break;
                }
            }
            hw_siv.Add(siv1);
        }

        /// <summary>
        /// Only the direct children of the root become entries. Deeper nesting is not walked.
        /// Entries are appended to hw_siv, which this method does not clear (Get_SIV does).
        /// </summary>
        private void DisplayNodes_HW(XmlNode node)
        {
            // The console output is only a trace of the root and its attributes; parsing starts at
            // the child loop below.
            if (node.NodeType == XmlNodeType.Text)
                Console.WriteLine("Type = [" + node.NodeType + "] Value = " + node.Value);
            else
                Console.WriteLine("Type = [" + node.NodeType + "] Name = " + node.Name);

            if (node.Attributes != null)
            {
                XmlAttributeCollection nnm = node.Attributes;
                foreach (XmlAttribute child in nnm)
                {
                    Console.WriteLine("Attribute Name = " + child.Name + "; Attribute Value = " + child.Value);
                }
            }

            XmlNodeList nodeList = node.ChildNodes;
            foreach (XmlNode node1 in nodeList)
            {
                // Every direct child of the root becomes an entry, whatever its node type.
                DisplayNodes_Sub_HW(node1);
            }
        }


        /// <summary>
        /// Opens the dashboard settings dialog and applies the reading selections chosen there.
        /// </summary>
        private void DashSet_Click(object sender, RoutedEventArgs e)
        {
            // The readings are refreshed before lock_flag is set, because Get_SIV returns at once
            // while lock_flag is 1. The call runs on the UI thread, so the click waits for the
            // sensor tool (up to 5 s).
            Get_SIV();
            lock_flag = 1;
            HW new_hw = new HW();
            new_hw.dev = dev;
            new_hw.dev_genesys = dev_genesys;
            new_hw.dev_realtek = dev_realtek;
            new_hw.VIA_RealTek = VIA_RealTek;
            // The dashboard counts as on when the on button has the Foreground brush; in that case
            // the polling timer is paused while the dialog is open.
            if (DASH_On_on.Background == Col_Sel.Foreground)
            {
                new_hw.Dash_ON_flag = 1;
                timer1.Stop();
                timer1_is_running = 0;
            }
            else
            {
                new_hw.Dash_ON_flag = 0;
            }
            new_hw.CPU_freq = CPU_freq;
            new_hw.CPU_fan = CPU_fan;
            new_hw.CPU_temp = CPU_temp;
            new_hw.CPU_usage = CPU_usage;
            new_hw.GPU_freq = GPU_freq;
            new_hw.GPU_fan = GPU_fan;
            new_hw.GPU_temp = GPU_temp;
            new_hw.GPU_usage = GPU_usage;
            new_hw.CPU_freq_sel = CPU_freq_sel;
            new_hw.CPU_fan_sel = CPU_fan_sel;
            new_hw.CPU_temp_sel = CPU_temp_sel;
            new_hw.CPU_usage_sel = CPU_usage_sel;
            new_hw.GPU_freq_sel = GPU_freq_sel;
            new_hw.GPU_fan_sel = GPU_fan_sel;
            new_hw.GPU_temp_sel = GPU_temp_sel;
            new_hw.GPU_usage_sel = GPU_usage_sel;
            new_hw.Mouse_DPI_sel = Mouse_DPI_sel;
            new_hw.Topmost = true;
            // ShowDialog blocks until the dialog closes, and lock_flag stays 1 for that whole
            // time.
            new_hw.ShowDialog();
            // Only the selection flags are copied back; the reading values stay as they were
            // before the dialog opened.
            CPU_freq_sel = new_hw.CPU_freq_sel;
            CPU_fan_sel = new_hw.CPU_fan_sel;
            CPU_temp_sel = new_hw.CPU_temp_sel;
            CPU_usage_sel = new_hw.CPU_usage_sel;
            GPU_freq_sel = new_hw.GPU_freq_sel;
            GPU_fan_sel = new_hw.GPU_fan_sel;
            GPU_temp_sel = new_hw.GPU_temp_sel;
            GPU_usage_sel = new_hw.GPU_usage_sel;
            Mouse_DPI_sel= new_hw.Mouse_DPI_sel;
            // The timer restarts only if the dialog leaves Dash_ON_flag at 1, so turning the
            // dashboard off inside the dialog keeps polling stopped.
            if (new_hw.Dash_ON_flag == 1)
            {
                timer1.Start();
                timer1_is_running = 1;
            }
            lock_flag = 0;
        }

        /// <summary>
        /// Sends the game timer's minutes and seconds, then its count direction, then the start
        /// command, in that order.
        /// </summary>
        public void GameTimerReset()
        {
            byte[] writebuffer = new byte[4];
            writebuffer[0] = CCCMD_NoKey;
            string Sec = Second.Text;
            string Min = Minute.Text;
            // The text boxes must hold whole numbers from 0 to 255. "75" is accepted, while empty
            // text, letters or "300" make Convert.ToByte throw before anything is sent.
            byte MinSet = Convert.ToByte(Min);
            byte SecSet = Convert.ToByte(Sec);
            writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimerMin;
            writebuffer[2] = MinSet;
            writebuffer[3] = SecSet;
            SetOSD(4, writebuffer);

            // The mode is read from the count-up button's brush: 0 for count up, 1 for count down.
            if (CountUp.Background == Col_Sel.Foreground) //count up picked
            {
                writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_onoff;
                 writebuffer[2] = 0;
                SetOSD(3, writebuffer);

            }
            else //count down picked
            {
                writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_onoff;
                 writebuffer[2] = 1;
                SetOSD(3, writebuffer);
            }
                // The start command goes last, after the time and mode have been set.
                writebuffer[1] = (byte)EC_Cmd_OSD.ecOSD_GameTimer_start;
            writebuffer[2] = 1;
            SetOSD(3, writebuffer);

        }

     
    }

}
