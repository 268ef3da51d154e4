/*
 * Checks that NhLauncher.GetCurrentLanguage takes the DWORD "lang" value under a current-user
 * registry key when it exists and otherwise follows the thread's current culture; the test changes
 * both, then restores them in finally.
 */
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace NhBaseConfig.Tests
{
    public class LanguageTests
    {
        private const string kLangKey = @"SOFTWARE\BravoRo.Inc\nhBriveriaU5\1.0.3";

        [Fact]
        public void RegistryLangDecidesElseCurrentCulture()
        {
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(kLangKey))
                {
                    // The value is the enum's integer as a DWORD, and it wins even though the
                    // culture is German.
                    key.SetValue("lang", (int)ELanguage.kLang_ja, RegistryValueKind.DWord);
                }
                Assert.Equal(ELanguage.kLang_ja, NhLauncher.GetCurrentLanguage());

                Registry.CurrentUser.DeleteSubKeyTree(kLangKey);
                // With the key removed, the de-DE culture decides.
                Assert.Equal(ELanguage.kLang_de, NhLauncher.GetCurrentLanguage());

                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
                // en-GB yields plain English here, so the region does not select a different
                // value.
                Assert.Equal(ELanguage.kLang_en, NhLauncher.GetCurrentLanguage());
            }
            finally
            {
                // The false argument keeps this from throwing when the key was already removed
                // inside the try block.
                Registry.CurrentUser.DeleteSubKeyTree(kLangKey, false);
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
