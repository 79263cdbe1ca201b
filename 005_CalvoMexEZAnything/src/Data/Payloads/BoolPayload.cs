using System;

namespace CalvoMex.EZAnything.Data.Payloads
{
    /// <summary>
    /// Represents a serializable <see cref="bool"/> value.
    /// </summary>
    public struct BoolPayload :
        Interfaces.ISizedPayload,
        IEquatable<BoolPayload>
    {
        /// <summary>
        /// Gets or sets the current <see cref="bool"/> value of this
        /// <see cref="BoolPayload"/>.
        /// </summary>
        public Boolean Value { get; set; }
        
        /// <summary>
        /// Returns the byte equivalent of the <see cref="bool"/> value.
        /// </summary>
        /// <returns>
        /// <see cref="Byte"/>[x], where x is the size of <see cref="bool"/>.
        /// </returns>
        public System.Collections.Generic.IEnumerable<Byte> GetPayloadBytes()
            => BitConverter.GetBytes(Value);

        /// <summary>
        /// Coerce the specified <see cref="Byte"/>[] into an 
        /// <see cref="BoolPayload"/>, starting at the specified index.
        /// </summary>
        /// <param name="payload">
        /// The array to convert. 
        /// </param>
        /// <param name="index">
        /// The location where the <see cref="bool"/> occurs.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="payload"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is outside of the bounds of 
        /// <paramref name="payload"/>.
        /// </exception>
        /// <exception cref="Interfaces.ParsePayloadException">
        /// A problem occurred while parsing <see cref="BoolPayload"/>.<br/>
        /// The inner <see cref="Exception"/> contains more information.
        /// </exception>
        public void ParsePayloadBytes(Byte[] payload, ref Int32 index)
        {
            var bytesRequired = 1;
            if (payload.Length - index < bytesRequired)
            {
                throw new Interfaces.ParsePayloadException($"Requires at least {bytesRequired} bytes to parse {nameof(BoolPayload)}.");
            }

            // Any non-zero byte reads as true; serializing writes the single byte BitConverter
            // produces for a bool.
            Value = BitConverter.ToBoolean(payload, index);
            // One byte is consumed, matching what GetPayloadBytes writes.
            index += bytesRequired;
        }

        /// <inheritdoc cref="ParsePayloadBytes(byte[], ref int)"/>
        public void ParsePayloadBytes(Byte[] payload, Int32 index)
        {
            ParsePayloadBytes(payload, ref index);
        }


        /// <summary>
        /// Performs an implicit conversion from <see cref="BoolPayload"/> to <see cref="Boolean"/>.
        /// </summary>
        /// <param name="payload">The <see cref="BoolPayload"/> to convert to a <see cref="Boolean"/>.</param>
        /// <returns>
        /// The converted <see cref="Boolean"/>.
        /// </returns>
        public static implicit operator Boolean(BoolPayload payload) => payload.Value;

        /// <summary>
        /// Performs an implicit conversion from <see cref="Boolean"/> to <see cref="BoolPayload"/>.
        /// </summary>
        /// <param name="value">The <see cref="Boolean"/> to convert to a <see cref="BoolPayload"/>.</param>
        /// <returns>
        /// The converted <see cref="BoolPayload"/>.
        /// </returns>
        public static implicit operator BoolPayload(Boolean value) => new BoolPayload { Value = value };

        /// <inheritdoc/>
        public override String ToString() => $"{Value}";


        /// <inheritdoc/>
        public override Boolean Equals(Object obj)
        {
            return (obj is BoolPayload other) ? Equals(other) : false;
        }

        /// <inheritdoc/>
        public Boolean Equals(BoolPayload other) => Value == other.Value;

        /// <inheritdoc/>
        public override Int32 GetHashCode() => -1937169414 + Value.GetHashCode();

        /// <inheritdoc/>
        public static Boolean operator ==(BoolPayload left, BoolPayload right) => left.Equals(right);

        /// <inheritdoc/>
        public static Boolean operator !=(BoolPayload left, BoolPayload right) => !(left == right);
    }
}
