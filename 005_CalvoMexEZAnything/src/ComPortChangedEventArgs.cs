/*
 * Carries the device whose COM port changed, the port string and the change kind, all set once
 * through the constructor.
 */
using System;

namespace CalvoMex.EZAnything
{
    public class ComPortChangedEventArgs : EventArgs
    {
        public EZSimpleDevice Device;
        public string PortChanged;
        public ComType ChangeType;
        public ComPortChangedEventArgs(EZSimpleDevice _device, string _portChanged, ComType _type)
        {
            Device = _device;
            PortChanged = _portChanged;
            ChangeType = _type;
        }
    }
}
