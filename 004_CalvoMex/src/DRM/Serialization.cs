/*
 * Defines the license data model and its conversions to and from JSON and encrypted text. C2VData
 * holds key identity, V2CData adds the license terms, and EzKeyData pairs a V2CData with
 * TracingInformation for run-time usage. EzKeyConverter works on text: it decrypts with the vendor
 * code, checks and strips EzKeyHeader, then deserializes JSON with Newtonsoft. The copy
 * constructors create new collections, but V2CData's Licenses copy shares the inner lists with its
 * source. EzKeyData equality compares license terms only, and allows five minutes of drift in
 * ExpirationDate.
 */
using System;
using System.Collections.Generic;
using CalvoMex;
using CalvoMex.Utils;
using Newtonsoft.Json;

namespace CalvoMex.DRM
{
    public class EzKeyConverter
    {
        /// <summary>
        /// Encrypts the header plus compact V2CData JSON, the form V2CToEzKeyData reads back.
        /// </summary>
        public static string EzKeyDataToV2C(V2CData data)
        {
            return EzKey.Encrypt(EzKey.EzKeyHeader + data.ToString(), EzKey.EzVendorcode);
        }
        
        /// <summary>
        /// The payload is bare V2CData JSON, so the returned EzKeyData gets fresh
        /// TracingInformation.
        /// </summary>
        public static EzKeyData V2CToEzKeyData(string _V2C)
        {
            string dataStr = EzKey.Decrypt(_V2C, EzKey.EzVendorcode);
            // A header mismatch returns null.
            if (!EzKey.HasValidHeader(dataStr))
                return null;  //Incorrect key file or data has been editted
            //Clean ".v2c" content and get V2CData object
            dataStr = EzKey.StripHeader(dataStr);

            try
            {
                return EzKeyData.GetKeyData(V2CData.GetLicenseData(dataStr));
            }
            catch
            {
                // An exception escaping the parse gives an empty EzKeyData instead of null.
                // Malformed JSON is already turned into null inside GetLicenseData, so it returns
                // null rather than landing here.
                return new EzKeyData();
            }
        }

        /// <summary>
        /// Decrypts and then follows the String2KeyData path. The caller sees header or parse
        /// failures as null.
        /// </summary>
        public static EzKeyData EncryptedString2KeyData(String str)
        {
            string strData = EzKey.Decrypt(str, EzKey.EzVendorcode);
            return String2KeyData(strData);
        }
        /// <summary>
        /// Takes plaintext, meaning header plus full EzKeyData JSON with both the license and
        /// tracing parts. EzKeyManager passes key memory or license text here.
        /// </summary>
        public static EzKeyData String2KeyData(String str)
        {
            if (!EzKey.HasValidHeader(str))
                return null;  //Incorrect key file or data has been editted
                //Clean ".v2c" content and get V2CData object
            str = EzKey.StripHeader(str);

            try
            {
                return EzKeyData.GetKeyData(str);
            }
            catch
            {
                // GetKeyData catches its own parse errors and returns null, so this empty object
                // appears only for other exceptions.
                return new EzKeyData();
            }
        }
    }


    public class EzKeyData
    {
        public V2CData LicenseData;
        public TracingInformation TracingInfo;

        public EzKeyData()
        {
            LicenseData = new V2CData();
            TracingInfo = new TracingInformation();
        }

        /// <summary>
        /// this() builds fresh TracingInformation and a default V2CData, which is then replaced by
        /// a copy of v2cData.
        /// </summary>
        public EzKeyData(V2CData v2cData)
            : this()
        {
            LicenseData = new V2CData(v2cData);
        }

        /// <summary>
        /// Copies both halves. _other.TracingInfo must not be null, since the TracingInformation
        /// copy constructor reads its fields.
        /// </summary>
        public EzKeyData(EzKeyData _other)
            : this(_other.LicenseData)
        {
            TracingInfo = new TracingInformation(_other.TracingInfo);
        }

        /// <summary>
        /// Unlike the other constructors, this keeps tracingInfo by reference instead of copying
        /// it.
        /// </summary>
        public EzKeyData(V2CData v2cData, TracingInformation tracingInfo)
            : this(v2cData)
        {
            TracingInfo = tracingInfo;
        }

        public static EzKeyData GetKeyData(V2CData _V2CData)
        {
            if (_V2CData != null)
                return new EzKeyData(_V2CData);
            return null;
        }

        /// <summary>
        /// JSON "null" yields a null object, and the following dereference throws into the catch,
        /// giving null. A LastKnownTime equal to DateTime.MinValue is replaced with the current UTC
        /// time.
        /// </summary>
        public static EzKeyData GetKeyData(String _json)
        {
            if (_json == null)
                return null;

            try
            {
                EzKeyData data = JsonConvert.DeserializeObject<EzKeyData>(_json);
                if (data.TracingInfo.LastKnownTime == DateTime.MinValue)
                    data.TracingInfo.LastKnownTime = DateTime.UtcNow;
                return data;
            }
            catch
            {
                System.Diagnostics.Debug.WriteLine("EzKeyData: Cannot deserialize value");
                return null;
            }
        }

        public void SetTracingInfo(TracingInformation _tracingInfo)
        {
            TracingInfo = new TracingInformation(_tracingInfo);
        }

        /// <summary>
        /// A null tracing part on _other gives this object fresh, empty tracing state.
        /// </summary>
        public void SetTracingInfo(EzKeyData _other)
        {            
            if (_other.TracingInfo != null)
            {
                SetTracingInfo(_other.TracingInfo);
            }
            else
            {
                SetTracingInfo(new TracingInformation());
            }
        }

        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// Serializes both public fields, LicenseData and TracingInfo.
        /// </summary>
        public string ToString(bool doFormat)
        {
            Formatting format = doFormat ? Formatting.Indented : Formatting.None;

            string JSONstr = JsonConvert.SerializeObject(this, format);

            return JSONstr;
        }

        /// <summary>
        /// For example, Hardware with KeyId 42 gives "HW-42", Software gives "SW-42", and Default
        /// gives "?".
        /// </summary>
        public String KeyId_string() {
            if (this.LicenseData.EzKeyType == EzKey.EzKeyType.Hardware)
                return ("HW-" + this.LicenseData.KeyId.ToString());
            else if (this.LicenseData.EzKeyType == EzKey.EzKeyType.Software) 
                return ("SW-" + this.LicenseData.KeyId.ToString());
            return ("?");
        }

        /// <summary>
        /// Ignores OrgName, UserName, Email, EzKeyType, AppUsages and all of TracingInfo. The
        /// tolerance is 300000 ms, so expirations at 10:00:00 and 10:04:59 compare equal, while
        /// 10:00:00 and 10:05:01 do not.
        /// </summary>
        public override bool Equals(object obj)
        {
            EzKeyData data = obj as EzKeyData;
            // we need to make ExpirationDate slightly mutable since we serialize it weirdly and have that data saveable
            var tolerance = TimeSpan.FromMinutes(5).TotalMilliseconds;

            return data != null &&
                   LicenseData.CustomerId.Equals(data.LicenseData.CustomerId) &&
                   LicenseData.KeyId.Equals(data.LicenseData.KeyId) &&
                   LicenseData.LicType.Equals(data.LicenseData.LicType) &&
                   LicenseData.InstancesNumber == data.LicenseData.InstancesNumber &&
                   LicenseData.DevicesNumber == data.LicenseData.DevicesNumber &&
                   LicensesEqual(LicenseData.Licenses, data.LicenseData.Licenses) &&
                   TimeEqual(LicenseData.ExpirationDate, data.LicenseData.ExpirationDate, tolerance);
        }

        /// <summary>
        /// Uses the absolute difference, so argument order does not matter.
        /// </summary>
        private bool TimeEqual(DateTime d1, DateTime d2, double toleranceInMilliseconds)
        {
            var epsilon = Math.Abs((d1 - d2).TotalMilliseconds);
            return (epsilon <= toleranceInMilliseconds);
        }
        /// <summary>
        /// The same reference, including both null, counts as equal. Otherwise the equal counts
        /// plus every key of a being found in b ensure identical key sets, and each pair of lists
        /// is then compared with ScrambledEquals.
        /// </summary>
        private static bool LicensesEqual(Dictionary<Product, List<int>> a, Dictionary<Product, List<int>> b)
        {
            if (a == b) return true;
            if (a == null || b == null) return false;
            if (a.Count != b.Count) return false;
            foreach (var kv in a)
            {
                if (!b.ContainsKey(kv.Key)) return false;
                if (!SeveralUtils.ScrambledEquals(kv.Value, b[kv.Key])) return false;
            }
            return true;            
        }

        /// <summary>
        /// Assigns a new empty dictionary, so anything still holding the old one keeps its
        /// contents.
        /// </summary>
        public void RemoveAllLicenses()
        {
            this.LicenseData.Licenses = new Dictionary<Product, List<int>>(); 
        }
    }

    /// <summary>
    /// Run-time usage state kept alongside the license terms.
    /// </summary>
    public class TracingInformation
    {
        //Instance that starts now        
        public int CurrentAppUsages;

        //Control Variables
        public DateTime LastKnownTime;
        /// <summary>
        /// Start times are Int64 values. This class keeps them in lists but does not enforce
        /// uniqueness or order.
        /// </summary>
        public List<Int64> WorkingApps;           //List of working app startTimes
        public List<Int64> WaitingLineApps;       //List of apps startTimes in waiting line
        public List<KeyValuePair<Int64,string>> ConnectedDevices;  //List of connected deviceIds (TB_id or ZQ_uid)
        public List<KeyValuePair<Int64, string>> WaitingLineDevices; //List of connected deviceIds on waiting line (TB_id or ZQ_uid);

        /// <summary>
        /// Every list starts empty and never null, and LastKnownTime starts at the current UTC
        /// time.
        /// </summary>
        public TracingInformation()
        {
            LastKnownTime = DateTime.UtcNow;
            CurrentAppUsages = 0;
            WorkingApps = new List<long>();
            WaitingLineApps = new List<long>();
            ConnectedDevices = new List<KeyValuePair<long, string>>();
            WaitingLineDevices = new List<KeyValuePair<long, string>>();
        }

        /// <summary>
        /// The same start time goes into both the working list and the waiting list.
        /// </summary>
        public TracingInformation(Int64 _appStartTime): this()
        {            
            WorkingApps.Add(_appStartTime);
            WaitingLineApps.Add(_appStartTime);
        }

        public TracingInformation(int _currentAppUsages, DateTime _lastKnownTime):this()
        {
            CurrentAppUsages = _currentAppUsages;
            LastKnownTime = _lastKnownTime;
        }

        /// <summary>
        /// Lists are rebuilt so that changing the copy leaves _other unchanged. A null list in
        /// _other keeps the empty list created by this(). _other itself must not be null.
        /// </summary>
        public TracingInformation(TracingInformation _other):this()
        {            
            CurrentAppUsages = _other.CurrentAppUsages;
            LastKnownTime = _other.LastKnownTime;
            if (_other.WorkingApps != null)
            {
                WorkingApps = new List<Int64>(_other.WorkingApps);
            }
            if (_other.WaitingLineApps != null)
            {
                WaitingLineApps = new List<Int64>(_other.WaitingLineApps);
            }
            if (_other.ConnectedDevices != null)
            {
                foreach (var kvp in _other.ConnectedDevices)
                {
                    ConnectedDevices.Add(new KeyValuePair<Int64, string>(kvp.Key, kvp.Value));
                }
            }
            if (_other.WaitingLineDevices != null)
            {
                foreach (var kvp in _other.WaitingLineDevices)
                {
                    WaitingLineDevices.Add(new KeyValuePair<Int64, string>(kvp.Key, kvp.Value));
                }
            }
        }

        /// <summary>
        /// _keyData.TracingInfo must not be null.
        /// </summary>
        public TracingInformation(EzKeyData _keyData)
            : this(_keyData.TracingInfo)
        { }

    }

    /// <summary>
    /// License terms layered on top of the key identity fields in C2VData.
    /// </summary>
    public class V2CData : C2VData
    {
        //License Information
        public LicenseType LicType;
        public DateTime ExpirationDate;
        /// <summary>
        /// Maps each Product to a list of ints. The parameterless constructor makes it empty, but
        /// other constructors can leave it null.
        /// </summary>
        public Dictionary<Product, List<int>> Licenses { get; set; }

        //Return updated instances
        public int AppUsages;

        public int InstancesNumber;

        public int DevicesNumber;

        /// <summary>
        /// Defaults are one instance, one app usage, zero devices, and expiry five minutes after
        /// construction.
        /// </summary>
        public V2CData() : base()
        {
            LicType = LicenseType.Default;
            Licenses = new Dictionary<Product, List<int>>();
            DevicesNumber = 0;
            InstancesNumber = 1;            
            AppUsages = 1;
            ExpirationDate = DateTime.UtcNow.AddMinutes(5);
        }

        /// <summary>
        /// The base call chains to the C2VData constructors, not to V2CData(), so Licenses stays
        /// null when _other.Licenses is null.
        /// </summary>
        public V2CData(V2CData _other) : base(_other)
        {
            LicType = _other.LicType;
            ExpirationDate = _other.ExpirationDate;
            AppUsages = _other.AppUsages;
            InstancesNumber = _other.InstancesNumber;
            DevicesNumber = _other.DevicesNumber;
            if (_other.Licenses != null)
            {
                // A shallow copy: the inner List<int> objects are shared, so adding to one key's
                // list shows up in both objects.
                Licenses = new Dictionary<Product, List<int>>(_other.Licenses);
            }
        }

        public V2CData(EzKeyData _keyData)
            : this(_keyData.LicenseData)
        {
        }

        public V2CData(EzKey.EzKeyType ezKeyType,
                       int keyId,
                       string orgName,
                       string userName,
                       string email,
                       int customerId = 0,
                       LicenseType licType = LicenseType.Default,
                       DateTime? expirationDate = null,
                       int appUsages = 1,
                       int instancesNumber = 1,
                       int devicesNumber = 0,
                       Dictionary<Product, List<int>> licenses = null)
            : base(ezKeyType, keyId, orgName, userName, email, customerId)
        {
            this.LicType = licType;
            // With no expirationDate given, the expiry here is DateTime.MinValue, unlike the
            // parameterless constructor's now plus five minutes.
            if (expirationDate.HasValue)
                this.ExpirationDate = expirationDate.Value;
            else
                this.ExpirationDate = DateTime.MinValue;
            this.AppUsages = appUsages;
            this.InstancesNumber = instancesNumber;
            this.DevicesNumber = devicesNumber;
            // A null licenses argument leaves Licenses null, not empty.
            if (licenses != null)
                this.Licenses = new Dictionary<Product, List<int>>(licenses);

        }
        
        public override string ToString()
        {
            return ToString(false);
        }

        public override string ToString(bool doFormat)
        {
            Formatting format = doFormat ? Formatting.Indented : Formatting.None;
            string JSONstr = JsonConvert.SerializeObject(this, format);

            return JSONstr;
        }

        /// <summary>
        /// Returns null on null input and on any deserialization failure.
        /// </summary>
        public static V2CData GetLicenseData(String _json)
        {
            if (_json == null)
                return null;

            try
            {
                V2CData data = JsonConvert.DeserializeObject<V2CData>(_json);
                return data;
            }
            catch
            {
                System.Diagnostics.Debug.WriteLine("V2CData: Cannot deserialize value");
                return null;
            }            
        }
    }


    /// <summary>
    /// Key identity fields. PropertyChanged is raised only by explicit calls to OnPropertyChanged,
    /// never by assigning the public fields.
    /// </summary>
    public class C2VData 
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        public void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        //Key Information
        public EzKey.EzKeyType EzKeyType;
        public int KeyId;
        public int CustomerId;
        public string OrgName;
        public string UserName;                
        public string Email;

        /// <summary>
        /// KeyId and CustomerId stay 0, and the strings start empty rather than null.
        /// </summary>
        public C2VData()
        {
            EzKeyType = EzKey.EzKeyType.Default;

            OrgName = UserName = Email = "";
        }

        public C2VData(EzKey.EzKeyType _ezKeyType, int _keyId, string _orgName, string _userName, string _email, int _customerId = 0)
            : this()
        {
            EzKeyType = _ezKeyType;
            KeyId = _keyId;
            CustomerId = _customerId;
            OrgName = _orgName;
            UserName = _userName;
            Email = _email;
        }

        /// <summary>
        /// Copies only the identity fields of the V2CData; the license terms are dropped.
        /// </summary>
        public C2VData(V2CData _V2CData)
            : this(_V2CData.EzKeyType, _V2CData.KeyId, _V2CData.OrgName, _V2CData.UserName, _V2CData.Email, _V2CData.CustomerId)
        {
        }

        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// Virtual so that V2CData can override it.
        /// </summary>
        public virtual string ToString(bool doFormat)
        {
            Formatting format = doFormat ? Formatting.Indented : Formatting.None;
            string JSONstr = JsonConvert.SerializeObject(this, format); 

            return JSONstr;
        }
    }
}
