using System;

namespace CalvoMex.Data
{
    /// <summary>
    /// Mark properties saved as config file settings in Settings.cs with this attribute. { get; set; } don't actually get set.
    /// </summary>
    public class SavedSettingAttribute : Attribute { }
}
