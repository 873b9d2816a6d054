/*
 * Handles three groups of UI actions: crosshair style selection and editing, the application's
 * live update, and noise-cancellation level buttons. Choosing a crosshair sends a three-byte OSD
 * command and records the choice in cross_hair_select, which Cross_Edit_Click later reads to open
 * the editor and to name the image files it writes into a per-SoC folder. For the update, a
 * background thread runs LiveUpdateAP, whose HTTP callbacks set the shared step code UpdateAPSetp.
 * A 100 ms DispatcherTimer polls that code to refresh the status label, or to stop and show a
 * message. Each noise-cancellation handler resets all five buttons, then highlights one level and
 * writes it if cmedia_support is 1.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.XPath;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Screen = System.Windows.Forms.Screen;

namespace QUALAFEN {
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The clicked button's Name picks the style. Each of the three cases sends a command,
        /// highlights its tile and swaps in that tile's "clicked" image. The third command byte is
        /// stored at the end as the current crosshair index.
        /// </summary>
        private void Cross_Click(object sender, RoutedEventArgs e)
        {
            // The buffer starts all zero. If the button name matches no case, nothing is sent and
            // the index stored at the end is "0".
            Byte[] cmd_osd = new Byte[3] { 0, 0, 0 };

            Button b1 = sender as Button;
            // 取得事件的名稱
            string buttonName = b1.Name;

            // This is kept for Cross_Edit_Click, which uses it to choose the editor style and to
            // build the file names Cross1.png, Cross1_1.png and so on.
            cross_hair_select = buttonName;
            switch (buttonName)
            {
                case "Cross1":

                    // This call is made before the new tile's border and image are set, so those
                    // settings win over anything it changes.
                    Clear_CrossImg();

                    // The command has byte 0 set to CCCMD_NoKey and byte 1 set to 0x37. Byte 2
                    // selects the style: 0x02 for Cross1, 0x03 for Cross2 and 0x04 for Cross3.
                    // SetOSD is given the length 3.
                    cmd_osd[0] = CCCMD_NoKey;
                    cmd_osd[1] = 0x37;
                    cmd_osd[2] = 0x02;
                    SetOSD(3, cmd_osd);

                    // Picking a style also shows the crosshair as on. The on button takes the
                    // selected colour, the off button the unselected one, and the label turns grey
                    // (125,125,125).
                    Crosshair_on.Background = Col_Sel.Foreground;
                    Crosshair_off.Background = Col_Sel.Background;
                    crosshair_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    // Only the chosen tile gets a 1 px white border. The other tiles have their
                    // brush set to null, so their thickness no longer shows.
                    cro1.BorderBrush = Brushes.White;
                    cro1.BorderThickness = new Thickness(1, 1, 1, 1);
                    Cross1_img.Source = cross1_click_bk_img;

                    cro2.BorderBrush = null;
                    cro3.BorderBrush = null;
                    cro4.BorderBrush = null;

                    break;

                case "Cross2":

                    Clear_CrossImg();

                    cmd_osd[0] = CCCMD_NoKey;
                    cmd_osd[1] = 0x37;
                    cmd_osd[2] = 0x03;
                    SetOSD(3, cmd_osd);

                    Crosshair_on.Background = Col_Sel.Foreground;
                    // Only this case also resets the off button's text to white.
                    Crosshair_off.Foreground = Brushes.White;
                    Crosshair_off.Background = Col_Sel.Background;
                    crosshair_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    cro2.BorderBrush = Brushes.White;
                    cro2.BorderThickness = new Thickness(1, 1, 1, 1);
                    Cross2_img.Source = cross2_click_bk_img;

                    cro1.BorderBrush = null;
                    cro3.BorderBrush = null;
                    cro4.BorderBrush = null;

                    break;

                case "Cross3":

                    Clear_CrossImg();

                    cmd_osd[0] = CCCMD_NoKey;
                    cmd_osd[1] = 0x37;
                    cmd_osd[2] = 0x04;
                    SetOSD(3, cmd_osd);

                    Crosshair_on.Background = Col_Sel.Foreground;
                    Crosshair_off.Background = Col_Sel.Background;
                    crosshair_label.Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));

                    cro3.BorderBrush = Brushes.White;
                    cro3.BorderThickness = new Thickness(1, 1, 1, 1);
                    Cross3_img.Source = cross3_click_bk_img;

                    cro1.BorderBrush = null;
                    cro2.BorderBrush = null;
                    cro4.BorderBrush = null;

                    break;

            }
            // The byte is stored as a decimal string, so Cross3 (0x04) becomes "4".
            CurrentPage.Crosshair_index = cmd_osd[2].ToString();
            current_crosshair_index = cmd_osd[2];
        }

        /// <summary>
        /// Opens the crosshair editor for the selected style as a modal dialog. It then moves the
        /// edited image "current_temp.png" into the SoC folder as Cross{n}.png and reloads that
        /// style's thumbnail. A catch block retries from whatever step was reached. timer1 is
        /// paused while the dialog is open.
        /// </summary>
        private void Cross_Edit_Click(object sender, RoutedEventArgs e)
        {
            //通常還是會有人點擊修改按鈕給游標做標記，儘管這動作不會造成影響。
            //但檢查時會出現 CA Error。所以這邊添加阻止作為。
            if ((cross_hair_select != "Cross1") && (cross_hair_select != "Cross2") && (cross_hair_select != "Cross3"))
                return;

            // A new editor window is created for every edit. Its genesys_delay is fixed at 80.
            Crosshair Crosshair_Setting = new Crosshair();

            Crosshair_Setting.genesys_delay = 80;

            // StyleNum is zero-based: Cross1 gives 0, Cross2 gives 1, Cross3 gives 2.
            switch (cross_hair_select)
            {
                case "Cross1":
                    Crosshair_Setting.StyleNum = 0;
                    break;
                case "Cross2":
                    Crosshair_Setting.StyleNum = 1;
                    break;
                case "Cross3":
                    Crosshair_Setting.StyleNum = 2;
                    break;
            }

            // The Closed handler is attached before ShowDialog, so it is in place when the dialog
            // closes.
            Crosshair_Setting.Closed += new EventHandler(this.Crosshair_Setting_Closed);
            // The dialog gets the same device handles this window uses, so it works with the same
            // monitor.
            Crosshair_Setting.dev = dev;
            Crosshair_Setting.dev_realtek = dev_realtek;
            Crosshair_Setting.dev_genesys = dev_genesys;
            Crosshair_Setting.VIA_Realtek = VIA_RealTek;

            // timer1 is stopped so it cannot tick while the dialog is open. Every exit path below
            // starts it again when timer1_is_running is 1. That flag is read after the dialog
            // returns.
            if (timer1_is_running == 1)
                timer1.Stop();

            // Pass timer1 to Crosshair
            Crosshair_Setting.timer1 = timer1;
            Crosshair_Setting.timer1_is_running = timer1_is_running;

            // ShowDialog blocks, so everything below runs only after the editor has closed.
            Crosshair_Setting.ShowDialog();

            // Records how far the file steps got, for the catch block. 0 means nothing done, 1
            // means the old Cross{n}_1.png was being deleted, and 2 means current_temp.png was
            // copied to Cross{n}_1.png.
            int copy_complete = 0;
            // A SoC number is used only when it is nonzero and at most MonitorDev.Count. For
            // example, Soc_num 2 with three monitors passes, but 0 fails. If it passes, the
            // Cross/cro controls are shown and the *_img images hidden; otherwise it is the other
            // way round.
            if ((MonitorDev[Current_Monitor_Index].Soc_num != 0 && MonitorDev[Current_Monitor_Index].Soc_num <= MonitorDev.Count))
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

            try
            {
                // The folder name is "C" plus the SoC number, for example "C2". It is added to
                // CurrentPath by plain concatenation, so CurrentPath is expected to end with a
                // separator.
                string display_path = "C" + MonitorDev[Current_Monitor_Index].Soc_num.ToString();
                if ((MonitorDev[Current_Monitor_Index].Soc_num != 0 && MonitorDev[Current_Monitor_Index].Soc_num <= MonitorDev.Count))
                {
                    if (!Directory.Exists(CurrentPath + display_path))
                    {
                        Directory.CreateDirectory(Path.Combine(CurrentPath, display_path));
                    }

                    // Attributes are reset to Normal before deleting, because FileInfo.Delete
                    // throws on a read-only file. copy_complete is set to 1 before the delete, so
                    // a failing delete still leads the catch block into its first branch.
                    if (File.Exists(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png"))
                    {
                        FileInfo fi1 = new FileInfo(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png");
                        fi1.Attributes = FileAttributes.Normal;
                        copy_complete = 1;
                        fi1.Delete();
                    }

                    // current_temp.png is looked up relative to the working directory. If it is
                    // missing, no file is changed and the thumbnail stays as it was.
                    if (File.Exists("current_temp.png"))
                    {
                        FileInfo fi1 = new FileInfo("current_temp.png");
                        fi1.Attributes = FileAttributes.Normal;
                        if (!Directory.Exists(CurrentPath + display_path + "\\"))
                        {
                            Directory.CreateDirectory(CurrentPath + display_path + "\\");
                        }
                        // This copy does not overwrite. The staging name Cross{n}_1.png was
                        // deleted just above, so the target is free.
                        File.Copy("current_temp.png", CurrentPath + display_path + "\\" + cross_hair_select + "_1.png");
                        if (File.Exists(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png"))
                        {
                            copy_complete = 2;

                            // Attributes on the existing Cross{n}.png are reset so the overwriting
                            // copy below can replace it.
                            if (File.Exists(CurrentPath + display_path + "\\" + cross_hair_select + ".png"))
                            {
                                FileInfo fi2 = new FileInfo(CurrentPath + display_path + "\\" + cross_hair_select + ".png");
                                fi2.Attributes = FileAttributes.Normal;
                            }
                            string copiedFilePath = CurrentPath + display_path + "\\" + cross_hair_select + "_1.png";
                            File.Copy(copiedFilePath, CurrentPath + display_path + "\\" + cross_hair_select + ".png", true);

                            // Each style has its own thumbnail Image. It is reloaded from the
                            // final Cross{n}.png, not from the staging copy.
                            switch (cross_hair_select)
                            {
                                case "Cross1":
                                    cross_image_temp.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + ".png");
                                    break;
                                case "Cross2":
                                    cross_image_temp2.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + ".png");
                                    break;
                                case "Cross3":
                                    cross_image_temp3.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + ".png");
                                    break;
                            }

                            // Removing the temp file means a later edit that produces no new image
                            // will not reuse this one.
                            File.Delete("current_temp.png");

                            //讓縮圖有時間更新
                            System.Threading.Thread.Sleep(500);

                            // The staging copy is removed here. Any failure is swallowed by the
                            // empty catch, so it does not reach the outer catch and re-run the
                            // recovery steps.
                            try
                            {
                                if (File.Exists(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png"))
                                {
                                    FileInfo fi3 = new FileInfo(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png");
                                    fi3.Attributes = FileAttributes.Normal;
                                    fi3.Delete();
                                }
                            }
                            catch { }

                        }
                    }

                    // Both branches restart timer1 if it was running before the dialog.
                    if (timer1_is_running == 1)
                        timer1.Start();
                }
                else
                {
                    if (timer1_is_running == 1)
                        timer1.Start();
                }
            }
            catch
            {
                // Recovery runs on any exception from the block above. It recomputes the folder
                // and acts according to copy_complete.
                string display_path = "C" + MonitorDev[Current_Monitor_Index].Soc_num.ToString();
                if ((MonitorDev[Current_Monitor_Index].Soc_num != 0 && MonitorDev[Current_Monitor_Index].Soc_num <= MonitorDev.Count))
                {
                    // State 1 means the staging copy was not confirmed. Cross{n}.png is deleted
                    // and replaced straight from current_temp.png, and the thumbnail is then
                    // reloaded.
                    if (copy_complete == 1)
                    {
                        if (!Directory.Exists(CurrentPath + display_path + "\\"))
                        {
                            Directory.CreateDirectory(CurrentPath + display_path + "\\");
                        }

                        if (File.Exists(CurrentPath + display_path + "\\" + cross_hair_select + ".png"))
                        {
                            FileInfo fi1 = new FileInfo(CurrentPath + display_path + "\\" + cross_hair_select + ".png");
                            fi1.Attributes = FileAttributes.Normal;
                            fi1.Delete();
                        }

                        if (File.Exists("current_temp.png"))
                        {
                            FileInfo fi1 = new FileInfo("current_temp.png");
                            fi1.Attributes = FileAttributes.Normal;

                            // This copy does not overwrite. The delete just above clears the
                            // target.
                            File.Copy("current_temp.png", CurrentPath + display_path + "\\" + cross_hair_select + ".png");
                            if (File.Exists(CurrentPath + display_path + "\\" + cross_hair_select + ".png"))
                            {
                                // Source is set to null before loading, so the Image drops the old
                                // bitmap and shows the new file.
                                switch (cross_hair_select)
                                {
                                    case "Cross1":
                                        cross_image_temp.Source = null;
                                        cross_image_temp.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + ".png");

                                        break;
                                    case "Cross2":
                                        cross_image_temp2.Source = null;
                                        cross_image_temp2.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + ".png");
                                        break;
                                    case "Cross3":
                                        cross_image_temp3.Source = null;
                                        cross_image_temp3.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + ".png");

                                        break;
                                }

                                File.Delete("current_temp.png");

                                //讓縮圖有時間更新
                                Thread.Sleep(500);

                                try
                                {
                                    if (File.Exists(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png"))
                                    {
                                        FileInfo fi3 = new FileInfo(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png");
                                        fi3.Attributes = FileAttributes.Normal;
                                        fi3.Delete();
                                    }
                                }
                                catch
                                {
                                    if (timer1_is_running == 1)
                                        timer1.Start();
                                }

                            }
                        }

                        if (timer1_is_running == 1)
                            timer1.Start();
                    }
                    // State 2 means Cross{n}_1.png exists. The thumbnail is loaded from that
                    // staging file, then Cross{n}.png is deleted.
                    if (copy_complete == 2)
                    {
                        if (!Directory.Exists(CurrentPath + display_path + "\\"))
                        {
                            Directory.CreateDirectory(CurrentPath + display_path + "\\");
                        }

                        switch (cross_hair_select)
                        {
                            case "Cross1":
                                cross_image_temp.Source = null;
                                cross_image_temp.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png");

                                break;
                            case "Cross2":
                                cross_image_temp2.Source = null;
                                cross_image_temp2.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png");

                                break;
                            case "Cross3":
                                cross_image_temp3.Source = null;
                                cross_image_temp3.Source = LoadImage(CurrentPath + display_path + "\\" + cross_hair_select + "_1.png");

                                break;

                        }

                        File.Delete("current_temp.png");

                        //讓縮圖有時間更新
                        Thread.Sleep(500);

                        try
                        {
                            if (!Directory.Exists(CurrentPath + display_path + "\\"))
                            {
                                Directory.CreateDirectory(CurrentPath + display_path + "\\");
                            }

                            if (File.Exists(CurrentPath + display_path + "\\" + cross_hair_select + ".png"))
                            {
                                FileInfo fi1 = new FileInfo(CurrentPath + display_path + "\\" + cross_hair_select + ".png");
                                fi1.Attributes = FileAttributes.Normal;
                                fi1.Delete();
                            }

                        }
                        catch
                        {
                            if (timer1_is_running == 1)
                                timer1.Start();
                        }
                        if (timer1_is_running == 1)
                            timer1.Start();
                    }
                    if (timer1_is_running == 1)
                        timer1.Start();
                }
                if (timer1_is_running == 1)
                    timer1.Start();
            }
        }
        /// <summary>
        /// Progress callback for the update download. It maps DL_Status to a step code: 0 gives -6,
        /// and 3 or 4 give 3. For status 1, the step is 7 when TotalBytesToReceive equals WebSize
        /// and -5 otherwise; for example, 1,000 received against a WebSize of 1,000 gives 7. Any
        /// other status leaves the step unchanged.
        /// </summary>
        private void APDwn_Fun(HTTP_LIB.HTTP_DL_LIB.DL_Status_str DL_Str)
        {
            switch (DL_Str.DL_Status)
            {
                case 0:
                    UpdateAPSetp = -6;
                    break;
                case 1:
                    UpdateAPSetp = (DL_Str.TotalBytesToReceive == WebSize) ? 7 : -5;
                    break;
                case 3:
                case 4:
                    UpdateAPSetp = 3;
                    break;
            }
        }
        /// <summary>
        /// The completion callback uses the same mapping as APDwn_Fun, so whichever callback runs
        /// last decides the final step.
        /// </summary>
        private void APDwn_Cmp_Fun(HTTP_LIB.HTTP_DL_LIB.DL_Status_str DL_Str)
        {
            switch (DL_Str.DL_Status)
            {
                case 0:
                    UpdateAPSetp = -6;
                    break;
                case 1:
                    if (DL_Str.TotalBytesToReceive == WebSize)
                    {
                        UpdateAPSetp = 7;
                    }
                    else
                    {
                        UpdateAPSetp = -5;
                    }
                    break;
                case 3:
                case 4:
                    UpdateAPSetp = 3;
                    break;
            }
        }
        /// <summary>
        /// Runs off the UI thread, from AP_LiveUpdate_Click's thread or DoWebWork. The file is
        /// downloaded to the temp folder as OSDSidekick\UpdPack.exe. Path.GetTempPath returns a
        /// path ending in a separator, so plain concatenation works.
        /// </summary>
        public void LiveUpdateAP()
        {
            string sPDir = System.IO.Path.GetTempPath() + "OSDSidekick";
            string sPFilePath = sPDir + @"\UpdPack.exe";
            StringBuilder BigStrBuild = new StringBuilder(256);
            DateTime dtNow = DateTime.Now;

            // The step is reset to 0 before anything else. The timer has no case for 0, so the
            // label keeps its "Connect..." text until a callback changes the step.
            UpdateAPSetp = 0;
            // Only when VerLCur is 1 is the package downloaded. Any other value sets step 9, which
            // the timer shows as up to date.
            if (VerLCur == 1)
            {
                bDLSuc = true;
                StringBuilder SstrBuild = new StringBuilder(256);
                HTTP_LIB.HTTP_DL_LIB hdl = new HTTP_LIB.HTTP_DL_LIB(
                    new HTTP_LIB.HTTP_DL_LIB.DLProgressChange(APDwn_Fun),
                    new HTTP_LIB.HTTP_DL_LIB.DLCompleted(APDwn_Cmp_Fun)
                    );

                string sAddrF = "";
                // The relative path is appended directly to the server address, so the address
                // must end with a slash.
                sAddrF = hdl.Get_DL_Server_Addr();
                sAddrF = sAddrF + "OSDSidekick/UpdPack.exe";
                // Results arrive through APDwn_Fun and APDwn_Cmp_Fun, which write UpdateAPSetp for
                // timerAPUpd_Tick to read.
                hdl.Get_File_By_HTTP_Request(sAddrF, sPFilePath);
            }
            else
            {
                UpdateAPSetp = 9;
            }
        }

        private void DoWebWork(object sender, DoWorkEventArgs e)
        {
            LiveUpdateAP(); //處理內容寫在這裡 
        }

        private void DuringWebWork(object sender, ProgressChangedEventArgs e)
        {

        }
        private void AfterWebWork(object sender, RunWorkerCompletedEventArgs e)
        {

        }
        /// <summary>
        /// Runs every 100 ms while an update check is active. It animates a dot suffix and acts on
        /// the current UpdateAPSetp. Positive steps only refresh the label. Failure steps and the
        /// final steps stop the timer, and may show a message box.
        /// </summary>
        private void timerAPUpd_Tick(object sender, EventArgs e)
        {
            string sPDir = System.IO.Path.GetTempPath() + "OSDSidekick";
            string sPFilePath = sPDir + @"\ver.ini";
            string sPVerGetPath = sPDir + @"\UpdPack.exe";

            // The Tag is "0" when the check was started by a button click and "1" otherwise.
            // Message boxes appear only for "0", so a check started from code shows results only
            // on the label.
            DispatcherTimer timer = (DispatcherTimer)sender;
            string timerTag = (string)timer.Tag;

            string Buf = ".";
            string tmpA = "";
            string tmpB = "";
            string tmpC = "";

            // web_sec counts up and gives 1 + web_sec % 7 dots. At web_sec 1 there are 2 dots and
            // at 6 there are 7. At 7 there is one dot and the counter resets to 0, so the
            // animation cycles 2..7 dots, then 1.
            web_sec++;
            for (int i = 0; i < (web_sec % 7); i++)
            {
                Buf = Buf + ".";
            }

            if (web_sec == 7)
            {
                web_sec = 0;
            }

            // Steps 5, 6, 1, 2, 3 and 4 are in-progress labels. Steps -5, -6, -2, -4 and -44 are
            // failures. Steps 7, 8 and 9 end the check.
            switch (UpdateAPSetp)
            {
                case 5:
                    UpdateAPTime.Content = (Lang_Obj.Get_Lang_Resource("Download_file")) + " " + Buf;
                    break;
                case -5:
                    // The timer is stopped before the message box, so later ticks cannot show the
                    // same failure again.
                    timerAPUpd.Stop();
                    tmpA = (Lang_Obj.Get_Lang_Resource("Download_file_fail"));
                    tmpB = (Lang_Obj.Get_Lang_Resource("OK"));
                    tmpC = (Lang_Obj.Get_Lang_Resource("Cancel"));
                    if (timerTag == "0")
                        if (CusMsgBox(tmpA, IconType.WARNING, BtnType.BTN_OK, tmpB, tmpC, "-1"))
                            App.log.wrLog("Can't download ver.ini !!\n", Helper.EventLogLevel.Error, 0);

                    break;

                case 6:
                    UpdateAPTime.Content = (Lang_Obj.Get_Lang_Resource("Check file")) + " " + Buf;
                    break;
                case -6:
                    timerAPUpd.Stop();
                    tmpA = (Lang_Obj.Get_Lang_Resource("Check_server_file_fail"));
                    tmpB = (Lang_Obj.Get_Lang_Resource("OK"));
                    tmpC = (Lang_Obj.Get_Lang_Resource("Cancel"));
                    if (timerTag == "0")
                        if (CusMsgBox(tmpA, IconType.WARNING, BtnType.BTN_OK, tmpB, tmpC, "-1"))
                            App.log.wrLog("Can't download ver.ini !!\n", Helper.EventLogLevel.Error, 0);

                    break;

                // Step 7 means the size matched. Today's short date is saved as LastCheck under
                // "OSDSidekick". For a button-started check, the downloaded UpdPack.exe is
                // launched only if the user confirms the OK/Cancel box.
                case 7:
                    UpdateAPTime.Content = (Lang_Obj.Get_Lang_Resource("Downkload_OK")) + "!!";
                    tmpA = (Lang_Obj.Get_Lang_Resource("MSG_SHOW2"));
                    tmpB = (Lang_Obj.Get_Lang_Resource("OK"));
                    tmpC = (Lang_Obj.Get_Lang_Resource("Cancel"));

                    timerAPUpd.Stop();

                    string auto_date = DateTime.Now.ToShortDateString();
                    Helper.FileAccessSet.SetAutoUpdate("OSDSidekick", "LastCheck", auto_date);

                    if (timerTag == "0")
                        if (CusMsgBox(tmpA, IconType.WARNING, BtnType.BTN_OK_CANCEL, tmpB, tmpC, "-1"))
                        {
                            App.LaunchApp(sPVerGetPath, "", false);
                        }
                    break;

                case 8:
                    UpdateAPTime.Content = (Lang_Obj.Get_Lang_Resource("File_is_corrupt")) + "!!";
                    timerAPUpd.Stop();
                    break;
                case 9:
                    UpdateAPTime.Content = ("OSD Sidekick is up to date!! ");
                    timerAPUpd.Stop();
                    break;
                // The inner break and the outer break both just leave the switch. The message box
                // result does not change anything.
                case -2:
                    timerAPUpd.Stop();
                    tmpA = (Lang_Obj.Get_Lang_Resource("Disconnect"));
                    tmpB = (Lang_Obj.Get_Lang_Resource("OK"));
                    tmpC = (Lang_Obj.Get_Lang_Resource("Cancel"));
                    if (timerTag == "0")
                        if (CusMsgBox(tmpA, IconType.WARNING, BtnType.BTN_OK, tmpB, tmpC, "-1"))
                            break;

                    break;

                case 1:
                    UpdateAPTime.Content = (Lang_Obj.Get_Lang_Resource("Check_current_file")) + " " + Buf;
                    break;
                case 2:
                    UpdateAPTime.Content = (Lang_Obj.Get_Lang_Resource("Connect")) + " " + Buf;
                    break;
                case 3:
                    UpdateAPTime.Content = (Lang_Obj.Get_Lang_Resource("Chcek_server_file")) + " " + Buf;
                    break;
                case 4:
                    UpdateAPTime.Content = (Lang_Obj.Get_Lang_Resource("Chcek_file_information")) + " " + Buf;
                    break;
                case -44:
                    timerAPUpd.Stop();
                    tmpA = (Lang_Obj.Get_Lang_Resource("Have_no_data"));
                    tmpB = (Lang_Obj.Get_Lang_Resource("OK"));
                    tmpC = (Lang_Obj.Get_Lang_Resource("Cancel"));
                    if (timerTag == "0")
                        if (CusMsgBox(tmpA, IconType.WARNING, BtnType.BTN_OK, tmpB, tmpC, "-1"))
                            App.log.wrLog("Can't download ver.ini !!\n", Helper.EventLogLevel.Error, 0);

                    break;
                case -4:
                    timerAPUpd.Stop();
                    tmpA = (Lang_Obj.Get_Lang_Resource("Check_server_file_fail"));
                    tmpB = (Lang_Obj.Get_Lang_Resource("OK"));
                    tmpC = (Lang_Obj.Get_Lang_Resource("Cancel"));
                    if (timerTag == "0")
                        if (CusMsgBox(tmpA, IconType.WARNING, BtnType.BTN_OK, tmpB, tmpC, "-1"))
                            App.log.wrLog("Can't download ver.ini !!\n", Helper.EventLogLevel.Error, 0);

                    break;
            }

        }

        /// <summary>
        /// Starts a live update check. If the current and last build compare equal as strings, an
        /// up-to-date box is shown. The method returns only if that box returns true; otherwise the
        /// check still goes ahead.
        /// </summary>
        private void AP_LiveUpdate_Click(object sender, RoutedEventArgs e)
        {
            if (SoftwareBuild.ToString() == LastSoftwareBuild.ToString())
            {
                string msgshow = Lang_Obj.Get_Lang_Resource("OSD_Sidekick_is_up_to_date");
                string BTN_OK = Lang_Obj.Get_Lang_Resource("OK");
                string BTN_CANCEL = Lang_Obj.Get_Lang_Resource("Cancel");
                if (CusMsgBox(msgshow, IconType.WARNING, BtnType.BTN_OK, BTN_OK, BTN_CANCEL, "-1"))
                    return;
            }

            try
            {
                // arg_id becomes the timer Tag: "0" when a Button raised the event, "1" when the
                // sender is not a Button.
                Button b1 = sender as Button;
                string arg_id = "0";
                if (b1 == null)
                    arg_id = "1";

                UpdateAPTime.Content = Lang_Obj.Get_Lang_Resource("Connect...");
                // The old timer is stopped before being replaced, so two timers never poll the
                // step at once. The new one ticks every 100 ms, with the dot counter reset.
                timerAPUpd.Stop();
                timerAPUpd = new DispatcherTimer();
                timerAPUpd.Tag = arg_id;
                timerAPUpd.Interval = TimeSpan.FromMilliseconds(100);
                timerAPUpd.Tick += new EventHandler(timerAPUpd_Tick);
                web_sec = 0;
                timerAPUpd.Start();

                // LiveUpdateAP runs on a background thread, so it does not keep the process alive
                // on exit. Exceptions while starting it are swallowed by the empty catch below.
                UpdateAP_thread = new Thread(LiveUpdateAP);
                UpdateAP_thread.IsBackground = true;
                UpdateAP_thread.Start();
            }
            catch { }
        }


        /// <summary>
        /// After the user confirms in the OK/Cancel box, the linked application is cleared. LinkAP
        /// is shown, its icon is reset and hidden, the path text and user_select_file are emptied,
        /// and RealTimeSave("LinkAP") stores the empty link.
        /// </summary>
        private void LinkAP_img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            string msgshow = Lang_Obj.Get_Lang_Resource("Delete");
            string BTN_OK = Lang_Obj.Get_Lang_Resource("OK");
            string BTN_CANCEL = Lang_Obj.Get_Lang_Resource("Cancel");
            
            if (CusMsgBox(msgshow, IconType.WARNING, BtnType.BTN_OK_CANCEL, BTN_OK, BTN_CANCEL, "-1"))
            {
                LinkAP.Visibility = Visibility.Visible;
                LinkAP_img.Source = default_imageSource;
                LinkAP_img.Visibility = Visibility.Hidden;

                LinkAP_EXE.Text = "";
                user_select_file = "";
                RealTimeSave("LinkAP");
            }
        }

        /// <summary>
        /// Each of the five noise-cancellation handlers follows the same pattern. It first paints
        /// all five buttons with Col_Sel.Background and sets their labels to white. Only when
        /// cmedia_support is 1 does it write NC_LEVEL_VALUE[level] to register 11, store the level
        /// key and highlight its own button. The levels are VeryStrong 4, Strong 3, MediumNC 2,
        /// Week 1 and VeryWeek 0, so without support every button looks unselected.
        /// </summary>
        private void VeryStrong_Click(object sender, RoutedEventArgs e)
        {
            // Each chained assignment gives all five controls the same brush in one statement.
            VeryStrong.Background = Strong.Background = MediumNC.Background = Week.Background = VeryWeek.Background = Col_Sel.Background;
            VeryStrong.Foreground = Strong.Foreground = MediumNC.Foreground = Week.Foreground = VeryWeek.Foreground = Col_Sel.Background;
            Vh.Foreground = H.Foreground = Med.Foreground = Low.Foreground = Vl.Foreground = Brushes.White;

            if (cmedia_support == 1)
            {
                dllexp_SetRegValue(11, NC_LEVEL_VALUE[4]);
                Set_NCLevelKey("4");
                VeryStrong.Background = Col_Sel.Foreground;
                VeryStrong.Foreground = Col_Sel.Foreground;
                Vh.Foreground = Col_Sel.Foreground;
            }
          
        }

        /// <summary>
        /// Uses level 3: NC_LEVEL_VALUE[3] and key "3", with the same reset-then-highlight order as
        /// VeryStrong_Click.
        /// </summary>
        private void Strong_Click(object sender, RoutedEventArgs e)
        {
            VeryStrong.Background = Strong.Background = MediumNC.Background = Week.Background = VeryWeek.Background = Col_Sel.Background;
            VeryStrong.Foreground = Strong.Foreground = MediumNC.Foreground = Week.Foreground = VeryWeek.Foreground = Col_Sel.Background;
            Vh.Foreground = H.Foreground = Med.Foreground = Low.Foreground = Vl.Foreground = Brushes.White;

            if (cmedia_support == 1)
            {
                dllexp_SetRegValue(11, NC_LEVEL_VALUE[3]);
                Set_NCLevelKey("3");
                Strong.Background = Col_Sel.Foreground;
                Strong.Foreground = Col_Sel.Foreground;
                H.Foreground = Col_Sel.Foreground;
            }
        }

        /// <summary>
        /// Uses level 2: NC_LEVEL_VALUE[2] and key "2".
        /// </summary>
        private void MediumNC_Click(object sender, RoutedEventArgs e)
        {
            VeryStrong.Background = Strong.Background = MediumNC.Background = Week.Background = VeryWeek.Background = Col_Sel.Background;
            VeryStrong.Foreground = Strong.Foreground = MediumNC.Foreground = Week.Foreground = VeryWeek.Foreground = Col_Sel.Background;
            Vh.Foreground = H.Foreground = Med.Foreground = Low.Foreground = Vl.Foreground = Brushes.White;

            if (cmedia_support == 1)
            {
                dllexp_SetRegValue(11, NC_LEVEL_VALUE[2]);
                Set_NCLevelKey("2");
                MediumNC.Background = Col_Sel.Foreground;
                MediumNC.Foreground = Col_Sel.Foreground;
                Med.Foreground = Col_Sel.Foreground;
            }
        }

        /// <summary>
        /// Uses level 1: NC_LEVEL_VALUE[1] and key "1".
        /// </summary>
        private void Week_Click(object sender, RoutedEventArgs e)
        {
            VeryStrong.Background = Strong.Background = MediumNC.Background = Week.Background = VeryWeek.Background = Col_Sel.Background;
            VeryStrong.Foreground = Strong.Foreground = MediumNC.Foreground = Week.Foreground = VeryWeek.Foreground = Col_Sel.Background;
            Vh.Foreground = H.Foreground = Med.Foreground = Low.Foreground = Vl.Foreground = Brushes.White;

            if (cmedia_support == 1)
            {
                dllexp_SetRegValue(11, NC_LEVEL_VALUE[1]);
                Set_NCLevelKey("1");
                Week.Background = Col_Sel.Foreground;
                Week.Foreground = Col_Sel.Foreground;
                Low.Foreground = Col_Sel.Foreground;
            }
        }

        /// <summary>
        /// Uses level 0, the lowest index of NC_LEVEL_VALUE, with key "0".
        /// </summary>
        private void VeryWeek_Click(object sender, RoutedEventArgs e)
        {
            VeryStrong.Background = Strong.Background = MediumNC.Background = Week.Background = VeryWeek.Background = Col_Sel.Background;
            VeryStrong.Foreground = Strong.Foreground = MediumNC.Foreground = Week.Foreground = VeryWeek.Foreground = Col_Sel.Background;
            Vh.Foreground = H.Foreground = Med.Foreground = Low.Foreground = Vl.Foreground = Brushes.White;

            if (cmedia_support == 1)
            {
                dllexp_SetRegValue(11, NC_LEVEL_VALUE[0]);
                Set_NCLevelKey("0");
                VeryWeek.Background = Col_Sel.Foreground;
                VeryWeek.Foreground = Col_Sel.Foreground;
                Vl.Foreground = Col_Sel.Foreground;
            }
        }

    }
}
