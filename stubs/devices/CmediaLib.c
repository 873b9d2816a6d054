/* Stand-in for the headset audio and mouse library (CmediaLib.dll, dllexp_*). No device is
 * rebuilt here: it only lets the program's own code run. It keeps the register values the
 * program sets and reads them back (0 when never set); it finds no mouse with DPI support. */

#define EXPORT __declspec(dllexport) __cdecl
#define REGS 64

static unsigned int reg[REGS];

EXPORT unsigned int dllexp_GetRegValue(int index)
{
	return (unsigned)index < REGS ? reg[index] : 0;
}

EXPORT void dllexp_SetRegValue(int index, unsigned int value)
{
	if ((unsigned)index < REGS)
		reg[index] = value;
}

EXPORT void dllexp_InitialMouseDPI(void) { }
/* support points at a one-byte C# bool. */
EXPORT void dllexp_SupportMouseDPI(unsigned char *support) { *support = 0; }
EXPORT void dllexp_GetMouseDPI(int *dpiX, int *dpiY) { *dpiX = *dpiY = 0; }
EXPORT void dllexp_ExitLib(void) { }
