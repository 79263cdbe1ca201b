using System;

#nullable enable
namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public partial class Dimension
    {
        public readonly struct Value : IEquatable<Value>
        {
            public Timestamp Timestamp { get; }
            public Sample Sample { get; }

            public Value(Timestamp timestamp, Sample sample)
            {
                Timestamp = timestamp;
                Sample = sample;
            }

            public void Deconstruct(out Timestamp timestamp, out Sample sample)
            {
                timestamp = Timestamp;
                sample = Sample;
            }

            public Value With(Timestamp? timestamp, Sample? sample)
                => new Value(timestamp ?? Timestamp, sample ?? Sample);

            public override string ToString() => $"{Timestamp}: {Sample}";

            public override bool Equals(object obj) => obj is Value other && Equals(other);
            public bool Equals(Value other) => Timestamp.Equals(other.Timestamp) && Sample.Equals(other.Sample);
            public override int GetHashCode()
            {
                var hashCode = -360286462;
                hashCode = hashCode * -1521134295 + Timestamp.GetHashCode();
                hashCode = hashCode * -1521134295 + Sample.GetHashCode();
                return hashCode;
            }

            public static bool operator ==(Value left, Value right) => left.Equals(right);
            public static bool operator !=(Value left, Value right) => !(left == right);
        }
    }
}
