/* Stand-in for the vendor's Realtek HID device library (RtHIDLib.dll). No device is rebuilt here:
 * it only lets the program's own code run. No monitor is found on this link. */

#define EXPORT __declspec(dllexport) __cdecl

EXPORT int Get_mutiHID(unsigned short vendor_id, unsigned short product_id) { return 0; }
EXPORT int Open_mutiHID(int mutiHIDindex) { return -1; }

/* The program takes a non-zero result as a failed transfer. */
EXPORT int HID_i2cwrite(void *pBuffer, unsigned char byBufferLen, unsigned char bySlaveAddr,
	unsigned char bySpeed) { return -1; }
EXPORT int HID_i2cread(unsigned int dwRegAddr, unsigned char byRegAddrLen, void *pBuffer,
	unsigned char byBufferLen, unsigned char bySlaveAddr, unsigned char bySpeed,
	unsigned int dwTimeout) { return -1; }
