/*
 * Holds one measurement row: values, evaluation, closed flags, device identity and optional model,
 * tolerance group and radius. The parameterless constructor relies on the base reflection step,
 * where blank text for a nullable field becomes null. The string constructor parses its 18
 * positional arguments directly.
 */
using Audit.Data.ImportHolders.Abstract;
using CalvoMex.EZAnything.Data;

namespace Audit.Data.ImportHolders
{
    public class MeasurementHolder : ImportHolder
    {
        #region Fields

        public System.Guid ID;
        public System.Guid CompleteMeasurementID;
        public System.DateTime Timestamp;
        public double RawValue;
        public double RawAverageValue;
        public LedState Eval;
        public MeasurementType Type;
        public bool IsClosed;
        public bool IsLowestClosed;
        public bool IsAssumedClosed;
        public string EZDevice_Serial;
        public DeviceType EZDevice_Type;
        public double RawHighestUnclosedValue;
        public double RawLowestClosedValue;
        public System.Guid LocationId;
        /// <summary>
        /// These three fields are nullable, so a row without a model, tolerance group or radius
        /// leaves them null.
        /// </summary>
        public System.Guid? ModelID;
        public System.Guid? ToleranceGroupID;
        public double? Radius;

        #endregion Fields

        #region Constructors
        public MeasurementHolder()
        {

        }
        /// <summary>
        /// Argument order must follow the field order; rawlowestunclosed is stored in
        /// RawLowestClosedValue.
        /// </summary>
        public MeasurementHolder(string id, string cmid, string time, string rawvalue, string rawave, string eval, string type, string isclosed,
            string islowestclosed, string isassumedclosed, string ezdeviceserial, string ezdevicetype, string rawhighunclosed,
            string rawlowestunclosed, string locationid, string modelid, string tolid, string radius)
        {
            ID = new System.Guid(id);
            CompleteMeasurementID = new System.Guid(cmid);
            // Convert.ToDateTime parses using the current culture.
            Timestamp = System.Convert.ToDateTime(time);
            RawValue = System.Convert.ToDouble(rawvalue);
            RawAverageValue = System.Convert.ToDouble(rawave);
            Eval = ConvertToLedState(eval);
            Type = ConvertToMesType(type);
            IsClosed = System.Convert.ToBoolean(isclosed);
            IsLowestClosed = System.Convert.ToBoolean(islowestclosed);
            IsAssumedClosed = System.Convert.ToBoolean(isassumedclosed);
            EZDevice_Serial = ezdeviceserial;
            EZDevice_Type = ConvertToDeviceType(ezdevicetype);
            RawHighestUnclosedValue = System.Convert.ToDouble(rawhighunclosed);
            RawLowestClosedValue = System.Convert.ToDouble(rawlowestunclosed);
            LocationId = new System.Guid(locationid);
            // Only an exactly empty string leaves the field null; for example, modelid "" keeps
            // ModelID null, while whitespace text fails in the Guid constructor.
            if(modelid != "")
                ModelID = new System.Guid(modelid);
            if(tolid != "")
                ToleranceGroupID = new System.Guid(tolid);
            if(radius != "")
                Radius = System.Convert.ToDouble(radius);
        }
        /// <summary>
        /// Each of these three parses a member name or numeric string and throws ArgumentException
        /// for an unknown name.
        /// </summary>
        public DeviceType ConvertToDeviceType(string type) => (DeviceType)System.Enum.Parse(typeof(DeviceType), type);
        public MeasurementType ConvertToMesType(string type) => (MeasurementType)System.Enum.Parse(typeof(MeasurementType), type);
        public LedState ConvertToLedState(string state) => (LedState)System.Enum.Parse(typeof(LedState), state);

        #endregion Methods
    }
}
