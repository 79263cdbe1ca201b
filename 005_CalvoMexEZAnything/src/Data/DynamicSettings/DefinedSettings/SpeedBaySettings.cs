/*
 * Defines the Speed Bay's dynamic settings. The general base holds only the calibration test type
 * (601), and a change set tagged 31 adds key 115, a "Gyro Range" Enum defaulting to UEnum8.One.
 * The profile base already holds that key-115 entry, and ProfileSet passes it alone to
 * DefinedSet.PatchBaseSet. SetDefiner registers the general base at 0x1C (28) and the V31 change
 * set at 0x1F (31) under DeviceType.SpeedBay. The profile set is not registered.
 */
using System;
using CalvoMex.Enums;
using CalvoMex.DataTypes;
using CalvoMex.DataTypes.Enum;
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using System.Runtime.CompilerServices;
namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static class SpeedBaySettings
    {
        #region KEY DEFINITIONS

        public const ushort CALIB_TEST_TYPE = 601;  //UEnum8            0
        #endregion
        #region BASE PROFILE SETTINGS
        public static DynamicSettingSet ProfileBase
        {
            get
            {
                DefinedSet settings = new DefinedSet()
                {
                    { 115, DataType.Enum, UEnum8.One,   "Gyro Range" },
                };
                return settings;
            }
        }

        #endregion
        #region PROFILE SETTINGS
        public static DynamicSettingSet ProfileSet
        {
            get
            {
                return DefinedSet.PatchBaseSet(ProfileBase);
            }
        }
        #endregion
        #region BASE GENERAL SETTINGS
        public static DynamicSettingSet GeneralBase
        {
            get
            {
                DefinedSet settings = new DefinedSet()
                {
                    { CALIB_TEST_TYPE,  DataType.Enum,  UEnum8.Zero,  "Calibration Test Type" }
                };
                return settings;
            }
        }
        #endregion
        #region GENERAL SETTINGS

        public static DynamicSettingSet GeneralChangesV31
        {
            get
            {
                DefinedSet settings = new DefinedSet()
                {
                    { 115,              DataType.Enum,      UEnum8.One,     "Gyro Range" }
                };
                return settings;
            }
        }

        public static DynamicSettingSet GeneralSet
        {
            get
            {
                // General definition: the base set followed by the V31 change set.
                return DefinedSet.PatchBaseSet(GeneralBase, new DynamicSettingSet[] { GeneralChangesV31 });
            }
        }

        internal class SetDefiner : IDefineSettingSets
        {
            public void RegisterDefinedSets()
            {
                DefinedDynamicSettings.Register((DefinedSet)GeneralBase, DynamicSettingGroup.GeneralSettings, DeviceType.SpeedBay, 0x0000001C);
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV31, DynamicSettingGroup.GeneralSettings, DeviceType.SpeedBay, 0x0000001F);
            }
        }

        #endregion
    }
}
