/*
 * Carries a calibrator's run-type message: the device and the VerificationTest value it reported.
 * The class implements only ICalibratorMessageEventArgs and does not derive from System.EventArgs.
 */
using System;
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.EventArgs
{
    public class ReceivedRunTypeEventArgs : ICalibratorMessageEventArgs
    {
        public EZSimpleDevice Device { get; }

        public VerificationTest RunType { get; }

        public ReceivedRunTypeEventArgs(EZSimpleDevice device, VerificationTest runType)
        {
            Device = device;
            RunType = runType;
        }

        CalibratorCommand ICalibratorMessageEventArgs.Command => CalibratorCommand.RunType;

        public override string ToString()
        {
            // For VerificationTest._25DPS this gives "ReceivedRunTypeEventArgs => RunType is
            // :_25DPS", because the enum prints by name.
            return $"{nameof(ReceivedRunTypeEventArgs)} => {nameof(RunType)} is :{RunType}";
        }
    }
}
