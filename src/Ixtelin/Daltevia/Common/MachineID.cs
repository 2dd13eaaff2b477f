/*
 * Holds three machine-identity strings, each starting as an empty string rather than null, so
 * unset parts read as "".
 */
namespace Ixtelin.Daltevia.Common
{
    public class MachineID
    {
        public string MacAddress { get; set; }
        public string VolumeSerialNumber { get; set; }
        public string SystemOSId { get; set; }

        public MachineID()
        {
            MacAddress = string.Empty;
            VolumeSerialNumber = string.Empty;
            SystemOSId = string.Empty;
        }
    }
}
