using System;
using System.Collections.Generic;
using System.Linq;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

#nullable enable
namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public partial class Dimension
    {
        public sealed class Definition : CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces.DimensionDefinition.Base, IEquatable<Definition>
        {
            public Definition(System.String name, System.String units) : base(name, units)
            {}

            public Definition(CalvoMex.EZAnything.Data.MeasurementStreams.Dimension dimension) :
                this(dimension.Name, dimension.Units)
            {}

            public void Deconstruct(out System.String name, out System.String units)
            {
                name = Name;
                units = Units;
            }

            public Definition With(System.String? name = default, System.String? units = default)
                => new Definition(name ?? Name, units ?? Units);

            public bool Defines(CalvoMex.EZAnything.Data.MeasurementStreams.Dimension dimension)
                => CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces.DimensionDefinition.Equals(this, dimension);

            public Specific ToSpecific(Dimension.Specifier specifier)
                => new Specific(specifier, this);
            public Specific ToSpecific(Measurement.Set.Key measurement, Dimension.Set.Key dimension)
                => ToSpecific(new Dimension.Specifier(measurement, dimension));

            public override bool Equals(object obj) => Equals(obj as Definition);
            public bool Equals(Definition? other) => !(other is null) && Name == other.Name && Units == other.Units;
            public override int GetHashCode()
            {
                var hashCode = -1896513486;
                hashCode = hashCode * -1521134295 + EqualityComparer<System.String>.Default.GetHashCode(Name);
                hashCode = hashCode * -1521134295 + EqualityComparer<System.String>.Default.GetHashCode(Units);
                return hashCode;
            }
            public static bool operator ==(Definition left, Definition right) => EqualityComparer<Definition>.Default.Equals(left, right);
            public static bool operator !=(Definition left, Definition right) => !(left == right);

            internal Definition(Payload payload) :
                this((System.String)payload.Name, (System.String)payload.Units)
            {}

            internal static Payload ToPayload(Definition definition)
                => new Payload(definition);
            internal static Definition FromPayload(Payload payload)
                => new Definition(payload);

            internal struct Payload : ISizedPayload, IEquatable<Payload>
            {
                public StringUTF8Payload Units;
                public StringUTF8Payload Name;

                public Payload(Definition definition)
                {
                    var (name, units) = definition ?? throw new ArgumentNullException(nameof(definition));

                    Name = (CalvoMex.EZAnything.Data.Payloads.StringUTF8Payload)name;
                    Units = (CalvoMex.EZAnything.Data.Payloads.StringUTF8Payload)units;
                }

                public IEnumerable<byte> GetPayloadBytes()
                    => Units.GetPayloadBytes()
                            .Concat(Name.GetPayloadBytes());

                public void ParsePayloadBytes(byte[] payload, ref int index)
                {
                    Units.ParsePayloadBytes(payload, ref index);
                    Name.ParsePayloadBytes(payload, ref index);
                }
                public void ParsePayloadBytes(byte[] payload, int index) => ParsePayloadBytes(payload, ref index);

                public override string ToString() => $"\"{Name}\" ({Units})";

                public override bool Equals(object obj) => obj is Payload other && Equals(other);
                public bool Equals(Payload other) => Units.Equals(other.Units) && Name.Equals(other.Name);
                public override int GetHashCode()
                {
                    var hashCode = -966722724;
                    hashCode = hashCode * -1521134295 + Units.GetHashCode();
                    hashCode = hashCode * -1521134295 + Name.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Payload left, Payload right) => left.Equals(right);
                public static bool operator !=(Payload left, Payload right) => !(left == right);
            }

            public readonly struct Specific : IEquatable<Specific>
            {
                public Dimension.Specifier Specifier { get; }
                public Definition Definition { get; }

                public Specific(Dimension.Specifier specifier, Definition definition)
                {
                    Specifier = specifier;
                    Definition = definition;
                }

                public override string ToString() => $"({Specifier}) {Definition}";

                public void Deconstruct(out Dimension.Specifier specifier, out Definition definition)
                {
                    specifier = Specifier;
                    definition = Definition;
                }

                public override bool Equals(object obj) => obj is Specific other && Equals(other);
                public bool Equals(Specific other) => Specifier.Equals(other.Specifier) && EqualityComparer<Definition>.Default.Equals(Definition, other.Definition);
                public override int GetHashCode()
                {
                    var hashCode = -665027400;
                    hashCode = hashCode * -1521134295 + Specifier.GetHashCode();
                    hashCode = hashCode * -1521134295 + EqualityComparer<Definition>.Default.GetHashCode(Definition);
                    return hashCode;
                }

                public static bool operator ==(Specific left, Specific right) => left.Equals(right);
                public static bool operator !=(Specific left, Specific right) => !(left == right);
            }
        }
    }
}
