/*
 * A WPF view model that connects to a measuring arm over Bluetooth, copies the arm's factory
 * calibration into an ArmCalculations object and passes each arm measurement to it through
 * OnMeasurement. Results, device status and errors are relayed to the TCP client held in
 * TCPServer.QCADClient as text frames of the form "^Command$payload~". Commands from that client
 * come back through QCAD_MessageReceived, which touches bindable state only on the UI dispatcher.
 * Device settings are exchanged as indexes into their enum option lists. The class also writes
 * scan data to CSV files in a session folder and finds, creates and loads calibration files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Threading;
using System.Timers;

using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.Enum;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.Models;
using BRAVOVEX;
using BRAVOVEX.TCP;
using CalvoMex.MVVM;
using Ookii.Dialogs.Wpf;
using System.Collections.ObjectModel;


using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using ErrorEventArgs = CalvoMex.EZAnything.ErrorEventArgs;
using Settings = BRAVOVEX.Settings;



namespace SealScan.Models
{
    public partial class MainViewModel : BindableBase
    {
        /// <summary>
        /// Public delegate field rather than an event. The constructor adds
        /// ArmCalculations.OnMeasurement to it, and Arm_Measurement invokes it, so every arm sample
        /// reaches the calculations through here. Any handler added from outside receives the same
        /// samples.
        /// </summary>
        public EventHandler<Measurement> OnMeasurement;
        public EventHandler<ErrorEventArgs> OnError;

        /// <summary>
        /// Raised by OpenLicenseWindow and CheckLicense when the client sends the LicenseWindow or
        /// License setting. The window and the license check live in whatever code subscribes; with
        /// no subscriber the request does nothing.
        /// </summary>
        public EventHandler<EventArgs> openLicenseWindow;
        public EventHandler<EventArgs> checkLicense;

        /// <summary>
        /// Backing field of the arm wrapper. Its event handlers are attached only in the
        /// constructor, to the instance created there, so assigning a different Arm through the
        /// setter leaves the new instance without them.
        /// </summary>
        Arm arm; 
        public Arm Arm
        {
            get { return arm; }
            set
            {
                arm = value;
                OnPropertyChanged("Arm");
            }
        }
        ArmCalculations _armCalcs;
        public ArmCalculations ArmCalculations
        {
            get { return _armCalcs; }
            set
            {
                _armCalcs = value;
                OnPropertyChanged("ArmCalculations");
            }
        }

        /// <summary>
        /// Outgoing frames go to TCPServer.QCADClient. Handlers outside QCAD_MessageReceived check
        /// it for null and skip the send when it is null.
        /// </summary>
        TCPServer tCPServer;
        public TCPServer TCPServer
        {
            get { return tCPServer; }
            set
            {
                tCPServer = value;
                OnPropertyChanged("TCPServer");
            }
        }

        TCPClient tcpClient;
        public TCPClient TCPClient
        {
            get { return tcpClient; }
            set
            {
                tcpClient = value;
                OnPropertyChanged("TCPClient");
            }
        }

        string portname;
        public string PortName
        {
            get { return portname; }
            set
            {
                // A null value is ignored: the previous port name stays and no change notification
                // is raised.
                if (value == null)
                    return;
                // Keeps only the text before the first space, so an entry in the form FindComPorts
                // builds, such as "COM3 - USB Serial Device", is stored as "COM3".
                if (value.Contains(' '))
                {
                    value = value.Substring(0, value.IndexOf(" "));
                }
                portname = value;
                OnPropertyChanged("PortName");
            }
        }

        EZSimpleDevice selectedBluetoothDevice;
        public EZSimpleDevice SelectedBluetoothDevice
        {
            get { return selectedBluetoothDevice; }
            set
            {
                selectedBluetoothDevice = value;
                OnPropertyChanged("SelectedBluetoothDevice");
            }
        }

        /// <summary>
        /// Device list after filtering by name. The constructor, FindBluetoothDevicesAsync and
        /// RefreshBluetoothDevices each replace the whole collection rather than changing it, so
        /// bindings learn of changes through the property notification.
        /// </summary>
        ObservableCollection<EZSimpleDevice> availableBluetoothDevices;
        public ObservableCollection<EZSimpleDevice> AvailableBluetoothDevices
        {
            get { return availableBluetoothDevices; }
            set
            {
                availableBluetoothDevices = value;
                OnPropertyChanged("AvailableBluetoothDevices");
            }
        }

        #region Settings Commands
        /// <summary>
        /// Builds a new collection on every read, in Enum.GetValues order, which is ascending by
        /// underlying value. A member's position in this list is the index that is exchanged with
        /// the device and with the client.
        /// </summary>
        public ObservableCollection<CalvoMex.EZAnything.Data.SurfaceType> SurfaceTypes
        {
            get
            {
                return new ObservableCollection<SurfaceType>(Enum.GetValues(typeof(SurfaceType)).Cast<SurfaceType>());
            }
        }

        SurfaceType selectedSurfaceType;
        public SurfaceType SelectedSurfaceType
        {
            get
            {
                return selectedSurfaceType;
            }

            set
            {
                // The equality test means re-assigning the same value sends nothing. Every real
                // change goes on to the device, whether it comes from a UI binding, the
                // DeviceReady read-back or a client Setting message.
                if (selectedSurfaceType != value)
                {
                    selectedSurfaceType = value;
                    OnPropertyChanged("SelectedSurfaceType");
                    HandleSettingsComboBoxSelectionChange(selectedSurfaceType);
                }
            }
        }

        public ObservableCollection<CalvoMex.EZAnything.Data.Averaging> AveragingOptions
        {
            get
            {
                // Option list for averaging, in the same Enum.GetValues order that
                // HandleSettingsComboBoxSelectionChange uses to turn a choice back into an index.
                return new ObservableCollection<Averaging>(Enum.GetValues(typeof(Averaging)).Cast<Averaging>());
            }
        }

        Averaging selectedAveraging;
        public Averaging SelectedAveraging
        {
            get
            {
                return selectedAveraging;
            }

            set
            {
                // Same equality guard as SelectedSurfaceType, so only real changes are written to
                // the device.
                if (selectedAveraging != value)
                {
                    selectedAveraging = value;
                    OnPropertyChanged("SelectedAveraging");
                    HandleSettingsComboBoxSelectionChange(selectedAveraging);
                }
            }
        }

        public ObservableCollection<CalvoMex.EZAnything.Data.SampleRate> SampleRateOptions
        {
            get
            {
                // Option list for sample rate; positions in it match the indexes read from and
                // written to the device.
                return new ObservableCollection<SampleRate>(Enum.GetValues(typeof(SampleRate)).Cast<SampleRate>());
            }
        }

        SampleRate selectedSampleRate;
        public SampleRate SelectedSampleRate
        {
            get
            {
                return selectedSampleRate;
            }

            set
            {
                // Same guard: an unchanged sample rate is neither notified nor written.
                if (selectedSampleRate != value)
                {
                    selectedSampleRate = value;
                    OnPropertyChanged("SelectedSampleRate");
                    HandleSettingsComboBoxSelectionChange(selectedSampleRate);
                }
            }
        }

        public ObservableCollection<MaxAllowableSpeed> MaxSpeedOptions
        {
            get
            {
                // Option list for maximum speed, ordered like the other three.
                return new ObservableCollection<MaxAllowableSpeed>(Enum.GetValues(typeof(MaxAllowableSpeed)).Cast<MaxAllowableSpeed>());
            }
        }

        MaxAllowableSpeed selectedMaxSpeed;
        public MaxAllowableSpeed SelectedMaxSpeed
        {
            get
            {
                return selectedMaxSpeed;
            }

            set
            {
                // Same guard. Because HandleSettingsComboBoxSelectionChange falls through to its
                // last key for any type that is not one of the other three, this setter's writes
                // land on that last key.
                if (selectedMaxSpeed != value)
                {
                    selectedMaxSpeed = value;
                    OnPropertyChanged("SelectedMaxSpeed");
                    HandleSettingsComboBoxSelectionChange(selectedMaxSpeed);
                }
            }
        }
        #endregion

        /// <summary>
        /// Entries have the form "COMn - Description", as built by FindComPorts; RefreshComports
        /// replaces the list.
        /// </summary>
        List<string> availableComPorts;
        public List<string> AvailableComPorts
        {
            get
            {
                return availableComPorts;
            }
            set
            {
                availableComPorts = value;
                OnPropertyChanged("AvailableComPorts");
            }
        }

        /// <summary>
        /// Calibration file names set by GetAvailableCalibrationFiles. The Disconnected branch of
        /// Arm_PropertyChanged sets it to null.
        /// </summary>
        List<string> availableCalibFiles;
        public List<string> AvailableCalibFiles
        {
            get
            {
                return availableCalibFiles;
            }
            set
            {
                availableCalibFiles = value;
                OnPropertyChanged("AvailableCalibFiles");
            }
        }

        private string _selectedCalibFile;
        public string SelectedCalibFile
        {
            get { return _selectedCalibFile; }
            set { 
                _selectedCalibFile = value;
                OnPropertyChanged("SelectedCalibFile");
            }
        }

        /// <summary>
        /// The latest sample from the arm, set in Arm_Measurement just before the sample is passed
        /// to OnMeasurement.
        /// </summary>
        Measurement measurements;
        public Measurement Measurements
        {
            get { return measurements; }
            set
            {
                measurements = value;
                OnPropertyChanged("Measurements");
            }
        }

        /// <summary>
        /// One of two save switches. Scan files are written when either this or the SaveFiles field
        /// set by the client is true.
        /// </summary>
        private bool _saveFilesSetting;
        public bool SaveFilesSetting
        {
            get { return _saveFilesSetting; }
            set
            {
                _saveFilesSetting = value;
                OnPropertyChanged("SaveFilesSetting");
            }
        }

        /// <summary>
        /// Set by NewSession: true after a folder was chosen, false after the dialog gave no path.
        /// </summary>
        private bool _browseDone;
        public bool BrowseDone
        {
            get { return _browseDone; }
            set
            {
                _browseDone = value;
                OnPropertyChanged("BrowseDone");
            }
        }


        /// <summary>
        /// Holds "Default Calibration" until CreateCalibSessionFolder replaces it with the new
        /// folder's name.
        /// </summary>
        private string _calibSessionName;
        public string CalibSessionName
        {
            get { return _calibSessionName; }
            set
            {
                _calibSessionName = value;
                OnPropertyChanged("CalibSessionName");
            }
        }

        public string LoadedCalibrationFile;

        private string _connectionStatusString;
        public string ConnectionStatusString
        {
            get => _connectionStatusString;
            set
            {
                _connectionStatusString = value;
                OnPropertyChanged("ConnectionStatusString");
            }
        }

        /// <summary>
        /// Chooses which frames are sent per sample: with DrawArm set, MeasurementArm frames go out
        /// and MeasurementXY frames are held back. The client sets it through the DrawArm setting.
        /// </summary>
        private bool DrawArm = false;
        /// <summary>
        /// Save switch set by the client's SaveFiles setting. Setting it false also empties
        /// SessionPath.
        /// </summary>
        private bool SaveFiles = false;
        private bool DemoMode = false;
        /// <summary>
        /// True from the moment the current scan's CSV file is created until its rows are appended.
        /// This allows one file per scan and one append per file, whichever of the Power Off branch
        /// or the Stop command appends first.
        /// </summary>
        public bool saveFileCreated = false;
        /// <summary>
        /// Marks that the laser has reported a measuring state, so that "^Laser$Off~" is sent once
        /// per scan and not on every Power Off.
        /// </summary>
        private bool measurementStarted = false;
        private object writeLock = new object();
        /// <summary>
        /// Folder that receives scan files; an empty string means no folder has been chosen.
        /// </summary>
        public string SessionPath = "";
        /// <summary>
        /// Path of the last file made by any Create method. Appends and DeleteCalibSessionFiles
        /// both use it.
        /// </summary>
        public string ScanFilePath = "";
        /// <summary>
        /// Number used in the next "Scan&lt;n&gt;.csv" name. It goes up after each append and is
        /// reset to 1 by NewSession.
        /// </summary>
        public int ScanNo = 1;

        /// <summary>
        /// Name without extension of the last circle calibration file; only
        /// CreateCircleCalibSessionFiles sets it.
        /// </summary>
        string recordingfile;
        public string RecordingFile
        {
            get
            {
                return recordingfile;
            }
            set
            {
                recordingfile = value;
                OnPropertyChanged("RecordingFile");
            }
        }

        public MainViewModel()
        {
            _calibSessionName = "Default Calibration";

            // Every Arm handler is attached here, once. Arm_PropertyChanged drives most of the
            // connection flow and UpdateConStatus keeps the status text in step.
            Arm = new Arm();
            Arm.Measurement += Arm_Measurement;
            Arm.Error += Arm_Error;
            Arm.QCADMessage += Arm_QCADMessage;
            Arm.UpdateDevice += UpdateDevice;
            Arm.PropertyChanged += Arm_PropertyChanged;
            Arm.ConStatusChanged += UpdateConStatus;

            //Find and Fill List of Available COM Ports
            AvailableComPorts = FindComPorts();

            //Find and Fill List of Available Bluetooth Devices
            // Create the ScanConnect object to find Bluetooth devices
            Arm.CreateScanConnect(((App)Application.Current).AppProductChecker);
            // Starts with the devices ScanConnect already knows, using the same name filter as
            // FindBluetoothDevicesAsync, so the list has items before any new search ends; the
            // first one is preselected.
            AvailableBluetoothDevices = new ObservableCollection<EZSimpleDevice>(Arm.ScanConnect.Devices.Where(d => d.Name.Contains("SealScan")));
            if (AvailableBluetoothDevices.Count() > 0)
            {
                SelectedBluetoothDevice = AvailableBluetoothDevices[0];
            }
            // The search runs on the thread pool and is not awaited. When it finishes it replaces
            // AvailableBluetoothDevices and, if a client is connected, sends it the device list.
            _ = Task.Run(() => FindBluetoothDevicesAsync());

            // The calculation events are all forwarded to the client as frames by the handlers
            // below.
            ArmCalculations = new ArmCalculations();
            ArmCalculations.Error += ArmCalculations_Error;
            ArmCalculations.MeasurementXY += ArmCalculations_MeasurementXY;
            ArmCalculations.MeasurementArm += ArmCalculations_MeasurementArm;
            ArmCalculations.MeasurementBase += ArmCalculations_MeasurementBase;
            ArmCalculations.PropertyChanged += ArmCalculations_PropertyChanged;
            ArmCalculations.CalibDate += ArmCalculations_CalibDate;
            ArmCalculations.FilteredPoints += ArmCalculations_FilteredPoints;

            // Completes the chain Arm.Measurement → Arm_Measurement → OnMeasurement →
            // ArmCalculations.OnMeasurement, whose results come back through the MeasurementXY,
            // MeasurementArm and MeasurementBase events.
            OnMeasurement += ArmCalculations.OnMeasurement;

            //Init TCP Server
            TCPServer = new TCPServer();
            // The server is started here. QCAD_MessageReceived is attached to each client as
            // TCPServer_ClientChanged reports it, not here.
            TCPServer.StartServer();
            TCPServer.ClientChanged += TCPServer_ClientChanged;

            // 25000 ms, one shot because AutoReset is false. It is started when calibration
            // fetching begins and stopped at DeviceReady; if it elapses first, the connection is
            // reported as failed.
            CalibrationDataTimer.Interval = 25000;
            CalibrationDataTimer.AutoReset = false;
            CalibrationDataTimer.Elapsed += CalibrationDataTimer_Elapsed;
        }

        Timer CalibrationDataTimer = new Timer();
        /// <summary>
        /// Runs on a thread-pool thread, since System.Timers.Timer has no synchronizing object
        /// here. It sets the status to "Failed", asks the arm to connect again to the selected
        /// device and tells the client "^Failed$~".
        /// </summary>
        private void CalibrationDataTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ConnectionStatusString = "Failed";
            Arm.CheckAndConnectToBluetoothDevice(SelectedBluetoothDevice);
            if (TCPServer.QCADClient != null)
            {
                TCPServer.QCADClient.Send("^Failed$~");
            }
        }

        /// <summary>
        /// Handler for Arm.UpdateDevice. It has an empty body, so that event has no effect here.
        /// </summary>
        private void UpdateDevice(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Maps a stored index to an option. With four options, 2 gives the third member, while -1
        /// or 9 gives default(T), the enum's zero value, so a bad index from the device or the
        /// client never throws.
        /// </summary>
        private T DetermineComboBoxItem<T>(ObservableCollection<T> comboBoxItems, int index) where T : Enum => index >= 0 && index < comboBoxItems.Count ? comboBoxItems[index] : default;

        /// <summary>
        /// Writes a Device Info choice to the connected arm. The general setting that DeviceReady reads
        /// back (502 surface type, 504 averaging, 505 sample rate, 506 max speed) takes the choice's index
        /// in its option list, the reverse of DetermineComboBoxItem; the device's setting collection sends
        /// the changed value on. Without a connected arm nothing is written.
        /// </summary>
        private void HandleSettingsComboBoxSelectionChange<T>(T selection) where T : Enum
        {
            // Changes made while no arm is connected only update the property. On the next
            // DeviceReady the device's stored values are read back and replace them.
            if (Arm?.SimpleDevice == null || Arm.ConnectionStatus != ConnectionStatuses.Connected)
                return;

            // Chooses the key by runtime type. Only the four Selected setters call this method, so
            // the final fallback applies to MaxAllowableSpeed.
            ushort key = selection is SurfaceType ? (ushort)502 : selection is Averaging ? (ushort)504 : selection is SampleRate ? (ushort)505 : (ushort)506;
            // The index comes from the same Enum.GetValues order as the option lists. For example,
            // the third member gives 2, which is stored as a UEnum8.
            int index = Array.IndexOf(Enum.GetValues(typeof(T)), selection);
            Arm.SimpleDevice.GeneralSettings[(DynamicSettingInfo.Key)key].Value = (UEnum8)index;
        }

        private void UpdateConStatus(object sender, ConnectionStatusChangedEventArgs e)
        {
            // Shows the status enum's name. Arm_PropertyChanged and the timer also write their own
            // texts, such as "Receiving calibration data" and "Failed", into the same property.
            ConnectionStatusString = e.Status.ToString();
        }

        /// <summary>
        /// Reacts to four Arm properties: DeviceReady, ConnectionStatus, CurrentBase and
        /// LaserStatus. Being async void, an exception that escapes it is not seen by the code
        /// raising PropertyChanged; the base-status await is wrapped in try/catch for that reason.
        /// </summary>
        private async void Arm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DeviceReady")
            {
                // DeviceReady branch. The factory calibration stored on the device is copied into
                // ArmCalculations before any measurement is interpreted.
                ArmCalculations.SerialNo = Arm.SerialNumber;

                // The device holds the date as UnixTime32. It is converted to DateTimeOffset and
                // then to local time in "yyMMdd_HHmm", the same format ArmCalculations_CalibDate
                // parses for display.
                UnixTime32 unixTimeValue = (UnixTime32)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATE].Value;
                DateTimeOffset calibrationDate = unixTimeValue;
                ArmCalculations.CalibrationDate = calibrationDate.LocalDateTime.ToString("yyMMdd_HHmm");

                // Each factory value is cast to float, so these entries must hold float values or
                // the cast throws and the rest of this branch is skipped.
                ArmCalculations.D0_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D0].Value;
                ArmCalculations.D1_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D1].Value;
                ArmCalculations.D2_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D2].Value;

                ArmCalculations.DL1_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DL1].Value;
                ArmCalculations.DL2_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DL2].Value;

                ArmCalculations.DT1_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DT1].Value;
                ArmCalculations.DT2_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DT2].Value;

                ArmCalculations.O1Deg_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O1].Value;
                // Angles are kept both in degrees and in radians; for example, a stored 90 becomes
                // 90 × π/180 ≈ 1.5708.
                ArmCalculations.O1Rad_arm = ((float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O1].Value * RadPerDegree);

                ArmCalculations.O2Deg_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O2].Value;
                ArmCalculations.O2Rad_arm = ((float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O2].Value * RadPerDegree);

                ArmCalculations.O3Deg_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O3].Value;
                ArmCalculations.O3Rad_arm = ((float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O3].Value * RadPerDegree);

                ArmCalculations.O3Deg_T_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O3T].Value;
                ArmCalculations.O3Rad_T_arm = ((float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O3T].Value * RadPerDegree);

                ArmCalculations.B0_arm = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_B0].Value;
                // Called only after every _arm field above is assigned, so it sees the complete
                // calibration set.
                ArmCalculations.TakeArmValues();

                // Encoder timeout settings come from the factory settings too and are copied to
                // the Arm, not to the calculations.
                Arm.EncoderTimeout = Convert.ToInt32(Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_ENCODER_TIMEOUT].Value);
                Arm.EncoderTimeoutSamplePercentage = (float)Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_ENCODER_TIMEOUT_SAMPLE_PERCENTAGE].Value;

                // Settings get
                //(read the scanner setting values when connecting)
                UEnum8 enumValueSurf = (UEnum8)Arm.SimpleDevice.GeneralSettings[DynamicSettingKeys.SEALSCAN_MEASUREMENT_OBJECT_TYPE].Value;
                int surfaceTypeSetting = (int)enumValueSurf;
                // Assigning through the setter makes HandleSettingsComboBoxSelectionChange write
                // the same index back when the value changed. A stored value outside the option
                // list becomes the enum's zero value, and that zero value's index is what gets
                // written.
                SelectedSurfaceType = DetermineComboBoxItem(SurfaceTypes, surfaceTypeSetting);

                UEnum8 enumValueAvg = (UEnum8)Arm.SimpleDevice.GeneralSettings[DynamicSettingKeys.SEALSCAN_LASER_AVERAGING].Value;
                int averagingSetting = (int)enumValueAvg;
                SelectedAveraging = DetermineComboBoxItem(AveragingOptions, averagingSetting);

                UEnum8 enumValueSR = (UEnum8)Arm.SimpleDevice.GeneralSettings[DynamicSettingKeys.SEALSCAN_FREQUENCY].Value;
                int sampleRateSetting = (int)enumValueSR;
                SelectedSampleRate = DetermineComboBoxItem(SampleRateOptions, sampleRateSetting);

                UEnum8 enumValueMS = (UEnum8)Arm.SimpleDevice.GeneralSettings[DynamicSettingKeys.SEALSCAN_MAX_SPEED].Value;
                int maxSpeedSetting = (int)enumValueMS;
                SelectedMaxSpeed = DetermineComboBoxItem(MaxSpeedOptions, maxSpeedSetting);

                // The client receives raw indexes, for example "^SealScanSettings$SurfaceType#1~".
                // These are the same numbers it sends back in Setting messages.
                if (TCPServer.QCADClient != null)
                {
                    TCPServer.QCADClient.Send("^SealScanSettings$" + "SurfaceType#" + surfaceTypeSetting + "~");
                    TCPServer.QCADClient.Send("^SealScanSettings$" + "Averaging#" + averagingSetting + "~");
                    TCPServer.QCADClient.Send("^SealScanSettings$" + "SampleRate#" + sampleRateSetting + "~");
                    TCPServer.QCADClient.Send("^SealScanSettings$" + "MaxSpeed#" + maxSpeedSetting + "~");
                }

                // Obtain base status - connect using USB if needed
                ConnectionStatusString = "Connected";
                // Stopping here keeps the 25 s timer from reporting "Failed" after the device has
                // become ready.
                CalibrationDataTimer.Stop();
                try
                {
                    await AsyncHelpers.GetBaseStatusAsync(Arm.ScanConnect, Arm.SimpleDevice);
                    // With reference information, the label depends on which base ID counts as
                    // primary. If BaseSwitchTesting has swapped the IDs so ID_PrimaryBase is 1, a
                    // device reporting AtPrimaryBase is labelled SecondaryBase. Any other status
                    // clears the label, and without reference information the label is always
                    // PrimaryBase.
                    if (ArmCalculations.HasBaseReferenceInformation == true)
                    {
                        if (Arm.SimpleDevice.BaseStatus == SealScanBaseStatus.AtPrimaryBase)
                            ArmCalculations.ArmBase = ArmCalculations.ID_PrimaryBase == 0d ? Arm.Bases.PrimaryBase.ToString() : Arm.Bases.SecondaryBase.ToString();
                        else if (Arm.SimpleDevice.BaseStatus == SealScanBaseStatus.AtSecondaryBase)
                            ArmCalculations.ArmBase = ArmCalculations.ID_PrimaryBase == 1d ? Arm.Bases.PrimaryBase.ToString() : Arm.Bases.SecondaryBase.ToString();
                        else
                            ArmCalculations.ArmBase = "";
                    }
                    else
                        ArmCalculations.ArmBase = Arm.Bases.PrimaryBase.ToString();
                }
                catch
                {

                }


                // Two Base frames are sent: first the arm's own CurrentBase, then the label worked
                // out above.
                if (TCPServer.QCADClient != null)
                {
                    TCPServer.QCADClient.Send("^Base$" + Arm.CurrentBase + "~");
                    TCPServer.QCADClient.Send("^Base$" + ArmCalculations.ArmBase + "~");
                }
            }

            else if (e.PropertyName == "ConnectionStatus")
            {
                // ConnectionStatus branch. Connected itself is handled by the DeviceReady branch
                // above.
                if (Arm.ConnectionStatus == ConnectionStatuses.Connecting)
                {
                    ConnectionStatusString = "Connecting";
                }
                else if (Arm.ConnectionStatus == ConnectionStatuses.Disconnected)
                {
                    // On disconnect the calibration file list, the selection and the date are
                    // cleared, so data from the previous arm is not shown against the next one.
                    AvailableCalibFiles = null;
                    SelectedCalibFile = "";
                    ArmCalculations.CalibrationDate = "";
                }
                else if (Arm.ConnectionStatus == ConnectionStatuses.FetchingCalibration)
                {
                    ConnectionStatusString = "Receiving calibration data";
                    if (TCPServer.QCADClient != null)
                    {
                        TCPServer.QCADClient.Send("^Receiving$~");
                    }
                    // The interval is set again and the timer started, giving each calibration
                    // fetch its own 25 s window.
                    CalibrationDataTimer.Interval = 25000;
                    CalibrationDataTimer.Start();

                }
            }

            else if (e.PropertyName == "CurrentBase")
            {
                // Base changes reported by the arm are passed straight on to the client.
                if (TCPServer.QCADClient != null)
                {
                    TCPServer.QCADClient.Send("^Base$" + Arm.CurrentBase + "~");
                }
            }

            else if (e.PropertyName == "LaserStatus")
            {
                // Either status counts as a scan in progress. Only the first such change of a scan
                // creates a file.
                if ((Arm.LaserStatus == "On Measurement") | (Arm.LaserStatus == "Out Of Range"))
                {

                    if(measurementStarted == false)
                    {
                        measurementStarted= true;
                    }

                    // Later status changes of the same scan return here, so a scan never gets a
                    // second file.
                    if (saveFileCreated)
                        return;

                    if (SaveFiles || SaveFilesSetting)
                    {
                        // If creation fails, saveFileCreated stays false, so the next measuring
                        // status tries again.
                        if (CreateMeasurementSessionFiles() == false)
                        {
                            return;
                        }
                        else
                        {
                            // Marks the file as created; the Csv rows collected from here on
                            // belong to this scan.
                            saveFileCreated = true;
                            ArmCalculations.Csv.Clear(); // remove anything that was from an earlier measurement 
                            ArmCalculations.RefreshVariables(); // reinitialize calculated variable lists 
                        }
                    }
                    
                }
                else if (Arm.LaserStatus == "Power Off")
                {
                    // Sends "^Laser$Off~" only if a measuring status was seen since the last Power
                    // Off.
                    if (measurementStarted == true)
                    {
                        measurementStarted = false;

                        // Stopped Scanning after Recording
                        if (TCPServer.QCADClient != null)
                        {
                            TCPServer.QCADClient.Send("^Laser$Off~");
                        }
                    }

                    // Finish up the data file saving
                    if (SaveFiles || SaveFilesSetting)
                    {
                        // Appends the collected rows after the two header lines and advances
                        // ScanNo. Clearing saveFileCreated lets the next scan create its own file
                        // and keeps the Stop command from appending the same rows again.
                        if (saveFileCreated)
                        {
                            if (ScanFilePath != "")
                            {
                                System.IO.File.AppendAllLines(ScanFilePath, ArmCalculations.Csv);
                                ScanNo++;
                                saveFileCreated = false;
                            }
                        }
                    }
                    
                }
            }
        }

        private void ArmCalculations_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change of the base label, including the one made at DeviceReady, is sent to the
            // client.
            if (e.PropertyName == "ArmBase")
            {
                if (TCPServer.QCADClient != null)
                {
                    TCPServer.QCADClient.Send("^Base$" + ArmCalculations.ArmBase + "~");
                }
            }
        }

        private void Arm_Measurement(object sender, Measurement e)
        {
            // Stores the sample for binding before any subscriber runs, so OnMeasurement handlers
            // and the UI see the same value.
            Measurements = e;
            OnMeasurement?.Invoke(sender, e);

        }
        private void Arm_Error(object sender, ErrorEventArgs e)
        {
            // Arm errors go to OnError and also to the client as "^Error$Err#<message>~";
            // ArmCalculations errors below go to OnError only.
            OnError?.Invoke(sender, e);
            if (TCPServer.QCADClient != null)
                TCPServer.QCADClient.Send("^Error$" + "Err" + "#" + e.ErrorMessage + "~");
        }

        private void ArmCalculations_Error(object sender, ErrorEventArgs e)
        {
            OnError?.Invoke(sender, e);
        }

        private void ArmCalculations_MeasurementArm(object sender, MeasurementArmEventArgs e)
        {
            // Sent only while DrawArm is set: 18 values separated by "|", starting with E1, E2, E3
            // and Laser, followed by seven coordinate pairs.
            if (DrawArm)
                if (TCPServer.QCADClient != null)
                    TCPServer.QCADClient.Send("^Measurement$" + "ARM" + "#" + e.Arm.E1 + "|" + e.Arm.E2 + "|" + e.Arm.E3 + "|"
                        + e.Arm.Laser + "|" + e.Arm.OX + "|" + e.Arm.OY + "|"
                        + e.Arm.E1X + "|" + e.Arm.E1Y + "|" + e.Arm.E2X + "|" + e.Arm.E2Y + "|" + e.Arm.E3X + "|" + e.Arm.E3Y + "|"
                        + e.Arm.LasBeginX + "|" + e.Arm.LasBeginY + "|" + e.Arm.LasEndX + "|" + e.Arm.LasEndY + "|"
                        + e.Arm.ObjectX + "|" + e.Arm.ObjectY + "~");
        }

        private void ArmCalculations_FilteredPoints(object sender, string e)
        {
            // The string is sent unchanged, with no framing added here.
            if (TCPServer.QCADClient != null)
                TCPServer.QCADClient.Send(e);
        }

        private void ArmCalculations_MeasurementXY(object sender, MeasurementXYEventArgs e)
        {
            // Sent only when DemoMode and DrawArm are both false. When DrawArm is set, the ARM
            // frame above replaces this one.
            if (!DemoMode)
            {
                if (!DrawArm)
                {
                    if (TCPServer.QCADClient != null)
                        TCPServer.QCADClient.Send("^Measurement$" + "XY" + "#" + e.X + "|" + e.Y + "~");
                }
                                
            }
        }

        private void ArmCalculations_CalibDate(object sender, string e)
        {
            if (TCPServer.QCADClient != null)
            {
                // An empty date sends nothing.
                if (e != "")
                {
                    DateTime spreadSheetDate;
                    // On a parse failure TryParseExact leaves DateTime.MinValue, and that value is
                    // what gets displayed.
                    DateTime.TryParseExact(e.Trim(), "yyMMdd_HHmm", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out spreadSheetDate);
                    // Short date and time strings follow the current culture, so the client
                    // receives the local display form, not the "yyMMdd_HHmm" form.
                    string displayDate = spreadSheetDate.ToShortDateString() + " " + spreadSheetDate.ToShortTimeString();

                    TCPServer.QCADClient.Send("^Measurement$" + "CD" + "#" + displayDate + "~");
                }

            }
        }

        private void ArmCalculations_MeasurementBase(object sender, MeasurementBaseEventArgs e)
        {
            // Thirteen fields: six coordinate pairs and then BaseAngle rounded to six decimals, so
            // 0.123456789 is sent as 0.123457.
            if (TCPServer.QCADClient != null)

             TCPServer.QCADClient.Send("^Measurement$" + "Base" + "#" + e.OX + "|" + e.OY + "|"
                        + e.E1X + "|" + e.E1Y + "|" + e.E2X + "|" + e.E2Y + "|" + e.E3X + "|" + e.E3Y + "|"
                        + e.BaseBeginX + "|" + e.BaseBeginY + "|" + e.BaseEndX + "|" + e.BaseEndY + "|"
                        + Math.Round(e.BaseAngle, 6)
                        + "~");
        }

        private void TCPServer_ClientChanged(object sender, TCPServer.ChangedEventHandler e)
        {
            // Each ClientChanged adds one subscription to the client current at that time;
            // QCAD_MessageReceived is what receives every command below.
            TCPServer.QCADClient.Message += QCAD_MessageReceived;
        }

        /// <summary>
        /// Splits the message on '$' into a command and a value, then dispatches on the command.
        /// Reads and writes of bindable state go through the UI Dispatcher, while sends, file
        /// writes and arm calls run outside it.
        /// </summary>
        private async void QCAD_MessageReceived(object sender, TCPMessageReceived e)
        {
            // For example, "Setting$SurfaceType#2" gives the command "Setting" and the value
            // "SurfaceType#2"; a message without '$' gets an empty value.
            var tokens = e.Message.Split('$');
            var command = tokens[0];
            string value  = (tokens.Length > 1) ? tokens[1] : "";
            switch (command)
            {
                // The current device list is built on the UI thread and sent at once. A new search
                // follows, and FindBluetoothDevicesAsync sends an updated list when it ends.
                case "Refresh":
                    string deviceList = null;
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        if (AvailableBluetoothDevices.Count > 0)
                        {
                            deviceList = ("^Device$" + "List" + "#" + string.Join("|", AvailableBluetoothDevices.Select(d => d.Name)) + "~");
                        }
                    });
                    if (deviceList != null)
                        TCPServer.QCADClient.Send(deviceList);
                    await Application.Current.Dispatcher.InvokeAsync(async () => await RefreshBluetoothDevices());
               
                   
                    break;
                case "BluetoothDevice":
                    // The value looks like "<anything>#<name>"; only the part after the first '#'
                    // is used as the device name, and fewer than two parts ends the command.
                    var split = value.Split('#');
                    if (split.Length < 2)
                        break;

                    var selectedDevice = await Application.Current.Dispatcher.InvokeAsync(() => 
                    {
                        var found = AvailableBluetoothDevices.FirstOrDefault(d => d.Name == split[1]);
                        SelectedBluetoothDevice = found;
                        return found;
                    });


                    // If no device has that exact name, null is both selected and passed to the
                    // arm.
                    Arm.CheckAndConnectToBluetoothDevice(selectedDevice);
                    

                    break;

                case "Load":
                    // Sends the stored reference: X, Y, angle in degrees and the reference date,
                    // separated by "|".
                    string toSend = ("^Reference$" + "Loaded" + "#" + ArmCalculations.Base_Prim2Sec_X + "|" + ArmCalculations.Base_Prim2Sec_Y + "|" + ArmCalculations.Base_Prim2Sec_A_Deg +"|"+ArmCalculations.ReferenceDate+ "~");
                    TCPServer.QCADClient.Send(toSend);
                    break;
                case "BaseSwitch":
                    // Swaps the primary and secondary base IDs on the UI thread.
                    await Application.Current.Dispatcher.InvokeAsync(() => BaseSwitchTesting());
                    break;
                case "Session":
                    // Session sub-commands come as "Session$<name>" or "Session$<name>#<value>";
                    // the value is not used by the cases below.
                    var tkns = value.Split('#');
                    string val = "";
                    if (tkns.Length > 1)
                        val = tkns[1];
                    switch (tkns[0])
                    {
                        case "Scan":
                            bool canStart = false;
                            string errorMsg = null;

                            // Checks are made on the UI thread. A running stream or single scan
                            // only logs and returns, without telling the client, while a missing
                            // session folder with SaveFiles set sends an error frame.
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                if (Arm.IsStreaming)
                                {
                                    Console.WriteLine("Please wait for the current session to finish.");
                                    return;
                                }
                                
                                if (Arm.IsScanningOnce)
                                {
                                    Console.WriteLine("Please wait for ScanOneTime to finish.");
                                    return;
                                }

                                if ((this.SaveFiles == true) && (this.SessionPath == ""))
                                {
                                    errorMsg = "^Error$" + "Err" + "#" + "Save Files option is checked. Please create a Session folder first before scanning." + "~";
                                    return;
                                }

                                canStart = true;
                            });

                            if (errorMsg != null)
                            {
                                TCPServer.QCADClient.Send(errorMsg);
                                break;
                            }

                            if (!canStart)
                                break;

                            // Clears the previous scan's calculated lists before the session
                            // starts producing samples.
                            ArmCalculations.RefreshVariables();
                            await Arm.StartSession();
                            break;
                        case "Stop":
                            // Ends the session only if one is active, then decides whether rows
                            // still need appending.
                            if (Arm.SessionEnabled)
                                await Arm.EndSession();

                            bool needsSave = false;
                            string scanFilePath = "";

                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                // The flags and the path are copied on the UI thread so the file
                                // write below can run outside it without reading the fields again.
                                needsSave = (this.SaveFiles || this.SaveFilesSetting) && this.saveFileCreated && this.ScanFilePath != "";
                                scanFilePath = this.ScanFilePath;
                            });

                            if (!needsSave)
                                break;

                            // Appends after the header lines, and the UI-thread block then
                            // advances ScanNo and clears saveFileCreated. If the Power Off branch
                            // already appended, saveFileCreated is false and nothing is written.
                            System.IO.File.AppendAllLines(scanFilePath, ArmCalculations.Csv);

                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                this.ScanNo++;
                                this.saveFileCreated = false;
                            });
                            break;
                        case "NewSession":
                            bool success = false;
                            // The folder dialog must run on the UI thread. "^SavePath$Selected~"
                            // is sent only when a folder was chosen.
                            await Application.Current.Dispatcher.InvokeAsync(() => success = NewSession());
                            if (!success)
                            {
                                break;
                            }
                            TCPServer.QCADClient.Send("^SavePath$Selected~");
                            break;
                    }
                    break;



                case "Setting":
                    // Settings come as "Setting$<name>#<value>"; a missing value becomes an empty
                    // string.
                    var settingTkns = value.Split('#');
                    var settingVal = settingTkns.Length > 1 ? settingTkns[1] : "";
                    switch (settingTkns[0])
                    {
                        case "LicenseWindow":
                            await Application.Current.Dispatcher.InvokeAsync(() => OpenLicenseWindow());
                            break;
                        case "License":
                            await Application.Current.Dispatcher.InvokeAsync(() => CheckLicense());
                            break;
                        case "SurfaceType":
                            // For example, "Setting$SurfaceType#2" selects the third surface type,
                            // and the setter then writes index 2 to a connected device. Text that
                            // is not a number is ignored.
                            if (int.TryParse(settingVal, out int surfaceTypeIndex))
                                await Application.Current.Dispatcher.InvokeAsync(() => SelectedSurfaceType = DetermineComboBoxItem(SurfaceTypes, surfaceTypeIndex));
                            break;
                        case "Averaging":
                            if (int.TryParse(settingVal, out int averagingIndex))
                                await Application.Current.Dispatcher.InvokeAsync(() => SelectedAveraging = DetermineComboBoxItem(AveragingOptions, averagingIndex));
                            break;
                        case "SampleRate":
                            if (int.TryParse(settingVal, out int sampleRateIndex))
                                await Application.Current.Dispatcher.InvokeAsync(() => SelectedSampleRate = DetermineComboBoxItem(SampleRateOptions, sampleRateIndex));
                            break;
                        case "MaxSpeed":
                            if (int.TryParse(settingVal, out int maxSpeedIndex))
                                await Application.Current.Dispatcher.InvokeAsync(() => SelectedMaxSpeed = DetermineComboBoxItem(MaxSpeedOptions, maxSpeedIndex));
                            break;
                        case "DrawArm":
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                // "2" turns arm drawing on and "0" turns it off; any other value
                                // leaves it unchanged.
                                if (settingVal == "2")
                                    DrawArm = true;
                                else if (settingVal == "0")
                                    DrawArm = false;
                            });
                            break;
                        case "SaveFiles":
                            await Application.Current.Dispatcher.InvokeAsync(() =>
                            {
                                if (settingVal == "2")
                                    SaveFiles = true;
                                else if (settingVal == "0")
                                {
                                    // Turning saving off also forgets the folder, so the next
                                    // saved scan needs a new folder.
                                    SaveFiles = false;
                                    SessionPath = "";
                                }
                            });
                            break;
                        case "Filter":
                            // The value is a list such as
                            // "winLength,5|winThreshold,0.2|pointThreshold,3". Empty entries,
                            // entries without a comma, unparsable numbers and unknown names are
                            // skipped one by one, so valid entries still apply.
                            var filterTokens = settingVal.Split('|');
                            for (int i = 0; i < filterTokens.Length; i++)
                            {
                                var token = filterTokens[i];
                                if (token == "")
                                    continue;
                                string[] setting = token.Split(',');
                                if (setting.Length > 1)
                                {
                                    string name = setting[0];
                                    double dval;
                                    if (!double.TryParse(setting[1], out dval))
                                        continue;
                                    switch (name)
                                    {
                                        case "winLength":
                                            ArmCalculations.WindowLength = dval;
                                            break;
                                        case "winThreshold":
                                            ArmCalculations.WindowThreshold = dval;
                                            break;
                                        case "pointThreshold":
                                            // The range check keeps Convert.ToInt32 from
                                            // overflowing. It rounds to the nearest integer with
                                            // ties to even, so 2.5 becomes 2 and 3.5 becomes 4.
                                            if (dval >= int.MinValue && dval <= int.MaxValue)
                                                ArmCalculations.PointThreshold = Convert.ToInt32(dval);
                                            break;
                                    }
                                }
                            }
                            break;
                    }

                    break;

                case "Base":
                    // Only the value "Reference" is handled. A running single scan or session, or
                    // a device that is not ready, ends the command with at most a console line.
                    if (value == "Reference")
                    {
                        if (Arm.IsScanningOnce)
                        {
                            Console.WriteLine("Please wait for ScanOneTime to finish.");
                            break;
                        }
                        
                        if (Arm.IsStreaming)
                        {
                            Console.WriteLine("Please wait for the current session to finish.");
                            break;
                        }
                        
                        if (Arm.SimpleDevice != null && Arm.SimpleDevice.DeviceReady == DeviceReadyStatus.DeviceReady)
                        {
                            // Obtain base status - connect using USB if needed
                            try
                            {
                                await AsyncHelpers.GetBaseStatusAsync(Arm.ScanConnect, Arm.SimpleDevice);
                            }
                            catch { break; }

                            // A reference taken outside a base would have no base to label, so the
                            // command stops here.
                            if (Arm.SimpleDevice.BaseStatus == SealScanBaseStatus.NotAtBase)
                            {
                                Console.WriteLine("The arm is out of base. Please put it into a base before taking reference.");
                                break;
                            }

                            // Do a blank scan in current base (this will supply the information needed in scanbuilder to label the scan
                            // as either the primary or secondary base)
                            ArmCalculations.RefreshVariables();
                            // Both flags are set before ScanOneTime so the single scan is treated
                            // as a base reference and the DeviceReady logic later finds reference
                            // information.
                            ArmCalculations.TakeBaseReference = true;
                            ArmCalculations.HasBaseReferenceInformation = true;

                            bool scanSuccess = await Arm.ScanOneTime(Arm.SimpleDevice.BaseStatus);
                            if (!scanSuccess)
                            {
                                ArmCalculations.TakeBaseReference = false;

                                // After a failed scan the reference flag is cleared. The
                                // information flag is also cleared when either base ID is still
                                // -1.
                                if (ArmCalculations.ID_PrimaryBase == -1d || ArmCalculations.ID_SecondaryBase == -1d)
                                    ArmCalculations.HasBaseReferenceInformation = false;

                                System.Console.WriteLine("Scan one time triggered from take reference was not working as expected.");
                            }
                        }
                    }
                    break;
                case "Measurement":
                    var measurementTkns = value.Split('#');
                    var measurementVal = (measurementTkns.Length > 1) ? measurementTkns[1] : "";
                    switch (measurementTkns[0])
                    {
                        case "Raw":
                            // The value looks like "Raw#1.0,2.0|3.5,4.0", which gives two points.
                            // Empty entries, entries with fewer than two numbers and unparsable
                            // numbers are skipped.
                            var rawPoints = new List<FilteringPoint>();
                            var raws = measurementVal.Split('|');
                            for (int i = 0; i < raws.Length; i++)
                            {
                                var raw = raws[i];
                                if (raw == "")
                                    continue;
                                string[] rawValues = raw.Split(',');
                                double rawX, rawY;
                                if (rawValues.Length > 1 && double.TryParse(rawValues[0], out rawX) && double.TryParse(rawValues[1], out rawY))
                                {
                                    rawPoints.Add(new FilteringPoint()
                                    {

                                        X = rawX,
                                        Y = rawY,
                                        Selected_Global = false,
                                        Selected_Section = false
                                    });
                                }
                            }


                            // The filtered result, if any, comes back through the FilteredPoints
                            // event and is forwarded unchanged.
                            ArmCalculations.FilterPoints(rawPoints);
                            break;
                        
                    }

                    if (measurementTkns[0] == "Raw")
                    {
                        // Logs the number of '#' parts; for "Raw#<points>" this is 2.
                        Console.WriteLine("Raw Points " + measurementTkns.Length);
                    }
                    break;

                case "DisconnectAll":
                    // Ends any session, then asks the arm to connect with null as the device.
                    await Arm.EndSession();
                    Arm.CheckAndConnectToDevice(null);
                    break;

                case "Close":
                    // Ends the process at once: no further handlers run, and Csv rows not yet
                    // appended are not written.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    break;
            }
        }

        private void Arm_QCADMessage(object sender, QCADMessageEventArgs e)
        {
            // Messages the Arm produces itself are forwarded unchanged to the client.
            if (TCPServer.QCADClient != null)
                TCPServer.QCADClient.Send(e.Message);
        }

        private void OpenLicenseWindow() => openLicenseWindow?.Invoke(this, new EventArgs());
        private void CheckLicense() => checkLicense?.Invoke(this, new EventArgs());

        /// <summary>
        /// Queries WMI for Plug and Play devices whose caption contains "(COM". A name "USB Serial
        /// Device (COM3)" splits at '(' into "COM3)", which is trimmed to "COM3" and joined with
        /// the description as "COM3 - &lt;Description&gt;".
        /// </summary>
        private List<string> FindComPorts()
        {
            var toReturn = new List<string>();
            ManagementObjectCollection ManObjReturn = null;
            ManagementObjectSearcher ManObjSearch = new ManagementObjectSearcher("Select * From Win32_PnPEntity WHERE Caption like '%(COM%'");
            ManObjReturn = ManObjSearch.Get();
            foreach (ManagementObject obj in ManObjReturn)
            {
                string[] split = obj["Name"].ToString().Split('(');
                string result = split[1].TrimEnd(')');
                var option = result + " - " + obj["Description"].ToString();
                // Entries mentioning bluetooth, in any letter case, are left out, so only wired
                // ports are listed.
                if (!option.ToLower().Contains("bluetooth"))
                    toReturn.Add(option);
                toReturn.Sort();
            }
            return toReturn;
        }

        /// <summary>
        /// Find and Fill List of Available Bluetooth Devices
        /// </summary>
        private async System.Threading.Tasks.Task<ObservableCollection<EZSimpleDevice>> FindBluetoothDevicesAsync()
        {
            // Waits for the arm's device search, then filters ScanConnect.Devices by name and
            // replaces the bound list.
            await Arm.SearchDevices();
            var bluetoothDevices = new ObservableCollection<EZSimpleDevice>(Arm.ScanConnect.Devices.Where(d => d.Name.Contains("SealScan")));
            AvailableBluetoothDevices = bluetoothDevices;
            if (TCPServer.QCADClient != null)
            {
                // Builds "^Device$List#<name1>|<name2>~"; with no devices it sends
                // "^Device$List#~".
                var toSend = ("^Device$" + "List" + "#");
                int deviceCount = AvailableBluetoothDevices.Count;
                for (int i = 0; i < deviceCount; i++)
                {
                    toSend += AvailableBluetoothDevices[i].Name;
                    if (i < (deviceCount - 1))
                    {
                        toSend += "|";
                    }
                }
                toSend += "~";
                TCPServer.QCADClient.Send(toSend);
            }
            return bluetoothDevices;
        }

        public async Task RefreshBluetoothDevices()
        {
            // Clears the saved device file first, so the following search starts without the
            // remembered devices.
            Arm.ScanConnect.SavedDevicesClearFile();
            AvailableBluetoothDevices = await Task.Run(() => FindBluetoothDevicesAsync());
        }

        public void RefreshComports()
        {
            // Queries WMI again and replaces the list, so the view is notified.
            AvailableComPorts = FindComPorts(); 
        }

        public bool ShowFolderDlg()
        {
            // SessionPath is overwritten from SelectedPath whatever the dialog returned. The
            // method returns true only when that path is not empty.
            VistaFolderBrowserDialog Dialog = new VistaFolderBrowserDialog();
            Dialog.ShowNewFolderButton = true;
            Dialog.Description = "Create or Select a folder to save Measurements";
            Dialog.UseDescriptionForTitle = true;
            Dialog.ShowDialog();
            SessionPath = Dialog.SelectedPath;

            if (SessionPath == "")
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Creates a CSV File to start saving scanning data in the session page
        /// </summary>
        /// <returns>true if successfully started saving the file otherwise false</returns>
        public bool CreateMeasurementSessionFiles()
        {
            // Builds "<SessionPath>\Scan<ScanNo>.csv" and writes the header lines. It returns
            // false on any exception and reports the reason to the console and to the client.
            bool sucess = true;
            try
            {
                string filepath = SessionPath + "\\" + "Scan"+ ScanNo + ".csv";
                int count = 1;

                string fileNameOnly = Path.GetFileNameWithoutExtension(filepath);
                string extension = Path.GetExtension(filepath);
                string path = Path.GetDirectoryName(filepath);
                ScanFilePath = filepath;

                // Existing files are never overwritten. With Scan2.csv present, the next names
                // tried are Scan2(1).csv, then Scan2(2).csv, until a free one is found.
                while(File.Exists(ScanFilePath))
                {
                    string tempFileName = string.Format("{0}({1})", fileNameOnly, count++);
                    ScanFilePath = Path.Combine(path, tempFileName + extension);
                }

                // The header row is "E1,E2,E3,LD,X,Y", followed by a row of five commas; the
                // scan's rows are appended after these two lines.
                var lines = "E1" + "," + "E2" + "," + "E3" + "," + "LD" + "," + "X" + "," + "Y";
                var extralines = ",,,,,";
                File.WriteAllLines(ScanFilePath, new[] { lines });
                File.AppendAllLines(ScanFilePath, new[] { extralines });
            }
            catch (Exception ex)
            {
                sucess = false;
                // An empty SessionPath gets the folder message; any other failure sends the
                // exception text.
                if (SessionPath == "")
                {
                    Console.WriteLine("ERROR : Save Files option is checked. Please create a Session folder first before scanning.");
                    if (TCPServer.QCADClient != null)
                    {
                        TCPServer.QCADClient.Send("^Error$" + "Err" + "#" + "Save Files option is checked. Please create a Session folder first before scanning." + "~");
                    }
                }
                else
                {
                    Console.WriteLine("ERROR : " + ex.Message);
                    if (TCPServer.QCADClient != null)
                    {
                        TCPServer.QCADClient.Send("^Error$" + "Err" + "#" + ex.Message + "~");
                    }
                }
            }
            return sucess;
        }

        public bool CreateCircleCalibSessionFiles()
        {
            // The file is created only when a circle name is set and its radius is not zero;
            // otherwise a message box explains why and the method returns false.
            bool sucess = true;

            if(ArmCalculations.CircleName != "")
            {
                if (ArmCalculations.nCircleR != 0)
                {
                    try
                    {
                        // With no folder yet, the folder dialog is shown. If it gives none, the
                        // loaded calibration folder is used when one is known.
                        if (SessionPath is null || SessionPath.Length == 0)
                        {
                            NewSession();
                        }

                        if (SessionPath == "" && ArmCalculations.LoadedCalibrationPath != "")
                        {
                            SessionPath = ArmCalculations.LoadedCalibrationPath; // for when the session was selected from memu NOT last session
                        }

                        string dateTimeStr = DateTime.Now.ToString("yyyyMMdd_HHmm");
                        // The file name is "<CircleName>_<SerialNo>_yyyyMMdd_HHmm.csv". Two scans
                        // of the same circle within one minute get the same name, which leads to
                        // the Replace prompt below.
                        ScanFilePath =
                            SessionPath + "\\" +
                            ArmCalculations.CircleName +
                            "_" + ArmCalculations.SerialNo +
                            "_" + dateTimeStr + ".csv";

                        RecordingFile = ArmCalculations.CircleName + "_" + ArmCalculations.SerialNo + "_" + dateTimeStr;

                        // Answering No keeps the existing file and returns false; Yes goes on to
                        // empty it.
                        if (File.Exists(ScanFilePath))
                        {
                            var result = DevExpress.Garsator.Core.DXMessageBox.Show("Replace " + ArmCalculations.CircleName + " scan ?", "Session Error", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                            if(result == MessageBoxResult.No)
                            {
                                sucess = false;
                            }
                        }

                        if (sucess)
                        {
                            // Creates the file or truncates it to zero length; the circle data is
                            // written to it elsewhere.
                            File.WriteAllText(ScanFilePath, string.Empty);
                        }
                    }
                    catch (Exception ex)
                    {
                        sucess = false;
                        if (SessionPath == "")
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show("Please create a Session folder first before scanning.", "Session Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            DevExpress.Garsator.Core.DXMessageBox.Show(ex.Message, "Session Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                    }
                }
                else
                {
                    DevExpress.Garsator.Core.DXMessageBox.Show("Radius cannot be 0", "Session Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    sucess = false;
                }
            }
            else
            {
                DevExpress.Garsator.Core.DXMessageBox.Show("Please select a circle before scanning.", "Session Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                sucess = false;
            }

            return sucess;
        }

        public bool CreateLineCalibSessionFiles()
        {
            // Same flow as CreateCircleCalibSessionFiles but for a line, with no radius check. It
            // does not change RecordingFile.
            bool sucess = true;

            if (ArmCalculations.LineName != "")
            {
                try
                {
                    if (SessionPath is null || SessionPath.Length == 0)
                    {
                        NewSession();
                    }

                    if (SessionPath == "" && ArmCalculations.LoadedCalibrationPath != "")
                    {
                        SessionPath = ArmCalculations.LoadedCalibrationPath; // for when the session was selected from memu NOT last session
                    }

                    string dateTimeStr = DateTime.Now.ToString("yyyyMMdd_HHmm");
                    ScanFilePath =
                        SessionPath + "\\" +
                        ArmCalculations.LineName +
                        "_" + ArmCalculations.SerialNo +
                        "_" + dateTimeStr + ".csv";

                    if (File.Exists(ScanFilePath))
                    {
                        var result = DevExpress.Garsator.Core.DXMessageBox.Show("Replace " + ArmCalculations.LineName + " scan ?", "Session Error", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                        if (result == MessageBoxResult.No)
                        {
                            sucess = false;
                        }

                    }

                    if (sucess)
                    {
                        File.WriteAllText(ScanFilePath, string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    sucess = false;
                    if (SessionPath == "")
                    {
                        DevExpress.Garsator.Core.DXMessageBox.Show("Please create a Session folder first before scanning.", "Session Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                    else
                    {
                        DevExpress.Garsator.Core.DXMessageBox.Show(ex.Message, "Session Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
            }
            else
            {
                DevExpress.Garsator.Core.DXMessageBox.Show("Please select a Line before scanning.", "Session Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                sucess= false;
            }


            return sucess;
        }

        public void DeleteCalibSessionFiles()
        {
            // Deletes whichever file a Create method last put in ScanFilePath.
            File.Delete(ScanFilePath);
        }
        public void ConnectToANything(string portname)
        {
            Connect connect = new Connect(portname);
        }

        public bool NewSession()
        {
            // A chosen folder restarts numbering, so the first file in it is Scan1.csv.
            if (ShowFolderDlg())
            {
                this.ScanNo = 1;
                BrowseDone = true;
                return true;
            }
            else
            {
                BrowseDone= false;
                return false;
            }
        }

        public bool SaveCalibrationDataToDevice()
        {
            // Returns false only when no device is present; otherwise the method returns true.
            if(Arm.SimpleDevice == null)
            {
                System.Console.WriteLine("The software is not connected to the device.");
                return false ;
            }

            DateTimeOffset currentTime = DateTimeOffset.Now;
            // The current time becomes the calibration date, stored as UnixTime32, which
            // DeviceReady reads back and shows in "yyMMdd_HHmm" form.
            UnixTime32 currentDateTime = (UnixTime32)currentTime;

            // Date 
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATE].Value = currentDateTime;

            // Calculated Values
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D0].Value = ArmCalculations.D0;
            // These are the same keys DeviceReady reads, so the next connection loads these
            // values. The angles are stored in degrees, and DeviceReady derives the radian forms
            // again.
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D1].Value = ArmCalculations.D1;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_D2].Value = ArmCalculations.D2;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DL1].Value = ArmCalculations.DL1;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DL2].Value = ArmCalculations.DL2;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DT1].Value = ArmCalculations.DT1;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_DT2].Value = ArmCalculations.DT2;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O1].Value = ArmCalculations.O1Deg;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O2].Value = ArmCalculations.O2Deg;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O3].Value = ArmCalculations.O3Deg;

            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_O3T].Value = ArmCalculations.O3Deg_T;
            Arm.SimpleDevice.FactorySettings[DynamicSettingKeys.SEALSCAN_CALIBRATION_DATA_B0].Value = ArmCalculations.B0;

            return true;


        }

        public bool CreateCalibSessionFolder()
        {
            // Creates "<CalibFilesPath>\Calibration_<SerialNo>_<yyMMdd_HHmm>" and makes it both
            // SessionPath and LoadedCalibrationPath, so the calibration Create methods write into
            // it.
            bool success = true;

            try
            {
                DateTime currentTime = DateTime.Now;

                // Create the calibration session folder
                string dateTimeStr = currentTime.ToString("yyMMdd_HHmm");
                CalibSessionName = "Calibration_" + ArmCalculations.SerialNo + "_" + dateTimeStr;

                SessionPath = Path.Combine(Settings.CalibFilesPath, CalibSessionName);

                Directory.CreateDirectory(SessionPath);

                ArmCalculations.LoadedCalibrationPath = SessionPath;

            }
            catch (Exception ex)
            {
                success = false;
                System.Console.WriteLine("CreateCalibSessionFolder error: " + ex.Message);
            }

            return success;
        }

        public List<CalibFileInfo> GetAvailableCalibrationFiles()
        {

            // Returns details only for CSV files in the calibration folder tree whose names
            // contain "Calibration" and whose second '_' part equals the arm's serial number. The
            // default file name is always appended to the name list.
            List<CalibFileInfo> calibFiles = new List<CalibFileInfo>();
            List<string> fileNames = new List<string>();

            if (Directory.Exists(Settings.CalibFilesPath))
            {
                DirectoryInfo dirInfo = new DirectoryInfo(Settings.CalibFilesPath);

                FileInfo[] files = dirInfo.GetFiles("*.csv", SearchOption.AllDirectories);

                foreach (FileInfo file in files)
                {
                    if (file.Name.Contains("Calibration"))
                    {
                        // "Calibration_<serial>_<date>_<time>.csv" splits into four parts; names
                        // with fewer parts are skipped.
                        string[] fileNameParts = file.Name.Split('_');
                        if (fileNameParts.Length > 3)
                        {

                            string serialNum = fileNameParts[1];
                            string dateString = fileNameParts[2];
                            // TrimEnd removes any trailing run of '.', 'c', 's' and 'v', so a time
                            // made of digits loses exactly ".csv".
                            string timeString = fileNameParts[3].TrimEnd(new char[] { '.', 'c', 's', 'v' });

                            if (serialNum.Equals(Arm.SerialNumber))
                            {
                                CalibFileInfo calibFile = new CalibFileInfo(
                                    file.Name,
                                    dateString,
                                    timeString,
                                    file.FullName);
                                calibFiles.Add(calibFile);
                                fileNames.Add(file.Name);
                            }
                        }
                    }

                }
            }
            else
            {
                // A missing folder is created together with the default file. The check below also
                // recreates the default file if only that file is missing.
                Directory.CreateDirectory(Settings.CalibFilesPath);
                CreateDefaultCalibrationFile();
            }

            if (!File.Exists(Path.Combine(Settings.CalibFilesPath, Settings.DefaultCalibFileName)))
                CreateDefaultCalibrationFile();

            fileNames.Add(Settings.DefaultCalibFileName);


            AvailableCalibFiles = fileNames;
            return calibFiles;
        }

        public void GetLatestCalibrationFile()
        {
            List<CalibFileInfo> availableCalibFiles = GetAvailableCalibrationFiles();

            CalibFileInfo fileToLoad = null;
            if (availableCalibFiles.Count > 0)
            {
                // Sorted by Created ascending, so the last entry is the newest file.
                availableCalibFiles.Sort(delegate (CalibFileInfo x, CalibFileInfo y)
                {
                    return DateTime.Compare(x.Created, y.Created);
                });

                fileToLoad = availableCalibFiles.LastOrDefault();
            }

            if (fileToLoad != null)
            {
                // The selection changes only if loading succeeds.
                if (ArmCalculations.LoadCalibration(fileToLoad.FileName))
                {
                    SelectedCalibFile = fileToLoad.FileName;
                }
            }
            else
            {
                // No calibration file could be found or loaded in the calibration folder
                if (ArmCalculations.SerialNo != "")
                {
                    // With no matching file, the default calibration is loaded, but only once the
                    // serial number is known.
                    if (ArmCalculations.LoadCalibration(Settings.DefaultCalibFilePath, true))
                        SelectedCalibFile = Settings.DefaultCalibFileName;
                }
            }
        }

        private void CreateDefaultCalibrationFile()
        {
            // Writes eight "key,value" lines: a date, then default values for D0, D1, D2, DL1,
            // DL2, DT1 and DT2. AppendAllLines creates the file if it does not exist.
            List<string> csv = new List<string>();
           
             csv.Add("Date,"+ "010101_0000"); 
             csv.Add("D0,"+ "175"); 
             csv.Add("D1,"+ "425"); 
             csv.Add("D2,"+ "368"); 
             csv.Add("DL1,"+ "21.65"); 
             csv.Add("DL2,"+ "145"); 
             csv.Add("DT1,"+ "0"); 
             csv.Add("DT2,"+ "155"); 
             
             File.AppendAllLines(Path.Combine(Settings.CalibFilesPath, Settings.DefaultCalibFilePath), csv);
        }

        public void BaseSwitchTesting()
        {
            // Swaps the two base IDs, which reverses the primary/secondary labelling worked out at
            // DeviceReady.
            double o = ArmCalculations.ID_PrimaryBase;
            ArmCalculations.ID_PrimaryBase = ArmCalculations.ID_SecondaryBase; 
            ArmCalculations.ID_SecondaryBase = o;
        }

        public bool IsValidInput(string s)
        {
            double d;
            // Accepts any text that parses as a double in the current culture.
            if (Double.TryParse(s, out d))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multiplying degrees by π/180 gives radians, as done for the O1, O2, O3 and O3T angles.
        /// </summary>
        private static double RadPerDegree = Math.PI / 180;
    }
}
