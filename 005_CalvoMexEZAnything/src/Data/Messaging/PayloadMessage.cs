using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data
{
    /// <summary>
    /// Represents a message with a payload
    /// </summary>
    public abstract class PayloadMessage : IPayloadMessage
    {
        /// <summary>
        /// The payload for this message. May be null.
        /// </summary>
        public IPayload Payload { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="payload">Message payload. May be null.</param>
        public PayloadMessage(IPayload payload)
        {
            // Null is allowed here; GenerateMessageDataBytes then emits only a zero length prefix.
            this.Payload = payload;
        }

        /// <summary>
        /// Generates the ordered bytes that build the Data Bytes section of an ELS message.
        /// </summary>
        /// <returns>A stream of bytes to send out with the ELS transaction.</returns>
        public virtual IEnumerable<byte> GenerateMessageDataBytes()
        {
            // A null payload is sent as an empty body, giving the two bytes 00 00 as the whole
            // data section.
            var payloadBytes = Payload?.GetPayloadBytes().ToArray() ?? new byte[0];

            // The length prefix is a 16-bit count, so a body longer than 65535 bytes cannot be
            // framed and is rejected instead of truncated.
            if (payloadBytes.Length > ushort.MaxValue)
                throw new TooManyBytesException(ushort.MaxValue, payloadBytes.Length);

            // BitConverter uses the machine byte order, which is little-endian on the platforms
            // this runs on, so a 300-byte body gets the prefix 2C 01.
            var dataQty = BitConverter.GetBytes((ushort)payloadBytes.Length);

            return dataQty.Concat(payloadBytes);
        }

        /// <summary>
        /// Parses the ELS message Data Bytes.
        /// </summary>
        /// <param name="dataBytes">The dataBytes portion of the ELS Message as bytes.</param>
        /// <param name="startIndex">Starting index for the data bytes.</param>
        /// <returns>The payload section of the ELS Message as bytes.</returns>
        public static byte[] ParseMessageDataBytes(byte[] dataBytes, int startIndex)
        {
            if (dataBytes == null)
                throw new ArgumentNullException(nameof(dataBytes));

            // An index equal to the array length is rejected too, so even an empty frame must have
            // at least the prefix bytes in range.
            if (startIndex < 0 || startIndex >= dataBytes.Length)
                throw new ArgumentOutOfRangeException(nameof(startIndex));

            var bufferSize = dataBytes.Length - startIndex;

            // Two bytes are needed for the length prefix; for example a 10-byte buffer starting at
            // index 9 leaves 1 byte and fails here.
            if (bufferSize < 2)
                throw new PayloadSizeNotEnoughBytesException(dataBytes.Length, bufferSize, 2);

            var payloadQty = BitConverter.ToUInt16(dataBytes, startIndex);

            // Counts only the bytes after the prefix; with 8 bytes from startIndex and a prefix of
            // 6, evaluateSize is 6 and the check passes.
            var evaluateSize = bufferSize - 2;

            // Extra bytes after the stated payload are allowed and ignored; only a shortfall is an
            // error.
            if (evaluateSize < payloadQty)
                throw new PayloadNotEnoughBytesException(dataBytes.Length, evaluateSize, payloadQty);

            var payload = new byte[payloadQty];

            Buffer.BlockCopy(dataBytes, startIndex + 2 /* offset past the payload length */, payload, 0, payloadQty);

            return payload;
        }

        /// <summary>
        /// Attempts to parse the ELS message Data Bytes, catching any parse exceptions and printing errors to the console output.
        /// </summary>
        /// <param name="dataBytes">The dataBytes portion of the ELS Message as bytes.</param>
        /// <param name="startIndex">Starting index for the data bytes.</param>
        /// <param name="payload">The payload section of the ELS Message as bytes.</param>
        /// <returns>The payload section of the ELS Message as bytes, or null if the data bytes couldn't be parsed.</returns>
        public static bool TryParseMessageDataBytes(byte[] dataBytes, int startIndex, out byte[] payload)
        {
            try
            {
                // Only parse-message exceptions are caught; a null array or bad index still throws
                // its argument exception to the caller.
                payload = ParseMessageDataBytes(dataBytes, startIndex);
                return true;
            }
            catch (ParsePayloadMessageException e)
            {
                Console.WriteLine("Parse Error: " + e.Message);
                payload = default;
                return false;
            }
        }

        /// <summary>
        /// Performs a standard parsing of the Payload from the payload bytes.
        /// </summary>
        /// <typeparam name="TPayload">Type of the payload to parse.</typeparam>
        /// <param name="payload">Payload Bytes from a ELS message. Should be a result from a prior call to `TryParseMessageDataBytes`.</param>
        public static TPayload ParsePayload<TPayload>(byte[] payload) where TPayload : struct, IPayload
        {
            // Parsing always starts at offset 0 because the array is expected to hold only the
            // payload with the length prefix already removed.
            return Payloads.Interfaces.Payload.GetParsed<TPayload>(payload, 0);
        }

        /// <summary>
        /// Attempts to parse the Payload from the payload bytes, catching any exceptions and printing errors to the console output.
        /// </summary>
        /// <typeparam name="TPayload">Type of the payload to parse.</typeparam>
        /// <param name="payload">Payload Bytes from a ELS message. Should be a result from a prior call to `TryParseMessageDataBytes`.</param>
        /// <param name="parsed">Read-only read of the payload, or default if both function returns false and evaluates payload to default.</param>
        public static bool TryParsePayload<TPayload>(byte[] payload, out TPayload parsed) where TPayload : struct, IPayload
        {
            try
            {
                parsed = ParsePayload<TPayload>(payload);
                return true;
            }
            catch (ParsePayloadException e)
            {
                Console.WriteLine("Parse Error: " + e.Message);
                parsed = default;
                return false;
            }
        }
    }

    /// <summary>
    /// Exception thrown when a payload message fails to complete an operation.
    /// </summary>
    public class PayloadMessageException : Exception
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PayloadMessageException() { }

        /// <summary>
        /// Constructor with a message.
        /// </summary>
        public PayloadMessageException(string message) : base(message) { }
    }

    /// <summary>
    /// Exception thrown when a Parse Message operation fails.
    /// </summary>
    public class ParsePayloadMessageException : PayloadMessageException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ParsePayloadMessageException() { }

        /// <summary>
        /// Constructor with a message.
        /// </summary>
        public ParsePayloadMessageException(string message) : base(message) { }
    }

    /// <summary>
    /// Exception thrown when a parse message doesn't have enough bytes.
    /// </summary>
    public class NotEnoughBytesException : ParsePayloadMessageException
    {
        /// <summary>
        /// Gets the Total Length of the Message.
        /// </summary>
        public int TotalLength { get; }

        /// <summary>
        /// Gets the available length of the message.
        /// </summary>
        public int AvailableLength { get; }

        /// <summary>
        /// Gets the required length of the message.
        /// </summary>
        public int RequiredLength { get; }

        /// <summary>
        /// Message.
        /// </summary>
        public override string Message => "Not enough bytes to parse message data bytes! " + MessageReadout;

        /// <summary>
        /// Message Readout.
        /// </summary>
        protected virtual string MessageReadout => $"Buffer Size: {TotalLength}, Available: {AvailableLength}, Required: {RequiredLength}";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="totalLength">Actual total length of data bytes.</param>
        /// <param name="availableLength">Actual length of parsable bytes.</param>
        /// <param name="requiredLength">Required length to parse.</param>
        public NotEnoughBytesException(int totalLength, int availableLength, int requiredLength)
        {
            // The base constructor is called without a message because Message is overridden and
            // built from these three lengths.
            this.TotalLength = totalLength;
            this.AvailableLength = availableLength;
            this.RequiredLength = requiredLength;
        }
    }

    /// <summary>
    /// Exception thrown when reading a message doesn't have enough bytes for the header.
    /// </summary>
    public class PayloadSizeNotEnoughBytesException : NotEnoughBytesException
    {
        /// <summary>
        /// Message.
        /// </summary>
        public override string Message => "Not enough bytes to determine payload size! " + MessageReadout;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="totalLength">Actual total length of data bytes.</param>
        /// <param name="availableLength">Actual length of parsable bytes.</param>
        /// <param name="requiredLength">Required length to parse.</param>
        public PayloadSizeNotEnoughBytesException(int totalLength, int availableLength, int requiredLength)
            : base(totalLength, availableLength, requiredLength)
        { }
    }

    /// <summary>
    /// Exception thrown when reading a message doesn't have enough bytes for the stated payload size.
    /// </summary>
    public class PayloadNotEnoughBytesException : NotEnoughBytesException
    {
        /// <summary>
        /// Message.
        /// </summary>
        public override string Message => "Not enough bytes to parse a payload with the stated size! " + MessageReadout;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="totalLength">Actual total length of data bytes.</param>
        /// <param name="availableLength">Actual length of parsable bytes.</param>
        /// <param name="requiredLength">Required length to parse.</param>
        public PayloadNotEnoughBytesException(int totalLength, int availableLength, int requiredLength)
            : base(totalLength, availableLength, requiredLength)
        { }
    }

    /// <summary>
    /// Exception thrown when a message fails to be generated.
    /// </summary>
    public class GeneratePayloadMessageException : PayloadMessageException
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GeneratePayloadMessageException() { }

        /// <summary>
        /// Constructor with a message.
        /// </summary>
        public GeneratePayloadMessageException(string message) : base(message) { }
    }

    /// <summary>
    /// Exception thrown when attempting to generate too many bytes for the payload size.
    /// </summary>
    public class TooManyBytesException : GeneratePayloadMessageException
    {
        /// <summary>
        /// Gets the actual length of parsable bytes.
        /// </summary>
        public int AllowedLength { get; }

        /// <summary>
        /// Gets the required length to parse.
        /// </summary>
        public int RequiredLength { get; }

        /// <summary>
        /// Message.
        /// </summary>
        public override string Message => "Too many bytes in the generated payload! " + MessageReadout;

        /// <summary>
        /// Message Readout.
        /// </summary>
        public virtual string MessageReadout => $"Allowed: {AllowedLength}, Required: {RequiredLength}";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="allowedLength">Actual length of parsable bytes.</param>
        /// <param name="requiredLength">Required length to parse.</param>
        public TooManyBytesException(ushort allowedLength, int requiredLength)
        {
            // The allowed length is taken as a ushort because the only limit enforced is the
            // 16-bit length prefix.
            this.AllowedLength = allowedLength;
            this.RequiredLength = requiredLength;
        }
    }
}
