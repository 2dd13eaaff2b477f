/*
 * Drives LanguageSelector through real keys under HKEY_LOCAL_MACHINE. The tests save a language
 * and read it back, check the fallback to code 1033 for an unknown or absent entry, and check that
 * the default language follows the current UI culture.
 */
using System.Globalization;

using Microsoft.Win32;

using Ixtelin.Daltevia.Common;
using Xunit;

namespace Ixtelin.Tests
{
    public class LanguageSelectorTests
    {
        private const string AppIdentifier = "Ixtelin.Tests";

        [Fact]
        public void SavedLanguageIsReadBack()
        {
            LanguageSelector.FindByCode("1031").SaveLanguage(AppIdentifier);

            Assert.Equal("German", LanguageSelector.ReadRegistry(AppIdentifier).LanguageName);
        }

        [Fact]
        public void UnknownCodeAndMissingKeyGiveEnglish()
        {
            // The code value is written by hand so that ReadRegistry meets a code with no matching
            // language; the .Missing key is never created.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LanguageSelector.RegistryKeyName(AppIdentifier + ".Unknown")))
            {
                key.SetValue(LanguageSelector.KeyLocalizerCode, "9999");
            }

            Assert.Equal("1033", LanguageSelector.ReadRegistry(AppIdentifier + ".Unknown").LanguageCode);
            Assert.Equal("1033", LanguageSelector.ReadRegistry(AppIdentifier + ".Missing").LanguageCode);
        }

        [Fact]
        public void DefaultLanguageFollowsTheUICulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo uiCulture = CultureInfo.CurrentUICulture;
            try
            {
                // Only the UI culture is changed here, so a German result shows that the default
                // comes from CurrentUICulture and not from CurrentCulture.
                CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal("German", LanguageSelector.FindDefaultLanguage().LanguageName);

                // Both cultures are set to one that has no entry, to show that the fallback is
                // 1033 rather than a code taken from either culture.
                CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
                CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
                Assert.Equal("1033", LanguageSelector.FindDefaultLanguage().LanguageCode);
            }
            finally
            {
                // Restores both cultures so that later tests on this thread see the originals.
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = uiCulture;
            }
        }
    }
}
