/*
 * Internal event data giving whether connecting was initiated, plus an optional device that
 * defaults to null.
 */
using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    internal class ConnectionEventArgs : EventArgs
    {
        public EZDevice Device;
        public bool ConnectInitiated;
        public ConnectionEventArgs(bool _ConnectInitiated, EZDevice _Device = null)
        {
            Device = _Device;
            ConnectInitiated = _ConnectInitiated;
        }
    }
}
