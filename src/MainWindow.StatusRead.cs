/*
 * Reads the monitor's current settings over one of three transports, chosen by the value of
 * VIA_RealTek: HID I2C with retries when it is 1, USB control transfers when it is 0, and
 * Gen_GetOSD when it is 2. GetCurrent_Status_50 and GetCurrent_Status_51 each send a six-byte
 * request that differs only in its last command byte, copy a 36-byte reply into a managed array,
 * and spread fixed byte offsets of it across GetUIValue fields. GetCurrent_Status sends two SetOSD
 * writes, runs the 0x50 read before the 0x51 read, and then restarts the game timer and starts the
 * dashboard timer according to the values those reads left in GetUIValue. Wirte2CurrentDefaultXML
 * works in the other direction, turning the current control states into CurrentPage strings and
 * writing some of them into the user_0 node of GProfile.xml. DoLoadVWork has a DoWork handler
 * signature and runs GetCurrent_Status.
 */
using Microsoft.Win32;
using picker;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media; 
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml;

using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using Color = System.Windows.Media.Color;
using Control = System.Windows.Controls.Control;
using ColorConverter = System.Windows.Media.ColorConverter;
using Cursors = System.Windows.Input.Cursors;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace QUALAFEN
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fills one group of GetUIValue fields from a 36-byte reply to a request whose last
        /// command byte is 0x51. GetUIValue stays as it was when VIA_RealTek is 1 and dev_realtek
        /// is -1, when ten HID replies fail the check, or when VIA_RealTek is not 0, 1 or 2.
        /// </summary>
        public void GetCurrent_Status_51()
        {
            byte[] request = new byte[36];

            Array.Clear(request, 0, 36);

            if (VIA_RealTek == 1)
            {
                if (dev_realtek != -1)
                {
                    byte[] val = new byte[36];
                    int errorflag = 1;
                    int loop_cnt = 0;
                    while (errorflag == 1)
                    {
                        // After ten replies that fail the check the block is left unread.
                        if (loop_cnt++ == 10)
                        {
                            return;
                        }
                        // The request is rebuilt on every pass, because the HID read below
                        // overwrites the shared buffer. Byte 5 holds what Calculate_XOR_CheckSum
                        // returns for bytes 0 to 4.
                        request[0] = 0x51; request[1] = 0x83; request[2] = 0x01; request[3] = 0xe0; request[4] = 0x51;
                        request[5] = Calculate_XOR_CheckSum(request, 5);

                        // Marshal.SizeOf of a byte is 1, so size is 36, and all 36 bytes, zero
                        // padding included, are written. Convert.ToByte would throw
                        // OverflowException if the request array grew past 255 bytes.
                        int size = Marshal.SizeOf(request[0]) * request.Length;
                        IntPtr bfArray = Marshal.AllocHGlobal(size);
                        Marshal.Copy(request, 0, bfArray, size);
                        // If the first write returns a non-zero status, the device is reopened
                        // with Open_mutiHID and the write is tried once more. The status of that
                        // second write is replaced by the read's status without being checked.
                        int status = HID_i2cwrite(bfArray, Convert.ToByte(size), 0x6E, 0x00);
                        if (status != 0)
                        {
                            Open_mutiHID(dev_realtek);
                            status = HID_i2cwrite(bfArray, Convert.ToByte(size), 0x6E, 0x00);
                        }
                        // The read goes into the same unmanaged buffer, so the reply replaces the
                        // request in place before it is copied into val.
                        status = HID_i2cread(0x51, 1, bfArray, Convert.ToByte(size), 0x6E, 0x00, 100);
                        Marshal.Copy(bfArray, val, 0, 36);
                        Thread.Sleep(200);
                        // After the pause the first 12 bytes are copied again from the same
                        // buffer. That is why the buffer can be freed only after this second copy.
                        Marshal.Copy(bfArray, val, 0, 12);
                        Marshal.FreeHGlobal(bfArray);

                        // Leave the loop only when the reply's fourth byte is not 0x50 and its
                        // first byte is non-zero. Any other reply rebuilds the request, writes it
                        // again and reads again, up to the limit above.
                        if ((val[3] != 0x50) && (val[0] != 0x00))
                        {
                            errorflag = 0;
                            Thread.Sleep(200);
                        }
                    }


                    // Reply bytes 7 to 29 map one to one onto these fields. Bytes 0 to 6 and 30 to
                    // 35 are not stored.
                    GetUIValue.CurrentGameTimer = val[7];
                    GetUIValue.CurrentInput = val[8];
                    GetUIValue.CurrentLEDIndicator = val[9];
                    GetUIValue.CurrentLowBlueLight = val[10];
                    GetUIValue.CurrentSuperResolution = val[11];
                    GetUIValue.CurrentOverDriver = val[12];
                    GetUIValue.CurrentOSDDisplayTime = val[13];
                    GetUIValue.CurrentPIP_PBP_ON_OFF = val[14];
                    GetUIValue.CurrentPBPSouce = val[15];
                    GetUIValue.CurrentPIPSize = val[16];
                    GetUIValue.CurrentPIPLocation = val[17];
                    GetUIValue.CurrentQuickSWUp = val[18];
                    GetUIValue.CurrentQuickSWDown = val[19];
                    GetUIValue.CurrentQuickSWRight = val[20];
                    GetUIValue.CurrentQuickSWLeft = val[21];
                    GetUIValue.CurrentSharpness = val[22];
                    GetUIValue.CurrentTrans = val[23];
                    GetUIValue.CurrentDASHOn = val[24];
                    GetUIValue.CurrentGPUTemp = val[25];
                    GetUIValue.CurrentGPUFreq = val[26];
                    GetUIValue.CurrentGPUFan = val[27];
                    GetUIValue.CurrentGPUUsage = val[28];
                    GetUIValue.CurrentFPS = val[29];
                }
            }
            else if ((VIA_RealTek == 0) || (VIA_RealTek == 2))
            {
                // On the non-HID paths the request starts with 0x6E and the command bytes move up
                // one place, with no checksum byte. Only these six bytes are copied into the
                // buffer, since AllocHGlobal does not zero the rest.
                request[0] = 0x6e;
                request[1] = 0x51; request[2] = 0x83; request[3] = 0x01; request[4] = 0xe0; request[5] = 0x51;

                int size2 = Marshal.SizeOf(request[0]) * request.Length;
                byte[] val = new byte[36];

                IntPtr bfArray2 = Marshal.AllocHGlobal(size2);
                Marshal.Copy(request, 0, bfArray2, 6);
                if (VIA_RealTek == 0)
                {
                    // Sends the six request bytes, then waits 80 ms before asking for the reply.
                    G_usb_control_msg(dev, 0x40, 0xb2, 0, 0, bfArray2, 6, 1000);
                    Thread.Sleep(80);

                    // The buffer is zeroed before the read, so any bytes the transfer leaves
                    // untouched read back as zero rather than as leftover request bytes.
                    Array.Clear(request, 0, 36);
                    Marshal.Copy(request, 0, bfArray2, request.Length);

                    // Asks for 36 reply bytes into the same buffer and copies them out only after
                    // a 350 ms pause.
                    G_usb_control_msg(dev, 0xc0, 0xa2, 0, 0x6f, bfArray2, 36, 1000);
                    Thread.Sleep(350);

                    Marshal.Copy(bfArray2, val, 0, 36);
                }
                else if (VIA_RealTek == 2)
                {
                    // The output buffer is 40 bytes, more than the 36 the call is told to fill.
                    // Gen_GetOSD gets the six request bytes and is bracketed by 150 ms pauses.
                    IntPtr outbf = Marshal.AllocHGlobal(40);
                    Thread.Sleep(150);
                    Gen_GetOSD(dev_genesys, bfArray2, 6, outbf, 36);
                    Thread.Sleep(150);

                    Marshal.Copy(outbf, val, 0, 36);
                    Marshal.FreeHGlobal(outbf);
                }
                // Exactly one of the two branches above runs, so the request buffer is freed once
                // on both paths.
                Marshal.FreeHGlobal(bfArray2);


                // Uses the same offset mapping as the HID branch, so both transports must return
                // the same reply layout.
                GetUIValue.CurrentGameTimer = val[7];
                GetUIValue.CurrentInput = val[8];
                GetUIValue.CurrentLEDIndicator = val[9];
                GetUIValue.CurrentLowBlueLight = val[10];
                GetUIValue.CurrentSuperResolution = val[11];
                GetUIValue.CurrentOverDriver = val[12];
                GetUIValue.CurrentOSDDisplayTime = val[13];
                GetUIValue.CurrentPIP_PBP_ON_OFF = val[14];
                GetUIValue.CurrentPBPSouce = val[15];
                GetUIValue.CurrentPIPSize = val[16];
                GetUIValue.CurrentPIPLocation = val[17];
                GetUIValue.CurrentQuickSWUp = val[18];
                GetUIValue.CurrentQuickSWDown = val[19];
                GetUIValue.CurrentQuickSWRight = val[20];
                GetUIValue.CurrentQuickSWLeft = val[21];
                GetUIValue.CurrentSharpness = val[22];
                GetUIValue.CurrentTrans = val[23];
                GetUIValue.CurrentDASHOn = val[24];
                GetUIValue.CurrentGPUTemp = val[25];
                GetUIValue.CurrentGPUFreq = val[26];
                GetUIValue.CurrentGPUFan = val[27];
                GetUIValue.CurrentGPUUsage = val[28];
                GetUIValue.CurrentFPS = val[29];
            }





        }
        /// <summary>
        /// Same scheme as GetCurrent_Status_51, but with command byte 0x50. It adds a 40 ms pause
        /// between the HID write and read and shows a message on each failed read, and it fills a
        /// different set of GetUIValue fields, one of them built from two bytes.
        /// </summary>
        public void GetCurrent_Status_50()
        {
            byte[] request = new byte[36];
            // TmpValue only holds the two-byte location while it is assembled, and later the
            // brightness value on the non-HID path.
            ushort TmpValue = 0x000;
            Array.Clear(request, 0, 36);

            if (VIA_RealTek == 1)
            {
                if (dev_realtek != -1)
                {
                    byte[] val = new byte[36];
                    int errorflag = 1;
                    int loop_cnt = 0;
                    while (errorflag == 1)
                    {
                        // After ten replies that fail the check the block is left unread.
                        if (loop_cnt++ == 10)
                        {
                            return;
                        }
                        request[0] = 0x51; request[1] = 0x83; request[2] = 0x01; request[3] = 0xe0; request[4] = 0x50;
                        request[5] = Calculate_XOR_CheckSum(request, 5);

                        int size = Marshal.SizeOf(request[0]) * request.Length;
                        IntPtr bfArray = Marshal.AllocHGlobal(size);
                        Marshal.Copy(request, 0, bfArray, size);
                        int status = HID_i2cwrite(bfArray, Convert.ToByte(size), 0x6E, 0x00);
                        if (status != 0)
                        {
                            Open_mutiHID(dev_realtek);
                            status = HID_i2cwrite(bfArray, Convert.ToByte(size), 0x6E, 0x00);
                        }
                        // The HID path waits 40 ms between write and read here, which
                        // GetCurrent_Status_51 does not do.
                        Thread.Sleep(40);
                        status = HID_i2cread(0x51, 1, bfArray, Convert.ToByte(size), 0x6E, 0x00, 100);
                        if (status != 0)
                        {
                            // MessageBox.Show blocks until the user dismisses it, and the loop
                            // goes on afterwards. A run that fails every pass can therefore show
                            // up to ten boxes.
                            MessageBox.Show("HID_i2read fail\n");
                        }
                        Marshal.Copy(bfArray, val, 0, 36);
                        Marshal.FreeHGlobal(bfArray);
                        Thread.Sleep(200);

                        if ((val[3] != 0x50) && (val[0] != 0x00))
                        {
                            errorflag = 0;
                            Thread.Sleep(200);
                        }
                    }



                    // Reply bytes 7 to 30 are used. Byte 15 is assigned after byte 22, so
                    // assignment order does not follow offset order, but each field depends on a
                    // single offset only.
                    GetUIValue.CurrentRefreshOn = val[7];
                    GetUIValue.CurrentCounter_OnOff = val[8];
                    GetUIValue.CurrentGameTimer_On = val[9];
                    // The location combines two bytes as (val[10] << 8) + val[11] in a ushort. For
                    // example, bytes 0x01 and 0x02 give 0x0102.
                    TmpValue = val[10];
                    TmpValue <<= 8;
                    TmpValue += val[11];
                    GetUIValue.CurrentSelteviaLocation = TmpValue;

                    GetUIValue.CurrentAudioInput = val[12];
                    GetUIValue.CurrentBlackEQ = val[13];
                    GetUIValue.CurrentBrightness = val[14];
                    GetUIValue.CurrentColorVibrance = val[16];
                    GetUIValue.CurrentColorTemperature = val[17];
                    GetUIValue.CurrentContrast = val[18];
                    GetUIValue.CurrentCounter_UP_Dwon = val[19];
                    GetUIValue.CurrentCounter_value = val[20];
                    GetUIValue.CurrentCrosshair = val[21];
                    GetUIValue.CurrentDASHLocation = val[22];
                    GetUIValue.CurrentDyacOn = val[15];

                    GetUIValue.CurrentFreeSync = val[23];
                    GetUIValue.CurrentFirmwareVer = val[24];
                    GetUIValue.CurrentGamma = val[25];
                    GetUIValue.CurrentMouseDPI = val[26];
                    GetUIValue.CurrentCPUTemp = val[27];
                    GetUIValue.CurrentCPUFreq = val[28];
                    GetUIValue.CurrentCPUFan = val[29];
                    GetUIValue.CurrentCPUUsage = val[30];
                }
            }
            else if ((VIA_RealTek == 0) || (VIA_RealTek == 2))
            {
                // Same six-byte non-HID request as in GetCurrent_Status_51, differing only in the
                // final command byte, 0x50.
                request[0] = 0x6e;
                request[1] = 0x51; request[2] = 0x83; request[3] = 0x01; request[4] = 0xe0; request[5] = 0x50;

                int size2 = Marshal.SizeOf(request[0]) * request.Length;
                IntPtr bfArray2 = Marshal.AllocHGlobal(size2);

                Marshal.Copy(request, 0, bfArray2, 6);
                byte[] val = new byte[36];
                if (VIA_RealTek == 0)
                {
                    G_usb_control_msg(dev, 0x40, 0xb2, 0, 0, bfArray2, 6, 1000);
                    Thread.Sleep(80);

                    Array.Clear(request, 0, 36);
                    Marshal.Copy(request, 0, bfArray2, request.Length);

                    G_usb_control_msg(dev, 0xc0, 0xa2, 0, 0x6f, bfArray2, 36, 1000);
                    Thread.Sleep(350);

                    Marshal.Copy(bfArray2, val, 0, 36);
                }
                else if (VIA_RealTek == 2)
                {
                    IntPtr outbf = Marshal.AllocHGlobal(40);
                    // The pauses around Gen_GetOSD are 200 ms here, against 150 ms in
                    // GetCurrent_Status_51.
                    Thread.Sleep(200); 
                    Gen_GetOSD(dev_genesys, bfArray2, 6, outbf, 36);
                    Thread.Sleep(200);

                    Marshal.Copy(outbf, val, 0, 36);
                    Marshal.FreeHGlobal(outbf);
                }
                Marshal.FreeHGlobal(bfArray2);



                GetUIValue.CurrentRefreshOn = val[7];
                GetUIValue.CurrentCounter_OnOff = val[8];
                GetUIValue.CurrentGameTimer_On = val[9];
                // Same high-byte, low-byte combination as in the HID branch. For example, 0x00 and
                // 0x2C give 0x002C.
                TmpValue = val[10];
                TmpValue <<= 8;
                TmpValue += val[11];
                GetUIValue.CurrentSelteviaLocation = TmpValue;

                GetUIValue.CurrentAudioInput = val[12];
                GetUIValue.CurrentBlackEQ = val[13];
                GetUIValue.CurrentBrightness = val[14];
                GetUIValue.CurrentColorVibrance = val[16];
                GetUIValue.CurrentColorTemperature = val[17];
                GetUIValue.CurrentContrast = val[18];
                GetUIValue.CurrentCounter_UP_Dwon = val[19];
                GetUIValue.CurrentCounter_value = val[20];
                GetUIValue.CurrentCrosshair = val[21];
                GetUIValue.CurrentDASHLocation = val[22];
                GetUIValue.CurrentDyacOn = val[15];

                GetUIValue.CurrentFreeSync = val[23];
                GetUIValue.CurrentFirmwareVer = val[24];
                GetUIValue.CurrentGamma = val[25];
                GetUIValue.CurrentMouseDPI = val[26];
                GetUIValue.CurrentCPUTemp = val[27];
                GetUIValue.CurrentCPUFreq = val[28];
                GetUIValue.CurrentCPUFan = val[29];
                GetUIValue.CurrentCPUUsage = val[30];

                // Only the non-HID branch ends with a GetCurrentBrightness call. Its result goes
                // into TmpValue, not into GetUIValue.
                TmpValue = GetCurrentBrightness();

            }

            
        }

        /// <summary>
        /// Sends two bytes, CCCMD_NoKey and the command 0x53, through GetOSD and returns GetOSD's
        /// result. The third array byte stays zero and lies outside the length of 2 that is passed.
        /// </summary>
        public ushort GetCurrentHDR()
        {
            byte[] value = new byte[3];
            value[0] = CCCMD_NoKey;
            value[1] = 0x53;
            ushort status = GetOSD(2, value);
            return status;
        }
        /// <summary>
        /// Returns GetOSD's result for the two-byte request CCCMD_NoKey, 0x69.
        /// </summary>
        public ushort GetCurrentTypeBC()
        {
            byte[] value = new byte[3];
            value[0] = CCCMD_NoKey;
            value[1] = 0x69;  //get typeBC
            ushort status = GetOSD(2, value);
            return status;
        }


        /// <summary>
        /// Sends the same two bytes as GetCurrentTypeBC, so both methods make an identical GetOSD
        /// call.
        /// </summary>
        public ushort GetKVM_BC()
        {
            byte[] value = new byte[3];
            value[0] = CCCMD_NoKey;
            value[1] = 0x69;  //get KVM_BC

            ushort status = GetOSD(2, value);
            return status;
        }





        /// <summary>
        /// Runs the whole startup read and restore sequence. Novatek_run_flag is 1 while it runs
        /// and is reset to 0 at the end, because the outer catch takes any Exception. An exception
        /// stops the remaining steps, but the flag is still cleared.
        /// </summary>
        public void GetCurrent_Status()
        {

            try
            {
                Novatek_run_flag = 1;
                ushort timer = 0;
                LogWriter.LogWrite("start");

                // SetOSD gets a length of 3 on a 4-byte array, so the fourth byte, left zero, is
                // not part of the command.
                byte[] set_value = new byte[4];
                set_value[0] = CCCMD_NoKey;
                set_value[1] = 0x52;
                set_value[2] = 0x01;
                SetOSD(3, set_value);

                byte[] set_value_module_ver = new byte[4];
                set_value_module_ver[0] = CCCMD_NoKey;
                set_value_module_ver[1] = 0x49;
                set_value_module_ver[2] = 0x00;
                SetOSD(3, set_value_module_ver);


                // The 0x50 read must come before the checks below, because it sets
                // CurrentGameTimer_On, and the 0x51 read sets CurrentDASHOn. The game timer and
                // dashboard steps act on whatever values these reads leave.
                GetCurrent_Status_50();

                GetCurrent_Status_51();
                Thread.Sleep(300);
                LogWriter.LogWrite("read osd 1 ");


                // Stores GetOSD's result for command 0x53 in HDR_Flag.
                HDR_Flag = GetCurrentHDR();

                LogWriter.LogWrite("read hdr ");


                // Opens a LocalMachine subkey for writing and sets one string value in it. A
                // missing key makes OpenSubKey return null, so nothing is written. An open that
                // throws, for example SecurityException without write access, is logged and does
                // not stop the method.
                RegistryKey RootKey = Registry.LocalMachine;
                string SubKeyName = @"Software\Norrano\AppCenter\Apinfo\OSDSidekick";
                try
                {
                    LogWriter.LogWrite("enter open key ");

                    RootKey = RootKey.OpenSubKey(SubKeyName, true);
                    if (RootKey != null)
                    {
                        // Writes the fixed string value named dl_Server into the opened key.
                        RootKey.SetValue("dl_Server", "http://download.vendor.example/FileList/Swhttp/LiveUpdate4/");
                    }
                }
                catch (Exception ex)
                {
                    LogWriter.LogWrite("open key fail ");
                }
                finally
                {
                    // Closes whatever RootKey holds at this point: the opened subkey, or the
                    // LocalMachine root if OpenSubKey threw before the reassignment.
                    LogWriter.LogWrite(" open key close ");

                    if (RootKey != null)
                        RootKey.Close();
                }

                LogWriter.LogWrite("strat game timer ");

                // In mode 1 the game timer is switched off, its value is set to zero with command
                // 0x26 and two zero bytes (length 4), and then it is switched on again.
                if (GetUIValue.CurrentGameTimer_On == 1)
                {
                    LogWriter.LogWrite("enter  game timer ");
                    byte[] set_value1 = new byte[4];
                    set_value1[0] = CCCMD_NoKey;


                    set_value1[1] = 0x27;
                    set_value1[2] = 0x00;

                    SetOSD(3, set_value1);

                    set_value1[1] = 0x26;
                    set_value1[2] = 0x00;
                    set_value1[3] = 0x00;



                    SetOSD(4, set_value1);

                    set_value1[1] = 0x27;  // timer on
                    set_value1[2] = 0x01;

                    SetOSD(3, set_value1);


                }
                else if (GetUIValue.CurrentGameTimer_On == 2)
                {
                    // In mode 2 the timer is switched off, its current value is read with
                    // GetCurrentGameTimer and written back as two bytes, and then it is switched
                    // on again.
                    LogWriter.LogWrite("enter  game timer 2 ");


                    byte[] set_value1 = new byte[4];
                    set_value1[0] = CCCMD_NoKey;

                    set_value1[1] = 0x27;  //timer off
                    set_value1[2] = 0x00;
                    SetOSD(3, set_value1);

                    timer = GetCurrentGameTimer();


                    LogWriter.LogWrite("exit  game timer 2 ");

                    // Splits the 16-bit timer value into high and low bytes. For example, 0x0105
                    // gives timer_hi 1 and timer_lo 5, and the command becomes 0x26, 0x01, 0x05.
                    // Both branches below end up sending the high byte and then the low byte.
                    int timer_hi = ((timer & 0xff00) >> 8);
                    int timer_lo = (timer & 0x00ff);
                    if (timer_hi != 0)
                    {
                        set_value1[1] = 0x26;
                        set_value1[2] = (byte)timer_hi;
                        set_value1[3] = 0x00;

                        if (timer_lo != 0)
                        {
                            set_value1[3] = (byte)timer_lo;
                        }

                        SetOSD(4, set_value1);

                    }
                    else
                    {
                        set_value1[1] = 0x26;
                        set_value1[2] = 0x00;
                        set_value1[3] = 0x00;

                        if (timer_lo != 0)
                        {
                            set_value1[3] = (byte)timer_lo;
                        }
                        SetOSD(4, set_value1);
                    }


                    set_value1[1] = 0x27;  //timer on
                    set_value1[2] = 0x01;
                    SetOSD(3, set_value1);

                }

                // Values of 0 and 1 are used as read. Any larger value is replaced by a fresh
                // GetCurrentDASHOn reading before the check below.
                if (GetUIValue.CurrentDASHOn > 1)
                {
                    LogWriter.LogWrite("check dash on ");
                    GetUIValue.CurrentDASHOn = GetCurrentDASHOn();
                }

                if (GetUIValue.CurrentDASHOn == 1)
                {
                    LogWriter.LogWrite("enter siv title ");
                    // Show_siv_title is called directly with null sender and event arguments.
                    Show_siv_title(null, null);
                    LogWriter.LogWrite("exit siv title ");



                    // The Tick handler is added before the running check, so every call that gets
                    // this far adds another Show_siv subscription, and each one runs on every
                    // tick.
                    timer1.Tick += new EventHandler(Show_siv);
                    if (timer1_is_running == 0)
                    {
                        // timer1_is_running prevents a restart: the 1000 ms interval is set and
                        // the timer started only the first time.
                        timer1.Interval = TimeSpan.FromMilliseconds(1000);
                        timer1_is_running = 1;
                        LogWriter.LogWrite("timer1 start ");
                        timer1.Start();
                    }

                }


            }
            catch (Exception ex)
            {
                // Any exception from the steps above lands here and is logged with its message.
                // Later steps are skipped, but the finish log line and the flag reset still run.
                LogWriter.LogWrite("check status fail " + ex.Message);
            }
            LogWriter.LogWrite("check status finish ");
            Novatek_run_flag = 0;
        }


        /// <summary>
        /// Copies the state of the on-screen controls into CurrentPage and writes part of it into
        /// the user_0 node of GProfile.xml. The load resolves the file against
        /// Environment.CurrentDirectory and the save uses a relative name, so both refer to the
        /// same file only while the current directory stays unchanged between them.
        /// </summary>
        public void Wirte2CurrentDefaultXML()
        {
            doc_page = new XmlDataDocument();
            doc_page.Load(System.IO.Path.Combine(Environment.CurrentDirectory, "GProfile.xml"));

            string current_node = "body/user_0";

            // GetEXE turns the selected file into the name shown in LinkAP_EXE, while CurrentPage
            // keeps the full selection.
            string process_exe = GetEXE(user_select_file);
            LinkAP_EXE.Text = process_exe;
            CurrentPage.Link_AP_Name = user_select_file;
            CurrentPage.Brightness = Brightness_Slider.Value.ToString();
            CurrentPage.Contrast = Contrast_Slider.Value.ToString();
            CurrentPage.Sharpness = Sharpness_Slider.Value.ToString();

            CurrentPage.LowBlueLight = LowBlueLight_Slider.Value.ToString();
            CurrentPage.SuperResolution = SuperResolution_Slider.Value.ToString();

            // Negative slider values are clamped to 0 on the control itself, so the window changes
            // as well as the saved value.
            if (BlackeQ_Slider.Value < 0)
                BlackeQ_Slider.Value = 0;
            CurrentPage.BlackEQ = BlackeQ_Slider.Value.ToString();
            if (Color_Slider.Value < 0)
                Color_Slider.Value = 0;
            CurrentPage.ColorVibrance = Color_Slider.Value.ToString();

            // A SelectedIndex of -1, meaning nothing is selected, is replaced by 0, which also
            // selects the first item in the control.
            if (Gamma.SelectedIndex < 0)
                Gamma.SelectedIndex = 0;
            CurrentPage.Gamma = Gamma.SelectedIndex.ToString();
            if (Color_temp.SelectedIndex < 0)
                Color_temp.SelectedIndex = 0;
            CurrentPage.ColorTemp = Color_temp.SelectedIndex.ToString();
            if (Overdriver.SelectedIndex < 0)
                Overdriver.SelectedIndex = 0;
            CurrentPage.Overdrive = Overdriver.SelectedIndex.ToString();

            // Brush does not overload ==, so this checks whether the button holds the very same
            // brush object as Col_Sel.Foreground. The on and off state depends on the buttons
            // being given those exact instances.
            if (DyAC_OnOff_on.Background == Col_Sel.Foreground)
                CurrentPage.Dyac = "1";
            else
                CurrentPage.Dyac = "0";

            if (FreeSync_on.Background == Col_Sel.Foreground)
                CurrentPage.FreeSync = "1";
            else
                CurrentPage.FreeSync = "0";

            // "0" when the off button is highlighted, "2" when the PBP button is, and "1"
            // otherwise.
            if (PIP_PBP_ON_off.Background == Col_Sel.Foreground)
                CurrentPage.PIP_PBP_On = "0";
            else if (PBP_OnOff.Background == Col_Sel.Foreground)
                CurrentPage.PIP_PBP_On = "2";
            else
                CurrentPage.PIP_PBP_On = "1";

            if (PBPSource.SelectedIndex < 0)
                PBPSource.SelectedIndex = 0;
            CurrentPage.PBPSource = PBPSource.SelectedIndex.ToString();
            if (PIP_Size.SelectedIndex < 0)
                PIP_Size.SelectedIndex = 0;
            CurrentPage.PIPSize = PIP_Size.SelectedIndex.ToString();
            if (PIP_Location.SelectedIndex < 0)
                PIP_Location.SelectedIndex = 0;
            CurrentPage.PIPLOcation = PIP_Location.SelectedIndex.ToString();

            // These toggles compare against Col_Sel.Background, so any brush other than that
            // instance counts as on ("1").
            if (DisplaySW.Background == Col_Sel.Background)
                CurrentPage.DisplaySW = "0";
            else
                CurrentPage.DisplaySW = "1";

            if (AudioSW.Background == Col_Sel.Background)
                CurrentPage.AudioSW = "0";
            else
                CurrentPage.AudioSW = "1";

            if (DASH_On_on.Background == Col_Sel.Background)
                CurrentPage.DashBoardOn = "0";
            else
                CurrentPage.DashBoardOn = "1";

            // DASH_Location is not clamped, so with no selection it is stored as "-1".
            CurrentPage.DashBoardLocation = DASH_Location.SelectedIndex.ToString();

            if (Refresh_On_on.Background == Col_Sel.Background)
                CurrentPage.RereshRate = "0";
            else
                CurrentPage.RereshRate = "1";
            // "0" when the timer's on button shows the background brush, "1" when CountUp is
            // highlighted, and "2" otherwise.
            if (GameTimer_On_on.Background == Col_Sel.Background)
                CurrentPage.GamingTimerOn = "0";
            else if (CountUp.Background == Col_Sel.Foreground)
                CurrentPage.GamingTimerOn = "1";
            else
                CurrentPage.GamingTimerOn = "2";
            if (Minute.SelectedIndex < 0)
                Minute.SelectedIndex = 0;
            CurrentPage.Minute = Minute.SelectedIndex.ToString();
            if (Second.SelectedIndex < 0)
                Second.SelectedIndex = 0;
            CurrentPage.Second = Second.SelectedIndex.ToString();
            if (Counter_OnOff_on.Background == Col_Sel.Background)
                CurrentPage.GamingCounterOn = "0";
            else
                CurrentPage.GamingCounterOn = "1";
            if (SelteviaLocation.SelectedIndex < 0)
                SelteviaLocation.SelectedIndex = 0;
            CurrentPage.SelteviaLocation = SelteviaLocation.SelectedIndex.ToString();


            // The sensor selections are stored as their ToString text.
            CurrentPage.CPUFan = CPU_fan_sel.ToString();
            CurrentPage.CPUFreq = CPU_freq_sel.ToString();
            CurrentPage.CPUTemp = CPU_temp_sel.ToString();
            CurrentPage.CPUUsage = CPU_usage_sel.ToString();
            CurrentPage.GPUFan = GPU_fan_sel.ToString();
            CurrentPage.GPUFreq = GPU_freq_sel.ToString();
            CurrentPage.GPUTemp = GPU_temp_sel.ToString();
            CurrentPage.GPUUsage = GPU_usage_sel.ToString();
            CurrentPage.MouseDPI = Mouse_DPI_sel.ToString();
            CurrentPage.tag = "0";
            // Only these nodes and LinkAP are written to the file, so the PIP, display, audio,
            // dashboard and sensor values set above stay in CurrentPage only. SelectSingleNode
            // returns null for a missing node, and the InnerText assignment would then throw
            // NullReferenceException.
            doc_page.SelectSingleNode(current_node + "/PageTitle").InnerText = "Current Status";
            doc_page.SelectSingleNode(current_node + "/Brightness").InnerText = CurrentPage.Brightness;
            doc_page.SelectSingleNode(current_node + "/Contrast").InnerText = CurrentPage.Contrast;
            doc_page.SelectSingleNode(current_node + "/Sharpness").InnerText = CurrentPage.Sharpness;
            doc_page.SelectSingleNode(current_node + "/BlackEQ").InnerText = CurrentPage.BlackEQ;
            doc_page.SelectSingleNode(current_node + "/ColorVibrance").InnerText = CurrentPage.ColorVibrance;
            doc_page.SelectSingleNode(current_node + "/LowBlueLight").InnerText = CurrentPage.LowBlueLight;
            doc_page.SelectSingleNode(current_node + "/Gamma").InnerText = CurrentPage.Gamma;
            doc_page.SelectSingleNode(current_node + "/ColorTemperature").InnerText = CurrentPage.ColorTemp;
            doc_page.SelectSingleNode(current_node + "/OverDrive").InnerText = CurrentPage.Overdrive;
            doc_page.SelectSingleNode(current_node + "/Dyac").InnerText = CurrentPage.Dyac;
            doc_page.SelectSingleNode(current_node + "/FreeSync").InnerText = CurrentPage.FreeSync;
            doc_page.SelectSingleNode(current_node + "/Minute").InnerText = CurrentPage.Minute;
            doc_page.SelectSingleNode(current_node + "/Second").InnerText = CurrentPage.Second;
            doc_page.SelectSingleNode(current_node + "/tag").InnerText = CurrentPage.tag;

            doc_page.SelectSingleNode(current_node + "/LinkAP").InnerText = CurrentPage.Link_AP_Name;
            // The whole document is saved, overwriting GProfile.xml with the updated user_0
            // values.
            doc_page.Save("GProfile.xml");


        }


        private void auto_progress_complete(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        /// <summary>
        /// Returns at once without doing any work or reporting progress.
        /// </summary>
        private void auto_progress(object sender, DoWorkEventArgs e)
        {
            return;

        }
        /// <summary>
        /// As a DoWork handler this runs GetCurrent_Status on the worker's thread and ignores the
        /// event arguments.
        /// </summary>
        private void DoLoadVWork(object sender, DoWorkEventArgs e)
        {

            GetCurrent_Status();
        }
        /// <summary>
        /// The progress handler is empty, so progress reports change nothing on screen.
        /// </summary>
        private void DuringLoadWork(object sender, ProgressChangedEventArgs e)
        {

        }

    }
}
