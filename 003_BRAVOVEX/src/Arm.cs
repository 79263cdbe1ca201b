/*
 * Connects to a single measuring arm through the EZAnything Connect object and streams or samples
 * its encoder and laser readings. It republishes the readings as Measurement events and as short
 * caret-prefixed text messages through QCADMessage. CreateScanConnect must run first, because
 * every other path goes through ScanConnect and the handlers it attaches. Connection requests flow
 * from CheckAndConnectToDevice or CheckAndConnectToBluetoothDevice into GetReadyToConnect and then
 * ConnectOrDisconnectDevice. Meanwhile Connect_OnPropertyChanged reacts to the library's status
 * changes by configuring the device, tracking its base and resetting state after a disconnect.
 * StartSession, ScanOneTime and EndSession share SimpleDevice, SessionEnabled, IsStreaming and the
 * stored stream subscription, and they switch ChangeSettingsEnabled off while measuring.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.IO;
using ConnectionStatus = CalvoMex.EZAnything.Data.ConnectionStatuses;
using MeasurementStreams = CalvoMex.EZAnything.Data.MeasurementStreams;
using Timer = System.Timers.Timer;
using System.Runtime.InteropServices;
using System.Reactive.Linq;
namespace BRAVOVEX
{
    /// <summary>
    /// OnPropertyChanged and SetValue, used by the setters below, come from CommonBase. Every event
    /// declared in this class is raised with this instance as the sender.
    /// </summary>
    public class Arm : CommonBase
    {
        #region Private Variables

        private readonly object ActionLock = new object(); // Lock for command requests
        private readonly object LaserLock = new object(); // Lock for laser status

        private CalvoMex.EZAnything.Data.MessageRouters.CommandRouterBase MessageRouter { get; set; }
        private CalvoMex.EZAnything.Data.MessageEvaluators.IMessageEvaluator MessageEvaluator { get; set; }
        private CalvoMex.EZAnything.Data.MessageBuilders.MessageBuilderBase MessageBuilder { get; set; }
        private MessagingService MessagingService { get; set; }

        internal CalvoMex.EZAnything.Data.MessageDefinitions.MessageDefinitionV55 MessageDefinitions { get; set; }

        public enum Modes { Calibrating, Normal }
        public Modes Mode { get; set; }

        public enum Bases
        {
            PrimaryBase,
            SecondaryBase
        }

        private ConnectionStatus _connectionStatus = ConnectionStatus.Uninitialized;
        /// <summary>
        /// Raises a change notification on every assignment, even when the value is unchanged.
        /// LaserStatus, by contrast, notifies only on a real change.
        /// </summary>
        public ConnectionStatus ConnectionStatus
        {
            get => _connectionStatus;
            set
            {
                _connectionStatus = value;
                OnPropertyChanged(nameof(ConnectionStatus));
            }
        }

        /// <summary>
        /// One-shot five-second watchdog armed by ConnectionTimerStart. If it expires before
        /// DeviceReady stops it and ConnectionStatus is not Connected, ConnectionTimer_Elapsed
        /// raises a COM port error.
        /// </summary>
        private Timer ConnectionTimer = new Timer();

        //actual vars
        private string serialNumber = "";
        /// <summary>
        /// Filled from the device in Connect_Ready and reset to "00" by the disconnect handling in
        /// Connect_OnPropertyChanged.
        /// </summary>
        public string SerialNumber
        {
            get => serialNumber;
            set { serialNumber = value; OnPropertyChanged(nameof(SerialNumber)); }
        }
        private string firmwareVersion = "";
        /// <summary>
        /// Written by Connect_Ready and Connect_FirmwareUpdate, and emptied again after a
        /// disconnect.
        /// </summary>
        public string FirmwareVersion
        {
            get => firmwareVersion;
            protected set { firmwareVersion = value; OnPropertyChanged(nameof(FirmwareVersion)); }
        }
        private string batteryLevel = "";
        /// <summary>
        /// Holds the device level with a " %" suffix, for example "85 %". It stays empty until the
        /// first DeviceConnected or BatteryLevel notification and is cleared after a disconnect.
        /// </summary>
        public string BatteryLevel
        {
            get => batteryLevel;
            protected set { batteryLevel = value; OnPropertyChanged(nameof(BatteryLevel)); }
        }
        internal double laserMeasurement = 0.0;
        public double LaserDistance()
        {
            return laserMeasurement;
        }
        private bool laser = false;
        public bool Laser
        {
            get => laser;
            internal set { laser = value; OnPropertyChanged(nameof(Laser)); }
        }
        private bool _sessionEnabled = false;
        /// <summary>
        /// Set by StartStreaming or EncoderStart and cleared by EndSession or EncoderStop.
        /// EndSession only reports an error unless this is true.
        /// </summary>
        public bool SessionEnabled
        {
            get => _sessionEnabled;
            set
            {
                _sessionEnabled = value;
                OnPropertyChanged(nameof(SessionEnabled));
            }
        }
        private string laserRangeBits;
        /// <summary>
        /// Set by GetLaserStatus to one of its five-character patterns, such as "00100".
        /// </summary>
        public string LaserRangeBits
        {
            get => laserRangeBits;
            set
            {
                laserRangeBits = value;
                OnPropertyChanged(nameof(LaserRangeBits));
            }
        }

        //EZ Anything parameters
        public Connect ScanConnect { get; set; }
        /// <summary>
        /// Stream opened by StartStreaming and kept so EndSession can stop it. ScanOneTime opens
        /// its own local stream and leaves this field alone.
        /// </summary>
        MeasurementStreams.Stream.Full fullStream;
        /// <summary>
        /// Subscription to fullStream's values. EndSession disposes it before stopping the stream,
        /// so values stop reaching OnMeasurement first.
        /// </summary>
        IDisposable subscription;
        /// <summary>
        /// The one device this class works with. Most methods check it for null before use. The
        /// connect paths set it, and ConnectOrDisconnectDevice clears it when it disconnects that
        /// same device.
        /// </summary>
        public EZSimpleDevice SimpleDevice;
        /// <summary>
        /// Remembered device picked in CreateScanConnect, or null when none was flagged.
        /// </summary>
        private EZSimpleDevice previouslyconnected = null;
        public byte LaserStatusByte = 0;
        private bool isStreaming = false;
        /// <summary>
        /// True while StartStreaming's stream is live. Together with IsScanningOnce it keeps
        /// DeviceInfoTimerElapsed from sending info inquiries during a measurement.
        /// </summary>
        public bool IsStreaming { get => isStreaming; set => isStreaming = value; }
        private bool isScanningOnce = false;
        /// <summary>
        /// True only during the three-second window of ScanOneTime.
        /// </summary>
        public bool IsScanningOnce { get => isScanningOnce; set => isScanningOnce = value; }

        private string laserStatus;
        /// <summary>
        /// Notifies only when the text differs, so a stream that repeats the same status does not
        /// flood bindings with updates.
        /// </summary>
        public string LaserStatus
        {
            get { return laserStatus; }
            set { if (laserStatus != value) { laserStatus = value; OnPropertyChanged(nameof(LaserStatus)); } }
        }
        private string currentBase;
        /// <summary>
        /// Set from BaseStatus changes to "Out of base", "Base 0" or "Base 1".
        /// </summary>
        public string CurrentBase { get => currentBase; set { currentBase = value; OnPropertyChanged(nameof(CurrentBase)); } }

        private bool changeSettingsEnabled = true;
        /// <summary>
        /// Cleared while a stream or a one-time scan runs, and set again when it ends.
        /// </summary>
        public bool ChangeSettingsEnabled { get => changeSettingsEnabled; set { changeSettingsEnabled = value; OnPropertyChanged(nameof(ChangeSettingsEnabled)); } }

        private int encoderTimeout = 0;
        /// <summary>
        /// These three mirror the device's values as copied in Connect_OnPropertyChanged. SetValue
        /// raises the change notification.
        /// </summary>
        public int EncoderTimeout { get => encoderTimeout; set => SetValue(ref encoderTimeout, value, nameof(EncoderTimeout)); }
        private float encoderTimeoutSamplePercentage = 0;
        public float EncoderTimeoutSamplePercentage { get => encoderTimeoutSamplePercentage; set => SetValue(ref encoderTimeoutSamplePercentage, value, nameof(EncoderTimeoutSamplePercentage)); }
        private bool motionDetected = false;
        public bool MotionDetected { get => motionDetected; set => SetValue(ref motionDetected, value, nameof(MotionDetected)); }

        #endregion

        //Constructor
        #region Constructor
        public Arm()
        {
            // setup timers
            timeouttimer.Interval = 120;
            // One-shot 120 ms reply timeout. TimerStart arms it after each encoder request, and
            // the reply handler or timeout handler then decides whether another request may go
            // out.
            timeouttimer.AutoReset = false;

            // The watchdog also fires only once, so ConnectionTimerStart must restart it for each
            // connection attempt.
            ConnectionTimer.Interval = 5000;
            ConnectionTimer.AutoReset = false;
            ConnectionTimer.Elapsed += ConnectionTimer_Elapsed;

            // AutoReset keeps its default of true here, so once DeviceConnected starts this timer
            // it fires every minute.
            DeviceInfoTimer.Interval = 60000;
            DeviceInfoTimer.Elapsed += DeviceInfoTimerElapsed;

            // Exposes the search list read-only to callers. RunSearchTask is the only code that
            // adds or removes its entries.
            SearchTasks = new ReadOnlyObservableCollection<Task>(_searchTasks = new ObservableCollection<Task>());
        }
        #endregion

        #region Properties
        /// <summary>
        /// Volatile because ConnectionTimer_Elapsed reads it on a timer thread while the start and
        /// stop methods write it. Setting it lets an Elapsed that was already queued when Stop ran
        /// return without acting.
        /// </summary>
        private volatile bool _isStoppedConnectionTimer = true;
        /// <summary>
        /// Measures the time between consecutive encoder requests in LookForMessage. The result is
        /// only written to the log.
        /// </summary>
        private readonly System.Diagnostics.Stopwatch EnTimer = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Counts the encoder requests sent in the current LookForMessage run. It is used only in
        /// log lines.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// Serializes ConnectOrDisconnectDevice, so two toggles cannot inspect and change
        /// connection states at the same time.
        /// </summary>
        private readonly object deviceLock = new object();
        #endregion Properties
        #region EZ Anything stuffs

        public void CreateScanConnect(CalvoMex.DRM.ProductChecker AppProdChecker) 
        {
            ScanConnect = new Connect(isDebugMode: false, isUnitTestMode: false, isGraphingMode: false, appProdChecker: AppProdChecker, isDebugModeEnabled: false);
            // The saved devices are loaded before the handlers are attached, so
            // previouslyconnected below can be chosen from them.
            ScanConnect.SavedDevicesLoad("C:\\Users\\Public\\Documents\\CalvoMex\\SealScan\\");

            ScanConnect.PropertyChanged += Connect_OnPropertyChanged;
            ScanConnect.Measurement += Connect_OnMeasurement;
            ScanConnect.Error += Connect_OnError;
            ScanConnect.Ready += Connect_Ready;
            ScanConnect.Disconnected += DeviceDisconnected;
            ScanConnect.SessionEnd += Connect_SessionEnd;
            ScanConnect.FirmwareUpdate += Connect_FirmwareUpdate;
            // Takes the first saved device flagged PreviouslyConnected, or null. The connect
            // methods swap it in when its Bluetooth or COM address matches the requested one.
            previouslyconnected = ScanConnect.Devices.Where(x => x.PreviouslyConnected).FirstOrDefault();
           
        }

        /// <summary>
        /// Backing list for SearchTasks. It is only changed inside Dispatcher.Invoke, so any bound
        /// UI collection changes on the UI thread.
        /// </summary>
        private readonly ObservableCollection<Task> _searchTasks;

        /// <summary>
        /// Completes when the Bluetooth search finishes. It rethrows the search's exception, which
        /// RunSearchTask carries through its TaskCompletionSource.
        /// </summary>
        public async Task SearchDevices()
        {
            await RunSearchTask(AutomaticSearchWirelessTask);
        }

        /// <summary>
        /// Returns a task that mirrors taskMethod. Meanwhile that task sits in SearchTasks for as
        /// long as the search runs.
        /// </summary>
        private Task RunSearchTask(Func<Task> taskMethod)
        {
            var searchTcs = new TaskCompletionSource<object>();
            // Invoke runs the async lambda on the UI thread but returns as soon as the lambda
            // reaches its first await. That is why the method hands back searchTcs.Task, which
            // completes only when taskMethod does.
            Application.Current.Dispatcher.Invoke(async () =>
            {
                _searchTasks.Add(searchTcs.Task);
                try
                {
                    // Task.Run moves the search off the UI thread. The continuation resumes on the
                    // dispatcher, so the list can be changed there afterwards.
                    await Task.Run(taskMethod);
                    searchTcs.SetResult(null);
                }
                catch (Exception ex)
                {
                    searchTcs.SetException(ex);
                }
                // Runs after both success and failure, so a finished search never remains in
                // SearchTasks.
                _searchTasks.Remove(searchTcs.Task);
            });
            return searchTcs.Task;
        }

        private async Task AutomaticSearchWirelessTask()
        {
            await ScanConnect.SearchForBluetoothDevices();
        }

        public ReadOnlyObservableCollection<Task> SearchTasks { get; }

        /// <summary>
        /// Declared async void, so callers cannot await it. Any exception from the toggle is
        /// swallowed by the empty catch, leaving only ConnectOrDisconnectDevice's own log line as a
        /// trace.
        /// </summary>
        public async void GetReadyToConnect(EZSimpleDevice device)
        {
            // When no device is passed in, this reuses SimpleDevice, or otherwise the first device
            // the Connect still lists as Uninitialized. It returns early if neither exists.
            if (device == null)
            {
                if (SimpleDevice == null)
                    device = ScanConnect.Devices.Where(d => d.Status == InitializationStatus.Uninitialized).FirstOrDefault();
                else device = SimpleDevice;
                if (device == null)
                {
                    Console.WriteLine("GetReadyToConnect to a null device, not attempting the connect anymore");
                    return;
                }
            }

            Console.WriteLine("GetReadyToConnect Triggered for " + device.Name + " with a current connection status of "+ device.ConnectionStatus.ToString());
            // Stored before the toggle runs. ConnectOrDisconnectDevice may clear it again if it
            // ends up disconnecting this device.
            SimpleDevice = device;
            try
            {
                await ConnectOrDisconnectDevice(SimpleDevice);
                await Task.Delay(1000);
            }
            catch  {  }
        }
        /// <summary>
        /// Toggles the target device on the thread pool under deviceLock. It connects when nothing
        /// is connected, disconnects the one connected device when it is the target, and refuses
        /// any other combination with an error.
        /// </summary>
        private Task ConnectOrDisconnectDevice(EZSimpleDevice device)
        {
            return Task.Run(() =>
            {
                lock (deviceLock)
                {
                    try
                    {
                        if (device == null) return;
                        // This is a deferred query, so each Count and First call below re-reads
                        // the current connection statuses.
                        var connectedDevices = ScanConnect.Devices.Where(d => d.ConnectionStatus == ConnectionStatuses.Connected);
                        // No device is connected: the target is disconnected if it is connecting
                        // or connected, and otherwise preparation for a connection begins.
                        if (connectedDevices.Count() == 0)
                        {

                            if (device.ConnectionStatus == ConnectionStatuses.Connected || device.ConnectionStatus == ConnectionStatuses.Connecting)
                            {
                                // The disconnect runs on the UI thread through the dispatcher, and
                                // rememberPairing false drops the saved pairing. SimpleDevice is
                                // cleared only when it refers to this same device.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    ScanConnect.Select(device).DisconnectFromDevice(rememberPairing: false);
                                    if (SimpleDevice == device)
                                    {
                                        SimpleDevice = null;
                                    }
                                });

                            }
                            else
                            {
                                // The target is adopted only when nothing is selected, so an
                                // existing selection keeps its place.
                                if (SimpleDevice == null)
                                {
                                    SimpleDevice = device;
                                }
                                ScanConnect.Select(device).PrepareDeviceToConnect();
                            }
                        }
                        else if (connectedDevices.Count() == 1 && connectedDevices.First().SerialNumber == device.SerialNumber && device.ConnectionStatus == ConnectionStatus.Connected)
                        {
                            // Reached when exactly one device is connected, its serial number
                            // equals the target's, and the target reports Connected. That device
                            // is switched off here while its pairing is kept.
                            ScanConnect.Select(device).DisconnectFromDevice(rememberPairing: true);
                        }
                        else
                        {
                            // Any other mix, such as a different device while one is already
                            // connected, is refused with an error instead of being connected.
                            OnError("Connect Error", "Cannot connect multiple devices.");
                        }
                    }
                    catch (Exception ar)
                    {
                        // Failures are only logged, so the returned task still completes normally.
                        Console.WriteLine("Connection attempt failed "+ ar.ToString());
                    }
                }
            });
        }
        /// <summary>
        /// Returns at once for a device that is connecting or disconnecting, so a transition
        /// already in progress is not toggled back.
        /// </summary>
        public void CheckAndConnectToBluetoothDevice(EZSimpleDevice device)
        {
            if (device.ConnectionStatus == ConnectionStatus.Connecting || device.ConnectionStatus == ConnectionStatus.Disconnecting)
                return;
            // Check if the input device matches the previously stored device by comparing BluetoothAddress
            if (previouslyconnected != null)
            {
                // A matching Bluetooth address replaces the current selection with the remembered
                // device object.
                if (previouslyconnected.BluetoothAddress == device.BluetoothAddress)
                {
                    // Set SimpleDevice to be the previously stored device
                    SimpleDevice = previouslyconnected;
                }
            }

            // If SimpleDevice is null, set SimpleDevice to be the input device
            if (SimpleDevice == null)
            {
                SimpleDevice = device;
            }
            else
            {
                if (device != null)
                {
                    // An existing selection takes on the address of the device passed in, so the
                    // toggle below addresses that device.
                    SimpleDevice.BluetoothAddress = device.BluetoothAddress;
                }
            }
            // Connects when no device is connected, or disconnects this one when it is already the
            // connected device.
            GetReadyToConnect(SimpleDevice);
        }


        /// <summary>
        /// ComPort defaults to null. A null port still matches a remembered device whose
        /// COMPortAddress is also null.
        /// </summary>
        public void CheckAndConnectToDevice(string ComPort = null)
        {
            // Check if the input device matches the previously stored device by comparing COMPortAddress
            if (previouslyconnected != null)
            {
                if (previouslyconnected.COMPortAddress == ComPort)
                {
                    // Set SimpleDevice to be the previously stored device
                    SimpleDevice = previouslyconnected;
                    // A matching remembered device is toggled here only: a second toggle below
                    // would undo this one.
                    GetReadyToConnect(SimpleDevice);
                    return;
                }
            }

            // If SimpleDevice is null, create and connect to an unknown device on the port
            if (SimpleDevice == null)
            {
                // With nothing selected, the Connect creates a device for the port over COM.
                // SimpleDevice is not set at this point.
                ScanConnect.CreateAndConnectToUnknownDevice(ComPort, ConnectionType.COM, false);
            }
            else
            {
                if (ComPort != null)
                {
                    // A null port leaves the selected device's address unchanged before the
                    // toggle.
                    SimpleDevice.COMPortAddress = ComPort;
                }
                GetReadyToConnect(SimpleDevice);
            }
        }

        /// <summary>
        /// Runs on a timer thread once a minute. Invoke moves the info request onto the UI thread,
        /// and the request is skipped entirely while a stream or a one-time scan is running.
        /// </summary>
        private void DeviceInfoTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!IsStreaming && !IsScanningOnce)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ScanConnect.Select(SimpleDevice).InquireDeviceInfo(); //sends BP command to device
                });
            }
        }



        /// <summary>
        /// Returns this on every path. Failures are signalled through Error events, except when the
        /// base query throws, which ends the attempt with no event at all.
        /// </summary>
        public async Task<Arm> StartSession()
        {
            // Check if the device is selected and ready
            if (SimpleDevice != null)
            {
                if (SimpleDevice.DeviceReady == DeviceReadyStatus.DeviceReady)
                {   // Check if device has a status available

                    try
                    {
                        // Refreshes SimpleDevice.BaseStatus before the base check below.
                        await AsyncHelpers.GetBaseStatusAsync(ScanConnect, SimpleDevice);
                    }
                    catch { return this; }

                    // A device reporting OutOfBase cannot start a session, so the user is told to
                    // place it in a base.
                    if (SimpleDevice.BaseStatus == SealScanBaseStatus.OutOfBase)
                    {
                        OnError("Device Out Of Base", "Please put it into a base before start streaming.");
                        return this;
                    }

                    // The base read here fixes the base ID for the whole stream.
                    await StartStreaming(SimpleDevice.BaseStatus);
                    SimpleDevice.SessionActive = true;
                    // Clears the encoder reply handshake and the laser history, so a new session
                    // starts with no pending request. The value -9999 is the same "no previous
                    // value" mark that GetLaserStatus checks.
                    waitingForReply = false;
                    alreadyGotReply = false;
                    prevValue = -9999;
                    MessagetoQCAD(new QCADMessageEventArgs("^Session$Started"));
                }
                else OnError("Device Not Ready", "Device is not ready. Please check the connection.");
            }
            else OnError("Device Not Ready", "Device is not selected. Please select a device.");
            return this;
        }

        /// <summary>
        /// Returns false and raises "Session Error" when no session is enabled. Otherwise it
        /// returns true, even when SimpleDevice is null, in which case only the reply timer is
        /// stopped.
        /// </summary>
        public async Task<bool> EndSession()
        {
            bool Ready = true;
            if (SessionEnabled)
            {
                TimerStop();
                if (SimpleDevice != null)
                {

                    // Disposed first so stream values stop reaching the dispatcher handler before
                    // StopAsync runs.
                    subscription?.Dispose();

                    if (fullStream != null) await fullStream.StopAsync();
                    IsStreaming = false;
                    SessionEnabled = false;
                    ChangeSettingsEnabled = true;
                    // SessionActive guards the device-side EndSession call, so it is sent once per
                    // active session.
                    if (SimpleDevice.SessionActive)
                    {
                        SimpleDevice.SessionActive = false;
                        ScanConnect.Select(SimpleDevice).EndSession();
                    }
                    MessagetoQCAD(new QCADMessageEventArgs("^Session$Stopped"));
                }
            }
            else
            {
                Ready = false;
                OnError("Session Error", "No running session.");
            }
            return Ready;
        }

        /// <summary>
        /// Opens a separate stream for three seconds and keeps only the last sample received.
        /// status selects the base ID: SecondaryBase gives 1 and any other value gives 0.
        /// </summary>
        public async Task<bool> ScanOneTime(SealScanBaseStatus status)
        {
            bool Ready = false;
            if (SimpleDevice != null && SimpleDevice.DeviceReady == DeviceReadyStatus.DeviceReady)
            {
                IsScanningOnce = true;
                ChangeSettingsEnabled = false;
                ScanConnect.Select(SimpleDevice).StreamMeasurements(out var measurements, out var errors);
                // Single waits for the one stream the Connect emits. This local variable shadows
                // the fullStream field, so a running session's stream is left untouched.
                MeasurementStreams.Stream.Full fullStream = await measurements.Single();

                // The value -1 means no sample has arrived yet. A converted angle only drops below
                // zero when the raw count exceeds about 2,097,152 (2π × encoderScalingFactor), so
                // passing the >= 0 check below means at least one usable sample was received.
                double encoder1 = -1;
                double encoder2 = -1;
                double encoder3 = -1;
                double laserDistance = 0;
                using (fullStream)
                {
                    // Subscribe to the values of the stream.
                    MeasurementStreams.Dimension.Set.Key[] keys = fullStream.Measurements.Definitions.Single().Dimensions.Keys.ToArray();
                    // Each value overwrites the previous one, so after the wait the variables hold
                    // the last sample. Keys 0 to 2 are read as encoders and key 3 as the laser, by
                    // their position in the stream definition.
                    using (fullStream.Values.Subscribe(v =>
                    {
                        // Raw counts become an angle measured back from 2π. For example, a raw 0
                        // gives 2π ≈ 6.2832, and a raw 333772.107 (one encoderScalingFactor) gives
                        // 2π − 1 ≈ 5.2832.
                        encoder1 = (2 * Math.PI) - (v.Samples[keys[0]].ToDouble() / encoderScalingFactor);
                        encoder2 = (2 * Math.PI) - (v.Samples[keys[1]].ToDouble() / encoderScalingFactor);
                        encoder3 = (2 * Math.PI) - (v.Samples[keys[2]].ToDouble() / encoderScalingFactor);
                        laserDistance = v.Samples[keys[3]].ToDouble();
                    }, er => Console.WriteLine($"Error: {er}")))
                    {
                        // Keep the stream alive for 3 seconds.
                        await Task.Delay(TimeSpan.FromSeconds(3));
                    }
                    // After finishing, make sure to stop the stream.
                    if (fullStream != null)
                    {
                        await fullStream.StopAsync();
                    }
                }
                IsScanningOnce = false;
                ChangeSettingsEnabled = true;
                // False when any encoder kept its -1 start value or converted to a negative angle.
                // In that case no measurement is raised.
                bool success = encoder1 >=0 && encoder2>=0 && encoder3>=0;
                if(success)
                {
                    double baseID = (status == SealScanBaseStatus.SecondaryBase)? 1 : 0;
                    Measurement measurement = new Measurement(encoder1, encoder2, encoder3, laserDistance, baseID);
                    SimpleDevice.SessionMeasurement = measurement;
                    OnMeasurement(measurement);
                }
                return success;
            }
            else OnError("Device Not Ready", "Device has not been connected yet."); return Ready;
        }
        /// <summary>
        /// Unlike ScanOneTime, this keeps the stream open and stores its subscription until
        /// EndSession. When no ready device exists it only raises an error, and IsStreaming stays
        /// false.
        /// </summary>
        public async Task StartStreaming(SealScanBaseStatus status)
        {
            if (SimpleDevice != null && SimpleDevice.DeviceReady == DeviceReadyStatus.DeviceReady)
            {
                IsStreaming = true;
                ScanConnect.Select(SimpleDevice).StreamMeasurements(out var measurements, out var errors);
                // Stored in the field so EndSession can stop it later.
                fullStream = await measurements.Single();
                SessionEnabled = true;
                ChangeSettingsEnabled = false;
                // Subscribe to the values of the stream.
                MeasurementStreams.Dimension.Set.Key[] keys = fullStream.Measurements.Definitions.Single().Dimensions.Keys.ToArray();
                // Computed once, so the base ID stays the same for every sample of this stream.
                // Leaving the base ends the session through the BaseStatus handler instead.
                double baseID = (status == SealScanBaseStatus.SecondaryBase) ? 1 : 0;
                
                // The conversion runs on the thread-pool scheduler. The second ObserveOn moves the
                // results to the WPF dispatcher, so LaserStatus, SimpleDevice and the Measurement
                // event are all touched on the UI thread.
                subscription = fullStream.Values.ObserveOn(Scheduler.Default).Select(v => new
                {
                    encoder1 = (2 * Math.PI) - (v.Samples[keys[0]].ToDouble() / encoderScalingFactor),
                    encoder2 = (2 * Math.PI) - (v.Samples[keys[1]].ToDouble() / encoderScalingFactor),
                    encoder3 = (2 * Math.PI) - (v.Samples[keys[2]].ToDouble() / encoderScalingFactor),
                    laserDistance = v.Samples[keys[3]].ToDouble(),
                }).ObserveOn(Application.Current.Dispatcher).Subscribe(data =>
                {
                    // The laser status updates on every sample, including samples whose encoders
                    // are rejected below.
                    LaserStatus = DetermineLaserStatus(data.laserDistance);
                    // Samples with any negative angle only update the laser status and are not
                    // raised as measurements.
                    if (data.encoder1  >= 0 && data.encoder2 >=0 && data.encoder3>=0)
                    {
                        Measurement measurement = new Measurement(data.encoder1, data.encoder2, data.encoder3, data.laserDistance, baseID);
                        SimpleDevice.SessionMeasurement = measurement;
                        OnMeasurement(measurement);
                    }
                    
                },
                er => Console.WriteLine($"Error: {er}"));
                
            }
            else OnError("Device Not Ready", "Device is not ready or not connected.");
        }
        /// <summary>
        /// Maps the raw laser value to display text. Values from 0 to 24 inclusive count as a
        /// reading, a few exact negative codes name specific states, and anything else, such as 30
        /// or -1, gives "Unknown". Codes match by exact double equality, so -33.0 matches but -33.5
        /// does not.
        /// </summary>
        private string DetermineLaserStatus(double laserDistance)
        {
            if (laserDistance >= 0 && laserDistance <= 24) // On Measurement
            {
                return "On Measurement";
            }
            else if (laserDistance == -11) // Power Off
            {
                return "Power Off";
            }
            else if (laserDistance == -33) // Out Of Range
            {
                return "Out Of Range";
            }
            else if (laserDistance == -77) // Laser Error
            {
                return "Laser Error";
            }
            else if (laserDistance == -55) // Data Not Available
            {
                return "Data Not Available";
            }
            else if (laserDistance == -91 || laserDistance == -92 || laserDistance == -93) // Encoder Moving Too Fast
            {
                return "Encoder Moving Too Fast";
            }
            return "Unknown";
        }
        /// <summary>
        /// Requests one encoder reading. SingleMeasurement lets Connect_OnMeasurement accept the
        /// reply even though SessionActive is switched off again at the end of this method.
        /// </summary>
        public bool EncoderStart()
        {
            bool Ready = true;

            if (SimpleDevice != null && SimpleDevice.DeviceReady == DeviceReadyStatus.DeviceReady)
            {
                Console.WriteLine("ARM: Encoder Start Click");
                SingleMeasurement = true;
                SessionEnabled = true;
                SimpleDevice.SessionActive = true;
                ScanConnect.Select(SimpleDevice).RequestEncoders();
            }
            else
            {
                Ready = false;
                OnError("Device Not Ready", "Did not receive Serial Number. Please check the serial port connection.");
            }
            // SessionActive is cleared right after the request, including on the not-ready path.
            // The reply is still accepted because SingleMeasurement stays set.
            if (SimpleDevice != null)
            {
                SimpleDevice.SessionActive = false;
            }
            return Ready;
        }

        /// <summary>
        /// Dereferences SimpleDevice, so it requires one to be set. Clearing SessionActive also
        /// ends the LookForMessage loop.
        /// </summary>
        public Arm EncoderStop()
        {
            if (SimpleDevice.SessionActive)
            {
                SimpleDevice.SessionActive = false; //stops the loop
            }
            SessionEnabled = false;
            return this;
        }

        /// <summary>
        /// Only logs and returns the enum name, for example "PrimaryBase". It does not change
        /// anything on the device.
        /// </summary>
        public string SelectBase(Bases basename)
        {
            Console.WriteLine(" ARM: Select Base" + basename.ToString());
            return basename.ToString();
        }

        public Arm InitializeBases()
        {
            return this;
        }

        public Arm CalibrationStart()
        {
            return this;
        }

        public Arm CalibrationStop()
        {
            return this;
        }

        /// <summary>
        /// The flag is set before Stop, so an Elapsed already queued sees it and returns.
        /// </summary>
        public void ConnectionTimerStop()
        {
            _isStoppedConnectionTimer = true;
            ConnectionTimer.Stop();
        }

        /// <summary>
        /// The flag is cleared before Start, so the next Elapsed is acted on.
        /// </summary>
        public void ConnectionTimerStart()
        {
            _isStoppedConnectionTimer = false;
            ConnectionTimer.Start();
        }

        /// <summary>
        /// Stops itself so the timeout is reported at most once per start. A device that is already
        /// Connected produces no error.
        /// </summary>
        private void ConnectionTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_isStoppedConnectionTimer)
            {
                return;
            }

            ConnectionTimerStop();

            if (ConnectionStatus != ConnectionStatuses.Connected)
            {
                OnError("COM port Error", "Did not receive serial number from the device. Connection timed out.");
            }
        }
        /// <summary>
        /// Last real laser value seen by GetLaserStatus. The value -9999 means there is none, and
        /// StartSession resets it to that.
        /// </summary>
        private double prevValue = -9999;
        /// <summary>
        /// Sorts a laser value into one of five range patterns and returns the matching number as
        /// the four bytes from BitConverter.GetBytes(int), in the platform's byte order. For
        /// example, 70 gives "01000" and 8, 80 gives "00100" and 4, 90 gives "00010" and 2. Values
        /// outside 63 to 97, other than -9999, give "10001" and 17.
        /// </summary>
        private byte[] GetLaserStatus(double lasVal)
        {
            // -9999 is not stored, so the fallback branch below still sees the last real value.
            if(lasVal!= -9999)
                prevValue = lasVal;
            byte[] temp = new byte[1];

            switch (lasVal) 
            {
                // The lower bound is inclusive and the upper bound exclusive: 63 matches here,
                // while 75 falls through to the next band.
                case double laserValue when (laserValue < 75) && (laserValue >= 63):

                LaserRangeBits = "01000";
                    temp = BitConverter.GetBytes(8);
                    break;

                // Both ends are inclusive, so 75 and 85 both land here.
                case double laserValue when (laserValue >= 75) && (laserValue <= 85):

                LaserRangeBits = "00100";
                   temp = BitConverter.GetBytes(4);
                    break;
                
                // 85 is excluded and 97 is included.
                case double laserValue when (laserValue > 85) && (laserValue <= 97):

                LaserRangeBits = "00010";
                    temp = BitConverter.GetBytes(2);
                    break;

                // A value of -9999 means no reading, so the previous value decides. After 70 this
                // yields "10000" and 16, after 90 it yields "00001" and 1, and otherwise it yields
                // "10001" and 17, including before any reading or after 80.
                case double laserValue when lasVal == -9999:
                switch (prevValue) 
                {
                    case double g when (g < 75) && (g >= 63):
                        LaserRangeBits = "10000";
                        temp = BitConverter.GetBytes(16);
                        break;
                    case double g when (g > 85) && (g <= 96):
                        LaserRangeBits = "00001";
                        temp = BitConverter.GetBytes(1);
                        break;
                    default:
                        temp = BitConverter.GetBytes(17);
                        LaserRangeBits = "10001";
                        break;
                }
                    break;
                default:
                    temp = BitConverter.GetBytes(17);
                    LaserRangeBits = "10001";
                    break;
            }
            return temp;
        }

        #endregion EZ Anything stuffs

        /// <summary>
        /// Set by EncoderStart and cleared by Connect_OnMeasurement after the reply, so one request
        /// yields exactly one accepted measurement.
        /// </summary>
        private bool SingleMeasurement = false;

        //Device info timer
        private readonly Timer DeviceInfoTimer = new Timer();

        // Fields
        // Timer fields
        private volatile bool _isStopped = true;
        /// <summary>
        /// True from sending an encoder request until a reply or a timeout clears it.
        /// LookForMessage sends only while it is false.
        /// </summary>
        bool waitingForReply = false;
        /// <summary>
        /// Reply timeout for encoder requests, configured in the constructor and driven by
        /// TimerStart and TimerStop.
        /// </summary>
        Timer timeouttimer = new Timer();
        private readonly object encoderlock = new object();
        /// <summary>
        /// Counts consecutive timeouts without a reply. Any accepted measurement resets it to zero.
        /// </summary>
        int unreceivedMessagesCount = 0;
        /// <summary>
        /// Set by Connect_OnMeasurement so that a timeout arriving after the reply changes nothing.
        /// </summary>
        bool alreadyGotReply = false;
        /// <summary>
        /// Divisor that turns raw encoder counts into the angle subtracted from 2π. See ScanOneTime
        /// for worked values.
        /// </summary>
        private double encoderScalingFactor = 333772.107215055;


        /// <summary>
        /// Starts a background loop that sends one encoder request at a time while
        /// SimpleDevice.SessionActive stays true. Each send sets waitingForReply, and the loop
        /// continues only after Connect_OnMeasurement or the reply timeout clears it.
        /// </summary>
        private void LookForMessage()
        {
            count = 0;
            // The loop runs on a pool thread, and the returned task is discarded rather than
            // awaited.
            _=Task.Factory.StartNew(() =>
            {
                // The outer loop keeps polling while a reply is pending. Only clearing
                // SessionActive, as EncoderStop does, ends it.
                while (SimpleDevice.SessionActive)
                {
                    while (SimpleDevice.SessionActive && !waitingForReply)
                    {
                        lock (encoderlock)
                        {
                            // Re-checked inside encoderlock, so two loops running together cannot
                            // both send for the same free slot.
                            if (!waitingForReply)
                            {
                                TimerStop();
                                EnTimer.Stop();
                                Console.WriteLine("========================================================= " + EnTimer.ElapsedMilliseconds.ToString() + "==================================================");
                                EnTimer.Reset();
                                
                                Console.WriteLine("==================SENDING EN============== "+count.ToString());
                                // alreadyGotReply is cleared before the request, so only a reply
                                // after this point stops the timeout from counting a miss.
                                alreadyGotReply = false;
                                waitingForReply = true;
                                // Asks the device for one reading. The reply is handled by
                                // Connect_OnMeasurement.
                                ScanConnect.Select(SimpleDevice).RequestEncoders();
                                Console.WriteLine("==================SENT EN============== " + count.ToString());
                                EnTimer.Start();
                                Console.WriteLine("LOOKING FOR REPLYTimer enabled : " + timeouttimer.Enabled.ToString());
                                // Arms the 120 ms timeout for this request.
                                TimerStart();
                                count++;
                            }
                        }
                    }
                }
            });
        }



        #region CALLBACKS

        //EZ Anything event subscriptions
        #region EZ Anything Callbacks

        /// <summary>
        /// Hanlder for Connect Properties event. Updates the UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Connect_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Declared async void, so the Connect that raises it cannot await it, and the awaits
            // inside some cases let later notifications run before an earlier case has finished.
            // Each case keys on a property name of ScanConnect or SimpleDevice.
            switch (e.PropertyName)
            {
                case nameof(ScanConnect.DeviceReady):

                    if (SimpleDevice != null)
                    {
                        Console.WriteLine("Device Ready Status set for " + SimpleDevice.Name);
                    }

                    // Readiness ends the connection watchdog. UpdateDevice is raised before the
                    // null check, so listeners refresh even when nothing is selected.
                    ConnectionTimerStop();
                    UpdateDevice(this, new RoutedEventArgs());
                    // With no device selected there is no status to report, nor settings for
                    // SealScan to read on DeviceReady.
                    if (SimpleDevice == null)
                        break;
                    // Sends a message such as "^Connection$ARM#Connected~" built from the device's
                    // current status name.
                    MessagetoQCAD(new QCADMessageEventArgs("^Connection$ARM#" + SimpleDevice.ConnectionStatus.ToString() + "~"));
                    Console.WriteLine("ARM: " + SimpleDevice.ConnectionStatus.ToString());
                    // Re-raised under the Connect's property name, so listeners of this class
                    // learn about readiness too.
                    OnPropertyChanged(nameof(ScanConnect.DeviceReady)); 
                    break;

                case nameof(ScanConnect.SetSimpleDevice):
                    // With one connected device, SimpleDevice becomes that device. With several,
                    // it stays the same only when it already equals the first one listed, and
                    // otherwise it ends as the last one.
                    foreach (var device in ScanConnect.DevicesConnected)
                    {
                        if (SimpleDevice == device)
                            break;
                        SimpleDevice = device;
                    }
                    break;
                case nameof(SimpleDevice.BaseStatus):
                    // Handle base board state change.
                    if (SimpleDevice.BaseStatus == SealScanBaseStatus.OutOfBase)
                    {
                        // Leaving the base clears the laser text and, if a session is running,
                        // ends it with an error, since StartSession also refuses a device that is
                        // out of base.
                        CurrentBase = "Out of base";
                        LaserStatus = null;
                        if (SessionEnabled)
                        {
                            await EndSession(); // Stop streaming if the device moved out of a base.
                            OnError("Device not ready", "The arm is currently out of base. Please make sure the arm is in a base before start streaming.");
                        }

                    }
                    else if (SimpleDevice.BaseStatus == SealScanBaseStatus.PrimaryBase || SimpleDevice.BaseStatus == SealScanBaseStatus.SecondaryBase)
                    {
                        // Update the UI to provide appropriate feedback on the device's state.
                        CurrentBase = SimpleDevice.BaseStatus == SealScanBaseStatus.PrimaryBase ? "Base 0" : "Base 1";
                        Console.WriteLine("Arm is now in a base and is ready.");
                    }

                    break;
                case nameof(SimpleDevice.BatteryLevel):
                    // Update the battery level display.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Runs on the UI thread so the bound text updates there. The message is
                        // then built from the updated value, for example "^Battery$85 %~".
                        BatteryLevel = SimpleDevice.BatteryLevel + " %";
                    });

                    MessagetoQCAD(new QCADMessageEventArgs("^Battery$" + BatteryLevel + "~"));
                    break;
                case nameof(SimpleDevice.EncoderTimeout) or 
                nameof(SimpleDevice.EncoderTimeoutSamplePercentage) or 
                nameof(SimpleDevice.MotionDetected):
                    // Handle improper motion detection during scanning.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // All three device values are copied together, whichever of them changed.
                        EncoderTimeout = SimpleDevice.EncoderTimeout;
                        EncoderTimeoutSamplePercentage = SimpleDevice.EncoderTimeoutSamplePercentage;
                        MotionDetected = SimpleDevice.MotionDetected;

                        if (MotionDetected)
                        {
                            // This code is already on the dispatcher, so the nested Invoke shows
                            // the message box straight away. The box blocks until it is dismissed,
                            // and only then does EndSession run.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                MessageBox.Show("Motion was detected during measurement. The result may be inaccurate. It is recommended to measure again.", "Motion Detected", MessageBoxButton.OK, MessageBoxImage.Warning);


                            });
                        }
                    });
                    // Ends the session after any of these three changes, whether or not motion was
                    // detected. If no session is running, EndSession raises "Session Error"
                    // instead.
                    await EndSession() ; // stop streaming when motion is detected
                    break;
                case nameof(ScanConnect.SessionEnd):
                    // Handle consequences of the session ending (SessionEnd property is set).
                    MessagetoQCAD(new QCADMessageEventArgs("^Session$End~"));
                    break;
                case nameof(ScanConnect.Disconnected) or
                nameof(ScanConnect.DeviceDisconnect) or
                nameof(ScanConnect.DeviceDisconnected):
                    // Handle uncontrolled disconnects.
                    Console.WriteLine("ARM: Disconnected");
                    if (SimpleDevice != null)
                    {
                        // Waits until the library has fully torn down the device before clearing
                        // state. A device cleared meanwhile (disconnected by this class) ends the
                        // wait and, as the check above, skips the clean-up.
                        while (SimpleDevice != null && SimpleDevice.ConnectionStatus != ConnectionStatuses.Disconnected)
                            await Task.Delay(200);
                        if (SimpleDevice == null)
                            break;
                        // Clean up the session/scanning state.
                        if (SessionEnabled)
                        {
                            await EndSession();
                        }
                        SessionEnabled = false;
                        // The identity is reset and broadcast so listeners show a blank device,
                        // for example "^Measurement$SN#00~" and "^Measurement$FV#~".
                        SerialNumber = "00";
                        FirmwareVersion = "";
                        BatteryLevel = ""; // Update the connection status display.
                        MessagetoQCAD(new QCADMessageEventArgs("^Measurement$SN#" + SerialNumber + "~"));
                        MessagetoQCAD(new QCADMessageEventArgs("^Measurement$FV#" + FirmwareVersion + "~"));
                        MessagetoQCAD(new QCADMessageEventArgs("^Connection$ARM#" + SimpleDevice.ConnectionStatus.ToString()));
                        // This class's own status becomes Disconnected, while ConStatusChanged
                        // carries the device's status, which the wait above has already brought to
                        // Disconnected.
                        ConnectionStatus = ConnectionStatuses.Disconnected;
                        OnConStatusChanged(new ConnectionStatusChangedEventArgs(SimpleDevice.ConnectionStatus));
                    }
                    break;
                case nameof(ScanConnect.DeviceConnecting):
                    // The connection attempt is reported both through ConnectionStatus and as the
                    // message "^Connecting$~".
                    ConnectionStatus = ConnectionStatuses.Connecting;
                    MessagetoQCAD(new QCADMessageEventArgs("^Connecting$~"));
                    break;
                case nameof(ScanConnect.DeviceConnected):

                    if (SimpleDevice != null)
                    {
                        Console.WriteLine("Device Connected "+ SimpleDevice.Name);
                    }
                    // Filled only when empty, which is the case after construction or a
                    // disconnect. Later values arrive through the BatteryLevel case.
                    if (BatteryLevel == "")
                    {
                        BatteryLevel = SimpleDevice.BatteryLevel + " %";
                    }
                    MessagetoQCAD(new QCADMessageEventArgs("^Battery$" + BatteryLevel + "~"));
                    
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ScanConnect.Select(SimpleDevice).InquireDeviceInfo(); //sends BP command to device
                    });

                    // The first info request goes out immediately, and the timer repeats it every
                    // minute. DeviceInfoTimerElapsed skips the request while a stream or a
                    // one-time scan is running.
                    DeviceInfoTimer.Start(); //starts DeviceInfoTimerElapsed, which sends BP every minute
                    await Task.Delay(2000);
                    OnPropertyChanged("Connect");
                    // Configure settings
                    if (SimpleDevice.Status == InitializationStatus.Uninitialized || SimpleDevice.Status == InitializationStatus.DevicesFound)
                    {
                        // A device that is Uninitialized or has only been found gets the standard
                        // configuration: millimetres, zero gap tolerance, zero maximum angle and a
                        // radius of curvature of 1. The status shows FetchingCalibration in the
                        // meantime.
                        ConnectionStatus = ConnectionStatuses.FetchingCalibration;
                        ScanConnect.Select(SimpleDevice)
                          .SetMode(DeviceMode.Standard)
                          .SetUnitsOfMeasurement(UnitsOfMeasurement_Legacy.Millimeters)
                          .SetGapTolerance(0)
                          .SetRadiusofCurvature(1)
                          .SetMaxAngle(0)
                          .InitialConfigureDevice();
                    }
                    // Set on every pass, whether or not the configuration above ran.
                    ConnectionStatus = ConnectionStatuses.Connected;
                    break;
            }
        }

        #region On Measurement

        /// <summary>
        /// Handler for Encoder measurement event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Connect_OnMeasurement(object sender, MeasurementEventArgs e)
        {
            // Accepts a reply only during a single request or an active session. It ends the reply
            // handshake, resets the miss count and forwards e.Measurement.
            if(SimpleDevice != null)
            {
                if (SingleMeasurement || SimpleDevice.SessionActive)
                {
                    alreadyGotReply = true;
                    TimerStop();
                    unreceivedMessagesCount = 0;
                    // A reply still counts when the device has no measurement list, but nothing is
                    // forwarded in that case.
                    if (SimpleDevice.Measurements != null)
                    {
                        OnMeasurement(e.Measurement);
                    }
                    // Clearing waitingForReply lets LookForMessage send the next request.
                    waitingForReply = false;
                    Console.WriteLine("===================== GOT REPLY======================");

                    if (SingleMeasurement)
                    {
                        // A single request stops after its first reply, because EncoderStop clears
                        // SessionEnabled and SessionActive.
                        EncoderStop();
                        SingleMeasurement = false;
                    }
                }
            }
        }
        #endregion

        //error handler
        private void Connect_OnError(object sender, CalvoMex.EZAnything.ErrorEventArgs e)
        {
        }

        // Session ended
        private void Connect_SessionEnd(object sender, SessionEndEventArgs e)
        {
        }

        /// <summary>
        /// Reports only unexpected drops of the selected device. Other devices and Undetermined
        /// disconnect types are ignored, and state cleanup is left to the property-change handler.
        /// </summary>
        private void DeviceDisconnected(object sender, DisconnectedEventArgs e)
        {
            if (e.Device != this.SimpleDevice)
                return; // Only care about Connect-wide events when we're connected to a device.

            if (e.Type == CalvoMex.EZAnything.DisconnectType.Undetermined)
                return;

            // The streaming/session has been disconnected while we weren't expecting it.
            // Tell the user.
            Console.WriteLine("Connection closed unexpectedly.");
            MessagetoQCAD(new QCADMessageEventArgs("^Error$Err#Connection closed unexpectedly.~")); //Disconnected
        }
        //ready
        private void Connect_Ready(object sender, ReadyEventArgs e)
        {
            // Device identification.
            SerialNumber = SimpleDevice.SerialNumber;
            // Relies on SimpleDevice being set when the Connect reports ready. The messages look
            // like "^Measurement$SN#<serial>~".
            FirmwareVersion = SimpleDevice.FirmwareVersion;
            MessagetoQCAD(new QCADMessageEventArgs("^Measurement$SN#" + SerialNumber + "~"));
            MessagetoQCAD(new QCADMessageEventArgs("^Measurement$FV#" + FirmwareVersion + "~"));
        }
        private void Connect_FirmwareUpdate(object sender, EventArgs e)
        {
            // Refreshes the firmware text after an update and broadcasts it again.
            FirmwareVersion = SimpleDevice.FirmwareVersion;
            MessagetoQCAD(new QCADMessageEventArgs("^Measurement$FV#" + FirmwareVersion));
        }


        //bad device
        private void Connect_BadDevice(object sender, EventArgs e)
        {
            MessagetoQCAD(new QCADMessageEventArgs("^Connection$ARM#Disconnected~"));

        }

        /// <summary>
        /// Relays each property change under the same name. It also raises ConnectionStatus when
        /// the source reports a change to "Status".
        /// </summary>
        private void MessagingService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);

            if (e.PropertyName == "Status")
            {
                OnPropertyChanged("ConnectionStatus");
            }
        }

        #endregion



        #endregion callbacks

        private void ReadLazer(object sender, RoutedEventArgs e)
        {
        }
        #region event handlers

        public event EventHandler<RoutedEventArgs> UpdateDevice;
        internal void OnUpdateDevice(RoutedEventArgs e)
        {
            UpdateDevice?.Invoke(this, new RoutedEventArgs());
        }

        public event EventHandler<CalvoMex.EZAnything.ErrorEventArgs> Error;
        internal void OnError(string title, string message)
        {
            // ErrorEventArgs takes the message before the title, so the order here is the reverse
            // of OnError's parameters.
            Error?.Invoke(this, new CalvoMex.EZAnything.ErrorEventArgs(message, title, null));
        }
        /// <summary>
        /// The flag is set first, so an Elapsed already queued by the timer sees the stop and
        /// returns.
        /// </summary>
        public void TimerStop()
        {
            _isStopped = true;
            timeouttimer.Stop();
        }
        /// <summary>
        /// The flag is cleared before the timer starts, so the coming Elapsed is acted on.
        /// </summary>
        public void TimerStart()
        {
            _isStopped = false;
            timeouttimer.Start();
        }
        public event EventHandler<Measurement> Measurement;
        internal void OnMeasurement(Measurement measurement)
        {
            Measurement?.Invoke(this, measurement);
        }

        public event EventHandler<QCADMessageEventArgs> QCADMessage;
        internal void MessagetoQCAD(QCADMessageEventArgs message)
        {
            QCADMessage?.Invoke(this, message);
        }

        public event EventHandler<ConnectionStatusChangedEventArgs> ConStatusChanged;
        internal void OnConStatusChanged(ConnectionStatusChangedEventArgs e)
        {
            ConStatusChanged?.Invoke(this, e);
        }
        #endregion

        /// <summary>
        /// Handles a reply timeout. After six straight misses the count reaches 6, and the seventh
        /// miss resets it to 0 while leaving waitingForReply set, so LookForMessage stops resending
        /// until a reply arrives.
        /// </summary>
        private void timeouttimerelapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // An Elapsed that arrives after TimerStop returns here without acting.
            if(_isStopped) { return; }

            // The handshake flags are checked and updated on the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                TimerStop();
                // A reply that arrived within the 120 ms leaves the flags unchanged.
                if (!alreadyGotReply)
                {   Console.WriteLine("===========TIMER ELAPSED=============");
                    if (unreceivedMessagesCount > 5)
                    {
                        unreceivedMessagesCount = 0;
                    }
                    else
                    {
                        waitingForReply = false;
                        unreceivedMessagesCount++;
                    }
                }
            });
        }
    }
}
