using CalvoMex.DataTypes;
using System;

namespace CalvoMex.EZAnything.Data.Payloads
{
    /// <summary>
    /// Represents a serializable <see cref="char"/> value.
    /// </summary>
    public struct CharPayload :
        Interfaces.ISizedPayload,
        IEquatable<CharPayload>
    {
        /// <summary>
        /// Gets or sets the current <see cref="char"/> value of this
        /// <see cref="CharPayload"/>.
        /// </summary>
        public Char Value { get; set; }

        /// <summary>
        /// Returns the byte equivalent of the <see cref="char"/> value.
        /// </summary>
        /// <returns>
        /// <see cref="Byte"/>[1], holding the ASCII byte of the <see cref="char"/>.
        /// </returns>
        public System.Collections.Generic.IEnumerable<Byte> GetPayloadBytes()
            => new Byte[] { (Byte)(Char)(DataTypes.Char.CharASCII)Value };

        /// <summary>
        /// Coerces the specified <see cref="Byte"/>[] into an 
        /// <see cref="CharPayload"/>, starting at the specified index.
        /// </summary>
        /// <param name="payload">
        /// The array to convert. 
        /// </param>
        /// <param name="index">
        /// The location where the <see cref="byte"/> occurs.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="payload"/> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is outside of the bounds of 
        /// <paramref name="payload"/>.
        /// </exception>
        /// <exception cref="Interfaces.ParsePayloadException"> 
        /// A problem occurred while parsing <see cref="CharPayload"/>.<br/>
        /// The inner <see cref="Exception"/> contains more information.
        /// </exception>
        public void ParsePayloadBytes(Byte[] payload, ref Int32 index)
        {
            var bytesRequired = 1;
            if (payload.Length - index < bytesRequired)
            {
                throw new Interfaces.ParsePayloadException($"Requires at least {bytesRequired} bytes to parse {nameof(CharPayload)}.");
            }

            // Only one byte is read and index moves by one.
            Value = (Char)DataTypes.Char.CharASCII.ParseBytes(payload, index);
            index += bytesRequired;
        }

        /// <inheritdoc cref="ParsePayloadBytes(byte[], ref int)"/>
        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }


        /// <summary>
        /// Performs an implicit conversion from <see cref="CharPayload"/> to <see cref="Char"/>.
        /// </summary>
        /// <param name="payload">The <see cref="CharPayload"/> to convert to a <see cref="Char"/>.</param>
        /// <returns>
        /// The converted <see cref="Char"/>.
        /// </returns>
        public static implicit operator Char(CharPayload payload) => payload.Value;

        /// <summary>
        /// Performs an implicit conversion from <see cref="Char"/> to <see cref="CharPayload"/>.
        /// </summary>
        /// <param name="value">The <see cref="Char"/> to convert to a <see cref="CharPayload"/>.</param>
        /// <returns>
        /// The converted <see cref="CharPayload"/>.
        /// </returns>
        public static implicit operator CharPayload(Char value) => new CharPayload { Value = value };

        /// <inheritdoc/>
        public override String ToString() => $"{Value}";


        /// <inheritdoc/>
        public override Boolean Equals(Object obj)
        {
            return (obj is CharPayload other) ? Equals(other) : false;
        }

        /// <inheritdoc/>
        public Boolean Equals(CharPayload other) => Value == other.Value;

        /// <inheritdoc/>
        public override Int32 GetHashCode() => -1937169414 + Value.GetHashCode();

        /// <inheritdoc/>
        public static Boolean operator ==(CharPayload left, CharPayload right) => left.Equals(right);

        /// <inheritdoc/>
        public static Boolean operator !=(CharPayload left, CharPayload right) => !(left == right);
    }
}
