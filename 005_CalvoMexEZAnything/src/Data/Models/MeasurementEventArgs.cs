using System;
using System.Reactive.Linq;
using Metrology.Stats;
using Metrology.Utility;
using Metrology.Utility.Feature_Calc;
using CalvoMex;
using CalvoMex.EZAnything;
using CalvoMex.Machine.Stages;
using CalvoMex.MathUtil;
using CalvoMex.Measurements;
using CalvoMex.Measurements.Responsible.Results;
using CalvoMex.Nugets;
using CalvoMex.Points;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// Event payload for a changed measurement; both properties are settable and start null until
    /// the raiser assigns them.
    /// </summary>
    public class MeasurementEventArgs : EventArgs
    {
        public Measurement measurementChanged { get; set; }
        /// <summary>
        /// Free text describing what was done to the measurement.
        /// </summary>
        public string action { get; set; }
    }
}
