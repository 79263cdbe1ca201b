/*
 * Event data for a disconnect: the DisconnectType and the affected device, both required by the
 * only constructor.
 */
using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    public class DisconnectedEventArgs : EventArgs
    {
        public DisconnectType Type;
        public EZSimpleDevice Device;
        public DisconnectedEventArgs(DisconnectType _Type, EZSimpleDevice _Device)
        {
            Type = _Type;
            Device = _Device;
        }
    }
}
