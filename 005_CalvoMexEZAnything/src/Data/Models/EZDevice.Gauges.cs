/*
 * Holds the gauge state that measurement parsing writes onto a device and that the screens read
 * back: the device's list of measurements, the latest and displayed values, LEDs, curve samples
 * and door state. Three events pass measurements and downloads on to listeners, and each one is
 * raised with this device as the sender.
 */
using System;
using System.Collections.ObjectModel;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// The gauge state the legacy measurement parsers (CommandRouterV55.cs, .ClosingMeasurements,
    /// .JouleAngleWindowCurves) keep on the device: the session's measurements, the latest values
    /// shown, the LEDs and curve data, and the events that hand them to Connect.
    /// </summary>
    public partial class EZDevice
    {
        /// <summary>
        /// Backing fields for the three properties below that go through SetValue; the other
        /// properties here are plain auto-properties.
        /// </summary>
        private LedState _leds;
        private bool _isCurrentlyMeasuring;
        private Measurement _mostRecentMeas;

        public LedState Leds { get => _leds; set => SetValue(ref _leds, value); }
        public bool IsCurrentlyMeasuring { get => _isCurrentlyMeasuring; set => SetValue(ref _isCurrentlyMeasuring, value); }
        public Measurement MostRecentMeas { get => _mostRecentMeas; set => SetValue(ref _mostRecentMeas, value); }
        public Measurement MeasThatMatters { get; set; }
        public Guid lastSpeedMeasurementId { get; set; }
        public Guid lastEnergyMeasurementId { get; set; }
        /// <summary>
        /// Get-only, so this one collection lives as long as the device. CurSessionMeasurements
        /// skips as many items as StartSessionMeasurements counted, so the session is marked by
        /// position in this list.
        /// </summary>
        public ObservableCollection<Measurement> Measurements { get; } = new ObservableCollection<Measurement>();
        public Location Location { get; set; }
        public Model CurrentModel { get; set; }
        public bool DoorClosed { get; set; }
        public bool CalibrationMode { get; set; }
        public double SampleRate { get; set; } = 1000;
        /// <summary>
        /// Starts empty, while LastCurveData stays null until something assigns it.
        /// </summary>
        public ObservableCollection<CurveData> CurveData { get; set; } = new ObservableCollection<CurveData>();
        public ObservableCollection<CurveData> LastCurveData { get; set; }
        public double DisplayValueOne { get; set; }
        public double DisplayValueTwo { get; set; }
        public double DisplayValueThree { get; set; }

        public event EventHandler<CalvoMex.EZAnything.MeasurementEventArgs> Measurement;
        public event EventHandler<DownloadDataEventArgs> DataDownloaded;
        public event EventHandler<DownloadDataReadyArgs> DownloadDataReady;

        public void AddMeasurement(Measurement measurement) => Measurements.Add(measurement);

        /// <summary>
        /// The sender given is ignored and this device is passed on in its place, so subscribers
        /// always see the device. With no subscribers the call does nothing.
        /// </summary>
        public void OnMeasurement(object sender, CalvoMex.EZAnything.MeasurementEventArgs e) => Measurement?.Invoke(this, e);

        public void OnDataDownloaded(object sender, DownloadDataEventArgs e) => DataDownloaded?.Invoke(this, e);

        public void OnDownloadDataReady(object sender, DownloadDataReadyArgs e) => DownloadDataReady?.Invoke(this, e);

        /// <summary>
        /// Lets code outside the class raise the change notification for a property by name.
        /// </summary>
        public void FirePropertyChanged(string propertyName) => OnPropertyChanged(propertyName);
    }
}
