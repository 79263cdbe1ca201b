/*
 * Names the device a reconnect concerns; the constructor requires it.
 */
using System;

namespace CalvoMex.EZAnything
{
    public class ReconnectEventArgs : EventArgs
    {
        public EZSimpleDevice Device;
        public ReconnectEventArgs(EZSimpleDevice _Device)
        {
            Device = _Device;
        }
    }
}
