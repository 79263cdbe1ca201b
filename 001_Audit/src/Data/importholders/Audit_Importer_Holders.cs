/*
 * Holder classes that turn rows of text fields into typed values: Guids, booleans, doubles, a date
 * and enums from the CalvoMex data library. Each class has an empty constructor and one that takes
 * strings, parses each in order and stores the result in public fields. Malformed Guid, boolean or
 * number text throws out of most constructors, while unknown enum labels fall back to a fixed
 * value without an error. VehicleHolder swallows its conversion errors instead.
 */
using CalvoMex.EZAnything.Data;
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

        public CompleteMeasurementHolder()
        {
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "False" in any letter case, and a null argument
        /// gives false. TimeStamp and the text fields are stored exactly as given, with no parsing.
        /// </summary>
        public CompleteMeasurementHolder(string id, string hascurve, string showcurve, string vin, string description, string location, string vehicle, string timestamp)
        {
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

    public class CurveDataHolder
    {
        public Guid ID;
        public Guid CMID;
        public double RawValue;
        public double Time;
        public string DeviceName;
        public CurveType Type;

        public CurveDataHolder()
        {
        }

        public CurveDataHolder(string id, string cmid, string rawvalue, string time, string devicename, string type)
        {
            ID = new Guid(id);
            CMID = new Guid(cmid);
            RawValue = Convert.ToDouble(rawvalue);
            Time = Convert.ToDouble(time);
            DeviceName = devicename;
            Type = ConvertToType(type);
        }

        /// <summary>
        /// Matching is exact and case-sensitive. "force", "Gyroscope" or null all return FORCE, the
        /// same as "Force", so a mislabelled row can't be told apart once it has been converted.
        /// </summary>
        public CurveType ConvertToType(string type)
        {
            if (type == "Force") return CurveType.FORCE;
            else if (type == "Pressure") return CurveType.PRESSURE;
            else if (type == "Gyro") return CurveType.GYRO;
            else return CurveType.FORCE;
        }
    }

    public class LocationHolder
    {
        public Guid ID;
        public string Name;
        public bool IsViewed;
        public bool IsActive;
        public double LowestClosedSpeed;
        public double LowestClosedEnergy;
        public DoorLocation Door;
        public double KinecticGapEnergy;
        public Guid Vehicle_id;

        public LocationHolder()
        {
        }

        public LocationHolder(string id, string name, string isviewd, string isactive, string lowestclosedspeed, string lowestclosedenergy, string door, string kineectedgapenergy, string vehicleid)
        {
            // The first failing conversion stops the rest and its exception is passed on to the
            // caller, so no holder is built.
            try
            {
                ID = new Guid(id);
                Name = name;
                IsViewed = Convert.ToBoolean(false);
                IsActive = Convert.ToBoolean(false);
                LowestClosedSpeed = Convert.ToDouble(lowestclosedspeed);
                LowestClosedEnergy = Convert.ToDouble(lowestclosedenergy);
                Door = ConvertDoorLocation(door);
                KinecticGapEnergy = Convert.ToDouble(kineectedgapenergy);
                Vehicle_id = new Guid(vehicleid);
            }
            catch { throw; }
        }

        /// <summary>
        /// Each position accepts three spellings: a door name, a compact name and a window name.
        /// For example, "Right Rear Window" and "RightRear" both give RIGHT_REAR. Only the hood has
        /// a lowercase variant; every other comparison is case-sensitive.
        /// </summary>
        private DoorLocation ConvertDoorLocation(string door)
        {
            // Starting from the enum's default (zero) value means an unmatched or null name
            // returns that value instead of throwing.
            DoorLocation loc = new DoorLocation();
            if (door == "Left Front Door" || door == "LeftFront" || door == "Left Front Window") loc = DoorLocation.LEFT_FRONT;
            else if (door == "Left Rear Door" || door == "LeftRear" || door == "Left Rear Window") loc = DoorLocation.LEFT_REAR;
            else if (door == "Right Front Door" || door == "RightFront" || door == "Right Front Window") loc = DoorLocation.RIGHT_FRONT;
            else if (door == "Right Rear Door" || door == "RightRear" || door == "Right Rear Window") loc = DoorLocation.RIGHT_REAR;
            else if (door == "Hood" || door == "hood") loc = DoorLocation.HOOD;
            else if (door == "Trunk" || door == "Trunk/Decklid") loc = DoorLocation.TRUNK;
            return loc;
        }
    }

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
        public Guid Model_Id;
        public Guid ToleranceGroup_Id;
        public double? Radius;

        public MeasurementHolder()
        {
        }

        /// <summary>
        /// The 18 strings are positional and must follow the parameter order. A shifted column
        /// would send, for example, a serial into a Guid parse and throw.
        /// </summary>
        public MeasurementHolder(string id, string cmid, string time, string rawvalue, string rawave, string eval, string type, string isclosed, string islowestclosed, string isassumedclosed, string ezdeviceserial, string ezdevicetype, string rawhighunclosed, string rawlowestunclosed, string locationid, string modelid, string tolid, string radius)
        {
            ID = new Guid(id);
            CompleteMeasurementID = new Guid(cmid);
            // Convert.ToDateTime parses with the current culture, and a null argument gives
            // DateTime.MinValue.
            Timestamp = Convert.ToDateTime(time);
            RawValue = Convert.ToDouble(rawvalue);
            RawAverage = Convert.ToDouble(rawave);
            Eval = ConvertToLedState(eval);
            Type = ConvertToMesType(type);
            IsClosed = Convert.ToBoolean(isclosed);
            IsLowestClosed = Convert.ToBoolean(islowestclosed);
            IsAssumedClosed = Convert.ToBoolean(isassumedclosed);
            EZDeviceSerial = ezdeviceserial;
            EZDeviceType = ConvertToDeviceType(ezdevicetype);
            RawHighestUnclosed = Convert.ToDouble(rawhighunclosed);
            RawLowestUnclosed = Convert.ToDouble(rawlowestunclosed);
            LocationId = new Guid(locationid);
            // An empty string skips these three optional fields. Model_Id and ToleranceGroup_Id
            // then stay Guid.Empty, and Radius stays null, so a missing radius is distinct from 0.
            // A null argument is not skipped and reaches the Guid or double conversion.
            if (modelid != "") { Model_Id = new Guid(modelid); }
            if (tolid != "") { ToleranceGroup_Id = new Guid(tolid); }
            if (radius != "") { Radius = Convert.ToDouble(radius); }
        }

        /// <summary>
        /// "EZEnergy" maps to ENERGY. Any unrecognised or null name, including a force device's own
        /// label, maps to FORCE.
        /// </summary>
        public DeviceType ConvertToDeviceType(string type)
        {
            if (type == "EZEnergy") { return DeviceType.ENERGY; }
            else if (type == "EZKinetic") { return DeviceType.KINETIC; }
            else if (type == "EZPressure") { return DeviceType.PRESSURE; }
            else if (type == "EZSpeed") { return DeviceType.SPEED; }
            else { return DeviceType.FORCE; }
        }

        /// <summary>
        /// Some labels differ from their enum names: "PeakPressure" becomes PRESS and
        /// "TimeDifference" becomes TIME. Anything unmatched becomes FORCE, so FORCE also covers
        /// unknown types.
        /// </summary>
        public MeasurementType ConvertToMesType(string type)
        {
            if (type == "Speed") { return MeasurementType.SPEED; }
            else if (type == "Force") { return MeasurementType.FORCE; }
            else if (type == "Energy") { return MeasurementType.ENERGY; }
            else if (type == "PeakPressure") { return MeasurementType.PRESS; }
            else if (type == "Vacuum") { return MeasurementType.VACUUM; }
            else if (type == "TimeDifference") { return MeasurementType.TIME; }
            else if (type == "EnergySpeed") { return MeasurementType.ENERGYSPEED; }
            else if (type == "KineticEnergy") { return MeasurementType.KINETICENERGY; }
            else if (type == "Angle") { return MeasurementType.ANGLE; }
            else { return MeasurementType.FORCE; }
        }

        /// <summary>
        /// Unknown, empty or null states become OFF, the only fallback among these converters that
        /// is not a measurement kind.
        /// </summary>
        public LedState ConvertToLedState(string state)
        {
            if (state == "Red") { return LedState.RED; }
            else if (state == "Green") { return LedState.GREEN; }
            else if (state == "Yellow") { return LedState.YELLOW; }
            else if (state == "All") { return LedState.ALL; }
            else { return LedState.OFF; }
        }
    }

    public class VehicleHolder
    {
        public Guid ID;
        public string Name;
        public string Vin;
        public string Description;
        public bool IsActive;
        public string DateCreated;
        public int Age;
        public VehicleHolder()
        {
        }

        /// <summary>
        /// Unlike LocationHolder, this constructor catches every exception and returns normally.
        /// Fields assigned before the failing step keep their values, and the rest stay at their
        /// defaults.
        /// </summary>
        public VehicleHolder(string id, string name, string vin, string description, string isactive, string datecreated, string age)
        {
            try
            {
                ID = new Guid(id);
                Name = name;
                Vin = vin;
                Description = description;
                IsActive = Convert.ToBoolean(false);
                DateCreated = datecreated;
                // Convert.ToInt32 needs whole-number text. With "12.5" it throws a
                // FormatException, the catch below absorbs it, and Age stays 0 while ID, Name,
                // Vin, Description and DateCreated are already set.
                Age = Convert.ToInt32(age);
            }
            catch { }
        }
    }
}
