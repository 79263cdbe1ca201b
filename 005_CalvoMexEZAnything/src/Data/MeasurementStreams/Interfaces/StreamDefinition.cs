/*
 * Describes a stream definition as a non-empty set of measurements. The guard rejects empty sets,
 * the equality helper compares sets, and the abstract base enforces the guard on construction.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces
{
    using System;

    public static class StreamDefinition
    {
        /// <summary>
        /// Count of zero or less throws ArgumentOutOfRangeException naming paramName. The set is
        /// returned unchanged so it can be used inline in an assignment.
        /// </summary>
        internal static Measurement.Set GuardHasMeasurements(Measurement.Set measurements, string paramName)
        {
            if (measurements.Count <= 0)
                throw new ArgumentOutOfRangeException(paramName, measurements, "Must have at least one measurement.");

            return measurements;
        }

        public static bool Equals<TLeft, TRight>(TLeft left, TRight right)
            where TLeft : IStreamDefinition
            where TRight : IStreamDefinition
        {
            // Returns false when either side is null; otherwise equality follows Measurement.Set's
            // == operator.
            return !(left is null) && !(right is null) && left.Measurements == right.Measurements;
        }

        public abstract class Base : IStreamDefinition
        {
            public Measurement.Set Measurements { get; }

            internal Base(Measurement.Set measurements)
            {
                this.Measurements = StreamDefinition.GuardHasMeasurements(measurements, nameof(measurements));
            }

            public override string ToString()
                => this.Measurements.ToString();
        }
    }
}
