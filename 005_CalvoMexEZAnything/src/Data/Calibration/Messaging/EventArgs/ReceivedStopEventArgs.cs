/*
 * Carries a calibrator's Stop message for a device, with an IsReply flag that the creator sets.
 * Command is fixed to Stop, reachable only through the interface.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.EventArgs
{
    public class ReceivedStopEventArgs : System.EventArgs, ICalibratorMessageEventArgs
    {
        public EZSimpleDevice Device { get; }

        public bool IsReply { get; }

        public ReceivedStopEventArgs(EZSimpleDevice device, bool isReply)
        {
            Device = device;
            IsReply = isReply;
        }

        CalibratorCommand ICalibratorMessageEventArgs.Command => CalibratorCommand.Stop;

        public override string ToString()
        {
            // Prints only the type name, leaving out Device and IsReply.
            return $"{nameof(ReceivedStopEventArgs)}";
        }
    }
}
