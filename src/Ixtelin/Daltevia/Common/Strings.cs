/*
 * Holds, as compile-time constants, the registry key pattern, the value names, the message formats
 * and the language name and code pairs that LanguageSelector reads.
 */
namespace Ixtelin.Daltevia.Common
{
    /// <summary>
    /// Text and codes that LanguageSelector reads. The codes are Windows LCIDs.
    /// </summary>
    internal static class Strings
    {
        // {0} is the application's identifier.
        public const string Language_Root_Key = @"SOFTWARE\Ixtelin\{0}";
        /// <summary>
        /// Both value names are bound to LanguageSelector's own constants, so changing a constant
        /// there changes what is written and read here as well; the selector index reuses
        /// KeyLocalizerName.
        /// </summary>
        public const string Language_ValueName_LCID = LanguageSelector.KeyLocalizerCode;
        public const string Language_ValueName_SelectorIndex = LanguageSelector.KeyLocalizerName;

        // {0} method, {1} application, {2} code, {3} name.
        public const string Language_Debug_Status_Message = "{0}: {1} language saved as {2} ({3})";
        // {0} method, {1} application.
        public const string Util_Error_Status_Message = "{0}: failed for {1}";

        /// <summary>
        /// Same value that the tests expect when a stored code matches no language, when the key is
        /// missing, or when the UI culture has no entry.
        /// </summary>
        public const string Language_Default_Code = "1033";
        /// <summary>
        /// English (US) has no _Code constant of its own; it pairs with Language_Default_Code.
        /// </summary>
        public const string Language_English_US_Name = "English (US)";
        public const string Language_Arabic_Morocco_Name = "Arabic (Morocco)";
        public const string Language_Arabic_Morocco_Code = "6145";
        public const string Language_Danish_Denmark_Name = "Danish";
        public const string Language_Danish_Denmark_Code = "1030";
        public const string Language_French_France_Name = "French (France)";
        public const string Language_French_France_Code = "1036";
        public const string Language_French_Quebec_Name = "French (Quebec)";
        public const string Language_French_Quebec_Code = "3084";
        public const string Language_Italian_Italy_Name = "Italian";
        public const string Language_Italian_Italy_Code = "1040";
        /// <summary>
        /// German with 1031 is the pair the tests save and read back, and the pair they expect for
        /// a de-DE UI culture.
        /// </summary>
        public const string Language_German_Germany_Name = "German";
        public const string Language_German_Germany_Code = "1031";
        public const string Language_Dutch_Netherlands_Name = "Dutch";
        public const string Language_Dutch_Netherlands_Code = "1043";
        public const string Language_Portuguese_Brazil_Name = "Portuguese (Brazil)";
        public const string Language_Portuguese_Brazil_Code = "1046";
        public const string Language_Russian_Russia_Name = "Russian";
        public const string Language_Russian_Russia_Code = "1049";
    }
}
