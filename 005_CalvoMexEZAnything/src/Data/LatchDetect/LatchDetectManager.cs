/*
 * Keeps a set of latch-detect records for one device status and keeps CurrentSettings in step with
 * them. Every PropertyChanged from the LatchDetectAudit makes the manager take Records.Conclude()
 * as its new settings. Records arrive one at a time through AddRecord, or in bulk from a CSV file
 * with one LatchDetectRecord per line, and can be written back the same way. The Connect
 * extensions build a manager or status only when exactly one device is selected, and the status
 * extensions wrap the manager and session constructors. Dispose removes the event subscription and
 * disposes the status only when the manager created it.
 */
using CalvoMex.MVVM;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using static CalvoMex.EZAnything.Data.LatchDetect.LatchDetectSettings;

namespace CalvoMex.EZAnything.Data.LatchDetect
{
    public class LatchDetectManager : BindableBase, IDisposable
    {
        /// <summary>
        /// True only on the (connect, device) constructor path, where the manager built the status
        /// itself; Dispose then disposes it. A status passed in from outside stays the caller's to
        /// dispose.
        /// </summary>
        private readonly bool _ownsStatus;
        private LatchDetectSettings _currentSettings;
        private bool disposedValue;

        public Connect Connect { get => Status.Connect; }
        public EZSimpleDevice Device { get => Status.Device; }
        public LatchDetectStatus Status { get; }
        public LatchDetectSettings CurrentSettings
        {
            get => _currentSettings;
            set => SetValue(ref _currentSettings, value);
        }

        public LatchDetectAudit Records { get; }

        /// <summary>
        /// Every line is parsed before anything is added, so one bad line, including a blank one,
        /// adds no records at all, while an empty file adds an empty batch. Read failures surface
        /// as ArgumentException on filePath. Parse failures surface as FileFormatException carrying
        /// the file's absolute URI, with the FormatException from FromCsvLine inside it.
        /// </summary>
        public void ImportMeasurements(string filePath)
        {
            string[] now;
            try
            {
                now = File.ReadAllLines(filePath);
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"Could not read from \"{filePath}\".", nameof(filePath), ex);
            }

            var records = new LatchDetectRecord[now.Length];
            for (int i = 0; i < now.Length; ++i)
            {
                try
                {
                    records[i] = LatchDetectRecord.FromCsvLine(now[i]);
                }
                catch (FormatException fe)
                {
                    throw new FileFormatException(
                        new Uri("file://" + Path.GetFullPath(filePath), UriKind.Absolute),
                        "Not properly formatted for measurement importation.",
                        fe);
                }
            }
            Records.Add(records);
        }

        /// <summary>
        /// Takes a snapshot with ToArray and writes one line per record in the order the audit
        /// enumerates them. WriteAllLines replaces any existing file, and an empty audit gives an
        /// empty file. The lines use the column layout that FromCsvLine reads, so an exported file
        /// can be imported again.
        /// </summary>
        public void ExportMeasurements(string filePath)
        {
            var records = Records.ToArray();
            var csvStrings = new string[records.Length];
            for (int i = 0; i < csvStrings.Length; ++i)
            {
                csvStrings[i] = LatchDetectRecord.ToCsvLine(records[i]);
            }

            try
            {
                File.WriteAllLines(filePath, csvStrings);
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"Could not write to \"{filePath}\".", nameof(filePath), ex);
            }
        }

        /// <summary>
        /// Reviews the audit against the status's OptimalSettings, not against CurrentSettings.
        /// </summary>
        public void RestoreMeasurements()
        {
            Records.Review(Status.OptimalSettings);
        }

        public void AddRecord(LatchDetectRecord record)
        {
            Records.Add(record);
        }

        public LatchDetectManager(LatchDetectStatus status)
        {
            if (status is null) throw new ArgumentNullException(nameof(status));

            Status = status;

            Records = new LatchDetectAudit(status.RestrictToAWaveOnly);
            // Subscribing before the Review below means any PropertyChanged that the review raises
            // already reaches RefreshCurrentSettings.
            Records.PropertyChanged += Records_PropertyChanged;

            // Set first so CurrentSettings has a value even if the review raises no change.
            CurrentSettings = Status.OptimalSettings;
            Records.Review(CurrentSettings);
        }

        public LatchDetectManager(Connect connect, EZSimpleDevice device)
            : this(new LatchDetectStatus(connect, device))
        {
            _ownsStatus = true;
        }

        private void RefreshCurrentSettings()
        {
            CurrentSettings = Records.Conclude();
        }

        /// <summary>
        /// Reacts to a change of any property on the audit, whatever its name, by taking a fresh
        /// Conclude result.
        /// </summary>
        private void Records_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender != Records) throw new ArgumentException("Unexpected sender.");

            RefreshCurrentSettings();
        }

        /// <summary>
        /// disposedValue makes a second call a no-op. The non-disposing path releases nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    Records.PropertyChanged -= Records_PropertyChanged;
                    if (_ownsStatus) Status.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }

    public static class ConnectExtensions
    {
        /// <summary>
        /// Returns null rather than throwing for any device type other than SpeedPod, EnergyPod and
        /// StrikerPod. A null connect, or a selection of zero or several devices, throws instead.
        /// The manager returned owns the status it creates.
        /// </summary>
        public static LatchDetectManager GetLatchDetectManager(this Connect connect)
        {
            if (connect is null) throw new ArgumentNullException(nameof(connect));
            // Checking the count first guarantees that Single below finds exactly one device.
            if (connect.DevicesSelected.Count != 1) throw new ArgumentOutOfRangeException(nameof(connect), "Must have only one device selected.");

            var device = connect.DevicesSelected.Single();
            switch (device.Type)
            {
                case DeviceType.SpeedPod: return new LatchDetectManager(connect, device);
                case DeviceType.EnergyPod: return new LatchDetectManager(connect, device);
                case DeviceType.StrikerPod: return new LatchDetectManager(connect, device);
                default: return null;
            }
        }

        /// <summary>
        /// Only a null result becomes false; exceptions from GetLatchDetectManager still propagate.
        /// </summary>
        public static bool TryGetLatchDetectManager(this Connect connect, out LatchDetectManager manager)
        {
            manager = connect.GetLatchDetectManager();
            return manager != null;
        }

        /// <summary>
        /// Unlike GetLatchDetectManager, this applies no device-type filter. The session creates
        /// its own status and owns it.
        /// </summary>
        public static LatchDetectSession StartLatchDetectSession(this Connect connect)
        {
            if (connect is null) throw new ArgumentNullException(nameof(connect));
            if (connect.DevicesSelected.Count != 1) throw new ArgumentOutOfRangeException(nameof(connect), "Must have only one device selected.");

            return Data.LatchDetect.LatchDetectSession.StartSession(connect, connect.DevicesSelected.Single());
        }

        /// <summary>
        /// Applies the same checks and device types as GetLatchDetectManager. Nothing else keeps
        /// the new status, so disposing it falls to the caller.
        /// </summary>
        public static LatchDetectStatus GetLatchDetectStatus(this Connect connect)
        {
            if (connect is null) throw new ArgumentNullException(nameof(connect));
            if (connect.DevicesSelected.Count != 1) throw new ArgumentOutOfRangeException(nameof(connect), "Must have only one device selected.");

            var device = connect.DevicesSelected.Single();
            switch (device.Type)
            {
                case DeviceType.SpeedPod: return new LatchDetectStatus(connect, device);
                case DeviceType.EnergyPod: return new LatchDetectStatus(connect, device);
                case DeviceType.StrikerPod: return new LatchDetectStatus(connect, device);
                default: return null;
            }
        }

        public static bool TryGetLatchDetectStatus(this Connect connect, out LatchDetectStatus status)
        {
            status = connect.GetLatchDetectStatus();
            return status != null;
        }
    }

    public static class StatusExtensions
    {
        /// <summary>
        /// The manager built here does not own the status, so disposing the manager leaves the
        /// status undisposed.
        /// </summary>
        public static LatchDetectManager GetManager(this LatchDetectStatus status)
        {
            return new LatchDetectManager(status);
        }

        /// <summary>
        /// A session started from a status likewise leaves that status for the caller to dispose.
        /// </summary>
        public static LatchDetectSession StartSession(this LatchDetectStatus status)
        {
            return LatchDetectSession.StartSession(status);
        }
    }
}
