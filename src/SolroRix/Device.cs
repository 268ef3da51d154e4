/*
 * Fixed hardware constants for the USB audio device: an impedance enum, a jack-sensing source
 * enum, and strings that identify the physical device, its headphone filter and a device property
 * key.
 */
namespace SolroRix
{
    /// <summary>
    /// Members carry explicit values, so any code that stores or casts them as integers relies on
    /// -12, -6 and 0 staying as written.
    /// </summary>
    public enum EImpedanceValues
    {
        eLowImpedance = -12,
        eMediumImpedance = -6,
        eHighImpedance = 0,
    };

    public enum EJackSensAPI
    {
        eJackSensWindows = 0,
        eJackSensRealtek,
    };

    public static class Device
    {
        //USB Device ID
        private const string g_sPhysicalHWID_TYPE = "usb";
        private const string g_sPhysicalHWID_FUNC = "00";
        private const string g_sPhysicalHWID_VID = "0b05";
        private const string g_sPhysicalHWID_PID = "17f5";
        private const string g_sPhysicalHWID_SUBSYS = "";
        private const string g_sPhysicalHWID_REV = "";

        //uac filter port names
        //hpout00topo
        private const string g_sPhysicalHWID_USB_TVPF = g_sPhysicalHWID_TYPE + "#vid_" + g_sPhysicalHWID_VID + "&pid_" + g_sPhysicalHWID_PID + "&mi_" + g_sPhysicalHWID_FUNC;
        /// <summary>
        /// Inside namespace SolroRix this resolves to SolroRix.ProductAssembliesInfos, so the
        /// prefix is nhBriveriaU5.
        /// </summary>
        public const string g_sVADFilterNamePrefix = ProductAssembliesInfos.g_sAssemblyProduct;
        public const string g_sProductDevicePropertyKey = "4a62734d-77ad-4e01-a648-a3ca95b7b359";
        public const string g_sPhysicalHWID = g_sPhysicalHWID_USB_TVPF;
        public const string g_sPhysicalHeadphonesFilterName = "hpout00topo";
        public const EJackSensAPI g_eJackAPI = EJackSensAPI.eJackSensWindows;
    }
}
