/*
 * Holds one vehicle row, filled either through the base reflection step or by converting each
 * string in the constructor.
 */
using Audit.Data.ImportHolders.Abstract;

namespace Audit.Data.ImportHolders
{
    public class VehicleHolder : ImportHolder
    {
        #region Fields

        public System.Guid ID;
        public string Name;
        public string Vin;
        public string Description;
        public bool IsActive;
        public string DateCreated;
        public int Age;

        #endregion Fields

        #region Constructors
        public VehicleHolder() 
        {

        }
        public VehicleHolder(string id, string name, string vin, string description, string isactive, string datecreated,string age)
        {
            // The empty catch swallows any failure, so fields set before it keep their values and
            // the rest stay default. For example, isactive "yes" leaves ID, Name, Vin and
            // Description set, IsActive false, DateCreated null and Age 0.
            try
            {
                ID = new System.Guid(id);
                Name = name;
                Vin = vin;
                Description = description;
                IsActive = System.Convert.ToBoolean(isactive);
                DateCreated = datecreated;
                Age = System.Convert.ToInt32(age);
            }
            catch {}
        }


        #endregion Constructors

        #region Methods
        #endregion Methods
    }
}
