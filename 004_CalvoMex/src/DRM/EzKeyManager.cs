/*
 * Reads the license data behind a HASP hardware key (through Aladdin.HASP) or a local encrypted
 * license file, and holds it in ManData. The constructor logs in to the hardware key at once, and
 * the login result chooses BurnMethod. A successful login reads the key's read/write memory and
 * parses it into ManData. ReadFromFile picks its source from KeyType: key memory for Hardware, and
 * the settings license file for Software. ExportC2V encrypts ManData behind a header, and
 * UpdateDataFromFile replaces ManData from such an encrypted string. The Hasp session stays open
 * for the object's lifetime and is closed on re-login or in the finalizer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Aladdin.HASP;
using Newtonsoft.Json;
using CalvoMex.Data;
using CalvoMex.Utils;
using System.Text;

namespace CalvoMex.DRM
{
    public class EzKeyManager
    {
        /// <summary>
        /// KeyNotPresent is set only for the KeyMissing and HaspDllBrokenOrMissing login results.
        /// Every other result, Locked included, sets KeyPresent.
        /// </summary>
        public enum MethodOfBurning { KeyPresent = 0, KeyNotPresent };

        /// <summary>
        /// Raw HaspStatus values, compared as ints in HardwareLogin.
        /// </summary>
        private const int HaspKeyNotFoundStatus = 7;
        private const int HaspApiLibraryMissingStatus = 400;
        private const int HaspDllBrokenStatus = 652;
        
        public EzKey.EzKeyType KeyType;
        public MethodOfBurning BurnMethod;
        /// <summary>
        /// HardwareLogin sets this to null and refills it only after a StatusOk login. ToString and
        /// ExportC2V read it without a null check.
        /// </summary>
        public EzKeyData ManData;        

        private Hasp _hasp;
        private SoftwareLicense _softwareLicense = null;
 
        private EzKey.EzKeyStatus _status;

        public Hasp Hasp
        {
            get { return _hasp; }
            private set { _hasp = value; }
        }

        public EzKeyManager()
        {
            // The switch compares enum names as strings. Any value other than the two names listed
            // falls to the default case.
            EzKey.LoginStatusType loginStatus = HardwareLogin();
            switch (loginStatus.ToString())
            {
                case "HaspDllBrokenOrMissing":
                    {
                        this.BurnMethod = MethodOfBurning.KeyNotPresent;                        
                    }
                    break;
                case "KeyMissing":
                    {
                        this.BurnMethod = MethodOfBurning.KeyNotPresent;                        
                    }
                    break;
                default:
                    {
                        this.BurnMethod =  MethodOfBurning.KeyPresent;                        
                    } break;
            }
        }
        
        /// <summary>
        /// A Hardware KeyType asks the dongle. Every other KeyType goes to GetSoftwareKeyId.
        /// </summary>
        public Int32? Id
        {
            get { return (KeyType == EzKey.EzKeyType.Hardware) ? GetHardwareKeyId() : GetSoftwareKeyId(); }
        }

        public EzKey.EzKeyStatus Status
        {
            get
            {
                    return _status;
            }
            private set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Returns null on every call.
        /// </summary>
        private Int32? GetSoftwareKeyId()
        {
            return null;
        }

        private Int32? GetHardwareKeyId()
        {
            try
            {
                String nodeInfo = null;
                // The empty scope selects every visible key, and the format asks only for the id
                // attribute of each hasp element.
                HaspStatus status = Hasp.GetInfo(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                    "<haspscope/>",                                     // Select all keys
                    "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" +
                    "<haspformat root=\"haspscope\">" +             // Request information about
                    "    <hasp>" +
                    "        <attribute name=\"id\" />" +           // Key ID in XML format
                    "    </hasp>" +
                    "</haspformat>",
                    EzKey.EzVendorcode,
                    ref nodeInfo);

                if (status != HaspStatus.StatusOk)
                {
                    Debug.WriteLine(status);
                    return null;
                }

                // Each hasp element's id attribute is cast to int. A missing or non-numeric id
                // throws, and the catch below turns that into null.
                XElement xml = XElement.Parse(nodeInfo);
                var keyIds =
                    from item in xml.Descendants("hasp")
                    select (int)item.Attribute("id");

                // Only exactly one attached key yields an id. With zero keys or with two keys, the
                // result is null.
                if (keyIds.Count() == 1)
                {
                    return keyIds.FirstOrDefault();
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Ends any open session when the garbage collector finalizes the object, at a time the
        /// code does not control.
        /// </summary>
        ~EzKeyManager()
        {
            _hasp?.Logout();
        }

        EzKey.LoginStatusType HardwareLogin()
        {
            // Set before login so that UpdateDataFromKey, through ReadFromFile, takes the hardware
            // branch.
            KeyType = EzKey.EzKeyType.Hardware;

            // Closes the previous session before a new Hasp object replaces it.
            if (_hasp != null)
            {
                _hasp.Logout();
            }

            _hasp = new Hasp();
            HaspStatus hstat = _hasp.Login(EzKey.EzVendorcode);           
            ManData = null;
            if (hstat == HaspStatus.StatusOk)
            {
                // Only a StatusOk login reads the key's memory and parses it into ManData.
                UpdateDataFromKey(); 
                return EzKey.LoginStatusType.LoggedIn;
            }
            else if ((int)hstat == HaspKeyNotFoundStatus)
            {
                return EzKey.LoginStatusType.KeyMissing;
            }
            else if ((int)hstat == HaspDllBrokenStatus || (int)hstat == HaspApiLibraryMissingStatus)
            {
                return EzKey.LoginStatusType.HaspDllBrokenOrMissing;
            }
            else
            {
                // Every status not matched above maps to Locked, not just an actual lock.
                return EzKey.LoginStatusType.Locked;
            }
        }        
        
        public void UpdateDataFromKey()
        {
            string str = ReadFromFile();            
            ManData = EzKeyConverter.String2KeyData(str);            
        }

        public override string ToString()
        {
            return ManData.ToString(false);
        }

        public string ToString(bool doFormat)
        {
            return ManData.ToString(doFormat);
        }

        public string ExportC2V()
        {
            // Concatenating ManData calls its ToString, which is compact JSON. Encrypt returns
            // null on failure, so this method can return null.
            string C2VData = EzKey.EzKeyHeader + ManData;
            C2VData = Encrypt(C2VData, EzKey.EzVendorcode);
            return C2VData;
        }

        public EzKey.UpdateStatus UpdateDataFromFile(string str)
        {            
            // A null result returns BadV2C and leaves ManData unchanged.
            EzKeyData _ezKeyData = EzKeyConverter.EncryptedString2KeyData(str);
            if (_ezKeyData == null)
            {
                Debug.WriteLine("Data from v2c bad");
                return EzKey.UpdateStatus.BadV2C;
            }
            else
            {
                ManData = _ezKeyData;
                return EzKey.UpdateStatus.Success;
            }
        }


        /// <summary>
        /// Drops the first EzKeyHeader.Length characters. An m shorter than the header makes
        /// Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public static string StripHeader(string m)
        {
            string data = EzKey.EzKeyHeader;
            string evaluated = m.Substring(data.Length, m.Length - data.Length);
            return evaluated;
        }

        /// <summary>
        /// Any exception becomes a debug line and a null result, so callers must check for null.
        /// </summary>
        public static string Decrypt(string encryptedMessage, string key)
        {
            try
            {
                return Crypto.DecryptStringAES(encryptedMessage, key);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Cannot decrypt: " + e);
                return null;
            }
        }
        /// <summary>
        /// Same contract as Decrypt: null on any failure.
        /// </summary>
        public static string Encrypt(string m, string key)
        {
            try
            {
                return Crypto.EncryptStringAES(m, key);
            }
            catch (Exception e)
            {
                Debug.WriteLine("Cannot encrypt: " + e);
                return null;
            }
        }

        /// <summary>
        /// Compares the leading characters of m with the header. A null m throws
        /// NullReferenceException, and an m shorter than the header throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static bool HasValidHeader(string m)
        {
            int initial = EzKey.EzKeyHeader.Length;
            return m.Substring(0, initial).Equals(EzKey.EzKeyHeader);
        }

        private string ReadFromFile()
        {
            // Reading has a side effect: a Default KeyType is permanently switched to Software.
            if (this.KeyType == EzKey.EzKeyType.Default)
                KeyType = EzKey.EzKeyType.Software;

            if (this.KeyType == EzKey.EzKeyType.Hardware)
            {
                // The size is fetched first so the buffer holds the whole read/write memory file
                // in one read.
                HaspFile file = _hasp.GetFile(HaspFileId.ReadWrite);
                int fileSize = 0;
                HaspStatus status = file.FileSize(ref fileSize);

                if (status != HaspStatus.StatusOk)
                    return null;

                byte[] _fileContent = new byte[fileSize];

                status = file.Read(_fileContent, 0, fileSize);

                if (status != HaspStatus.StatusOk)
                    return null;

                // Decoded as ASCII, with NUL characters trimmed from both ends.
                return Encoding.ASCII.GetString(_fileContent).Trim('\0');
            }
            else if (this.KeyType == EzKey.EzKeyType.Software)
            {
                string data = null;
                string path = Settings.SoftwareLicenseFilename;

                // Reads of the license file are serialized against any other code that locks
                // SoftwareLicenseFileLock.
                lock (EzKey.SoftwareLicenseFileLock)
                {
                    if (File.Exists(path))
                    {
                        try
                        {
                            data = File.ReadAllText(path);
                            // The file is stored encrypted. Decrypt returns null on failure, and a
                            // null then makes JsonConvert throw below, which the catch logs.
                            data = Decrypt(data, EzKey.EzVendorcode);
                           
                            
                        }
                        catch (Exception e)
                        { //catch "access denied" exception
                            // After a read error, data stays null and control falls through to the
                            // deserialization attempt.
                            Debug.WriteLine("Couldn't read softwarelicense: "+e.Message);                           
                        }
                    }
                    else { 
                        return null;  } //no license file had been read
                }

                try
                {
                    SoftwareLicense license = JsonConvert.DeserializeObject<SoftwareLicense>(data);
                    Int32? deviceId = GetSoftwareKeyId();
                    // The license is accepted only when a device id exists and equals
                    // license.KeyId. The caller receives only license.Data, while the whole object
                    // is kept in _softwareLicense.
                    if (license != null && deviceId.HasValue && license.KeyId == deviceId.Value)
                    {
                        _softwareLicense = license;
                        return license.Data;
                    }
                    else
                    {
                        Debug.WriteLine("DeviceID not on whitelist for this .key file");
                    }
                }
                catch (Exception e)
                {
                    //file doesn't exist or
                    //syntax serivceid/licenseid error.
                    Debug.WriteLine(string.Format("EZKey: Cannot deserialize ({0})", e.Message));
                }
            }
            // Every failed path in both branches ends here with null.
            return null;
        }


    }




}
