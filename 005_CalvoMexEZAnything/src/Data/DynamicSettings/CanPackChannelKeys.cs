using System;

namespace CalvoMex.EZAnything.Data.DynamicSettings {
  /// <summary>
  /// A description of a DEW UDS channel, where signals are packed inside a CAN ID.
  /// </summary>
  public readonly struct CanPackChannelKeys {
    /// <summary>
    /// <para>The key to instrument settings that describe whether a packed CAN channel has
    /// been enabled to <see cref="EZDataStore.True"/> or <see cref="EZDataStore.False"/>.</para>
    /// <para>Typically in the form:<code>("CanPackChannel%d", (uint)index)</code></para>
    /// </summary>
    public ushort Enabled { get; }

    /// <summary>
    /// <para>The key to instrument settings that maps to the CAN ID being packed.</para>
    /// <para>Typically in the form:<code>$"CanPackChannelCanId{index}"</code></para>
    /// </summary>
    public ushort CanId { get; }

    /// <summary>
    /// The key to instrument settings that maps to the CAN ID data-length-code (in BYTEs).
    /// </summary>
    /// <remarks>
    /// A CAN DLC must be between 1 and 8 BYTEs.
    /// </remarks>
    public ushort DataLengthCode { get; }

    /// <summary>
    /// The key to instrument settings that maps to a <see cref="ASCIIEncoding"/>d name for this CAN message.
    /// </summary>
    public ushort SignalName { get; }

    /// <summary>
    /// <para>The key to instrument settings that maps to the start bit inside the CAN ID being responded to.</para>
    /// <para>This structure identifies the bits where a particular packed CAN signal can be found.</para>
    /// </summary>
    public ushort BitStart { get; }

    /// <summary>
    /// The key to instrument settings that maps to the number of bits encoded inside the CAN ID.
    /// </summary>
    public ushort BitLength { get; }

    /// <summary>
    /// The key to instrument settings that maps to <see cref="EZDataStore.True"/> or <see cref="EZDataStore.False"/>.
    /// </summary>
    public ushort IsLittleEndian { get; }

    /// <summary>
    /// The key to instrument settings that maps to <see cref="EZDataStore.True"/> or <see cref="EZDataStore.False"/>.
    /// </summary>
    public ushort ValueType { get; }

    /// <summary>
    /// The key to instrument settings that maps to a <see cref="double"/> value to multiply with the 
    /// CAN message signal value.
    /// </summary>
    public ushort Scale { get; }

    /// <summary>
    /// The key to instrument settings that maps to a <see cref="double"/> value to add after multiplying
    /// with the CAN message signal value.
    /// </summary>
    public ushort Offset { get; }

    /// <summary>
    /// The key to instrument settings that maps to a <see cref="double"/> for the minimum
    /// expected packed signal value. 
    /// </summary>
    /// <remarks>
    /// This setting is used to assign validity. If the receiver is Mu-Com-II, all smaller
    /// values will be converted to Mu-Com-II's invalid value, 0x80000.
    /// </remarks>
    public ushort Minimum { get; }

    /// <summary>
    /// The key to instrument settings that maps to a <see cref="double"/> for the maximum
    /// expected packed signal value. 
    /// </summary>
    /// <remarks>
    /// This setting is used to assign validity. If the receiver is Mu-Com-II, all larger
    /// values will be converted to Mu-Com-II's invalid value, 0x7FFFF.
    /// </remarks>
    public ushort Maximum { get; }

    /// <summary>
    /// The key to instrument settings that maps to a <see cref="ASCIIEncoding"/>d String
    /// for the units describing this packed CAN message signal value.
    /// </summary>
    public ushort Units { get; }

    /// <summary>
    /// Holds only the setting keys for one packed CAN signal, and the values live in the instrument
    /// settings. Every one of the thirteen arguments is a ushort and each is copied to the property
    /// with the same name. The compiler therefore cannot catch a key passed in the wrong position,
    /// such as Minimum and Maximum, or BitStart and BitLength, swapped. The decoded value is
    /// computed as raw × Scale + Offset. For example, a raw value of 100 with Scale 0.5 and Offset
    /// −40 gives 10. Checking the result against Minimum and Maximum happens elsewhere, because
    /// this struct only carries keys.
    /// </summary>
    public CanPackChannelKeys(ushort enabled, ushort canId, ushort dataLengthCode, ushort signalName, ushort bitStart, ushort bitLength, ushort isLittleEndian, ushort valueType, ushort scale, ushort offset, ushort minimum, ushort maximum, ushort units) {
      Enabled = enabled;
      CanId = canId;
      DataLengthCode = dataLengthCode;
      SignalName = signalName;
      BitStart = bitStart;
      BitLength = bitLength;
      IsLittleEndian = isLittleEndian;
      ValueType = valueType;
      Scale = scale;
      Offset = offset;
      Minimum = minimum;
      Maximum = maximum;
      Units = units;
    }
  }
}
