/*
 * Handles several main-window interactions that share window fields. It saves the current gaming
 * page into a one-entry XML profile file. It selects rows in the hotkey list, committing the
 * previously selected row's keys and re-registering them. Other handlers send short OSD byte
 * packets for the picture-in-picture direction buttons, grey out or highlight the color setting
 * groups on hover, exit the process, and switch the active monitor. Monitor switching follows a
 * fixed order: reset every entry in MonitorDev and clear Current_Monitor_Index, pick the new index
 * and mark it Selected, then call ChangeMonitorHandle to swap device handles and start a
 * background load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;

namespace QUALAFEN {
    #region Mainwindow_ui_functions
    public partial class MainWindow : Window {


        /// <summary>
        /// Writes a fresh XML file at pro_nmae holding a body root with a single user_0 child,
        /// filled from CurrentPage by add_a_single_page. Any earlier content of that file is
        /// replaced, so the file only ever holds the page being saved now.
        /// </summary>
        public void SaveSignleProfile(string pro_nmae) {

            try {

                string message, y_msg, cancel_msg;

                // A missing or empty page title shows a warning. Whether saving stops here depends
                // on CusMsgBox returning true; if it returns false, the save goes ahead with the
                // untitled page.
                if (CurrentPage.PageTitle == null || CurrentPage.PageTitle == "") {

                    message = Lang_Obj.Get_Lang_Resource("Please_select_profile");
                    y_msg = Lang_Obj.Get_Lang_Resource("OK");
                    cancel_msg = Lang_Obj.Get_Lang_Resource("Cancel");

                    if (CusMsgBox(message, IconType.WARNING, BtnType.BTN_OK, y_msg, cancel_msg, "-1")) {
                        return;
                    }
                }

                GamingPage tmp = new GamingPage();
                // tmp takes CurrentPage's value, and that value is what add_a_single_page
                // serializes below.
                tmp = CurrentPage;


                // Creating the writer truncates or creates the file and leaves only an empty body
                // element. The document loaded next therefore starts from that bare root, not from
                // any previous profile.
                using (XmlWriter xmlWriter = XmlWriter.Create(pro_nmae)) {

                    xmlWriter.WriteStartElement("body");
                    xmlWriter.WriteEndElement();
                    xmlWriter.Flush();
                }

                doc_page = new XmlDataDocument();
                // Path.Combine returns pro_nmae unchanged when it is already absolute. A relative
                // name resolves against the process's current directory, the same place
                // XmlWriter.Create used.
                doc_page.Load(Path.Combine(Environment.CurrentDirectory, pro_nmae));

                XmlNode Node = doc_page.DocumentElement;
                // Empty prefix and namespace give a plain user_0 element with no namespace
                // attached.
                XmlElement user_element = doc_page.CreateElement(String.Empty, "user_0", String.Empty);


                // The element is filled before it is appended and before the document is saved, so
                // the saved file contains the page's data under user_0.
                add_a_single_page(user_element, tmp);

                Node.AppendChild(user_element);
                doc_page.Save(pro_nmae);

                string message_save = Lang_Obj.Get_Lang_Resource("Saved");
                string y_msg_save = Lang_Obj.Get_Lang_Resource("OK");
                string cancel_msg_save = Lang_Obj.Get_Lang_Resource("Cancel");

                // Confirmation shown after the save, using the same warning icon and OK button as
                // the error path.
                if (CusMsgBox(message_save, IconType.WARNING, BtnType.BTN_OK, y_msg_save, cancel_msg_save, "-1")) {
                    return;
                }

            } catch (Exception ex) {
                // Any failure, such as an unwritable path or malformed XML, is caught and its
                // message shown in the same warning box. A failure after the writer step can leave
                // the file holding only the empty body root.
                CusMsgBox(ex.Message, IconType.WARNING, BtnType.BTN_OK, Lang_Obj.Get_Lang_Resource("OK"), Lang_Obj.Get_Lang_Resource("Cancel"), "-1");
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e) {

        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e) {

        }


        #region profile_アクション

        private void Add_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {

        }

        private void BG_D_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {

        }

        /// <summary>
        /// A right click on the add control hides the popup by collapsing it.
        /// </summary>
        private void Add_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {

            popup.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void Add_Click_2(object sender, RoutedEventArgs e) {

            // Both Visibility and IsOpen are set, because a popup collapsed by the right-click
            // handler would stay invisible even when opened.
            popup.Visibility = System.Windows.Visibility.Visible;
            popup.IsOpen = true;
        }

        private void BG_P_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {

        }

        #endregion


        #region hotkey_按钮


        /// <summary>
        /// Selection handler for the cover button over each hotkey row. Clicking a different row
        /// commits the previously selected row, restores its covered look and opens the clicked row
        /// for editing. Clicking the row that is already selected only clears HotKeyList_Select to
        /// -1.
        /// </summary>
        private void cover_Click(object sender, RoutedEventArgs e) {

            // Row switching is ignored while a hotkey is being created (create_hotkey == 1).
            if (create_hotkey == 1) {
                return;
            }

            Button btn = sender as Button;

            // The button Tag holds the row index. A non-numeric or negative Tag makes
            // Convert.ToUInt16 throw, and nothing here catches that.
            int row_select = System.Convert.ToUInt16(btn.Tag);

            // The old selection is kept here because HotKeyList_Select is overwritten further
            // down, after the old row has been restored.
            int orig_row = HotKeyList_Select;

            if (row_select != HotKeyList_Select) {    // 不是同一行

                if (HotKeyList_Select != -1) {


                    // Field-by-field snapshot of the previously selected row into org_item, taken
                    // before that row is changed below.
                    HotKey_item HKI = new HotKey_item();
                    HKI = (HotKey_item)HotKeyList.Items.GetItemAt(HotKeyList_Select);

                    org_item.function_Title = HKI.function_Title;
                    org_item.function_Title2 = HKI.function_Title2;
                    org_item.left_Hot_key_tag = HKI.left_Hot_key_tag;
                    org_item.function_Title_color = HKI.function_Title_color;

                    org_item.alt = HKI.alt;
                    org_item.shift = HKI.shift;
                    org_item.control = HKI.control;
                    org_item.alt_color_fore = HKI.alt_color_fore;
                    org_item.alt_color = HKI.alt_color;
                    org_item.shift_color_fore = HKI.shift_color_fore;
                    org_item.shift_color = HKI.shift_color;
                    org_item.control_color_fore = HKI.control_color_fore;
                    org_item.control_color = HKI.control_color;
                    org_item.Hot_key = HKI.Hot_key;
                    org_item.Hot_key_color_fore = HKI.Hot_key_color_fore;
                    org_item.Hot_key_color = HKI.Hot_key_color;
                    org_item.border_color = HKI.border_color;
                    org_item.Register_id = HKI.Register_id;
                    org_item.wpf_key = HKI.wpf_key;
                    org_item.Hot_key_tag = HKI.Hot_key_tag;
                    org_item.hot_key_del_enable = HKI.hot_key_del_enable;
                    org_item.hot_key_add_enable = HKI.hot_key_add_enable;
                    org_item.fun_title_enable = HKI.fun_title_enable;
                    org_item.alt_enable = HKI.alt_enable;
                    org_item.ctrl_enable = HKI.ctrl_enable;
                    org_item.shift_enable = HKI.shift_enable;
                    org_item.hot_enable = HKI.hot_enable;
                    org_item.vk_key = (HKI.vk_key);
                }


                // Returns the previously selected row to its idle look: no border, delete and add
                // disabled, cover shown again, edit-cross icon.
                if (orig_row != -1) {


                    HotKey_item HKI = new HotKey_item();
                    HKI = (HotKey_item)HotKeyList.Items.GetItemAt(orig_row);
                    HKI.border_color = null;
                    HKI.hot_key_del_enable = false;
                    HKI.hot_key_add_enable = false;
                    HKI.alt_enable = true;
                    HKI.ctrl_enable = true;
                    HKI.shift_enable = true;
                    HKI.hot_enable = true;
                    HKI.Hot_key_cover = System.Windows.Visibility.Visible;
                    HKI.modify_ok = new BitmapImage(new Uri(@"pack://application:,,,/Images/Cross_Edit.png"));

                    // The row's keys are persisted and re-registered only when at least one
                    // modifier string is not "0" and a main key is set. A row with no modifier or
                    // no key just returns to idle.
                    if ((HKI.alt != "0") || (HKI.shift != "0") || (HKI.control != "0")) {
                        //加
                        if (HKI.Hot_key != "") {

                            // Each part of the combination is saved separately under the row's
                            // Hot_key_tag, with vk_key stored as its decimal string.
                            RealtimeSaveHotKey(HKI.Hot_key_tag, "alt", HKI.alt);
                            RealtimeSaveHotKey(HKI.Hot_key_tag, "shift", HKI.shift);
                            RealtimeSaveHotKey(HKI.Hot_key_tag, "ctrl", HKI.control);
                            RealtimeSaveHotKey(HKI.Hot_key_tag, "key", HKI.Hot_key);
                            RealtimeSaveHotKey(HKI.Hot_key_tag, "vk_key", HKI.vk_key.ToString());

                            uint vk_temp = (HKI.vk_key);

                            // The modifier mask comes from which modifier brushes are the exact
                            // selection brush, not from the alt, shift and control strings. The
                            // bits follow the Win32 RegisterHotKey flags: MOD_ALT 0x0001,
                            // MOD_CONTROL 0x0002, MOD_SHIFT 0x0004. Example: with alt and ctrl
                            // highlighted, 0x0001 | 0x0002 gives 0x0003.
                            uint mod_tmp = 0;
                            if (HKI.alt_color == Col_Sel.Foreground) {
                                mod_tmp = mod_tmp | 0x0001;
                            }

                            if (HKI.shift_color == Col_Sel.Foreground) {
                                mod_tmp = mod_tmp | 0x0004;
                            }

                            if (HKI.control_color == Col_Sel.Foreground) {
                                mod_tmp = mod_tmp | 0x0002;
                            }

                            // Registration uses left_Hot_key_tag as the identifier, the mask built
                            // above, the row's virtual-key code and a final argument of 0.
                            Register_HotKey_add(HKI.left_Hot_key_tag, mod_tmp, vk_temp, 0);
                        }
                    }

                    // Writing the item back and refreshing makes the ListView redraw the changed
                    // row.
                    HotKeyList.Items[orig_row] = HKI;
                    HotKeyList.Items.Refresh();
                }

                // The clicked row becomes the current selection from here on.
                HotKeyList_Select = row_select;


                HotKey_item HKI_row_select = new HotKey_item();
                HKI_row_select = (HotKey_item)HotKeyList.Items.GetItemAt(HotKeyList_Select);
                // An opaque white border marks the row that is being edited.
                HKI_row_select.border_color = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                HKI_row_select.hot_key_del_enable = true;
                HKI_row_select.hot_key_add_enable = false;
                HKI_row_select.alt_enable = true;   // 開啟 enable
                HKI_row_select.ctrl_enable = true;   // 開啟 enable
                HKI_row_select.shift_enable = true;   // 開啟 enable
                HKI_row_select.hot_enable = true;   // 開啟 enable

                // 解除 cover
                HKI_row_select.Hot_key_cover = System.Windows.Visibility.Hidden;

                if (HKI_row_select.hot_key_add_enable == false) {
                    HKI_row_select.hot_key_add_enable = true;
                }


                if (HKI_row_select.hot_key_add_enable == true) {
                    HKI_row_select.modify_ok = new BitmapImage(new Uri(@"pack://application:,,,/Images/confirm.png"));
                    HotKeyList.Items[HotKeyList_Select] = HKI_row_select;
                    HotKeyList.Items.Refresh();
                }

                // original
                before_modify_item.function_Title = HKI_row_select.function_Title;
                // Together with the line above, this snapshots the selected row into
                // before_modify_item. The snapshot is taken after the row entered editing mode, so
                // it records the white border and the enabled flags rather than the idle state.
                before_modify_item.function_Title2 = HKI_row_select.function_Title2;
                before_modify_item.left_Hot_key_tag = HKI_row_select.left_Hot_key_tag;
                before_modify_item.function_Title_color = HKI_row_select.function_Title_color;

                before_modify_item.alt = HKI_row_select.alt;
                before_modify_item.shift = HKI_row_select.shift;
                before_modify_item.control = HKI_row_select.control;
                before_modify_item.alt_color_fore = HKI_row_select.alt_color_fore;
                before_modify_item.alt_color = HKI_row_select.alt_color;
                before_modify_item.shift_color_fore = HKI_row_select.shift_color_fore;
                before_modify_item.shift_color = HKI_row_select.shift_color;
                before_modify_item.control_color_fore = HKI_row_select.control_color_fore;
                before_modify_item.control_color = HKI_row_select.control_color;
                before_modify_item.Hot_key = HKI_row_select.Hot_key;
                before_modify_item.Hot_key_color_fore = HKI_row_select.Hot_key_color_fore;
                before_modify_item.Hot_key_color = HKI_row_select.Hot_key_color;
                before_modify_item.border_color = HKI_row_select.border_color;
                before_modify_item.Register_id = HKI_row_select.Register_id;
                before_modify_item.wpf_key = HKI_row_select.wpf_key;
                before_modify_item.Hot_key_tag = HKI_row_select.Hot_key_tag;
                before_modify_item.hot_key_del_enable = HKI_row_select.hot_key_del_enable;
                before_modify_item.hot_key_add_enable = HKI_row_select.hot_key_add_enable;
                before_modify_item.fun_title_enable = HKI_row_select.fun_title_enable;
                before_modify_item.alt_enable = HKI_row_select.alt_enable;
                before_modify_item.ctrl_enable = HKI_row_select.ctrl_enable;
                before_modify_item.shift_enable = HKI_row_select.shift_enable;
                before_modify_item.hot_enable = HKI_row_select.hot_enable;
                before_modify_item.vk_key = HKI_row_select.vk_key;

                HotKeyList.Items[HotKeyList_Select] = HKI_row_select;
                HotKeyList.Items.Refresh();


                // Hot_key_cover was set to Hidden above, so the clicked cover button hides itself
                // for the selected row.
                btn.Visibility = HKI_row_select.Hot_key_cover;


                HotKeyList.Items[HotKeyList_Select] = HKI_row_select;
                HotKeyList.Items.Refresh();

                // Selecting a hotkey row here clears any selection on the left-hand board.
                ClearLeftBoardSelect();
            } else {
                HotKeyList_Select = -1;     // 不選任何框
            }
        }


        #endregion

        #region HotKey_add_滑鼠

        private void HotKey_Add_MouseEnter(object sender, MouseEventArgs e) {

            // The hand cursor appears only while a left-list item is selected, signalling that
            // adding is possible.
            if (left_HotKeyList_Select != -1) { this.Cursor = System.Windows.Input.Cursors.Hand; } else { this.Cursor = System.Windows.Input.Cursors.Arrow; }
        }

        private void HotKey_Add_MouseLeave(object sender, MouseEventArgs e) {

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        #endregion

        /// <summary>
        /// Disables the function titles of the left list. keep_index -1 disables every item. Any
        /// other value skips only that index, so an index outside the list disables every item as
        /// well.
        /// </summary>
        private void Disable_Left_ListView(int keep_index) {

            if (keep_index == -1) {

                for (int i = 0; i < left_HotKeyListView.Items.Count; i++) {

                    Left_HotKey_item left_item = new Left_HotKey_item();
                    left_item = (Left_HotKey_item)left_HotKeyListView.Items.GetItemAt(i);
                    left_item.left_fun_title_enable = false;

                    left_HotKeyListView.Items[i] = left_item;
                }
                // A single Refresh after the loop redraws all the items that were changed.
                left_HotKeyListView.Items.Refresh();

            } else {

                for (int i = 0; i < left_HotKeyListView.Items.Count; i++) {

                    if (i != keep_index) {

                        Left_HotKey_item left_item = new Left_HotKey_item();
                        left_item = (Left_HotKey_item)left_HotKeyListView.Items.GetItemAt(i);
                        left_item.left_fun_title_enable = false;

                        left_HotKeyListView.Items[i] = left_item;
                    }
                }
                left_HotKeyListView.Items.Refresh();
            }
        }  // Disable left List item

        #region PIP_按钮_事件

        /// <summary>
        /// Each picture-in-picture direction button sends a three-byte OSD packet: CCCMD_NoKey, a
        /// per-button command byte, and 0x01. The packet length passed to SetOSD matches the buffer
        /// size.
        /// </summary>
        private void C_Btn_Click(object sender, RoutedEventArgs e) {

            byte OSD_len = 3;

            byte[] data = new byte[OSD_len];

            data[0] = CCCMD_NoKey;
            // Command byte 0x5F for this button. The up, down, right and left handlers use 0x60,
            // 0x61, 0x62 and 0x63.
            data[1] = 0x5F;
            data[2] = 0x01;
            SetOSD(OSD_len, data);
        }

        private void U_Btn_Click(object sender, RoutedEventArgs e) {

            byte OSD_len = 3;

            byte[] data = new byte[OSD_len];

            data[0] = CCCMD_NoKey;
            data[1] = 0x60;
            data[2] = 0x01;

            SetOSD(OSD_len, data);
        }

        private void D_Btn_Click(object sender, RoutedEventArgs e) {

            byte OSD_len = 3;

            byte[] data = new byte[OSD_len];

            data[0] = CCCMD_NoKey;
            data[1] = 0x61;
            data[2] = 0x01;

            SetOSD(OSD_len, data);
        }

        private void L_Btn_Click(object sender, RoutedEventArgs e) {

            byte OSD_len = 3;

            byte[] data = new byte[OSD_len];

            data[0] = CCCMD_NoKey;
            data[1] = 0x63;
            data[2] = 0x01;

            SetOSD(OSD_len, data);
        }

        private void R_Btn_Click(object sender, RoutedEventArgs e) {

            byte OSD_len = 3;

            byte[] data = new byte[OSD_len];

            data[0] = CCCMD_NoKey;
            data[1] = 0x62;
            data[2] = 0x01;

            SetOSD(OSD_len, data);
        }

        #endregion

        #region Color_ 事件

        #region Brightness_

        /// <summary>
        /// Hover highlight is skipped while the DyAC on button shows the selection brush. The
        /// comparison is by brush reference, so the brightness group keeps whatever look was set
        /// elsewhere.
        /// </summary>
        private void brightness_grp_MouseEnter(object sender, MouseEventArgs e) {


            if (DyAC_OnOff_on.Background == Col_Sel.Foreground) {
                return;
            }

            // The chained assignment gives the label foreground and the slider background the same
            // selection brush.
            brightness_label.Foreground = Brightness_Slider.Background = Col_Sel.Foreground;
            brightness_grp.Opacity = 1;
        }

        private void brightness_grp_MouseLeave(object sender, MouseEventArgs e) {



            if (DyAC_OnOff_on.Background == Col_Sel.Foreground) {
                return;
            }

            // Leaving resets both to a new mid-grey brush (RGB 125,125,125) and dims the group to
            // 40% opacity. The leave handler checks the DyAC guard too, so it never greys out the
            // group while that mode is on.
            brightness_label.Foreground = Brightness_Slider.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            brightness_grp.Opacity = 0.4;
        }

        #endregion
        #region Contrast_

        /// <summary>
        /// Contrast, sharpness, black equalizer, vibrance, low blue light and super resolution
        /// share one pattern with no DyAC guard. Enter applies the selection brush and full
        /// opacity; leave applies grey and 0.4.
        /// </summary>
        private void contrast_grp_MouseEnter(object sender, MouseEventArgs e) {

            contrast_label.Foreground = Contrast_Slider.Background = Col_Sel.Foreground;
            contrast_grp.Opacity = 1;
        }

        private void contrast_grp_MouseLeave(object sender, MouseEventArgs e) {

            contrast_label.Foreground = Contrast_Slider.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            contrast_grp.Opacity = 0.4;
        }

        #endregion

        #region Sharpness_

        private void sharpness_grp_MouseEnter(object sender, MouseEventArgs e) {

            sharpness_label.Foreground = Sharpness_Slider.Background = Col_Sel.Foreground;
            sharpness_grp.Opacity = 1;
        }

        private void sharpness_grp_MouseLeave(object sender, MouseEventArgs e) {

            sharpness_label.Foreground = Sharpness_Slider.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            sharpness_grp.Opacity = 0.4;
        }

        #endregion

        #region BlackeQ_

        private void blackeq_grp_MouseEnter(object sender, MouseEventArgs e) {

            blackeq_label.Foreground = BlackeQ_Slider.Background = Col_Sel.Foreground;
            blackeq_grp.Opacity = 1;
        }

        private void blackeq_grp_MouseLeave(object sender, MouseEventArgs e) {

            blackeq_label.Foreground = BlackeQ_Slider.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            blackeq_grp.Opacity = 0.4;

        }

        #endregion

        #region Vibrance_

        private void vibrance_grp_MouseEnter(object sender, MouseEventArgs e) {

            colorv_label.Foreground = Color_Slider.Background = Col_Sel.Foreground;
            vibrance_grp.Opacity = 1;
        }

        private void vibrance_grp_MouseLeave(object sender, MouseEventArgs e) {

            colorv_label.Foreground = Color_Slider.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            vibrance_grp.Opacity = 0.4;

        }

        #endregion

        #region Lowb_

        private void lowb_grp_MouseEnter(object sender, MouseEventArgs e) {

            lowb_label.Foreground = LowBlueLight_Slider.Background = Col_Sel.Foreground;
            lowb_grp.Opacity = 1;
        }

        private void lowb_grp_MouseLeave(object sender, MouseEventArgs e) {

            lowb_label.Foreground = LowBlueLight_Slider.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            lowb_grp.Opacity = 0.4;

        }

        #endregion

        #region Super_

        private void super_grp_MouseEnter(object sender, MouseEventArgs e) {

            super_label.Foreground = SuperResolution_Slider.Background = Col_Sel.Foreground;
            super_grp.Opacity = 1;
        }

        private void super_grp_MouseLeave(object sender, MouseEventArgs e) {

            super_label.Foreground = SuperResolution_Slider.Background = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            super_grp.Opacity = 0.4;

        }

        #endregion

        #region Gamma_

        private void gamma_grp_MouseEnter(object sender, MouseEventArgs e) {

            // On enter only gamma_label changes color, since both sides of the assignment are the
            // same label. The leave handler also recolors the Gamma control.
            gamma_label.Foreground = gamma_label.Foreground = Col_Sel.Foreground;
            gamma_grp.Opacity = 1;
        }

        private void gamma_grp_MouseLeave(object sender, MouseEventArgs e) {

            gamma_label.Foreground = Gamma.Foreground = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            gamma_grp.Opacity = 0.4;
        }

        #endregion

        #region Color_Temperature_

        /// <summary>
        /// Color temperature, overdrive, PIP source, PIP size and PIP location recolor only their
        /// label on enter. On leave, both the label and the matching control are set to grey.
        /// </summary>
        private void colortmp_grp_MouseEnter(object sender, MouseEventArgs e) {

            colortemp_label.Foreground = Col_Sel.Foreground;
            colortmp_grp.Opacity = 1;
        }

        private void colortmp_grp_MouseLeave(object sender, MouseEventArgs e) {

            colortemp_label.Foreground = Color_temp.Foreground = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            colortmp_grp.Opacity = 0.4;
        }

        #endregion

        #region Overdrive_

        private void overdrive_grp_MouseEnter(object sender, MouseEventArgs e) {

            overdrive_label.Foreground = Col_Sel.Foreground;
            overdrive_grp.Opacity = 1;
        }

        private void overdrive_grp_MouseLeave(object sender, MouseEventArgs e) {

            overdrive_label.Foreground = Overdriver.Foreground = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            overdrive_grp.Opacity = 0.4;
        }

        #endregion

        #region PIP_Source_

        private void pipsource_grp_MouseEnter(object sender, MouseEventArgs e) {

            pipsource_label.Foreground = Col_Sel.Foreground;
            pipsource_grp.Opacity = 1;
        }

        private void pipsource_grp_MouseLeave(object sender, MouseEventArgs e) {

            pipsource_label.Foreground = PBPSource.Foreground = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            pipsource_grp.Opacity = 0.4;
        }

        #endregion

        #region PIP_Size_

        private void pipsize_grp_MouseEnter(object sender, MouseEventArgs e) {

            pipsize_label.Foreground = Col_Sel.Foreground;
            pipsize_grp.Opacity = 1;
        }

        private void pipsize_grp_MouseLeave(object sender, MouseEventArgs e) {

            pipsize_label.Foreground = PIP_Size.Foreground = 
                new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            pipsize_grp.Opacity = 0.4;
        }

        #endregion

        #region PIP_Location_

        private void piplocation_grp_MouseEnter(object sender, MouseEventArgs e) {

            piplocation_label.Foreground = Col_Sel.Foreground;
            piplocation_grp.Opacity = 1;
        }

        private void piplocation_grp_MouseLeave(object sender, MouseEventArgs e) {

            piplocation_label.Foreground = PIP_Location.Foreground = 
                new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            piplocation_grp.Opacity = 0.4;
        }

        #endregion

        #region Location_

        private void location_grp_MouseEnter(object sender, MouseEventArgs e) {

            location_label.Foreground = Col_Sel.Foreground;
            location_grp.Opacity = 1;
        }

        private void location_grp_MouseLeave(object sender, MouseEventArgs e) {

            // Location's leave handler greys only the label, because it has no paired control.
            location_label.Foreground = new System.Windows.Media.SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
            location_grp.Opacity = 0.4;
        }


        #endregion


        #endregion

        #region close_按钮_事件
        /// <summary>
        /// Exits on right-button release over the close control. Gen_Close runs first only when
        /// VIA_RealTek is 2, the value ChangeMonitorHandle sets for a Genesys handle.
        /// </summary>
        private void Close_MouseRightButtonUp(object sender, MouseButtonEventArgs e) {

            if (VIA_RealTek == 2) {
                Gen_Close();
            }


            // Environment.Exit ends the process at once with code 0, skipping normal window
            // closing.
            Environment.Exit(0);
        }

        #endregion


        #region Monitor__按鈕


        /// <summary>
        /// Clears the monitor selection: every MonitorDev entry gets Selected 0, the index becomes
        /// -1, and all six monitor labels and images return to white text and the default picture.
        /// Click handlers must call this before setting a new index, because it overwrites
        /// Current_Monitor_Index.
        /// </summary>
        public void Resset_Current_Monitor_Index() {

            // 把所有 monitor title 變成 白色 對應的 index 都清空
            for (int i = 0; i < MonitorDev.Count; i++) {

                // Each entry is read, changed and stored back. This keeps the change in MonitorDev
                // whether All_Monitor is a value type or a reference type.
                All_Monitor md = new All_Monitor();
                md = MonitorDev[i];
                md.Selected = 0;
                MonitorDev[i] = md;
            }

            // 關 index
            Current_Monitor_Index = -1;

            // 把當前畫面上的 Monitor title 與圖案 清空成未按下時的狀態
            Monitor_1.Foreground = Brushes.White;
            // All six slots share the same Monitor2_default_img image.
            Monitor_Show1.Source = Monitor2_default_img;

            Monitor_2.Foreground = Brushes.White;
            Monitor_Show2.Source = Monitor2_default_img;

            Monitor_3.Foreground = Brushes.White;
            Monitor_Show3.Source = Monitor2_default_img;

            Monitor_4.Foreground = Brushes.White;
            Monitor_Show4.Source = Monitor2_default_img;

            Monitor_5.Foreground = Brushes.White;
            Monitor_Show5.Source = Monitor2_default_img;

            Monitor_6.Foreground = Brushes.White;
            Monitor_Show6.Source = Monitor2_default_img;
        }

        /// <summary>
        /// Current_Monitor_Index must be a valid index into MonitorDev; with -1 the lookup fails.
        /// Handles change only when the entry is marked Selected, but the loading overlay and the
        /// background load run in every case.
        /// </summary>
        public void ChangeMonitorHandle() {

            All_Monitor md = new All_Monitor();
            md = MonitorDev[Current_Monitor_Index];
            if (md.Selected == 1) {

                // via_or_realtek chooses which stored handle becomes active and sets VIA_RealTek
                // to 0, 1 or 2. Any other value leaves the current handles and VIA_RealTek
                // unchanged.
                if (md.via_or_realtek == 0) {
                    dev = md.via_dev_handle;
                    VIA_RealTek = 0;
                } else if (md.via_or_realtek == 1) {
                    dev_realtek = md.realtek_handle;
                    // Only the second chip family opens its device here, through Open_mutiHID,
                    // before being marked active.
                    Open_mutiHID(md.realtek_handle);
                    VIA_RealTek = 1;

                } else if (md.via_or_realtek == 2) {
                    dev_genesys = md.genesys_handle;
                    VIA_RealTek = 2;
                }
                // The model label and Monitor_Model both take the selected entry's Soc_model.
                Model_Name.Content = MonitorDev[Current_Monitor_Index].Soc_model;
                Monitor_Model = MonitorDev[Current_Monitor_Index].Soc_model;
            }


            // The loading overlay is shown before the worker starts, so it is already visible
            // while DoLoadVWork runs.
            Loading.Visibility = Visibility.Visible;


            // A new BackgroundWorker is built on every switch. DoLoadVWork runs on a thread-pool
            // thread; when started from the UI thread, DuringLoadWork and AfterLoadVWork are
            // raised back on the UI thread.
            BackgroundWorker Loading_Task = new BackgroundWorker();
            Loading_Task.WorkerSupportsCancellation = true;
            Loading_Task.WorkerReportsProgress = true;
            Loading_Task.DoWork += new DoWorkEventHandler(DoLoadVWork);
            Loading_Task.ProgressChanged += new ProgressChangedEventHandler(DuringLoadWork);
            Loading_Task.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AfterLoadVWork);
            Loading_Task.RunWorkerAsync();
        }
        #region Monitor_01
        private void Mon1_MouseEnter(object sender, MouseEventArgs e) {

            // An empty label marks an unused monitor slot, and all its mouse handlers return here.
            if (Monitor_1.Content.ToString() == "") {
                return;
            }

            // White text means the slot is not selected. Brushes.White is a shared frozen
            // instance, so this reference comparison matches labels reset by
            // Resset_Current_Monitor_Index. A selected slot keeps its clicked image while hovered.
            if (Monitor_1.Foreground == Brushes.White) {
                Monitor_Show1.Source = Monitor2_hover_img;   // monitor_show1 的圖案
            }


            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void Mon1_MouseLeave(object sender, MouseEventArgs e) {

            if (Monitor_1.Content.ToString() == "") {
                return;
            }

            if (Monitor_1.Foreground == Brushes.White) {
                Monitor_Show1.Source = Monitor2_default_img;   // monitor_show1 的圖案
            }


            // The arrow cursor comes back only for populated slots, since empty slots return
            // before this line.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Clicking a slot that is already selected does nothing. Clicking an unselected slot runs
        /// the reset, sets the new index, highlights the slot and switches handles, in that order.
        /// </summary>
        private void Mon1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {

            if (Monitor_1.Content.ToString() == "") {
                return;
            }

            if (Monitor_1.Foreground == Brushes.White) {
                // 在按下之前 要把其它 包含選到的 這個全部都具歸 退回沒有按下的狀態

                Resset_Current_Monitor_Index();

                // 把當前 的 Monitor_index  換掉
                Current_Monitor_Index = System.Convert.ToInt16(Monitor_1.Tag) - 1;

                // button 本身 反白
                Monitor_1.Foreground = Col_Sel.Foreground;


                // 更改圖片
                Monitor_Show1.Source = Monitor2_click_img;   // monitor_show1 的圖案
                // 把 monitor 狀態改成選到
                All_Monitor md = new All_Monitor();
                // Tag is one-based, so a slot tagged 1 maps to MonitorDev[0]. The entry is marked
                // Selected so that ChangeMonitorHandle will swap handles.
                md = MonitorDev[Current_Monitor_Index];
                md.Selected = 1;
                MonitorDev[Current_Monitor_Index] = md;

                // 根據 current_monitor_index 改成對應hanle
                ChangeMonitorHandle();
            }
        }

        #endregion

        #region Monitor_02
        private void Mon2_MouseEnter(object sender, MouseEventArgs e) {

            if (Monitor_2.Content.ToString() == "") {
                return;
            }

            if (Monitor_2.Foreground == Brushes.White) {
                Monitor_Show2.Source = Monitor2_hover_img;   // monitor_show2 的圖案
            }


            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void Mon2_MouseLeave(object sender, MouseEventArgs e) {

            if (Monitor_2.Content.ToString() == "") {
                return;
            }

            if (Monitor_2.Foreground == Brushes.White) {

                Monitor_Show2.Source = Monitor2_default_img;   // monitor_show2 的圖案
            }
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Second monitor slot. It follows the same reset, then index, then highlight, then
        /// handle-switch order as the first slot.
        /// </summary>
        private void Mon2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {

            if (Monitor_2.Content.ToString() == "") {
                return;
            }

            if (Monitor_2.Foreground == Brushes.White) {
                // 在按下之前 要把其它 包含選到的 這個全部都具歸 退回沒有按下的狀態

                Resset_Current_Monitor_Index();

                // 把當前 的 Monitor_index  換掉
                Current_Monitor_Index = System.Convert.ToInt16(Monitor_2.Tag) - 1;

                // button 本身 反白
                Monitor_2.Foreground = Col_Sel.Foreground;


                // 更改圖片
                Monitor_Show2.Source = Monitor2_click_img;   // monitor_show2 的圖案
                // 把 monitor 狀態改成選到
                All_Monitor md = new All_Monitor();
                // Tag minus one indexes MonitorDev, and the entry is written back as selected
                // before the handle switch reads it.
                md = MonitorDev[Current_Monitor_Index];
                md.Selected = 1;
                MonitorDev[Current_Monitor_Index] = md;

                // 根據 current_monitor_index 改成對應hanle
                ChangeMonitorHandle();
            }
        }
        #endregion

        #region Monitor_03
        private void Mon3_MouseEnter(object sender, MouseEventArgs e) {

            if (Monitor_3.Content.ToString() == "") {
                return;
            }
            if (Monitor_3.Foreground == Brushes.White) {
                Monitor_Show3.Source = Monitor2_hover_img;   // monitor_show3 的圖案
            }


            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void Mon3_MouseLeave(object sender, MouseEventArgs e) {

            if (Monitor_3.Content.ToString() == "") {
                return;
            }

            if (Monitor_3.Foreground == Brushes.White) {
                Monitor_Show3.Source = Monitor2_default_img;   // monitor_show3 的圖案
            }


            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Third monitor slot, with the same order of steps. Its Tag must map inside MonitorDev, or
        /// the lookup below fails.
        /// </summary>
        private void Mon3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {

            if (Monitor_3.Content.ToString() == "") {
                return;
            }

            if (Monitor_3.Foreground == Brushes.White) {
                // 在按下之前 要把其它 包含選到的 這個全部都具歸 退回沒有按下的狀態

                Resset_Current_Monitor_Index();

                // 把當前 的 Monitor_index  換掉
                Current_Monitor_Index = System.Convert.ToInt16(Monitor_3.Tag) - 1;

                // button 本身 反白
                Monitor_3.Foreground = Col_Sel.Foreground;


                // 更改圖片
                Monitor_Show3.Source = Monitor2_click_img;   // monitor_show3 的圖案
                // 把 monitor 狀態改成選到
                All_Monitor md = new All_Monitor();
                md = MonitorDev[Current_Monitor_Index];
                md.Selected = 1;
                MonitorDev[Current_Monitor_Index] = md;


                // Runs only after Selected is set to 1, so the handle for this slot's chip family
                // is chosen.
                ChangeMonitorHandle();
            }
        }
        #endregion
        #endregion

    }

    #endregion

}
