using CalvoMex.MVVM;
using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// A vehicle under test, stored in the Vehicles table, with its locations (their Vehicle_Id).
    /// </summary>
    public partial class Vehicle : BindableBase
    {
        private string name, vin, description;
        private bool isActive;

        public Vehicle()
        {
            DateCreated = DateTime.Now.ToString();
        }

        public Vehicle(string name, string vin, string description) : this()
        {
            Name = name;
            Vin = vin;
            Description = description;
        }

        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get => name; set => SetValue(ref name, value); }
        public string Vin { get => vin; set => SetValue(ref vin, value); }
        public string Description { get => description; set => SetValue(ref description, value); }
        public bool IsActive { get => isActive; set => SetValue(ref isActive, value); }
        public string DateCreated { get; set; }
        /// <summary>Number of sessions since the vehicle was created; picks tolerances by age.</summary>
        public int Age { get; set; }
        public virtual ICollection<Location> Locations { get; set; } = new HashSet<Location>();

        public override string ToString() => Name;
    }
}
