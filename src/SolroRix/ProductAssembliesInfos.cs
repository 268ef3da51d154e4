/*
 * Compile-time constants for the SolroRix build. They cover product identity and version strings,
 * DSP, firmware and three Win-suffixed version labels, the launcher window class and theme names,
 * and Boolean switches for features and plug-ins. A class with the same name exists in IxleRen, so
 * the namespace and using directives decide which one a caller sees; Device.cs reads this one.
 */
using System;

namespace SolroRix
{
    public static class ProductAssembliesInfos
    {
        public const String g_sAssemblyProduct = "nhBriveriaU5";
        public const String g_sAssemblyDisplayProductName = "Xonar U5";
        public const String g_sAssemblyTechno = "Nahimic";
        public const String g_sAssemblyProductType = "APO";
        public const String g_sAssemblyCompany = "BravoRo.Inc";
        public const String g_sAssemblyWebSite = "www.vendor.example";
        public const String g_sAssemblyVersionMajor = "1";
        public const String g_sAssemblyVersionMinor = "0";
        public const String g_sAssemblyVersionPatch = "3";
        public const String g_sAssemblyVersion = "1.0.3";
        public const String g_sAssemblyShortVersion = "1.0.3";
        public const String g_sCmediaVersionWin7  = "7.0.1.1";
        public const String g_sCmediaVersionWin8  = "8.0.1.1";
        public const String g_sCmediaVersionWin81 = "8.1.1.1";
        public const String g_sDSPVersion = "CM6631A";
        public const String g_sFWVersion = "0100";
        public const String g_sNhUILauncherWindowClass = "NHUILAUNCHERU7";
        public const String g_sTheme = "BRIVERIA";
        public const Boolean g_bDeviceManagementSupport = true;
        public const Boolean g_sAdvPannel = true;
        public const Boolean g_bMuxLineMic = true;
        public const Boolean g_bSelectableFormFactor = false;

        // Nahimic Sonic Mapper features
        public const Boolean g_bSonicMapperPlugin = false;
        public const Boolean g_bBeamFormingPlugin = false;
        public const Boolean g_bDolbyPlugin = false;
        public const Boolean g_bTexturedSonicMapperSupport = true;
        public const Boolean g_bShowSonicMapperHotkeysResetButton = false;

        public const Boolean g_bSupport24as32 = false;

        // Nahimic LeftCenterRight mask is
        // APOFL | APOFR | APOFC | APOLFE | APOBL | APOBR
        // 0x1   | 0x2   | 0x4   | 0x8    | 0x10  | 0x20
        public const UInt32 g_uMask51 = 0x3F;
    }
}
