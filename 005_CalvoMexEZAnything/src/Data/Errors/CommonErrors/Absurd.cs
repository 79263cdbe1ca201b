/*
 * Represents the error kind None, a report that carries no payload and whose exception message
 * says the device finished successfully. Error is the concrete type here; its Exception checks
 * whether the source's specifier is internal to choose between a general message and one naming
 * the source.
 */
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;

namespace CalvoMex.EZAnything.Data.Errors.CommonErrors {
  public abstract class Absurd : Common.Error.Base<Absurd.Exception, EmptyPayload> {
    /// <summary>
    /// Private, so only the nested types can derive from Absurd.
    /// </summary>
    private Absurd() {
    }

    public class Exception : Abstract.Error.Common.Exception<Error> {
      public override string Message {
        get {
          if (this.Source.Specifier.IsInternal) {
            return "The device completed an operation successfully.";
          }

          return $"The device completed an operation regarding {this.Source} successfully.";
        }
      }

      public Exception(Error common, IError error)
        : base(common, error) {
        // Do-nothing body.
      }
    }

    public sealed class Error : Absurd {
      public sealed override Kind Kind => Kind.None;

      public sealed override Abstract.Error.Version Version => Abstract.Error.Version.Initial;

      public Error() {
        // Do nothing.
      }

      /// <summary>
      /// Parses the bytes as an empty payload from index 0 and discards the result, so no state is
      /// kept from them.
      /// </summary>
      public Error(byte[] payload) {
        if (payload == null) {
          throw new ArgumentNullException(nameof(payload));
        }

        Payload.GetParsed<EmptyPayload>(payload, 0);
      }

      public sealed override EmptyPayload CreatePayload() => new EmptyPayload();

      public sealed override Exception CreateException(IError error) => new Exception(this, error);

      public override string ToString() => "No error occurred.";
    }
  }
}
