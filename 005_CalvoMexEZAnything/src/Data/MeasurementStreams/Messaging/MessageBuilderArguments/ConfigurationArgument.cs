namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.MessageBuilderArguments
{
    using System.Linq;

    using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;
    using CalvoMex.EZAnything.Data.Payloads;

    /// <summary>
    /// Builds the data bytes of a StartStream command from a stream configuration. The constructor
    /// accepts only StartStream. The bytes are produced through the explicit interface method,
    /// which turns the included dimensions into a StartStreamCommandMessage and copies out its
    /// generated bytes.
    /// </summary>
    internal readonly struct ConfigurationArgument : IMeasurementStreamArgument
    {
        public MeasurementStreamMessage.MessageCommand Command { get; }

        public Stream.Configuration Configuration { get; }

        public ConfigurationArgument(MeasurementStreamMessage.MessageCommand command, Stream.Configuration configuration)
        {
            // Any command other than StartStream throws, because StartStream is the only message
            // that carries a configuration.
            if (command == MeasurementStreamMessage.MessageCommand.StartStream)
                this.Command = command;
            else
                throw new System.ArgumentException("Invalid MessageCommand.", nameof(command));

            this.Configuration = configuration;
        }

        /// <summary>
        /// Explicit implementation, so the method is reachable only through an
        /// IMeasurementStreamArgument reference.
        /// </summary>
        byte[] IMeasurementStreamArgument.GetMessageDataBytes()
        {
            MeasurementStreamMessage message;
            // A default(ConfigurationArgument) skips the constructor and holds Command None, so it
            // lands in the else branch and throws InvalidOperationException.
            if (this.Command == MeasurementStreamMessage.MessageCommand.StartStream)
            {
                // The payload is built from the Specifier of each dimension whose configuration
                // does not have IsExcluded set. The specifiers keep the configuration's order.
                message = new StartStreamCommandMessage(this.Configuration.Dimensions
                                                            .Where(specific => !specific.Configuration.IsExcluded)
                                                            .Select(specific => specific.Specifier)
                                                            .Select(Dimension.Specifier.ToPayload)
                                                            .ToSequencePayload());
            }
            else
                throw new System.InvalidOperationException($"{nameof(this.Command)} is set to an invalid value: {this.Command}.");

            // ToArray copies the generated byte sequence into a new array.
            return System.Linq.Enumerable.ToArray(message.GenerateMessageDataBytes());
        }

        public override string ToString()
            => $"{nameof(ConfigurationArgument)} => {this.Configuration}";
    }
}
