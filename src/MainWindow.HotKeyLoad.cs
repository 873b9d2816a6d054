/*
 * Reads hot key bindings from HotKey.xml into HotKeyProfile, turns their stored key strings into
 * WPF keys, registers each complete binding with a modifier bit mask, and shows bindings and
 * still-unbound functions in two lists; it also appends and updates gaming profile pages in
 * GProfile.xml and starts the process-start watcher. Loading runs LoadHotKeyXML, then
 * LoadHotKeyNodes, which hands each child element to LoadHotKeyNode and then calls
 * RegisterHotKeyProfile once for the collected profile. Function tags from the file become display
 * titles through fill_hotket_title and fill_hotket_title2, and that title pair is what matches
 * bindings to left-list entries. The doc_page field is shared: Save2Xml and the edit branch of
 * SavePage_Click load a fresh document into it before add_a_single_page and add_a_node create
 * elements there. add_text_title, filled by KB0_text_TextChanged, carries the typed profile name
 * into RestoreTxtEdit, Save2Xml and the conflict handling.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml;
using System.Management;
using QUALAFEN.Helper;

namespace QUALAFEN
{
    public partial class MainWindow : Window
    {

        //----------------------------------------------- Hot Key Doing Start -----------------------------------------------------

        private System.Windows.Input.Key ConvertString2key(string key_str)
        {
            // Turns a key string as stored in HotKey.xml into a WPF Key. Labels that are not Key
            // member names are renamed first, and everything else is passed through as a name. For
            // example "7" becomes "D7" and parses to Key.D7, while "F5" or "A" falls to the
            // default branch and parses directly. Enum.Parse here is case-sensitive and throws
            // ArgumentException for any name that is not a Key member, including an empty string,
            // so a stored "a" ends the caller's loop with an exception.
            Key ret_key;
            /*
                    0-> D0 ; 1-> D1 ; 2-> D2 ; 3-> D3 ; 4-> D4 ; 
                    5-> D5 ; 6-> D6 ; 7-> D7 ; 8-> D8 ; 9-> D9 ;

                     = ->OemPlus		; - ->OemMinus	; / -> OemQuestion
                     , ->OemComma	; . -> OemPeriod  ; [ -> OemOpenBrackets
                     ' ->OemQuotes	; ; -> Oem1       ; ` -> Oem3
                     ] -> OemCloseBrackets    ;+ ->Add	; * -> Multiply
              */
            string key_name;

            // Digits need the D prefix because Key has no members named 0 to 9. The punctuation
            // cases map to the Oem names of the main keyboard, while "+", "*" and the Pad(...)
            // labels map to numeric keypad members.
            switch (key_str)
            {
                case "0":
                    key_name = "D0";
                    break;
                case "1":
                    key_name = "D1";
                    break;
                case "2":
                    key_name = "D2";
                    break;
                case "3":
                    key_name = "D3";
                    break;
                case "4":
                    key_name = "D4";
                    break;
                case "5":
                    key_name = "D5";
                    break;
                case "6":
                    key_name = "D6";
                    break;
                case "7":
                    key_name = "D7";
                    break;
                case "8":
                    key_name = "D8";
                    break;
                case "9":
                    key_name = "D9";
                    break;

                case "=":
                    key_name = "OemPlus";
                    break;
                case "-":
                    key_name = "OemMinus";
                    break;
                case "/":
                    key_name = "OemQuestion";
                    break;
                case ",":
                    key_name = "OemComma";
                    break;
                case ".":
                    key_name = "OemPeriod";
                    break;
                case "[":
                    key_name = "OemOpenBrackets";
                    break;
                case "'":
                    key_name = "OemQuotes";
                    break;
                case ";":
                    key_name = "Oem1";
                    break;
                case "`":
                    key_name = "Oem3";
                    break;
                // Oem6 and OemCloseBrackets are two names for the same Key value, so either one
                // parses to the same key; Oem1, Oem3 and Oem5 likewise share values with
                // OemSemicolon, OemTilde and OemPipe.
                case "]":
                    key_name = "Oem6";
                    break;
                case "+":
                    key_name = "Add";
                    break;
                case "*":
                    key_name = "Multiply";
                    break;
                case "Pad(-)":
                    key_name = "Subtract";
                    break;
                case "Pad(/)":
                    key_name = "Divide";
                    break;
                case "Pad(.)":
                    key_name = "Decimal";
                    break;
                case "\\":
                    key_name = "Oem5";
                    break;
                // PrtScr is the label for the Print Screen key, whose Key member is named
                // Snapshot.
                case "PrtScr":
                    key_name = "Snapshot";
                    break;
                // Letters, function keys and any other label that is already a Key member name
                // reach Enum.Parse unchanged.
                default:
                    key_name = key_str;
                    break;
            }
            ret_key = (System.Windows.Input.Key)Enum.Parse(typeof(System.Windows.Input.Key), key_name);
            return ret_key;
        }
        /// <summary>
        /// Builds one HotKeyList row for each HotKeyProfile entry whose key, alt, ctrl and shift
        /// are all non-empty, registers that binding, and removes its function from the left-hand
        /// list of unbound functions. An entry with any empty field gets no row and no
        /// registration. Left_HotKey_item_org is the backing list: matching entries are marked
        /// there, and left_HotKeyListView is rebuilt from it at the end, so the view shows only
        /// entries that still have left_fun_title_enable set.
        /// </summary>
        private void LoadHotKeyProfile2ListViewfor_show()
        {
            int cnt_node_item;
            int iii;
            uint vk;
            uint Flags;

            cnt_node_item = 0;
            for (cnt_node_item = 0; cnt_node_item < HotKeyProfile.Count; cnt_node_item++)
            {
                HotKeyNote k;
                k = new HotKeyNote();
                k = HotKeyProfile[cnt_node_item];
                // A modifier field holds "1" for pressed. Any other non-empty text counts as not
                // pressed below, but an empty field drops the whole entry.
                if (k.key != "" && k.alt != "" && k.ctrl != "" && k.shift != "")
                {
                    HotKey_item k_item;
                    k_item = new HotKey_item();
                    k_item.function_Title = k.title;
                    k_item.function_Title2 = k.title2;
                    k_item.function_Title_color = Col_Sel.Foreground;

                    // Each modifier gets a background brush, a text brush and a normalized "1" or
                    // "0" string. The background is read back below to build the flags, so a
                    // pressed modifier must keep Col_Sel.Foreground as its color.
                    if (k.alt == "1")
                    {
                        k_item.alt_color = Col_Sel.Foreground;
                        k_item.alt_color_fore = Brushes.White;
                        k_item.alt = "1";
                    }
                    else
                    {
                        k_item.alt_color = Col_Sel.Background;
                        // An unpressed modifier gets an opaque mid-grey text brush (125,125,125),
                        // and a new brush is created for each item.
                        k_item.alt_color_fore = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                        k_item.alt = "0";
                    }
                    if (k.ctrl == "1")
                    {
                        k_item.control_color = Col_Sel.Foreground;
                        k_item.control_color_fore = Brushes.White;
                        k_item.control = "1";
                    }
                    else
                    {
                        k_item.control_color = Col_Sel.Background;
                        k_item.control_color_fore = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                        k_item.control = "0";
                    }
                    if (k.shift == "1")
                    {
                        k_item.shift_color = Col_Sel.Foreground;
                        k_item.shift_color_fore = Brushes.White;
                        k_item.shift = "1";
                    }
                    else
                    {
                        k_item.shift_color = Col_Sel.Background;
                        k_item.shift_color_fore = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                        k_item.shift = "0";

                    }
                    k_item.Hot_key = k.key;

                    // ConvertString2key throws for a key name it cannot parse. That stops this
                    // loop part way, and the rows added and bindings registered before it remain.
                    k_item.wpf_key = ConvertString2key(k.key);

                    // vk_key is the numeric key code read from the file. It is the value
                    // registered below; wpf_key is not.
                    k_item.vk_key = k.vk_key;
                    k_item.Hot_key_color_fore = Brushes.White;
                    k_item.Hot_key_color = Col_Sel.Background;

                    // Hot_key_tag is the entry's index in HotKeyProfile as text, for example "0"
                    // for the first entry. left_Hot_key_tag keeps the function tag from the file.
                    k_item.Hot_key_tag = cnt_node_item.ToString();
                    k_item.fun_title_enable = true;
                    k_item.hot_key_del_enable = false;
                    k_item.hot_key_add_enable = false;
                    // The pack URI loads an image resource built into the application, and a new
                    // image is created for each row.
                    k_item.modify_ok = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(@"pack://application:,,,/Images/Cross_Edit.png"));
                    k_item.hot_enable = true;
                    k_item.alt_enable = true;
                    k_item.ctrl_enable = true;
                    k_item.shift_enable = true;
                    k_item.hot_key_cover_enable = true;
                    k_item.left_Hot_key_tag = k.left_tag;



                    // Refresh is called after each Add, so the list redraws once per entry.
                    HotKeyList.Items.Add(k_item);
                    HotKeyList.Items.Refresh();

                    vk = k_item.vk_key;

                    // The modifier bits are read back from the colors set above: Alt adds 1, Ctrl
                    // adds 2 and Shift adds 4. For example, Ctrl+Shift gives 2|4 = 6, and all
                    // three give 7.
                    Flags = (uint)((k_item.alt_color == Col_Sel.Foreground) ? 1 : 0);
                    Flags = (uint)(Flags | ((k_item.shift_color == Col_Sel.Foreground) ? 4 : 0));
                    Flags = (uint)(Flags | ((k_item.control_color == Col_Sel.Foreground) ? 2 : 0));

                    // The binding is registered under the function tag from the file, not under
                    // the row index, and the last argument is 0.
                    Register_HotKey_add(k_item.left_Hot_key_tag, Flags, vk, 0);

                    // Finds the first left entry whose two titles equal this row's, clears its
                    // border and disables it, then writes it back by index into
                    // Left_HotKey_item_org. Both titles are compared because one function title,
                    // such as Timer or Counter, covers several actions.
                    for (iii = 0; iii < left_HotKeyListView.Items.Count; iii++)
                    {
                        Left_HotKey_item k_foritem = new Left_HotKey_item();
                        k_foritem = Left_HotKey_item_org[iii];
                        if (k_foritem.left_function_Title == k_item.function_Title && k_foritem.left_function_Title2 == k_item.function_Title2)
                        {
                            k_foritem.left_border_color = null;
                            k_foritem.left_fun_title_enable = false;
                            Left_HotKey_item_org[iii] = k_foritem;
                            break;
                        }
                    }
                }
            }
            // The view is emptied and refilled in Left_HotKey_item_org order with only the entries
            // that are still enabled. Bound functions drop out of the view, while the backing list
            // keeps all of them.
            left_HotKeyListView.Items.Clear();
            for (iii = 0; iii < Left_HotKey_item_org.Count; iii++)
            {
                Left_HotKey_item k_foritem = new Left_HotKey_item();
                k_foritem = Left_HotKey_item_org[iii];
                if (k_foritem.left_fun_title_enable == true)
                {
                    left_HotKeyListView.Items.Add(k_foritem);
                }
            }
            left_HotKeyListView.Items.Refresh();
        }
        /// <summary>
        /// Registers each HotKeyProfile binding whose key and modifier fields are all non-empty,
        /// using the same flag and tag values as LoadHotKeyProfile2ListViewfor_show. It adds no
        /// HotKeyList row and does not change left_fun_title_enable. The HotKey_item built here
        /// only carries the flag computation and the tag.
        /// </summary>
        private void RegisterHotKeyProfile()
        {
            int cnt_node_item;
            int iii;
            uint vk;
            uint Flags;

            cnt_node_item = 0;
            for (cnt_node_item = 0; cnt_node_item < HotKeyProfile.Count; cnt_node_item++)
            {
                HotKeyNote k;
                k = new HotKeyNote();
                k = HotKeyProfile[cnt_node_item];
                if (k.key != "" && k.alt != "" && k.ctrl != "" && k.shift != "")
                {
                    HotKey_item k_item;
                    k_item = new HotKey_item();
                    k_item.function_Title = k.title;
                    k_item.function_Title2 = k.title2;
                    k_item.vk_key = k.vk_key;
                    k_item.function_Title_color = Col_Sel.Foreground;

                    if (k.alt == "1")
                    {
                        k_item.alt_color = Col_Sel.Foreground;
                        k_item.alt_color_fore = Brushes.White;
                        k_item.alt = "1";
                    }
                    else
                    {
                        k_item.alt_color = Col_Sel.Background;
                        k_item.alt_color_fore = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                        k_item.alt = "0";
                    }
                    if (k.ctrl == "1")
                    {
                        k_item.control_color = Col_Sel.Foreground;
                        k_item.control_color_fore = Brushes.White;
                        k_item.control = "1";
                    }
                    else
                    {
                        k_item.control_color = Col_Sel.Background;
                        k_item.control_color_fore = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                        k_item.control = "0";
                    }
                    if (k.shift == "1")
                    {
                        k_item.shift_color = Col_Sel.Foreground;
                        k_item.shift_color_fore = Brushes.White;
                        k_item.shift = "1";
                    }
                    else
                    {
                        k_item.shift_color = Col_Sel.Background;
                        k_item.shift_color_fore = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125));
                        k_item.shift = "0";

                    }
                    k_item.Hot_key = k.key;

                    // The result is stored only on the local item, but the call still throws on a
                    // key it cannot parse and ends the loop.
                    k_item.wpf_key = ConvertString2key(k.key);

                    k_item.Hot_key_color_fore = Brushes.White;
                    k_item.Hot_key_color = Col_Sel.Background;

                    k_item.Hot_key_tag = cnt_node_item.ToString();
                    k_item.left_Hot_key_tag = k.left_tag.ToString();

                    k_item.fun_title_enable = true;
                    k_item.hot_key_del_enable = false;
                    k_item.hot_key_add_enable = false;


                    k_item.hot_enable = true;
                    k_item.alt_enable = true;
                    k_item.ctrl_enable = true;
                    k_item.shift_enable = true;

                    vk = k_item.vk_key;


                    // Uses the same bit layout as in LoadHotKeyProfile2ListViewfor_show: Alt 1,
                    // Ctrl 2, Shift 4.
                    Flags = (uint)((k_item.alt_color == Col_Sel.Foreground) ? 1 : 0);
                    Flags = (uint)(Flags | ((k_item.shift_color == Col_Sel.Foreground) ? 4 : 0));
                    Flags = (uint)(Flags | ((k_item.control_color == Col_Sel.Foreground) ? 2 : 0));

                    Register_HotKey_add(k_item.left_Hot_key_tag, Flags, vk, 0);

                    // Only the border of the first view item with matching titles is cleared. The
                    // item is neither disabled nor removed here.
                    for (iii = 0; iii < left_HotKeyListView.Items.Count; iii++)
                    {
                        Left_HotKey_item k_foritem = new Left_HotKey_item();
                        k_foritem = (Left_HotKey_item)left_HotKeyListView.Items[iii];
                        if (k_foritem.left_function_Title == k_item.function_Title && k_foritem.left_function_Title2 == k_item.function_Title2)
                        {
                            k_foritem.left_border_color = null;
                            break;
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Returns the localized action label for a function tag. fill_hotket_title gives the
        /// function name for the same tag, and the two together form the title pair used to match
        /// rows to left-list entries. A tag outside 0 to 38 gives an empty string. Several tags
        /// share an action label; for example 10, 12 and 24 all give the h_add text and differ only
        /// by their function title.
        /// </summary>
        private string fill_hotket_title2(int tag)
        {
            switch (tag)
            {
                case 0:
                    return Lang_Obj.Get_Lang_Resource("hOn_Off");
                case 1:
                    return Lang_Obj.Get_Lang_Resource("Start_Reset");
                case 2:
                    return Lang_Obj.Get_Lang_Resource("Pause_Continue");
                case 3:
                    return Lang_Obj.Get_Lang_Resource("h_Off");
                case 4:
                    return Lang_Obj.Get_Lang_Resource("h_Start_add");
                case 5:
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 6:
                    return Lang_Obj.Get_Lang_Resource("h_Off");
                case 7:
                    return Lang_Obj.Get_Lang_Resource("hOn_Off");
                case 8:
                    return Lang_Obj.Get_Lang_Resource("hOn_Off");
                case 9:
                    return Lang_Obj.Get_Lang_Resource("hOn_Off");
                case 10:
                    return Lang_Obj.Get_Lang_Resource("h_add");
                case 11:
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 12:
                    return Lang_Obj.Get_Lang_Resource("h_add");
                case 13:
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 14:
                    return Lang_Obj.Get_Lang_Resource("Custom_1");
                case 15:
                    return Lang_Obj.Get_Lang_Resource("Custom_2");
                case 16:
                    return Lang_Obj.Get_Lang_Resource("Custom_3");
                case 17:
                    return Lang_Obj.Get_Lang_Resource("FPS");
                case 18:
                    return Lang_Obj.Get_Lang_Resource("RTS_RPG");
                case 19:
                    return Lang_Obj.Get_Lang_Resource("Movie");
                case 20:
                    return Lang_Obj.Get_Lang_Resource("Reader");
                case 21:
                    return Lang_Obj.Get_Lang_Resource("Standard");
                case 22:
                    return Lang_Obj.Get_Lang_Resource("sRGB");
                case 23:
                    return Lang_Obj.Get_Lang_Resource("qbs");
                case 24://Brightness increment
                    return Lang_Obj.Get_Lang_Resource("h_add");
                case 25://Brightness decrement
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 26://Contrast increment
                    return Lang_Obj.Get_Lang_Resource("h_add");
                case 27://Contrast decrement
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 28://Sharpness increment
                    return Lang_Obj.Get_Lang_Resource("h_add");
                case 29://Sharpness decrement
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 30://Color Vibrance increment
                    return Lang_Obj.Get_Lang_Resource("h_add");
                case 31://Color Vibrance decrement
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 32://Low Blue Light increment
                    return Lang_Obj.Get_Lang_Resource("h_add");
                case 33://Low Blue Light decrement
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 34://Volume increment
                    return Lang_Obj.Get_Lang_Resource("h_add");
                case 35://Volume decrement
                    return Lang_Obj.Get_Lang_Resource("h_sub");
                case 36://Volume mute
                    return Lang_Obj.Get_Lang_Resource("Mute");
                case 37: //Input Source
                    return Lang_Obj.Get_Lang_Resource("HDMI1_HDMI2_DP");
                // Tag 38 returns fixed text that is not looked up in the language resources, so it
                // reads the same in every language.
                case 38:
                    return "(USB B/TYPE C)";
            }
            return "";
        }

        /// <summary>
        /// Returns the localized function name for a tag. For example, 24 and 25 both give the
        /// Brightness text and differ only by the action from fill_hotket_title2. Tags 14 to 22 all
        /// give the Picture_Mode text, and a tag outside 0 to 38 gives an empty string.
        /// </summary>
        private string fill_hotket_title(int tag)
        {
            switch (tag)
            {
                case 0:
                    return Lang_Obj.Get_Lang_Resource("Dashboard");
                case 1:
                    return Lang_Obj.Get_Lang_Resource("Timer");
                case 2:
                    return Lang_Obj.Get_Lang_Resource("Timer");
                case 3:
                    return Lang_Obj.Get_Lang_Resource("Timer");
                case 4:
                    return Lang_Obj.Get_Lang_Resource("Counter");
                case 5:
                    return Lang_Obj.Get_Lang_Resource("Counter");
                case 6:
                    return Lang_Obj.Get_Lang_Resource("Counter");
                case 7:
                    return Lang_Obj.Get_Lang_Resource("Refresh_Rate");
                case 8:
                    return Lang_Obj.Get_Lang_Resource("Crosshair");
                case 9:
                    return Lang_Obj.Get_Lang_Resource("Aim_Stabilizer");
                case 10:
                    return Lang_Obj.Get_Lang_Resource("Black_Equalizer");
                case 11:
                    return Lang_Obj.Get_Lang_Resource("Black_Equalizer");
                case 12:
                    return Lang_Obj.Get_Lang_Resource("Super_Resolution");
                case 13:
                    return Lang_Obj.Get_Lang_Resource("Super_Resolution");
                case 14:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 15:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 16:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 17:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 18:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 19:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 20:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 21:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 22:
                    return Lang_Obj.Get_Lang_Resource("Picture_Mode");
                case 23:
                    return Lang_Obj.Get_Lang_Resource("Overdrive");
                case 24://Brightness increment
                    return Lang_Obj.Get_Lang_Resource("Brightness");
                case 25://Brightness decrement
                    return Lang_Obj.Get_Lang_Resource("Brightness");
                case 26://Contrast increment
                    return Lang_Obj.Get_Lang_Resource("Contrast");
                case 27://Contrast decrement
                    return Lang_Obj.Get_Lang_Resource("Contrast");
                case 28://Sharpness increment
                    return Lang_Obj.Get_Lang_Resource("Sharpness");
                case 29://Sharpness decrement
                    return Lang_Obj.Get_Lang_Resource("Sharpness");
                case 30://Color Vibrance increment
                    return Lang_Obj.Get_Lang_Resource("Color_Vibrance");
                case 31://Color Vibrance decrement
                    return Lang_Obj.Get_Lang_Resource("Color_Vibrance");
                case 32://Low Blue Light increment
                    return Lang_Obj.Get_Lang_Resource("Low_Blue_Light");
                case 33://Low Blue Light decrement
                    return Lang_Obj.Get_Lang_Resource("Low_Blue_Light");
                case 34://Volume increment
                    return Lang_Obj.Get_Lang_Resource("Volume");
                case 35://Volume decrement
                    return Lang_Obj.Get_Lang_Resource("Volume");
                case 36://Volume mute
                    return Lang_Obj.Get_Lang_Resource("Volume");
                case 37: //Input Source
                    return Lang_Obj.Get_Lang_Resource("h_Input");
                // Tag 38 is fixed text here, as in fill_hotket_title2.
                case 38:
                    return "KVM";
            }
            return "";
        }
        /// <summary>
        /// Reads one hot key element. Each child named key, vk_key, alt, ctrl, shift or left_tag
        /// fills the matching HotKeyNote field, and any other child is ignored. The title starts as
        /// the element's name and is replaced by the tag-based titles once left_tag is read. The
        /// note is added to HotKeyProfile even when fields are missing; the methods that consume it
        /// skip it if the key or a modifier is empty.
        /// </summary>
        private void LoadHotKeyNode(XmlNode node)
        {
            HotKeyNote k;
            k = new HotKeyNote();
            XmlNodeList subnode_list = node.ChildNodes;
            k.title = node.Name;
            foreach (XmlNode subnode_item in subnode_list)
            {
                string attribute_str = subnode_item.Name;

                switch (attribute_str)
                {

                    case "key":
                        k.key = subnode_item.InnerText;
                        break;
                    case "vk_key":
                        // Convert.ToUInt32 throws FormatException for empty or non-numeric text
                        // and OverflowException for negative or too-large values. The exception
                        // leaves this method before the note is added and reaches the catch in
                        // LoadHotKeyXML.
                        k.vk_key = Convert.ToUInt32(subnode_item.InnerText);
                        break;
                    case "alt":
                        k.alt = subnode_item.InnerText;
                        break;
                    case "ctrl":
                        k.ctrl = subnode_item.InnerText;
                        break;
                    case "shift":
                        k.shift = subnode_item.InnerText;
                        break;
                    case "left_tag":
                        k.left_tag = subnode_item.InnerText;
                        // Both titles come from the numeric tag; for example, left_tag 24 gives
                        // the Brightness text and the h_add text. A non-numeric tag throws, just
                        // as a bad vk_key does.
                        k.title = fill_hotket_title(Convert.ToInt32(k.left_tag));
                        k.title2 = fill_hotket_title2(Convert.ToInt32(k.left_tag));
                        break;
                }
            }
            HotKeyProfile.Add(k);

        }
        /// <summary>
        /// Logs the root's type, name and attributes to the console, reads each child as one hot
        /// key entry, and only after that registers the whole profile. Entries are appended to
        /// HotKeyProfile, and nothing here empties it first. If one child throws, the children
        /// after it are not read and RegisterHotKeyProfile is not reached.
        /// </summary>
        private void LoadHotKeyNodes(XmlNode node)
        {
            if (node.NodeType == XmlNodeType.Text)
            {
                Console.WriteLine("Type = [" + node.NodeType + "] Value = " + node.Value);
            }
            else
            {
                Console.WriteLine("Type = [" + node.NodeType + "] Name = " + node.Name);
            }
            if (node.Attributes != null)
            {
                XmlAttributeCollection attribs = node.Attributes;
                foreach (XmlAttribute attrib in attribs)
                {
                    Console.WriteLine("Attribute Name = " + attrib.Name + "; Attribute Value = " + attrib.Value);
                }
            }

            XmlNodeList list = node.ChildNodes;
            foreach (XmlNode subnode in list)
            {
                LoadHotKeyNode(subnode);
            }
            RegisterHotKeyProfile();
        }
        /// <summary>
        /// If HotKey.xml is missing, an empty root is written so later loads succeed. A file that
        /// exists but cannot be read or parsed is left as it is.
        /// </summary>
        public void LoadHotKeyXML()
        {
            // XmlDocument.Load throws for a missing file or malformed XML. Exceptions from
            // LoadHotKeyNodes, such as a bad number or key name, land in the same catch.
            try
            {
                // This doc_page is a local variable and leaves the doc_page field used by the
                // profile methods unchanged.
                XmlDocument doc_page = new XmlDocument();
                doc_page.Load(Path.Combine(Environment.CurrentDirectory, "HotKey.xml"));
                XmlNode docroot = doc_page.DocumentElement;

                LoadHotKeyNodes(docroot);
            }
            catch
            {
                // The fallback writes to a path relative to the working directory, the same folder
                // the Load call reads from, and only when no file is there.
                if (!File.Exists("HotKey.xml"))
                using (XmlWriter writer = XmlWriter.Create("HotKey.xml"))
                {
                    // The written file holds only an empty body root, so the next load finds no
                    // children and registers nothing.
                    writer.WriteStartElement("body");
                    writer.WriteEndElement();
                    writer.Flush();
                }
            }
        }

        //----------------------------------------------- Hot Key Doing End -----------------------------------------------------
        //-----------------------------------------------------------------------------------------------------------------------
        //----------------------------------------------  Main View Start--------------------------------------------------------

        private void Hot_Profile_DropDownClosed(object sender, EventArgs e)
        {
            Hot0_Click_flag = 0;
        }


        /// <summary>
        /// Writes one gaming page as 19 child elements of element, in a fixed order and with fixed
        /// names. The edit branch of SavePage_Click finds these elements again by name, so renaming
        /// one here breaks that lookup. Some names differ from the GamingPage field they hold; for
        /// example, ColorTemperature holds ColorTemp and OverDrive holds Overdrive. element must
        /// come from doc_page, because add_a_node creates the children in that document.
        /// </summary>
        public void add_a_single_page(XmlElement element, GamingPage cur_apge)
        {
            XmlElement[] team = new XmlElement[19];

            add_a_node("PageTitle", element, team[0], cur_apge.PageTitle);
            add_a_node("Brightness", element, team[1], cur_apge.Brightness);
            add_a_node("Contrast", element, team[2], cur_apge.Contrast);
            add_a_node("Sharpness", element, team[3], cur_apge.Sharpness);
            add_a_node("BlackEQ", element, team[4], cur_apge.BlackEQ);
            add_a_node("ColorVibrance", element, team[5], cur_apge.ColorVibrance);
            add_a_node("LowBlueLight", element, team[6], cur_apge.LowBlueLight);
            add_a_node("Gamma", element, team[7], cur_apge.Gamma);
            add_a_node("ColorTemperature", element, team[8], cur_apge.ColorTemp);
            add_a_node("OverDrive", element, team[9], cur_apge.Overdrive);
            add_a_node("Dyac", element, team[10], cur_apge.Dyac);
            add_a_node("FreeSync", element, team[11], cur_apge.FreeSync);
            add_a_node("Minute", element, team[12], cur_apge.Minute);
            add_a_node("Second", element, team[13], cur_apge.Second);
            add_a_node("tag", element, team[14], cur_apge.tag);
            // TxtVis is always written as "0", whatever the page holds.
            add_a_node("TxtVis", element, team[15], "0");
            add_a_node("LinkAP", element, team[16], cur_apge.Link_AP_Name);

            add_a_node("SuperResolution", element, team[17], cur_apge.SuperResolution);
            add_a_node("icon", element, team[17], cur_apge.icon);

        }

        /// <summary>
        /// Creates an element named function_name with xml_text as its only text child and appends
        /// it to parent. Both new nodes come from the doc_page field, so parent must belong to that
        /// same document, or AppendChild throws ArgumentException. Special characters in the text
        /// are escaped when the document is saved.
        /// </summary>
        public void add_a_node(string function_name, XmlElement parent, XmlElement xml_element, string xml_text)
        {

            xml_element = doc_page.CreateElement(string.Empty, function_name, string.Empty);
            XmlText text_node = doc_page.CreateTextNode(xml_text);
            xml_element.AppendChild(text_node);
            parent.AppendChild(xml_element);
        }
        /// <summary>
        /// Applies the name typed into the edited XHDList row. An empty or null add_text_title
        /// deletes the row through Delete_XHDList and returns false. Otherwise the name becomes the
        /// row's KB_Title and user_edit_profile_title, and the method returns true. The row at
        /// Modify_Index is read before the empty check, so Modify_Index must point to a valid row
        /// even when that row is about to be deleted.
        /// </summary>
        public bool RestoreTxtEdit()
        {
            KBBtnStyle_Sel k;
            k = new KBBtnStyle_Sel();
            k = (KBBtnStyle_Sel)XHDList.Items[Modify_Index];
            if (add_text_title == null || add_text_title == "")
            {
                Delete_XHDList(Modify_Index);
                XHDList.Items.Refresh();
                return false;
            }
            user_edit_profile_title = add_text_title;

            k.KB_Title = add_text_title;
            // A hidden title label is made visible, and the row is stored back at its index.
            if (k.KB0_Vis == "Hidden")
            {
                k.KB0_Vis = "Visible";
                XHDList.Items[Modify_Index] = k;
            }
            XHDList.Items.Refresh();
            return true;
        }


        /// <summary>
        /// Appends the current page to GProfile.xml as user_N, where N is user_profile_count. The
        /// count only goes up after a successful save, so a failed save reuses the same N next
        /// time. Any failure is shown in a warning box and nothing is written.
        /// </summary>
        public void Save2Xml()
        {
            try
            {
                // The new document replaces the shared doc_page field that add_a_single_page and
                // add_a_node use to create elements, so it must be set before they run.
                doc_page = new XmlDataDocument();
                // A missing GProfile.xml makes Load throw, and the catch below shows the message
                // without creating the file.
                doc_page.Load(Path.Combine(Environment.CurrentDirectory, "GProfile.xml"));
                XmlNode docroot = doc_page.DocumentElement;

                // A page with no title takes the name typed into the text box.
                if (CurrentPage.PageTitle == null || CurrentPage.PageTitle == "")
                {
                    CurrentPage.PageTitle = add_text_title;
                }
                // For example, with user_profile_count 3 the page is written as user_3 and the
                // count then becomes 4.
                XmlElement newElem = doc_page.CreateElement(String.Empty, "user_" + user_profile_count.ToString(), String.Empty);

                add_a_single_page(newElem, CurrentPage);
                docroot.AppendChild(newElem);
                // The relative file name resolves against the working directory, the same folder
                // Load read from.
                doc_page.Save("GProfile.xml");
                user_profile_count++;
            }
            catch (Exception ex)
            {
                CusMsgBox(ex.Message, IconType.WARNING, BtnType.BTN_OK, Lang_Obj.Get_Lang_Resource("OK"), Lang_Obj.Get_Lang_Resource("Cancel"), "-1");
            }
        }

        /// <summary>
        /// Saves the page editor for XHDList. When xhdlist_add_edit is 0 the page is added as a new
        /// profile; any other value rewrites the existing user_N element in GProfile.xml. Both
        /// branches first call CheckXHDListConflict, and on a conflict they only show the
        /// name-conflict message and act on its answer.
        /// </summary>
        private void SavePage_Click(object sender, RoutedEventArgs e)
        {
            if (xhdlist_add_edit == 0)
            {
                if ((CheckXHDListConflict() == false))
                {
                    FillCurrentPage();
                    GamingPage temp_page;
                    temp_page = new GamingPage();
                    // GamingPage is a struct: the list gets a copy of CurrentPage.
                    temp_page = CurrentPage;
                    // The page enters GamingProfile before Save2Xml runs, so it stays in the list
                    // even if writing the file fails.
                    GamingProfile.Add(temp_page);
                    Save2Xml();
                }
                else
                {
                    string tmpstr = Lang_Obj.Get_Lang_Resource("Profile_name_conflict");
                    string ok_str = Lang_Obj.Get_Lang_Resource("OK");
                    string cancel_str = Lang_Obj.Get_Lang_Resource("Cancel");
                    // The row is dropped only when CusMsgBox returns true and the row count plus 6
                    // exceeds the profile count. For example, with 10 profiles, 5 rows give 11 >
                    // 10 and the last row is removed, while 4 rows give 10 and the row stays.
                    if ((CusMsgBox(tmpstr, IconType.WARNING, BtnType.BTN_OK, ok_str, cancel_str, "-1") == true) && (XHDList.Items.Count + 6 > GamingProfile.Count))
                    {
                        // Only a last row with no profile in GamingProfile is dropped; a
                        // conflicting save adds none. profile_index is decreased to match.
                        XHDList.Items.Remove(XHDList.Items[XHDList.Items.Count - 1]);
                        XHDList.Items.Refresh();
                        profile_index--;
                    }
                }
            }
            else
            {
                if ((CheckXHDListConflict() == false))
                {
                    FillCurrentPage();

                    // This branch has no try/catch. A missing file, or a missing user element or
                    // child, throws out of the click handler, because SelectSingleNode returns
                    // null for a node it cannot find.
                    doc_page = new XmlDataDocument();
                    doc_page.Load(Path.Combine(Environment.CurrentDirectory, "GProfile.xml"));

                    // The XPath is relative to the document, so the root element must be named
                    // body, and the row index must equal the N of its user_N element; for example,
                    // Modify_Index 2 updates body/user_2.
                    string sel_page = "body/user_" + Modify_Index.ToString();

                    // Sixteen fields are rewritten. TxtVis, SuperResolution and icon keep the text
                    // they were saved with.
                    doc_page.SelectSingleNode(sel_page + "/PageTitle").InnerText = CurrentPage.PageTitle;
                    doc_page.SelectSingleNode(sel_page + "/Brightness").InnerText = CurrentPage.Brightness;
                    doc_page.SelectSingleNode(sel_page + "/Contrast").InnerText = CurrentPage.Contrast;
                    doc_page.SelectSingleNode(sel_page + "/Sharpness").InnerText = CurrentPage.Sharpness;
                    doc_page.SelectSingleNode(sel_page + "/BlackEQ").InnerText = CurrentPage.BlackEQ;
                    doc_page.SelectSingleNode(sel_page + "/ColorVibrance").InnerText = CurrentPage.ColorVibrance;
                    doc_page.SelectSingleNode(sel_page + "/LowBlueLight").InnerText = CurrentPage.LowBlueLight;
                    doc_page.SelectSingleNode(sel_page + "/Gamma").InnerText = CurrentPage.Gamma;
                    doc_page.SelectSingleNode(sel_page + "/ColorTemperature").InnerText = CurrentPage.ColorTemp;
                    doc_page.SelectSingleNode(sel_page + "/OverDrive").InnerText = CurrentPage.Overdrive;
                    doc_page.SelectSingleNode(sel_page + "/Dyac").InnerText = CurrentPage.Dyac;
                    doc_page.SelectSingleNode(sel_page + "/FreeSync").InnerText = CurrentPage.FreeSync;
                    doc_page.SelectSingleNode(sel_page + "/Minute").InnerText = CurrentPage.Minute;
                    doc_page.SelectSingleNode(sel_page + "/Second").InnerText = CurrentPage.Second;
                    doc_page.SelectSingleNode(sel_page + "/tag").InnerText = CurrentPage.tag;
                    doc_page.SelectSingleNode(sel_page + "/LinkAP").InnerText = CurrentPage.Link_AP_Name;



                    doc_page.Save("GProfile.xml");
                }
                else
                {
                    string tmpstr = Lang_Obj.Get_Lang_Resource("Profile_name_conflict");
                    string ok_str = Lang_Obj.Get_Lang_Resource("OK");
                    string cancel_str = Lang_Obj.Get_Lang_Resource("Cancel");
                    if ((CusMsgBox(tmpstr, IconType.WARNING, BtnType.BTN_OK, ok_str, cancel_str, "-1") == true))
                    {
                        // Confirming the conflict message restores the name the row had before
                        // editing, so a later RestoreTxtEdit applies the old name.
                        add_text_title = xhdlist_org_item_title;
                    }
                }
            }

        }
        /// <summary>
        /// Copies each text change of a profile name box into add_text_title, which RestoreTxtEdit,
        /// Save2Xml and the conflict branch read. The handler must be attached only to a TextBox:
        /// for any other sender the as cast gives null and reading Text throws.
        /// </summary>
        private void KB0_text_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox KB_item_txt = sender as TextBox;
            add_text_title = KB_item_txt.Text;
        }

        private void KB0_text_KeyDown(object sender, KeyEventArgs e)
        {
        }
        //----------------------------------------------  Main View End--------------------------------------------------------
        //----------------------------------------------------------------------------------------------------------------------
        //-------------------------------------------------- gaming profile start ------------

        /// <summary>
        ///  Starts watching for process start events.
        /// </summary>
        private void WaitForProcess()
        {
            // Any exception from detaching, attaching or Start is swallowed, and the method
            // returns without signaling failure, so process-start events may never arrive.
            try
            {
                // The handler is removed before it is attached, so a second call (a profile
                // import after the load) leaves startWatch_EventArrived attached once.
                startWatch.EventArrived -= new EventArrivedEventHandler(startWatch_EventArrived);
                startWatch.EventArrived += new EventArrivedEventHandler(startWatch_EventArrived);
                startWatch.Start();
            }
            catch
            {
                return;
            }
        }
        //-------------------------------------------------- gaming profile end ------------

    }
}
