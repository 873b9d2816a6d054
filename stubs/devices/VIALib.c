/* Stand-in for the vendor's VIA USB device library (VIALib.dll). No device is rebuilt here: it
 * only lets the program's own code run. It simulates one monitor on the VIA link that keeps, in
 * memory, the OSD settings the program writes and answers reads from them.
 * Frames (MainWindow.SettingWrites.cs SetOSD, MainWindow.xaml.cs GetOSD): the out-transfer
 * (0x40, 0xB2) carries 6E 51 (80 + n + 1) op payload[n]; op 03 writes, op 01 asks for a reply
 * that the in-transfer (0xC0, 0xA2) returns. The payload starts with the setting code: E0 xx, or
 * one VCP byte; the bytes after it are the value. A reply holds the value's last two bytes in
 * bytes 9 and 10; the blocks E0 50 and E0 51 (MainWindow.StatusRead.cs) hold one setting per byte
 * from byte 7; the model (E0 5E) is the string from byte 7. What was never written reads as 0. */
#include <stdio.h>
#include <string.h>

#define EXPORT __declspec(dllexport) __cdecl
#define VMAX 32

static unsigned char osd[512][VMAX];	/* by code: 0x000-0x0FF VCP, 0x100-0x1FF E0 xx */
static int osd_len[512];
static int asked = -1;			/* code of the last read request */
static int monitor;
static void *handle = &monitor;
static const char model[] = "GBT270D";	/* last model of the firmware check (MainWindow.cs): KVM, PIP/PBP */

/* Setting codes of the status blocks' bytes 7.. (as the GetCurrent* readers send them). */
static const short block50[] = { 0x122, 0x128, 0x123, 0x12B, 0x12B, 0x12E, 0x102, 0x010, 0x10A,
	0x108, 0x103, 0x012, 0x123, 0x129, 0x137, 0x119, 0x10C, 0x138, 0x107, 0 };
static const short block51[] = { 0x125, 0x12D, 0x131, 0x10B, 0x10D, 0x109, 0x130, 0x10E, 0x10F,
	0x114, 0x115, 0x132, 0x133, 0x134, 0x135, 0x087, 0x12F, 0x118, 0 };

static int code_of(const unsigned char *p)
{
	return p[0] == 0xE0 ? 0x100 | p[1] : p[0];
}

/* The k-th byte from the end of a setting's value; 0 when it has none. */
static unsigned char byte_of(int code, int k)
{
	return osd_len[code] > k ? osd[code][osd_len[code] - 1 - k] : 0;
}

EXPORT void G_usb_init(void) { }
EXPORT int G_usb_find_busses(void) { return 1; }
EXPORT int G_usb_find_devices(void) { return 1; }
EXPORT void **G_Check_Device(unsigned short vid, unsigned short pid) { return &handle; }

EXPORT int G_usb_control_msg(void *dev, int requesttype, int request, int value, int index,
	unsigned char *bytes, int size, int timeout)
{
	if (dev != handle)
		return -1;
	if (requesttype == 0x40 && request == 0xB2 && size >= 5) {
		int code = code_of(bytes + 4), skip = bytes[4] == 0xE0 ? 2 : 1;
		if (bytes[3] == 0x01)
			asked = code;
		else if (bytes[3] == 0x03 && size - 4 >= skip) {
			int n = size - 4 - skip < VMAX ? size - 4 - skip : VMAX;
			memcpy(osd[code], bytes + 4 + skip, n);
			osd_len[code] = n;
		}
		return size;
	}
	if (requesttype == 0xC0 && request == 0xA2) {
		memset(bytes, 0, size);
		const short *block = asked == 0x150 ? block50 : asked == 0x151 ? block51 : 0;
		if (block) {
			/* E0 2B takes two bytes, high byte first. */
			for (int i = 0; block[i] && 7 + i < size; i++)
				bytes[7 + i] = byte_of(block[i], block[i + 1] == block[i]);
		} else if (asked == 0x15E && size > 7 + (int)strlen(model)) {
			memcpy(bytes + 7, model, strlen(model));
		} else if (asked >= 0 && size > 10) {
			bytes[9] = byte_of(asked, 1);
			bytes[10] = byte_of(asked, 0);
		}
		return size;
	}
	return -1;
}

/* Flashes nothing: a readable, non-empty file gives 0 (success), any other file 2, the
 * program's "Open_FW_File_Error". */
EXPORT int NovaFlash(void *dev, const char *filename, int ISPFlash, int Model)
{
	FILE *f = fopen(filename, "rb");
	int c = f ? fgetc(f) : EOF;
	if (f)
		fclose(f);
	return c == EOF ? 2 : 0;
}
