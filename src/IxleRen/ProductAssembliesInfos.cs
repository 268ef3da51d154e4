/*
 * Compile-time string constants for the product's identity, vendor and version. Because they are
 * const, their values are copied into consuming code when it is compiled, so a change needs those
 * consumers rebuilt. NhBaseConfig reads this class's product and version strings for its registry
 * path, user folder and launcher window class.
 */
using System;

namespace IxleRen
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
        public const String g_sAssemblyTrademark = "Nahimic";
        public const String g_sAssemblyCopyright = "Copyright BravoRo.Inc© 2013";
        /// <summary>
        /// The four-part file version extends g_sAssemblyVersion with a fourth component, and the
        /// major, minor and patch constants repeat its first three parts.
        /// </summary>
        public const String g_sAssemblyFileVersion = "1.0.3.22771";
    }
}
