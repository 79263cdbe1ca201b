namespace CalvoMex.EZAnything.Data.DynamicSettings.DefinedSettings
{
    /// <summary>
    /// One row of a device's setting table: key, data type, default value and name.
    /// </summary>
    internal readonly struct DynamicSetDefinition
    {
        public DynamicSettingInfo Info { get; }

        public DynamicSetDefinition(ushort uniqueKey, Enums.DataType dataType, object defaultValue, string name)
        {
            Info = new DynamicSettingInfo(new DynamicSettingInfo.Key(uniqueKey), DefinedSet.Typed(dataType, defaultValue), name);
        }

        public static implicit operator DynamicSettingInfo(DynamicSetDefinition definition) => definition.Info;
    }
}
