using System;
using System.Windows;
using NhBaseConfig;

namespace LauncherExample
{
    /// <summary>
    /// What a configuration UI tells the NhUILauncher window once it is up.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine("UI language: " + NhLauncher.GetCurrentLanguage());

            // The first send searches the windows for the launcher class and caches the handle, so
            // the later calls reuse it.
            NhLauncher.SendLoaded();
            NhLauncher.SetSonicMapperState(true);
            NhLauncher.DisplayEnhancer(EEnhancer.kEnh_Voice);
            NhLauncher.SetOpacity(0.5);
            // Sent as two 32-bit floats, X then Y.
            NhLauncher.SetPosition(new Point(1.5, -2));
            // Each key is sent as one 32-bit int, here 8 bytes in all.
            NhLauncher.SetHideKey(new int[] { 17, 72 });
        }
    }
}
