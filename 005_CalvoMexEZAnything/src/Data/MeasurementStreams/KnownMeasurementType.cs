namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    using System;
    using System.Linq;

    /// <summary>
    /// Maps stream names to broad categories for grouping.
    /// </summary>
    public class KnownMeasurementType
    {
        /// <summary>
        /// Given a EZ A name which has the form, EZA-[type]-[slot]- return
        /// the type
        /// </summary>
        public static string GetMeasurementType(string name)
        {
            string measurementType = "";
            // Split('-') also splits on hyphens inside a part, so a type like "X-Y" shifts the
            // slot and changes the part count; null input throws here.
            var p = name.Split('-');
            if (p.Count() < 3)
            {
                return name;
            }
            // Exactly four parts bypasses the lookup, so its type text is returned untrimmed and
            // unmapped.
            if (p.Count() == 4)
            {
                return p[1];  // used when we create custom "sensors" by mounting laser 
            }
            // Trim lets "EZA- Pressure -3" still match; matching is case-sensitive, and unmatched
            // types fall through to the empty result.
            switch (p[1].Trim())
            {
                case "Temperature":
                    measurementType = "Temperature";
                    break;
                case "Magnetic Field":
                    measurementType = "Magnetic Field";
                    break;
                case "Position": // this is Dog Tag GPS incl paired with cell 
                    measurementType = "GPS";
                    break;
                case "Acceleration":
                case "Angular Velocity":
                    measurementType = "Inertial";
                    break;
                case "Pressure":
                    measurementType = "Pressure";
                    break;
                case "Motion Distance": 
                case "Surface Quality":
                    measurementType = "Mouse";
                    break;
            }
            return measurementType;
        }
    }
}
