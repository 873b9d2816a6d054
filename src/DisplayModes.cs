using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Seltevia.OSD.Helper
{
    /// <summary>A refresh rate with the display modes that offer it (the Freq_Selection and Resolution lists).</summary>
    public class Freq_Resoultion_UI
    {
        public int freq;
        public List<Resulution_Freq> Res_Freq = new List<Resulution_Freq>();
    }

    /// <summary>One display mode; iMode is its index for EnumDisplaySettings.</summary>
    public class Resulution_Freq
    {
        public int width, height, bit, iMode;
    }
}

namespace Seltevia.OSD.DeviceLib
{
    public enum DisplaySettingsFlags
    {
        CDS_UPDATEREGISTRY = 1
    }

    /// <summary>The Win32 DEVMODE, ANSI layout with the display fields (what the ANSI calls below take).</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVMODE
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmDeviceName;
        public short dmSpecVersion;
        public short dmDriverVersion;
        public short dmSize;
        public short dmDriverExtra;
        public int dmFields;
        public int dmPositionX;
        public int dmPositionY;
        public int dmDisplayOrientation;
        public int dmDisplayFixedOutput;
        public short dmColor;
        public short dmDuplex;
        public short dmYResolution;
        public short dmTTOption;
        public short dmCollate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string dmFormName;
        public short dmLogPixels;
        public int dmBitsPerPel;
        public int dmPelsWidth;
        public int dmPelsHeight;
        public int dmDisplayFlags;
        public int dmDisplayFrequency;
        public int dmICMMethod;
        public int dmICMIntent;
        public int dmMediaType;
        public int dmDitherType;
        public int dmReserved1;
        public int dmReserved2;
        public int dmPanningWidth;
        public int dmPanningHeight;
    }

    public static class NativeMethods
    {
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        public static extern int ChangeDisplaySettingsEx(string deviceName, ref DEVMODE devMode, IntPtr hwnd, DisplaySettingsFlags flags, IntPtr lParam);
    }
}
