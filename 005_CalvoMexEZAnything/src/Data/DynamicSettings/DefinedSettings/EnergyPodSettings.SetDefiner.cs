/*
 * Registers the EnergyPod setting deltas with DefinedDynamicSettings, each tagged with its group,
 * the EnergyPod device type and a firmware version: General deltas for 30, 32, 33, 35 and 41, and
 * the Factory delta for 30. The profile deltas are not registered here, because GetProfileSet
 * composes them.
 */
using CalvoMex.DataTypes.DateTime;
using CalvoMex.DataTypes.Enum;
using static CalvoMex.EZAnything.Data.Models.EZDevice;

namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    public static partial class EnergyPodSettings
    {
        internal class SetDefiner : IDefineSettingSets
        {
            public void RegisterDefinedSets()
            {
                // Each property is typed DynamicSettingSet but builds a new DefinedSet on every
                // read, so the cast always matches.
                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV30, DynamicSettingGroup.GeneralSettings, DeviceType.EnergyPod, 30);
                DefinedDynamicSettings.Register((DefinedSet)FactoryChangesV30, DynamicSettingGroup.FactorySettings, DeviceType.EnergyPod, 30);

                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV32, DynamicSettingGroup.GeneralSettings, DeviceType.EnergyPod, 32);

                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV33, DynamicSettingGroup.GeneralSettings, DeviceType.EnergyPod, 33);

                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV35, DynamicSettingGroup.GeneralSettings, DeviceType.EnergyPod, 35);

                DefinedDynamicSettings.Register((DefinedSet)GeneralChangesV41, DynamicSettingGroup.GeneralSettings, DeviceType.EnergyPod, 41);
            }
        }
    }
}
