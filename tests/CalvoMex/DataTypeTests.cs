using System;
using CalvoMex.Data;
using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.Enum;
using CalvoMex.Enums;
using Xunit;

namespace Tests.CalvoMex
{
    public class DataTypeTests
    {
        enum Door : byte { Front, Rear }

        [Fact]
        public void TypesMapToCodesAndBack()
        {
            // IsArray is a flag ORed onto the element code. ToType and GetArrayElementDataType
            // both undo it.
            Assert.Equal(DataType.UInt16 | DataType.IsArray, typeof(ushort[]).ToDataType());
            Assert.Equal(typeof(ushort[]), (DataType.UInt16 | DataType.IsArray).ToType());
            Assert.Equal(DataType.UInt16, (DataType.UInt16 | DataType.IsArray).GetArrayElementDataType());

            // A program's own enum travels as the wrapper of its width.
            Assert.Equal(DataType.UEnum8, typeof(Door).ToDataType());
            Assert.Equal(typeof(UEnum8), DataType.UEnum8.ToType());
            Assert.Equal(DataType.UnixTime32, new DataTypeValue(new UnixTime32(60)).DataType);
            // Unknown has no CLR type, so ToType returns null rather than throwing.
            Assert.Null(DataType.Unknown.ToType());
        }

        [Fact]
        public void ValuesConvertOnlyToTheirOwnCode()
        {
            Assert.Equal(2.0, DataTypeValue.ConvertToDataType(2, DataType.Double).Value);
            // The constructor checks that the value already fits the code: a plain int is rejected
            // as Int16. ConvertToDataType above converts it instead.
            Assert.Throws<ArgumentException>(() => new DataTypeValue(DataType.Int16, 2));
            Assert.False(DataTypeValue.TryConvertToDataType("two", DataType.Int32, out _));
            // A code past TypeCode's range (the arm's calibration date) keeps its own wrapper.
            Assert.Equal(new UnixTime32(60), DataTypeValue.ConvertToDataType(new UnixTime32(60), DataType.UnixTime32).Value);
        }
    }
}
