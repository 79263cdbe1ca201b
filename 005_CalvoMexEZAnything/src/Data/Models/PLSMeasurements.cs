namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// The PLS readings of a vehicle (see PLSMeasurementType). Audit keeps them out of its
    /// database; nothing else reads them yet.
    /// </summary>
    public class PLSMeasurements
    {
    }
}
