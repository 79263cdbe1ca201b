/*
 * Carries a serial number string, which remains settable after construction.
 */
using System;

namespace CalvoMex.EZAnything
{
    public class SerialNoEventArgs : EventArgs
    {
        public SerialNoEventArgs(string serialNo)
        {
            SerialNo = serialNo;
        }
        public string SerialNo { get; set; }

    }
}
