/*
 * An exception that records which device lost its connection and the kind of disconnect. Both
 * constructors reject a null device and an undefined DisconnectType before storing either value.
 */
namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    using System;
    using System.ComponentModel;

    public class ConnectionLostException : Exception
    {
        public EZSimpleDevice Device { get; }

        public DisconnectType Type { get; }

        /// <summary>
        /// The text is always built from Device, so the empty string passed to the base in the
        /// second constructor never shows up as the message.
        /// </summary>
        public override string Message
            => $"Connection to {this.Device} was lost.";

        public ConnectionLostException(EZSimpleDevice device, DisconnectType type)
        {
            this.Device = device ?? throw new ArgumentNullException(nameof(device));

            // Enum.IsDefined rejects integers cast to DisconnectType that match no named member,
            // so Type always holds a declared value.
            if (!Enum.IsDefined(typeof(DisconnectType), type))
                throw new InvalidEnumArgumentException(nameof(type), (int)type, typeof(DisconnectType));

            this.Type = type;
        }

        public ConnectionLostException(EZSimpleDevice device, DisconnectType type, Exception innerException)
             : base(string.Empty, innerException)
        {
            this.Device = device ?? throw new ArgumentNullException(nameof(device));

            if (!Enum.IsDefined(typeof(DisconnectType), type))
                throw new InvalidEnumArgumentException(nameof(type), (int)type, typeof(DisconnectType));

            this.Type = type;
        }
    }
}
