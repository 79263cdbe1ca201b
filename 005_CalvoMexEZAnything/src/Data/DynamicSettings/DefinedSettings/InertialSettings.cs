/*
 * Declares inertial setting keys and builds gyro range, accelerometer range, offset and scale sets
 * for the profile, general and factory groups. The profile sets for versions 27 and 30 also feed
 * the general sets of the same versions. GeneralSet_InertialPack adds a version 38 accelerometer
 * range on top of GeneralSet. SetDefiner registers the general, pack and factory sets with their
 * firmware numbers, in ascending order. The pack set is the only one registered with a device
 * type.
 */
using CalvoMex.DataTypes.Enum;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

using static CalvoMex.Enums.DataType;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static class InertialSettings
    {
        //Key 115 General and Profile settings
        public const ushort KEY__GYRO_RANGE = 115;

        //Key 151 General InertialPack settings
        public const ushort KEY_ACCEL_RANGE = 151;

        //Key 1001-1030 Factory Settings
        public const ushort KEY_GY_XIN_ZERO = 1001;
        public const ushort KEY_GY_YIN_ZERO = 1002;
        public const ushort KEY_GY_ZIN_ZERO = 1003;
        public const ushort FAC_INRTAL_FREQ = 1004;
        public const ushort FAC_ACCEL_RANGE = 1005;
        public const ushort FAC__GYRO_RANGE = 1006;

        public const ushort KEY_XL_XIN_ZERO = 1021;
        public const ushort KEY_XL_YIN_ZERO = 1022;
        public const ushort KEY_XL_ZIN_ZERO = 1023;
        public const ushort KEY_GY_XIN_SCAL = 1024;
        public const ushort KEY_XL_XIN_SCAL = 1025;
        /// <summary>
        /// Key 1026 is skipped in this run; GenericPodSettings uses key 1026 in its factory base.
        /// </summary>
        public const ushort KEY_GY_YIN_SCAL = 1027;
        public const ushort KEY_GY_ZIN_SCAL = 1028;
        public const ushort KEY_XL_YIN_SCAL = 1029;
        public const ushort KEY_XL_ZIN_SCAL = 1030;

        /// <summary>
        /// Version 27 sets the profile gyro range default to _500, and version 30 sets it back to
        /// _250.
        /// </summary>
        public static DynamicSettingSet Profile_V27 => new DefinedSet
        {
            { KEY__GYRO_RANGE, UnsignedByte, (CalvoMex.DataTypes.Enum.UEnum8)GyroRanges._500, "Gyro Range"},
        };

        public static DynamicSettingSet Profile_V30 => new DefinedSet
        {
            { KEY__GYRO_RANGE, UnsignedByte, (CalvoMex.DataTypes.Enum.UEnum8)GyroRanges._250, "Gyro Range"}
        };

        public static DynamicSettingSet ProfileSet => DefinedSet.PatchBaseSet(Profile_V27, Profile_V30);


        /// <summary>
        /// Before version 27 the general gyro range defaults to _250, matching the version 30
        /// default.
        /// </summary>
        public static DynamicSettingSet General_V0 => new DefinedSet
        {
            { KEY__GYRO_RANGE, UnsignedByte, (CalvoMex.DataTypes.Enum.UEnum8)GyroRanges._250, "Gyro Range"},
        };

        /// <summary>
        /// General_V27 and General_V30 are built from the profile sets of the same version, so the
        /// general and profile gyro range defaults stay matched.
        /// </summary>
        public static DynamicSettingSet General_V27 => new DefinedSet(Profile_V27);
        public static DynamicSettingSet General_V30 => new DefinedSet(Profile_V30);

        public static DynamicSettingSet General_InertialPack_V38 => new DefinedSet
        {
            { KEY_ACCEL_RANGE, UnsignedByte, (CalvoMex.DataTypes.Enum.UEnum8)AccelerationRanges._4G, "Accel Range"}
        };

        public static DynamicSettingSet GeneralSet => DefinedSet.PatchBaseSet(
            General_V0,
            General_V27,
            General_V30);

        /// <summary>
        /// Combines the composed general set with the version 38 accelerometer range entry. That
        /// entry is registered with DeviceType.InertiaPack.
        /// </summary>
        public static DynamicSettingSet GeneralSet_InertialPack => DefinedSet.PatchBaseSet(GeneralSet, General_InertialPack_V38);


        /// <summary>
        /// Offsets default to 0 here and scales to 1 in Factory_V6. FAC_ACCEL_RANGE and
        /// FAC__GYRO_RANGE are separate keys from the general KEY_ACCEL_RANGE and KEY__GYRO_RANGE.
        /// </summary>
        public static DynamicSettingSet Factory_V0 => new DefinedSet
        {
            { KEY_GY_XIN_ZERO, Float, 0f, "Inertial Gyro X Offset"},
            { KEY_GY_YIN_ZERO, Float, 0f, "Inertial Gyro Y Offset"},
            { KEY_GY_ZIN_ZERO, Float, 0f, "Inertial Gyro Z Offset"},
            { FAC_INRTAL_FREQ, UnsignedByte, (CalvoMex.DataTypes.Enum.UEnum8)GyroAndAccelFrequencies.ODR_100HZ, "Inertial Frequency"},
            { FAC_ACCEL_RANGE, UnsignedByte, (CalvoMex.DataTypes.Enum.UEnum8)AccelerationRanges._2G, "Accel Range"},
            { FAC__GYRO_RANGE, UnsignedByte, (CalvoMex.DataTypes.Enum.UEnum8)GyroRanges._500, "Gyro Range"},
            { KEY_XL_XIN_ZERO, Float, 0f, "Inertial Accel X Offset"},
            { KEY_XL_YIN_ZERO, Float, 0f, "Inertial Accel Y Offset"},
            { KEY_XL_ZIN_ZERO, Float, 0f, "Inertial Accel Z Offset"},
        };
        /// <summary>
        /// Factory_V6 is a field, not a property, so it is created once. FactorySet and
        /// registration both read that same instance, unlike the other sets here, which are rebuilt
        /// on each read.
        /// </summary>
        public static DynamicSettingSet Factory_V6 = new DefinedSet
        {
            { KEY_GY_XIN_SCAL, Float, 1f, "Inertial Gyro X Scale"},
            { KEY_XL_XIN_SCAL, Float, 1f, "Inertial Accel X Scale"},
            { KEY_GY_YIN_SCAL, Float, 1f, "Inertial Gyro Y Scale"},
            { KEY_GY_ZIN_SCAL, Float, 1f, "Inertial Gyro Z Scale"},
            { KEY_XL_YIN_SCAL, Float, 1f, "Inertial Accel Y Scale"},
            { KEY_XL_ZIN_SCAL, Float, 1f, "Inertial Accel Z Scale"},
        };


        public static DynamicSettingSet FactorySet => DefinedSet.PatchBaseSet(Factory_V0, Factory_V6);
        internal class SetDefiner : IDefineSettingSets
        {
            /// <summary>
            /// The local helpers fix the group, and for the pack helper the device type, so each
            /// call only supplies the set and its firmware number. Profile_V27 and Profile_V30 are
            /// not registered here.
            /// </summary>
            public void RegisterDefinedSets()
            {
                RegisterGeneral(General_V0, 0);
                RegisterFactory(Factory_V0, 0);
                RegisterFactory(Factory_V6, 6);
                RegisterGeneral(General_V27, 27);
                RegisterGeneral(General_V30, 30);
                RegisterGeneralInertialPack(General_InertialPack_V38, 38);


                void RegisterGeneralInertialPack(DynamicSettingSet set, uint firmwareNum)
                {
                    Register(set, DynamicSettingGroup.GeneralSettings, firmwareNum, DeviceType.InertiaPack);
                }
                void RegisterGeneral(DynamicSettingSet set, uint firmwareNum) 
                { 
                    Register(set, DynamicSettingGroup.GeneralSettings, firmwareNum, null); 
                }
                void RegisterFactory(DynamicSettingSet set, uint firmwareNum) 
                { 
                    Register(set, DynamicSettingGroup.FactorySettings, firmwareNum, null); 
                }
            }
            /// <summary>
            /// The outer call takes firmware number before device type.
            /// DefinedDynamicSettings.Register takes device type third and firmware number fourth,
            /// so the arguments are swapped here.
            /// </summary>
            private static void Register(DynamicSettingSet set, DynamicSettingGroup group, uint? firmwareNum, DeviceType? deviceType)
            {
                DefinedDynamicSettings.Register((DefinedSet)set, group, deviceType, firmwareNum);                
            }
        }
    }
}
