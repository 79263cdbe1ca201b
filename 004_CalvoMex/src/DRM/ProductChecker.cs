using CalvoMex.Data;
using CalvoMex.Debugging;
using CalvoMex.Extensions;
using CalvoMex.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace CalvoMex.DRM
{
    /// <summary>
    /// This class is used for checking a HASP HL-NET key. It can detect it's presence
    /// and check the data (like license). After that, a calling object can ask whether a certain feature is allowed.
    /// </summary>
    public class ProductChecker
    {
        //SerialNumbers for EZAnything single production
        private static List<string> SerialNumbers = new List<string>();

        /// <summary>
        /// Chooses which entry of the key's license dictionary GetProductFeatures reads, and
        /// whether the device-serial or the app-start-time slot scheme is used.
        /// </summary>
        public Product MyProduct;

        /// <summary>
        /// When true, CheckProductLicense never reports TooManyInstances. Only the second
        /// constructor can set it; MakeCopy always resets it to false.
        /// </summary>
        private bool keyBurnerMode;

        /// <summary>
        /// Set by StartContinuousCheck to a continuation of the loop task, so it completes only
        /// after the loop has exited and logged. It is null until StartContinuousCheck is called.
        /// </summary>
        public Task CheckingTaskFinished;

        /// <summary>
        /// Set by SaveInstanceInKey to a continuation of its background task, so callers can wait
        /// until the registration attempt has finished.
        /// </summary>
        public Task KeySavingingTaskFinished;

        /// <summary>
        /// Identifies this run inside the key. It is stored in WorkingApps/WaitingLineApps and used
        /// as the long half of the device pairs. MakeCopy passes it on, so a copy counts as the
        /// same run.
        /// </summary>
        public long AppStartTime { get; private set; }

        /// <summary>
        /// SaveSerialBeforeInit replaces this object during its takeover loop, and the background
        /// loop reads and writes it, so it can change under any caller.
        /// </summary>
        private EzKey myKey { get; set; }

        /// <summary>
        /// Reports Default when no key object exists instead of throwing.
        /// </summary>
        public EzKey.EzKeyType KeyType
        {
            get
            {
                if (myKey != null)
                    return myKey.KeyType;
                else
                    return EzKey.EzKeyType.Default;
            }
        }

        /// <summary>
        /// Returns 0 when no key object exists. The loop also sets the id to 0 when the key
        /// disappears.
        /// </summary>
        public int DeviceId
        {
            get
            {
                if (myKey != null)
                    return myKey.DeviceId;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Unlike KeyType and DeviceId, this property and the pass-through properties below read
        /// myKey directly, so they need a key object to be set.
        /// </summary>
        public string DeviceId_string
        {
            get
            {
                return myKey.DeviceId_string;
            }
        }

        public int Key_CustomerId
        {
            get
            {
                return myKey.Key_CustomerId;
            }
        }

        public int Key_InstancesNumber
        {
            get
            {
                return myKey.Key_InstancesNumber;
            }
        }
        public int Key_AppUsages
        {
            get
            {
                return myKey.Key_AppUsages;
            }
        }
        public int Key_CurrentAppUsages
        {
            get
            {
                return myKey.Key_CurrentAppUsages;
            }
        }
        public int Key_DevicesNumber
        {
            get
            {
                return myKey.Key_DevicesNumber;
            }
        }
        public string Key_OrgName
        {
            get
            {
                return myKey.Key_OrgName;
            }
        }
        public string Key_UserName
        {
            get
            {
                return myKey.Key_UserName;
            }
        }
        public string Key_Email
        {
            get
            {
                return myKey.Key_Email;
            }
        }
        public string Key_ExpirationDate_string
        {
            get
            {
                return myKey.Key_ExpirationDate_string;
            }
        }
        /// <summary>
        /// Counts days from the last time recorded in the key, not from the current clock. Both
        /// values are truncated to whole days first. For example, an expiry on day 40 with a last
        /// known time on day 31 gives "9".
        /// </summary>
        public string Key_DaysLeft_string
        {
            get
            {
                var days = Math.Round((this.myKey.KeyData.LicenseData.ExpirationDate.Date - this.myKey.KeyData.TracingInfo.LastKnownTime.Date).TotalDays, 0);
                return days.ToString();
            }
        }
        /// <summary>
        /// Licensed usages minus usages counted so far. For example, 100 licensed and 93 used gives
        /// "7". Once the counter passes the limit, the result is negative.
        /// </summary>
        public string Key_RemainingUsages_string
        {
            get
            {
                return (this.myKey.KeyData.LicenseData.AppUsages - this.myKey.KeyData.TracingInfo.CurrentAppUsages).ToString();
            }
        }
        public Dictionary<Product, List<int>> Key_Licenses
        {
            get
            {
                return myKey.Key_Licenses;
            }
        }
        public string Key_Licenses_string
        {
            get
            {
                return myKey.Key_Licenses_string;
            }
        }
        public string Key_LicType_string
        {
            get
            {
                return myKey.Key_LicType_string;
            }
        }
        public LicenseType Key_LicType
        {
            get
            {
                return myKey.Key_LicType;
            }
        }
        public EzKey.EzKeyStatus ProductStatus
        {
            get
            {
                return myKey.KeyStatus;
            }
        }
        public DateTime Key_ExpirationDate
        {
            get
            {
                return myKey.Key_ExpirationDate;
            }
        }
        public DateTime Key_LastKnownTime
        {
            get
            {
                return (myKey.Key_LastKnownTime);
            }
        }
        /// <summary>
        /// Set only by CheckKeyAtStart and read only by the debug assertion that makes
        /// StartContinuousCheck require CheckKeyAtStart to run first.
        /// </summary>
        private bool _productStatusChecked = false;

        /// <summary>
        /// Loop condition for StartContinuousCheck. CheckKeyAtStart sets it to true. Failed startup
        /// cases, StopContinuousCheck, failed slot registration and the finalizer clear it.
        /// </summary>
        private bool _continueCheckingHasp = false;

        /// <summary>
        /// Gates every Debug.Assert in this class. Nothing shown sets it to true.
        /// </summary>
        private bool debugMode = false;

        /// <summary>
        /// Counts passes of the background loop, including passes that found no key.
        /// </summary>
        private int checkerIteration = 0;

        private EzKey.InstancesNumberVerificationStatus _instancesNumberStatus;
        /// <summary>
        /// Undefined makes CheckProductLicense skip its TooManyInstances test. Checked makes the
        /// loop merge key tracing data and defend this run's record. Failed empties
        /// EnabledFeatures.
        /// </summary>
        public EzKey.InstancesNumberVerificationStatus InstancesNumberStatus
        {
            get
            {
                return _instancesNumberStatus;
            }
            set
            {
                // Assigning the same value does nothing. A real change always raises OnKeyChanged,
                // and moving to Failed can raise it a second time through the EnabledFeatures
                // setter.
                if (_instancesNumberStatus != value)
                {
                    _instancesNumberStatus = value;
                    // Reading the property instead of the field may recompute the list when the
                    // cached list is empty.
                    var oldEnabledFeatures = EnabledFeatures;
                    if (_instancesNumberStatus == EzKey.InstancesNumberVerificationStatus.Failed)
                    {
                        EnabledFeatures = new List<int>();
                    }
                    OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(oldEnabledFeatures, EnabledFeatures));
                }
            }
        }

        private List<int> enabledFeatures = new List<int>();
        /// <summary>
        /// The getter is lazy. Whenever the cached list is empty it recomputes through the setter,
        /// so an empty license is recomputed on every read.
        /// </summary>
        public List<int> EnabledFeatures
        {
            get
            {
                if (enabledFeatures.Count == 0)
                {
                    EnabledFeatures = GetProductFeatures();
                }
                return enabledFeatures;
            }
            set
            {
                // The event is raised before the field is replaced, so a handler reading the field
                // during the call still sees the old list.
                if (!SeveralUtils.ScrambledEquals(value, enabledFeatures))
                {
                    OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(enabledFeatures, value));
                    enabledFeatures = value;
                }
            }
        }

        /// <summary>
        /// Triggered when a new license is detected.
        /// </summary>
        public EventHandler<LicenseChangedEventArgs> OnKeyChanged;

        /// <summary>
        /// Passed into each new EzKey and by reference into EzKey.ReadDataFromKey, which can change
        /// its value during the loop.
        /// </summary>
        public bool DrmIsStarted = false;

        /// <summary>
        /// An _appStartTime of 0 means "now". The UTC clock is taken as a Windows file time, the
        /// count of 100-nanosecond ticks since 1601.
        /// </summary>
        public ProductChecker(Product _product = Product.EZAnything, long _appStartTime = 0)
        {
            MyProduct = _product;
            // A key object is always created here, so myKey is set even when no physical key is
            // present.
            myKey = new EzKey(DrmIsStarted);
            if (_appStartTime == 0)
            {
                AppStartTime = DateTime.UtcNow.ToFileTime();
            }
            else
            {
                AppStartTime = _appStartTime;
            }
        }

        /// <summary>
        /// Runs the first constructor, which builds and reads a default key object, and then
        /// replaces that object with the supplied one.
        /// </summary>
        public ProductChecker(Product _product, EzKey _key, long _appStartTime = 0, bool pKeyBurnerMode= false)
            : this(_product, _appStartTime)
        {
            myKey = _key;
            keyBurnerMode = pKeyBurnerMode;
        }

        /// <summary>
        /// Clearing the flag lets a loop that is still running end after its current pass.
        /// </summary>
        ~ProductChecker()
        {
            _continueCheckingHasp = false;
        }

        /// <summary>
        /// Copies the product, the start time and the key through EzKey.MakeCopy. Cached features,
        /// event handlers, loop state and burner mode start fresh in the copy.
        /// </summary>
        public ProductChecker MakeCopy()
        {
            ProductChecker pc = new ProductChecker(MyProduct, myKey.MakeCopy(), AppStartTime, false);
            return pc;
        }

        /// <summary>
        /// Builds a new key object from the current type, id and data, leaving out whatever status
        /// the current key holds. Returns null when there is no key object.
        /// </summary>
        public EzKey KeyCopyWoStatus()
        {
            if (myKey != null)
                return new EzKey(this.KeyType, this.DeviceId, myKey.KeyData);
            else
                return null;
        }

        /// <summary>
        /// After the import, features are recomputed so that a changed license raises OnKeyChanged
        /// through the setter. The EzKey update result is passed back unchanged.
        /// </summary>
        public EzKey.UpdateStatus ImportKeyData(EzKeyData _keyData)
        {
            var oldEnabledFeatures = EnabledFeatures;
            var res = myKey.ImportKeyData(_keyData);
            EnabledFeatures = GetProductFeatures();
            var newEnabledFeatures = EnabledFeatures;
            return res;
        }

        /// <summary>
        /// Check the actual status of key data before getting the EnabledFeaturss.
        /// </summary>
        /// <returns><seealso cref="EzKey.CurrentKeyStatus"/></returns>
        public EzKey.EzKeyStatus CheckProductLicense()
        {
            // A missing key returns at once, before UpdateKeyStatus can change the status.
            if (myKey.KeyStatus == EzKey.EzKeyStatus.KeyMissing)
                return myKey.KeyStatus;

            myKey.UpdateKeyStatus();

            // Features are computed after the status refresh, so any blocking status already
            // yields an empty list. EmptyKey is then returned without being stored in the key.
            var features = GetProductFeatures();

            if (features.Count == 0)
                return EzKey.EzKeyStatus.EmptyKey;

            // timer and usage
            if (Key_LicType == LicenseType.Time)
            {
                //true means that the license is over
                var dateToComp = DateTime.UtcNow;
                // Compares calendar dates in UTC, so the license is still valid on the expiry date
                // itself and expires on the following day.
                if (dateToComp.Date > myKey.KeyData.LicenseData.ExpirationDate.Date)
                {
                    myKey.SetEzKeyStatus(EzKey.EzKeyStatus.TimeExpired);
                    return myKey.KeyStatus;
                }
                dateToComp = DateTime.UtcNow;
                // Near-expiry window of 30 days, tested with a strict comparison. An expiry 20
                // days away counts as near; one exactly 30 days away does not.
                dateToComp = dateToComp.AddDays(30);
                if (dateToComp.Date > myKey.KeyData.LicenseData.ExpirationDate.Date)
                {
                    myKey.SetEzKeyStatus(EzKey.EzKeyStatus.TimeNearExpire);
                    return myKey.KeyStatus;
                }
            }
            else if (Key_LicType == LicenseType.Use)
            {
                // Using exactly the licensed number of usages is not yet expired. For example,
                // with 100 licensed, 101 counted usages is UseExpired.
                if (myKey.KeyData.TracingInfo.CurrentAppUsages > myKey.KeyData.LicenseData.AppUsages)
                {
                    myKey.SetEzKeyStatus(EzKey.EzKeyStatus.UseExpired);
                    return myKey.KeyStatus;
                }
                // With 100 licensed, any count from 91 to 100 is near expiry, because 91 + 10
                // already exceeds 100.
                if (myKey.KeyData.TracingInfo.CurrentAppUsages + 10 > myKey.KeyData.LicenseData.AppUsages)
                {
                    myKey.SetEzKeyStatus(EzKey.EzKeyStatus.UseNearExpired);
                    return myKey.KeyStatus;
                }
            }

            // The instance test applies only outside burner mode, with a key present, for a
            // product other than EZAnything, and once the slot status is defined. If this run's
            // start time is missing from WorkingApps, the status becomes TooManyInstances.
            // Execution then falls through to the final return rather than returning here.
            if (!keyBurnerMode && myKey.KeyStatus != EzKey.EzKeyStatus.KeyMissing && MyProduct != Product.EZAnything && InstancesNumberStatus != EzKey.InstancesNumberVerificationStatus.Undefined && !myKey.KeyData.TracingInfo.WorkingApps.Contains(AppStartTime))
            {
                myKey.SetEzKeyStatus(EzKey.EzKeyStatus.TooManyInstances);
            }

            return myKey.KeyStatus;
        }

        /// <summary>
        /// Retries once after sleeping Settings.ShorterRefreshRate when the first read yields
        /// nothing, which blocks the calling thread. With causeEvent false, the result is computed
        /// and then discarded.
        /// </summary>
        public void CheckLicense(bool causeEvent = true)
        {
            var newFeatures = GetProductFeatures();
            if (newFeatures.IsEmpty())
            {
                Thread.Sleep(Settings.ShorterRefreshRate);
                newFeatures = GetProductFeatures();
            }
            if (causeEvent)
                EnabledFeatures = newFeatures;
        }

        /// <summary>
        /// Same single retry as CheckLicense, but the list is also returned. With causeEvent false,
        /// callers get the features without updating EnabledFeatures or raising the event.
        /// </summary>
        public List<int> GetLicenses(bool causeEvent = true)
        {
            var newFeatures = GetProductFeatures();
            if (newFeatures.IsEmpty())
            {
                Thread.Sleep(Settings.ShorterRefreshRate);
                newFeatures = GetProductFeatures();
            }
            if (causeEvent)
                EnabledFeatures = newFeatures;
            return newFeatures;
        }

        /// <summary>
        /// Is a converter from productStatus to ProductFeatures.
        /// </summary>
        /// <returns></returns>
        public List<int> GetProductFeatures() => GetProductFeaturesFor(MyProduct);

        /// <summary>
        /// Features the key grants to EZAnything, whichever product this checker is for.
        /// </summary>
        public List<int> EnabledEZAFeatures => GetProductFeaturesFor(Product.EZAnything);

        /// <summary>
        /// The features the key grants to product, under the same status and clock rules.
        /// </summary>
        public List<int> GetProductFeaturesFor(Product product)
        {
            List<int> features = new List<int>();

            // Missing key data yields an empty list, which callers treat as "no license".
            if (myKey.KeyData == null)
            {
                Console.WriteLine("Key is empty !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                Logger.Log("is empty !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", LogType.Warning);
                return features;
            }
            // Refuses features when the key records a time later than the current UTC clock plus
            // Settings.DefaultTimeSpan. That is the case when the system clock has been set back
            // past the tolerance.
            if (myKey.KeyData.TracingInfo.LastKnownTime > DateTime.UtcNow.Add(Settings.DefaultTimeSpan))
            {
                Console.WriteLine($"System time error {myKey.KeyData.TracingInfo.LastKnownTime} > {DateTime.UtcNow} !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                Logger.Log($"System time error {myKey.KeyData.TracingInfo.LastKnownTime} > {DateTime.UtcNow} !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", LogType.Warning);
                return features;
            }

            var keyLicenses = myKey.KeyData.LicenseData.Licenses;

            // Returns the same list object stored in the key's license dictionary, so a caller
            // that changes the returned list changes the key data too.
            if (keyLicenses != null && keyLicenses.ContainsKey(product))
                features = keyLicenses[product];

            //if a time is almost or already over
            if (ProductStatus != EzKey.EzKeyStatus.Ok && ProductStatus != EzKey.EzKeyStatus.TimeNearExpire && ProductStatus != EzKey.EzKeyStatus.UseNearExpired)
            {
                // Every status other than Ok, TimeNearExpire and UseNearExpired blocks all
                // features, even when the license lists some for this product.
                features = new List<int>(0);
            }

            return features;
        }

        /// <summary>
        /// Check the actual status of the key and send a message if nessessary.
        /// </summary>
        /// <returns>Whether to continue checking HASP.</returns>
        public bool CheckKeyAtStart()
        {
            // Sets both flags before doing any work, so the default outcome is to keep the loop
            // running. Only the failure cases below clear the loop flag.
            _productStatusChecked = true;
            _continueCheckingHasp = true;

            myKey.UpdateKeyStatus();

            // EnabledFeatures returns the cached list whenever it is non-empty, and that list may
            // come from an earlier status. When the cache is empty, the list is recomputed; it is
            // empty for any status other than Ok or the two near-expiry states, and that empty
            // list turns the status into EmptyKey here.
            if (EnabledFeatures.Count == 0)
                myKey.SetEzKeyStatus(EzKey.EzKeyStatus.EmptyKey);

            // Messages are shown only when a main window exists. Each message closes an active
            // splash screen under the shown application-name condition and is shown on the UI
            // thread with Dispatcher.Invoke, which blocks until the user closes the box.
            switch (ProductStatus)
            {
                case EzKey.EzKeyStatus.EmptyKey:
                    // An empty hardware key stops the loop. An empty software key keeps the loop
                    // running, so a key found later can still be taken up.
                    if (myKey.KeyType == EzKey.EzKeyType.Hardware)
                    {
                        _continueCheckingHasp = false;
                    }
                    break;

                // A missing key and corrupt data both stop the loop and register nothing in the
                // key.
                case EzKey.EzKeyStatus.KeyMissing:
                    if (Application.Current.MainWindow != null)
                    {
                        if (DevExpress.Garsator.Core.DXSplashScreen.IsActive && Application.Current.ToString().ToUpper().Contains("SLAM")) DevExpress.Garsator.Core.DXSplashScreen.Close();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show("Cannot validate license. (PRC0002)", "Invalid License",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                        });
                    }
                    _continueCheckingHasp = false;
                    break;

                case EzKey.EzKeyStatus.DataCorrupt:
                    if (Application.Current.MainWindow != null)
                    {
                        if (DevExpress.Garsator.Core.DXSplashScreen.IsActive && Application.Current.ToString().ToUpper().Contains("SLAM")) DevExpress.Garsator.Core.DXSplashScreen.Close();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show("Key data error. (PRC0003)", "Invalid License",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                        });
                    }
                    _continueCheckingHasp = false;
                    break;
                // Invalid and expired licenses show a message but leave the loop flag set and
                // register nothing in the key.
                case EzKey.EzKeyStatus.InvalidLicense:
                    if (Application.Current.MainWindow != null)
                    {
                        if (DevExpress.Garsator.Core.DXSplashScreen.IsActive && Application.Current.ToString().ToUpper().Contains("SLAM")) DevExpress.Garsator.Core.DXSplashScreen.Close();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show("License invalid. (PRC0004)", "Invalid License",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                        });
                    }
                    break;

                case EzKey.EzKeyStatus.TimeExpired:
                    if (Application.Current.MainWindow != null)
                    {
                        if (DevExpress.Garsator.Core.DXSplashScreen.IsActive && Application.Current.ToString().ToUpper().Contains("SLAM")) DevExpress.Garsator.Core.DXSplashScreen.Close();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show("License has expired. Please contact CalvoMex to renew. (PRC0005)", "Expired License",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                        });
                    }
                    break;
                case EzKey.EzKeyStatus.UseExpired:
                    if (Application.Current.MainWindow != null)
                    {
                        if (DevExpress.Garsator.Core.DXSplashScreen.IsActive && Application.Current.ToString().ToUpper().Contains("SLAM")) DevExpress.Garsator.Core.DXSplashScreen.Close();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show("License has expired. Please contact CalvoMex to renew. (PRC0007)", "Expired License",
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                        });
                    }
                    break;

                case EzKey.EzKeyStatus.TimeNearExpire:
                    if (Application.Current.MainWindow != null)
                    {
                        if (DevExpress.Garsator.Core.DXSplashScreen.IsActive && Application.Current.ToString().ToUpper().Contains("SLAM")) DevExpress.Garsator.Core.DXSplashScreen.Close();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show($"You have {Key_DaysLeft_string} days left. Please contact CalvoMex for a new key.", "Key Expiring",
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        });
                    }
                    // Both near-expiry cases stamp the current time into the key's tracing data
                    // before registering. Ok and any other status go to the default branch, which
                    // registers without stamping.
                    myKey.KeyData.TracingInfo.LastKnownTime = DateTime.UtcNow;
                    SaveInstanceInKey(myKey.KeyData.TracingInfo);
                    break;
                case EzKey.EzKeyStatus.UseNearExpired:
                    if (Application.Current.MainWindow != null)
                    {
                        if (DevExpress.Garsator.Core.DXSplashScreen.IsActive && Application.Current.ToString().ToUpper().Contains("SLAM")) DevExpress.Garsator.Core.DXSplashScreen.Close();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show(Application.Current.MainWindow, Key_RemainingUsages_string + " uses remaining. Please contact CalvoMex soon to renew. (PRC0008)", "Key Expiring",
                                MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        });
                    }
                    myKey.KeyData.TracingInfo.LastKnownTime = DateTime.UtcNow;
                    SaveInstanceInKey(myKey.KeyData.TracingInfo);
                    break;
                default:
                    // SaveInstanceInKey runs on a background task, so registration may still be in
                    // progress when this method returns.
                    SaveInstanceInKey(myKey.KeyData.TracingInfo);
                    break;
            }

            Logger.Log("CheckKeyAtStart finished.", LogType.Info);

            return _continueCheckingHasp;
        }

        /// <summary>
        /// Registers a device serial in the key's device slots for the EZAnything product. Other
        /// products register by start time elsewhere, so for them this only reports whether this
        /// run is already listed in WorkingApps. An empty serial always returns false.
        /// </summary>
        public bool SaveSerialBeforeInit(string _serialNumber)
        {
            bool res = false;
            if (_serialNumber.IsEmpty())
                return false;
            else if (MyProduct != Product.EZAnything)
            {
                //systems with plugins
                if(myKey.KeyData.TracingInfo.WorkingApps.Contains(AppStartTime))
                    return true;
                else
                    return false;
            }
            // No plugins
            var tracingInfo = new TracingInformation(myKey.KeyData);
            // Connected and waiting-line entries must be pairs by index. When their counts differ,
            // both lists are reset and rebuilt from nothing.
            if (tracingInfo.ConnectedDevices.Count != tracingInfo.WaitingLineDevices.Count)
            {
                tracingInfo.ConnectedDevices.Clear();
                tracingInfo.WaitingLineDevices.Clear();
            }

            if (tracingInfo.ConnectedDevices?.Count > 0)
            {
                // Blank entries and any old entry for this serial are dropped before counting, so
                // registering the same serial again does not take a second slot.
                tracingInfo.ConnectedDevices.RemoveAll(d => d.Value == "");
                tracingInfo.ConnectedDevices.RemoveAll(d => d.Value == _serialNumber);
            }
            if (tracingInfo.WaitingLineDevices?.Count > 0)
            {
                tracingInfo.WaitingLineDevices.RemoveAll(d => d.Value == "");
                tracingInfo.WaitingLineDevices.RemoveAll(d => d.Value == _serialNumber);
            }
            // For example, with DevicesNumber 3 and two connected devices, the serial is appended
            // to both lists under this run's start time and written to the key.
            if (tracingInfo.ConnectedDevices.Count < myKey.KeyData.LicenseData.DevicesNumber)
            {
                tracingInfo.ConnectedDevices.Add(new KeyValuePair<long, string>(AppStartTime, _serialNumber));
                tracingInfo.WaitingLineDevices.Add(new KeyValuePair<long, string>(AppStartTime, _serialNumber));
                myKey.WriteToKey(tracingInfo);
                res = true;
            }
            else
            {
                // Takeover when every slot is full. For each slot, the serial is written into its
                // waiting-line entry, the code waits DoubleRefreshRate, and the key is then read
                // again into a fresh key object. A running holder reclaims its entry through
                // UpdateOwnKeyRecord. If the entry still holds this serial after the wait, the
                // holder is taken to be gone and its connected slot is taken over.
                long removeApp = 0;
                long prevApp = 0;
                for (int i = 0; i < tracingInfo.ConnectedDevices.Count; i++)
                {
                    tracingInfo.WaitingLineDevices[i] = new KeyValuePair<long, string>(AppStartTime, _serialNumber);
                    myKey.WriteToKey(tracingInfo);
                    Thread.Sleep(Settings.DoubleRefreshRate);
                    // Reading again through a new key object replaces myKey itself, so the rest of
                    // the method uses the freshly read data.
                    myKey = new EzKey(DrmIsStarted);
                    tracingInfo = new TracingInformation(myKey.KeyData);

                    //if the slot is free
                    if (tracingInfo.WaitingLineDevices[i].Value == _serialNumber)
                    {
                        removeApp = tracingInfo.ConnectedDevices[i].Key;
                        tracingInfo.ConnectedDevices[i] = new KeyValuePair<long, string>(AppStartTime, _serialNumber);
                        Console.WriteLine("An app '" + removeApp.ToString() + "' has been deleted from the key and this one '" + AppStartTime.ToString() + "' is set there.");
                        Logger.Log($"An app {removeApp.ToString()} has been deleted from the key and this one {AppStartTime.ToString()} is saved there.", LogType.Info);
                        break;
                    }
                    //if the slot is used by somebody who doesn't take over
                    prevApp = tracingInfo.WaitingLineDevices[i].Key;
                }
                // An evicted start time of 0 counts as no takeover. Otherwise every entry carrying
                // the evicted start time is removed from both lists, and the result is written to
                // the key.
                if (removeApp != 0)
                {
                    tracingInfo.ConnectedDevices.RemoveAll(d => d.Key == removeApp);
                    tracingInfo.WaitingLineDevices.RemoveAll(d => d.Key == removeApp);
                    myKey.WriteToKey(tracingInfo);
                    tracingInfo = new TracingInformation(myKey.KeyData);
                    res = true;
                }
            }

            // Failure stops the loop and marks the key TooManyInstances. Unlike CheckKeyAtStart,
            // this message is shown without checking for a main window.
            if (!res)
            {
                myKey.SetEzKeyStatus(EzKey.EzKeyStatus.TooManyInstances);
                _continueCheckingHasp = false;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Logger.Log($"The device {_serialNumber} has found no place in the key and can't initialize.", LogType.Info);
                    DevExpress.Garsator.Core.DXMessageBox.Show("License limit exceeded. Please check if there are any other instances of this software running. For further assistance, contact support@vendor.example.", "Too many instances",
                           MessageBoxButton.OK, MessageBoxImage.Hand);
                });
            }
            // if our place in the dongle
            else
            {
                Logger.Log($"New device {_serialNumber} has been set into the key.", LogType.Info);
                // Only serials that won a slot are remembered. UpdateOwnKeyRecord defends these
                // serials and RemoveRecordFromKey removes them.
                SerialNumbers.Add(_serialNumber);
            }

            return res;
        }

        /// <summary>
        /// Check hasp status and update a record if nessessary.
        /// </summary>
        public void StartContinuousCheck()
        {
            // The required order, CheckKeyAtStart first, is enforced only when debug mode is on.
            // Without it, _continueCheckingHasp is still false and the loop ends at once.
            if (debugMode)
                Debug.Assert(_productStatusChecked, $"Please start CheckKeyAtStart() before StartContinuousCheck()");
            int myKeyAppUsages = 0;

            // The loop runs on a thread-pool task and keeps going while _continueCheckingHasp is
            // true. Each pass holds EzKey.AllKeysLock, including the closing sleep, so other code
            // waiting on that lock waits through the whole pass.
            var keyChecker = Task.Run(() =>
            {
                // Default means no refusal is pending. Software records that the user declined to
                // switch to a hardware key that was found, which suppresses the same prompt on
                // later passes.
                EzKey.EzKeyType ezKeyType = EzKey.EzKeyType.Default;
                EzKey.EzKeyType tmpKeyType = myKey.KeyType;
                EzKeyData tmpKeyData;
                if (myKey.KeyData != null)
                {
                    myKeyAppUsages = myKey.KeyData.LicenseData.AppUsages;
                    tmpKeyData = new EzKeyData(myKey.KeyData);
                }
                // Baseline for the explicit OnKeyChanged calls below. It is moved forward after
                // most of them.
                var oldEnabledFeatures = EnabledFeatures;
                while (_continueCheckingHasp)
                {
                    lock (EzKey.AllKeysLock)
                    {
                        tmpKeyType = EzKey.EzKeyType.Default;
                        tmpKeyData = null;
                        var myKeyInstancesNumber = myKey?.KeyData?.LicenseData?.InstancesNumber ?? 0;
                        // Reads the key again on every pass into temporary variables, so myKey
                        // changes only through the branches below.
                        EzKey.ReadDataFromKey(ref tmpKeyType, out tmpKeyData, out int ansCheck, out var loginStatus, ref DrmIsStarted);
                        myKey.LoginStatus = loginStatus;
                        myKey.UpdateKeyStatus();

                        if (debugMode)
                            Debug.Assert(tmpKeyData != null, $">> Empty key <<");

                        var tmpKeyAppsCount = tmpKeyData?.TracingInfo?.WorkingApps?.Count ?? 0;
                        var myKeyAppsCount = myKey.KeyData?.TracingInfo?.WorkingApps?.Count ?? 0;
                        //Found no key
                        //if the key has gone
                        if ((tmpKeyData == null && myKey.KeyData == null) || (tmpKeyAppsCount == 0 && myKeyAppsCount == 0))
                        {
                            myKey.KeyType = tmpKeyType;
                            myKey.DeviceId = 0;
                            EnabledFeatures = new List<int>();

                            OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(oldEnabledFeatures, EnabledFeatures));

                            checkerIteration++;
                            Thread.Sleep(Settings.RefreshRate);
                            continue;
                        }

                        if (debugMode)
                            Debug.Assert(tmpKeyData.TracingInfo.WorkingApps.Count > 0, $">> WorkingApps empty <<");

                        //For debug purposes
                        string str = "";
                        if (myKey.KeyType != tmpKeyType)
                        {
                            str = "---new KeyType: " + tmpKeyType + " ---\n"
                                 + "---old KeyType: " + myKey.KeyType + " ---\n"
                                 + "--- CurrentAppUsages: " + (myKey.KeyData?.TracingInfo?.CurrentAppUsages ?? 0) + " ---\n"
                                 + "--- AppStartTime: " + AppStartTime + " ---\n";
                            for (int i = 0; i < (myKey.KeyData?.TracingInfo?.WorkingApps?.Count ?? 0); i++)
                                str += "--- WorkingApps[" + i + "]: " + myKey.KeyData?.TracingInfo?.WorkingApps?[i] + " ---\n";
                        }
                        if (debugMode)
                        {
                            Debug.Assert(myKey.KeyType == tmpKeyType, str);
                            Debug.Assert(myKeyInstancesNumber == (tmpKeyData?.LicenseData?.InstancesNumber ?? 0), $">> Changed InstancesNumber <<");
                        }

                        // Moving from a hardware key to a software key. The slot status is
                        // Undefined during the switch, so CheckProductLicense skips its instance
                        // test. The current tracing record is carried over only if the new license
                        // allows at least as many instances as are working now; otherwise a new
                        // record holds just this run. For example, InstancesNumber 2 with three
                        // working apps starts a new record.
                        if ((myKey.KeyType == EzKey.EzKeyType.Hardware && ezKeyType == EzKey.EzKeyType.Default && tmpKeyType == EzKey.EzKeyType.Software))
                        {
                            ezKeyType = EzKey.EzKeyType.Default;
                            myKey.KeyType = EzKey.EzKeyType.Software;
                            InstancesNumberStatus = EzKey.InstancesNumberVerificationStatus.Undefined;
                            if (tmpKeyData != null)
                            {
                                var tmpTracingInfo = tmpKeyData.TracingInfo.CurrentAppUsages;
                                if (myKey.KeyData?.TracingInfo != null && tmpKeyData.LicenseData.InstancesNumber >= myKey.KeyData.TracingInfo.WorkingApps.Count)
                                {
                                    tmpKeyData.TracingInfo = new TracingInformation(myKey.KeyData.TracingInfo);
                                }
                                else
                                {
                                    tmpKeyData.TracingInfo = new TracingInformation();
                                    tmpKeyData.TracingInfo.WorkingApps.Add(AppStartTime);
                                    tmpKeyData.TracingInfo.WaitingLineApps.Add(AppStartTime);
                                }
                                // The usage counter from the newly read key is kept, whichever
                                // tracing record was chosen.
                                tmpKeyData.TracingInfo.CurrentAppUsages = tmpTracingInfo;

                                tmpKeyData.TracingInfo.LastKnownTime = DateTime.UtcNow;
                                myKeyInstancesNumber = tmpKeyData.LicenseData.InstancesNumber;

                                myKey.DeviceId = tmpKeyData.LicenseData.KeyId;
                                myKey.KeyData = tmpKeyData;
                                myKey.WriteToKey(tmpKeyData.TracingInfo);
                                InstancesNumberStatus = EzKey.InstancesNumberVerificationStatus.Checked;
                            }
                            else
                            {
                                // With nothing read, empty key data replaces the old data, so the
                                // hardware license no longer grants features.
                                myKey.KeyData = new EzKeyData();
                                myKey.DeviceId = 0;
                            }

                            EnabledFeatures = GetProductFeatures();

                            OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(oldEnabledFeatures, EnabledFeatures));
                            oldEnabledFeatures = EnabledFeatures;
                        }
                        else if (myKey.KeyType == EzKey.EzKeyType.Software && ezKeyType == EzKey.EzKeyType.Default && tmpKeyType == EzKey.EzKeyType.Hardware)
                        {
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                MessageBoxResult result = DevExpress.Garsator.Core.DXMessageBox.Show("A key was found. Should the app use it?", "New key found", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                if (result == MessageBoxResult.Yes)
                                {
                                    InstancesNumberStatus = EzKey.InstancesNumberVerificationStatus.Undefined;
                                    ezKeyType = EzKey.EzKeyType.Default;
                                    // Same carry-over rule as the hardware-to-software branch: the
                                    // current record is kept only if the hardware license can hold
                                    // the working apps; otherwise a new record holds just this
                                    // run.
                                    var tmpAppUsages = tmpKeyData.TracingInfo.CurrentAppUsages;
                                    if (myKey.KeyData?.TracingInfo != null && tmpKeyData.LicenseData.InstancesNumber >= myKey.KeyData.TracingInfo.WorkingApps.Count)
                                    {
                                        tmpKeyData.TracingInfo = new TracingInformation(myKey.KeyData.TracingInfo);
                                    }
                                    else
                                    {
                                        tmpKeyData.TracingInfo = new TracingInformation();
                                        tmpKeyData.TracingInfo.WorkingApps.Add(AppStartTime);
                                        tmpKeyData.TracingInfo.WaitingLineApps.Add(AppStartTime);
                                    }
                                    tmpKeyData.TracingInfo.CurrentAppUsages = tmpAppUsages;
                                    tmpKeyData.TracingInfo.LastKnownTime = DateTime.UtcNow;
                                    myKeyInstancesNumber = tmpKeyData.LicenseData.InstancesNumber;

                                    myKey.KeyType = EzKey.EzKeyType.Hardware;
                                    myKey.DeviceId = tmpKeyData.LicenseData.KeyId;
                                    myKey.KeyData = tmpKeyData;
                                    myKey.WriteToKey(tmpKeyData.TracingInfo);

                                    EnabledFeatures = GetProductFeatures();
                                    oldEnabledFeatures = EnabledFeatures;

                                    InstancesNumberStatus = EzKey.InstancesNumberVerificationStatus.Checked;
                                    EnabledFeatures = GetProductFeatures();

                                    OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(oldEnabledFeatures, EnabledFeatures));
                                    oldEnabledFeatures = EnabledFeatures;
                                }
                                else
                                {
                                    // Declining keeps the software key and stores the refusal, so
                                    // the next passes skip the prompt while hardware is still
                                    // being read.
                                    myKey.KeyType = EzKey.EzKeyType.Software;
                                    ezKeyType = EzKey.EzKeyType.Software;
                                }
                            });
                        }
                        else if (myKey.KeyType == EzKey.EzKeyType.Hardware && ezKeyType == EzKey.EzKeyType.Software && tmpKeyType == EzKey.EzKeyType.Software)
                        {
                            // When the key is marked hardware with a refusal stored and the read
                            // returns software, the refusal is cleared and the key goes back to
                            // software. The id comes from the read data, so that data must not be
                            // null here.
                            ezKeyType = EzKey.EzKeyType.Default;
                            myKey.KeyType = EzKey.EzKeyType.Software;
                            myKey.DeviceId = tmpKeyData.LicenseData.KeyId;
                        }

                        // Compares the status before and after a refresh so features and the event
                        // are updated only when the status actually changes.
                        var oldStatus = myKey.KeyStatus;
                        myKey.UpdateKeyStatus();
                        if (oldStatus != myKey.KeyStatus)
                        {
                            EnabledFeatures = GetProductFeatures();
                            OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(oldEnabledFeatures, EnabledFeatures));
                            oldEnabledFeatures = EnabledFeatures;
                        }
                        if (debugMode)
                        {
                            Debug.Assert(myKey.KeyStatus == EzKey.EzKeyStatus.Ok, ">> " + myKey.KeyStatus.ToString() + " <<");
                        }

                        // Stopping only clears the flag, so the rest of this pass still runs.
                        // Licenses are removed from the local copy of the key data, so features
                        // stay empty for any later reads.
                        if (myKey.KeyStatus == EzKey.EzKeyStatus.TooManyInstances)
                        {
                            StopContinuousCheck();
                            myKey.KeyData.RemoveAllLicenses();
                            EnabledFeatures = GetProductFeatures();
                            OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(oldEnabledFeatures, EnabledFeatures));
                            oldEnabledFeatures = EnabledFeatures;

                            myKeyInstancesNumber = tmpKeyData.LicenseData.InstancesNumber;
                        }

                        if (debugMode)
                            Debug.Assert(InstancesNumberStatus == EzKey.InstancesNumberVerificationStatus.Checked, ">> " + InstancesNumberStatus.ToString() + " <<");
                        // Once this run holds a slot, the newly read tracing data is adopted only
                        // if its last known time is not older than the stored one, and then this
                        // run's own entry is checked and reclaimed if needed.
                        if (InstancesNumberStatus == EzKey.InstancesNumberVerificationStatus.Checked)
                        {
                            if (debugMode)
                                Debug.Assert(tmpKeyAppsCount > 0, $">> WorkingApps empty <<");
                            // if own record has not been overwitten
                            if (tmpKeyData != null && tmpKeyData.TracingInfo.LastKnownTime >= myKey.KeyData.TracingInfo.LastKnownTime)
                            {
                                myKey.KeyData.SetTracingInfo(tmpKeyData.TracingInfo);
                            }
                            UpdateOwnKeyRecord();
                        }
                        checkerIteration++;
                        Thread.Sleep(Settings.RefreshRate);
                    }
                }
            });

            
            // ContinueWith without options runs whether the loop ended normally or threw, so the
            // log line appears in both cases.
            CheckingTaskFinished = keyChecker.ContinueWith((t) =>
            {
                Logger.Log("continuousCheckingTask finished.", LogType.Info);
            });
        }

        /// <summary>
        /// The loop notices the cleared flag only when its current pass, including the sleep, has
        /// finished.
        /// </summary>
        public void StopContinuousCheck()
        {
            _continueCheckingHasp = false;
        }

        /// <summary>
        /// Registers this run's start time in the key on a background task. EZAnything uses device
        /// serials instead, so for that product the task does nothing. The record passed in is
        /// changed in place before it is copied.
        /// </summary>
        private void SaveInstanceInKey(TracingInformation _tracingInfo)
        {
            var keySaver = Task.Run(() =>
            {
                if (MyProduct != Product.EZAnything)
                {
                    Logger.Log($" The app {AppStartTime.ToString()} has started to check the key.", LogType.Info);

                    //if both slots are empty 
                    if (_tracingInfo.WorkingApps.Count != _tracingInfo.WaitingLineApps.Count)
                    {
                        _tracingInfo.WorkingApps.Clear();
                        _tracingInfo.WaitingLineApps.Clear();
                        _tracingInfo.LastKnownTime = DateTime.UtcNow;
                        if (!myKey.AppUsesCounterIncreased)
                        {
                            _tracingInfo.CurrentAppUsages++;
                            myKey.AppUsesCounterIncreased = true;
                            Console.WriteLine("Current AppUsages is increased");
                            Logger.Log("Current AppUsages is increased", LogType.Info);
                        }
                    }

                    var tmp = new TracingInformation(_tracingInfo);
                    //if there're free slots
                    if (tmp.WorkingApps.Count < myKey.KeyData.LicenseData.InstancesNumber || myKey.KeyData.LicenseData.InstancesNumber == 0)
                    {
                        tmp.WorkingApps.Add(AppStartTime);
                        tmp.WaitingLineApps.Add(AppStartTime);
                        myKey.WriteToKey(tmp);
                        if (debugMode)
                            Debug.Assert(myKey.KeyData.TracingInfo.WorkingApps.Count > 0, $">> WorkingApps empty <<");
                        InstancesNumberStatus = EzKey.InstancesNumberVerificationStatus.Checked;
                        Logger.Log($"The app {AppStartTime.ToString()} has been saved in the key.", LogType.Info);
                    }
                    else
                    {
                        //trying to take the same busy slot over in every loop and checking if we're finally there (in the key)
                        //slots whose aren't free yet
                        for (int i = Math.Min(tmp.WorkingApps.Count, myKey.KeyData.LicenseData.InstancesNumber), j = 0; j < i; j++)
                        {
                            Logger.Log($"Trying to use slot {j} containing an app {tmp.WaitingLineApps[j].ToString()}.", LogType.Info);
                            if (debugMode)
                                Debug.Assert(false, $"Trying to use slot {j} containing an app {tmp.WaitingLineApps[j].ToString()}.");
                            tmp.WaitingLineApps[j] = AppStartTime;
                            myKey.WriteToKey(tmp);
                            Thread.Sleep(Settings.DoubleRefreshRate);

                            // A hardware read is retried once. On success, the fresh tracing data
                            // replaces the working copy, the time is stamped, and the usage
                            // counter goes up if it has not already.
                            if (KeyType == EzKey.EzKeyType.Hardware)
                            {
                                var status = EzKey.ReadKeyDataFromHaspMemory(out EzKeyData tmpKeyData, out int ansCheck, out var loginStatus);
                                if (status != Aladdin.HASP.HaspStatus.StatusOk)
                                {
                                    status = EzKey.ReadKeyDataFromHaspMemory(out tmpKeyData, out ansCheck, out loginStatus);
                                }
                                myKey.LoginStatus = loginStatus;
                                if (status == Aladdin.HASP.HaspStatus.StatusOk)
                                {
                                    tmp = new TracingInformation(tmpKeyData.TracingInfo);
                                    tmp.LastKnownTime = DateTime.UtcNow;
                                    if (!myKey.AppUsesCounterIncreased)
                                    {
                                        tmp.CurrentAppUsages++;
                                        myKey.AppUsesCounterIncreased = true;
                                    }
                                }
                            }
                            else if (KeyType == EzKey.EzKeyType.Software)
                            {
                                tmp = DRM_Utils.ReadTracingFile();
                            }
                            //if the slot is saved for us
                            if (tmp.WaitingLineApps[j] == AppStartTime)
                            {
                                Logger.Log($"An app {tmp.WorkingApps[j].ToString()} has been deleted from the key and this one {AppStartTime.ToString()} is saved there.", LogType.Info);
                                //occupy the slot
                                tmp.WorkingApps[j] = AppStartTime;
                                myKey.WriteToKey(tmp);

                                InstancesNumberStatus = EzKey.InstancesNumberVerificationStatus.Checked;

                                break;
                            }

                            // The holder wrote itself back, so the next slot is tried with the
                            // data that was just read.
                            Logger.Log($"The app {tmp.WaitingLineApps[j].ToString()} has taken its slot back.", LogType.Info);
                        }
                    }

                    //if we failed with saving, to stop and send a message
                    if (InstancesNumberStatus != EzKey.InstancesNumberVerificationStatus.Checked)
                    {
                        InstancesNumberStatus = EzKey.InstancesNumberVerificationStatus.Failed;
                        myKey.SetEzKeyStatus(EzKey.EzKeyStatus.TooManyInstances);
                        var oldEnabledFeatures = EnabledFeatures;
                        StopContinuousCheck();
                        EnabledFeatures = GetProductFeatures();
                        OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(oldEnabledFeatures, EnabledFeatures));
                        oldEnabledFeatures = EnabledFeatures;

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            Logger.Log($"This app {AppStartTime.ToString()} has found no place in the key.", LogType.Info);
                        });
                    }
                }

            });

            // Logs after the task has ended, whether it ended normally or threw.
            KeySavingingTaskFinished = keySaver.ContinueWith((t) =>
            {
                Logger.Log("keySavingingTask finished.", LogType.Info);
            });
        }

        /// <summary>
        /// Takes this run's entries out of the key. For EZAnything this means device pairs with the
        /// given serial; for other products, entries holding this run's start time. Blank or zero
        /// entries are removed along the way. With the default empty serial, only blank device
        /// entries are removed.
        /// </summary>
        public void RemoveRecordFromKey(string _serialNumber = "")
        {
            if (MyProduct == Product.EZAnything)
            {
                SerialNumbers.Remove(_serialNumber);
                if (myKey.KeyData.TracingInfo.ConnectedDevices?.Count > 0)
                {
                    myKey.KeyData.TracingInfo.ConnectedDevices.RemoveAll(d => d.Value == "");
                    myKey.KeyData.TracingInfo.ConnectedDevices.RemoveAll(d => d.Value == _serialNumber);
                    Logger.Log($"The device {_serialNumber} is removed from the key.", LogType.Info);
                }
                if (myKey.KeyData.TracingInfo.WaitingLineDevices?.Count > 0)
                {
                    myKey.KeyData.TracingInfo.WaitingLineDevices.RemoveAll(d => d.Value == "");
                    myKey.KeyData.TracingInfo.WaitingLineDevices.RemoveAll(d => d.Value == _serialNumber);
                }
            }
            else
            {
                if (myKey.KeyData != null)
                {
                    if (myKey.KeyData.TracingInfo.WorkingApps?.Count > 0)
                    {
                        myKey.KeyData.TracingInfo.WorkingApps.RemoveAll(app => app == 0);
                        myKey.KeyData.TracingInfo.WorkingApps.RemoveAll(app => app == AppStartTime);
                        Logger.Log($"The app {AppStartTime.ToString()} is removed from the key.", LogType.Info);
                    }

                    if (myKey.KeyData.TracingInfo.WaitingLineApps?.Count > 0)
                    {
                        myKey.KeyData.TracingInfo.WaitingLineApps.RemoveAll(app => app == 0);
                        myKey.KeyData.TracingInfo.WaitingLineApps.RemoveAll(app => app == AppStartTime);
                    }
                }
            }
            // Writes the whole key data back, even when nothing was removed.
            myKey.WriteToKey(myKey.KeyData);
        }

        /// <summary>
        /// Update [SimpleAppId, AppStartTime] in a key record if our record has been overwritten.
        /// </summary>
        /// <returns>false if there was no overwriting</returns>
        public bool UpdateOwnKeyRecord()
        {
            // Runs on every loop pass once the slot status is Checked. It is the reclaim step that
            // a newcomer's takeover waits for: a waiting-line entry written over by another run is
            // restored, and the newcomer, reading again, finds it lost.
            var saveNeccessity = false;
            // Blocking statuses skip the check and report that nothing was saved.
            if (myKey.KeyStatus != EzKey.EzKeyStatus.Ok && myKey.KeyStatus != EzKey.EzKeyStatus.TimeNearExpire && myKey.KeyStatus != EzKey.EzKeyStatus.UseNearExpired)
            {
                Logger.Log($"{myKey.KeyStatus.ToString()}!= EzKeyStatus.Ok !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", LogType.Warning);
                return saveNeccessity;
            }
            var tmpTracingInfo = new TracingInformation(myKey.KeyData.TracingInfo);
            // The time stamp is written to the key only when an entry below also needs saving.
            tmpTracingInfo.LastKnownTime = DateTime.UtcNow;

            if (MyProduct == Product.EZAnything)
            {
                // For every serial this process holds, the waiting-line list is padded with blank
                // pairs until it is as long as the connected list. Each connected entry holding
                // that serial must have the same serial in its waiting-line entry; if it does not,
                // the entry is restored under this run's start time.
                for (int j = 0; j < SerialNumbers.Count; j++)
                {
                    for (int i = 0; i < tmpTracingInfo.ConnectedDevices.Count; i++)
                    {
                        if (tmpTracingInfo.WaitingLineDevices.Count <= i)
                        {
                            tmpTracingInfo.WaitingLineDevices.Add(new KeyValuePair<long, string>(0, ""));
                            saveNeccessity = true;
                        }

                        if (tmpTracingInfo.ConnectedDevices[i].Value == SerialNumbers[j])
                        {
                            //to one side
                            if (tmpTracingInfo.WaitingLineDevices[i].Value != SerialNumbers[j])
                            {
                                Logger.Log($"An device {tmpTracingInfo.WaitingLineDevices[i].Value} has tried to take our place in the key.", LogType.Info);
                                tmpTracingInfo.WaitingLineDevices[i] = new KeyValuePair<long, string>(AppStartTime, SerialNumbers[j]);
                                saveNeccessity = true;
                            }
                        }
                    }
                }
            }
            else
            {
                // Scans no more slots than the instance limit allows, for example min(3 working
                // apps, limit 2) gives 2, and stops at the first entry holding this run. A
                // waiting-line entry holding another start time is overwritten with this run's
                // start time.
                var currentInDongle = false;
                //if we're found
                for (int i = Math.Min(tmpTracingInfo.WorkingApps.Count, myKey.KeyData.LicenseData.InstancesNumber), j = 0; j < i; j++)
                {
                    if (tmpTracingInfo.WorkingApps[j] == AppStartTime)
                    {
                        currentInDongle = true;
                        if (tmpTracingInfo.WaitingLineApps[j] != AppStartTime)
                        {
                            Logger.Log($"An app {tmpTracingInfo.WaitingLineApps[j].ToString()} has tried to take our place in the key.", LogType.Info);
                            if (debugMode)
                            {
                                var sth = $"An app {tmpTracingInfo.WaitingLineApps[j].ToString()} has tried to take our place in the key.";
                                Debug.Assert(false, sth);
                            }

                            //we fight
                            tmpTracingInfo.WaitingLineApps[j] = AppStartTime;
                            saveNeccessity = true;
                        }
                        break;
                    }
                }
                //if we can't find our record
                if (!currentInDongle)
                {
                    Logger.Log($"The app {AppStartTime.ToString()} hasn't find it's record in the key and should stop working.", LogType.Info);
                    myKey.SetEzKeyStatus(EzKey.EzKeyStatus.KeyMissing);
                    if (DevExpress.Garsator.Core.DXSplashScreen.IsActive && Application.Current.ToString().ToUpper().Contains("SLAM")) DevExpress.Garsator.Core.DXSplashScreen.Close();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        DevExpress.Garsator.Core.DXMessageBox.Show("Key not found. Application started in Viewer Mode.", "Invalid Key",
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                    });
                    var oldEnabledFeatures = EnabledFeatures;
                    StopContinuousCheck();
                    EnabledFeatures = GetProductFeatures();
                    OnKeyChanged?.Invoke(null, new LicenseChangedEventArgs(oldEnabledFeatures, EnabledFeatures));
                    oldEnabledFeatures = EnabledFeatures;
                }
            }
            // not to save if our record in the dongle is right
            if (saveNeccessity)
            {
                if (debugMode)
                {
                    var str = "";
                    str = "--- CurrentAppUsages: " + tmpTracingInfo.CurrentAppUsages + " ---\n"
                        + "--- AppStartTime: " + AppStartTime + " ---\n";
                    for (int i = 0; i < myKey.KeyData.TracingInfo.WorkingApps.Count; i++)
                        str += "--- Old WorkingApps[" + i + "]: " + myKey.KeyData.TracingInfo.WorkingApps[i] + " ---\n";
                    for (int i = 0; i < tmpTracingInfo.WorkingApps.Count; i++)
                        str += "--- New WorkingApps[" + i + "]: " + myKey.KeyData.TracingInfo.WorkingApps[i] + " ---\n";
                    Debug.Assert(false, str);
                }

                myKey.WriteToKey(tmpTracingInfo);
            }
            return saveNeccessity;
        }
    }
}
