/*
 * Describes one dynamic setting by a 16-bit key, a display name and a default value with its data
 * type, and also defines the key type. The constructor splits a DataTypeValue into its type and
 * value, and Deconstruct and AsDataTypeValue join them again, so callers can move between the two
 * forms. Two infos are compatible when key and data type match, whatever their names or defaults.
 * Set merging uses that test, together with IsMissingName, to decide which name to keep.
 */
namespace CalvoMex.EZAnything.Data.DynamicSettings
{
    using System;

    using CalvoMex.Data;
    using CalvoMex.Enums;

    /// <summary>
    /// All fields are readonly and set only by the constructor; default(DynamicSettingInfo) has a
    /// null Name, key 0 and a null Default.
    /// </summary>
    public struct DynamicSettingInfo
    {
        public readonly String Name;

        public readonly Key UniqueKey;
        /// <remarks> Optional </remarks>
        public readonly Object Default;
        /// <remarks> Derived </remarks>
        public readonly DataType DataType;

        public DynamicSettingInfo(Key uniqueKey, DataTypeValue defaultValue, String name = null)
        {
            // With no name given, the key's five-digit text becomes the name, e.g. key 42 gives
            // "00042"; IsMissingName later treats exactly that text as no name.
            Name = name ?? GetDefaultName(uniqueKey);

            UniqueKey = uniqueKey;
            DataType = defaultValue.DataType;
            Default = defaultValue.Value;
        }

        public void Deconstruct(out Key uniqueKey, out DataTypeValue defaultValue, out String name)
        {
            uniqueKey = UniqueKey;
            defaultValue = new DataTypeValue(DataType, Default);
            name = Name;
        }

        public DataTypeValue AsDataTypeValue()
        {
            return new DataTypeValue(DataType, Default);
        }

        /// <summary>
        /// True for a null, empty or blank name, or one equal to the generated key text, so an info
        /// built without a name reports its name as missing.
        /// </summary>
        public static Boolean IsMissingName(DynamicSettingInfo info) =>
            String.IsNullOrWhiteSpace(info.Name) ||
            info.Name == GetDefaultName(info.UniqueKey);

        /// <summary>
        /// Only key and data type are compared; differing defaults or names still count as
        /// compatible.
        /// </summary>
        public static Boolean AreCompatible(DynamicSettingInfo left, DynamicSettingInfo right) =>
            AreCompatible((left.UniqueKey, left.DataType), (right.UniqueKey, right.DataType));

        public static Boolean AreCompatible((Key Key, DataType DataType) setting, (Key Key, DataType DataType) other) =>
            setting.Key == other.Key && setting.DataType == other.DataType;

        private static String GetDefaultName(Key uniqueKey) => uniqueKey.ToString();

        #region Conversion

        /// <summary>
        /// Implicit conversions to the named tuples, so an info can be passed where a
        /// key/type/default or key/type tuple is expected.
        /// </summary>
        public static implicit operator (Key UniqueKey, DataType DataType, Object Default)(DynamicSettingInfo info) =>
            (info.UniqueKey, info.DataType, info.Default);

        public static implicit operator (Key UniqueKey, DataType DataType)(DynamicSettingInfo info) =>
            (info.UniqueKey, info.DataType);

        #endregion

        /// <summary>
        /// Wraps a UInt16, so keys run from 0 to 65535; equality, ordering and hashing all use that
        /// number.
        /// </summary>
        public struct Key : IEquatable<Key>, IComparable<Key>
        {
            private readonly UInt16 _value;

            public Key(UInt16 value)
            {
                _value = value;
            }

            public Boolean Equals(Key other) => this == other;

            /// <summary>
            /// The difference of two UInt16 values always fits in Int32, so plain subtraction gives
            /// the right sign, e.g. 3 compared with 65535 yields -65532.
            /// </summary>
            public Int32 CompareTo(Key other) => _value - other._value;

            /// <summary>
            /// Pads to five digits, e.g. 7 prints as "00007".
            /// </summary>
            public override String ToString() => $"{_value:00000}";

            public override Int32 GetHashCode() => _value;

            public override Boolean Equals(Object other) => other.Equals(_value);

            /// <summary>
            /// Two bytes in the platform's byte order via BitConverter; Parse(Byte[], Int32) reads
            /// them back the same way, and ByteSize gives that length.
            /// </summary>
            public static Byte[] GetBytes(Key key) => BitConverter.GetBytes(key._value);

            public static Int32 ByteSize => sizeof(UInt16);

            #region Comparison

            /// <summary>
            /// Throws as UInt16.Parse does for text that is not a whole number from 0 to 65535,
            /// such as "70000".
            /// </summary>
            public static Key Parse(String s) => new Key(UInt16.Parse(s));

            public static Key Parse(Byte[] bytes, Int32 startIndex) => new Key(BitConverter.ToUInt16(bytes, startIndex));

            public static Boolean operator ==(Key lhs, Key rhs) => lhs._value == rhs._value;

            public static Boolean operator !=(Key lhs, Key rhs) => lhs._value != rhs._value;

            public static Boolean operator <(Key lhs, Key rhs) => lhs._value < rhs._value;

            public static Boolean operator >(Key lhs, Key rhs) => lhs._value > rhs._value;

            public static Boolean operator <=(Key lhs, Key rhs) => lhs._value <= rhs._value;

            public static Boolean operator >=(Key lhs, Key rhs) => lhs._value >= rhs._value;

            #endregion

            #region Named keys

            // Keys the device code looks up by name. The latch-detect ones are the setting tables'
            // numbers. The others name settings that no table of this code base defines: they get
            // numbers no table uses, so no device answers to them and their lookups find nothing.
            public static Key EDITLOCK_LATCH_SCORE_TOL => DynamicSettingKeys.LATCH_SCORE_TOLERANCE;
            public static Key EDITLOCK_A_WAVE_UPPER_TOL => DynamicSettingKeys.A_WAVE_UPPER_TOLERANCE;
            public static Key EDITLOCK_G_WAVE_UPPER_TOL => DynamicSettingKeys.G_WAVE_UPPER_TOLERANCE;
            public static Key EDITLOCK_V_WAVE_UPPER_TOL => DynamicSettingKeys.V_WAVE_UPPER_TOLERANCE;
            public static Key EDITLOCK_A_WAVE_LOWER_TOL => DynamicSettingKeys.A_WAVE_LOWER_TOLERANCE;
            public static Key EDITLOCK_G_WAVE_LOWER_TOL => DynamicSettingKeys.G_WAVE_LOWER_TOLERANCE;
            public static Key EDITLOCK_V_WAVE_LOWER_TOL => DynamicSettingKeys.V_WAVE_LOWER_TOLERANCE;
            public static Key EDITLOCK_A_WAVE_WEIGHT => DynamicSettingKeys.A_WAVE_WEIGHT;
            public static Key EDITLOCK_G_WAVE_WEIGHT => DynamicSettingKeys.G_WAVE_WEIGHT;
            public static Key EDITLOCK_V_WAVE_WEIGHT => DynamicSettingKeys.V_WAVE_WEIGHT;
            public static Key EDITLOCK_A_INVERT_MEASURED_WAVE => DynamicSettingKeys.A_WAVE_INVERTED;
            public static Key EDITLOCK_G_INVERT_MEASURED_WAVE => DynamicSettingKeys.G_WAVE_INVERTED;
            public static Key EDITLOCK_V_INVERT_MEASURED_WAVE => DynamicSettingKeys.V_WAVE_INVERTED;
            public static Key EDITLOCK_A_USE_IN_SCORE => DynamicSettingKeys.A_WAVE_ENABLED;
            public static Key EDITLOCK_G_USE_IN_SCORE => DynamicSettingKeys.G_WAVE_ENABLED;
            public static Key EDITLOCK_V_USE_IN_SCORE => DynamicSettingKeys.V_WAVE_ENABLED;
            public static Key LATCH_TABLE => DynamicSettingKeys.LATCH_TABLE;
            /// <summary>
            /// These literals become keys through the implicit conversion from UInt16 below.
            /// </summary>
            public static Key SENDDATAV => 65530;
            public static Key LASERMODE => 65531;
            public static Key BOOLISLATCH => 65532;
            public static Key MANUAL_MEASUREMENT_FRAMES_TO_AUTO => 65533;
            public static Key ApplyActiveSettingProfile => 65534;
            public static Key ImagingGeneralSendImageOnAlignmentCompleted => 65535;

            #endregion

            #region Conversion

            /// <summary>
            /// Both directions are implicit, so plain numbers and keys mix freely in assignments
            /// and comparisons.
            /// </summary>
            public static implicit operator Key(UInt16 us) => new Key(us);

            public static implicit operator UInt16(Key key) => key._value;

            #endregion
        }
    }
}
