/*
 * Event data that pairs a device with a JSON string; both are fixed at construction.
 */
using System;

using CalvoMex.EZAnything.Data.Models;


namespace CalvoMex.EZAnything.Data.Diagnostics {
  public class ReceivedDiagnosticJsonEventArgs : EventArgs {
        public EZSimpleDevice Device { get; }
        public string Json { get; }
        public ReceivedDiagnosticJsonEventArgs(EZSimpleDevice device, string json) => (Device, Json) = (device, json);
    }
}
