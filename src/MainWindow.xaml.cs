/*
 * Reads and shows monitor settings over three kinds of link, and also shows some audio settings.
 * The constructor builds MonitorDev through Add_Monitor and Set_soc_num. It then selects the first
 * entry by copying its handles into the shared fields dev, dev_realtek, dev_genesys and
 * VIA_RealTek. Each display getter builds a one- or two-byte code and calls GetOSD, which uses
 * those shared fields to pick the link, then frames the request and returns a 16-bit value; the
 * matching _show method puts that value on sliders, combo boxes or button colors. Because
 * Set_soc_num and GetSocModel_VIA also overwrite the shared fields, the selected monitor's handles
 * must be restored before later reads.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Text;

using System.Management;

using System.Drawing;
using System.Runtime.InteropServices.ComTypes;

using System.Windows.Forms;


using Microsoft.Win32;

using System.Data;
using System.Data.SqlClient;

namespace QUALAFEN
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Finds the monitors on the VIA, Realtek and Genesys links, selects the first one the way
		/// ChangeMonitorHandle does, and adds the tray icon. Window_Loaded_1 then reads its settings.
		/// </summary>
		public MainWindow()
		{
			InitializeComponent();
			Lang_Obj = new Lang();
			poly_for = Col_Sel.Foreground;

			unsafe
			{
				G_usb_init();
				G_usb_find_busses();
				G_usb_find_devices();
				// G_Check_Device returns a pointer to a handle, which is dereferenced here. A zero
				// handle means no matching device was found, so no monitor is added for this link.
				IntPtr via_dev = *G_Check_Device(0x2109, 0x8883);
				if (via_dev != IntPtr.Zero)
				{
					Add_Monitor(0, via_dev, -1, 0);
				}
			}
			// Get_mutiHID returns a count of matching HID devices. Each index from 0 to count-1 is
			// then passed as that monitor's handle.
			int count = Get_mutiHID(0xBDA, 0x1100);
			for (int i = 0; i < count; i++)
			{
				Add_Monitor(1, IntPtr.Zero, i, 0);
			}
			// Gen_init returns a device count, and indexes 0 to count-1 serve as the handles for
			// the third link.
			count = Gen_init();
			for (int i = 0; i < count; i++)
			{
				Add_Monitor(2, IntPtr.Zero, -1, i);
			}

			// Add_Monitor runs Set_soc_num, which leaves dev and VIA_RealTek pointing at whichever
			// monitor was added last. The first entry's handles are therefore copied back into the
			// shared fields here, before any setting is read.
			if (MonitorDev.Count > 0)
			{
				All_Monitor md = MonitorDev[0];
				md.Selected = 1;
				// md is a copy taken from the list, so it is written back; otherwise the Selected
				// flag would be lost whenever All_Monitor is a value type.
				MonitorDev[0] = md;
				Current_Monitor_Index = 0;
				dev = md.via_dev_handle;
				dev_realtek = md.realtek_handle;
				dev_genesys = md.genesys_handle;
				VIA_RealTek = md.via_or_realtek;
				if (VIA_RealTek == 1)
				{
					// Enumeration called Open_mutiHID for each HID index in turn, the last one
					// most recently. Calling it again makes the selected index the most recent one
					// opened.
					Open_mutiHID(dev_realtek);
				}
				Monitor_Model = md.Soc_model;
				Model_Name.Content = md.Soc_model;
				Show_Monitor_number();
				FillMonitorFreq();
			}

			// The audio chip library counts as present when it answers a register read.
			try
			{
				dllexp_GetRegValue(12);
				// Reached only when the register read did not throw. Any exception, such as a
				// missing native library or entry point, leaves cmedia_support unset, and every
				// audio _show method then does nothing.
				cmedia_support = 1;
			}
			catch
			{
			}
			AddTrayIcon();
			if (MonitorDev.Count == 0)
			{
				CusMsgBox(Lang_Obj.Get_Lang_Resource("Cannot_find_device"), IconType.WARNING, BtnType.BTN_OK, Lang_Obj.Get_Lang_Resource("OK"), Lang_Obj.Get_Lang_Resource("Cancel"));
				// With no monitor found, the warning is shown and Menu_Exit is called with null
				// sender and arguments.
				Menu_Exit(null, null);
			}
		}

		/// <summary>
		/// Adds one monitor: via_or_realtek is 0 (VIA), 1 (Realtek) or 2 (Genesys) with the matching
		/// handle. Its 1-based place in MonitorDev is its label (tagM) and the number it is given.
		/// </summary>
		private void Add_Monitor(int via_or_realtek, IntPtr via_dev, int realtek_handle, int genesys_handle)
		{
			All_Monitor md = new All_Monitor();
			md.via_or_realtek = via_or_realtek;
			md.via_dev_handle = via_dev;
			md.realtek_handle = realtek_handle;
			md.genesys_handle = genesys_handle;
			// tagM is computed before the Add, so the first monitor gets 1, the second 2, and so
			// on.
			md.tagM = MonitorDev.Count + 1;
			// Set_soc_num sends this same number to the monitor and stores what it reads back. For
			// link type 2 it does nothing, so that monitor's model is read just below instead.
			md = Set_soc_num(md, (byte)(MonitorDev.Count + 1));
			if (via_or_realtek == 2)
			{
				md.Soc_model = GetSocModel_Genesys(genesys_handle);
			}
			md.win_name = md.Soc_model;
			MonitorDev.Add(md);
		}

		/// <summary>
		/// Writes value under code 0x64, reads it back into Soc_num and fills Soc_model. As a side
		/// effect it points the shared link fields at this monitor, because SetOSD and GetOSD route
		/// by them. For link type 2 the struct is returned unchanged. Example: the third monitor
		/// found gets value 3, sent as CCCMD_NoKey, 0x64, 3.
		/// </summary>
		public All_Monitor Set_soc_num(All_Monitor A_MonitorDev, byte value)
		{
			if (A_MonitorDev.via_or_realtek == 0)
			{
				if (A_MonitorDev.via_dev_handle != IntPtr.Zero)
				{
					A_MonitorDev.Soc_model = GetSocModel_VIA(A_MonitorDev.via_dev_handle);

					// dev and VIA_RealTek must be set before SetOSD and GetOSD run, since both
					// pick their target from these fields.
					dev = A_MonitorDev.via_dev_handle;
					VIA_RealTek = 0;

					byte[] cmd_osd = new byte[3];
					cmd_osd[0] = CCCMD_NoKey;
					cmd_osd[1] = 0x64;
					cmd_osd[2] = value;
					SetOSD(3, cmd_osd);

					// GetOSD sends only the first two bytes, so the read asks for the same code
					// that was just written.
					UInt16 num = GetOSD(2, cmd_osd);
					A_MonitorDev.Soc_num = num;
				}
			}
			else if (A_MonitorDev.via_or_realtek == 1)
			{

				if (A_MonitorDev.realtek_handle != -1)
				{
					// Opening this HID index is what aims the following I2C calls at this monitor.
					// VIA_RealTek is then set so GetOSD takes the HID path.
					Open_mutiHID(A_MonitorDev.realtek_handle);
					A_MonitorDev.Soc_model = GetSocModel_Realtek(A_MonitorDev.realtek_handle);

					VIA_RealTek = 1;

					byte[] cmd_osd = new byte[3];
					cmd_osd[0] = CCCMD_NoKey;
					cmd_osd[1] = 0x64;
					cmd_osd[2] = value;
					SetOSD(3, cmd_osd);

					UInt16 num = GetOSD(2, cmd_osd);
					A_MonitorDev.Soc_num = num;
				}
			}
			return A_MonitorDev;
		}

		/// <summary>
		/// Sends a fixed six-byte request through Gen_GetOSD and reads the model name from the
		/// 36-byte reply. The name starts at byte 7 and ends at the first zero byte. Example: if
		/// bytes 7 to 9 hold 'A', 'B' and 0, the result is "AB". Any exception returns an empty
		/// string.
		/// </summary>
		public string GetSocModel_Genesys(int iHandle)
		{
			byte[] Genesys_BUF_out = new byte[36];
			byte[] Genesys_BUF_in = new byte[36];

			Array.Clear(Genesys_BUF_out, 0, 36);
			Array.Clear(Genesys_BUF_in, 0, 36);

			Genesys_BUF_out[0] = 0x6e;
			Genesys_BUF_out[1] = 0x51;
			Genesys_BUF_out[2] = 0x83;
			Genesys_BUF_out[3] = 0x01;
			Genesys_BUF_out[4] = 0xe0;
			Genesys_BUF_out[5] = 0x5e;

			// Marshal.SizeOf of one byte is 1, so bufsize is 36, although only 6 bytes are sent.
			int bufsize = Marshal.SizeOf(Genesys_BUF_out[0]) * Genesys_BUF_out.Length;
			IntPtr buffer1 = Marshal.AllocHGlobal(bufsize);
			IntPtr buffer1IN = Marshal.AllocHGlobal(36);

			byte[] reply = new byte[36];
			try
			{
				Marshal.Copy(Genesys_BUF_out, 0, buffer1, Genesys_BUF_out.Length);


				Thread.Sleep(150);
				Gen_GetOSD(iHandle, buffer1, 6, buffer1IN, 36);
				Thread.Sleep(150);

				// The reply is copied out of unmanaged memory only after the second 150 ms wait.
				Marshal.Copy(buffer1IN, reply, 0, 36);

				byte[] model_bytes = new byte[50];

				int i = 0;
				while (reply[7 + i] != 0)
				{
					model_bytes[i] = reply[7 + i];
					i++;
				}

				model_bytes[i] = 0x00;

				String model_name = System.Text.Encoding.ASCII.GetString(model_bytes, 0, i);

				return model_name;
			}
			catch
			{
			}


			return "";
		}

		/// <summary>
		/// Sends the same request bytes as the other model queries, as two USB control transfers on
		/// via_dev: a 6-byte write, then a 36-byte read into the same unmanaged buffer. Overwrites
		/// the shared dev field with via_dev. The name runs from byte 7 to the first zero, and any
		/// exception gives an empty string.
		/// </summary>
		public string GetSocModel_VIA(IntPtr via_dev)
		{
			dev = via_dev;
			byte[] VIA_BUF_out = new byte[36];
			byte[] VIA_BUF_in = new byte[36];
			Array.Clear(VIA_BUF_out, 0, 36);
			Array.Clear(VIA_BUF_in, 0, 36);
			VIA_BUF_out[0] = 0x6e;
			VIA_BUF_out[1] = 0x51;
			VIA_BUF_out[2] = 0x83;
			VIA_BUF_out[3] = 0x01;
			VIA_BUF_out[4] = 0xe0;
			VIA_BUF_out[5] = 0x5e;

			int bufsize = Marshal.SizeOf(VIA_BUF_out[0]) * VIA_BUF_out.Length;
			IntPtr buffer1 = Marshal.AllocHGlobal(bufsize);
			try
			{
				Marshal.Copy(VIA_BUF_out, 0, buffer1, 6);
				G_usb_control_msg(dev, 0x40, 0xB2, 0, 0, buffer1, 6, 1000);
				Thread.Sleep(80);

				// The buffer is zeroed before the read, so bytes the device does not fill stay
				// zero and the name scan still finds a terminator.
				Array.Clear(VIA_BUF_out, 0, 36);
				Marshal.Copy(VIA_BUF_out, 0, buffer1, VIA_BUF_out.Length);

				byte[] reply = new byte[36];

				G_usb_control_msg(dev, 0xC0, 0xA2, 0, 0x6f, buffer1, 36, 1000);
				Thread.Sleep(350);

				Marshal.Copy(buffer1, reply, 0, 36);

				byte[] model_bytes = new byte[50];

				int i = 0;
				while (reply[7 + i] != 0)
				{
					model_bytes[i] = reply[7 + i];
					i++;
				}

				model_bytes[i] = 0x00;

				String model_name = System.Text.Encoding.ASCII.GetString(model_bytes, 0, i);

				return model_name;
			}
			catch
			{
			}
			return "";
		}

		/// <summary>
		/// Unlike the other two queries, the request starts at 0x51 and its sixth byte is
		/// Calculate_XOR_CheckSum over the first five bytes. The 0x6E byte is passed as an argument
		/// to HID_i2cwrite and HID_i2cread instead of sitting in the buffer. The whole write-read
		/// exchange repeats until the reply passes the check at the loop's end.
		/// </summary>
		public string GetSocModel_Realtek(int real_dev)
		{
			byte[] Realtek_BUF_out = new byte[36];
			byte[] Realtek_BUF_in = new byte[36];

			Array.Clear(Realtek_BUF_out, 0, 36);
			Array.Clear(Realtek_BUF_in, 0, 36);

			byte[] reply = new byte[36];

			int flag2 = 1;
			try
			{
				while (flag2 == 1)
				{
					Realtek_BUF_out[0] = 0x51;
					Realtek_BUF_out[1] = 0x83;
					Realtek_BUF_out[2] = 0x01;
					Realtek_BUF_out[3] = 0xe0;
					Realtek_BUF_out[4] = 0x5e;
					Realtek_BUF_out[5] = Calculate_XOR_CheckSum(Realtek_BUF_out, 5);

					int bufsize = Marshal.SizeOf(Realtek_BUF_out[0]) * Realtek_BUF_out.Length;
					IntPtr buffer1 = Marshal.AllocHGlobal(bufsize);
					// All 36 bytes, zero padding included, are copied to unmanaged memory and
					// written.
					Marshal.Copy(Realtek_BUF_out, 0, buffer1, bufsize);

					// Looks up the HID device by vendor ID 0xBDA and product ID 0x1100, then opens
					// real_dev when the lookup returns nonzero.
					dev_realtek = Get_mutiHID(0xBDA, 0x1100);
					if (dev_realtek != 0)
					{
						Open_mutiHID(real_dev);
					}

					// Contact slave and write
					int ret = HID_i2cwrite(buffer1, Convert.ToByte(bufsize), 0x6E, 0x00);
					// A nonzero write result counts as failure. The HID lookup and open are
					// repeated and the write is sent once more; its result is then overwritten by
					// the read.
					if (ret != 0)
					{
						dev_realtek = Get_mutiHID(0xBDA, 0x1100);
						if (dev_realtek != 0)
						{
							Open_mutiHID(real_dev);
						}
						ret = HID_i2cwrite(buffer1, Convert.ToByte(bufsize), 0x6E, 0x00);
					}

					Thread.Sleep(150);

					ret = HID_i2cread(0x51, 1, buffer1, Convert.ToByte(bufsize), 0x6E, 0x00, 100);

					Thread.Sleep(150);

					// Only 12 bytes are copied, so the name scan sees reply[7] to reply[11] and
					// stops, at the latest, at the untouched zero in reply[12]. That gives at most
					// five characters.
					Marshal.Copy(buffer1, reply, 0, 12);

					// Both conditions must hold to leave the loop: byte 3 is not 0x50 and byte 0
					// is nonzero. Otherwise a new buffer is built and the exchange runs again.
					if ((reply[3] != 0x50) && (reply[0] != 0x00))
					{
						flag2 = 0;
					}
				}

				byte[] model_bytes = new byte[50];

				int i = 0;
				while (reply[7 + i] != 0)
				{
					model_bytes[i] = reply[7 + i];
					i++;
				}

				model_bytes[i] = 0x00;

				String model_name = System.Text.Encoding.ASCII.GetString(model_bytes, 0, i);

				return model_name;
			}
			catch
			{
			}
			return "";
		}


		/// <summary>
		/// Sets Mouse_DPI_Support to 1 or 0 from the native query. If either native call throws,
		/// the exception is swallowed and the field keeps its earlier value.
		/// </summary>
		public void dpi_support_func()
		{
			try
			{
				unsafe
				{
					dllexp_InitialMouseDPI();
					Boolean supported = false;
					// A pointer to a local variable is passed, so this call needs an unsafe
					// context. The native side writes the result into supported.
					dllexp_SupportMouseDPI(&supported);
					if (supported == true)
					{
						Mouse_DPI_Support = 1;
					}
					else
					{
						Mouse_DPI_Support = 0;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Writes x as the ENC string value under a fixed key in HKEY_LOCAL_MACHINE, opened for
		/// writing. If the key does not exist, nothing is written. Any exception, such as a
		/// security exception when the process may not write there, is swallowed.
		/// </summary>
		public void Set_ENCKey(string x)
		{
			RegistryKey nbKey = Registry.LocalMachine;
			const string osdversionKey = @"Software\Norrano\AppCenter\Apinfo\OSDSidekick";
			try
			{

				nbKey = nbKey.OpenSubKey(osdversionKey, true);
				if (nbKey != null)
				{
					nbKey.SetValue("ENC", x);
				}
			}

			catch (Exception ex)
			{
			}
			finally
			{
				if (nbKey != null)
				{
					nbKey.Close();
				}
			}

		}

		/// <summary>
		/// Works the same way as Set_ENCKey, but writes the NC value.
		/// </summary>
		public void Set_NCLevelKey(string x)
		{
			RegistryKey nbKey = Registry.LocalMachine;
			const string osdversionKey = @"Software\Norrano\AppCenter\Apinfo\OSDSidekick";
			try
			{

				nbKey = nbKey.OpenSubKey(osdversionKey, true);
				if (nbKey != null)
				{
					nbKey.SetValue("NC", x);
				}
			}

			catch (Exception ex)
			{
			}
			finally
			{
				if (nbKey != null)
				{
					nbKey.Close();
				}
			}

		}

		/// <summary>
		/// Works the same way as Set_ENCKey, but writes the DSP value.
		/// </summary>
		public void Set_DSPKey(string x)
		{
			RegistryKey nbKey = Registry.LocalMachine;
			const string osdversionKey = @"Software\Norrano\AppCenter\Apinfo\OSDSidekick";
			try
			{

				nbKey = nbKey.OpenSubKey(osdversionKey, true);
				if (nbKey != null)
				{
					nbKey.SetValue("DSP", x);
				}
			}

			catch (Exception ex)
			{
			}
			finally
			{
				if (nbKey != null)
				{
					nbKey.Close();
				}
			}

		}

		/// <summary>
		/// Returns the ENC string, or an empty string when the key or value is missing. A value
		/// stored with a non-string type makes the cast throw; that exception is caught, so the
		/// result is empty then too.
		/// </summary>
		public string ENCKey()
		{
			string retValue = "";
			RegistryKey nbKey = Registry.LocalMachine;
			const string osdversionKey = @"Software\Norrano\AppCenter\Apinfo\OSDSidekick";
			try
			{

				nbKey = nbKey.OpenSubKey(osdversionKey);
				if (nbKey != null)
				{
					retValue = (string)nbKey.GetValue("ENC", "");

				}
			}

			catch (Exception ex)
			{
			}
			finally
			{
				if (nbKey != null)
				{
					nbKey.Close();
				}
			}
			return retValue;

		}

		/// <summary>
		/// Works the same way as ENCKey, but reads the NC value.
		/// </summary>
		public string NCLevelKey()
		{
			string retValue = "";
			RegistryKey nbKey = Registry.LocalMachine;
			const string osdversionKey = @"Software\Norrano\AppCenter\Apinfo\OSDSidekick";
			try
			{

				nbKey = nbKey.OpenSubKey(osdversionKey);
				if (nbKey != null)
				{
					retValue = (string)nbKey.GetValue("NC", "");

				}
			}

			catch (Exception ex)
			{
			}
			finally
			{
				if (nbKey != null)
				{
					nbKey.Close();
				}
			}
			return retValue;

		}

		/// <summary>
		/// Works the same way as ENCKey, but reads the DSP value.
		/// </summary>
		public string DSPKey()
		{
			string retValue = "";
			RegistryKey nbKey = Registry.LocalMachine;
			const string osdversionKey = @"Software\Norrano\AppCenter\Apinfo\OSDSidekick";
			try
			{

				nbKey = nbKey.OpenSubKey(osdversionKey);
				if (nbKey != null)
				{
					retValue = (string)nbKey.GetValue("DSP", "");

				}
			}

			catch (Exception ex)
			{
			}
			finally
			{
				if (nbKey != null)
				{
					nbKey.Close();
				}
			}
			return retValue;

		}

		/// <summary>
		/// Reads a 16-bit setting from the selected monitor; ary holds count code bytes.
		/// VIA_RealTek picks the link: 1 uses the HID I2C calls, 0 uses USB control transfers on
		/// dev, and 2 uses Gen_GetOSD on dev_genesys. It returns 0 for any other VIA_RealTek, when
		/// dev_realtek is -1, or when dev is zero on link 0.
		/// </summary>
		public UInt16 GetOSD(Int32 count, byte[] ary)
		{
			Int32 i;
			UInt16 OSD16_data = 0;
			byte[] Hid_out = new byte[36];
			Array.Clear(Hid_out, 0, 36);

			if (VIA_RealTek == 1)
			{
				if (dev_realtek != -1)
				{
					byte[] realtek_read = new byte[12];

					int flag = 1;
					while (flag == 1)
					{
						// The HID frame is 0x51, then 0x80 plus 1 plus count, then 0x01, the code
						// bytes, and a checksum over everything before it. Example: count 2 with
						// codes k and 0x0d gives 0x51, 0x83, 0x01, k, 0x0d, with the checksum at
						// index 5.
						Hid_out[0] = 0x51;
						Hid_out[1] = (Byte)(0x80 + 0x01 + count);
						Hid_out[2] = 0x01;
						for (i = 0; i < count; i++)
							Hid_out[3 + i] = ary[i];

						// After the loop i equals count, so the checksum lands right after the
						// last code byte.
						Hid_out[3 + i] = Calculate_XOR_CheckSum(Hid_out, Convert.ToUInt32(3 + count));

						int realtek_bufsize = Marshal.SizeOf(Hid_out[0]) * Hid_out.Length;
						IntPtr realtek_buffer1 = Marshal.AllocHGlobal(realtek_bufsize);

						Marshal.Copy(Hid_out, 0, realtek_buffer1, realtek_bufsize);

						// Contact slave and write
						int ret = HID_i2cwrite(realtek_buffer1, Convert.ToByte(realtek_bufsize), 0x6E, 0x00);
						// On a nonzero write result, the selected HID index is reopened and the
						// write is sent once more.
						if (ret != 0)
						{
							Open_mutiHID(dev_realtek);
							ret = HID_i2cwrite(realtek_buffer1, Convert.ToByte(realtek_bufsize), 0x6E, 0x00);
						}

						Thread.Sleep(150);

						ret = HID_i2cread(0x51, 1, realtek_buffer1, Convert.ToByte(realtek_bufsize), 0x6E, 0x00, 100);

						Thread.Sleep(150);

						Marshal.Copy(realtek_buffer1, realtek_read, 0, 12);

						// Uses the same exit test as the HID model query; until it passes, the
						// frame is rebuilt and the exchange repeated.
						if ((realtek_read[3] != 0x50) && (realtek_read[0] != 0x00))
						{
							flag = 0;
						}
					}


					// On the HID link the value sits in reply bytes 8 and 9, high byte first.
					// Example: 0x01 and 0x2C give 300.
					OSD16_data = realtek_read[8];
					OSD16_data <<= 8;
					OSD16_data += realtek_read[9];
				}
			}
			else if ((VIA_RealTek == 0) || (VIA_RealTek == 2))
			{
				// The other links use the same frame shifted by one byte with 0x6e in front. The
				// checksum therefore covers count+4 bytes and lands at index count+4.
				Hid_out[0] = 0x6e;
				Hid_out[1] = 0x51;
				Hid_out[2] = (Byte)(0x80 + 0x01 + count);
				Hid_out[3] = 0x01;
				for (i = 0; i < count; i++)
					Hid_out[4 + i] = ary[i];

				Hid_out[4 + i] = Calculate_XOR_CheckSum(Hid_out, Convert.ToUInt32(4 + count));

				int bufsize = Marshal.SizeOf(Hid_out[0]) * Hid_out.Length;
				IntPtr buffer1 = Marshal.AllocHGlobal(bufsize);
				Marshal.Copy(Hid_out, 0, buffer1, count + 4);

				byte[] reply = new byte[12];

				if (VIA_RealTek == 0)
				{
					if (dev == IntPtr.Zero)
					{
						return 0;
					}
					G_usb_control_msg(dev, 0x40, 0xB2, 0, 0, buffer1, count + 4, 1000);
					Thread.Sleep(50);

					Array.Clear(Hid_out, 0, 36);

					// The first 12 bytes of the unmanaged buffer are zeroed before the 12-byte
					// read.
					Marshal.Copy(Hid_out, 0, buffer1, 12);

					G_usb_control_msg(dev, 0xC0, 0xA2, 0, 0x6f, buffer1, 12, 1000);
					Thread.Sleep(150);

					Marshal.Copy(buffer1, reply, 0, 12);
				}

				if (VIA_RealTek == 2)
				{
					// The third link gets a separate 36-byte input buffer. Gen_GetOSD sends
					// count+4 bytes and reads 12 into it.
					IntPtr buffer1IN = Marshal.AllocHGlobal(36);

					Thread.Sleep(80);

					Gen_GetOSD(dev_genesys, buffer1, count + 4, buffer1IN, 12);
					Thread.Sleep(80);
					Marshal.Copy(buffer1IN, reply, 0, 12);
				}



				// Here the value sits one byte later than on the HID link, in reply bytes 9 and
				// 10. Example: 0x00 and 0x32 give 50.
				OSD16_data = reply[9];
				OSD16_data <<= 8;
				OSD16_data += reply[10];
			}
			return OSD16_data;
		}

		/// <summary>
		/// The audio values come from dllexp_GetRegValue with register numbers 10, 11 and 12. The
		/// constructor's presence probe also reads 12.
		/// </summary>
		public UInt32 GetCurrentENC_MODE()
		{
			UInt32 res = dllexp_GetRegValue(10);

			return res;
		}

		public UInt32 GetCurrentNC_LEVEL()
		{
			UInt32 res = dllexp_GetRegValue(11);

			return res;

		}

		public UInt32 GetCurrentDSP_MODE()
		{
			UInt32 res = dllexp_GetRegValue(12);

			return res;
		}

		/// <summary>
		/// Runs only when the audio probe succeeded. All three buttons are first painted with the
		/// unselected brush, their labels turned white and their markers hidden. Then sel
		/// highlights one: 0 Mic_monitor, 1 Mic_user, 2 Headset. Any other value leaves none
		/// highlighted.
		/// </summary>
		public void GetCurrentENC_MODE_show(ushort sel)
		{
			if (cmedia_support == 1)
			{
				Mic_user.Background = Mic_monitor.Background = Headset.Background = Col_Sel.Background;
				Mic_user.Foreground = Mic_monitor.Foreground = Headset.Foreground = Col_Sel.Background;
				headset_mic1.Foreground = mic2.Foreground = mic3.Foreground = System.Windows.Media.Brushes.White;
				headset_mic1_on.Visibility = mic2_on.Visibility = mic3_on.Visibility = System.Windows.Visibility.Hidden;
				switch (sel)
				{
					case 0:
						Mic_monitor.Background = Col_Sel.Foreground;
						Mic_monitor.Foreground = Col_Sel.Foreground;
						mic3.Foreground = Col_Sel.Foreground;
						mic3_on.Visibility = System.Windows.Visibility.Visible;
						break;

					case 1:
						Mic_user.Background = Col_Sel.Foreground;
						Mic_user.Foreground = Col_Sel.Foreground;
						mic2.Foreground = Col_Sel.Foreground;
						mic2_on.Visibility = System.Windows.Visibility.Visible;
						break;

					case 2:
						Headset.Background = Col_Sel.Foreground;
						Headset.Foreground = Col_Sel.Foreground;
						headset_mic1.Foreground = Col_Sel.Foreground;
						headset_mic1_on.Visibility = System.Windows.Visibility.Visible;
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// Resets the five level buttons, then highlights the one whose register value matches
		/// exactly. Any value other than the five listed constants leaves no button highlighted.
		/// </summary>
		public void GetCurrentNC_LEVEL_show(UInt32 sel)
		{
			if (cmedia_support == 1)
			{
				VeryStrong.Background = Strong.Background = MediumNC.Background = Week.Background = VeryWeek.Background = Col_Sel.Background;
				VeryStrong.Foreground = Strong.Foreground = MediumNC.Foreground = Week.Foreground = VeryWeek.Foreground = Col_Sel.Background;
				Vh.Foreground = H.Foreground = Med.Foreground = Low.Foreground = Vl.Foreground = System.Windows.Media.Brushes.White;
				H.Foreground = Col_Sel.Foreground;
				switch (sel)
				{
					case 0x8000:
						VeryWeek.Background = Col_Sel.Foreground;
						VeryWeek.Foreground = Col_Sel.Foreground;
						Vl.Foreground = Col_Sel.Foreground;
						break;

					case 0x287a:
						Week.Background = Col_Sel.Foreground;
						Week.Foreground = Col_Sel.Foreground;
						Low.Foreground = Col_Sel.Foreground;
						break;

					case 0x72b:
						MediumNC.Background = Col_Sel.Foreground;
						MediumNC.Foreground = Col_Sel.Foreground;
						Med.Foreground = Col_Sel.Foreground;
						break;

					case 0x40c:
						Strong.Background = Col_Sel.Foreground;
						Strong.Foreground = Col_Sel.Foreground;
						H.Foreground = Col_Sel.Foreground;
						break;

					case 0x3d7:
						VeryStrong.Background = Col_Sel.Foreground;
						VeryStrong.Foreground = Col_Sel.Foreground;
						Vh.Foreground = Col_Sel.Foreground;
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// Value 2 highlights ANC_off; every other value, including 0, highlights ANC_on.
		/// </summary>
		public void GetCurrentDSP_MODE_show(UInt32 sel)
		{
			if (cmedia_support == 1)
			{
				if (sel == 2)
				{
					ANC_off.Background = Col_Sel.Foreground;
					ANC_on.Background = Col_Sel.Background;
				}
				else
				{
					ANC_on.Background = Col_Sel.Foreground;
					ANC_off.Background = Col_Sel.Background;
				}
			}

		}
		public void GetCurrentBrightness_show(UInt16 value)
		{
			Brightness_Slider.Value = value;
		}

		/// <summary>
		/// Brightness, contrast and sharpness use a single code byte, so they call GetOSD with
		/// count 1. The remaining getters send CCCMD_NoKey followed by a second code byte.
		/// </summary>
		public UInt16 GetCurrentBrightness()
		{
			byte[] bb = new byte[3];
			bb[0] = 0x10;

			UInt16 osd = GetOSD(1, bb);

			return osd;
		}

		public void GetCurrentContrast_show(UInt16 value)
		{
			Contrast_Slider.Value = value;
		}

		public UInt16 GetCurrentContrast()
		{
			byte[] bb = new byte[3];
			bb[0] = 0x12;

			UInt16 osd = GetOSD(1, bb);

			return osd;
		}

		public void GetCurrentSharpness_show(UInt16 value)
		{
			Sharpness_Slider.Value = value;
		}

		public UInt16 GetCurrentSharpness()
		{
			byte[] bb = new byte[3];
			bb[0] = 0x87;

			UInt16 osd = GetOSD(1, bb);

			return osd;
		}

		public void GetCurrentSuperResolution_show(UInt16 value)
		{
			SuperResolution_Slider.Value = value;
		}

		public UInt16 GetCurrentSuperResolution()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x0d;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}


		public void GetCurrentLowBlueLight_show(UInt16 value)
		{
			LowBlueLight_Slider.Value = value;
		}

		public UInt16 GetCurrentLowBlueLight()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x0b;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		public void GetCurrentBlackEQ_show(UInt16 value)
		{
			BlackeQ_Slider.Value = value;
		}

		public UInt16 GetCurrentBlackEQ()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x02;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		public void GetCurrentColorTemperature_show(UInt16 value)
		{
			Color_temp.SelectedIndex = value;
		}

		public UInt16 GetCurrentColorTemperature()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x03;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		public void GetCurrentGamma_show(byte value)
		{
			Gamma.SelectedIndex = value;
		}

		/// <summary>
		/// Keeps only the low four bits of the low byte. Example: a read of 0x0013 gives 3, which
		/// GetCurrentGamma_show uses directly as the combo-box index.
		/// </summary>
		public byte GetCurrentGamma()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x07;

			UInt16 osd = GetOSD(2, bb);

			byte data = (byte)osd;
			data &= 0x0f;
			return data;
		}

		public void GetCurrentColorVibrance_show(UInt16 value)
		{
			Color_Slider.Value = value;
		}

		public UInt16 GetCurrentColorVibrance()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x08;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// Value 0 selects off, re-enables the brightness slider and hides both covers. Any nonzero
		/// value selects on, disables the brightness slider and shows the covers, so brightness
		/// cannot be moved while this mode is on.
		/// </summary>
		public void GetCurrentDyacOn_show(ushort value)
		{
			if (value == 0)
			{
				DyAC_OnOff_off.Background = Col_Sel.Foreground;
				DyAC_OnOff_off.Opacity = 1;
				DyAC_OnOff_on.Background = Col_Sel.Background;
				aim_cover.Visibility = System.Windows.Visibility.Hidden;
				aim_cover2.Visibility = System.Windows.Visibility.Hidden;
				Brightness_Slider.IsEnabled = true;
				aim_label.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
			}
			else
			{
				DyAC_OnOff_on.Background = Col_Sel.Foreground;
				DyAC_OnOff_on.Opacity = 1;
				DyAC_OnOff_off.Background = Col_Sel.Background;
				DyAC_OnOff_off.Opacity = 0.4;
				aim_cover.Visibility = System.Windows.Visibility.Visible;
				aim_cover2.Visibility = System.Windows.Visibility.Visible;
				Brightness_Slider.IsEnabled = false;
				aim_label.Foreground = Col_Sel.Foreground;
			}
		}

		public UInt16 GetCurrentDyacOn()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x0a;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		public void GetCurrentOverDriver_show(ushort value)
		{
			Overdriver.SelectedIndex = value;
		}

		public UInt16 GetCurrentOverDriver()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x09;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// Value 0 highlights the off button; any nonzero value highlights on.
		/// </summary>
		public void GetCurrentCrosshair_show(ushort value)
		{
			if (value == 0)
			{
				Crosshair_off.Background = Col_Sel.Foreground;
				Crosshair_on.Background = Col_Sel.Background;
				crosshair_label.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
			}
			else
			{
				Crosshair_on.Background = Col_Sel.Foreground;
				Crosshair_off.Background = Col_Sel.Background;
				crosshair_label.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
			}
		}

		public UInt16 GetCurrentCrosshair()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x37;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// Value 0 highlights FreeSync_off; any nonzero value highlights FreeSync_on.
		/// </summary>
		public void GetCurrentFreeSync_show(ushort value)
		{
			if (value == 0)
			{
				FreeSync_off.Background = Col_Sel.Foreground;
				FreeSync_on.Background = Col_Sel.Background;
				freesync_label.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
			}
			else
			{
				FreeSync_on.Background = Col_Sel.Foreground;
				FreeSync_off.Background = Col_Sel.Background;
				freesync_label.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
			}
		}

		public UInt16 GetCurrentFreeSync()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x0c;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// Value 0 disables every PIP and PBP control and shows TransBorder over them. Any nonzero
		/// value enables them and sets PIP_PBP_on_off_flag to 1; the off branch never resets that
		/// flag. Value 1 highlights PIP. Value 2 highlights PBP and shows PIP_cover. Other nonzero
		/// values leave both mode buttons' backgrounds untouched.
		/// </summary>
		public void GetCurrentPIP_PBP_ON_OFF_show(ushort value)
		{
			if (value == 0)
			{
				PIP_PBP_ON_off.Background = Col_Sel.Foreground;
				PIP_PBP_ON_on.Background = Col_Sel.Background;
				pip_label.Foreground = System.Windows.Media.Brushes.White;

				PBP_OnOff.Background = Col_Sel.Background;
				PIP_OnOff.Background = Col_Sel.Background;

				PBP_OnOff.IsEnabled = false;
				PIP_OnOff.IsEnabled = false;
				PIP_Size.IsEnabled = false;
				PBPSource.IsEnabled = false;
				PIP_Location.IsEnabled = false;
				DisplaySW.IsEnabled = false;
				AudioSW.IsEnabled = false;
				TransBorder.Visibility = System.Windows.Visibility.Visible;
			}
			else
			{
				PIP_PBP_on_off_flag = 1;
				PIP_PBP_ON_on.Background = Col_Sel.Foreground;
				PIP_PBP_ON_off.Background = Col_Sel.Background;
				pip_label.Foreground = Col_Sel.Foreground;

				PBP_OnOff.IsEnabled = true;
				PIP_OnOff.IsEnabled = true;
				PIP_Size.IsEnabled = true;
				PBPSource.IsEnabled = true;
				DisplaySW.IsEnabled = true;
				AudioSW.IsEnabled = true;
				PIP_Location.IsEnabled = true;
				TransBorder.Visibility = System.Windows.Visibility.Hidden;

				DisplaySW.Opacity = 1;
				AudioSW.Opacity = 1;

				if (value == 1)
				{
					PBP_OnOff.Background = Col_Sel.Background;
					PIP_OnOff.Background = Col_Sel.Foreground;
					PIP_OnOff.Foreground = System.Windows.Media.Brushes.White;
				}
				else if (value == 2)
				{
					PIP_OnOff.Background = Col_Sel.Background;
					PBP_OnOff.Background = Col_Sel.Foreground;
					PBP_OnOff.Foreground = System.Windows.Media.Brushes.White;

					PIP_cover.Visibility = System.Windows.Visibility.Visible;
				}

				// The handler is detached while the index is set, so this assignment does not run
				// PBPSource_SelectionChanged. The index comes from the stored
				// GetUIValue.CurrentPBPSouce, not a fresh read, so that value must already be
				// filled.
				PBPSource.SelectionChanged -= PBPSource_SelectionChanged;
				// For these two models, source code 3 also maps to index 0 and code 4 (USB-C) to
				// index 3. For other models, codes 3 and 4 leave the selection unchanged.
				if ((Monitor_Model == "GBT270C") || (Monitor_Model == "GBT270D"))
				{
					// Source codes 0, 1 and 2 map to indexes 1, 2 and 0.
					switch (GetUIValue.CurrentPBPSouce)
					{

						case 0x0000:
							PBPSource.SelectedIndex = 1;
							break;

						case 0x0001:
							PBPSource.SelectedIndex = 2;
							break;

						case 0x0002:
							PBPSource.SelectedIndex = 0;
							break;
						case 0x0003:
							PBPSource.SelectedIndex = 0;
							break;
						case 0x0004:
							PBPSource.SelectedIndex = 3;
							break;
						default:
							break;
					}
				}
				else
				{
					switch (GetUIValue.CurrentPBPSouce)
					{

						case 0x0000:
							PBPSource.SelectedIndex = 1;
							break;

						case 0x0001:
							PBPSource.SelectedIndex = 2;
							break;

						case 0x0002:
							PBPSource.SelectedIndex = 0;
							break;

						default:
							break;
					}
				}
				PBPSource.SelectionChanged += PBPSource_SelectionChanged;
			}
		}
		public UInt16 GetCurrentPIP_PBP_ON_OFF()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x0e;
			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// Uses the same mapping as the PIP and PBP method, but code 4 is not mapped here. The
		/// handler also stays attached, so a change of SelectedIndex runs
		/// PBPSource_SelectionChanged.
		/// </summary>
		public void GetCurrentPBPSouce_show(ushort value)
		{
			if ((Monitor_Model == "GBT270C") || (Monitor_Model == "GBT270D"))
			{
				switch (value)
				{
					case 0x0000:
						PBPSource.SelectedIndex = 1;
						break;
					case 0x0001:
						PBPSource.SelectedIndex = 2;
						break;
					case 0x0002:
						PBPSource.SelectedIndex = 0;
						break;
					case 0x0003:
						PBPSource.SelectedIndex = 0;
						break;
					default:
						break;
				}
			}
			else
			{
				switch (value)
				{
					case 0x0000:
						PBPSource.SelectedIndex = 1;
						break;
					case 0x0001:
						PBPSource.SelectedIndex = 2;
						break;
					case 0x0002:
						PBPSource.SelectedIndex = 0;
						break;
					default:
						break;
				}
			}
		}

		public UInt16 GetCurrentPBPSouce()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x0f;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// Only 0 and 1 are handled; other values leave the button as it was.
		/// </summary>
		public void GetCurrentPBPDisplaySW_show(ushort value)
		{
			if (value == 0)
			{
				DisplaySW.Background = Col_Sel.Background;
				DisplaySW.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 125, 125, 125));
			}
			else if (value == 1)
			{
				DisplaySW.Background = Col_Sel.Foreground;
				DisplaySW.Foreground = System.Windows.Media.Brushes.White;
			}
		}
		public UInt16 GetCurrentPBPDisplaySW()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x10;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// Only 0 and 1 change the background; other values leave it as it was.
		/// </summary>
		public void GetCurrentPBPAudioSW_show(ushort value)
		{
			if (value == 0)
			{
				AudioSW.Background = Col_Sel.Background;
			}
			else if (value == 1)
			{
				AudioSW.Background = Col_Sel.Foreground;
			}
		}
		public UInt16 GetCurrentPBPAudioSW()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x13;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// The order is reversed: 0 selects index 2, 1 selects index 1 and 2 selects index 0. Other
		/// values leave the selection as it was.
		/// </summary>
		public void GetCurrentPIPSize_show(ushort value)
		{
			switch (value)
			{

				case 0x0000:     // small
					PIP_Size.SelectedIndex = 2;
					break;

				case 0x0001:     // medium
					PIP_Size.SelectedIndex = 1;
					break;

				case 0x0002:     // large
					PIP_Size.SelectedIndex = 0;
					break;

				default:
					break;
			}
		}
		public UInt16 GetCurrentPIPSize()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x14;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}

		/// <summary>
		/// The location code is used directly as the combo-box index.
		/// </summary>
		public void GetCurrentPIPLocation_show(ushort value)
		{
			PIP_Location.SelectedIndex = value;
		}
		public UInt16 GetCurrentPIPLocation()
		{
			byte[] bb = new byte[3];
			bb[0] = CCCMD_NoKey;
			bb[1] = 0x15;

			UInt16 osd = GetOSD(2, bb);

			return osd;
		}
	}
}
