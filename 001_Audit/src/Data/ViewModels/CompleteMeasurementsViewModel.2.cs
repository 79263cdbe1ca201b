/*
 * Groups single device readings into complete measurements, keeps them in Entity Framework sets,
 * and fills the graph collections used for display. Readings arrive through
 * MeasurementAddedFromDevice. A complete measurement closes when the expected count is reached,
 * when a device repeats, or when measurementTimer fires MeasurementTimerComplete. Manual-mode
 * readings are first gathered in a pending holder with duodownloadtimer. Each closed measurement
 * is added to CompleteMeasurements, and its readings pass through AddMeasurementsToGraphs on the
 * UI dispatcher, while location filtering fills FilteredMeasurements and GraphCurves loads one
 * measurement's curve points and derives angle, magnitude and moving-average curves from them.
 */
using Audit.CustomDialogs;
using CalvoMex;
using CalvoMex.Collections;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.MVVM;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;


namespace Audit.Data.ViewModels
{
    public class CompleteMeasurementsViewModel : BindableBase, IDisposable
    {
        #region Members
        /// <summary>
        /// Static, so one lock object serves every instance; MeasurementTimerComplete holds it
        /// while closing currentCompleteMeasurement on a timeout.
        /// </summary>
        public static readonly object MeasurementLocker = new object();
        public static readonly object DownloadLocker = new object();
        /// <summary>
        /// Guards only the read of completeMeasurements.Local inside CompleteMeasurements; callers
        /// then use the returned collection outside this lock.
        /// </summary>
        private object completeMeasurementLockObj = new object();
        /// <summary>
        /// Loaded in the constructor, so Measurements.Local holds the readings that the Filter
        /// methods query in memory.
        /// </summary>
        public DbSet<Measurement> Measurements;
        public DbSet<CompleteMeasurement> completeMeasurements;
        /// <summary>
        /// Not loaded in the constructor; ReloadCD loads it, and GraphCurves queries it by
        /// CompleteMeasurementId before falling back to a measurement's own CurveData.
        /// </summary>
        public DbSet<CurveData> curveData;
        /// <summary>
        /// Timeout that closes a complete measurement when not every device has reported: 5000 ms
        /// unless ChangeMeasurementTimeout changes it. Being a System.Timers.Timer, it raises
        /// MeasurementTimerComplete on a thread-pool thread.
        /// </summary>
        private readonly System.Timers.Timer measurementTimer = new System.Timers.Timer(5000);
        /// <summary>
        /// Read by MeasurementTimerComplete: when set and a manual-mode device is connected, the
        /// timeout raises DownloadData and clears the flag.
        /// </summary>
        public bool DownloadLastData = false;
        /// <summary>
        /// Manual-mode wait of 10000 ms; its handler turns pendingManualCompleteMeasurement into
        /// the current complete measurement and then stops the timer, so each start gives one
        /// firing.
        /// </summary>
        public readonly System.Timers.Timer duodownloadtimer = new System.Timers.Timer(10000);
        /// <summary>
        /// Like DownloadLastData but raises StopAndDownloadData; DownloadLastData is tested first,
        /// so when both are set only that one is handled and cleared on a given timeout.
        /// </summary>
        public bool DownloadStopAndDownload = false;

        private bool duodownloadtimerdone = false;
        /// <summary>
        /// The measurement being assembled from incoming readings; null between measurements,
        /// created by MeasurementAddedFromDevice or duodownloadtimer_elapsed and set back to null
        /// when closed.
        /// </summary>
        private CompleteMeasurement currentCompleteMeasurement;

        private Guid lastCompleteMeasurementId;
        /// <summary>
        /// Device list from the latest MeasurementAddedFromDevice call; the close paths use it to
        /// name session-active devices that sent no reading.
        /// </summary>
        private IEnumerable<EZSimpleDevice> latestConnectedDevices;
        private bool measurementInProgress;
        /// <summary>
        /// Compared by count with pendingManualCompleteMeasurement in manual mode, and cleared when
        /// the timeout handler finishes a measurement; this class only reads and clears it.
        /// </summary>
        public List<EZSimpleDevice> CurrentlyConnectedDevices = new List<EZSimpleDevice>();
        /// <summary>
        /// The box currently shown for missing devices; each new warning closes an open one before
        /// replacing it.
        /// </summary>
        MeasurementNotReceivedBox message = new MeasurementNotReceivedBox();
        /// <summary>
        /// True when the current culture writes decimals with a comma, as in 1,5; the date code
        /// then tries invariant-culture parsing of TimeStamp first.
        /// </summary>
        public bool EUStandard = false;
        /// <summary>
        /// Re-entry flag for the viewed branch of FilterMeasurementsByLocation: while true that
        /// branch does nothing, and it is cleared again both on success and on exception.
        /// </summary>
        public bool filtering = false;
        /// <summary>
        /// Set from the warning box's checkbox; once true, no warning box is shown again, and since
        /// it is only assigned where a box is shown it stays true for the life of this object.
        /// </summary>
        private bool nomoremeasurementnotreceivedmessages = false;
        private CompleteMeasurement manualModeCompleteMeasurement = null;
        private List<Measurement> manualmodeindividualmeasurements = new List<Measurement>();


        /// <summary>
        /// Loads readings and complete measurements into their Local collections, wires both timers
        /// with AutoReset, creates every graph collection empty so later AddRange, Clear and
        /// RemoveAll calls have a target, and reads the culture's decimal separator.
        /// </summary>
        public CompleteMeasurementsViewModel(DbSet<CompleteMeasurement> newCompletements, DbSet<Measurement> newMeasurements, DbSet<CurveData> newCurveData)
        {
            Measurements = newMeasurements;
            // Load fills Measurements.Local; the Filter methods read only Local, so readings
            // neither loaded here nor tracked later are not seen by them.
            Measurements.Load();
            curveData = newCurveData;
            completeMeasurements = newCompletements;
            completeMeasurements.Load();
            currentCompleteMeasurement = null;
            lastCompleteMeasurementId = Guid.Empty;
            measurementTimer.Elapsed += MeasurementTimerComplete;
            measurementTimer.AutoReset = true;



            CurrentEZPressureGraphData = new List<CurveData>();
            CurrentForceAndSpeedGraphData = new List<CurveData>();
            CurrentForceAverageGraphData = new List<CurveData>();
            CurrentSpeedAverageGraphData = new List<CurveData>();
            CurrentForceAngleAverageGraphData = new List<CurveData>();
            CurrentSpeedAngleAverageGraphData = new List<CurveData>();
            CurrentAngleGraphData = new List<CurveData>();
            CurrentNextGenGraphData = new List<CurveData>();
            CurrentEZPinchGraphData = new List<CurveData>();
            CurrentEZPinchAverageGraphData = new List<CurveData>();
            CurrentEZPinchMagnitudeGraphData = new List<CurveData>();
            CurrentEZPinchMagnitudeAverageGraphData = new List<CurveData>();
            FilteredMeasurements = new BulkObservableCollection<CompleteMeasurement>();
            CurrentEZSpeedGraphData = new BulkObservableCollection<Measurement>();
            CurrentEZEnergySpeedGraphData = new BulkObservableCollection<Measurement>();
            CurrentEZEnergyForceGraphData = new BulkObservableCollection<Measurement>();
            CurrentEZEnergyAngleGraphData = new BulkObservableCollection<Measurement>();
            CurrentEnergyAngleThetaVlaues = new BulkObservableCollection<double>();
            CurrentEnergyGraphData = new BulkObservableCollection<Measurement>();
            CurrentKineticGraphData = new BulkObservableCollection<Measurement>();
            CurrentEZPinchForceGraphData = new BulkObservableCollection<Measurement>();
            duodownloadtimer.Elapsed += duodownloadtimer_elapsed;
            duodownloadtimer.AutoReset = true;
            // Decided once here; a culture change after construction does not update EUStandard.
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
                EUStandard = true;
            else
                EUStandard = false;
        }
        #endregion
        #region Properties
        /// <summary>Measurements updated since the graphs were last drawn; null when there are none.</summary>
        public List<Measurement> UpdatedMeasurements { get; set; }
        public List<CurveData> CurrentEZPressureGraphData { get; private set; }
        public List<CurveData> CurrentForceAndSpeedGraphData { get; private set; }
        public List<CurveData> CurrentForceAverageGraphData { get; private set; }
        public List<CurveData> CurrentSpeedAverageGraphData { get; private set; }
        public List<CurveData> CurrentEZPinchGraphData { get; private set; }
        public List<CurveData> CurrentEZPinchMagnitudeGraphData { get; private set; }
        public List<CurveData> CurrentEZPinchAverageGraphData { get; private set; }
        public List<CurveData> CurrentEZPinchMagnitudeAverageGraphData { get; private set; }
        public List<CurveData> CurrentNextGenGraphData { get; private set; }
        public List<CurveData> CurrentForceAngleAverageGraphData { get; private set; }
        public List<CurveData> CurrentSpeedAngleAverageGraphData { get; private set; }
        public List<CurveData> CurrentAngleGraphData { get; private set; }
        public BulkObservableCollection<Measurement> CurrentEZSpeedGraphData { get; private set; }
        public BulkObservableCollection<Measurement> CurrentEnergyGraphData { get; private set; }
        public BulkObservableCollection<Measurement> CurrentKineticGraphData { get; private set; }
        public object pinchAvgcurveLock = new object();
        public BulkObservableCollection<Measurement> CurrentEZEnergySpeedGraphData { get; set; }
        public BulkObservableCollection<Measurement> CurrentEZEnergyForceGraphData { get; private set; }
        public BulkObservableCollection<Measurement> CurrentEZEnergyAngleGraphData { get; private set; }
        public BulkObservableCollection<Measurement> CurrentEZPinchForceGraphData { get; private set; }
        public BulkObservableCollection<double> CurrentEnergyAngleThetaVlaues { get; private set; }
        public BulkObservableCollection<CompleteMeasurement> FilteredMeasurements { get; private set; }
        public ObservableCollection<CompleteMeasurement> CompleteMeasurements
        {
            get
            {
                lock (completeMeasurementLockObj)
                {
                    return completeMeasurements.Local;
                }
            }
        }

        /// <summary>
        /// The setter raises change notification through SetValue; the timer and device handlers
        /// assign currentCompleteMeasurement directly, which raises none.
        /// </summary>
        public CompleteMeasurement CurrentCompleteMeasurement
        {
            get
            {
                return currentCompleteMeasurement;
            }
            set
            {
                SetValue(ref currentCompleteMeasurement, value);
            }
        }

        public Guid LastCompleteMeasurementId
        {
            get
            {
                return lastCompleteMeasurementId;
            }
            set
            {
                SetValue(ref lastCompleteMeasurementId, value);
            }
        }

        public bool MeasurementInProgress
        {
            get
            {
                return measurementInProgress;
            }
            set
            {
                SetValue(ref measurementInProgress, value);
            }
        }

        /// <summary>
        /// Changes Measurement timeout interval, given in seconds
        /// </summary>
        public void ChangeMeasurementTimeout(double seconds)
        {
            // Converts seconds to the timer's milliseconds: 2.5 becomes 2500.
            measurementTimer.Interval = seconds * 1000f;
        }

        #endregion
        #region Methods
        /// <summary>
        /// Loads the curveData set so its Local view is filled; GraphCurves itself queries the set
        /// directly.
        /// </summary>
        public void ReloadCD()
        {
            curveData.Load();
        }
        /// <summary>
        /// Detaches both timer handlers and, for each complete measurement, the handlers it has on
        /// its readings and on its reading collection, so these objects stop calling back into one
        /// another.
        /// </summary>
        public void Dispose()
        {
            measurementTimer.Elapsed -= MeasurementTimerComplete;
            duodownloadtimer.Elapsed -= duodownloadtimer_elapsed;
            foreach (CompleteMeasurement cm in completeMeasurements)
            {
                foreach (Measurement m in cm.Measurements)
                {
                    m.PropertyChanged -= cm.Measurement_PropertyChanged;
                }
                cm.Measurements.CollectionChanged -= cm.Measurements_CollectionChanged;
            }
        }
        /// <summary>
        /// Gets updated Speed history of measurements on the specific door 
        /// </summary>
        public void FilterSpeedGraphMeasurements(bool activeOnly)
        {
            // activeOnly adds the IsActive test to IsViewed; both branches build a new collection
            // from Measurements.Local instead of editing the old one, then give each reading the
            // session speed unit.
            if (activeOnly)
            {
                try
                {
                    // In this branch exceptions are swallowed: if building the collection throws,
                    // for example on a reading whose Location is null, the previous collection
                    // stays; the other branch lets the same exception propagate.
                    CurrentEZSpeedGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.Type == MeasurementType.Speed && m.EZDevice_Type == DeviceType.EZSpeed));
                    foreach (Measurement speedMeasurement in CurrentEZSpeedGraphData)
                    {
                        speedMeasurement.Unit = App.SessionSettings.SpeedUnits;
                    }
                }
                catch
                {

                }
            }
            else
            {
                CurrentEZSpeedGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsViewed && m.Type == MeasurementType.Speed && m.EZDevice_Type == DeviceType.EZSpeed));
                foreach (Measurement speedMeasurement in CurrentEZSpeedGraphData)
                {
                    speedMeasurement.Unit = App.SessionSettings.SpeedUnits;
                }
            }
        }
        /// <summary>
        /// Returns the selected entries of FilteredMeasurements in their displayed order, or an
        /// empty list when nothing is selected.
        /// </summary>
        public List<CompleteMeasurement> GetSelectedMeasurements()
        {
            List<CompleteMeasurement> selectedMeas = new List<CompleteMeasurement>();

            foreach (CompleteMeasurement measurement in FilteredMeasurements)
            {
                if (measurement.IsSelected)
                {
                    selectedMeas.Add(measurement);
                }



            }

            return selectedMeas;
        }

        /// <summary>
        /// Positions come from IndexOf, so each is the first position that holds that object.
        /// </summary>
        public List<int> GetSelectedMeasurementsIndex()
        {
            List<int> indexList = new List<int>();

            foreach (CompleteMeasurement measurement in FilteredMeasurements)
            {
                if (measurement.IsSelected)
                {
                    int index = FilteredMeasurements.IndexOf(measurement);

                    indexList.Add(index);
                }

            }
            return indexList;
        }


        /// <summary>
        /// Gets updated Energy history of measurements on the specific door 
        /// </summary>
        public void FilterEnergyGraphMeasurements(bool activeOnly)
        {
            // Same pattern as the speed filter without unit changes: energy readings of viewed
            // locations, narrowed to active locations when activeOnly.
            if (activeOnly)
            {
                try
                {
                    CurrentEnergyGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.Type == MeasurementType.Energy));
                }
                catch
                {

                }
            }
            else
            {
                CurrentEnergyGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsViewed && m.Type == MeasurementType.Energy));
            }
        }
        /// <summary>
        /// Collects EZEnergy readings of type Speed or EnergySpeed; an error is written to the
        /// console and leaves speedList null, which is still passed to the constructor at the end.
        /// </summary>
        public void FilterEnergySpeedGraphMeasurements(bool activeOnly)
        {
            List<Measurement> speedList = null;
            if (activeOnly)
            {
                try
                {
                    speedList = Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.EZDevice_Type == DeviceType.EZEnergy && (m.Type == MeasurementType.Speed || m.Type == MeasurementType.EnergySpeed)).ToList();

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
            else
            {
                try
                {
                    speedList = Measurements.Local.Where(m => m.Location.IsViewed && m.EZDevice_Type == DeviceType.EZEnergy && (m.Type == MeasurementType.Speed || m.Type == MeasurementType.EnergySpeed)).ToList();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());

                }
            }
            CurrentEZEnergySpeedGraphData = new BulkObservableCollection<Measurement>(speedList);
        }
        /// <summary>
        /// Builds CurrentEZEnergyForceGraphData from Force readings of EZEnergy devices at viewed
        /// locations, narrowed to active ones when activeOnly.
        /// </summary>
        public void FilterEnergyForceGraphMeasurements(bool activeOnly)
        {
            if (activeOnly)
            {
                try
                {
                    CurrentEZEnergyForceGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EZEnergy));
                }
                catch
                {

                }
            }
            else
            {
                CurrentEZEnergyForceGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsViewed && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EZEnergy));
            }
        }
        /// <summary>
        /// Same pattern for ForcePod force readings, which feed CurrentEZPinchForceGraphData.
        /// </summary>
        public void FilterPinchForceGraphMeasurements(bool activeOnly)
        {
            if (activeOnly)
            {
                try
                {
                    CurrentEZPinchForceGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.ForcePod));
                }
                catch
                {

                }
            }
            else
            {
                CurrentEZPinchForceGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsViewed && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.ForcePod));
            }
        }
        /// <summary>
        /// Selects the same Force readings of EZEnergy devices as
        /// FilterEnergyForceGraphMeasurements, into CurrentEZEnergyAngleGraphData.
        /// </summary>
        public void FilterEnergyAngleGraphMeasurements(bool activeOnly)
        {
            if (activeOnly)
            {
                try
                {
                    CurrentEZEnergyAngleGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EZEnergy));
                }
                catch
                {

                }
            }
            else
            {
                CurrentEZEnergyAngleGraphData = new BulkObservableCollection<Measurement>(Measurements.Local.Where(m => m.Location.IsViewed && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EZEnergy));
            }
        }
        public void FilterKineticGraphMeasurements(bool activeOnly)
        {
            return;
        }

        /// <summary>
        /// Handles additions to a complete-measurement collection: entries whose location resolves
        /// and is viewed are appended to FilteredMeasurements in one AddRange on the UI thread.
        /// </summary>
        public void AddMeasurementIfViewed(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            List<CompleteMeasurement> viewedMeasurements = new List<CompleteMeasurement>();
            // Expects an Add event; for Remove or Reset NewItems is null and Cast throws.
            foreach (CompleteMeasurement measurement in e.NewItems.Cast<CompleteMeasurement>())
            {
                Location cmLocation = measurement.GetLocation();
                if (cmLocation != null)
                {
                    if (cmLocation.IsViewed)
                        viewedMeasurements.Add(measurement);
                }
            }
            // Invoke runs the AddRange on the UI thread and waits until it has finished.
            Application.Current.Dispatcher.Invoke(() =>
            {
                FilteredMeasurements.AddRange(viewedMeasurements);
            });
        }
        /// <summary>
        /// Adds new calculated measurement based on graph mode
        /// </summary>
        public void AddMeasurementsToGraphs(List<Measurement> measurements)
        {
            // Each block below handles one device and reading kind: it runs when any reading of
            // the batch passes its outer test, filters the batch again, sets display units, and
            // appends on the UI thread at Send priority, the highest, waiting for it to finish.
            if (measurements.Any(m => m.EZDevice_Type == DeviceType.EZSpeed))
            {
                if (measurements.Any(m => m.Type == MeasurementType.Speed))
                {
                    if (App.SessionSettings.ShowActiveDoorOnlyInGraph)
                    {
                        foreach (Measurement m in measurements)
                        {
                            // Readings with no location get a placeholder location and vehicle, so
                            // the IsActive test below does not meet a null Location; the
                            // all-locations branch has no such step.
                            if (m.Location == null)
                                m.Location = new Location("Unassigned Location", new Vehicle("Unassigned Vehicle", "", ""), DoorLocation.BackDriver);
                        }
                        // Where is lazy: the foreach sets units on the matching readings, and
                        // AddRange evaluates the same filter again on the UI thread.
                        IEnumerable<Measurement> addedDeasurements = measurements.Where(m => m.Type == MeasurementType.Speed && m.Location.IsActive && m.EZDevice_Type == DeviceType.EZSpeed);
                        foreach (Measurement m in addedDeasurements)
                        {
                            m.Unit = App.SessionSettings.SpeedUnits;
                        }
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CurrentEZSpeedGraphData.AddRange(addedDeasurements);
                        }, DispatcherPriority.Send);
                    }
                    else
                    {
                        IEnumerable<Measurement> addedDeasurements = measurements.Where(m => m.Type == MeasurementType.Speed && m.EZDevice_Type == DeviceType.EZSpeed);
                        foreach (Measurement m in addedDeasurements)
                        {
                            m.Unit = App.SessionSettings.SpeedUnits;
                        }
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CurrentEZSpeedGraphData.AddRange(addedDeasurements);
                        }, DispatcherPriority.Send);
                    }
                }
            }
            // With ShowActiveDoorOnlyInEnergyGraph set, energy readings are filtered by IsViewed,
            // and any exception, such as from a reading with a null Location, is swallowed.
            if (measurements.Any(m => m.Type == MeasurementType.Energy))
            {
                if (App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph)
                {
                    try
                    {
                        IEnumerable<Measurement> addedMeasurements = measurements.Where(m => m.Type == MeasurementType.Energy && m.Location.IsViewed);
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CurrentEnergyGraphData.AddRange(addedMeasurements);
                        }, DispatcherPriority.Send);
                    }
                    catch
                    {

                    }
                }
                else
                {
                    IEnumerable<Measurement> addedMeasurements = measurements.Where(m => m.Type == MeasurementType.Energy);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEnergyGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
            }
            // EZEnergy speed readings get EnergySpeedUnits; ShowActiveDevicesOnly narrows them to
            // viewed locations.
            if (measurements.Any(m => m.EZDevice_Type == DeviceType.EZEnergy && (m.Type == MeasurementType.Speed || m.Type == MeasurementType.EnergySpeed)))
            {
                if (App.SessionSettings.ShowActiveDevicesOnly)
                {
                    IEnumerable<Measurement> addedMeasurements = measurements.Where(m => (m.Type == MeasurementType.Speed || m.Type == MeasurementType.EnergySpeed) && m.Location.IsViewed && m.EZDevice_Type == DeviceType.EZEnergy);
                    foreach (Measurement m in addedMeasurements)
                    {
                        m.Unit = App.SessionSettings.EnergySpeedUnits;
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZEnergySpeedGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
                else
                {
                    IEnumerable<Measurement> addedMeasurements = measurements.Where(m => (m.Type == MeasurementType.Speed || m.Type == MeasurementType.EnergySpeed) && m.EZDevice_Type == DeviceType.EZEnergy);
                    foreach (Measurement m in addedMeasurements)
                    {
                        m.Unit = App.SessionSettings.EnergySpeedUnits;
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZEnergySpeedGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }

            }

            // Force readings from EZEnergy devices get EnergyForceUnits through ForceUnit and go
            // to CurrentEZEnergyForceGraphData.
            if (measurements.Any(m => m.EZDevice_Type == DeviceType.EZEnergy && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EZEnergy))
            {
                if (App.SessionSettings.ShowActiveDevicesOnly)
                {
                    IEnumerable<Measurement> addedMeasurements = measurements.Where(m => m.Type == MeasurementType.Force && m.Location.IsViewed && m.EZDevice_Type == DeviceType.EZEnergy);
                    foreach (Measurement m in addedMeasurements)
                    {
                        m.ForceUnit = App.SessionSettings.EnergyForceUnits;
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZEnergyForceGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
                else
                {
                    IEnumerable<Measurement> addedMeasurements = measurements.Where(m => m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EZEnergy);
                    foreach (Measurement m in addedMeasurements)
                    {
                        m.ForceUnit = App.SessionSettings.EnergyForceUnits;
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZEnergyForceGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
            }
            // The outer test looks at the whole Measurements set, so this block runs whenever any
            // ForcePod reading is known; the inner filters then pick this batch's ForcePod
            // readings, which may be none, and give them PinchForceUnits.
            if (Measurements.Any(m => m.EZDevice_Type == DeviceType.ForcePod))
            {
                if (App.SessionSettings.ShowActiveDevicesOnly)
                {
                    IEnumerable<Measurement> addedMeasurements = measurements.Where(m => m.Location.IsViewed && m.EZDevice_Type == DeviceType.ForcePod);

                    foreach (Measurement m in addedMeasurements)
                    {
                        m.ForceUnit = App.SessionSettings.PinchForceUnits;
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZPinchForceGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);

                }
                else
                {
                    IEnumerable<Measurement> addedMeasurements = measurements.Where(m => m.EZDevice_Type == DeviceType.ForcePod);
                    foreach (Measurement m in addedMeasurements)
                    {
                        m.ForceUnit = App.SessionSettings.PinchForceUnits;
                    }
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZPinchForceGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
            }

        }

        /// <summary>
        /// Adds every complete measurement of a viewed location to FilteredMeasurements and fills
        /// its Date text; a null or unviewed location does nothing.
        /// </summary>
        public void InitializeMeasurements(Location location)
        {

            if (location != null)
            {
                if (location.IsViewed)
                {
                    // A complete measurement belongs to a location through its first reading; the
                    // Any test skips entries with no readings before FirstOrDefault is
                    // dereferenced.
                    List<CompleteMeasurement> locationMeasurements = completeMeasurements.Where(m => m.Measurements.Any() && location.Id == m.Measurements.FirstOrDefault().Location.Id).ToList();
                    foreach (CompleteMeasurement c in locationMeasurements)
                    {
                        // With a comma-decimal culture TimeStamp is parsed with the invariant
                        // culture and, if that throws, with the current one; otherwise only the
                        // current culture is tried, and a failure there propagates out of this
                        // method.
                        if (EUStandard)
                        {
                            try
                            {
                                DateTime time = Convert.ToDateTime(c.TimeStamp, CultureInfo.InvariantCulture);
                                c.Date = time.ToShortDateString();
                            }
                            catch
                            {
                                DateTime time = Convert.ToDateTime(c.TimeStamp);
                                c.Date = time.ToShortDateString();
                            }
                        }
                        else
                            c.Date = Convert.ToDateTime(c.TimeStamp).Date.ToShortDateString();

                    }
                    // Unlike FilterMeasurementsByLocation, this adds without checking for entries
                    // already in FilteredMeasurements.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        FilteredMeasurements.AddRange(locationMeasurements);
                    });
                }
            }

        }
        /// <summary>
        /// Gets updated history of measurements on the specific door 
        /// </summary>
        public Task FilterMeasurementsByLocation(Location location)
        {
            // Task.Run only posts the work: BeginInvoke queues it on the UI dispatcher and the
            // awaited operation completes once it has run, so the returned task finishes after the
            // UI thread has applied the filter.
            return Task.Run(async () =>
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A viewed location adds its complete measurements and readings to the lists;
                    // an unviewed one removes them and hides their curves.
                    if (location.IsViewed)
                    {

                        try
                        {

                            // A call that finds filtering already set adds nothing and returns.
                            if (!filtering)
                            {
                                filtering = true;
                                List<CompleteMeasurement> locationMeasurements = completeMeasurements.Where(m => m.Measurements.Any() && location.Id == m.Measurements.FirstOrDefault().Location.Id).ToList();
                                foreach (CompleteMeasurement c in locationMeasurements)
                                {
                                    if (EUStandard)
                                    {
                                        try
                                        {
                                            DateTime time = Convert.ToDateTime(c.TimeStamp, CultureInfo.InvariantCulture);


                                            c.Date = time.ToShortDateString();
                                        }
                                        catch
                                        {
                                            DateTime time = Convert.ToDateTime(c.TimeStamp);
                                            c.Date = time.ToShortDateString();
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Outside comma cultures, dots are first turned into
                                            // slashes so the current culture can read a dotted
                                            // date; if that throws, the stamp is split by hand
                                            // below.
                                            c.Date = Convert.ToDateTime(c.TimeStamp.Replace('.', '/')).Date.ToShortDateString();
                                        }
                                        catch (Exception)
                                        {
                                            //Needed to convert ranscontinental longform timestamp
                                            if (c.TimeStamp.Contains("."))
                                            {
                                                // The hand split expects day.month.year, a space,
                                                // then hour:minute:second. Day is the text before
                                                // the first dot, month lies between the dots, year
                                                // runs from the last dot to the space. A dotted
                                                // stamp with no space makes Substring throw, and the
                                                // outer catch ends the pass with filtering cleared.
                                                string day = c.TimeStamp.Substring(0, c.TimeStamp.IndexOf('.'));
                                                string month = c.TimeStamp.Substring(c.TimeStamp.IndexOf('.') + 1, c.TimeStamp.LastIndexOf('.') - 1 - c.TimeStamp.IndexOf('.'));
                                                string year = c.TimeStamp.Substring(c.TimeStamp.LastIndexOf('.') + 1, c.TimeStamp.IndexOf(" ") - c.TimeStamp.LastIndexOf('.') - 1);

                                                string hour = c.TimeStamp.Substring(c.TimeStamp.IndexOf(' ') + 1, c.TimeStamp.IndexOf(':') - c.TimeStamp.IndexOf(' ') - 1);
                                                string minute = c.TimeStamp.Substring(c.TimeStamp.IndexOf(':') + 1, c.TimeStamp.LastIndexOf(':') - c.TimeStamp.IndexOf(':') - 1);
                                                string second = c.TimeStamp.Substring(c.TimeStamp.LastIndexOf(':') + 1, c.TimeStamp.Length - c.TimeStamp.LastIndexOf(':') - 1);

                                                // Only day, month and year build the date; a stamp
                                                // without a dot leaves Date unchanged.
                                                DateTime date = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));

                                                c.Date = date.Date.ToShortDateString();
                                            }
                                        }

                                    }

                                }
                                // The Contains check stops an entry being added twice when the
                                // same location is filtered again.
                                foreach (CompleteMeasurement c in locationMeasurements)
                                {
                                    if (!FilteredMeasurements.Contains(c))
                                        FilteredMeasurements.Add(c);
                                }

                                // The location's readings then go to the live graphs through the
                                // same path as newly received readings.
                                if (location.Measurements != null)
                                    AddMeasurementsToGraphs(location.Measurements.ToList());

                                filtering = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            filtering = false;
                        }
                    }

                    else if (!location.IsViewed)
                    {
                        // The unviewed branch has no filtering guard.
                        List<CompleteMeasurement> completeMeasurementList = completeMeasurements.Where(m => m.Measurements.Any() && location.Id == m.Measurements.FirstOrDefault().Location.Id).ToList();
                        foreach (CompleteMeasurement c in completeMeasurementList)
                        {
                            if (EUStandard)
                            {
                                try
                                {
                                    DateTime time = Convert.ToDateTime(c.TimeStamp, CultureInfo.InvariantCulture);
                                    c.Date = time.ToShortDateString();
                                }
                                catch
                                {
                                    DateTime time = Convert.ToDateTime(c.TimeStamp);
                                    c.Date = time.ToShortDateString();
                                }
                            }
                            else
                            {
                                try
                                {
                                    c.Date = Convert.ToDateTime(c.TimeStamp).Date.ToShortDateString();
                                }
                                catch
                                {
                                    // Fallback for day-first stamps: dots become slashes and en-GB
                                    // parsing reads the first number as the day.
                                    CultureInfo culture = new CultureInfo("en-GB");
                                    DateTime dateval = DateTime.Parse(c.TimeStamp.Replace('.', '/'), culture.DateTimeFormat);
                                    c.Date = dateval.ToShortDateString();
                                }
                            }


                            // Curves shown for the entry are removed with flag false before
                            // ShowCurve is cleared, so the entry starts hidden when it is viewed
                            // again.
                            if (c.ShowCurve)
                            {

                                GraphCurves(c.Id, false);
                            }
                            c.ShowCurve = false;
                        }
                        try
                        {
                            // Removes this location's readings from every reading graph; an
                            // exception here, for example when Measurements is null, also skips
                            // removing the entries from FilteredMeasurements.
                            CurrentEZSpeedGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEnergyGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEZEnergyForceGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEZEnergySpeedGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEZEnergyAngleGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEZPinchForceGraphData.RemoveRange(location.Measurements.ToList());
                            foreach (CompleteMeasurement c in completeMeasurementList)
                            {
                                FilteredMeasurements.Remove(c);
                            }
                        }
                        catch
                        {

                        }
                    }
                }));
            });

        }
        /// <summary>
        /// Timeout path: under MeasurementLocker it closes the current complete measurement with
        /// whatever has arrived, notes which session-active devices sent nothing, and may raise a
        /// download event; after the lock it warns about the missing devices.
        /// </summary>
        private void MeasurementTimerComplete(object sender, ElapsedEventArgs e)
        {
            string deviceList = "";
            lock (MeasurementLocker)
            {
                if (currentCompleteMeasurement != null)
                {
                    // Device names already in the measurement, compared by name with the active
                    // devices below.
                    List<string> deviceInCm = currentCompleteMeasurement.Measurements.Select(m => m.Device.Name).ToList();
                    try
                    {
                        // Stopping the auto-reset timer ends repeat firings until the next
                        // measurement starts it.
                        measurementTimer.Stop();
                        foreach (string device in latestConnectedDevices.Where(d => d.SessionActive).Select(d => d.Name))
                        {
                            if (deviceInCm.FirstOrDefault(d => d == device) == null)
                            {
                                deviceList = deviceList + device + ", ";
                            }
                        }
                        // Header fields come from the first reading's location and vehicle; with
                        // no readings FirstOrDefault gives null, the dereference throws, and the
                        // catch only logs it, leaving currentCompleteMeasurement set.
                        currentCompleteMeasurement.Location = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Name;
                        currentCompleteMeasurement.Vin = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Vin;
                        currentCompleteMeasurement.Description = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Description;
                        currentCompleteMeasurement.Vehicle = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Name;
                        // Adding to the Local collection and to the graphs runs on the UI thread;
                        // Invoke waits, so LastCompleteMeasurementId is set before this handler
                        // goes on.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CompleteMeasurements.Add(currentCompleteMeasurement);
                            AddMeasurementsToGraphs(currentCompleteMeasurement.Measurements.ToList());

                            LastCompleteMeasurementId = currentCompleteMeasurement.Id;
                        });


                        // The flag is tested inside the per-device lambda, so the event is raised
                        // only when the flag is set and at least one connected device is in manual
                        // mode; both events are raised on the UI thread.
                        if (CurrentlyConnectedDevices.Any(d => d.Mode == DeviceMode.Manual && DownloadLastData))
                        {
                            Application.Current.Dispatcher.Invoke(() => OnDownloadData(this, new EventArgs()));
                            DownloadLastData = false;
                        }
                        else if (CurrentlyConnectedDevices.Any(d => d.Mode == DeviceMode.Manual && DownloadStopAndDownload))
                        {
                            Application.Current.Dispatcher.Invoke(() => OnStopAndDownloadData(this, new EventArgs()));
                            DownloadStopAndDownload = false;
                        }
                        // Clearing the field lets the next reading start a new complete
                        // measurement; the UpdateDatabase notification comes only after the
                        // measurement is in CompleteMeasurements.
                        currentCompleteMeasurement = null;

                        OnPropertyChanged("UpdateDatabase");

                        MeasurementInProgress = false;
                        CurrentlyConnectedDevices.Clear();
                    }
                    catch (Exception exception)
                    {
                        Logger.Log("measurement timer", LogType.Error, exception);
                    }

                }
            }

            // deviceList ends with a separator: "A, B, " becomes "A, B" once the last two
            // characters are cut.
            if (deviceList != "")
            {
                deviceList = deviceList.Substring(0, deviceList.Length - 2);
                IEnumerable<EZSimpleDevice> activeDevices = latestConnectedDevices.Where(d => d.SessionActive);
                // allManual ends true only when every active device is manual: the first
                // non-manual device sets it false and stops the loop, and an empty list leaves it
                // false, so the warning is skipped only for all-manual sessions.
                bool allManual = false;
                foreach (EZSimpleDevice activeDevice in activeDevices)
                {
                    if (activeDevice.Mode == DeviceMode.Manual)
                    {
                        allManual = true;
                    }
                    else
                    {
                        allManual = false;
                        break;
                    }
                }
                if (!allManual && !nomoremeasurementnotreceivedmessages)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (message.Open)
                        {
                            message.CloseBox();
                        }
                        message = new MeasurementNotReceivedBox();
                        message.Show("A measurement wasn't received from " + deviceList + ". Please take another measurement with all devices.");
                        // The checkbox is read after Show returns; if ticked, later warnings are
                        // suppressed.
                        nomoremeasurementnotreceivedmessages = message.Checkbox.IsChecked.Value;
                    });
                }
            }
            // Set even when there was no measurement to close.
            MeasurementsAllAdded = true;
        }
        /// <summary>
        /// Holds manual-mode readings until one per connected device has arrived or
        /// duodownloadtimer fires; both paths replace it with a fresh instance.
        /// </summary>
        public CompleteMeasurement pendingManualCompleteMeasurement = new CompleteMeasurement();
        /// <summary>
        /// Fires when the manual-mode wait runs out; whatever readings pendingManualCompleteMeasurement holds become the
        /// current complete measurement, and a fresh holder is made for the next set.
        /// </summary>
        private void duodownloadtimer_elapsed(object sender, ElapsedEventArgs e)
        {
            duodownloadtimerdone = true;
            try
            {
                // A new complete measurement, replacing any measurement in progress, takes the
                // pending readings with its Id as their CompleteMeasurementId, and
                // measurementTimer is started so MeasurementTimerComplete closes it after the
                // timeout.
                currentCompleteMeasurement = new CompleteMeasurement(true);
                currentCompleteMeasurement.TimeStamp = DateTime.Now.ToString();
                Console.WriteLine("m added");
                foreach (Measurement m in pendingManualCompleteMeasurement.Measurements)
                {
                    m.CompleteMeasurementId = currentCompleteMeasurement.Id;
                    currentCompleteMeasurement.Measurements.Add(m);
                }

                measurementTimer.Start();
            }
            catch (Exception exception)
            {
            }
            // Runs even when the block above threw, so the pending readings are dropped either
            // way, and stopping the auto-reset timer limits it to one firing per start.
            pendingManualCompleteMeasurement = new CompleteMeasurement();
            duodownloadtimerdone = false;
            duodownloadtimer.Stop();
        }


        /// <summary>
        /// Set true whenever a measurement is closed or the timeout handler runs; this class never
        /// sets it back to false.
        /// </summary>
        public bool MeasurementsAllAdded = false;
        /// <summary>
        /// Entry point for device readings: each added reading joins the current complete
        /// measurement, created on demand. With no manual device, the measurement closes on a
        /// repeated device or when the expected count is reached; with any manual device, readings
        /// go to pendingManualCompleteMeasurement first. Other collection actions and empty
        /// additions change nothing but latestConnectedDevices.
        /// </summary>
        public void MeasurementAddedFromDevice(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e, IEnumerable<EZSimpleDevice> connectedDevices)
        {

            latestConnectedDevices = connectedDevices;
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems.Count > 0)
                {
                    if (currentCompleteMeasurement == null)
                    {
                        currentCompleteMeasurement = new CompleteMeasurement(true);
                        // With any manual device connected the timeout is not started here; the
                        // manual branch below or duodownloadtimer_elapsed starts it.
                        if (connectedDevices.Any(x => x.Mode == DeviceMode.Manual))
                        {
                        }
                        else
                        {
                            measurementTimer.Start();
                        }
                        Console.WriteLine("cm started " + DateTime.Now.ToString());
                    }

                    foreach (Measurement measurement in e.NewItems.Cast<Measurement>())
                    {
                        // A reading without a device ends the whole call, so later readings of the
                        // same batch are not processed.
                        if (measurement.Device == null)
                        {
                            return;
                        }

                        // Readings without a location take their device's location, whose
                        // TimeStamp is then set to the reading's short date text.
                        if (measurement.Location == null)
                        {
                            measurement.Location = measurement.Device.Location;
                        }
                        measurement.Location.TimeStamp = measurement.TimeStamp.ToShortDateString();



                        // With no manual devices, readings are grouped live and closed by count,
                        // duplicate or timeout. With any manual device, readings collect in
                        // pendingManualCompleteMeasurement until one per connected device has arrived.
                        if (!connectedDevices.Any(x => x.Mode == DeviceMode.Manual))
                        {
                            // Repeat test: a reading from a device name already in the measurement
                            // closes it and starts a new one. SpinUp devices are exempt unless the
                            // reading is Energy, matching the three readings counted for an
                            // EZEnergy device in SpinUp below.
                            if ((measurement.Device.Mode != DeviceMode.SpinUp || measurement.Type == MeasurementType.Energy) && currentCompleteMeasurement.Measurements.FirstOrDefault(m => m.Device.Name == measurement.Device.Name) != null)
                            {
                                measurementTimer.Stop();
                                currentCompleteMeasurement.Location = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Name;
                                currentCompleteMeasurement.Vin = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Vin;
                                currentCompleteMeasurement.Description = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Description;
                                currentCompleteMeasurement.Vehicle = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Name;
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    CompleteMeasurements.Add(currentCompleteMeasurement);
                                    AddMeasurementsToGraphs(currentCompleteMeasurement.Measurements.ToList());
                                    LastCompleteMeasurementId = currentCompleteMeasurement.Id;
                                });

                                OnPropertyChanged("UpdateDatabase");
                                string deviceList = "";
                                // Missing devices are those session-active in
                                // latestConnectedDevices whose name has no reading in the closed
                                // measurement.
                                List<string> deviceInCm = currentCompleteMeasurement.Measurements.Select(m => m.Device.Name).ToList();
                                foreach (string device in latestConnectedDevices.Where(d => d.SessionActive).Select(d => d.Name))
                                {
                                    if (deviceInCm.FirstOrDefault(d => d == device) == null)
                                    {
                                        deviceList = deviceList + device + ", ";
                                    }
                                }


                                // The warning runs on a task, so this handler does not wait for
                                // the box; the task trims its captured deviceList itself.
                                Task.Run(() =>
                                {
                                    if (deviceList != "")
                                    {
                                        deviceList = deviceList.Substring(0, deviceList.Length - 2);
                                        if (!nomoremeasurementnotreceivedmessages)
                                        {
                                            Application.Current.Dispatcher.Invoke(() =>
                                            {
                                                if (message.Open)
                                                {
                                                    message.CloseBox();
                                                }
                                                message = new MeasurementNotReceivedBox();
                                                message.Show("A measurement wasn't received from " + deviceList + ". Please take another measurement with all devices.");
                                                nomoremeasurementnotreceivedmessages = message.Checkbox.IsChecked.Value;
                                            });
                                        }
                                    }
                                });

                                // The new measurement starts with the timeout running; the current
                                // reading then falls through and becomes its first reading.
                                LastCompleteMeasurementId = currentCompleteMeasurement.Id;
                                currentCompleteMeasurement = null;
                                currentCompleteMeasurement = new CompleteMeasurement(true);
                                measurementTimer.Start();
                                Console.WriteLine("duplicate");

                            }
                            Console.WriteLine("m added");
                            measurement.CompleteMeasurementId = currentCompleteMeasurement.Id;
                            currentCompleteMeasurement.Measurements.Add(measurement);

                            // Each connected device counts one expected reading, except an
                            // EZEnergy device in SpinUp, which counts three; one EZSpeed plus one
                            // EZEnergy in SpinUp gives 4.
                            double expectedMeasurementCount = 0;
                            foreach (EZSimpleDevice ed in latestConnectedDevices)
                            {
                                if (ed.Type == DeviceType.EZEnergy && ed.Mode == DeviceMode.SpinUp)
                                    expectedMeasurementCount += 3;
                                else
                                    expectedMeasurementCount++;
                            }
                            // The six typed counts are summed and tested for equality; readings of
                            // other types do not advance the total, and a sum that passes the
                            // expected count without matching it never closes here, leaving that
                            // to the timeout or a repeat.
                            if (currentCompleteMeasurement.GetNumberOfPressureMeasurements() + currentCompleteMeasurement.GetNumberOfEnergyMeasurements() + currentCompleteMeasurement.GetNumberOfForceMeasurements() + currentCompleteMeasurement.GetNumberOfSpeedMeasurements() + currentCompleteMeasurement.GetNumberOfAngularSpeedMeasurements() + currentCompleteMeasurement.GetNumberOfAngleMeasurements() == expectedMeasurementCount)
                            {
                                // Stopping the timer keeps MeasurementTimerComplete from closing
                                // the same measurement a second time.
                                measurementTimer.Stop();
                                currentCompleteMeasurement.Location = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Name;
                                currentCompleteMeasurement.Vin = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Vin;
                                currentCompleteMeasurement.Description = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Description;
                                currentCompleteMeasurement.Vehicle = currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Name;
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    CompleteMeasurements.Add(currentCompleteMeasurement);
                                    AddMeasurementsToGraphs(currentCompleteMeasurement.Measurements.ToList());
                                    LastCompleteMeasurementId = currentCompleteMeasurement.Id;
                                });
                                currentCompleteMeasurement = null;

                                OnPropertyChanged("UpdateDatabase");

                                MeasurementInProgress = false;
                                MeasurementsAllAdded = true;
                            }
                        }
                        else
                        {

                            // Manual mode: readings wait in the pending holder; when its count
                            // equals CurrentlyConnectedDevices.Count the holder becomes the
                            // current measurement, duodownloadtimer is stopped and the timeout is
                            // started so MeasurementTimerComplete closes and stores it.
                            pendingManualCompleteMeasurement.Measurements.Add(measurement);
                            if (pendingManualCompleteMeasurement.Measurements.Count == CurrentlyConnectedDevices.Count)
                            {
                                currentCompleteMeasurement = pendingManualCompleteMeasurement;
                                currentCompleteMeasurement.TimeStamp = DateTime.Now.ToString();

                                Console.WriteLine("m added");
                                measurement.CompleteMeasurementId = currentCompleteMeasurement.Id;
                                pendingManualCompleteMeasurement = new CompleteMeasurement();
                                duodownloadtimerdone = false;
                                duodownloadtimer.Stop();
                                measurementTimer.Start();
                                MeasurementsAllAdded = true;
                            }
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Runs CalcEnergyAngleAverageCurve on a thread-pool thread; the default id means every
        /// measurement.
        /// </summary>
        public Task CalcEnergyAngleAverageCurveAsync(Guid id = default, bool? flag = null)
        {
            return Task.Run(() =>
            {
                CalcEnergyAngleAverageCurve(id, flag);
            });
        }
        /// <summary>
        /// Calculates the average moving forces and speed case from the source data
        /// </summary>
        public void CalcEnergyAngleAverageCurve(Guid id, bool? flag = null)
        {
            // flag sets the mode shared by every Calc method: null clears the results and
            // recomputes, false removes entries of id, true adds entries. An empty id clears first
            // and widens the recompute to every measurement; with false it simply clears
            // everything.
            if (id == Guid.Empty || flag == null)
            {
                CurrentForceAngleAverageGraphData.Clear();
                CurrentSpeedAngleAverageGraphData.Clear();
            }
            if (flag == false)
            {
                CurrentForceAngleAverageGraphData.RemoveAll(c => c.CompleteMeasurementId == id);
                CurrentSpeedAngleAverageGraphData.RemoveAll(c => c.CompleteMeasurementId == id);
            }
            else
            {
                int movingAverageForceSpeed = App.SessionSettings.MovingAverageForceSpeed;

                // Angle curves hold the angle in Time, so ordering by Time here orders points by
                // angle.
                List<CurveData> forceAngleCurves = CurrentAngleGraphData.Where(c => c.Type == CurveType.Force).OrderBy(c => c.Time).ToList();
                List<CurveData> speedAngleCurves = CurrentAngleGraphData.Where(c => c.Type == CurveType.Speed).OrderBy(c => c.Time).ToList();

                // This local curveData hides the DbSet field of the same name inside the method;
                // DistinctBy keeps one point per measurement and device pair, taken from the force
                // and speed data.
                IEnumerable<CurveData> curveData = CurrentForceAndSpeedGraphData.DistinctBy(c => c.CompleteMeasurementId.ToString() + c.DeviceName);

                if (id != Guid.Empty)
                {
                    curveData = curveData.Where(c => c.CompleteMeasurementId == id);
                }
                foreach (CurveData curve in curveData)
                {
                    // Moving average per point: up to N points forward from i and up to N
                    // backward, N being MovingAverageForceSpeed, with point i in both passes. With
                    // N 2 and values 2, 4, 6, point 0 averages 2, 4, 2 to 2.67 and point 1
                    // averages 4, 6, 4, 2 to 4. N of 0 leaves the window empty and Average throws.
                    List<CurveData> subCurves = forceAngleCurves.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId && c.DeviceName == curve.DeviceName).ToList();
                    for (int i = 0; i < subCurves.Count; i++)
                    {
                        List<double> average = new List<double>();
                        for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                        {
                            if (i + j < subCurves.Count)
                            {
                                CurveData c = subCurves.ElementAtOrDefault(i + j);
                                if (c != null)
                                {
                                    average.Add(c.RawValue);
                                }

                            }


                        }
                        for (int k = 0; k < App.SessionSettings.MovingAverageForceSpeed; k++)
                        {
                            if (i - k >= 0)
                            {
                                CurveData c = subCurves.ElementAtOrDefault(i - k);
                                if (c != null)
                                {
                                    average.Add(c.RawValue);
                                }

                            }

                        }
                        // Each averaged point keeps the source point's measurement, time, device
                        // and type, so it lines up with the raw curve.
                        CurrentForceAngleAverageGraphData.Add(new CurveData(subCurves[i].CompleteMeasurementId, average.Average(), subCurves[i].Time, subCurves[i].DeviceName, subCurves[i].Type));

                    }

                    subCurves = speedAngleCurves.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId && c.DeviceName == curve.DeviceName).ToList();

                    for (int i = 0; i < subCurves.Count; i++)
                    {
                        List<double> average = new List<double>();

                        for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                        {
                            if (i + j < subCurves.Count)
                            {
                                CurveData c = subCurves.ElementAtOrDefault(i + j);
                                if (c != null)
                                {
                                    average.Add(c.RawValue);
                                }

                            }


                        }

                        for (int k = 0; k < App.SessionSettings.MovingAverageForceSpeed; k++)
                        {
                            if (i - k >= 0)
                            {
                                CurveData c = subCurves.ElementAtOrDefault(i - k);
                                if (c != null)
                                {
                                    average.Add(c.RawValue);
                                }

                            }

                        }

                        CurrentSpeedAngleAverageGraphData.Add(new CurveData(subCurves[i].CompleteMeasurementId, average.Average(), subCurves[i].Time, subCurves[i].DeviceName, subCurves[i].Type));
                    }
                }
            }
        }

        /// <summary>
        /// Thread-pool wrapper of CalcEnergyAverageCurve with the same defaults.
        /// </summary>
        public Task CalcEnergyAverageCurveAsync(Guid id = default, bool? flag = null)
        {
            return Task.Run(() =>
            {
                CalcEnergyAverageCurve(id, flag);
            });
        }
        /// <summary>
        /// Calculates the average moving forces and speed case from the source data
        /// </summary>
        public void CalcEnergyAverageCurve(Guid id, bool? flag = null)
        {
            // Same clear, remove or add rules as CalcEnergyAngleAverageCurve, applied to the raw
            // force and speed curves by time.
            if (id == Guid.Empty || flag == null)
            {
                CurrentForceAverageGraphData.Clear();
                CurrentSpeedAverageGraphData.Clear();
            }
            if (flag == false)
            {
                CurrentForceAverageGraphData.RemoveAll(c => c.CompleteMeasurementId == id);
                CurrentSpeedAverageGraphData.RemoveAll(c => c.CompleteMeasurementId == id);
            }
            else
            {
                int movingAverageForceSpeed = App.SessionSettings.MovingAverageForceSpeed;

                // Force and speed points are split and ordered by time; the per-pair filtering
                // below keeps that order.
                List<CurveData> forceCurves = CurrentForceAndSpeedGraphData.Where(c => c.Type == CurveType.Force).OrderBy(c => c.Time).ToList();
                List<CurveData> speedCurves = CurrentForceAndSpeedGraphData.Where(c => c.Type == CurveType.Speed).OrderBy(c => c.Time).ToList();

                IEnumerable<CurveData> curveData = CurrentForceAndSpeedGraphData.DistinctBy(c => c.CompleteMeasurementId.ToString() + c.DeviceName);

                if (id != Guid.Empty)
                {
                    curveData = curveData.Where(c => c.CompleteMeasurementId == id);
                }
                foreach (CurveData curve in curveData)
                {
                    List<CurveData> subCurves = forceCurves.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId && c.DeviceName == curve.DeviceName).ToList();
                    for (int i = 0; i < subCurves.Count; i++)
                    {
                        List<double> average = new List<double>();
                        for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                        {
                            if (i + j < subCurves.Count)
                            {
                                CurveData c = subCurves.ElementAtOrDefault(i + j);
                                if (c != null)
                                {
                                    average.Add(c.RawValue);
                                }

                            }


                        }
                        for (int k = 0; k < App.SessionSettings.MovingAverageForceSpeed; k++)
                        {
                            if (i - k >= 0)
                            {
                                CurveData c = subCurves.ElementAtOrDefault(i - k);
                                if (c != null)
                                {
                                    average.Add(c.RawValue);
                                }

                            }

                        }
                        CurrentForceAverageGraphData.Add(new CurveData(subCurves[i].CompleteMeasurementId, average.Average(), subCurves[i].Time, subCurves[i].DeviceName, subCurves[i].Type));

                    }

                    subCurves = speedCurves.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId && c.DeviceName == curve.DeviceName).ToList();

                    for (int i = 0; i < subCurves.Count; i++)
                    {
                        List<double> average = new List<double>();

                        for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                        {
                            if (i + j < subCurves.Count)
                            {
                                CurveData c = subCurves.ElementAtOrDefault(i + j);
                                if (c != null)
                                {
                                    average.Add(c.RawValue);
                                }

                            }


                        }

                        for (int k = 0; k < App.SessionSettings.MovingAverageForceSpeed; k++)
                        {
                            if (i - k >= 0)
                            {
                                CurveData c = subCurves.ElementAtOrDefault(i - k);
                                if (c != null)
                                {
                                    average.Add(c.RawValue);
                                }

                            }

                        }

                        CurrentSpeedAverageGraphData.Add(new CurveData(subCurves[i].CompleteMeasurementId, average.Average(), subCurves[i].Time, subCurves[i].DeviceName, subCurves[i].Type));
                    }
                }
            }
        }
        /// <summary>
        /// Thread-pool wrapper of CalcPinchAverageCurve with the same defaults.
        /// </summary>
        public Task CalcPinchAverageCurveAsync(Guid id = default, bool? flag = null)
        {
            return Task.Run(() =>
            {
                CalcPinchAverageCurve(id, flag);
            });
        }
        /// <summary>
        /// Calculates the average moving forces from the source data for Pinch measurements
        /// </summary>
        public void CalcPinchAverageCurve(Guid id, bool? flag = null)
        {
            // Same rules for the pinch X, Y and Z curves and the magnitude curve; it reads
            // CurrentEZPinchMagnitudeGraphData, which is why GraphCurves computes magnitudes
            // first.
            if (id == Guid.Empty || flag == null)
            {
                CurrentEZPinchAverageGraphData.Clear();
                CurrentEZPinchMagnitudeAverageGraphData.Clear();
            }
            if (flag == false)
            {
                CurrentEZPinchAverageGraphData.RemoveAll(c => c.CompleteMeasurementId == id);
                CurrentEZPinchMagnitudeAverageGraphData.RemoveAll(c => c.CompleteMeasurementId == id);
            }
            else
            {
                int movingAveragePinch = App.SessionSettings.MovingAveragePinch;
                List<CurveData> curveDataRawX = CurrentEZPinchGraphData.Where(c => c.Type == CurveType.PinchRawX).OrderBy(c => c.Time).ToList();
                List<CurveData> curveDataRawY = CurrentEZPinchGraphData.Where(c => c.Type == CurveType.PinchRawY).OrderBy(c => c.Time).ToList();
                List<CurveData> curveDataRawZ = CurrentEZPinchGraphData.Where(c => c.Type == CurveType.PinchRawZ).OrderBy(c => c.Time).ToList();
                List<CurveData> curveDataMagnitude = CurrentEZPinchMagnitudeGraphData.OrderBy(c => c.Time).ToList();
                IEnumerable<CurveData> curveData = CurrentEZPinchGraphData.DistinctBy(c => c.CompleteMeasurementId.ToString() + c.DeviceName);

                if (id != Guid.Empty)
                {
                    curveData = curveData.Where(c => c.CompleteMeasurementId == id);
                }
                foreach (CurveData curve in curveData)
                {
                    // Local function shared by the four curves: the same forward and backward
                    // window as the force and speed averages, with N from MovingAveragePinch,
                    // appending to the given list.
                    void calcavg(List<CurveData> averageList, List<CurveData> sourceList)
                    {
                        for (int index = 0; index < sourceList.Count(); index++)
                        {
                            List<double> avgTemp = new List<double>();

                            for (int incr = 0; incr < movingAveragePinch; incr++)
                            {
                                if (index + incr < sourceList.Count())
                                {
                                    CurveData c = sourceList.ElementAtOrDefault(index + incr);
                                    if (c != null)
                                    {
                                        avgTemp.Add(c.RawValue);
                                    }

                                }
                            }

                            for (int i = 0; i < movingAveragePinch; i++)
                            {
                                if (index - i >= 0)
                                {
                                    CurveData c = sourceList.ElementAtOrDefault(index - i);
                                    if (c != null)
                                    {
                                        avgTemp.Add(c.RawValue);
                                    }

                                }
                            }
                            averageList.Add(new CurveData(sourceList[index].CompleteMeasurementId, avgTemp.Average(), sourceList[index].Time, sourceList[index].DeviceName, sourceList[index].Type));
                        }
                    }
                    // X, Y and Z averages all go into CurrentEZPinchAverageGraphData, told apart
                    // by Type; magnitude averages go to their own list.
                    calcavg(CurrentEZPinchAverageGraphData, curveDataRawX.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId && c.DeviceName == curve.DeviceName).ToList());
                    calcavg(CurrentEZPinchAverageGraphData, curveDataRawY.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId && c.DeviceName == curve.DeviceName).ToList());
                    calcavg(CurrentEZPinchAverageGraphData, curveDataRawZ.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId && c.DeviceName == curve.DeviceName).ToList());
                    calcavg(CurrentEZPinchMagnitudeAverageGraphData, curveDataMagnitude.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId && c.DeviceName == curve.DeviceName).ToList());

                }
            }
        }
        public Task CalcPinchMagnitudeCurveAsync(Guid id = default, bool? flag = null)
        {
            return Task.Run(() =>
            {
                CalcPinchMagnitudeCurve(id, flag);
            });
        }
        /// <summary>
        /// Calculates Pinch magnitude curve from Pinch x, y, and z raw data
        /// </summary>
        public void CalcPinchMagnitudeCurve(Guid id, bool? flag = null)
        {
            // Same rules: clear, remove by id, or compute magnitudes for one or all measurements.
            if (id == Guid.Empty || flag == null)
            {
                CurrentEZPinchMagnitudeGraphData.Clear();
            }
            if (flag == false)
            {
                CurrentEZPinchMagnitudeGraphData.RemoveAll(c => c.CompleteMeasurementId == id);
            }
            else
            {
                IEnumerable<CurveData> uniqueCurves = CurrentEZPinchGraphData.DistinctBy(c => c.CompleteMeasurementId.ToString() + c.DeviceName);

                if (id != Guid.Empty)
                {
                    uniqueCurves = uniqueCurves.Where(c => c.CompleteMeasurementId == id);
                }
                foreach (CurveData curve in uniqueCurves)
                {
                    // Points of one measurement are gathered by Time into X, Y and Z slots that
                    // start as NaN, so a missing axis can be told apart from a zero value.
                    Dictionary<double, (double Item1, double Item2, double Item3)> unresolvedUnits = new Dictionary<double, (double, double, double)>();

                    // Within the measurement, points are keyed by Time only, not by device.
                    foreach (CurveData curveData in CurrentEZPinchGraphData.Where(c => c.CompleteMeasurementId == curve.CompleteMeasurementId))
                    {
                        // The tuple is a copy, so after a slot is filled it is written back under
                        // the same Time key.
                        if (!unresolvedUnits.TryGetValue(curveData.Time, out (double Item1, double Item2, double Item3) tuple))
                            tuple = (double.NaN, double.NaN, double.NaN);

                        switch (curveData.Type)
                        {
                            case CurveType.PinchRawX:
                                replaceNaN(ref tuple.Item1, curveData);
                                break;
                            case CurveType.PinchRawY:
                                replaceNaN(ref tuple.Item2, curveData);
                                break;
                            case CurveType.PinchRawZ:
                                replaceNaN(ref tuple.Item3, curveData);
                                break;
                        }

                        unresolvedUnits[curveData.Time] = tuple;
                    }

                    foreach (KeyValuePair<double, (double Item1, double Item2, double Item3)> kvp in unresolvedUnits)
                    {
                        // Times missing any axis are reported on the console and dropped.
                        if (double.IsNaN(kvp.Value.Item1) || double.IsNaN(kvp.Value.Item2) || double.IsNaN(kvp.Value.Item3))
                        {
                            Console.WriteLine($"{nameof(CalcPinchMagnitudeCurve)}(): Incomplete XYZ-tuple of { kvp.Value }! Discarded...");
                            continue;
                        }

                        // Magnitude is the Euclidean length: X 3, Y 4, Z 12 give 13; it is stored
                        // with CurveType.Force and the device name of the distinct point.
                        double pinchMagnitude = Math.Sqrt(
                                Math.Pow(kvp.Value.Item1, 2)
                              + Math.Pow(kvp.Value.Item2, 2)
                              + Math.Pow(kvp.Value.Item3, 2)
                            );

                        CurrentEZPinchMagnitudeGraphData.Add(new CurveData(curve.CompleteMeasurementId, pinchMagnitude, kvp.Key, curve.DeviceName, CurveType.Force));
                    }
                }
            }
        }

        /// <summary>
        /// Fills an empty slot; a second value for the same axis at the same time is logged and the
        /// first one kept.
        /// </summary>
        private static void replaceNaN(ref double field, CurveData curveDataHolder)
        {
            if (double.IsNaN(field))
                field = curveDataHolder.RawValue;
            else
                Console.WriteLine($"{nameof(CalcPinchMagnitudeCurve)}(): More than one { curveDataHolder.Type } value for time { curveDataHolder.Time }! Discarded...");
        }

        /// <summary>
        /// Loads stored curve points of one complete measurement, adds them to or removes them from
        /// the graph lists, then updates the derived curves. flag null clears every base list first
        /// so only this measurement shows, true adds beside what is shown, false removes it; an
        /// empty id with any flag only clears.
        /// </summary>
        public void GraphCurves(Guid id, bool? flag = null)
        {

            if (id == Guid.Empty || flag == null)
            {
                CurrentEZPressureGraphData.Clear();
                CurrentForceAndSpeedGraphData.Clear();
                CurrentAngleGraphData.Clear();
                CurrentNextGenGraphData.Clear();
                CurrentEZPinchGraphData.Clear();
            }
            if (id != Guid.Empty)
            {

                CompleteMeasurement selected = CompleteMeasurements.FirstOrDefault(m => m.Id == id);
                List<CurveData> measurementCurveData = new List<CurveData>();
                if (selected != null)
                {
                    // Points come from the curveData set when it has any for this id, otherwise
                    // from the measurement's own CurveData; an id missing from
                    // CompleteMeasurements changes nothing, though the pause below still runs.
                    if (curveData.Any(cd => cd.CompleteMeasurementId == id))
                    {
                        measurementCurveData = curveData.Where(cd => cd.CompleteMeasurementId == id).ToList();
                    }
                    else if (selected.CurveData != null)
                    {
                        measurementCurveData = selected.CurveData.ToList();
                    }
                    if (measurementCurveData.Count > 0)
                    {
                        Console.WriteLine("graphing");
                        // Each category is touched only when the measurement has that kind of
                        // data, so removing with false affects only the lists that category fills.
                        if (measurementCurveData.Any(cd => cd.Type == CurveType.EZPressure))
                        {
                            if (flag == false)
                            {
                                CurrentEZPressureGraphData.RemoveAll(d => d.CompleteMeasurementId == id);
                            }
                            else
                            {
                                CurrentEZPressureGraphData.AddRange(measurementCurveData.Where(d => d.Type == CurveType.EZPressure));
                            }
                        }

                        // Energy, Force or EnergySpeed readings mean force and speed curves: raw
                        // points and angle curves are added, then both averages are rebuilt with
                        // the same id and flag.
                        if (selected.Measurements.Any(m => m.Type == MeasurementType.Energy) || selected.Measurements.Any(m => m.Type == MeasurementType.Force) || selected.Measurements.Any(m => m.Type == MeasurementType.EnergySpeed))
                        {
                            if (flag == false)
                            {
                                CurrentForceAndSpeedGraphData.RemoveAll(d => d.CompleteMeasurementId == id);
                                CurrentAngleGraphData.RemoveAll(d => d.CompleteMeasurementId == id);
                            }
                            else
                            {
                                CurrentForceAndSpeedGraphData.AddRange(measurementCurveData.Where(d => d.Type == CurveType.Force || d.Type == CurveType.Speed));
                                // Angle curves are built before CalcEnergyAngleAverageCurve, which
                                // reads CurrentAngleGraphData.
                                GraphAngleCurvesFrom(measurementCurveData.Where(d => d.Type == CurveType.Force || d.Type == CurveType.Speed));
                            }

                            CalcEnergyAverageCurve(id, flag);
                            CalcEnergyAngleAverageCurve(id, flag);
                        }

                        if (selected.GetNumberOfNextGenMeasurements() > 0)
                        {
                            if (flag == false)
                            {
                                CurrentNextGenGraphData.RemoveAll(d => d.CompleteMeasurementId == id);
                            }
                            else
                            {
                                CurrentNextGenGraphData.AddRange(measurementCurveData.Where(d => d.Type == CurveType.PID1Position
                                                                                     || d.Type == CurveType.PID1PositionError
                                                                                     || d.Type == CurveType.PID1Velocity
                                                                                     || d.Type == CurveType.PID1Torque
                                                                                     || d.Type == CurveType.FeedForwardTorque
                                                                                     || d.Type == CurveType.FeedForwardVelocity));
                            }
                        }

                        // Pinch magnitudes are computed from the raw XYZ points before the pinch
                        // averages, which read the magnitude list.
                        if (selected.GetNumberOfPinchMeasurements() > 0)
                        {
                            if (flag == false)
                            {
                                CurrentEZPinchGraphData.RemoveAll(d => d.CompleteMeasurementId == id);
                            }
                            else
                            {
                                CurrentEZPinchGraphData.AddRange(measurementCurveData.Where(d => (d.Type == CurveType.PinchRawX || d.Type == CurveType.PinchRawY || d.Type == CurveType.PinchRawZ)));
                            }
                            CalcPinchMagnitudeCurve(id, flag);
                            CalcPinchAverageCurve(id, flag);
                        }
                    }

                }
                // Blocks the calling thread for two seconds after any non-empty id; called on the
                // UI thread, this also pauses the interface.
                Thread.Sleep(2000);
                Console.WriteLine("Got values");
            }
        }

        /// <summary>
        /// Gives each speed and force point an angle by summing speed over time: a running total of
        /// speed values times a fixed 2.5 ms step, divided by the measurement's radius times 1000,
        /// then turned from radians into degrees. The angle goes into the point's Time, so angle
        /// curves plot against angle.
        /// </summary>
        private void GraphAngleCurvesFrom(IEnumerable<CurveData> curveData)
        {
            List<CurveData> speedCurves = curveData.Where(x => x.Type == CurveType.Speed).OrderBy(cd => cd.Time).ToList();
            List<CurveData> forceCurves = curveData.Where(x => x.Type == CurveType.Force).OrderBy(cd => cd.Time).ToList();

            double thetaVal = 0f;
            double deltaTime = 2.5 / 1000f;
            double pi = Math.PI;
            double degreeRatio = 180f;
            double arcLength = 0f;
            double denominator = 0f;
            double curveVal = 0f;
            List<CurveData> curveList = new List<CurveData>();

            // One radius per complete measurement: taken from the first reading of that
            // measurement with a Radius, else Audit.Constants.DEFAULT_RADIUS_OF_CURVATURE.
            Dictionary<Guid, double> completeMeasurementRadiusPairs = new Dictionary<Guid, double>();
            foreach (CurveData cd in speedCurves.DistinctBy(d => d.CompleteMeasurementId))
            {
                completeMeasurementRadiusPairs.Add(cd.CompleteMeasurementId, Measurements.FirstOrDefault(m => m.CompleteMeasurementId == cd.CompleteMeasurementId && m.Radius != null)?.Radius ?? Audit.Constants.DEFAULT_RADIUS_OF_CURVATURE);
            }

            // thetaVal keeps summing across every speed point passed in, ordered by time only.
            // Example: speeds totalling 400 with radius 1 give an arc of 400 × 0.0025 = 1, divided
            // by 1000 is 0.001 rad, about 0.0573 degrees.
            foreach (CurveData cd in speedCurves)
            {
                double rawValue = cd.RawValue;
                thetaVal += rawValue;

                denominator = completeMeasurementRadiusPairs[cd.CompleteMeasurementId] * 1000f;
                arcLength = thetaVal * deltaTime;
                curveVal = arcLength;
                curveVal = curveVal / denominator * (degreeRatio / pi);

                curveList.Add(new CurveData(cd.Id, curveVal, cd.Time, cd.DeviceName, cd.Type));
            }

            // Sorting by time again keeps the order the list was built in, so index i still
            // matches speedCurves[i].
            curveList = curveList.OrderBy(cd => cd.Time).ToList();

            if (speedCurves.Count() > 0)
            {
                for (int i = 0; i < speedCurves.Count(); i++)
                {
                    // Speed points keep their own value, with their computed angle in the Time
                    // slot.
                    CurrentAngleGraphData.Add(new CurveData(speedCurves[i].CompleteMeasurementId, speedCurves[i].RawValue, curveList[i].RawValue, speedCurves[i].DeviceName, speedCurves[i].Type));
                }

            }
            if (curveList.Count() > 0)
            {
                for (int i = 0; i < forceCurves.Count(); i++)
                {
                    // Force points take the angle at the same index of the speed list, pairing by
                    // position rather than by time.
                    CurrentAngleGraphData.Add(new CurveData(forceCurves[i].CompleteMeasurementId, forceCurves[i].RawValue, curveList[i].RawValue, forceCurves[i].DeviceName, forceCurves[i].Type));
                }

            }
        }

        /// <summary>
        /// Runs GraphCurves on a thread-pool thread, so its two-second pause does not hold up the
        /// caller.
        /// </summary>
        public Task GraphCurvesAsync(Guid id, bool? flag = null)
        {
            return Task.Run(() =>
            {
                GraphCurves(id, flag);
            });
        }

        /// <summary>
        /// Marks all measurements as selected
        /// </summary>
        /// <summary>
        /// Empties the curve graphs (pressure, force and speed, pinch, NextGen, angle and their averages) unless they
        /// are to stay visible.
        /// </summary>
        public void HideAllGraphElements(bool visible)
        {
            if (visible) return;
            foreach (List<CurveData> curves in new[] { CurrentEZPressureGraphData, CurrentForceAndSpeedGraphData, CurrentForceAverageGraphData, CurrentSpeedAverageGraphData,
                CurrentEZPinchGraphData, CurrentEZPinchMagnitudeGraphData, CurrentEZPinchAverageGraphData, CurrentEZPinchMagnitudeAverageGraphData, CurrentNextGenGraphData,
                CurrentForceAngleAverageGraphData, CurrentSpeedAngleAverageGraphData, CurrentAngleGraphData })
                curves?.Clear();
        }

        /// <summary>
        /// Sets IsSelected on each entry of FilteredMeasurements; entries not in that list are
        /// untouched.
        /// </summary>
        public void SelectAllMeasurements()
        {
            foreach (CompleteMeasurement measurement in FilteredMeasurements)
            {
                measurement.IsSelected = true;
            }
        }

        /// <summary>
        /// Deselects all selected measurements
        /// </summary>
        public void DeselectAllMeasurements()
        {
            foreach (CompleteMeasurement measurement in FilteredMeasurements)
            {
                measurement.IsSelected = false;
            }
        }

        /// <summary>
        /// Inverts the selection of all measurements
        /// </summary>
        public void InvertSelectedMeasuremetns()
        {
            foreach (CompleteMeasurement measurement in FilteredMeasurements)
            {
                if (measurement.IsSelected)
                {
                    measurement.IsSelected = false;
                }
                else
                {
                    measurement.IsSelected = true;
                }
            }
        }


        /// <summary>
        /// Raised by MeasurementTimerComplete on the UI thread when DownloadLastData is set and a
        /// manual-mode device is connected.
        /// </summary>
        public event EventHandler<EventArgs> DownloadData;

        public void OnDownloadData(object sender, EventArgs e)
        {
            // The handler is copied to a local first, so an unsubscribe between the null test and
            // the call cannot leave it null.
            EventHandler<EventArgs> handler = DownloadData;
            handler?.Invoke(sender, e);
        }
        public event EventHandler<EventArgs> StopAndDownloadData;

        public void OnStopAndDownloadData(object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = StopAndDownloadData;
            handler?.Invoke(sender, e);
        }
        #endregion
        public bool downloadingdataalready = false;
    }
}
