
namespace CalvoMex.EZAnything.Data.DynamicSettings {
  /// <summary>
  /// A description of a UDS channel on a device.
  /// </summary>
  public readonly struct CanChannelKeys {
    /// <summary>
    /// <para>The key to instrument settings that describe whether a CAN channel is <see cref="EZDataStore.True"/> or <see cref="EZDataStore.False"/>.</para>
    /// <para>Typically in the form:<code>("CanChannel%d", (uint)index)</code></para>
    /// </summary>
    public ushort Enabled { get; }

    /// <summary>
    /// <para>The key to instrument settings that maps to a CAN ID.</para>
    /// <para>Typically in the form:<code>$"CanChannelId{index}"</code></para>
    /// </summary>
    public ushort Id { get; }

    /// <summary>
    /// The key to instrument settings that maps to a count of (big-endian) BYTEs to represent the CAN ID.
    /// </summary>
    public ushort Bytes { get; }

    /// <summary>
    /// <para>The key to instrument settings that maps to a frequency (in Hertz).</para>
    /// <para>This setting is used to designate instrument behavior. This setting is irrelevant if the
    /// device is using the <see cref="ConfigurationSettingsPayload.FrequencyKey"/> instead.</para>
    /// </summary>
    public ushort Frequency { get; }

    /// <summary>
    /// <para>The key to instrument settings that maps to the CAN ID to respond to.</para>
    /// <para>In general, we try to respond to another CAN ID by using our ID + 8.</para>
    /// </summary>
    public ushort ResponseServiceId { get; }

    /// <summary>
    /// The key to instrument settings that maps to the data ID to respond to.
    /// </summary>
    public ushort DataId { get; }

    /// <summary>
    /// The key to instrument settings that maps to <see cref="TextTable.DataType"/> byte range.
    /// </summary>
    public ushort TextTableDataType { get; }

    /// <summary>
    /// <para>The key to instrument settings that maps to <see cref="EZDataStore.True"/> or <see cref="EZDataStore.False"/>.</para>
    /// <para>If the value is <see cref="EZDataStore.True"/> the device will respond based on the content of the
    /// TextTable, containing <see cref="Units"/> <see cref="double"/> values, starting at <see cref="Offset"/>, with
    /// a step of <see cref="StepSize"/>.</para>
    /// </summary>
    public ushort TextTableModeEnabled { get; }

    /// <summary>
    /// Holds only the setting keys for one CAN channel, not the setting values themselves. The
    /// caller must look each key up in the instrument settings to read or write the channel. Each
    /// parameter goes to the property with the same name, so the argument order has to match the
    /// parameter list exactly. Because every argument is a ushort, the compiler cannot catch two
    /// keys passed in swapped positions.
    /// </summary>
    public CanChannelKeys(ushort enabled, ushort id, ushort bytes, ushort frequency, ushort responseServiceId, ushort dataId, ushort textTableDataType, ushort textTableModeEnabled) {
      Enabled = enabled;
      Id = id;
      Bytes = bytes;
      Frequency = frequency;
      ResponseServiceId = responseServiceId;
      DataId = dataId;
      TextTableDataType = textTableDataType;
      TextTableModeEnabled = textTableModeEnabled;
    }
  }
}
