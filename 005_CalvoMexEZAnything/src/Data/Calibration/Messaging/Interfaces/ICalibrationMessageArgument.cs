/*
 * Contract for an outgoing calibrator command together with its message data bytes.
 */
namespace CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces
{
    public interface ICalibrationMessageArgument
    {
        CalibratorCommand Command { get; }
        byte[] GetMessageDataBytes();
    }
}
