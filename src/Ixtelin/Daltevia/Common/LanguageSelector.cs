/*
 * Maps a fixed list of supported languages to a per-application value in the machine-wide
 * registry. ReadRegistry builds the subkey path from the application identifier, reads the stored
 * code and resolves it through FindByCode against the SupportedLanguages list, falling back to the
 * list's first entry. SaveLanguage writes the current instance's code and name back to the same
 * key, creating the key if needed. FindDefaultLanguage instead tries system culture LCIDs in turn.
 * All lookups compare codes as strings, so a match needs the exact decimal LCID text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Globalization;

namespace Ixtelin.Daltevia.Common
{
    public class LanguageSelector
    {
        /// <summary>
        /// Equals the entry's position in SupportedLanguages, because the constructor is private
        /// and only that list creates instances.
        /// </summary>
        public int DataSourceIndex { get; private set; }
        public string LanguageName { get; set; }
        public string LanguageCode { get; set; }

        public const string KeyLocalizerName = "Language";
        public const string KeyLocalizerCode = "LanguageKey";

        /// <summary>
        /// ReadRegistry and SaveLanguage both use this path under the same hive and view, so a
        /// saved value is found again on the next read.
        /// </summary>
        public static string RegistryKeyName(string appIdentifier) { return string.Format(Strings.Language_Root_Key, appIdentifier); }
        private static readonly ILogger _logger = new Log4netLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public int LCID
        {
            get
            {
                int lcid = -1;
                // When LanguageCode is null or not an integer, lcid ends up as 0, because TryParse
                // assigns its out argument even when parsing fails.
                int.TryParse(LanguageCode, out lcid);

                return lcid;
            }
        }

        /// <summary>
        /// Read language info from registry
        /// </summary>
        /// <param name="appIdentifier">The identifier for application's registry key</param>
        public static LanguageSelector ReadRegistry(string appIdentifier)
        {
            LanguageSelector sel = null;
            string key = RegistryKeyName(appIdentifier);

            // The 32-bit registry view is opened explicitly so that 32-bit and 64-bit processes
            // read the same location that SaveLanguage writes.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey rKey = baseKey.OpenSubKey(key, false))
            {
                if (rKey != null)
                {
                    string[] valueNames = rKey.GetValueNames();
                    // The value name is checked first because GetValue returns null for a missing
                    // name, and calling ToString on null would throw.
                    if (valueNames.Contains(Strings.Language_ValueName_LCID))
                    {
                        string code = rKey.GetValue(Strings.Language_ValueName_LCID).ToString();
                        if (!string.IsNullOrEmpty(code))
                        {
                            // An unknown code leaves sel null, so the default below still applies.
                            sel = FindByCode(code);
                        }
                    }
                }
            }

            //Default
            if (sel == null)
                sel = SupportedLanguages.First();

            // The result is never null while SupportedLanguages has entries.
            return sel;
        }

        /// <summary>
        /// Save Language Info to registry
        /// </summary>
        /// <param name="appIdentifier">The identifier for application's registry key</param>
        public void SaveLanguage(string appIdentifier)
        {
            try
            {
                string key = RegistryKeyName(appIdentifier);

                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    // The key is opened writable and is created only if it is missing. Any failure
                    // here, such as denied access to the machine hive, goes to the catch block.
                    RegistryKey rKey = baseKey.OpenSubKey(key, true);
                    if (rKey == null)
                    {
                        rKey = baseKey.CreateSubKey(key);
                    }

                    rKey.SetValue(Strings.Language_ValueName_LCID, LanguageCode);
                    // Only the code value is read back by ReadRegistry; the name is stored under a
                    // separate value name.
                    rKey.SetValue(Strings.Language_ValueName_SelectorIndex, LanguageName);
                    rKey.Close();
                    baseKey.Close();

                    _logger.Debug(Strings.Language_Debug_Status_Message, System.Reflection.MethodBase.GetCurrentMethod().Name, appIdentifier, LanguageCode, LanguageName);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the caller gets no signal that the save
                // failed.
                _logger.Error(ex, Strings.Util_Error_Status_Message, System.Reflection.MethodBase.GetCurrentMethod().Name, appIdentifier);
            }
        }

        private LanguageSelector(int index, string name, string code)
        {
            DataSourceIndex = index;
            LanguageName = name;
            LanguageCode = code;
        }

        private static List<LanguageSelector> __supportedLanguages;

        /// <summary>
        /// The match is an exact string comparison, so "1033" matches only a code stored as "1033".
        /// Returns null when no entry matches.
        /// </summary>
        public static LanguageSelector FindByCode(string languageCode)
        {
            return SupportedLanguages.FirstOrDefault(p => p.LanguageCode == languageCode);
        }

        /// <summary>
        /// Tries the current UI culture, then the user default LCID, then the system default LCID,
        /// each converted to decimal text before lookup.
        /// </summary>
        public static LanguageSelector FindDefaultLanguage()
        {
            LanguageSelector lang;

            //check the current UI culture
            lang = FindByCode(CultureInfo.CurrentUICulture.LCID.ToString());

            if (lang == null)
            {
                lang = FindByCode(Util.GetUserDefaultLCID().ToString());

                if (lang == null)
                {
                    lang = FindByCode(Util.GetSystemDefaultLCID().ToString());

                    if (lang == null)
                    {
                        lang = FindByCode(Util.GetSystemDefaultLCID().ToString());

                        if (lang == null)
                        {
                            // Language_Default_Code is the code of entry 0, so this last lookup
                            // finds that entry unless an earlier entry has the same code.
                            lang = FindByCode(Strings.Language_Default_Code);
                        }
                    }
                }
            }

            return lang;
        }

        /// <summary>
        /// The list is built on first access and reused afterwards; entry 0 is the fallback that
        /// ReadRegistry uses.
        /// </summary>
        public static List<LanguageSelector> SupportedLanguages
        {
            get
            {
                if (__supportedLanguages == null)
                {
                    __supportedLanguages = new List<LanguageSelector>()
                    {
                        new LanguageSelector(0, Strings.Language_English_US_Name, Strings.Language_Default_Code),
                        new LanguageSelector(1, Strings.Language_Arabic_Morocco_Name, Strings.Language_Arabic_Morocco_Code),
                        new LanguageSelector(2, Strings.Language_Danish_Denmark_Name, Strings.Language_Danish_Denmark_Code),
                        new LanguageSelector(3, Strings.Language_French_France_Name, Strings.Language_French_France_Code),
                        new LanguageSelector(4, Strings.Language_French_Quebec_Name, Strings.Language_French_Quebec_Code),
                        new LanguageSelector(5, Strings.Language_Italian_Italy_Name, Strings.Language_Italian_Italy_Code),
                        new LanguageSelector(6, Strings.Language_German_Germany_Name, Strings.Language_German_Germany_Code),
                        new LanguageSelector(7, Strings.Language_Dutch_Netherlands_Name, Strings.Language_Dutch_Netherlands_Code),
                        new LanguageSelector(8, Strings.Language_Portuguese_Brazil_Name, Strings.Language_Portuguese_Brazil_Code),
                        new LanguageSelector(9, Strings.Language_Russian_Russia_Name, Strings.Language_Russian_Russia_Code)
                    };
                }

                return __supportedLanguages;
            }
        }
    }
}
