using CalvoMex.DataTypes;
using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.Enum;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.Models;
using CalvoMex.Extensions;
using CalvoMex.MVVM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.LatchDetect
{
    /// <summary>
    /// Manages an <see cref="EZSimpleDevice"/>'s latch detection data.
    /// </summary>
    public class LatchDetectStatus :
        BindableBase,
        IDisposable
    {
        #region Constants

        /// <summary>
        /// Gets the maximum number of <see cref="Measurement"/>s used to calculate operation values.
        /// </summary>
        public const Int32 MaxTraceableMeasurementCount = 744;

        #endregion Constants


        #region Fields

        /// <summary>
        /// Backs the <see cref="OptimalSettings"/> property.
        /// </summary>
        private LatchDetectSettings _optimalSettings;

        /// <summary>
        /// The time series report of the device's latch state.
        /// </summary>
        private LatchDetectAudit.Report _recordReport;

        /// <summary>
        /// Reference to the device's original latch data.
        /// </summary>
        private readonly EZDevice _eZDevice;

        #endregion Fields


        #region Constants

        // For properties of device which EZSimpleDevice can't expose directly

        private const Int32 SPEED_OFFSET = 0;
        /// <summary>
        /// Every field offset is its predecessor's offset plus byte count, so a row is packed with
        /// no gaps; changing one size means shifting every later offset.
        /// </summary>
        private const Int32 SPEED_BYTECOUNT = 4;

        /// <summary>
        /// A_Wave is written and read at this offset, although the measurement constructor takes
        /// G_Wave before A_Wave.
        /// </summary>
        private const Int32 A_OFFSET = 4;
        private const Int32 A_BYTECOUNT = 4;

        private const Int32 G_OFFSET = 8;
        private const Int32 G_BYTECOUNT = 4;

        private const Int32 V_OFFSET = 12;
        private const Int32 V_BYTECOUNT = 4;

        /// <summary>
        /// User and system latch states take one byte each and are cast straight to and from
        /// LatchState.
        /// </summary>
        private const Int32 USER_OFFSET = 16;
        private const Int32 USER_BYTECOUNT = 1;

        private const Int32 SYSTEM_OFFSET = 17;
        private const Int32 SYSTEM_BYTECOUNT = 1;

        /// <summary>
        /// The date is a 4-byte Int32 of UnixTime32, so rows hold a 32-bit time value.
        /// </summary>
        private const Int32 DATE_OFFSET = 18;
        private const Int32 DATE_BYTECOUNT = 4;

        /// <summary>
        /// 4+4+4+4+1+1+4 = 22, the exact column count a latch table must have; any other width is
        /// rejected when parsing.
        /// </summary>
        private const Int32 TOTAL_BYTECOUNT =
            SPEED_BYTECOUNT +
            A_BYTECOUNT +
            G_BYTECOUNT +
            V_BYTECOUNT +
            USER_BYTECOUNT +
            SYSTEM_BYTECOUNT +
            DATE_BYTECOUNT;

        // For row and column indices of device's latch table

        private const Int32 ROW_INDEX = 0;
        /// <summary>
        /// Dimension index passed to GetLength; dimension 1 of the latch table counts bytes per
        /// record, dimension 0 counts records.
        /// </summary>
        private const Int32 COLUMN_INDEX = 1;

        // For allowables of WriteArrayParameter's parameters

        private const Int32 AS_ROW_MIN = 0;

        /// <summary>
        /// Upper limit on an array parameter's length, kept next to the row limits for
        /// WriteArrayParameter.
        /// </summary>
        private const Int32 AS_LENGTH_MAX = 16383;

        /// <summary>
        /// Row limit equals MaxTraceableMeasurementCount, so a table written here never holds more
        /// than 744 records.
        /// </summary>
        private const Int32 AS_ROW_MAX = MaxTraceableMeasurementCount;

        #endregion Constants


        #region Properties

        /// <summary>
        /// Gets the <see cref="CalvoMex.EZAnything.Connect"/> used to access this manager's 
        /// <see cref="EZSimpleDevice"/>.
        /// </summary>
        public Connect Connect
        {
            get;
        }

        /// <summary>
        /// Gets the <see cref="EZSimpleDevice"/> this manager is responsible for.
        /// </summary>
        public EZSimpleDevice Device
        {
            get;
        }

        /// <summary>
        /// Gets whether <see cref="OptimalSettings"/> will generate a configuration which
        /// flags <see cref="Device"/> based only on its A_Wave measurement. 
        /// </summary>
        public Boolean RestrictToAWaveOnly
        {
            get;
        }


        /// <summary>
        /// Gets the optimal settings derived from 
        /// <see cref="LatchDetectSettings.SourceMeasurements"/>.
        /// </summary>
        public LatchDetectSettings OptimalSettings
        {
            get => _optimalSettings;
            set => SetValue(ref _optimalSettings, value);
        }

        /// <summary>
        /// Gets the time series report of <see cref="Device"/>'s latch state.
        /// </summary>
        public LatchDetectAudit.Report RecordReport
        {
            get => _recordReport;
            set => SetValue(ref _recordReport, value);
        }

        #endregion Properties


        #region Constructors

        /// <summary>
        /// Initializes an instance of the <see cref="LatchDetectStatus"/> class with the specified 
        /// <see cref="CalvoMex.EZAnything.Connect"/> and <see cref="EZSimpleDevice"/>.
        /// </summary>
        /// <param name="connect">
        /// The <see cref="CalvoMex.EZAnything.Connect"/> handling <paramref name="device"/>.
        /// </param>
        /// <param name="device">
        /// The device whose latch data manipulation will be tracked.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="connect"/> or <paramref name="device"/> is <see cref="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="device"/> is not being handled by <paramref name="connect"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="device"/> is not connected and initialized, 
        /// has not gone through initial configurations or does not have latch detection.
        /// </exception>
        public LatchDetectStatus(Connect connect, EZSimpleDevice device)
        {
            if (connect == null)
            {
                throw new ArgumentNullException(nameof(connect));
            }

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Devices are matched by serial number, not by reference, so an equal-serial instance
            // from the same Connect is accepted.
            if (connect.Devices.Any(d => d.SerialNumber == device.SerialNumber) == false)
            {
                throw new ArgumentOutOfRangeException(
                    nameof(device),
                    $"{device} is not being handled by {connect}.");
            }

            if (device.Status != InitializationStatus.Initialized)
            {
                throw new ArgumentException(
                    $"{device} must be connected and initialized.",
                    nameof(device));
            }

            if (device.DeviceReady == DeviceReadyStatus.NotProgrammed)
            {
                throw new ArgumentException(
                    $"{device} has not gone through initial configuration.",
                    nameof(device));
            }

            // Only pod types get past this switch; every other type, including ones added later,
            // throws.
            switch (device.Type)
            {
                case DeviceType.SpeedPod:
                case DeviceType.EnergyPod:
                case DeviceType.StrikerPod:
                    // Fields are set only on the supported path, so a thrown constructor never
                    // subscribes to device events.
                    this.Connect = connect;
                    Device = device;
                    // Striker pods are limited to A_Wave-only settings; the other pods may use all
                    // three waves.
                    RestrictToAWaveOnly = (device.Type == DeviceType.StrikerPod);
                    _eZDevice = Connect.GetEZDevice(Device);

                    _eZDevice.Disconnected += _eZDevice_Disconnected;

                    // The handler is subscribed before the first refresh so no table change
                    // between the two is missed; it is removed again in Dispose.
                    _eZDevice.LatchTable.Changed += RefreshRecordsAndSettings;
                    // Fills OptimalSettings and RecordReport at construction so they are never
                    // null while the device is usable.
                    try
                    {
                        RefreshRecordsAndSettings();
                    }
                    catch
                    {
                        _eZDevice.Disconnected -= _eZDevice_Disconnected;
                        _eZDevice.LatchTable.Changed -= RefreshRecordsAndSettings;
                        throw;
                    }
                    break;

                case DeviceType.Blackbird:
                case DeviceType.DigitalGage:
                default:
                    throw new ArgumentException($"{device} does not support latch detection.");
            }
        }

        #endregion Constructors


        #region Methods (general)

        /// <summary>
        /// Updates <see cref="OptimalSettings"/> and <see cref="RecordReport"/> from the 
        /// latch data of <see cref="_eZDevice"/>, restoring that latch data if it is invalid.
        /// </summary>
        private void RefreshRecordsAndSettings(Object sender, DynamicSetting.ValueChangedEventArgs e) => RefreshRecordsAndSettings();

        private void RefreshRecordsAndSettings()
        {
            try
            {
                // A null table becomes a 0x0 array, which fails the 22-column check and falls into
                // the restore path.
                var records = LatchTableToRecords(_eZDevice.LatchTable.Value ?? new UEnum8[0,0]);
                // Settings are rebuilt from every record each time, and the report is built from
                // those settings, so the order of these two lines matters.
                OptimalSettings = new LatchDetectSettings(records, RestrictToAWaveOnly);
                RecordReport = new LatchDetectAudit.Report(OptimalSettings);
            }
            catch (ArgumentOutOfRangeException ex) when (ex.TargetSite == GetType().GetMethod(nameof(LatchTableToRecords), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
            {
                // The filter keeps only the width error raised directly by LatchTableToRecords;
                // the same exception type from elsewhere still propagates.
                Console.WriteLine($"Error: {_eZDevice}'s {nameof(_eZDevice.LatchTable)} does not have expected number of columns: {ex.ActualValue}/{TOTAL_BYTECOUNT}");
                Console.WriteLine("Restoring the measurements from OptimalSettings...");
                // Writes back the records of the last good settings. This assignment can raise
                // LatchTable.Changed again, which re-enters this method with valid data. On the
                // first refresh OptimalSettings is still the default, so an empty table is written.
                _eZDevice.LatchTable = RecordsToLatchTable(OptimalSettings.SourceMeasurements ?? new LatchDetectRecord[0]);
            }
            catch (ArgumentException ex) when (ex.TargetSite == GetType().GetMethod(nameof(LatchTableToRecords), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
            {
                // ArgumentOutOfRangeException derives from ArgumentException, so this clause only
                // sees errors the clause above did not catch, here a byte that is not a defined
                // LatchState.
                Console.WriteLine($"Error: {_eZDevice}'s {nameof(_eZDevice.LatchTable)} has an invalid {nameof(LatchState)} value. Data was probably corrupted!");
                Console.WriteLine("Restoring the measurements from OptimalSettings...");
                _eZDevice.LatchTable = RecordsToLatchTable(OptimalSettings.SourceMeasurements ?? new LatchDetectRecord[0]);
            }
        }

        /// <summary>
        /// Handles a disconnection by releasing the associated 
        /// <see cref="EZSimpleDevice"/>'s resources.
        /// </summary>
        /// <param name="sender">
        /// The <see cref="EZSimpleDevice"/> that fired this event.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void _eZDevice_Disconnected(Object sender, DisconnectedEventArgs e)
        {
            // Only the device this instance subscribed to may trigger the teardown.
            if (!ReferenceEquals(sender, _eZDevice))
            {
                throw new ArgumentException("Unexpected sender.");
            }

            Dispose();
        }

        #endregion Methods (general)

        #region Methods (i/o)

        /// <summary>
        /// Writes the specified settings to the current device.
        /// </summary>
        /// <param name="settings">
        /// <see cref="LatchDetectSettings"/> representing all 
        /// the settings to be set on the device.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <paramref name="settings"/> has more than <see cref="MaxTraceableMeasurementCount"/> 
        /// <see cref="Measurement"/>s.
        /// </exception>
        public void ApplySettings(LatchDetectSettings settings)
        {
            // The count is checked before any property is written, so an oversized set changes
            // nothing on the device.
            if (settings.SourceMeasurements != null &&
                settings.SourceMeasurements.Count > MaxTraceableMeasurementCount)
            {
                throw new ArgumentException($"Must not have more than {MaxTraceableMeasurementCount} source measurements.", nameof(settings));
            }

            // Each assignment writes one device parameter, so a failure partway through leaves
            // earlier values applied.
            _eZDevice.AWaveUpperTol = settings.A_Wave.UpperTolerance;
            _eZDevice.AWaveLowerTol = settings.A_Wave.LowerTolerance;
            _eZDevice.AWaveWeight = settings.A_Wave.Weight;
            _eZDevice.AWaveInverted = settings.A_Wave.Inverted;
            _eZDevice.AWaveEnabled = settings.A_Wave.Enabled;

            _eZDevice.GWaveUpperTol = settings.G_Wave.UpperTolerance;
            _eZDevice.GWaveLowerTol = settings.G_Wave.LowerTolerance;
            _eZDevice.GWaveWeight = settings.G_Wave.Weight;
            _eZDevice.GWaveInverted = settings.G_Wave.Inverted;
            _eZDevice.GWaveEnabled = settings.G_Wave.Enabled;

            _eZDevice.VWaveUpperTol = settings.V_Wave.UpperTolerance;
            _eZDevice.VWaveLowerTol = settings.V_Wave.LowerTolerance;
            _eZDevice.VWaveWeight = settings.V_Wave.Weight;
            _eZDevice.VWaveInverted = settings.V_Wave.Inverted;
            _eZDevice.VWaveEnabled = settings.V_Wave.Enabled;

            _eZDevice.LatchScoreTol = settings.LatchScoreTolerance;

            // Null SourceMeasurements leaves the device's latch table as it is; an empty list
            // clears it.
            if (settings.SourceMeasurements != null)
            {
                _eZDevice.LatchTable = RecordsToLatchTable(settings.SourceMeasurements);
            }
        }

        /// <summary>
        /// Stores the specified settings into the specified setting profile.
        /// </summary>
        /// <param name="settings">
        /// <see cref="LatchDetectSettings"/> representing the settings to be stored.
        /// </param>
        /// <param name="profile">
        /// The <see cref="CalvoMex.EZAnything.Data.SettingProfiles.SettingProfile"/> 
        /// to store the new settings within.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="profile"/> is <see cref="null"/>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="settings"/> has more than <see cref="MaxTraceableMeasurementCount"/> 
        /// <see cref="Measurement"/>s.
        /// </exception>
        public void ApplySettingsToProfile(LatchDetectSettings settings, Data.SettingProfiles.SettingProfile profile)
        {
            if (profile is null)
            {
                throw new ArgumentNullException(nameof(profile));
            }

            if (settings.SourceMeasurements != null &&
                settings.SourceMeasurements.Count > MaxTraceableMeasurementCount)
            {
                throw new ArgumentException($"Must not have more than {MaxTraceableMeasurementCount} source measurements.", nameof(settings));
            }

            // Change notifications are held until the block ends, so listeners see one batched
            // change rather than sixteen.
            using (profile.Settings.DeferSettingsChanged())
            {
                // Each new DynamicSetting borrows the device parameter's setting definition but
                // carries the value from settings, not from the device.
                profile.Settings.Replace(new DynamicSetting(_eZDevice.AWaveUpperTol.Setting) { Value = settings.A_Wave.UpperTolerance });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.AWaveLowerTol.Setting) { Value = settings.A_Wave.LowerTolerance });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.AWaveWeight.Setting) { Value = settings.A_Wave.Weight });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.AWaveInverted.Setting) { Value = settings.A_Wave.Inverted });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.AWaveEnabled.Setting) { Value = settings.A_Wave.Enabled });

                profile.Settings.Replace(new DynamicSetting(_eZDevice.GWaveUpperTol.Setting) { Value = settings.G_Wave.UpperTolerance });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.GWaveLowerTol.Setting) { Value = settings.G_Wave.LowerTolerance });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.GWaveWeight.Setting) { Value = settings.G_Wave.Weight });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.GWaveInverted.Setting) { Value = settings.G_Wave.Inverted });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.GWaveEnabled.Setting) { Value = settings.G_Wave.Enabled });

                profile.Settings.Replace(new DynamicSetting(_eZDevice.VWaveUpperTol.Setting) { Value = settings.V_Wave.UpperTolerance });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.VWaveLowerTol.Setting) { Value = settings.V_Wave.LowerTolerance });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.VWaveWeight.Setting) { Value = settings.V_Wave.Weight });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.VWaveInverted.Setting) { Value = settings.V_Wave.Inverted });
                profile.Settings.Replace(new DynamicSetting(_eZDevice.VWaveEnabled.Setting) { Value = settings.V_Wave.Enabled });

                profile.Settings.Replace(new DynamicSetting(_eZDevice.LatchScoreTol.Setting) { Value = settings.LatchScoreTolerance });

                if (settings.SourceMeasurements != null)
                {
                    // The table is serialized in the same 22-byte row layout the device uses, so a
                    // profile can be parsed like a device table.
                    profile.Settings.Replace(new DynamicSetting(_eZDevice.LatchTable.Setting) { Value = RecordsToLatchTable(settings.SourceMeasurements) });
                }
            }
        }

        /// <summary>
        /// Attempts to parse a <see cref="UEnum8"/>[,] 
        /// as a <see cref="LatchDetectRecord"/>[].
        /// </summary>
        /// <param name="latchTable">
        /// The byte array to convert.
        /// </param>
        /// <returns>
        /// The specified byte array converted into a <see cref="LatchDetectRecord"/>[].
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="latchTable"/> is <see cref="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="latchTable"/> does not have <see cref="TOTAL_BYTECOUNT"/> columns.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// A <see cref="LatchState"/> was expected, but an undefined value was encountered 
        /// instead.
        /// </exception>
        private static LatchDetectRecord[] LatchTableToRecords(UEnum8[,] latchTable)
        {
            if (latchTable == null)
            {
                throw new ArgumentNullException(nameof(latchTable));
            }

            // ASSUMPTION:
            // Latch table's format is ALWAYS
            // [i][j] = 
            // j >= 0 && j < 4:    Closing Speed
            // j >= 4 && j < 8:    A_Wave Measurement
            // j >= 8 && j < 12:   G_Wave Measurement
            // j >= 12 && j < 16:  V_Wave Measurement
            // j >= 16 && j < 17:  LatchState User
            // j >= 17 && j < 18:  LatchState System
            // j >= 18 && j < 22:  LatchDate

            var columnCount = latchTable.GetLength(COLUMN_INDEX);
            // Checked before the empty case, so even an empty table must be declared with 22
            // columns.
            if (columnCount != TOTAL_BYTECOUNT)
            {
                throw new ArgumentOutOfRangeException(nameof(latchTable), columnCount, $"Must have {TOTAL_BYTECOUNT} columns.");
            }

            // Empty LatchTable should still be of that length including 0.
            if (latchTable.Length <= 0)
            {
                return new LatchDetectRecord[0];
            }

            // Bytes non-abstractly colocated into UEnum8
            var bytes = latchTable.ToJagged();

            var records = new LatchDetectRecord[bytes.Length];
            for (var i = 0; i < bytes.Length; i++)
            {
                // Convert UEnum to byte all at once, 
                // and then cooerce into correct type.
                var bi = Array.ConvertAll(bytes[i], (val) => (byte)val);

                // BitConverter uses the machine's byte order, so the table is read in the same
                // order RecordsToLatchTable wrote it.
                var closingSpeed = BitConverter.ToSingle(bi, SPEED_OFFSET);
                var a_Wave = BitConverter.ToSingle(bi, A_OFFSET);
                var g_Wave = BitConverter.ToSingle(bi, G_OFFSET);
                var v_Wave = BitConverter.ToSingle(bi, V_OFFSET);
                var user = (LatchState)bi[USER_OFFSET];
                var system = (LatchState)bi[SYSTEM_OFFSET];
                var dateTaken = (UnixTime32)BitConverter.ToInt32(bi, DATE_OFFSET);

                // An undefined state throws ArgumentException; the refresh handler relies on this
                // to restore the table.
                if (!Enum.IsDefined(typeof(LatchState), user) || 
                    !Enum.IsDefined(typeof(LatchState), system))
                {
                    throw new ArgumentException("Invalid LatchState parsed from record.", nameof(latchTable));
                }

                var measurement = new LatchDetectMeasurement(
                    closingSpeed, g_Wave, a_Wave, v_Wave, dateTaken);

                records[i] = new LatchDetectRecord(
                    measurement,
                    user,
                    system);
            }

            return records;
        }
        
        /// <summary>
        /// Attempts to parse a <see cref="LatchDetectRecord"/>[] as a 
        /// <see cref="UEnum8"/>[,].
        /// </summary>
        /// <param name="records">
        /// The records to convert.
        /// </param>
        /// <returns>
        /// The byte array converted from the specified records.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="records"/> is <see cref="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="records"/> has a <see cref="ICollection.Count"/> that is less than 0.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="records"/> has a <see cref="ICollection.Count"/> that is greater 
        /// than <see cref="MaxTraceableMeasurementCount"/>.
        /// </exception>
        private static UEnum8[,] RecordsToLatchTable(IReadOnlyList<LatchDetectRecord> records)
        {
            if (records == null)
            {
                throw new ArgumentNullException(nameof(records));
            }

            // A list Count is never negative, so this check never fires.
            if (records.Count < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(records), $"Must have at least {0} record(s).");
            }

            if (records.Count > MaxTraceableMeasurementCount)
            {
                throw new ArgumentOutOfRangeException(nameof(records), $"Must have no more than {MaxTraceableMeasurementCount} record(s).");
            }

            // Empty records collection corresponds to an empty table.
            if (records.Count <= 0)
            {
                // Zero rows but still 22 columns, so parsing the result back passes the column
                // check.
                return new UEnum8[0, TOTAL_BYTECOUNT];
            }

            // Bytes constructed from all the record contents
            var bytes = new UEnum8[records.Count][];
            for (var i = 0; i < bytes.Length; i++)
            {
                var record = records[i];

                // A new 22-byte buffer per row; its bytes are laid out at the same offsets
                // LatchTableToRecords reads.
                var bi = new Byte[TOTAL_BYTECOUNT];
                BitConverter.GetBytes(record.Measurement.ClosingSpeed)
                    .CopyTo(bi, SPEED_OFFSET);
                BitConverter.GetBytes(record.Measurement.A_Wave)
                    .CopyTo(bi, A_OFFSET);
                BitConverter.GetBytes(record.Measurement.G_Wave)
                    .CopyTo(bi, G_OFFSET);
                BitConverter.GetBytes(record.Measurement.V_Wave)
                    .CopyTo(bi, V_OFFSET);
                bi[USER_OFFSET] = (Byte)record.UserInput;
                bi[SYSTEM_OFFSET] = (Byte)record.SystemOutput;
                // The date is converted to UnixTime32 first, so sub-second detail and values
                // outside 32 bits do not survive a round trip.
                BitConverter.GetBytes((Int32)(UnixTime32)record.Measurement.DateTaken)
                    .CopyTo(bi, DATE_OFFSET);

                // UEnum is non-abstractly colocated into Byte
                bytes[i] = Array.ConvertAll(bi, (value) => (UEnum8)value);
            }

            // Every row is exactly 22 long, so the jagged array converts to a rectangular table.
            return bytes.To2D();
        }

        #endregion Methods (i/o)
        

        #region IDisposable

        private bool disposedValue;

        /// <summary>
        /// Releases the unmanaged resources used by this object and, optionally, 
        /// releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> to release both managed and unmanaged resources; 
        /// <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Unsubscribing lets the device stop holding this instance and stops later
                    // table changes from refreshing it.
                    _eZDevice.Disconnected -= this._eZDevice_Disconnected;
                    _eZDevice.LatchTable.Changed -= RefreshRecordsAndSettings;
                }

                // Set even when disposing is false, so a second Dispose call does nothing.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Releases the managed and unmanaged resources used by this object.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(disposing)' method
            Dispose(disposing: true);
            // The class has no finalizer shown, so this only affects types that derive from it.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable
    }
}
