/*
 * Internal view of a received measurement-stream message's command.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces
{
    interface IMeasurementStreamEventArgs
    {
        MeasurementStreamMessage.MessageCommand Command { get; }
    }
}
