/*
 * Represents the error kind Opaque: the device reported a failure without details, so the error
 * carries an empty payload. The nested Error builds an Exception whose message names the source
 * unless its specifier is internal.
 */
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;

namespace CalvoMex.EZAnything.Data.Errors.CommonErrors {
  public abstract class Opaque : Common.Error.Base<Opaque.Exception, EmptyPayload> {
    /// <summary>
    /// Private, so only nested types such as Error can derive from Opaque.
    /// </summary>
    private Opaque() {
      // Protects this so only this library can extend it.
    }

    public class Exception : Abstract.Error.Common.Exception<Error> {
      public override string Message {
        get {
          if (this.Source.Specifier.IsInternal) {
            return "Something went wrong on the device but it didn't tell us what.";
          }

          return $"An error occurred on the device regarding {this.Source} but it didn't tell us what.";
        }
      }

      public Exception(Error common, IError error)
        : base(common, error) {
        // Do-nothing body.
      }
    }

    public class Error : Opaque {
      public sealed override Kind Kind => Kind.Opaque;

      public sealed override Abstract.Error.Version Version => Abstract.Error.Version.Initial;

      public Error() {
        // Do nothing.
      }

      /// <summary>
      /// The result of parsing the bytes as an empty payload from index 0 is discarded;
      /// CreatePayload returns a new EmptyPayload regardless of what was passed here.
      /// </summary>
      public Error(byte[] payload) {
        if (payload == null) {
          throw new ArgumentNullException(nameof(payload));
        }

        Payload.GetParsed<EmptyPayload>(payload, 0);
      }

      public sealed override EmptyPayload CreatePayload() => new EmptyPayload();

      public sealed override Exception CreateException(IError error) => new Exception(this, error);

      public override string ToString() => "No error information available.";
    }
  }
}
