/*
 * Declares keys and single, unversioned sets for pack transmission frequencies, temperature unit
 * and temperature calibration. The profile base has no entries, and the general base is built on
 * it with three entries added. SetDefiner registers only the general and factory bases, each with
 * no device type and no firmware number.
 */
using CalvoMex.DataTypes.Enum;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

using static CalvoMex.Enums.DataType;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static class PackSettings
    {
        //General Settings
        public const ushort INERTIAL_TXFREQ = 152;
        public const ushort BRAKEPCK_TXFREQ = 700;
        public const ushort TEMPERATUR_UNIT = 701;

        //Factory Settings
        public const ushort TEMP_AMB_OFFSET = 1700;
        public const ushort TEMP_AMBN_SCALE = 1701;
        public const ushort TEMP_OBJ_OFFSET = 1702;
        public const ushort TEMP_OBJC_SCALE = 1703;
        public const ushort TEMP_OBJ_EMSVTY = 1704;

        /// <summary>
        /// Empty profile base; ProfileSet passes it to PatchBaseSet with no change sets.
        /// </summary>
        public static DynamicSettingSet ProfileBase => new DefinedSet();

        public static DynamicSettingSet ProfileSet => DefinedSet.PatchBaseSet(ProfileBase);

        /// <summary>
        /// Built from ProfileBase through the DefinedSet constructor, then extended with the two
        /// transmission frequency keys and the temperature unit, which defaults to
        /// UEnum8.TempType_C.
        /// </summary>
        public static DynamicSettingSet GeneralBase => new DefinedSet(ProfileBase)
        {
            { INERTIAL_TXFREQ, UnsignedByte, UEnum8.NOT_SET, "InertialPack Transmission Frequency"},
            { BRAKEPCK_TXFREQ, UnsignedByte, UEnum8.NOT_SET, "BrakePack Transmission Frequency"},
            { TEMPERATUR_UNIT, UnsignedByte, UEnum8.TempType_C, "Temperature Unit"}
        };

        public static DynamicSettingSet GeneralSet => DefinedSet.PatchBaseSet(GeneralBase);

        /// <summary>
        /// Offsets default to 0 and scales to 1. Emissivity also defaults to 0.
        /// </summary>
        public static DynamicSettingSet FactoryBase => new DefinedSet
        {
            { TEMP_AMB_OFFSET, Float, 0f, "Temperature Ambient Offset"},
            { TEMP_AMBN_SCALE, Float, 1f, "Temperature Ambient Scale"},
            { TEMP_OBJ_OFFSET, Float, 0f, "Temperature Object Offset"},
            { TEMP_OBJC_SCALE, Float, 1f, "Temperature Object Scale"},
            { TEMP_OBJ_EMSVTY, Float, 0f, "Temperature Object Emissivity"}
        };


        public static DynamicSettingSet FactorySet => DefinedSet.PatchBaseSet(FactoryBase);
        internal class SetDefiner : IDefineSettingSets
        {
            public void RegisterDefinedSets()
            {
                RegisterGeneral(GeneralBase);
                RegisterFactory(FactoryBase);


                void RegisterGeneral(DynamicSettingSet set) { Register(set, DynamicSettingGroup.GeneralSettings); }
                void RegisterFactory(DynamicSettingSet set) { Register(set, DynamicSettingGroup.FactorySettings); }
            }
            /// <summary>
            /// Passes null for both device type and firmware number, since neither group has
            /// versioned change sets here.
            /// </summary>
            private static void Register(DynamicSettingSet set, DynamicSettingGroup group)
            {
                DefinedDynamicSettings.Register((DefinedSet)set, group, null, null);
            }
        }
    }
}
