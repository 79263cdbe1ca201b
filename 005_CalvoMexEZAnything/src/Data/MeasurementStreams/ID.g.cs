using System;

#nullable enable
namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public partial class Dimension
    {
        public readonly struct ID : IEquatable<ID>
        {
            public Set.Key Key { get; }
            public Measurement.ID Measurement { get; }

            public ID(Set.Key key, Measurement.ID measurement)
            {
                Key = key;
                Measurement = measurement;
            }

            public void Deconstruct(out Set.Key key, out Measurement.ID measurement)
            {
                key = Key;
                measurement = Measurement;
            }

            public ID With(Set.Key? key = default, Measurement.ID? measurement = default)
                => new ID(key ?? Key, measurement ?? Measurement);

            public override string ToString() => $"{GetHashCode()}";

            public override bool Equals(object obj) => obj is ID other && Equals(other);
            public bool Equals(ID other) => Key.Equals(other.Key) && Measurement.Equals(other.Measurement);
            public override int GetHashCode()
            {
                var hashCode = -953962321;
                hashCode = hashCode * -1521134295 + Key.GetHashCode();
                hashCode = hashCode * -1521134295 + Measurement.GetHashCode();
                return hashCode;
            }

            public static bool operator ==(ID left, ID right) => left.Equals(right);
            public static bool operator !=(ID left, ID right) => !(left == right);
        }
    }
}
