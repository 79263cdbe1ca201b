/*
 * Carries a calibrator's Start message: the sending device and a one-character run number. The
 * message is tagged with CalibratorCommand.Start through the explicit interface member.
 */
using CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.EventArgs
{
    public class ReceivedStartEventArgs : System.EventArgs, ICalibratorMessageEventArgs
    {
        public EZSimpleDevice Device { get; }

        public char RunNumber { get; }

        public ReceivedStartEventArgs(EZSimpleDevice device, char runNumber)
        {
            Device = device;
            RunNumber = runNumber;
        }

        CalibratorCommand ICalibratorMessageEventArgs.Command => CalibratorCommand.Start;

        public override string ToString()
        {
            // A RunNumber of '3' formats as "ReceivedStartEventArgs => RunNumber is :3".
            return $"{nameof(ReceivedStartEventArgs)} => {nameof(RunNumber)} is :{RunNumber}";
        }
    }
}
