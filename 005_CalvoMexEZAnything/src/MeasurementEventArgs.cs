/*
 * Event data for a measurement, with an action string and an optional device that defaults to
 * null.
 */
using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    public class MeasurementEventArgs : EventArgs
    {
        public Measurement Measurement { get; set; }
        public string Action { get; set; }
        public EZSimpleDevice Device;
        public MeasurementEventArgs(Measurement _Measurement, string _action, EZSimpleDevice _Device = null)
        {
            Measurement = _Measurement;
            Action = _action;
            Device = _Device;
        }
    }
}
