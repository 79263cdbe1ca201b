using CalvoMex.EZAnything.Data.Models;

namespace Audit.Data.Constants
{
    /// <summary>
    /// The gap values a speed measurement holds when the gauge sent none, as exported and imported.
    /// </summary>
    public static class MeasurementConstants
    {
        public const double DefaultSpeedHighestUnclosedValue = Measurement.NoHighestUnclosedValue;
        public const double DefaultSpeedLowestClosedValue = Measurement.NoLowestClosedValue;
    }
}
