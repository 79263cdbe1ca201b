/*
 * Event data carrying a received stream description together with its command. Only declared
 * MessageCommand values are accepted.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.EventArgs
{
    using System;

    using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;

    internal class ReceivedStreamEventArgs : EventArgs, IMeasurementStreamEventArgs
    {
        public MeasurementStreamMessage.MessageCommand Command { get; }

        public Stream.Description Stream { get; }

        public ReceivedStreamEventArgs(MeasurementStreamMessage.MessageCommand command, Stream.Description stream)
        {
            // The command is validated before anything is stored; the description is kept as
            // passed, unchecked.
            if (!Enum.IsDefined(typeof(MeasurementStreamMessage.MessageCommand), command))
                throw new ArgumentException("Not a valid MessageCommand!", nameof(command));

            this.Command = command;
            this.Stream = stream;
        }

        public override string ToString()
            => $"{nameof(ReceivedStreamEventArgs)} => {this.Stream}";
    }
}
