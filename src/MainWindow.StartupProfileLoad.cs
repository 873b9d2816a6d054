#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml;
using Microsoft.Win32;
using QUALAFEN.Helper;

namespace QUALAFEN {
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        

        /// <summary>
        /// Runs when the background load started at the end of Window_Loaded_1 finishes. It fills
        /// every control from the values in GetUIValue, applies the model and HDR overrides, and
        /// then hides the Loading overlay. BackgroundWorker raises this event on the thread that
        /// called RunWorkerAsync, so the controls can be touched directly here.
        /// </summary>
        private void AfterLoadVWork(
        object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)

        {
            CheckAPVer();
            CheckFWVer();
            UpdateAPTime.Content = "(" + FileAccessSet.GetAutoUpdate(APPNAME, "LastCheck") + ")";



            GetCurrentRefreshOn_show(GetUIValue.CurrentRefreshOn);

            GetCurrentCounter_OnOff_show(GetUIValue.CurrentCounter_OnOff);

            GetCurrentGameTimer_On_show(GetUIValue.CurrentGameTimer_On);

            GetCurrentSelteviaLocation_show(GetUIValue.CurrentSelteviaLocation);

            GetCurrentAudioInput_show(GetUIValue.CurrentAudioInput);

            GetCurrentBlackEQ_show(GetUIValue.CurrentBlackEQ);

            GetCurrentBrightness_show(GetUIValue.CurrentBrightness);

            GetCurrentBrightnessInput_show(GetUIValue.CurrentBrightnessInput);

            GetCurrentColorVibrance_show(GetUIValue.CurrentColorVibrance);

            GetCurrentColorTemperature_show(GetUIValue.CurrentColorTemperature);

            GetCurrentContrast_show(GetUIValue.CurrentContrast);

            GetCurrentCrosshair_show(GetUIValue.CurrentCrosshair);

            // current_crosshair_index has to be set before Show_Crosshair so that the index and
            // the drawn crosshair agree.
            current_crosshair_index = GetUIValue.CurrentCrosshair;
            Show_Crosshair(GetUIValue.CurrentCrosshair);
            GetCurrentDASHLocation_show(GetUIValue.CurrentDASHLocation);

            GetCurrentDyacOn_show(GetUIValue.CurrentDyacOn);

            GetCurrentFreeSync_show(GetUIValue.CurrentFreeSync);

            GetCurrentFirmwareVer_show(GetUIValue.CurrentFirmwareVer);

            GetCurrentGamma_show(GetUIValue.CurrentGamma);

            GetCurrentGameTimer_show(GetUIValue.CurrentGameTimer);

            ShowInput(GetUIValue.CurrentInput);

            GetCurrentLEDIndicator_show(GetUIValue.CurrentLEDIndicator);

            GetCurrentLowBlueLight_show(GetUIValue.CurrentLowBlueLight);

            GetCurrentSuperResolution_show(GetUIValue.CurrentSuperResolution);

            GetCurrentOverDriver_show(GetUIValue.CurrentOverDriver);


            GetCurrentOSDDisplayTime_show(GetUIValue.CurrentOSDDisplayTime);

            // On these four models the PIP/PBP switch is always shown as off, whatever value the
            // device reported.
            if ((Monitor_Model == "GBT2708") || (Monitor_Model == "GBT270A") || (Monitor_Model == "GBT2709") || (Monitor_Model == "GBT270C"))
            {
                GetCurrentPIP_PBP_ON_OFF_show(0);

            }
            else
            {
                GetCurrentPIP_PBP_ON_OFF_show(GetUIValue.CurrentPIP_PBP_ON_OFF);
            }


            GetCurrentPBPSouce_show(GetUIValue.CurrentPBPSouce);
            GetCurrentPBPDisplaySW_show(GetUIValue.CurrentPBPDisplaySW);


            GetCurrentPBPAudioSW_show(GetUIValue.CurrentPBPAudioSW);

            GetCurrentPIPSize_show(GetUIValue.CurrentPIPSize);

            GetCurrentQuickSWUp_show(GetUIValue.CurrentQuickSWUp);


            GetCurrentQuickSWDown_show(GetUIValue.CurrentQuickSWDown);

            GetCurrentQuickSWRight_show(GetUIValue.CurrentQuickSWRight);

            GetCurrentQuickSWLeft_show(GetUIValue.CurrentQuickSWLeft);

            GetCurrentSharpness_show(GetUIValue.CurrentSharpness);

            GetCurrentTrans_show(GetUIValue.CurrentTrans);

            GetCurrentSuperResolution_show(GetUIValue.CurrentSuperResolution);

            // With HDR active, PIP/PBP is forced off in the UI, in PIP_PBP_on_off_flag and in
            // CurrentPage, and every PIP/PBP control is disabled. A profile saved afterwards
            // therefore carries "0" for PIP_PBP_On.
            if (HDR_Flag == 1)
            {
                HDR_Disable1.Visibility = Visibility.Visible;

                TransBorder.Visibility = Visibility.Visible;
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
                TransBorder.Visibility = Visibility.Visible;
            }
            else
            {

                HDR_Disable1.Visibility = Visibility.Hidden;
            }

            // This check runs after the HDR branch. For these models it shows the overlay even
            // when HDR_Flag is 0, overriding the Hidden set just above.
            if ((Monitor_Model == "GBT2702") || (Monitor_Model == "GBT2703"))
            {
                HDR_Disable1.Visibility = Visibility.Visible;
                TransBorder.Visibility = Visibility.Visible;
            }
            // sRGB_select may already be 1 here, because Window_Loaded_1 sets it when the picture
            // mode is 5.
            if (sRGB_select == 1)
            {
                sRGB_cover.Visibility = Visibility.Visible;
                sRGB_cover3.Visibility = Visibility.Visible;

            }
            else
            {
                sRGB_cover.Visibility = Visibility.Hidden;
                sRGB_cover3.Visibility = Visibility.Hidden;
            }
            GetCurrentDASHOn_show(GetUIValue.CurrentDASHOn);

            // The noise-cancel level, register 11 and its key are written before the level is
            // shown. Register 10 and the ENC key are written before the ENC mode is read back, so
            // the displayed mode comes from the device. All three values are read again at the end
            // of this method.
            GetUIValue.CurrentNC_Level = 36+1000;
            dllexp_SetRegValue(11, NC_LEVEL_VALUE[3]);
            Set_NCLevelKey(Convert.ToString(3));

            dllexp_SetRegValue(10, 2);
            Set_ENCKey("2");
            GetUIValue.CurrentENC_Mode =(ushort) GetCurrentENC_MODE();

            GetCurrentNC_LEVEL_show(GetUIValue.CurrentNC_Level);

            GetCurrentENC_MODE_show(GetUIValue.CurrentENC_Mode);

            GetCurrentDSP_MODE_show(GetUIValue.CurrentDSP_Mode);

            // Device picture modes map to profile slots as follows: 1..4 go to 0..3, 0 goes to 4,
            // and 5 goes to 5 (sRGB). For example, device mode 0 selects GamingProfile[4], the
            // slot whose tag "4" is titled tStandard in LoadProfileNode. Negative values match no
            // case and leave Current_Press as it was.
            int currentpicturemodey = GetCurrentPictureMode();

            if (currentpicturemodey < 6)
            {
                switch (currentpicturemodey)
                {
                    case 1:
                        Current_Press = 0;
                        Modify_Index = Current_Press;
                        break;
                    case 2:
                        Current_Press = 1;
                        Modify_Index = Current_Press;
                        break;
                    case 3:
                        Current_Press = 2;
                        Modify_Index = Current_Press;
                        break;
                    case 4:
                        Current_Press = 3;
                        Modify_Index = Current_Press;
                        break;
                    case 0:
                        Current_Press = 4;
                        Modify_Index = Current_Press;
                        break;
                    case 5:
                        Current_Press = 5;
                        Modify_Index = Current_Press;
                        sRGB_select = 1;
                        break;
                }

                // The first six GamingProfile entries are read as the built-in slots, in the order
                // they were loaded from GProfile.xml.
                GamingPage tempProfile = new GamingPage();
                tempProfile = GamingProfile[Current_Press];



                user_select_file = tempProfile.Link_AP_Name;
                LinkAP_EXE.Text = GetEXE(user_select_file);

                exe_file_name = LinkAP_EXE.Text.ToString();
            }



            // BC handling applies only to these two models. When BC is enabled, a reading of 1
            // highlights Type C and a reading of 0 highlights Type B. Any other reading leaves the
            // images unchanged, and when BC is disabled both are shown as disabled.
            if ((Monitor_Model == "GBT270C") || (Monitor_Model == "GBT270D"))
            {
                BC_Enable = GetCurrentBC_Enable();
                if (BC_Enable == 1)
                {
                    if (GetCurrentBC() == 1)
                    {
                        TypeB_img.Source = TypeB_Dis;
                        TypeB_cnt_img.Source = KVM_Dis;
                        TypeC_img.Source = TypeC_EN;
                        TypeC_cnt_img.Source = KVM_EN;
                    }
                    else if (GetCurrentBC() == 0)
                    {
                        TypeB_img.Source = TypeB_EN;
                        TypeB_cnt_img.Source = KVM_EN;
                        TypeC_img.Source = TypeC_Dis;
                        TypeC_cnt_img.Source = KVM_Dis;
                    }

                }
                else
                {
                    TypeB_img.Source = TypeB_Dis;
                    TypeB_cnt_img.Source = KVM_Dis;
                    TypeC_img.Source = TypeC_Dis;
                    TypeC_cnt_img.Source = KVM_Dis;
                }
            }
            // The folder for custom crosshair images is "C" followed by the SoC number. For
            // example, Soc_num 2 gives CurrentPath + "C2\\".
            string fileName = "C" + MonitorDev[Current_Monitor_Index].Soc_num;

            // Custom crosshairs are offered only for an SoC number from 1 to MonitorDev.Count.
            // Otherwise the placeholder images are shown instead.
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
            //check png exist or not
            
            if (MonitorDev[Current_Monitor_Index].Soc_num != 0 && MonitorDev[Current_Monitor_Index].Soc_num <= MonitorDev.Count)
            {

                // Each slot starts with the default image. It is replaced by CrossN.png if that
                // file exists, otherwise by CrossN_1.png.
                cross_image_temp.Source = cross_def_img;
                cross_image_temp2.Source = cross_def_img;
                cross_image_temp3.Source = cross_def_img;

                string filePath2 = CurrentPath + fileName + "\\";
                
                if (File.Exists(filePath2 + "Cross1.png"))
                {

                    cross_image_temp.Source = LoadImage(filePath2 + "Cross1.png");
                }
                else if (File.Exists(filePath2 + "Cross1_1.png"))
                {

                    cross_image_temp.Source = LoadImage(filePath2 + "Cross1_1.png");
                }
                if (File.Exists(filePath2 + "Cross2.png"))
                {

                    cross_image_temp2.Source = LoadImage(filePath2 + "Cross2.png");
                }
                else if (File.Exists(filePath2 + "Cross2_1.png"))
                {

                    cross_image_temp2.Source = LoadImage(filePath2 + "Cross2_1.png");
                }
                if (File.Exists(filePath2 + "Cross3.png"))
                {

                    cross_image_temp3.Source = LoadImage(filePath2 + "Cross3.png");
                }
                else if (File.Exists(filePath2 + "Cross3_1.png"))
                {

                    cross_image_temp3.Source = LoadImage(filePath2 + "Cross3_1.png");
                }
            }

            currentpage_load_finish = 1;//ready to write profile
            // Current_Press of -1 means no slot was chosen; the profile being edited then falls
            // back to slot 0.
            if (Current_Press != -1)
            {
                Modify_Index = Current_Press;
            }
            else
            {
                Modify_Index = 0;
            }

            program_start_flag = 1;
            LoadHotKeyXML();
            // -- version
            string ver = FileAccessSet.GetRegVersion(APPNAME, "Version");
            SoftwareBuild.Content = ver;

            // The key is opened for writing under HKLM. OpenSubKey returns null when the key is
            // absent, and errors such as missing write permission are ignored, so the stored
            // server value simply stays as it was.
            RegistryKey myKey = Registry.LocalMachine;
            string mykeypath = @"Software\Norrano\AppCenter\Apinfo\" + APPNAME;
            try
            {
                myKey = myKey.OpenSubKey(mykeypath, true);
                if (myKey != null)
                {
                    myKey.SetValue("dl_Server", @"http://updates.example/FileList/Swhttp/LiveUpdate4/");
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                if (myKey != null)
                    myKey.Close();
            }

          
            // The overlay is hidden before the device reads below, so a slow or failing read does
            // not keep the window covered.
            Loading.Visibility = Visibility.Hidden;

            try
            {
                LogWriter.LogWrite("read cmedia start ");
                // These reads overwrite the level and mode values set earlier in this method with
                // what the device now reports. They are not shown again here.
                GetUIValue.CurrentNC_Level =(ushort) GetCurrentNC_LEVEL();
                LogWriter.LogWrite("read cmedia level ");
                GetUIValue.CurrentENC_Mode = (ushort)GetCurrentENC_MODE();
                LogWriter.LogWrite("read cmedia mode ");
                GetUIValue.CurrentDSP_Mode = (ushort)GetCurrentDSP_MODE();
                LogWriter.LogWrite("read cmedia dsp ");
            }
            catch
            {
                Loading.Visibility = Visibility.Hidden;
            }



        }


        
        /// <summary>
        /// Startup for the main window. For model GBT2401 it returns at once, so none of the setup
        /// below runs and no background load starts. The message hook is added here because the
        /// window handle from WindowInteropHelper exists only once the window is loaded. Profiles
        /// are loaded before the picture mode is applied, and the background load is started last;
        /// AfterLoadVWork continues from there.
        /// </summary>
        private void Window_Loaded_1(object sender, System.Windows.RoutedEventArgs e)
        {
            
            string temp_model = Monitor_Model;
            if (temp_model == "GBT2401")
            {
                return;
            }

            Button_Click_0(null, null);

            //auto_update_boot
            string autoupdatecheck = FileAccessSet.GetAutoUpdate(APPNAME, "AutoUpdate");
            // Any value other than "1", including a missing one, is shown as off and written back
            // as "0".
            if (autoupdatecheck == "1")
            {
                AutoUpdate_on.Background = Col_Sel.Foreground;
                AutoUpdate_off.Background = Col_Sel.Background;
                FileAccessSet.SetAutoUpdate(APPNAME, "AutoUpdate", "1");
            }
            else
            {
                AutoUpdate_on.Background = Col_Sel.Background;
                AutoUpdate_off.Background = Col_Sel.Foreground;
                FileAccessSet.SetAutoUpdate(APPNAME, "AutoUpdate", "0");
            }
            Gaming_btn.Foreground = Brushes.White;
            Gaming_btn.Background = Col_Sel.Foreground;
            Gaming_btn.IsEnabled = false;//set current page off
            Gaming_btn.Focus();
            Gaming_Page.Visibility = Visibility.Visible;
            SelteviaKey_Page.Visibility = Visibility.Hidden;
            Monitor_Page.Visibility = Visibility.Hidden;
            About_Page.Visibility = Visibility.Hidden;
            KVM_Page.Visibility = Visibility.Hidden;
            _windowHandle = new WindowInteropHelper(this).Handle;
            _source = HwndSource.FromHwnd(_windowHandle);
            _source.AddHook(HwndHook);
            LoadProfileXML();


            //read language res
            Standard_txt.Content = Lang_Obj.Get_Lang_Resource("tStandard");
            FPS_txt.Content = Lang_Obj.Get_Lang_Resource("tFPS");
            RTS_txt.Content = Lang_Obj.Get_Lang_Resource("tRTS_RPG");
            Movie_txt.Content = Lang_Obj.Get_Lang_Resource("tMovie");
            Reader_txt.Content = Lang_Obj.Get_Lang_Resource("tReader");
            Srgb_txt.Content = Lang_Obj.Get_Lang_Resource("tsRGB");


            int currentpicturemodey = GetCurrentPictureMode();

            // The same device-mode-to-slot mapping as in AfterLoadVWork: 1..4 go to 0..3, 0 goes
            // to 4, and 5 goes to 5.
            switch (currentpicturemodey)
            {
                case 1:
                    PictureMode_Press(0);
                    break;
                case 2:
                    PictureMode_Press(1);
                    break;

                case 3:
                    PictureMode_Press(2);
                    break;

                case 4:
                    PictureMode_Press(3);
                    break;

                case 0:
                    PictureMode_Press(4);
                    break;

                case 5:
                    PictureMode_Press(5);
                    sRGB_select = 1;
                    break;
            }
            //select custom clear;
            if (currentpicturemodey > 6)
            {
                KB0_text.Text = "";
            }

            // The overlay stays up until AfterLoadVWork hides it.
            Loading.Visibility = Visibility.Visible;

            BackgroundWorker wLoading = new BackgroundWorker();
            //allows code to cancel the background task
            wLoading.WorkerSupportsCancellation = true;
            wLoading.WorkerReportsProgress = true;
            wLoading.DoWork += new DoWorkEventHandler(DoLoadVWork);
            wLoading.ProgressChanged += new ProgressChangedEventHandler(DuringLoadWork);
            wLoading.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AfterLoadVWork);

            wLoading.RunWorkerAsync();

        }


        /// <summary>
        /// GetEXE - Get AP file name
        /// </summary>
        /// <param name="pathname">input string name</param>
        /// <returns>return file name or null</returns>
        private string GetEXE(string pathname)
        {
            // With no linked application, the placeholder button is restored and null is returned.
            // Callers then store null in LinkAP_EXE.Text.
            if (pathname == null || pathname == "")
            {
                normal_btn.Background = normal_btn_B;
                normal_btn.Foreground = normal_btn_F;
                LinkAP.Visibility = Visibility.Visible;

                LinkAP_img.Visibility = Visibility.Hidden;
                return null;
            }
            // The string is reversed so that IndexOf finds the last backslash. For example,
            // "C:\Games\a.exe" yields "a.exe", and a path with no backslash is returned whole.
            string Current_AP = Reverse(pathname);
            int find = Current_AP.IndexOf("\\");
            if (find != -1)
            {
                Current_AP = Current_AP.Remove(find);
            }
            Current_AP = Reverse(Current_AP);

            // hook_ap_find is a one-shot flag. It is cleared here, and this call returns the name
            // without updating the icon.
            if (hook_ap_find == 1)
            {
                hook_ap_find = 0;
                return Current_AP;
            }

            ImageSource link_img = Get_Icon(pathname);
            if (link_img != null)
            {
                LinkAP_img.Source = link_img;
            }
            else
            {
                LinkAP_img.Source = default_imageSource;
            }


            LinkAP.Visibility = Visibility.Hidden;
            LinkAP_img.Visibility = Visibility.Visible;


            return Current_AP;
        }

        /// <summary>
        /// Copies the control state into CurrentPage. Negative slider values and a selection index
        /// of -1 (no selection) are clamped to 0 and written back to the control, so the saved
        /// profile and the UI agree.
        /// </summary>
        public void FillCurrentPage()
        {
            CurrentPage.PageTitle = add_text_title;
            string check = GetEXE(user_select_file);
            LinkAP_EXE.Text = check;
            CurrentPage.Link_AP_Name = user_select_file;
            CurrentPage.Brightness = Brightness_Slider.Value.ToString();
            CurrentPage.Contrast = Contrast_Slider.Value.ToString();
            CurrentPage.Sharpness = Sharpness_Slider.Value.ToString();
            CurrentPage.LowBlueLight = LowBlueLight_Slider.Value.ToString();
            CurrentPage.SuperResolution = SuperResolution_Slider.Value.ToString();




            if (BlackeQ_Slider.Value < 0)
            {

                BlackeQ_Slider.Value = 0;
            }
            CurrentPage.BlackEQ = BlackeQ_Slider.Value.ToString();

            if (Color_Slider.Value < 0)
            {

                Color_Slider.Value = 0;
            }
            CurrentPage.ColorVibrance = Color_Slider.Value.ToString();
            if (Gamma.SelectedIndex < 0)
            {
                Gamma.SelectedIndex = 0;

            }
            CurrentPage.Gamma = Gamma.SelectedIndex.ToString();
            if (Color_temp.SelectedIndex < 0)
            {

                Color_temp.SelectedIndex = 0;
            }
            CurrentPage.ColorTemp = Color_temp.SelectedIndex.ToString();
            if (Overdriver.SelectedIndex < 0)
            {
                Overdriver.SelectedIndex = 0;
            }

            CurrentPage.Overdrive = Overdriver.SelectedIndex.ToString();
            // On/off state is read from which brush a button holds. Brush does not overload ==, so
            // these are reference comparisons: a button counts as on only if it was assigned the
            // very same Col_Sel.Foreground instance.
            if (DyAC_OnOff_on.Background == Col_Sel.Foreground)
            {
                CurrentPage.Dyac = "1";
            }
            else
            { CurrentPage.Dyac = "0"; }
            if (FreeSync_on.Background == Col_Sel.Foreground)
            { CurrentPage.FreeSync = "1"; }

            else
            { CurrentPage.FreeSync = "0"; }


            // PIP_PBP_On is "0" for off, "2" when PBP is selected, and "1" for every other case
            // (PIP).
            if (PIP_PBP_ON_off.Background == Col_Sel.Foreground)

            { CurrentPage.PIP_PBP_On = "0"; }
            else if (PBP_OnOff.Background == Col_Sel.Foreground)
            {
                CurrentPage.PIP_PBP_On = "2";
            }
            else
            {
                CurrentPage.PIP_PBP_On = "1";
            }

            if (PBPSource.SelectedIndex < 0)
            {

                PBPSource.SelectedIndex = 0;
            }
            CurrentPage.PBPSource = PBPSource.SelectedIndex.ToString();
            if (PIP_Size.SelectedIndex < 0)
            {
                PIP_Size.SelectedIndex = 0;
            }

            CurrentPage.PIPSize = PIP_Size.SelectedIndex.ToString();

            if (PIP_Location.SelectedIndex < 0)
            {

                PIP_Location.SelectedIndex = 0;
            }
            CurrentPage.PIPLOcation = PIP_Location.SelectedIndex.ToString();

            if (DisplaySW.Background == Col_Sel.Background)
            { CurrentPage.DisplaySW = "0"; }
            else
            { CurrentPage.DisplaySW = "1"; }


            if (AudioSW.Background == Col_Sel.Background)
            { CurrentPage.AudioSW = "0"; }
            else
            { CurrentPage.AudioSW = "1"; }


            if (DASH_On_on.Background == Col_Sel.Background)
            { CurrentPage.DashBoardOn = "0"; }
            else
            { CurrentPage.DashBoardOn = "1"; }
            CurrentPage.DashBoardLocation = DASH_Location.SelectedIndex.ToString();



            if (Refresh_On_on.Background == Col_Sel.Background)
            { CurrentPage.RereshRate = "0"; }
            else
            { CurrentPage.RereshRate = "1"; }

            // GamingTimerOn is "0" when the timer is off, "1" for count-up, and "2" otherwise.
            if (GameTimer_On_on.Background == Col_Sel.Background)
            { CurrentPage.GamingTimerOn = "0"; }
            else if (CountUp.Background == Col_Sel.Foreground)
            { CurrentPage.GamingTimerOn = "1"; }
            else
            { CurrentPage.GamingTimerOn = "2"; }
            if (Minute.SelectedIndex < 0)
            {
                Minute.SelectedIndex = 0;
            }
            CurrentPage.Minute = Minute.SelectedIndex.ToString();


            if (Second.SelectedIndex < 0)
            {

                Second.SelectedIndex = 0;
            }
            CurrentPage.Second = Second.SelectedIndex.ToString();
            if (Counter_OnOff_on.Background == Col_Sel.Background)
            { CurrentPage.GamingCounterOn = "0"; }
            else
            { CurrentPage.GamingCounterOn = "1"; }

            if (AorusLocation.SelectedIndex < 0)
            {

                AorusLocation.SelectedIndex = 0;
            }
            CurrentPage.AorusLocation = AorusLocation.SelectedIndex.ToString();
            CurrentPage.CPUFan = CPU_fan_sel.ToString();
            CurrentPage.CPUFreq = CPU_freq_sel.ToString();
            CurrentPage.CPUTemp = CPU_temp_sel.ToString();
            CurrentPage.CPUUsage = CPU_usage_sel.ToString();
            CurrentPage.GPUFan = GPU_fan_sel.ToString();
            CurrentPage.GPUFreq = GPU_freq_sel.ToString();
            CurrentPage.GPUTemp = GPU_temp_sel.ToString();
            CurrentPage.GPUUsage = GPU_usage_sel.ToString();
            CurrentPage.MouseDPI = Mouse_DPI_sel.ToString();
            // The tag records the slot being edited. LoadProfileNode turns tags "0".."5" back into
            // localized titles.
            CurrentPage.tag = Modify_Index.ToString();



        }

        /// <summary>
        /// Returns true when another custom profile already uses add_text_title. XHDList holds only
        /// the profiles from slot 6 onward, so item i is slot i + 6 and the item being edited is
        /// skipped. For example, Modify_Index 8 skips item 2; for slots below 6 nothing is skipped.
        /// The title comparison is exact and case-sensitive.
        /// </summary>
        public bool CheckXHDListConflict()
        {

            for (int i = 0; i < XHDList.Items.Count; i++)
            {
                if (i != (Modify_Index - 6))
                {
                    KBBtnStyle_Sel Item = new KBBtnStyle_Sel();
                    Item = (KBBtnStyle_Sel)XHDList.Items[i];

                    if (Item.KB_Title == add_text_title)
                    {
                        return true;


                    }
                }

            }
            return false;
        }

        // Display the attributes and child nodes of a node.
        private void LoadProfileNode(XmlNode node)
        {
            // Builds one profile from the child elements of a profile node. Unknown element names
            // are ignored, and elements that are absent keep the GamingPage defaults.
            GamingPage newprofile = new GamingPage();//load_profile

            KBBtnStyle_Sel new_xhd = new KBBtnStyle_Sel();
            XmlNodeList nodeList = node.ChildNodes;
            string mystring;

            foreach (XmlNode nd in nodeList)
            {
                mystring = nd.Name;

                switch (mystring)
                {
                    case "SuperResolution":
                        // An empty SuperResolution is stored as "0". The value is also written
                        // into the in-memory XmlDocument, not into the file.
                        if (nd.InnerText == null || nd.InnerText == "")
                        {
                            nd.InnerText = "0";
                        }
                        newprofile.SuperResolution = nd.InnerText;
                        break;

                    case "PageTitle":
                        newprofile.PageTitle = nd.InnerText;
                        break;
                    case "Brightness":
                        newprofile.Brightness = nd.InnerText;
                        break;
                    case "Contrast":
                        newprofile.Contrast = nd.InnerText;
                        break;
                    case "Sharpness":
                        newprofile.Sharpness = nd.InnerText;
                        break;
                    case "BlackEQ":
                        newprofile.BlackEQ = nd.InnerText;
                        break;
                    case "ColorVibrance":
                        newprofile.ColorVibrance = nd.InnerText;
                        break;
                    case "LowBlueLight":
                        newprofile.LowBlueLight = nd.InnerText;
                        break;
                    case "Gamma":
                        newprofile.Gamma = nd.InnerText;
                        break;
                    case "ColorTemperature":
                        newprofile.ColorTemp = nd.InnerText;
                        break;
                    case "OverDrive":
                        newprofile.Overdrive = nd.InnerText;
                        break;
                    case "Dyac":
                        newprofile.Dyac = nd.InnerText;
                        break;

                    case "FreeSync":
                        newprofile.FreeSync = nd.InnerText;
                        break;
                    case "CrosshairIndex":
                        newprofile.Crosshair_index = nd.InnerText;
                        break;
                    case "PIP_PBP_ON":
                        newprofile.PIP_PBP_On = nd.InnerText;
                        break;
                    case "PBPSource":
                        newprofile.PBPSource = nd.InnerText;
                        break;
                    case "PIPSize":
                        newprofile.PIPSize = nd.InnerText;
                        break;
                    case "PIPLocation":
                        newprofile.PIPLOcation = nd.InnerText;
                        break;
                    // "DisplySW" must match the element name used in the saved file.
                    case "DisplySW":
                        newprofile.DisplaySW = nd.InnerText;
                        break;
                    case "AudioSW":
                        newprofile.AudioSW = nd.InnerText;
                        break;
                    case "DashBoardOn":
                        newprofile.DashBoardOn = nd.InnerText;
                        break;
                    case "DashBoardLocation":
                        newprofile.DashBoardLocation = nd.InnerText;
                        break;
                    case "CPUFreq":
                        newprofile.CPUFreq = nd.InnerText;
                        break;
                    case "CPUTemp":
                        newprofile.CPUTemp = nd.InnerText;
                        break;
                    case "CPUFan":
                        newprofile.CPUFan = nd.InnerText;
                        break;
                    case "CPUUsage":
                        newprofile.CPUUsage = nd.InnerText;
                        break;
                    case "GPUFreq":
                        newprofile.GPUFreq = nd.InnerText;
                        break;
                    case "GPUTemp":
                        newprofile.GPUTemp = nd.InnerText;
                        break;
                    case "GPUFan":
                        newprofile.GPUFan = nd.InnerText;
                        break;
                    case "GPUUsage":
                        newprofile.GPUUsage = nd.InnerText;
                        break;
                    case "MouseDPI":
                        newprofile.MouseDPI = nd.InnerText;
                        break;
                    case "RefreshRate":
                        newprofile.RereshRate = nd.InnerText;
                        break;
                    case "GamingTimerOn":
                        newprofile.GamingTimerOn = nd.InnerText;
                        break;
                    case "CountUpDown":
                        newprofile.CountUPDown = nd.InnerText;
                        break;
                    case "Minute":
                        newprofile.Minute = nd.InnerText;
                        break;
                    case "Second":
                        newprofile.Second = nd.InnerText;
                        break;
                    case "GamingCounterOn":
                        newprofile.GamingCounterOn = nd.InnerText;
                        break;

                    case "AorusLocation":
                        newprofile.AorusLocation = nd.InnerText;
                        break;
                    case "LinkAP":

                        newprofile.Link_AP_Name = nd.InnerText;
                        break;

                    case "icon":
                        newprofile.icon = nd.InnerText;
                        break;

                    case "tag":
                        newprofile.tag = nd.InnerText;
                        // Tags "0".."5" replace the title with localized text. If a PageTitle
                        // element comes after the tag, it overwrites the localized title again, so
                        // element order matters.
                        switch (newprofile.tag)
                        {
                            case "0":
                                newprofile.PageTitle = Lang_Obj.Get_Lang_Resource("tFPS");
                                break;
                            case "1":
                                newprofile.PageTitle = Lang_Obj.Get_Lang_Resource("tRTS_RPG");
                                break;
                            case "2":
                                newprofile.PageTitle = Lang_Obj.Get_Lang_Resource("tMovie");
                                break;
                            case "3":
                                newprofile.PageTitle = Lang_Obj.Get_Lang_Resource("tReader");
                                break;
                            case "4":
                                newprofile.PageTitle = Lang_Obj.Get_Lang_Resource("tStandard");
                                break;
                            case "5":
                                newprofile.PageTitle = Lang_Obj.Get_Lang_Resource("tsRGB");
                                break;
                        }
                        break;

                    default:

                        break;

                }
            }

            new_xhd.KB_Title = newprofile.PageTitle;
            // add_text_title keeps the title of the last profile loaded.
            add_text_title = new_xhd.KB_Title;
            if (newprofile.icon == "" || newprofile.icon == null)
            {
                new_xhd.icon = "pack://application:,,,/Images/DefaultImg.png";
            }
            else
            {
                new_xhd.icon = newprofile.icon;
            }
            // profile_index is advanced by LoadProfileNodes after each call, so tag0 is the load
            // position. Only positions 6 and above appear in XHDList, while every profile is
            // appended to GamingProfile.
            new_xhd.tag0 = profile_index.ToString();
            new_xhd.tip = Lang_Obj.Get_Lang_Resource("profile_export");
            int temp_index = Convert.ToInt32(new_xhd.tag0);
            if (temp_index >= 6)
            {
                XHDList.Items.Add(new_xhd);
                XHDList.Items.Refresh();



            }


            GamingProfile.Add(newprofile);


        }

        /// <summary>
        /// Treats every child of the given node as one profile and counts each one in profile_index
        /// and user_profile_count. The console output is diagnostic only.
        /// </summary>
        private void LoadProfileNodes(XmlNode node)
        {
            if (node.NodeType == XmlNodeType.Text)
            {
                Console.WriteLine("Type = [" + node.NodeType + "] Value = " + node.Value);
            }
            else
            {
                Console.WriteLine("Type = [" + node.NodeType + "] Name = " + node.Name);
            }


            // Display the attributes, but first check for NULL.
            if (node.Attributes != null)
            {
                XmlAttributeCollection attColl = node.Attributes;

                foreach (XmlAttribute att in attColl)
                {
                    Console.WriteLine("Attribute Name = " + att.Name + "; Attribute Value = " + att.Value);
                }
            }

            
            {
                XmlNodeList nodeList = node.ChildNodes;

                foreach (XmlNode nd in nodeList)
                {

                    LoadProfileNode(nd);

                    profile_index++;
                    user_profile_count++;
                }
                
            }


        }

        /// <summary>
        /// Load XML
        /// </summary>
        public void LoadProfileXML()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // Without a resolver, the document loads no external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(Path.Combine(Environment.CurrentDirectory, "GProfile.xml"));

                XmlNode rootNode = doc.DocumentElement;

                LoadProfileNodes(rootNode);


                // Reached only when the whole file loaded. Any exception, including malformed XML,
                // skips it and goes to the catch below.
                WaitForProcess();
            }
            catch
            {
                // Only a missing file is created; saved profiles are not overwritten.
                if (!File.Exists("GProfile.xml"))
                using (XmlWriter writer = XmlWriter.Create("GProfile.xml"))
                {

                    // create <parent>...</parent>
                    writer.WriteStartElement("body");
                    // The fallback file holds only an empty <body/> root, so the next start loads
                    // zero profiles. The relative name resolves against the current directory, the
                    // same folder as the load path above.
                    writer.WriteEndElement();

                    writer.Flush();
                }
            }
        }


        // -------------End of File----------------

    }
}

#pragma warning restore 1591
