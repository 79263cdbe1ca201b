/*
 * Carries a calibrator's Home message: the sending device and whether its motor is at the home
 * position. The Command tag is fixed to Home, the ASCII 'H' byte.
 */
using System;
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.EventArgs
{
    public class ReceivedHomeEventArgs : System.EventArgs, ICalibratorMessageEventArgs
    {
        public EZSimpleDevice Device { get; }

        public bool IsMotorAtHomePosition { get; }

        public ReceivedHomeEventArgs(EZSimpleDevice device, bool isMotorAtHomePosition)
        {
            Device = device;
            IsMotorAtHomePosition = isMotorAtHomePosition;
        }

        /// <summary>
        /// An explicit interface member, so Command can only be read through an
        /// ICalibratorMessageEventArgs reference, not on the class itself.
        /// </summary>
        CalibratorCommand ICalibratorMessageEventArgs.Command => CalibratorCommand.Home;

        public override string ToString()
        {
            return $"{nameof(ReceivedHomeEventArgs)}";
        }
    }
}
