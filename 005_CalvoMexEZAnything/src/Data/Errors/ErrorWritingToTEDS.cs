/*
 * Represents the save-to-flash failure reported when writing to the TEDS chip fails, an error that
 * carries no data. The Error constructor rejects a null payload and parses the bytes as an
 * EmptyPayload. CreatePayload returns a new EmptyPayload, and CreateException wraps the Error in
 * the nested Exception, whose message prefixes it with a settings-save failure.
 */
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;

namespace CalvoMex.EZAnything.Data.Errors
{
    public abstract class ErrorWritingToTEDS : SaveToFlash.Error.Base<ErrorWritingToTEDS.Exception, EmptyPayload>
    {
        /// <summary>
        /// The private constructor leaves nested types such as Error as the only possible
        /// subclasses.
        /// </summary>
        private ErrorWritingToTEDS() { }

        public sealed class Error : ErrorWritingToTEDS
        {            
            public sealed override SaveToFlash.Error.Kind Kind => SaveToFlash.Error.Kind.ErrorWritingToTEDS;
            public sealed override Version Version => Version.Initial;

            public Error(byte[] payload)
            {
                if (payload is null)
                {
                    throw new ArgumentNullException(nameof(payload));
                }
                // The result is discarded because an empty payload has no fields, so this call
                // only runs the parse from index 0.
                Payload.GetParsed<EmptyPayload>(payload, 0);
            }
            
            public sealed override EmptyPayload CreatePayload() => new EmptyPayload();

            public override Exception CreateException() => new Exception(this);
            
            public override string ToString() => $"error writing to TEDS chip";
        }
        public class Exception : Error.Exception<Error>
        {
            public override string Message => $"Failed to save settings: {Error}.";
            public Exception(Error ErrorWritingToTEDS) : base(ErrorWritingToTEDS) { }
        }
        
    }
}
