/*
 * Builds a vehicle record from text; the conversions sit in a try with an empty catch, so the
 * first failure silently stops them. For example, a bad isactive keeps ID through Description but
 * leaves IsActive false, DateCreated null and Age zero.
 */
using System;

namespace Audit.Data.importholders
{
    public class VehicleHolder
    {

        public Guid ID;

        public string Name;

        public string Vin;

        public string Description;

        public bool IsActive;

        public string DateCreated;

        public int Age;

        public VehicleHolder() { }

        public VehicleHolder(string id, string name, string vin, string description, string isactive, string datecreated, string age)
        {

            try
            {
                ID = new Guid(id);
                Name = name;
                Vin = vin;
                Description = description;
                IsActive = Convert.ToBoolean(isactive);
                DateCreated = datecreated;
                Age = Convert.ToInt32(age);

            }
            catch { }
        
        }


    }
}
