/*
 * Handles the main window's navigation and profile list: switching pages, selecting, adding,
 * renaming and deleting gaming profiles, confirming hotkey edits, linking an application, choosing
 * a crosshair and showing message boxes. Profiles share one index: 0 to 5 are preset picture modes
 * sent to the monitor through SetOSD, and 6 and above are user profiles whose XHDList row is the
 * index minus 6 and whose data sits at the same index in GamingProfile. Current_Press holds the
 * selected index (-1 for none), and Modify_Index holds the index being edited, or 0 while a new
 * profile is being added. Selecting a profile runs device commands or XML loading on a
 * BackgroundWorker, whose completion handler hides the Loading overlay. Edits are written back
 * through RealTimeSave, Save2Xml or a full rewrite of GProfile.xml.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Management;
using System.Drawing;
using System.Windows.Interop;
using System.Threading;
using System.Windows.Media.Animation;
using System.Timers;
using System.Xml;
using System.IO;
using QUALAFEN.Helper;
using System.ComponentModel;
using Microsoft.Win32;
using picker;
using System.Windows.Threading;


namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Confirms the hotkey row being edited. If Check_Modify_Conflict reports a clash, only a
        /// warning is shown and nothing is saved, whatever the dialog returns. Otherwise the row's
        /// controls are unlocked and each of its five key fields is saved under its Hot_key_tag.
        /// </summary>
        public void CheckHotKeyConflicAndSave()
        {
            // -1 means no hotkey row is selected, so the method does nothing.
            if (HotKeyList_Select != -1)
            {
                if (Check_Modify_Conflict() == false)
                {
                    string Cnt_str = Lang_Obj.Get_Lang_Resource("Hotkey_conflict");
                    string ok = Lang_Obj.Get_Lang_Resource("OK");
                    string cancel = Lang_Obj.Get_Lang_Resource("Cancel");
                    if (CusMsgBox(Cnt_str, IconType.WARNING, BtnType.BTN_OK, ok, cancel, "-1"))
                    {
                        return;
                    }
                }
                else
                {
                    // The row is fetched from the list, changed, written back to the same position
                    // and refreshed so the bound template shows the unlocked state.
                    HotKey_item item = new HotKey_item();
                    item = (HotKey_item)this.HotKeyList.Items[HotKeyList_Select];
                    item.border_color = null;
                    item.hot_key_del_enable = true;
                    item.hot_key_add_enable = true;
                    item.modify_ok = new BitmapImage(new Uri(@"pack://application:,,,/Images/confirm.png"));
                    item.alt_enable = true;
                    item.ctrl_enable = true;
                    item.shift_enable = true;
                    item.hot_enable = true;

                    // Each field is saved by its own call keyed by the row tag, so every field
                    // ends up stored even though the calls are separate.
                    RealtimeSaveHotKey(item.Hot_key_tag, "alt", item.alt);
                    RealtimeSaveHotKey(item.Hot_key_tag, "shift", item.shift);
                    RealtimeSaveHotKey(item.Hot_key_tag, "ctrl", item.control);
                    RealtimeSaveHotKey(item.Hot_key_tag, "key", item.Hot_key);
                    RealtimeSaveHotKey(item.Hot_key_tag, "vk_key", item.vk_key.ToString());
                    HotKeyList.Items[HotKeyList_Select] = item;
                    this.HotKeyList.Items.Refresh();
                }
            }
        }


        /// <summary>
        /// Switches the visible page to the one named by the clicked navigation button. All six
        /// buttons are re-enabled first and then the clicked one is disabled, so the button for the
        /// current page is the only one that cannot be clicked.
        /// </summary>
        private void Page_Select(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            this.Gaming_btn.IsEnabled = true;
            this.SelteviaKey_btn.IsEnabled = true;
            this.MonSet_btn.IsEnabled = true;
            this.AncSet_btn.IsEnabled = true;
            this.About_btn.IsEnabled = true;
            this.KVM_btn.IsEnabled = true;
            btn.IsEnabled = false;
            btn.Focus();

            switch (btn.Name)
            {
                case "Gaming_btn":
                    Gaming_Page.Visibility = Visibility.Visible;
                    SelteviaKey_Page.Visibility = Visibility.Hidden;
                    Monitor_Page.Visibility = Visibility.Hidden;
                    ANC_Page.Visibility = Visibility.Hidden;
                    KVM_Page.Visibility = Visibility.Hidden;
                    About_Page.Visibility = Visibility.Hidden;
                    XHDList.Items.Refresh();
                    break;
                case "SelteviaKey_btn":
                    Gaming_Page.Visibility = Visibility.Hidden;
                    SelteviaKey_Page.Visibility = Visibility.Visible;
                    Monitor_Page.Visibility = Visibility.Hidden;
                    ANC_Page.Visibility = Visibility.Hidden;
                    KVM_Page.Visibility = Visibility.Hidden;
                    About_Page.Visibility = Visibility.Hidden;
                    // The hotkey profile is loaded into the list only on the first visit;
                    // hotkey_load stays 1 afterwards, so later visits just refresh the list.
                    if (hotkey_load == 0)
                    {
                        hotkey_load = 1;
                        LoadHotKeyProfile2ListViewfor_show();
                        Hot_Key_left_load_item();
                    }
                    HotKeyList.Items.Refresh();
                    break;
                case "MonSet_btn":
                    Gaming_Page.Visibility = Visibility.Hidden;
                    SelteviaKey_Page.Visibility = Visibility.Hidden;
                    Monitor_Page.Visibility = Visibility.Visible;
                    ANC_Page.Visibility = Visibility.Hidden;
                    KVM_Page.Visibility = Visibility.Hidden;
                    About_Page.Visibility = Visibility.Hidden;
                    break;
                case "AncSet_btn":
                    Gaming_Page.Visibility = Visibility.Hidden;
                    SelteviaKey_Page.Visibility = Visibility.Hidden;
                    Monitor_Page.Visibility = Visibility.Hidden;
                    ANC_Page.Visibility = Visibility.Visible;
                    KVM_Page.Visibility = Visibility.Hidden;
                    About_Page.Visibility = Visibility.Hidden;
                    break;
                case "KVM_btn":
                    Gaming_Page.Visibility = Visibility.Hidden;
                    SelteviaKey_Page.Visibility = Visibility.Hidden;
                    Monitor_Page.Visibility = Visibility.Hidden;
                    ANC_Page.Visibility = Visibility.Hidden;
                    KVM_Page.Visibility = Visibility.Visible;
                    About_Page.Visibility = Visibility.Hidden;
                    Show_KVM_W();
                    break;
                case "About_btn":
                    Gaming_Page.Visibility = Visibility.Hidden;
                    SelteviaKey_Page.Visibility = Visibility.Hidden;
                    Monitor_Page.Visibility = Visibility.Hidden;
                    ANC_Page.Visibility = Visibility.Hidden;
                    KVM_Page.Visibility = Visibility.Hidden;
                    About_Page.Visibility = Visibility.Visible;
                    // For the listed models the firmware word is split into two bytes. The high
                    // byte picks a letter prefix, and the low byte is shown as at least two
                    // decimal digits. For example 0x4607 gives "F07"; a high byte outside the four
                    // cases gives no prefix, so 0x1203 shows as "03".
                    if ((Monitor_Model == "GBT2702") || (Monitor_Model == "GBT2703") || (Monitor_Model == "GBT2704") || (Monitor_Model == "GBT2705") || (Monitor_Model == "GBT2707"))
                    {
                        ushort orig_data = 0;
                        byte data_b1, data_b2;
                        string ver_prefix;
                        string dsp_str;
                        // Refreshes GetUIValue before reading CurrentFirmwareVer from it.
                        GetCurrent_Status_50();
                        orig_data = GetUIValue.CurrentFirmwareVer;
                        ver_prefix = "";
                        dsp_str = "";
                        data_b2 = (byte)(orig_data & 0x00ff);
                        data_b1 = (byte)((orig_data & 0xff00) >> 8);

                        switch (data_b1)
                        {
                            case 0x44:
                                ver_prefix = "D";
                                break;
                            case 0x45:
                                ver_prefix = "E";
                                break;
                            case 0x46:
                                ver_prefix = "F";
                                break;
                            case 0x50:
                                ver_prefix = "P";
                                break;
                            default:
                                break;
                        }

                        dsp_str = string.Format("{0:00}", Convert.ToInt32(data_b2));
                        FirmwareVer.Content = ver_prefix + dsp_str;
                    }
                    else
                    {
                        // Other models show the whole 16-bit value in decimal after "F", padded to
                        // two digits: 5 gives "F05" and 123 gives "F123".
                        ushort orig_data = 0;
                        GetCurrent_Status_50();
                        orig_data = GetUIValue.CurrentFirmwareVer;
                        string dsp_str = "";
                        dsp_str = string.Format("{0:00}", orig_data);
                        FirmwareVer.Content = "F" + dsp_str;
                    }//End of if
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs on the worker thread when a preset is selected. It sends the picture-mode command
        /// and then reads both status blocks into GetUIValue. lock_flag is 1 for the whole
        /// sequence, and the sleeps space the command and the reads apart. The thread is blocked
        /// for about 2.4 seconds, or longer for the default case in PictureIndex.
        /// </summary>
        private void DoPictureModeWork(object sender, DoWorkEventArgs e)
        {
            lock_flag = 1;
            PictureIndex(Pic_or_User);
            System.Threading.Thread.Sleep(1800);

            GetCurrent_Status_50();//save to GetUIValue struct
            System.Threading.Thread.Sleep(300);
            GetCurrent_Status_51();//save to GetUIValue struct
            System.Threading.Thread.Sleep(300);
            lock_flag = 0;
        }

        /// <summary>
        /// Runs when the preset worker completes, on the thread that started it (the UI thread
        /// here), so it can update controls. It makes Picture_Index_Multi the selected and edited
        /// index, redraws the picture settings from that profile and hides the Loading overlay that
        /// KB0_Click showed.
        /// </summary>
        private void AfterPictureModeWork(object sender, RunWorkerCompletedEventArgs e)
        {
            GamingPage tempPage = new GamingPage();
            tempPage = GamingProfile[Picture_Index_Multi];
            Current_Press = Picture_Index_Multi;
            Modify_Index = Picture_Index_Multi;
            GetResetPictureMode_UI(tempPage, 0);
            Loading.Visibility = Visibility.Hidden;
        }//End of private void AfterPictureModeWork



        /// <summary>
        /// Worker body for user profiles; it fills the device settings from the already loaded
        /// CurrentPage data.
        /// </summary>
        private void DoXML2PageVWork(object sender, DoWorkEventArgs e)
        {
            XML2CurrentPage_Set();
        }

        /// <summary>
        /// Hides the Loading overlay once the user-profile worker finishes.
        /// </summary>
        private void AfterXML2PageWork(object sender, RunWorkerCompletedEventArgs e)
        {
            Loading.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Sends the picture-mode command for a preset index as the three bytes CCCMD_NoKey, 0x2C
        /// and a mode value. Indexes 0 to 3 send 1 to 4, index 4 sends 0, and index 5 sends 5. For
        /// example index 2 sends {CCCMD_NoKey, 0x2C, 0x03}. -1 sends nothing.
        /// </summary>
        private void PictureIndex(int chang_index)
        {
            if (chang_index == -1)
                return;
            byte[] buffer = new byte[3];
            buffer[0] = CCCMD_NoKey;
            // Cleared on every call, so only index 5 leaves sRGB_select at 1.
            sRGB_select = 0;
            switch (chang_index)
            {
                case 0:
                    buffer[1] = 0x2C;
                    buffer[2] = 0x01;
                    SetOSD(3, buffer);
                    break;
                case 1:
                    buffer[1] = 0x2C;
                    buffer[2] = 0x02;
                    SetOSD(3, buffer);
                    break;
                case 2:
                    buffer[1] = 0x2C;
                    buffer[2] = 0x03;
                    SetOSD(3, buffer);
                    break;
                case 3:
                    buffer[1] = 0x2C;
                    buffer[2] = 0x04;
                    SetOSD(3, buffer);
                    break;
                case 4:
                    buffer[1] = 0x2C;
                    buffer[2] = 0x00;
                    SetOSD(3, buffer);
                    break;
                case 5:
                    buffer[1] = 0x2C;
                    buffer[2] = 0x05;
                    SetOSD(3, buffer);
                    sRGB_select = 1;
                    break;
                // Any other index sends mode value 8 and then blocks the calling thread for five
                // more seconds.
                default:
                    buffer[1] = 0x2C;
                    buffer[2] = 0x08;
                    SetOSD(3, buffer);
                    System.Threading.Thread.Sleep(5000);
                    break;
            }
        }

        /// <summary>
        /// Selects the profile whose index is the clicked button's Tag. The previous row's pressed
        /// style is undone, the new row is marked pressed and its title and icon are shown, and the
        /// profile is loaded. Presets go through DoPictureModeWork, and user profiles go through
        /// XML2CurrentPage and then DoXML2PageVWork. Clicks are ignored while an add or rename is
        /// open.
        /// </summary>
        private void KB0_Click(object sender, RoutedEventArgs e)
        {
            if (edit_OK.IsEnabled == true) //in edit/add mode reject other operations
                return;
            XML2CurrentPageData.Clear();
            Loading.Visibility = Visibility.Visible;

            Button btn = sender as Button;

            KBBtnStyle_Sel pre_item = new KBBtnStyle_Sel();
            KBBtnStyle_Sel item = new KBBtnStyle_Sel();
            // The Tag carries the global profile index, so the matching list row is that index
            // minus 6; a Tag of 8 selects row 2.
            int current_press = Convert.ToInt32(btn.Tag.ToString());
            item = (KBBtnStyle_Sel)(XHDList.Items[current_press - 6]);

            // Only a user profile has a list row whose style needs resetting; a preset or -1 is
            // skipped.
            if (Current_Press >= 6)
            {
                pre_item = (KBBtnStyle_Sel)(XHDList.Items[Current_Press - 6]);
                pre_item.press = "0";
                pre_item.enable_flag = "true";
                pre_item.KB_poly = System.Windows.Media.Brushes.Black;
                XHDList.Items[Current_Press - 6] = pre_item;
            }

            Current_Press = Convert.ToInt32(btn.Tag.ToString());
            Modify_Index = Current_Press;
            item.press = "1";
            item.enable_flag = "false";
            item.KB_poly = poly_for;
            XHDList.Items[Current_Press - 6] = item;
            KB0_text.Text = item.KB_Title;
            // Puts the picture-mode controls back to their default state before the new profile's
            // data is applied.
            PictureMode_Default();
            if (item.icon == null)//if no assign image
            {
                this.Profile_img.Source = default_imageSource2;
            }
            else
            {
                // Any failure to load the icon is swallowed, which leaves the image that was
                // already shown.
                try
                {
                    ImageSource temp_imageSource = new BitmapImage(new Uri(item.icon));
                    if (temp_imageSource != null)
                        this.Profile_img.Source = temp_imageSource;
                    else
                        this.Profile_img.Source = default_imageSource2;
                }
                catch
                {
                    ;
                }
            }
            XHDList.Items.Refresh();

            btn.IsEnabled = false;
            GamingPage temppage = new GamingPage();
            temppage = GamingProfile[Current_Press];
            CurrentPage = temppage;
            currentpage_load_finish = 0;
            loading_page = 1;
            // Presets are applied by device commands on a worker. Pic_or_User is set before the
            // worker starts because DoPictureModeWork reads it.
            if (Current_Press < 6)
            {
                BackgroundWorker worker_1 = new BackgroundWorker();
                worker_1.WorkerSupportsCancellation = true;
                worker_1.WorkerReportsProgress = true;
                Pic_or_User = Current_Press;
                worker_1.DoWork += new DoWorkEventHandler(DoPictureModeWork);
                worker_1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AfterPictureModeWork);
                worker_1.RunWorkerAsync();
            }
            else
            {
                XML2CurrentPage(temppage);
            }
            loading_page = 0;
            currentpage_load_finish = 1;
            Modify_Index = Current_Press;
            // For user profiles, XML2CurrentPage has already run on the UI thread; this second
            // worker then applies that data, and its completion hides the overlay.
            if (Current_Press >= 6)
            {
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerSupportsCancellation = true;
                worker.WorkerReportsProgress = true;
                worker.DoWork += new DoWorkEventHandler(DoXML2PageVWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AfterXML2PageWork);
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Sends the picture reset command on the calling thread and waits 600 ms with lock_flag
        /// raised, so the calling thread is blocked for that time.
        /// </summary>
        public void PictureReset()
        {
            lock_flag = 1;
            byte[] buffer = new byte[3];
            buffer[0] = CCCMD_NoKey;
            buffer[1] = 0x4C;
            buffer[2] = 0x01;
            SetOSD(3, buffer);
            System.Threading.Thread.Sleep(600);
            lock_flag = 0;
        }

        private void list1_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Gets the icon associated with a file as a WPF image. An empty path returns null, and the
        /// caller then uses its own default. A missing file returns default_imageSource. Other
        /// exceptions reach the caller.
        /// </summary>
        private System.Windows.Media.ImageSource Get_Icon(string full_path)
        {
            if (full_path == "")
            {
                return null;
            }
            else
            {
                try
                {
                    Icon myIcon = System.Drawing.Icon.ExtractAssociatedIcon(full_path);
                    ImageSource temp_imageSource =
                                         Imaging.CreateBitmapSourceFromHIcon(
                                             myIcon.Handle,
                                             Int32Rect.Empty,
                                             BitmapSizeOptions.FromEmptyOptions());
                    return temp_imageSource;
                }
                catch (System.IO.FileNotFoundException)
                {
                    return default_imageSource;
                }
            }
        }

        /// <summary>
        /// Makes every hidden row in XHDList visible again. Nothing is done while no profile is
        /// selected.
        /// </summary>
        public void Clear_XHDListStatus()
        {
            if (Current_Press == -1)
                return;
            for (int i = 0; i < XHDList.Items.Count; i++)
            {
                KBBtnStyle_Sel item = new KBBtnStyle_Sel();
                item = (KBBtnStyle_Sel)(XHDList.Items[i]);
                if (item.KB0_Vis == "Hidden")
                {
                    item.KB0_Vis = "Visible";
                    XHDList.Items[i] = item;
                }
            }
            XHDList.Items.Refresh();
        }

        /// <summary>
        /// Prepares the title box for a new profile with a title built from user_profile_count. If
        /// a row from index 7 on already has that title, "_2" is appended once and the search
        /// stops: with a count of 3, "user_3" becomes "user_3_2". The new title is not checked
        /// again.
        /// </summary>
        public void create_add_text()
        {
            Clear_XHDListStatus();
            string new_title = "user_" + user_profile_count.ToString();
            for (int i = 7; i < XHDList.Items.Count; i++)
            {
                KBBtnStyle_Sel item = new KBBtnStyle_Sel();
                item = (KBBtnStyle_Sel)(XHDList.Items[i]);
                if (new_title == item.KB_Title)
                {
                    new_title += "_2";
                    break;
                }
            }
            // Both fields get the new title, so the rename and conflict checks have the starting
            // name.
            user_edit_profile_title = new_title;
            add_text_title = new_title;
            KB0_text.Text = add_text_title;
            KB0_text.BorderThickness = new Thickness(1, 1, 1, 1);

            KB0_text.CaretIndex = KB0_text.Text.Length;
            // The focus calls are queued on the dispatcher at Input priority, so they run after
            // this handler returns and the box has been made editable.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                KB0_text.Focus();
                Keyboard.Focus(KB0_text);
            }));
        }

        /// <summary>
        /// Cancels an add or rename. It closes the edit controls in the same way as edit_OK_Click
        /// and puts the selected profile's stored title back in the text box.
        /// </summary>
        private void edit_Not_Click(object sender, RoutedEventArgs e)
        {
            border_down.Visibility = Visibility.Visible;
            add_border1.Visibility = Visibility.Hidden;
            add_border2.Visibility = Visibility.Hidden;
            modify_border1.Visibility = Visibility.Hidden;
            modify_border2.Visibility = Visibility.Hidden;
            KB0_text.IsReadOnly = true;
            edit_OK.IsEnabled = false;
            edit_Not.IsEnabled = false;
            IMG_SEL.IsEnabled = false;
            Profile_img.IsEnabled = false;
            KB0_text.BorderThickness = new Thickness(0, 0, 0, 0);
            KBBtnStyle_Sel item = new KBBtnStyle_Sel();
            // Leave add mode (Modify_Index 0) so that RealTimeSave writes into the selected profile.
            Modify_Index = Current_Press;
            // With no selection or a preset (no list row) the edit controls are still closed, and
            // only the title restore is skipped.
            if (Current_Press < 6)
                return;
            item = (KBBtnStyle_Sel)(XHDList.Items[Current_Press - 6]);
            KB0_text.Text = item.KB_Title;
        }



        /// <summary>
        /// Commits an add or a rename once CheckXHDListConflict finds no clash. An add appends a
        /// list row and a GamingProfile entry and saves the whole profile file. A rename updates
        /// the row and saves the title and icon through RealTimeSave. In every case the edit
        /// controls are closed at the end.
        /// </summary>
        private void edit_OK_Click(object sender, RoutedEventArgs e)
        {
            if (CheckXHDListConflict() == false)
            {
                if (Modify_Index == 0) // add page 
                {
                    KBBtnStyle_Sel item = new KBBtnStyle_Sel();
                    if ((img_sel_file == "") || (img_sel_file == null))
                        item.icon = "pack://application:,,,/Images/DefaultImg.png";
                    else
                        item.icon = img_sel_file;
                    item.KB_Title = KB0_text.Text;
                    // The new row's tag0 is the running profile_index, which is then advanced for
                    // the next add.
                    item.tag0 = profile_index.ToString();
                    item.tip = Lang_Obj.Get_Lang_Resource("profile_export");
                    XHDList.Items.Add(item);
                    profile_index++;
                    XHDList.SelectedIndex = XHDList.Items.Count - 1;
                    XHDList.SelectedItem = XHDList.Items[XHDList.SelectedIndex];
                    XHDList.ScrollIntoView(XHDList.SelectedItem);
                    // Forces the layout pass so the container for the new row exists before
                    // ContainerFromIndex is asked for it.
                    XHDList.UpdateLayout();
                    ((ListViewItem)(XHDList.ItemContainerGenerator.ContainerFromIndex(XHDList.SelectedIndex))).Focus();
                    Modify_Index = XHDList.SelectedIndex;
                    xhdlist_add_edit = 0;
                    // The final value is the new profile's global index: with three rows after the
                    // add, Modify_Index becomes 2 + 6 = 8, which matches its position in
                    // GamingProfile after the Add below.
                    Modify_Index = XHDList.Items.Count - 1 + 6;
                    // FillCurrentPage reads the controls into CurrentPage before it is added to
                    // GamingProfile and written by Save2Xml.
                    FillCurrentPage();
                    //Profile
                    GamingPage temp = new GamingPage();
                    temp = CurrentPage;
                    temp.icon = img_sel_file;
                    CurrentPage.icon = img_sel_file;
                    GamingProfile.Add(temp);
                    Save2Xml();
                }
                else
                {
                    KBBtnStyle_Sel Modify_Item = new KBBtnStyle_Sel();
                    // In rename mode Modify_Index is a global index, so the row is Modify_Index
                    // minus 6.
                    Modify_Item = (KBBtnStyle_Sel)(XHDList.Items[Modify_Index - 6]); //from IMG_Info.xml, item order 1~6 is default and can't change
                    if ((img_sel_file == "") || (img_sel_file == null))
                        Modify_Item.icon = "pack://application:,,,/Images/DefaultImg.png";
                    else
                        Modify_Item.icon = img_sel_file;
                    Modify_Item.KB_Title = KB0_text.Text;
                    CurrentPage.PageTitle = Modify_Item.KB_Title;
                    RealTimeSave("PageTitle");
                    // With no image chosen, the row shows the built-in default picture while the
                    // page stores an empty icon string.
                    if ((img_sel_file == "") || (img_sel_file == null))
                    {
                        Modify_Item.icon = "pack://application:,,,/Images/DefaultImg.png";
                        CurrentPage.icon = "";
                        RealTimeSave("icon"); // data compatible when modify but not select image.
                    }
                    else
                    {
                        Modify_Item.icon = img_sel_file;
                        CurrentPage.icon = img_sel_file;
                        RealTimeSave("icon"); // select images
                    }
                    XHDList.Items[Modify_Index - 6] = Modify_Item;
                    XHDList.Items.Refresh();
                    XHDList.UpdateLayout();
                }
            }
            else
            {

                string Cnt_str = Lang_Obj.Get_Lang_Resource("Profile_name_conflict");
                string ok = Lang_Obj.Get_Lang_Resource("OK");
                string cancel = Lang_Obj.Get_Lang_Resource("Cancel");
                if (CusMsgBox(Cnt_str, IconType.WARNING, BtnType.BTN_OK, ok, cancel, "-1"))
                {
                    // A row is removed and profile_index stepped back only if the newest row has
                    // no profile in GamingProfile; a conflicting add never adds its row.
                    if (XHDList.Items.Count + 6 > GamingProfile.Count) //do not add and press PAGE ok
                    {
                        XHDList.Items.Remove(XHDList.Items[XHDList.Items.Count - 1]);
                        XHDList.Items.Refresh();
                        profile_index--;
                    }
                }

            }
            border_down.Visibility = Visibility.Visible;
            add_border1.Visibility = Visibility.Hidden;
            add_border2.Visibility = Visibility.Hidden;
            modify_border1.Visibility = Visibility.Hidden;
            modify_border2.Visibility = Visibility.Hidden;
            KB0_text.IsReadOnly = true;
            edit_OK.IsEnabled = false;
            edit_Not.IsEnabled = false;
            IMG_SEL.IsEnabled = false;
            Profile_img.IsEnabled = false;
            KB0_text.BorderThickness = new Thickness(0, 0, 0, 0);
        }

        /// <summary>
        /// Opens the edit controls in add mode. Modify_Index is set to 0 last, and edit_OK_Click
        /// reads that value to choose the add path.
        /// </summary>
        private void Add_Click(object sender, RoutedEventArgs e)
        {
            border_down.Visibility = Visibility.Hidden;
            add_border1.Visibility = Visibility.Visible;
            add_border2.Visibility = Visibility.Visible;
            modify_border1.Visibility = Visibility.Hidden;
            modify_border2.Visibility = Visibility.Hidden;
            KB0_text.IsReadOnly = false;
            edit_OK.IsEnabled = true;
            edit_Not.IsEnabled = true;
            IMG_SEL.IsEnabled = true;
            Profile_img.IsEnabled = true;
            create_add_text();
            Modify_Index = 0;
        }

        /// <summary>
        /// Opens the edit controls to rename the selected user profile. It records the row's
        /// current title and selects that row, and sets Modify_Index to the selected index so
        /// edit_OK_Click takes the rename path.
        /// </summary>
        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            // Presets (indices below 6) cannot be renamed; the warning is shown and the edit
            // setup stops, whatever the dialog returns.
            if (Current_Press < 6)
            {
                string Cnt_str = Lang_Obj.Get_Lang_Resource("Cannot_modify");
                string ok = Lang_Obj.Get_Lang_Resource("OK");
                string cancel = Lang_Obj.Get_Lang_Resource("Cancel");
                if (CusMsgBox(Cnt_str, IconType.WARNING, BtnType.BTN_OK, ok, cancel, "-1"))
                {
                    return;
                }
                return;
            }

            border_down.Visibility = Visibility.Hidden;
            add_border1.Visibility = Visibility.Hidden;
            add_border2.Visibility = Visibility.Hidden;
            modify_border1.Visibility = Visibility.Visible;
            modify_border2.Visibility = Visibility.Visible;
            KB0_text.IsReadOnly = false;
            edit_OK.IsEnabled = true;
            edit_Not.IsEnabled = true;
            IMG_SEL.IsEnabled = true;
            Profile_img.IsEnabled = true;
            KB0_text.BorderThickness = new Thickness(1, 1, 1, 1);

            KB0_text.CaretIndex = KB0_text.Text.Length;
            this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                KB0_text.Focus();
                Keyboard.Focus(KB0_text);

            }));

            KBBtnStyle_Sel item = new KBBtnStyle_Sel();
            // -1 (nothing selected) is below 6 and has already returned above.
            if (Current_Press == -1)
                return;
            // Marks the list as being in rename mode; edit_OK_Click sets it back to 0 after an
            // add.
            xhdlist_add_edit = 1;
            item = (KBBtnStyle_Sel)(XHDList.Items[Current_Press - 6]);
            XHDList.SelectedIndex = Current_Press - 6;
            XHDList.SelectedItem = XHDList.Items[XHDList.SelectedIndex];
            XHDList.ScrollIntoView(XHDList.SelectedItem);
            add_text_title = item.KB_Title;
            xhdlist_org_item_title = item.KB_Title;
            Modify_Index = Current_Press;
        }

        /// <summary>
        /// Deletes the user profile at a global index by shifting later entries down one place in
        /// both XHDList and GamingProfile, decrementing their tags, and dropping the last entry.
        /// GProfile.xml is then rebuilt from GamingProfile.
        /// </summary>
        public void Delete_XHDList(int index)
        {
            // Presets below 6 cannot be deleted. -1 is also below 6, so it shows the same warning
            // and returns, whatever the dialog returns, before the -1 return below.
            if (index < 6)
            {
                string Cnt_str = Lang_Obj.Get_Lang_Resource("Cannot_delete");
                string ok = Lang_Obj.Get_Lang_Resource("OK");
                string cancel = Lang_Obj.Get_Lang_Resource("Cancel");
                if (CusMsgBox(Cnt_str, IconType.WARNING, BtnType.BTN_OK, ok, cancel, "-1"))
                {
                    return;
                }
                return;
            }

            if (index == -1)
                return;

            //1.XHDList.front part profile title fix
            int tmp;
            int i;
            // Rows after the deleted one move up one place with their tag0 decremented. With index
            // 7 and four rows, row 2 is copied to row 1 and row 3 to row 2, and the last row is
            // then removed.
            for (i = 0; i < XHDList.Items.Count; i++)
            {
                if (i > index - 6) // ex: index =7 => 8 to 7...
                {
                    KBBtnStyle_Sel temp = new KBBtnStyle_Sel();
                    temp = (KBBtnStyle_Sel)XHDList.Items[i]; //start from index 8,9...
                    tmp = Convert.ToInt32(temp.tag0);
                    tmp--;
                    temp.tag0 = tmp.ToString();
                    temp.tip = Lang_Obj.Get_Lang_Resource("profile_export");
                    XHDList.Items[i - 1] = temp;
                }
            }

            //2.XHDList.last object remove
            XHDList.Items.Remove(XHDList.Items[XHDList.Items.Count - 1]);
            XHDList.Items.Refresh();

            //3.GamingProfile obj remove    
            for (i = 0; i < GamingProfile.Count; i++)
            {
                // GamingProfile uses global indexes directly, so the shift starts right after
                // index itself.
                if (i > index) // ex: index =7 => 8 to 7...
                {
                    GamingPage tempPage;
                    tempPage = new GamingPage();
                    tempPage = GamingProfile[i]; //start from index 8,9...
                    tmp = Convert.ToInt32(tempPage.tag);
                    tmp--;
                    tempPage.tag = tmp.ToString();
                    GamingProfile[i - 1] = tempPage;
                }
            }
            GamingProfile.Remove(GamingProfile[GamingProfile.Count - 1]);

            // The counters go back by one and nothing is selected afterwards.
            user_profile_count--;
            profile_index--;
            Current_Press = -1;
            Modify_Index = Current_Press;

            //4.profile.xml rewrite
            using (XmlWriter writer = XmlWriter.Create("GProfile.xml"))
            {
                writer.WriteStartElement("body");

                writer.WriteEndElement();

                writer.Flush();
            }
            doc_page = new XmlDataDocument();
            doc_page.Load(System.IO.Path.Combine(Environment.CurrentDirectory, @"GProfile.xml"));
            XmlNode root = doc_page.DocumentElement;

            // Every entry, presets included, is written as user_0, user_1 and so on in its new
            // order, so element names follow the new positions. The file is saved after each
            // append.
            for (i = 0; i < GamingProfile.Count; i++)
            {
                XmlElement xmlnode = doc_page.CreateElement(string.Empty, "user_" + (i).ToString(), string.Empty);
                add_a_single_page(xmlnode, GamingProfile[i]);
                root.AppendChild(xmlnode);
                doc_page.Save("GProfile.xml");
            }
        }

        /// <summary>
        /// Returns the characters of text in reverse order, for example "abc" becomes "cba"; null
        /// gives null.
        /// </summary>
        public string Reverse(string text)
        {
            if (text == null) return null;
            char[] array = text.ToCharArray();
            System.Array.Reverse(array);
            return new string(array);
        }

        /// <summary>
        /// Lets the user pick an .exe to link to the profile being edited. The full path is built
        /// from the picker's folder and file name, and the file's icon is shown. The path is stored
        /// in CurrentPage, saved with RealTimeSave and copied into GamingProfile at Modify_Index.
        /// Any exception is swallowed, which leaves the earlier link unchanged.
        /// </summary>
        private void LinkAP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                fpickerX = new picker.filePicker();
                fpickerX.FileFilter = "*.exe";
                fpickerX.bgColor = "0";
                if(fpickerX.ShowDialog()== true)
                { 
                    fpickerX.GetSelectedItems();
                    if (fpickerX.SelectedFiles != "")
                    { 
                        user_select_file = fpickerX.SelectFolder + "\\" + fpickerX.SelectedFiles;

                        ImageSource img_obj = Get_Icon(user_select_file);
                        if (img_obj != null)
                            this.LinkAP_img.Source = img_obj;
                        else
                            this.LinkAP_img.Source = default_imageSource;
                        // The link button is hidden and the application icon takes its place.
                        this.LinkAP.Visibility = Visibility.Hidden;

                        this.LinkAP_img.Visibility = Visibility.Visible;
                        this.LinkAP_EXE.Text = fpickerX.SelectedFiles;
                        CurrentPage.Link_AP_Name = user_select_file;
                        RealTimeSave("LinkAP");
                        GamingPage item = new GamingPage();
                        item = GamingProfile[Modify_Index];
                        item.Link_AP_Name = user_select_file;
                        GamingProfile[Modify_Index] = item;
                    }
                }
            }catch {
            }
        }



        /// <summary>
        /// Builds an image brush from a URI string. A malformed string makes the Uri constructor
        /// throw.
        /// </summary>
        public ImageBrush Change_Skin_color(string uri_str)
        {
            ImageBrush backgroundImage = new ImageBrush();
            backgroundImage.ImageSource = new BitmapImage(new Uri(uri_str));
            return backgroundImage;
        }

        private void LinkAP_Press_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Reloads the crosshair preview from the PNG named by cross_edit_now after the settings
        /// window closes. If the file does not exist, the preview stays as it was.
        /// </summary>
        public void Crosshair_Setting_Closed(object sender, EventArgs e)
        {
            if (File.Exists(cross_edit_now + ".png"))
            {
                // The bitmap is read in full at EndInit, so the stream is closed and the PNG file
                // is not kept open.
                var stream = File.Open(cross_edit_now + ".png", FileMode.Open);
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                stream.Close();
                current_cross.Source = bitmap;
            }
        }


        /// <summary>
        /// Applies a built-in crosshair chosen by clicking its image. Only "Cross4" sends a command
        /// and highlights its frame. Any other name leaves the buffer zeroed, so Crosshair_index is
        /// saved as "0" and no command is sent.
        /// </summary>
        private void CrossDef_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            // All crosshair highlights are cleared first, so only the one set below remains.
            Clear_CrossImg();
            byte[] buffer = new byte[3];
            System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
            string img_name = img.Name.ToString();
            switch (img_name)
            {
                case "Cross4":
                    buffer[0] = CCCMD_NoKey;
                    buffer[1] = 0x37;
                    buffer[2] = 0x01;
                    SetOSD(3, buffer);
                    Crosshair_on.Background = Col_Sel.Foreground;
                    Crosshair_off.Background = Col_Sel.Background;
                    crosshair_label.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0x7D, 0x7D, 0x7D));
                    cro4.BorderBrush = System.Windows.Media.Brushes.White;
                    cro4.BorderThickness = new Thickness(1, 1, 1, 1);
                    cro1.BorderBrush = null;
                    cro2.BorderBrush = null;
                    cro3.BorderBrush = null;
                    cross_hair_select = "Cross4";
                    break;
                default:
                    break;
            }
            // The mode byte sent to the device is also stored as the profile's crosshair index: 1
            // for Cross4.
            CurrentPage.Crosshair_index = buffer[2].ToString();
            current_crosshair_index = buffer[2];
            RealTimeSave("CrosshairIndex");
        }

        /// <summary>
        /// Shows the modal message window on top and returns true only when ShowDialog returns
        /// true. The window's left/right choice is copied into L_R. Any exception while it is shown
        /// is swallowed and gives false.
        /// </summary>
        private bool CusMsgBox(string msg, IconType icnType, BtnType btnType, string ok, string cancel, string left_right = "-1")
        {
            MessageWnd popup = new MessageWnd(icnType, msg, btnType, ok, cancel, left_right);
            bool result = false;
            try
            {
                popup.Topmost = true;
                result = popup.ShowDialog() == true;
                L_R = popup.L_R;
            }
            catch (Exception)
            {

            }
            return result;
        }

        /// <summary>
        /// Always reports the device as present.
        /// </summary>
        public bool Check_Device()
        {
            return true;
        }

        /// <summary>
        /// XORs the first dwSize bytes of buffer into one byte. For example {0x01, 0x02, 0x04}
        /// gives 0x07, and a size of 0 gives 0. dwSize must not be larger than the buffer, or the
        /// read goes past its end and throws.
        /// </summary>
        private byte Calculate_XOR_CheckSum(byte[] buffer, uint dwSize)
        {
            ushort check_sum = 0x00;
            uint i;
            for (i = 0; i < dwSize; ++i)
                check_sum = (byte)(check_sum ^ buffer[i]);
            return (byte)check_sum;
        }

    }//End of class MainWindow : Window
}
