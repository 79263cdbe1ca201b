/*
 * Defines the Window Setter's general settings: key constants, a base set of defaults, and a
 * definer that registers that set for the general-settings group of the WindowSetter device at
 * every firmware.
 */
using System;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static class WindowSetterSettings
    {
        public const ushort KEY_WS_UPPR_TOL = 801;
        public const ushort KEY_WS_LOWR_TOL = 802;
        public const ushort KEY_WS_UPTOL_EN = 803;
        public const ushort KEY_WS_LOTOL_EN = 804;

        public const ushort KEY_CAM_NAME_01 = 805;
        public const ushort KEY_CAM_NAME_02 = 806;
        public const ushort KEY_CAM_NAME_03 = 807;
        public const ushort KEY_CAM_NAME_04 = 808;

        /// <summary>
        /// Each access builds a new DefinedSet, with every entry going through DefinedSet.Add and
        /// Typed, so callers can change the result without affecting later reads.
        /// </summary>
        public static DynamicSettingSet GeneralBase => new DefinedSet()
        {
            { KEY_WS_UPPR_TOL, Enums.DataType.FLOAT, 24f, "Upper Tolerance" },
            { KEY_WS_LOWR_TOL, Enums.DataType.FLOAT, 23f, "Lower Tolerance" },
            { KEY_WS_UPTOL_EN, Enums.DataType.BOOL, true, "Upper Tolerance Enabled" },
            { KEY_WS_LOTOL_EN, Enums.DataType.BOOL, true, "Lower Tolerance Enabled" },
            { KEY_CAM_NAME_01, Enums.DataType.STRING_UTF8, (DataTypes.String.NullTerminatedStringASCII)"Camera 1", "Camera 1 Name" },
            { KEY_CAM_NAME_02, Enums.DataType.STRING_UTF8, (DataTypes.String.NullTerminatedStringASCII)"Camera 2", "Camera 2 Name" },
            { KEY_CAM_NAME_03, Enums.DataType.STRING_UTF8, (DataTypes.String.NullTerminatedStringASCII)"Camera 3", "Camera 3 Name" },
            { KEY_CAM_NAME_04, Enums.DataType.STRING_UTF8, (DataTypes.String.NullTerminatedStringASCII)"Camera 4", "Camera 4 Name" },
        };
        /// <summary>
        /// Patched with no changes, so this is a fresh copy of GeneralBase.
        /// </summary>
        public static DynamicSettingSet GeneralSet
            => DefinedSet.PatchBaseSet(GeneralBase);

        internal class SetDefiner : IDefineSettingSets
        {
            public void RegisterDefinedSets()
            {
                // Run by the DefinedDynamicSettings static constructor. With no firmware given,
                // GetSetFor returns these defaults for any firmware, and because a device is
                // given, registering the same scope twice throws.
                DefinedDynamicSettings.Register((DefinedSet)GeneralBase, Models.EZDevice.DynamicSettingGroup.GeneralSettings, DeviceType.WindowSetter);
            }
        }

    }
}
