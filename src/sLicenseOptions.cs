using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace eEditor
{
    /// <summary>The licence state kept in options.dat as JSON.</summary>
    [DataContract]
    public struct sLicenseOptions
    {
        [DataMember] public string RegCode;
        [DataMember] public string Email;
        [DataMember] public bool RegisteredFlag;
        [DataMember] public bool ExpiredFlag;
        [DataMember] public int ImportCount;
        [DataMember] public int ExportCount;
    }

    /// <summary>What libauthdll.dll's DecomposeSerial_8 reads out of a registration code.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct LicenseInfo
    {
        public int nProductMajorVersion;
        public int nProductMinorVersion;
    }
}
