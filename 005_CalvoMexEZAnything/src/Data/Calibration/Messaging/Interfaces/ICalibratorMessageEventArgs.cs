/*
 * Shared view of each received calibrator message: the sending device and its command.
 */
namespace CalvoMex.EZAnything.Data.Calibration.Messaging.Interfaces
{
    public interface ICalibratorMessageEventArgs
    {
        EZSimpleDevice Device { get; }
        CalibratorCommand Command { get; }
    }
}
