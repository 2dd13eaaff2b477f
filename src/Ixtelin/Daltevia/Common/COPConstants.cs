namespace Ixtelin.Daltevia.Common
{
    /// <summary>
    /// Where SystemInfo finds the machine's facts, and what it reports when it finds none.
    /// </summary>
    public static class COPConstants
    {
        public const string PLATFORM_OSNAME_WIN = "Windows";
        public const string PLATFORM_ARCHITECTURE_AMD64 = "AMD64";
        public const string PLATFORM_ARCHITECTURE_X86 = "X86";

        // HKEY_LOCAL_MACHINE key and values written by the BIOS.
        public const string REG_SYSTEM_ROOT_KEY_PATH = @"HARDWARE\DESCRIPTION\System\BIOS";
        public const string REG_MANUFACTURER_VALUE_KEY = "SystemManufacturer";
        public const string REG_PRODUCT_VALUE_KEY = "SystemProductName";
        public const string REG_SKU_VALUE_KEY = "SystemSKU";

        // WMI classes and properties.
        public const string WMI_CS_SCOPE = "Win32_ComputerSystem";
        public const string WMI_CS_MANUFACTURER_PROPERTY = "Manufacturer";
        public const string WMI_CS_MODEL_PROPERTY = "Model";
        public const string WMI_CS_SKU_NUMBER_PROPERTY = "SystemSKUNumber";
        public const string WMI_BIOS_SCOPE = "Win32_BIOS";
        public const string WMI_BIOS_SERIAL_NUM_PROPERTY = "SerialNumber";

        public const string DEFAULT_SYSTEM_MANUFACTURER = "Unknown";
        public const string DEFAULT_SYSTEM_MODEL = "Unknown";
        public const string DEFAULT_SYSTEM_SKU_NUMBER = "Unknown";
        public const string DEFAULT_SYSTEM_SERIAL_NUMBER = "Unknown";

        // Upper case: SystemInfo upper-cases the values before it compares.
        public const string PLATFORM_MANUFACTURER_LENOVO = "LENOVO";
        public const string ENGINEERING_SYSTEM_CODENAME_LILITH = "LILITH";
    }
}
