/* Stand-in for the vendor's Genesys device library (GenLib.dll). No device is rebuilt here: it
 * only lets the program's own code run. No monitor is found on this link. */

#define EXPORT __declspec(dllexport) __cdecl

EXPORT int Gen_init(void) { return 0; }
EXPORT int Gen_SetOSD(int iHubIndex, void *bytes, int size) { return 0; }
EXPORT int Gen_GetOSD(int iHubIndex, void *bytes, int size, void *return_value, int rtn_length)
{
	return 0;
}
EXPORT int Gen_Close(void) { return 1; }

/* No hub is there to flash: 1 is the program's "Cannot_find_device". */
EXPORT int Gen_NovaFlash(int iHubIndex, const char *filename, int ISPFlash, int Model) { return 1; }
