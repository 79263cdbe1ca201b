namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.MessageBuilderArguments
{
    using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;

    /// <summary>
    /// Builds the data bytes of payload-free commands. StopStream and StartStream are accepted.
    /// Stop becomes a StopStreamCommandMessage; start becomes a StartStreamCommandMessage with a
    /// default payload in place of a dimension list.
    /// </summary>
    internal struct EmptyArgument : IMeasurementStreamArgument
    {
        public MeasurementStreamMessage.MessageCommand Command { get; }

        public EmptyArgument(MeasurementStreamMessage.MessageCommand command)
        {
            // Any other value throws, and that includes None, which the switch below has no case
            // for.
            if (command != MeasurementStreamMessage.MessageCommand.StopStream && command != MeasurementStreamMessage.MessageCommand.StartStream)
                throw new System.ArgumentException("Invalid MessageCommand.", nameof(command));

            this.Command = command;
        }

        byte[] IMeasurementStreamArgument.GetMessageDataBytes()
        {
            MeasurementStreamMessage message;
            switch (this.Command)
            {
                case MeasurementStreamMessage.MessageCommand.StopStream:
                    message = new StopStreamCommandMessage();
                    break;

                case MeasurementStreamMessage.MessageCommand.StartStream:
                    // Passes default rather than a sequence of specifiers, which sets it apart
                    // from the configured start in ConfigurationArgument.
                    message = new StartStreamCommandMessage(default);
                    break;

                // Reached by default(EmptyArgument), whose Command is None because the constructor
                // was never run.
                default:
                    throw new System.InvalidOperationException($"{nameof(this.Command)} is set to an invalid value: {this.Command}.");
            }

            return System.Linq.Enumerable.ToArray(message.GenerateMessageDataBytes());
        }

        public override string ToString()
            => $"{nameof(EmptyArgument)}";
    }
}
