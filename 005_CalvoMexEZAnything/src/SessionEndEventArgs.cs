/*
 * Names the device whose session ended; the constructor requires it.
 */
using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    public class SessionEndEventArgs : EventArgs
    {
        public EZSimpleDevice Device;
        public SessionEndEventArgs(EZSimpleDevice _Device)
        {
            Device = _Device;
        }
    }
}
