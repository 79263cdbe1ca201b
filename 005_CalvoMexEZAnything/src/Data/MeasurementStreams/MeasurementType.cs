/*
 * Declares the abstract measurement kind that maps a dimension definition to one of the predefined
 * instances, each of which can find its device frequency setting. The base constructor is private,
 * so only nested types can derive from it.
 */
using System;
using CalvoMex.EZAnything.Data.DynamicSettings.Specialized;


namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    public abstract partial class MeasurementType
    {
        #region Constructors

        private MeasurementType()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the type for the first entry, in table order, whose text is contained in the
        /// dimension name. The check is a case-sensitive substring match: "Ambient Temperature"
        /// maps to Temperatures. It returns null when no entry matches, and the table is rebuilt on
        /// every call.
        /// </summary>
        public static MeasurementType From(Dimension.Definition dimension)
        {
            var typeMap = new (string dimensionName, MeasurementType type)[]
            {
                ("Temperature", Temperatures),
                ("Magnetic Field", MagneticField),
                ("Position", GlobalPositioningSystem),
                ("Acceleration", Inertial),
                ("Angular Velocity", Inertial),
                ("Pressure", Pressure),
                ("Motion Distance", Mouse),
                ("Surface Quality", Mouse)
            };

            foreach (var (dimensionName, type) in typeMap)
            {
                if (dimension.Name.Contains(dimensionName))
                {
                    return type;
                }
            }

            return null;
        }

        public abstract FrequencySetting GetFrequencySetting(EZSimpleDevice device);

        #endregion
    }
}
