/*
 * Drives two strips of tiles in the main window: up to six monitor tiles showing a scrolling
 * window over MonitorDev, and seven picture-mode tiles that load a GamingProfile entry as the
 * current page. Show_Monitor_number lays out the monitor tiles from Show_start_MonitorDev, which
 * the two arrow buttons move, and stores each device's tile slot in its Map2Xaml field. Clicking
 * an unselected monitor tile marks that device as selected in MonitorDev and calls
 * ChangeMonitorHandle. Picture-mode clicks reset all tiles with PictureMode_Default, highlight one
 * with PictureMode_Press, and start a background reload through PictureMode_Select. The other
 * handlers cover hover styling, a timer that scrolls the tile canvas upward, and choosing or
 * removing a profile image.
 */
using System;
using System.Windows.Controls;

namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {

        /// <summary>
        /// Hover on monitor tile 4 shows the hover image only while the tile is unselected, but the
        /// hand cursor appears for any tile that has a device.
        /// </summary>
        private void Mon4_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Show_Monitor_number sets Content to "" on tiles with no device, so every handler of
            // a tile returns at once when its Content is empty.
            if (Monitor_4.Content.ToString() == "")
            {
                return;
            }
            // The comparison is by reference, so only the shared white brush set by
            // Show_Monitor_number counts as the unselected state; a selected tile carries
            // Col_Sel.Foreground and keeps its clicked image.
            if (Monitor_4.Foreground == System.Windows.Media.Brushes.White)
            {
                Monitor_Show4.Source = Monitor2_hover_img;
            }

            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        /// <summary>
        /// Undoes Mon4_MouseEnter: an unselected tile goes back to the default image, and the
        /// cursor returns to the arrow.
        /// </summary>
        private void Mon4_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Monitor_4.Content.ToString() == "")
            {
                return;
            }
            if (Monitor_4.Foreground == System.Windows.Media.Brushes.White)
            {
                Monitor_Show4.Source = Monitor2_default_img;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Selects the device on tile 4, but only when the tile is still unselected, so clicking a
        /// tile that is already selected does nothing.
        /// </summary>
        private void Mon4_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Monitor_4.Content.ToString() == "")
            {
                return;
            }
            if (Monitor_4.Foreground == System.Windows.Media.Brushes.White)
            {
                // Resset_Current_Monitor_Index is called before the new index is written.
                Resset_Current_Monitor_Index();
                // The tile's Tag holds the device's tagM text, which is parsed as a number and
                // reduced by one to get the MonitorDev index; a tag of "5" gives index 4. A
                // non-numeric tag would throw here.
                Current_Monitor_Index = Convert.ToInt16(Monitor_4.Tag) - 1;
                Monitor_4.Foreground = Col_Sel.Foreground;
                Monitor_Show4.Source = Monitor2_click_img;
                // The entry is read into a local, changed and stored back, so the Selected flag is
                // kept in the list even when All_Monitor is a value type.
                All_Monitor all_Monitor2 = MonitorDev[Current_Monitor_Index];
                all_Monitor2.Selected = 1;
                MonitorDev[Current_Monitor_Index] = all_Monitor2;
                // ChangeMonitorHandle runs only after MonitorDev holds the new Selected flag and
                // Current_Monitor_Index points at the chosen device.
                ChangeMonitorHandle();
            }
        }
        /// <summary>
        /// Same hover rule as tile 4, applied to tile 5 and its image Monitor_Show5.
        /// </summary>
        private void Mon5_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Monitor_5.Content.ToString() == "")
            {
                return;
            }
            if (Monitor_5.Foreground == System.Windows.Media.Brushes.White)
            {
                Monitor_Show5.Source = Monitor2_hover_img;
            }

            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        /// <summary>
        /// Restores tile 5's default image when it is unselected and resets the cursor.
        /// </summary>
        private void Mon5_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Monitor_5.Content.ToString() == "")
            {
                return;
            }
            if (Monitor_5.Foreground == System.Windows.Media.Brushes.White)
            {
                Monitor_Show5.Source = Monitor2_default_img;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Same selection steps as tile 4: Tag minus one becomes Current_Monitor_Index, the tile
        /// takes the selected colour and image, and the device's Selected flag is set to 1 before
        /// ChangeMonitorHandle runs.
        /// </summary>
        private void Mon5_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Monitor_5.Content.ToString() == "")
            {
                return;
            }
            if (Monitor_5.Foreground == System.Windows.Media.Brushes.White)
            {
                Resset_Current_Monitor_Index();
                Current_Monitor_Index = Convert.ToInt16(Monitor_5.Tag) - 1;
                Monitor_5.Foreground = Col_Sel.Foreground;
                Monitor_Show5.Source = Monitor2_click_img;
                All_Monitor all_Monitor2 = MonitorDev[Current_Monitor_Index];
                all_Monitor2.Selected = 1;
                MonitorDev[Current_Monitor_Index] = all_Monitor2;
                ChangeMonitorHandle();
            }
        }

        /// <summary>
        /// Hover handler for tile 6, the last visible slot, which shows
        /// MonitorDev[Show_start_MonitorDev + 5] when that entry exists.
        /// </summary>
        private void Mon6_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Monitor_6.Content.ToString() == "")
            {
                return;
            }
            if (Monitor_6.Foreground == System.Windows.Media.Brushes.White)
            {
                Monitor_Show6.Source = Monitor2_hover_img;
            }
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        /// <summary>
        /// Leave handler for tile 6, following the same empty-tile and unselected-tile checks.
        /// </summary>
        private void Mon6_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Monitor_6.Content.ToString() == "")
            {
                return;
            }
            if (Monitor_6.Foreground == System.Windows.Media.Brushes.White)
            {
                Monitor_Show6.Source = Monitor2_default_img;
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Selection handler for tile 6, identical in steps to tiles 4 and 5.
        /// </summary>
        private void Mon6_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Monitor_6.Content.ToString() == "")
            {
                return;
            }
            if (Monitor_6.Foreground == System.Windows.Media.Brushes.White)
            {
                Resset_Current_Monitor_Index();
                Current_Monitor_Index = Convert.ToInt16(Monitor_6.Tag) - 1;
                Monitor_6.Foreground = Col_Sel.Foreground;
                Monitor_Show6.Source = Monitor2_click_img;
                All_Monitor all_Monitor2 = MonitorDev[Current_Monitor_Index];
                all_Monitor2.Selected = 1;
                MonitorDev[Current_Monitor_Index] = all_Monitor2;
                ChangeMonitorHandle();
            }
        }

        /// <summary>
        /// Rebuilds all six monitor tiles from MonitorDev, starting at Show_start_MonitorDev, and
        /// stops at the first slot past the end of the list. Example: with three devices and a
        /// start of 1, tile 1 shows device 1 and tile 2 shows device 2, then 1 + 2 &gt;= 3 ends the
        /// method, so tiles 3 to 6 stay empty. MonitorDev must hold at least one entry, and the
        /// start must be a valid index, or the first lookup throws.
        /// </summary>
        public void Show_Monitor_number()
        {
            All_Monitor all_Monitor2 = default(All_Monitor);
            // Every device first gets Map2Xaml = -1, so a device scrolled out of view is left with
            // no tile slot rather than an old one.
            for (int n = 0; n < MonitorDev.Count; n++)
            {
                all_Monitor2 = MonitorDev[n];
                all_Monitor2.Map2Xaml = -1;
                MonitorDev[n] = all_Monitor2;
            }
            // Each tile is cleared to white, the default image and an empty Content and Tag before
            // being filled; slots that are never filled stay in this state, and the mouse handlers
            // then ignore them.
            Monitor_1.Foreground = System.Windows.Media.Brushes.White;
            Monitor_Show1.Source = Monitor2_default_img;
            Monitor_1.Content = "";
            Monitor_1.Tag = "";
            Monitor_2.Foreground = System.Windows.Media.Brushes.White;
            Monitor_Show2.Source = Monitor2_default_img;
            Monitor_2.Content = "";
            Monitor_2.Tag = "";
            Monitor_3.Foreground = System.Windows.Media.Brushes.White;
            Monitor_Show3.Source = Monitor2_default_img;
            Monitor_3.Content = "";
            Monitor_3.Tag = "";
            Monitor_4.Foreground = System.Windows.Media.Brushes.White;
            Monitor_Show4.Source = Monitor2_default_img;
            Monitor_4.Content = "";
            Monitor_4.Tag = "";
            Monitor_5.Foreground = System.Windows.Media.Brushes.White;
            Monitor_Show5.Source = Monitor2_default_img;
            Monitor_5.Content = "";
            Monitor_5.Tag = "";
            Monitor_6.Foreground = System.Windows.Media.Brushes.White;
            Monitor_Show6.Source = Monitor2_default_img;
            Monitor_6.Content = "";
            Monitor_6.Tag = "";
            // A device whose Selected flag is 1 is drawn with the selection colour and clicked
            // image, so the selection survives scrolling.
            if (MonitorDev[Show_start_MonitorDev].Selected == 1)
            {
                Monitor_1.Foreground = Col_Sel.Foreground;
                Monitor_Show1.Source = Monitor2_click_img;
            }
            else
            {
                Monitor_1.Foreground = System.Windows.Media.Brushes.White;
                Monitor_Show1.Source = Monitor2_default_img;
            }
            // Content and Tag both take tagM; the click handlers later parse Tag to find this
            // device again.
            Monitor_1.Content = MonitorDev[Show_start_MonitorDev].tagM;
            Monitor_1.Tag = MonitorDev[Show_start_MonitorDev].tagM;
            all_Monitor2 = MonitorDev[Show_start_MonitorDev];
            // Map2Xaml records the 1-based tile slot that now shows this device.
            all_Monitor2.Map2Xaml = 1;
            MonitorDev[Show_start_MonitorDev] = all_Monitor2;
            // Each further tile is filled only if its offset from the start is still inside
            // MonitorDev; the same check comes before each of tiles 2 to 6.
            if (Show_start_MonitorDev + 1 >= MonitorDev.Count)
            {
                return;
            }
            if (MonitorDev[Show_start_MonitorDev + 1].Selected == 1)
            {
                Monitor_2.Foreground = Col_Sel.Foreground;
                Monitor_Show2.Source = Monitor2_click_img;
            }
            else
            {
                Monitor_2.Foreground = System.Windows.Media.Brushes.White;
                Monitor_Show2.Source = Monitor2_default_img;
            }
            Monitor_2.Content = MonitorDev[Show_start_MonitorDev + 1].tagM;
            Monitor_2.Tag = MonitorDev[Show_start_MonitorDev + 1].tagM;
            all_Monitor2 = MonitorDev[Show_start_MonitorDev + 1];
            all_Monitor2.Map2Xaml = 2;
            MonitorDev[Show_start_MonitorDev + 1] = all_Monitor2;
            if (Show_start_MonitorDev + 2 >= MonitorDev.Count)
            {
                return;
            }
            if (MonitorDev[Show_start_MonitorDev + 2].Selected == 1)
            {
                Monitor_3.Foreground = Col_Sel.Foreground;
                Monitor_Show3.Source = Monitor2_click_img;
            }
            else
            {
                Monitor_3.Foreground = System.Windows.Media.Brushes.White;
                Monitor_Show3.Source = Monitor2_default_img;
            }
            Monitor_3.Content = MonitorDev[Show_start_MonitorDev + 2].tagM;
            Monitor_3.Tag = MonitorDev[Show_start_MonitorDev + 2].tagM;
            all_Monitor2 = MonitorDev[Show_start_MonitorDev + 2];
            all_Monitor2.Map2Xaml = 3;
            MonitorDev[Show_start_MonitorDev + 2] = all_Monitor2;
            if (Show_start_MonitorDev + 3 >= MonitorDev.Count)
            {
                return;
            }
            if (MonitorDev[Show_start_MonitorDev + 3].Selected == 1)
            {
                Monitor_4.Foreground = Col_Sel.Foreground;
                Monitor_Show4.Source = Monitor2_click_img;
            }
            else
            {
                Monitor_4.Foreground = System.Windows.Media.Brushes.White;
                Monitor_Show4.Source = Monitor2_default_img;
            }
            Monitor_4.Content = MonitorDev[Show_start_MonitorDev + 3].tagM;
            Monitor_4.Tag = MonitorDev[Show_start_MonitorDev + 3].tagM;
            all_Monitor2 = MonitorDev[Show_start_MonitorDev + 3];
            all_Monitor2.Map2Xaml = 4;
            MonitorDev[Show_start_MonitorDev + 3] = all_Monitor2;
            if (Show_start_MonitorDev + 4 >= MonitorDev.Count)
            {
                return;
            }
            if (MonitorDev[Show_start_MonitorDev + 4].Selected == 1)
            {
                Monitor_5.Foreground = Col_Sel.Foreground;
                Monitor_Show5.Source = Monitor2_click_img;
            }
            else
            {
                Monitor_5.Foreground = System.Windows.Media.Brushes.White;
                Monitor_Show5.Source = Monitor2_default_img;
            }
            Monitor_5.Content = MonitorDev[Show_start_MonitorDev + 4].tagM;
            Monitor_5.Tag = MonitorDev[Show_start_MonitorDev + 4].tagM;
            all_Monitor2 = MonitorDev[Show_start_MonitorDev + 4];
            all_Monitor2.Map2Xaml = 5;
            MonitorDev[Show_start_MonitorDev + 4] = all_Monitor2;
            if (Show_start_MonitorDev + 5 >= MonitorDev.Count)
            {
                return;
            }
            if (MonitorDev[Show_start_MonitorDev + 5].Selected == 1)
            {
                Monitor_6.Foreground = Col_Sel.Foreground;
                Monitor_Show6.Source = Monitor2_click_img;
            }
            else
            {
                Monitor_6.Foreground = System.Windows.Media.Brushes.White;
                Monitor_Show6.Source = Monitor2_default_img;
            }
            Monitor_6.Content = MonitorDev[Show_start_MonitorDev + 5].tagM;
            Monitor_6.Tag = MonitorDev[Show_start_MonitorDev + 5].tagM;
            all_Monitor2 = MonitorDev[Show_start_MonitorDev + 5];
            all_Monitor2.Map2Xaml = 6;
            MonitorDev[Show_start_MonitorDev + 5] = all_Monitor2;
        }

        /// <summary>
        /// Moves the visible window back by one device, stopping at 0, and redraws the tiles.
        /// </summary>
        private void MR_Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Show_start_MonitorDev >= 1)
            {
                Show_start_MonitorDev--;
                Show_Monitor_number();
            }
        }

        /// <summary>
        /// Moves the visible window forward by one device. The limit is Count - 1, so the last
        /// device can end up alone on tile 1.
        /// </summary>
        private void ML_Btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (Show_start_MonitorDev < MonitorDev.Count - 1)
            {
                Show_start_MonitorDev++;
                Show_Monitor_number();
            }
        }

        /// <summary>
        /// Opens the picker dialog, and if a file is chosen, shows it in Profile_img and hides the
        /// IMG_SEL button. Any exception from the dialog, the path or the image load is caught and
        /// ignored, and the visible controls are then left as they were.
        /// </summary>
        private void IMG_SEL_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                picker.filePicker filePicker = new picker.filePicker();
                filePicker.FileFilter = "*.png|*.jpg|*.bmp|*.*|";
                filePicker.bgColor = "0";
                if (filePicker.ShowDialog() == true)
                {
                    // GetSelectedItems is called before SelectedFiles is read; an empty
                    // SelectedFiles means nothing was picked, and the dialog result alone does not
                    // decide this.
                    filePicker.GetSelectedItems();
                    if (filePicker.SelectedFiles != "")
                    {
                        // The full path is joined from the chosen folder and file name with a
                        // backslash and kept in img_sel_file.
                        img_sel_file = filePicker.SelectFolder + "\\" + filePicker.SelectedFiles;
                        System.Windows.Media.ImageSource imageSource = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(img_sel_file));
                        if (imageSource != null)
                        {
                            Profile_img.Source = imageSource;
                        }
                        else
                        {
                            Profile_img.Source = default_imageSource2;
                        }
                        IMG_SEL.Visibility = System.Windows.Visibility.Hidden;
                        Profile_img.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// With Modify_Index nonzero, a click opens the image picker only while the edited list
        /// entry still has the default icon. With Modify_Index equal to 0, it asks for confirmation
        /// and removes the profile image.
        /// </summary>
        private void Profile_img_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Modify_Index != 0)
            {
                // The list position is Modify_Index minus 6, so Modify_Index 7 selects XHDList
                // item 1; a value from 1 to 5 would give a negative index and throw.
                KBBtnStyle_Sel kbbtnStyle_Sel = (KBBtnStyle_Sel)XHDList.Items[Modify_Index - 6];
                // Only the built-in placeholder icon opens the picker here; an entry with any
                // other icon falls through, and the click does nothing.
                if (kbbtnStyle_Sel.icon == "pack://application:,,,/Images/DefaultImg.png")
                {
                    IMG_SEL_Click(null, null);
                    return;
                }
            }
            else
            {
                string ins_str2 = Lang_Obj.Get_Lang_Resource("Delete");
                string ok_str = Lang_Obj.Get_Lang_Resource("OK");
                string cancel_str = Lang_Obj.Get_Lang_Resource("Cancel");
                // The prompt uses the localized "Delete", "OK" and "Cancel" texts; nothing changes
                // unless the user confirms.
                if (CusMsgBox(ins_str2, IconType.WARNING, BtnType.BTN_OK_CANCEL, ok_str, cancel_str, "-1"))
                {
                    // Confirming puts the placeholder back, shows the IMG_SEL button again,
                    // empties img_sel_file, and then saves the "icon" setting through
                    // RealTimeSave.
                    IMG_SEL.Visibility = System.Windows.Visibility.Visible;
                    Profile_img.Source = default_imageSource2;
                    Profile_img.Visibility = System.Windows.Visibility.Hidden;
                    img_sel_file = "";
                    RealTimeSave("icon");
                }
            }
        }

        /// <summary>
        /// Puts all seven picture-mode tiles in the unpressed look: default background, grey text
        /// (RGB 96,96,96) and hidden reset buttons. Toteam has no reset button, so only six are
        /// hidden.
        /// </summary>
        private void PictureMode_Default()
        {
            FPS_img.Source = Picture_default_bk_img;
            RTS_img.Source = Picture_default_bk_img;
            Movie_img.Source = Picture_default_bk_img;
            Reader_img.Source = Picture_default_bk_img;
            Standard_img.Source = Picture_default_bk_img;
            Srgb_img.Source = Picture_default_bk_img;
            Toteam_img.Source = Picture_default_bk_img;

            // One brush object is created and shared by all eight text elements through the
            // chained assignment.
            FPS_txt.Foreground = RTS_txt.Foreground = Movie_txt.Foreground = Reader_txt.Foreground = Standard_txt.Foreground = Srgb_txt.Foreground = Toteam_txt.Foreground = (Toteam_txt2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96)));

            standard_reset.Visibility = fps_reset.Visibility = rts_reset.Visibility = movie_reset.Visibility = reader_reset.Visibility = (srgb_reset.Visibility = System.Windows.Visibility.Hidden);
        }

        /// <summary>
        /// Gives one tile the pressed look, by index: 0 FPS, 1 RTS, 2 Movie, 3 Reader, 4 Standard,
        /// 5 Srgb, 6 Toteam. Any other index changes nothing.
        /// </summary>
        private void PictureMode_Press(int idx)
        {
            switch (idx)
            {
                case 0:
                    // The hover handlers test for this clicked background, so a pressed tile keeps
                    // its look while the mouse passes over it.
                    FPS_img.Source = Picture_click_bk_img;
                    FPS_txt.Foreground = System.Windows.Media.Brushes.White;
                    fps_reset.Visibility = System.Windows.Visibility.Visible;
                    return;
                case 1:
                    RTS_img.Source = Picture_click_bk_img;
                    RTS_txt.Foreground = System.Windows.Media.Brushes.White;
                    rts_reset.Visibility = System.Windows.Visibility.Visible;
                    return;
                case 2:
                    Movie_img.Source = Picture_click_bk_img;
                    Movie_txt.Foreground = System.Windows.Media.Brushes.White;
                    movie_reset.Visibility = System.Windows.Visibility.Visible;
                    return;
                case 3:
                    Reader_img.Source = Picture_click_bk_img;
                    Reader_txt.Foreground = System.Windows.Media.Brushes.White;
                    reader_reset.Visibility = System.Windows.Visibility.Visible;
                    return;
                case 4:
                    Standard_img.Source = Picture_click_bk_img;
                    Standard_txt.Foreground = System.Windows.Media.Brushes.White;
                    standard_reset.Visibility = System.Windows.Visibility.Visible;
                    return;
                case 5:
                    Srgb_img.Source = Picture_click_bk_img;
                    Srgb_txt.Foreground = System.Windows.Media.Brushes.White;
                    srgb_reset.Visibility = System.Windows.Visibility.Visible;
                    return;
                // Toteam shows no reset button; its second text line takes the selection colour
                // instead.
                case 6:
                    Toteam_img.Source = Picture_click_bk_img;
                    Toteam_txt.Foreground = System.Windows.Media.Brushes.White;
                    Toteam_txt2.Foreground = Col_Sel.Foreground;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Does nothing while edit_OK is enabled. Otherwise it updates the index and tile visuals,
        /// clears the page data, shows Loading, sets CurrentPage from GamingProfile[idx] and starts
        /// a BackgroundWorker that reloads the page. Because the worker is started from the UI
        /// thread, AfterPictureModeWork runs back on that thread. Any exception, such as idx being
        /// outside GamingProfile, is swallowed.
        /// </summary>
        private void PictureMode_Select(int idx)
        {
            if (edit_OK.IsEnabled)
            {
                return;
            }
            try
            {
                // Index and tile visuals are updated first, then the list highlights are cleared,
                // and only after that is the page data emptied and the profile swapped.
                PictureIndex(idx);
                PictureMode_Default();
                PictureMode_Press(idx);
                clear_xhd_back_enable();
                // Clearing XML2CurrentPageData before CurrentPage changes means no entries from
                // the previous page remain once the background load begins.
                XML2CurrentPageData.Clear();
                Loading.Visibility = System.Windows.Visibility.Visible;
                CurrentPage = GamingProfile[idx];
                currentpage_load_finish = 0;
                loading_page = 1;
                System.ComponentModel.BackgroundWorker backgroundWorker = new System.ComponentModel.BackgroundWorker();
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.WorkerReportsProgress = true;
                // Pic_or_User is assigned before RunWorkerAsync, so it already holds the new index
                // when DoPictureModeWork starts.
                Pic_or_User = idx;
                backgroundWorker.DoWork += DoPictureModeWork;
                backgroundWorker.RunWorkerCompleted += AfterPictureModeWork;
                backgroundWorker.RunWorkerAsync();
                loading_page = 0;
                currentpage_load_finish = 1;
            }
            catch
            {

                return;
            }
        }

        /// <summary>
        /// Each tick moves the canvas up by 10 and hides tiles as its top passes multiples of
        /// map_h. Thresholds: Standard below -47, FPS below -94, RTS below -135, Movie below -188,
        /// Reader below -235, Srgb below -276, Toteam below -329, and the blank tile below -376.
        /// </summary>
        private void timerM_Tick(object sender, EventArgs e)
        {
            double Current_H;
            Current_H = Canvas.GetTop(canvas);
            // The top is read again after the move, so the thresholds are checked against the new
            // position; the read above is overwritten and has no effect.
            Canvas.SetTop(canvas, Canvas.GetTop(canvas) - 10);
            int map_h = -47;
            Current_H = Canvas.GetTop(canvas);
            if (Current_H < map_h)
            {
                Standard_btn.Visibility = System.Windows.Visibility.Hidden;
                standard_black.Visibility = System.Windows.Visibility.Hidden;
                Standard_img.Visibility = System.Windows.Visibility.Hidden;
            }
            if (Current_H < map_h * 2)
            {

                FPS_btn.Visibility = System.Windows.Visibility.Hidden;
                fps_black.Visibility = System.Windows.Visibility.Hidden;
                FPS_img.Visibility = System.Windows.Visibility.Hidden;
            }
            // For RTS and Srgb, 6 is added to the multiple of map_h, which moves their thresholds
            // 6 units closer to zero: -141 + 6 = -135 and -282 + 6 = -276.
            if (Current_H < map_h * 3 + 6)
            {
                RTS_btn.Visibility = System.Windows.Visibility.Hidden;
                rts_black.Visibility = System.Windows.Visibility.Hidden;
                RTS_img.Visibility = System.Windows.Visibility.Hidden;
            }
            if (Current_H < map_h * 4)
            {
                Movie_btn.Visibility = System.Windows.Visibility.Hidden;
                movie_black.Visibility = System.Windows.Visibility.Hidden;
                Movie_img.Visibility = System.Windows.Visibility.Hidden;
            }
            if (Current_H < map_h * 5)
            {
                Reader_btn.Visibility = System.Windows.Visibility.Hidden;
                reader_black.Visibility = System.Windows.Visibility.Hidden;
                Reader_img.Visibility = System.Windows.Visibility.Hidden;
            }
            if (Current_H < map_h * 6 + 6)
            {
                Srgb_btn.Visibility = System.Windows.Visibility.Hidden;
                srgb_black.Visibility = System.Windows.Visibility.Hidden;
                Srgb_img.Visibility = System.Windows.Visibility.Hidden;
            }
            if (Current_H < map_h * 7)
            {
                Toteam_btn.Visibility = System.Windows.Visibility.Hidden;
                toteam_black.Visibility = System.Windows.Visibility.Hidden;
                Toteam_img.Visibility = System.Windows.Visibility.Hidden;
            }
            // Once the last threshold is passed, the timer stops and this handler is detached, so
            // a later Toteam press attaches it again without it running twice.
            if (Current_H < map_h * 8)
            {
                blank_btn.Visibility = System.Windows.Visibility.Hidden;
                blank_img.Visibility = System.Windows.Visibility.Hidden;
                timer_canvas.Stop();
                timer_canvas.Tick -= new EventHandler(timerM_Tick);
            }
        }
        /// <summary>
        /// Resets every XHDList entry to not pressed, enabled and drawn in black. Each entry is
        /// written back into Items and the list is refreshed so the change is redrawn. Every item
        /// must be a KBBtnStyle_Sel, or the cast throws.
        /// </summary>
        public void clear_xhd_back_enable()
        {
            KBBtnStyle_Sel item;
            for (int n = 0; n < XHDList.Items.Count; n++)
            {
                item = (KBBtnStyle_Sel)XHDList.Items[n];
                item.press = "0";
                item.enable_flag = "true";
                item.KB_poly = System.Windows.Media.Brushes.Black;
                XHDList.Items[n] = item;
            }
            XHDList.Items.Refresh();
        }

        /// <summary>
        /// Starts the upward canvas scroll: timerM_Tick is attached and fires every 20 ms until it
        /// stops itself.
        /// </summary>
        private void Toteam_btn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            timer_canvas.Tick += new EventHandler(timerM_Tick);
            timer_canvas.Interval = new TimeSpan(0, 0, 0, 0, 20);
            timer_canvas.Start();
        }

        /// <summary>
        /// Hover styling for Standard is skipped while the tile is pressed, so the clicked
        /// background is not replaced.
        /// </summary>
        private void Standard_btn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Standard_img.Source == Picture_click_bk_img)
            {
                return;
            }
            Standard_img.Source = Picture_hover_bk_img;
            // White text on hover; the leave handler goes back to the grey (96,96,96) used by
            // PictureMode_Default.
            Standard_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
        }

        private void Standard_btn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Standard_img.Source == Picture_click_bk_img)
            {
                return;
            }
            Standard_img.Source = Picture_default_bk_img;
            Standard_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96));
        }

        /// <summary>
        /// Each picture-mode click stores its tile index in Picture_Index_Multi, then calls
        /// PictureMode_Select with the same value, which is also its GamingProfile index.
        /// </summary>
        private void Standard_btn_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Picture_Index_Multi = 4;
            PictureMode_Select(4);
        }

        /// <summary>
        /// FPS hover uses the same pressed-tile guard as Standard.
        /// </summary>
        private void FPS_txt_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (FPS_img.Source == Picture_click_bk_img)
            {
                return;
            }
            FPS_img.Source = Picture_hover_bk_img;
            FPS_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
        }

        private void FPS_txt_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (FPS_img.Source == Picture_click_bk_img)
            {
                return;
            }
            FPS_img.Source = Picture_default_bk_img;
            FPS_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96));
        }

        /// <summary>
        /// FPS is index 0 in both PictureMode_Press and GamingProfile.
        /// </summary>
        private void FPS_txt_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Picture_Index_Multi = 0;
            PictureMode_Select(0);
        }

        /// <summary>
        /// RTS hover and leave follow the same guard and colours as the other tiles.
        /// </summary>
        private void RTS_btn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (RTS_img.Source == Picture_click_bk_img)
            {
                return;
            }
            RTS_img.Source = Picture_hover_bk_img;
            RTS_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
        }

        private void RTS_btn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (RTS_img.Source == Picture_click_bk_img)
            {
                return;
            }
            RTS_img.Source = Picture_default_bk_img;
            RTS_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96));
        }

        /// <summary>
        /// RTS maps to index 1.
        /// </summary>
        private void RTS_btn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Picture_Index_Multi = 1;
            PictureMode_Select(1);
        }

        private void Movie_btn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Movie_img.Source == Picture_click_bk_img)
            {
                return;
            }
            Movie_img.Source = Picture_hover_bk_img;
            Movie_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
        }

        private void Movie_btn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Movie_img.Source == Picture_click_bk_img)
            {
                return;
            }
            Movie_img.Source = Picture_default_bk_img;
            Movie_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96));
        }

        /// <summary>
        /// Movie maps to index 2.
        /// </summary>
        private void Movie_btn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Picture_Index_Multi = 2;
            PictureMode_Select(2);
        }

        private void Reader_btn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Reader_img.Source == Picture_click_bk_img)
            {
                return;
            }
            Reader_img.Source = Picture_hover_bk_img;
            Reader_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
        }

        private void Reader_btn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Reader_img.Source == Picture_click_bk_img)
            {
                return;
            }
            Reader_img.Source = Picture_default_bk_img;
            Reader_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96));
        }

        /// <summary>
        /// Reader maps to index 3.
        /// </summary>
        private void Reader_btn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Picture_Index_Multi = 3;
            PictureMode_Select(3);
        }

        private void Srgb_btn_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Srgb_img.Source == Picture_click_bk_img)
            {
                return;
            }
            Srgb_img.Source = Picture_hover_bk_img;
            Srgb_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
        }

        private void Srgb_btn_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Srgb_img.Source == Picture_click_bk_img)
            {
                return;
            }
            Srgb_img.Source = Picture_default_bk_img;
            Srgb_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96));
        }

        /// <summary>
        /// Srgb maps to index 5.
        /// </summary>
        private void Srgb_btn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Picture_Index_Multi = 5;
            PictureMode_Select(5);
        }

        /// <summary>
        /// Toteam hover has no pressed-tile check: it always shows the hover background and turns
        /// both text lines white.
        /// </summary>
        private void Toteam_txt_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Toteam_img.Source = Picture_hover_bk_img;
            Toteam_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
            Toteam_txt2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue));
        }

        /// <summary>
        /// Leaving Toteam always restores the default background and grey text, including while
        /// Toteam is pressed, which drops the pressed look from PictureMode_Press.
        /// </summary>
        private void Toteam_txt_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Toteam_img.Source = Picture_default_bk_img;
            Toteam_txt.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96));
            Toteam_txt2.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(byte.MaxValue, 96, 96, 96));
        }

        /// <summary>
        /// Shows a fixed message box and changes no state.
        /// </summary>
        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("test");
        }

        private void PicturePage_Click(object sender, System.Windows.RoutedEventArgs e)
        {


        }

    }

}
