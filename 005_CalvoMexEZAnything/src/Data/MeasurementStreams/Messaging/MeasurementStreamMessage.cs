/*
 * Defines the stream message family on top of SubcommandMessage. A one-byte command enum selects
 * start, value or stop. Abstract middle classes fix the payload type: none, a sequence of
 * fixed-size items, a stream value, or a stream description. Sealed leaves pair each command with
 * Command or Response. Static helpers parse raw data bytes into a typed command and payload,
 * starting at index 0.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams.Messaging
{
    using CalvoMex.EZAnything.Data.Payloads;
    using CalvoMex.EZAnything.Data.Payloads.Interfaces;

    internal abstract class MeasurementStreamMessage : SubcommandMessage
    {
        /// <summary>
        /// The underlying byte is what the message carries as its command; None (zero) is also what
        /// a default struct field of this type holds.
        /// </summary>
        public enum MessageCommand : byte
        {
            None = 0x00, // [NUL]

            StartStream = 0x53, // [S]
            StreamValue = 0x56, // [V]
            StopStream  = 0x50, // [P]
        }

        

        /// <summary>
        /// Hides the base Command and casts it back to this enum, so callers get typed values
        /// without casting.
        /// </summary>
        public new MessageCommand Command
            => (MessageCommand)base.Command;

        public MeasurementStreamMessage(MessageCommand command, MessageType type, IPayload payload)
            : base(command, type, payload)
        {
            // nothing for now
        }



        /// <summary>
        /// Delegates to the generic SubcommandMessage parser with this enum as the command type,
        /// reading from the start of dataBytes.
        /// </summary>
        public static (MessageCommand Command, byte[] Payload) ParseMessageDataBytes(byte[] dataBytes)
            => SubcommandMessage.ParseMessageDataBytes<MessageCommand>(dataBytes, startIndex: 0);

        /// <summary>
        /// The non-throwing form of the parser: it reports failure through the bool result instead
        /// of an exception.
        /// </summary>
        public static bool TryParseMessageDataBytes(byte[] dataBytes, out MessageCommand command, out byte[] payload)
            => SubcommandMessage.TryParseMessageDataBytes(dataBytes, startIndex: 0, out command, out payload);
    }

    internal abstract class EmptyPayloadMessage : MeasurementStreamMessage
    {
        /// <summary>
        /// Hides the base Payload and returns null, which matches the null that the constructor
        /// passes to the base.
        /// </summary>
        public new IPayload Payload
            => null;

        public EmptyPayloadMessage(MessageCommand command, MessageType type)
            : base(command, type, null)
        {
            // nothing for now
        }
    }

    internal abstract class SequencePayloadMessage<TPayload> : MeasurementStreamMessage
        where TPayload : struct, ISizedPayload
    {
        /// <summary>
        /// The constructor accepts only SequencePayload&lt;TPayload&gt;, so this cast reads back
        /// the type that was passed in.
        /// </summary>
        public new SequencePayload<TPayload> Payload
            => (SequencePayload<TPayload>)base.Payload;

        public SequencePayloadMessage(MessageCommand command, MessageType type, SequencePayload<TPayload> payload)
            : base(command, type, payload)
        {
            // nothing for now
        }
    }

    internal abstract class StreamValueMessage : MeasurementStreamMessage
    {
        public new Stream.Value.Payload Payload
            => (Stream.Value.Payload)base.Payload;

        public StreamValueMessage(MessageCommand command, MessageType type, Stream.Value.Payload payload)
            : base(command, type, payload)
        {
            // nothing for now
        }

        /// <summary>
        /// Converts raw payload bytes to a stream value through the shared PayloadMessage parser;
        /// the Try form returns false instead of throwing.
        /// </summary>
        public static Stream.Value.Payload ParsePayload(byte[] payload)
            => PayloadMessage.ParsePayload<Stream.Value.Payload>(payload);

        public static bool TryParsePayload(byte[] payload, out Stream.Value.Payload value)
            => PayloadMessage.TryParsePayload(payload, out value);
    }

    internal abstract class StreamHeaderMessage : MeasurementStreamMessage
    {
        public new Stream.Description.Payload Payload
            => (Stream.Description.Payload)base.Payload;

        public StreamHeaderMessage(MessageCommand command, MessageType type, Stream.Description.Payload payload)
            : base(command, type, payload)
        {
            // nothing for now
        }

        /// <summary>
        /// Same pattern as StreamValueMessage, but for the stream description (header) payload.
        /// </summary>
        public static Stream.Description.Payload ParsePayload(byte[] payload)
            => PayloadMessage.ParsePayload<Stream.Description.Payload>(payload);

        public static bool TryParsePayload(byte[] payload, out Stream.Description.Payload header)
            => PayloadMessage.TryParsePayload(payload, out header);
    }

    internal abstract class DimensionSpecifierMessage : SequencePayloadMessage<Dimension.Specifier.Payload>
    {
        public DimensionSpecifierMessage(MessageCommand command, MessageType type, SequencePayload<Dimension.Specifier.Payload> payload)
            : base(command, type, payload)
        {
            // nothing for now
        }
    }

    /// <summary>
    /// The outgoing start request. Its payload lists the specifiers of the dimensions to stream,
    /// and it is sent as MessageType.Command.
    /// </summary>
    internal sealed class StartStreamCommandMessage : DimensionSpecifierMessage
    {
        public StartStreamCommandMessage(SequencePayload<Dimension.Specifier.Payload> payload)
            : base(MessageCommand.StartStream, MessageType.Command, payload)
        {
            // nothing for now
        }
    }

    /// <summary>
    /// The reply to StartStream, carrying the stream description that later samples follow.
    /// </summary>
    internal sealed class StartStreamResponseMessage : StreamHeaderMessage
    {
        public StartStreamResponseMessage(Stream.Description.Payload payload)
            : base(MessageCommand.StartStream, MessageType.Response, payload)
        {
            // nothing for now
        }
    }

    /// <summary>
    /// Samples use the StreamValue command and are typed as Response, so they come in through the
    /// same path as replies.
    /// </summary>
    internal sealed class ValueSampleMessage : StreamValueMessage
    {
        public ValueSampleMessage(Stream.Value.Payload payload)
            : base(MessageCommand.StreamValue, MessageType.Response, payload)
        {
            // nothing for now
        }
    }

    /// <summary>
    /// Stop request and reply both carry no payload and differ only in MessageType.
    /// </summary>
    internal sealed class StopStreamCommandMessage : EmptyPayloadMessage
    {
        public StopStreamCommandMessage()
            : base(MessageCommand.StopStream, MessageType.Command)
        {
            // nothing for now
        }
    }

    internal sealed class StopStreamResponseMessage : EmptyPayloadMessage
    {
        public StopStreamResponseMessage()
            : base(MessageCommand.StopStream, MessageType.Response)
        {
            // nothing for now
        }
    }
}
