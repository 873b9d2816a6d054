/*
 * Shows a two-button KVM selector (B and C) and reads and writes monitor OSD values through one of
 * three USB bridges, chosen by VIA_RealTek: RealTek HID I2C (1), VIA control messages (0) or
 * Genesys (2). The getters build a two-byte request and pass it to GetOSD, which frames it, sends
 * it, reads a reply and returns a 16-bit value from it; SetB and SetC go through SetOSD in the
 * same way. On load the current selection is read and highlighted, and each click updates the
 * highlight before writing the new value. A window hook reacts to message 0x0219 by finding the
 * VIA device again and, if it is found, starting a one-second timer that polls the selection until
 * it reads 0 or 1.
 */
using QUALAFEN.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Threading;
using System.Windows.Threading;
using System.Drawing;
using System.Runtime.InteropServices;


namespace QUALAFEN
{
    /// <summary>
    /// KVMWindow.xaml 的互動邏輯。
    /// </summary>
    public partial class KVMWindow : Window
    {
        //support hot-plug and remove
        private const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 4;

        [DllImport("kernel32.dll")]
        public static extern bool SetDllDirectory(string PathName);

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]//RealTek
        private static extern bool Open_HID(ushort vendor_id, ushort product_id);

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
        private static extern void Close_HID();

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
        private static extern int G_usb_close(IntPtr dev);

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

        /// <summary>
        /// Handle of the VIA device, read through the pointer returned by G_Check_Device; the VIA
        /// branches of GetOSD and SetOSD pass it to G_usb_control_msg.
        /// </summary>
        public IntPtr dev;
        /// <summary>
        /// Index passed to Open_mutiHID when a RealTek write fails; -1 makes GetOSD return 0 and
        /// SetOSD send nothing on the RealTek path.
        /// </summary>
        public int dev_realtek;
        /// <summary>
        /// Hub index passed to Gen_GetOSD and Gen_SetOSD on the Genesys path.
        /// </summary>
        public int dev_genesys;
        /// <summary>
        /// Transport selector for GetOSD and SetOSD: 1 RealTek, 0 VIA, 2 Genesys; with any other
        /// value GetOSD returns 0 and SetOSD only sleeps.
        /// </summary>
        public int VIA_RealTek;

        public KVMWindow()
        {
            InitializeComponent();
            // Applies the first highlight brush, so Col_Sel.Foreground holds a brush before any
            // selection is drawn.
            Button_Click_0(null, null);
        }

        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so UI_show can set button brushes directly; it
        /// blocks that thread for the length of each device read.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer timer1 = new System.Windows.Threading.DispatcherTimer();

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The HwndSource exists only once the source is initialized, which is why the hook is
            // added here and not in the constructor.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        private void UI_show(object sender, EventArgs e)
        {
            // GetOSD is called once per check, so a tick can make two device round trips; the
            // timer stops only after a reading of 1 or 0, and it keeps polling while other values
            // come back.
            if (GetCurrentBC()==1)
            {
                // The selected side gets the highlight brush and the other side the plain one.
                KVM_C.Background = Col_Sel.Foreground;
                KVM_B.Background = Col_Sel.Background;

                timer1.Stop();
            }
            if (GetCurrentBC() == 0)
            {
                KVM_B.Background = Col_Sel.Foreground;
                KVM_C.Background = Col_Sel.Background;
                timer1.Stop();
            }
        }

        private unsafe IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == 0x0219)
            {
                // The VIA library is set up again and the buses and devices are enumerated afresh
                // on every 0x0219 message.
                G_usb_init();
                G_usb_find_busses();
                int num_devices= G_usb_find_devices();
                if (num_devices == 0)
                {
                    // When no device is found, enumeration is repeated once after a 300 ms pause
                    // before the lookup.
                    G_usb_init();
                    Thread.Sleep(300);
                    G_usb_find_busses();
                    num_devices = G_usb_find_devices();
                    dev = System.IntPtr.Zero;
                    IntPtr* h_ptr = G_Check_Device(0x2109, 0x8843);
                    // The lookup returns a pointer, and the handle is read through it; VIA_RealTek
                    // is then set to 0, so later reads and writes go over VIA control messages.
                    dev = *(h_ptr);
                    VIA_RealTek = 0;
                    Thread.Sleep(300);

                    // The UI_show handler is removed before it is added, so repeated device
                    // messages leave the timer with one.
                    timer1.Tick -= new EventHandler(UI_show);
                    timer1.Tick += new EventHandler(UI_show);
                    timer1.Interval = TimeSpan.FromMilliseconds(1000);
                    // Polling starts only when a handle was found; the first tick comes one second
                    // later.
                    if (dev != IntPtr.Zero)
                    {
                        timer1.Start();
                    }
                }
                else
                {

                    dev = System.IntPtr.Zero;
                    IntPtr* h_ptr = G_Check_Device(0x2109, 0x8843);
                    dev = *(h_ptr);
                    VIA_RealTek = 0;


                    timer1.Tick -= new EventHandler(UI_show);
                    timer1.Tick += new EventHandler(UI_show);
                    timer1.Interval = TimeSpan.FromMilliseconds(1000);
                    if (dev != IntPtr.Zero)
                    {
                        timer1.Start();
                    }
                }




            }

            // Returning zero without setting handled lets WPF and other hooks still process the
            // message.
            return IntPtr.Zero;
        }



        public ushort GetCurrentBC_Enable()
        {
            Byte[] buf = new Byte[3];
            buf[0] = 0xe0; buf[1] = 0x6a;
            // Sends the command bytes 0xe0, 0x6a; the third array slot is not read, because count
            // is 2.
            ushort type_BC_Enable = GetOSD(2, buf);
            return type_BC_Enable;

        }
        public ushort GetCurrentBC()
        {
            Byte[] buf = new Byte[3];
            buf[0] = 0xe0; buf[1] = 0x69;
            // The full 16-bit reply is returned; callers compare it with 0 and 1.
            ushort type_BC_Sel = GetOSD(2, buf);
            return type_BC_Sel;

        }

        public ushort GetCurrentTypeC()  
        {
            Byte[] buf = new Byte[3];
            buf[0] = 0xe0; buf[1] = 0x6c;
            ushort type_C_Sel = GetOSD(2, buf);
            return type_C_Sel;
        }
        public ushort GetCurrentTypeB()  
        {
            Byte[] buf = new Byte[3];
            buf[0] = 0xe0; buf[1] = 0x6b;
            ushort type_B_Sel = GetOSD(2, buf);
            return type_B_Sel;
        }
        public void SetB()
        {
            Byte[] buf = new Byte[3];
            // The value byte 0 selects B; SetC writes 1 to the same pair.
            buf[0] = 0xe0; buf[1] = 0x69; buf[2] = 0;
            SetOSD(3, buf);
        }
        public void SetC()
        {
            Byte[] buf = new Byte[3];
            buf[0] = 0xe0; buf[1] = 0x69; buf[2] = 1;
            SetOSD(3, buf);
        }

        private void Button_Click_0(object sender, RoutedEventArgs e)
        {
            // Each colour button only swaps the highlight brush; buttons already highlighted keep
            // their current brush until the selection is set again.
            Col_Sel.Foreground = (System.Windows.Media.Brush)FindResource("ComboBoxItemHighlightBrush0");
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Col_Sel.Foreground = (System.Windows.Media.Brush)FindResource("ComboBoxItemHighlightBrush2");

        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {

            Col_Sel.Foreground = (System.Windows.Media.Brush)FindResource("ComboBoxItemHighlightBrush3");
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {

            Col_Sel.Foreground = (System.Windows.Media.Brush)FindResource("ComboBoxItemHighlightBrush1");

        }

        private void ww_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
            // Raises a left-button-up event once DragMove has returned, so button-up handlers
            // still run after a drag.
            this.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left) { RoutedEvent = UIElement.MouseLeftButtonUpEvent });
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            base.Close();

        }

        /// <summary>
        /// XORs the first dwSize bytes; a size of 0 gives 0. For the RealTek read of 0xe0, 0x69 the
        /// bytes 0x51, 0x83, 0x01, 0xe0, 0x69 give 0x51^0x83=0xD2, ^0x01=0xD3, ^0xe0=0x33,
        /// ^0x69=0x5A.
        /// </summary>
        private byte Calculate_XOR_CheckSum(byte[] buffer, uint dwSize)
        {
            ushort ValidSum = 0;
            uint dwCounter = dwSize;
            for (int i=0;i < dwCounter;i++)
            {
                ValidSum ^= buffer[i];
            }
            
            return (byte)ValidSum;
        }
        /// <summary>
        /// count must be at most 31 on the RealTek path (3 + count + 1 &lt;= 36) and at most 31 on
        /// the other paths, or databuf overflows. Returns 0 when no path applies or the RealTek
        /// device gives no valid reply in 10 tries.
        /// </summary>
        public ushort GetOSD(int count, Byte[] ary)
        {
            Byte[] databuf = new Byte[36];
            Byte[] rData;
            ushort ret = 0;
            rData = new Byte[36];
            Array.Clear(databuf, 0, 36);
            Array.Clear(rData, 0, 36);
            if (VIA_RealTek == 1)
            {
                if (dev_realtek != -1)
                {
                    Byte[] check_buf = new Byte[12];
                    int flag = 1;
                    int retry = 0;
                    // The read repeats until the reply is not a 0x50 busy/null reply and its first
                    // byte is nonzero; after 10 tries without such a reply GetOSD returns 0.
                    while (flag == 1)
                    {   
                        if (retry++ >= 10)
                        {
                            return 0;
                        }

                        // Request frame: 0x51, then 129 + count (0x83 when count is 2), then 1,
                        // then the command bytes, then the XOR of everything before it.
                        databuf[0] = 0x51; databuf[1] = (byte)(129 + count); databuf[2] = 1;
                        int i;
                        for (i = 0; i < count; i++)
                        {
                            databuf[3 + i] = ary[i];
                        }
                        databuf[3 + i] = Calculate_XOR_CheckSum(databuf,(uint)(3+count));

                        int size;
                        size = sizeof(Byte) * databuf.Length;
                        IntPtr pnt = Marshal.AllocHGlobal(size);
                        Marshal.Copy(databuf, 0, pnt, size);
                        // The whole 36-byte buffer goes to slave address 0x6E; a nonzero result
                        // reopens the device by index and repeats the write once.
                        int re = HID_i2cwrite(pnt, Convert.ToByte(size), 0x6E, 0);
                        if (re != 0)
                        {
                            Open_mutiHID(dev_realtek);
                            re = HID_i2cwrite(pnt, Convert.ToByte(size), 0x6E, 0);

                        }
                        Thread.Sleep(150);
                        // The reply is read into the same unmanaged buffer, and the first 12 bytes
                        // are kept; each try waits about 300 ms in all, so ten failed tries block
                        // for about three seconds.
                        re = HID_i2cread(0x51, 1, pnt, Convert.ToByte(size), 0x6E, 0, 100);
                        Thread.Sleep(150);
                        Marshal.Copy(pnt, check_buf, 0, 12);
                        Marshal.FreeHGlobal(pnt);

                        if(check_buf[3] != 0x50 && check_buf[0] !=0)
                        {
                            flag = 0;
                        }
                    }

                    String hex = BitConverter.ToString(check_buf);
                    // Value is byte 8 as the high byte and byte 9 as the low byte, for example
                    // 0x00, 0x01 giving 1.
                    ret = check_buf[8];
                    ret = (UInt16)(ret << 8);
                    ret = (UInt16)(ret + check_buf[9]);
                }
                
            }

            else if (VIA_RealTek == 0 || VIA_RealTek == 2)
            {
                // The VIA and Genesys frames carry the slave address 0x6E in front, so each field
                // is one byte later than in the RealTek frame and the checksum covers count + 4
                // bytes.
                databuf[0] = 0x6E; databuf[1] = 0x51; databuf[2] = (byte)(129 + count); databuf[3] = 1;
                int i;
                for (i = 0; i < count; i++)
                {
                    databuf[4 + i] = ary[i];
                }
                databuf[4 + i] = Calculate_XOR_CheckSum(databuf, (uint)(4 + count));

                int size;
                size = sizeof(Byte) * databuf.Length;
                IntPtr pnt = Marshal.AllocHGlobal(size);
                // Only count + 4 bytes are copied to the unmanaged buffer, and that length is what
                // is sent.
                Marshal.Copy(databuf, 0, pnt, count + 4);
                Byte[] reply = new Byte[12];
                if (VIA_RealTek == 0)
                {
                    // The first control message sends the request; the buffer is then zeroed and a
                    // second message with index 0x6F reads 12 reply bytes back into it.
                    G_usb_control_msg(dev, 0x40, 0xB2, 0, 0, pnt, count + 4, 1000);
                    Thread.Sleep(50);
                    Array.Clear(databuf, 0, 36);
                    Marshal.Copy(databuf, 0, pnt, 12);
                    G_usb_control_msg(dev, 0xC0, 0xA2, 0, 0x6F, pnt, 12, 1000);
                    Thread.Sleep(150);

                    Marshal.Copy(pnt, reply, 0, 12);
                }
                if (VIA_RealTek == 2)
                {
                    IntPtr tmp_pnt = Marshal.AllocHGlobal(36);
                    Thread.Sleep(80);
                    // Genesys takes the request and a separate 36-byte buffer for its reply, of
                    // which 12 bytes are copied back.
                    Gen_GetOSD(dev_genesys, pnt, count + 4, tmp_pnt, 12);

                    Thread.Sleep(80);

                    Marshal.Copy(tmp_pnt, reply, 0, 12);
                    Marshal.FreeHGlobal(tmp_pnt);
                }
                Marshal.FreeHGlobal(pnt);

                String hex = BitConverter.ToString(reply);
                // On these paths the value sits one byte later, at bytes 9 and 10.
                ret = reply[9];
                ret = (UInt16)(ret << 8);
                ret = (UInt16)(ret + reply[10]);
            }


            
            return ret;
        }
        /// <summary>
        /// Writes count bytes from ary over the transport chosen by VIA_RealTek and always ends
        /// with a 150 ms pause, so back-to-back writes are spaced out. A count of 0 makes
        /// Convert.ToByte(-1) throw before anything is sent.
        /// </summary>
        public void SetOSD(int count, Byte[] ary)
        {
            Byte[] databuf = new Byte[32];

            // Length byte is 0x82 + count - 1, for example 0x84 when count is 3.
            Byte length_byte = 0x82;
            length_byte += Convert.ToByte(count-1);
            Array.Clear(databuf, 0, 32);
            if (VIA_RealTek == 1)
            {
                if (dev_realtek != -1)
                {
                    if (ary[0] != 0xe0)
                    {
                        // Commands not starting with 0xe0 use a fixed three-byte frame, with a
                        // checksum over the first 6 bytes.
                        databuf[0] = 0x51; databuf[1] = 0x84; databuf[2] = 3; databuf[3] = ary[0]; databuf[4] = ary[1]; databuf[5] = ary[2];
                        databuf[6] = Calculate_XOR_CheckSum(databuf, 6);
                    }
                    else if (count == 3)
                    {
                        // A three-byte 0xe0 command gets a zero byte inserted before its value,
                        // giving length 0x85; SetB sends 0x51, 0x85, 3, 0xe0, 0x69, 0x00, 0x00 and
                        // then the checksum.
                        databuf[0] = 0x51; databuf[1] = 0x85; databuf[2] = 3;  databuf[3] = ary[0]; databuf[4] = ary[1]; databuf[5] = 0x00; databuf[6] = ary[2];
                        databuf[7] = Calculate_XOR_CheckSum(databuf, 7);
                    }
                    else
                    {
                        // Other counts copy the bytes after the length byte and add no checksum.
                        databuf[0] = 0x51; databuf[1] = length_byte; databuf[2] = 3;
                        int i;
                        for (i = 0; i < count; i++)
                        {
                            databuf[3 + i] = ary[i];
                        }
                    }

                    Byte size;
                    size = Convert.ToByte(sizeof(Byte) * databuf.Length);
                    IntPtr pnt = Marshal.AllocHGlobal(size);
                    // All 32 bytes are written, zero padding included, with the same single
                    // reopen-and-retry as GetOSD.
                    Marshal.Copy(databuf, 0, pnt, databuf.Length);
                    int re = HID_i2cwrite(pnt, size, 0x6E, 0);
                    if (re != 0)
                    {
                        Open_mutiHID(dev_realtek);
                        re = HID_i2cwrite(pnt, size, 0x6E, 0);

                    }
                    Marshal.FreeHGlobal(pnt);

                }
            }
            else if (VIA_RealTek == 0 || VIA_RealTek == 2)
            {
                // Same layout as the GetOSD frame but with 3 in place of 1, and no checksum; 128 +
                // count + 1 is 0x84 for count 3.
                databuf[0] = 0x6E; databuf[1] = 0x51; databuf[2] = (byte)(128 + count + 1); databuf[3] = 3;
                int i;
                for (i = 0; i < count; i++)
                {
                    databuf[4 + i] = ary[i];
                }

                int size;
                size = sizeof(Byte) * databuf.Length;
                IntPtr pnt = Marshal.AllocHGlobal(size);
                Marshal.Copy(databuf, 0, pnt, count + 4);
                try
                {
                    if (VIA_RealTek == 0)
                    {
                        G_usb_control_msg(dev, 0x40, 0xb2, 0, 0, pnt, count + 4, 1000);
                    }
                    if (VIA_RealTek == 2)
                    {
                        // The Genesys write is wrapped in 200 ms pauses on both sides, on top of
                        // the final 150 ms.
                        Thread.Sleep(200);

                        Gen_SetOSD(dev_genesys, pnt, count + 4);
                        Thread.Sleep(200);
                    }


                }
                finally

                {
                    // The unmanaged buffer is released even if a native call throws.
                    Marshal.FreeHGlobal(pnt);
                }


            }
            Thread.Sleep(150);
        }
        
        private void ww_Loaded(object sender, RoutedEventArgs e)
        {
            byte Type_B_Sel = (byte)(GetCurrentTypeB() >> 8);
            byte Type_C_Sel = (byte)(GetCurrentTypeC() >> 8);

            // Only readings of exactly 0 or 1 change the highlight; any other value leaves both
            // buttons as designed in XAML.
            if (GetCurrentBC() == 1)
            {
                KVM_C.Background = Col_Sel.Foreground;
                KVM_B.Background = Col_Sel.Background;
            }
            if (GetCurrentBC() == 0)
            {
                KVM_B.Background = Col_Sel.Foreground;
                KVM_C.Background = Col_Sel.Background;
            }

        }

        private void KVM_C_Click(object sender, RoutedEventArgs e)
        {
            // Brushes are compared by reference, so C counts as selected only while it holds the
            // current highlight brush object; clicking the selected side switches to the other
            // side through KVM_B_Click.
            if (KVM_C.Background==Col_Sel.Foreground)
            {
                KVM_B_Click(null, null);
            }
            else
            {
                KVM_C.Background = Col_Sel.Foreground;
                KVM_B.Background = Col_Sel.Background;
                // The highlight changes before the write, so the button shows the new side even if
                // the device does not answer.
                SetC();
            }

        }

        private void KVM_B_Click(object sender, RoutedEventArgs e)
        {
            if (KVM_B.Background == Col_Sel.Foreground)
            {
                KVM_C_Click(null, null);
            }
            else
            {

                KVM_B.Background = Col_Sel.Foreground;
                KVM_C.Background = Col_Sel.Background;
                SetB();
            }
        }

        private void BX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider slider = sender as Slider;

            // 获取滑动条滑块所处位置的数值 
            double sliderValue = slider.Value;
            // Slider 0 gives full opacity and 10 gives none; a value of 3 gives (10 - 3) / 10 =
            // 0.7.
            kvmbk.Opacity = (10 - sliderValue) / 10;

        }



        private void ww_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void KVM_B_Loaded(object sender, RoutedEventArgs e)
        {
            this.Top = 0;
            double workingWidth = System.Windows.SystemParameters.WorkArea.Width;

            // Pins the window to the top-right of the work area, for example Left = 1920 - 300 =
            // 1620 for a 300-wide window.
            this.Left = workingWidth - this.Width;
        }
    }
}
