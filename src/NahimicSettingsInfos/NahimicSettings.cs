/*
 * Constant product identifier and version strings, matching the ProductAssembliesInfos classes,
 * with the version also split into major, minor and patch parts.
 */
using System;

namespace NahimicSettingsInfos
{
    public static class NahimicSettingsAssemblyInfos
    {
        public const String g_sAssemblyProduct = "nhBriveriaU5";
        public const String g_sAssemblyVersionMajor = "1";
        public const String g_sAssemblyVersionMinor = "0";
        public const String g_sAssemblyVersionPatch = "3";
        public const String g_sAssemblyVersion = "1.0.3";
    }
}
