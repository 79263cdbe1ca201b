/*
 * Builds a location record from text fields, converting ids to Guids, flags to bools, measured
 * values to doubles and the door name to a DoorLocation. Conversions run in argument order. The
 * door lookup accepts both a spaced label and a compact enum-style name.
 */
using System;
using CalvoMex.EZAnything.Data;

namespace Audit.Data.importholders
{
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

        public LocationHolder() { }

        /// <summary>
        /// The first failed parse stops the rest and its exception is passed on to the caller, so
        /// no holder is built.
        /// </summary>
        public LocationHolder(string id, string name, string isviewd, string isactive, string lowestclosedspeed, string lowestclosedenergy, string door, string kineectedgapenergy, string vehicleid)
        {
            try
            {
                ID = new Guid(id);
                Name = name;
                IsViewed = Convert.ToBoolean(isviewd);
                IsActive = Convert.ToBoolean(isactive);
                // Parsed with the current culture, so the decimal separator in the text has to
                // match the machine's settings.
                LowestClosedSpeed = Convert.ToDouble(lowestclosedspeed);
                LowestClosedEnergy = Convert.ToDouble(lowestclosedenergy);
                // Unlike the other fields, an unrecognized door name throws nothing and leaves
                // Door at the enum's default value.
                Door = ConvertDoorLocation(door);
                KinecticGapEnergy = Convert.ToDouble(kineectedgapenergy);
                Vehicle_id = new Guid(vehicleid);
            }
            catch { throw; }
        }

        private DoorLocation ConvertDoorLocation(string door)
        {
            // Stays at the enum's default (zero) value when no branch matches, for example for an
            // empty string.
            var location = default(DoorLocation);
            // Comparisons are exact and case-sensitive: "Left Front Door" and "LeftFront" both
            // give LeftFront, but "left front door" falls through.
            if (door == "Left Front Door" || door=="LeftFront")
            {
              location = DoorLocation.LeftFront;


            }
            else if (door == "Left Rear Door" || door == "LeftRear")
            {
                location = DoorLocation.LeftRear;

            }
            else if (door == "Right Front Door" || door =="RightFront")
            {
                location = DoorLocation.RightFront;

            }
            else if (door == "Right Rear Door" || door=="RightRear")
            {
                location = DoorLocation.RightRear;

            }
            else if (door == "Hood" || door=="Hood")
            {
                location = DoorLocation.Hood;


            }
            else if (door == "Trunk" || door=="Trunk")
            {
                location = DoorLocation.Trunk;

            }

            return location;
        }

    }
}
