/*
 * Builds a profile definition from its identity, date, name and settings. A null settings argument
 * becomes an empty sequence, so Settings is not null after this constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalvoMex.EZAnything.Data.DynamicSettings;

namespace CalvoMex.EZAnything.Data.SettingProfiles
{
    public partial struct SettingProfileDefinition
    {
        public SettingProfileDefinition(SettingProfile.ID uniqueID, DateTimeOffset date, string name, IEnumerable<DynamicSettingValue> settings)
        {
            UniqueID = uniqueID;
            Date = date;
            Name = name;
            Settings = settings ?? Enumerable.Empty<DynamicSettingValue>();
        }
    }
}
