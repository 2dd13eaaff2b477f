/*
 * Tests SystemInfo against BIOS values written into the registry key named in COPConstants. It
 * checks that Instance is one shared object, that values keep only printable ASCII and fall back
 * to defaults when empty, that the SKU is shortened, and that GetMachineID reads the volume serial
 * and the build string. xUnit makes a new instance of this class for each test and disposes it
 * afterwards, so the BIOS key is removed after every test.
 */
using System;

using Microsoft.Win32;

using Ixtelin.Daltevia.Common;
using Xunit;

namespace Ixtelin.Tests
{
    public class SystemInfoTests : IDisposable
    {
        public void Dispose()
        {
            // Passing false means no exception is thrown when the key is already gone.
            Registry.LocalMachine.DeleteSubKeyTree(COPConstants.REG_SYSTEM_ROOT_KEY_PATH, false);
        }

        private static void WriteBios(string manufacturer, string model, string sku)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(COPConstants.REG_SYSTEM_ROOT_KEY_PATH))
            {
                key.SetValue(COPConstants.REG_MANUFACTURER_VALUE_KEY, manufacturer);
                key.SetValue(COPConstants.REG_PRODUCT_VALUE_KEY, model);
                key.SetValue(COPConstants.REG_SKU_VALUE_KEY, sku);
            }
        }

        [Fact]
        public void InstanceReportsTheBiosValuesOfTheRegistry()
        {
            // Lazy creates Instance only once per process, so these values must be in place before
            // its first use.
            WriteBios("Contoso", "Model 7", "SKU-1");

            SystemInfo info = SystemInfo.Instance;

            Assert.Same(info, SystemInfo.Instance);
            Assert.Equal("Contoso", info.Manufacturer);
            Assert.Equal("Model 7", info.Model);
            Assert.Equal("SKU-1", info.SKUNumber);
            // The registry key holds no serial number, and the test expects the Unknown default.
            Assert.Equal(COPConstants.DEFAULT_SYSTEM_SERIAL_NUMBER, info.SystemSN);
            Assert.Equal("Contoso", info.ToCOPPlatform().Element("Manufacturer").Value);
            Assert.Equal("SKU-1", info.ToCOPPlatform().Element("SKUNumber").Value);
        }

        [Fact]
        public void ValuesKeepOnlyAsciiAndTheSkuIsCappedByModel()
        {
            WriteBios("C\u00f6ntoso\u2122", "", "ABCDEFGHIJKLMNOPQRSTUVWXY");
            // A new SystemInfo rather than Instance, so the values just written are the ones read.
            SystemInfo other = new SystemInfo();
            // The two non-ASCII characters fall outside ' ' to '~' and are dropped; the empty
            // model falls back to Unknown.
            Assert.Equal("Cntoso", other.Manufacturer);
            Assert.Equal(COPConstants.DEFAULT_SYSTEM_MODEL, other.Model);
            // The 25-character SKU is cut to its first 20 characters.
            Assert.Equal("ABCDEFGHIJKLMNOPQRST", other.SKUNumber);

            WriteBios("Lenovo", "Lilith X51", "ABCDEFGHIJKLMNOPQRSTUVWXY");
            // With the manufacturer and codename constants of COPConstants present in the values
            // (compared upper-cased), the same SKU is cut to 9 characters.
            Assert.Equal("ABCDEFGHI", new SystemInfo().SKUNumber);
        }

        [Fact]
        public void MachineIDReadsTheVolumeSerialAndTheBuild()
        {
            // Sets the variables and the registry value that GetMachineID is expected to read, so
            // the build string has a known value.
            Environment.SetEnvironmentVariable("ProgramFiles", @"C:\Program Files");
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", @"C:\Program Files (x86)");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                key.SetValue("BuildLabEx", "19041.1.amd64fre.vb_release.191206-1406");
            }

            MachineID id = SystemInfo.GetMachineID();

            Assert.NotEqual(string.Empty, id.VolumeSerialNumber);
            // The serial has to be present and nonzero; its actual value depends on the machine.
            Assert.NotEqual("0", id.VolumeSerialNumber);
            Assert.Equal("19041.1.amd64fre.vb_release.191206-1406", id.SystemOSId);
        }
    }
}
