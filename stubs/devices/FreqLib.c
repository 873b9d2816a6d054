/* Stand-in for the CPU frequency library (FreqLib.dll) the dashboard reads. No device is rebuilt
 * here: it only lets the program's own code run. FreqOSD gives the first processor's speed in
 * MHz as Windows records it, or 0 when Windows gives none. */
#include <windows.h>

__declspec(dllexport) int __cdecl FreqOSD(void)
{
	DWORD mhz = 0, size = sizeof mhz;
	RegGetValueA(HKEY_LOCAL_MACHINE, "HARDWARE\\DESCRIPTION\\System\\CentralProcessor\\0", "~MHz",
		RRF_RT_REG_DWORD, NULL, &mhz, &size);
	return (int)mhz;
}
