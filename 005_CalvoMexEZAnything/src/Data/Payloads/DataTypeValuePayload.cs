/*
 * Serializes a DataTypeValue as one type byte followed by value bytes whose layout depends on that
 * type, and parses the same layout back. Scalars go through the matching fixed-size payload
 * struct. Arrays get a two-byte header packing rank and total element count, then one byte for
 * each further dimension, then every element encoded recursively. Parsing mirrors writing: the
 * type byte chooses how ParseValueBytes consumes the rest, while one index moves forward through
 * the buffer.
 */
using CalvoMex.Data;
using CalvoMex.DataTypes.Char;
using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.Enum;
using CalvoMex.DataTypes.String;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using CalvoMex.Extensions;
using CalvoMex.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using static CalvoMex.Extensions.ArrayExtensions;
using static CalvoMex.EZAnything.Data.Payloads.Interfaces.SizedPayload;

namespace CalvoMex.EZAnything.Data.Payloads
{
    public struct DataTypeValuePayload : ISizedPayload, IEquatable<DataTypeValuePayload>
    {
        DataTypeValue _value;

        public DataTypeValue Value { get => _value; set => _value = value; }

        /// <summary>
        /// The (byte) cast keeps the low 8 bits of the type code in the default unchecked context.
        /// ParsePayloadBytes reads that byte back as signed before converting, so type codes from
        /// -128 to 127 round-trip.
        /// </summary>
        public IEnumerable<byte> GetDataTypeBytes()
        {
            BytePayload dataTypePayload = new BytePayload { Value = (byte)Value.DataType };

            return dataTypePayload.GetPayloadBytes();
        }

        public IEnumerable<byte> GetValueBytes()
        {
            (DataType dataType, object value) = Value;
            return GetValueBytes(dataType, value);
        }

        public IEnumerable<byte> GetPayloadBytes()
        {
            //Get the data type byte followed by the data type dependent number of bytes:
            return GetDataTypeBytes().Concat(GetValueBytes());
        }

        /// <summary>
        /// The type byte is read first because it decides how many value bytes follow, and index is
        /// passed by ref throughout so each step continues where the last one stopped.
        /// </summary>
        public void ParsePayloadBytes(byte[] payload, ref int index)
        {
            //Use the data type byte to know the data type:
            DataType dataType = (DataType)(sbyte)GetParsed<BytePayload>(payload, ref index).Value;

            // Value is assigned only after both parts are read, so a parse exception leaves the
            // previous Value in place.
            Value = new DataTypeValue(dataType, ParseValueBytes(dataType, payload, ref index));
        }

        public void ParsePayloadBytes(byte[] payload, int index)
        {
            ParsePayloadBytes(payload, ref index);
        }

        //Implicit conversion to DataTypeValue:
        public static implicit operator DataTypeValue(DataTypeValuePayload payload)
        {
            return payload.Value;
        }

        //Implicit conversion from DataTypeValue:
        public static implicit operator DataTypeValuePayload(DataTypeValue value)
        {
            return new DataTypeValuePayload { Value = value };
        }

        public override string ToString()
        {
            (DataType dataType, object value) = Value;

            string result = $"({dataType}) ";

            // Arrays are summarized, not listed: a 3×4 array shows "Length = 12, Rank = 2", and a
            // one-dimensional array omits the rank.
            if (dataType.IsArray())
            {
                Array valueAsArray = (Array)value;
                result += $"Length = {valueAsArray.Length}";

                if (valueAsArray.Rank > 1)
                {
                    result += $", Rank = {valueAsArray.Rank}";
                }
            }
            else
            {
                result += Value.ToString();
            }

            return result;
        }

        /// <summary>
        /// Writes only the value part, never a type byte, which lets it recurse on array elements
        /// with the element type passed in separately.
        /// </summary>
        static IEnumerable<byte> GetValueBytes(DataType dataType, object value)
        {
            if (dataType.IsArray())
            {
                Array valueAsArray = (Array)value;
                List<byte> bytes = new List<byte>();
                DataType elementDataType = dataType.GetArrayElementDataType();

                /*
                 * The protocol limits the rank to 4:
                 * Bits[15,14] = Array rank - 1, 0 = 1-D, 1 = 2-D, 2 = 3-D, 3 = 4-D
                 * Bits[13 through 0] = Array length, in elements
                 */
                if (valueAsArray.Rank < 1 ||
                    valueAsArray.Rank > 4)
                {
                    throw new ArgumentException($"Arrays of rank: {valueAsArray.Rank} are not supported.");
                }

                //The protocol limits the total number of elements to 16383:
                if (valueAsArray.Length < 0 ||
                    valueAsArray.Length > 16383)
                {
                    throw new ArgumentException($"Arrays of length: {valueAsArray.Length} are not supported.");
                }

                //Pack rank and total length into the first two bytes:
                UInt16 arrayRankBits = (UInt16)(((valueAsArray.Rank - 1) & 0x03) << 14);
                // For a 3×4 array the rank bits are (2 - 1) << 14 = 0x4000 and the length is 12,
                // so the word is 0x400C. The masks leave unchanged any values that passed the
                // checks above.
                UInt16 arrayLength = (UInt16)(valueAsArray.Length & 0x3FFF);
                // BitConverter uses the machine's byte order, so a little-endian host writes
                // 0x400C as 0x0C then 0x40, and the parser reads it back with the same order.
                bytes.AddRange(BitConverter.GetBytes((UInt16)(arrayRankBits | arrayLength)));

                //The rest of the dimensions are single bytes, loop through the dimensions and append each:
                for (int dimension = 1; dimension < valueAsArray.Rank; dimension++)
                {
                    // Dimension 0 is never written, because the parser divides the total by the
                    // other lengths to recover it; for the 3×4 example only the byte 4 follows the
                    // header.
                    int dimensionLength = valueAsArray.GetLength(dimension);
                    // A zero would break that division and lengths above 255 do not fit in one
                    // byte, so both are rejected.
                    if (dimensionLength > 255 || dimensionLength <= 0)
                    {
                        throw new ArgumentException($"Arrays with dimension length: ({dimension}) {dimensionLength} are not supported.");
                    }
                    else
                    {
                        bytes.Add((byte)dimensionLength);
                    }
                }

                /*
                 * Arrays are transmitted in row-major order.
                 * To achieve this, the pack methods are called recursively for
                 * each element of a row-major ordered array.
                 */
                foreach (object elementValue in valueAsArray)
                {
                    // Enumerating a multidimensional Array visits the last index fastest, which
                    // gives row-major order, and each element is written without a type byte.
                    bytes.AddRange(GetValueBytes(elementDataType, elementValue));
                }

                return bytes;
            }
            else
            {
                // Union variants share their primitive's wire layout, so only the type byte tells
                // them apart. The casts unbox from object, so each primitive arm needs a value
                // boxed as exactly that type, or an InvalidCastException follows.
                object sizedPayload = dataType switch
                {
                    DataType.Byte or DataType.UnionByte => new BytePayload { Value = (byte)value },
                    DataType.SignedByte or DataType.UnionSignedByte => new SBytePayload { Value = (sbyte)value },
                    DataType.Bool => new BoolPayload { Value = (bool)value },
                    DataType.Char => new CharPayload { Value = (char)value },
                    DataType.Double => new DoublePayload { Value = (double)value },
                    DataType.Float => new FloatPayload { Value = (float)value },
                    DataType.Int or DataType.UnionInt => new IntPayload { Value = (int)value },
                    DataType.Long or DataType.UnionLong => new LongPayload { Value = (long)value },
                    DataType.Short or DataType.UnionShort => new ShortPayload { Value = (short)value },
                    DataType.UInt or DataType.UnionUInt => new UIntPayload { Value = (uint)value },
                    DataType.ULong or DataType.UnionULong => new ULongPayload { Value = (ulong)value },
                    DataType.UShort or DataType.UnionUShort => new UShortPayload { Value = (ushort)value },
                    DataType.AsciiChar => new CharPayload { Value = (char)(CharASCII)value },
                    DataType.DateTime or DataType.UnixTime32 => new IntPayload { Value = (int)(UnixTime32)value },  // For now, only UnixTime32 is implemented
                    DataType.NullTerminatedStringAscii => new StringASCIIPayload { Value = (string)(NullTerminatedStringASCII)value },
                    _ => throw new NotImplementedException($"Byte conversion of {dataType} not implemented yet."),
                };
                // The AsciiChar, time and ASCII string arms first convert through their wrapper
                // types to the char, int or string that the payload struct writes.
                return ((ISizedPayload)sizedPayload).GetPayloadBytes();
            }
        }
        /// <summary>
        /// Mirrors GetValueBytes: it consumes the bytes that method would write for dataType and
        /// returns the boxed value, or an Array for array types.
        /// </summary>
        static object ParseValueBytes(DataType dataType, byte[] payload, ref int index)
        {
            if (dataType.IsArray())
            {
                //Get the type of the elements of the array:
                DataType elementType = dataType.GetArrayElementDataType();

                // Checking for the two header bytes first turns a short buffer into a
                // ParsePayloadException rather than an exception from BitConverter.
                if (payload.Length - index < 2)
                {
                    throw new ParsePayloadException($"Requires at least {2} bytes to parse the array information of {nameof(DataTypeValuePayload)}.");
                }

                ushort arrayInfo = BitConverter.ToUInt16(payload, index);
                // The header 0x400C decodes to rank (0x4000 >> 14) + 1 = 2 and length 12; with
                // only two bits, the rank can only be 1 to 4.
                ushort arrayRank = (ushort)(((arrayInfo & 0xC000) >> 14) + 1);
                ushort arrayLength = (ushort)(arrayInfo & 0x3FFF);
                // The rank is known only from this point, so the check for its rank - 1 dimension
                // bytes comes next; rank 1 needs none.
                index += 2;

                // Arrays are limited to 16383 elements, so limit dimensions to that. Dimension limit
                // encoded in serialized data is 255 for dimensions 2 through 4
                if (payload.Length - index < arrayRank - 1)
                {
                    throw new ParsePayloadException($"Requires at least {arrayRank - 1} bytes to parse the array dimensions of {nameof(DataTypeValuePayload)}.");
                }

                int[] dimensionLengths = new int[arrayRank];
                // Slot 0 starts as the total and is divided by each later dimension, so a total of
                // 12 with a dimension byte of 4 rebuilds the 3×4 shape.
                dimensionLengths[0] = arrayLength;
                for (int i = 1; i < arrayRank; i++)
                {
                    dimensionLengths[i] = payload[index++];
                    if (dimensionLengths[i] == 0)
                    {
                        throw new ParsePayloadException($"Arrays with dimension length: ({i}) {dimensionLengths[i]} are not supported.");
                    }
                    dimensionLengths[0] /= dimensionLengths[i];
                }

                //Create an array of the appropriate data type and dimensions:
                Array value = Array.CreateInstance(elementType.ToType(), dimensionLengths);

                //In order for the parsing to be done in row-major order, iterate with this array method:
                int local = index;
                // C# lambdas cannot capture a ref parameter, so the position lives in a local that
                // the callback advances. It is then copied back so the caller sees all element
                // bytes as consumed.
                value.SetAllRowMajor((int[] _) => { return ParseValueBytes(elementType, payload, ref local); });
                index = local;

                return value;
            }
            else
            {
                // Union types come back in their enum wrapper types. UnionUInt and UnionULong pass
                // through int and long, which in the default unchecked context keeps the bits, so
                // 0xFFFFFFFF becomes -1. DateTime and UnixTime32 both yield a UnixTime32 from four
                // bytes.
                return dataType switch
                {
                    DataType.Byte => GetParsed<BytePayload>(payload, ref index).Value,
                    DataType.SignedByte => GetParsed<SBytePayload>(payload, ref index).Value,
                    DataType.Bool => GetParsed<BoolPayload>(payload, ref index).Value,
                    DataType.Char => GetParsed<CharPayload>(payload, ref index).Value,
                    DataType.Double => GetParsed<DoublePayload>(payload, ref index).Value,
                    DataType.Float => GetParsed<FloatPayload>(payload, ref index).Value,
                    DataType.Int => GetParsed<IntPayload>(payload, ref index).Value,
                    DataType.Long => GetParsed<LongPayload>(payload, ref index).Value,
                    DataType.Short => GetParsed<ShortPayload>(payload, ref index).Value,
                    DataType.UInt => GetParsed<UIntPayload>(payload, ref index).Value,
                    DataType.ULong => GetParsed<ULongPayload>(payload, ref index).Value,
                    DataType.UShort => GetParsed<UShortPayload>(payload, ref index).Value,
                    DataType.UnionByte => (UEnum8)GetParsed<BytePayload>(payload, ref index).Value,
                    DataType.UnionSignedByte => (Enum8)GetParsed<SBytePayload>(payload, ref index).Value,
                    DataType.UnionUShort => (UEnum16)GetParsed<UShortPayload>(payload, ref index).Value,
                    DataType.UnionShort => (Enum16)GetParsed<ShortPayload>(payload, ref index).Value,
                    DataType.UnionUInt => (UEnum32)(int)GetParsed<UIntPayload>(payload, ref index).Value,
                    DataType.UnionInt => (Enum32)GetParsed<IntPayload>(payload, ref index).Value,
                    DataType.UnionULong => (UEnum64)(long)GetParsed<ULongPayload>(payload, ref index).Value,
                    DataType.UnionLong => (Enum64)GetParsed<LongPayload>(payload, ref index).Value,
                    DataType.AsciiChar => (CharASCII)GetParsed<CharPayload>(payload, ref index).Value,
                    DataType.NullTerminatedStringAscii => (NullTerminatedStringASCII)GetParsed<StringASCIIPayload>(payload, ref index).Value,
                    DataType.DateTime or DataType.UnixTime32 => (UnixTime32)GetParsed<IntPayload>(payload, ref index).Value,
                    _ => throw new NotImplementedException($"Conversion of byte to {dataType} not implemented yet."),
                };
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is DataTypeValuePayload)
            {
                DataTypeValuePayload other = (DataTypeValuePayload)obj;

                return Equals(other);
            }
            return false;
        }

        public bool Equals(DataTypeValuePayload other)
        {
            return Value.Equals(other.Value);
        }

        /// <summary>
        /// Hashing and equality both defer to DataTypeValue, so they stay consistent as long as its
        /// own Equals and GetHashCode agree.
        /// </summary>
        public override int GetHashCode()
        {
            return -1937169414 + Value.GetHashCode();
        }

        public static bool operator ==(DataTypeValuePayload left, DataTypeValuePayload right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(DataTypeValuePayload left, DataTypeValuePayload right)
        {
            return !(left == right);
        }
    }
}
