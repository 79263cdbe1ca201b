/*
 * Holds one complete measurement row. The parameterless constructor leaves the fields to be filled
 * by the base class's reflection step, matched by header name. The string constructor instead
 * converts each argument directly into its field.
 */
using Audit.Data.ImportHolders.Abstract;

namespace Audit.Data.ImportHolders
{
    public class CompleteMeasurementHolder : ImportHolder
    {
        #region Fields

        public System.Guid ID;
        public bool HasCurveData;
        public bool ShowCurve;
        public string Vin;
        public string Description;
        public string Location;
        public string Vehicle;
        public string Timestamp;

        #endregion Fields

        #region Constructors

        public CompleteMeasurementHolder()
        {

        }
        /// <summary>
        /// id must be Guid text, and the flags must be "true" or "false" in any letter case.
        /// Timestamp is kept as the raw string.
        /// </summary>
        public CompleteMeasurementHolder(string id, string hascurve, string showcurve, string vin, string description, string location, string vehicle, string timestamp)
        {
            ID = new System.Guid(id);
            HasCurveData = System.Convert.ToBoolean(hascurve);
            ShowCurve = System.Convert.ToBoolean(showcurve);
            Vin = vin;
            Description = description;
            Location = location;
            Vehicle = vehicle;
            Timestamp = timestamp;
        }

        #endregion Constructors

        #region Methods

        #endregion Methods
    }
}
