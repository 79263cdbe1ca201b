/*
 * Returns a comment string for one setting, built from its group, key, data type and value.
 */
using static CalvoMex.EZAnything.Data.Models.EZDevice;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.Enums;

namespace CalvoMex.EZAnything.Data.DynamicSettings.Persistence
{
    public interface ISettingXmlCommenter
    {
        string GetComment(DynamicSettingGroup group, DynamicSettingInfo.Key key, DataType type, object value);
    }
}
