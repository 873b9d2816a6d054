/*
 * Drives the hotkey editing page of the main window, plus a picture-mode reset, an ANC toggle and
 * an image loader. The modifier handlers (alt, shift, ctrl) toggle one row of HotKeyList between
 * the two Col_Sel brushes and a "0"/"1" string, and mark the row as ready to confirm. hot_key_add
 * then reads those brushes to build the modifier mask, checks for a conflict with other rows,
 * registers the key and writes it to HotKey.xml. hot_key_del unregisters a row, shifts the later
 * rows up and rewrites the whole XML file from what remains. Every row handler acts only when the
 * clicked element's Tag equals HotKeyList_Select, so a row must be selected before its controls
 * respond. LoadHotKeyXML_current rebuilds HotKeyProfile_current from the file and re-registers it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Management;
using System.Windows.Interop;

namespace QUALAFEN
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Resets the picture settings for the mode in Current_Press, writes that mode back through
        /// SetOSD, then reads the reset mode back with GetResetPictureMode.
        /// </summary>
        private void ResetPage_Click(object sender, RoutedEventArgs e)
        {
            // Above 6 there is no matching case. If the warning box returns false, execution goes
            // on: sRGB_select is still cleared and the switch matches nothing, so nothing is sent.
            // A negative Current_Press behaves the same way, without the box.
            if (Current_Press > 6)
            {
                string strFmtMsg = Lang_Obj.Get_Lang_Resource("Cant_reset");
                string strBtnMsg1 = Lang_Obj.Get_Lang_Resource("OK");
                string strBtnMsg2 = Lang_Obj.Get_Lang_Resource("Cancel");
                if (CusMsgBox(strFmtMsg, IconType.WARNING, BtnType.BTN_OK, strBtnMsg1, strBtnMsg2))
                {
                    return;
                }
            }

            // Three-byte OSD command: byte 0 is CCCMD_NoKey, byte 1 the selector 0x2C, and byte 2
            // the picture-mode value chosen by the case below.
            Byte[] osd_DSP_data = new Byte[3];
            osd_DSP_data[0] = CCCMD_NoKey;
            // Cleared before every reset; cases 5 (sRGB) and 6 set it back to 1 after their
            // sequence completes.
            sRGB_select = 0;
            // Every case follows the same order: PictureReset, a 300 ms pause, the mode write,
            // another 300 ms pause, then the read-back. For example, press 2 sends {CCCMD_NoKey,
            // 0x2C, 0x03}. The sleeps block the UI thread for about 600 ms per click.
            switch (Current_Press)
            {
                case 0:
                    PictureReset();
                    Thread.Sleep(300);
                    osd_DSP_data[1] = 0x2C;
                    osd_DSP_data[2] = 0x01;
                    SetOSD(3, osd_DSP_data);
                    Thread.Sleep(300);
                    GetResetPictureMode();
                    break;
                case 1:
                    PictureReset();
                    Thread.Sleep(300);
                    osd_DSP_data[1] = 0x2C;
                    osd_DSP_data[2] = 0x02;
                    SetOSD(3, osd_DSP_data);
                    Thread.Sleep(300);
                    GetResetPictureMode();
                    break;
                case 2:
                    PictureReset();
                    Thread.Sleep(300);
                    osd_DSP_data[1] = 0x2C;
                    osd_DSP_data[2] = 0x03;
                    SetOSD(3, osd_DSP_data);
                    Thread.Sleep(300);
                    GetResetPictureMode();
                    break;
                case 3:
                    PictureReset();
                    Thread.Sleep(300);
                    osd_DSP_data[1] = 0x2C;
                    osd_DSP_data[2] = 0x04;
                    SetOSD(3, osd_DSP_data);
                    Thread.Sleep(300);
                    GetResetPictureMode();
                    break;
                case 4:
                    PictureReset();
                    Thread.Sleep(300);
                    osd_DSP_data[1] = 0x2C;
                    // Press 4 maps to mode value 0x00 and press 5 to 0x05 (sRGB), as in
                    // PictureIndex; presses 0 to 3 map to 0x01 to 0x04 and press 6 to 0x06.
                    osd_DSP_data[2] = 0x00;
                    SetOSD(3, osd_DSP_data);
                    Thread.Sleep(300);
                    GetResetPictureMode();
                    break;
                case 5:
                    PictureReset();
                    Thread.Sleep(300);
                    osd_DSP_data[1] = 0x2C;
                    osd_DSP_data[2] = 0x05;
                    SetOSD(3, osd_DSP_data);
                    Thread.Sleep(300);
                    GetResetPictureMode();
                    sRGB_select = 1;
                    break;
                case 6:
                    PictureReset();
                    Thread.Sleep(300);
                    osd_DSP_data[1] = 0x2C;
                    osd_DSP_data[2] = 0x06;
                    SetOSD(3, osd_DSP_data);
                    Thread.Sleep(300);
                    GetResetPictureMode();
                    sRGB_select = 1;
                    break;

            }

        }

        /// <summary>
        /// Has an empty body, so losing focus on this box changes nothing.
        /// </summary>
        private void KB0_text_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Decodes an image file into a BitmapSource. BitmapCacheOption.OnLoad decodes all pixels
        /// before Create returns, so the frame stays usable after the using block closes the
        /// stream, and the file is not held open afterwards.
        /// </summary>
        BitmapSource LoadImage(string path)
        {
            BitmapImage img = new BitmapImage();
            // FileShare.Read lets other readers open the file while it is being decoded, but it
            // fails if another process holds it open for writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // przenoszenie danych ze strumienia do pamięci podręcznej
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }

        /// <summary>
        /// Appends one hotkey entry to the XML file as a new child of the root. Nothing is written
        /// when HotKeyList is empty. Exceptions from Load or Save, such as a missing file,
        /// propagate to the caller.
        /// </summary>
        public void HotKeyAddItem2XML(string title, string title2, string left_tag, string have_alt, string have_shift, string have_ctrl, string key_val, UInt32 vk_key)
        {
            if (HotKeyList.Items.Count > 0)
            {
                //  new node
                int count1 = HotKeyList.Items.Count - 1;

                // The new element is named "h" plus the last row index. For example, with 3 rows
                // in HotKeyList the element becomes h2, so the count already includes the row
                // being saved.
                XmlDataDocument xmldoc3 = new XmlDataDocument();

                // Windows file names are case-insensitive by default, so "hotkey.xml" here,
                // "HotKey.xml" in the loader and "Hotkey.xml" in the delete path all name the same
                // file.
                xmldoc3.Load(System.IO.Path.Combine(System.Environment.CurrentDirectory, "hotkey.xml"));

                //  return  root node
                XmlNode xmlnode3 = xmldoc3.DocumentElement;

                //建立新結點：new Node
                XmlElement xmlelem3 = xmldoc3.CreateElement("", "h" + count1, "");

                // The title and title2 text is stored, but LoadHotKeyNode_current never reads
                // these elements; it rebuilds both titles from left_tag.
                XmlElement new_title = xmldoc3.CreateElement("", "title", "");
                XmlText text_new_title = xmldoc3.CreateTextNode(title);
                new_title.AppendChild(text_new_title);
                xmlelem3.AppendChild(new_title);

                XmlElement new_title2 = xmldoc3.CreateElement("", "title2", "");
                XmlText text_new_title2 = xmldoc3.CreateTextNode(title2);
                new_title2.AppendChild(text_new_title2);
                xmlelem3.AppendChild(new_title2);

                XmlElement new_left_tag = xmldoc3.CreateElement("", "left_tag", "");
                XmlText text_new_left_tag = xmldoc3.CreateTextNode(left_tag);
                new_left_tag.AppendChild(text_new_left_tag);
                xmlelem3.AppendChild(new_left_tag);


                XmlElement new_alt = xmldoc3.CreateElement("", "alt", "");
                XmlText text_alt = xmldoc3.CreateTextNode(have_alt);
                new_alt.AppendChild(text_alt);
                xmlelem3.AppendChild(new_alt);

                XmlElement new_shift = xmldoc3.CreateElement("", "shift", "");
                XmlText text_shift = xmldoc3.CreateTextNode(have_shift);
                new_shift.AppendChild(text_shift);
                xmlelem3.AppendChild(new_shift);

                XmlElement new_ctrl = xmldoc3.CreateElement("", "ctrl", "");
                XmlText text_ctrl = xmldoc3.CreateTextNode(have_ctrl);
                new_ctrl.AppendChild(text_ctrl);
                xmlelem3.AppendChild(new_ctrl);

                XmlElement new_key = xmldoc3.CreateElement("", "key", "");
                XmlText text_key = xmldoc3.CreateTextNode(key_val);
                new_key.AppendChild(text_key);
                xmlelem3.AppendChild(new_key);

                XmlElement new_vk_key = xmldoc3.CreateElement("", "vk_key", "");
                // Stored as decimal text, which LoadHotKeyNode_current parses back with
                // Convert.ToUInt32.
                XmlText text_vk_key = xmldoc3.CreateTextNode(vk_key.ToString());
                new_vk_key.AppendChild(text_vk_key);
                xmlelem3.AppendChild(new_vk_key);

                //Add the Node to the document tree
                xmlnode3.AppendChild(xmlelem3);

                // The relative name resolves against the current directory, the same place Load
                // read from, so the file is overwritten in place.
                xmldoc3.Save("hotkey.xml");

            }
        }
        /// <summary>
        /// Turns one hN element into a HotKeyNote by matching child element names. Unknown
        /// children, including title and title2, are ignored, and child order does not matter.
        /// </summary>
        private void LoadHotKeyNode_current(XmlNode node)
        {
            HotKeyNote one_HotKeyNote = new HotKeyNote();
            XmlNodeList childList = node.ChildNodes;

            // Serves as a fallback only. If a left_tag child exists, the title is replaced by the
            // value derived from it; without one, the element name such as "h2" stays as the title
            // and title2 stays unset.
            one_HotKeyNote.title = node.Name;

            foreach (XmlNode xn in childList)
            {
                string strTmp = xn.Name;
                switch (strTmp)
                {
                    case "left_tag":
                        one_HotKeyNote.left_tag = xn.InnerText;
                        // Both titles come from the numeric left_tag through fill_hotket_title and
                        // fill_hotket_title2. Non-numeric text makes Convert.ToInt32 throw, which
                        // ends the whole load inside LoadHotKeyXML_current's catch.
                        one_HotKeyNote.title = fill_hotket_title(Convert.ToInt32(one_HotKeyNote.left_tag));
                        one_HotKeyNote.title2 = fill_hotket_title2(Convert.ToInt32(one_HotKeyNote.left_tag));
                        break;
                    case "alt":
                        one_HotKeyNote.alt = xn.InnerText;
                        break;
                    case "ctrl":
                        one_HotKeyNote.ctrl = xn.InnerText;
                        break;
                    case "shift":
                        one_HotKeyNote.shift = xn.InnerText;
                        break;
                    case "key":
                        one_HotKeyNote.key = xn.InnerText;
                        break;
                    case "vk_key":
                        // Throws on empty or non-numeric text, or on a value outside the UInt32
                        // range.
                        one_HotKeyNote.vk_key = Convert.ToUInt32(xn.InnerText);
                        break;

                }

            }
            // Added even if some fields were missing, in which case those fields keep their
            // defaults.
            HotKeyProfile_current.Add(one_HotKeyNote);
        }

        /// <summary>
        /// Logs the root node and its attributes to the console, turns each direct child into a
        /// profile entry, then registers the resulting profile.
        /// </summary>
        private void LoadHotKeyNodes_current(XmlNode node)
        {
            if (node.NodeType == XmlNodeType.Text)
            {
                Console.WriteLine("Type = [" + node.NodeType + "] Value = " + node.Value);
            }
            else
            {
                Console.WriteLine("Type = [" + node.NodeType + "] Name = " + node.Name);
            }

            // Only the root's attributes are logged; the children are not logged.
            if (node.Attributes != null)
            {
                XmlAttributeCollection attrCollection = node.Attributes;
                foreach (XmlAttribute attr in attrCollection)
                {
                    Console.WriteLine("Attribute Name = " + attr.Name + "; Attribute Value = " + attr.Value);
                }
            }

            XmlNodeList childList = node.ChildNodes;
            // Each direct child of the root becomes one HotKeyNote; deeper levels are read only by
            // LoadHotKeyNode_current.
            foreach (XmlNode xn in childList)
            {
                LoadHotKeyNode_current(xn);
            }
            // Called once, after all children are parsed. If parsing throws part-way, this call is
            // skipped.
            RegisterHotKeyProfile();
        }

        /// <summary>
        /// Rebuilds HotKeyProfile_current from HotKey.xml. On any failure with no file there, an
        /// empty &lt;body/&gt; root is written; a file that cannot be parsed is left as it is.
        /// </summary>
        public void LoadHotKeyXML_current()
        {
            try
            {
                // The list is cleared before loading. A file that fails part-way therefore leaves
                // only the entries parsed before the exception, and none of them are registered.
                HotKeyProfile_current.Clear();
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(System.IO.Path.Combine(System.Environment.CurrentDirectory, "HotKey.xml"));
                XmlNode rootNode = xmlDoc.DocumentElement;

                LoadHotKeyNodes_current(rootNode);
            }
            catch
            {
                // The relative name resolves against the current directory, like the combined path
                // above. An existing file is left untouched.
                if (!System.IO.File.Exists(@"HotKey.xml"))
                using (XmlWriter writer = XmlWriter.Create(@"HotKey.xml"))
                {
                    writer.WriteStartElement("body");
                    writer.WriteEndElement();
                    writer.Flush();
                }
            }
        }
        /// <summary>
        /// Confirms the edited hotkey for the selected row. It validates the key, rejects
        /// duplicates, registers the key, saves it to the XML file and resets the page.
        /// </summary>
        private void hot_key_add(object sender, MouseButtonEventArgs e)
        {
            left_hotk_add_down = 1;
            int i = 0, j = 0;
            UInt32 modifiers = 0, vk = 0;
            string have_alt = "0", have_ctrl = "0", have_shift = "0";


            Image img = sender as Image;

            add_down_flag = 1;
            // The click acts only on the confirm image of the selected row. For example, with row
            // 2 selected, the image's Tag must be "2"; clicks on any other row's image do nothing
            // past the flags above.
            string tag_val = this.HotKeyList_Select.ToString();
            HotKey_item item = new HotKey_item();
            item = (HotKey_item)HotKeyList.Items[HotKeyList_Select];
            string function_Title = item.function_Title;
            string function_Title2 = item.function_Title2;

            if (tag_val == img.Tag.ToString())
            {
                // A row with no key shows a Data_Error warning and stops; nothing is registered or
                // saved.
                if (item.Hot_key == "")
                {
                    string fmtdatamsg = Lang_Obj.Get_Lang_Resource("Data_Error");
                    string fmtmsg1 = Lang_Obj.Get_Lang_Resource("OK");
                    string fmtmsg2 = Lang_Obj.Get_Lang_Resource("Cancel");
                    CusMsgBox(fmtdatamsg, IconType.WARNING, BtnType.BTN_OK, fmtmsg1, fmtmsg2);

                    return;
                }

                // Looks for a conflict: another row with the same key and the same three modifier
                // brushes. Brushes are compared by reference, which works because the modifier
                // handlers assign exactly Col_Sel.Foreground or Col_Sel.Background.
                for (i = 0; i < HotKeyList.Items.Count; i++)
                {
                    HotKey_item item2 = new HotKey_item();
                    item2 = (HotKey_item)HotKeyList.Items[i];
                    if ((item2.Hot_key == item.Hot_key) && (item2.alt_color == item.alt_color) && (item2.shift_color == item.shift_color) && (item2.control_color == item.control_color) && (i != HotKeyList_Select))
                    {
                        string fmt_str = Lang_Obj.Get_Lang_Resource("Hotkey_conflict");
                        string fmt_msg1 = Lang_Obj.Get_Lang_Resource("OK");
                        string fmt_msg2 = Lang_Obj.Get_Lang_Resource("Cancel");
                        CusMsgBox(fmt_str, IconType.WARNING, BtnType.BTN_OK, fmt_msg1, fmt_msg2);
                        return;
                    }
                }

                // Takes the first row whose two function titles match the selected row's. This can
                // be the selected row itself or an earlier row with the same titles.
                for (i = 0; i < HotKeyList.Items.Count; i++)
                {
                    HotKey_item item2 = new HotKey_item();
                    item2 = (HotKey_item)HotKeyList.Items[i];
                    if ((item2.function_Title == function_Title) && (item2.function_Title2 == function_Title2))
                    {
                        // Returns silently, with no message, when the row's modifier strings are
                        // all "0" or its key is empty.
                        if (item2.alt == "0" && item2.shift == "0" && item2.control == "0")
                            return;

                        if (item2.Hot_key == "")
                            return;

                        vk = item2.vk_key;
                        modifiers = 0;

                        // The mask is built from the brushes, not the strings, using Alt 0x1, Ctrl
                        // 0x2 and Shift 0x4. For example, Alt and Shift selected gives 0x1 | 0x4 =
                        // 0x5. The have_* flags start at "0" and only turn to "1".
                        if (item2.alt_color == Col_Sel.Foreground)
                        {
                            modifiers = 0x1;
                            have_alt = "1";
                        }

                        if (item2.shift_color == Col_Sel.Foreground)
                        {
                            modifiers = modifiers | 0x4;
                            have_shift = "1";
                        }

                        if (item2.control_color == Col_Sel.Foreground)
                        {
                            modifiers = modifiers | 0x2;
                            have_ctrl = "1";
                        }

                        // Reached when the strings above say some modifier is set but no brush is
                        // selected. If the warning box returns true, the whole window closes.
                        if (have_alt == "0" && have_shift == "0" && have_ctrl == "0")
                        {
                            string fmtdatamsg = Lang_Obj.Get_Lang_Resource("Data_Error");
                            string fmtmsg1 = Lang_Obj.Get_Lang_Resource("OK");
                            string fmtmsg2 = Lang_Obj.Get_Lang_Resource("Cancel");
                            if (CusMsgBox(fmtdatamsg, IconType.WARNING, BtnType.BTN_OK, fmtmsg1, fmtmsg2))
                                base.Close();

                            return;
                        }

                        // Passes 0 as the last argument; hot_key_del passes 1 with a zero mask and
                        // key.
                        Register_HotKey_add(item2.left_Hot_key_tag, modifiers, vk, 0);
                        create_hotkey = 0;
                        // Reloading re-reads the file and re-registers the stored profile, so the
                        // existence check below sees the saved state.
                        LoadHotKeyXML_current();

                        int current_exist = 0;
                        // Profile titles come from fill_hotket_title(left_tag), so a match depends
                        // on left_tag producing the same titles as the row.
                        for (j = 0; j < HotKeyProfile_current.Count; j++)
                        {
                            HotKeyNote item3 = new HotKeyNote();
                            item3 = HotKeyProfile_current[j];
                            if (item3.title == item2.function_Title && item3.title2 == item2.function_Title2)
                            {
                                current_exist = 1;
                                break;
                            }
                        }
                        if (current_exist == 1)
                        {
                            // Updates the existing entry field by field using Hot_key_tag, writing
                            // the row's own "0"/"1" strings rather than the flags derived from the
                            // brushes.
                            RealtimeSaveHotKey(item2.Hot_key_tag, "alt", item2.alt);
                            RealtimeSaveHotKey(item2.Hot_key_tag, "shift", item2.shift);
                            RealtimeSaveHotKey(item2.Hot_key_tag, "ctrl", item2.control);
                            RealtimeSaveHotKey(item2.Hot_key_tag, "key", item2.Hot_key);
                            RealtimeSaveHotKey(item2.Hot_key_tag, "vk_key", item2.vk_key.ToString());
                        }
                        else
                        {
                            // No saved entry exists yet, so a new hN element is appended using the
                            // brush-derived have_* flags.
                            HotKeyAddItem2XML(item2.function_Title, item2.function_Title2, item2.left_Hot_key_tag, have_alt, have_shift, have_ctrl, item2.Hot_key, item2.vk_key);
                        }

                        string fmt_str2 = Lang_Obj.Get_Lang_Resource("Saved");
                        string fmt_msg3 = Lang_Obj.Get_Lang_Resource("OK");
                        string fmt_msg4 = Lang_Obj.Get_Lang_Resource("Cancel");
                        // If the "Saved" box returns false, the break leaves the loop and the
                        // method, skipping the reset of before_modify_item and of both panels.
                        if (!CusMsgBox(fmt_str2, IconType.WARNING, BtnType.BTN_OK, fmt_msg3, fmt_msg4))
                        {
                            break;
                        }

                        // Clears the remembered pre-edit titles, then restores the right board and
                        // re-enables every item in the left list.
                        before_modify_item.function_Title = null;
                        before_modify_item.function_Title2 = null;

                        ClearRightBoardSelect();
                        Enable_Left_ListView();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the XML file from HotKeyList's current rows, so the caller must remove the
        /// deleted row from the list first.
        /// </summary>
        public void hot_key_del_from_xml(string remove_tag)
        {
            // Throws FormatException on a non-numeric tag before anything is written.
            int remove_select = Convert.ToInt32(remove_tag);

            if (HotKeyList.Items.Count > 0)
            {
                // The file is first replaced by an empty body root, so the following Load has a
                // root to append to and drops every old entry.
                using (XmlWriter writer = XmlWriter.Create(@"HotKey.xml"))
                {
                    writer.WriteStartElement("body");
                    writer.WriteEndElement();
                    writer.Flush();
                }

                XmlDocument xmldoc4 = new XmlDocument();
                xmldoc4.Load(System.IO.Path.Combine(System.Environment.CurrentDirectory, "HotKey.xml"));

                //  return  root node
                XmlNode xmlnode = xmldoc4.DocumentElement;


                // Elements are renumbered from the row index. For example, deleting h1 from h0,
                // h1, h2 leaves h0 and h1, where h1 now holds the former third row.
                for (int i = 0; i < HotKeyList.Items.Count; i++)
                {
                    HotKey_item x = new HotKey_item();
                    x = (HotKey_item)HotKeyList.Items[i];

                    //建立新結點
                    XmlElement xmlelem = xmldoc4.CreateElement("", "h" + i, "");

                    XmlElement new_title = xmldoc4.CreateElement("", "title", "");
                    XmlText text_new_title = xmldoc4.CreateTextNode(x.function_Title);
                    new_title.AppendChild(text_new_title);
                    xmlelem.AppendChild(new_title);

                    XmlElement new_title2 = xmldoc4.CreateElement("", "title2", "");
                    XmlText text_new_title2 = xmldoc4.CreateTextNode(x.function_Title2);
                    new_title2.AppendChild(text_new_title2);
                    xmlelem.AppendChild(new_title2);

                    XmlElement new_left_tag = xmldoc4.CreateElement("", "left_tag", "");
                    XmlText text_new_left_tag = xmldoc4.CreateTextNode(x.left_Hot_key_tag);
                    new_left_tag.AppendChild(text_new_left_tag);
                    xmlelem.AppendChild(new_left_tag);


                    XmlElement new_alt = xmldoc4.CreateElement("", "alt", "");
                    XmlText text_new_alt = xmldoc4.CreateTextNode(x.alt);
                    new_alt.AppendChild(text_new_alt);
                    xmlelem.AppendChild(new_alt);

                    XmlElement new_shift = xmldoc4.CreateElement("", "shift", "");
                    XmlText text_new_shift = xmldoc4.CreateTextNode(x.shift);
                    new_shift.AppendChild(text_new_shift);
                    xmlelem.AppendChild(new_shift);

                    XmlElement new_ctrl = xmldoc4.CreateElement("", "ctrl", "");
                    XmlText text_new_control = xmldoc4.CreateTextNode(x.control);
                    new_ctrl.AppendChild(text_new_control);
                    xmlelem.AppendChild(new_ctrl);

                    XmlElement new_key = xmldoc4.CreateElement("", "key", "");
                    XmlText text_new_key = xmldoc4.CreateTextNode(x.Hot_key);
                    new_key.AppendChild(text_new_key);
                    xmlelem.AppendChild(new_key);

                    XmlElement new_vk_key = xmldoc4.CreateElement("", "vk_key", "");
                    XmlText text_new_vk_key = xmldoc4.CreateTextNode(x.vk_key.ToString());
                    new_vk_key.AppendChild(text_new_vk_key);
                    xmlelem.AppendChild(new_vk_key);

                    //Add the Node to the document tree
                    xmlnode.AppendChild(xmlelem);


                }
                // Written back over the same file; Windows treats "Hotkey.xml" and "HotKey.xml" as
                // one name.
                xmldoc4.Save("Hotkey.xml");
            }
            else
            {
                // With no rows left, the file holds only an empty body root.
                using (XmlWriter writer = XmlWriter.Create(@"HotKey.xml"))
                {
                    writer.WriteStartElement("body");
                    writer.WriteEndElement();
                    writer.Flush();
                }

            }
        }

        /// <summary>
        /// Sets left_fun_title_enable on each item currently shown in the left list, writes each
        /// back, then refreshes. Items in Left_HotKey_item_org that are not shown are not touched
        /// here.
        /// </summary>
        void Enable_Left_ListView()
        {
            for (int i = 0; i < left_HotKeyListView.Items.Count; i++)
            {
                Left_HotKey_item x = new Left_HotKey_item();
                x = (Left_HotKey_item)left_HotKeyListView.Items[i];
                x.left_fun_title_enable = true;
                left_HotKeyListView.Items[i] = x;
            }
            left_HotKeyListView.Items.Refresh();
        }

        /// <summary>
        /// Deletes the selected row. It restores the matching left-list entry, unregisters the key,
        /// shifts the later rows up, and rewrites the XML file.
        /// </summary>
        private void hot_key_del(object sender, MouseButtonEventArgs e)
        {

            right_hotk_del_down = 1;

            Image img = sender as Image;

            // The index is captured before HotKeyList_Select is reset to -1 below, so the later
            // steps still use the deleted row's index.
            string tag_val = this.HotKeyList_Select.ToString();
            int tag_return = Convert.ToInt32(tag_val);
            if (tag_val == img.Tag.ToString())
            {
                Enable_Left_ListView();
                create_hotkey = 0;

                int k;
                HotKey_item n = new HotKey_item();
                int select = Convert.ToInt32(img.Tag);
                n = (HotKey_item)this.HotKeyList.Items[select];
                // For each original left item whose titles match the deleted row, the code stores
                // that item's index as the row's left tag and restores the item's grey, enabled
                // look. HotKeyList_Select is reset only when a match is found.
                for (k = 0; k < Left_HotKey_item_org.Count; k++)
                {
                    Left_HotKey_item m = new Left_HotKey_item();
                    m = (Left_HotKey_item)Left_HotKey_item_org[k];
                    if ((m.left_function_Title == n.function_Title) && (m.left_function_Title2 == n.function_Title2))
                    {
                        n.left_Hot_key_tag = k.ToString();
                        m.left_function_Title_color = new SolidColorBrush(Color.FromArgb(0xFF, 0x7D, 0x7D, 0x7D));
                        m.left_border_color = null;
                        m.left_fun_title_enable = true;
                        HotKeyList_Select = -1;
                    }
                }
                // Rebuilds the visible left list from the original list, keeping only enabled
                // items and keeping their original order.
                left_HotKeyListView.Items.Clear();
                for (int j = 0; j < Left_HotKey_item_org.Count; j++)
                {
                    Left_HotKey_item x = new Left_HotKey_item();
                    x = Left_HotKey_item_org[j];
                    if (x.left_fun_title_enable)
                        left_HotKeyListView.Items.Add(x);
                }
                left_HotKeyListView.Items.Refresh();

                UInt32 modifiers = 0x0;
                UInt32 vk = 0x0;


                HotKey_item item_remove = new HotKey_item();
                item_remove = (HotKey_item)HotKeyList.Items[tag_return];
                // Called with a zero mask, a zero key and a last argument of 1, against the row's
                // left tag.
                Register_HotKey_add(item_remove.left_Hot_key_tag, modifiers, vk, 1);

                int count;
                // Moves each later row up one slot and decrements its tag. For example, deleting
                // index 1 from [A,B,C,D] gives [A,C,D,D], with C and D now tagged "1" and "2".
                for (count = 0; count < HotKeyList.Items.Count; count++)
                {
                    if (count > tag_return)
                    {
                        HotKey_item x = new HotKey_item();

                        x = (HotKey_item)HotKeyList.Items[count];
                        int get_hotkey_tag = Convert.ToInt32(x.Hot_key_tag);
                        get_hotkey_tag--;
                        x.Hot_key_tag = get_hotkey_tag.ToString();
                        HotKeyList.Items[count - 1] = x;
                    }
                }
                // Removes the last item by object, so the list ends as [A,C,D]. When the deleted
                // row was already last, no shift happens and this removes the deleted row itself.
                HotKeyList.Items.Remove(HotKeyList.Items[HotKeyList.Items.Count - 1]);
                HotKeyList.Items.Refresh();
                // Runs after the list is updated, because the file is rebuilt from the remaining
                // rows.
                hot_key_del_from_xml(tag_val);

                ClearRightBoardSelect();
            }
        }

        /// <summary>
        /// Toggles Alt for the selected row. The label's Tag must equal HotKeyList_Select. Each
        /// click flips the label and the row between the Col_Sel.Foreground brush with white text
        /// and "1", and the Col_Sel.Background brush with grey text and "0".
        /// </summary>
        private void alt_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            left_alt_down = 1;
            Label lab = sender as Label;
            string tag_val = this.HotKeyList_Select.ToString();
            if (tag_val == lab.Tag.ToString())
            {
                // A reference comparison with Col_Sel.Foreground, which this handler itself
                // assigns, so the state read here matches the state last written.
                if (lab.Background == Col_Sel.Foreground)
                {
                    HotKey_item x = new HotKey_item();
                    x = (HotKey_item)HotKeyList.Items[HotKeyList_Select];
                    x.alt_color = lab.Background = Col_Sel.Background;
                    x.alt_color_fore = lab.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x7D, 0x7D, 0x7D));
                    x.alt = "0";
                    // After this, hot_key_add_enable is true, so the next block always runs and
                    // shows the confirm image on the row.
                    if (!x.hot_key_add_enable)
                    {
                        x.hot_key_add_enable = true;
                    }
                    if (x.hot_key_add_enable)
                    {
                        x.modify_ok = new BitmapImage(new Uri("pack://application:,,,/Images/confirm.png"));
                        HotKeyList.Items[HotKeyList_Select] = x;
                        HotKeyList.Items.Refresh();
                    }

                    // Writing the row back and calling Refresh makes the list re-read the changed
                    // brushes, string and image.
                    HotKeyList.Items[HotKeyList_Select] = x;
                    HotKeyList.Items.Refresh();
                }
                else
                {
                    HotKey_item x = new HotKey_item();
                    x = (HotKey_item)HotKeyList.Items[HotKeyList_Select];
                    x.alt_color = lab.Background = Col_Sel.Foreground;
                    x.alt_color_fore = lab.Foreground = System.Windows.Media.Brushes.White;
                    x.alt = "1";
                    if (!x.hot_key_add_enable)
                    {
                        x.hot_key_add_enable = true;
                    }
                    if (x.hot_key_add_enable)
                    {
                        x.modify_ok = new BitmapImage(new Uri("pack://application:,,,/Images/confirm.png"));
                        HotKeyList.Items[HotKeyList_Select] = x;
                        HotKeyList.Items.Refresh();
                    }
                    HotKeyList.Items[HotKeyList_Select] = x;
                    HotKeyList.Items.Refresh();
                }


            }
        }
        /// <summary>
        /// Same toggle as alt_MouseLeftButtonDown, applied to shift_color, shift_color_fore and the
        /// shift string; hot_key_add maps a selected Shift to bit 0x4.
        /// </summary>
        private void shift_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            left_shift_down = 1;
            Label lab = sender as Label;
            string tag_val = this.HotKeyList_Select.ToString();
            if (tag_val == lab.Tag.ToString())
            {
                if (lab.Background == Col_Sel.Foreground)
                {
                    HotKey_item x = new HotKey_item();
                    x = (HotKey_item)HotKeyList.Items[HotKeyList_Select];
                    x.shift_color = lab.Background = Col_Sel.Background;
                    x.shift_color_fore = lab.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x7D, 0x7D, 0x7D));
                    x.shift = "0";
                    if (!x.hot_key_add_enable)
                    {
                        x.hot_key_add_enable = true;
                    }
                    if (x.hot_key_add_enable)
                    {
                        x.modify_ok = new BitmapImage(new Uri("pack://application:,,,/Images/confirm.png"));
                        HotKeyList.Items[HotKeyList_Select] = x;
                        HotKeyList.Items.Refresh();
                    }

                    HotKeyList.Items[HotKeyList_Select] = x;
                    HotKeyList.Items.Refresh();
                }
                else
                {
                    HotKey_item x = new HotKey_item();
                    x = (HotKey_item)HotKeyList.Items[HotKeyList_Select];
                    x.shift_color = lab.Background = Col_Sel.Foreground;
                    x.shift_color_fore = lab.Foreground = System.Windows.Media.Brushes.White;
                    x.shift = "1";
                    if (!x.hot_key_add_enable)
                    {
                        x.hot_key_add_enable = true;
                    }
                    if (x.hot_key_add_enable)
                    {
                        x.modify_ok = new BitmapImage(new Uri("pack://application:,,,/Images/confirm.png"));
                        HotKeyList.Items[HotKeyList_Select] = x;
                        HotKeyList.Items.Refresh();
                    }
                    HotKeyList.Items[HotKeyList_Select] = x;
                    HotKeyList.Items.Refresh();
                }
            }
        }
        /// <summary>
        /// Same toggle as alt_MouseLeftButtonDown, applied to control_color, control_color_fore and
        /// the control string; hot_key_add maps a selected Ctrl to bit 0x2.
        /// </summary>
        private void ctrl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            left_ctrl_down = 1;
            Label lab = sender as Label;
            string tag_val = this.HotKeyList_Select.ToString();
            if (tag_val == lab.Tag.ToString())
            {
                if (lab.Background == Col_Sel.Foreground)
                {
                    HotKey_item x = new HotKey_item();
                    x = (HotKey_item)HotKeyList.Items[HotKeyList_Select];
                    x.control_color = lab.Background = Col_Sel.Background;
                    x.control_color_fore = lab.Foreground = new SolidColorBrush(Color.FromArgb(0xFF, 0x7D, 0x7D, 0x7D));
                    x.control = "0";
                    if (!x.hot_key_add_enable)
                    {
                        x.hot_key_add_enable = true;
                    }
                    if (x.hot_key_add_enable)
                    {
                        x.modify_ok = new BitmapImage(new Uri("pack://application:,,,/Images/confirm.png"));
                        HotKeyList.Items[HotKeyList_Select] = x;
                        HotKeyList.Items.Refresh();
                    }
                    HotKeyList.Items[HotKeyList_Select] = x;
                    HotKeyList.Items.Refresh();
                }
                else
                {
                    HotKey_item x = new HotKey_item();
                    x = (HotKey_item)HotKeyList.Items[HotKeyList_Select];
                    x.control_color = lab.Background = Col_Sel.Foreground;
                    x.control_color_fore = lab.Foreground = System.Windows.Media.Brushes.White;
                    x.control = "1";
                    if (!x.hot_key_add_enable)
                    {
                        x.hot_key_add_enable = true;
                    }
                    if (x.hot_key_add_enable)
                    {
                        x.modify_ok = new BitmapImage(new Uri("pack://application:,,,/Images/confirm.png"));
                        HotKeyList.Items[HotKeyList_Select] = x;
                        HotKeyList.Items.Refresh();
                    }
                    HotKeyList.Items[HotKeyList_Select] = x;
                    HotKeyList.Items.Refresh();
                }
            }
        }

        /// <summary>
        /// Shows the hand cursor only over modifier labels of the selected row.
        /// </summary>
        private void alt_ctrl_shift_MouseEnter(object sender, MouseEventArgs e)
        {
            Label lab = sender as Label;
            string tag_val = this.HotKeyList_Select.ToString();
            if (tag_val == lab.Tag.ToString())
            {
                this.Cursor = Cursors.Hand;
            }
        }

        /// <summary>
        /// Restores the arrow only when leaving a label of the selected row.
        /// </summary>
        private void alt_ctrl_shift_MouseLeave(object sender, MouseEventArgs e)
        {
            Label lab = sender as Label;
            string tag_val = this.HotKeyList_Select.ToString();
            if (tag_val == lab.Tag.ToString())
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Does nothing unless cmedia_support is 1.
        /// </summary>
        private void ANC_Click(object sender, RoutedEventArgs e)
        {
            if (cmedia_support == 1)
            {
                // Any register value other than 1 switches to 1 and highlights ANC_on; a value of
                // 1 switches to 3 and highlights ANC_off. Each branch also sends its matching
                // Set_DSPKey value.
                UInt32 anc_val = dllexp_GetRegValue(0x0C);
                if (anc_val != 0x1)
                {
                    dllexp_SetRegValue(0x0C, 0x0001);

                    Set_DSPKey("1");
                    ANC_on.Background = Col_Sel.Foreground;
                    ANC_off.Background = Col_Sel.Background;
                }
                else
                {
                    dllexp_SetRegValue(0x0C, 0x0003);

                    Set_DSPKey("2");
                    ANC_off.Background = Col_Sel.Foreground;
                    ANC_on.Background = Col_Sel.Background;
                }
            }

        }

        /// <summary>
        /// Only records the press in left_hotk_down.
        /// </summary>
        private void left_hotk_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            left_hotk_down = 1;
        }

        /// <summary>
        /// Only records the press in right_hotk_down.
        /// </summary>
        private void right_hotk_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            right_hotk_down = 1;
        }

    }
}
