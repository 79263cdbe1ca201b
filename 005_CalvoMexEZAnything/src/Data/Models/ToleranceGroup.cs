using System;
using System.Collections.Generic;

namespace CalvoMex.EZAnything.Data.Models
{
    /// <summary>
    /// The limits of a measurement kind for a vehicle model. Each limit is kept per age: the key is
    /// the number of sessions from which the value applies.
    /// </summary>
    public class ToleranceGroup
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public Dictionary<int, double> UpperTolerances { get; set; } = new Dictionary<int, double>();
        public Dictionary<int, double> UpperWarnings { get; set; } = new Dictionary<int, double>();
        public Dictionary<int, double> LowerTolerances { get; set; } = new Dictionary<int, double>();
        public Dictionary<int, double> LowerWarnings { get; set; } = new Dictionary<int, double>();
    }
}
