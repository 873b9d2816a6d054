/*
 * Moves picture settings between the values held in GetUIValue, the gaming profiles kept in
 * GamingProfile and GProfile.xml, and the WPF sliders and combo boxes, and sends a loaded
 * profile's commands through SetOSD. A profile is chosen by a click or when a System.Management
 * event reports a process whose name matches a profile's linked executable. Choosing one marks its
 * XHDList row, loads its values into the controls with each change handler run once, and for
 * numbers 6 and up starts a BackgroundWorker. RealTimeSave writes single fields of CurrentPage
 * back to the user_N node and into GamingProfile, but only while currentpage_load_finish is 1,
 * which the load paths clear while controls are filled. Current_Press, Modify_Index, lock_flag and
 * the loading flags are shared state that these methods set in a fixed order.
 */
using picker;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.IO.Ports;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.ComponentModel;

using System.Windows.Navigation;//for HyperLink
using System.Text;//for Encoding
using System.Net.NetworkInformation;//for Ping
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Interop;//for libray for HwndSource

using System.Windows.Data;//for ItemsControl

namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Copies the values in GetUIValue into the picture controls and into CurrentPage. When
        /// hook_ap is 0 it also writes each one to GProfile.xml through RealTimeSave and restores
        /// the gaming-watch minute and second from a_page. With any other hook_ap value, only the
        /// controls, CurrentPage and the linked-executable text change. a_page supplies only the
        /// linked executable and the watch values; every picture value comes from GetUIValue.
        /// </summary>
        public void GetResetPictureMode_UI(GamingPage a_page, int hook_ap)
        {
            //OverDriver
            Overdriver.SelectionChanged -= Overdriver_SelectionChanged;
            // The SelectionChanged handler was detached just above, so setting SelectedIndex here
            // does not run it, and it is attached again right after. A negative value is raised to
            // 0, so -1 selects the first entry.
            int current_OverDriver_num = Convert.ToInt32(GetUIValue.CurrentOverDriver);
            if (current_OverDriver_num < 0)
                current_OverDriver_num = 0;

            Overdriver.SelectedIndex = current_OverDriver_num;
            Overdriver.SelectionChanged += Overdriver_SelectionChanged;

            // CurrentPage takes the index read back from the control, so it holds the clamped
            // value and not the raw number.
            CurrentPage.Overdrive = Overdriver.SelectedIndex.ToString();
            // hook_ap 0 is needed but not enough for a write: RealTimeSave itself returns at once
            // unless currentpage_load_finish is 1.
            if (hook_ap == 0)
                RealTimeSave("OverDrive");

            //Brightness
            double current_Brightness_num = Convert.ToDouble(GetUIValue.CurrentBrightness);
            Brightness_Slider.ValueChanged -= Brightness_Slider_ValueChanged;
            // Sliders get no clamping in code. WPF coerces Slider.Value into Minimum..Maximum, so
            // a value outside the range reaches CurrentPage at the nearest end; for example, 120
            // on a 0–100 slider is saved as "100".
            Brightness_Slider.Value = current_Brightness_num;
            Brightness_Slider.ValueChanged += Brightness_Slider_ValueChanged;

            CurrentPage.Brightness = Brightness_Slider.Value.ToString();
            if (hook_ap == 0)
                RealTimeSave("Brightness");

            //Contrast
            Contrast_Slider.ValueChanged -= Contrast_Slider_ValueChanged;
            Contrast_Slider.Value = Convert.ToDouble(GetUIValue.CurrentContrast);
            Contrast_Slider.ValueChanged += Contrast_Slider_ValueChanged;

            CurrentPage.Contrast = Contrast_Slider.Value.ToString();
            if (hook_ap == 0)
                RealTimeSave("Contrast");

            //Sharpness
            Sharpness_Slider.ValueChanged -= Sharpness_Slider_ValueChanged;
            Sharpness_Slider.Value = Convert.ToDouble(GetUIValue.CurrentSharpness);
            Sharpness_Slider.ValueChanged += Sharpness_Slider_ValueChanged;

            CurrentPage.Sharpness = Sharpness_Slider.Value.ToString();
            if (hook_ap == 0)
                RealTimeSave("Sharpness");

            //LowBlueLight
            LowBlueLight_Slider.ValueChanged -= LowBlueLight_Slider_ValueChanged;
            LowBlueLight_Slider.Value = Convert.ToDouble(GetUIValue.CurrentLowBlueLight);
            LowBlueLight_Slider.ValueChanged += LowBlueLight_Slider_ValueChanged;

            CurrentPage.LowBlueLight = LowBlueLight_Slider.Value.ToString();
            if (hook_ap == 0)
                RealTimeSave("LowBlueLight");

            //SuperResolution
            SuperResolution_Slider.ValueChanged -= SuperResolution_Slider_ValueChanged;
            SuperResolution_Slider.Value = Convert.ToDouble(GetUIValue.CurrentSuperResolution);
            SuperResolution_Slider.ValueChanged += SuperResolution_Slider_ValueChanged;

            CurrentPage.SuperResolution = SuperResolution_Slider.Value.ToString();
            if (hook_ap == 0)
                RealTimeSave("SuperResolution");

            //BlackeQ
            BlackeQ_Slider.ValueChanged -= BlackeQ_Slider_ValueChanged;
            BlackeQ_Slider.Value = Convert.ToDouble(GetUIValue.CurrentBlackEQ);
            BlackeQ_Slider.ValueChanged += BlackeQ_Slider_ValueChanged;

            CurrentPage.BlackEQ = BlackeQ_Slider.Value.ToString();
            if (hook_ap == 0)
                RealTimeSave("BlackEQ");

            //ColorVibrance
            Color_Slider.ValueChanged -= Color_Slider_ValueChanged;
            Color_Slider.Value = Convert.ToDouble(GetUIValue.CurrentColorVibrance);
            Color_Slider.ValueChanged += Color_Slider_ValueChanged;

            CurrentPage.ColorVibrance = Color_Slider.Value.ToString();
            if (hook_ap == 0)
                RealTimeSave("ColorVibrance");

            //Gamma
            Gamma.SelectionChanged -= Gamma_SelectionChanged;
            int current_Gamma_num = Convert.ToInt32(GetUIValue.CurrentGamma);
            if (current_Gamma_num < 0)
                current_Gamma_num = 0;

            Gamma.SelectedIndex = current_Gamma_num;
            Gamma.SelectionChanged += Gamma_SelectionChanged;

            CurrentPage.Gamma = Gamma.SelectedIndex.ToString();
            if (hook_ap == 0)
                RealTimeSave("Gamma");

            //Dyac
            GetCurrentDyacOn_show(GetUIValue.CurrentDyacOn);
            // No control is set for Dyac here. GetCurrentDyacOn_show takes the value, and
            // RealTimeSave("Dyac") writes CurrentPage.Dyac as it stands after that call.
            if (hook_ap == 0)
                RealTimeSave("Dyac");

            //Color_temp
            Color_temp.SelectionChanged -= Color_temp_SelectionChanged;
            int current_Color_tem_num = Convert.ToInt32(GetUIValue.CurrentColorTemperature);
            if (current_Color_tem_num < 0)
                current_Color_tem_num = 0;

            Color_temp.SelectedIndex = current_Color_tem_num;
            Color_temp.SelectionChanged += Color_temp_SelectionChanged;

            CurrentPage.ColorTemp = Color_temp.SelectedIndex.ToString();
            if (hook_ap == 0)
                RealTimeSave("ColorTemperature");

            //Link AP
            user_select_file = a_page.Link_AP_Name;

            // GetEXE is given the full stored path. Its result is shown and also kept in
            // exe_file_name, which is read back from the TextBox so that the two match.
            LinkAP_EXE.Text = GetEXE(user_select_file);//Get EXE file name from user select exe
            exe_file_name = LinkAP_EXE.Text.ToString();

            //Gaming Watch
            if (hook_ap == 0)
            {
                // The watch values come from a_page, not from GetUIValue, and are skipped entirely
                // when hook_ap is not 0. Negative numbers again become index 0.
                var current_Minute_num = Convert.ToInt32(a_page.Minute);
                if (current_Minute_num < 0)
                    current_Minute_num = 0;

                Minute.SelectedIndex = current_Minute_num;

                var current_Second_num = Convert.ToInt32(a_page.Second);
                if (current_Second_num < 0)
                    current_Second_num = 0;

                Second.SelectedIndex = current_Second_num;
            }

            //sRGB
            if (sRGB_select == 1)
            {
                // sRGB_select equal to 1 shows both cover overlays. Any other value hides them
                // with Hidden, which keeps their layout space.
                sRGB_cover.Visibility = System.Windows.Visibility.Visible;
                sRGB_cover3.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                sRGB_cover.Visibility = System.Windows.Visibility.Hidden;
                sRGB_cover3.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Full reset path: it sets Novatek_run_flag and lock_flag to 1, calls GetCurrent_Status_50
        /// and GetCurrent_Status_51 with pauses, then applies the GetUIValue picture values to the
        /// controls and CurrentPage. It saves each value through RealTimeSave without any hook_ap
        /// check. Unlike GetResetPictureMode_UI, it leaves the linked executable, the gaming watch
        /// and the sRGB covers untouched. The three sleeps block the calling thread for 700 ms
        /// before any control changes.
        /// </summary>
        public void GetResetPictureMode()
        {
            Novatek_run_flag = 1;

            lock_flag = 1;

            System.Threading.Thread.Sleep(100);

            // The two status calls run in this order, each followed by a 300 ms pause, before
            // GetUIValue is read below.
            GetCurrent_Status_50();
            System.Threading.Thread.Sleep(300);
            GetCurrent_Status_51();
            System.Threading.Thread.Sleep(300);

            //OverDriver
            Overdriver.SelectionChanged -= Overdriver_SelectionChanged;
            // Same pattern as GetResetPictureMode_UI: detach the handler, clamp negatives to 0,
            // set the control, reattach, then copy the control's value into CurrentPage.
            int current_OverDriver_num = Convert.ToInt32(GetUIValue.CurrentOverDriver);
            if (current_OverDriver_num < 0)
                current_OverDriver_num = 0;

            Overdriver.SelectedIndex = current_OverDriver_num;
            Overdriver.SelectionChanged += Overdriver_SelectionChanged;

            CurrentPage.Overdrive = Overdriver.SelectedIndex.ToString();
            RealTimeSave("OverDrive");

            //Brightness
            double current_Brightness_num = Convert.ToDouble(GetUIValue.CurrentBrightness);
            Brightness_Slider.ValueChanged -= Brightness_Slider_ValueChanged;
            Brightness_Slider.Value = current_Brightness_num;
            Brightness_Slider.ValueChanged += Brightness_Slider_ValueChanged;

            CurrentPage.Brightness = Brightness_Slider.Value.ToString();
            RealTimeSave("Brightness");

            //Contrast
            Contrast_Slider.ValueChanged -= Contrast_Slider_ValueChanged;
            Contrast_Slider.Value = Convert.ToDouble(GetUIValue.CurrentContrast);
            Contrast_Slider.ValueChanged += Contrast_Slider_ValueChanged;

            CurrentPage.Contrast = Contrast_Slider.Value.ToString();
            RealTimeSave("Contrast");

            //Sharpness
            Sharpness_Slider.ValueChanged -= Sharpness_Slider_ValueChanged;
            Sharpness_Slider.Value = Convert.ToDouble(GetUIValue.CurrentSharpness);
            Sharpness_Slider.ValueChanged += Sharpness_Slider_ValueChanged;

            CurrentPage.Sharpness = Sharpness_Slider.Value.ToString();
            RealTimeSave("Sharpness");

            //LowBlueLight
            LowBlueLight_Slider.ValueChanged -= LowBlueLight_Slider_ValueChanged;
            LowBlueLight_Slider.Value = Convert.ToDouble(GetUIValue.CurrentLowBlueLight);
            LowBlueLight_Slider.ValueChanged += LowBlueLight_Slider_ValueChanged;

            CurrentPage.LowBlueLight = LowBlueLight_Slider.Value.ToString();
            RealTimeSave("LowBlueLight");

            //SuperResolution
            SuperResolution_Slider.ValueChanged -= SuperResolution_Slider_ValueChanged;
            SuperResolution_Slider.Value = Convert.ToDouble(GetUIValue.CurrentSuperResolution);
            SuperResolution_Slider.ValueChanged += SuperResolution_Slider_ValueChanged;

            CurrentPage.SuperResolution = SuperResolution_Slider.Value.ToString();
            RealTimeSave("SuperResolution");

            //BlackeQ
            BlackeQ_Slider.ValueChanged -= BlackeQ_Slider_ValueChanged;
            BlackeQ_Slider.Value = Convert.ToDouble(GetUIValue.CurrentBlackEQ);
            BlackeQ_Slider.ValueChanged += BlackeQ_Slider_ValueChanged;

            CurrentPage.BlackEQ = BlackeQ_Slider.Value.ToString();
            RealTimeSave("BlackEQ");

            //ColorVibrance
            Color_Slider.ValueChanged -= Color_Slider_ValueChanged;
            Color_Slider.Value = Convert.ToDouble(GetUIValue.CurrentColorVibrance);
            Color_Slider.ValueChanged += Color_Slider_ValueChanged;

            CurrentPage.ColorVibrance = Color_Slider.Value.ToString();
            RealTimeSave("ColorVibrance");

            //Gamma
            Gamma.SelectionChanged -= Gamma_SelectionChanged;
            int current_Gamma_num = Convert.ToInt32(GetUIValue.CurrentGamma);
            if (current_Gamma_num < 0)
                current_Gamma_num = 0;

            Gamma.SelectedIndex = current_Gamma_num;
            Gamma.SelectionChanged += Gamma_SelectionChanged;

            CurrentPage.Gamma = Gamma.SelectedIndex.ToString();
            RealTimeSave("Gamma");

            //Dyac
            GetCurrentDyacOn_show(GetUIValue.CurrentDyacOn);
            RealTimeSave("Dyac");

            //Color_temp
            Color_temp.SelectionChanged -= Color_temp_SelectionChanged;
            int current_Color_tem_num = Convert.ToInt32(GetUIValue.CurrentColorTemperature);
            if (current_Color_tem_num < 0)
                current_Color_tem_num = 0;

            Color_temp.SelectedIndex = current_Color_tem_num;
            Color_temp.SelectionChanged += Color_temp_SelectionChanged;

            CurrentPage.ColorTemp = Color_temp.SelectedIndex.ToString();
            RealTimeSave("ColorTemperature");

            // Both flags return to 0 only after every field has gone through RealTimeSave.
            Novatek_run_flag = 0;

            lock_flag = 0;
        }

        /// <summary>
        /// Sends a loaded profile's settings. It holds lock_flag at 1, sends a fixed three-byte
        /// command, waits, sends each queued OSDSet_Struct through SetOSD with its own byte count,
        /// waits again and then releases lock_flag. The calling thread is blocked for the whole
        /// run.
        /// </summary>
        public void XML2CurrentPage_Set()
        {
            OSDSet_Struct[] queued = XML2CurrentPageData.ToArray();
            lock_flag = 1;

            // The first byte is CCCMD_NoKey, as in the other commands built in this file, and the
            // count of 3 passed to SetOSD matches the array length.
            byte[] command = new byte[3];
            command[0] = CCCMD_NoKey;
            command[1] = 0x2C;
            command[2] = 0x08;

            SetOSD(3, command);

            System.Threading.Thread.Sleep(1800);

            // XML2CurrentPageData is filled by the change handlers that XML2CurrentPage calls.
            // Commands are sent in queue order, 200 ms apart. With ten queued settings, sending
            // takes about 1.8 + 10 × 0.2 + 0.3 = 4.1 s. The copy taken above is sent, so a later
            // load that clears and refills the queue on the UI thread does not change it.
            for (int z = 0; z < queued.Length; z++)
            {
                SetOSD(queued[z].count, queued[z].command);
                System.Threading.Thread.Sleep(200);
            }

            System.Threading.Thread.Sleep(300);

            // lock_flag returns to 0 only after the trailing 300 ms pause.
            lock_flag = 0;
        }

        /// <summary>
        /// Loads a stored profile into the controls. For each picture setting, the handler is
        /// detached, the control set, the handler called once directly with null event arguments,
        /// and then reattached. The direct call runs it exactly once even when the new value equals
        /// the old one, because WPF raises no change event then. Detaching keeps the set from
        /// running it a second time. Those handlers therefore must not read their event-arguments
        /// parameter.
        /// </summary>
        public void XML2CurrentPage(GamingPage XmlPage)
        {
            //OverDriver
            Overdriver.SelectionChanged -= Overdriver_SelectionChanged;
            // Profile fields are text. Convert.ToInt32 gives 0 for null and throws FormatException
            // for non-numeric text, which is not caught here; a negative number becomes index 0.
            int current_OverDriver_num = Convert.ToInt32(XmlPage.Overdrive);
            if (current_OverDriver_num < 0)
                current_OverDriver_num = 0;
            Overdriver.SelectedIndex = current_OverDriver_num;
            Overdriver_SelectionChanged(Overdriver, null);//force execute UI.SelectionChange
            Overdriver.SelectionChanged += Overdriver_SelectionChanged;

            //Brightness
            double current_Brightness_num = Convert.ToDouble(XmlPage.Brightness);
            Brightness_Slider.ValueChanged -= Brightness_Slider_ValueChanged;
            Brightness_Slider.Value = current_Brightness_num;
            // Called after Value is set, so the handler sees the loaded value rather than the
            // previous one.
            Brightness_Slider_ValueChanged(Brightness_Slider, null);
            Brightness_Slider.ValueChanged += Brightness_Slider_ValueChanged;

            //Contrast
            Contrast_Slider.ValueChanged -= Contrast_Slider_ValueChanged;
            Contrast_Slider.Value = Convert.ToDouble(XmlPage.Contrast);
            Contrast_Slider_ValueChanged(Contrast_Slider, null);
            Contrast_Slider.ValueChanged += Contrast_Slider_ValueChanged;

            //Sharpness
            Sharpness_Slider.ValueChanged -= Sharpness_Slider_ValueChanged;
            Sharpness_Slider.Value = Convert.ToDouble(XmlPage.Sharpness);
            Sharpness_Slider_ValueChanged(Sharpness_Slider, null);
            Sharpness_Slider.ValueChanged += Sharpness_Slider_ValueChanged;

            //LowBlueLight
            LowBlueLight_Slider.ValueChanged -= LowBlueLight_Slider_ValueChanged;
            LowBlueLight_Slider.Value = Convert.ToDouble(XmlPage.LowBlueLight);
            LowBlueLight_Slider_ValueChanged(LowBlueLight_Slider, null);
            LowBlueLight_Slider.ValueChanged += LowBlueLight_Slider_ValueChanged;

            //SuperResolution
            SuperResolution_Slider.ValueChanged -= SuperResolution_Slider_ValueChanged;
            SuperResolution_Slider.Value = Convert.ToDouble(XmlPage.SuperResolution);
            SuperResolution_Slider_ValueChanged(SuperResolution_Slider, null);
            SuperResolution_Slider.ValueChanged += SuperResolution_Slider_ValueChanged;

            //BlackeQ
            BlackeQ_Slider.ValueChanged -= BlackeQ_Slider_ValueChanged;
            BlackeQ_Slider.Value = Convert.ToDouble(XmlPage.BlackEQ);
            BlackeQ_Slider_ValueChanged(BlackeQ_Slider, null);
            BlackeQ_Slider.ValueChanged += BlackeQ_Slider_ValueChanged;

            //ColorVibrance
            Color_Slider.ValueChanged -= Color_Slider_ValueChanged;
            Color_Slider.Value = Convert.ToDouble(XmlPage.ColorVibrance);
            Color_Slider_ValueChanged(Color_Slider, null);
            Color_Slider.ValueChanged += Color_Slider_ValueChanged;

            //Gamma
            Gamma.SelectionChanged -= Gamma_SelectionChanged;
            int current_Gamma_num = Convert.ToInt32(XmlPage.Gamma);
            if (current_Gamma_num < 0)
                current_Gamma_num = 0;
            Gamma.SelectedIndex = current_Gamma_num;
            Gamma_SelectionChanged(Gamma, null);
            Gamma.SelectionChanged += Gamma_SelectionChanged;

            //Color_temp
            Color_temp.SelectionChanged -= Color_temp_SelectionChanged;
            int current_Color_tem_num = Convert.ToInt32(XmlPage.ColorTemp);
            if (current_Color_tem_num < 0)
                current_Color_tem_num = 0;
            Color_temp.SelectedIndex = current_Color_tem_num;
            Color_temp_SelectionChanged(Color_temp, null);
            Color_temp.SelectionChanged += Color_temp_SelectionChanged;

            //Link AP
            user_select_file = XmlPage.Link_AP_Name;
            LinkAP_EXE.Text = GetEXE(user_select_file);//Get EXE file name from user select exe
            exe_file_name = LinkAP_EXE.Text.ToString();

            //Gaming Watch
            var current_Minute_num = Convert.ToInt32(XmlPage.Minute);
            if (current_Minute_num < 0)
                current_Minute_num = 0;

            // Minute and Second keep their handlers attached, so any SelectionChanged handlers on
            // them run normally when the index changes.
            Minute.SelectedIndex = current_Minute_num;

            var current_Second_num = Convert.ToInt32(XmlPage.Second);
            if (current_Second_num < 0)
                current_Second_num = 0;

            Second.SelectedIndex = current_Second_num;

            byte[] command = new byte[4];
            command[0] = CCCMD_NoKey;

            // Numbers below 6 take this branch. -1 returns here, before Modify_Index is set, so
            // the previous Modify_Index stays in force.
            if (Current_Press < 6)
            {
                KBBtnStyle_Sel style = new KBBtnStyle_Sel();

                if (Current_Press == -1)
                    return;

                // The row at Current_Press is read and written back. Refresh redraws the list, and
                // selecting and scrolling to the row keeps it visible. Its title is then kept in
                // add_text_title and xhdlist_org_item_title.
                style = (KBBtnStyle_Sel)XHDList.Items[Current_Press];

                XHDList.Items[Current_Press] = style;
                XHDList.Items.Refresh();
                XHDList.SelectedIndex = Current_Press;

                XHDList.SelectedItem = XHDList.Items[XHDList.SelectedIndex];//20161102 Align last push item as CurrentItem
                XHDList.ScrollIntoView(XHDList.SelectedItem);

                add_text_title = style.KB_Title;
                xhdlist_org_item_title = style.KB_Title;

                Modify_Index = Current_Press;
            }

            else
            {
                // For numbers 6 and up, only Modify_Index is updated, so later RealTimeSave calls
                // target body/user_<Current_Press>.
                Modify_Index = Current_Press;
            }
        }

        /// <summary>
        /// Switches to the profile whose tag text is tagg, using XHDList row tagg minus 6; tagg "8"
        /// selects row 2, so tagg must be 6 or more. A row that is not yet pressed moves the
        /// selection there. A row that is already pressed just reloads
        /// GamingProfile[Current_Press].
        /// </summary>
        private void LinkAP2Page(string tagg)
        {
            // The queue is emptied before the handlers refill it during XML2CurrentPage, so
            // afterwards it holds only this profile's settings.
            XML2CurrentPageData.Clear();
            Loading.Visibility = System.Windows.Visibility.Visible;

            KBBtnStyle_Sel pre_item = new KBBtnStyle_Sel();
            KBBtnStyle_Sel item = new KBBtnStyle_Sel();

            int tag_num = Convert.ToInt32(tagg) - 6;
            item = (KBBtnStyle_Sel)XHDList.Items[tag_num];

            // A press of "0" or null marks an idle row. Only then do the highlight, Current_Press
            // and Modify_Index move to the new tag.
            if (item.press == "0" || item.press == null)
            {
                // Only a previous user profile (6 or more) has a row in XHDList to restore.
                if (Current_Press >= 6)
                {
                    pre_item = (KBBtnStyle_Sel)XHDList.Items[Current_Press - 6];//The preLastWord be restored title

                    // The previous row goes back to the idle look: press "0", enable_flag "true"
                    // and a black KB_poly brush.
                    pre_item.press = "0";
                    pre_item.enable_flag = "true";
                    pre_item.KB_poly = Brushes.Black;

                    XHDList.Items[Current_Press - 6] = pre_item;
                }

                // Current_Press and Modify_Index take the new tag before the profile loads, so
                // GamingProfile is indexed and later saves are addressed with the new number.
                Current_Press = Convert.ToInt32(tagg);
                Modify_Index = Current_Press;

                // The new row gets the pressed look: press "1", enable_flag "false" and the
                // poly_for brush.
                item.press = "1";
                item.enable_flag = "false";
                item.KB_poly = poly_for;

                XHDList.Items[tag_num] = item;
                XHDList.Items.Refresh();

                GamingPage currentpage = new GamingPage();

                currentpage = GamingProfile[Current_Press];

                // currentpage_load_finish stays 0 for the whole load, so RealTimeSave calls
                // reached from the handlers return without writing. It is set back to 1
                // afterwards.
                currentpage_load_finish = 0;
                loading_page = 1;

                XML2CurrentPage(currentpage);

                loading_page = 0;

                currentpage_load_finish = 1;
            }

            else
            {
                GamingPage currentpage = new GamingPage();

                currentpage = GamingProfile[Current_Press];

                currentpage_load_finish = 0;
                loading_page = 1;

                XML2CurrentPage(currentpage);

                loading_page = 0;

                currentpage_load_finish = 1;
            }

            // Only numbers 6 and up start the background step, which runs DoXML2PageVWork and then
            // AfterXML2PageWork. A new BackgroundWorker is created on each call.
            if (Current_Press >= 6)
            {
                BackgroundWorker m_oWorker_XML2Page = new BackgroundWorker();

                m_oWorker_XML2Page.WorkerSupportsCancellation = true;
                m_oWorker_XML2Page.WorkerReportsProgress = true;
                m_oWorker_XML2Page.DoWork += new DoWorkEventHandler(DoXML2PageVWork);
                m_oWorker_XML2Page.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AfterXML2PageWork);
                m_oWorker_XML2Page.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Activates a user profile from its GamingPage; startWatch_EventArrived calls it for
        /// linked programs. Unlike LinkAP2Page, it always moves the selection, shows the title in
        /// KB0_text and the icon in Profile_img, calls PictureMode_Default first, and replaces
        /// CurrentPage with the stored profile before loading. page.tag must be 6 or more, because
        /// XHDList row tag minus 6 is read.
        /// </summary>
        public void KB0_Click_AP_Link(GamingPage page)
        {
            XML2CurrentPageData.Clear();
            Loading.Visibility = System.Windows.Visibility.Visible;

            KBBtnStyle_Sel pre_item = new KBBtnStyle_Sel();
            KBBtnStyle_Sel item = new KBBtnStyle_Sel();

            // Example: tag "9" reads row 3 and makes Current_Press 9.
            int tag_num = Convert.ToInt32(page.tag.ToString());
            item = (KBBtnStyle_Sel)XHDList.Items[tag_num - 6];

            if (Current_Press >= 6)
            {
                pre_item = (KBBtnStyle_Sel)XHDList.Items[Current_Press - 6];//The preLastWord be restored title
                pre_item.press = "0";
                pre_item.enable_flag = "true";
                pre_item.KB_poly = Brushes.Black;
                XHDList.Items[Current_Press - 6] = pre_item;
            }

            Current_Press = Convert.ToInt32(page.tag.ToString());
            Modify_Index = Current_Press;

            item.press = "1";
            item.enable_flag = "false";
            item.KB_poly = poly_for;
            XHDList.Items[Current_Press - 6] = item;

            KB0_text.Text = item.KB_Title;

            // PictureMode_Default runs before the profile values are loaded, so the profile's
            // values are the ones left in the controls.
            PictureMode_Default();

            if (item.icon == null)
            {
                // A null icon path shows default_imageSource2.
                Profile_img.Source = default_imageSource2;
            }
            else
            {
                // An exception from building the Uri or the image, for example for a relative or
                // malformed path, is caught by the empty catch. Profile_img then keeps whatever it
                // showed before.
                try
                {
                    var img = new BitmapImage(new Uri(item.icon));

                    if (img != null)
                    {
                        Profile_img.Source = img;
                    }
                    else
                    {
                        Profile_img.Source = default_imageSource2;
                    }
                }
                catch
                { }
            }

            XHDList.Items.Refresh();

            GamingPage currentpage = new GamingPage();

            currentpage = GamingProfile[Current_Press];
            // CurrentPage is a copy of the stored profile (GamingPage is a struct); RealTimeSave
            // writes it back to GamingProfile.
            CurrentPage = currentpage;

            currentpage_load_finish = 0;
            loading_page = 1;

            XML2CurrentPage(currentpage);

            loading_page = 0;

            currentpage_load_finish = 1;

            Modify_Index = Current_Press;

            if (Current_Press >= 6)
            {
                BackgroundWorker m_oWorker_XML2Page = new BackgroundWorker();

                m_oWorker_XML2Page.WorkerSupportsCancellation = true;
                m_oWorker_XML2Page.WorkerReportsProgress = true;
                m_oWorker_XML2Page.DoWork += new DoWorkEventHandler(DoXML2PageVWork);
                m_oWorker_XML2Page.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AfterXML2PageWork);
                m_oWorker_XML2Page.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Handles a System.Management event that carries a ProcessName. It walks GamingProfile in
        /// order, skipping the active profile, and acts on the first profile whose linked
        /// executable's file name equals that name exactly, using a case-sensitive string
        /// comparison; later matches are ignored. These events arrive off the UI thread, so all
        /// control changes are posted with Dispatcher.BeginInvoke and happen after this method
        /// returns.
        /// </summary>
        private void startWatch_EventArrived(object sender, EventArrivedEventArgs e)
        {
            int i;
            string EXE_FILE_name = e.NewEvent.Properties["ProcessName"].Value.ToString();

            for (i = 0; i < GamingProfile.Count; i++)
            {
                GamingPage page = new GamingPage();

                page = GamingProfile[i];

                // The comparison is on text: the profile whose tag reads the same as Current_Press
                // is skipped, so a running program does not reselect the profile that is already
                // active.
                if (page.tag.ToString() == Current_Press.ToString())
                    continue;

                string exe_name = null;

                int index_temp = 0;

                if (page.Link_AP_Name != "" && page.Link_AP_Name != null)
                {
                    // The path is cut at its first backslash between two Reverse calls. When
                    // Reverse reverses a string, this keeps the part after the last backslash:
                    // "C:\Games\run.exe" becomes "exe.nur\semaG\:C", is cut at index 7 to
                    // "exe.nur" and is turned back into "run.exe". A path with no backslash is
                    // kept whole.
                    exe_name = Reverse(page.Link_AP_Name);
                    index_temp = exe_name.IndexOf("\\");
                    if (-1 != index_temp)
                        exe_name = exe_name.Remove(index_temp);

                    exe_name = Reverse(exe_name);

                    int Current_Press_temp = Convert.ToInt32(page.tag);

                    //APP Find
                    if (exe_name == EXE_FILE_name)
                    {
                        hook_ap_find = 1;

                        // Numbers below 6 are applied through PictureMode_Select and recorded in
                        // Picture_Index_Multi, after lock_flag is set to 1.
                        if (Current_Press_temp < 6)
                        {
                            // page is a local of this iteration and the method returns right after
                            // posting, so the delegate sees the matching profile.
                            this.Dispatcher.BeginInvoke((Action)(delegate
                            {
                                lock_flag = 1;

                                Current_Press = Convert.ToInt32(page.tag);
                                PictureMode_Select(Current_Press);
                                Picture_Index_Multi = Current_Press;
                            }));
                        }
                        else
                        {
                            // Numbers 6 and up go through KB0_Click_AP_Link, whose row lookup
                            // needs a tag of at least 6.
                            this.Dispatcher.BeginInvoke((Action)(delegate
                            {
                                KB0_Click_AP_Link(page);
                            }));
                        }
                        hook_ap_find = 0;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// DragMove moves the window while the left button stays down. It is only valid during a
        /// primary-button press, which this handler's event ensures.
        /// </summary>
        private void title_border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Main_Board_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Marking Space as handled keeps later KeyDown handlers on the route from acting on that
        /// key.
        /// </summary>
        private void Hotkey_Add_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }


        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // Passes the active profile number, Current_Press, to Delete_XHDList.
            Delete_XHDList(Current_Press);
        }

        /// <summary>
        /// Writes one hotkey field to Hotkey.xml: the file is loaded,
        /// body/h&lt;tag_num&gt;/&lt;node_item&gt; gets value, and the document is saved. Example:
        /// tag_num "2", node_item "ctrl" and value "1" set body/h2/ctrl to "1". An unknown
        /// node_item changes nothing, but the file is still rewritten. A missing node makes
        /// SelectSingleNode return null, and the assignment then throws; there is no catch here,
        /// unlike RealTimeSave.
        /// </summary>
        public void RealtimeSaveHotKey(string tag_num, string node_item, string value)
        {
            doc_page = new XmlDataDocument();
            doc_page.Load(Path.Combine(Environment.CurrentDirectory, "Hotkey.xml"));
            string user_node = "body/h" + tag_num;

            switch (node_item)
            {
                case "alt":
                    doc_page.SelectSingleNode(user_node + "/alt").InnerText = value;
                    break;
                case "shift":
                    doc_page.SelectSingleNode(user_node + "/shift").InnerText = value;
                    break;
                case "ctrl":
                    doc_page.SelectSingleNode(user_node + "/ctrl").InnerText = value;
                    break;
                case "key":
                    doc_page.SelectSingleNode(user_node + "/key").InnerText = value;
                    break;
                case "vk_key":
                    doc_page.SelectSingleNode(user_node + "/vk_key").InnerText = value;
                    break;
            }
            // The relative name resolves against the current directory, the same folder the file
            // was loaded from.
            doc_page.Save("Hotkey.xml");
            return;
        }

        /// <summary>
        /// Persists one CurrentPage field. It loads GProfile.xml, writes the field named by
        /// node_item under body/user_&lt;Modify_Index&gt;, saves, then stores CurrentPage in
        /// GamingProfile[Current_Press]. The file node follows Modify_Index while the in-memory
        /// slot follows Current_Press; LinkAP2Page, KB0_Click_AP_Link and XML2CurrentPage set
        /// Modify_Index to Current_Press. Any exception is swallowed, and one raised before Save
        /// leaves both the file and GamingProfile unchanged.
        /// </summary>
        public void RealTimeSave(string node_item)
        {
            try
            {
                // During a profile load this flag is 0, so saves reached from the control handlers
                // are dropped.
                if (1 != currentpage_load_finish)
                    return;

                doc_page = new XmlDataDocument();

                doc_page.Load(Path.Combine(Environment.CurrentDirectory, "GProfile.xml"));

                // Example: Modify_Index 7 and node_item "Gamma" write CurrentPage.Gamma into
                // body/user_7/Gamma.
                string user_node = "body/user_" + Modify_Index;

                switch (node_item)
                {
                    case "PageTitle":
                        doc_page.SelectSingleNode(user_node + "/PageTitle").InnerText = CurrentPage.PageTitle;
                        break;
                    case "Brightness":
                        doc_page.SelectSingleNode(user_node + "/Brightness").InnerText = CurrentPage.Brightness;
                        break;
                    case "Contrast":
                        doc_page.SelectSingleNode(user_node + "/Contrast").InnerText = CurrentPage.Contrast;
                        break;
                    case "Sharpness":
                        doc_page.SelectSingleNode(user_node + "/Sharpness").InnerText = CurrentPage.Sharpness;
                        break;
                    case "BlackEQ":
                        doc_page.SelectSingleNode(user_node + "/BlackEQ").InnerText = CurrentPage.BlackEQ;
                        break;
                    case "ColorVibrance":
                        doc_page.SelectSingleNode(user_node + "/ColorVibrance").InnerText = CurrentPage.ColorVibrance;
                        break;
                    case "LowBlueLight":
                        doc_page.SelectSingleNode(user_node + "/LowBlueLight").InnerText = CurrentPage.LowBlueLight;
                        break;
                    case "SuperResolution":
                        doc_page.SelectSingleNode(user_node + "/SuperResolution").InnerText = CurrentPage.SuperResolution;
                        break;
                    case "Gamma":
                        doc_page.SelectSingleNode(user_node + "/Gamma").InnerText = CurrentPage.Gamma;
                        break;
                    case "ColorTemperature":
                        doc_page.SelectSingleNode(user_node + "/ColorTemperature").InnerText = CurrentPage.ColorTemp;
                        break;
                    case "OverDrive":
                        doc_page.SelectSingleNode(user_node + "/OverDrive").InnerText = CurrentPage.Overdrive;
                        break;
                    case "Dyac":
                        doc_page.SelectSingleNode(user_node + "/Dyac").InnerText = CurrentPage.Dyac;
                        break;
                    case "FreeSync":
                        doc_page.SelectSingleNode(user_node + "/FreeSync").InnerText = CurrentPage.FreeSync;
                        break;
                    case "Minute":
                        doc_page.SelectSingleNode(user_node + "/Minute").InnerText = CurrentPage.Minute;
                        break;
                    case "Second":
                        doc_page.SelectSingleNode(user_node + "/Second").InnerText = CurrentPage.Second;
                        break;
                    case "tag":
                        doc_page.SelectSingleNode(user_node + "/tag").InnerText = CurrentPage.tag;
                        break;
                    case "LinkAP":
                        // LinkAP writes user_select_file rather than a CurrentPage field, then
                        // copies it into CurrentPage so that memory and file agree.
                        doc_page.SelectSingleNode(user_node + "/LinkAP").InnerText = user_select_file;
                        CurrentPage.Link_AP_Name = user_select_file;
                        break;
                    case "icon":
                        doc_page.SelectSingleNode(user_node + "/icon").InnerText = CurrentPage.icon;
                        break;
                }

                // The file is saved even when node_item matched no case; its content is then
                // unchanged.
                doc_page.Save("GProfile.xml");

                // A page without a tag gets Modify_Index as its tag in memory only. The tag node
                // in the file is written only through the "tag" case.
                if (CurrentPage.tag == null)
                {
                    CurrentPage.tag = Modify_Index.ToString();
                }

                GamingProfile[Current_Press] = CurrentPage;
            }

            catch
            {

            }
        }
    }
}
