/*
 * Parses a versioned raw payload byte array into an IError.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Abstract;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorFactory
    {
        IError ParseError(Error.Version version, byte[] payload);
    }
}
