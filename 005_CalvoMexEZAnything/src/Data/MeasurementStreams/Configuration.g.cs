using System;

#nullable enable
namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public partial class Dimension
    {
        public readonly struct Configuration : IEquatable<Configuration>
        {
            public bool IsExcluded { get; }

            public Configuration(bool isExcluded)
            {
                IsExcluded = isExcluded;
            }

            public override string ToString() => $"{nameof(IsExcluded)}: {IsExcluded}";

            public Specific ToSpecific(Dimension.Specifier specifier)
                => new Specific(specifier, this);
            public Specific ToSpecific(Measurement.Set.Key measurement, Dimension.Set.Key dimension)
                => ToSpecific(new Dimension.Specifier(measurement, dimension));

            public override bool Equals(object obj) => obj is Configuration other && Equals(other);
            public bool Equals(Configuration other) => IsExcluded == other.IsExcluded;
            public override int GetHashCode() => -318350177 + IsExcluded.GetHashCode();

            public static bool operator ==(Configuration left, Configuration right) => left.Equals(right);
            public static bool operator !=(Configuration left, Configuration right) => !(left == right);

            public readonly struct Specific : IEquatable<Specific>
            {
                public Dimension.Specifier Specifier { get; }
                public Configuration Configuration { get; }

                public Specific(Dimension.Specifier specifier, Configuration configuration)
                {
                    Specifier = specifier;
                    Configuration = configuration;
                }

                public void Deconstruct(out Dimension.Specifier specifier, out Configuration configuration)
                {
                    specifier = Specifier;
                    configuration = Configuration;
                }

                public Specific With(Dimension.Specifier? specifier = default, Configuration? configuration = default)
                    => new Specific(specifier ?? Specifier, configuration ?? Configuration);

                public static Specific Create(Dimension.Specifier dimension, Configuration configuration)
                    => new Specific(dimension, configuration);

                public override string ToString() => $"{{{Specifier} {Configuration}}}";

                public override bool Equals(object obj) => obj is Specific other && Equals(other);
                public bool Equals(Specific other) => Specifier.Equals(other.Specifier) && Configuration.Equals(other.Configuration);
                public override int GetHashCode()
                {
                    var hashCode = -1918061484;
                    hashCode = hashCode * -1521134295 + Specifier.GetHashCode();
                    hashCode = hashCode * -1521134295 + Configuration.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Specific left, Specific right) => left.Equals(right);
                public static bool operator !=(Specific left, Specific right) => !(left == right);
            }
        }
    }
}
