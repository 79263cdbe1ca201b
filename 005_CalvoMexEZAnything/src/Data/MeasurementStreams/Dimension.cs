/*
 * Presents one dimension of a Measurement as a standalone object that holds only the measurement
 * and a dimension key. Name and Units are looked up through measurement.Dimensions on every read.
 * Values projects the measurement's value stream down to this key's sample. The constructor reads
 * the key once, so a key the measurement lacks fails at construction rather than on first use.
 * Equality and hashing combine the measurement with the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

#nullable enable
namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public sealed partial class Dimension : CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces.IDimensionDescription, CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces.IDimensionDefinition, IEquatable<Dimension>
    {
        private readonly CalvoMex.EZAnything.Data.MeasurementStreams.Measurement measurement;
        private readonly CalvoMex.EZAnything.Data.MeasurementStreams.Dimension.Set.Key dimension;

        public CalvoMex.EZAnything.EZSimpleDevice Device => measurement.Device;
        public CalvoMex.EZAnything.Data.MeasurementStreams.Clock Clock => measurement.Clock;
        public System.String Name => measurement.Dimensions[dimension].Name;
        public System.String Units => measurement.Dimensions[dimension].Units;

        public Dimension.Set.Key Key => dimension;
        /// <summary>
        /// Each emitted value keeps the measurement's timestamp and picks Samples by this key, so
        /// subscribing here subscribes to the measurement's stream.
        /// </summary>
        public System.IObservable<Dimension.Value> Values => measurement.Values.Select(value => new Dimension.Value(value.Timestamp, value.Samples[dimension]));

        public Dimension(CalvoMex.EZAnything.Data.MeasurementStreams.Measurement measurement, CalvoMex.EZAnything.Data.MeasurementStreams.Dimension.Set.Key dimension)
        {
            this.measurement = measurement ?? throw new ArgumentNullException(nameof(measurement));
            this.dimension = dimension;

            /* Assert at least one value is always readable: */
            _ = measurement.Dimensions[dimension];
        }

        /// <summary>
        /// Checks Has first and returns null for an absent key, where the constructor would throw.
        /// </summary>
        public static Dimension? TryCreate(Measurement measurement, Set.Key dimension)
            => measurement.Dimensions.Has(dimension) ? new Dimension(measurement, dimension) : null;

        /// <summary>
        /// Runs lazily and builds new instances on every enumeration; these compare equal to
        /// earlier ones by measurement and key.
        /// </summary>
        public static IEnumerable<Dimension> CreateAll(Measurement measurement)
            => measurement.Dimensions.Keys
                          .Select(dimension => new Dimension(measurement, dimension));

        public override string ToString() => $"{Device.Name} - \"{Name}\" ({Units})";

        public override bool Equals(object obj) => Equals(obj as Dimension);
        /// <summary>
        /// Measurement is compared with its own equality, not by reference.
        /// </summary>
        public bool Equals(Dimension? other) => !(other is null) && EqualityComparer<Measurement>.Default.Equals(measurement, other.measurement) && dimension.Equals(other.dimension);
        public override int GetHashCode()
        {
            var hashCode = 2042910078;
            hashCode = hashCode * -1521134295 + EqualityComparer<Measurement>.Default.GetHashCode(measurement);
            hashCode = hashCode * -1521134295 + dimension.GetHashCode();
            return hashCode;
        }
        public static bool operator ==(Dimension left, Dimension right) => EqualityComparer<Dimension>.Default.Equals(left, right);
        public static bool operator !=(Dimension left, Dimension right) => !(left == right);
    }
}
