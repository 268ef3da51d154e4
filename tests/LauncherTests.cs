/*
 * Sends one message of each payload kind through NhLauncher and compares the logged lines, in
 * order, with the expected target class, number and hex bytes. The environment variables choose
 * which windows are listed and which file records each sent message.
 */
using System;
using System.IO;
using System.Windows;
using Xunit;

namespace NhBaseConfig.Tests
{
    public class LauncherTests
    {
        private const string kLauncherClass = "NHUILAUNCHERnhBriveriaU5";

        [Fact]
        public void LauncherWindowReceivesEachKindOfPayload()
        {
            string log = Path.GetTempFileName();
            try
            {
                // NhLauncher caches the launcher's handle once found: every test lists the same windows
                Environment.SetEnvironmentVariable("USER32_WINDOWS", "Progman;" + kLauncherClass);
                // Each sent message is written to this temp file as one line.
                Environment.SetEnvironmentVariable("USER32_COPYDATA_LOG", log);

                NhLauncher.SendLoaded();
                NhLauncher.DisplayEnhancer(EEnhancer.kEnh_Voice);
                NhLauncher.SetOpacity(0.5);
                NhLauncher.SetPosition(new Point(1.5, -2));
                NhLauncher.SetHideKey(new int[] { 17, 72 });
                NhLauncher.SetBarColor(new int[] { 255, 128, 0 });

                // The second number matches the hex byte count, and values are little-endian: 0.5
                // as a float is 0000003f, Point(1.5, -2) is 1.5f then -2f as 0000c03f000000c0,
                // {17, 72} is two ints as 11000000 48000000, and {255, 128, 0} gives 12 bytes.
                Assert.Equal(new string[]
                {
                    kLauncherClass + " 1 0",
                    kLauncherClass + " 3 4 08000000",
                    kLauncherClass + " 8 4 0000003f",
                    kLauncherClass + " 9 8 0000c03f000000c0",
                    kLauncherClass + " 15 8 1100000048000000",
                    kLauncherClass + " 27 12 ff0000008000000000000000",
                }, File.ReadAllLines(log));
            }
            finally
            {
                // Cleared before deleting, so the variable no longer names the removed file.
                Environment.SetEnvironmentVariable("USER32_COPYDATA_LOG", null);
                File.Delete(log);
            }
        }
    }
}
