using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using CalvoMex.DataTypes.Char;

namespace CalvoMex.DataTypes.String
{
    /// <summary>
    /// Instances hold CharASCII values ending in exactly one null; the terminator is stored, so
    /// Length counts it and an empty string has Length 1.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(NullTerminatedStringASCIIConverter))]
    public class NullTerminatedStringASCII : IConvertible, ICloneable, IXmlSerializable
    {
        /// <summary>
        /// Marks end of string both in the stored array and when parsing raw bytes.
        /// </summary>
        private const char NULL_TERM = '\0';

        /// <summary>
        /// Always ends with one NULL_TERM and holds no earlier null, as every path that assigns it
        /// goes through GetNullTerminatedCopy or clones an array that already does.
        /// </summary>
        private CharASCII[] _charString;

        /// <summary>
        /// Empty String: "".
        /// </summary>
        public static readonly NullTerminatedStringASCII Empty = new NullTerminatedStringASCII(new CharASCII[0]);

        /// <summary>
        /// Number of <see cref="CharASCII" />s composing this <see cref="NullTerminatedStringASCII" />,
        /// including the underlying end of string character.
        /// </summary>
        public int Length => _charString.Length;

        /// <summary>
        /// Constructs a <see cref="NullTerminatedStringASCII" /> from a <see cref="CharASCII" /> array.
        /// </summary>
        /// <param name="charString">
        /// The <see cref="CharASCII" /> array to construct this <see cref="NullTerminatedStringASCII" />.
        /// If a null character is found, the end of string will be truncated.
        /// </param>
        public NullTerminatedStringASCII(CharASCII[] charString)
        {
            if (charString == null)
                throw new ArgumentNullException(nameof(charString));

            // Copies rather than keeps the caller's array, so later edits to that array cannot
            // change this instance.
            _charString = GetNullTerminatedCopy(charString);
        }

        /// <summary>
        /// Creates a copy of the contents of a <see cref="CharASCII" /> array with no more than one
        /// terminating null <see cref="CharASCII" />.
        /// </summary>
        /// <param name="original">
        /// The array to copy from.
        /// </param>
        /// <returns>
        /// Returns the source buffer up til the first null <see cref="CharASCII" /> found,
        /// plus one null <see cref="CharASCII" />.
        /// If no null <see cref="CharASCII" /> was found, the returned buffer
        /// is exactly the same as the input buffer, but with an extra, terminating null
        /// <see cref="CharASCII" /> added to the end.
        /// </returns>
        private static CharASCII[] GetNullTerminatedCopy(CharASCII[] original)
        {
            if (original == null)
                throw new ArgumentNullException("original");

            // Only the first null counts; anything after it is dropped. Example: "AB\0CD" gives
            // index 2 and a copy of "AB\0".
            int nullIndex = Array.FindIndex(original, (CharASCII @char) => (char) @char == NULL_TERM);

            // One extra slot for the terminator. With no null, "ABC" (3) becomes length 4; with a
            // null at index 2 the length is 3.
            int length = (nullIndex < 0 ? original.Length : nullIndex) + 1;

            CharASCII[] copy = new CharASCII[length];
            // The last slot is set explicitly so the result is terminated even when the source had
            // no null.
            copy[length - 1] = (CharASCII) NULL_TERM;
            // Copies only the characters before the terminator, so the copy never holds a second
            // null.
            Array.Copy(original, copy, length - 1);

            return copy;
        }

        /// <summary>
        /// Construct an empty String: "".
        /// </summary>
        public NullTerminatedStringASCII() : this(new CharASCII[0]) { }

        /// <summary>
        /// Copy constructor. Constructs a <see cref="NullTerminatedStringASCII" /> based on the data of
        /// another <see cref="NullTerminatedStringASCII" />.
        /// </summary>
        /// <param name="other">The <see cref="NullTerminatedStringASCII" /> to copy.</param>
        public NullTerminatedStringASCII(NullTerminatedStringASCII other)
        {
            // The source array already has a single terminator, so a plain clone keeps the
            // invariant without rescanning.
            _charString = (CharASCII[]) other._charString.Clone();
        }

        /// <summary>
        /// Creates a new <see cref="NullTerminatedStringASCII" /> that is a copy of the
        /// current instance.
        /// </summary>
        /// <returns>A new copy of the current instance.</returns>
        public NullTerminatedStringASCII Clone()
        {
            return new NullTerminatedStringASCII(this);
        }

        /// <summary>
        /// Returns a new Array of <see cref="CharASCII">CharASCIIs</see> that represent this instance.
        /// The underlying <see cref="CharASCII" />(s) composing this String
        /// will be copied. This is a deep copy, not a shallow copy.
        /// </summary>
        /// <returns>A new Array of <see cref="CharASCII">CharASCIIs</see>.</returns>
        public CharASCII[] ToCharASCIIArray()
        {
            // A clone is returned so callers cannot change this instance through the array; the
            // result includes the terminator.
            return (CharASCII[]) _charString.Clone();
        }

        /// <summary>
        /// Returns a new Array of bytes based on the ASCII encoding of <see cref="CharASCII" />(s)
        /// held by this instance.
        /// </summary>
        /// <returns>
        /// A new Array of bytes based on the ASCII encoding of <see cref="CharASCII" />(s)
        /// held by this instance.
        /// </returns>
        public byte[] GetBytes()
        {
            // The byte array includes the trailing zero byte, so it can be written as-is to a
            // null-terminated field.
            return Array.ConvertAll(_charString, c => c.GetByte());
        }

        /// <summary>
        /// Parses a <see cref="NullTerminatedStringASCII" /> from an array of bytes.
        /// </summary>
        /// <param name="bytes">Source buffer to read from.</param>
        /// <param name="index">Index in <paramref name="bytes" /> at which to begin parsing.</param>
        /// <param name="parsedString">
        /// Parsed <see cref="NullTerminatedStringASCII" />. Value is undefined if return value is
        /// -1.
        /// </param>
        /// <returns>
        /// Number of bytes parsed (including the null-termination of the string),
        /// which starts from the passed index.
        /// Returns -1 if a null byte could not be found to terminate the parsed
        /// string.
        /// </returns>
        public static int ParseBytes(byte[] bytes, int index, out NullTerminatedStringASCII parsedString)
        {
            // A negative index is not checked here and will fail on the first array access
            // instead.
            if (index >= bytes.Length)
                throw new ArgumentOutOfRangeException("index is outside bounds of bytes.");

            int start = index;

            var chars = new List<CharASCII>();
            parsedString = null;

            // Reads until a zero byte; a zero at the start index yields an empty string and a
            // return value of 1.
            while (bytes[index] != 0)
            {
                // Bytes of 128 and above become negative sbytes, which the CharASCII constructor
                // rejects with ArgumentOutOfRangeException.
                chars.Add(new CharASCII((sbyte) bytes[index]));
                ++index;

                // Running off the end without finding a zero returns -1 and leaves parsedString
                // null.
                if (index >= bytes.Length)
                    return -1;
            }

            // The collected characters hold no null, so the constructor appends the single
            // terminator.
            parsedString = new NullTerminatedStringASCII(chars.ToArray());

            // Counts the terminator too. Example: bytes "AB\0" from index 0 return 3, so the
            // caller advances past the whole field.
            return ((++index) - start);
        }

        /// <summary>
        /// Compares two <see cref="NullTerminatedStringASCII">NullTerminatedStringASCII(s)</see> for
        /// equality.
        /// </summary>
        /// <param name="obj">The other <see cref="NullTerminatedStringASCII" /></param>
        /// <returns>
        /// True if the two strings are equal; False if they are otherwise. OR if the passed
        /// object is not a <see cref="NullTerminatedStringASCII" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Compares element by element, terminator included; equal text always has equal arrays
            // because of the single-terminator invariant.
            if (obj is NullTerminatedStringASCII ascii)
                return StructuralComparisons.StructuralEqualityComparer.Equals(_charString, ascii._charString);

            return false;
        }

        /// <summary>
        /// Returns a unique number associated with a particular instance.
        /// </summary>
        /// <returns>A unique number associated with a particular instance.</returns>
        public override int GetHashCode()
        {
            // Hashes the array contents structurally, so two equal strings give the same hash code.
            return 741430867 + StructuralComparisons.StructuralEqualityComparer.GetHashCode(_charString);
        }

        /// <summary>
        /// Compares two <see cref="NullTerminatedStringASCII">NullTerminatedStringASCII(s)</see> for
        /// equality.
        /// </summary>
        /// <param name="lhs">The left hand side <see cref="NullTerminatedStringASCII" /></param>
        /// <param name="rhs">The right hand side <see cref="NullTerminatedStringASCII" /></param>
        /// <returns>
        /// True if the two strings are equal; False if they are otherwise.
        /// </returns>
        public static bool operator ==(NullTerminatedStringASCII lhs, NullTerminatedStringASCII rhs)
        {
            // Two nulls are equal; a single null operand is unequal to any instance.
            return ReferenceEquals(lhs, rhs) ||
                   (!(lhs is null) && !(rhs is null) && lhs._charString.SequenceEqual(rhs._charString));
        }

        /// <summary>
        /// Compares two <see cref="NullTerminatedStringASCII">NullTerminatedStringASCII(s)</see> for
        /// inequality.
        /// </summary>
        /// <param name="lhs">The left hand side <see cref="NullTerminatedStringASCII" /></param>
        /// <param name="rhs">The right hand side <see cref="NullTerminatedStringASCII" /></param>
        /// <returns>
        /// True if the two strings are unequal (not equal); False if they are the same.
        /// </returns>
        public static bool operator !=(NullTerminatedStringASCII lhs, NullTerminatedStringASCII rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Returns a new String that is equal to the <see cref="CharASCII">CharASCII(s)</see>
        /// composing this instance, not including the null-terminating character (e.g. ASCII Zero).
        /// </summary>
        /// <returns>A new String that is a copy of this instance.</returns>
        public override string ToString()
        {
            // Drops the last element, which is always the terminator. Example: Length 3 for "AB\0"
            // takes 2 chars and gives "AB".
            return new string(
                Array.ConvertAll(_charString.Take(Length - 1).ToArray(),
                    c => (char) c)
            );
        }

        /// <summary>
        /// Implicitly cast the ASCII characters comprising this String to
        /// built-in .NET type <see cref="string" />.
        /// </summary>
        /// <param name="ascii">ASCII String to cast.</param>
        public static implicit operator string(NullTerminatedStringASCII ascii)
        {
            return ascii.ToString();
        }

        /// <summary>
        /// Explicitly cast a UTF-16 <see cref="string" /> to ASCII.
        /// </summary>
        /// <param name="utf16">
        /// The UTF-16 <see cref="string" /> to cast to ASCII.
        /// Any unicode-specific characters that don't resolve to an ASCII character
        /// will be lost.
        /// </param>
        public static explicit operator NullTerminatedStringASCII(string utf16)
        {
            // Each char goes through CharASCII's explicit cast; any null in the text truncates the
            // result at that point.
            return new NullTerminatedStringASCII(Array.ConvertAll(utf16.ToCharArray(), c => (CharASCII) c));
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Returns the TypeCode for String.
        /// </summary>
        /// <returns>The TypeCode for String.</returns>
        TypeCode IConvertible.GetTypeCode() => TypeCode.Object;

        /// <summary>
        /// Returns this instance.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <returns>This instance.</returns>
        string IConvertible.ToString(IFormatProvider provider) => ToString();

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            // All numeric and scalar IConvertible conversions below throw; only string, the type
            // itself and CharASCII[] are supported through ToType.
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(bool)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        byte IConvertible.ToByte(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(byte)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        char IConvertible.ToChar(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(char)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        System.DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(System.DateTime)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(decimal)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        double IConvertible.ToDouble(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(double)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        short IConvertible.ToInt16(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(short)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        int IConvertible.ToInt32(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(int)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        long IConvertible.ToInt64(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(long)}.");
        }
        
        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(sbyte)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        float IConvertible.ToSingle(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(float)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(ushort)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(uint)}.");
        }

        /// <summary>
        /// This conversion is not supported. Not Applicable.
        /// </summary>
        /// <param name="provider">Ignored.</param>
        /// <exception cref="InvalidCastException"> Unsupported Conversion. </exception>
        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            throw new InvalidCastException(
                $"Can't cast {typeof(NullTerminatedStringASCII)} to {typeof(ulong)}.");
        }

        /// <summary>
        /// Converts this instance of NullTerminatedStringASCII into an instance of the given type.
        /// </summary>
        /// <param name="conversionType">The type to convert NullTerminatedStringASCII to.</param>
        /// <param name="provider">Provides culture-specific formatting information.</param>
        /// <returns>An instance of the given type.</returns>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // Returns the same instance, not a copy.
            if (conversionType == typeof(NullTerminatedStringASCII))
                return this;

            var conversionTypeCode = Type.GetTypeCode(conversionType);

            switch (conversionTypeCode)
            {
                default:
                    // Built-in targets go through Convert.ChangeType, which calls the IConvertible
                    // methods above; String succeeds via ToString and the rest throw
                    // InvalidCastException.
                    return Convert.ChangeType(this, conversionTypeCode);

                case TypeCode.Object:
                    // Only CharASCII[] is handled among object types, and the array returned keeps
                    // the terminator.
                    if (conversionType == typeof(CharASCII[]))
                    {
                        return ToCharASCIIArray();
                    }

                    break;
            }

            throw new InvalidCastException($"Can't cast {typeof(NullTerminatedStringASCII)} to {conversionType}");
        }

        XmlSchema IXmlSerializable.GetSchema() { return null; }

        void IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
        {
            // Writes the text without the terminator through the implicit string conversion.
            writer.WriteString(this);
        }

        void IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
        {
            // Rebuilds the array through GetNullTerminatedCopy so the single-terminator invariant
            // holds for XML input too.
            _charString =
                GetNullTerminatedCopy((reader.ReadElementContentAsString().Select(c => (CharASCII) c))
                    .ToArray());
        }
    }
}
