/*
 * Gathers measurements arriving from connected devices into complete-measurement groups, adds
 * finished groups to the Entity Framework context, and maintains the collections that the
 * measurement list and the graphs bind to. MeasurementAddedFromDevice puts each measurement either
 * into the group being built or, when a Reference-mode device is connected, into the IKnowAWay
 * buffer. A group closes when the expected count arrives, when a device repeats, or when
 * measurementTimer or duodownloadtimer fires. Closing copies location and vehicle fields, adds the
 * group and its graph points on the UI thread, and signals UpdateDatabase. GraphCurves and the
 * Calc methods derive averaged and angle-based series from one group's stored curves.
 */
using Audit.CustomDialogs;
using CalvoMex.Collections;
using CalvoMex.EZAnything;
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Audit.Data.ViewModels
{
    /// <summary>
    /// Timer handlers run on thread-pool threads, so the additions they make to bound collections
    /// are marshalled through Application.Current.Dispatcher.
    /// </summary>
    public class CompleteMeasurementsViewModel : BindableBase, IDisposable
    {
        /// <summary>
        /// Loaded in the constructor. The graph filters query its Local collection, so they only
        /// consider entities already in memory.
        /// </summary>
        public DbSet<Measurement> Measurements;
        /// <summary>
        /// Also loaded in the constructor. CompleteMeasurements exposes its Local view, and adding
        /// a group to that view is how finished groups enter the context as new entities.
        /// </summary>
        public DbSet<CompleteMeasurement> completeMeasurements;
        /// <summary>
        /// Not loaded in the constructor. ReloadCD pulls it into memory, and GraphCurves queries it
        /// directly by CompleteMeasurementId.
        /// </summary>
        public DbSet<CurveData> curveData;

        /// <summary>
        /// The group currently being assembled, or null between groups. MeasurementAddedFromDevice
        /// or duodownloadtimer_elapsed creates it, and it is set back to null after being added to
        /// CompleteMeasurements.
        /// </summary>
        private CompleteMeasurement currentCompleteMeasurement;
        private Guid lastCompleteMeasurementId;

        /// <summary>
        /// Snapshot of the device list passed to the latest MeasurementAddedFromDevice call. The
        /// timer handler reads it to work out which session-active devices sent nothing.
        /// </summary>
        private IEnumerable<EZSimpleDevice> latestConnectedDevices;

        private bool measurementInProgress;

        /// <summary>
        /// One-shot request. When MeasurementTimerComplete closes a group while a Reference-mode
        /// device is connected, it raises DownloadData and resets this to false. It is checked
        /// before DownloadStopAndDownload.
        /// </summary>
        public bool DownloadLastData = false;

        /// <summary>
        /// Same one-shot handling as DownloadLastData, but it raises StopAndDownloadData. It is
        /// checked only when DownloadLastData did not fire.
        /// </summary>
        public bool DownloadStopAndDownload = false;

        /// <summary>
        /// Closes an unfinished group after the timeout. It starts at 5000 ms and
        /// ChangeMeasurementTimeout changes it. The handler stops it once it has a group to close,
        /// so the AutoReset set in the constructor does not close the same group twice.
        /// </summary>
        private readonly System.Timers.Timer measurementTimer = new System.Timers.Timer(5000d);
        /// <summary>
        /// Once started, its elapse wraps whatever IKnowAWay holds into a new group and hands that
        /// group to measurementTimer. A multi-device round that never reaches the full device count
        /// is therefore still closed.
        /// </summary>
        public readonly System.Timers.Timer duodownloadtimer = new System.Timers.Timer(10000d);
        private bool duodownloadtimerdone = false;

        /// <summary>
        /// Set to true whenever a group is finished or handed to measurementTimer; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool MeasurementsAllAdded;

        /// <summary>
        /// Devices in the current multi-device round. IKnowAWay is complete when its measurement
        /// count equals this list's count. MeasurementTimerComplete clears it after closing a
        /// group.
        /// </summary>
        public List<EZSimpleDevice> CurrentlyConnectedDevices = new List<EZSimpleDevice>();

        /// <summary>
        /// The warning that lists devices which sent nothing. If one is still open when another
        /// warning is due, the open one is closed and replaced.
        /// </summary>
        private MeasurementNotReceivedBox message = new MeasurementNotReceivedBox();

        /// <summary>
        /// True when the thread culture uses a comma as decimal separator. It selects which
        /// TimeStamp parsing path the date conversions try first.
        /// </summary>
        public bool EUStandard = false;

        /// <summary>
        /// Guard for FilterMeasurementsByLocation. While it is true, a second request to show a
        /// location does nothing. It is reset both on success and in the catch.
        /// </summary>
        public bool filtering = false;

        /// <summary>
        /// Set from the warning box's checkbox. Once it is true, no more missing-device warnings
        /// are shown for the life of this instance.
        /// </summary>
        private bool nomoremeasurementnotreceivedmessages = false;

        private CompleteMeasurement manualModeCompleteMeasurement = null;

        private List<Measurement> manualmodeindividualmeasurements = new List<Measurement>();

        public bool downloadingdataalready = false;

        /// <summary>
        /// Buffer for the multi-device case, when a Reference-mode device is connected.
        /// Measurements collect here until the round is complete or duodownloadtimer elapses, and
        /// either path replaces it with a new empty instance.
        /// </summary>
        public CompleteMeasurement IKnowAWay = new CompleteMeasurement();

        private double EnergyCount = 0;

        #region Graph Data

        // Data that is actively beding graphed

        public List<CurveData> CurrentEZPressureGraphData { get; private set; }

        /// <summary>
        /// Raw Force and Speed curves of the graphed group, used as the input of
        /// CalcEnergyAverageCurve.
        /// </summary>
        public List<CurveData> CurrentForceAndSpeedGraphData { get; private set; }

        /// <summary>
        /// Moving-average output for Force, filled by CalcEnergyAverageCurve; the Speed counterpart
        /// is held in CurrentSpeedAverageGraphData below.
        /// </summary>
        public List<CurveData> CurrentForceAverageGraphData { get; private set; }

        public List<CurveData> CurrentSpeedAverageGraphData { get; private set; }

        /// <summary>
        /// Moving averages of the Force points of CurrentAngleGraphData, filled by
        /// CalcEnergyAngleAverageCurve; the next property holds the Speed ones.
        /// </summary>
        public List<CurveData> CurrentForceAngleAverageGraphData { get; private set; }

        public List<CurveData> CurrentSpeedAngleAverageGraphData { get; private set; }

        /// <summary>
        /// Speed and Force samples whose Time slot holds the computed wheel angle in degrees rather
        /// than a time, so ordering by Time orders by angle.
        /// </summary>
        public List<CurveData> CurrentAngleGraphData { get; private set; }

        public List<CurveData> CurrentAngleForceGraphData { get; private set; }

        /// <summary>
        /// Speed series from EzAccess devices. Each Filter method replaces this instance, and the
        /// setter raises no change notification, so consumers must read the property again to see
        /// the new collection; the same holds for the other graph collections.
        /// </summary>
        public BulkObservableCollection<Measurement> CurrentEZSpeedGraphData { get; private set; }

        /// <summary>
        /// PushPrice measurements, fed by FilterEnergyGraphMeasurements and
        /// AddMeasurementsToGraphs.
        /// </summary>
        public BulkObservableCollection<Measurement> CurrentEnergyGraphData { get; private set; }

        public BulkObservableCollection<Measurement> CurrentKineticGraphData { get; private set; }

        /// <summary>
        /// EzEnergy Speed measurements. AddMeasurementsToGraphs overwrites their Radius and Unit
        /// from session settings when it adds them.
        /// </summary>
        public BulkObservableCollection<Measurement> CurrentEZEnergySpeedGraphData { get; private set; }

        public BulkObservableCollection<Measurement> CurrentEZEnergyForceGraphData { get; private set; }

        /// <summary>
        /// FilterEnergyAngleGraphMeasurements fills this with the same EzEnergy Force selection as
        /// CurrentEZEnergyForceGraphData.
        /// </summary>
        public BulkObservableCollection<Measurement> CurrentEZEnergyAngleGraphData { get; private set; }

        public BulkObservableCollection<double> CurrentEnergyAngleThetaVlaues { get; private set; }

        #endregion Graph Data

        // Data that is currently being shown
        public BulkObservableCollection<CompleteMeasurement> FilteredMeasurements { get; private set; }

        /// <summary>
        /// Guards only the read of completeMeasurements.Local inside CompleteMeasurements.
        /// </summary>
        private readonly object completeMeasurementLockObj = new object();

        /// <summary>
        /// Returns the context's Local collection itself, not a copy. The lock ends once the
        /// reference is returned, so callers enumerate and modify the collection without holding
        /// it. Adds made from timer threads go through the dispatcher.
        /// </summary>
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
        /// The setter notifies bindings, but the timer and device handlers assign the backing field
        /// directly, so their changes raise no notification.
        /// </summary>
        public CompleteMeasurement CurrentCompleteMeasurement
        {
            get { return currentCompleteMeasurement; }
            set
            {
                SetValue(ref currentCompleteMeasurement, value, "CurrentCompleteMeasurement");
            }
        }

        /// <summary>
        /// Id of the most recently finished group, set on the UI thread whenever a group is added.
        /// </summary>
        public Guid LastCompleteMeasurementId
        {
            get { return lastCompleteMeasurementId; }
            set
            {
                SetValue(ref lastCompleteMeasurementId, value, "LastCompleteMeasurementId");
            }
        }

        /// <summary>
        /// Set to false when a group is closed by the timer or by reaching the full count; no code
        /// here sets it to true.
        /// </summary>
        public bool MeasurementInProgress
        {
            get { return measurementInProgress; }
            set
            {
                SetValue(ref measurementInProgress, value, "MeasurementInProgress");
            }
        }

        /// <summary>
        /// Static, so every instance shares the same lock. MeasurementTimerComplete holds it while
        /// it closes the current group.
        /// </summary>
        public static readonly object MeasurementLocker = new object();
        public static readonly object DownloadLocker = new object();

        /// <summary>
        /// Load brings every row of both sets into their Local collections up front, which the
        /// filters and CompleteMeasurements depend on. Curve data is left for ReloadCD.
        /// </summary>
        public CompleteMeasurementsViewModel(DbSet<CompleteMeasurement> newCompletements, DbSet<Measurement> newMeasurements,
            DbSet<CurveData> newCurveData)
        {
            Measurements = newMeasurements;
            Measurements.Load();
            curveData = newCurveData;

            completeMeasurements = newCompletements;
            completeMeasurements.Load();

            currentCompleteMeasurement = null;

            lastCompleteMeasurementId = Guid.Empty;

            // Handler attached once here and removed in Dispose, like the duodownloadtimer handler
            // below.
            measurementTimer.Elapsed += MeasurementTimerComplete;

            measurementTimer.AutoReset = true;

            CurrentEZPressureGraphData = new List<CurveData>();
            CurrentForceAndSpeedGraphData = new List<CurveData>();

            CurrentForceAverageGraphData = new List<CurveData>();
            CurrentSpeedAverageGraphData = new List<CurveData>();
            CurrentForceAngleAverageGraphData = new List<CurveData>();
            CurrentSpeedAngleAverageGraphData = new List<CurveData>();
            CurrentAngleGraphData = new List<CurveData>();
            CurrentAngleForceGraphData = new List<CurveData>();

            FilteredMeasurements = new BulkObservableCollection<CompleteMeasurement>();

            CurrentEZSpeedGraphData = new BulkObservableCollection<Measurement>();
            CurrentEZEnergySpeedGraphData = new BulkObservableCollection<Measurement>();
            CurrentEZEnergyForceGraphData = new BulkObservableCollection<Measurement>();
            CurrentEZEnergyAngleGraphData = new BulkObservableCollection<Measurement>();
            CurrentEnergyAngleThetaVlaues = new BulkObservableCollection<double>();
            CurrentEnergyGraphData = new BulkObservableCollection<Measurement>();
            CurrentKineticGraphData = new BulkObservableCollection<Measurement>();

            duodownloadtimer.Elapsed += duodownloadtimer_elapsed;

            duodownloadtimer.AutoReset = true;

            // Detected once at construction, so a later culture change on this thread is not
            // picked up.
            if (Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",")
            {
                EUStandard = true;
            }
            else
            {
                EUStandard = false;
            }
        }

        /// <summary>
        /// Brings all curve rows into the context's Local cache; calling it again queries the rows
        /// a second time.
        /// </summary>
        public void ReloadCD()
        {
            curveData.Load();
        }

        /// <summary>
        /// Unhooks both timer handlers and the handlers each CompleteMeasurement attached to its
        /// measurements and its Measurements collection, so loaded entities stop calling back into
        /// their groups.
        /// </summary>
        public void Dispose()
        {
            measurementTimer.Elapsed -= MeasurementTimerComplete;
            duodownloadtimer.Elapsed -= duodownloadtimer_elapsed;

            foreach (var cm in completeMeasurements)
            {
                foreach (var m in cm.Measurements)
                {
                    m.PropertyChanged -= cm.Measurement_PropertyChanged;
                }
                cm.Measurements.CollectionChanged -= cm.Measurements_CollectionChanged;
            }
        }

        /// <param name="seconds">Time in seconds</param>
        public void ChangeMeasurementTimeout(double seconds)
        {
            // The timer takes milliseconds, so 7.5 seconds becomes 7500. Setting Interval while
            // the timer is enabled restarts its countdown.
            measurementTimer.Interval = seconds * 1000;
        }

        /// <summary>
        /// Rebuilds the EzAccess Speed series from in-memory measurements whose Location is viewed,
        /// and also active when activeOnly is set, then stamps each with the session speed unit.
        /// With activeOnly, an exception while building, such as a measurement without a Location,
        /// is swallowed and the previous collection stays; without it the exception propagates.
        /// </summary>
        public void FilterSpeedGraphMeasurements(bool activeOnly)
        {
            if (activeOnly)
            {
                try
                {
                    CurrentEZSpeedGraphData =
                      new BulkObservableCollection<Measurement>(
                          Measurements.Local.Where(
                              m =>
                                      m.Location.IsActive &&
                                      m.Location.IsViewed &&
                                      m.Type == MeasurementType.Speed &&
                                      m.EZDevice_Type == DeviceType.EzAccess));

                    foreach (var meas in CurrentEZSpeedGraphData)
                    {
                        meas.Unit = App.SessionSettings.SpeedUnits;
                    }
                }
                catch
                {
                }
            }
            else
            {
                CurrentEZSpeedGraphData =
                    new BulkObservableCollection<Measurement>(
                        Measurements.Local.Where(
                                q => q.Location.IsViewed &&
                                    q.Type == MeasurementType.Speed &&
                                    q.EZDevice_Type == DeviceType.EzAccess));

                foreach (var meas in CurrentEZSpeedGraphData)
                {
                    meas.Unit = App.SessionSettings.SpeedUnits;
                }
            }
        }

        /// <summary>
        /// Returns the selected groups in list order; the list is empty when nothing is selected.
        /// </summary>
        public List<CompleteMeasurement> GetSelectedMeasurements()
        {
            var retrun = new List<CompleteMeasurement>();

            foreach (var cm in FilteredMeasurements)
            {
                if (cm.IsSelected)
                {
                    retrun.Add(cm);
                }
            }

            return retrun;
        }

        /// <summary>
        /// IndexOf returns the first position of an item, so a group listed twice reports the same
        /// index twice.
        /// </summary>
        public List<int> GetSelectedMeasurementsIndex()
        {
            var retrun = new List<int>();

            foreach (var cm in FilteredMeasurements)
            {
                if (cm.IsSelected)
                {
                    var index = FilteredMeasurements.IndexOf(cm);
                    retrun.Add(index);
                }
            }

            return retrun;
        }

        /// <summary>
        /// PushPrice measurements of viewed locations, narrowed to active locations when activeOnly
        /// is set. Unlike the speed filter, it sets no units.
        /// </summary>
        public void FilterEnergyGraphMeasurements(bool activeOnly)
        {
            if (activeOnly)
            {
                try
                {
                    CurrentEnergyGraphData =
                    new BulkObservableCollection<Measurement>(
                        Measurements.Local.Where(
                                m => m.Location.IsActive &&
                                     m.Location.IsViewed && m.Type == MeasurementType.PushPrice));
                }
                catch
                {
                }
            }
            else
            {
                CurrentEnergyGraphData =
                    new BulkObservableCollection<Measurement>(
                        Measurements.Local.Where(
                                q => q.Location.IsViewed &&
                                q.Type == MeasurementType.PushPrice));
            }
        }

        /// <summary>
        /// EzEnergy Speed measurements of viewed (and, with activeOnly, active) locations. The
        /// radius and unit stamping happens only in AddMeasurementsToGraphs, not here.
        /// </summary>
        public void FilterEnergySpeedGraphMeasurements(bool activeOnly)
        {
            if (activeOnly)
            {
                try
                {
                    CurrentEZEnergySpeedGraphData =
                        new BulkObservableCollection<Measurement>(
                            Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.Type == MeasurementType.Speed && m.EZDevice_Type == DeviceType.EzEnergy));
                }
                catch
                {
                }
            }
            else
            {
                CurrentEZEnergySpeedGraphData =
                    new BulkObservableCollection<Measurement>(
                        Measurements.Local.Where(
                                q => q.Location.IsViewed &&
                                    q.Type == MeasurementType.Speed && q.EZDevice_Type == DeviceType.EzEnergy));
            }
        }

        /// <summary>
        /// Same selection pattern for EzEnergy Force measurements; failures in the activeOnly
        /// branch are ignored and leave the old collection.
        /// </summary>
        public void FilterEnergyForceGraphMeasurements(bool activeOnly)
        {
            if (activeOnly)
            {
                try
                {
                    CurrentEZEnergyForceGraphData =
                        new BulkObservableCollection<Measurement>(
                            Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EzEnergy));
                }
                catch
                {
                }
            }
            else
            {
                CurrentEZEnergyForceGraphData =
                    new BulkObservableCollection<Measurement>(
                        Measurements.Local.Where(
                                q => q.Location.IsViewed &&
                                    q.Type == MeasurementType.Force && q.EZDevice_Type == DeviceType.EzEnergy));
            }
        }

        /// <summary>
        /// Selects EzEnergy Force measurements, the same set FilterEnergyForceGraphMeasurements
        /// selects, into the angle collection.
        /// </summary>
        public void FilterEnergyAngleGraphMeasurements(bool activeOnly)
        {
            if (activeOnly)
            {
                try
                {
                    CurrentEZEnergyAngleGraphData =
                        new BulkObservableCollection<Measurement>(
                            Measurements.Local.Where(m => m.Location.IsActive && m.Location.IsViewed && m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EzEnergy));
                }
                catch
                {
                }
            }
            else
            {
                CurrentEZEnergyAngleGraphData =
                    new BulkObservableCollection<Measurement>(
                        Measurements.Local.Where(
                                q => q.Location.IsViewed &&
                                    q.Type == MeasurementType.Force && q.EZDevice_Type == DeviceType.EzEnergy));
            }
        }

        public void FilterKineticGraphMeasurements(bool activeOnly)
        {
        }

        /// <summary>
        /// Takes a collection-change event whose NewItems hold CompleteMeasurement objects; Cast
        /// throws if they do not. It keeps only groups whose location is known and viewed, and
        /// appends them on the UI thread.
        /// </summary>
        public void AddMeasurementIfViewed(NotifyCollectionChangedEventArgs e)
        {
            var cm = new List<CompleteMeasurement>();

            foreach (var i in e.NewItems.Cast<CompleteMeasurement>())
            {
                var location = i.GetLocation();
                if (location != null)
                {
                    if (location.IsViewed)
                    {
                        cm.Add(i);
                    }
                }
            }

            // FilteredMeasurements is bound to the UI, so the append is marshalled there; Invoke
            // waits until it is done.
            Application.Current.Dispatcher.Invoke(() =>
            {
                FilteredMeasurements.AddRange(cm);
            });
        }

        /// <summary>
        /// Routes a batch into up to four graph collections in independent blocks: EzAccess Speed,
        /// PushPrice, EzEnergy Speed and EzEnergy Force. Each Where is deferred and is evaluated
        /// again inside the dispatcher call. Only units and radius change in between, so both
        /// passes yield the same items. DispatcherPriority.Send runs each add ahead of other queued
        /// UI work.
        /// </summary>
        public void AddMeasurementsToGraphs(List<Measurement> measurements)
        {
            if (measurements.Any(m => m.EZDevice_Type == DeviceType.EzAccess))
            {
                // The two Any checks are separate, so a batch with one EzAccess non-speed item and
                // any Speed item passes. The Where below still keeps only EzAccess Speed items.
                if (measurements.Any(m => m.Type == MeasurementType.Speed))
                {
                    if (App.SessionSettings.ShowActiveDoorOnlyInGraph)
                    {
                        foreach (var m in measurements)
                        {
                            // Measurements without a Location get a placeholder so that the
                            // IsActive filter below can read one; this happens only in the
                            // active-only branch.
                            if (m.Location == null)
                            {
                                m.Location = new Location("Unassigned Location",
                                    new Vehicle("Unassigned Vehicle", "", ""), DoorLocation.NA);
                            }
                        }

                        var addedDeasurements =
                            measurements.Where(
                                m =>
                                    m.Type == MeasurementType.Speed &&
                                    m.Location.IsActive &&
                                    m.EZDevice_Type == DeviceType.EzAccess);

                        foreach (var meas in addedDeasurements)
                        {
                            meas.Unit = App.SessionSettings.SpeedUnits;
                        }

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CurrentEZSpeedGraphData.AddRange(addedDeasurements);
                        }, DispatcherPriority.Send);
                    }
                    else
                    {
                        var addedDeasurements =
                            measurements.Where(
                                m => m.Type == MeasurementType.Speed && m.EZDevice_Type == DeviceType.EzAccess);

                        foreach (var meas in addedDeasurements)
                        {
                            meas.Unit = App.SessionSettings.SpeedUnits;
                        }

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CurrentEZSpeedGraphData.AddRange(addedDeasurements);
                        }, DispatcherPriority.Send);
                    }
                }
            }

            if (measurements.Any(m => m.Type == MeasurementType.PushPrice))
            {
                if (App.SessionSettings.ShowActiveDoorOnlyInEnergyGraph)
                {
                    // The query reads Location.IsViewed and runs inside Invoke, which rethrows an
                    // exception to this thread. The catch below then takes it, and nothing from
                    // this block is added.
                    try
                    {
                        var addedMeasurements =
                            measurements.Where(
                                m => m.Type == MeasurementType.PushPrice && m.Location.IsViewed);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            CurrentEnergyGraphData.AddRange(addedMeasurements);
                        }, DispatcherPriority.Send);
                    }
                    catch
                    {
                        //don't add if the location is not active
                    }
                }
                else
                {
                    var addedMeasurements =
                        measurements.Where(
                            m => m.Type == MeasurementType.PushPrice);

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEnergyGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
            }

            // EzEnergy Speed is governed by ShowActiveDevicesOnly, and that branch filters on
            // IsViewed. Radius and Unit are written on the Measurement objects themselves before
            // the add.
            if (measurements.Any(m => m.EZDevice_Type == DeviceType.EzEnergy && m.Type == MeasurementType.Speed))
            {
                if (App.SessionSettings.ShowActiveDevicesOnly)
                {
                    var addedMeasurements =
                        measurements.Where(
                            m => m.Type == MeasurementType.Speed &&
                                m.Location.IsViewed && m.EZDevice_Type == DeviceType.EzEnergy);

                    foreach (var meas in addedMeasurements)
                    {
                        meas.Radius = App.SessionSettings.EzEnergyRaBase;
                        meas.Unit = App.SessionSettings.EnergySpeedUnits;
                    }

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZEnergySpeedGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
                else
                {
                    var addedMeasurements =
                        measurements.Where(
                            m => m.Type == MeasurementType.Speed && m.EZDevice_Type == DeviceType.EzEnergy);
                    foreach (var meas in addedMeasurements)
                    {
                        meas.Radius = App.SessionSettings.EzEnergyRaBase;
                        meas.Unit = App.SessionSettings.EnergySpeedUnits;
                    }

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZEnergySpeedGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
            }

            // EzEnergy Force follows the same pattern but sets only ForceUnit.
            if (measurements.Any(m => m.EZDevice_Type == DeviceType.EzEnergy && m.Type == MeasurementType.Force))
            {
                if (App.SessionSettings.ShowActiveDevicesOnly)
                {
                    var addedMeasurements =
                        measurements.Where(
                            m => m.Type == MeasurementType.Force &&
                                m.Location.IsViewed && m.EZDevice_Type == DeviceType.EzEnergy);

                    foreach (var meas in addedMeasurements)
                    {
                        meas.ForceUnit = App.SessionSettings.EnergyForceUnits;
                    }

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZEnergyForceGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
                else
                {
                    var addedMeasurements =
                        measurements.Where(
                            m => m.Type == MeasurementType.Force && m.EZDevice_Type == DeviceType.EzEnergy);
                    foreach (var meas in addedMeasurements)
                    {
                        meas.ForceUnit = App.SessionSettings.EnergyForceUnits;
                    }

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CurrentEZEnergyForceGraphData.AddRange(addedMeasurements);
                    }, DispatcherPriority.Send);
                }
            }
        }

        /// <summary>
        /// Loads one viewed location: it finds the groups whose first measurement belongs to it,
        /// fills each Date from TimeStamp, graphs the location's measurements and appends the
        /// groups. A null or unviewed location does nothing. Unlike FilterMeasurementsByLocation,
        /// it does not skip groups already in FilteredMeasurements.
        /// </summary>
        public void InitializeMeasurements(Location location)
        {
            if (location != null && location.IsViewed)
            {
                // A group's location is taken from its first measurement, and groups without
                // measurements are excluded.
                var cm = completeMeasurements.Where(m => m.Measurements.Any() && location.Id == m.Measurements.FirstOrDefault().Location.Id).ToList();

                foreach (var c in cm)
                {
                    // On the EU path, TimeStamp is first parsed as invariant-culture text and then
                    // with the current culture; a failure in that second parse propagates.
                    if (EUStandard)
                    {
                        try
                        {
                            var temp = Convert.ToDateTime(c.TimeStamp, CultureInfo.InvariantCulture);
                            c.Date = temp.ToShortDateString();
                        }
                        catch
                        {
                            var a = Convert.ToDateTime(c.TimeStamp);
                            c.Date = a.ToShortDateString();
                        }
                    }
                    else
                    {
                        // The non-EU path parses with the current culture only and has no fallback
                        // here.
                        c.Date = Convert.ToDateTime(c.TimeStamp).Date.ToShortDateString();
                    }
                }

                AddMeasurementsToGraphs(location.Measurements.ToList());

                Application.Current.Dispatcher.Invoke(() =>
                {
                    FilteredMeasurements.AddRange(cm);
                });
            }
        }

        /// <summary>
        /// Shows or hides one location's groups and graph points. Task.Run only posts the work: the
        /// whole body runs on the UI thread through BeginInvoke, and awaiting the
        /// DispatcherOperation completes when that work finishes. A null location throws inside the
        /// dispatched action.
        /// </summary>
        public async Task FilterMeasurementsByLocation(Location location)
        {
            await Task.Run(async () =>
            {
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (location.IsViewed)
                    {
                        try
                        {
                            // If another filter is running, this request is dropped, not queued.
                            if (!filtering)
                            {
                                filtering = true;

                                List<CompleteMeasurement> cm =
                                    completeMeasurements.Where(
                                        m =>
                                            m.Measurements.Any() &&
                                            location.Id == m.Measurements.FirstOrDefault().Location.Id).ToList();

                                foreach (var c in cm)
                                {
                                    if (EUStandard)
                                    {
                                        try
                                        {
                                            var temp = Convert.ToDateTime(c.TimeStamp, CultureInfo.InvariantCulture);
                                            c.Date = temp.ToShortDateString();
                                        }
                                        catch
                                        {
                                            var a = Convert.ToDateTime(c.TimeStamp);
                                            c.Date = a.ToShortDateString();
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Dots are turned into slashes so that dotted
                                            // timestamps can parse under a slash-based culture.
                                            c.Date = Convert.ToDateTime(c.TimeStamp.Replace('.', '/')).Date.ToShortDateString();
                                        }
                                        catch (Exception)
                                        {
                                            // Manual fallback for dotted text. The day is the text
                                            // before the first dot, the month lies between the
                                            // first and last dot, and the year lies between the
                                            // last dot and the first space; Date is built from
                                            // those three. Text without a dot leaves Date
                                            // unchanged. Text without a space makes Substring
                                            // throw, and the outer catch then clears filtering and
                                            // abandons the rest of this location.
                                            if (c.TimeStamp.Contains("."))
                                            {
                                                string day = c.TimeStamp.Substring(0, c.TimeStamp.IndexOf('.'));
                                                string month = c.TimeStamp.Substring(c.TimeStamp.IndexOf('.') + 1, c.TimeStamp.LastIndexOf('.') - 1 - c.TimeStamp.IndexOf('.'));
                                                string year = c.TimeStamp.Substring(c.TimeStamp.LastIndexOf('.') + 1, c.TimeStamp.IndexOf(" ") - c.TimeStamp.LastIndexOf('.') - 1);
                                                string hour = c.TimeStamp.Substring(c.TimeStamp.IndexOf(' ') + 1, c.TimeStamp.IndexOf(':') - c.TimeStamp.IndexOf(' ') - 1);
                                                string min = c.TimeStamp.Substring(c.TimeStamp.IndexOf(':') + 1, c.TimeStamp.LastIndexOf(':') - c.TimeStamp.IndexOf(':') - 1);
                                                string seconds = c.TimeStamp.Substring(c.TimeStamp.LastIndexOf(':') + 1, c.TimeStamp.Length - c.TimeStamp.LastIndexOf(':') - 1);
                                                DateTime dt = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                                                c.Date = dt.Date.ToShortDateString();
                                            }
                                        }
                                    }
                                }

                                // The Contains check keeps a group from being listed twice when
                                // its location is shown again.
                                foreach (var c in cm)
                                {
                                    if (!FilteredMeasurements.Contains(c))
                                        FilteredMeasurements.Add(c);
                                }

                                // Graph points come from the location's own measurement list, not
                                // from the groups found above.
                                if (location.Measurements != null)
                                    AddMeasurementsToGraphs(location.Measurements.ToList());

                                filtering = false;
                            }
                        }
                        catch (Exception)
                        {
                            filtering = false;
                        }
                    }
                    else if (!location.IsViewed)
                    {
                        // Hiding: dates are still refreshed, and ShowCurve is cleared on each
                        // group of this location so that GraphCurves will not draw its pressure
                        // curve.
                        var cm =
                        completeMeasurements.Where(
                            m =>
                                m.Measurements.Any() &&
                                location.Id == m.Measurements.FirstOrDefault().Location.Id).ToList();

                        foreach (var compMeas in cm)
                        {
                            if (EUStandard)
                            {
                                try
                                {
                                    var temp = Convert.ToDateTime(compMeas.TimeStamp, CultureInfo.InvariantCulture);
                                    compMeas.Date = temp.ToShortDateString();
                                }
                                catch
                                {
                                    var a = Convert.ToDateTime(compMeas.TimeStamp);
                                    compMeas.Date = a.ToShortDateString();
                                }
                            }
                            else
                            {
                                try
                                {
                                    compMeas.Date = Convert.ToDateTime(compMeas.TimeStamp).Date.ToShortDateString();
                                }
                                catch
                                {
                                    // Fallback: after dots become slashes, en-GB reads the day
                                    // before the month.
                                    var culture = new CultureInfo("en-GB");

                                    var dt = DateTime.Parse(compMeas.TimeStamp.Replace('.', '/'), culture.DateTimeFormat);

                                    compMeas.Date = dt.Date.ToShortDateString();
                                }
                            }
                            compMeas.ShowCurve = false;
                        }

                        // Removes the location's measurements from every graph collection, then
                        // its groups from the list. Any exception ends the removal silently and
                        // leaves the remaining collections untouched.
                        try
                        {
                            CurrentEZSpeedGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEnergyGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEZEnergyForceGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEZEnergySpeedGraphData.RemoveRange(location.Measurements.ToList());
                            CurrentEZEnergyAngleGraphData.RemoveRange(location.Measurements.ToList());

                            foreach (var cm1 in cm.ToList())
                            {
                                if (FilteredMeasurements.Contains(cm1))
                                {
                                    FilteredMeasurements.Remove(cm1);
                                }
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
        /// Timer path for closing a group, run on a thread-pool thread when measurementTimer
        /// elapses. It lists session-active devices missing from the group. Under MeasurementLocker
        /// it stops the timer, copies location and vehicle details, adds the group and its graph
        /// points on the UI thread, may raise a download event, and clears the group and the device
        /// round. The warning box is shown afterwards, outside the lock.
        /// </summary>
        private void MeasurementTimerComplete(object sender, System.Timers.ElapsedEventArgs e)
        {
            var deviceList = "";

            // get the list of devices currently in currentComleteMeasurement
            var currentdevicesonmeasurement = currentCompleteMeasurement.Measurements.Select(m => m.Device.Name).ToList();

            lock (MeasurementLocker)
            {
                if (currentCompleteMeasurement != null)
                {
                    try
                    {
                        measurementTimer.Stop();

                        // make list of missing devices
                        foreach (var device in latestConnectedDevices.Where(d => d.SessionActive).Select(d => d.Name))
                        {
                            // Names are compared as strings, and FirstOrDefault returns null when
                            // a device has no measurement in the group. Example: active devices A,
                            // B and C with only A in the group give "B, C, ".
                            if (currentdevicesonmeasurement.FirstOrDefault(d => d == device) == null)
                            {
                                deviceList = deviceList + device + ", ";
                            }
                        }

                        if (currentCompleteMeasurement != null)
                        {
                            // Location name, VIN, description and vehicle name all come from the
                            // first measurement's Location; the other measurements' locations are
                            // not consulted.
                            currentCompleteMeasurement.Location =
                                currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Name;
                            currentCompleteMeasurement.Vin =
                                currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Vin;
                            currentCompleteMeasurement.Description =
                                currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Description;
                            currentCompleteMeasurement.Vehicle =
                                currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Name;

                            // CompleteMeasurements is the bound Local collection, so the add runs
                            // on the UI thread; Invoke blocks this timer thread until it is done.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                CompleteMeasurements.Add(currentCompleteMeasurement);
                                AddMeasurementsToGraphs(currentCompleteMeasurement.Measurements.ToList());
                                LastCompleteMeasurementId = currentCompleteMeasurement.Id;
                            });

                            // The flag sits inside the predicate, so this is true only when the
                            // flag is set and at least one Reference-mode device is in
                            // CurrentlyConnectedDevices. The flag is reset only when its event
                            // fires.
                            if (CurrentlyConnectedDevices.Any(d => d.Mode == DeviceMode.Reference && DownloadLastData))
                            {
                                Application.Current.Dispatcher.Invoke(() => OnDownloadData(this, new EventArgs()));
                                DownloadLastData = false;
                            }
                            else if (CurrentlyConnectedDevices.Any(d => d.Mode == DeviceMode.Reference && DownloadStopAndDownload))
                            {
                                Application.Current.Dispatcher.Invoke(() => OnStopAndDownloadData(this, new EventArgs()));
                                DownloadStopAndDownload = false;
                            }

                            currentCompleteMeasurement = null;

                            // No property of this name is declared here; the name serves as a
                            // signal to PropertyChanged listeners.
                            OnPropertyChanged("UpdateDatabase");
                        }

                        MeasurementInProgress = false;
                        // Clearing the list starts the next round with no devices.
                        CurrentlyConnectedDevices.Clear();
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and the group is not retried; the lock is still
                        // released normally.
                        Logger.Log("measurement timer", LogType.Error, ex);
                    }
                }
            }

            //show the message box
            if (deviceList != "")
            {
                // Drops the trailing ", " after the last name, so "B, C, " becomes "B, C".
                deviceList = deviceList.Substring(0, deviceList.Length - 2);

                var devices = latestConnectedDevices.Where(d => d.SessionActive);

                var insync = false;

                // insync ends true only if every session-active device is in Reference mode; the
                // first other device sets it false and stops the loop. When all devices are in
                // sync, no warning is shown.
                foreach (var d in devices)
                {
                    if (d.Mode == DeviceMode.Reference)
                        insync = true;
                    else
                    {
                        insync = false;
                        break;
                    }
                }

                if (!insync && !nomoremeasurementnotreceivedmessages)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (message.Open)
                        {
                            message.CloseBox();
                        }

                        // A fresh box is created each time, since the previous one may already
                        // have been closed.
                        message = new MeasurementNotReceivedBox();

                        message.Show("A measurement wasn't received from " + deviceList +
                                     ". Please take another measurement with all devices.");

                        // The checkbox state, read after Show, becomes the permanent suppression
                        // flag.
                        nomoremeasurementnotreceivedmessages = (bool)message.Checkbox.IsChecked;
                    });
                }
            }
            // This is set even when no group was closed.
            MeasurementsAllAdded = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread after duodownloadtimer's interval. Whatever IKnowAWay holds
        /// becomes a new group stamped with the current local time, each measurement gets the
        /// group's Id, and measurementTimer is started so that MeasurementTimerComplete closes the
        /// group. Errors are swallowed, but the buffer is still replaced and this timer stopped so
        /// it does not fire again.
        /// </summary>
        private void duodownloadtimer_elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            duodownloadtimerdone = true;
            try
            {
                currentCompleteMeasurement = new CompleteMeasurement(true);
                // TimeStamp is stored as text in the current culture's format, and the date
                // conversions above parse this text back.
                currentCompleteMeasurement.TimeStamp = DateTime.Now.ToString();
                Console.WriteLine("m added");
                foreach (Measurement m in IKnowAWay.Measurements)
                {
                    m.CompleteMeasurementId = currentCompleteMeasurement.Id;
                    currentCompleteMeasurement.Measurements.Add(m);
                }

                measurementTimer.Start();
            }
            catch (Exception)
            {
            }

            IKnowAWay = new CompleteMeasurement();
            duodownloadtimerdone = false;
            duodownloadtimer.Stop();
        }

        /// <summary>
        /// Entry point for each batch of measurements from a device collection.
        /// latestConnectedDevices is refreshed first, so the timer handler sees the same device
        /// list. Only Add actions that carry items are handled. Without a Reference-mode device,
        /// measurements go straight into currentCompleteMeasurement; otherwise they collect in
        /// IKnowAWay.
        /// </summary>
        public void MeasurementAddedFromDevice(object sender, NotifyCollectionChangedEventArgs e, IEnumerable<EZSimpleDevice> connectedDevices)
        {
            latestConnectedDevices = connectedDevices;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems.Count > 0)
                {
                    // The first measurement after a closed group opens a new one. In single-device
                    // mode it also starts the timeout that closes the group if the expected count
                    // never arrives.
                    if (currentCompleteMeasurement == null)
                    {
                        currentCompleteMeasurement = new CompleteMeasurement(true);

                        if (!connectedDevices.Any(x => x.Mode == DeviceMode.Reference))
                        {
                            measurementTimer.Start();
                        }

                        Console.WriteLine("cm started " + DateTime.Now);
                    }

                    foreach (var measurement in e.NewItems.Cast<Measurement>())
                    {
                        // A measurement without a Device ends the whole call, so later items in
                        // the same batch are not processed.
                        if (measurement.Device == null)
                        {
                            return;
                        }

                        if (measurement.Location == null)
                        {
                            // Falls back to the device's assigned location; Location.TimeStamp
                            // below then takes this measurement's short date.
                            measurement.Location = measurement.Device.Location;
                        }

                        measurement.Location.TimeStamp = measurement.TimeStamp.ToShortDateString();

                        if (!connectedDevices.Any(x => x.Mode == DeviceMode.Reference)) // 1 device
                        {
                            // Duplicate check: a device that is already in the group and sends
                            // again closes the group early. Active-mode devices can appear several
                            // times per round (an active EzEnergy counts for three below), so they
                            // are exempt unless the item is PushPrice.
                            if ((measurement.Device.Mode != DeviceMode.Active || measurement.Type == MeasurementType.PushPrice) &&
                                currentCompleteMeasurement.Measurements.FirstOrDefault(m => m.Device.Name == measurement.Device.Name) != null)
                            {
                                measurementTimer.Stop();

                                currentCompleteMeasurement.Location =
                                    currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Name;
                                currentCompleteMeasurement.Vin =
                                    currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Vin;
                                currentCompleteMeasurement.Description =
                                    currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle
                                        .Description;
                                currentCompleteMeasurement.Vehicle =
                                    currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Name;

                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    CompleteMeasurements.Add(currentCompleteMeasurement);
                                    AddMeasurementsToGraphs(currentCompleteMeasurement.Measurements.ToList());
                                    LastCompleteMeasurementId = currentCompleteMeasurement.Id;
                                });

                                OnPropertyChanged("UpdateDatabase");

                                // Builds the same missing-device list as the timer path, naming
                                // the session-active devices that are absent from the closed
                                // group.
                                var deviceList = "";

                                // get the list of devices currently in currentComleteMeasurement
                                var currentdevicesonmeasurement =
                                    currentCompleteMeasurement.Measurements.Select(m => m.Device.Name).ToList();

                                // make list of missing devices
                                foreach (
                                    var device in
                                        latestConnectedDevices.Where(d => d.SessionActive).Select(d => d.Name))
                                {
                                    if (currentdevicesonmeasurement.FirstOrDefault(d => d == device) == null)
                                    {
                                        deviceList = deviceList + device + ", ";
                                    }
                                }

                                // The warning is posted from a background task, so this call does
                                // not wait on the UI. Unlike the timer path, it is shown whether
                                // or not the devices are in sync.
                                Task.Run((() =>
                                {
                                    deviceList = deviceList.Substring(0, deviceList.Length - 2);

                                    var devices = latestConnectedDevices.Where(d => d.SessionActive);

                                    if (!nomoremeasurementnotreceivedmessages)
                                    {
                                        Application.Current.Dispatcher.Invoke(() =>
                                        {
                                            if (message.Open)
                                            {
                                                message.CloseBox();

                                                message = new MeasurementNotReceivedBox();
                                            }

                                            message.Show("A measurement wasn't received from " + deviceList +
                                                         ". Please take another measurement with all devices.");

                                            nomoremeasurementnotreceivedmessages = (bool)message.Checkbox.IsChecked;
                                        });
                                    }
                                }));

                                // The closed group's Id is recorded, then a fresh group is opened
                                // and the timeout restarted, so the repeating measurement becomes
                                // the first item of the new group.
                                LastCompleteMeasurementId = currentCompleteMeasurement.Id;
                                currentCompleteMeasurement = null;
                                currentCompleteMeasurement = new CompleteMeasurement(true);
                                measurementTimer.Start();
                                Console.WriteLine("duplicate");
                            }

                            Console.WriteLine("m added");
                            measurement.CompleteMeasurementId = currentCompleteMeasurement.Id;
                            currentCompleteMeasurement.Measurements.Add(measurement);

                            // Expected number of measurements in a full round: three per active
                            // EzEnergy device and one per other device. Example: one active
                            // EzEnergy and two other devices give 5. It counts every device in
                            // latestConnectedDevices, not only the session-active ones.
                            var count = 0.0;
                            foreach (var d in latestConnectedDevices)
                            {
                                if (d.Type == DeviceType.EzEnergy && d.Mode == DeviceMode.Active)
                                    count += 3;
                                else
                                    count += 1;
                            }

                            // The group closes when the six per-type counts add up exactly to the
                            // expected total. A group that overshoots never matches, so closing it
                            // is left to the timer or the duplicate check.
                            if (currentCompleteMeasurement.GetNumberOfPressureMeasurements()
                              + currentCompleteMeasurement.GetNumberOfEnergyMeasurements()
                              + currentCompleteMeasurement.GetNumberOfForceMeasurements()
                              + currentCompleteMeasurement.GetNumberOfSpeedMeasurements()
                              + currentCompleteMeasurement.GetNumberOfAngularSpeedMeasurements()
                              + currentCompleteMeasurement.GetNumberOfAngleMeasurements() ==
                                                count)
                            {
                                measurementTimer.Stop();

                                currentCompleteMeasurement.Location =
                                        currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Name;
                                currentCompleteMeasurement.Vin =
                                    currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Vin;
                                currentCompleteMeasurement.Description =
                                    currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle
                                        .Description;
                                currentCompleteMeasurement.Vehicle =
                                    currentCompleteMeasurement.Measurements.FirstOrDefault().Location.Vehicle.Name;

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
                        else //more than one device
                        {
                            // Multi-device round: measurements only buffer here. When the buffer
                            // size equals CurrentlyConnectedDevices.Count, the buffer becomes the
                            // current group and measurementTimer is started;
                            // MeasurementTimerComplete then closes it.
                            IKnowAWay.Measurements.Add(measurement);

                            if (IKnowAWay.Measurements.Count == CurrentlyConnectedDevices.Count)
                            {
                                currentCompleteMeasurement = IKnowAWay;
                                currentCompleteMeasurement.TimeStamp = DateTime.Now.ToString();
                                Console.WriteLine("m added");
                                measurement.CompleteMeasurementId = currentCompleteMeasurement.Id;

                                // A new buffer starts the next round, and duodownloadtimer is
                                // stopped because the round completed before it fired.
                                IKnowAWay = new CompleteMeasurement();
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
        /// Runs CalcEnergyAngleAverageCurve on a thread-pool thread; the task completes once both
        /// angle-average lists are rebuilt.
        /// </summary>
        public Task CalcEnergyAngleAverageCurveAsync()
        {
            return Task.Run(() =>
            {
                CalcEnergyAngleAverageCurve();
            });
        }

        /// <summary>
        /// Smooths the angle series. Force and Speed points from CurrentAngleGraphData are ordered
        /// by Time, which holds the angle here, and each point is replaced by the mean of a window
        /// around it. Each output keeps its source point's Time and DeviceName, with an empty Id.
        /// </summary>
        public void CalcEnergyAngleAverageCurve()
        {
            var avgCount = App.SessionSettings.MovingAverageForceSpeed;

            //data used for calculation
            CurrentForceAngleAverageGraphData.Clear();
            CurrentSpeedAngleAverageGraphData.Clear();

            var FakeOriginalYValues = CurrentAngleGraphData.Where(c => c.Type == CurveType.Force).OrderBy(c => c.Time).ToList();
            var FakeOriginalYValuesTwo = CurrentAngleGraphData.Where(c => c.Type == CurveType.Speed).OrderBy(c => c.Time).ToList();

            #region Angle + or - Old Code
            // Window for point i: values from i forward, up to MovingAverageForceSpeed items, then
            // from i backward in the same way, clipped at both ends; point i is counted in both
            // halves. Example with a setting of 3 and values 2, 4, 6, 8 at i=1: forward gives 4,
            // 6, 8 and backward gives 4, 2, so the mean is 24/5 = 4.8. A setting of 0 leaves the
            // window empty, and Average throws.
            for (int i = 0; i < FakeOriginalYValues.Count; i++)
            {
                List<double> ForceOldWay = new List<double>();

                for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                {
                    if (i + j < FakeOriginalYValues.Count())
                    {
                        CurveData c6 = FakeOriginalYValues.ElementAtOrDefault(i + j);
                        if (c6 != null)
                            ForceOldWay.Add(c6.RawValue);
                    }
                }
                for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                {
                    if (i - j >= 0)
                    {
                        CurveData c7 = FakeOriginalYValues.ElementAtOrDefault(i - j);
                        if (c7 != null)
                            ForceOldWay.Add(c7.RawValue);
                    }
                }
                CurrentForceAngleAverageGraphData.Add(new CurveData(Guid.Empty,
                 ForceOldWay.Average(), FakeOriginalYValues[i].Time, FakeOriginalYValues[i].DeviceName, CurveType.Force));
            }

            // Same window applied to the Speed points.
            for (int i = 0; i < FakeOriginalYValuesTwo.Count; i++)
            {
                List<double> SpeedOldWay = new List<double>();

                for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                {
                    if (i + j < FakeOriginalYValuesTwo.Count())
                    {
                        CurveData c8 = FakeOriginalYValuesTwo.ElementAtOrDefault(i + j);
                        if (c8 != null)
                            SpeedOldWay.Add(c8.RawValue);
                    }
                }
                for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                {
                    if (i - j >= 0)
                    {
                        CurveData c9 = FakeOriginalYValuesTwo.ElementAtOrDefault(i - j);
                        if (c9 != null)
                            SpeedOldWay.Add(c9.RawValue);
                    }
                }
                CurrentSpeedAngleAverageGraphData.Add(new CurveData(Guid.Empty,
                 SpeedOldWay.Average(), FakeOriginalYValuesTwo[i].Time, FakeOriginalYValuesTwo[i].DeviceName, CurveType.Speed));
            }
            #endregion
        }

        /// <summary>
        /// Runs CalcEnergyAverageCurve on a thread-pool thread; the task completes once both
        /// average lists are rebuilt.
        /// </summary>
        public Task CalcEnergyAverageCurveAsync()
        {
            return Task.Run(() =>
            {
                CalcEnergyAverageCurve();
            });
        }

        /// <summary>
        /// Same smoothing as CalcEnergyAngleAverageCurve, applied to CurrentForceAndSpeedGraphData,
        /// where Time is a real time. It writes CurrentForceAverageGraphData and
        /// CurrentSpeedAverageGraphData.
        /// </summary>
        public void CalcEnergyAverageCurve()
        {
            var avgCount = App.SessionSettings.MovingAverageForceSpeed;

            CurrentForceAverageGraphData.Clear();
            CurrentSpeedAverageGraphData.Clear();

            //data used for calculation
            var FakeOriginalYValues = CurrentForceAndSpeedGraphData.Where(c => c.Type == CurveType.Force).OrderBy(c => c.Time).ToList();
            var FakeOriginalYValuesTwo = CurrentForceAndSpeedGraphData.Where(c => c.Type == CurveType.Speed).OrderBy(c => c.Time).ToList();

            #region Angle + or - Old Code
            for (int i = 0; i < FakeOriginalYValues.Count; i++)
            {
                List<double> ForceOldWay = new List<double>();

                for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                {
                    if (i + j < FakeOriginalYValues.Count())
                    {
                        CurveData c6 = FakeOriginalYValues.ElementAtOrDefault(i + j);
                        if (c6 != null)
                            ForceOldWay.Add(c6.RawValue);
                    }
                }
                for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                {
                    if (i - j >= 0)
                    {
                        CurveData c7 = FakeOriginalYValues.ElementAtOrDefault(i - j);
                        if (c7 != null)
                            ForceOldWay.Add(c7.RawValue);
                    }
                }
                CurrentForceAverageGraphData.Add(new CurveData(Guid.Empty,
                 ForceOldWay.Average(), FakeOriginalYValues[i].Time, FakeOriginalYValues[i].DeviceName, CurveType.Force));
            }

            for (int i = 0; i < FakeOriginalYValuesTwo.Count; i++)
            {
                List<double> SpeedOldWay = new List<double>();

                for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                {
                    if (i + j < FakeOriginalYValuesTwo.Count())
                    {
                        CurveData c8 = FakeOriginalYValuesTwo.ElementAtOrDefault(i + j);
                        if (c8 != null)
                            SpeedOldWay.Add(c8.RawValue);
                    }
                }
                for (int j = 0; j < App.SessionSettings.MovingAverageForceSpeed; j++)
                {
                    if (i - j >= 0)
                    {
                        CurveData c9 = FakeOriginalYValuesTwo.ElementAtOrDefault(i - j);
                        if (c9 != null)
                            SpeedOldWay.Add(c9.RawValue);
                    }
                }
                CurrentSpeedAverageGraphData.Add(new CurveData(Guid.Empty,
                 SpeedOldWay.Average(), FakeOriginalYValuesTwo[i].Time, FakeOriginalYValuesTwo[i].DeviceName, CurveType.Speed));
            }
            #endregion

        }

        /// <summary>
        /// Builds every curve series for one group. It clears the pressure, raw and averaged lists.
        /// For a non-empty id, it takes curves from the curveData set, or from the group's own
        /// CurveData when no rows are stored. It then fills pressure, raw force and speed with
        /// their averages, and the angle series, and finally smooths the angle series. Guid.Empty
        /// only clears.
        /// </summary>
        public void GraphCurves(Guid id)
        {
            CurrentEZPressureGraphData.Clear();
            CurrentForceAndSpeedGraphData.Clear();

            CurrentSpeedAverageGraphData.Clear();
            CurrentForceAverageGraphData.Clear();
            if (id != Guid.Empty)
            {
                // This local shadows the field of the same name, so the group being assembled is
                // not touched; the group is looked up only among CompleteMeasurements.
                var currentCompleteMeasurement =
                        CompleteMeasurements.FirstOrDefault(m => m.Id == id);
                var curvesToGraph = new List<CurveData>();
                // Stored rows take precedence: the DbSet query goes to the database, and in-memory
                // CurveData is used only when no row matches.
                if (currentCompleteMeasurement != null && curveData.Any(cd => cd.CompleteMeasurementId == id))
                {
                    curvesToGraph =
                        curveData.Where(cd => cd.CompleteMeasurementId == id).ToList();
                }
                else if (currentCompleteMeasurement != null && currentCompleteMeasurement.CurveData != null)
                {
                    curvesToGraph = currentCompleteMeasurement.CurveData.ToList();
                }

                if (curvesToGraph.Count() > 0)
                {
                    Console.WriteLine("graphing");

                    #region EZ Pressure Stuff
                    //get the pressure curves
                    if (curvesToGraph.Any(cd => cd.Type == CurveType.EzPressure))
                    {
                        // Pressure curves are shown only when ShowCurve is set; otherwise the list
                        // stays cleared. Hiding a location clears ShowCurve.
                        if (currentCompleteMeasurement.ShowCurve)
                        {
                            CurrentEZPressureGraphData = curvesToGraph.Where(d => d.Type == CurveType.EzPressure).ToList();
                        }
                    }

                    #endregion EZ Pressure Stuff

                    #region EZ Force and or Speed

                    // Raw force and speed curves and their moving averages are built when the
                    // group has any measurement of these five types.
                    if (currentCompleteMeasurement.Measurements.Any(m => m.Type == MeasurementType.PushPrice) ||
                        currentCompleteMeasurement.Measurements.Any(m => m.Type == MeasurementType.Force) ||
                        currentCompleteMeasurement.Measurements.Any(m => m.Type == MeasurementType.Speed) ||
                        currentCompleteMeasurement.Measurements.Any(m => m.Type == MeasurementType.AngularSpeed) ||
                        currentCompleteMeasurement.Measurements.Any(m => m.Type == MeasurementType.Angle))
                    {
                        //get the force curves
                        CurrentForceAndSpeedGraphData = curvesToGraph.Where(d => d.Type == CurveType.Force ||
                            d.Type == CurveType.Speed).ToList();
                        //calc ez average force and speed
                        CalcEnergyAverageCurve();
                    }

                    #endregion EZ Force and or Speed

                    #region EZ Energy Angle Wheel
                    #region Angle Calc
                    double radius = 0.0;
                    double convertedradius = 0.0;
                    double pollingrate = 0.0025;
                    double pi = Math.PI;
                    double oneeighty = 180.0;

                    double top = 0.0;
                    double bottom = 0.0;
                    double theta = 0.0;
                    CurrentEnergyAngleThetaVlaues.Clear();
                    CurrentAngleGraphData.Clear();

                    List<CurveData> AngleList = new List<CurveData>();

                    double addemup = 0.0;

                    // Invoke runs the loop on the UI thread and blocks until it ends, so AngleList
                    // is complete before the lines below use it.
                    Application.Current.Dispatcher.Invoke(() =>
                      {

                          foreach (var c in curvesToGraph.Where(x => x.Type == CurveType.Speed).OrderBy(m => m.Time))
                          {
                              var a = c.RawValue;

                              addemup = addemup + a;

                              radius = App.SessionSettings.EzEnergyRaBase;

                              convertedradius = radius * 1000.0;

                              top = addemup * pollingrate;

                              bottom = convertedradius;


                              // Angle in degrees from the running sum of speeds: theta = sum ×
                              // 0.0025 / (radius × 1000) × 180/π. Example with radius 0.05 and
                              // speeds 100, 100: the sums 100 and 200 give 0.25/50 and 0.5/50
                              // radians, about 0.29 and 0.57 degrees.
                              theta = (top / bottom) * (oneeighty / pi);

                              AngleList.Add(new CurveData(c.Id, theta, c.Time, c.DeviceName, c.Type));

                          }});
                    #endregion Angle Calc

                    var speedCurves = curvesToGraph.Where(x => x.Type == CurveType.Speed).ToList();
                    var forceCurves = curvesToGraph.Where(x => x.Type == CurveType.Force).ToList();

                    speedCurves = speedCurves.OrderBy(cd => cd.Time).ToList();
                    forceCurves = forceCurves.OrderBy(cd => cd.Time).ToList();
                    AngleList = AngleList.OrderBy(cd => cd.Time).ToList();

                    if (speedCurves.Count() > 0)
                    {
                        // Each speed sample is paired by position with the angle computed from it,
                        // since both lists are ordered by Time. The angle goes into the Time slot
                        // of the new point.
                        for (int i = 0; i < speedCurves.Count(); i++)
                        {
                            CurrentAngleGraphData.Add(new CurveData(speedCurves[i].CompleteMeasurementId, speedCurves[i].RawValue,
                                AngleList[i].RawValue, speedCurves[i].DeviceName, speedCurves[i].Type));
                        }
                    }

                    if (AngleList.Count() > 0)
                    {
                        // Force samples take the angle at the same index of the speed-derived
                        // list, so the j-th force sample in time order is placed at the j-th speed
                        // sample's angle.
                        for (int j = 0; j < forceCurves.Count(); j++)
                        {
                            CurrentAngleGraphData.Add(new CurveData(forceCurves[j].CompleteMeasurementId, forceCurves[j].RawValue,
                                AngleList[j].RawValue, forceCurves[j].DeviceName, forceCurves[j].Type));
                        }
                    }

                    #endregion EZ Energy Angle Wheel
                }

                // Runs for any non-empty id, even when no curves were found, on whatever
                // CurrentAngleGraphData holds at that point.
                CalcEnergyAngleAverageCurve();

                Thread.Sleep(2000);
                Console.WriteLine("Got values");
            }
        }

        /// <summary>
        /// Runs GraphCurves on a thread-pool thread, where its Dispatcher.Invoke waits for the UI
        /// thread. Awaiting this task from the UI thread works, but blocking the UI thread on it
        /// with Wait would deadlock.
        /// </summary>
        public Task GraphCurvesAsync(Guid id)
        {
            return Task.Run(() =>
            {
                GraphCurves(id);
            });
        }

        public void SelectAllMeasurements()
        {
            foreach (var cm in FilteredMeasurements)
            {
                cm.IsSelected = true;
            }
        }

        public void DeselectAllMeasurements()
        {
            foreach (var cm in FilteredMeasurements)
            {
                cm.IsSelected = false;
            }
        }

        /// <summary>
        /// Flips IsSelected on every group currently in FilteredMeasurements.
        /// </summary>
        public void InvertSelectedMeasuremetns()
        {
            foreach (var cm in FilteredMeasurements)
            {
                if (cm.IsSelected)
                {
                    cm.IsSelected = false;
                }
                else
                {
                    cm.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Raised on the UI thread by MeasurementTimerComplete when DownloadLastData is set and a
        /// Reference-mode device is connected.
        /// </summary>
        public event EventHandler<EventArgs> DownloadData;

        public void OnDownloadData(object sender, EventArgs e)
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // null check and the call cannot cause a null dereference.
            var handler = DownloadData;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Raised in the same way when DownloadStopAndDownload is set and DownloadLastData is not.
        /// </summary>
        public event EventHandler<EventArgs> StopAndDownloadData;

        public void OnStopAndDownloadData(object sender, EventArgs e)
        {
            var handler = StopAndDownloadData;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
