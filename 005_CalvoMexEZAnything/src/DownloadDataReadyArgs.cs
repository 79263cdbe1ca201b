using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    /// <summary>
    /// A downloaded measurement is complete and can be stored.
    /// </summary>
    public class DownloadDataReadyArgs : EventArgs
    {
        public Measurement Measurement;
        public bool Ready;
        public EZSimpleDevice Device;

        public DownloadDataReadyArgs(Measurement measurement, bool ready, EZSimpleDevice device = null)
        {
            Measurement = measurement;
            Ready = ready;
            Device = device;
        }
    }
}
