/*
 * Signals a download with zero data, carrying the action string and an optional device.
 */
using System;

namespace CalvoMex.EZAnything
{
    public class DownloadDataZeroEventArgs : EventArgs
    {
        public string Action { get; set; }
        public EZSimpleDevice Device;
        public DownloadDataZeroEventArgs(string action, EZSimpleDevice _Device = null)
        {
            Action = action;
            Device = _Device;
        }
    }
}
