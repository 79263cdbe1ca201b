/*
 * Models the NotSupported error kind, whose details depend on the wire version. Error decodes a
 * raw payload into an Info: version byte 0 yields DeviceCodes, which parses one unsupported device
 * code followed by an array of supported codes, while any other version yields Unsupported, which
 * keeps the bytes as given. CreatePayload and Version are delegated to that Info, and the
 * Exception turns a DeviceCodes info into an English sentence listing the supported alternatives.
 */
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace CalvoMex.EZAnything.Data.Errors.CommonErrors {
  public abstract class NotSupported
    : Common.Error.Base<NotSupported.Exception, IPayload> {
    /// <summary>
    /// Private, so only the nested Error can derive from NotSupported.
    /// </summary>
    private NotSupported() {
      // Protects this so only this library can extend it.
    }

    public abstract class Info : IErrorInfo {
      public abstract Abstract.Error.Version Version { get; }

      public abstract IPayload CreatePayload();

      /// <summary>
      /// Private, which limits Info subclasses to the nested DeviceCodes and Unsupported.
      /// </summary>
      private Info() {
        // Stop users from creating this.
      }

      public override string ToString() => "operation is not supported";

      public sealed class DeviceCodes : Info {
        public override Abstract.Error.Version Version
          => Abstract.Error.Version.Initial;

        /// <summary>
        /// Operation is not supported using this combination. (e.g. the device code is a thermocouple reader instead of a temperature stamp.)
        /// </summary>
        public DeviceCode UnsupportedCode { get; }

        public ISet<DeviceCode> SupportedCodes { get; }

        public DeviceCodes(DeviceCode unsupportedCode, IEnumerable<DeviceCode> supportedCodes = null) {
          this.UnsupportedCode = unsupportedCode;
          // A null sequence becomes an empty immutable set; duplicates collapse, and later changes
          // to the caller's sequence do not affect the stored set.
          this.SupportedCodes = supportedCodes?.ToImmutableHashSet() ?? ImmutableHashSet<DeviceCode>.Empty;
        }

        public DeviceCodes(Payload payload)
          : this(payload.UnsupportedCode, payload.SupportedCodes.Select(DeviceCode.FromPayload)) {
          // Do-nothing body.
        }

        /// <summary>
        /// Parses the raw bytes from index 0 into a Payload, then converts it through the Payload
        /// constructor above.
        /// </summary>
        public DeviceCodes(byte[] payload)
          : this(Payloads.Interfaces.Payload.GetParsed<Payload>(payload, 0)) {
          // Do-nothing body.
        }

        public override IPayload CreatePayload() => new Payload(this);

        public override string ToString() => $"{this.UnsupportedCode} is not supported";

        [StructLayout(LayoutKind.Sequential)]
        public struct Payload
          : ISizedPayload,
            IEquatable<Payload> {
          public DeviceCode.Payload UnsupportedCode;

          public ArrayPayload<DeviceCode.Payload> SupportedCodes;

          /// <summary>
          /// The supported set is converted element by element into an array payload, in the set's
          /// enumeration order.
          /// </summary>
          public Payload(DeviceCodes deviceCodes) {
            if (deviceCodes == null) {
              throw new ArgumentNullException(nameof(deviceCodes));
            }

            this.UnsupportedCode = deviceCodes.UnsupportedCode;
            this.SupportedCodes = deviceCodes.SupportedCodes.Select(DeviceCode.ToPayload).ToArrayPayload();
          }

          public IEnumerable<byte> GetPayloadBytes() => this.UnsupportedCode.GetPayloadBytes().Concat(this.SupportedCodes.GetPayloadBytes());

          /// <summary>
          /// Reads fields in the same order GetPayloadBytes writes them, each advancing index past
          /// its bytes, so the supported-code array starts where the unsupported code ends.
          /// </summary>
          public void ParsePayloadBytes(byte[] payload, ref int index) {
            this.UnsupportedCode.ParsePayloadBytes(payload, ref index);
            this.SupportedCodes.ParsePayloadBytes(payload, ref index);
          }

          public void ParsePayloadBytes(byte[] payload, int index) => this.ParsePayloadBytes(payload, ref index);

          public override string ToString() => $"{this.UnsupportedCode} / {this.SupportedCodes}";

          public override bool Equals(object obj) => obj is Payload payload && this.Equals(payload);

          public bool Equals(Payload other)
            => this.UnsupportedCode.Equals(other.UnsupportedCode)
            && this.SupportedCodes.Equals(other.SupportedCodes);

          /// <summary>
          /// Combines both field hashes with a fixed seed and multiplier, so payloads equal under
          /// Equals hash alike.
          /// </summary>
          public override int GetHashCode() {
            var hashCode = 1936224707;
            hashCode = (hashCode * -1521134295) + this.UnsupportedCode.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.SupportedCodes.GetHashCode();
            return hashCode;
          }

          public static bool operator ==(Payload left, Payload right) => left.Equals(right);

          public static bool operator !=(Payload left, Payload right) => !(left == right);
        }
      }

      public sealed class Unsupported : Info {
        public override Abstract.Error.Version Version { get; }

        public byte[] Payload { get; }

        public Unsupported(Abstract.Error.Version version, byte[] payload) {
          this.Version = version;
          this.Payload = payload;
        }

        /// <summary>
        /// Re-emits the stored bytes unchanged as a sequence of byte payloads, so an unknown
        /// version round-trips without interpretation.
        /// </summary>
        public override IPayload CreatePayload()
          => this.Payload.Select(BytePayload.FromByte).ToSequencePayload();
      }
    }

    public class Exception : Abstract.Error.Common.Exception<Error> {
      public override string Message {
        get {
          // Only DeviceCodes info carries codes to describe; an Unsupported info falls back to the
          // generic sentence.
          if (this.Error.Info is Info.DeviceCodes deviceCodes) {
            return this.GetMessage(deviceCodes.UnsupportedCode, deviceCodes.SupportedCodes);
          }

          return "This device is not supported.";
        }
      }

      public Exception(Error notSupported, IError error)
        : base(notSupported, error) {
        // Do-nothing body.
      }

      /// <summary>
      /// Builds the sentence by supported-set size, using MainType of each code in set enumeration
      /// order: 0 gives 'X is not supported.'; 1 appends ' However, A is supported.'; 2 appends '
      /// However, A and B are supported.'; 3 appends ' However, A, B, and C are supported.'
      /// </summary>
      private string GetMessage(DeviceCode unsupportedCode, ISet<DeviceCode> supportedCodes = null) {
        if (supportedCodes == null) {
          supportedCodes = ImmutableHashSet<DeviceCode>.Empty;
        }

        var builder = new StringBuilder();
        builder.Append(unsupportedCode.MainType);
        builder.Append(" is not supported.");

        var count = supportedCodes.Count;
        if (count > 0) {
          var enumerator = supportedCodes.GetEnumerator();
          // Moves onto the first element; count is positive, so an element is there.
          enumerator.MoveNext();

          builder.Append(" However, ");
          switch (count) {
            case 1:
              builder.Append(enumerator.Current.MainType);
              builder.Append(" is supported.");
              return builder.ToString();

            case 2:
              builder.Append(enumerator.Current.MainType);
              builder.Append(" ");
              enumerator.MoveNext();
              break;

            default: {
              // Writes all but the last code, each followed by ', '; with 3 codes the loop runs
              // twice, leaving the enumerator on the third for the shared 'and' tail.
              var last = count - 1;
              for (var i = 0; i < last; i += 1) {
                builder.Append(enumerator.Current.MainType);
                builder.Append(", ");
                enumerator.MoveNext();
              }
            }
            break;
          }

          builder.Append("and ");
          builder.Append(enumerator.Current.MainType);
          builder.Append(" are supported.");
        }

        return builder.ToString();
      }
    }

    public sealed class Error : NotSupported {
      public sealed override Kind Kind => Kind.NotSupported;

      /// <summary>
      /// Comes from Info, so an Unsupported error reports the version it was decoded with.
      /// </summary>
      public sealed override Abstract.Error.Version Version => this.Info.Version;

      public Info Info { get; }

      public Error(Info info) {
        this.Info = info ?? throw new ArgumentNullException(nameof(info));
      }

      public Error(Abstract.Error.Version version, byte[] payload) {
        if (payload == null) {
          throw new ArgumentNullException(nameof(payload));
        }

        // Version byte 0 selects the DeviceCodes layout; any other version keeps the raw bytes in
        // Unsupported instead of parsing them.
        if (version.Byte == 0) {
          this.Info = new Info.DeviceCodes(payload);
        }
        else {
          this.Info = new Info.Unsupported(version, payload);
        }
      }

      public sealed override IPayload CreatePayload() => this.Info.CreatePayload();

      public sealed override Exception CreateException(IError error) => new Exception(this, error);

      public override string ToString() => this.Info.ToString();
    }
  }
}
