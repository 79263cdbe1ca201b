/*
 * Reports a sending-and-receiving status flag for a device; Device stays null when the constructor
 * is called without one.
 */
using System;

namespace CalvoMex.EZAnything
{
    public class CurrentlySendingAndReceivingChangedArgs : EventArgs
    {
        public bool Status;
        public EZSimpleDevice Device;

        public CurrentlySendingAndReceivingChangedArgs(bool _Status, EZSimpleDevice _Device = null)
        {
            Status = _Status;
            Device = _Device;
        }
    }
}
