using System;
using System.ComponentModel;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CalvoMex.DataTypes.Char
{
    /// <summary>
    /// A single 7-bit ASCII character stored as a non-negative sbyte code, 0 to 127.
    /// </summary>
    [TypeConverter(typeof(CharASCIIConverter))]
    public struct CharASCII : IConvertible, IXmlSerializable
    {
        /// <summary>
        /// The default value is code 0, the null character.
        /// </summary>
        private sbyte _code;

        public const int SIZE_OF = 1;


        public CharASCII(sbyte code)
        {
            // Rejects codes 128 and above that arrive as negative sbytes, so every constructed
            // value stays within 0 to 127.
            if (code < 0)
                throw new ArgumentOutOfRangeException($"Code must be within range of {0} to {sbyte.MaxValue}.",
                    "code");
            _code = code;
        }


        public byte GetByte()
        {
            // Always 0 to 127, as the constructor rejects negative codes.
            return (byte) _code;
        }

        public byte[] GetBytes()
        {
            return new[] {GetByte()};
        }

        public static CharASCII ParseBytes(byte[] bytes, int startIndex)
        {
            if (startIndex >= bytes.Length)
                throw new ArgumentOutOfRangeException("startIndex is outside bounds of bytes.");

            // A byte of 128 or more casts to a negative sbyte and is rejected by the constructor.
            return new CharASCII((sbyte) bytes[startIndex]);
        }


        private static sbyte CharToASCIICode(char utf16)
        {
            // Encoding.ASCII turns non-ASCII chars into '?', so such chars become '?' rather than
            // failing.
            return (sbyte) Encoding.ASCII.GetBytes(new char[] {utf16})[0];
        }


        public override bool Equals(object obj)
        {
            return obj is CharASCII ascii &&
                   _code == ascii._code;
        }

        public override int GetHashCode()
        {
            return -1848057237 + _code.GetHashCode();
        }

        public static bool operator ==(CharASCII lhs, CharASCII rhs)
        {
            return lhs._code == rhs._code;
        }

        public static bool operator !=(CharASCII lhs, CharASCII rhs)
        {
            return lhs._code != rhs._code;
        }

        public override string ToString()
        {
            return Encoding.ASCII.GetString(new[] {(byte) _code});
        }


        /// <summary>
        /// Implicitly cast a <see cref="CharASCII" /> to a .NET built-in <see cref="string" />
        /// (which is UTF-16 encoded).
        /// </summary>
        /// <param name="ascii">The ASCII character to convert.</param>
        /// <returns>
        /// A .NET built-in <see cref="string" /> equal to representation of the ASCII-encoded character.
        /// </returns>
        public static implicit operator string(CharASCII ascii)
        {
            return ascii.ToString();
        }

        /// <summary>
        /// Implicitly cast a <see cref="CharASCII" /> to a .NET built-in <see cref="char" />
        /// (which is UTF-16 encoded).
        /// </summary>
        /// <param name="ascii">The ASCII character to convert.</param>
        /// <returns>
        /// A .NET built-in <see cref="char" /> equal to representation of the ASCII-encoded character.
        /// </returns>
        public static implicit operator char(CharASCII ascii)
        {
            // The code is within 0 to 127, so the decoded char equals the code.
            return Encoding.ASCII.GetChars(new[] {(byte) ascii._code})[0];
        }

        /// <summary>
        /// Explicitly cast a UTF-16 <see cref="char" /> to ASCII.
        /// </summary>
        /// <param name="utf16">
        /// The UTF-16 <see cref="char" /> to cast to ASCII.
        /// If the character cannot be represented in ASCII, it will be lost forever.
        /// </param>
        public static explicit operator CharASCII(char utf16)
        {
            return new CharASCII(CharToASCIICode(utf16));
        }

        // ReSharper disable UnusedParameter.Local

        #region IConvertible members

        /// <summary>
        /// Returns the TypeCode for <see cref="CharASCII" />.
        /// </summary>
        /// <returns>The TypeCode for <see cref="CharASCII" />.</returns>
        TypeCode IConvertible.GetTypeCode() => TypeCode.Object;

        byte IConvertible.ToByte(IFormatProvider provider) => GetByte();

        short IConvertible.ToInt16(IFormatProvider provider) => _code;

        int IConvertible.ToInt32(IFormatProvider provider) => _code;

        long IConvertible.ToInt64(IFormatProvider provider) => _code;

        sbyte IConvertible.ToSByte(IFormatProvider provider) => _code;

        /// <summary>
        /// The code is never negative, so these unsigned casts keep the value unchanged.
        /// </summary>
        ushort IConvertible.ToUInt16(IFormatProvider provider) => (ushort) _code;

        uint IConvertible.ToUInt32(IFormatProvider provider) => (uint) _code;

        ulong IConvertible.ToUInt64(IFormatProvider provider) => (ulong) _code;

        char IConvertible.ToChar(IFormatProvider provider) => (char) this;

        string IConvertible.ToString(IFormatProvider provider) => ToString();

        bool IConvertible.ToBoolean(IFormatProvider provider) =>
            throw new InvalidCastException($"Can't cast {typeof(CharASCII)} to {typeof(bool)}.");

        System.DateTime IConvertible.ToDateTime(IFormatProvider provider) =>
            throw new InvalidCastException($"Can't cast {typeof(CharASCII)} to {typeof(System.DateTime)}.");

        decimal IConvertible.ToDecimal(IFormatProvider provider) =>
            throw new InvalidCastException($"Can't cast {typeof(CharASCII)} to {typeof(decimal)}.");

        double IConvertible.ToDouble(IFormatProvider provider) =>
            throw new InvalidCastException($"Can't cast {typeof(CharASCII)} to {typeof(double)}.");

        float IConvertible.ToSingle(IFormatProvider provider) =>
            throw new InvalidCastException($"Can't cast {typeof(CharASCII)} to {typeof(float)}.");

        /// <summary>
        /// Converts this instance of CharASCII into an instance of the given type.
        /// </summary>
        /// <param name="conversionType">The type to convert CharASCII to.</param>
        /// <param name="provider">Provides culture-specific formatting information.</param>
        /// <returns>An instance of the given type.</returns>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            if (conversionType == typeof(CharASCII))
                return this;

            var conversionTypeCode = Type.GetTypeCode(conversionType);

            switch (conversionTypeCode)
            {
                default:
                    // Built-in targets go through Convert.ChangeType, which calls the IConvertible
                    // methods here; decimal, double, single, boolean and DateTime throw.
                    return Convert.ChangeType(this, conversionTypeCode);
                case TypeCode.Object:
                    // We support no conversions to arbitrary structures.
                    break;
            }

            throw new InvalidCastException($"Can't cast {typeof(CharASCII)} to {conversionType}");
        }

        #endregion

        // ReSharper restore UnusedParameter.Local


        #region IXmlSerializable members

        XmlSchema IXmlSerializable.GetSchema() { return null; }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Writes one character; code 0 is not valid in XML text, so writing a null character
            // may fail in the writer.
            writer.WriteString(this);
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            var value = reader.ReadElementContentAsString();

            // Empty or multi-character content is refused rather than truncated.
            if (value.Length != 1)
                throw new InvalidCastException("CharASCII content not composed of one (1) character.");

            // Non-ASCII content becomes '?' through CharToASCIICode rather than throwing.
            _code = CharToASCIICode(value[0]);
        }

        #endregion
    }
}
