/*
 * Lets the user read and adjust three colour values on an attached display through one of three
 * native back ends, chosen by VIA_Realtek: 1 uses RtHIDLib's HID I2C calls with XOR-checksummed
 * frames, 0 uses VIALib USB control messages, and 2 uses GenLib's OSD calls. When the window
 * loads, GetCurrentR, GetCurrentG and GetCurrentB send read requests that differ only in one byte
 * (0x04, 0x05, 0x06) and take a byte from fixed offsets of the reply to fill the RX, GX and BX
 * sliders. Only after that is program_start_flag set, so later slider moves call SetOSD with 0xe0,
 * the same selector byte and the new value. The public fields dev, dev_realtek, dev_genesys and
 * VIA_Realtek must describe an open device before the window loads; the only opening done here is
 * the Realtek reopen after a failed write.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace QUALAFEN
{
    public partial class UserRGB : Window
    {
        /// <summary>
        /// Win32 call that adds a directory to the DLL search path; it only affects the native
        /// libraries below if it runs before their first call, since P/Invoke loads a DLL on first
        /// use.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetDllDirectory(string PathName);
        /// <summary>
        /// Device handle passed to G_usb_control_msg on the VIALib path (VIA_Realtek == 0).
        /// </summary>
        public nint dev;

        /// <summary>
        /// RtHIDLib entry points, used only when VIA_Realtek == 1; a nonzero HID_i2cwrite result is
        /// treated as failure and triggers Open_mutiHID with dev_realtek.
        /// </summary>
        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool Open_HID(ushort vendor_id, ushort product_id);

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int HID_i2cread(uint dwRegAddr, Byte byRegAddrLen, nint pBuffer,
            Byte byBufferLen, Byte bySlaveAddr, Byte bySpeed, uint dwTimeout);

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int HID_i2cwrite(nint pBuffer, Byte byBufferLen, Byte bySlaveAddr, byte bySpeed);

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void Close_HID();

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int Get_mutiHID(ushort vendor_id, ushort product_id);

        [DllImport("RtHIDLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int Open_mutiHID(int mutiHIDindex);

        /// <summary>
        /// VIALib entry points; only G_usb_control_msg is called in this class, for both the write
        /// and the read-back on the VIA_Realtek == 0 path.
        /// </summary>
        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void G_usb_init();

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int G_usb_find_busses();

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int G_usb_find_devices();

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern nint* G_Check_Device(ushort VID, ushort PID);

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int G_usb_control_msg(nint dev, int requesttype, int request, int value, int index, nint bytes, int size, int timeout);

        [DllImport("VIALib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int G_usb_close(nint dev);

        /// <summary>
        /// GenLib entry points; Gen_GetOSD takes a request buffer and fills a separate reply
        /// buffer, and Gen_SetOSD takes the whole frame with its length.
        /// </summary>
        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int Gen_NovaFlash(int iHubIndex, String filename, Int32 ISPFlash, Int32 Model);

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int Gen_init();

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool Gen_SetOSD(int iHubIndex, nint bytes, int size);

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool Gen_GetOSD(int iHubIndex, nint bytes, int size, nint return_value, int rtn_length);

        [DllImport("GenLib.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern bool Gen_Close();

        /// <summary>
        /// Set to 1 by Close_Click.
        /// </summary>
        public int RGBSetOK = 0;
        /// <summary>
        /// Stays 0 until Window_Loaded has pushed the device values into the sliders, so the
        /// ValueChanged events raised by that assignment do not write the same values back.
        /// </summary>
        private int program_start_flag = 0;
        /// <summary>
        /// Hold the values read by Window_Loaded; slider changes after load do not update them.
        /// </summary>
        public Byte R { get; set; }
        public Byte G { get; set; }
        public Byte B { get; set; }
        
        /// <summary>
        /// Index handed to Open_mutiHID to reopen the Realtek device; -1 makes every Realtek read
        /// return 0 and SetOSD send nothing.
        /// </summary>
        public int dev_realtek = 0;
        public int dev_genesys = 0;
        /// <summary>
        /// 1 selects RtHIDLib, 0 VIALib, 2 GenLib. Any other value sends nothing: the getters then
        /// read an all-zero reply and return 0.
        /// </summary>
        public int VIA_Realtek = 0;
        public UserRGB()
        {
            InitializeComponent();
        }
        /// <summary>
        /// XORs the first dwSize bytes. The accumulator is 16-bit but XOR of bytes never sets the
        /// high byte, so the cast loses nothing. Example for the R request: 0x51^0x83 = 0xD2, ^0x01
        /// = 0xD3, ^0xE0 = 0x33, ^0x04 = 0x37.
        /// </summary>
        private byte Calculate_XOR_CheckSum(byte[] buffer, uint dwSize)
        {
            UInt16 dwCheckSum = 0;
            UInt32 i;
            for (i = 0; i < dwSize; i++)
            {
                dwCheckSum ^= buffer[i];
            }
            return (byte)dwCheckSum;
        }
        /// <summary>
        /// Sends a read request with selector 0x04 and returns a byte from the reply; GetCurrentG
        /// and GetCurrentB are the same with 0x05 and 0x06.
        /// </summary>
        public byte GetCurrentR()
        {
            Byte[] data = new Byte[36];
            Byte[] ret_data = new Byte[36];
            UInt16 r = 0;
            ret_data = new byte[36];
            Array.Clear(data, 0, 36);
            Array.Clear(ret_data, 0, 36);

            if (VIA_Realtek == 1)
            {
                if (this.dev_realtek != -1)
                {
                    byte[] ret_ary = new byte[12];
                    int ret_value = 1;
                    int retry = 0;

                    // Repeats the whole write and read until a reply has byte 0 nonzero and byte 3
                    // not 0x50. After 10 tries without such a reply, 0 is returned.
                    while (ret_value == 1)
                    {
                        // The check passes for retry 0 to 9, so at most 10 write/read rounds run,
                        // each sleeping at least 300 ms, before the 11th check returns 0.
                        if (retry++ >= 10)
                            return (Byte)r;
                        data[0] = 0x51;
                        data[1] = 0x83;
                        data[2] = 0x01;
                        data[3] = 0xE0;
                        data[4] = 0x04;
                        // The checksum covers bytes 0 to 4 and lands in byte 5; the rest of the
                        // 36-byte array stays zero and is sent too.
                        data[5] = Calculate_XOR_CheckSum(data, 5);

                        // All 36 bytes go to the device; the same unmanaged buffer then receives
                        // the read reply.
                        int size = Marshal.SizeOf(data[0]) * data.Length;
                        nint buffer = Marshal.AllocHGlobal(size);
                        Marshal.Copy(data, 0, buffer, size);

                        // On a nonzero result the device is reopened by index and the write is
                        // tried once more; the second result is not checked before reading.
                        int result = HID_i2cwrite(buffer, Convert.ToByte(size), 0x6e, 0);
                        if (result != 0)
                        {
                            Open_mutiHID(this.dev_realtek);
                            result = HID_i2cwrite(buffer, Convert.ToByte(size), 0x6e, 0);
                        }
                        Thread.Sleep(150);
                        // Only the first 12 bytes of the reply are copied out, and the buffer is
                        // freed before the reply is tested.
                        result = HID_i2cread(0x51, 0x01, buffer, Convert.ToByte(size), 0x6e, 0, 100);
                        Thread.Sleep(150);
                        Marshal.Copy(buffer, ret_ary, 0, 12);
                        Marshal.FreeHGlobal(buffer);
                        // A reply is accepted only when byte 0 is nonzero and byte 3 is not 0x50;
                        // otherwise the loop repeats the whole write and read.
                        if (ret_ary[3] != 0x50 && ret_ary[0] != 0)
                        {
                            ret_value = 0;
                            Thread.Sleep(150);
                        }
                    }
                    String hex = BitConverter.ToString(ret_ary);
                    // The 16-bit value is ret_ary[8] << 8 plus ret_ary[9], but the (Byte) cast
                    // keeps only the low 8 bits, so the result always equals ret_ary[9]; e.g.
                    // 0x01, 0x2C gives 0x012C and returns 0x2C.
                    r = ret_ary[8];
                    r <<= 8;
                    r += ret_ary[9];
                    return (Byte)r;
                }
                else return (Byte)r;
            }
            else
            {
                // This frame starts with 0x6e, carries no checksum, and only its first 6 bytes are
                // copied to unmanaged memory.
                data[0] = 0x6e;
                data[1] = 0x51;
                data[2] = 0x83;
                data[3] = 0x01;
                data[4] = 0xE0;
                data[5] = 0x04;

                int size = Marshal.SizeOf(data[0]) * data.Length;
                nint ptr_data = Marshal.AllocHGlobal(size);
                nint ret_data_buffer = Marshal.AllocHGlobal(36);
                Byte[] ret_data1 = new Byte[36];
                Marshal.Copy(data, 0, ptr_data, 6);
                // Writes the 6-byte request, waits 100 ms, zeroes the first 12 bytes of the buffer
                // and reads 12 bytes back into the same buffer with a second control message.
                if (VIA_Realtek == 0)
                {
                    G_usb_control_msg(dev, 0x40, 0xb2, 0x0000, 0x0000, ptr_data, 6, 1000);
                    Thread.Sleep(100);
                    // Zeroing before the read means a read that returns no data leaves zeros,
                    // which then yield 0.
                    Array.Clear(data, 0, 32);
                    Marshal.Copy(data, 0, ptr_data, 12);
                    G_usb_control_msg(dev, 192, 162, 0x0000, 111, ptr_data, 12, 1000);
                    Marshal.Copy(ptr_data, ret_data1, 0, 12);
                }
                // GenLib returns the reply in a separate 36-byte buffer; the 150 ms sleeps
                // surround the call.
                if (VIA_Realtek == 2)
                {
                    Thread.Sleep(150);
                    Gen_GetOSD(dev_genesys, ptr_data, 6, ret_data_buffer, 12);
                    Thread.Sleep(150);
                    Marshal.Copy(ret_data_buffer, ret_data1, 0, 12);
                }
                Marshal.FreeHGlobal(ptr_data);
                Marshal.FreeHGlobal(ret_data_buffer);

                String hex = BitConverter.ToString(ret_data1);
                // (b9 << 4) + b10 cut to a byte: e.g. b9 = 0x01, b10 = 0x2C gives 0x10 + 0x2C =
                // 0x3C. The offsets differ from the Realtek branch, which reads bytes 8 and 9.
                r = ret_data1[9];
                r <<= 4;
                r += ret_data1[10];
                return (Byte)r;
            }
        }
        /// <summary>
        /// Same as GetCurrentR with selector 0x05.
        /// </summary>
        public byte GetCurrentG()
        {
            Byte[] data = new Byte[36];
            Byte[] ret_data = new Byte[36];
            UInt16 g = 0;
            ret_data = new byte[36];
            Array.Clear(data, 0, 36);
            Array.Clear(ret_data, 0, 36);

            if (VIA_Realtek == 1)
            {
                if (this.dev_realtek != -1)
                {
                    byte[] ret_ary = new byte[12];
                    int ret_value = 1;
                    int retry = 0;

                    while (ret_value == 1)
                    {
                        if (retry++ >= 10)
                            return (Byte)g;
                        data[0] = 0x51;
                        data[1] = 0x83;
                        data[2] = 0x01;
                        data[3] = 0xE0;
                        data[4] = 0x05;
                        data[5] = Calculate_XOR_CheckSum(data, 5);

                        int size = Marshal.SizeOf(data[0]) * data.Length;
                        nint buffer = Marshal.AllocHGlobal(size);
                        Marshal.Copy(data, 0, buffer, size);
                        int result = HID_i2cwrite(buffer, Convert.ToByte(size), 0x6e, 0);
                        if (result != 0)
                        {
                            Open_mutiHID(this.dev_realtek);
                            result = HID_i2cwrite(buffer, Convert.ToByte(size), 0x6e, 0);
                        }
                        Thread.Sleep(150);
                        result = HID_i2cread(0x51, 0x01, buffer, Convert.ToByte(size), 0x6e, 0, 100);
                        Thread.Sleep(150);
                        Marshal.Copy(buffer, ret_ary, 0, 12);
                        Marshal.FreeHGlobal(buffer);
                        if (ret_ary[3] != 0x50 && ret_ary[0] != 0)
                        {
                            ret_value = 0;
                            Thread.Sleep(150);
                        }
                    }
                    String hex = BitConverter.ToString(ret_ary);
                    g = ret_ary[8];
                    g <<= 8;
                    g += ret_ary[9];
                    return (Byte)g;
                }
                else return (Byte)g;
            }
            else
            {
                data[0] = 0x6e;
                data[1] = 0x51;
                data[2] = 0x83;
                data[3] = 0x01;
                data[4] = 0xE0;
                data[5] = 0x05;

                int size = Marshal.SizeOf(data[0]) * data.Length;
                nint ptr_data = Marshal.AllocHGlobal(size);
                nint ret_data_buffer = Marshal.AllocHGlobal(36);
                Byte[] ret_data1 = new Byte[36];
                Marshal.Copy(data, 0, ptr_data, 6);
                
                if (VIA_Realtek == 0)
                {
                    G_usb_control_msg(dev, 0x40, 0xb2, 0x0000, 0x0000, ptr_data, 6, 1000);
                    Thread.Sleep(100);
                    Array.Clear(data, 0, 32);
                    Marshal.Copy(data, 0, ptr_data, 12);
                    G_usb_control_msg(dev, 192, 162, 0x0000, 111, ptr_data, 12, 1000);
                    Marshal.Copy(ptr_data, ret_data1, 0, 12);
                }
                if (VIA_Realtek == 2)
                {
                    Thread.Sleep(150);
                    Gen_GetOSD(dev_genesys, ptr_data, 6, ret_data_buffer, 12);
                    Thread.Sleep(150);
                    Marshal.Copy(ret_data_buffer, ret_data1, 0, 12);
                }
                Marshal.FreeHGlobal(ptr_data);
                Marshal.FreeHGlobal(ret_data_buffer);

                String hex = BitConverter.ToString(ret_data1);
                g = ret_data1[9];
                g <<= 4;
                g += ret_data1[10];
                return (Byte)g;
            }
        }
        /// <summary>
        /// Same as GetCurrentR with selector 0x06.
        /// </summary>
        public byte GetCurrentB()
        {
            Byte[] data = new Byte[36];
            Byte[] ret_data = new Byte[36];
            UInt16 b = 0;
            ret_data = new byte[36];
            Array.Clear(data, 0, 36);
            Array.Clear(ret_data, 0, 36);

            if (VIA_Realtek == 1)
            {
                if (this.dev_realtek != -1)
                {
                    byte[] ret_ary = new byte[12];
                    int ret_value = 1;
                    int retry = 0;

                    while (ret_value == 1)
                    {
                        if (retry++ >= 10)
                            return (Byte)b;
                        data[0] = 0x51;
                        data[1] = 0x83;
                        data[2] = 0x01;
                        data[3] = 0xE0;
                        data[4] = 0x06;
                        data[5] = Calculate_XOR_CheckSum(data, 5);
                        int size = Marshal.SizeOf(data[0]) * data.Length;
                        nint buffer = Marshal.AllocHGlobal(size);
                        Marshal.Copy(data, 0, buffer, size);
                        int result = HID_i2cwrite(buffer, Convert.ToByte(size), 0x6e, 0);
                        if (result != 0)
                        {
                            Open_mutiHID(this.dev_realtek);
                            result = HID_i2cwrite(buffer, Convert.ToByte(size), 0x6e, 0);
                        }
                        Thread.Sleep(150);
                        result = HID_i2cread(0x51, 0x01, buffer, Convert.ToByte(size), 0x6e, 0, 100);
                        Thread.Sleep(150);
                        Marshal.Copy(buffer, ret_ary, 0, 12);
                        Marshal.FreeHGlobal(buffer);
                        if (ret_ary[3] != 0x50 && ret_ary[0] != 0)
                        {
                            ret_value = 0;
                            Thread.Sleep(150);
                        }
                    }
                    String hex = BitConverter.ToString(ret_ary);
                    b = ret_ary[8];
                    b <<= 8;
                    b += ret_ary[9];
                    return (Byte)b;
                }
                else return (Byte)b;
            }
            else
            {
                data[0] = 0x6e;
                data[1] = 0x51;
                data[2] = 0x83;
                data[3] = 0x01;
                data[4] = 0xE0;
                data[5] = 0x06;
                int size = Marshal.SizeOf(data[0]) * data.Length;
                nint ptr_data = Marshal.AllocHGlobal(size);
                nint ret_data_buffer = Marshal.AllocHGlobal(36);
                Byte[] ret_data1 = new Byte[36];
                Marshal.Copy(data, 0, ptr_data, 6);
                
                if (VIA_Realtek == 0)
                {
                    G_usb_control_msg(dev, 0x40, 0xb2, 0x0000, 0x0000, ptr_data, 6, 1000);
                    Thread.Sleep(100);
                    Array.Clear(data, 0, 32);
                    Marshal.Copy(data, 0, ptr_data, 12);
                    G_usb_control_msg(dev, 192, 162, 0x0000, 111, ptr_data, 12, 1000);
                    Marshal.Copy(ptr_data, ret_data1, 0, 12);
                }

                if (VIA_Realtek == 2)
                {
                    Thread.Sleep(150);
                    Gen_GetOSD(dev_genesys, ptr_data, 6, ret_data_buffer, 12);
                    Thread.Sleep(150);
                    Marshal.Copy(ret_data_buffer, ret_data1, 0, 12);
                }
                Marshal.FreeHGlobal(ptr_data);
                Marshal.FreeHGlobal(ret_data_buffer);

                String hex = BitConverter.ToString(ret_data1);
                b = ret_data1[9];
                b <<= 4;
                b += ret_data1[10];
                return (Byte)b;
            }
        }
        /// <summary>
        /// Writes count bytes from ary to the device through the back end chosen by VIA_Realtek;
        /// ary must hold at least count bytes, and 3 + count must fit in the 32-byte frame.
        /// </summary>
        public void SetOSD(int count, Byte[] ary)
        {
            UInt16 i;
            Byte[] data = new Byte[32];
            // 130 + (count - 1); with count = 3 this is 132 (0x84), the same value the non-Realtek
            // branch builds as 0x80 + count + 1.
            Byte length_byte = (Convert.ToByte(130));
            length_byte += (Convert.ToByte(count - 1));
            Array.Clear(data, 0, 32);

            if (VIA_Realtek == 1)
            {
                if (this.dev_realtek != -1)
                {
                    // When the first byte is not 0xe0, exactly three bytes of ary go out behind a
                    // 0x84 length byte with a checksum at byte 6, whatever count is.
                    if (ary[0] != 0xe0)
                    {

                        data[0] = 0x51;
                        data[1] = 0x84;
                        data[2] = 0x03;
                        data[3] = ary[0];
                        data[4] = ary[1];
                        data[5] = ary[2];
                        data[6] = Calculate_XOR_CheckSum(data, 6);

                    }
                    else
                    {
                        // The slider handlers always land here: with 0xe0 and count 3 the frame
                        // gets 0x85, a zero inserted before the value, and a checksum over bytes 0
                        // to 6.
                        if (count == 3)
                        {
                            data[0] = 0x51;
                            data[1] = 0x85;
                            data[2] = 0x03;
                            data[3] = ary[0];
                            data[4] = ary[1];

                            data[5] = 0x00;
                            data[6] = ary[2];
                            data[7] = Calculate_XOR_CheckSum(data, 7);
                        }
                        else
                        {
                            // Copies count bytes after the header behind the computed length byte.
                            data[0] = 0x51;
                            data[1] = length_byte;
                            data[2] = 0x03;
                            for (i = 0; i < count; i++)
                                data[3 + i] = ary[i];
                        }
                    }

                    // The full 32-byte array is sent, so unused trailing bytes go out as zeros.
                    byte len = Convert.ToByte(Marshal.SizeOf(data[0]) * data.Length);
                    nint ptr_data = Marshal.AllocHGlobal(len);
                    Marshal.Copy(data, 0, ptr_data, data.Length);
                    int result = HID_i2cwrite(ptr_data, len, 0x6e, 0);
                    // A failed write triggers one reopen and one resend; the early return frees
                    // the buffer the same way as the normal path.
                    if (result != 0)
                    {
                        Open_mutiHID(this.dev_realtek);
                        result = HID_i2cwrite(ptr_data, len, 0x6e, 0);
                        Marshal.FreeHGlobal(ptr_data);
                        return;
                    }
                    Marshal.FreeHGlobal(ptr_data);
                }
            }
            else
            {
                // Here 0x6e leads the frame, the length byte is 0x80 + count + 1, and ary starts
                // at offset 4, so the frame length is count + 4 (7 for the sliders).
                data[0] = 0x6e;
                data[1] = 0x51;
                data[2] = (Byte)(0x80 + count + 1);
                data[3] = 0x03;
                for (i = 0; i < count; i++)
                    data[4 + i] = ary[i];
                int size = Marshal.SizeOf(data[0]) * data.Length;
                nint ptr_data = Marshal.AllocHGlobal(size);
                try
                {
                    // Only count + 4 bytes are copied and sent; the try/finally frees the buffer
                    // even if a native call throws.
                    Marshal.Copy(data, 0, ptr_data, count + 4);
                    if (VIA_Realtek == 0)
                    {
                        G_usb_control_msg(dev, 0x40, 0xb2, 0x0000, 0x0000, ptr_data, count + 4, 1000);

                    }
                    if (VIA_Realtek == 2)
                    {
                        // GenLib writes are surrounded by 200 ms sleeps.
                        Thread.Sleep(200);

                        Gen_SetOSD(dev_genesys, ptr_data, count + 4);
                        Thread.Sleep(200);

                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr_data);
                }
                // Both the VIA and GenLib paths pause 50 ms after a write, which also spaces rapid
                // slider updates.
                Thread.Sleep(50);
            }
        }
        /// <summary>
        /// Marks the window as closed through its button, then closes it.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Close window
            RGBSetOK = 1;
            base.Close();

        }
        /// <summary>
        /// Each colour button sets Col_Sel's foreground to one highlight brush resource; the
        /// resource must exist or FindResource throws.
        /// </summary>
        private void Button_Click_0(object sender, RoutedEventArgs e)
        {
            Col_Sel.Foreground = (Brush)FindResource("ComboBoxItemHighlightBrush0");

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Col_Sel.Foreground = (Brush)FindResource("ComboBoxItemHighlightBrush2");
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Col_Sel.Foreground = (Brush)FindResource("ComboBoxItemHighlightBrush3");
        }

        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            Col_Sel.Foreground = (Brush)FindResource("ComboBoxItemHighlightBrush1");

        }

        /// <summary>
        /// DragMove lets the user move the window by dragging with the left button held.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            base.OnMouseLeftButtonDown(e);
            this.DragMove();

        }
        /// <summary>
        /// Reads all three values in turn, each of which may block for seconds on retries, then
        /// fills the sliders.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            R = GetCurrentR();
            G = GetCurrentG();
            B = GetCurrentB();
            this.RX.Value = R;
            this.GX.Value = G;
            this.BX.Value = B;
            // Set only after the slider assignments, so their ValueChanged events do not write
            // anything.
            program_start_flag = 1;
            // Picks the default highlight brush; the handler ignores its arguments, so null is
            // accepted.
            Button_Click_2(null,null);
        }

        /// <summary>
        /// Ignored until load finishes; after that each change writes the slider value with
        /// selector 0x04 as a three-byte SetOSD frame.
        /// </summary>
        private void RX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (program_start_flag == 1)
            {
                Slider slider = sender as Slider;
                double v = slider.Value;
                
                // The double-to-byte cast drops the fraction, e.g. 127.9 sends 127.
                Byte[] data = {0xe0,0x04,(byte)v};
                SetOSD(3, data);
            }
        }

        private void GX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (program_start_flag == 1)
            {
                Slider slider = sender as Slider;
                double v =slider.Value;
                Byte[] data = { 0xe0, 0x05, (byte)v };
                SetOSD(3, data);
            }
        }

        private void BX_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (program_start_flag == 1)
            {
                Slider slider = sender as Slider;
                double v = slider.Value;
                Byte[] data = { 0xe0, 0x06, (byte)v };
                SetOSD(3, data); 
            }
        }
    }

}
