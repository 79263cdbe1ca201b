/*
 * A thin handle over one EZDevice, which must not be null. Every member forwards to that device,
 * so the handle keeps no state of its own. Equality, hashing and text all come from the wrapped
 * device object. PropertyChanged handlers are attached to the device's own event, so handlers
 * added through one handle can be removed through any handle of the same device.
 */
using System;
using System.ComponentModel;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.SettingProfiles;

namespace CalvoMex.EZAnything
{
    /// <summary>
    /// The handle programs hold for a device: it shows the device's state and is passed back to
    /// Connect to command it. Two handles of the same device are equal, and each passes on the
    /// device's property changes.
    /// </summary>
    public partial class EZSimpleDevice : IErrorSource, IEquatable<EZSimpleDevice>, INotifyPropertyChanged
    {
        /// <summary>
        /// The wrapped device is internal, so only this assembly can reach it directly.
        /// </summary>
        internal EZDevice EZDevice { get; }

        public EZSimpleDevice(EZDevice device)
        {
            // A null device throws ArgumentNullException, so no handle ever wraps null.
            EZDevice = device ?? throw new ArgumentNullException(nameof(device));
        }

        /// <summary>
        /// The ref overload only passes the device on, so it behaves like the constructor above.
        /// </summary>
        public EZSimpleDevice(ref EZDevice device) : this(device) { }

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Adding and removing handlers go straight to the device's event, not to a list kept
            // by the handle.
            add => EZDevice.PropertyChanged += value;
            remove => EZDevice.PropertyChanged -= value;
        }

        #region Identity and state

        public Guid Id => EZDevice.Id;
        public string Name { get => EZDevice.Name; set => EZDevice.Name = value; }
        public string SerialNumber { get => EZDevice.SerialNumber; set => EZDevice.SerialNumber = value; }
        public DeviceType Type => EZDevice.Type;
        public int FirmwareNum => EZDevice.FirmwareNum;
        public string FirmwareVersion => EZDevice.FirmwareVersion;
        /// <summary>
        /// SessionMeasurement writes straight to the device, so every handle of the device sees the
        /// new value.
        /// </summary>
        public Measurement SessionMeasurement { get => EZDevice.SessionMeasurement; set => EZDevice.SessionMeasurement = value; }
        public string MacAddress => EZDevice.MacAddress;
        public InitializationStatus Status { get => EZDevice.Status; set => EZDevice.Status = value; }
        public ConnectionStatuses ConnectionStatus => EZDevice.ConnectionStatus;
        public DeviceReadyStatus DeviceReady => EZDevice.DeviceReady;
        public ConnectionType ConnectionType => EZDevice.ConnectionType;
        public bool PreviouslyConnected => EZDevice.PreviouslyConnected;
        public string UserMessage => EZDevice.UserMessage;
        public bool SessionActive { get => EZDevice.SessionActive; set => EZDevice.SessionActive = value; }
        public DeviceMode Mode => EZDevice.Mode;
        public TimeSpan RebootTime => EZDevice.RebootTime;

        #endregion

        #region Addresses

        public string IpAddress { get => EZDevice.IpAddress; set => EZDevice.IpAddress = value; }
        public string COMPortAddress { get => EZDevice.COMPortAddress; set => EZDevice.COMPortAddress = value; }
        public long BluetoothAddress { get => EZDevice.BluetoothAddress; set => EZDevice.BluetoothAddress = value; }
        public bool IsWifiEnabled => EZDevice.IsWifiEnabled;
        public bool IsUARTEnabled => EZDevice.IsUARTEnabled;

        /// <summary>
        /// The address methods forward the connection type to the device, which decides what kind
        /// of object the address is.
        /// </summary>
        public object GetAddress(ConnectionType connectionType) => EZDevice.GetAddress(connectionType);
        public void SetAddress(ConnectionType connectionType, object address) => EZDevice.SetAddress(connectionType, address);
        public bool HasAddress(ConnectionType connectionType) => EZDevice.HasAddress(connectionType);
        public bool IsConnectionTypeEnabled(ConnectionType connectionType) => EZDevice.IsConnectionTypeEnabled(connectionType);
        public void AssumeUartIsDisabled() => EZDevice.AssumeUartIsDisabled();

        #endregion

        #region Settings and profiles

        public DynamicSettingLookup GeneralSettings => EZDevice.GeneralSettings;
        public DynamicSettingLookup FactorySettings => EZDevice.FactorySettings;
        public DynamicSettingLookup ProfileSettings => EZDevice.ProfileSettings;
        public Data.SettingProfiles.Lazy.LazyAwareSettingProfileCollection Profiles => EZDevice.Profiles;
        public SettingProfile ActiveProfile => EZDevice.ActiveProfile;

        #endregion

        #region Error source

        /// <summary>
        /// Handles always name Internal as their specifier. The indexer asks the device for the
        /// error source of that specifier and looks the code up there.
        /// </summary>
        public Error.Source.Specifier Specifier => Error.Source.Specifier.Internal;

        public IErrorKind this[Error.Code code] => EZDevice.GetErrorSource(Specifier)[code];

        #endregion

        /// <summary>
        /// Two handles are equal only when they wrap the very same EZDevice object, and a null
        /// other gives false.
        /// </summary>
        public bool Equals(EZSimpleDevice other) => other is object && ReferenceEquals(EZDevice, other.EZDevice);
        public override bool Equals(object obj) => Equals(obj as EZSimpleDevice);
        /// <summary>
        /// The hash comes from the wrapped device, so equal handles, which share that device, hash
        /// alike.
        /// </summary>
        public override int GetHashCode() => EZDevice.GetHashCode();
        /// <summary>
        /// The operator handles a null left side: two nulls are equal, and null against a handle is
        /// not.
        /// </summary>
        public static bool operator ==(EZSimpleDevice left, EZSimpleDevice right) => left is null ? right is null : left.Equals(right);
        public static bool operator !=(EZSimpleDevice left, EZSimpleDevice right) => !(left == right);

        /// <summary>
        /// A handle's text is whatever the device's ToString gives.
        /// </summary>
        public override string ToString() => EZDevice.ToString();
    }
}
