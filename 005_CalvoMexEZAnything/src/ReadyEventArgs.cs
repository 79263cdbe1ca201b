/*
 * Reports readiness as a ReadyType together with a function-name string and the device concerned,
 * all three required.
 */
using CalvoMex.EZAnything.Data.Models;
using System;

namespace CalvoMex.EZAnything
{
    public class ReadyEventArgs : EventArgs
    {
        public ReadyType Type;
        public string FunctionName;
        public EZSimpleDevice Device;
        public ReadyEventArgs(ReadyType _Type, string _FunctionName, EZSimpleDevice _Device)
        {
            Type = _Type;
            FunctionName = _FunctionName;
            Device = _Device;
        }
    }
}
