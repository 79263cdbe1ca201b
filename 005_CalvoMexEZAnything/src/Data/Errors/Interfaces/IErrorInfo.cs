/*
 * Minimal error view: its format version and a way to build its payload.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorInfo
    {
        Error.Version Version { get; }

        IPayload CreatePayload();
    }
}
