namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// Samples of the SealScan arm (part 003 builds them): three encoder angles in radians and the laser
    /// reading, with the base they were taken on or the serial number of the arm a saved pose names.
    /// </summary>
    public partial class Measurement
    {
        public Measurement(double encoder1, double encoder2, double encoder3, double laserDistance, double baseID) : this()
        {
            (Encoder1, Encoder2, Encoder3, LaserDistance, BaseID) = (encoder1, encoder2, encoder3, laserDistance, baseID);
        }

        public Measurement(double encoder1, double encoder2, double encoder3, double laserDistance, string serialNumber) : this()
        {
            (Encoder1, Encoder2, Encoder3, LaserDistance, EZDevice_Serial) = (encoder1, encoder2, encoder3, laserDistance, serialNumber);
        }
    }
}
