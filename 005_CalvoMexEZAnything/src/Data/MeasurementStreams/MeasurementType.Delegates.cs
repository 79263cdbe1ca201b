/*
 * Builds the predefined MeasurementType instances, each of which finds the transmission frequency
 * setting on a given device through a stored delegate. The Delegates struct holds the lookup
 * function and converts implicitly into a Delegated instance, which just invokes it. Inertial and
 * Pressure first try the generic high- or low-frequency lookup and fall back to a setting specific
 * to their own kind.
 */
using System;
using System.Linq;
using CalvoMex.EZAnything.Data.DynamicSettings.Specialized;


namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public abstract partial class MeasurementType
    {
        #region Static Fields

        /// <summary>
        /// Searches the device for a low transmission frequency setting and wraps the first match.
        /// FirstOrDefault yields the default when nothing is found, and the ?? fallbacks below
        /// depend on that.
        /// </summary>
        private static readonly Delegates LowFrequency = new Delegates
        {
            GetFrequencySetting = device => LowTransmissionFrequencySetting.Searcher.Search(device).Select(FrequencySetting.From<LowTransmissionFrequency>).FirstOrDefault()
        };

        private static readonly Delegates HighFrequency = new Delegates
        {
            GetFrequencySetting = device => HighTransmissionFrequencySetting.Searcher.Search(device).Select(FrequencySetting.From<HighTransmissionFrequency>).FirstOrDefault()
        };

        /// <summary>
        /// Each assignment runs the implicit conversion and creates a separate Delegated, so
        /// Temperatures, MagneticField and GlobalPositioningSystem share the same lookup behaviour
        /// but are not the same reference.
        /// </summary>
        public static readonly MeasurementType Temperatures = LowFrequency;
        public static readonly MeasurementType MagneticField = LowFrequency;
        public static readonly MeasurementType GlobalPositioningSystem = LowFrequency;
        public static readonly MeasurementType Mouse = HighFrequency;
        /// <summary>
        /// Static fields initialize in textual order, so HighFrequency has to be declared above
        /// this line for the copy to see its delegate. The initializer then replaces only
        /// GetFrequencySetting.
        /// </summary>
        public static readonly MeasurementType Inertial = new Delegates(HighFrequency)
        {
            GetFrequencySetting = device
                => (HighFrequency.GetFrequencySetting(device)
                    ?? InertialFrequencySetting.Searcher.Search(device).Select(FrequencySetting.From<GyroAndAccelFrequencies>).FirstOrDefault())
        };
        /// <summary>
        /// Tries the generic low-frequency setting first and falls back to the pressure-specific
        /// samples-per-second setting only when that lookup gives null.
        /// </summary>
        public static readonly MeasurementType Pressure = new Delegates(LowFrequency)
        {
            GetFrequencySetting = device
                => (LowFrequency.GetFrequencySetting(device)
                    ?? PressureFrequencySetting.Searcher.Search(device).Select(FrequencySetting.From<PressureSamplesPerSecond>).FirstOrDefault())
        };

        #endregion

        #region Structs

        private struct Delegates
        {
            public Func<EZSimpleDevice, FrequencySetting> GetFrequencySetting;

            /// <summary>
            /// Assigning this copies every field at once, so fields added later are carried over
            /// and the object initializer only overrides the fields it names.
            /// </summary>
            public Delegates(in Delegates that)
            {
                this = that;
            }

            public static implicit operator MeasurementType(Delegates delegates) => new Delegated { Delegates = delegates };
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// The only concrete subclass shown; MeasurementType's private constructor limits
        /// derivation to nested types such as this one.
        /// </summary>
        private sealed class Delegated : MeasurementType
        {
            #region Fields

            public Delegates Delegates;

            #endregion

            #region Overrides of MeasurementType

            public override FrequencySetting GetFrequencySetting(EZSimpleDevice device)
            {
                return Delegates.GetFrequencySetting(device);
            }

            #endregion
        }
        #endregion
    }
}
