using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// A vehicle as offered in a choice list: its name and the names of its door locations.
    /// </summary>
    public class VehicleClassShort
    {
        public VehicleClassShort(Vehicle vehicle)
        {
            ID = vehicle.Id.ToString();
            Name = vehicle.Name;
            DoorLocations = vehicle.Locations.Select(l => l.Name).ToList();
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public List<string> DoorLocations { get; set; }

        public override string ToString() => Name;
    }
}
