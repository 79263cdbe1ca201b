/*
 * Internal save request; when UpdatePreviouslyConnected is true, Connect first clears
 * PreviouslyConnected on the device whose name matches Device.Name.
 */
using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    internal class SaveDevicesEventArgs : EventArgs
    {
        public EZDevice Device;
        public bool UpdatePreviouslyConnected;
        public SaveDevicesEventArgs(bool _UpdatePreviouslyConnected, EZDevice _Device = null)
        {
            Device = _Device;
            UpdatePreviouslyConnected = _UpdatePreviouslyConnected;
        }
    }
}
