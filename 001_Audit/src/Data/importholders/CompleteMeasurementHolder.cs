/*
 * Holds one complete-measurement record read as text, turning the id into a Guid and the two curve
 * flags into bools while keeping the other values as strings.
 */
using System;

namespace Audit.Data.importholders
{
    public class CompleteMeasurementHolder
    {
        public Guid ID;

        public bool HasCurve;

        public bool ShowCurve;

        public string Vin;

        public string Description;

        public string Location;

        public string Vehicle;

        public string TimeStamp;

        public CompleteMeasurementHolder() { }

        public CompleteMeasurementHolder(string id, string hascurve, string showcurve, string vin, string description, string location, string vehicle, string timestamp)
        {

            // A malformed id throws; Convert.ToBoolean accepts "True" or "False" in any letter
            // case, gives false for null and throws on other text.
            ID = new Guid(id);
            HasCurve = Convert.ToBoolean(hascurve);
            ShowCurve = Convert.ToBoolean(showcurve);
            Vin = vin;
            Description = description;
            Location = location;
            Vehicle = vehicle;
            TimeStamp = timestamp;

        }
    }
}
