/*
 * Handles the monitor page's audio-source buttons, the auto-update switch, the application and
 * firmware version checks, the firmware download, and importing and exporting gaming profiles. The
 * version checks empty or create a temp folder, download ver.ini from the server, and read it in a
 * completion callback with GetPrivateProfileString. That callback sets shared fields: VerLCur and
 * WebSize for the application, FWVerLCur and FWWebSize for the firmware. FirmwareDload reads
 * FWVerLCur and FWWebSize, so CheckFWVer's completion must have run before a download is started.
 * During a firmware download the HTTP callbacks write a step code into UpdateFWSetp, and a
 * one-second DispatcherTimer turns that code into status text, dialogs and finally the flash
 * prompt. Profile import walks an XML file, builds one GamingPage per top-level child, lists it in
 * the UI and appends it to GProfile.xml under a numbered element.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Diagnostics;
using System.Threading;
using System.IO;
using QUALAFEN.Helper;
using picker;
using System.Management;
using System.Xml;


namespace QUALAFEN
{   
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {       

        #region monitor button event
        
        /// <summary>
        /// Puts all three source buttons, labels and indicator images into the unselected style
        /// first: button background and foreground take Col_Sel.Background, labels turn white and
        /// images are hidden. Only when the support flag equals 1 does it send 2 through
        /// dllexp_SetRegValue(10, …), store "2" with Set_ENCKey and give the headset button, label
        /// and image the selected style from Col_Sel.Foreground. Otherwise every button stays
        /// unselected.
        /// </summary>
        private void Headset_Click(object sender, RoutedEventArgs e)
        {
            Mic_user.Background = Mic_monitor.Background = Headset.Background = Col_Sel.Background;
            Mic_user.Foreground = Mic_monitor.Foreground = Headset.Foreground = Col_Sel.Background;
            Label[] lbls = { headset_mic1, mic2, mic3 };
            SolidColorBrush c = Brushes.White;
            foreach (var lbl in lbls)
            {
                lbl.Foreground = c;
            }

            Image[] imgs = { headset_mic1_on, mic2_on, mic3_on };
            Visibility v1 = Visibility.Hidden;
            foreach (var v in imgs)
            {
                v.Visibility = v1;
            }

            if (cmedia_support == 1)
            {
                dllexp_SetRegValue(10, 2);
                Set_ENCKey("2");
                Headset.Background = Col_Sel.Foreground;
                Headset.Foreground = Col_Sel.Foreground;
                headset_mic1.Foreground = Col_Sel.Foreground;
                headset_mic1_on.Visibility = Visibility.Visible;
            }


        }

        /// <summary>
        /// Follows the same reset-then-select steps as Headset_Click, but sends and stores 1 and
        /// highlights the Mic_user button, the mic2 label and the mic2_on image.
        /// </summary>
        private void Mic_user_Click(object sender, RoutedEventArgs e)
        {
            Mic_user.Background = Mic_monitor.Background = Headset.Background = Col_Sel.Background;
            Mic_user.Foreground = Mic_monitor.Foreground = Headset.Foreground = Col_Sel.Background;
            Label[] lbls = { headset_mic1, mic2, mic3 };
            SolidColorBrush c = Brushes.White;
            foreach (var lbl in lbls)
            {
                lbl.Foreground = c;
            }

            Image[] imgs = { headset_mic1_on, mic2_on, mic3_on };
            Visibility v1 = Visibility.Hidden;
            foreach (var v in imgs)
            {
                v.Visibility = v1;
            }

            if (cmedia_support == 1)
            {
                dllexp_SetRegValue(10, 1);
                Set_ENCKey("1");

                Mic_user.Background = Col_Sel.Foreground;
                Mic_user.Foreground = Col_Sel.Foreground;
                mic2.Foreground = Col_Sel.Foreground;
                mic2_on.Visibility = Visibility.Visible;
            }
            
        }

        /// <summary>
        /// Follows the same reset-then-select steps as Headset_Click, but sends and stores 0 and
        /// highlights the Mic_monitor button, the mic3 label and the mic3_on image.
        /// </summary>
        private void Mic_monitor_Click(object sender, RoutedEventArgs e)
        {
            Mic_user.Background = Mic_monitor.Background = Headset.Background = Col_Sel.Background;
            Mic_user.Foreground = Mic_monitor.Foreground = Headset.Foreground = Col_Sel.Background;
            Label[] lbls = { headset_mic1, mic2, mic3 };
            SolidColorBrush c = Brushes.White;
            foreach (var lbl in lbls)
            {
                lbl.Foreground = c;
            }

            Image[] imgs = { headset_mic1_on, mic2_on, mic3_on };
            Visibility v1 = Visibility.Hidden;
            foreach (var v in imgs)
            {
                v.Visibility = v1;
            }

            if (cmedia_support == 1)
            {
                dllexp_SetRegValue(10, 0);
                Set_ENCKey("0");

                Mic_monitor.Background = Col_Sel.Foreground;
                Mic_monitor.Foreground = Col_Sel.Foreground;
                mic3.Foreground = Col_Sel.Foreground;
                mic3_on.Visibility = Visibility.Visible;
            }
            
        }
        #endregion


        #region pub button event
     
        /// <summary>
        /// Forwards a click on the headset label or image to the button handler with null event
        /// args, which is safe because the handlers never read e.
        /// </summary>
        private void head_b_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Headset_Click(Headset, null);
        }

        /// <summary>
        /// Forwards a click on the second label or image to Mic_user_Click, so both paths end in
        /// the same state.
        /// </summary>
        private void mic2_b_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Mic_user_Click(Mic_user, null);
        }

        /// <summary>
        /// Forwards a click on the third label or image to Mic_monitor_Click.
        /// </summary>
        private void mic3_b_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Mic_monitor_Click(Mic_monitor, null);

        }

        #endregion


        #region update


        /// <summary>
        /// Reads the current state from which button carries the selected brush
        /// (Col_Sel.Foreground), then flips it. If the off button is highlighted, on becomes
        /// highlighted and "1" is stored. In any other case, including neither button highlighted,
        /// the setting goes to off with "0". APVer_Cmp_Fun reads this stored "1" to decide whether
        /// to start the live update.
        /// </summary>
        private void AutoUpdate_Click(object sender, RoutedEventArgs e)
        {           

            if(AutoUpdate_off.Background == Col_Sel.Foreground)
            {
                AutoUpdate_on.Background = Col_Sel.Foreground;
                AutoUpdate_off.Background = Col_Sel.Background;

                FileAccessSet.SetAutoUpdate("OSDSidekick", "AutoUpdate", "1");
            }
            else
            {
                AutoUpdate_off.Background = Col_Sel.Foreground;
                AutoUpdate_on.Background = Col_Sel.Background;

                FileAccessSet.SetAutoUpdate("OSDSidekick", "AutoUpdate", "0");
            }

        }
               

        #region  AP Check
        /// <summary>
        /// Starts Exe with strCmd through the shell. With bWait it blocks until the process exits
        /// and returns that process's exit code. Without bWait it returns 0 when Start reported a
        /// new process and 1 when it did not. A thrown exception is logged and gives 1.
        /// </summary>
        public static int LaunchApp(string Exe, string strCmd, bool bWait = false)
        {
            int nExitCode = 0;
            bool br = true;
            Process process = new Process();

            ProcessStartInfo startinfo = new ProcessStartInfo();
            startinfo.FileName = Exe;
            startinfo.Arguments = strCmd;
            startinfo.CreateNoWindow = false;
            startinfo.UseShellExecute = true;
            startinfo.WindowStyle = ProcessWindowStyle.Normal;

            process.StartInfo = startinfo;
            try
            {
                br = process.Start();
                if (bWait == true)
                {
                    process.WaitForExit();
                    nExitCode = process.ExitCode;
                }
                else
                {
                    // Process.Start returns false when no new process resource was started, which
                    // is reported here as 1.
                    nExitCode = ((br == true) ? 0 : 1);
                }
            }
            catch (Exception ex)
            {
                App.log.wrLog("[ex574]: Launch Launch.exe fail, " + ex.Message, EventLogLevel.Error, 0);
                nExitCode = 1;
            }
            // Close only releases this Process object's resources; a launched process that is
            // still running keeps running.
            process.Close();
            return nExitCode;
        }

        
        /// <summary>
        /// Progress callback handed to HTTP_DL_LIB for the application version file; it does
        /// nothing, because only the completed file matters.
        /// </summary>
        private void APVer_Fun(HTTP_LIB.HTTP_DL_LIB.DL_Status_str DL_Str) // show state
        {
        }
        /// <summary>
        /// Completion callback for CheckAPVer's download. It reads ver.ini from the temp folder
        /// CheckAPVer prepared, shows the server version, sets VerLCur and WebSize, and may start
        /// the automatic update.
        /// </summary>
        private void APVer_Cmp_Fun(HTTP_LIB.HTTP_DL_LIB.DL_Status_str DL_Str) //complete state
        {
            try
            {             
                StringBuilder str_wf = new StringBuilder(256);
                string FolderPath = Path.GetTempPath() + "OSDSidekick";
                string VerPath = FolderPath + "\\" + "ver.ini";

                // GetPrivateProfileString fills str_wf with the Ver key of the Info section, or
                // with "unknown" when the key or the file is missing, for example after a failed
                // download into the emptied folder.
                WinAPI.GetPrivateProfileString("Info", "Ver", "unknown", str_wf, 256, VerPath);
                if (str_wf.ToString() == "unknown")
                {
                    LastSoftwareBuild.Content = Lang_Obj.Get_Lang_Resource("Unknow");
                }
                else
                {
                    LastSoftwareBuild.Content = str_wf.ToString();
                }

                // Both versions go through GetBuildDate so they compare as integers. VerLCur is
                // only ever set to 1 here, never cleared, so once a newer build has been seen it
                // stays flagged for the rest of the run.
                int WebVer = FileAccessSet.GetBuildDate(str_wf.ToString());
                int CurVer = FileAccessSet.GetBuildDate(FileAccessSet.GetRegVersion("OSDSidekick", "Version"));
                if (WebVer > CurVer)
                {
                    VerLCur = 1;
                }                
            
                // The same StringBuilder is reused; the call overwrites its contents with the Size
                // value, defaulting to "0".
                WinAPI.GetPrivateProfileString("Info", "Size", "0", str_wf, 256, VerPath);
                string temp = str_wf.ToString();
                // TryParse leaves WebSize at 0 when the text is not a valid 64-bit integer.
                Int64.TryParse(temp, out WebSize);

                // The automatic update starts once per run, when the server's version is newer.
                if (VerLCur == 1 && AutoUpdate_done == 0 && FileAccessSet.GetAutoUpdate("OSDSidekick", "AutoUpdate") == "1")
                {
                    // The flag is set before AP_LiveUpdate_Click runs, so a later completion of
                    // another version check in the same run cannot start the update a second time.
                    AutoUpdate_done = 1;
                    AP_LiveUpdate_Click(null, null);
                }
            }
            catch
            { }
        }
        /*version check*/
        public void CheckAPVer()
        {
            string FolderPath = Path.GetTempPath() + "OSDSidekick";
            string VerPath = FolderPath + "\\" + "ver.ini";

            DateTime dt = DateTime.Now;

            if (Directory.Exists(FolderPath))
            {


                // Attributes are reset before the folder is emptied. A failure to empty it is only
                // logged and the check goes on, so an older ver.ini may still be present when the
                // callback reads it.
                FileAccessSet.SetAttriNormal(FolderPath);

                try
                {
                    FileAccessSet.EmptyFolder(FolderPath);
                }
                catch (Exception ex)
                {
                    App.log.wrLog("[ex123] :" + ex.Message, EventLogLevel.Error, 0);
                }
            }
            else
            {
                Directory.CreateDirectory(FolderPath);
            }

            HTTP_LIB.HTTP_DL_LIB DL = new HTTP_LIB.HTTP_DL_LIB(APVer_Fun, APVer_Cmp_Fun);

            string PathTemp = "";
            // The relative path is appended without a separator, so the server address returned
            // here must already end with "/".
            PathTemp =  DL.Get_DL_Server_Addr();
            PathTemp = PathTemp + "OSDSidekick/ver.ini";
            DL.Get_File_By_HTTP_Request(PathTemp, VerPath);
        }



        #endregion

        #region Firmware Check
        /// <summary>
        /// Empty progress callback for the firmware version download.
        /// </summary>
        private void FWVer_Fun(HTTP_LIB.HTTP_DL_LIB.DL_Status_str DL_Str) // show state
        {
        }
        /// <summary>
        /// Completion callback for CheckFWVer. It shows the server's Revision, decides through
        /// FWVerLCur whether a newer firmware exists, and stores the expected firmware size in
        /// FWWebSize.
        /// </summary>
        private void FWVer_Cmp_Fun(HTTP_LIB.HTTP_DL_LIB.DL_Status_str DL_Str) //complete state
        {
            try
            {
               
                StringBuilder str_wf = new StringBuilder(256);
                string FolderPath = Path.GetTempPath() + "OSDSidekickFW";
                string VerPath = FolderPath + "\\" + "ver.ini";

                WinAPI.GetPrivateProfileString("Info", "Revision", "unknown", str_wf, 256, VerPath);
                if (str_wf.ToString() == "unknown")
                {
                    last_FirmwareVer.Content = Lang_Obj.Get_Lang_Resource("Unknow");
                }
                else
                {
                    last_FirmwareVer.Content = str_wf.ToString();
                }
                UInt16 curver = 0;
                curver = GetUIValue.CurrentFirmwareVer;
                string webver = str_wf.ToString();
                // The first character of the revision is dropped and the rest is parsed as a
                // number, so "x12" becomes 12 and is compared with CurrentFirmwareVer. For
                // "unknown" the remainder "nknown" throws FormatException, an empty string throws
                // on Remove, and a value over 65535 throws OverflowException. In each of these
                // cases the catch below leaves FWVerLCur unchanged and FWWebSize is never read.
                webver = webver.Remove(0, 1);
                UInt16 webver16 = System.Convert.ToUInt16(webver);
                if (webver16 > curver)
                {
                    // Like VerLCur, FWVerLCur is only set to 1 here and never cleared in this
                    // method.
                    FWVerLCur = 1;
                }

                WinAPI.GetPrivateProfileString("Info", "Size", "0", str_wf, 256, VerPath);
                string temp = str_wf.ToString();           
                // FWWebSize is the byte count that both download callbacks later compare with the
                // received total.
                Int64.TryParse(temp, out FWWebSize);
            }
            catch
            { }
        }
        /*version check*/
        public void CheckFWVer()
        {
            string FolderPath = Path.GetTempPath() + "OSDSidekickFW";
            string VerPath = FolderPath + "\\" + "ver.ini";
            string webfwPath = FolderPath + "\\" + "FW.bin";
            StringBuilder str_wf = new StringBuilder(256);

            DateTime dt = DateTime.Now;

            if (Directory.Exists(FolderPath))
            {
                FileAccessSet.SetAttriNormal(FolderPath);

                try
                {
                    FileAccessSet.EmptyFolder(FolderPath);
                }
                catch (Exception ex)
                {
                    App.log.wrLog("[ex123] :" + ex.Message, EventLogLevel.Error, 0);
                }
            }
            else
            {
                Directory.CreateDirectory(FolderPath);
            }

            HTTP_LIB.HTTP_DL_LIB DL = new HTTP_LIB.HTTP_DL_LIB(FWVer_Fun, FWVer_Cmp_Fun);

            // The server path includes the win_name of the currently selected monitor, so
            // Current_Monitor_Index must be a valid index into MonitorDev when this runs.
            string FWPath = "OSDSidekickFW" + "/" + MonitorDev[Current_Monitor_Index].win_name + "/" + "ver.ini";
            string PathTemp = "";


            PathTemp = DL.Get_DL_Server_Addr();
            PathTemp = PathTemp + FWPath;            
            DL.Get_File_By_HTTP_Request(PathTemp, VerPath);

        }



        #region firmware dnownload
        /// <summary>
        /// Progress callback for the firmware download. It maps download states onto UpdateFWSetp,
        /// which timerFWUpd_Tick shows. An error gives -6, and both timeout kinds give 3, which
        /// keeps the timer showing the server-check text.
        /// </summary>
        private void FWDwn_Fun(HTTP_LIB.HTTP_DL_LIB.DL_Status_str DL_Str) // show state
        {
            switch (DL_Str.DL_Status)
            {
                case (int)(HTTP_LIB.HTTP_DL_LIB.DownloadStatus.StatusDownloadError):

                    UpdateFWSetp = -6;

                    break;
                case (int)(HTTP_LIB.HTTP_DL_LIB.DownloadStatus.StatusDownloadComplete):

                    // A completed download counts as good only when the byte total matches the
                    // Size from ver.ini. For example, FWWebSize 1048576 with 1048576 received
                    // gives step 7, while a missing size (0) against any non-empty download gives
                    // -5.
                    UpdateFWSetp = (DL_Str.TotalBytesToReceive == FWWebSize) ? 7 : -5; //確認size沒問題
                    break;

                case (int)(HTTP_LIB.HTTP_DL_LIB.DownloadStatus.StatusDownloadTimeout):

                    UpdateFWSetp = 3;
                    break;
                case (int)(HTTP_LIB.HTTP_DL_LIB.DownloadStatus.StatusDownloadTimeout_1):

                    UpdateFWSetp = 3;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Completion callback with the same mapping as FWDwn_Fun. There is no default case, so any
        /// other status leaves UpdateFWSetp as it was.
        /// </summary>
        private void FWDwn_Cmp_Fun(HTTP_LIB.HTTP_DL_LIB.DL_Status_str DL_Str) //complete state
        {
            try
            {
                switch (DL_Str.DL_Status)
                {
                    case (int)(HTTP_LIB.HTTP_DL_LIB.DownloadStatus.StatusDownloadError):
                        //	Error
                        UpdateFWSetp = -6;
                        break;

                    case (int)(HTTP_LIB.HTTP_DL_LIB.DownloadStatus.StatusDownloadComplete):

                        if (DL_Str.TotalBytesToReceive == FWWebSize) //確認size沒問題        
                        {
                            UpdateFWSetp = 7;
                        }
                        else
                        {
                            UpdateFWSetp = -5;
                        }

                        break;

                    case (int)(HTTP_LIB.HTTP_DL_LIB.DownloadStatus.StatusDownloadTimeout):

                        UpdateFWSetp = 3;
                        break;
                    case (int)(HTTP_LIB.HTTP_DL_LIB.DownloadStatus.StatusDownloadTimeout_1):

                        UpdateFWSetp = 3;
                        break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Runs on the worker thread started by fw_download_Click, or from DoWebFWWork. It relies
        /// on CheckFWVer's completion having already set FWVerLCur and FWWebSize. FW.bin goes into
        /// the same temp folder as ver.ini, without clearing it first.
        /// </summary>
        public void FirmwareDload()
        {
            string FolderPath = Path.GetTempPath() + "OSDSidekickFW";
            string webfwPath = FolderPath + "\\" + "FW.bin";

            StringBuilder str_wf = new StringBuilder(256);

            DateTime dt = DateTime.Now;

            // The reset to 0 keeps the timer from showing the previous run's result; 0 matches no
            // case in timerFWUpd_Tick, so the label stays unchanged until a callback sets a new
            // step.
            UpdateFWSetp = 0;


            if (FWVerLCur == 1)
            {
                bDLSuc = true;
                StringBuilder FW_Ver = new StringBuilder(256);
                HTTP_LIB.HTTP_DL_LIB DL = new HTTP_LIB.HTTP_DL_LIB(FWDwn_Fun, FWDwn_Cmp_Fun);

                string FWPath = "OSDSidekickFW" + "/" + MonitorDev[Current_Monitor_Index].win_name + "/" + "FW.bin";
                string PathTemp = "";


                PathTemp = DL.Get_DL_Server_Addr();
                PathTemp = PathTemp + FWPath;
                DL.Get_File_By_HTTP_Request(PathTemp, webfwPath);
            }
            else
            {
                // No newer firmware was found, so step 9 makes the timer show the up-to-date
                // message and stop.
                UpdateFWSetp = 9;
            }
        }
       
        /// <summary>
        /// Treats a status of exactly 1 as success and anything else as failure, then signals
        /// dl_arEvent so whatever waits on it can read bDLSuc.
        /// </summary>
        private void DL_UI_Completed_Callback(HTTP_LIB.HTTP_DL_LIB.DL_Status_str Dl_status)
        {
            if (Dl_status.DL_Status == 1)
            {
                bDLSuc = true;
            }
            else
            {
                bDLSuc = false;
            }
            dl_arEvent.Set();
        }

        /// <summary>
        /// Empty progress callback paired with DL_UI_Completed_Callback.
        /// </summary>
        private void DL_UI_Callback(HTTP_LIB.HTTP_DL_LIB.DL_Status_str Dl_status)
        {


        }
        /*********** Firmware download bkgwork **********/
        private void DoWebFWWork(object sender, DoWorkEventArgs e)
        {
            // DoWork handler for a BackgroundWorker; it only runs FirmwareDload, and the progress
            // and completion handlers below do nothing.
            FirmwareDload();
        }
        private void DuringWebFWWork(object sender, ProgressChangedEventArgs e)
        {
        }
        private void AfterWebFWWork(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// Runs once a second on the UI thread while a firmware download is active. It turns the
        /// shared UpdateFWSetp code into status text or dialogs and handles the final flash prompt.
        /// </summary>
        private void timerFWUpd_Tick(object sender, EventArgs e)
        {
            string strMsg = "";
            string strYes = "";
            string strNo = "";
            string check_char = ".";

            // Builds the animated dots: their count is 1 plus webfw_sec mod 7. After the
            // increment, values 1 through 6 give 2 to 7 dots, and 7 gives 1 dot and is then reset
            // to 0, so the cycle repeats every seven ticks.
            webfw_sec++;
            for (int bi = 0; bi < webfw_sec % 7; bi++)
            {
                check_char = check_char + ".";
            }
            if (webfw_sec == 7)
            {
                webfw_sec = 0;
            }




            // Negative codes are failures and positive codes are progress. The failure cases that
            // open a dialog stop the timer first, so the same state is not handled again on a
            // later tick. Codes 7, 8 and 9 also stop it. The remaining cases only refresh the text
            // and keep the timer running.
            switch (UpdateFWSetp)
            {
                case -72:
                    UpdateFWTime.Content = "profile size error" + check_char;
                    break;

                case -71:
                    UpdateFWTime.Content = "Dwonload profile file fail" + " " + check_char;
                    break;

                case -62:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Download_file_fail");
                    break;

                case -61:
                    UpdateFWTime.Content = "Dwonload cross file fail" + " " + check_char;
                    break;

                case -51:
                    UpdateFWTime.Content = "Firmware size error" + check_char;
                    break;

                case -44:
                    timerFWUpd.Stop();

                    strMsg = Lang_Obj.Get_Lang_Resource("Have_no_data");
                    strYes = Lang_Obj.Get_Lang_Resource("OK");
                    strNo = Lang_Obj.Get_Lang_Resource("Cancel");
                    // The log line is written only when CusMsgBox returns true.
                    if (CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK, strYes, strNo, "-1"))
                    {

                        App.log.wrLog("Can't download ver.ini !!\n", EventLogLevel.Error, 0);
                    }
                    break;

                case -6:
                    timerFWUpd.Stop();

                    strMsg = Lang_Obj.Get_Lang_Resource("Check_server_file_fail");
                    strYes = Lang_Obj.Get_Lang_Resource("OK");
                    strNo = Lang_Obj.Get_Lang_Resource("Cancel");
                    if (CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK, strYes, strNo, "-1"))
                    {

                        App.log.wrLog("Can't download ver.ini !!\n", EventLogLevel.Error, 0);
                    }
                    break;

                case -5:
                    timerFWUpd.Stop();

                    strMsg = Lang_Obj.Get_Lang_Resource("Download_file_fail");
                    strYes = Lang_Obj.Get_Lang_Resource("OK");
                    strNo = Lang_Obj.Get_Lang_Resource("Cancel");
                    if (CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK, strYes, strNo, "-1"))
                    {

                        App.log.wrLog("Can't download ver.ini !!\n", EventLogLevel.Error, 0);
                    }
                    break;

                case -4:
                    timerFWUpd.Stop();

                    strMsg = Lang_Obj.Get_Lang_Resource("Check_server_file_fail");
                    strYes = Lang_Obj.Get_Lang_Resource("OK");
                    strNo = Lang_Obj.Get_Lang_Resource("Cancel");
                    if (CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK, strYes, strNo, "-1"))
                    {

                        App.log.wrLog("Can't download ver.ini !!\n", EventLogLevel.Error, 0);
                    }
                    break;

                case -2:
                    timerFWUpd.Stop();
                    strMsg = Lang_Obj.Get_Lang_Resource("Disconnect");
                    strYes = Lang_Obj.Get_Lang_Resource("OK");
                    strNo = Lang_Obj.Get_Lang_Resource("Cancel");
                    CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK, strYes, strNo, "-1");
                    break;
                // States 1 through 6 and 50 through 72 only refresh the progress text with the dot
                // animation.
                case 1:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Check_current_file") + " " + check_char;
                    break;
                case 2:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Connect") + " " + check_char;
                    break;
                case 3:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Chcek_server_file") + " " + check_char;
                    break;
                case 4:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Chcek_file_information") + " " + check_char;
                    break;
                case 5:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Download_file") + " " + check_char;
                    break;
                case 6:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Check file") + " " + check_char;
                    break;
                case 7:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Downkload_OK") + "!!";
                    strMsg = Lang_Obj.Get_Lang_Resource("MSG_SHOW2");
                    strYes = Lang_Obj.Get_Lang_Resource("OK");
                    strNo = Lang_Obj.Get_Lang_Resource("Cancel");

                    timerFWUpd.Stop();

                    // ToShortDateString uses the current culture, so the LastCheck value stored
                    // with the same setter as the auto-update flag is written in the user's local
                    // date format.
                    string currentDate = DateTime.Now.ToShortDateString();
                    FileAccessSet.SetAutoUpdate("OSDSidekickFW", "LastCheck", currentDate);


                    // Only when the user confirms is the downloaded FW.bin path put into
                    // firmware_file and fw_update_Click run, so flashing reads the file from that
                    // text box.
                    if (CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK_CANCEL, strYes, strNo, "-1"))
                    {

                        string filePath = Path.GetTempPath() + "OSDSidekickFW\\FW.bin";
                        firmware_file.Text = filePath;
                        fw_update_Click(null, null);
                    }
                    break;
                case 8:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("File_is_corrupt") + "!!";
                    timerFWUpd.Stop();
                    break;
                case 9:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Monitor_firmware_is_up_to_date") + "!!";
                    timerFWUpd.Stop();
                    break;


                case 50:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Check_current_file") + " " + check_char;
                    break;
                case 51:
                    UpdateFWTime.Content = Lang_Obj.Get_Lang_Resource("Check_current_file") + " " + check_char;
                    break;

                case 60:
                    UpdateFWTime.Content = "Check cross version" + " " + check_char;
                    break;

                case 61:
                    UpdateFWTime.Content = "Dwonload cross file" + " " + check_char;
                    break;
                case 62:
                    UpdateFWTime.Content = "Check Cross size" + " " + check_char;
                    break;

                case 70:
                    UpdateFWTime.Content = "Check profile version" + " " + check_char;
                    break;

                case 71:
                    UpdateFWTime.Content = "Dwonload profile file" + " " + check_char;
                    break;

                case 72:
                    UpdateFWTime.Content = "Check profile size" + " " + check_char;
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// Refuses to download when the current and latest firmware displays match and CusMsgBox
        /// returns true; otherwise it restarts the status timer and begins FirmwareDload on a
        /// background thread.
        /// </summary>
        private void fw_download_Click(object sender, RoutedEventArgs e)
        {            
            if (FirmwareVer.ToString() == last_FirmwareVer.ToString())
            {
                string strMsg = Lang_Obj.Get_Lang_Resource("Monitor_firmware_is_up_to_date");
                string strYes = Lang_Obj.Get_Lang_Resource("OK");
                string strNo = Lang_Obj.Get_Lang_Resource("Cancel");
                if (CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK, strYes, strNo, "-1"))
                {
                    return;
                }
            }

            try
            {
                // The old timer is stopped and a new one is created, so the Tick handler is
                // attached to a fresh timer and never twice to the same one. If timerFWUpd is
                // null, Stop throws and the empty catch skips starting the download.
                timerFWUpd.Stop();
                timerFWUpd = new DispatcherTimer();
                timerFWUpd.Interval = TimeSpan.FromMilliseconds(1000);
                timerFWUpd.Tick += new EventHandler(timerFWUpd_Tick);
                webfw_sec = 0;
                timerFWUpd.Start();
                UpdateFW_thread = new Thread(new ThreadStart(FirmwareDload));
                // A background thread does not keep the process alive at exit, so closing the
                // window ends a download that is still running.
                UpdateFW_thread.IsBackground = true;
                UpdateFW_thread.Start();
            }
            catch
            {
            }
        }

        #endregion
        #endregion



        #region Preview Settings

        /// <summary>
        /// Builds one GamingPage from the child elements of a single profile node. Unknown element
        /// names are ignored, and elements that are absent leave the GamingPage field at its
        /// default. It then lists the profile, adds it to GamingProfile and appends it to
        /// GProfile.xml.
        /// </summary>
        private void Display_Profile_Nodes_Sub(XmlNode node)
        {

            GamingPage Profile_Page = new GamingPage();
            KBBtnStyle_Sel key_btn = new KBBtnStyle_Sel();

            XmlNodeList nodeList = node.ChildNodes;
            foreach (XmlNode cnode in nodeList)
            {
                String GamingOption = cnode.Name;
                switch (GamingOption)
                {
                    case "PageTitle":
                        Profile_Page.PageTitle = cnode.InnerText;
                        break;
                    case "Brightness":
                        Profile_Page.Brightness = cnode.InnerText;
                        break;
                    case "Contrast":
                        Profile_Page.Contrast = cnode.InnerText;
                        break;
                    case "Sharpness":
                        Profile_Page.Sharpness = cnode.InnerText;
                        break;
                    case "BlackEQ":
                        Profile_Page.BlackEQ = cnode.InnerText;
                        break;
                    case "ColorVibrance":
                        Profile_Page.ColorVibrance = cnode.InnerText;
                        break;
                    case "LowBlueLight":
                        Profile_Page.LowBlueLight = cnode.InnerText;
                        break;
                    case "Gamma":
                        Profile_Page.Gamma = cnode.InnerText;
                        break;
                    case "ColorTemperature":
                        Profile_Page.ColorTemp = cnode.InnerText;
                        break;
                    case "OverDrive":
                        Profile_Page.Overdrive = cnode.InnerText;
                        break;
                    case "Dyac":
                        Profile_Page.Dyac = cnode.InnerText;
                        break;
                    case "FreeSync":
                        Profile_Page.FreeSync = cnode.InnerText;
                        break;
                    case "CrosshairIndex":
                        Profile_Page.Crosshair_index = cnode.InnerText;
                        break;
                    case "PIP_PBP_ON":
                        Profile_Page.PIP_PBP_On = cnode.InnerText;
                        break;
                    case "PBPSource":
                        Profile_Page.PBPSource = cnode.InnerText;
                        break;
                    case "PIPSize":
                        Profile_Page.PIPSize = cnode.InnerText;
                        break;
                    case "PIPLocation":
                        Profile_Page.PIPLOcation = cnode.InnerText;
                        break;
                    case "SuperResolution":
                        if (cnode.InnerText == null || cnode.InnerText == "")
                        {
                            // An empty SuperResolution is replaced by "0", and the replacement is
                            // written back into the source XML node as well.
                            cnode.InnerText = "0";
                        }
                        Profile_Page.SuperResolution = cnode.InnerText;
                        break;
                    case "DisplySW":
                        Profile_Page.DisplaySW = cnode.InnerText;
                        break;
                    case "AudioSW":
                        Profile_Page.AudioSW = cnode.InnerText;
                        break;
                    case "DashBoardOn":
                        Profile_Page.DashBoardOn = cnode.InnerText;
                        break;
                    case "DashBoardLocation":
                        Profile_Page.DashBoardLocation = cnode.InnerText;
                        break;
                    case "CPUFreq":
                        Profile_Page.CPUFreq = cnode.InnerText;
                        break;
                    case "CPUTemp":
                        Profile_Page.CPUTemp = cnode.InnerText;
                        break;
                    case "CPUFan":
                        Profile_Page.CPUFan = cnode.InnerText;
                        break;
                    case "CPUUsage":
                        Profile_Page.CPUUsage = cnode.InnerText;
                        break;
                    case "GPUFreq":
                        Profile_Page.GPUFreq = cnode.InnerText;
                        break;
                    case "GPUTemp":
                        Profile_Page.GPUTemp = cnode.InnerText;
                        break;
                    case "GPUFan":
                        Profile_Page.GPUFan = cnode.InnerText;
                        break;
                    case "GPUUsage":
                        Profile_Page.GPUUsage = cnode.InnerText;
                        break;
                    case "MouseDPI":
                        Profile_Page.MouseDPI = cnode.InnerText;
                        break;
                    case "RefreshRate":
                        Profile_Page.RereshRate = cnode.InnerText;
                        break;
                    case "GamingTimerOn":
                        Profile_Page.GamingTimerOn = cnode.InnerText;
                        break;
                    case "CountUpDown":
                        Profile_Page.CountUPDown = cnode.InnerText;
                        break;
                    case "Minute":
                        Profile_Page.Minute = cnode.InnerText;
                        break;
                    case "Second":
                        Profile_Page.Second = cnode.InnerText;
                        break;
                    case "GamingCounterOn":
                        Profile_Page.GamingCounterOn = cnode.InnerText;
                        break;
                    case "SelteviaLocation":
                        Profile_Page.SelteviaLocation = cnode.InnerText;
                        break;
                    case "LinkAP":
                        Profile_Page.Link_AP_Name = cnode.InnerText;
                        break;
                    case "tag":
                        // The tag element's own text is ignored; the profile's tag becomes the
                        // running profile_index instead.
                        Profile_Page.tag = profile_index.ToString();
                        break;
                }
            }

            key_btn.KB_Title = Profile_Page.PageTitle;
            add_text_title = key_btn.KB_Title;
            // The list button carries the same index in tag0, which keeps the button, the
            // GamingProfile entry and the saved element name in step.
            key_btn.tag0 = profile_index.ToString();
            key_btn.tip = Lang_Obj.Get_Lang_Resource("profile_export");
            XHDList.Items.Add(key_btn);
            XHDList.Items.Refresh();
            GamingProfile.Add(Profile_Page);

            doc_page = new XmlDataDocument();
            // GProfile.xml must already exist in the current directory, otherwise Load throws and
            // the import ends in Profile_Input_File's error message. Save uses the relative name,
            // which resolves to the same file.
            doc_page.Load(System.IO.Path.Combine(System.Environment.CurrentDirectory, "GProfile.xml"));
            XmlElement root = doc_page.DocumentElement;
            // The new element is named after the index, so profile_index 3 produces "user_3" under
            // the document root.
            XmlElement title_tag = doc_page.CreateElement(string.Empty, "user_" + profile_index.ToString(), string.Empty);

            add_a_single_page(title_tag, Profile_Page);

            root.AppendChild(title_tag);
            doc_page.Save("GProfile.xml");

            user_profile_count++;
        }

        /// <summary>
        /// Treats each child of the root as one profile and numbers them consecutively from the
        /// current profile_index. For example, starting at 2 with three profiles produces user_2,
        /// user_3 and user_4, leaving the index at 5. If one profile throws, those before it are
        /// already listed and saved, and the index is not advanced past the failing one.
        /// </summary>
        private void Display_Profile_Nodes(XmlNode node)
        {
            XmlNodeList nodeList = node.ChildNodes;
            foreach (XmlNode cnode in nodeList)
            {
                Display_Profile_Nodes_Sub(cnode);
                profile_index++;
            }
        }

         // Profile use
        public void Profile_Input_File(string file_name)
        {
            try
            {
                XmlDocument doc2 = new XmlDocument();
                doc2.Load(System.IO.Path.Combine(System.Environment.CurrentDirectory, file_name));

                XmlNode rootNode = doc2.DocumentElement;

                Display_Profile_Nodes(rootNode);
                WaitForProcess();
            }
            catch
            {
                string strMsg = Lang_Obj.Get_Lang_Resource("Data_Error");
                string strYes = Lang_Obj.Get_Lang_Resource("OK");
                string strNo = Lang_Obj.Get_Lang_Resource("Cancel");
                if (CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK, strYes, strNo, "-1"))
                {
                    return;
                }
            }
        }
        //Profile import button
        private void Profiile_Input(object sender, RoutedEventArgs e)
        {
            KBBtnStyle_Sel key_btn = new KBBtnStyle_Sel();

            try
            {
                string DPath = CurrentPath + "Profile\\";
                filePicker picker = new filePicker();

                picker.FileFilter = "*.*";
                picker.bgColor = "0";
                picker.DefaultPath = DPath;

                if (picker.ShowDialog() == true)
                {
                    picker.GetSelectedItems();
                    if (picker.SelectedFiles != "")
                    {
                        string Path = picker.SelectFolder + "\\" + picker.SelectedFiles;
                        Profile_Input_File(Path);
                    }
                }
            }
            catch
            {
                string strMsg = Lang_Obj.Get_Lang_Resource("Data_Error");
                string strYes = Lang_Obj.Get_Lang_Resource("OK");
                string strNo = Lang_Obj.Get_Lang_Resource("Cancel");
                if (CusMsgBox(strMsg, IconType.WARNING, BtnType.BTN_OK, strYes, strNo, "-1"))
                {
                    return;
                }
            }
        }



        /// <summary>
        /// Opens the picker with the current page's title as the suggested file name and writes
        /// that profile with SaveSignleProfile. Any exception is ignored without a message.
        /// </summary>
        private void Profile_Output(object sender, RoutedEventArgs e)
        {
            try
            {
                string DPath = CurrentPath + "Profile\\";
                filePicker picker = new filePicker();

                picker.FileFilter = "*.*";
                picker.bgColor = "0";
                picker.DefaultPath = DPath;
                picker.SelectedFiles = CurrentPage.PageTitle;
                if (picker.ShowDialog() == true)
                {
                    picker.GetSelectedItems();

                    if (picker.SelectedFiles != "")
                    {
                        string path = picker.SelectFolder + "\\" + picker.SelectedFiles;
                        SaveSignleProfile(path);
                    }
                }
            }
            catch
            {

            }
        }


        #endregion preview settings

        #endregion // update
    }
}
