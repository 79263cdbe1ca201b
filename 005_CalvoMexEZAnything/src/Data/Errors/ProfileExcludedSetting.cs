/*
 * Models the profile error in which a device reports that a setting was left out of a profile
 * definition. Error holds an Info. For version byte 0, Info decodes the bytes into a Setting with
 * profile ID, key, data type, checksum and size. For any other version it keeps the raw bytes as
 * Unsupported. Setting converts to and from its Payload struct, whose fields are written and read
 * in one fixed order. Error takes its Version and its payload from Info, and CreateException wraps
 * the error in an Exception whose message starts with "Device".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.DynamicSettings;
using CalvoMex.EZAnything.Data.SettingProfiles;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using CalvoMex.Enums;

namespace CalvoMex.EZAnything.Data.Errors
{
  /// <summary>
  /// The private constructor lets only types nested in this class derive from it, so Error is the
  /// concrete form created here.
  /// </summary>
  public abstract class ProfileExcludedSetting : SettingProfiles.Error.Base<ProfileExcludedSetting.Exception, IPayload>
  {
    private ProfileExcludedSetting() { ; }

    public abstract class Info : IErrorInfo
    {
      public abstract Abstract.Error.Version Version { get; }
      public abstract IPayload CreatePayload();

      /// <summary>
      /// The private constructor keeps Info's subclasses to those nested inside it, which are
      /// Setting and Unsupported.
      /// </summary>
      private Info() { ; }

      /// <summary>
      /// Unsupported does not override this, so an unknown-version error prints as "excluded some
      /// setting from a profile definition".
      /// </summary>
      public override string ToString() { return "some setting"; }

      public sealed class Setting : Info
      {
        public override Abstract.Error.Version Version { get { return Abstract.Error.Version.Initial; } }

        public SettingProfile.ID Profile { get; }
        public DynamicSettingInfo.Key Key { get; }
        public DataType DataType { get; }
        public DynamicSetting.Checksum Checksum { get; }
        public UInt32 Size { get; }

        public Setting(SettingProfile.ID profile,
                       DynamicSettingInfo.Key key,
                       DataType dataType,
                       DynamicSetting.Checksum checksum,
                       UInt32 size)
        {
          Profile = profile;
          Key = key;
          DataType = dataType;
          Checksum = checksum;
          Size = size;
        }
        /// <summary>
        /// Rebuilds a Setting from a parsed Payload by casting each wire field back to its domain
        /// type. It is the inverse of the Payload(Setting) constructor.
        /// </summary>
        public Setting(Payload payload) : this((SettingProfile.ID)payload.Profile.Value,
                                               (DynamicSettingInfo.Key)payload.Key.Value,
                                               (DataType)payload.DataType.Value,
                                               (DynamicSetting.Checksum)payload.Checksum.Value,
                                               (UInt32)payload.Size)
        { ; }
        public Setting(byte[] payload) : this(Data.Payloads.Interfaces.Payload.GetParsed<Payload>(payload, 0)) { ; }

        public static Payload ToPayload(Setting self) { return new Payload(self); }
        public static Setting FromPayload(Payload payload) { return new Setting(payload); }

        public override IPayload CreatePayload() { return new Payload(this); }

        public override string ToString()
        {
          // The profile ID is left out here, because Error.ToString appends it when it wraps a
          // Setting.
          return string.Format("setting with unique key ({0}), ", Key) +
                               string.Format("datatype ({0}), ", DataType) +
                               string.Format("checksum ({0}), ", Checksum) +
                               string.Format("and value of {0}b", Size);
        }

        /// <summary>
        /// The field order here matches the byte order used by GetPayloadBytes and
        /// ParsePayloadBytes, from Profile first to Size last.
        /// </summary>
        public struct Payload : ISizedPayload,
                                System.IEquatable<Payload>
        {
          public UIntPayload Profile;
          public UShortPayload Key;
          public SBytePayload DataType;
          public UIntPayload Checksum;
          public UIntPayload Size;

          /// <summary>
          /// Each value is narrowed to the width of its wire field: Key to 16 bits, DataType to a
          /// signed 8-bit value, and the other three to 32 bits. A null setting is rejected before
          /// any field is read.
          /// </summary>
          public Payload(Setting setting)
          {
            if (setting == null) { throw new ArgumentNullException(nameof(setting)); }

            Profile = (uint)setting.Profile;
            Key = (ushort)setting.Key;
            DataType = (sbyte)setting.DataType;
            Checksum = (uint)setting.Checksum;
            Size = (uint)setting.Size;
          }

          public IEnumerable<byte> GetPayloadBytes()
          {
            // Bytes are emitted in the same field order that ParsePayloadBytes reads them, so the
            // writer and the reader must be changed together.
            return Profile.GetPayloadBytes()
                          .Concat(Key.GetPayloadBytes())
                          .Concat(DataType.GetPayloadBytes())
                          .Concat(Checksum.GetPayloadBytes())
                          .Concat(Size.GetPayloadBytes());
          }

          /// <summary>
          /// Each field parse advances index past its own bytes. On return, index points just after
          /// Size, so the caller can keep reading from there.
          /// </summary>
          public void ParsePayloadBytes(byte[] payload, ref int index)
          {
            Profile.ParsePayloadBytes(payload, ref index);
            Key.ParsePayloadBytes(payload, ref index);
            DataType.ParsePayloadBytes(payload, ref index);
            Checksum.ParsePayloadBytes(payload, ref index);
            Size.ParsePayloadBytes(payload, ref index);
          }
          /// <summary>
          /// Takes index by value, so the caller's index is left unchanged.
          /// </summary>
          public void ParsePayloadBytes(byte[] payload, int index) { ParsePayloadBytes(payload, ref index); }

          public override string ToString()
          {
            return string.Format("({0}) {{({1}): ({2}) #{3} {4}b}}", Profile, Key, DataType, Checksum, Size);
          }

          public override bool Equals(object obj)
          {
            if (obj is Payload other)
            {
              return Equals(other);
            }

            return false;
          }
          public bool Equals(Payload other)
          {
            return Profile.Equals(other.Profile) &&
                   Key.Equals(other.Key) &&
                   DataType.Equals(other.DataType) &&
                   Checksum.Equals(other.Checksum) &&
                   Size.Equals(other.Size);
          }
          /// <summary>
          /// Folds in each field's hash in the same order that Equals compares the fields, so
          /// payloads equal under Equals hash alike.
          /// </summary>
          public override int GetHashCode()
          {
            return  ((((unchecked(-1318421572 * -1521134295) + Profile.GetHashCode())
                    * -1521134295 + Key.GetHashCode())
                    * -1521134295 + DataType.GetHashCode())
                    * -1521134295 + Checksum.GetHashCode())
                    * -1521134295 + Size.GetHashCode();
          }

          public static bool operator ==(Payload left, Payload right) { return left.Equals(right); }
          public static bool operator !=(Payload left, Payload right) { return !(left == right); }
        }
      }

      public sealed class Unsupported : Info
      {
        public override Abstract.Error.Version Version { get; }
        public byte[] Payload { get; }

        public Unsupported(Abstract.Error.Version version, byte[] payload)
        {
          Version = version;
          Payload = payload;
        }

        /// <summary>
        /// Rebuilds a payload from the stored bytes by wrapping each byte as a BytePayload inside a
        /// SequencePayload, in stored order.
        /// </summary>
        public override IPayload CreatePayload() { return SequencePayload.ToSequencePayload(Payload.Select(BytePayload.FromByte)); }
      }
    }

    public sealed class Error : ProfileExcludedSetting
    {
      public sealed override SettingProfiles.Error.Kind Kind { get { return SettingProfiles.Error.Kind.ProfileExcludedSetting; } }
      /// <summary>
      /// Delegates to Info, so a Setting reports Version.Initial while an Unsupported reports the
      /// version it was built with.
      /// </summary>
      public sealed override Abstract.Error.Version Version { get { return Info.Version; } }

      public Info Info { get; }

      public Error(Info info) { Info = info ?? throw new ArgumentNullException(nameof(info)); }
      public Error(Abstract.Error.Version version, byte[] payload)
      {
        if (payload == null) { throw new ArgumentNullException(nameof(payload)); }

        // Version byte 0 selects the layout that Setting parses. Any other byte, such as 1, keeps
        // the bytes as Unsupported instead of failing, so they can still be re-emitted through
        // CreatePayload.
        if (version.Byte == 0)
        {
          Info = new Info.Setting(payload);
        }
        else
        {
          Info = new Info.Unsupported(version, payload);
        }
      }

      public sealed override IPayload CreatePayload() { return Info.CreatePayload(); }

      public sealed override Exception CreateException() { return new Exception(this); }

      public override string ToString()
      {
        // Only a decoded Setting knows its profile, so only this branch names the profile ID.
        if (Info is Info.Setting setting)
        {
          return string.Format("excluded {0} from the definition ", setting) +
                 string.Format("of the profile with unique ID ({0})", setting.Profile);
        }
        return string.Format("excluded {0} from a profile definition", Info);
      }
    }
    public class Exception : Abstract.Error.Exception<Error>
    {
      /// <summary>
      /// Prefixes the error text, giving for example "Device excluded setting with unique key (...)
      /// ... of the profile with unique ID (...)."
      /// </summary>
      public override string Message { get { return string.Format("Device {0}.", Error); } }

      public Exception(Error profileExcludedSetting) : base(profileExcludedSetting) { ; }
    }
  }
}
