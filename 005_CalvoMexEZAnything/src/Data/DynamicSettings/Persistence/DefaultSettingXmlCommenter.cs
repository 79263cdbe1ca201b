/*
 * Produces a comment for a saved setting: the display name of the matching definition, or null.
 * With one lookup, every group searches it. With two, GeneralSettings and FactorySettings each
 * search their own lookup, and any other group searches a merged lookup of both. A match needs the
 * same key, the same data type and a name that is present.
 */
using System;
using CalvoMex.Enums;
using System.Linq;
using CalvoMex.EZAnything.Data.Models;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence
{
    public class DefaultSettingXmlCommenter : ISettingXmlCommenter
    {
        private readonly DynamicSettingLookup generalLookup;
        private readonly DynamicSettingLookup factoryLookup;

        public DefaultSettingXmlCommenter(DynamicSettingLookup settingLookup) { generalLookup = settingLookup ?? throw new ArgumentNullException(nameof (settingLookup)); }

        public DefaultSettingXmlCommenter(DynamicSettingLookup generalLookup, DynamicSettingLookup factoryLookup)
        {
            this.generalLookup = generalLookup ?? throw new ArgumentNullException(nameof(generalLookup));
            this.factoryLookup = factoryLookup ?? throw new ArgumentNullException(nameof(factoryLookup));
        }

        /// <summary>
        /// With both lookups set, a FactorySettings key found only in the general lookup yields
        /// null.
        /// </summary>
        public string GetComment(EZDevice.DynamicSettingGroup group, DynamicSettingInfo.Key key, DataType type, object value)
        {
            DynamicSettingLookup lookup;
            switch (group)
            {
                case EZDevice.DynamicSettingGroup.GeneralSettings when factoryLookup != null:
                    lookup = generalLookup;
                    break;
                case EZDevice.DynamicSettingGroup.FactorySettings when factoryLookup != null:
                    lookup = factoryLookup;
                    break;
                default:
                    // The merged lookup is built anew on each call for groups other than general
                    // or factory.
                    lookup = factoryLookup == null ? generalLookup : new DynamicSettingLookup((generalLookup ?? Enumerable.Empty<DynamicSetting>()).Concat(factoryLookup ?? Enumerable.Empty<DynamicSetting>())); break;
            }

            return GetComment(lookup, key, type);
        }

        private string GetComment(DynamicSettingLookup lookup, DynamicSettingInfo.Key key, DataType type)
        {
            if (!lookup.TryGetValue(key, out DynamicSetting setting)) return null;
            var info = (DynamicSettingInfo)setting;
            // A key stored with a different data type gets no comment, even if the definition has
            // a name.
            if (info.DataType != type) return null;
            if (DynamicSettingInfo.IsMissingName(info)) return null;
            return info.Name;
        }
    }
}
