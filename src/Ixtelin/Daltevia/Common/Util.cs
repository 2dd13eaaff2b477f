using System;
using System.Globalization;
using System.Linq;
using System.Management;

namespace Ixtelin.Daltevia.Common
{
    /// <summary>
    /// Small helpers for SystemInfo and LanguageSelector.
    /// </summary>
    public static class Util
    {
        private static readonly ILogger _logger = new Log4netLogger(typeof(Util));

        /// <summary>
        /// The property of the first WMI object of the class, or null when the query fails (Mono
        /// has no WMI) or finds nothing.
        /// </summary>
        public static string GetMgmtPropertyValue(string scope, string property)
        {
            try
            {
                using (ManagementClass mgmtClass = new ManagementClass(scope))
                {
                    foreach (ManagementBaseObject mgmtObject in mgmtClass.GetInstances())
                    {
                        object value = mgmtObject[property];
                        return value == null ? null : value.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Debug("GetMgmtPropertyValue: {0}.{1} failed: {2}", scope, property, ex.Message);
            }

            return null;
        }

        /// <summary>
        /// The printable ASCII characters of value, or defaultValue when none remain.
        /// </summary>
        public static string AsciiOnly(string value, string defaultValue)
        {
            string ascii = new string((value ?? string.Empty).Where(c => c >= ' ' && c <= '~').ToArray());
            return ascii.Length == 0 ? defaultValue : ascii;
        }

        public static string MaxString(string value, int max)
        {
            return (value != null && value.Length > max) ? value.Substring(0, max) : value;
        }

        public static int GetUserDefaultLCID()
        {
            return CultureInfo.CurrentCulture.LCID;
        }

        public static int GetSystemDefaultLCID()
        {
            return CultureInfo.InstalledUICulture.LCID;
        }
    }
}
