/*
 * Builds one measurement record from seventeen text fields: ids become Guids, the timestamp a
 * DateTime, readings doubles and flags bools. The evaluation, measurement type and device type go
 * through three lookup methods instead. Each lookup matches exact names and returns a fixed
 * fallback for anything else, so bad text in those fields never throws, whereas a bad Guid, date,
 * number or flag does. The model and tolerance group ids are optional: an empty string leaves them
 * at Guid.Empty.
 */
using System;
using CalvoMex.EZAnything.Data;

namespace Audit.Data.importholders
{
    public class MeasurementHolder
    {
        public Guid ID;
        
        public Guid CompleteMeasurementID;

        public DateTime Timestamp;

        public double RawValue;

        public double RawAverage;

        public LedState Eval;

        public MeasurementType Type;

        public bool IsClosed;

        public bool IsLowestClosed;

        public bool IsAssumedClosed;

        public string EZDeviceSerial;

        public DeviceType EZDeviceType;

        public double RawHighestUnclosed;

        public double RawLowestUnclosed;

        public Guid LocationId;

        /// <summary>
        /// Guid.Empty unless the constructor gets a non-empty model id.
        /// </summary>
        public Guid Model_Id;

        public Guid ToleranceGroup_Id;


        public MeasurementHolder() { }

        public MeasurementHolder(string id, string cmid, string time, string rawvalue, string rawave, string eval, string type, string isclosed, string islowestclosed, string isassumedclosed, string ezdeviceserial, string ezdevicetype, string rawhighunclosed, string rawlowestunclosed, string locationid, string modelid, string tolid)
        {
            ID = new Guid(id);
            CompleteMeasurementID = new Guid(cmid);
            // Convert.ToDateTime parses with the current culture, so the date format in the text
            // must match the machine's settings; null gives DateTime.MinValue.
            Timestamp = Convert.ToDateTime(time);
            RawValue = Convert.ToDouble(rawvalue);
            RawAverage = Convert.ToDouble(rawave);
            Eval = ConvertToLedState(eval);
            Type = ConvertToMesType(type);
            IsClosed = Convert.ToBoolean(isclosed);
            IsLowestClosed = Convert.ToBoolean(islowestclosed);
            IsAssumedClosed = Convert.ToBoolean(isassumedclosed);
            EZDeviceSerial = ezdeviceserial;
            EZDeviceType= ConvertToDeviceType(ezdevicetype);
            RawHighestUnclosed = Convert.ToDouble(rawhighunclosed);
            RawLowestUnclosed = Convert.ToDouble(rawlowestunclosed);
            // The location id is required here, unlike the model and tolerance group ids below.
            LocationId = new Guid(locationid);
            // Only the exact empty string is skipped; null is not, and goes on to the Guid
            // constructor.
            if (modelid != "")
            {
                Model_Id = new Guid(modelid);
            }
            if (tolid!=""){
                ToleranceGroup_Id = new Guid(tolid);
            }
        }

        /// <summary>
        /// Case-sensitive: "EZSpeed" gives EZSpeed, while "ezspeed" or an unlisted type gives
        /// Unknown.
        /// </summary>
        public DeviceType ConvertToDeviceType(string type)
        {
            if(type == "EZEnergy")
            {
                return DeviceType.EZEnergy;
            }
            else if(type == "EZKinetic")
            {
                return DeviceType.EZKinetic;
            }
            else if(type == "EZPressure")
            {
                return DeviceType.EZPressure;
            }
            else if(type == "EZSpeed")
            {
                return DeviceType.EZSpeed;
            }
            else
            {
                return DeviceType.Unknown;
            }
        }

        /// <summary>
        /// Unknown names fall back to Force, so "Force" and an unrecognized string such as "" give
        /// the same result and can't be told apart afterwards.
        /// </summary>
        public MeasurementType ConvertToMesType(string type)
        {
            if(type == "Speed")
            {
                return MeasurementType.Speed;
            }
            else if(type == "Force")
            {
                return MeasurementType.Force;
            }
            else if (type == "Energy")
            {
                return MeasurementType.Energy;
            }
            else if (type == "PeakPressure")
            {
                return MeasurementType.PeakPressure;
            }
            else if (type == "Vacuum")
            {
                return MeasurementType.Vacuum;
            }
            else if (type == "TimeDifference")
            {
                return MeasurementType.TimeDifference;
            }
            else if (type == "EnergySpeed")
            {
                return MeasurementType.EnergySpeed ;
            }
            else if (type == "KineticEnergy")
            {
                return MeasurementType.KineticEnergy;
            }
            else if (type == "Angle")
            {
                return MeasurementType.Angle;
            }
            else
            {
                return MeasurementType.Force;
            }

        }

        /// <summary>
        /// Off is never compared directly; "Off", an empty string and any other unmatched text all
        /// reach it through the last branch.
        /// </summary>
        public LedState ConvertToLedState(string state)
        {
            if(state == "Red")
            {
                return LedState.Red;
            }
            else if(state == "Green")
            {
                return LedState.Green;
            }
            else if (state == "Yellow")
            {
                return LedState.Yellow;
            }
            else if (state == "All")
            {
                return LedState.All;
            }
            else
            {
                return LedState.Off;
            }
        }
    }
}
