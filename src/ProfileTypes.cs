using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace QUALAFEN
{
    /// <summary>
    /// One gaming profile as stored in GProfile.xml. Every setting is kept as the text written to
    /// the file. A value type: entries are copied out of GamingProfile, changed and stored back.
    /// </summary>
    public struct GamingPage
    {
        public string PageTitle, Brightness, Contrast, Sharpness, BlackEQ, ColorVibrance, LowBlueLight, SuperResolution;
        public string Gamma, ColorTemp, Overdrive, Dyac, FreeSync, Crosshair_index;
        public string PIP_PBP_On, PBPSource, PIPSize, PIPLOcation, DisplaySW, AudioSW;
        public string DashBoardOn, DashBoardLocation, CPUFan, CPUFreq, CPUTemp, CPUUsage, GPUFan, GPUFreq, GPUTemp, GPUUsage, MouseDPI;
        public string RereshRate, GamingTimerOn, CountUPDown, Minute, Second, GamingCounterOn;
        public string AorusLocation, SelteviaLocation, Link_AP_Name, icon, tag;
    }

    /// <summary>
    /// A profile button in XHDList. Rows are read out of Items, changed and written back, then
    /// the list is refreshed.
    /// </summary>
    public struct KBBtnStyle_Sel
    {
        public string KB_Title { get; set; }
        public string icon { get; set; }
        public string tag0 { get; set; }
        public string tip { get; set; }
        public string press { get; set; }
        public string enable_flag { get; set; }
        public string KB0_Vis { get; set; }
        public Brush KB_poly { get; set; }
    }

    /// <summary>
    /// A row of HotKeyList. Hot_key and Hot_key_color_fore are changed on a row already shown
    /// (Window_PreviewKeyDown_1), so they notify the binding.
    /// </summary>
    public class HotKey_item : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string hot_key;
        private Brush hot_key_color_fore;

        public string Hot_key
        {
            get { return hot_key; }
            set { hot_key = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Hot_key")); }
        }
        public Brush Hot_key_color_fore
        {
            get { return hot_key_color_fore; }
            set { hot_key_color_fore = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Hot_key_color_fore")); }
        }

        public string function_Title { get; set; }
        public string function_Title2 { get; set; }
        public string Hot_key_tag { get; set; }
        public string left_Hot_key_tag { get; set; }
        public string alt { get; set; }
        public string shift { get; set; }
        public string control { get; set; }
        public Brush function_Title_color { get; set; }
        public Brush alt_color { get; set; }
        public Brush alt_color_fore { get; set; }
        public Brush shift_color { get; set; }
        public Brush shift_color_fore { get; set; }
        public Brush control_color { get; set; }
        public Brush control_color_fore { get; set; }
        public Brush Hot_key_color { get; set; }
        public Brush border_color { get; set; }
        public bool fun_title_enable { get; set; }
        public bool alt_enable { get; set; }
        public bool ctrl_enable { get; set; }
        public bool shift_enable { get; set; }
        public bool hot_enable { get; set; }
        public bool hot_key_add_enable { get; set; }
        public bool hot_key_del_enable { get; set; }
        public bool hot_key_cover_enable { get; set; }
        public Visibility Hot_key_cover { get; set; }
        public ImageSource modify_ok { get; set; }
        public Key wpf_key { get; set; }
        public uint vk_key { get; set; }
        public int Register_id { get; set; }
    }

    /// <summary>A function still without a hotkey, in left_HotKeyListView and Left_HotKey_item_org.</summary>
    public class Left_HotKey_item
    {
        public string left_function_Title { get; set; }
        public string left_function_Title2 { get; set; }
        public string left_Hot_key_tag { get; set; }
        public Brush left_function_Title_color { get; set; }
        public Brush left_border_color { get; set; }
        public bool left_fun_title_enable { get; set; }
    }

    /// <summary>
    /// One hN entry of HotKey.xml. The texts start as "" so that an entry missing key, alt, ctrl
    /// or shift is skipped when the list is loaded.
    /// </summary>
    public class HotKeyNote
    {
        public string title = "", title2 = "", left_tag = "", alt = "", ctrl = "", shift = "", key = "";
        public uint vk_key;
    }

    /// <summary>
    /// Hotkey ids: Register_HotKey_add maps each function index (fill_hotket_title) to one of
    /// these, and HwndHook acts on the same id. ImageBoostOff and ANC are not registered by any
    /// index; their values only need to differ from the others.
    /// </summary>
    public enum HwdnHotKey
    {
        WM_HOTKEY = 0x0312,
        DynaminicContrast = 0x1F40,     // 0 dashboard on/off
        GameTimerCount = 0x1F41,        // 1
        GameTimerPauseContinue = 0x1F42,// 2
        GameTimerOnOff = 0x1F43,        // 3
        GameCounterOnOff = 0x1F44,      // 4
        GameCounterMinus = 0x1F45,      // 5
        GameCounterReset = 0x1F46,      // 6
        Crosshair = 0x1F47,             // 8
        BlackeqPlus = 0x1F48,           // 10
        BlackeqMinus = 0x1F49,          // 11
        ImageBoostPower = 0x1F4B,       // 14
        ImageBoostStrom = 0x1F4C,       // 15
        ImageBoostField = 0x1F4D,       // 16
        ImageBoostOff = 0x1F4E,
        Fps = 0x1F4F,                   // 17
        Rts = 0x1F50,                   // 18
        Movie = 0x1F51,                 // 19
        Reader = 0x1F52,                // 20
        Standard = 0x1F53,              // 21
        Srgb = 0x1F54,                  // 22
        BrightnessPlus = 0x1F55,        // 24
        BrightnessMinus = 0x1F56,       // 25
        ContrastPlus = 0x1F57,          // 26
        ContrastMinus = 0x1F58,         // 27
        LowBlueLightPlus = 0x1F59,      // 32
        LowBlueLightMinus = 0x1F5A,     // 33
        Overdriver = 0x1F5B,            // 23
        ANC = 0x1F5C,
        Input = 0x1F5D,                 // 37
        VolumePlus = 0x1F5E,            // 34
        VolumeMinus = 0x1F5F,           // 35
        VolumeMute = 0x1F60,            // 36
        RefreshRate = 0x1F61,           // 7
        SharpnessPlus = 0x1F62,         // 28
        SharpnessMinus = 0x1F63,        // 29
        ColorPlus = 0x1F64,             // 30
        ColorMinus = 0x1F65,            // 31
        SuperSolutionPlus = 0x1F66,     // 12
        SuperSolutionMinus = 0x1F67,    // 13
        AdaptiveSync = 0x1F68,          // 9 aim stabilizer
        BC = 0x1F69                     // 38 KVM
    }
}
