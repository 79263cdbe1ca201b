/*
 * These properties pass the wrapped EZDevice's gauge state through the handle. Each getter reads
 * the device at call time, so the values are current rather than snapshots. Only Location and
 * IsActive can be set, and they write straight to the device.
 */
using CalvoMex.EZAnything.Data;
using CalvoMex.EZAnything.Data.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalvoMex.EZAnything
{
    /// <summary>
    /// The gauge state a program reads from its handle (see EZDevice.GaugeCommands).
    /// </summary>
    public partial class EZSimpleDevice
    {
        public UnitsOfMeasurement_Legacy UnitsOfMeasurement => EZDevice.UnitsOfMeasurement;
        public double UpperTolerance => EZDevice.UpperTolerance;
        public double UpperWarning => EZDevice.UpperWarning;
        public double LowerWarning => EZDevice.LowerWarning;
        public double LowerTolerance => EZDevice.LowerTolerance;
        public double GapTolerance => EZDevice.GapTolerance;
        public double MaxAngle => EZDevice.MaxAngle;
        public double RadiusofCurvature => EZDevice.RadiusofCurvature;
        public double AngleForSpeed => EZDevice.AngleForSpeed;
        public DoorLocation CurrentDoorLocation => EZDevice.CurrentDoorLocation;
        public SealScanBaseStatus BaseStatus => EZDevice.BaseStatus;
        public int BatteryLevel => EZDevice.BatteryLevel;
        public ushort EncoderTimeout => EZDevice.EncoderTimeout;
        public float EncoderTimeoutSamplePercentage => EZDevice.EncoderTimeoutSamplePercentage;
        public bool MotionDetected => EZDevice.MotionDetected;
        public double SampleRate => EZDevice.SampleRate;
        public int DownloadBufferSize => EZDevice.DownloadBufferSize;
        /// <summary>
        /// IsMeasuring is the device's IsCurrentlyMeasuring under another name.
        /// </summary>
        public bool IsMeasuring => EZDevice.IsCurrentlyMeasuring;
        /// <summary>
        /// Measurements returns the device's own collection object, so changes made through it
        /// reach the device and its observers.
        /// </summary>
        public ObservableCollection<Measurement> Measurements => EZDevice.Measurements;
        /// <summary>
        /// CurSessionMeasurements returns the device's own list, not a copy.
        /// </summary>
        public List<Measurement> CurSessionMeasurements => EZDevice.CurSessionMeasurements;
        public Location Location { get => EZDevice.Location; set => EZDevice.Location = value; }
        public bool IsActive { get => EZDevice.IsActive; set => EZDevice.IsActive = value; }

        /// <summary>
        /// This writes the device's DisplayValueOne; the handle has no getter for it.
        /// </summary>
        public void SetDisplayValueone(double value) => EZDevice.DisplayValueOne = value;
    }
}
