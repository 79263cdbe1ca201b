/*
 * Event data for a message whose content could not be parsed; it keeps only the command. The
 * constructor throws for undefined MessageCommand values.
 */
using System;

using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;

namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.EventArgs
{
    internal class ReceivedUnparsableEventArgs : System.EventArgs, IMeasurementStreamEventArgs
    {
        public MeasurementStreamMessage.MessageCommand Command { get; }

        public ReceivedUnparsableEventArgs(MeasurementStreamMessage.MessageCommand command)
        {
            if (!Enum.IsDefined(typeof(MeasurementStreamMessage.MessageCommand), command))
                throw new ArgumentException("Not a valid MessageCommand!", nameof(command));

            this.Command = command;
        }

        public override string ToString()
            => $"{nameof(ReceivedUnparsableEventArgs)}";
    }
}
