/*
 * An entity keyed by the Vin string through [Key], with scan and soft-close flags and a
 * measurement count.
 */
namespace CalvoMex.EZAnything.Data.Models
{
    using System.ComponentModel.DataAnnotations;

    public class PLSVinTracking
    {
        [Key]
        public string Vin { get; set; }

        public bool IsScanned { get; set; }
             
        public bool IsSoftClose { get; set; }

        public int MeasurementCount { get; set; }
    }
}
