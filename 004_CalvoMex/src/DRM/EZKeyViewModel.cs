/*
 * Exposes the fields of one EzKeyData to WPF data binding. Each property reads and writes straight
 * through to KeyData.LicenseData or KeyData.TracingInfo, so an edit changes the shared key data
 * object itself. KeyData must be set before any property other than AppIdString is used, because
 * every other accessor dereferences it. No setter here raises a change notification, so a bound
 * view only sees values that were present when it read them.
 */
using CalvoMex.MVVM;
using System;
using System.Security.Permissions;
using System.Windows;

namespace CalvoMex.DRM
{
    /// <summary>
    /// Derives from BindableBase, but none of the setters below call into it.
    /// </summary>
    class EZKeyViewModel : BindableBase
    {
        /// <summary>
        /// Supplied from outside and kept by reference, so the view model and its supplier edit the
        /// same object.
        /// </summary>
        public EzKeyData KeyData { get; set; }
        /// <summary>
        /// Both accessors go through KeyData.LicenseData, so a null KeyData or LicenseData throws
        /// on read and on write alike.
        /// </summary>
        public EzKey.EzKeyType KeyType
        {
            get { return KeyData.LicenseData.EzKeyType; }
            set
            {
                KeyData.LicenseData.EzKeyType = value;
            }
        }
        /// <summary>
        /// Read-only display text made from the enum member's name; for example, the Hardware value
        /// gives "Hardware".
        /// </summary>
        public string KeyTypeString
        {
            get
            {
                return KeyData.LicenseData.EzKeyType.ToString();
            }
        }
        public int KeyId
        {
            get { return KeyData.LicenseData.KeyId; }
            set
            {
                KeyData.LicenseData.KeyId = value;
            }
        }
        public int CustomerId
        {
            get { return KeyData.LicenseData.CustomerId; }
            set
            {
                KeyData.LicenseData.CustomerId = value;
            }
        }
        public string OrgName
        {
            get { return KeyData.LicenseData.OrgName; }
            set
            {
                KeyData.LicenseData.OrgName = value;
            }
        }
        public string UserName
        {
            get { return KeyData.LicenseData.UserName; }
            set
            {
                KeyData.LicenseData.UserName = value;
            }
        }
        public string Email
        {
            get { return KeyData.LicenseData.Email; }
            set
            {
                KeyData.LicenseData.Email = value;
            }
        }

        public LicenseType LicType
        {
            get { return KeyData.LicenseData.LicType; }
            set
            {
                KeyData.LicenseData.LicType = value;
            }
        }
        public DateTime ExpirationDate
        {
            get { return KeyData.LicenseData.ExpirationDate; }
            set
            {
                KeyData.LicenseData.ExpirationDate = value;
            }
        }

        /// <summary>
        /// Unlike most properties, this one reaches into TracingInfo, which holds run-time usage
        /// state rather than license terms.
        /// </summary>
        public DateTime LastKnownTime
        {
            get { return KeyData.TracingInfo.LastKnownTime; }
            set
            {
                KeyData.TracingInfo.LastKnownTime = value;
            }
        }

        public int AppUsages
        {
            get { return KeyData.LicenseData.AppUsages; }
            set
            {
                KeyData.LicenseData.AppUsages = value;
            }
        }

        /// <summary>
        /// Also backed by TracingInfo. AppUsages above holds the licensed limit, and this holds the
        /// count in use.
        /// </summary>
        public int CurrentAppUsages
        {
            get { return KeyData.TracingInfo.CurrentAppUsages; }
            set
            {
                KeyData.TracingInfo.CurrentAppUsages = value;
            }
        }

        public int InstancesNumber
        {
            get { return KeyData.LicenseData.InstancesNumber; }
            set
            {
                KeyData.LicenseData.InstancesNumber = value;
            }
        }

        public int DevicesNumber
        {
            get { return KeyData.LicenseData.DevicesNumber; }
            set
            {
                KeyData.LicenseData.DevicesNumber = value;
            }
        }

        /// <summary>
        /// The only property with its own storage, so it is independent of KeyData.
        /// </summary>
        public string AppIdString { get; set; }
    }
}
