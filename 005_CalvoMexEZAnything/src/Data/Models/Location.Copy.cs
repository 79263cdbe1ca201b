namespace CalvoMex.EZAnything.Data.Models
{
    public partial class Location
    {
        /// <summary>
        /// A copy of the given location's own values (Id included, so copy and original match by name and Id) with
        /// the same vehicle; the copy starts with no measurements and is not the entity the context tracks.
        /// </summary>
        public Location(Location l) : this(l.Name, l.Vehicle, l.Door)
        {
            Id = l.Id;
            IsViewed = l.IsViewed;
            IsActive = l.IsActive;
            LowestClosedSpeed = l.LowestClosedSpeed;
            LowestClosedEnergy = l.LowestClosedEnergy;
            LowestClosedEnergySpeed = l.LowestClosedEnergySpeed;
            KineticGapEnergy = l.KineticGapEnergy;
        }
    }
}
