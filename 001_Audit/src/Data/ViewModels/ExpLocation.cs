/*
 * Extends Location with an ExpVehicle property that each constructor fills in its own way.
 */
using CalvoMex.EZAnything.Data.Models;

namespace Audit.Data.ViewModels
{
    public class ExpLocation : Location
    {
        #region RelatedProperties
        public ExpVehicle ExpVehicle { get; set; }
        #endregion RelatedProperties
        #region Constructors
        public ExpLocation() : base()
        {
            // Wraps the Vehicle left by the base constructor, so ExpVehicle is never null after
            // default construction.
            ExpVehicle = new ExpVehicle(Vehicle);
        }

        /// <summary>
        /// ExpVehicle is not assigned here and stays null.
        /// </summary>
        public ExpLocation(Location l) : base(l)
        {
        }

        public ExpLocation(string newName, ExpVehicle expVehicle, CalvoMex.EZAnything.Data.DoorLocation doorLocation = CalvoMex.EZAnything.Data.DoorLocation.NA) : base(newName, expVehicle, doorLocation)
        {
            // Keeps the same instance that was handed to the base constructor.
            ExpVehicle = expVehicle;
        } 
        #endregion Constructors
    }
}
