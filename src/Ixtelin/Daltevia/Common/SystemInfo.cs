using Microsoft.Win32;

using System;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Ixtelin.Daltevia.Common
{
    /// <summary>
    /// Singleton. All values are gathered once in the constructor, and the properties only read
    /// that snapshot.
    /// </summary>
    public class SystemInfo : Singleton<SystemInfo>
    {

        // logger
        private static readonly ILogger _logger = new Log4netLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private Platform __thisMachine;

        [DllImport("kernel32.dll", EntryPoint = "GetVolumeInformation")]
        private static extern long GetVolumeInformation(string PathName, StringBuilder VolumeNameBuffer,
            uint VolumeNameSize, ref uint VolumeSerialNumber, ref uint MaximumComponentLength,
            ref uint FileSystemFlags, StringBuilder FileSystemNameBuffer, uint FileSystemNameSize);

        //
        // A platform that represents the current machine (this computer).
        // Note that this structure differs from the TLSA1.0 definition.
        //
        public Platform ThisMachine
        {
            get
            {
                return this.__thisMachine;
            }
        }

        public string OSName
        {
            get
            {
                return this.__thisMachine.OSName;
            }
        }

        public string OSVersion
        {
            get
            {
                return this.__thisMachine.OSVersion;
            }
        }

        public string Locale
        {
            get
            {
                return this.__thisMachine.Locale;
            }
        }

        public string Architecture
        {
            get
            {
                return this.__thisMachine.Architecture;
            }
        }

        public string Manufacturer
        {
            get
            {
                return this.__thisMachine.Manufacturer;
            }
        }

        public string Model
        {
            get
            {
                return this.__thisMachine.Model;
            }
        }

        public string SKUNumber
        {
            get
            {
                return this.__thisMachine.SKUNumber;
            }
        }

        public string SystemSN
        {
            get
            {
                return this.__thisMachine.SystemSN;
            }
        }

        public XElement ToCOPPlatform()
        {
            return this.__thisMachine.ToCOPPlatform();
        }

        //
        // Private constructor to ensure singleton-ness.
        //
        internal SystemInfo()
        {
            // Taken from the thread that first builds the singleton, so Locale reflects that
            // thread's culture.
            CultureInfo cultureInfo = Thread.CurrentThread.CurrentCulture;

            this.__thisMachine = new Platform();

            //
            // OSName.
            // 
            this.__thisMachine.OSName = COPConstants.PLATFORM_OSNAME_WIN;
            
            // OSVersion
            this.__thisMachine.OSVersion = this.getOSVersion();

            // Locale
            this.__thisMachine.Locale = cultureInfo.Name;

            // Architecture
            this.__thisMachine.Architecture = Environment.Is64BitOperatingSystem
                                                        ? COPConstants.PLATFORM_ARCHITECTURE_AMD64
                                                        : COPConstants.PLATFORM_ARCHITECTURE_X86;

            // Manufacturer
            // Model
            // SKUNumber
            RegistryKey key = null;

            // Opened read-only. A failure is only logged; the values are then looked up through
            // WMI below.
            try
            {
                key = Registry.LocalMachine.OpenSubKey(COPConstants.REG_SYSTEM_ROOT_KEY_PATH, false /*writable*/);
            }
            catch (Exception ex)
            {
                _logger.Debug("Error in attempting to open the system registry key; {0}", ex.Message);
            }

            if (key != null)
            {
                string[] valueNames = key.GetValueNames();

                // The "as string" cast yields null for a non-string registry value, which also
                // triggers the WMI lookup.
                if (valueNames.Contains(COPConstants.REG_MANUFACTURER_VALUE_KEY))
                {
                    this.__thisMachine.Manufacturer = (key.GetValue(COPConstants.REG_MANUFACTURER_VALUE_KEY)) as string;
                }

                if (valueNames.Contains(COPConstants.REG_PRODUCT_VALUE_KEY))
                {
                    this.__thisMachine.Model = (key.GetValue(COPConstants.REG_PRODUCT_VALUE_KEY)) as string;
                }

                if (valueNames.Contains(COPConstants.REG_SKU_VALUE_KEY))
                {
                    this.__thisMachine.SKUNumber = (key.GetValue(COPConstants.REG_SKU_VALUE_KEY)) as string;
                }

                key.Close();
            }

            // If any of Manufacturer, Model, or SKUNumber are null,
            // then go to WMI for SystemInfo.
            if (String.IsNullOrEmpty(this.Manufacturer))
            {
                // The registry comes first; WMI is asked only when a value is null or empty.
                this.__thisMachine.Manufacturer = Util.GetMgmtPropertyValue(
                    COPConstants.WMI_CS_SCOPE, COPConstants.WMI_CS_MANUFACTURER_PROPERTY);
            }

            if (String.IsNullOrEmpty(this.Model))
            {
                this.__thisMachine.Model = Util.GetMgmtPropertyValue(
                    COPConstants.WMI_CS_SCOPE, COPConstants.WMI_CS_MODEL_PROPERTY);
            }

            if (String.IsNullOrEmpty(this.SKUNumber))
            {
                this.__thisMachine.SKUNumber = Util.GetMgmtPropertyValue(
                    COPConstants.WMI_CS_SCOPE, COPConstants.WMI_CS_SKU_NUMBER_PROPERTY);
            }
            
            // System serial number
            if (String.IsNullOrEmpty(this.SystemSN))
            {
                // The serial number comes only from the BIOS WMI scope, never from the registry.
                this.__thisMachine.SystemSN = Util.GetMgmtPropertyValue(
                    COPConstants.WMI_BIOS_SCOPE, COPConstants.WMI_BIOS_SERIAL_NUM_PROPERTY);
            }

            // COP ASCII checks on values above
            this.__thisMachine.Manufacturer = Util.AsciiOnly(this.Manufacturer, COPConstants.DEFAULT_SYSTEM_MANUFACTURER);
            this.__thisMachine.Model = Util.AsciiOnly(this.Model, COPConstants.DEFAULT_SYSTEM_MODEL);
            this.__thisMachine.SKUNumber = Util.AsciiOnly(this.SKUNumber, COPConstants.DEFAULT_SYSTEM_SKU_NUMBER);
            this.__thisMachine.SystemSN = Util.AsciiOnly(this.SystemSN, COPConstants.DEFAULT_SYSTEM_SERIAL_NUMBER);

            // For the x51 system, the SKU field is limited to 9 characters.
            bool isX51 = false;

            // Runs after the ASCII pass, so it sees sanitized, defaulted values. Because of
            // ToUpper, the constants must be upper case to match.
            if (!String.IsNullOrEmpty(this.__thisMachine.Manufacturer) &&
                !String.IsNullOrEmpty(this.__thisMachine.Model))
            {
                if (this.__thisMachine.Manufacturer.ToUpper().Contains(COPConstants.PLATFORM_MANUFACTURER_LENOVO) &&
                    this.__thisMachine.Model.ToUpper().Contains(COPConstants.ENGINEERING_SYSTEM_CODENAME_LILITH))
                {
                    // A match caps SKUNumber at 9 characters instead of 20.
                    isX51 = true;
                }
            }

            // Lenovo requires 9 char SKU field.
            this.__thisMachine.SKUNumber = (isX51 ? Util.MaxString(this.__thisMachine.SKUNumber, 9)
                                                  : Util.MaxString(this.__thisMachine.SKUNumber, 20));

            //
            // Some traces.
            //
            _logger.Debug("SystemInfo: OSName = {0}", this.OSName);
            _logger.Debug("SystemInfo: OSVersion = {0}", this.OSVersion);
            _logger.Debug("SystemInfo: Locale = {0}", this.Locale);
            _logger.Debug("SystemInfo: Architecture = {0}", this.Architecture);
            _logger.Debug("SystemInfo: Manufacturer = {0}", this.Manufacturer);
            _logger.Debug("SystemInfo: Model = {0}", this.Model);
            _logger.Debug("SystemInfo: SKUNumber = {0}", this.SKUNumber);
            _logger.Debug("SystemInfo: SystemSN = {0}", this.SystemSN);
        }

        //
        // Map the .NET Framework OS version to an OS id.
        //
        internal string getOSVersion()
        {
            // Any version not listed, such as 6.4 or major 7, falls back to WIN7.
            string osVersion = "WIN7";

            var osinfo = System.Environment.OSVersion;
            // Without an application manifest naming later Windows releases, Environment.OSVersion
            // reports 6.2 on them, so they map to WIN8.
            switch (osinfo.Version.Major)
            {
                case 5:
                    osVersion = "WINXP";
                    break;

                case 6:
                    // Vista, Win7, or Win8.x
                    switch(osinfo.Version.Minor)
                    {
                        case 0:
                            osVersion = "WINVISTA";
                            break;

                        case 1:
                            osVersion = "WIN7";
                            break;

                        case 2:
                            osVersion = "WIN8";
                            break;

                        case 3:
                            osVersion = "WIN8.1";
                            break;

                        default:
                            break;
                    }
                    break;

                case 10:
                    osVersion = "WIN10";
                    break;

                default:
                    break;
            }

            return osVersion;
        }

        //
        // Return the volume serial.
        //
        // Return an empty string if unsuccessful, or if the volume hasn't got a serial (e.g. network share?).
        //
        private static string GetVolumeSerial(string strDriveLetter)
        {
            // If the call fails, this stays 0, so the result is "0" rather than an empty string.
            uint nVolumeSerialNumber = 0;
            uint maximumComponentLength = 0;
            uint fileSystemFlags = 0;

            // The buffer capacities of 256 are what the call is told the buffer sizes are.
            StringBuilder VolumeNameBuffer = new StringBuilder(256);
            StringBuilder FileSystemNameBuffer = new StringBuilder(256);

            // Volume drive name must be letter + ':' + '\\'
            strDriveLetter += ":\\";

            // Create the API call returns
            GetVolumeInformation(strDriveLetter, VolumeNameBuffer,
                (uint)VolumeNameBuffer.Capacity, ref nVolumeSerialNumber,
                ref maximumComponentLength, ref fileSystemFlags, FileSystemNameBuffer,
                (uint)FileSystemNameBuffer.Capacity);

            // Return the value
            return Convert.ToString(nVolumeSerialNumber);
        }

        //
        // This method attempts to retrieve the 64 bit OS's 32 bit Programs Files.
        //
        // i.e. C:\Program Files (x86)
        //
        // Errors?
        //   GetEnvironmentVariable("ProgramFiles(x86)") is null if unsuccessful.
        //
        public static string ProgramFilesx86()
        {
            // A 64-bit process, or a 32-bit one under WOW64 (where PROCESSOR_ARCHITEW6432 is set),
            // means a 64-bit OS, so the x86 folder exists.
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        //
        // Additional machine identification elements that don't really work off HWIDs.
        //
        private static string GetMachineOSId()
        {
            // The 64-bit view stops a 32-bit process from being redirected to another key. A
            // missing key throws here, and a missing value returns null.
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey subKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion"))
            {
                return (string)subKey.GetValue("BuildLabEx");
            }
        }

        //
        // Retrieve the MAC address for the fastest interface uses cases.
        //
        // For all network interfaces, just take the MAC address of the
        // one with the fastest speed.
        //
        private static string GetMacAddress()
        {
            // Stays empty when no interface qualifies.
            string macAddress = string.Empty;

            // network inferface speed in bits/sec.
            long maxSpeed = -1;

            foreach (NetworkInterface netif in NetworkInterface.GetAllNetworkInterfaces())
            {
                // PhysicalAddress prints hex without separators, so a 6-byte address gives 12
                // characters. Shorter or empty addresses are skipped.
                string netifaceMAC = netif.GetPhysicalAddress().ToString();

                // The strict greater-than keeps the first interface among equal speeds. Starting
                // at -1 lets a speed of 0 still win, so the result can change as adapters come and
                // go.
                if ((netif.Speed > maxSpeed) && (!String.IsNullOrEmpty(netifaceMAC)) && (netifaceMAC.Length >= 12))
                {
                    maxSpeed = netif.Speed;
                    macAddress = netifaceMAC;
                }
            }

            return macAddress;
        }

        //
        // Return a string that dessscribes this machine to a unique degree.
        // Specifically for Steam users to create a unique machine ID.
        //
        // If an error occurs, will return whatever properties processed up to that point.
        // Since Steam does not have a UUID requirement, we can use the MAC address,
        // C: vol serial number, and OS install ID.
        //
        public static MachineID GetMachineID()
        {
            // Each probe has its own try, so one failure leaves the others filled and only that
            // field empty.
            MachineID thisMachine = new MachineID();

            try
            {
                thisMachine.MacAddress = SystemInfo.GetMacAddress();
                _logger.Debug("GetMachineID.MacAddress = [{0}]", thisMachine.MacAddress);
            }
            catch (Exception ex)
            {
                _logger.Debug("GetMachineID: Exception in GetMacAddress: {0}", ex);
            }

            // The first character of the Program Files path is the drive letter, so "C:\Program
            // Files (x86)" gives "C". A null path throws here and leaves the serial empty.
            try
            {
                // get up to the 1st :\
                string programFilesDir = SystemInfo.ProgramFilesx86();

                // Assume ProgramFiles dir will never be <=1 char in length.
                thisMachine.VolumeSerialNumber = SystemInfo.GetVolumeSerial(programFilesDir.Substring(0, 1));
                _logger.Debug("GetMachineID.VolumeSerialNumber = [{0}]", thisMachine.VolumeSerialNumber);
            }
            catch (Exception ex)
            {
                _logger.Debug("GetMachineID: Exception in GetVolumeSerial: {0}", ex);
            }

            try
            {
                thisMachine.SystemOSId = SystemInfo.GetMachineOSId();
                _logger.Debug("GetMachineID.SystemOSId = [{0}]", thisMachine.SystemOSId);
            }
            catch (Exception ex)
            {
                _logger.Debug("GetMachineID: Exception in GetMachineOSId: {0}", ex);
            }

            return thisMachine;
        }

    } // class SystemInfo
}
