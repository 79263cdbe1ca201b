/*
 * Wraps Vehicle entities as ExpVehicle objects for display. ConvertToExpVehicles copies each
 * entity in a DbSet's Local view, meaning only entities already loaded or attached to the context,
 * with no database query. VehicleViewModel holds such a collection and a public handler field.
 */
using System;
using System.Collections.ObjectModel;
using System.Data.Entity;
using CalvoMex.EZAnything.Data.Models;

namespace Audit.Data.ViewModels
{
    public class ExpVehicle : Vehicle
    {
        public ExpVehicle() { }

        /// <summary>
        /// Only these seven properties are copied by assignment; any other Vehicle state keeps the
        /// ExpVehicle default.
        /// </summary>
        public ExpVehicle(Vehicle v) : this()
        {
            Name = v.Name;
            Vin = v.Vin;
            Description = v.Description;
            IsActive = v.IsActive;
            DateCreated = v.DateCreated;
            Age = v.Age;
            Id = v.Id;
        }

        public ExpVehicle( string newName, string newVin, string newDescription) : base (newName, newVin, newDescription) { }


        public static ObservableCollection<ExpVehicle> ConvertToExpVehicles(DbSet<Vehicle> vs)
        {
            // Each call builds a new collection, so views bound to an earlier result do not see
            // entities converted later.
            ObservableCollection<ExpVehicle> newEvs = new ObservableCollection<ExpVehicle>();
            foreach (var v in vs.Local)
            {
                ExpVehicle newEv = new ExpVehicle(v);
                newEvs.Add(newEv);
            }
            return newEvs;
        }
    }
    public class VehicleViewModel
    {
        /// <summary>
        /// This is a plain delegate field, not an event, so any caller can replace or invoke it
        /// directly.
        /// </summary>
        public EventHandler<EventArgs> OnChangeViewedVehicles;

        public ObservableCollection<ExpVehicle> ExpVehicles { get; set; }

        public VehicleViewModel()
        {
        }
    }
}
