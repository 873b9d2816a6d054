/*
 * Lets the user draw a crosshair on a 72 × 72 grid of 7-pixel labels, keep it in per-style files
 * and upload it to a monitor through one of three native bridge libraries. Window_Loaded restores
 * cell flags from <StyleNum>.dat and <StyleNum>.bin into can_list, and CreateButton builds the
 * labels from them. The mouse handlers paint and erase cells. They recognise painted cells by
 * reference comparison with Crosshair_color, and the palette handler swaps brushes and background
 * when white is involved. Preview saves the files, cuts the grid into 24 tiles of 12 × 18 bits and
 * starts DoCVWork, which packs each tile into 27 bytes and sends it with preview_crosshair between
 * two Crosshair_ON_OFF commands. VIA_Realtek picks the transport; StyleNum must be set before the
 * window loads, and the device fields before a save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Management;
using System.Reflection;
using Microsoft.Win32;
using picker;
using System.Windows.Media.Imaging;
using QUALAFEN.Helper;

namespace QUALAFEN {
    /// <summary>
    /// Crosshair.xaml 的互動邏輯
    /// </summary>
    public partial class Crosshair : Window
    {
        /// <summary>
        /// Win32 SetDllDirectory, which adds a folder to the search path Windows uses when the
        /// native DLLs below are loaded.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetDllDirectory")]
        public static extern bool SetDllDirectory(string PathName);

        /// <summary>
        /// Realtek HID library; SetOSDCross and preview_crosshair use Open_mutiHID and HID_i2cwrite
        /// from it when VIA_Realtek is 1, addressing the device by dev_realtek.
        /// </summary>
        [DllImport("RtHIDLib.dll", EntryPoint = "Open_HID", CallingConvention = CallingConvention.Cdecl)]
        private static extern bool Open_HID(ushort vendor_id, ushort product_id);

        [DllImport("RtHIDLib.dll", EntryPoint = "HID_i2cread", CallingConvention = CallingConvention.Cdecl)]
        private static extern int HID_i2cread(UInt32 dwRegAddr, byte byRegAddrLen, IntPtr pBuffer, byte byBufferLen, byte bySlaveAddr, byte bySpeed,UInt32 dwTimeout);

        [DllImport("RtHIDLib.dll", EntryPoint = "HID_i2cwrite", CallingConvention = CallingConvention.Cdecl)]
        private static extern int HID_i2cwrite(IntPtr pBuffer, byte byBufferLen, byte bySlaveAddr, byte bySpeed);

        [DllImport("RtHIDLib.dll", EntryPoint = "Close_HID", CallingConvention = CallingConvention.Cdecl)]
        private static extern void Close_HID();

        [DllImport("RtHIDLib.dll", EntryPoint = "Get_mutiHID", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Get_mutiHID(ushort vendor_id, ushort product_id);

        [DllImport("RtHIDLib.dll", EntryPoint = "Open_mutiHID", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Open_mutiHID(int mutiHIDindex);

        /// <summary>
        /// VIA library; G_usb_control_msg carries every send when VIA_Realtek is 0, using the
        /// handle in dev.
        /// </summary>
        [DllImport("VIALib.dll", EntryPoint = "G_usb_init", CallingConvention = CallingConvention.Cdecl)]
        private static extern void G_usb_init();

        [DllImport("VIALib.dll", EntryPoint = "G_usb_find_busses", CallingConvention = CallingConvention.Cdecl)]
        private static extern int G_usb_find_busses();

        [DllImport("VIALib.dll", EntryPoint = "G_usb_find_devices", CallingConvention = CallingConvention.Cdecl)]
        private static extern int G_usb_find_devices();

        [DllImport("VIALib.dll", EntryPoint = "G_Check_Device", CallingConvention = CallingConvention.Cdecl)]
        private static extern unsafe IntPtr* G_Check_Device(UInt16 VID, UInt16 PID);

        [DllImport("VIALib.dll", EntryPoint = "G_usb_control_msg", CallingConvention = CallingConvention.Cdecl)]
        private static extern int G_usb_control_msg(IntPtr dev, int requesttype, int request, int value, int index, IntPtr bytes, int size, int timeout);

        [DllImport("VIALib.dll", EntryPoint = "G_usb_close", CallingConvention = CallingConvention.Cdecl)]
        private static extern int G_usb_close(IntPtr dev);

        /// <summary>
        /// Genesys library; Gen_SetOSD carries every send when VIA_Realtek is 2, using the hub
        /// index in dev_genesys.
        /// </summary>
        [DllImport("GenLib.dll", EntryPoint = "Gen_NovaFlash", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Gen_NovaFlash(int iHubIndex, string filename, int ISPFlash, int Model);
        
        [DllImport("GenLib.dll", EntryPoint = "Gen_init", CallingConvention = CallingConvention.Cdecl)]
        private static extern int Gen_init();

        [DllImport("GenLib.dll", EntryPoint = "Gen_SetOSD", CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean Gen_SetOSD(int iHubIndex, IntPtr bytes, int size);

        [DllImport("GenLib.dll", EntryPoint = "Gen_GetOSD", CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean Gen_GetOSD(int iHubIndex, IntPtr bytes, int size, IntPtr return_value, int rtn_length);

        [DllImport("GenLib.dll", EntryPoint = "Gen_Close", CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean Gen_Close();


        /// <summary>
        /// Device handle passed to G_usb_control_msg on the VIA_Realtek == 0 path.
        /// </summary>
        public IntPtr dev;

        /// <summary>
        /// Index passed to Open_mutiHID; a value of -1 makes the Realtek path in SetOSDCross,
        /// preview_crosshair and DoCVWork skip every transfer.
        /// </summary>
        public int dev_realtek;

        /// <summary>
        /// Hub index handed to Gen_SetOSD when VIA_Realtek is 2.
        /// </summary>
        public int dev_genesys;
        
        /// <summary>
        /// Selects the transport: 1 sends through the Realtek HID calls, 0 through
        /// G_usb_control_msg and 2 through Gen_SetOSD; any other value still builds frames and
        /// pauses but sends nothing.
        /// </summary>
        public int VIA_Realtek;

        /// <summary>
        /// When 1, DoCVWork stops timer1 for the duration of an upload, and DoCVWork and
        /// AfterCVWork start it again afterwards.
        /// </summary>
        public int timer1_is_running;

        public byte Cross_Index { get; set; }

        public string CrossFileName { get; set; }

        /// <summary>
        /// Style slot being edited: it names the files &lt;n&gt;.dat and &lt;n&gt;.bin and is sent
        /// as the style byte of every bitmap frame. It is also written as a single byte, so values
        /// over 255 make Convert.ToByte throw OverflowException.
        /// </summary>
        public int StyleNum { get; set; }

        /// <summary>
        /// Offsets added to every label position; CreateButton resets both to 0 before placing
        /// cells.
        /// </summary>
        private int startTop;

        private int startLeft;

        /// <summary>
        /// Grid size in cells, set by CreateButton; the mouse handlers loop over row × col label
        /// names to hit-test.
        /// </summary>
        private int row;

        private int col;

        /// <summary>
        /// Labels gathered from MyCanvas in the order CreateButton added them, so the cell at row
        /// r, column c sits at index r * 72 + c. BoldPaint, BoldRease, Preview and Export_file all
        /// depend on that order.
        /// </summary>
        private List<Label> btnList;

        /// <summary>
        /// Set to 1 by a left press that hits a cell and cleared on left release; while it is 1,
        /// MyCanvas_MouseMove paints under the pointer.
        /// </summary>
        private int mouse_down_flag;

        /// <summary>
        /// Set to 1 by a right press that erased a crosshair cell; while it is 1,
        /// MyCanvas_MouseMove erases under the pointer. Both the right-button-up handler and the
        /// preview left-button-up handler clear it.
        /// </summary>
        private int mouse_down_flag_right;


        /// <summary>
        /// Window-to-canvas offset in pixels, taken as bord.Margin plus 4 once the grid is built; a
        /// window-relative mouse position minus these gives canvas pixels.
        /// </summary>
        private int border_x;
        private int border_y;
        private Thickness border_xy;

        /// <summary>
        /// 1 while the grid background is black with white borders (set by Clear2Black), 0 while it
        /// is white (set by Clear2White); erasing paints whichever background is current.
        /// </summary>
        private int white_flag;

        /// <summary>
        /// Read only on the VIA_Realtek == 2 path; unless set, it is 0 and no wait happens.
        /// </summary>
        public int genesys_delay { get; set; }

        /// <summary>
        /// Cell size in pixels and also the step used in label names, so the cell at row i, column
        /// j is named x_{7i}_{7j}; row 2, column 3 is x_14_21.
        /// </summary>
        private int gap = 7;

        /// <summary>
        /// Brush of painted cells. Cells are recognised by comparing Background with == against
        /// this field, which for Brush is reference equality, so only this very instance counts as
        /// painted and another brush of equal color does not.
        /// </summary>
        private Brush Crosshair_color = Brushes.Red;

        /// <summary>
        /// Brush that ChangeColor searches for when recolouring painted cells; Color_Click_1 sets
        /// it to the outgoing Crosshair_color just before choosing the new one.
        /// </summary>
        private Brush Crosshair_former_color = Brushes.Red;

        private List<byte[]> Cross_hair27bytes = new List<byte[]>();

        private Lang Lang_Obj;

        /// <summary>
        /// Palette number sent in every bitmap frame and stored in the .dat and exported files;
        /// MapColor maps 0 to 15 to brushes, and the default 10 maps to red, matching the initial
        /// Crosshair_color.
        /// </summary>
        private int color_index = 10;

        /// <summary>
        /// First eight bytes of an imported file: six header bytes, a style byte and a color byte.
        /// </summary>
        private byte[] ImportData = new byte[10];

        /// <summary>
        /// The two bytes of the .dat file, style number then color index; Import_file overwrites
        /// only the color byte.
        /// </summary>
        private byte[] myData = new byte[2];

        /// <summary>
        /// One flag per cell, 72 × 72 = 5184, loaded from .bin or an imported file; CreateButton
        /// paints cells whose flag is 1 with FileColor. Entries keep their values until a later
        /// load overwrites them.
        /// </summary>
        private byte[] can_list = new byte[5184];

        /// <summary>
        /// 0 when the last load produced a valid color; only then does CreateButton make FileColor
        /// the drawing color.
        /// </summary>
        private int load_file_fail;

        /// <summary>
        /// Set to 1 by DoCVWork when its upload sequence has finished.
        /// </summary>
        private int load_finish;

        /// <summary>
        /// Guard that a mouse or color handler sets to 1 while it changes cells; each handler only
        /// runs its body when the flag is 0 and resets it to 0 before leaving.
        /// </summary>
        private int change_color_flag;

        public DispatcherTimer timer1 = new DispatcherTimer();
        /// <summary>
        /// Tick count shown in progress_upload; Preview resets it to 0 and each tick of timerLoad
        /// adds 1.
        /// </summary>
        private int sec;

        private DispatcherTimer timerLoad = new DispatcherTimer();

        /// <summary>
        /// Brush picked by MapColor from a stored color index; CreateButton paints loaded cells
        /// with it.
        /// </summary>
        private SolidColorBrush FileColor;

        /// <summary>
        /// Bitmap tiles built by Preview: entry m is a 12-wide, 18-tall block of cells stored row
        /// by row in 216 bits. Each Preview call appends 24 arrays, and indices 0 to 23 are the
        /// ones filled and sent.
        /// </summary>
        private List<BitArray> bmp_ary = new List<BitArray>();

        /// <summary>
        /// Creates the language object and sets the localized captions; the grid itself is built
        /// later in Window_Loaded, because it depends on StyleNum.
        /// </summary>
        public Crosshair()
        {

            InitializeComponent();




            if (Lang_Obj == null) { Lang_Obj = new Lang(); }
            else { Lang_Obj.Get_Lang_Resource_File(); }


            Export.Content = Lang_Obj.Get_Lang_Resource("export_label");
            Import.Content = Lang_Obj.Get_Lang_Resource("import_label");
            Clear_Panel.Content = Lang_Obj.Get_Lang_Resource("clear_label");
            PreviewBtn.Content = Lang_Obj.Get_Lang_Resource("crosssave_label");
            cross_note.Content = Lang_Obj.Get_Lang_Resource("cross_edit");


        }


        /// <summary>
        /// Rebuilds the grid as x columns by y rows of 7-pixel labels, painting a cell with
        /// FileColor where can_list holds 1 and white elsewhere. Cells are added row by row, so the
        /// m-th label matches can_list[m]; every caller passes 72 by 72. After a successful load it
        /// also makes FileColor the drawing color.
        /// </summary>
        private void CreateButton(int x, int y)
        {
            if (MyCanvas == null)
                return;

            // Old labels are removed so that repeated loads replace the grid instead of stacking a
            // second one.
            MyCanvas.Children.Clear();
            col = x;
            row = y;
            double width = gap; double height = gap;
            startTop = 0;
            startLeft = 0;
            int m = 0;

            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < col; j++)
                {
                    Label button = new Label()
                    {
                        Width = width,
                        Height = height,
                    };
                    // The name encodes the cell's top and left pixel offsets; check_name_xy parses
                    // them back for hit testing.
                    button.Name = "x_" + (i * gap).ToString() + "_" + (j * gap).ToString();
                    button.BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                    button.BorderBrush = Brushes.Black;
                    button.Background = Brushes.White;
                    if (can_list[m] == 1) { button.Background = FileColor; }
                    Canvas.SetTop(button, i * width + 0.2 + startTop);
                    Canvas.SetLeft(button, j * height + 0.2 + startLeft);
                    MyCanvas.Children.Add(button);
                    m++;
                }
            }
            // Collected after all labels exist, so btnList order equals creation order and index m
            // equals can_list index m.
            btnList = GetLogicalChildCollection<Label>(MyCanvas);
            if (load_file_fail == 0)
            {
                select_color.Background = FileColor;
                select_color.Foreground = FileColor;
                Crosshair_color = FileColor;

                // Color 9 is the #fefefe brush from MapColor. ChangWhite2Temp moves painted cells
                // and Crosshair_color onto a fresh #fefefe brush, and Clear2Black turns the white
                // background black, so the near-white crosshair is visible.
                if (myData[1] == 9)
                {
                   
                        ChangWhite2Temp();
                        Clear2Black();
                    
                   

                }
            }
        }

        /// <summary>
        /// Hit test that parses the two numbers from a label name such as x_14_21 and returns true
        /// when x lies in [14, 21] and y in [21, 28], bounds included. Callers pass the vertical
        /// canvas offset as x and the horizontal one as y, matching the name's top-then-left order.
        /// Because bounds are inclusive, a pixel on a shared edge such as 14 matches two
        /// neighbouring cells.
        /// </summary>
        public bool check_name_xy(string name, int x, int y)
        {
            string strRest = name;

            // i is the index just after the first underscore and j the index just before the last
            // one; for x_14_21, i = 2 and j = 3, so strTop is 14 and strRest becomes 21.
            int i = strRest.IndexOf("_") + 1;
            int j = strRest.LastIndexOf("_") - 1;

            string strTop = strRest.Substring(i, j - i + 1);
            //locate second '_'
            strRest = strRest.Substring(j + 2, strRest.Length - (j + 2));

            // int.Parse throws FormatException on a name without two numeric parts; the callers
            // build every name from the x_top_left pattern.
            if (int.Parse(strTop) <= x && x <= int.Parse(strTop) + gap)
            {
                if (int.Parse(strRest) <= y && y <= int.Parse(strRest) + gap)
                {
                    return true;
                }
            }
            return false;

        }




        /// <summary>
        /// While a left drag is active, paints the cell under the pointer, either a single cell or
        /// a 3 × 3 block in bold mode; while a right drag is active, erases the cell if it holds
        /// the crosshair brush. Unlike the press handlers it does not stop at the first hit, so on
        /// a cell edge both matching cells change.
        /// </summary>
        private void MyCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (change_color_flag == 0)
            {
                change_color_flag = 1;
                // The position is relative to the window. Subtracting border_x and border_y gives
                // canvas pixels, and negative results are clamped to 0, so points left of or above
                // the canvas hit the first row or column.
                double x = e.GetPosition(this).X;
                double y = e.GetPosition(this).Y;
                int x_1 = (int)x - border_x;
                int y_1 = (int)y - border_y;
                if (x_1 < 0) { x_1 = 0; }
                if (y_1 < 0) { y_1 = 0; }
                // The raw window position shown here is the text Window_MouseLeftButtonDown_1
                // compares with.
                string posi_xy = x.ToString() + " , " + y.ToString();
                canvas_xy.Content = posi_xy;

                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        string str;
                        str = "x_" + (i * gap).ToString() + "_" + (j * gap).ToString();

                        // Example: canvas point x_1 = 20, y_1 = 15 matches only x_14_14, row 2,
                        // column 2, which is label index 2 * 72 + 2 = 146.
                        if (check_name_xy(str, y_1, x_1) == true)
                        {
                            // The label is found by comparing names across the whole list.
                            for (int xx = 0; xx < btnList.Count; xx++)
                            {

                                if (btnList[xx].Name == str && mouse_down_flag == 1)
                                {
                                    if (select_thin.IsChecked == true)
                                    {
                                        btnList[xx].Foreground = Crosshair_color;
                                        btnList[xx].Background = Crosshair_color;
                                        btnList[xx].BorderBrush = Brushes.Black;

                                        btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                                    }
                                    else
                                    {
                                        BoldPaint(xx);
                                    }
                                }
                                else if (btnList[xx].Name == str && mouse_down_flag_right == 1)
                                {
                                    // Only cells holding the exact crosshair brush are erased;
                                    // background cells are left alone.
                                    if (btnList[xx].Background == Crosshair_color)
                                    {
                                        if (white_flag == 1)
                                        {
                                            if (select_thin.IsChecked == true)
                                            {
                                                btnList[xx].Foreground = Brushes.Black;
                                                btnList[xx].Background = Brushes.Black;
                                                btnList[xx].BorderBrush = Brushes.White;
                                            }
                                            else
                                            {
                                                BoldRease(xx, Brushes.Black, Brushes.White);
                                            }
                                        }
                                        else
                                        {
                                            if (select_thin.IsChecked == true)
                                            {
                                                btnList[xx].Foreground = Brushes.White;
                                                btnList[xx].Background = Brushes.White;
                                                btnList[xx].BorderBrush = Brushes.Black;

                                            }
                                            else
                                            {
                                                BoldRease(xx, Brushes.White, Brushes.Black);
                                            }
                                        }
                                        // The erased cell gets the thicker right and bottom border
                                        // that cleared cells also use.
                                        btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);
                                    }
                                }
                            }
                        }
                    }

                }
                change_color_flag = 0;
            }

        }

        /// <summary>
        /// Walks the logical tree below parent depth first and returns every T found, each parent
        /// before its children; for MyCanvas this yields the labels in Children order.
        /// </summary>
        public static List<T> GetLogicalChildCollection<T>(object parent) where T : DependencyObject
        {
            List<T> logicalCollection = new List<T>();
            GetLogicalChildCollection(parent as DependencyObject, logicalCollection);
            return logicalCollection;
        }

        /// <summary>
        /// Recursive helper; logical children that are not DependencyObjects, such as string
        /// content, are skipped.
        /// </summary>
        private static void GetLogicalChildCollection<T>(DependencyObject parent, List<T> logicalCollection) where T : DependencyObject
        {

            IEnumerable children = LogicalTreeHelper.GetChildren(parent);

            foreach (object child in children)
            {
                if (child is DependencyObject)
                {
                    DependencyObject depChild = child as DependencyObject;
                    if (child is T)
                    {
                        logicalCollection.Add(child as T);
                    }
                    GetLogicalChildCollection(depChild, logicalCollection);
                }
            }
        }

        /// <summary>
        /// Erases a 3 × 3 block centred on cell xx with the given fill and border brushes, assuming
        /// 72 cells per row. Neighbours at xx ± 1, ± 71, ± 72 and ± 73 are skipped when they fall
        /// outside the list or would wrap to the other edge of the grid. Unlike the thin erase, it
        /// repaints the neighbours whatever brush they currently hold.
        /// </summary>
        private void BoldRease(int xx, Brush fill, Brush border)
        {
            btnList[xx].Foreground = fill;
            btnList[xx].Background = fill;
            btnList[xx].BorderBrush = border;
            btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);

            // Right neighbour, skipped when xx is in the last column: for xx = 71, (71 + 1) % 72
            // is 0.
            if (xx + 1 < btnList.Count)
                if (((xx + 1) % 72) != 0)
                {
                    btnList[xx + 1].Foreground = fill;
                    btnList[xx + 1].Background = fill;
                    btnList[xx + 1].BorderBrush = border;
                    btnList[xx + 1].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
            // Left neighbour, skipped when xx is in the first column.
            if (xx - 1 >= 0)
                if (((xx - 1 + 1) % 72) != 0)
                {
                    btnList[xx - 1].Foreground = fill;
                    btnList[xx - 1].Background = fill;
                    btnList[xx - 1].BorderBrush = border;
                    btnList[xx - 1].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
            // Below left; skipped for first-column cells, where xx + 71 would be the last cell of
            // the same row. For xx = 71 it is 142, row 1, column 70.
            if (xx + 71 < btnList.Count)
                if (((xx + 71 + 1) % 72) != 0)
                {
                    btnList[xx + 71].Foreground = fill;
                    btnList[xx + 71].Background = fill;
                    btnList[xx + 71].BorderBrush = border;
                    btnList[xx + 71].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
            // Directly below; only the list bound matters.
            if (xx + 72 < btnList.Count)
            {
                btnList[xx + 72].Foreground = fill;
                btnList[xx + 72].Background = fill;
                btnList[xx + 72].BorderBrush = border;
                btnList[xx + 72].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
            }
            // Below right; skipped for last-column cells, where xx + 73 would be the first cell
            // two rows down (71 + 73 = 144, row 2, column 0).
            if (xx + 73 < btnList.Count)
                if (((xx + 73) % 72) != 0)
                {
                    btnList[xx + 73].Foreground = fill;
                    btnList[xx + 73].Background = fill;
                    btnList[xx + 73].BorderBrush = border;
                    btnList[xx + 73].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
            // Above right; skipped for last-column cells, where xx - 71 would be the first cell of
            // the same row.
            if (xx - 71 >= 0)
                if (((xx - 71) % 72) != 0)
                {
                    btnList[xx - 71].Foreground = fill;
                    btnList[xx - 71].Background = fill;
                    btnList[xx - 71].BorderBrush = border;
                    btnList[xx - 71].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }

            // Directly above; only the list bound matters.
            if (xx - 72 >= 0)
            {
                btnList[xx - 72].Foreground = fill;
                btnList[xx - 72].Background = fill;
                btnList[xx - 72].BorderBrush = border;
                btnList[xx - 72].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
            }
            // Above left; skipped for first-column cells, where xx - 73 would be the last cell two
            // rows up (144 - 73 = 71).
            if (xx - 73 >= 0)
                if (((xx - 73 + 1) % 72) != 0)
                {
                    btnList[xx - 73].Foreground = fill;
                    btnList[xx - 73].Background = fill;
                    btnList[xx - 73].BorderBrush = border;
                    btnList[xx - 73].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }

        }

        /// <summary>
        /// Same 3 × 3 pattern and edge tests as BoldRease, painting with Crosshair_color and black
        /// borders. Near corners fewer cells change: for xx = 0 only cells 0, 1, 72 and 73 are
        /// painted.
        /// </summary>
        private void BoldPaint(int xx)
        {
            btnList[xx].Foreground = Crosshair_color;
            btnList[xx].Background = Crosshair_color;
            btnList[xx].BorderBrush = Brushes.Black;
            btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);

            if (xx + 1 < btnList.Count)
                if (((xx + 1) % 72) != 0)
                {
                    btnList[xx + 1].Foreground = Crosshair_color;
                    btnList[xx + 1].Background = Crosshair_color;
                    btnList[xx + 1].BorderBrush = Brushes.Black;
                    btnList[xx + 1].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
            if (xx - 1 >= 0)
                if (((xx - 1 + 1) % 72) != 0)
                {
                    btnList[xx - 1].Foreground = Crosshair_color;
                    btnList[xx - 1].Background = Crosshair_color;
                    btnList[xx - 1].BorderBrush = Brushes.Black;
                    btnList[xx - 1].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
            if (xx + 71 < btnList.Count)
                if (((xx + 71 + 1) % 72) != 0)
                {
                    btnList[xx + 71].Foreground = Crosshair_color;
                    btnList[xx + 71].Background = Crosshair_color;
                    btnList[xx + 71].BorderBrush = Brushes.Black;
                    btnList[xx + 71].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
            if (xx + 72 < btnList.Count)
            {
                btnList[xx + 72].Foreground = Crosshair_color;
                btnList[xx + 72].Background = Crosshair_color;
                btnList[xx + 72].BorderBrush = Brushes.Black;
                btnList[xx + 72].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
            }
            if (xx + 73 < btnList.Count)
                if (((xx + 73) % 72) != 0)
                {
                    btnList[xx + 73].Foreground = Crosshair_color;
                    btnList[xx + 73].Background = Crosshair_color;
                    btnList[xx + 73].BorderBrush = Brushes.Black;
                    btnList[xx + 73].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
            if (xx - 71 >= 0)
                if (((xx - 71) % 72) != 0)
                {
                    btnList[xx - 71].Foreground = Crosshair_color;
                    btnList[xx - 71].Background = Crosshair_color;
                    btnList[xx - 71].BorderBrush = Brushes.Black;
                    btnList[xx - 71].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }

            if (xx - 72 >= 0)
            {
                btnList[xx - 72].Foreground = Crosshair_color;
                btnList[xx - 72].Background = Crosshair_color;
                btnList[xx - 72].BorderBrush = Brushes.Black;
                btnList[xx - 72].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
            }
            if (xx - 73 >= 0)
                if (((xx - 73 + 1) % 72) != 0)
                {
                    btnList[xx - 73].Foreground = Crosshair_color;
                    btnList[xx - 73].Background = Crosshair_color;
                    btnList[xx - 73].BorderBrush = Brushes.Black;
                    btnList[xx - 73].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                }
        }

        /// <summary>
        /// Resets both drag flags, then paints the first cell whose bounds contain the press point
        /// and starts a paint drag. A press that hits no cell leaves both flags at 0, so the
        /// following moves paint nothing.
        /// </summary>
        private void MyCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (change_color_flag == 0)
            {
                change_color_flag = 1;
                mouse_down_flag = 0;
                mouse_down_flag_right = 0;
                double x = e.GetPosition(this).X;
                double y = e.GetPosition(this).Y;
                int x_1 = (int)x - border_x;
                int y_1 = (int)y - border_y;
                if (x_1 < 0) { x_1 = 0; }
                if (y_1 < 0) { y_1 = 0; }
                string posi_xy = x.ToString() + " , " + y.ToString();
                canvas_xy.Content = posi_xy;

                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        string str;
                        str = "x_" + (i * gap).ToString() + "_" + (j * gap).ToString();
                        if (check_name_xy(str, y_1, x_1) == true)
                        {
                            for (int xx = 0; xx < (btnList.Count); xx++)
                            {
                                if (btnList[xx].Name == str)
                                {
                                    if (select_thin.IsChecked == true)
                                    {
                                        btnList[xx].Foreground = Crosshair_color;
                                        btnList[xx].Background = Crosshair_color;
                                        btnList[xx].BorderBrush = Brushes.Black;

                                        btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.5, 0.5);
                                    }
                                    else
                                    {
                                        BoldPaint(xx);
                                    }
                                    mouse_down_flag = 1;
                                    mouse_down_flag_right = 0;
                                    // The guard must be cleared before this early return, or every
                                    // later mouse and color handler would skip its work.
                                    change_color_flag = 0;
                                    return;
                                }

                            }

                        }
                    }
                }
                change_color_flag = 0;

            }

        }

        /// <summary>
        /// Ends a paint drag started by MyCanvas_MouseLeftButtonDown.
        /// </summary>
        private void MyCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (change_color_flag == 0)
            {
                change_color_flag = 1;

                if (mouse_down_flag == 1)
                {
                    mouse_down_flag = 0;
                }
                change_color_flag = 0;
            }



        }

        /// <summary>
        /// Switches the background back to white. Any cell holding Brushes.Black is changed,
        /// crosshair or not, so callers first move the crosshair onto a temporary brush; the outer
        /// border turns black and white_flag drops to 0.
        /// </summary>
        private void Clear2White()
        {
            for (int xx = 0; xx < btnList.Count; xx++)
            {

                if (btnList[xx].Background == Brushes.Black)
                {
                    btnList[xx].Foreground = Brushes.Yellow;
                    btnList[xx].Background = Brushes.White;
                    btnList[xx].BorderBrush = Brushes.Black;
                    btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);
                }

            }
            bord.BorderBrush = Brushes.Black;
            MyCanvas.InvalidateVisual();
            white_flag = 0;

        }


        /// <summary>
        /// Mirror of Clear2White: every Brushes.White cell turns black with a white border, the
        /// outer border turns white and white_flag becomes 1, so a white crosshair stands out.
        /// </summary>
        private void Clear2Black()
        {
            for (int xx = 0; xx < btnList.Count; xx++)
            {

                if (btnList[xx].Background == Brushes.White)
                {
                    btnList[xx].Foreground = Brushes.Yellow;
                    btnList[xx].Background = Brushes.Black;
                    btnList[xx].BorderBrush = Brushes.White;
                    btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);
                }

            }
            bord.BorderBrush = Brushes.White;
            MyCanvas.InvalidateVisual();
            white_flag = 1;
        }




        /// <summary>
        /// XOR of the first dwSize bytes of buffer. Example: 0x51, 0x84, 0x03 gives 0x51 ^ 0x84 =
        /// 0xD5, then 0xD5 ^ 0x03 = 0xD6. XOR of bytes never exceeds 8 bits, so the final cast
        /// loses nothing.
        /// </summary>
        private byte Calculate_XOR_CheckSum(byte[] buffer, UInt32 dwSize)
        {
            UInt16 wXORCksum = 0;
            UInt32 i;

            for (i = 0; i < dwSize; i++)
            {
                wXORCksum = (UInt16)(wXORCksum ^ buffer[i]);
            }

            return (byte)(wXORCksum);

        }



        public void GetCurrentQuickSWUp()
        {



        }

        /// <summary>
        /// Shows one message box per label whose Foreground is Brushes.Red, giving that label's
        /// index in btnList.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            GetCurrentQuickSWUp();

            for (int xx = 0; xx < (btnList.Count); xx++)
            {
                if (btnList[xx].Foreground == Brushes.Red)
                {
                    string buffer = xx.ToString();
                    MessageBox.Show(buffer);
                }
            }



        }

        /// <summary>
        /// Erases the first hit cell only if it holds Crosshair_color, and only then starts an
        /// erase drag; pressing on the background does nothing, so a right drag must begin on the
        /// crosshair to erase.
        /// </summary>
        private void MyCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (change_color_flag == 0)
            {
                change_color_flag = 1;
                mouse_down_flag_right = 0;
                mouse_down_flag = 0;

                double x = e.GetPosition(this).X;
                double y = e.GetPosition(this).Y;
                int x_1 = (int)x - border_x;
                int y_1 = (int)y - border_y;
                if (x_1 < 0) { x_1 = 0; }
                if (y_1 < 0) { y_1 = 0; }
                string posi_xy = x.ToString() + " , " + y.ToString();
                canvas_xy.Content = posi_xy;

                for (int i = 0; i < row; i++)
                {
                    for (int j = 0; j < col; j++)
                    {
                        string str;
                        str = "x_" + (i * gap).ToString() + "_" + (j * gap).ToString();
                        if (check_name_xy(str, y_1, x_1) == true)
                        {
                            for (int xx = 0; xx < (btnList.Count); xx++)
                            {
                                if (btnList[xx].Name == str)
                                {
                                    if (btnList[xx].Background == Crosshair_color)
                                    {
                                        // The background decides the erase color: black with white
                                        // borders when white_flag is 1, white with black borders
                                        // otherwise.
                                        if (white_flag == 1)
                                        {
                                            if (select_thin.IsChecked == true)
                                            {
                                                btnList[xx].Foreground = Brushes.Black;
                                                btnList[xx].Background = Brushes.Black;
                                                btnList[xx].BorderBrush = Brushes.White;
                                            }
                                            else
                                            {
                                                BoldRease(xx, Brushes.Black, Brushes.White);
                                            }
                                        }
                                        else
                                        {
                                            if (select_thin.IsChecked == true)
                                            {
                                                btnList[xx].Foreground = Brushes.White;
                                                btnList[xx].Background = Brushes.White;
                                                btnList[xx].BorderBrush = Brushes.Black;
                                            }
                                            else
                                            {
                                                BoldRease(xx, Brushes.White, Brushes.Black);
                                            }
                                        }
                                        btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);
                                        mouse_down_flag_right = 1;
                                        mouse_down_flag = 0;
                                        change_color_flag = 0;
                                        return;
                                    }
                                }

                            }

                        }
                    }
                }
                change_color_flag = 0;

            }

        }

        /// <summary>
        /// Ends an erase drag started by MyCanvas_MouseRightButtonDown.
        /// </summary>
        private void MyCanvas_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (change_color_flag == 0)
            {
                change_color_flag = 1;

                if (mouse_down_flag_right == 1)
                {
                    mouse_down_flag_right = 0;
                }
                change_color_flag = 0;
            }



        }

        /// <summary>
        /// Shows the pointer position relative to the window in window_xy.
        /// </summary>
        private void Window_MouseMove_1(object sender, MouseEventArgs e)
        {
           double x = e.GetPosition(this).X;
           double y = e.GetPosition(this).Y;
           string posi_xy = x.ToString() + " , " + y.ToString();
           window_xy.Content = posi_xy;

        }

        /// <summary>
        /// canvas_xy holds the last canvas hit position, and the canvas handler runs first as the
        /// event bubbles. When the texts match, the click began on the canvas and is not treated as
        /// a window drag.
        /// </summary>
        private void Window_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            double x = e.GetPosition(this).X;
            double y = e.GetPosition(this).Y;
            string posi_xy = x.ToString() + " , " + y.ToString();

            window_xy.Content = posi_xy;
            string posi_xyy = canvas_xy.Content.ToString();
            if (posi_xy != posi_xyy) {
                base.OnMouseLeftButtonDown(e);
                this.DragMove();
            }



        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            base.Close();

        }

        /// <summary>
        /// Tunnelling handler that runs before MyCanvas_MouseLeftButtonUp and clears the erase-drag
        /// flag on a left release over the canvas.
        /// </summary>
        private void MyCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (change_color_flag == 0)
            {
                change_color_flag = 1;

                if (mouse_down_flag_right == 1)
                {
                    mouse_down_flag_right = 0;
                }
                change_color_flag = 0;
            }
        }

        /// <summary>
        /// Moves every cell holding Crosshair_color onto a newly created #fefefe brush and makes
        /// that brush the crosshair color, choosing border colors from white_flag. Since brushes
        /// compare by reference, these cells are then told apart from Brushes.White background
        /// cells although they look alike.
        /// </summary>
        public void ChangWhite2Temp()
        {
            Brush mybrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#fefefe"));
            for (int xx = 0; xx < btnList.Count; xx++)
            {
                if (btnList[xx].Background == Crosshair_color)
                {
                    btnList[xx].Foreground = Brushes.Yellow;
                    btnList[xx].Background = mybrush;

                    if (white_flag == 1)
                        btnList[xx].BorderBrush = Brushes.White;
                    else
                        btnList[xx].BorderBrush = Brushes.Black;

                    btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);

                }

            }
            MyCanvas.InvalidateVisual();

            Crosshair_color = mybrush;

        }

        /// <summary>
        /// Same move onto a fresh #010101 brush, so the crosshair no longer holds Brushes.Black or
        /// any brush that Clear2Black or ChangeColor looks for; borders are set black here whatever
        /// white_flag is.
        /// </summary>
        public void ChangBlack2Temp()
        {
            Brush mybrush1 = (SolidColorBrush)(new BrushConverter().ConvertFrom("#010101"));
            for (int xx = 0; xx < btnList.Count; xx++)
            {
                if (btnList[xx].Background == Crosshair_color)
                {
                    btnList[xx].Foreground = Brushes.Yellow;
                    btnList[xx].Background = mybrush1;
                    btnList[xx].BorderBrush = Brushes.Black;
                    btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);
                }

            }

            MyCanvas.InvalidateVisual();

            Crosshair_color = mybrush1;

        }


        /// <summary>
        /// Repaints every cell holding Crosshair_former_color with Crosshair_color. If the former
        /// brush were also the background brush, the whole grid would change, which is why
        /// Color_Click_1 parks the crosshair on a temporary brush before a background swap.
        /// </summary>
        public void ChangeColor()
        {

            for (int xx = 0; xx < btnList.Count; xx++)
            {
                if (btnList[xx].Background == Crosshair_former_color)
                {
                    btnList[xx].Foreground = Crosshair_color;
                    btnList[xx].Background = Crosshair_color;
                    btnList[xx].BorderBrush = Brushes.Black;
                    btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);
                }
            }

            MyCanvas.InvalidateVisual();


        }

        /// <summary>
        /// Handles a palette button: its name minus the first two characters is parsed as
        /// color_index, and the button's brush becomes the crosshair color. Picking Brushes.White
        /// first parks the crosshair on a #010101 brush and blackens the background. Picking
        /// another color on a black background parks it on a #fefefe brush and whitens the
        /// background. ChangeColor then moves the parked or former cells to the new brush.
        /// </summary>
        private void Color_Click_1(object sender, RoutedEventArgs e)
        {
            if (change_color_flag == 0)
            {
                change_color_flag = 1;

                Button myButton = sender as Button;
                string temp_index = myButton.Name.Remove(0, 2);
                color_index = System.Convert.ToInt32(temp_index);
                select_color.Background = myButton.Background;
                select_color.Foreground = myButton.Foreground;

                // Compared by reference, so only a button whose Background is the shared
                // Brushes.White instance takes this path.
                if (myButton.Background == Brushes.White)
                {
                    ChangBlack2Temp();
                    Clear2Black();
                }
                else
                {
                    if (white_flag == 1)
                    {
                        ChangWhite2Temp();
                        Clear2White();
                    }
                }

                // Recorded after any temp swap, so it refers to the parked brush when one was
                // used.
                Crosshair_former_color = Crosshair_color;

                Crosshair_color = myButton.Background;
                ChangeColor();
                change_color_flag = 0;
            }
        }

        /// <summary>
        /// Clears every cell to the background: black with white borders when the crosshair is
        /// white or near-white, white with black borders otherwise. The #fefefe test compares Color
        /// values, not instances, and a brush that is not a SolidColorBrush fails it. white_flag is
        /// not changed here.
        /// </summary>
        private void Clear_Panel_Click(object sender, RoutedEventArgs e)
        {
            Brush mybrush = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFfefefe"));
            if ((Crosshair_color as SolidColorBrush)?.Color == ((SolidColorBrush)mybrush).Color || Crosshair_color == Brushes.White)
            {
                for (int xx = 0; xx < btnList.Count; xx++)
                {
                    btnList[xx].Background = Brushes.Black;
                    btnList[xx].BorderBrush = Brushes.White;
                    btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);
                }
            }
            else
            {
                for (int xx = 0; xx < btnList.Count; xx++)
                {
                    btnList[xx].Background = Brushes.White;
                    btnList[xx].BorderBrush = Brushes.Black;
                    btnList[xx].BorderThickness = new Thickness(0.5, 0.5, 0.7, 0.7);
                }
            }


            MyCanvas.InvalidateVisual();


        }

        /// <summary>
        /// Packs bools into a byte with the first element in the highest bit. Example: true, false,
        /// false, false, false, false, false, true gives 0x81; only the last eight elements survive
        /// the shifts.
        /// </summary>
        private byte encodebool(bool[] arr)
        {
            byte bits = 0;
            foreach (bool bit in arr)
            {
                bits <<= 1;
                if (bit) bits |= 1;
            }
            return bits;
        }

        public void ReverseRight2Left()
        {
        }

        /// <summary>
        /// Reorders a row of bits in 4-bit nibbles: the input is cut into 12-bit groups of three
        /// nibbles, each group's nibbles are reversed, then neighbouring nibbles are swapped in
        /// pairs. Across every six nibbles n0 to n5 the result is n1, n2, n5, n0, n3, n4, with bit
        /// order inside each nibble kept. A 216-bit tile gives 54 nibbles; other lengths must be a
        /// multiple of 24 bits and at most 216.
        /// </summary>
        public BitArray PackBoolsInByteArray2(BitArray bools)
        {
            List<BitArray> step = new List<BitArray>();
            List<BitArray> step2 = new List<BitArray>();
            List<BitArray> step3 = new List<BitArray>();
            List<BitArray> step4 = new List<BitArray>();
            BitArray finish = new BitArray(216);
            BitArray temp_bitAry = new BitArray(4);
            int p = 0;


            bool[] array_temp = new bool[216];

            int j = 0;
            int i = 0;
            // Cuts the input into 12-bit groups, one BitArray per group in step.
            for (i = 0; i < bools.Count;)
            {
                BitArray temp = new BitArray(12);
                j = 0;
                while (j < 12)
                {
                    temp[j] = bools[i];
                    array_temp[j] = bools[i];
                    j++;
                    i++;
                }

                step.Add(temp);
            }

            // Each 12-bit group becomes three 4-bit nibbles, in order, in step2.
            for (i = 0; i < step.Count; i++)
            {
                BitArray message = new BitArray(12);
                message = step[i];
                j = 0;
                while (j < 12)
                {
                    BitArray temp = new BitArray(4);
                    for (int k = 0; k < 4; k++)
                    {
                        temp[k] = message[j];
                        j++;
                    }
                    step2.Add(temp);
                }
            }
            j = 0;
            for (j = 0; j < step2.Count; j++)
            {
                BitArray temp = new BitArray(4);
                temp = step2[j];
                for (int k = 0; k < 4; k++)
                {
                    array_temp[k] = temp[k];
                }
            }
            j = 0;
            // j also advances twice inside the body, so each pass takes three nibbles and stores
            // them in reverse.
            for (j = 0; j < step2.Count; j++)
            {
                BitArray temp1 = new BitArray(4);
                BitArray temp2 = new BitArray(4);
                BitArray temp3 = new BitArray(4);
                temp1 = step2[j];
                j++;
                temp2 = step2[j];
                j++;
                temp3 = step2[j];
                step3.Add(temp3);
                step3.Add(temp2);
                step3.Add(temp1);
            }
            j = 0;
            for (j = 0; j < step3.Count; j++)
            {
                BitArray temp = new BitArray(4);
                temp = step3[j];
                for (int k = 0; k < 4; k++)
                {
                    array_temp[k] = temp[k];
                }
            }
            j = 0;
            // j advances once inside the body, so each pass takes two nibbles and stores them
            // swapped.
            for (j = 0; j < step3.Count; j++)
            {
                BitArray temp1 = new BitArray(4);
                BitArray temp2 = new BitArray(4);

                temp1 = step3[j];
                j++;
                temp2 = step3[j];
                step4.Add(temp2);
                step4.Add(temp1);

            }

            j = 50;
            for (j = 50; j < step4.Count; j++)
            {
                BitArray temp = new BitArray(4);
                temp = step4[j];
                for (int k = 0; k < 4; k++)
                {
                    array_temp[k] = temp[k];
                }
            }


            p = 0;
            j = 0;



            // Concatenates the reordered nibbles back into one 216-bit array.
            for (j = 0; j < step4.Count; j++)
            {
                for (int k = 0; k < 4; k++)
                {
                    finish[p] = step4[j][k];
                    array_temp[p] = finish[p];
                    p++;
                }
            }
            return (finish);
        }




        /// <summary>
        /// Packs bits eight at a time through encodebool, so input bit 0 becomes the top bit of
        /// byte 0; the output length rounds up, and a 216-bit tile gives 27 bytes. Each full group
        /// is written when the next one starts, and the last group after the loop.
        /// </summary>
        public byte[] PackBoolsInByteArray(BitArray bools)
        {
            int size = bools.Count;
            int endPos = (size >> 3);
            if ((size & 7) != 0) endPos++;
            byte[] bytes = new byte[endPos];
            int m = 0, o = 0;
            bool[] spare = new bool[8];
            int i;
            for (i = 0; i < bools.Count; i++)
            {
                if ((i % 8 == 0) && (i != 0))
                {
                    bytes[o] = encodebool(spare);
                    m = 0;
                    o++;
                }
                spare[m] = bools[i];
                m++;
            }
            if (i == bools.Count)
                bytes[o] = encodebool(spare);
            return bytes;
        }

        /// <summary>
        /// Same body as PackBoolsInByteArray, giving identical bytes for the same input.
        /// </summary>
        public byte[] PackBoolsInByteArray_R2(BitArray bools)
        {
            int size = bools.Count;
            int endPos = (size >> 3);
            if ((size & 7) != 0) endPos++;
            byte[] bytes = new byte[endPos];
            int m = 0, o = 0;
            bool[] spare = new bool[8];
            int i;
            for (i = 0; i < bools.Count; i++)
            {
                if ((i % 8 == 0) && (i != 0))
                {
                    bytes[o] = encodebool(spare);
                    m = 0;
                    o++;
                }
                spare[m] = bools[i];
                m++;
            }
            if (i == bools.Count)
                bytes[o] = encodebool(spare);
            return bytes;
        }




        /// <summary>
        /// Realtek variant of the tile packing. Each of the 24 tiles is read as 54 nibbles, the
        /// first bit weighted 8, and every six nibbles become three bytes, giving 27 bytes per
        /// tile. Each tile is sent through preview_crosshair followed by a 300 ms pause. Afterwards
        /// the bytes of tile k are also written to a file named r followed by k + 1 in the working
        /// directory.
        /// </summary>
        private void bmp_ary2bytes_RT()
        {
            byte[][] row_bytes = new byte[24][];
            List<byte> add_list = new List<byte>();
            int i;
            for (i = 0; i < 24; i++)
            {
                row_bytes[i] = new byte[27];
            }
            int num, i2;
            byte temp;
            int jj;
            for (i2 = 0; i2 < 24; i2++)
            {
                add_list.Clear();
                // Four bits are read per pass, with i advanced three times in the body and once in
                // the header, so a 216-bit tile yields 54 nibbles in add_list.
                for (num = bmp_ary[i2].Count, i = 0; i < num; i++)
                {
                    temp = 0;
                    if (true == bmp_ary[i2][i]) temp = 8;
                    i++;
                    if (true == bmp_ary[i2][i]) temp = (byte)(temp + 4);
                    i++;
                    if (true == bmp_ary[i2][i]) temp = (byte)(temp + 2);
                    i++;
                    if (true == bmp_ary[i2][i]) temp = (byte)(temp + 1);
                    add_list.Add(temp);
                }
                jj = 0;
                for (i = 0; i < 54; )
                {
                    // Within each six-nibble block the bytes are nibbles 4 and 5, then 2 and 3,
                    // then 0 and 1, the first of each pair in the high half. Example: nibbles 1,
                    // 2, 3, 4, 5, 6 become 0x56, 0x34, 0x12.
                    row_bytes[i2][jj] = add_list[i + 4];
                    row_bytes[i2][jj] = (byte)(row_bytes[i2][jj] << 4);
                    row_bytes[i2][jj] += add_list[i + 5];
                    jj++;
                    row_bytes[i2][jj] = add_list[i + 2];
                    row_bytes[i2][jj] = (byte)(row_bytes[i2][jj] << 4);
                    row_bytes[i2][jj] += add_list[i + 3];
                    jj++;
                    row_bytes[i2][jj] = add_list[i + 0];
                    row_bytes[i2][jj] = (byte)(row_bytes[i2][jj] << 4);
                    row_bytes[i2][jj] += add_list[i + 1];
                    i += 6;
                    jj++;
                }
                // The tile index goes out as the y argument.
                preview_crosshair((byte)(StyleNum), (byte)i2, row_bytes[i2]);
                // This runs on the worker thread, so the pause does not block the window.
                System.Threading.Thread.Sleep(300);
            }
            // FileMode.Create replaces any existing r1 to r24. All 24 files are opened first, then
            // each receives its 27 bytes and is closed in turn.
            BinaryWriter writeover1 = new BinaryWriter(new FileStream("r1", FileMode.Create));
            BinaryWriter writeover2 = new BinaryWriter(new FileStream("r2", FileMode.Create));
            BinaryWriter writeover3 = new BinaryWriter(new FileStream("r3", FileMode.Create));
            BinaryWriter writeover4 = new BinaryWriter(new FileStream("r4", FileMode.Create));
            BinaryWriter writeover5 = new BinaryWriter(new FileStream("r5", FileMode.Create));
            BinaryWriter writeover6 = new BinaryWriter(new FileStream("r6", FileMode.Create));
            BinaryWriter writeover7 = new BinaryWriter(new FileStream("r7", FileMode.Create));
            BinaryWriter writeover8 = new BinaryWriter(new FileStream("r8", FileMode.Create));
            BinaryWriter writeover9 = new BinaryWriter(new FileStream("r9", FileMode.Create));
            BinaryWriter writeover10 = new BinaryWriter(new FileStream("r10", FileMode.Create));
            BinaryWriter writeover11 = new BinaryWriter(new FileStream("r11", FileMode.Create));
            BinaryWriter writeover12 = new BinaryWriter(new FileStream("r12", FileMode.Create));
            BinaryWriter writeover13 = new BinaryWriter(new FileStream("r13", FileMode.Create));
            BinaryWriter writeover14 = new BinaryWriter(new FileStream("r14", FileMode.Create));
            BinaryWriter writeover15 = new BinaryWriter(new FileStream("r15", FileMode.Create));
            BinaryWriter writeover16 = new BinaryWriter(new FileStream("r16", FileMode.Create));
            BinaryWriter writeover17 = new BinaryWriter(new FileStream("r17", FileMode.Create));
            BinaryWriter writeover18 = new BinaryWriter(new FileStream("r18", FileMode.Create));
            BinaryWriter writeover19 = new BinaryWriter(new FileStream("r19", FileMode.Create));
            BinaryWriter writeover20 = new BinaryWriter(new FileStream("r20", FileMode.Create));
            BinaryWriter writeover21 = new BinaryWriter(new FileStream("r21", FileMode.Create));
            BinaryWriter writeover22 = new BinaryWriter(new FileStream("r22", FileMode.Create));
            BinaryWriter writeover23 = new BinaryWriter(new FileStream("r23", FileMode.Create));
            BinaryWriter writeover24 = new BinaryWriter(new FileStream("r24", FileMode.Create));
            for (jj = 0; jj < 27; jj++)
            {
                writeover1.Write(row_bytes[0][jj]);
            }
            writeover1.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover2.Write(row_bytes[1][jj]);

            }
            writeover2.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover3.Write(row_bytes[2][jj]);

            }
            writeover3.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover4.Write(row_bytes[3][jj]);

            }
            writeover4.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover5.Write(row_bytes[4][jj]);

            }
            writeover5.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover6.Write(row_bytes[5][jj]);

            }
            writeover6.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover7.Write(row_bytes[6][jj]);

            }
            writeover7.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover8.Write(row_bytes[7][jj]);

            }
            writeover8.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover9.Write(row_bytes[8][jj]);

            }
            writeover9.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover10.Write(row_bytes[9][jj]);

            }
            writeover10.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover11.Write(row_bytes[10][jj]);

            }
            writeover11.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover12.Write(row_bytes[11][jj]);

            }
            writeover12.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover13.Write(row_bytes[12][jj]);

            }
            writeover13.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover14.Write(row_bytes[13][jj]);

            }
            writeover14.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover15.Write(row_bytes[14][jj]);

            }
            writeover15.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover16.Write(row_bytes[15][jj]);

            }
            writeover16.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover17.Write(row_bytes[16][jj]);

            }
            writeover17.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover18.Write(row_bytes[17][jj]);

            }
            writeover18.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover19.Write(row_bytes[18][jj]);

            }
            writeover19.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover20.Write(row_bytes[19][jj]);

            }
            writeover20.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover21.Write(row_bytes[20][jj]);

            }
            writeover21.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover22.Write(row_bytes[21][jj]);

            }
            writeover22.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover23.Write(row_bytes[22][jj]);

            }
            writeover23.Close();
            for (jj = 0; jj < 27; jj++)
            {
                writeover24.Write(row_bytes[23][jj]);

            }
            writeover24.Close();
        }

        /// <summary>
        /// Save handler. It stores the grid to &lt;StyleNum&gt;.dat and &lt;StyleNum&gt;.bin, then
        /// splits it into 24 tiles in bmp_ary. It then starts a BackgroundWorker running DoCVWork
        /// to upload them while timerLoad advances the progress bar. The files are written before
        /// any device traffic starts; AfterCVWork later hides the cover and writes current_temp.png
        /// through Save_Click.
        /// </summary>
        private void Preview(object sender, RoutedEventArgs e)
        {

            System.Threading.Thread.Sleep(300);
            int i, j, p, m, x, y;

            // Twenty-four fresh 216-bit arrays are appended; the mapping below addresses entries 0
            // to 23 and sets every bit of them.
            for (i = 0; i < 24; i++)
            {
                BitArray bools = new BitArray(216);
                bmp_ary.Add(bools);
            }

            m = 0;
            p = 0;
            y = 0;
            x = 0;


            string str;
            str = StyleNum.ToString();

            // The two bytes written here, StyleNum then color_index, are what Window_Loaded reads
            // back into myData. OpenOrCreate does not truncate, so any bytes past the second in an
            // older file remain.
            FileStream fs = File.Open(str + ".dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);
            BinaryWriter writeover = new BinaryWriter(fs);
            byte data1 = System.Convert.ToByte(StyleNum);
            writeover.Write(data1);
            data1 = System.Convert.ToByte(color_index);
            writeover.Write(data1);
            writeover.Close();
            fs.Close();

            // One byte per label in btnList order, 1 for crosshair cells and 0 otherwise: 5184
            // bytes, the count Window_Loaded reads.
            BinaryWriter writeover1 = new BinaryWriter(new FileStream(str + ".bin", FileMode.Create));

            for (i = 0; i < btnList.Count; i++)
            {

                if (btnList[i].Background == Crosshair_color)
                {
                    writeover1.Write(true);
                }
                else
                {
                    writeover1.Write(false);
                }
            }
            writeover1.Close();

            // Maps label i to a tile. Here y is the column inside a 12-cell run, m the tile, x the
            // row inside the tile and p the tile row. A grid row spans six runs, tiles p * 6 to p
            // * 6 + 5, and p advances after 18 grid rows; the bit index is y + x * 12. Example:
            // grid row 20, column 30 lands in tile 8 (p = 1, run 2), row x = 2, bit 6 + 24 = 30.
            for (i = 0; i < btnList.Count; i++)
            {


                // True inside a 12-cell run and for the very first cell; every later multiple of
                // 12 starts a new run and moves on to the next tile.
                if ((i % 12 != 0) || (i == 0))
                {
                    if (btnList[i].Background == Crosshair_color)
                    {
                        bmp_ary[m][y + x * 12] = true;
                    }
                    else
                    {
                        bmp_ary[m][y + x * 12] = false;
                    }
                    y++;
                }
                else
                {
                    y = 0;
                    if ((m + 1) % 6 == 0)
                    {
                        x++;
                        if (x == 18)
                        {
                            p++;
                            x = 0;
                        }
                        m = p * 6;
                    }
                    else
                    {
                        m++;
                    }
                    if (btnList[i].Background == Crosshair_color)
                    {
                        bmp_ary[m][y + x * 12] = true;
                    }
                    else
                    {
                        bmp_ary[m][y + x * 12] = false;
                    }
                    y++;
                }
            }

            // The cover blocks editing while the upload runs; AfterCVWork hides it again.
            Corss_Cover.Visibility = Visibility.Visible;

            var worker = new System.ComponentModel.BackgroundWorker();

            worker.WorkerSupportsCancellation = true;

            worker.WorkerReportsProgress = true;

            // DoCVWork runs on a thread-pool thread, while RunWorkerCompleted, handled by
            // AfterCVWork, is raised back on the UI thread that started the worker.
            worker.DoWork += new System.ComponentModel.DoWorkEventHandler(DoCVWork);

            worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(DuringCVWork);

            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(AfterCVWork);

            sec = 0;

            // A new timer is made for each save; at 65 ms per tick, progress_upload rises by about
            // 15 per second.
            timerLoad = new DispatcherTimer();
            timerLoad.Interval = TimeSpan.FromMilliseconds(65);
            timerLoad.Tick += new EventHandler(timerLoad_Tick);
            timerLoad.Start();
            progress_upload.Visibility = Visibility.Visible;
            load_time.Visibility = Visibility.Visible;
            load_finish = 0;
            worker.RunWorkerAsync();

            if (load_finish == 1)
            {
                timerLoad.Stop();
                progress_upload.Visibility = Visibility.Hidden;
                load_time.Visibility = Visibility.Hidden;
            }

        }
        private void timerLoad_Tick(object sender, EventArgs e)
        {
            sec++;
            progress_upload.Value = sec;
        }

        /// <summary>
        /// Upload sequence on the worker thread: pause timer1 if it runs, send Crosshair_ON_OFF(0),
        /// send the 24 tiles, send Crosshair_ON_OFF(StyleNum + 2), wait 300 ms, then restart
        /// timer1. The Realtek path packs tiles with bmp_ary2bytes_RT and sends nothing while
        /// dev_realtek is -1; other transports use PackBoolsInByteArray2 then PackBoolsInByteArray.
        /// With 300 ms per tile, the tiles alone take at least 7.2 s.
        /// </summary>
        private void DoCVWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            byte[] ary_buff = new byte[10];
            
            if (timer1_is_running == 1)
            {
                timer1.Stop();
                ary_buff[0] = 0xE0;
                ary_buff[1] = 0x18;
                ary_buff[2] = 0x00;
            }

            load_finish = 0;
            Crosshair_ON_OFF(0);
            if (VIA_Realtek == 1)
            {
                if (dev_realtek != -1)
                {
                    bmp_ary2bytes_RT();
                }
            }
            else
            {
                for (int row_index = 0; row_index < 24; row_index++)
                {
                    // The tile in bmp_ary is replaced by its reordered form, so after an upload
                    // these entries no longer hold grid order.
                    bmp_ary[row_index] = PackBoolsInByteArray2(bmp_ary[row_index]);

                    byte[] packed = PackBoolsInByteArray(bmp_ary[row_index]);


                    preview_crosshair((byte)(StyleNum), (byte)row_index, packed);

                    System.Threading.Thread.Sleep(300);
                }
            }
            // The value is cut to a byte by Crosshair_ON_OFF; for StyleNum 1 it sends 3.
            Crosshair_ON_OFF(StyleNum + 2);
            System.Threading.Thread.Sleep(300);
            load_finish = 1;
            // UI elements belong to the UI thread, so they are hidden through Dispatcher.Invoke.
            Dispatcher.Invoke(() =>
            {
                progress_upload.Visibility = Visibility.Hidden;
                load_time.Visibility = Visibility.Hidden;
            });
            timerLoad.Stop();
            if (timer1_is_running == 1)
            {
                timer1.Start();
                ary_buff[0] = 0xE0;
                ary_buff[1] = 0x18;
                ary_buff[2] = 0x01;
            }
        }

        private void DuringCVWork(object sender, System.ComponentModel.ProgressChangedEventArgs e) {}

        /// <summary>
        /// Runs on the UI thread after DoCVWork: it hides the cover and progress controls and stops
        /// timerLoad. It restarts timer1 when timer1_is_running is 1 and saves the canvas image to
        /// current_temp.png.
        /// </summary>
        private void AfterCVWork(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            
            byte[] ary_buff = new byte[10];
            Corss_Cover.Visibility = Visibility.Hidden;
            progress_upload.Visibility = Visibility.Hidden;
            load_time.Visibility = Visibility.Hidden;
            timerLoad.Stop();
            if (timer1_is_running == 1)
            {
                timer1.Start();
                ary_buff[0] = 0xE0;
                ary_buff[1] = 0x18;
                ary_buff[2] = 0x01;
            }

            Save_Click(null,null);
        }

        /// <summary>
        /// Sends a short command of count bytes from ary; commands whose second byte is 26 to 33 or
        /// 74 return at once with no transfer and no pause. The Realtek path writes a 32-byte
        /// buffer of 0x51, a length byte, 3 and the payload, reopening the device first and
        /// retrying once on a non-zero result. The VIA and Genesys paths send 0x6E, 0x51, length, 3
        /// and the payload, exactly count + 4 bytes, then pause 300 ms.
        /// </summary>
        public void SetOSDCross(int count, byte[] ary)
        {


            if ((ary[1] > 25) && (ary[1] < 34))
            {
                return;
            }
            if (ary[1] == 74)
            {
                return;
            }


            byte[] Data = new byte[32];
            byte length_byte = 0x82;
            // Length byte 0x82 + count - 1, so count 3 gives 0x84. A count of 0 makes
            // Convert.ToByte(-1) throw OverflowException.
            length_byte = (byte)(length_byte + System.Convert.ToByte(count - 1));
            Array.Clear(Data, 0, 32);
            if (VIA_Realtek == 1)
            {
                if (dev_realtek != -1)
                {
                    int k;
                    
                    // Commands whose first byte is 0xE0 take the branch below. A count of 3 then
                    // gets an extra 0x00 inserted before the value, and its length byte is 0x85.
                    // Other counts are copied as they are, under length_byte.
                    if (ary[0] != 0xE0)
                    {
                        // Commands not starting with 0xE0: exactly three bytes are framed under a
                        // fixed 0x84, and the XOR of Data[0..5] goes into Data[6]. Example:
                        // payload 0x10, 0x20, 0x30 XORs to 0, so the checksum is 0x51 ^ 0x84 ^
                        // 0x03 = 0xD6.
                        Data[0] = 0x51;
                        Data[1] = 0x84;
                        Data[2] = 3;
                        Data[3] = ary[0];
                        Data[4] = ary[1];
                        Data[5] = ary[2];
                        Data[6] = Calculate_XOR_CheckSum(Data, 6);
                    }
                    else if (count == 3)
                    {
                        // The checksum here covers seven bytes, Data[0..6], because of the
                        // inserted zero.
                        Data[0] = 0x51;
                        Data[1] = 0x85;
                        Data[2] = 3;
                        Data[3] = ary[0];
                        Data[4] = ary[1];
                        Data[5] = 0x00;
                        Data[6] = ary[2];
                        Data[7] = Calculate_XOR_CheckSum(Data, 7);
                    }
                    else
                    {
                        // Data holds 32 bytes, so count may be at most 29 on this branch; no
                        // checksum byte is computed here.
                        Data[0] = 0x51;
                        Data[1] = length_byte;
                        Data[2] = 3;
                        for (k = 0; k < count; k++)
                        {
                            Data[(3 + k)] = ary[k];
                        }
                    }
                    
                    // Always the whole 32-byte buffer, with the bytes after the payload left zero.
                    byte infSizeInBytes = Convert.ToByte(Marshal.SizeOf(Data[0]) * Data.Length);
                    IntPtr unmanagedPointer = Marshal.AllocHGlobal(infSizeInBytes);// Copy the array to unmanaged memory.
                    Marshal.Copy(Data, 0, unmanagedPointer, Data.Length);
                    // The device is reopened before each write; on a non-zero result it is
                    // reopened again and the same buffer is sent once more.
                    Open_mutiHID(this.dev_realtek);
                    int request = HID_i2cwrite(unmanagedPointer, infSizeInBytes, 0x6E, 0x00);

                    if (request != 0)
                    {
                        Open_mutiHID(this.dev_realtek);
                        request = HID_i2cwrite(unmanagedPointer, infSizeInBytes, 0x6E, 0x00);
                    }
                    Marshal.FreeHGlobal(unmanagedPointer);
                }
            }
            else
            {
                Data[0] = 0x6E;
                Data[1] = 0x51;
                // 128 + count + 1, so count 3 gives 132 (0x84), the same length byte as the
                // Realtek formula.
                Data[2] = System.Convert.ToByte(128 + count + 1);
                Data[3] = 3;
                int k;
                for (k = 0; k < count; k++)
                {
                    // Data holds 32 bytes, so count may be at most 28 on this path.
                    Data[(4 + k)] = ary[k];
                }
                int infSizeInBytes = Marshal.SizeOf(Data[0]) * Data.Length;
                IntPtr unmanagedPointer = Marshal.AllocHGlobal(infSizeInBytes);// Copy the array to unmanaged memory.
                try
                {
                    // Only the header and payload, count + 4 bytes, are copied and sent.
                    Marshal.Copy(Data, 0, unmanagedPointer, count + 4);
                    // VIA_Realtek is checked again because this branch serves every value except
                    // 1.
                    if (VIA_Realtek == 0)
                        G_usb_control_msg(dev, 0x40, 0xB2, 0, 0, unmanagedPointer, count + 4, 1000);

                    if (VIA_Realtek == 2)
                    {
                        // On this bridge, genesys_delay milliseconds are waited before and after
                        // each transfer.
                        Thread.Sleep(genesys_delay);
                        Gen_SetOSD(dev_genesys, unmanagedPointer, count + 4);
                        Thread.Sleep(genesys_delay);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(unmanagedPointer);
                }
                // The pause follows every command on this branch, including values of VIA_Realtek
                // that send nothing.
                System.Threading.Thread.Sleep(300);
            }
        }

        /// <summary>
        /// Sends the three-byte command 0xE0, 0x37, x through SetOSDCross, with x cut to its low
        /// byte. Its second byte, 0x37, is outside the values SetOSDCross drops. DoCVWork sends 0
        /// before an upload and StyleNum + 2 after it.
        /// </summary>
        private void Crosshair_ON_OFF(int x)
        {
            byte[] cc = new byte[3];

            cc[0] = 0xE0;
            cc[1] = 0x37;
            cc[2] = (byte)(x);
            SetOSDCross(3, cc);
        }




        /// <summary>
        /// Sends one of the 24 rows (y) of a 27-byte crosshair bitmap for the given style, with the
        /// current color_index. Every row is sent, whatever its data bytes hold.
        /// </summary>
        public void preview_crosshair(byte style_number, byte y, byte[] little_pic)
        {
            byte[] frame = new byte[40];
            Array.Clear(frame, 0, 40);
            int j;
            if (VIA_Realtek == 1)
            {
                if (dev_realtek != -1)
                {

                    // Realtek frame of 40 bytes: 0x51, 0xA2 and 3, then the six bytes 0xE0, 0x36,
                    // style, 24, index and color, then the 27 data bytes at 9 to 35, leaving the
                    // last four zero. 0xA2 equals SetOSDCross's length formula 0x82 + 33 - 1 for a
                    // 33-byte payload (6 + 27).
                    frame[0] = 0x51;
                    frame[1] = 0xa2;
                    frame[2] = 3;
                    frame[3] = 0xE0;
                    frame[4] = 0x36;
                    frame[5] = style_number;
                    frame[6] = 24;
                    frame[7] = y;
                    frame[8] = (byte)color_index;
                    int yy = 9;
                    // little_pic must hold at least 27 bytes.
                    for (j = 0; j < 27; j++)
                    {
                        frame[(yy + j)] = little_pic[j];
                    }


                
                    byte infSizeInBytes = Convert.ToByte(Marshal.SizeOf(frame[0]) * frame.Length);
                    IntPtr unmanagedPointer = Marshal.AllocHGlobal(infSizeInBytes);// Copy the array to unmanaged memory.
                    Marshal.Copy(frame, 0, unmanagedPointer, frame.Length);

                    // Unlike SetOSDCross, the device is not reopened before the first write, only
                    // after a non-zero result.
                    int request = HID_i2cwrite(unmanagedPointer, infSizeInBytes, 0x6E, 0x00);
                    if (request != 0)
                    {
                        Open_mutiHID(this.dev_realtek);
                        request = HID_i2cwrite(unmanagedPointer, infSizeInBytes, 0x6E, 0x00);
                    }
                    Marshal.FreeHGlobal(unmanagedPointer);
                }
            }
            else
            {
                // VIA and Genesys frame: 0x6E, 0x51, 0xA2 and 3, then the same six bytes from
                // index 4 and the data from index 10. That is 10 + 27 = 37 bytes sent, and the
                // last three of the 40 are not.
                frame[0] = 0x6E;
                frame[1] = 0x51;
                frame[2] = 0x82 + 0x20;
           
                
                frame[3] = 3;
                frame[4] = 0xE0;
                frame[5] = 0x36;
                frame[6] = style_number;
                frame[7] = 24;
                frame[8] = y;
                frame[9] = (byte)color_index;
                int x = 10;
                for (j = 0; j < 27; j++)
                {
                    frame[(x + j)] = little_pic[j];
                }


                int infSizeInBytes2 = Marshal.SizeOf(frame[0]) * frame.Length;
                IntPtr unmanagedPointer = Marshal.AllocHGlobal(infSizeInBytes2);// Copy the array to unmanaged memory.
                try
                {
                    Marshal.Copy(frame, 0, unmanagedPointer, 37);
                    if (VIA_Realtek == 0)
                        G_usb_control_msg(dev, 0x40, 0xB2, 0, 0, unmanagedPointer, 37, 1000);

                    if (VIA_Realtek == 2)
                    {
                        Thread.Sleep(genesys_delay);
                        Gen_SetOSD(dev_genesys, unmanagedPointer, 37);
                        Thread.Sleep(genesys_delay);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(unmanagedPointer);
                }
            }
        }


        /// <summary>
        /// Renders MyCanvas at its own Width and Height to preview_temp.png in the working
        /// directory. The layout transform is removed and layout rerun at the origin so the bitmap
        /// holds the untransformed canvas. The old file is deleted first because File.OpenWrite
        /// does not truncate, and a shorter PNG would otherwise leave stale trailing bytes.
        /// </summary>
        public void preview_save()
        {
            Transform transform = MyCanvas.LayoutTransform;
            MyCanvas.LayoutTransform = null;
            Size size = new Size(MyCanvas.Width, MyCanvas.Height);

            MyCanvas.Measure(size);
            MyCanvas.Arrange(new Rect(size));

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(
                (int)size.Width,
                (int)size.Height,
                96d,
                96d,
                PixelFormats.Pbgra32);
            renderBitmap.Render(MyCanvas);

            BitmapEncoder crosshair_encoder = new PngBitmapEncoder();

            crosshair_encoder.Frames.Add(BitmapFrame.Create(renderBitmap));

            File.Delete("preview_temp.png");
            using (var fs = System.IO.File.OpenWrite("preview_temp.png"))
            {
                crosshair_encoder.Save(fs);
            }
            System.Threading.Thread.Sleep(500);
        }

        /// <summary>
        /// Same rendering as preview_save, written to current_temp.png; AfterCVWork calls it with
        /// null arguments, which it never reads.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            Transform transform = MyCanvas.LayoutTransform;
            MyCanvas.LayoutTransform = null;
            Size size = new Size(MyCanvas.Width, MyCanvas.Height);
            MyCanvas.Measure(size);
            MyCanvas.Arrange(new Rect(size));

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96d, 96d, PixelFormats.Pbgra32);
            renderBitmap.Render(MyCanvas);

            BitmapEncoder crosshair_encoder = new PngBitmapEncoder();

            crosshair_encoder.Frames.Add(BitmapFrame.Create(renderBitmap));

            // The old file is deleted for the same truncation reason, and 500 ms pass before the
            // new one is opened.
            if (File.Exists("current_temp.png") == true)
            { File.Delete("current_temp.png"); }
            System.Threading.Thread.Sleep(500);

            using (var fs = System.IO.File.OpenWrite("current_temp.png"))
            {
                crosshair_encoder.Save(fs);
                fs.Close();
            }

        }

        /// <summary>
        /// Sets color_index from myData[1] and, for 0 to 15, picks the matching brush into
        /// FileColor. An index outside that range still updates color_index but leaves FileColor as
        /// it was; both callers check the range first.
        /// </summary>
        public void MapColor()
        {
            color_index = myData[1];


            switch (color_index)
            {
                default:
                    return;
                case 0:
                    FileColor = Brushes.Black;
                    break;
                case 1:
                    FileColor = Brushes.Gray;
                    break;
                case 2:
                    FileColor = Brushes.Maroon;
                    break;
                case 3:
                    FileColor = Brushes.Purple;
                    break;
                case 4:
                    FileColor = Brushes.Green;

                    break;
                case 5:
                    FileColor = Brushes.Olive;

                    break;
                case 6:
                    FileColor = Brushes.Navy;

                    break;
                case 7:
                    FileColor = Brushes.Teal;
                    break;
                case 8:
                    FileColor = Brushes.Silver;
                    break;
                case 9:
                    // A new near-white brush rather than Brushes.White, so loaded crosshair cells
                    // are not mixed up with white background cells; CreateButton treats index 9
                    // specially.
                    FileColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#fefefe"));
                    break;
                case 10:
                    FileColor = Brushes.Red;

                    break;
                case 11:
                    FileColor = Brushes.Magenta;

                    break;
                case 12:
                    FileColor = Brushes.Lime;

                    break;
                case 13:
                    FileColor = Brushes.Yellow;
                    break;
                case 14:
                    FileColor = Brushes.Blue;
                    break;
                case 15:
                    FileColor = Brushes.Aqua;
                    break;
            }
        }


        /// <summary>
        /// Builds the 72 × 72 grid for StyleNum, restoring it from &lt;StyleNum&gt;.dat (style and
        /// color) and &lt;StyleNum&gt;.bin (5184 cell flags) when both are usable. A missing file,
        /// a color outside 0 to 15 or any exception, such as a .bin shorter than 5184 bytes, sets
        /// load_file_fail. The grid is then built from whatever flags can_list holds, drawing in
        /// the current Crosshair_color.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) 
        {
            StyleN.Content = StyleNum.ToString();

            load_file_fail = 0;
            string str;
            str = StyleNum.ToString();
            try
            {
                if (File.Exists(str + ".dat") == true)
                {
                    FileStream fs1 = File.Open(str + ".dat", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                    BinaryReader dat_reader = new BinaryReader(fs1);



                    // Fewer than two bytes make the myData[1] test below throw, which lands in the
                    // catch branch.
                    myData = dat_reader.ReadBytes(2);

                    dat_reader.Close();
                    fs1.Close();


                    // A byte is never negative, so only the upper bound matters.
                    if ((myData[1] >= 0) && (myData[1] <= 15))
                    {
                        MapColor();
                        Crosshair_color = FileColor;
                        select_color.Background = FileColor;
                        select_thin.IsChecked = true;
                        select_bold.IsChecked = false;
                        if (File.Exists(str + ".bin") == true)
                        {
                            FileStream fs = File.Open(str + ".bin", FileMode.OpenOrCreate, FileAccess.ReadWrite);
                            BinaryReader bin_reader = new BinaryReader(fs);
                            
                            if (fs.Length != 0)
                            {
                                bin_reader.BaseStream.Seek(0, SeekOrigin.Begin);
                                int i;

                                // Exactly 5184 bytes are read; a shorter file throws
                                // EndOfStreamException into the catch branch.
                                for (i = 0; i < 5184; i++)
                                {
                                    can_list[i] = bin_reader.ReadByte();
                                }

                                bin_reader.Close();
                                fs.Close();

                            }
                            // Every branch measures border_x and border_y after building the grid;
                            // the mouse handlers use them to turn window positions into canvas
                            // pixels.
                            CreateButton(72, 72);
                            border_xy = bord.Margin;
                            border_y = (int)border_xy.Top + 4;
                            border_x = (int)border_xy.Left + 4;
                        }
                        else
                        {
                            load_file_fail = 1;
                            CreateButton(72, 72);
                            border_xy = bord.Margin;
                            border_y = (int)border_xy.Top + 4;
                            border_x = (int)border_xy.Left + 4;
                            select_color.Background = Crosshair_color;
                            select_thin.IsChecked = true;
                            select_bold.IsChecked = false;

                        }
                    }
                    else
                    {
                        load_file_fail = 1;
                        CreateButton(72, 72);
                        border_xy = bord.Margin;
                        border_y = (int)border_xy.Top + 4;
                        border_x = (int)border_xy.Left + 4;
                        select_color.Background = Crosshair_color;
                        select_thin.IsChecked = true;
                        select_bold.IsChecked = false;
                    }
                }
                else
                {
                    load_file_fail = 1;
                    CreateButton(72, 72);
                    border_xy = bord.Margin;
                    border_y = (int)border_xy.Top + 4;
                    border_x = (int)border_xy.Left + 4;
                    select_color.Background = Crosshair_color;
                    select_thin.IsChecked = true;
                    select_bold.IsChecked = false;
                }
            }
            catch
            {
                load_file_fail = 1;
                CreateButton(72, 72);
                border_xy = bord.Margin;
                border_y = (int)border_xy.Top + 4;
                border_x = (int)border_xy.Left + 4;
                select_color.Background = Crosshair_color;
                select_thin.IsChecked = true;
                select_bold.IsChecked = false;
            }
        }

        /// <summary>
        /// These four handlers keep select_thin and select_bold exclusive: checking one unchecks
        /// the other, and unchecking either one checks the other.
        /// </summary>
        private void select_thin_Checked(object sender, RoutedEventArgs e)
        {
            select_bold.IsChecked = false;
            select_thin.IsChecked = true;
        }

        private void select_bold_Checked(object sender, RoutedEventArgs e)
        {
            select_bold.IsChecked = true;
            select_thin.IsChecked = false;
        }

        private void select_bold_Unchecked(object sender, RoutedEventArgs e)
        {
            select_thin.IsChecked = true;
        }

        private void select_thin_Unchecked(object sender, RoutedEventArgs e)
        {
            select_bold.IsChecked = true;
        }

        /// <summary>
        /// Writes the format Import_file reads. It writes six fixed header bytes, StyleNum and
        /// color_index, then one byte per cell: 1 for the exact Crosshair_color brush and 0
        /// otherwise. That is 8 + 5184 = 5192 bytes, and FileMode.Create replaces an existing file.
        /// </summary>
        private void Export_file(string file_name)
        {

            BinaryWriter writeover = new BinaryWriter(new FileStream(file_name, FileMode.Create));
            byte data1 = 0x40;
            writeover.Write(data1);
            data1 = 0x4A;
            writeover.Write(data1);
            data1 = 0x49;
            writeover.Write(data1);
            data1 = 0x4D;
            writeover.Write(data1);
            data1 = 0x4D;
            writeover.Write(data1);
            data1 = 0x59;
            writeover.Write(data1);
            data1 = System.Convert.ToByte(StyleNum);
            writeover.Write(data1);
            data1 = System.Convert.ToByte(color_index);
            writeover.Write(data1);

            for (int p = 0; p < btnList.Count; p++)
            {

                if (btnList[p].Background == Crosshair_color)
                {
                    writeover.Write(true);
                }
                else
                {
                    writeover.Write(false);
                }
            }
            writeover.Close();

        }

        /// <summary>
        /// Loads a file written by Export_file. After checking the six header bytes it takes the
        /// color from index 7, ignores the style byte, reads 5184 cell flags into can_list and
        /// rebuilds the grid. A missing file is ignored and a wrong header shows a message. Every
        /// exception, such as one from a file shorter than 5192 bytes, is swallowed.
        /// </summary>
        private void Import_file(string file_name)
        {
            try
            {
                if (File.Exists(file_name) == true)
                {
                    FileStream inputfile = File.Open(file_name, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                    BinaryReader reader1 = new BinaryReader(inputfile);
                    ImportData = reader1.ReadBytes(8);
                    if ((ImportData[0] == 0x40) && (ImportData[1] == 0x4A) && (ImportData[2] == 0x49) && (ImportData[3] == 0x4D) && (ImportData[4] == 0x4D) && (ImportData[5] == 0x59))
                    {
                        // Only the color byte of myData changes; myData[0] keeps the value read
                        // from the .dat file.
                        myData[1] = ImportData[7];
                        if ((myData[1] >= 0) && (myData[1] <= 15))
                        {
                            MapColor();
                            int i;

                            for (i = 0; i < 5184; i++)
                            {
                                can_list[i] = reader1.ReadByte();

                            }
                            reader1.Close();
                            inputfile.Close();
                            load_file_fail = 0;
                        }
                        // The grid is rebuilt even when the color is out of range; in that case
                        // can_list keeps its previous flags and load_file_fail its previous value.
                        CreateButton(72, 72);
                        border_xy = bord.Margin;
                        border_y = (int)border_xy.Top + 4;
                        border_x = (int)border_xy.Left + 4;
                    }
                    else
                    {
                        MessageBox.Show("incorret");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the file picker on the Crosshair folder next to the executable, suggesting the
        /// name Custom followed by StyleNum + 1 (Custom1 for style 0). The chosen file is written
        /// with Export_file, and any exception is swallowed.
        /// </summary>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Assembly thisExe;
                thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                string fileName = thisExe.Location;
                // Everything after the last backslash, the executable's file name, is cut off,
                // leaving its folder with a trailing backslash.
                int x = fileName.LastIndexOf('\\');
                fileName = fileName.Substring(0, x + 1);
                string bmpPath = fileName + "Crosshair\\";
                filePicker FP = new filePicker();
                FP.FileFilter = "*.*";
                FP.bgColor = "0";
                FP.DefaultPath = bmpPath;
                FP.SelectedFiles = "Custom" + (StyleNum + 1).ToString();
                string file_name;
                if (FP.ShowDialog() == true)
                {
                    FP.GetSelectedItems();
                    if (FP.SelectedFiles != "")
                    {
                        // The picker's folder and file name are joined with a backslash.
                        file_name = FP.SelectFolder + "\\" + FP.SelectedFiles;
                        Export_file(file_name);
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same picker and default folder as Export_Click, without a suggested name; the chosen
        /// path goes to Import_file, which handles its own errors.
        /// </summary>
        private void Import_Click(object sender, RoutedEventArgs e)
        {
            Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            string fileName = thisExe.Location;
            int x = fileName.LastIndexOf('\\');
            fileName = fileName.Substring(0, x + 1);
            string txtPath = fileName + "Crosshair\\";
            filePicker FP = new filePicker();
            FP.FileFilter = "*.*";
            FP.DefaultPath = txtPath;
            FP.bgColor = "0";

            if (FP.ShowDialog() == true)
            {
                FP.GetSelectedItems();
                if (FP.SelectedFiles != "")
                {
                    string file_name = FP.SelectFolder + "\\" + FP.SelectedFiles;

                    Import_file(file_name);


                }
            }
        }
    }
}
