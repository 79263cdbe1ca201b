/*
 * Represents one license key, either a HASP hardware dongle or a software license kept in
 * encrypted files, and works out whether the license may be used. The first constructor calls the
 * static ReadDataFromKey, which tries dongle memory first and falls back to the device-id, license
 * and tracing files. UpdateKeyStatus then turns the login outcome and the license data into an
 * EzKeyStatus through CheckKeyData. StartDrm counts one application use per instance and, for time
 * licenses, starts a timer that refreshes the last known time. The WriteToKey overloads and
 * ImportKeyData write changed data back to the dongle or to the files. Encrypt and Decrypt wrap
 * AES with the vendor code as the key and return null on failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Xml.Linq;
using Aladdin.HASP;
using CalvoMex.Data;
using CalvoMex.Debugging;
using CalvoMex.Utils;

namespace CalvoMex.DRM
{
    public class EzKey
    {
        /// <summary>
        /// Prefix put in front of serialized data written to dongle memory or exported.
        /// HasValidHeader tests for it and StripHeader removes it.
        /// </summary>
        public static string EzKeyHeader = "EzKey";
        /// <summary>
        /// Used both to open HASP sessions and queries and as the AES key for the device-id file
        /// and for exports.
        /// </summary>
        public static readonly string EzVendorcode = "YOUR_HASP_VENDOR_CODE";
        /// <summary>
        /// Alias members share the value of the member they name, so a test such as status ==
        /// Accepted behaves exactly like status == Ok. Calling ToString on a value that has several
        /// names returns one of those names, and .NET does not say which one.
        /// </summary>
        public enum EzKeyStatus
        {
            EmptyKey,
            Ok,
            KeyMissing,
            TimeNearExpire,
            TimeExpired,
            UseNearExpired,
            UseExpired,
            Locked,
            CannotReadKey,
            DataCorrupt,
            InvalidLicense,
            TooManyInstances,
            CannotReadDeviceId,
            CannotSaveDeviceId,
            CannotReadLicense,
            CannotReadTracing,
            // Names the programs use for the statuses above.
            Empty = EmptyKey,
            Empty_Key = EmptyKey,
            ErrorNoKey = KeyMissing,
            KeyLocked = Locked,
            Accepted = Ok,
            Verified = Ok,
            Success = Ok,
            Expired = TimeExpired,
            Expired_Time = TimeExpired,
            Expired_Use = UseExpired,
            Near_Expire_Time = TimeNearExpire,
            Near_Expire_Use = UseNearExpired,
            Too_Many_Instances = TooManyInstances,
            InstancesNumberExceded = TooManyInstances,
            Invalid = InvalidLicense,
            KeyLicenseInvalid = InvalidLicense,
            CommunicationError = CannotReadKey,
            // Statuses the programs test for that this check never reports.
            NotChecked,
            NotActivated,
            KeyChanged,
            InCorrectUserName,
            InCorrectProduct,
            ExpirationDateDoesntMatch,
            KeyNotMatchingReInstallingApp,
            InvalidHost,
            NoSupport,
            NotLatestVersion,
            ServerError,
            DemoMaxTimesUsed,
            EzSpeedOnly,
            EzPressureOnly,
            EzEnergyOnly,
            TdkBlockDeviceNotFound,
            ZoomKeyNotFound,
            ZoomLicNotFound,
            ZoomLicExpired,
            ZoomLicInvalid
        };

        /// <summary>
        /// Default means the key kind is not resolved yet. Logging in or reading data sets it to
        /// Hardware or Software.
        /// </summary>
        public enum EzKeyType
        {
            Default,
            Hardware,
            Software
        }

        public enum InstancesNumberVerificationStatus
        {
            Undefined,
            Checked,
            Failed
        }

        /// <summary>
        /// Result of the WriteToKey overloads and ImportKeyData. BadV2C and MismatchedKeyId come
        /// only from ImportKeyData.
        /// </summary>
        public enum UpdateStatus
        {
            Success,
            BadV2C,
            Failed,
            MismatchedKeyId
        }

        /// <summary>
        /// Outcome of opening the dongle or reading the files. UpdateKeyStatus maps it to an
        /// EzKeyStatus.
        /// </summary>
        public enum LoginStatusType
        {
            Undefined,
            LoggedIn,
            KeyMissing,
            BadData,
            Locked,
            HaspDllBrokenOrMissing,
            EmptyKey,
        }

        /// <summary>
        /// Public field, so the first constructor can pass it by ref to the static ReadDataFromKey,
        /// which resolves Default to Hardware or Software.
        /// </summary>
        public EzKeyType KeyType;
        EzKeyData _keyData;
        public EzKeyData KeyData
        {
            get
            {
                return _keyData;
            }
            set { _keyData = value; }
        }

        public LoginStatusType LoginStatus
        {
            get => _loginStatus;
            set => _loginStatus = value;
        }

        /// <summary>
        /// Returns 0 while the key kind is still Default or no data is loaded. The string
        /// properties below follow the same rule but return "?" instead.
        /// </summary>
        public int Key_CustomerId
        {
            get
            {
                if (KeyType != EzKeyType.Default && KeyData != null) return KeyData.LicenseData.CustomerId;
                return 0;
            }
        }

        public int Key_InstancesNumber
        {
            get
            {
                if (KeyType != EzKeyType.Default && KeyData != null) return KeyData.LicenseData.InstancesNumber;
                return 0;
            }
        }

        /// <summary>
        /// With no data loaded this returns 1, not 0. Unlike the customer properties, it does not
        /// check KeyType.
        /// </summary>
        public int Key_AppUsages
        {
            get
            {
                if (KeyData != null) return KeyData.LicenseData.AppUsages;
                return 1;
            }
        }

        public int Key_CurrentAppUsages
        {
            get
            {
                if (KeyData != null) return KeyData.TracingInfo.CurrentAppUsages;
                return 0;
            }
        }

        public int Key_DevicesNumber
        {
            get
            {
                if (KeyData != null) return KeyData.LicenseData.DevicesNumber;
                return 0;
            }
        }

        public string Key_OrgName
        {
            get
            {
                if (KeyType != EzKeyType.Default && KeyData != null) return KeyData.LicenseData.OrgName;
                return "?";
            }
        }

        public string Key_UserName
        {
            get
            {
                if (KeyType != EzKeyType.Default && KeyData != null) return KeyData.LicenseData.UserName;
                return "?";
            }
        }

        public string Key_Email
        {
            get
            {
                if (KeyType != EzKeyType.Default && KeyData != null) return KeyData.LicenseData.Email;
                return "?";
            }
        }

        public string Key_ExpirationDate_string
        {
            get
            {
                // Formats the date with culture-invariant slashes and no leading zeros on month
                // and day, so the text is the same on every system locale.
                if (KeyType != EzKeyType.Default && KeyData != null) return KeyData.LicenseData.ExpirationDate.ToString("yyyy/M/d", System.Globalization.CultureInfo.InvariantCulture);
                return "?";
            }
        }

        public string Key_LicType_string
        {
            get
            {
                if (KeyType != EzKeyType.Default && KeyData != null) return KeyData.LicenseData.LicType.ToString();
                return "?";
            }
        }

        public LicenseType Key_LicType
        {
            get
            {
                if (KeyData != null) return KeyData.LicenseData.LicType;
                return LicenseType.Default;
            }
        }

        /// <summary>
        /// With no data loaded, a new empty dictionary is returned on each call, so anything added
        /// to it is lost.
        /// </summary>
        public Dictionary<Product, List<Int32>> Key_Licenses
        {
            get
            {
                if (KeyData != null) return KeyData.LicenseData.Licenses;
                return new Dictionary<Product, List<int>>();
            }
        }

        public string Key_Licenses_string
        {
            get
            {
                // Returns an empty string with no data, not "?", unlike the string properties
                // above.
                if (KeyData != null) return SeveralUtils.FormatLicenseInformation(KeyData.LicenseData.Licenses);
                return "";
            }
        }

        public DateTime Key_ExpirationDate
        {
            get
            {
                if (KeyData != null) return KeyData.LicenseData.ExpirationDate;
                // DateTime.MinValue marks "no data". CheckKeyData does not read this property.
                return DateTime.MinValue;
            }
        }


        public DateTime Key_LastKnownTime
        {
            get
            {
                if (KeyData != null) return KeyData.TracingInfo.LastKnownTime;
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// StartDrm sets this to true, and StartDrm returns early once it is true. The static
        /// ReadDataFromKey sets it back to false on every path it takes.
        /// </summary>
        public bool Key_DrmIsStarted = false;


        public static string ID_Directory()
        {
            return CalvoMex.Data.Settings.CalvoMexKeyIdPath;
        }

        public static string License_Directory()
        {
            return CalvoMex.Data.Settings.CalvoMexLicensePath;
        }

        public static object AllKeysLock = new object();
        public static object HardwareKeyLock = new object();
        public static object DeviceIdFileLock = new object();
        public static object SoftwareLicenseFileLock = new object();
        public static object TracingInfoFileLock = new object();

        int _deviceId;

        /// <summary>
        /// Looked up lazily while it is 0. A hardware key asks the dongle for its id, and any other
        /// kind reads the device-id file. A lookup that returns 0 is tried again on the next read,
        /// so each access may touch the dongle or the disk.
        /// </summary>
        public int DeviceId
        {
            get
            {
                if (_deviceId == 0)
                {
                    if (KeyType == EzKeyType.Hardware)
                    {
                        _deviceId = GetHardwareKeyId();
                    }
                    else
                    {
                        // The login status from the file read goes into a local that hides the
                        // field of the same name, so LoginStatus is not changed here.
                        DRM_Utils.ReadDeviceIdFile(out var _loginStatus, out int deviceId);
                        _deviceId = deviceId;
                    }
                }

                return _deviceId;
            }
            set { _deviceId = value; }
        }

        /// <summary>
        /// A Default key gets the "SW-" prefix. Reading this property can trigger the lazy DeviceId
        /// lookup.
        /// </summary>
        public string DeviceId_string
        {
            get
            {
                if (KeyType == EzKeyType.Hardware)
                    return "HW-" + DeviceId.ToString();
                return "SW-" + DeviceId.ToString();
            }
        }

        /// <summary>
        /// Set by the WriteToKey overloads for software keys and copied by the full constructor.
        /// The software branch of the private ReadDataFromKey uses a local of its own, not this
        /// field.
        /// </summary>
        SoftwareLicense softwareLicense;

        EzKeyStatus keyStatus;

        public EzKeyStatus KeyStatus
        {
            get => keyStatus;
            private set => keyStatus = value;
        }

        TimeSpan timerInterval;




        /// <summary>
        /// HASP session opened by HardwareLogin. The private ReadDataFromKey and WriteToKey use it
        /// for hardware keys, and the finalizer logs it out.
        /// </summary>
        Hasp _hasp;

        System.Timers.Timer _keyTimer;
        /// <summary>
        /// Makes sure StartDrm adds only one use per EzKey instance, even if the started flag is
        /// cleared again.
        /// </summary>
        public bool AppUsesCounterIncreased = false;
        LoginStatusType _loginStatus;

        /// <summary>
        /// A default TimeSpan argument means "use the interval from settings". The read fills
        /// KeyType, KeyData, the device id and the login status field directly. UpdateKeyStatus
        /// then sets DeviceId back to 0 on its logged-in path, so the id stored here is looked up
        /// again lazily on the next read.
        /// </summary>
        public EzKey(bool drmIsStarted, TimeSpan _refreshTime = default(TimeSpan))
        {
            timerInterval = _refreshTime == default(TimeSpan) ? CalvoMex.Data.Settings.DefaultTimeSpan : _refreshTime;
            KeyType = EzKeyType.Default;
            Key_DrmIsStarted = drmIsStarted;
            ReadDataFromKey(ref KeyType, out var keyData, out int deviceId, out _loginStatus, ref Key_DrmIsStarted);
            KeyData = keyData;
            DeviceId = deviceId;
            UpdateKeyStatus();
        }

        /// <summary>
        /// Reads nothing from the key. KeyStatus keeps its default of EmptyKey and LoginStatus its
        /// default of Undefined until something sets them.
        /// </summary>
        public EzKey(EzKeyType keyType, int deviceId)
        {
            KeyType = keyType;
            DeviceId = deviceId;
        }

        public EzKey(EzKeyType keyType, int deviceId, EzKeyData pKeyData) : this(keyType, deviceId)
        {
            // Stores a new EzKeyData built from the argument rather than the argument itself.
            KeyData = new EzKeyData(pKeyData);
        }

        public EzKey(EzKeyType keyType, int deviceId, EzKeyStatus pKeyStatus) : this(keyType, deviceId)
        {
            keyStatus = pKeyStatus;
        }

        public EzKey(EzKeyType keyType, int deviceId, EzKeyStatus pKeyStatus, EzKeyData pKeyData) : this(keyType, deviceId,
            pKeyData)
        {
            keyStatus = pKeyStatus;
        }

        /// <summary>
        /// Used by MakeCopy. It builds new Hasp and SoftwareLicense objects from the given ones; no
        /// SoftwareLicense is built when none is passed.
        /// </summary>
        public EzKey(EzKeyType keyType, int deviceId, EzKeyStatus pKeyStatus, TimeSpan _refreshTime,
            SoftwareLicense _softwareLicense, Hasp __hasp, EzKeyData pKeyData) : this(keyType, deviceId, pKeyStatus,
            pKeyData)
        {
            timerInterval = _refreshTime;
            _hasp = new Hasp(__hasp);
            if (_softwareLicense != null) softwareLicense = new SoftwareLicense(_softwareLicense);
        }

        /// <summary>
        /// Without data, only the type, id and status are copied. With data, the interval, license,
        /// HASP session and data are copied as well. Reading DeviceId here can trigger its lazy
        /// lookup.
        /// </summary>
        public EzKey MakeCopy()
        {
            if (KeyData == null)
            {
                return new EzKey(KeyType, DeviceId, KeyStatus);
            }

            return new EzKey(KeyType, DeviceId, KeyStatus, timerInterval, softwareLicense, _hasp, KeyData);
        }

        /// <summary>
        /// Clears only the given bits, so ReadOnly|Hidden with Hidden removed leaves ReadOnly.
        /// </summary>
        static FileAttributes RemoveAttribute(FileAttributes attributes, FileAttributes attributesToRemove)
        {
            return attributes & ~attributesToRemove;
        }

        /// <summary>
        /// Writes "id", then the first configured separator, then the counter, encrypted with the
        /// vendor code, to the device-id file in the ID directory. The result is whatever
        /// WriteAndHideFile reports.
        /// </summary>
        bool SaveAppUsesCounter(string _path, string _filename, int deviceId, int appUsesCounter)
        {
            string m = deviceId.ToString() + CalvoMex.Data.Settings.StringSeparator[0] + appUsesCounter.ToString();
            string enc = Encrypt(m, EzVendorcode);
            if (DRM_Utils.WriteAndHideFile(ID_Directory(), CalvoMex.Data.Settings.DeviceIdFilename, enc,
                "Couldn't write Device Id file"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each successful call adds one use and writes it back before returning. For example, a
        /// file holding id 123 and counter 4 is rewritten as 123 and 5, and {123, 5} is returned. A
        /// missing file creates a random id with counter 1. A failed write or any other exception
        /// returns null.
        /// </summary>
        int[] GetSoftwareKeyIdAndAppUses()
        {
            string device_path = Path.Combine(ID_Directory(), CalvoMex.Data.Settings.DeviceIdFilename);
            int key_id;
            int appUsesCounter = 0;
            try
            {
                string content = File.ReadAllText(device_path);
                string[] decrypted = DecryptAndSplit(content, EzVendorcode, CalvoMex.Data.Settings.StringSeparator);
                string sKeyId = decrypted[0];
                // An id that does not parse is left as 0. A missing counter part leaves the
                // counter at 0, so it is stored as 1 after the increment.
                int.TryParse(sKeyId, out key_id);
                if (decrypted != null && decrypted.Length > 1)
                {
                    string sAppUses = decrypted[1];
                    int.TryParse(sAppUses, out appUsesCounter);
                }

                bool saveCounter = true;

                // The pre-increment makes the stored counter and the returned counter the same,
                // already increased value.
                saveCounter = SaveAppUsesCounter(ID_Directory(), CalvoMex.Data.Settings.DeviceIdFilename, key_id,
                    ++appUsesCounter);
                if (saveCounter)
                {
                    return new[] {key_id, appUsesCounter};
                }

                return null;
            }
            catch (System.IO.FileNotFoundException)
            {
                Debug.WriteLine("Creating new device id");
                // Random.Next gives a non-negative int below int.MaxValue.
                key_id = new Random().Next();
                appUsesCounter = 1;
                if (SaveAppUsesCounter(ID_Directory(), CalvoMex.Data.Settings.DeviceIdFilename, key_id,
                    appUsesCounter))
                {
                    return new[] {key_id, appUsesCounter};
                }

                return null;
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("Couldn't read from Device ID file: " + ex);
                return null;
            }
        }

        /// <summary>
        /// Returns the id from the device-id file. If the file is missing, it creates a random id
        /// and saves it in the same id-and-counter format SaveAppUsesCounter writes, with counter
        /// 1. The returned id does not depend on whether that save worked. Any other read failure
        /// returns 0.
        /// </summary>
        int GetSoftwareKeyId()
        {
            int key_id;
            string enc;
            string device_path = Path.Combine(ID_Directory(), CalvoMex.Data.Settings.DeviceIdFilename);
            try
            {
                enc = File.ReadAllText(device_path);
                // If decryption fails or the text does not parse, the id is 0.
                int.TryParse(Decrypt(enc, EzVendorcode), out key_id);
            }
            catch (System.IO.FileNotFoundException)
            {
                Debug.WriteLine("Creating new device id");
                key_id = new Random().Next();
                int appUsesCounter = 1;
                string tmp = key_id.ToString() + CalvoMex.Data.Settings.StringSeparator[0] + appUsesCounter.ToString();
                enc = Encrypt(tmp, EzVendorcode);
                DRM_Utils.WriteAndHideFile(ID_Directory(), CalvoMex.Data.Settings.DeviceIdFilename, enc,
                    "Unable to save Device Id file");
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("Couldn't read from device id file: " + ex);
                key_id = 0;
            }

            return key_id;
        }

        /// <summary>
        /// Asks the HASP runtime for the id attribute of every visible key. An id is returned only
        /// when exactly one key answers. With no key, two keys, a non-OK status or any exception,
        /// the result is 0, which callers treat as "no id".
        /// </summary>
        public static int GetHardwareKeyId()
        {
            try
            {
                string info = null;
                HaspStatus hasp_stat = Hasp.GetInfo(
                    @"<?xml version=""1.0"" encoding=""UTF-8"" ?><haspscope/>",
                    @"<?xml version=""1.0"" encoding=""UTF-8"" ?>" +
                    @"<haspformat root=""haspscope"">" +
                    @"    <hasp>" +
                    @"        <attribute name=""id"" />" +
                    @"    </hasp>" +
                    @"</haspformat>" +
                    @"", EzVendorcode, ref info);
                if (hasp_stat != HaspStatus.StatusOk)
                {
                    Debug.WriteLine(hasp_stat);
                    return 0;
                }

                XElement el = XElement.Parse(info);
                // Query is deferred; Count and FirstOrDefault below each run it again over the
                // parsed XML.
                IEnumerable<int> ids = el.Descendants("hasp").Select(item => (int) item.Attribute("id"));
                if (ids.Count() == 1)
                    return ids.FirstOrDefault();
            }
            catch
            {
                // ignored
            }

            return 0;
        }

        /// <summary>
        /// Same query as GetHardwareKeyId, and it returns the pair {id, uses}. The uses value stays
        /// 0 unless exactly one key element carries it. Any failure, or a number of keys other than
        /// one, returns null.
        /// </summary>
        int[] GetHardwareKeyIdAndAppUses()
        {
            int key_id;
            int appUsesCounter = 0;
            try
            {
                string info = null;
                HaspStatus hasp_stat = Hasp.GetInfo(
                    @"<?xml version=""1.0"" encoding=""UTF-8"" ?><haspscope/>",
                    @"<?xml version=""1.0"" encoding=""UTF-8"" ?>" +
                    @"<haspformat root=""haspscope"">" +
                    @"    <hasp>" +
                    @"        <attribute name=""id"" />" +
                    @"    </hasp>" +
                    @"</haspformat>" +
                    @"", EzVendorcode, ref info);
                if (hasp_stat != HaspStatus.StatusOk)
                {
                    Debug.WriteLine(hasp_stat);
                    return null;
                }

                XElement el = XElement.Parse(info);
                IEnumerable<int> uses = el.Descendants("hasp").Select(item => (int) item.Attribute("uses"));
                if (uses.Count() == 1)
                    appUsesCounter = uses.FirstOrDefault();
                IEnumerable<int> ids = el.Descendants("hasp").Select(item => (int) item.Attribute("id"));
                if (ids.Count() == 1)
                {
                    key_id = ids.FirstOrDefault();
                    return new[] {key_id, appUsesCounter};
                }
            }
            catch
            {
                // ignored
            }

            return null;
        }


        /// <summary>
        /// Runs when the garbage collector finalizes the object, not at a known time. It closes any
        /// session and stops any running timer.
        /// </summary>
        ~EzKey()
        {
            _hasp?.Logout();
            _keyTimer?.Stop();
        }

        /// <summary>
        /// Picks the login path from the current KeyType. A value outside the enum throws.
        /// </summary>
        LoginStatusType Login()
        {
            switch (KeyType)
            {
                case EzKeyType.Default:
                    return DefaultLogin();
                case EzKeyType.Hardware:
                    return HardwareLogin();
                case EzKeyType.Software:
                    return SoftwareLogin();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Falls back to the software license only when the dongle reports KeyMissing. A locked
        /// dongle or a missing HASP runtime is returned as it is. After a fallback, KeyType is
        /// Software.
        /// </summary>
        LoginStatusType DefaultLogin()
        {
            LoginStatusType lst = HardwareLogin();
            if (lst == LoginStatusType.KeyMissing)
            {
                return SoftwareLogin();
            }

            return lst;
        }



        /// <summary>
        /// KeyType is set before reading so that the private ReadDataFromKey takes its dongle
        /// branch. Any earlier session is logged out first, and the new one stays in _hasp for
        /// later reads and writes. InvalidFeature means no matching key, containers missing means
        /// the runtime is absent, and every other status counts as Locked.
        /// </summary>
        LoginStatusType HardwareLogin()
        {
            KeyType = EzKeyType.Hardware;
            if (_hasp != null)
            {
                _hasp.Logout();
            }

            _hasp = new Hasp();
            HaspStatus hasp_stat = _hasp.Login(EzVendorcode);
            if (hasp_stat == HaspStatus.StatusOk)
            {
                // The status this read returns is not kept. Only the KeyData it sets is used.
                ReadDataFromKey();
                KeyType = EzKeyType.Hardware;
                return LoginStatusType.LoggedIn;
            }
            else if (hasp_stat == HaspStatus.InvalidFeature)
            {
                KeyData = null;
                return LoginStatusType.KeyMissing;
            }
            else if (hasp_stat == HaspStatus.HaspContainersMissing)
            {
                KeyData = null;
                return LoginStatusType.HaspDllBrokenOrMissing;
            }
            else
            {
                KeyData = null;
                return LoginStatusType.Locked;
            }
        }

        /// <summary>
        /// Needs the license file to exist before reading. Only Ok and the two near-expiry statuses
        /// count as logged in. Any other read result means Locked, and a missing file means
        /// KeyMissing.
        /// </summary>
        LoginStatusType SoftwareLogin()
        {
            KeyType = EzKeyType.Software;
            var softwareLicensePath = Path.Combine(License_Directory(), CalvoMex.Data.Settings.SoftwareLicenseFilename);
            if (File.Exists(softwareLicensePath))
            {
                KeyStatus = ReadDataFromKey();
                if (keyStatus == EzKeyStatus.Ok || keyStatus == EzKeyStatus.TimeNearExpire ||
                    keyStatus == EzKeyStatus.UseNearExpired)
                {
                    return LoginStatusType.LoggedIn;
                }

                return LoginStatusType.Locked;
            }
            else
            {
                KeyStatus = EzKeyStatus.CannotReadLicense;
                return LoginStatusType.KeyMissing;
            }
        }

        /// <summary>
        /// With no data it returns the argument unchanged. Once started it returns true at once.
        /// The use counter is raised only in memory; nothing is written here. A time license also
        /// starts the refresh timer. A null or unknown license type throws.
        /// </summary>
        public bool StartDrm(bool drmIsStarted)
        {
            if (KeyData == null) return drmIsStarted;
            if (Key_DrmIsStarted == true) return Key_DrmIsStarted;

            if (AppUsesCounterIncreased == false)
            {
                KeyData.TracingInfo.CurrentAppUsages = KeyData.TracingInfo.CurrentAppUsages + 1;
                AppUsesCounterIncreased = true;
                System.Console.WriteLine("Current AppUsages is increased");
                Logger.Log("Current AppUsages is increased", LogType.Info);
            }

            switch (KeyData?.LicenseData?.LicType)
            {
                case LicenseType.Default:
                case LicenseType.Permanent:
                    break;
                case LicenseType.Time:
                    StartTimer();
                    break;
                case LicenseType.Use:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            Key_DrmIsStarted = true;
            return true;
        }

        /// <summary>
        /// Default and Hardware kinds try dongle memory first. Data read from the dongle resolves
        /// the kind to Hardware and returns true. A dongle that opens but holds no data gives
        /// EmptyKey and returns false. Every other dongle outcome, and every Software request,
        /// falls through to the files, which replace all out values.
        /// </summary>
        public static bool ReadDataFromKey(ref EzKeyType pKeyType, out EzKeyData pKeyData, out int pDeviceId, out LoginStatusType pLoginStatus, ref bool _key_DrmIsStarted)
        {
            if (pKeyType == EzKeyType.Default || pKeyType == EzKeyType.Hardware)
            {
                ReadKeyDataFromHaspMemory(out pKeyData, out pDeviceId, out pLoginStatus);
                if (pLoginStatus == LoginStatusType.LoggedIn && pKeyData != null)
                {
                    pKeyType = EzKeyType.Hardware;
                    _key_DrmIsStarted = false;
                    return true;
                }

                if (pLoginStatus == LoginStatusType.LoggedIn && pKeyData == null)
                {
                    pLoginStatus = LoginStatusType.EmptyKey;
                    pKeyType = EzKeyType.Hardware;
                    _key_DrmIsStarted = false;
                    return false;
                }
            }

            // This path returns true even when the files give no data; the login status is what
            // tells the caller.
            pKeyData = ReadKeyDataFromFiles(out pDeviceId, out pLoginStatus);
            pKeyType = EzKeyType.Software;
            _key_DrmIsStarted = false;
            return true;
        }


        /// <summary>
        /// Opens a short-lived session of its own, separate from _hasp. The id comes from a
        /// separate GetHardwareKeyId query. If memory cannot be read, it returns InvalidMemory with
        /// LoggedIn and no data, which ReadDataFromKey turns into EmptyKey. In that case the device
        /// id stays 0.
        /// </summary>
        public static HaspStatus ReadKeyDataFromHaspMemory(out EzKeyData pKeyData, out int pDeviceId,
            out LoginStatusType pLoginStatus)
        {
            var _hasp_tmp = new Hasp();
            HaspStatus hasp_stat = _hasp_tmp.Login(EzVendorcode);
            pKeyData = null;
            pDeviceId = 0;
            if (hasp_stat == HaspStatus.StatusOk)
            {
                pLoginStatus = LoginStatusType.LoggedIn;
                int keyId = EzKey.GetHardwareKeyId();
                string text = DRM_Utils.ReadHaspMemory(ref _hasp_tmp);
                if (text == null) return HaspStatus.InvalidMemory;
                pDeviceId = keyId;
                pKeyData = EzKeyConverter.String2KeyData(text);
            }
            else if (hasp_stat == HaspStatus.HaspContainersMissing)
            {
                pLoginStatus = LoginStatusType.HaspDllBrokenOrMissing;
            }
            else if (hasp_stat == HaspStatus.InvalidFeature)
            {
                pLoginStatus = LoginStatusType.KeyMissing;
            }
            else
            {
                pLoginStatus = LoginStatusType.Locked;
            }

            _hasp_tmp.Logout();

            return hasp_stat;
        }

        /// <summary>
        /// Each step depends on the one before. With no device id the result is KeyMissing. If the
        /// license cannot be decoded for that id the result is EmptyKey. If the V2C text gives no
        /// key data the result is KeyMissing. Only on success is the tracing file read and attached
        /// to the data.
        /// </summary>
        public static EzKeyData ReadKeyDataFromFiles(out int pDeviceId, out LoginStatusType pLoginStatus)
        {
            LoginStatusType _key_login_status;
            DRM_Utils.ReadDeviceIdFile(out _key_login_status, out pDeviceId);
            if (pDeviceId == 0)
            {
                pLoginStatus = LoginStatusType.KeyMissing;
                return null;
            }

            SoftwareLicense swLic = DRM_Utils.ReadSoftwareLicenseFile();
            string info = DRM_Utils.GetKeyDataFromKey(pDeviceId, swLic);
            if (info == null)
            {
                pLoginStatus = LoginStatusType.EmptyKey;
                return null;
            }

            EzKeyData kData = EzKeyData.GetKeyData(V2CData.GetLicenseData(info));

            if (kData != null)
            {
                kData.TracingInfo = DRM_Utils.ReadTracingFile();
                pLoginStatus = LoginStatusType.LoggedIn;
                return kData;
            }

            pLoginStatus = LoginStatusType.KeyMissing;
            return null;
        }

        /// <summary>
        /// A KeyMissing status clears the data without reading anything. A hardware read uses the
        /// _hasp session, so HardwareLogin must have opened it first. A software read decodes the
        /// license with DeviceId, which can trigger its lazy lookup. Data that is present but does
        /// not parse gives DataCorrupt.
        /// </summary>
        EzKeyStatus ReadDataFromKey()
        {
            if (KeyStatus == EzKeyStatus.KeyMissing)
            {
                KeyData = null;
                return KeyStatus;
            }
            else
            {
                string info;
                if (KeyType == EzKeyType.Hardware)
                {
                    info = DRM_Utils.ReadHaspMemory(ref _hasp);
                    if (info == null || info == "") return EzKeyStatus.EmptyKey;
                    KeyData = EzKeyData.GetKeyData(info);
                    if (KeyData != null)
                    {
                        return EzKeyStatus.Ok;
                    }
                }
                else
                {
                    // This local hides the softwareLicense field, so the field is not updated by
                    // this read.
                    var softwareLicense = DRM_Utils.ReadSoftwareLicenseFile();
                    if (softwareLicense == null)
                    {
                        return EzKeyStatus.CannotReadLicense;
                    }
                    else
                    {
                        info = DRM_Utils.GetKeyDataFromKey(DeviceId, softwareLicense);
                        KeyData = EzKeyData.GetKeyData(info);
                        if (KeyData != null)
                        {
                            return EzKeyStatus.Ok;
                        }
                    }
                }

                return EzKeyStatus.DataCorrupt;
            }
        }






        /// <summary>
        /// Runs the assignment on the WPF dispatcher thread. Invoke blocks until it is done, so the
        /// call can be made from timer or other background threads.
        /// </summary>
        public void SetEzKeyStatus(EzKeyStatus _keyStatus)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                KeyStatus = _keyStatus;
            });
        }

        /// <summary>
        /// Login problems take priority over license checks. Locked maps to Locked, a missing
        /// runtime to KeyMissing, and EmptyKey to EmptyKey. Any other state except LoggedIn or
        /// Undefined, such as BadData, also maps to KeyMissing. Undefined is let through on purpose
        /// so ImportKeyData can reset the login status and get a fresh data check.
        /// </summary>
        public void UpdateKeyStatus()
        {
            if (LoginStatus == LoginStatusType.Locked)
            {
                KeyStatus = EzKeyStatus.Locked;
            }
            else if (LoginStatus == LoginStatusType.HaspDllBrokenOrMissing)
            {
                KeyStatus = EzKeyStatus.KeyMissing;
            }
            else if (LoginStatus == LoginStatusType.EmptyKey)
            {
                KeyStatus = EzKeyStatus.EmptyKey;
            }
            else if (LoginStatus != LoginStatusType.LoggedIn && LoginStatus != LoginStatusType.Undefined)
            {
                KeyStatus = EzKeyStatus.KeyMissing;
            }
            else
            {
                if (KeyData == null)
                {
                    KeyStatus = EzKeyStatus.EmptyKey;
                    return;
                }

                // Clearing the id makes the next DeviceId read look it up again from the dongle or
                // the file.
                DeviceId = 0;
                KeyStatus = CheckKeyData();
            }
        }

        /// <summary>
        /// The order of checks matters. Tampering is tested before expiry, and each "expired" test
        /// comes before its "near" test. For use licenses with 100 allowed uses: 101 used gives
        /// UseExpired, 95 gives UseNearExpired because 105 &gt; 100, and 90 gives Ok. Permanent and
        /// Default licenses always pass.
        /// </summary>
        public EzKeyStatus CheckKeyData()
        {
            if (KeyData == null) return EzKeyStatus.KeyMissing;
            // A recorded last known time later than the current UTC clock is treated as corrupt
            // data.
            if (Key_LicType == LicenseType.Time && KeyData.TracingInfo.LastKnownTime > DateTime.UtcNow)
            {
                return EzKeyStatus.DataCorrupt;
            }

            if (Key_LicType == LicenseType.Use && KeyData.TracingInfo.CurrentAppUsages > KeyData.LicenseData.AppUsages)
            {
                return EzKeyStatus.UseExpired;
            }

            if (Key_LicType == LicenseType.Use &&
                KeyData.TracingInfo.CurrentAppUsages + 10 > KeyData.LicenseData.AppUsages)
            {
                return EzKeyStatus.UseNearExpired;
            }

            // Expiry is compared with today's UTC date. A license that expires today is not
            // expired, and since today is less than 30 days before the expiry date it is reported
            // as TimeNearExpire.
            if (Key_LicType == LicenseType.Time && KeyData.LicenseData.ExpirationDate < DateTime.UtcNow.Date)
            {
                return EzKeyStatus.TimeExpired;
            }

            if (Key_LicType == LicenseType.Time && KeyData.LicenseData.ExpirationDate < DateTime.UtcNow.Date.AddDays(30))
            {
                return EzKeyStatus.TimeNearExpire;
            }

            return EzKeyStatus.Ok;
        }


        /// <summary>
        /// Called from the timer's Elapsed event, which runs on a thread-pool thread. It changes
        /// the data object in place.
        /// </summary>
        void OnTimedEvent(Object source, ElapsedEventArgs e, ref EzKeyData pKeyData, TimeSpan ts)
        {
            pKeyData.TracingInfo.LastKnownTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Writes the current KeyData to the dongle or the license file using the no-argument
        /// overload.
        /// </summary>
        private static void OnTimedWriteToKey(Object _source, ElapsedEventArgs _e, EzKey _key)
        {
            _key.WriteToKey();
        }

        /// <summary>
        /// Hardware keys get the header plus the whole serialized data written to dongle memory
        /// through the open _hasp session. Software keys get a new license file built from DeviceId
        /// and the license data only; tracing info is not written on this path. Only an exception
        /// returns Failed, because the HASP status is checked only by a debug-build assert.
        /// </summary>
        public UpdateStatus WriteToKey(EzKeyData pDataToKey = null)
        {
            if (pDataToKey != null)
            {
                KeyData = pDataToKey;
            }


            try
            {
                if (KeyType == EzKeyType.Hardware)
                {
                    string msg = EzKeyHeader + KeyData.ToString();


                    HaspStatus hasp_stat = DRM_Utils.WriteHaspMemory(_hasp, msg);
                    Debug.Assert(hasp_stat == HaspStatus.StatusOk, " HaspStatus >> " + hasp_stat + " <<");
                }
                else
                {
                    softwareLicense = new SoftwareLicense(DeviceId, KeyData.LicenseData.ToString());
                    DRM_Utils.WriteSoftwareLicense(softwareLicense);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                return UpdateStatus.Failed;
            }

            return UpdateStatus.Success;
        }

        /// <summary>
        /// Needs KeyData to be loaded. An unresolved Default kind is written as Software. The
        /// software path writes the argument itself to the tracing file, even when it is null.
        /// </summary>
        public UpdateStatus WriteToKey(TracingInformation _tracingInfo)
        {
            if (_tracingInfo != null)
            {
                KeyData.TracingInfo = _tracingInfo;
            }

            try
            {
                if (KeyType == EzKeyType.Default) KeyType = EzKeyType.Software;
                if (KeyType == EzKeyType.Hardware)
                {
                    // Hasp::Write() doesn't work properly, so writing the entire data structure instead
                    WriteToKey(KeyData);
                }
                else if (KeyType == EzKeyType.Software)
                {
                    DRM_Utils.WriteTracingFile(_tracingInfo);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                return UpdateStatus.Failed;
            }

            return UpdateStatus.Success;
        }

        /// <summary>
        /// Needs KeyData to be loaded. A license object that is already cached is written as it is.
        /// A new one is built from DeviceId and the given data only when nothing is cached.
        /// </summary>
        public UpdateStatus WriteToKey(V2CData _V2CData)
        {
            if (_V2CData != null)
            {
                KeyData.LicenseData = _V2CData;
            }

            try
            {
                if (KeyType == EzKeyType.Default) KeyType = EzKeyType.Software;
                if (KeyType == EzKeyType.Hardware)
                {
                    // Hasp::Write() doesn't work properly, so writing the entire data structure instead
                    WriteToKey(KeyData);
                }
                else if (KeyType == EzKeyType.Software)
                {
                    if (softwareLicense == null)
                    {
                        softwareLicense = new SoftwareLicense(DeviceId, _V2CData);
                    }

                    DRM_Utils.WriteSoftwareLicense(softwareLicense);
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e);
                return UpdateStatus.Failed;
            }

            return UpdateStatus.Success;
        }


        /// <summary>
        /// Both ToString overloads need KeyData to be non-null, or they throw a
        /// NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            return KeyData.ToString(false);
        }

        public string ToString(bool doFormat)
        {
            return KeyData.ToString(doFormat);
        }

        /// <summary>
        /// Builds the C2V text from the license data behind the header and encrypts it with the
        /// vendor code. It returns null if encryption throws.
        /// </summary>
        public string ExportC2V()
        {
            string data = EzKeyHeader + new C2VData(KeyData.LicenseData).ToString();
            return Encrypt(data, EzVendorcode);
        }

        public static string ExportKeyData(EzKeyData pKeyData)
        {
            // Concatenation calls pKeyData's ToString. A null argument produces the header on its
            // own before encryption.
            string data = EzKeyHeader + pKeyData;
            string enc = Encrypt(data, EzVendorcode);
            return enc;
        }

        /// <summary>
        /// Keeps a snapshot first so it can restore the old data if the write fails. The incoming
        /// tracing info is replaced with the current one, then stamped with the current time. After
        /// writing, the login status is reset to Undefined, so UpdateKeyStatus re-runs
        /// CheckKeyData. The key kind and id are then taken from the new license data.
        /// </summary>
        public UpdateStatus ImportKeyData(EzKeyData pKeyData)
        {
            EzKeyData tmpKeyData = null;
            if (KeyData != null)
            {
                tmpKeyData = new EzKeyData(KeyData);
            }

            if (pKeyData == null)
            {
                Debug.WriteLine("Data from v2c are bad");
                return UpdateStatus.BadV2C;
            }

            // Reading DeviceId here can trigger its lazy lookup, so the comparison is against the
            // current key's real id.
            if (pKeyData.LicenseData.KeyId != DeviceId)
            {
                Debug.WriteLine("Key Id from new V2C doesn't match this key");
                return UpdateStatus.MismatchedKeyId;
            }

            if (tmpKeyData != null)
            {
                pKeyData.SetTracingInfo(tmpKeyData);
            }

            pKeyData.TracingInfo.LastKnownTime = DateTime.UtcNow;
            KeyData = pKeyData;
            UpdateStatus res = WriteToKey(pKeyData);
            if (res == UpdateStatus.Failed)
            {
                Debug.WriteLine("Couldn't write to key");
                KeyData = tmpKeyData;
                return UpdateStatus.Failed;
            }

            LoginStatus = LoginStatusType.Undefined;
            keyStatus = EzKeyStatus.Ok;
            UpdateKeyStatus();
            // These are set after UpdateKeyStatus because that method sets DeviceId to 0 on its
            // logged-in path.
            KeyType = KeyData.LicenseData.EzKeyType;
            DeviceId = KeyData.LicenseData.KeyId;
            return UpdateStatus.Success;
        }

        /// <summary>
        /// Removes the first header-length characters without checking what they are, so call
        /// HasValidHeader first. For example, "EzKeyABC" becomes "ABC". A string shorter than the
        /// header makes Substring throw.
        /// </summary>
        public static string StripHeader(string m)
        {
            string header = EzKeyHeader;
            string outm = m.Substring(header.Length, m.Length - header.Length);
            return outm;
        }

        /// <summary>
        /// Returns null when decryption fails. Empty parts are kept, so with separator S the text
        /// "12SS3" splits into "12", "" and "3".
        /// </summary>
        public static string[] DecryptAndSplit(string encryptedMessage, string key, string[] stringSeparator)
        {
            string line = Decrypt(encryptedMessage, key);
            if (line != null)
            {
                string[] tmp = line.Split(stringSeparator, StringSplitOptions.None);
                return tmp;
            }

            return null;
        }

        /// <summary>
        /// Exceptions are swallowed and logged to debug output, so callers must handle a null
        /// result.
        /// </summary>
        public static string Decrypt(string encryptedMessage, string key)
        {
            try
            {
                return Crypto.DecryptStringAES(encryptedMessage, key);
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("Cannot decrypt: " + ex);
                return null;
            }
        }

        /// <summary>
        /// Same behaviour as Decrypt: a failure gives null, not an exception.
        /// </summary>
        public static string Encrypt(string m, string key)
        {
            try
            {
                return Crypto.EncryptStringAES(m, key);
            }
            catch (System.Exception ex)
            {
                Debug.WriteLine("Cannot encrypt: " + ex);
                return null;
            }
        }

        /// <summary>
        /// The buffer must be strictly longer than the header, so the header on its own fails. The
        /// match is ordinal and case-sensitive. A null buffer throws.
        /// </summary>
        public static bool HasValidHeader(string buf)
        {
            if ((buf.Length > EzKeyHeader.Length) &&
                (buf.Substring(0, EzKeyHeader.Length).Equals(EzKeyHeader)))
            {
                return true;
            }

            return false;
        }

        public void StartTimer()
        {
            StartTimer(timerInterval);
        }

        /// <summary>
        /// AutoReset makes the timer fire repeatedly, and setting Enabled starts it. The handler
        /// captures the object KeyData refers to at this moment, so replacing KeyData later leaves
        /// the timer stamping the earlier object. The Timer constructor throws if the interval is
        /// not greater than zero or exceeds int.MaxValue milliseconds.
        /// </summary>
        public void StartTimer(TimeSpan ts)
        {
            timerInterval = ts;
            _keyTimer = new System.Timers.Timer(ts.TotalMilliseconds);
            _keyTimer.AutoReset = true;
            _keyTimer.Enabled = true;
            EzKeyData tmpKeyData = KeyData;
            _keyTimer.Elapsed +=
                (sender, e) => OnTimedEvent(sender, e, ref tmpKeyData, timerInterval);
            KeyData = tmpKeyData;
        }

        /// <summary>
        /// Needs StartTimer to have run first, or _keyTimer is null and this throws.
        /// </summary>
        public void StopTimer()
        {
            _keyTimer.Stop();
        }
    }
}
