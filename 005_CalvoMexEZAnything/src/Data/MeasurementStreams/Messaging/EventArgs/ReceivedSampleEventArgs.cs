/*
 * Event data pairing a received stream sample with the command it came under. The command must be
 * a declared MessageCommand.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.EventArgs
{
    using System;

    using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;

    internal class ReceivedSampleEventArgs : EventArgs, IMeasurementStreamEventArgs
    {
        public MeasurementStreamMessage.MessageCommand Command { get; }

        public Stream.Value Sample { get; }

        public ReceivedSampleEventArgs(MeasurementStreamMessage.MessageCommand command, Stream.Value sample)
        {
            // The command is checked; the sample is stored as given, without validation.
            if (!Enum.IsDefined(typeof(MeasurementStreamMessage.MessageCommand), command))
                throw new ArgumentException("Not a valid MessageCommand!", nameof(command));

            this.Command = command;
            this.Sample = sample;
        }

        public override string ToString()
            => $"{nameof(ReceivedSampleEventArgs)} => {this.Sample}";
    }
}
