/*
 * Internal contract for an outgoing measurement-stream command and its message data bytes.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces
{
    interface IMeasurementStreamArgument
    {
        MeasurementStreamMessage.MessageCommand Command { get; }

        byte[] GetMessageDataBytes();
    }
}
