using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml;

namespace QUALAFEN
{
    /// <summary>
    /// MainWindow's state, native entry points and constants, shared by its partial files.
    /// </summary>
    public partial class MainWindow
    {
        #region native
        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]//RealTek
        private static extern int HID_i2cread(
        UInt32 dwRegAddr,
        byte byRegAddrLen,
        IntPtr pBuffer,
        byte byBufferLen,
        byte bySlaveAddr,
        byte bySpeed,
        uint dwTimeout);

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]//RealTek
        private static extern int HID_i2cwrite(
        IntPtr pBuffer,
        byte byBufferLen,
        byte bySlaveAddr,
        byte bySpeed);

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]//RealTek
        private static extern int Get_mutiHID(ushort vendor_id, ushort product_id);

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]//RealTek
        private static extern int Open_mutiHID(int mutiHIDindex);

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]//VIA
        private static extern void G_usb_init();

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]//VIA
        private static extern int G_usb_find_busses();

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]//VIA
        private static extern int G_usb_find_devices();

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]//VIA
        private unsafe static extern IntPtr* G_Check_Device(ushort VID, ushort PID);

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]//VIA
        private static extern int G_usb_control_msg(IntPtr dev, int requesttype, int request, int value, int index, IntPtr bytes, int size, int timeout);

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]//VIA
        private static extern int NovaFlash(IntPtr dev, string filename, int ISPFlash, int Model);

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]//Genesys
        private static extern int Gen_NovaFlash(int iHubIndex, string filename, int ISPFlash, int Model);

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]//Genesys
        private static extern int Gen_init();

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]//Genesys
        private static extern bool Gen_SetOSD(int iHubIndex, IntPtr bytes, int size);

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]//Genesys
        private static extern bool Gen_GetOSD(int iHubIndex, IntPtr bytes, int size, IntPtr return_value, int rtn_length);

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]//Genesys
        private static extern bool Gen_Close();

        // CPU frequency in MHz for the dashboard.
        [DllImport("FreqLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FreqOSD();

        // Audio chip (cmedia) and mouse DPI library.
        [DllImport("CmediaLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void dllexp_InitialMouseDPI();

        [DllImport("CmediaLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void dllexp_SupportMouseDPI(bool* support);

        [DllImport("CmediaLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private unsafe static extern void dllexp_GetMouseDPI(int* dpiX, int* dpiY);

        [DllImport("CmediaLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 dllexp_GetRegValue(int index);

        [DllImport("CmediaLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void dllexp_SetRegValue(int index, UInt32 value);

        [DllImport("CmediaLib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void dllexp_ExitLib();

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        [DllImport("kernel32.dll")]
        private static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);
        #endregion

        private const int WM_DEVICECHANGE = 0x0219;
        private const int HOTKEY_ID = 0x1F40;
        private const string APPNAME = "OSDSidekick";
        private const byte CCCMD_NoKey = 0xE0;
        // The KVM hotkey switches to the other port: GetCurrentBC reads 1 while Type-C is active,
        // so BC.B (1) leads to SetB and BC.C (0) to SetC.
        private enum BC { C, B }
        // Register 11 (NC level) values, from very weak to very strong (GetCurrentNC_LEVEL_show).
        private readonly UInt32[] NC_LEVEL_VALUE = { 0x8000, 0x287a, 0x72b, 0x40c, 0x3d7 };

        #region device
        public Lang Lang_Obj;
        public List<All_Monitor> MonitorDev = new List<All_Monitor>();
        public int Current_Monitor_Index = -1;
        public int Show_start_MonitorDev;
        public string Monitor_Model;
        public IntPtr dev;
        public int dev_realtek = -1;
        public int dev_genesys;
        public int VIA_RealTek;
        public UIValue_Struct GetUIValue = new UIValue_Struct();
        public int Novatek_run_flag;
        public int lock_flag;
        public int HDR_Flag;
        public int BC_Enable;
        public int PIP_PBP_on_off_flag;
        public int cmedia_support;
        public int program_start_flag;
        public string CurrentPath = Environment.CurrentDirectory + "\\";
        public DispatcherTimer timerK = new DispatcherTimer();
        public DispatcherTimer timerKVMStatus = new DispatcherTimer();
        public KVMWindow kvm_w;
        public int kvm_w_active;
        public int kvm_e;
        public System.Windows.Forms.NotifyIcon trayIcon;
        private IntPtr _windowHandle;
        private HwndSource _source;
        #endregion

        #region profiles, hotkeys
        public GamingPage CurrentPage = new GamingPage();
        public List<GamingPage> GamingProfile = new List<GamingPage>();
        public List<OSDSet_Struct> XML2CurrentPageData = new List<OSDSet_Struct>();
        public List<HotKeyNote> HotKeyProfile = new List<HotKeyNote>();
        public List<HotKeyNote> HotKeyProfile_current = new List<HotKeyNote>();
        public List<Left_HotKey_item> Left_HotKey_item_org = new List<Left_HotKey_item>();
        public HotKey_item before_modify_item = new HotKey_item();
        public HotKey_item org_item = new HotKey_item();
        public XmlDocument doc_page = new XmlDocument();
        public picker.filePicker fpickerX;
        public ManagementEventWatcher startWatch = new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM Win32_ProcessStartTrace"));
        public int Current_Press = -1;
        public int Modify_Index;
        public int Picture_Index_Multi;
        public int Pic_or_User;
        public int profile_index;
        public int user_profile_count;
        public int currentpage_load_finish;
        public int loading_page;
        public int sRGB_select;
        public int hook_ap_find;
        public int xhdlist_add_edit;
        public int HotKeyList_Select = -1;
        public int left_HotKeyList_Select = -1;
        public int create_hotkey;
        public int hotkey_load;
        public int Hot0_Click_flag;
        public int add_down_flag;
        public int left_Hot0_down;
        public int left_alt_down;
        public int left_ctrl_down;
        public int left_shift_down;
        public int left_hotk_add_down;
        public int left_hotk_down;
        public int right_hotk_del_down;
        public int right_hotk_down;
        public string add_text_title;
        public string user_edit_profile_title;
        public string xhdlist_org_item_title;
        public string user_select_file;
        public string exe_file_name;
        public string img_sel_file;
        public Brush poly_for;
        public string L_R;
        #endregion

        #region game timer, counter, crosshair
        public int Counter_Record;
        public int Counter_Value;
        public byte minrtn;
        public byte secrtn;
        public string cross_hair_select;
        public string cross_edit_now;
        public int current_crosshair_index;
        public DispatcherTimer timer_canvas = new DispatcherTimer();
        public DispatcherTimer timer_canvasB = new DispatcherTimer();
        #endregion

        #region dashboard
        public DispatcherTimer timer1 = new DispatcherTimer();
        public int timer1_is_running;
        public Thread Dash_thread;
        public Thread DPI_thread;
        public List<SIV> hw_siv = new List<SIV>();
        public int Get_SIV_flag;
        public int win_load_flag;
        public int do_siv_work;
        public string CPU_fan, CPU_freq, CPU_temp, CPU_usage;
        public string GPU_fan, GPU_freq, GPU_temp, GPU_usage;
        public string Mouse_DPI;
        public int Mouse_DPI_Support;
        public int CPU_fan_sel = 1, CPU_freq_sel = 1, CPU_temp_sel = 1, CPU_usage_sel = 1;
        public int GPU_fan_sel = 1, GPU_freq_sel = 1, GPU_temp_sel = 1, GPU_usage_sel = 1;
        public int Mouse_DPI_sel = 1;
        #endregion

        #region update, firmware
        public int UpdateAPSetp;
        public int UpdateFWSetp;
        public int web_sec;
        public int webfw_sec;
        public int VerLCur;
        public int AutoUpdate_done;
        public int FWVerLCur;
        public long WebSize;
        public long FWWebSize;
        public bool bDLSuc;
        public AutoResetEvent dl_arEvent = new AutoResetEvent(false);
        public Thread UpdateAP_thread;
        public Thread UpdateFW_thread;
        public DispatcherTimer timerAPUpd = new DispatcherTimer();
        public DispatcherTimer timerFWUpd = new DispatcherTimer();
        public DispatcherTimer timerISP = new DispatcherTimer();
        public int ISP_finish;
        public int result;
        public int sec;
        public int flash_min;
        public int flash_sec;
        public string nove_isp_file_name;
        // EDID blocks of the Realtek path (8 rows of 16 bytes); the reference tables are not in
        // the tree and nothing calls the EDID check or flash methods.
        public byte[][] HDMIDP_read = new byte[8][];
        public byte[][] DP_data, DP_correct, HDMI1_data, HDMI1_correct, HDMI2_data, HDMI2_correct;
        #endregion

        #region images
        public int ok_m_click;
        public int trans0_click, trans20_click, trans40_click, trans60_click, trans80_click, trans100_click;
        public ImageSource trans0_default_img = Img("trans00_default");
        public ImageSource trans0_click_img = Img("trans00_click");
        public ImageSource trans20_default_img = Img("trans20_default");
        public ImageSource trans20_click_img = Img("trans20_click");
        public ImageSource trans40_default_img = Img("trans40_default");
        public ImageSource trans40_click_img = Img("trans40_click");
        public ImageSource trans60_default_img = Img("trans60_default");
        public ImageSource trans60_click_img = Img("trans60_click");
        public ImageSource trans60_hover_img = Img("trans60_hover");
        public ImageSource trans80_default_img = Img("trans80_default");
        public ImageSource trans80_click_img = Img("trans80_click");
        public ImageSource trans80_hover_img = Img("trans80_hover");
        public ImageSource default_imageSource = Img("link_app_default");
        public ImageSource default_imageSource2 = Img("DefaultImg");
        public ImageBrush normal_btn_B, normal_btn_F, normal_btn_B2, normal_btn_F2;
        public ImageSource Monitor2_default_img = Img("Monitor2_default");
        public ImageSource Monitor2_hover_img = Img("Monitor2_hover");
        public ImageSource Monitor2_click_img = Img("Monitor2_click");
        public ImageSource Picture_default_bk_img = Img("Picture_default_bk");
        public ImageSource Picture_hover_bk_img = Img("Picture_hover_bk");
        public ImageSource Picture_click_bk_img = Img("Picture_click_bk");
        public ImageSource back_default_bk_img = Img("back_default_bk");
        public ImageSource back_hover_bk_img = Img("back_hover_bk");
        public ImageSource back_click_bk_img = Img("back_click_bk");
        public ImageSource reset2_default_bk_img = Img("reset2_default_bk");
        public ImageSource reset2_hover_bk_img = Img("reset2_hover_bk");
        public ImageSource reset2_click_bk_img = Img("reset2_click_bk");
        public ImageSource cross1_default_bk_img = Img("cross1_default_bk");
        public ImageSource cross1_hover_bk_img = Img("cross1_hover_bk");
        public ImageSource cross1_click_bk_img = Img("cross1_click_bk");
        public ImageSource cross2_default_bk_img = Img("cross2_default_bk");
        public ImageSource cross2_hover_bk_img = Img("cross2_hover_bk");
        public ImageSource cross2_click_bk_img = Img("cross2_click_bk");
        public ImageSource cross3_default_bk_img = Img("cross3_default_bk");
        public ImageSource cross3_hover_bk_img = Img("cross3_hover_bk");
        public ImageSource cross3_click_bk_img = Img("cross3_click_bk");
        public ImageSource cross_def_img = Img("cross_def");
        public ImageSource KVMSW_hover_bk_img = Img("KVMSW_hover_bk");
        public ImageSource KVM_EN = Img("KVM_EN");
        public ImageSource KVM_Dis = Img("KVM_Dis");
        public ImageSource TypeB_EN = Img("TypeB_EN");
        public ImageSource TypeB_Dis = Img("TypeB_Dis");
        public ImageSource TypeC_EN = Img("TypeC_EN");
        public ImageSource TypeC_Dis = Img("TypeC_Dis");

        private static ImageSource Img(string name)
        {
            return new BitmapImage(new Uri("pack://application:,,,/Images/" + name + ".png"));
        }
        #endregion
    }
}
