/*
 * Pairs a key id with a data string; the license helpers serialize it to JSON and encrypt it
 * before writing it to disk.
 */
namespace CalvoMex.DRM
{
    public class SoftwareLicense
    {
        public int KeyId;
        public string Data;

        public SoftwareLicense() { }
        public SoftwareLicense(int _keyId) : this()
        {
            KeyId = _keyId;
        }

        public SoftwareLicense(int _deviceId, string _data) : this(_deviceId)
        {
            Data = _data;
        }
        public SoftwareLicense(SoftwareLicense _anotherSoftwareLicense) : this(_anotherSoftwareLicense.KeyId, _anotherSoftwareLicense.Data) { }
        /// <summary>
        /// The V2C data is stored as its ToString text.
        /// </summary>
        public SoftwareLicense(int _deviceId, V2CData _V2CData) : this(_deviceId, _V2CData.ToString()) { }
    }
}
