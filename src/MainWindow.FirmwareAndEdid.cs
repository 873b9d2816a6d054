/*
 * Flashes monitor firmware on a background worker, checks and rewrites EDID tables through the HID
 * I2C path used with dev_realtek, and sends OSD settings for profiles and crosshairs.
 * fw_update_Click prepares the device and the UI, starts timerISP for the elapsed-time display and
 * runs DoISPWork on a BackgroundWorker. DoISPWork stores its code in the shared result field and
 * sets ISP_finish, which timerISP_Tick and AfterISPWork both read to hide the progress controls.
 * AfterISPWork then turns result into a localized message and usually closes the window. The EDID
 * readers fill the shared HDMIDP_read rows and compare them with per-port reference tables, while
 * the flash methods write per-port tables in 16-byte blocks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using QUALAFEN.Helper;


namespace QUALAFEN
{
    public partial class MainWindow : Window
    {
		/// <summary>
		/// Runs on the BackgroundWorker thread started by fw_update_Click, so it touches no
		/// controls. It hands its outcome back through the result and ISP_finish fields, which
		/// AfterISPWork reads on the UI thread.
		/// </summary>
		private void DoISPWork(object sender, DoWorkEventArgs e)
		{
			string selected_file = nove_isp_file_name;
			// The copy target sits in CurrentPath with a fixed name, and passing true to File.Copy
			// overwrites any FW.bin left there before.
			String flash_file = CurrentPath + @"FW.bin";

			System.IO.File.Copy(selected_file, flash_file, true);
			// One-second pause after the copy, before the flash call starts.
			Thread.Sleep(1000);

			// The model string chooses the flasher and its arguments. GBT3200/GBT270D,
			// GBT270C/GBT2708 and GBT2709 go to NovaFlash on dev with 5 and a last argument of 0,
			// 1 or 2. GBT270B and GBT270A go to Gen_NovaFlash on dev_genesys with 7 and 0 or 1.
			// For a model not listed, nothing is called and result keeps its earlier value.
			switch (Monitor_Model)
			{
				case "GBT3200":
				case "GBT270D":
					result = NovaFlash(dev, flash_file, 5, 0);
					break;
				case "GBT270C":
				case "GBT2708":
					result = NovaFlash(dev, flash_file, 5, 1);
					break;
				case "GBT2709":
					result = NovaFlash(dev, flash_file, 5, 2);
					break;
				case "GBT270B":
					result = Gen_NovaFlash(dev_genesys, flash_file, 7, 0);
					break;
				case "GBT270A":
					result = Gen_NovaFlash(dev_genesys, flash_file, 7, 1);
					break;
			}

			// Set only after the flash call has returned. If File.Copy or the flasher throws, this
			// line is skipped and ISP_finish stays 0.
			ISP_finish = 1;



		}
		/// <summary>
		/// DoISPWork never calls ReportProgress, so this handler never runs; the elapsed-time
		/// display comes from timerISP instead.
		/// </summary>
		private void DuringISPWork(object sender, ProgressChangedEventArgs e)
		{

		}
		/// <summary>
		/// Runs on the UI thread after DoISPWork and turns the numeric result into a localized
		/// message box. Each listed code shows one message with OK/Cancel and acts only when
		/// CusMsgBox returns true. The default branch shows nothing and leaves the window open.
		/// </summary>
		private void AfterISPWork(object sender, RunWorkerCompletedEventArgs e)
		{
			String str = null;
			string sOK = Lang_Obj.Get_Lang_Resource("OK");
			string sCancel = Lang_Obj.Get_Lang_Resource("Cancel");
			// timerISP_Tick may already have hidden these controls on its last tick. Hiding them
			// here too covers a worker that finishes before the next one-second tick.
			if (ISP_finish == 1)
			{
				progress_flash.Visibility = Visibility.Hidden;
				flash_time.Visibility = Visibility.Hidden;
				warnning.Visibility = Visibility.Hidden;
				timerISP.Stop();
			}

			// Passing ES_CONTINUOUS alone clears the display-required and system-required flags
			// that fw_update_Click set before flashing, so the machine may sleep again.
			SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS);
			switch (result)
			{
				// For code 0, the model ixtelio240c gets the Success text and then closes. Any
				// other model gets command_finish and, when VIA_RealTek is 2, calls Gen_Close
				// before closing.
				case 0:
					if (Monitor_Model == "ixtelio240c")
					{
						str = Lang_Obj.Get_Lang_Resource("Success");
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							this.Close();
						}
						break;
					}
					//default
					str = Lang_Obj.Get_Lang_Resource("command_finish");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				// Codes 1 to 6 and 99 share one pattern: show the failure text, then on OK call
				// GetCurrent_Status_50. If the firmware version it reports is 0x00,
				// please_update_firmware is shown before the window closes.
				case 1:
					str = Lang_Obj.Get_Lang_Resource("Cannot_find_device");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							// Refreshes GetUIValue.CurrentFirmwareVer, which the next test reads;
							// without this call the test would see the value read before flashing.
							GetCurrent_Status_50();
							if (GetUIValue.CurrentFirmwareVer == 0x00)
							{
								str = Lang_Obj.Get_Lang_Resource("please_update_firmware");
								ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
								if (ret == true)
								{
									this.Close();
								}
							}
							// Gen_Close runs only when VIA_RealTek is 2, and always before the
							// window closes.
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				case 2:
					str = Lang_Obj.Get_Lang_Resource("Open_FW_File_Error");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							GetCurrent_Status_50();
							if (GetUIValue.CurrentFirmwareVer == 0x00)
							{
								str = Lang_Obj.Get_Lang_Resource("please_update_firmware");
								ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
								if (ret == true)
								{
									this.Close();
								}
							}
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				case 3:
					str = Lang_Obj.Get_Lang_Resource("Enter_ISP_Fail");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							GetCurrent_Status_50();
							if (GetUIValue.CurrentFirmwareVer == 0x00)
							{
								str = Lang_Obj.Get_Lang_Resource("please_update_firmware");
								ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
								if (ret == true)
								{
									if (VIA_RealTek == 2)
									{
										Gen_Close();
									}
									this.Close();
								}
							}
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				case 4:
					str = Lang_Obj.Get_Lang_Resource("Whole_Chip_Erase_Fail");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							GetCurrent_Status_50();
							if (GetUIValue.CurrentFirmwareVer == 0x00)
							{
								str = Lang_Obj.Get_Lang_Resource("please_update_firmware");
								ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
								if (ret == true)
								{
									if (VIA_RealTek == 2)
									{
										Gen_Close();
									}
									this.Close();
								}
							}
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				case 5:
					str = Lang_Obj.Get_Lang_Resource("Set_Bank_Fail");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							GetCurrent_Status_50();
							if (GetUIValue.CurrentFirmwareVer == 0x00)
							{
								str = Lang_Obj.Get_Lang_Resource("please_update_firmware");
								ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
								if (ret == true)
								{
									if (VIA_RealTek == 2)
									{
										Gen_Close();
									}
									this.Close();
								}
							}
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				case 6:
					str = Lang_Obj.Get_Lang_Resource("FW_Downlad_Fail");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							GetCurrent_Status_50();
							if (GetUIValue.CurrentFirmwareVer == 0x00)
							{
								str = Lang_Obj.Get_Lang_Resource("please_update_firmware");
								ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
								if (ret == true)
								{
									if (VIA_RealTek == 2)
									{
										Gen_Close();
									}
									this.Close();
								}
							}
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				// Code 7 also counts as success: it refreshes status but skips the
				// firmware-version prompt.
				case 7:
					str = Lang_Obj.Get_Lang_Resource("Success");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							GetCurrent_Status_50();
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				// Code 99 shows the The_devie_is_not_ready text and then follows the same steps as
				// codes 1 to 6.
				case 99:
					str = Lang_Obj.Get_Lang_Resource("The_devie_is_not_ready");
					{
						bool ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
						if (ret == true)
						{
							GetCurrent_Status_50();
							if (GetUIValue.CurrentFirmwareVer == 0x00)
							{
								str = Lang_Obj.Get_Lang_Resource("please_update_firmware");
								ret = CusMsgBox(str, IconType.WARNING, BtnType.BTN_OK, sOK, sCancel);
								if (ret == true)
								{
									if (VIA_RealTek == 2)
									{
										Gen_Close();
									}
									this.Close();
								}
							}
							if (VIA_RealTek == 2)
							{
								Gen_Close();
							}
							this.Close();
						}
						break;
					}
				default:
					break;
			}
		}

        /// <summary>
        /// Compares byte for byte and returns false on differing lengths or at the first mismatch.
        /// It returns true when all bytes match, so two empty arrays compare equal. A null argument
        /// throws when .Length is read.
        /// </summary>
        public bool Equality(byte[] a1, byte[] b1)
        {
            if (a1.Length != b1.Length)
            {
                return false;
            }

            for (int i = 0; i < a1.Length; i++)
            {
                if (a1[i] != b1[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads eight 16-byte blocks, ids 8 to 15 (8 × 16 = 128 bytes), into HDMIDP_read through
        /// HID I2C write/read pairs. It returns true only if every row equals the matching row of
        /// DP_data. If a block still answers with 0x50 in byte 3 after ten attempts, it returns
        /// false at once and leaves HDMIDP_read only partly filled.
        /// </summary>
        public bool GetRealTekEDID_DP()
        {
            byte[] TX_1, RX_2;
            byte[] buffer;

            TX_1 = new byte[36]; RX_2 = new byte[36];
            // Both arrays hold 36 bytes, so clearing TX_1 with RX_2.Length covers all of it.
            System.Array.Clear(TX_1, 0, RX_2.Length);
            System.Array.Clear(RX_2, 0, RX_2.Length);
            buffer = new byte[36];
            // HDMIDP_read is a shared field. Fresh 16-byte rows are allocated on each call, so
            // earlier results are discarded.
            for (int i = 0; i < 8; i++)
            {
                HDMIDP_read[i] = new byte[16];
            }
            #region read EDID data
            int status;
            int read_first = 0;
            int flag;
            int retry;
            // id goes out as the block number in RX_2[5], and read_first is the row the reply
            // lands in: id 8 fills row 0 and id 15 fills row 7.
            for (byte id = 8; id <= 15; id++)
            {
                flag = 1;
                retry = 0;
                while (flag == 1)
                {
                    // retry reads 0 to 9 on the first ten passes. The eleventh pass sees 10 and
                    // gives up, so each block gets ten attempts.
                    if (retry++ == 10)
                    {
                        return false;
                    }
                    //CMD
                    TX_1[0] = 0x6e;         RX_2[0] = 0x51;
                    // RX_2 holds the command bytes that are sent. TX_1 holds the same bytes
                    // shifted one place right behind 0x6e, the address also passed to
                    // HID_i2cwrite, so the checksum in RX_2[7] covers the address plus seven
                    // command bytes. Byte 3 (0x37 here) is the only command byte that differs
                    // between the DP, HDMI2 and HDMI1 readers.
                    TX_1[1] = RX_2[0];      RX_2[1] = 0x85;
                    TX_1[2] = RX_2[1];      RX_2[2] = 0xd0;
                    TX_1[3] = RX_2[2];      RX_2[3] = 0x37;
                    TX_1[4] = RX_2[3];      RX_2[4] = 0x00;
                    TX_1[5] = RX_2[4];      RX_2[5] = id;
                    TX_1[6] = RX_2[5];      RX_2[6] = 0x10;
                    TX_1[7] = RX_2[6];      RX_2[7] = Calculate_XOR_CheckSum(TX_1, 8);

                    //Marshal class Data Exchange
                    int BufferSize = System.Runtime.InteropServices.Marshal.SizeOf(RX_2[0]) * RX_2.Length;
                    // BufferSize is SizeOf(byte) × 36 = 36, equal to the block allocated here. The
                    // same unmanaged block is reused for the reply.
                    IntPtr pointerA = System.Runtime.InteropServices.Marshal.AllocHGlobal(36);
                    System.Runtime.InteropServices.Marshal.Copy(RX_2, 0, pointerA, BufferSize);
                    status = HID_i2cwrite(pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00);
                    // A non-zero status reopens the device with Open_mutiHID and sends the same
                    // packet once more.
                    if (status != 0)
                    {
                        Open_mutiHID(dev_realtek);
                        status = HID_i2cwrite(pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00);
                    }
                    // A 150 ms pause before and after the read separates the command from its
                    // reply.
                    System.Threading.Thread.Sleep(150);
                    // The reply overwrites the same 36-byte block. It is copied into buffer and
                    // the block is freed before the status byte is examined.
                    status = HID_i2cread(0X51, 1, pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00, 100);
                    System.Threading.Thread.Sleep(150);
                    System.Runtime.InteropServices.Marshal.Copy(pointerA, buffer, 0, 36);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pointerA);
                    // A byte 3 of 0x50 counts as not ready: continue repeats the while loop for
                    // the same id and uses up another retry. Any other value accepts the reply.
                    if (buffer[3] != 0x50)
                    {
                        flag = 0;
                    }
                    else
                    {
                        continue;
                    }
                    int r = 0;   //the data for EEPROM number
                    // Reply bytes 7 to 22 (16 bytes) become one row.
                    for (int r1 = 7; r1 <= 7 + 15; r1++)
                    {
                        HDMIDP_read[read_first][r] = buffer[r1];
                        r++;
                    }
                    read_first++;
                }
            }
            
            
            // The comparison starts only after all eight blocks are read, and the first
            // mismatching row returns false.
            for (int i = 0; i < 8; i++)
            {
                if (Equality(HDMIDP_read[i], DP_data[i]) == false)
                {
                    return false;
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Same read-and-compare sequence as GetRealTekEDID_DP, differing only in command byte 3
        /// (0x33) and in checking against HDMI2_data.
        /// </summary>
        public bool GetRealTekEDID_HDMI2()
        {
            byte[] TX_1, RX_2;
            byte[] buffer;

            TX_1 = new byte[36]; RX_2 = new byte[36];
            System.Array.Clear(TX_1, 0, RX_2.Length);
            System.Array.Clear(RX_2, 0, RX_2.Length);
            buffer = new byte[36];
            for (int i = 0; i < 8; i++)
            {
                HDMIDP_read[i] = new byte[16];
            }

            #region read EDID data
            int status;
            int read_first = 0;
            int flag;
            int retry;
            for (byte id = 8; id <= 15; id++)
            {
                flag = 1;
                retry = 0;
                while (flag == 1)
                {
                    if (retry++ == 10)
                    {
                        return false;
                    }
                    //CMD
                    TX_1[0] = 0x6e; RX_2[0] = 0x51;
                    TX_1[1] = RX_2[0]; RX_2[1] = 0x85;
                    TX_1[2] = RX_2[1]; RX_2[2] = 0xd0;
                    TX_1[3] = RX_2[2]; RX_2[3] = 0x33;
                    TX_1[4] = RX_2[3]; RX_2[4] = 0x00;
                    TX_1[5] = RX_2[4]; RX_2[5] = id;
                    TX_1[6] = RX_2[5]; RX_2[6] = 0x10;
                    TX_1[7] = RX_2[6]; RX_2[7] = Calculate_XOR_CheckSum(TX_1, 8);

                    //Marshal class Data Exchange
                    int BufferSize = System.Runtime.InteropServices.Marshal.SizeOf(RX_2[0]) * RX_2.Length;
                    IntPtr pointerA = System.Runtime.InteropServices.Marshal.AllocHGlobal(36);
                    System.Runtime.InteropServices.Marshal.Copy(RX_2, 0, pointerA, BufferSize);
                    status = HID_i2cwrite(pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00);
                    if (status != 0)
                    {
                        Open_mutiHID(dev_realtek);
                        status = HID_i2cwrite(pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00);
                    }
                    System.Threading.Thread.Sleep(150);
                    status = HID_i2cread(0X51, 1, pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00, 100);
                    System.Threading.Thread.Sleep(150);
                    System.Runtime.InteropServices.Marshal.Copy(pointerA, buffer, 0, 36);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pointerA);
                    if (buffer[3] != 0x50)
                    {
                        flag = 0;
                    }
                    else
                    {
                        continue;
                    }
                    int r = 0;   //the data for EEPROM number
                    for (int r1 = 7; r1 <= 7 + 15; r1++)
                    {
                        HDMIDP_read[read_first][r] = buffer[r1];
                        r++;
                    }
                    read_first++;
                }
            }
            
            
            for (int i = 0; i < 8; i++)
            {
                // Checks against HDMI2_data rather than DP_data.
                if (Equality(HDMIDP_read[i], HDMI2_data[i]) == false)
                {
                    return false;
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Same sequence as the DP reader, with command byte 3 set to 0x29 and the rows checked
        /// against HDMI1_data.
        /// </summary>
        public bool GetRealTekEDID_HDMI1()
        {
            byte[] TX_1, RX_2;
            byte[] buffer;

            TX_1 = new byte[36]; RX_2 = new byte[36];
            System.Array.Clear(TX_1, 0, RX_2.Length);
            System.Array.Clear(RX_2, 0, RX_2.Length);
            buffer = new byte[36];
            for (int i = 0; i < 8; i++)
            {
                HDMIDP_read[i] = new byte[16];
            }

            #region read EDID data
            int status;
            int read_first = 0;
            int flag;
            int retry;
            for (byte id = 8; id <= 15; id++)
            {
                flag = 1;
                retry = 0;
                while (flag == 1)
                {
                    if (retry++ == 10)
                    {
                        return false;
                    }
                    //CMD
                    TX_1[0] = 0x6e; RX_2[0] = 0x51;
                    TX_1[1] = RX_2[0]; RX_2[1] = 0x85;
                    TX_1[2] = RX_2[1]; RX_2[2] = 0xd0;
                    TX_1[3] = RX_2[2]; RX_2[3] = 0x29;
                    TX_1[4] = RX_2[3]; RX_2[4] = 0x00;
                    TX_1[5] = RX_2[4]; RX_2[5] = id;
                    TX_1[6] = RX_2[5]; RX_2[6] = 0x10;
                    TX_1[7] = RX_2[6]; RX_2[7] = Calculate_XOR_CheckSum(TX_1, 8);

                    //Marshal class Data Exchange
                    int BufferSize = System.Runtime.InteropServices.Marshal.SizeOf(RX_2[0]) * RX_2.Length;
                    IntPtr pointerA = System.Runtime.InteropServices.Marshal.AllocHGlobal(36);
                    System.Runtime.InteropServices.Marshal.Copy(RX_2, 0, pointerA, BufferSize);
                    status = HID_i2cwrite(pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00);
                    if (status != 0)
                    {
                        Open_mutiHID(dev_realtek);
                        status = HID_i2cwrite(pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00);
                    }
                    System.Threading.Thread.Sleep(150);
                    status = HID_i2cread(0X51, 1, pointerA, Convert.ToByte(BufferSize), 0x6e, 0x00, 100);
                    System.Threading.Thread.Sleep(150);
                    System.Runtime.InteropServices.Marshal.Copy(pointerA, buffer, 0, 36);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pointerA);
                    if (buffer[3] != 0x50)
                    {
                        flag = 0;
                    }
                    else
                    {
                        continue;
                    }
                    int r = 0;   //the data for EEPROM number
                    for (int r1 = 7; r1 <= 7 + 15; r1++)
                    {
                        HDMIDP_read[read_first][r] = buffer[r1];
                        r++;
                    }
                    read_first++;
                    
                }
            }
            
            
            for (int i = 0; i < 8; i++)
            {
                if (Equality(HDMIDP_read[i], HDMI1_data[i]) == false)
                {
                    return false;
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Writes the eight 16-byte rows of DP_correct as blocks 8 to 15, one HID I2C write per
        /// block with a 150 ms pause after each. It returns false as soon as a write still fails
        /// after one reopen and resend. It does not read back; GetRealTekEDID_DP does the
        /// comparison.
        /// </summary>
        public bool FlashRealTek_DP_EDID()
        {
            byte[] TX_1, RX_2;                  //Assuming the i2c written buffer length is 36 bytes
            uint index;

            byte Ntime;
            Ntime = 0x08;

            RX_2 = new byte[36]; TX_1 = new byte[36];

            Ntime = 0x08;
            uint loop = 0;
            // Ntime runs from 0x08 to 0x0F as the block number, and loop runs from 0 to 7 as the
            // DP_correct row. Both advance together, giving eight writes.
            while (Ntime < 0x10)
            {
                // Packet layout: seven header bytes ending in the length 0x10 (16), then 16 data
                // bytes at RX_2[7..22], then the checksum at RX_2[23]. Bytes 24 to 35 stay zero.
                // As in the readers, TX_1 carries 0x6e followed by the same bytes for the
                // checksum.
                TX_1[0] = 0x6e; RX_2[0] = 0x51;
                TX_1[1] = RX_2[0]; RX_2[1] = 0x95;
                TX_1[2] = RX_2[1]; RX_2[2] = 0xD0;
                TX_1[3] = RX_2[2]; RX_2[3] = 0x35;
                TX_1[4] = RX_2[3]; RX_2[4] = 0x0D;
                TX_1[5] = RX_2[4]; RX_2[5] = Ntime;
                TX_1[6] = RX_2[5]; RX_2[6] = 0x10;	//length
                TX_1[7] = RX_2[6];

                for (index = 0; index < 16; ++index)
                {
                    RX_2[7 + index] = DP_correct[loop][index];
                    TX_1[7 + index + 1] = RX_2[7 + index];
                }
                // index is 16 after the loop, so the checksum lands in RX_2[23]. It covers
                // TX_1[0..23], 24 bytes: the address, 7 header bytes and 16 data bytes.
                RX_2[7 + index] = Calculate_XOR_CheckSum(TX_1, 7 + index + 1);

                // 1 × 36 = 36 fits Convert.ToByte, and the whole 36-byte array is sent, zero
                // padding included.
                byte BufferSize = Convert.ToByte(System.Runtime.InteropServices.Marshal.SizeOf(RX_2[0]) * RX_2.Length);
                IntPtr pointerA = System.Runtime.InteropServices.Marshal.AllocHGlobal(BufferSize);
                System.Runtime.InteropServices.Marshal.Copy(RX_2, 0, pointerA, RX_2.Length);
                int status = HID_i2cwrite(pointerA, BufferSize, 0x6e, 0x00);

                if (status != 0)
                {
                    Open_mutiHID(dev_realtek);
                    status = HID_i2cwrite(pointerA, BufferSize, 0x6e, 0x00);
                }
                // The unmanaged block is freed before the status test, so the early return below
                // does not skip the free.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pointerA);
                if (status != 0)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(150);

                Ntime++;
                loop++;
            }
            return true;
        }

        /// <summary>
        /// Same write sequence as FlashRealTek_DP_EDID, with command byte 3 set to 0x31 and the
        /// data taken from HDMI2_correct.
        /// </summary>
        public bool FlashRealTek_HDMI2_EDID()
        {
            byte[] TX_1, RX_2;                  //Assuming the i2c written buffer length is 36 bytes
            uint index;

            byte Ntime;
            Ntime = 0x08;

            RX_2 = new byte[36]; TX_1 = new byte[36];

            Ntime = 0x08;
            uint loop = 0;
            while (Ntime < 0x10)
            {
                TX_1[0] = 0x6e; RX_2[0] = 0x51;
                TX_1[1] = RX_2[0]; RX_2[1] = 0x95;
                TX_1[2] = RX_2[1]; RX_2[2] = 0xD0;
                TX_1[3] = RX_2[2]; RX_2[3] = 0x31;
                TX_1[4] = RX_2[3]; RX_2[4] = 0x0D;
                TX_1[5] = RX_2[4]; RX_2[5] = Ntime;
                TX_1[6] = RX_2[5]; RX_2[6] = 0x10;	//length
                TX_1[7] = RX_2[6];
                for (index = 0; index < 16; ++index)
                {
                    RX_2[7 + index] = HDMI2_correct[loop][index];
                    TX_1[7 + index + 1] = RX_2[7 + index];
                }
                RX_2[7 + index] = Calculate_XOR_CheckSum(TX_1, 7 + index + 1);

                byte BufferSize = Convert.ToByte(System.Runtime.InteropServices.Marshal.SizeOf(RX_2[0]) * RX_2.Length);
                IntPtr pointerA = System.Runtime.InteropServices.Marshal.AllocHGlobal(BufferSize);
                System.Runtime.InteropServices.Marshal.Copy(RX_2, 0, pointerA, RX_2.Length);

                int status = HID_i2cwrite(pointerA, BufferSize, 0x6e, 0x00);

                if (status != 0)
                {
                    Open_mutiHID(dev_realtek);
                    status = HID_i2cwrite(pointerA, BufferSize, 0x6e, 0x00);
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pointerA);
                if (status != 0)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(150);

                Ntime++;
                loop++;
            }
            return true;
        }

        /// <summary>
        /// Same write sequence, with command byte 3 set to 0x27 and the data taken from
        /// HDMI1_correct.
        /// </summary>
        public bool FlashRealTek_HDMI1_EDID()
        {
            byte[] TX_1, RX_2;                  //Assuming the i2c written buffer length is 36 bytes
            uint index;

            byte Ntime;
            Ntime = 0x08;

            RX_2 = new byte[36]; TX_1 = new byte[36];

            Ntime = 0x08;
            uint loop = 0;
            while (Ntime < 0x10)
            {
                TX_1[0] = 0x6e; RX_2[0] = 0x51;
                TX_1[1] = RX_2[0]; RX_2[1] = 0x95;
                TX_1[2] = RX_2[1]; RX_2[2] = 0xD0;
                TX_1[3] = RX_2[2]; RX_2[3] = 0x27;
                TX_1[4] = RX_2[3]; RX_2[4] = 0x0D;
                TX_1[5] = RX_2[4]; RX_2[5] = Ntime;
                TX_1[6] = RX_2[5]; RX_2[6] = 0x10;	//length
                TX_1[7] = RX_2[6];
                for (index = 0; index < 16; ++index)
                {
                    RX_2[7 + index] = HDMI1_correct[loop][index];
                    TX_1[7 + index + 1] = RX_2[7 + index];
                }
                RX_2[7 + index] = Calculate_XOR_CheckSum(TX_1, 7 + index + 1);
                byte BufferSize = Convert.ToByte(System.Runtime.InteropServices.Marshal.SizeOf(RX_2[0]) * RX_2.Length);
                IntPtr pointerA = System.Runtime.InteropServices.Marshal.AllocHGlobal(BufferSize);
                System.Runtime.InteropServices.Marshal.Copy(RX_2, 0, pointerA, RX_2.Length);

                int status = HID_i2cwrite(pointerA, BufferSize, 0x6e, 0x00);


                if (status != 0)
                {
                    Open_mutiHID(dev_realtek);
                    status = HID_i2cwrite(pointerA, BufferSize, 0x6e, 0x00);
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pointerA);
                if (status != 0)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(150);

                Ntime++;
                loop++;
            }
            return true;
        }

        /// <summary>
        /// Upper-cases the chosen path and goes on only if ".BIN" appears anywhere in it, so a
        /// lower-case .bin extension also passes. Otherwise the click does nothing.
        /// </summary>
        private void fw_update_Click(object sender, RoutedEventArgs e)
        {
            string str = firmware_file.Text;
            nove_isp_file_name = str.ToUpper();

            if (nove_isp_file_name.Contains(".BIN")){
                byte[] buffer;

                // When dev_realtek is -1, three OSD commands go out in order with 500 ms and 300
                // ms gaps: 0x54 with 0x10, then 0x23 with 0x00, then 0x18 with 0x00. The
                // game-timer buttons are switched to their off look in between.
                if (dev_realtek == -1)
                {
                    buffer = new byte[3];
                    buffer[0] = CCCMD_NoKey;
                    buffer[1] = 0x54;
                    buffer[2] = 0x10;
                    SetOSD(3, buffer);
                    System.Threading.Thread.Sleep(500);
                    buffer[1] = 0x23;
                    buffer[2] = 0x00;
                    SetOSD(3, buffer);

                    GameTimer_On_off.Background = Col_Sel.Foreground;
                    GameTimer_On_on.Background = Col_Sel.Background;
                    timer_label.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
                    // buffer[2] is 0x00 at this point, so GamingTimerOn is stored as "0".
                    CurrentPage.GamingTimerOn = buffer[2].ToString();
                    System.Threading.Thread.Sleep(300);
                    buffer[1] = 0x18;
                    buffer[2] = 0x00;
                    SetOSD(3, buffer);
                }

                // Stops the dashboard thread (abort, then join) and timer1 before flashing begins.
                // The 2 s sleep runs on the UI thread, so the window does not respond during it.
                if (Dash_thread != null && Dash_thread.IsAlive)
                {
                    Dash_thread.Abort();
                    Dash_thread.Join();
                }
                timer1.Stop();
                timer1_is_running = 0;
                Thread.Sleep(2000);

                // Keeps the display and the system awake for the whole flash; AfterISPWork clears
                // these flags by passing ES_CONTINUOUS alone.
                SetThreadExecutionState(EXECUTION_STATE.ES_CONTINUOUS
                                        | EXECUTION_STATE.ES_DISPLAY_REQUIRED
                                        | EXECUTION_STATE.ES_SYSTEM_REQUIRED);

                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerSupportsCancellation = true;
                worker.WorkerReportsProgress = true;



                worker.DoWork += new DoWorkEventHandler(DoISPWork);
                worker.ProgressChanged += new ProgressChangedEventHandler(DuringISPWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AfterISPWork);

                // ISP_finish and sec are reset before the timer starts, so a 1 left by an earlier
                // run does not hide the progress controls on the first tick. flash_min and
                // flash_sec are not reset here.
                ISP_finish = 0;
                sec = 0;
                timerISP = new DispatcherTimer();
                timerISP.Interval = TimeSpan.FromMilliseconds(1000);
                timerISP.Tick += timerISP_Tick;
                timerISP.Start();
                progress_flash.Visibility = Visibility.Visible;
                flash_time.Visibility = Visibility.Visible;
                warnning.Visibility = Visibility.Visible;
                // The controls are shown before the worker starts. DoISPWork then runs off the UI
                // thread, and AfterISPWork fires when it completes.
                worker.RunWorkerAsync();


            }
        }

        /// <summary>
        /// Runs once a second while flashing. sec drives the progress bar and the warning blink,
        /// while flash_min and flash_sec drive the m : ss text.
        /// </summary>
        private void timerISP_Tick(object sender, EventArgs e)
        {
            sec++;
            // Even seconds paint the warning red and odd ones black, so it blinks once a second.
            if ((sec % 2) == 0)
            {
                warnning.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                warnning.Foreground = System.Windows.Media.Brushes.Black;
            }
            // The bar value is the raw second count; how far that fills the bar depends on
            // progress_flash's Maximum.
            progress_flash.Value = sec;

            // Once DoISPWork has set ISP_finish, the timer stops and the controls are hidden. The
            // text below is still updated on this last tick.
            if (ISP_finish == 1)
            {
                timerISP.Stop();
                progress_flash.Visibility = Visibility.Hidden;
                flash_time.Visibility = Visibility.Hidden;
                warnning.Visibility = Visibility.Hidden;
            }
            // Minutes are shown as they are and seconds padded to two digits: flash_min 1 and
            // flash_sec 5 give "1 : 05". The text is set before the increment, so it shows the
            // count from the previous tick.
            flash_time.Text = flash_min + " : " + String.Format("{0:00}", Convert.ToInt32(flash_sec));

            flash_sec++;
            // At 60 seconds the count rolls back to 0 and minutes go up by one; minutes roll back
            // to 0 after 59.
            if (flash_sec > 59)
            {
                flash_sec = 0;

                flash_min++;
                if (flash_min > 59)
                {
                    flash_min = 0;

                }
            }
        }

        /// <summary>
        /// Sends OSD command 0x32 with the selected index as a byte. A SelectedIndex of -1 (no
        /// selection) sends nothing. The left, right and down handlers do the same with their own
        /// command bytes.
        /// </summary>
        private void up_priofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = up_priofile.SelectedIndex;
            if (i != -1)
            {
                byte[] buffer = new byte[3];
                buffer[0] = CCCMD_NoKey;
                buffer[1] = 0x32;
                buffer[2] = (byte)i;
                SetOSD(3, buffer);
            }
        }

        /// <summary>
        /// Left uses command byte 0x35.
        /// </summary>
        private void left_priofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = left_priofile.SelectedIndex;
            if (i != -1)
            {
                byte[] buffer = new byte[3];
                buffer[0] = CCCMD_NoKey;
                buffer[1] = 0x35;
                buffer[2] = (byte)i;
                SetOSD(3, buffer);
            }

        }

        /// <summary>
        /// Right uses command byte 0x34.
        /// </summary>
        private void right_priofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = right_priofile.SelectedIndex;
            if (i != -1)
            {
                byte[] buffer = new byte[3];
                buffer[0] = CCCMD_NoKey;
                buffer[1] = 0x34;
                buffer[2] = (byte)i;
                SetOSD(3, buffer);
            }
        }

        /// <summary>
        /// Down uses command byte 0x33.
        /// </summary>
        private void down_priofile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int i = down_priofile.SelectedIndex;
            if (i != -1)
            {
                byte[] buffer = new byte[3];
                buffer[0] = CCCMD_NoKey;
                buffer[1] = 0x33;
                buffer[2] = (byte)i;
                SetOSD(3, buffer);
            }

        }

        /// <summary>
        /// Updates the crosshair panel. The current monitor's Soc_num picks which set of controls
        /// is visible; then value 0 shows the off state and any other value highlights the selected
        /// crosshair.
        /// </summary>
        public void Show_Crosshair(UInt16 value)
        {
            // A Soc_num from 1 to MonitorDev.Count shows Cross1-3 and cro1-3 and hides the plain
            // images. A Soc_num of 0, or one above the count, does the reverse.
            if ((MonitorDev[Current_Monitor_Index].Soc_num != 0) && (MonitorDev[Current_Monitor_Index].Soc_num <= MonitorDev.Count))
            {
                Cross1_img.Visibility = Visibility.Hidden;
                Cross2_img.Visibility = Visibility.Hidden;
                Cross3_img.Visibility = Visibility.Hidden;
                Cross1.Visibility = Visibility.Visible;
                cro1.Visibility = Visibility.Visible;
                Cross2.Visibility = Visibility.Visible;
                cro2.Visibility = Visibility.Visible;
                Cross3.Visibility = Visibility.Visible;
                cro3.Visibility = Visibility.Visible;

            }
            else
            {
                Cross1.Visibility = Visibility.Hidden;
                cro1.Visibility = Visibility.Hidden;
                Cross2.Visibility = Visibility.Hidden;
                cro2.Visibility = Visibility.Hidden;
                Cross3.Visibility = Visibility.Hidden;
                cro3.Visibility = Visibility.Hidden;
                Cross1_img.Visibility = Visibility.Visible;
                Cross2_img.Visibility = Visibility.Visible;
                Cross3_img.Visibility = Visibility.Visible;
            }

            // value 0 marks the crosshair off and removes all four borders.
            // current_crosshair_index and cross_hair_select keep their values.
            if (value == 0)
            {
                Crosshair_off.Background = Col_Sel.Foreground;
                Crosshair_on.Background = Col_Sel.Background;
                cro1.BorderBrush = null;
                cro2.BorderBrush = null;
                cro3.BorderBrush = null;
                cro4.BorderBrush = null;
            }
            else
            {
                // When no crosshair has been chosen yet (-1), index 1, named "Cross4", becomes the
                // default and cro4 gets the border.
                if (current_crosshair_index == -1)
                {
                    current_crosshair_index = 1;
                    cross_hair_select = "Cross4";
                    Crosshair_on.Background = Col_Sel.Foreground;
                    Crosshair_off.Background = Col_Sel.Background;
                    cro4.BorderBrush = System.Windows.Media.Brushes.White;
                    cro4.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                    cro2.BorderBrush = null;
                    cro3.BorderBrush = null;
                    cro1.BorderBrush = null;
                }
                else
                {
                    Crosshair_on.Foreground = System.Windows.Media.Brushes.White;
                    Crosshair_on.Background = Col_Sel.Foreground;
                    Crosshair_off.Background = Col_Sel.Background;
                    Crosshair_off.Foreground = System.Windows.Media.Brushes.Gray;
                    crosshair_label.Foreground = Col_Sel.Foreground;
                    cro1.BorderBrush = null;
                    cro2.BorderBrush = null;
                    cro3.BorderBrush = null;
                    cro4.BorderBrush = null;
                    // Clear_CrossImg runs before the switch, so only the chosen crosshair gets its
                    // highlighted image.
                    Clear_CrossImg();

                    // Index mapping: 2 → Cross1, 3 → Cross2, 4 → Cross3, and 1 → Cross4, which
                    // gets a border only, with no image swap. Any other index leaves every border
                    // cleared and keeps cross_hair_select as it was.
                    switch (current_crosshair_index)
                    {
                        case 2:
                            cross_hair_select = "Cross1";
                            cro1.BorderBrush = System.Windows.Media.Brushes.White;
                            cro1.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                            Cross1_img.Source = cross1_click_bk_img;
                            break;
                        case 3:
                            cross_hair_select = "Cross2";
                            cro2.BorderBrush = System.Windows.Media.Brushes.White;
                            cro2.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                            Cross2_img.Source = cross2_click_bk_img;
                            break;
                        case 4:
                            cross_hair_select = "Cross3";
                            cro3.BorderBrush = System.Windows.Media.Brushes.White;
                            cro3.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);
                            Cross3_img.Source = cross3_click_bk_img;
                            break;
                        case 1:
                            cross_hair_select = "Cross4";
                            cro4.BorderBrush = System.Windows.Media.Brushes.White;
                            cro4.BorderThickness = new System.Windows.Thickness(1, 1, 1, 1);

                            break;
                    }


                }
            }
        }



    }
}
