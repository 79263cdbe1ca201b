/*
 * Holds one curve sample row, filled either through the base reflection step or by parsing each
 * string in the constructor.
 */
using Audit.Data.ImportHolders.Abstract;
using CalvoMex.EZAnything.Data;

namespace Audit.Data.ImportHolders
{
    public class CurveDataHolder : ImportHolder
    {
        #region Fields

        public System.Guid ID;
        public System.Guid CompleteMeasurementID;
        public double RawValue;
        public double Time;
        public string DeviceName;
        public CurveType Type;

        #endregion Fields

        #region Constructors

        public CurveDataHolder()
        {

        }
        /// <summary>
        /// Arguments are positional: cmid becomes CompleteMeasurementID, and type must name a
        /// CurveType member.
        /// </summary>
        public CurveDataHolder(string id, string cmid, string rawvalue, string time, string devicename, string type)
        {
            ID = new System.Guid(id);
            CompleteMeasurementID = new System.Guid(cmid);
            RawValue = System.Convert.ToDouble(rawvalue);
            Time = System.Convert.ToDouble(time);
            DeviceName = devicename;
            Type = ConvertToType(type);
        }

        #endregion Constructors

        #region Methods
        /// <summary>
        /// Enum.Parse is case-sensitive here and throws ArgumentException for a name that isn't a
        /// CurveType member.
        /// </summary>
        public CurveType ConvertToType(string type) => (CurveType)System.Enum.Parse(typeof(CurveType), type);
        #endregion Methods
    }
}
