using System;
using System.Linq;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

#nullable enable
namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public partial class Dimension
    {
        public readonly struct Specifier : IEquatable<Specifier>
        {
            public Measurement.Set.Key Measurement { get; }
            public Set.Key Dimension { get; }

            public Specifier(Measurement.Set.Key measurement, Set.Key dimension)
            {
                Measurement = measurement;
                Dimension = dimension;
            }

            public void Deconstruct(out Measurement.Set.Key measurement, out Set.Key dimension)
            {
                measurement = Measurement;
                dimension = Dimension;
            }

            public Specifier With(Measurement.Set.Key? measurement = default, Set.Key? dimension = default)
                => new Specifier(measurement ?? Measurement, dimension ?? Dimension);

            public override string ToString() => $"({Measurement}, {Dimension})";

            public override bool Equals(object obj) => obj is Specifier other && Equals(other);
            public bool Equals(Specifier other) => Measurement.Equals(other.Measurement) && Dimension.Equals(other.Dimension);
            public override int GetHashCode()
            {
                var hashCode = -289774658;
                hashCode = hashCode * -1521134295 + Measurement.GetHashCode();
                hashCode = hashCode * -1521134295 + Dimension.GetHashCode();
                return hashCode;
            }

            public static bool operator ==(Specifier left, Specifier right) => left.Equals(right);
            public static bool operator !=(Specifier left, Specifier right) => !(left == right);

            internal static Payload ToPayload(Specifier key)
                => key;
            internal static Specifier FromPayload(Payload payload)
                => payload;

            internal struct Payload : ISizedPayload, IEquatable<Payload>
            {
                public Measurement.Set.Key.Payload Measurement;
                public Set.Key.Payload Dimension;

                public Specifier Value
                {
                    get => new Specifier(Measurement, Dimension);
                    set
                    {
                        var (measurement, dimension) = value;

                        Measurement = measurement;
                        Dimension = dimension;
                    }
                }

                public System.Collections.Generic.IEnumerable<System.Byte> GetPayloadBytes()
                    => Measurement.GetPayloadBytes()
                                  .Concat(Dimension.GetPayloadBytes());

                public void ParsePayloadBytes(System.Byte[] payload, ref System.Int32 index)
                {
                    Measurement.ParsePayloadBytes(payload, ref index);
                    Dimension.ParsePayloadBytes(payload, ref index);
                }
                public void ParsePayloadBytes(System.Byte[] payload, System.Int32 index) => ParsePayloadBytes(payload, ref index);



                public static implicit operator Specifier(Payload payload) => payload.Value;
                public static implicit operator Payload(Specifier specifier) => new Payload { Value = specifier};

                public override string ToString() => Value.ToString();

                public override bool Equals(object obj) => obj is Payload other && Equals(other);
                public bool Equals(Payload other) => Measurement.Equals(other.Measurement) && Dimension.Equals(other.Dimension);
                public override int GetHashCode()
                {
                    var hashCode = -289774658;
                    hashCode = hashCode * -1521134295 + Measurement.GetHashCode();
                    hashCode = hashCode * -1521134295 + Dimension.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Payload left, Payload right) => left.Equals(right);
                public static bool operator !=(Payload left, Payload right) => !(left == right);
            }
        }
    }
}
