using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalvoMex.Events;
using CalvoMex.Events.Extensions;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.DynamicSettings.Persistence;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.MeasurementStreams;
using CalvoMex.EZAnything.Data.MessageBuilders;
using CalvoMex.EZAnything.Data.MessageDefinitions;
using CalvoMex.EZAnything.Data.MessageEvaluators;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.IO;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// The core of a device: identity, connection, sending, receiving and errors. The other
    /// EZDevice pieces build their commands on these members. The legacy gauge state that only the
    /// gauge parsers (CommandRouterV55.cs, .ClosingMeasurements, .JouleAngleWindowCurves) read
    /// and write is theirs.
    /// </summary>
    public partial class EZDevice
    {
        /// <summary>
        /// The two groups of dynamic settings a device keeps: general (user) and factory.
        /// </summary>
        /// The values are the groups' message types, so a group is sent as its message.
        public enum DynamicSettingGroup
        {
            GeneralSettings = MessageType.GeneralSettings,
            FactorySettings = MessageType.FactorySettings,
        }

        /// <summary>
        /// Laser modes written to the laser-mode setting.
        /// </summary>
        public static class LaserMode
        {
            public static DataTypes.Enum.UEnum8 CONTIN => DataTypes.Enum.UEnum8.One;
        }

        /// <summary>
        /// Firmware numbers from which a device handles data in a newer form.
        /// </summary>
        public enum FirmwareMilestone
        {
            ToleranceData_SentAsInt32X100 = 12,
        }

        #region Construction

        public EZDevice(string name, ConnectionType connectionType, string address = null)
        {
            _name = name;
            _connectionType = connectionType;
            switch (connectionType)
            {
                case ConnectionType.Wifi: _ipAddress = address; break;
                case ConnectionType.ComPort: _comPortAddress = address; break;
                case ConnectionType.Bluetooth: _bluetoothAddress = long.TryParse(address, out var bt) ? bt : 0; break;
            }
            ErrorSources = new Lazy<IReadOnlyDictionary<Error.Source.Specifier, IErrorSource>>(() =>
                ErrorSourcesForThrowing().ToDictionary(source => source.Specifier, source => (IErrorSource)source));
        }

        internal EZDevice(EZDeviceJSON saved)
            : this(saved.Name, saved.ConnectionType)
        {
            _serialNumber = saved.SerialNumber ?? "";
            _type = saved.Type;
            _ipAddress = saved.IpAddress;
            _comPortAddress = saved.COMPortAddress;
            _bluetoothAddress = saved.BluetoothAddress;
            _previouslyConnected = saved.PreviouslyConnected;
        }

        #endregion

        #region Identity

        private string _name;
        private string _serialNumber = "";
        private DeviceType _type = DeviceType.NotEzDevice;
        private int _firmwareNum;
        private string _macAddress;

        /// <summary>
        /// Tells this device object apart from every other, whatever its name or serial.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();

        public string Name { get => _name; set => SetValue(ref _name, value); }

        /// <summary>
        /// The device's serial number in decimal; empty until the device has told it.
        /// </summary>
        public string SerialNumber { get => _serialNumber; set => SetValue(ref _serialNumber, value ?? ""); }

        public DeviceType Type { get => _type; set => SetValue(ref _type, value); }

        public int FirmwareNum { get => _firmwareNum; set => SetValue(ref _firmwareNum, value); }

        public string MacAddress { get => _macAddress; set => SetValue(ref _macAddress, value); }

        public bool FirmwareAt(FirmwareMilestone milestone) => FirmwareNum >= (int)milestone;

        /// <summary>
        /// The firmware as the device shows it: its two version digits, "4.7" for firmware 47.
        /// </summary>
        public string FirmwareVersion => $"{FirmwareNum / 10}.{FirmwareNum % 10}";

        /// <summary>
        /// The latest sample of the session that is running.
        /// </summary>
        public Measurement SessionMeasurement { get; set; }

        public bool IsLegacy => Type.IsLegacy();
        public bool IsContemporary => Type.IsContemporary();
        public bool IsPod => Type.IsPod();
        public bool IsPack => Type.IsPack();

        /// <summary>
        /// The 32-character key that factory setting messages carry; set by the program that is
        /// allowed to change factory settings.
        /// </summary>
        public string FactorySettingsKey { get; set; }

        public MessageDefinitionV55 MessageDefinition { get; } = new MessageDefinitionV55();

        private readonly MessageBuilderV55 _messageBuilder = new MessageBuilderV55();

        public override string ToString() => $"{Name} ({Type}, serial {SerialNumber}, {ConnectionType})";

        public int CompareTo(EZDevice other) => string.Compare(Name, other?.Name, StringComparison.Ordinal);

        #endregion

        #region Addresses

        private ConnectionType _connectionType;
        private string _ipAddress;
        private string _comPortAddress;
        private long _bluetoothAddress;

        public ConnectionType ConnectionType { get => _connectionType; set => SetValue(ref _connectionType, value); }
        public string IpAddress { get => _ipAddress; set => SetValue(ref _ipAddress, value); }
        public string COMPortAddress { get => _comPortAddress; set => SetValue(ref _comPortAddress, value); }
        public long BluetoothAddress { get => _bluetoothAddress; set => SetValue(ref _bluetoothAddress, value); }

        public object GetAddress(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Wifi: return IpAddress;
                case ConnectionType.ComPort: return COMPortAddress;
                case ConnectionType.Bluetooth: return BluetoothAddress;
                default: return null;
            }
        }

        public void SetAddress(ConnectionType connectionType, object address)
        {
            switch (connectionType)
            {
                case ConnectionType.Wifi: IpAddress = (string)address; break;
                case ConnectionType.ComPort: COMPortAddress = (string)address; break;
                case ConnectionType.Bluetooth: BluetoothAddress = Convert.ToInt64(address ?? 0L); break;
            }
        }

        public bool HasAddress(ConnectionType connectionType)
        {
            var address = GetAddress(connectionType);
            return address is long number ? number != 0 : !string.IsNullOrWhiteSpace(address as string);
        }

        /// <summary>
        /// COM needs the device's UART switched on; Wi-Fi needs a pack (its own Wi-Fi) or a known
        /// network address; Bluetooth is always there.
        /// </summary>
        public bool IsConnectionTypeEnabled(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Bluetooth: return true;
                case ConnectionType.Wifi: return IsWifiEnabled || HasAddress(ConnectionType.Wifi);
                case ConnectionType.ComPort: return IsUARTEnabled || !IsPod;
                default: return false;
            }
        }

        /// <summary>
        /// Only packs carry a Wi-Fi module of their own (the same rule as CanInquireIPAddress, so
        /// ConfigureDeviceAsync asks packs alone for their IP address); any other device reached
        /// over a network address is still connectable, see IsConnectionTypeEnabled.
        /// </summary>
        public bool IsWifiEnabled => IsPack;

        /// <summary>
        /// How long a device takes to restart after its port was opened and closed.
        /// </summary>
        public TimeSpan RebootTime { get; set; } = TimeSpan.FromSeconds(8);

        #endregion

        #region Connection state

        private InitializationStatus status = InitializationStatus.Uninitialized;
        private ConnectionStatuses connectionStatus = ConnectionStatuses.Disconnected;
        private DeviceReadyStatus _deviceReady;
        private bool _previouslyConnected;
        private string _userMessage;
        private bool _sessionActive;
        internal MessagingService messagingService;

        public InitializationStatus Status { get => status; set => SetValue(ref status, value); }
        public ConnectionStatuses ConnectionStatus { get => connectionStatus; set => SetValue(ref connectionStatus, value); }
        public DeviceReadyStatus DeviceReady { get => _deviceReady; set => SetValue(ref _deviceReady, value); }
        public bool PreviouslyConnected { get => _previouslyConnected; set => SetValue(ref _previouslyConnected, value); }
        public string UserMessage { get => _userMessage; set => SetValue(ref _userMessage, value); }
        public bool SessionActive { get => _sessionActive; set => SetValue(ref _sessionActive, value); }

        public bool CanReceiveData { get; set; }
        public bool IsFirstConnect { get; set; } = true;
        public bool AttemptingReconnect { get; set; }
        public bool ReconnectIfDisconnected { get; set; }
        public bool ReconnectIfDisconnectedFailed => AttemptingReconnect && ConnectionStatus != ConnectionStatuses.Connected;
        public bool ReconnectDevice => AttemptingReconnect;

        /// <summary>
        /// True once the program asked for a connection, so a lost link may be reconnected.
        /// </summary>
        public bool InitializeBool { get; private set; }

        /// <summary>
        /// Set by a Connect that checks licences: whether the device with this serial number may
        /// be used. Without one the device initializes.
        /// </summary>
        internal Func<string, bool> HasLicenceSlot { get; set; }

        private int _reconnectCountdownTime = 5;
        private TimeSpan InitializeOpenChannelDelay { get; } = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Opens the channel for the current connection type and address, then asks the device
        /// who it is (serial number, then device info). Ready (Initialize) follows; a failure
        /// closes the channel, then is raised as Error, whose listener may open the next one.
        /// </summary>
        public void UpdateStatusToConnecting(bool userInitiated)
        {
            InitializeBool = true;
            AttemptingReconnect = AttemptingReconnect && !userInitiated;
            StartTask(() => ConnectAndInitialize().GetAwaiter().GetResult(), aex =>
            {
                Status = InitializationStatus.Uninitialized;
                messagingService?.Dispose();
                OnError(this, new ErrorEventArgs($"Could not connect to {Name}.", "Connect Error", nameof(UpdateStatusToConnecting),
                    aex.InnerExceptions.Count == 1 ? aex.InnerException : aex, new EZSimpleDevice(this)));
            });
        }

        private async Task ConnectAndInitialize()
        {
            var channel = CreateNetworkChannel();
            messagingService?.Dispose();
            messagingService = new MessagingService(channel, new MessageEvaluatorV55());
            messagingService.MessageReceived += MessagingService_MessageReceived;
            channel.StatusChanged += (sender, e) => ConnectionStatusUpdated();
            await channel.OpenAsync().ConfigureAwait(false);
            InitializeDevice();
        }

        private NetworkChannel CreateNetworkChannel()
        {
            switch (ConnectionType)
            {
                case ConnectionType.Wifi: return new TcpNetworkChannel(IpAddress ?? throw new InvalidOperationException("No IP address."));
                case ConnectionType.ComPort: return new SerialPortNetworkChannel(COMPortAddress ?? throw new InvalidOperationException("No COM port."));
                case ConnectionType.Bluetooth: return new BluetoothNetworkChannel(BluetoothAddress);
                default: throw new NotImplementedException($"Not implemented for {ConnectionType}.");
            }
        }

        /// <summary>
        /// Serial number first (sent with serial 0), then device info, which names the type and
        /// firmware.
        /// </summary>
        private void InitializeDevice()
        {
            MarkAsInitializing();
            SerialNumber = "";
            SendMessageThenWaitForResponseEvent(MessageType.RequestSerialNumber, SerialNumberReceivedRef, 5000);
            if (HasLicenceSlot != null && !HasLicenceSlot(SerialNumber))
                throw new UnauthorizedAccessException($"No licence for device {SerialNumber}.");
            SendMessageThenWaitForResponseEvent(MessageType.DeviceInfo, DeviceInfoReceivedRef, 5000);
            CanReceiveData = true;
            IsFirstConnect = false;
            AttemptingReconnect = false;
            Status = InitializationStatus.Initialized;
            OnReady(ReadyType.Initialize, nameof(InitializeDevice));
        }

        /// <summary>
        /// Loads the device's settings and profiles (when it has them); Ready (Ready) follows.
        /// </summary>
        public void InitialConfigureDevice()
        {
            StartTask(() =>
            {
                DeviceReady = DeviceReadyStatus.InProgress;
                if (HasDynamicSettings && !_isInitialized_GeneralSettings)
                    InitializeAllSettingsAndProfiles(Type.HasSettingProfiles() ? DynamicSettingsOptions.Everything : DynamicSettingsOptions.DynamicSettings);
                DeviceReady = DeviceReadyStatus.Ready;
                OnReady(ReadyType.Ready, nameof(InitialConfigureDevice));
            }, TaskError);
        }

        /// <summary>
        /// Closes the link and forgets what was loaded from the device.
        /// </summary>
        public void Disconnect(DisconnectType disconnectType)
        {
            if (disconnectType != DisconnectType.Unexpected)
                InitializeBool = false;
            DeviceReady = DeviceReadyStatus.NotReady;
            Status = InitializationStatus.Uninitialized;
            _isInitialized_GeneralSettings = _isInitialized_FactorySettings = _isInitialized_Profiles = false;
            var service = messagingService;
            if (service != null && service.NetworkChannel.Status != NetworkChannelStatus.Closed && service.NetworkChannel.Status != NetworkChannelStatus.Closing)
                service.Dispose();
            Disconnected?.Invoke(this, new DisconnectedEventArgs(disconnectType, new EZSimpleDevice(this)));
        }

        #endregion

        #region Sending and receiving

        /// <summary>
        /// Builds the message's frame and sends it.
        /// </summary>
        public void SendMessage(MessageType messageType, object parameter = null)
        {
            var service = messagingService ?? throw new InvalidOperationException($"{Name} has no network channel.");
            var frame = _messageBuilder.GenerateMessage(this, messageType, parameter);
            CurrentlySendingAndReceivingChanged?.Invoke(this, new CurrentlySendingAndReceivingChangedArgs(true, new EZSimpleDevice(this)));
            service.Send(frame);
        }

        /// <summary>
        /// Routes a message to its parser, then answers it when it asks for a reply (after the
        /// parser, so a serial-number message has given the serial the reply carries). A message
        /// with another serial number than this device's is not for it.
        /// </summary>
        private void MessagingService_MessageReceived(object sender, EssentialMessage message)
        {
            if (message.Command != "SN" && !string.IsNullOrEmpty(SerialNumber) && message.SerialNumber != SerialNumber)
            {
                Console.WriteLine($"{Name}: unpaired message \"{message.Command}\" from serial {message.SerialNumber}.");
                return;
            }
            message.ParseAction?.Invoke(message, this);
            if (message.ExpectsReply)
                SendMessage(MessageType.Reply, message);
            CurrentlySendingAndReceivingChanged?.Invoke(this, new CurrentlySendingAndReceivingChangedArgs(false, new EZSimpleDevice(this)));
        }

        public class SerialNumberReceivedEventArgs : EventArgs
        {
            public string SerialNumber { get; }
            public SerialNumberReceivedEventArgs(string serialNumber) { SerialNumber = serialNumber; }
        }

        public class DeviceInfoReceivedEventArgs : EventArgs
        {
            public DeviceType Type { get; }
            public int FirmwareNum { get; }
            public DeviceInfoReceivedEventArgs(DeviceType type, int firmwareNum) { Type = type; FirmwareNum = firmwareNum; }
        }

        public event EventHandler<SerialNumberReceivedEventArgs> SerialNumberReceived;
        public EventRef<SerialNumberReceivedEventArgs> SerialNumberReceivedRef => SerialNumberReceived.ByRef(h => SerialNumberReceived += h, h => SerialNumberReceived -= h);
        public void FireSerialNumberReceived(SerialNumberReceivedEventArgs eventArgs) => SerialNumberReceived?.Invoke(this, eventArgs);

        public event EventHandler<DeviceInfoReceivedEventArgs> DeviceInfoReceived;
        public EventRef<DeviceInfoReceivedEventArgs> DeviceInfoReceivedRef => DeviceInfoReceived.ByRef(h => DeviceInfoReceived += h, h => DeviceInfoReceived -= h);
        public void FireDeviceInfoReceived(DeviceInfoReceivedEventArgs eventArgs) => DeviceInfoReceived?.Invoke(this, eventArgs);

        #endregion

        #region Reboot

        public event EventHandler<RebootDeviceReceivedEventArgs> RebootDeviceReceived;
        public EventRef<RebootDeviceReceivedEventArgs> RebootDeviceReceivedRef => RebootDeviceReceived.ByRef(h => RebootDeviceReceived += h, h => RebootDeviceReceived -= h);
        public void FireRebootDeviceReceived(RebootDeviceReceivedEventArgs eventArgs) => RebootDeviceReceived?.Invoke(this, eventArgs);

        /// <summary>
        /// Asks the device to restart; it acknowledges, then drops the link while it restarts.
        /// </summary>
        public void RebootDevice(IProgress<ProgressEventArgs> progressHandler = null)
        {
            var reporter = progressHandler?.GetProgressReporter(new ProgressEventArgs
            {
                Device = new EZSimpleDevice(this),
                State = ProgressEventArgs.ProgressState.Waiting,
                Total = 1,
                TotalCertainty = ProgressEventArgs.ValueCertainty.Known,
            });
            try
            {
                SendMessageThenWaitForResponseEvent(MessageType.RebootDevice, RebootDeviceReceivedRef, 5000, e => e.IsReply);
            }
            catch (Exception e) when (e is TimeoutException || e is Error.Exception)
            {
                reporter?.ReportProgress(ProgressEventArgs.ProgressState.Error);
                OnError(this, new ErrorEventArgs("EZDevice did not acknowledge the reboot request.", "Reboot Device", nameof(RebootDevice), e, new EZSimpleDevice(this)));
                throw;
            }
            reporter?.ReportProgress(ProgressEventArgs.ProgressState.Done, 1);
        }

        #endregion

        #region Events

        public event EventHandler<ReadyEventArgs> Ready;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<DisconnectedEventArgs> Disconnected;
        public event EventHandler<SessionEndEventArgs> SessionEnd;
        public event EventHandler<CurrentlySendingAndReceivingChangedArgs> CurrentlySendingAndReceivingChanged;
        internal event EventHandler<SaveDevicesEventArgs> SaveDevices;
        public event EventHandler ReconnectRequested;

        private void OnReady(ReadyType type, string functionName)
        {
            if (type == ReadyType.Initialize)
                SaveDevices?.Invoke(this, new SaveDevicesEventArgs(false, this));
            Ready?.Invoke(this, new ReadyEventArgs(type, functionName, new EZSimpleDevice(this)));
        }

        public void OnError(object sender, ErrorEventArgs e)
        {
            Console.WriteLine($"{Name} Error: {e.ErrorTitle}: {e.ErrorMessage} {e.Exception?.Message}");
            Error?.Invoke(this, e);
        }

        public void OnSessionEnd() => SessionEnd?.Invoke(this, new SessionEndEventArgs(new EZSimpleDevice(this)));

        /// <summary>
        /// The device asked to be connected again (it restarts its link).
        /// </summary>
        public void FireReconnectRequested() => ReconnectRequested?.Invoke(this, EventArgs.Empty);

        private void TaskError(AggregateException exception)
            => OnError(this, new ErrorEventArgs(exception.InnerException?.Message ?? exception.Message, "Device Task Error", nameof(TaskError),
                exception.InnerExceptions.Count == 1 ? exception.InnerException : exception, new EZSimpleDevice(this)));

        #endregion

        #region Tasks

        /// <summary>
        /// The device's work queue: exclusive tasks run one at a time (one conversation with the
        /// device at a time); critical continuations run there too.
        /// </summary>
        public class Scheduler
        {
            private readonly ConcurrentExclusiveSchedulerPair _pair = new ConcurrentExclusiveSchedulerPair();
            public TaskScheduler ExclusiveScheduler => _pair.ExclusiveScheduler;
            public TaskScheduler CriticalScheduler => _pair.ExclusiveScheduler;
        }

        public Scheduler DeviceScheduler { get; } = new Scheduler();

        /// <summary>
        /// Runs the action on the device's queue; a failure goes to onError instead of the caller.
        /// </summary>
        public Task StartTask(Action action, Action<AggregateException> onError = null)
        {
            var task = Task.Factory.StartNew(OnQueue(action), CancellationToken.None, TaskCreationOptions.None, DeviceScheduler.ExclusiveScheduler);
            if (onError != null)
                task.ContinueWith(t => onError(t.Exception), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);
            return task;
        }

        /// <summary>
        /// Like StartTask, but attached to the task that is running, which then waits for it.
        /// </summary>
        public Task StartChildTask(Action action, Action<AggregateException> onError = null)
        {
            var task = Task.Factory.StartNew(OnQueue(action), CancellationToken.None, TaskCreationOptions.AttachedToParent, DeviceScheduler.ExclusiveScheduler);
            if (onError != null)
                task.ContinueWith(t => onError(t.Exception), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);
            return task;
        }

        /// <summary>
        /// Set while a task of the device's queue runs; it flows on into the tasks and awaits that
        /// task starts (a lazy profile's download the task waits for), where the scheduler is
        /// another one.
        /// </summary>
        private readonly AsyncLocal<bool> _onQueue = new AsyncLocal<bool>();

        private Action OnQueue(Action action) => () => OnQueue<object>(() => { action(); return null; })();

        private Func<T> OnQueue<T>(Func<T> function) => () =>
        {
            _onQueue.Value = true;
            try { return function(); }
            finally { _onQueue.Value = false; }
        };

        /// <summary>
        /// Runs the function at once when already on the device's queue, or in what a task of the
        /// queue started (so a task on the queue never waits for one queued behind it), else
        /// queues it.
        /// </summary>
        public Task<T> RunOrStartTask<T>(Func<T> function, Action<AggregateException> onError = null)
        {
            if (TaskScheduler.Current == DeviceScheduler.ExclusiveScheduler || _onQueue.Value)
            {
                try
                {
                    return Task.FromResult(function());
                }
                catch (Exception exception)
                {
                    var aex = new AggregateException(exception);
                    onError?.Invoke(aex);
                    return Task.FromException<T>(exception);
                }
            }
            var task = Task.Factory.StartNew(OnQueue(function), CancellationToken.None, TaskCreationOptions.None, DeviceScheduler.ExclusiveScheduler);
            if (onError != null)
                task.ContinueWith(t => onError(t.Exception), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);
            return task;
        }

        #endregion

        #region Settings state

        private bool _isInitialized_GeneralSettings;
        private bool _isInitialized_FactorySettings;
        private bool _isInitialized_Profiles;
        private DynamicSettingLookup _generalSettings;
        private DynamicSettingLookup _factorySettings;
        private DynamicSettingCollection _generalSettingsCollection;
        private DynamicSettingCollection _factorySettingsCollection;
        private DynamicSettingLookup _profileSettings;
        private DynamicSettingCollection _profileSettingsCollection;
        private SettingProfiles.Lazy.LazyAwareSettingProfileCollection _profiles;
        private SettingProfile _activeProfile;

        private readonly Lazy<IReadOnlyDictionary<Error.Source.Specifier, IErrorSource>> ErrorSources;

        private const int SETTINGS_PAGE_SIZE = 32;

        /// <summary>
        /// The settings this program cached for this device, when there are any.
        /// </summary>
        private DynamicSettingCollection CheckForGeneralSettingsCache()
            => DynamicSettingCache.TryGetCachedSettings(this, out DynamicSettingCollection general, out DynamicSettingCollection _) ? general : null;

        private DynamicSettingCollection CheckForFactorySettingsCache()
            => DynamicSettingCache.TryGetCachedSettings(this, out DynamicSettingCollection _, out DynamicSettingCollection factory) ? factory : null;

        /// <summary>
        /// A group still at its defaults: the setting tables give the defaults for this type and
        /// firmware, so only the keys they lack are asked for.
        /// </summary>
        private DynamicSettingCollection RetrieveNecessarySettingsOnTheDefaultSettingsPathway(DynamicSettingGroup group)
        {
            var defined = DynamicSettings.DefinedSettings.DefinedDynamicSettings.GetSetFor(group, Type, (uint)FirmwareNum);
            var keys = GetAllDynamicSettingKeys(group).ToList();
            var unknown = keys.Where(key => !defined.ContainsKey(key)).ToList();
            var settings = keys.Where(defined.ContainsKey).Select(key => new DynamicSetting(defined[key])).ToList();
            if (unknown.Count > 0)
                settings.AddRange(RetrieveSettings(group, unknown));
            return new DynamicSettingCollection(settings);
        }

        /// <summary>
        /// A changed group: every setting's value, default and name, a page of keys at a time.
        /// </summary>
        private DynamicSettingCollection RetrieveEveryDynamicSettingInPages(DynamicSettingGroup group)
        {
            var keys = GetAllDynamicSettingKeys(group).ToList();
            var settings = new List<DynamicSetting>();
            for (int page = 0; page < keys.Count; page += SETTINGS_PAGE_SIZE)
                settings.AddRange(RetrieveSettings(group, keys.Skip(page).Take(SETTINGS_PAGE_SIZE).ToList()));
            return new DynamicSettingCollection(settings);
        }

        private IEnumerable<DynamicSetting> RetrieveSettings(DynamicSettingGroup group, IList<DynamicSettingInfo.Key> keys)
        {
            var values = GetDynamicSettingValues(group, keys).ToList();
            var defaults = GetDynamicSettingDefaults(group, keys).ToDictionary(value => value.Key);
            var names = GetDynamicSettingNames(group, keys).ToDictionary(name => name.Key, name => name.Name);
            return values.Select(value => new DynamicSetting(
                new DynamicSettingInfo(value.Key, defaults.TryGetValue(value.Key, out var d) ? d.AsDataTypeValue() : value.AsDataTypeValue(),
                    names.TryGetValue(value.Key, out var name) ? name : null),
                value.AsDataTypeValue()));
        }

        /// <summary>
        /// Puts the given general settings back to their defaults as one change, which the
        /// general-settings sync then sends to the device.
        /// </summary>
        private void resetToDefaultsInternal(IEnumerable<DynamicSetting> settings)
        {
            using (GeneralSettings.DeferSettingsChanged())
            {
                foreach (var setting in settings)
                    setting.Value = setting.Default;
            }
        }

        private void SettingsChanged_IsWifiEnabled(object sender, DynamicSettingCollection.SettingsChangedEventArgs e)
            => OnPropertyChanged(nameof(IsWifiEnabled));

        #endregion

        #region Feature state

        private bool sendImages;
        private SealScanBaseStatus baseStatus;
        private bool _isUARTEnabled;
        private bool _isLaserEnabled;
        private Stream _currentStream;

        private bool _motionDetected;
        public bool MotionDetected { get => _motionDetected; set => SetValue(ref _motionDetected, value); }

        // The gauge settings the message builder sends (mode, units, tolerances, angles).
        public DeviceMode Mode { get; set; }
        public EZUnits DeviceUnits { get; set; }
        public byte DeviceUnitsMode { get; set; }
        public double UpperTolerance { get; set; }
        public double UpperWarning { get; set; }
        public double LowerWarning { get; set; }
        public double LowerTolerance { get; set; }
        public double GapTolerance { get; set; }
        public double MaxAngle { get; set; }
        public double AngleForSpeed { get; set; }
        public double RadiusofCurvature { get; set; }
        public DoorLocation CurrentDoorLocation { get; set; }
        public byte LaserStatusByte { get; set; }
        private ushort _encoderTimeout;
        private float _encoderTimeoutSamplePercentage;
        public ushort EncoderTimeout { get => _encoderTimeout; set => SetValue(ref _encoderTimeout, value); }
        public float EncoderTimeoutSamplePercentage { get => _encoderTimeoutSamplePercentage; set => SetValue(ref _encoderTimeoutSamplePercentage, value); }

        #endregion
    }
}
