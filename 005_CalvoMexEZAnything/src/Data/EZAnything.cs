/*
 * Serializes a command message as a single command byte followed by the payload bytes from the
 * base class, and parses that layout back. The constructor and the parser both reject enum types
 * whose underlying type is not byte. Parsing reads the byte at startIndex, requires it to be a
 * defined member of TCommand, then hands the bytes from startIndex + 1 to PayloadMessage for the
 * payload. The two exception types report a missing command byte or an undefined command value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.EZAnything.Data {
  public abstract class SubcommandMessage : CommandResponseMessage {
    public Enum Command { get; }

    public SubcommandMessage(Enum command, CommandResponseMessage.MessageType type, Payloads.Interfaces.IPayload payload) : base(type, payload) {
      // The null check runs first, so command.GetType() below is never called on null.
      Command = command ?? throw new ArgumentNullException(nameof(command));
      // TCommand doesn't exist in non-generic scope, so we will dynamically check:
      if (typeof(byte) != Enum.GetUnderlyingType(command.GetType()))
        throw new ArgumentException("Underlying type of Enum must be Byte.", nameof(command));
    }

    /// <summary>Generate byte values of command and payload message.</summary>
    public override IEnumerable<byte> GenerateMessageDataBytes() =>
      Enumerable.Concat(Enumerable.Repeat((byte)Convert.ChangeType(Command, typeof(byte)), 1), base.GenerateMessageDataBytes());

    /// <summary>Parse bytes for command and payload message.</summary>
    /// <typeparam name="TCommand">Enum command type with underlying type: byte.</typeparam>
    public static (TCommand command, byte[] payload) ParseMessageDataBytes<TCommand>(byte[] dataBytes, int startIndex)
      where TCommand : struct, Enum {
      string GetTCommandMessage() => $"Must be {nameof(Enum)} with underlying type: {System.Type.GetTypeCode(typeof(byte))}.";

      if (typeof(byte) != Enum.GetUnderlyingType(typeof(TCommand)))
        throw new ArgumentException(GetTCommandMessage(), nameof(TCommand));

      if (dataBytes == null)
        throw new ArgumentNullException(nameof(dataBytes));

      // An empty array always fails here, since no startIndex can fall inside it.
      if (startIndex < 0 || startIndex >= dataBytes.Length)
        throw new ArgumentOutOfRangeException(nameof(startIndex));

      // Example: a length-5 array with startIndex 4 leaves 1 byte, just the command, and payload
      // parsing then starts at index 5.
      int available = dataBytes.Length - startIndex, required = 1;
      if (available < required)
        throw new CommandNotEnoughBytesException(dataBytes.Length, available, required);

      byte value = dataBytes[startIndex];
      // Example: with members 0, 1 and 2, a byte of 7 is rejected here. The byte-underlying check
      // above keeps IsDefined from throwing on a type mismatch.
      if (!Enum.IsDefined(typeof(TCommand), value))
        throw new InvalidCommandException(value, typeof(TCommand));

      TCommand command = (TCommand)Enum.ToObject(typeof(TCommand), value);

      // The payload starts right after the single command byte.
      byte[] payload = PayloadMessage.ParseMessageDataBytes(dataBytes, startIndex + 1);

      return (command, payload);
    }

    /// <summary>Attempt to parse bytes for command and payload message.</summary>
    /// <typeparam name="TCommand">Enum command type with underlying type: byte.</typeparam>
    public static bool TryParseMessageDataBytes<TCommand>(byte[] dataBytes, int startIndex,
      out TCommand command, out byte[] payload) where TCommand : struct, Enum {
      // Only ParsePayloadMessageException and its subclasses, such as InvalidCommandException, are
      // turned into false; other exceptions still propagate.
      try {
        (command, payload) = ParseMessageDataBytes<TCommand>(dataBytes, startIndex);
        return true;
      }
      catch (ParsePayloadMessageException exc) {
        Console.WriteLine("Parse Error: " + exc.Message);
        // Out parameters must be assigned on the failure path too.
        command = default;
        payload = null;
        return false;
      }
    }
  }

  public class CommandNotEnoughBytesException : NotEnoughBytesException {
    public override string Message => "Not enough bytes to determine command! " + MessageReadout;

    public CommandNotEnoughBytesException(int totalLength, int availableLength, int requiredLength)
      : base(totalLength, availableLength, requiredLength) { }
  }

  public class InvalidCommandException : ParsePayloadMessageException {
    public int InvalidValue { get; }
    public Type EnumType { get; }
    public override string Message => "Parsed an invalid command value! " + MessageReadout;
    /// <summary>
    /// Example readout: "Invalid: 7, Command: " followed by the enum type's full name.
    /// </summary>
    public virtual string MessageReadout => $"Invalid: {InvalidValue}, Command: {EnumType}";

    public InvalidCommandException(int invalidValue, Type enumType) {
      InvalidValue = invalidValue;
      EnumType = enumType;
    }
  }
}
