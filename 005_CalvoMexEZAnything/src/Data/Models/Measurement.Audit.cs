namespace CalvoMex.EZAnything.Data.Models
{
    public partial class Measurement
    {
        /// <summary>Whether a measurement of this type carries the radius its speed is converted with (Audit's energy speeds).</summary>
        public static bool ShouldHaveRadius(MeasurementType type) => type == MeasurementType.LinearSpeed || type == MeasurementType.ClosingSpeed;
    }
}
