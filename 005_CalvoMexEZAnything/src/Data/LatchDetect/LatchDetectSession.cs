/*
 * Runs a live latch-detect session on one device. Construction switches the device into
 * latch-detect mode and subscribes to its readings, and disposal switches it back to the mode it
 * had before. Each received reading becomes CurrentMeasurement, and the user either labels it with
 * GiveUserInput, which adds a record to the audit, or drops it with DiscardMeasurement.
 * CanProcessRecords follows the audit's report on every audit change, and ProcessRecords then
 * takes Records.Conclude() as the new settings. Sessions are created only through the StartSession
 * factories.
 */
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.MVVM;
using System;
using System.ComponentModel;
using System.Linq;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

namespace CalvoMex.EZAnything.Data.LatchDetect
{
    public sealed class LatchDetectSession : BindableBase, IDisposable
    {
        private readonly EZDevice _eZDevice;
        private readonly DeviceMode _originalMode;
        /// <summary>
        /// Set only on the (connect, device) path, where the session built the status. Sessions
        /// started from a status or a manager leave that status undisposed.
        /// </summary>
        private readonly bool _ownsStatus;
        /// <summary>
        /// Starts false and is refreshed only when the audit raises PropertyChanged.
        /// </summary>
        private bool _canProcessRecords;
        private LatchDetectMeasurement? _currentMeasurement;
        private LatchDetectSettings _currentSettings;
        private bool disposedValue;

        public Connect Connect { get => Status.Connect; }
        public EZSimpleDevice Device { get => Status.Device; }
        public LatchDetectStatus Status { get; }
        public LatchDetectAudit Records { get; }

        public bool CanProcessRecords
        {
            get => _canProcessRecords;
            private set => SetValue(ref _canProcessRecords, value);
        }

        public LatchDetectMeasurement? CurrentMeasurement
        {
            get => _currentMeasurement;
            private set => SetValue(ref _currentMeasurement, value);
        }

        public LatchDetectSettings CurrentSettings
        {
            get => _currentSettings;
            private set => SetValue(ref _currentSettings, value);
        }

        /// <summary>
        /// Labels the pending reading with the user's state and leaves SystemOutput as Unknown. The
        /// reading is cleared after the record is added, so each reading yields at most one record,
        /// and a second call throws until a new reading arrives.
        /// </summary>
        public LatchDetectRecord GiveUserInput(LatchState userState)
        {
            if (!CurrentMeasurement.HasValue) throw new InvalidOperationException("No current measurement.");

            var record = new LatchDetectRecord(CurrentMeasurement.Value, userState, LatchState.Unknown);
            Records.Add(record);

            DiscardMeasurement();

            return record;
        }

        public void DiscardMeasurement()
        {
            if (CurrentMeasurement == null) throw new InvalidOperationException("No current measurement");

            CurrentMeasurement = null;
        }

        /// <summary>
        /// Throws unless the audit's last report was valid, and leaves the settings untouched in
        /// that case.
        /// </summary>
        public void ProcessRecords()
        {
            if (!CanProcessRecords) throw new InvalidOperationException("Records are not enough for processing.");

            CurrentSettings = Records.Conclude();
        }

        /// <summary>
        /// Does the same as disposing: restores the device mode and drops the subscriptions. Later
        /// calls do nothing.
        /// </summary>
        public void EndSession()
        {
            Dispose(true);
        }

        private LatchDetectSession(LatchDetectStatus status)
        {
            if (status is null) throw new ArgumentNullException(nameof(status));

            Status = status;

            CurrentMeasurement = null;

            Records = new LatchDetectAudit(status.RestrictToAWaveOnly);
            // Subscribing before the Review below lets any change the review raises update
            // CanProcessRecords.
            Records.PropertyChanged += Records_PropertyChanged;

            _eZDevice = Connect.GetEZDevice(Device);
            _eZDevice.LatchDetectReceived += _eZDevice_LatchDetectReceived;

            CurrentSettings = Status.OptimalSettings;
            Records.Review(CurrentSettings);

            // Saved before the switch below so that Dispose can return the device to this mode.
            _originalMode = _eZDevice.Mode;

            // On firmware below 47, the BOOLISLATCH general setting is forced to true where it
            // exists, before the device enters latch-detect mode.
            if (Device.FirmwareNum < 47 && Device.GeneralSettings.TryGetValue(DynamicSettingInfo.Key.BOOLISLATCH, out var boolIsLatch))
            {
                boolIsLatch.Value = true;
            }

            Connect.Select(Device)
                   .SetMode(DeviceMode.LatchDetect)
                   .ChangeMode();
        }

        /// <summary>
        /// manager?.Status passes null on to the chained constructor, which throws
        /// ArgumentNullException before this body runs. After that, the manager's settings replace
        /// the status's optimal ones, and the records are reviewed against them.
        /// </summary>
        private LatchDetectSession(LatchDetectManager manager) : this(manager?.Status)
        {
            if (manager is null) throw new ArgumentNullException(nameof(manager));

            CurrentSettings = manager.CurrentSettings;
            Records.Review(CurrentSettings);
        }

        private LatchDetectSession(Connect connect, EZSimpleDevice device) : this(new LatchDetectStatus(connect, device))
        {
            _ownsStatus = true;
        }

        private void Records_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CanProcessRecords = Records.CurrentReport.IsValid;
        }

        private void _eZDevice_LatchDetectReceived(object sender, LatchDetectReceivedEventArgs e)
        {
            // A new reading replaces any pending one that was never labelled. DateTime.Now
            // converts to a DateTimeOffset with the local offset, and the measurement stores it as
            // UTC.
            CurrentMeasurement = BuildMeasurement(e, DateTime.Now);

            // Handlers of the session's event get the session as sender and can already read the
            // new CurrentMeasurement.
            FireLatchDetectReceived(e);
        }

        public static LatchDetectMeasurement BuildMeasurement(LatchDetectReceivedEventArgs e, DateTimeOffset dateTaken)
        {
            return new LatchDetectMeasurement(e.ClosingSpeed, e.G_Wave, e.A_Wave, e.V_Wave, dateTaken);
        }

        public event EventHandler<LatchDetectReceivedEventArgs> LatchDetectReceived;
        private void FireLatchDetectReceived(LatchDetectReceivedEventArgs eventArgs)
        {
            LatchDetectReceived?.Invoke(this, eventArgs);
        }

        public static LatchDetectSession StartSession(Connect connect, EZSimpleDevice device) => new LatchDetectSession(connect, device);
        public static LatchDetectSession StartSession(LatchDetectStatus status) => new LatchDetectSession(status);
        public static LatchDetectSession StartSession(LatchDetectManager manager) => new LatchDetectSession(manager);

        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Both subscriptions are removed before the mode change, so readings raised
                    // during the switch back no longer reach the session.
                    Records.PropertyChanged -= Records_PropertyChanged;

                    _eZDevice.LatchDetectReceived -= _eZDevice_LatchDetectReceived;

                    Connect.Select(Device)
                           .SetMode(_originalMode)
                           .ChangeMode();

                    if (_ownsStatus) Status.Dispose();
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Implemented explicitly, so holders of the session type call EndSession; both routes run
        /// the same disposal.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public static class ManagerExtensions
    {
        public static LatchDetectSession StartSession(this LatchDetectManager manager) => LatchDetectSession.StartSession(manager);
    }
}
