/*
 * Common view of calibration event data: the message type and the calibration command involved.
 */
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces
{
    public interface ICalibrationMessageEventArgs
    {
        MessageType MessageType { get; }
        CalibrationMessage.MessageCommand Command { get; }
    }
}
