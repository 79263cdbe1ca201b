using CalvoMex.MVVM;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// One sample of a curve downloaded from a gauge, stored in the CurveDatas table under the
    /// complete measurement it belongs to. Time is in seconds from the curve's start.
    /// </summary>
    public partial class CurveData : BindableBase
    {
        private double? graphValue;

        public CurveData()
        {
        }

        public CurveData(Guid completeMeasurementId, double rawValue, double time, string deviceName, CurveType type)
        {
            CompleteMeasurementId = completeMeasurementId;
            RawValue = rawValue;
            Time = time;
            DeviceName = deviceName;
            Type = type;
        }

        public Guid Id { get; set; } = Guid.NewGuid();
        public Guid CompleteMeasurementId { get; set; }
        public double RawValue { get; set; }
        public double Time { get; set; }
        public string DeviceName { get; set; }
        public CurveType Type { get; set; }

        // Not stored.
        [NotMapped]
        public double ActualValue { get; set; }
        /// <summary>The value as charted, in the units shown; the raw value until set.</summary>
        [NotMapped]
        public double GraphValue { get => graphValue ?? RawValue; set => SetValue(ref graphValue, value); }
    }
}
