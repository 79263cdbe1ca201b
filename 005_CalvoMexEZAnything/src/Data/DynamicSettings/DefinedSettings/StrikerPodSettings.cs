/*
 * Provides the Striker Pod's profile, general and factory settings sets, none of which is given
 * any initializer entries. GeneralBase is built by passing ProfileBase to the DefinedSet
 * constructor. Each ...Set property passes its base alone to DefinedSet.PatchBaseSet. SetDefiner
 * registers the general and factory bases through a shared Register helper, with null for both the
 * device type and the number.
 */
using CalvoMex.Enums;
using CalvoMex.DataTypes;
using CalvoMex.DataTypes.String;
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using System.Runtime.CompilerServices;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static class StrikerPodSettings
    {
        #region BASE PROFILE SETTINGS
        public static DynamicSettingSet ProfileBase
        {
            get
            {
                DefinedSet settings = new DefinedSet();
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
                // Built from ProfileBase through the DefinedSet constructor rather than empty, so
                // its content follows ProfileBase's definition, unlike FactoryBase.
                DefinedSet settings = new DefinedSet(ProfileBase);
                return settings;
            }
        }

        #endregion
        #region GENERAL SETTINGS
        public static DynamicSettingSet GeneralSet
        {
            get
            {
                return DefinedSet.PatchBaseSet(GeneralBase);
            }
        }

        #endregion
        #region BASE FACTORY SETTINGS

        public static DynamicSettingSet FactoryBase
        {
            get
            {
                DefinedSet settings = new DefinedSet();
                return settings;
            }
        }

        #endregion
        #region FACTORY SETTINGS
        public static DynamicSettingSet FactorySet
        {
            get
            {
                return DefinedSet.PatchBaseSet(FactoryBase);
            }
        }
        #endregion

        internal class SetDefiner : IDefineSettingSets
        {
            public void RegisterDefinedSets()
            {
                // These local functions fix the group argument, so each registration line names
                // only the set.
                void RegisterGeneral(DynamicSettingSet set) => Register(set, DynamicSettingGroup.GeneralSettings);
                void RegisterFactory(DynamicSettingSet set) => Register(set, DynamicSettingGroup.FactorySettings);

                RegisterGeneral(GeneralBase);
                RegisterFactory(FactoryBase);
            }

            internal static void Register(DynamicSettingSet set, DynamicSettingGroup group)
            {
                // Passes null for both the device type and the number. The other settings classes
                // pass a DeviceType value and a number at this point.
                DefinedDynamicSettings.Register((DefinedSet)set, group, null, null);
            }
        }
    }
}
