// Stand-in for the Aladdin HASP dongle API: no dongle is attached to this machine, so every
// login, query, read and write answers KeyNotFound. No call can succeed.
namespace Aladdin.HASP
{
    public enum HaspStatus
    {
        StatusOk = 0,
        InvalidMemory = 1,
        InvalidParameter = 2,
        InvalidFeature = 3,
        HaspContainersMissing = 4,
        KeyNotFound = 7,
        ApiLibraryMissing = 400,
        DllBroken = 652,
    }

    public enum HaspFileId
    {
        ReadWrite,
    }

    public class Hasp
    {
        public Hasp() { }

        public Hasp(Hasp other) { }

        public HaspStatus Login(string vendorCode) => HaspStatus.KeyNotFound;

        public HaspStatus Logout() => HaspStatus.KeyNotFound;

        public HaspFile GetFile(HaspFileId fileId) => new HaspFile();

        public static HaspStatus GetInfo(string scope, string format, string vendorCode, ref string info)
        {
            info = null;
            return HaspStatus.KeyNotFound;
        }
    }

    /// <summary>A memory file of a dongle; with no dongle it has no size and no content.</summary>
    public class HaspFile
    {
        public HaspStatus FileSize(ref int size)
        {
            size = 0;
            return HaspStatus.KeyNotFound;
        }

        public HaspStatus Read(byte[] buffer, int offset, int count) => HaspStatus.KeyNotFound;

        public HaspStatus Write(byte[] buffer, int offset, int count) => HaspStatus.KeyNotFound;
    }
}
