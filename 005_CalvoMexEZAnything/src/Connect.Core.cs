/*
 * Keeps the program's EZ devices in one list and a matching collection of wrappers for binding,
 * fills them from saved JSON, Bluetooth discovery and addresses, tracks COM port listings, and
 * relays the devices' events and property changes as Connect's own. AddDevice is the one way into
 * the list: it hooks a device's events before its wrapper reaches Devices. Commands go through
 * Select, which turns wrappers back into devices and hands them to SelectedDevices, whose methods
 * either set values at once on the calling thread or queue work through each device's StartTask.
 * SavedDevicesLoad remembers the folder that every later SavedDevicesSave writes to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using CalvoMex.DRM;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Log;
using CalvoMex.EZAnything.Utils;
using InTheHand.Net.Sockets;

namespace CalvoMex.EZAnything
{
    /// <summary>
    /// The program's hub for its EZ devices: it knows the devices (found, saved or added by
    /// address), connects them, relays their events, and commands them through Select.
    /// </summary>
    public partial class Connect
    {
        /// <summary>
        /// Name given to a device known only by its address until it reports its own; devices still
        /// carrying it are left out of the saved file.
        /// </summary>
        public const string NewDeviceName = "New Device";
        /// <summary>
        /// File in the folder given to SavedDevicesLoad that holds the saved device list as JSON.
        /// </summary>
        private const string SavedDevicesFileName = "EZDevices.json";

        /// <summary>
        /// Null when no checker was given; then devices get no licence check hook.
        /// </summary>
        private readonly ProductChecker _productChecker;
        /// <summary>
        /// The devices themselves; entries come in only through AddDevice, which also puts their
        /// wrappers into Devices.
        /// </summary>
        private readonly List<EZDevice> EZDevices = new List<EZDevice>();
        /// <summary>
        /// Set by SavedDevicesLoad; until then SavedDevicesSave writes nothing.
        /// </summary>
        private string _savedDevicesFolder;

        #region Construction

        /// <summary>
        /// With a product checker, each device must take a licence slot (by its serial number)
        /// before it is initialized; a refused device is disconnected.
        /// </summary>
        public Connect(ProductChecker masterChecker = null)
        {
            _productChecker = masterChecker;
            // The port service tells only that ports changed, so the ports are listed again and
            // compared with the previous listing; each resulting change goes to
            // Listener_ComPortChanged with this Connect as sender.
            SerialPortService.PortsChanged += (sender, e) =>
            {
                foreach (var change in ComPortChanges(SerialPortService.GetPorts().ToList()))
                    Listener_ComPortChanged(this, change);
            };
        }

        /// <summary>
        /// The COM ports at the last listing; it starts empty, so the first listing reports every
        /// known device whose port is present as a connect.
        /// </summary>
        private IReadOnlyCollection<string> _comPorts = new string[0];

        /// <summary>
        /// A device came or went (WMI tells no more): from the COM ports listed again, a change
        /// for each known device whose port came or went since the last listing.
        /// </summary>
        private List<ComPortChangedEventArgs> ComPortChanges(IReadOnlyCollection<string> ports)
        {
            // The stored listing is swapped before comparing, so each call compares against the
            // one before it. Example: before {COM3, COM4}, now {COM4, COM5}: a device on COM3 gets
            // Disconnect, one on COM5 gets Connect, one on COM4 gets nothing, and a device with no
            // port is skipped.
            var before = _comPorts;
            _comPorts = ports;
            return EZDevices.ToList().Where(d => d.COMPortAddress != null && ports.Contains(d.COMPortAddress) != before.Contains(d.COMPortAddress))
                .Select(d => new ComPortChangedEventArgs(new EZSimpleDevice(d), d.COMPortAddress, ports.Contains(d.COMPortAddress) ? ComType.Connect : ComType.Disconnect))
                .ToList();
        }

        public Connect(bool isDebugMode, bool isUnitTestMode, bool isGraphingMode, ProductChecker appProdChecker, bool isDebugModeEnabled)
            : this(appProdChecker)
        {
            // Debug mode is on when either debug flag is set.
            IsDebugMode = isDebugMode || isDebugModeEnabled;
        }

        /// <summary>
        /// Connects at once to the device on the given COM port.
        /// </summary>
        public Connect(string portName)
            : this((ProductChecker)null)
        {
            // connect is false here, so the device is only put into connecting, with no
            // configuration hook. The cast in the constructor chain picks the ProductChecker
            // constructor; a bare null would match this string constructor as well.
            CreateAndConnectToUnknownDevice(portName, ConnectionType.ComPort, false);
        }

        /// <summary>
        /// Set only by the flag constructor; the other constructors leave it false.
        /// </summary>
        public bool IsDebugMode { get; }

        #endregion

        #region Devices

        /// <summary>
        /// One wrapper per device, added by AddDevice in the same order as EZDevices.
        /// </summary>
        public ObservableCollection<EZSimpleDevice> Devices { get; } = new ObservableCollection<EZSimpleDevice>();

        /// <summary>
        /// A filter evaluated anew on each enumeration, so it follows the current statuses.
        /// </summary>
        public IEnumerable<EZSimpleDevice> DevicesConnected => Devices.Where(d => d.ConnectionStatus == ConnectionStatuses.Connected);

        /// <summary>
        /// The devices the user picked to work with.
        /// </summary>
        public ObservableCollection<EZSimpleDevice> DevicesSelected { get; } = new ObservableCollection<EZSimpleDevice>();

        /// <summary>
        /// Throws ArgumentNullException both for a null wrapper and for a wrapper whose EZDevice is
        /// null.
        /// </summary>
        public EZDevice GetEZDevice(EZSimpleDevice device) => device?.EZDevice ?? throw new ArgumentNullException(nameof(device));

        private EZSimpleDevice AddDevice(EZDevice device)
        {
            // Each device event is relayed with Connect as sender, so listeners see one source for
            // all devices; only the Measurements collection change keeps the collection as sender,
            // and download-ready and save requests go to Connect's own listeners instead.
            EZDevices.Add(device);
            device.Ready += (sender, e) => Ready?.Invoke(this, e);
            device.Error += (sender, e) => Error?.Invoke(this, e);
            device.Disconnected += (sender, e) => Disconnected?.Invoke(this, e);
            device.SessionEnd += (sender, e) => SessionEnd?.Invoke(this, e);
            device.Measurement += (sender, e) => Measurement?.Invoke(this, e);
            device.DataDownloaded += (sender, e) => DataDownloaded?.Invoke(this, e);
            device.DownloadDataReady += Listener_DownloadDataReady;
            device.FirmwareUpdateEvent += (sender, e) => FirmwareUpdate?.Invoke(this, e);
            device.SaveDevices += Listener_SaveDevices;
            // Without a checker the hook stays unset, so devices initialize with no licence check.
            if (_productChecker != null)
                device.HasLicenceSlot = HasLicenceSlot;
            device.CurrentlySendingAndReceivingChanged += (sender, e) => CurrentlySendingAndReceivingChanged?.Invoke(this, e);
            device.Measurements.CollectionChanged += (sender, e) => MeasurementsOnCollectionChanged?.Invoke(sender, e);
            // Property changes are mapped by RelayDeviceChange rather than passed on as they are.
            device.PropertyChanged += (sender, e) => RelayDeviceChange(device, e.PropertyName);
            // The wrapper returned is the same instance placed in Devices.
            var simple = new EZSimpleDevice(device);
            Devices.Add(simple);
            return simple;
        }

        /// <summary>
        /// A device takes a licence slot by its serial number before it initializes. A check that
        /// cannot be made (no key could be read) counts as a refusal.
        /// </summary>
        private bool HasLicenceSlot(string serialNumber)
        {
            // Any exception from the checker ends in false and a console line, so the device is
            // refused instead of the error reaching it.
            try
            {
                return _productChecker.SaveSerialBeforeInit(serialNumber);
            }
            catch (Exception exception)
            {
                Console.WriteLine($"Licence check for device {serialNumber} failed: {exception.Message}");
                return false;
            }
        }

        /// <summary>
        /// Adds a device known only by its address and connects to it; it is named once it has
        /// told who it is. With configure, its settings and profiles are loaded too.
        /// </summary>
        public EZSimpleDevice CreateAndConnectToUnknownDevice(string address, ConnectionType connectionType, bool connect)
        {
            // Matches by connection type and the address in text form; static Equals also copes
            // with a device that has no address.
            var existing = EZDevices.FirstOrDefault(d => d.ConnectionType == connectionType && Equals(d.GetAddress(connectionType)?.ToString(), address));
            var device = existing ?? new EZDevice(NewDeviceName, connectionType, address);
            // A known device is not added again; it gets a fresh wrapper, not the instance held in
            // Devices.
            var simple = existing == null ? AddDevice(device) : new EZSimpleDevice(device);
            // With connect, the device is configured once its first Initialize ready event
            // arrives.
            if (connect)
                device.Ready += ConfigureOnceInitialized;
            // Known or new, the device is put into connecting.
            device.UpdateStatusToConnecting(true);
            return simple;

            void ConfigureOnceInitialized(object sender, ReadyEventArgs e)
            {
                // Other ready types pass by; the handler stays attached until an Initialize one
                // comes.
                if (e.Type != ReadyType.Initialize) return;
                // Removed before configuring, so later Initialize events, such as after a
                // reconnect, do not configure again.
                device.Ready -= ConfigureOnceInitialized;
                device.InitialConfigureDevice();
            }
        }

        public EZSimpleDevice CreateAndConnectToUnknownDevice(string address, ConnectionTypes connectionTypes, bool connect)
        {
            // Wifi wins over ComPort, and ComPort over Bluetooth: Wifi|ComPort gives Wifi,
            // ComPort|Bluetooth gives ComPort, and a value with neither flag gives Bluetooth.
            var connectionType = connectionTypes.HasFlag(ConnectionTypes.Wifi) ? ConnectionType.Wifi
                               : connectionTypes.HasFlag(ConnectionTypes.ComPort) ? ConnectionType.ComPort
                               : ConnectionType.Bluetooth;
            return CreateAndConnectToUnknownDevice(address, connectionType, connect);
        }

        /// <summary>
        /// Lists the Bluetooth devices in range; new ones are added, known ones get their address.
        /// </summary>
        public Task SearchForBluetoothDevices()
        {
            // Discovery blocks, so it runs on the thread pool; the returned task ends after every
            // found device has been handled.
            return Task.Run(() =>
            {
                using (var client = new BluetoothClient())
                {
                    foreach (var found in client.DiscoverDevices())
                    {
                        // The address is kept as a number on known devices and written as its
                        // decimal text for a new one.
                        var address = found.DeviceAddress.ToInt64();
                        // Address match first, then name, so a device saved under this name
                        // without an address gets the address instead of a duplicate entry.
                        var device = EZDevices.FirstOrDefault(d => d.BluetoothAddress == address)
                                  ?? EZDevices.FirstOrDefault(d => d.Name == found.DeviceName);
                        if (device == null)
                            AddDevice(new EZDevice(found.DeviceName, ConnectionType.Bluetooth, address.ToString()));
                        else
                            device.BluetoothAddress = address;
                    }
                }
            });
        }

        #endregion

        #region Device state as property changes

        public bool DeviceConnecting => Devices.Any(d => d.ConnectionStatus == ConnectionStatuses.Connecting);
        public bool DeviceConnected => DevicesConnected.Any();
        public bool DeviceDisconnected => Devices.Any(d => d.ConnectionStatus == ConnectionStatuses.Disconnected);
        /// <summary>
        /// Same value as DeviceDisconnected under a second name.
        /// </summary>
        public bool DeviceDisconnect => DeviceDisconnected;
        /// <summary>
        /// Counts only connected devices; a ready status on a disconnected one does not count.
        /// </summary>
        public bool DeviceReady => DevicesConnected.Any(d => d.DeviceReady == DeviceReadyStatus.Ready);

        /// <summary>
        /// The device that initialized last.
        /// </summary>
        public EZSimpleDevice SetSimpleDevice { get; private set; }

        /// <summary>
        /// A device's state shows on Connect as a property change: connecting, connected,
        /// disconnected, ready, initialized (SetSimpleDevice); its other properties pass under
        /// their own names.
        /// </summary>
        private void RelayDeviceChange(EZDevice device, string propertyName)
        {
            // Only the flag matching the new status is raised: a device going from Connecting to
            // Connected raises DeviceConnected, not DeviceConnecting.
            switch (propertyName)
            {
                case nameof(EZDevice.ConnectionStatus):
                    switch (device.ConnectionStatus)
                    {
                        case ConnectionStatuses.Connecting: OnPropertyChanged(nameof(DeviceConnecting)); break;
                        case ConnectionStatuses.Connected: OnPropertyChanged(nameof(DeviceConnected)); break;
                        case ConnectionStatuses.Disconnected: OnPropertyChanged(nameof(DeviceDisconnected)); break;
                    }
                    break;
                case nameof(EZDevice.DeviceReady):
                    // Leaving the ready state raises nothing; only becoming Ready does.
                    if (device.DeviceReady == DeviceReadyStatus.Ready)
                        OnPropertyChanged(nameof(DeviceReady));
                    break;
                case nameof(EZDevice.Status):
                    if (device.Status == InitializationStatus.Initialized)
                    {
                        // A fresh wrapper each time a device reaches Initialized, so a later
                        // initialization replaces the earlier one.
                        SetSimpleDevice = new EZSimpleDevice(device);
                        OnPropertyChanged(nameof(SetSimpleDevice));
                    }
                    break;
                default:
                    // Other names are raised unchanged on Connect, whether or not Connect has such
                    // a property.
                    OnPropertyChanged(propertyName);
                    break;
            }
        }

        #endregion

        #region Saved devices

        /// <summary>
        /// Reads the devices saved in the folder and adds the ones not known yet.
        /// </summary>
        public void SavedDevicesLoad(string folder)
        {
            // The folder is remembered before the file check, so SavedDevicesSave can write there
            // even when no file exists yet.
            _savedDevicesFolder = folder;
            var path = Path.Combine(folder, SavedDevicesFileName);
            if (!File.Exists(path))
                return;
            List<EZDeviceJSON> saved;
            using (var stream = File.OpenRead(path))
                saved = (List<EZDeviceJSON>)new DataContractJsonSerializer(typeof(List<EZDeviceJSON>)).ReadObject(stream);
            // An entry is skipped only when a known device has both its serial number and its
            // name; the same serial under another name is added as a second device.
            foreach (var entry in saved.Where(entry => !EZDevices.Any(d => d.SerialNumber == entry.SerialNumber && d.Name == entry.Name)))
                AddDevice(new EZDevice(entry));
        }

        public void SavedDevicesSave()
        {
            // Without a folder from SavedDevicesLoad nothing is written.
            if (_savedDevicesFolder == null)
                return;
            Directory.CreateDirectory(_savedDevicesFolder);
            // File.Create replaces the whole file, so it holds exactly the named devices now known
            // and removed ones drop out.
            using (var stream = File.Create(Path.Combine(_savedDevicesFolder, SavedDevicesFileName)))
                new DataContractJsonSerializer(typeof(List<EZDeviceJSON>)).WriteObject(stream,
                    EZDevices.Where(d => d.Name != NewDeviceName).Select(d => d.GetDeviceAsJSON()).ToList());
        }

        public void SavedDevicesRemove(EZSimpleDevice device)
        {
            var ezDevice = GetEZDevice(device);
            // A device still connecting or connected is disconnected before it leaves the lists.
            if (ezDevice.ConnectionStatus != ConnectionStatuses.Disconnected)
                ezDevice.Disconnect(DisconnectType.Normal);
            // Removed from all three lists, then the file is rewritten without it.
            EZDevices.Remove(ezDevice);
            Devices.Remove(device);
            DevicesSelected.Remove(device);
            SavedDevicesSave();
        }

        #endregion

        #region Events

        public event EventHandler<ReadyEventArgs> Ready;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<DisconnectedEventArgs> Disconnected;
        public event EventHandler<SessionEndEventArgs> SessionEnd;
        public event EventHandler<MeasurementEventArgs> Measurement;
        public event EventHandler<DownloadDataEventArgs> DataDownloaded;
        public event EventHandler<DownloadDataReadyArgs> DataDownloadedReady;
        public event EventHandler<DownloadDataZeroEventArgs> DataDownloadedZero;
        public event EventHandler<DownloadDataErrorEventArgs> DataDownloadedError;
        public event EventHandler<EZDevice.FirmwareUpdateEventArgs> FirmwareUpdate;
        public event EventHandler<ComPortChangedEventArgs> COMPortChanged;
        public event EventHandler<CurrentlySendingAndReceivingChangedArgs> CurrentlySendingAndReceivingChanged;
        /// <summary>
        /// Backing delegate for LiveView; null means nobody is watching.
        /// </summary>
        private EventHandler<LiveEventArgs> _liveView;

        /// <summary>
        /// The live log, relayed on the UI thread; the log is listened to only while someone
        /// watches it.
        /// </summary>
        public event EventHandler<LiveEventArgs> LiveView
        {
            add
            {
                // The first subscriber starts the listening to the static EZLogger.Live.
                if (_liveView == null) EZLogger.Live += EZLogger_Live;
                _liveView += value;
            }
            remove
            {
                _liveView -= value;
                // After the last subscriber leaves, the static log event is dropped, so it no
                // longer reaches this Connect.
                if (_liveView == null) EZLogger.Live -= EZLogger_Live;
            }
        }
        public event NotifyCollectionChangedEventHandler MeasurementsOnCollectionChanged;

        #endregion

        #region Commands

        /// <summary>
        /// The devices the following commands go to.
        /// </summary>
        public SelectedDevices Select(params EZSimpleDevice[] devices) => new SelectedDevices(this, devices.Select(GetEZDevice).ToArray());

        /// <summary>
        /// Materializes the sequence; a null entry throws ArgumentNullException from GetEZDevice.
        /// </summary>
        public SelectedDevices Select(IEnumerable<EZSimpleDevice> devices) => Select(devices.ToArray());

        /// <summary>
        /// With no arguments: the devices in DevicesSelected.
        /// </summary>
        public SelectedDevices Select() => Select(DevicesSelected.ToArray());

        /// <summary>
        /// Disconnects every device not yet disconnected, with Normal when userInitiated and
        /// Unexpected otherwise; ToList fixes the set before the first Disconnect changes any
        /// status.
        /// </summary>
        private void DisconnectFromDevice(bool userInitiated)
        {
            foreach (var device in EZDevices.Where(d => d.ConnectionStatus != ConnectionStatuses.Disconnected).ToList())
                device.Disconnect(userInitiated ? DisconnectType.Normal : DisconnectType.Unexpected);
        }

        /// <summary>
        /// Commands for the selected devices. Each command runs on each device's own queue; the
        /// forms with tasks give one task per device, which fails when the command fails.
        /// </summary>
        public partial class SelectedDevices
        {
            private readonly Connect _connect;
            /// <summary>
            /// Fixed at Select time; devices added to DevicesSelected later are not included.
            /// </summary>
            private readonly EZDevice[] _devices;

            internal SelectedDevices(Connect connect, EZDevice[] devices)
            {
                _connect = connect;
                _devices = devices;
            }

            /// <summary>
            /// One task per device in _devices order, each queued through the device's StartTask.
            /// </summary>
            private Task[] Run(Action<EZDevice> command)
                => _devices.Select(device => device.StartTask(() => command(device))).ToArray();

            /// <summary>
            /// Runs the command on the calling thread, one device after another, and returns this
            /// for chaining; an exception stops the devices after it.
            /// </summary>
            private SelectedDevices ForEach(Action<EZDevice> command)
            {
                foreach (var device in _devices) command(device);
                return this;
            }

            /// <summary>
            /// Handler for the device at index: null when no handlers were given or the list is
            /// shorter, so three devices and two handlers leave the third without one.
            /// </summary>
            private static IProgress<ProgressEventArgs> ProgressFor(IEnumerable<IProgress<ProgressEventArgs>> handlers, int index)
                => handlers?.ElementAtOrDefault(index);

            #region Connection

            public SelectedDevices ConnectToDevice() => ForEach(device => device.UpdateStatusToConnecting(true));

            /// <summary>
            /// The same call as ConnectToDevice under another name.
            /// </summary>
            public SelectedDevices PrepareDeviceToConnect() => ConnectToDevice();

            /// <summary>
            /// Only sets the type; no connection is started.
            /// </summary>
            public SelectedDevices ChangeConnectionType(ConnectionType connectionType) => ForEach(device => device.ConnectionType = connectionType);

            /// <summary>
            /// The program disconnects; without rememberPairing the device is also no longer
            /// one to reconnect to.
            /// </summary>
            public SelectedDevices DisconnectFromDevice(bool rememberPairing = false)
                => ForEach(device =>
                {
                    // Synchronous; rememberPairing only decides whether PreviouslyConnected is
                    // cleared afterwards.
                    device.Disconnect(DisconnectType.Normal);
                    if (!rememberPairing)
                        device.PreviouslyConnected = false;
                });

            public SelectedDevices DisconnectFromDevice(out Task[] tasks, bool userInitiatedDisconnect = false)
            {
                // Runs each disconnect on the thread pool rather than through StartTask; false
                // maps to the Connection type, while the Connect-level method uses Unexpected.
                tasks = _devices.Select(device => Task.Run(() => device.Disconnect(userInitiatedDisconnect ? DisconnectType.Normal : DisconnectType.Connection))).ToArray();
                return this;
            }

            /// <summary>
            /// Runs on the calling thread, not through StartTask.
            /// </summary>
            public SelectedDevices InitialConfigureDevice() => ForEach(device => device.InitialConfigureDevice());

            #endregion

            #region Maintenance

            public SelectedDevices InquireDeviceInfo()
            {
                // The tasks are dropped, so the caller cannot wait for this send or see its
                // failure; the same holds for the other methods that return no tasks.
                Run(device => device.SendMessage(MessageType.InquireDeviceInfo));
                return this;
            }

            public SelectedDevices InquireIPAddress(out Task[] tasks)
            {
                // Tasks come back in _devices order, so tasks[i] belongs to the i-th selected
                // device.
                tasks = Run(device => device.InquireIPAddress());
                return this;
            }

            public SelectedDevices InquireEncoderTimeout()
            {
                Run(device => device.InquireEncoderTimeout());
                return this;
            }

            public SelectedDevices RequestEncoders()
            {
                Run(device => device.SendMessage(MessageType.Encoders));
                return this;
            }

            public SelectedDevices ConfigureUART(bool isEnabled, out Task[] tasks)
            {
                tasks = Run(device => device.SetUARTEnabled(isEnabled));
                return this;
            }

            public SelectedDevices ConfigureLaser(bool isEnabled, out Task[] tasks)
            {
                tasks = Run(device => device.SetLaserEnabled(isEnabled));
                return this;
            }

            public SelectedDevices GetBaseStatus(out Task[] tasks)
            {
                tasks = Run(device => device.RequestBaseStatus());
                return this;
            }

            public SelectedDevices SaveToFlash(SaveToFlashOption option, out Task[] tasks)
            {
                tasks = Run(device => device.SaveToFlash(option));
                return this;
            }

            public SelectedDevices RebootDevice(out Task[] tasks, IEnumerable<IProgress<ProgressEventArgs>> progressHandlers = null)
            {
                // The handlers are copied to a list once, so each device's index lookup does not
                // enumerate the caller's sequence again.
                var handlers = progressHandlers?.ToList();
                // The index pairs each device with the handler at the same position.
                tasks = _devices.Select((device, i) => device.StartTask(() => device.RebootDevice(ProgressFor(handlers, i)))).ToArray();
                return this;
            }

            public SelectedDevices UpdateFirmware(byte[] firmwareImage, IEnumerable<IProgress<ProgressEventArgs>> progressHandlers = null)
            {
                var handlers = progressHandlers?.ToList();
                for (int i = 0; i < _devices.Length; i++)
                {
                    // device and progress are copied into locals inside the loop so each queued
                    // lambda keeps its own; the counter i is one variable shared by every
                    // iteration.
                    var device = _devices[i];
                    var progress = ProgressFor(handlers, i);
                    // The tasks are not kept, so the caller follows the update only through the
                    // progress handlers.
                    device.StartTask(() => device.UpdateFirmware(firmwareImage, progress));
                }
                return this;
            }

            #endregion

            #region Mode and session

            /// <summary>
            /// Stored on each device only; ChangeMode sends it.
            /// </summary>
            public SelectedDevices SetMode(DeviceMode mode) => ForEach(device => device.Mode = mode);

            /// <summary>
            /// Sends the mode set with SetMode.
            /// </summary>
            public SelectedDevices ChangeMode()
            {
                Run(device => device.SendMessage(MessageType.ChangeMode));
                return this;
            }

            public SelectedDevices StartSession()
            {
                Run(device => device.SendMessage(MessageType.StartNewSession));
                return this;
            }

            /// <summary>
            /// The same call as StartSession under another name.
            /// </summary>
            public SelectedDevices StartNewSession() => StartSession();

            public SelectedDevices EndSession()
            {
                Run(device => device.SendMessage(MessageType.EndCurrentSession));
                return this;
            }

            #endregion

            #region Measurement streams

            /// <summary>
            /// Streams every measurement: the bind task gives the stream once the device has
            /// started it; the implied task runs until the stream ends.
            /// </summary>
            public SelectedDevices StreamMeasurements(out Task<Data.MeasurementStreams.Stream.Full>[] bindTasks, out Task[] impliedTasks)
            {
                // A null configuration starts the full stream.
                var started = _devices.Select(device => StartStream(device, null)).ToArray();
                // OnlyOnRanToCompletion leaves this task canceled when the bind fails or is
                // canceled; a stream of a subtype other than Full faults it with an
                // InvalidCastException.
                bindTasks = started.Select(s => s.bind.ContinueWith(t => (Data.MeasurementStreams.Stream.Full)t.Result, TaskContinuationOptions.OnlyOnRanToCompletion)).ToArray();
                impliedTasks = started.Select(s => s.implied).ToArray();
                return this;
            }

            public SelectedDevices StreamMeasurements(out Task<Data.MeasurementStreams.Stream.Configured>[] bindTasks, out Task[] impliedTasks, Data.MeasurementStreams.Stream.Configuration configuration)
            {
                var started = _devices.Select(device => StartStream(device, configuration)).ToArray();
                bindTasks = started.Select(s => s.bind.ContinueWith(t => (Data.MeasurementStreams.Stream.Configured)t.Result, TaskContinuationOptions.OnlyOnRanToCompletion)).ToArray();
                impliedTasks = started.Select(s => s.implied).ToArray();
                return this;
            }

            private static (Task<Data.MeasurementStreams.Stream> bind, Task implied) StartStream(EZDevice device, Data.MeasurementStreams.Stream.Configuration? configuration)
            {
                // Completed by whichever comes first: the device setting CurrentStream, or the end
                // of the stream task.
                var bound = new TaskCompletionSource<Data.MeasurementStreams.Stream>();
                void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
                {
                    if (e.PropertyName == nameof(EZDevice.CurrentStream) && device.CurrentStream != null)
                        bound.TrySetResult(device.CurrentStream);
                }
                // Subscribed before the task is queued, so a stream set as soon as it starts is
                // not missed.
                device.PropertyChanged += OnPropertyChanged;
                var implied = device.StartTask(() => device.StreamMeasurements(configuration));
                // Once the stream ends, the handler is removed and a bind still open is failed
                // with the stream's errors or canceled; TrySet leaves an already bound result
                // untouched.
                implied.ContinueWith(t =>
                {
                    device.PropertyChanged -= OnPropertyChanged;
                    if (t.IsFaulted) bound.TrySetException(t.Exception.InnerExceptions);
                    else bound.TrySetCanceled();
                });
                return (bound.Task, implied);
            }

            #endregion
        }

        #endregion
    }
}
