/*
 * Represents the save-to-flash error for a TEDS serial number that does not match the serial
 * number setting, which carries no data. The constructor rejects a null payload and parses the
 * bytes as an EmptyPayload from index 0 only to check them, discarding the result. CreatePayload
 * returns a fresh EmptyPayload, and the version is fixed at Initial. The exception message reads
 * "Failed to save settings: TEDS serial number did not match setting."
 */
using System;

using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors
{
  public abstract class TEDSSerialNotMatched : SaveToFlash.Error.Base<TEDSSerialNotMatched.Exception, EmptyPayload>
  {
    /// <summary>
    /// Only the nested Error can derive from this class.
    /// </summary>
    private TEDSSerialNotMatched() { ; }

    public sealed class Error : TEDSSerialNotMatched
    {
      public sealed override SaveToFlash.Error.Kind Kind { get { return SaveToFlash.Error.Kind.TEDSSerialNotMatched; } }
      public sealed override Abstract.Error.Version Version { get { return Abstract.Error.Version.Initial; } }

      public Error(byte[] payload)
      {
        if (payload == null) { throw new ArgumentNullException(nameof(payload)); }
        Data.Payloads.Interfaces.Payload.GetParsed<EmptyPayload>(payload, 0); /* validates EmptyPayload */
      }

      public sealed override EmptyPayload CreatePayload() { return new EmptyPayload(); }

      public override Exception CreateException() { return new Exception(this); }

      public override string ToString() { return "TEDS serial number did not match setting"; }
    }

    public class Exception : Abstract.Error.Exception<Error>
    {
      public override string Message { get { return string.Format("Failed to save settings: {0}.", Error); } }

      public Exception(Error TEDSSerialNotMatched) : base(TEDSSerialNotMatched) { ; }
    }
  }
}
