/*
 * Holds one curve sample parsed from text: two Guids, the raw value and time as doubles, the
 * device name, and the curve type looked up by name.
 */
using System;
using CalvoMex.EZAnything.Data;

namespace Audit.Data.importholders
{
    public class CurveDataHolder
    {

        public Guid ID;

        public Guid CMID;

        public double RawValue;

        public double Time;

        public string DeviceName;

        public CurveType Type;

        public CurveDataHolder() { }
        public CurveDataHolder(string id, string cmid, string rawvalue, string time, string devicename, string type)
        {
            ID = new Guid(id);
            CMID = new Guid(cmid);
            RawValue = Convert.ToDouble(rawvalue);
            Time = Convert.ToDouble(time);
            DeviceName = devicename;
            Type = ConvertToType(type);
            
        }

        public CurveType ConvertToType(string type)
        { 

            // Exact, case-sensitive match; any other name, null included, falls back to Force, so
            // "Temp" also yields Force.
            if (type=="Force")
            return CurveType.Force;
        else if (type=="Pressure")
            return CurveType.Pressure;
        else if (type=="Gyro")
        return CurveType.Gyro;
        else
            return CurveType.Force;
        }
    }
}
