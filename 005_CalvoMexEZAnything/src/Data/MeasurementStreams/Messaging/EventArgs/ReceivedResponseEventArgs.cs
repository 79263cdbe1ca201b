/*
 * Event data for a response that carries only its command. The constructor rejects any byte value
 * that is not a declared MessageCommand.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.EventArgs
{
    using System;

    using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;

    internal class ReceivedResponseEventArgs : EventArgs, IMeasurementStreamEventArgs
    {
        public MeasurementStreamMessage.MessageCommand Command { get; }

        public ReceivedResponseEventArgs(MeasurementStreamMessage.MessageCommand command)
        {
            // Stops undefined values cast from a byte from reaching handlers that switch on
            // Command.
            if (!Enum.IsDefined(typeof(MeasurementStreamMessage.MessageCommand), command))
                throw new ArgumentException("Not a valid MessageCommand!", nameof(command));

            this.Command = command;
        }

        public override string ToString()
            => $"{nameof(ReceivedResponseEventArgs)}";
    }
}
