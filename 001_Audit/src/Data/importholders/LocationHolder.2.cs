/*
 * Holds one location row with speed and energy limits, a door position and its vehicle id. It is
 * filled either through the base reflection step or by converting each string in the constructor.
 */
using Audit.Data.ImportHolders.Abstract;
using CalvoMex.EZAnything.Data;

namespace Audit.Data.ImportHolders
{
    public class LocationHolder : ImportHolder
    {
       #region Fields 

        public System.Guid ID;
        public string Name;
        public bool IsViewed;
        public bool IsActive;
        public double LowestClosedSpeed;
        public double LowestClosedEnergy;
        /// <summary>
        /// Its name matches LocationFieldIndex.LowestClosedEnergySpeed, which is how GetFieldById
        /// ties column 9 to this field.
        /// </summary>
        public double LowestClosedEnergySpeed;
        public DoorLocation Door;
        public double KineticGapEnergy;
        public System.Guid VehicleID;
        #endregion Fields

        #region Constructors
        public LocationHolder()
        {

        }
        public LocationHolder(string id, string name, string isviewd, string isactive, 
            string lowestclosedspeed, string lowestclosedenergy,
            string lowestclosedenergyspeed, string door, string kineectedgapenergy, 
            string vehicleid)
        {
            // The bare throw rethrows unchanged, so a bad Guid, number or door name still ends
            // construction with the original exception and stack trace.
            try
            {
                ID = new System.Guid(id);
                Name = name;
                IsViewed = System.Convert.ToBoolean(isviewd);
                IsActive = System.Convert.ToBoolean(isactive);
                LowestClosedSpeed = System.Convert.ToDouble(lowestclosedspeed);
                LowestClosedEnergy = System.Convert.ToDouble(lowestclosedenergy);
                LowestClosedEnergySpeed = System.Convert.ToDouble(lowestclosedenergyspeed);
                Door = ConvertDoorLocation(door);
                KineticGapEnergy = System.Convert.ToDouble(kineectedgapenergy);
                VehicleID = new System.Guid(vehicleid);
            }
            catch { throw; }
        }
        /// <summary>
        /// The text must exactly match a DoorLocation member name or be a numeric string; anything
        /// else throws ArgumentException.
        /// </summary>
        private DoorLocation ConvertDoorLocation(string door) => (DoorLocation)System.Enum.Parse(typeof(DoorLocation), door);
        #endregion Constructors

        #region Methods
        #endregion Methods
    }
}
