/*
 * A parsed error: its kind, its format version, and ways to turn it into a payload or an
 * Error.Exception.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IError
    {
        new IErrorKind Kind { get; }

        Error.Version Version { get; }

        IPayload CreatePayload();

        Error.Exception CreateException();
    }
}
