/*
 * Event arguments that pair a Measurement with an action string, both publicly settable.
 */
using System;
using System.Reactive.Linq;
using CalvoMex;
using CalvoMex.EZAnything;

namespace CalvoMex.EZAnything.Data.Models
{
    public class MeasurementEventArgs : EventArgs
    {
        public Measurement measurementChanged { get; set; }
        /// <summary>
        /// Stays null unless assigned.
        /// </summary>
        public string action { get; set; }
    }
}
