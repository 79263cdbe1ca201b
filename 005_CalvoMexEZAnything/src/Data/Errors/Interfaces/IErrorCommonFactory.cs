/*
 * Parses a versioned raw payload byte array into an IErrorCommon.
 */
using System;
using CalvoMex.EZAnything.Data.Errors.Abstract;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorCommonFactory
    {
        IErrorCommon ParseError(Error.Version version, byte[] payload);
    }
}
